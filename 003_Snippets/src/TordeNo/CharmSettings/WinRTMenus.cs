using System;
using System.Linq;

using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Controls;
using Windows.UI.Popups;
using Windows.UI.ApplicationSettings;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Core;

namespace TordeNo.CharmSettings
{
    static class WinRTMenus
    {
        private static Popup popup;
        static private CharmOptionEntry currentCharmOptionEntry = null;

        /// <summary>
        /// Commands appear in the charm in this order. The sound entry reads its sliders back when
        /// its flyout closes.
        /// </summary>
        private static CharmOptionEntry[] options = { new CharmOptionEntry("cmd_sound", "Sound options", soundPanel, soundPanelExiting),
                                                      new CharmOptionEntry("cmd_about", "About", aboutPanel)};


        //You must pass a CharmOptionEntry describing the content of the popup
        private static Popup createStandarMenu(CharmOptionEntry entry)
        {
            // The flyout is 346.8 wide and pinned to the right edge. Example: on a 1366-wide
            // window, Left is 1019.2.
            double width = 24 * 14.45; 
            var bounds = Window.Current.Bounds;

            // Kept so that onPopupClosed calls this entry's onClose. Opening another entry
            // replaces it, along with the popup field.
            currentCharmOptionEntry = entry;

            popup = new Popup();
            //These are the functions that get called when the menu closes

            popup.Closed += onPopupClosed;

            // Subscribed on every open and removed in onPopupClosed, so each open and close pair
            // adds and removes one handler.
            Window.Current.Activated += OnWindowActivated;            
            popup.IsLightDismissEnabled = true;
            popup.Width = width;
            popup.Height = 800;

            SimpleSettingsNarrow mypopupPanel = new SimpleSettingsNarrow(entry.populateFunc);
            mypopupPanel.Width = width;
            mypopupPanel.Height = 800;
            mypopupPanel.setTitle(entry.label);


            popup.Child = mypopupPanel;

            popup.SetValue(Canvas.LeftProperty, bounds.Width - width);
            popup.SetValue(Canvas.TopProperty, 0);

            popup.IsOpen = true;
            return popup;
        }


        // this method closes the popup if the window loses focus (when the charms are activated, for example)
        private static void OnWindowActivated(object sender, Windows.UI.Core.WindowActivatedEventArgs e)
        {
            if (e.WindowActivationState == CoreWindowActivationState.Deactivated)
            {
                // Closing raises Closed, which runs the entry's onClose and detaches this handler.
                popup.IsOpen = false;
            }
        }

        // This method detaches the window.activated event listener
        // We can't do this in the onWindowActivated method because something is keeping a reference to the delegate and calling it
        //    when the popup event gets called (we're removing the delegate a bit too soon). If we remove it here it works fine.
        private static void onPopupClosed(object sender, object e)
        {
            if (currentCharmOptionEntry != null && currentCharmOptionEntry.onClose != null)
                currentCharmOptionEntry.onClose(sender,e);
      
            Window.Current.Activated -= OnWindowActivated;
        }



        //This is called when the user clicks on the settings charm, it adds the options to the panel
        //You can then use the supplied CharmOptionEntry members to add things to the popup, see the soundPanel function for an example
        public static void setupOptionsCharm(Panel panel, SettingsPaneCommandsRequestedEventArgs args)
        {
            // for each set of strings supplied by the developer add an options menu entry
            foreach (CharmOptionEntry opt in options)
            {
                // foreach gives each iteration its own opt, so every command opens its own entry.
                SettingsCommand msgOption = new SettingsCommand(opt.commandID,opt.label,
                    (x)=>{ createStandarMenu(opt); } );
                args.Request.ApplicationCommands.Add(msgOption);
            }
        }

        static void voidPopulateFunction(Panel panel)
        {

        }





        static void musicVolumeChanged(object sender,RangeBaseValueChangedEventArgs e)
        {
            // This undoes Value = musicVol*33, with truncation: 99 gives 3, 50 gives 1, 100 gives
            // 3.
            g.cfg.musicVol = (int)(e.NewValue/ 33.0);
            Music.changeSongVolume(false);
        }






        static void soundPanel( Panel panel )
        {
            // if it's not narrow, you might want to make it wider here

            panel.Children.Add(new TextBlock {Text="Music volume",FontSize=16}    );
            Slider musicSlider = new Slider() {Width=480-15-15-100, Name = "musicSlider", Value = g.cfg.musicVol*33};
            musicSlider.ValueChanged+= musicVolumeChanged;
            panel.Children.Add(musicSlider);

            panel.Children.Add(new TextBlock { Text = "Sound volume", FontSize = 16 });
            // This slider has no change handler, so sound volume is only stored when
            // soundPanelExiting reads it on close.
            panel.Children.Add(new Slider() { Width = 480 - 15 - 15 - 100, Name = "soundSlider", Value = g.cfg.soundVol*33 });
        }



        static void soundPanelExiting(object sender, object e)
        {
            // Runs as the sound entry's onClose. Sliders are found by Name, so these names must
            // match the ones set in soundPanel.
            var popup = sender as Windows.UI.Xaml.Controls.Primitives.Popup;
            if (popup == null) return;
            var mainWindow = popup.Child as SimpleSettingsNarrow;
            if (mainWindow == null) return;
            var panel = mainWindow.getStackPanel();
            foreach (UIElement el in panel.Children)
            {
                var slider = el as Slider;
                if (slider != null)
                {
                    if (slider.Name == "musicSlider")
                    {
                        g.cfg.musicVol = (int)(slider.Value / 33);
                        Music.changeSongVolume(false);
                    }
                    if (slider.Name == "soundSlider")
                    {
                        g.cfg.soundVol = (int)(slider.Value / 33);
                    }

                }
            }
        }



        static UIElement linkableURLButton(string text, string link = null)
        {
            // Without a link, the caption is also the target, so it has to be a full URI.
            if (link == null) link = text;
            var tBlock = new Button();
            tBlock.Content = text;

            tBlock.HorizontalAlignment = HorizontalAlignment.Right;
            tBlock.Click += async (sender, e) =>
            {
                // Create a Uri object from a URI string 
                var uri = new Uri(link);
                // Launch the URI
                var success = await Windows.System.Launcher.LaunchUriAsync(uri);
            };
            return tBlock;
        }

        static void aboutPanel(Panel panel)
        {
            panel.Children.Add(new TextBlock { Text = "Code: MelbeRel", FontSize = 16, TextAlignment = TextAlignment.Center});
            panel.Children.Add(new TextBlock { Text = "Art:  Mirovio", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "Complementary art:  Ixririx", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "Menu art: gfxplace.com", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "Testing: Robin Marsh", FontSize = 16, TextAlignment = TextAlignment.Center });
            // Empty text blocks act as blank lines.
            panel.Children.Add(new TextBlock { Text = "", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "Contact:", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "support@mimevik.example", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "Twitter:", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(linkableURLButton("http://www.twitter.com/MelbeRel"));
            panel.Children.Add(new TextBlock { Text = "", FontSize = 16, TextAlignment = TextAlignment.Center });
            panel.Children.Add(linkableURLButton("Privacy policy","http://www.mimevik.example/web/privacy.html"));
        }


    }
}
