using System;
using Windows.UI.Core;

namespace Snippets
{
    /// <summary>
    /// Runs code on the XAML UI thread from the game
    /// </summary>
    public static class ThreadTools
    {
        static CoreDispatcher dispatcher;

        // call from the UI thread (GamePage)
        public static void initialize()
        {
            dispatcher = Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher;
        }

        public static void runInUIThread(Action action)
        {
            if (dispatcher == null)
            {
                action();
                return;
            }
            dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action());
        }
    }
}
