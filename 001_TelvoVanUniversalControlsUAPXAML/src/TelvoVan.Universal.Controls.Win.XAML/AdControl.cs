/*
 * Runs a banner ad control. It fetches ads through a network client, caches them, and shows either
 * a four-line text ad or an image ad decoded from raw bytes. OnApplyTemplate gets the named
 * template parts, wires taps and creates three timers. OnLoaded reads the stored settings, reports
 * the installation once, starts the refresh timer and calls LoadNewAd, which either shows a cached
 * ad or asks the client for one. The client's AdLoaded and ImageLoaded events lead into ShowAd and
 * the display methods, which slide the new ad in over a snapshot of the old one. The display steps
 * then start a delayed visibility and obstruction check before an impression is logged. Taps open
 * a store page or a click-logging web page, and persist the clicked ad id so the click can be
 * logged on a later load.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using TelvoVan.Controls.Shared.XAML.Helpers;
using TelvoVan.Helpers;
using TelvoVan.Universal.Controls.Win.XAML.Tracking;
using TelvoVan.Universal.Win.WinRT.Core;
using TelvoVan.Universal.Win.WinRT.Models;
using ActionManager = TelvoVan.Universal.Win.WinRT.Core.ActionManager2;
using AdCacher = TelvoVan.Universal.Win.WinRT.Core.AdCache;
using AdClickEventArgs = TelvoVan.Universal.Win.WinRT.Models.AdClickEventArgs2;
using AdCoveredEventArgs = TelvoVan.Universal.Win.WinRT.Core.AdCoveredEventArgs2;
using AdInfo = TelvoVan.Universal.Win.WinRT.Models.AdInfo2;
using AdLoadedEventArgs = TelvoVan.Universal.Win.WinRT.Models.AdLoadedEventArgs2;
using AdLoadingErrorEventArgs = TelvoVan.Universal.Win.WinRT.Models.AdLoadingErrorEventArgs2;
using AdSize = TelvoVan.Universal.Win.WinRT.Models.AdBannerSize;
using AdSizeToSizeConverter = TelvoVan.Universal.Win.WinRT.Core.AdSizeConverter;
using ControlSettings = TelvoVan.Universal.Win.WinRT.Models.ControlSettings2;
using ImageLoadedEventArgs = TelvoVan.Universal.Win.WinRT.Models.ImageLoadedEventArgs2;
using InstallationInfo = TelvoVan.Universal.Win.WinRT.Models.InstallationInfo2;
using NetworkManager = TelvoVan.Universal.Win.WinRT.Core.AdClient;
using NoAdEventArgs = TelvoVan.Universal.Win.WinRT.Models.NoAdEventArgs2;
using SettingsManager = TelvoVan.Universal.Win.WinRT.Core.SettingsManager2;

namespace TelvoVan.Universal.Controls.Win.XAML
{
    /// <summary>
    /// A XAML control that allows displaying TelvoVan ads in a Windows Store app
    /// </summary>
    public sealed class AdControl : Control
    {
        /// <summary>
        /// Read only by OnAdLoadingError: when true, every loading error collapses the control, and
        /// RunTransitionAnimation makes it visible again when the next ad is shown.
        /// </summary>
        internal static readonly DependencyProperty CollapseOnErrorProperty = DependencyProperty.Register("CollapseOnError", typeof(bool), typeof(AdControl), new PropertyMetadata(false));
        /// <summary>
        /// Passed to SettingsManager.GetSettings inside OnLoaded, so a change only has an effect
        /// the next time the control is loaded.
        /// </summary>
        internal static readonly DependencyProperty ResetConfigProperty = DependencyProperty.Register("ResetConfig", typeof(bool), typeof(AdControl), new PropertyMetadata(false));
        /// <summary>
        /// The four network properties share OnNetworkPropertyChanged, which copies all four
        /// current values to the network client rather than only the changed one. The callback runs
        /// only when a value actually changes, so values left at their defaults are never pushed by
        /// this path.
        /// </summary>
        internal static readonly DependencyProperty AppKeyProperty = DependencyProperty.Register("AppKey", typeof(string), typeof(AdControl), new PropertyMetadata("", OnNetworkPropertyChanged));
        /// <summary>
        /// AdUnitId and AppId both default to "0" and are both handed to
        /// SettingsManager.GetInstallationInfo in OnLoaded, besides being forwarded to the network
        /// client.
        /// </summary>
        internal static readonly DependencyProperty AdUnitIdProperty = DependencyProperty.Register("AdUnitId", typeof(string), typeof(AdControl), new PropertyMetadata("0", OnNetworkPropertyChanged));
        internal static readonly DependencyProperty AppIdProperty = DependencyProperty.Register("AppId", typeof(string), typeof(AdControl), new PropertyMetadata("0", OnNetworkPropertyChanged));
        /// <summary>
        /// IsTest also controls the coloured check markers shown in the designer and the
        /// covering-element dialog shown from OnLoggingTimerTick.
        /// </summary>
        internal static readonly DependencyProperty IsTestProperty = DependencyProperty.Register("IsTest", typeof(bool), typeof(AdControl), new PropertyMetadata(false, OnNetworkPropertyChanged));
        /// <summary>
        /// Default refresh is 60 seconds; OnRefreshIntervalChanged raises any value below 20 to 20.
        /// </summary>
        internal static readonly DependencyProperty RefreshIntervalProperty = DependencyProperty.Register("RefreshInterval", typeof(int), typeof(AdControl), new PropertyMetadata(60, OnRefreshIntervalChanged));
        /// <summary>
        /// The string is mapped to the AdSize enum in this callback. Example: "300x250" maps to
        /// Banner300x250, and the private AdSize setter then resizes the control. An unrecognised
        /// string such as "100x100" leaves adSize at -1, so the enum keeps its old value while the
        /// Size property still holds the unrecognised string.
        /// </summary>
        internal static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(string), typeof(AdControl), new PropertyMetadata("250x250",
        (d, e) =>
        {
            // The as-cast yields null for any other object type; the check further down skips the
            // assignment in that case.
            var adControl = d as AdControl;
            var newSize = ((string)e.NewValue);
            // -1 marks "no match". Every recognised size is cast from a real enum member, so it is
            // compared against -1 below.
            int adSize = -1;
            switch (newSize)
            {
                case "160x600":
                    adSize = (int)AdSize.Banner160x600;
                    break;
                case "250x125":
                    adSize = (int)AdSize.Banner250x125;
                    break;
                case "250x250":
                    adSize = (int)AdSize.Banner250x250;
                    break;
                case "292x60":
                    adSize = (int)AdSize.Banner292x60;
                    break;
                case "300x250":
                    adSize = (int)AdSize.Banner300x250;
                    break;
                case "500x130":
                    adSize = (int)AdSize.Banner500x130;
                    break;
                case "728x90":
                    adSize = (int)AdSize.Banner728x90;
                    break;
            }

            // Only a recognised size on a real AdControl is applied.
            if (adControl != null && adSize > -1)
            {
                // Goes through the private AdSize setter, which calls ChangeSize only when the
                // value differs from the current one.
                adControl.AdSize = (AdSize)adSize;
            }
        }));

        /// <summary>
        /// Set to true when LoadNewAd shows a cached ad, and set to false when a fresh network
        /// request starts. OnNetworkManagerAdLoaded reads it so it does not re-cache an ad, and
        /// LogAdImpression reads it so it skips impression logging for cached ads. Both reset it to
        /// false after reading.
        /// </summary>
        private bool CachedAdUsed = false;
#pragma warning disable 169
        private const string ControlVersion = "9.0.0.1";

        private const string DevPlatform = "UWXAML";
#pragma warning restore 169

        /// <summary>
        /// Loaded in OnLoaded. Holds the installation id, whether the installation was reported,
        /// and a pending clicked ad id with its view mode and size; each change is written back
        /// through SettingsManager.SaveSettings.
        /// </summary>
        private ControlSettings controlSettings;

        private readonly NetworkManager networkManager;
        private readonly ActionManager actionManager;

        /// <summary>
        /// Stays null until OnLoaded runs outside the designer. LoadNewAd returns early while it is
        /// null, so the LoadNewAd call at the end of OnApplyTemplate does nothing if Loaded has not
        /// fired yet.
        /// </summary>
        private InstallationInfo installationInfo;

        /// <summary>
        /// currentAdInfo is the ad on screen and supplies the click targets for taps. nextAdInfo
        /// holds the new ad's click targets during the two-second transition; see ShowAd and
        /// OnAnimationClickTimerTick.
        /// </summary>
        private AdInfo currentAdInfo;
        private AdInfo nextAdInfo;

        /// <summary>
        /// All three timers are created in OnApplyTemplate and are null before it. loadingTimer
        /// drives refreshes, loggingTimer delays and repeats the visibility check by 3 seconds, and
        /// animationClickTimer swaps click targets 2 seconds after a transition starts.
        /// </summary>
        private DispatcherTimer loadingTimer;
        private DispatcherTimer loggingTimer;
        private DispatcherTimer animationClickTimer;

        /// <summary>
        /// Template parts found by name in GetUIElements; each as-cast leaves a field null when the
        /// part is missing or has another type.
        /// </summary>
        private Border textAdFrame;
        private Panel mainAdPanel;
        private TextBlock line1;
        private TextBlock line2;
        private TextBlock line3;
        private TextBlock line4;
        private Image telvoVanLogo;
        private Image imageAd;
        /// <summary>
        /// The four markers serve both as tap targets and as the probe elements passed to
        /// ObstructionDetector; the fourth opens the logo page instead of the ad.
        /// </summary>
        private FrameworkElement visibilityCheckMarker1;
        private FrameworkElement visibilityCheckMarker2;
        private FrameworkElement visibilityCheckMarker3;
        private FrameworkElement visibilityCheckMarker4;
        private TextBlock visibilityCheckWarningText;
        private Grid dynamicGrid;
        /// <summary>
        /// mirrorAd is painted with mirrorImageBrush, a snapshot of the previous ad, and slid out
        /// of view while the new content slides in.
        /// </summary>
        private Rectangle mirrorAd;
        private ImageBrush mirrorImageBrush;
        /// <summary>
        /// AdCovered is raised from the IsUsable getter when an obstruction is found; the other
        /// four events are raised through the On* helpers in the Event raising region.
        /// </summary>
        public event EventHandler<AdCoveredEventArgs> AdCovered;
        public event EventHandler<NoAdEventArgs> NoAd;
        public event EventHandler<AdLoadedEventArgs> AdLoaded;
        public event EventHandler<AdLoadingErrorEventArgs> AdLoadingError;
        public event EventHandler<AdClickEventArgs> AdClick;

        /// <summary>
        /// The network client and action manager are created once per control and kept readonly;
        /// all client events are subscribed here, before any load can start.
        /// </summary>
        public AdControl()
        {
            // Makes the framework apply the default style, and so the template, registered for
            // this type.
            this.DefaultStyleKey = typeof(AdControl);
            this.currentAdInfo = new AdInfo();
            this.networkManager = new NetworkManager(ControlVersion);
            this.actionManager = new ActionManager();
            this.networkManager.AdLoaded += OnNetworkManagerAdLoaded;
            this.networkManager.NoAd += OnNetworkManagerNoAd;
            this.networkManager.AdLoadingError += OnNetworkManagerAdLoadingError;
            this.networkManager.ImageLoaded += OnNetworkManagerImageLoaded;
            this.networkManager.InstallationLogCompleted += OnInstallationLogCompleted;
            this.networkManager.ClickLogCompleted += OnClickLoadCompleted;
            // Loaded and Unloaded can fire repeatedly as the control enters and leaves the visual
            // tree, so OnLoaded re-reads the settings and restarts the refresh timer each time.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }


        /// <summary>
        /// Gets or sets the value indicating whether ad control should be collapsed when ad is not available
        /// </summary>
        public bool CollapseOnError
        {
            get { return (bool)GetValue(CollapseOnErrorProperty); }
            set { SetValue(CollapseOnErrorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating whether control should be reset to defaults next time it is being loaded
        /// </summary>
        public bool ResetConfig
        {
            get { return (bool)GetValue(ResetConfigProperty); }
            set { SetValue(ResetConfigProperty, value); }
        }

        /// <summary>
        /// Gets or sets the app key issued by the TelvoVan developer portal
        /// Can be static and embedded in the app as the portal provides a service to block distribution of keys
        /// </summary>
        public string AppKey
        {
            get { return (string)GetValue(AppKeyProperty); }
            set { SetValue(AppKeyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TelvoVan AdUnitId of the control that is used to serve the right ad through
        /// You can see this value in your app’s ad unit detail page on the TelvoVan developer portal
        /// </summary>
        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }

        /// <summary>
        /// This property is obsolete. Use AdUnitId instead.
        /// </summary>
        [Obsolete("This property is obsolete. Use AdUnitId instead.")]
        public string AppId
        {
            // Although obsolete, AppId is still forwarded to the network client and passed to
            // GetInstallationInfo on every load.
            get { return (string)GetValue(AppIdProperty); }
            set { SetValue(AppIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating whether control is in test mode
        /// </summary>
        public bool IsTest
        {
            get { return (bool)GetValue(IsTestProperty); }
            set { SetValue(IsTestProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ad refresh interval - how often new ad should be shown to the user when the app is in used (not from the cache, minimum 20)
        /// </summary>
        public int RefreshInterval
        {
            get { return (int)GetValue(RefreshIntervalProperty); }
            set { SetValue(RefreshIntervalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ad size to be served by the control (160x600, 250x125, 250x250, 292x60, 300x250, 500x130, 728x90)
        /// </summary>
        public string Size
        {
            // Returns the stored string as set, even when the mapping callback did not recognise
            // it.
            get { return (string)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// One-shot: stops itself on its first tick, 2 seconds after RunTransitionAnimation starts,
        /// matching the 2-second slide. It then copies the new ad's click targets, kept in
        /// nextAdInfo by ShowAd, into currentAdInfo, so only from this point do taps open the new
        /// ad.
        /// </summary>
        private void OnAnimationClickTimerTick(object sender, object e)
        {
            this.animationClickTimer.Stop();
            currentAdInfo.Url = nextAdInfo.Url;
            currentAdInfo.MarketplaceAppId = nextAdInfo.MarketplaceAppId;
        }

        /// <summary>
        /// Nothing runs in the designer, so no settings, network or timer work happens at design
        /// time.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!DesignMode.DesignModeEnabled)
            {
                // Load settings
                this.controlSettings = SettingsManager.GetSettings("8.1.0.0", this.ResetConfig);

                // Load installationId
                this.networkManager.InstallationId = this.controlSettings.InstallationId.ToString("N");

                // Ad request info
                this.installationInfo = SettingsManager.GetInstallationInfo(this.AppId, this.AdUnitId,
                   this.networkManager.InstallationId, DevPlatform, this.networkManager.ControlVersion);
                // LoadNewAd later writes the current orientation into installationInfo.ViewMode
                // through this same field before each request.
                networkManager.InstallationInfo = this.installationInfo;

                // Report installation
                if ((!this.controlSettings.IsInstallationReported.HasValue) && (TelvoVanTrackingSDK.State == TelvoVanTrackingState.Idle))
                {
                    this.networkManager.ReportInstallation();
                }

                // Create and start refresh timer if applicable
                if (this.loadingTimer != null)
                {
                    // if there is an ad in cache already, create short timer
                    // otherwise set the timer interval to user-defined value
                    if (AdCacher.IsAdAvailable(this.RefreshInterval, this.adSize))
                    {
                        // Example: with RefreshInterval 60 and a valid cached ad, the first tick
                        // comes after AdCacher.ValidInSeconds(60) seconds rather than 60.
                        // LoadNewAd restores the full interval when it next loads from the
                        // network.
                        this.loadingTimer.Interval = TimeSpan.FromSeconds(AdCacher.ValidInSeconds(this.RefreshInterval));
                    }
                    else
                    {
                        this.loadingTimer.Interval = TimeSpan.FromSeconds(this.RefreshInterval);
                    }

                    this.loadingTimer.Start();
                }

                // Load ad initially
                this.LoadNewAd();

            }
        }

        /// <summary>
        /// Only the refresh and logging timers need stopping, because animationClickTimer stops
        /// itself after one tick. OnLoaded restarts loadingTimer, but loggingTimer restarts only
        /// through the next LogAdImpression.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if ((this.loadingTimer != null) && (this.loadingTimer.IsEnabled))
            {
                this.loadingTimer.Stop();
            }
            if ((this.loggingTimer != null) && (this.loggingTimer.IsEnabled))
            {
                this.loggingTimer.Stop();
            }
        }

        /// <summary>
        /// Invoked whenever application code or internal processes (such as a rebuilding
        /// layout pass) call System.Windows.Controls.Control.ApplyTemplate. In
        /// addition to using this method to get the presenter from the template,
        /// this method can be used to initialize any values or states of the Control.
        /// </summary>
        protected override async void OnApplyTemplate()
        {
            // The template parts must be fetched first, because every later step in this method
            // reads the fields GetUIElements fills.
            base.OnApplyTemplate();
            GetUIElements();

            BlackenAdBackground();
            // Each marker and the main panel must exist in the template, because their events are
            // attached without null checks.
            HookUpToUIElements();

            // Casts each marker to Border, so the template must declare them as Borders.
            DetermineCheckMarkerVisibility();

            // The 2-second interval matches the duration of the show and hide keyframe animations.
            this.animationClickTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(2)
            };
            this.animationClickTimer.Tick += this.OnAnimationClickTimerTick;
            // No interval is set here; OnLoaded, LoadNewAd or OnRefreshIntervalChanged supply it
            // before or while the timer runs.
            this.loadingTimer = new DispatcherTimer();
            loadingTimer.Tick += this.OnLoadingTimerTick;

            // Gives the ad 3 seconds on screen before the first visibility check; the check
            // repeats every 3 seconds until it passes.
            this.loggingTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(3)
            };
            this.loggingTimer.Tick += this.OnLoggingTimerTick;

            if (!DesignMode.DesignModeEnabled)
            {
                // The rest of this async method, including ChangeSize and LoadNewAd, resumes only
                // after the logo image has been fetched.
                await this.SetLogoImage();
                SetWPScreenInformation();
            }

            SetInDesignerTexts();

            // Applied explicitly because the default 250x250 never triggers the Size callback, and
            // a size set before the template existed could not be laid out. ChangeSize also calls
            // ResetAd, which loads an ad only if the refresh timer is already running.
            ChangeSize(this.AdSize);

            // Returns without effect until OnLoaded has built installationInfo.
            LoadNewAd();
        }

        /// <summary>
        /// Leaves the template's logo source in place when the helper returns null.
        /// </summary>
        private async Task SetLogoImage()
        {
            BitmapImage img = await LogoImageHelper.GetImage();
            if (img != null)
            {
                this.telvoVanLogo.Source = img;
            }
        }

        private void SetWPScreenInformation()
        {
        }

        /// <summary>
        /// Turn on the Story board that animates the text ad.
        /// </summary>
        private void ShowTextAnimation()
        {
            // Looks the storyboard up by name among the template parts; the cast requires it to
            // exist and be a Storyboard.
            var itemStory = (Storyboard)GetTemplateChild("TextAdAnimation");
            itemStory.Begin();
        }

        private void HookUpToUIElements()
        {
            // The main panel and the first three markers route taps to the ad click, and all five
            // elements switch the cursor to a hand on hover.
            mainAdPanel.Tapped += OnClickTargetTapped;
            mainAdPanel.PointerEntered += clickTarget_PointerEntered;
            mainAdPanel.PointerExited += clickTarget_PointerExited;
            visibilityCheckMarker1.Tapped += OnClickTargetTapped;
            visibilityCheckMarker1.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker1.PointerExited += clickTarget_PointerExited;
            visibilityCheckMarker2.Tapped += OnClickTargetTapped;
            visibilityCheckMarker2.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker2.PointerExited += clickTarget_PointerExited;
            visibilityCheckMarker3.Tapped += OnClickTargetTapped;
            visibilityCheckMarker3.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker3.PointerExited += clickTarget_PointerExited;
            // The fourth marker opens the fixed logo page rather than the ad's target.
            visibilityCheckMarker4.Tapped += OnTelvoVanLogoTapped;
            visibilityCheckMarker4.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker4.PointerExited += clickTarget_PointerExited;
        }

        private void GetUIElements()
        {
            // Each name must match the x:Name in the control template.
            this.mainAdPanel = GetTemplateChild("MainAdPanel") as Panel;
            this.line1 = GetTemplateChild("Line1") as TextBlock;
            this.line2 = GetTemplateChild("Line2") as TextBlock;
            this.line3 = GetTemplateChild("Line3") as TextBlock;
            this.line4 = GetTemplateChild("Line4") as TextBlock;
            this.visibilityCheckMarker1 = GetTemplateChild("VisibilityCheckMarker1") as FrameworkElement;
            this.visibilityCheckMarker2 = GetTemplateChild("VisibilityCheckMarker2") as FrameworkElement;
            this.visibilityCheckMarker3 = GetTemplateChild("VisibilityCheckMarker3") as FrameworkElement;
            this.visibilityCheckMarker4 = GetTemplateChild("VisibilityCheckMarker4") as FrameworkElement;
            this.visibilityCheckWarningText = GetTemplateChild("VisibilityCheckWarningText") as TextBlock;
            this.mirrorAd = GetTemplateChild("MirrorAd") as Rectangle;
            this.dynamicGrid = GetTemplateChild("DynamicGrid") as Grid;
            this.textAdFrame = GetTemplateChild("TextAd") as Border;
            this.telvoVanLogo = GetTemplateChild("TelvoVanLogo") as Image;
            this.imageAd = GetTemplateChild("ImageAd") as Image;
        }

        #region Configuration for in designer

        /// <summary>
        /// When control is being designed, blacken the background of the ad
        /// </summary>
        private void BlackenAdBackground()
        {
            // Outside the designer the template's own background is kept.
            if (!DesignMode.DesignModeEnabled)
            {
                return;
            }
            if (this.textAdFrame != null)
            {
                this.textAdFrame.Background=new SolidColorBrush(Colors.Black);
            }
        }
        #endregion

        #region Animation methods

        /// <summary>
        /// Slides dynamicGrid from -Height to 0 over 2 seconds with a BackEase overshoot. Example:
        /// at Height 90 the new ad starts 90 pixels above its slot and settles at 0. Any exception,
        /// such as a missing CompositeTransform, is swallowed, and the ad then appears without
        /// sliding.
        /// </summary>
        private void RunShowAnimation()
        {
            try
            {
                var down = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value =   -this.Height
                                    };
                var up = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(2)),
                    Value = 0,
                    EasingFunction = new BackEase
                    {
                        EasingMode = EasingMode.EaseOut,
                    }
                };
                // Create the animation clock. 
                DoubleAnimationUsingKeyFrames anim1 = new DoubleAnimationUsingKeyFrames();
                anim1.KeyFrames.Add(down);
                anim1.KeyFrames.Add(up);
                var itemStory = new Storyboard();
                Storyboard.SetTarget(itemStory, this.dynamicGrid);
                // This property path requires the element's RenderTransform to be a
                // CompositeTransform in the template.
                Storyboard.SetTargetProperty(itemStory, "(UIElement.RenderTransform).(CompositeTransform.TranslateY)");

                itemStory.Children.Add(anim1);
                // Completed stops the storyboard and restores the text frame border once the slide
                // ends.
                itemStory.Completed += ShowStoryboardCompleted;
                itemStory.Begin();
            }
            catch
            {
            }
        }

        private void ShowStoryboardCompleted(object sender, object e)
        {
            Storyboard itemStory = sender as Storyboard;
            if (itemStory != null)
            {
                // Stopping the storyboard returns TranslateY to its non-animated value instead of
                // holding the last keyframe.
                itemStory.Stop();
            }

            if (this.textAdFrame != null)
            {
                this.textAdFrame.BorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// Slides the snapshot in mirrorAd from 0 down to +Height over 2 seconds. Example: at
        /// Height 250 it ends 250 pixels down, outside the clip rectangle that ChangeSize set. No
        /// Completed handler is attached, so the storyboard keeps its final value.
        /// </summary>
        private void RunHideAnimation()
        {
            try
            {
                var down = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value = 0
                };
               
                var up = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(2)),
                    Value = this.Height,
                    EasingFunction = new BackEase
                    {
                        EasingMode = EasingMode.EaseOut,
                    }
                };
                // Create the animation clock. 
                var anim1 = new DoubleAnimationUsingKeyFrames();
                anim1.KeyFrames.Add(down);
                anim1.KeyFrames.Add(up);
                var itemStory = new Storyboard();
                Storyboard.SetTarget(itemStory, this.mirrorAd);
                Storyboard.SetTargetProperty(itemStory, "(UIElement.RenderTransform).(CompositeTransform.TranslateY)");
                itemStory.Children.Add(anim1);
                itemStory.Begin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null when dynamicGrid has no laid-out size or rendering throws, so a snapshot is
        /// attempted only for content that has been measured.
        /// </summary>
        private async Task<RenderTargetBitmap> GetMirrorImage()
        {
            try
            {
                if ((this.dynamicGrid.ActualHeight > 0) && (this.dynamicGrid.ActualWidth > 0))
                {
                    RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap();
                    // Captures dynamicGrid as currently rendered, which is the previous ad because
                    // ShowAd calls this before changing any content.
                    await renderTargetBitmap.RenderAsync(dynamicGrid);
                    return renderTargetBitmap;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Every failure path sets mirrorImageBrush to null. A null brush later tells
        /// RunTransitionAnimation to skip both slides, so an ad shown with no prior content appears
        /// without animation.
        /// </summary>
        private async Task CreateMirror()
        {
            try
            {
                if (this.dynamicGrid != null)
                {
                    var renderTargetBitmap = await this.GetMirrorImage();
                    if (renderTargetBitmap != null)
                    {
                        this.mirrorImageBrush = new ImageBrush();
                        this.mirrorImageBrush.ImageSource = renderTargetBitmap;
                    }
                    else
                        this.mirrorImageBrush = null;
                }
                else
                    this.mirrorImageBrush = null;
            }
            catch
            {
                this.mirrorImageBrush = null;
            }
        }
        #endregion

        /// <summary>
        /// Turn on the Story board that animates the text ad
        /// </summary>
        private void RunTransitionAnimation()
        {
            // Started before anything else, so the click-target swap stays 2 seconds after the
            // transition begins, even when no animation runs.
            this.animationClickTimer.Start();
            // Undoes a collapse made by CollapseOnError, so a successful ad becomes visible again.
            if (this.Visibility == Visibility.Collapsed)
            {
                this.Visibility = Visibility.Visible;
            }
            if (this.mirrorImageBrush != null)
            {
                try
                {
                    if (this.mirrorImageBrush != null)
                    {
                        // Both slides start together: the old snapshot moves down and out while
                        // the new content drops in from above.
                        this.mirrorAd.Fill = this.mirrorImageBrush;
                        RunShowAnimation();
                        RunHideAnimation();
                    }
                }
                catch
                {
                }
            }
        }

        void clickTarget_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            // Restores the arrow cursor once the pointer leaves any click target.
            Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
        }

        void clickTarget_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Hand, 1);
        }

        #region Element visibility and obstruction check
        /// <summary>
        /// Determines whether AdControl is sufficiently visible to the user so that the ad can be considered as served
        /// </summary>
        /// <returns>true if AdControl is sufficiently visible to the user</returns>
        private bool IsAdOnScreen()
        {
            // Transforming an empty rectangle at the origin gives the control's top-left corner in
            // window coordinates.
            var pos = this.TransformToVisual(Window.Current.Content).TransformBounds(new Rect(0, 0, 0, 0));

            var adRect = new Rect(pos.X, pos.Y, this.ActualWidth, this.ActualHeight);

            // The ternary only restates the helper's bool; the result depends entirely on the
            // helper's approximate containment test against the window bounds.
            return TelvoVanRectHelper.IsRectInsideRectApprox(new Rect(0, 0, Window.Current.Bounds.Width, Window.Current.Bounds.Height),
                adRect)
                    ? true
                    : false;
        }

        /// <summary>
        /// Determines whether the control is sufficiently visible, exposed and obstruction-free to be shown to the user
        /// </summary>
        private bool IsUsable
        {
            // The checks run in order, and the obstruction test runs only if the basic ones pass.
            // Sizes are compared after rounding: for 728x90, an ActualWidth of 727.6 rounds to 728
            // and passes, but 700 fails. The getter has a side effect, because it raises AdCovered
            // when an obstruction is found.
            get
            {
                bool isUsable = false;

                var ad = AdSizeToSizeConverter.Convert(this.AdSize);

                if ((base.Visibility == Visibility.Visible) && (this.IsAdOnScreen()) &&
                    (this.IsHitTestVisible) && (Math.Round(base.ActualHeight) == Math.Round(ad.Height)) && (Math.Round(base.ActualWidth) == Math.Round(ad.Width)) &&
                    (this.ActualOpacity > .9) && (!ObstructionDetector.IsElementScaled(this)))
                {
                    isUsable = true;
                }

                if (isUsable)
                {
                    FrameworkElement obstructing;
                    // The four markers are passed as the probe points; the out parameter names the
                    // covering element for the AdCovered event.
                    isUsable = !ObstructionDetector.IsElementObstructed(this, this.visibilityCheckMarker1, this.visibilityCheckMarker2, this.visibilityCheckMarker3, this.visibilityCheckMarker4,
                         out obstructing, this.IsTest);

                    if (!isUsable)
                    {
                        if (AdCovered != null)
                        {
                            this.AdCovered(this, new AdCoveredEventArgs(obstructing));
                        }
                    }
                }

                return isUsable;
            }
        }

        /// <summary>
        /// When control is being designed, show marker areas
        /// </summary>
        private void DetermineCheckMarkerVisibility()
        {
            // Markers are painted green only in the designer with IsTest on; otherwise they get a
            // transparent brush and the warning text is collapsed.
            if ((DesignMode.DesignModeEnabled) && (this.IsTest))
            {
                var b1= this.visibilityCheckMarker1 as Border;
                b1.Background=new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                var b2 = this.visibilityCheckMarker2 as Border;
                b2.Background=new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                var b3 = this.visibilityCheckMarker3 as Border;
                b3.Background=new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                var b4 = this.visibilityCheckMarker4 as Border;
                b4.Background=new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                this.visibilityCheckWarningText.Visibility = Visibility.Visible;
                this.visibilityCheckWarningText.Foreground=new SolidColorBrush(Colors.White);
            }
            else
            {
                var b1 = this.visibilityCheckMarker1 as Border;
                // A Transparent brush, unlike a null background, keeps the markers hit-testable,
                // so they still receive taps.
                b1.Background=new SolidColorBrush(Colors.Transparent);
                var b2 = this.visibilityCheckMarker2 as Border;
                b2.Background=new SolidColorBrush(Colors.Transparent);
                var b3 = this.visibilityCheckMarker3 as Border;
                b3.Background=new SolidColorBrush(Colors.Transparent);
                var b4 = this.visibilityCheckMarker4 as Border;
                b4.Background=new SolidColorBrush(Colors.Transparent);
                this.visibilityCheckWarningText.Foreground = new SolidColorBrush(Colors.Transparent);
                this.visibilityCheckWarningText.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Calculates the effective opacity by traversing the visual parents
        /// because actual opacity doesn't really work
        /// </summary>
        private double ActualOpacity
        {
            get
            {
                double returnOpacity = this.Opacity;
                var parent = VisualTreeHelper.GetParent(this);

                while (parent != null)
                {
                    if (parent is FrameworkElement)
                    {
                        returnOpacity *= (parent as FrameworkElement).Opacity;
                    }
                    parent = VisualTreeHelper.GetParent(parent);
                }

                return returnOpacity;
            }
        }
        #endregion

        #region Other properties
        /// <summary>
        /// The default matches the "250x250" default of Size, so the two agree before any Size is
        /// set.
        /// </summary>
        private AdSize adSize = AdSize.Banner250x250;
        private AdSize AdSize
        {
            get
            {
                return this.adSize;
            }
            set
            {
                // Skips ChangeSize, and so the ad reset, when the same size is assigned again.
                if (this.adSize != value)
                {
                    this.adSize = value;
                    ChangeSize(value);
                }
            }
        }

        /// <summary>
        /// Performs ad size change tasks
        /// </summary>
        private void ChangeSize(AdSize adSize)
        {
            try
            {
                // Sets Width, Height and the clip from the converter's pixel size. The clip hides
                // the sliding content once it leaves the box.
                var s = AdSizeToSizeConverter.Convert(adSize);
                this.Width = s.Width;
                this.Height = s.Height;
                this.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, s.Width, s.Height) };
                this.UpdateLayout();
                // The visual state name is the enum member name, for example "Banner300x250", so
                // the template must define states with those names.
                VisualStateManager.GoToState(this, adSize.ToString(), false);
                // Loads an ad sized for the new dimensions, but only while the refresh timer runs.
                this.ResetAd();
            }
            catch
            {
            }
        }
        #endregion

        private static void OnNetworkPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adControl = d as AdControl;
            // The callback pushes all four values together, so the client always receives the
            // control's current set.
            adControl.networkManager.IsTest = adControl.IsTest;
            adControl.networkManager.AppKey = adControl.AppKey;
            adControl.networkManager.AdUnitId= adControl.AdUnitId;
            adControl.networkManager.AppId= adControl.AppId;
        }

        /// <summary>
        /// Example: setting 10 writes 20 back, which re-enters this callback with 20 and updates
        /// the timer there. The early return keeps the clamped pass from applying the timer twice.
        /// </summary>
        private static void OnRefreshIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adControl = d as AdControl;
            var newValue = (int)e.NewValue;
            if (newValue < 20)
            {
                newValue = 20;
                adControl.RefreshInterval = newValue;
                return;
            }

            // update timer immediately if existing
            if (adControl.loadingTimer != null)
            {
                // A running timer takes the new interval without being restarted.
                adControl.loadingTimer.Interval = TimeSpan.FromSeconds(newValue);
            }
        }

        private void OnLoadingTimerTick(object sender, object e)
        {
            // Each refresh tick goes through LoadNewAd, so it can show either a cached or a fresh
            // ad.
            LoadNewAd();
        }

        /// <summary>
        /// Stop then Start restarts the interval count, so after the immediate load the next
        /// refresh comes a full interval later. Nothing happens while the timer is stopped or
        /// absent.
        /// </summary>
        private void ResetAd()
        {
            if ((this.loadingTimer != null) && (this.loadingTimer.IsEnabled))
            {
                this.loadingTimer.Stop();
                this.loadingTimer.Start();
                LoadNewAd();
            }
        }

        #region Logging and loading

        private void LoadNewAd()
        {
            if (!DesignMode.DesignModeEnabled)
            {

                // In later version, there could be a period where the value still hasn't been retrieved...
                if (this.installationInfo == null)
                {
                    return;
                }

                // Records the current orientation before the request or the cached display.
                this.installationInfo.ViewMode = ApplicationView.GetForCurrentView().Orientation.ToString();

                // Log previous click if needed
                if (this.controlSettings.ClickedAdId.HasValue)
                {
                    this.networkManager.LogPreviousClick(this.controlSettings.ClickedAdId.Value, this.controlSettings.ViewMode,
                        this.controlSettings.AdSize, this.currentAdInfo.AdType);
                }

                // Display a random cached ad if available, otherwise load a new one
                if (AdCacher.IsAdAvailable(this.RefreshInterval, this.adSize))
                {
                    // The cached path neither contacts the network nor resets the timer interval,
                    // so a short interval set in OnLoaded stays until a fresh load happens.
                    CachedAdUsed = true;

                    // Make sure not to display the same ad twice in a row (next1.next2.cache)
                    if (currentAdInfo != AdCacher.GetAd())
                    {
                        ShowAd(AdCacher.GetAd());
                    }
                }
                else
                {
                    // Reset refresh timer to the user-defined interval and load a fresh ad
                    if (this.loadingTimer != null)
                    {
                        CachedAdUsed = false;
                        this.loadingTimer.Interval = TimeSpan.FromSeconds(this.RefreshInterval);
                        this.networkManager.LoadNewAd(this.AdSize);
                    }
                }
            }
        }

        /// <summary>
        /// A null argument or a null NewAd is reported as a loading error, and nothing is cached or
        /// shown.
        /// </summary>
        private void OnNetworkManagerAdLoaded(object sender, AdLoadedEventArgs e)
        {
            // No proper response, or there was no ad served
            if (e == null)
            {
                OnAdLoadingError(new Exception("Something unexpected has occured"));
                return;
            }

            if (e.NewAd == null)
            {
                OnAdLoadingError(new Exception("Something unexpected has occured"));
                return;
            }

            // Ad valid, save it and display
            if (!CachedAdUsed)
            {
                // Only ads fetched from the network are cached, under the current size.
                AdCacher.Cache(e.NewAd, adSize);
            }
            // Cleared before ShowAd, so a fresh ad's impression is logged by LogAdImpression.
            CachedAdUsed = false;
            ShowAd(e.NewAd);

        }

        /// <summary>
        /// Async void: runs for any ad, cached or fresh, and exits quietly when the template has no
        /// text frame.
        /// </summary>
        private async void ShowAd(AdInfo newAd)
        {
            if (this.textAdFrame==null)
            {  
                return;
            }

            //create mirror of the currently displayed ad
            await CreateMirror();
            
            //show next1 ad
            string next1Url = currentAdInfo.Url;
            string next1MarketplaceAppId = currentAdInfo.MarketplaceAppId;
            // When the outgoing ad had a click target, currentAdInfo becomes the new ad but keeps
            // the old targets, and the new ones wait in nextAdInfo. Example: ad A with url a is
            // replaced by ad B with url b; for 2 seconds a tap opens a, then
            // OnAnimationClickTimerTick makes it open b.
            if ((next1Url != null)||(next1MarketplaceAppId!=null))
            {
                nextAdInfo=new AdInfo()
                {
                    Url = newAd.Url,
                    MarketplaceAppId=newAd.MarketplaceAppId
                };
                currentAdInfo=newAd;
                currentAdInfo.Url  = next1Url;
                currentAdInfo.MarketplaceAppId=next1MarketplaceAppId;
               
            }
            else
            {
                currentAdInfo=newAd;
            }
           
            // A text ad is displayed right away. An image ad first has its bytes fetched, and
            // OnNetworkManagerImageLoaded then repeats the display steps. Any other AdType shows
            // nothing.
            if (currentAdInfo.AdType == "Text")
            {
                DisplayTextAd();
                this.SwitchLogo();
                OnAdLoaded(currentAdInfo);
                LogAdImpression();
                RunTransitionAnimation();

            }
            else if (currentAdInfo.AdType == "Image")
            {
                this.networkManager.LoadAdImage(currentAdInfo);
            }
        }

        private void OnNetworkManagerAdLoadingError(object sender, AdLoadingErrorEventArgs e)
        {
            // Client errors take the same path as local ones, including the CollapseOnError
            // collapse.
            OnAdLoadingError(e.Error);
        }

        private void OnNetworkManagerNoAd(object sender, NoAdEventArgs e)
        {
            // No ad is not treated as an error: the control is not collapsed and only NoAd is
            // raised.
            OnNoAd(e.Message);
        }

        #endregion

        #region User interface methods

        private void DisplayTextAd()
        {
            // Only line1 is checked; the other three lines, imageAd and textAdFrame are assumed to
            // exist with it.
            if ((this.line1 != null) && (currentAdInfo != null))
            {
                this.line1.Text = currentAdInfo.Line1;
                this.line2.Text = currentAdInfo.Line2;
                this.line3.Text = currentAdInfo.Line3;
                this.line4.Text = currentAdInfo.Line4;
                this.imageAd.Visibility = Visibility.Collapsed;
                this.textAdFrame.Visibility = Visibility.Visible;
                this.textAdFrame.Background=new SolidColorBrush(Colors.Black);
            }
        }

        private async void OnNetworkManagerImageLoaded(object sender, ImageLoadedEventArgs e)
        {
            // Empty image data is ignored, with no event raised and the previous content left in
            // place.
            if (e.ImageData.Length > 0)
            {
                try
                {
                    BitmapImage ImageToShow = new BitmapImage();

                    var store = new InMemoryRandomAccessStream();
                    using (var writer = new DataWriter(store))
                    {
                        // The bytes go into an in-memory stream. After the write the stream
                        // position sits at the end, so Seek(0) is needed before SetSource can read
                        // the image.
                        writer.WriteBytes(e.ImageData);
                        await writer.StoreAsync(); 
                        store.Seek(0);
                        ImageToShow.SetSource(store);
                    }
                    DisplayImageAd(ImageToShow);
                    this.SwitchLogo();
                    OnAdLoaded(currentAdInfo);
                    LogAdImpression();
                   
                    this.RunTransitionAnimation();
                   
                }
                catch (Exception ex)
                {
                    // A decode or display failure raises AdLoadingError, and CollapseOnError
                    // applies.
                    OnAdLoadingError(ex);
                }
            }
         
        }

        private void DisplayImageAd(BitmapImage img)
        {
            // Shows the image and hides the text frame, the reverse of DisplayTextAd.
            this.imageAd.Source=img;
            this.imageAd.Visibility = Visibility.Visible;
            this.textAdFrame.Visibility = Visibility.Collapsed;
        }

        private void SwitchLogo()
        {
            if (this.telvoVanLogo != null)
            {
                // Each ad decides through ShowLogo whether the logo image is shown over it.
                if (this.currentAdInfo.ShowLogo)
                {
                    this.telvoVanLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    this.telvoVanLogo.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void SetInDesignerTexts()
        {
            // Fills the four lines with fixed sample text so the layout can be previewed in the
            // designer.
            if (DesignMode.DesignModeEnabled)
            {
                this.line1.Text = "TelvoVan for Windows Phone";
                this.line2.Text = "adnetwork.example";
                this.line3.Text = "Promote your apps";
                this.line4.Text = "FREE";
                textAdFrame.BorderThickness = new Thickness(1);
            }
        }

        #endregion

        #region Event raising

        private void OnAdLoaded(AdInfo newAd)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null reference.
            EventHandler<AdLoadedEventArgs> handler = this.AdLoaded;
            if (handler != null)
            {
                handler(this, new AdLoadedEventArgs(newAd));
            }
        }

        private void OnAdClick(AdInfo ad)
        {
            EventHandler<AdClickEventArgs> handler = this.AdClick;
            if (handler != null)
            {
                handler(this, new AdClickEventArgs(ad));
            }
        }

        private void OnAdLoadingError(Exception error)
        {
            // The control collapses before subscribers are told of the error.
            if (this.CollapseOnError)
            {
                this.Visibility = Visibility.Collapsed;
            }

            EventHandler<AdLoadingErrorEventArgs> handler = this.AdLoadingError;
            if (handler != null)
            {
                handler(this, new AdLoadingErrorEventArgs(error));
            }
        }

        private void OnNoAd(string message)
        {
            EventHandler<NoAdEventArgs> handler = this.NoAd;
            if (handler != null)
            {
                handler(this, new NoAdEventArgs(message));
            }
        }

        #endregion

        #region Event handlers
        private void LogAdImpression()
        {
            // Cached ads are never logged as impressions here; only fresh ads outside the designer
            // start the delayed visibility check.
            if (!CachedAdUsed)
            {
                if (!DesignMode.DesignModeEnabled)
                {
                    this.loggingTimer.Start();
                }
            }
            // Reset on both paths, so the flag applies only to the ad just displayed.
            CachedAdUsed = false;    
        }

        private void OnLoggingTimerTick(object sender, object e)
        {
            // The first successful check stops the timer and logs the impression once. While the
            // check keeps failing, the timer keeps ticking and raises AdLoadingError every 3
            // seconds.
            if (this.IsUsable)
            {
                // The IsEnabled check keeps a tick that arrives after the timer was stopped from
                // logging a second impression.
                if ((this.loggingTimer != null) && (this.loggingTimer.IsEnabled))
                {
                    this.loggingTimer.Stop();

                    // Log the impression
                    this.networkManager.LogAdImpression(this.currentAdInfo);
                }
            }
            else
            {
                OnAdLoadingError(new Exception("Ad control is hidden by other control or invisible"));

                // Show warning for test mode
                if (this.IsTest)
                {
                    // In test mode both timers pause while the dialog is open, and the dialog's OK
                    // command restarts them.
                    this.loadingTimer.Stop();
                    this.loggingTimer.Stop();

                    try
                    {
                        var messageDialog = new MessageDialog("Some element is covering TelvoVan ad control. Make sure the control is fully visible and is not hidden or resized by other elements or animations.");
                        messageDialog.Commands.Add(new UICommand("OK", MessageDialogClosed));
                        // ShowAsync is not awaited, so the handler returns at once; failures to
                        // show the dialog are swallowed.
                        messageDialog.ShowAsync();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void MessageDialogClosed(IUICommand command)
        {
            // Restarts the logging check and the refresh timer that were paused for the test-mode
            // dialog.
            this.loggingTimer.Start();
            this.loadingTimer.Start();
        }

        private void OnInstallationLogCompleted(object sender, object e)
        {
            // The flag is set in memory first; if saving fails, the report is skipped for this
            // session but may be sent again after a restart.
            this.controlSettings.IsInstallationReported = true;
            try
            {
                SettingsManager.SaveSettings(this.controlSettings);
            }
            catch
            {
            }
        }

        private void OnClickTargetTapped(object sender, TappedRoutedEventArgs e)
        {
           // Taps on the main panel and on three of the markers all end up here.
           HandleAdClick();
        }

        /// <summary>
        /// AdClick is raised for every tap on a shown ad, even one with no target. A store id takes
        /// priority over a Url. Only the store path saves the clicked id for a later
        /// LogPreviousClick. The web path instead opens a click-logging URI built from the ad id,
        /// orientation, size and ad type.
        /// </summary>
        private void HandleAdClick()
        {
            // Handle click
            if (this.currentAdInfo != null)
            {
                OnAdClick(this.currentAdInfo);

                try
                {
                    if (!String.IsNullOrEmpty(currentAdInfo.MarketplaceAppId))
                    {
                        SaveClickedAdId();
                        this.actionManager.DisplayStore(this.currentAdInfo.MarketplaceAppId);
                    }
                    else if (!String.IsNullOrEmpty(this.currentAdInfo.Url))
                    {
                        this.actionManager.DisplayWebPage(this.networkManager.GetClickLogRequestUri(this.currentAdInfo.AdId, ApplicationView.GetForCurrentView().Orientation.ToString(), this.AdSize.ToString(), this.currentAdInfo.AdType));
                    }
                }
                catch
                {
                }
            }
        }

        private void OnClickLoadCompleted(object sender, object e)
        {
            // Clears the pending click so LoadNewAd stops re-sending it.
            this.controlSettings.ClickedAdId = null;
            try
            {
                SettingsManager.SaveSettings(this.controlSettings);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Stores the clicked ad id, orientation and size string. LogPreviousClick uses them on a
        /// later LoadNewAd, even after a restart, as long as saving succeeded.
        /// </summary>
        private void SaveClickedAdId()
        {
            this.controlSettings.ClickedAdId = this.currentAdInfo.AdId;
            this.controlSettings.ViewMode = ApplicationView.GetForCurrentView().Orientation.ToString();
            this.controlSettings.AdSize = this.AdSize.ToString();
            try
            {
                SettingsManager.SaveSettings(this.controlSettings);
            }
            catch
            {
               
            }
        }

        private void OnTelvoVanLogoTapped(object sender, TappedRoutedEventArgs e)
        {
            // The target page is fixed and does not depend on the current ad.
            actionManager.DisplayWebPage(new Uri("http://www.adnetwork.example/?utm_source=win8sdkxaml&utm_medium=logo&utm_campaign=win8sdk"));
        }

        #endregion
    }
}
