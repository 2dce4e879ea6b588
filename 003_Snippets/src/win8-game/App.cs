/*
 * On launch, reuses the GamePage that is already the window's content or builds one from the
 * launch arguments, then activates the window; the constructor stores the instance in the static
 * field.
 */
using System;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;

namespace win8_game
{
    /// <summary>
    /// The application: shows the page that hosts the game
    /// </summary>
    sealed partial class App : Application
    {
        public static App instance;

        public App()
        {
            instance = this;
        }

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            var gamePage = Window.Current.Content as GamePage;
            if (gamePage == null)
            {
                gamePage = new GamePage(args);
                Window.Current.Content = gamePage;
            }
            Window.Current.Activate();
        }
    }
}
