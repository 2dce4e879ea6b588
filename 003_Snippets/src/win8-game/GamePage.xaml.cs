/*
 * Hosts the game on a swap-chain panel. The constructor publishes the layout grid, initializes
 * thread tools, hooks the settings charm, and then creates the game bound to the current core
 * window and this panel.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.ApplicationModel.Activation;
using TordeNo;
using MonoGame.Framework;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;
using Windows.UI.Xaml.Navigation;
using TordeNo.CharmSettings;
namespace win8_game
{
    /// <summary>
    /// The SwapChainPanel on which the game is displayed.
    /// </summary>
    public sealed partial class GamePage : SwapChainBackgroundPanel
    {
        private readonly XNAMain _game;
        /// <summary>
        /// Set from LayoutRoot in the constructor. Because it is static, each newly built page
        /// overwrites it.
        /// </summary>
        public static Grid rootGrid;
        private void MySettingsBackClicked(object sender, RoutedEventArgs e)
        {
            // Only raises a flag here; no navigation happens in this handler.
            g.backPressed = true;
        }



        public GamePage(LaunchActivatedEventArgs args)
        {
            InitializeComponent();
            rootGrid = LayoutRoot;

            Snippets.ThreadTools.initialize();

            SettingsPane.GetForCurrentView().CommandsRequested += MainGame_CommandsRequested;

            _game = XamlGame<XNAMain>.Create("",Windows.UI.Xaml.Window.Current.CoreWindow, this);
        }



        void MainGame_CommandsRequested(SettingsPane sender, SettingsPaneCommandsRequestedEventArgs args)
        {
            // Runs every time the settings charm opens and hands command setup to WinRTMenus.
            WinRTMenus.setupOptionsCharm(this, args);
        }
    }
}
