// Stand-in for the XAML application host and MonoGame's Windows 8 XAML host: Application.Start
// creates the app, calls its OnLaunched and then runs the game that XamlGame<T>.Create made, in a
// MonoGame DesktopGL window. Async continuations and exceptions of the game's thread go through a
// synchronization context that the game loop pumps, as on the UI thread; an exception nothing
// catches raises Application.UnhandledException. Only what this project calls.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Microsoft.Xna.Framework;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);
    public delegate void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e);

    public sealed class ApplicationInitializationCallbackParams { }

    public sealed class UnhandledExceptionEventArgs
    {
        public Exception Exception { get; internal set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        internal static Action run;

        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public event UnhandledExceptionEventHandler UnhandledException;

        public static void Start(ApplicationInitializationCallback callback)
        {
            callback(new ApplicationInitializationCallbackParams());
            Current.OnLaunched(new LaunchActivatedEventArgs());
            if (run != null)
                run();
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        /// <summary>Offers an exception nothing caught to the app; true when the app handled it.</summary>
        internal static bool RaiseUnhandled(Exception exception)
        {
            var e = new UnhandledExceptionEventArgs { Exception = exception };
            if (Current != null && Current.UnhandledException != null)
                Current.UnhandledException(Current, e);
            return e.Handled;
        }
    }

    /// <summary>The UI thread's context: what is posted to it runs at the game loop's next update.</summary>
    internal sealed class UIContext : SynchronizationContext
    {
        /// <summary>The context of the thread that runs the game, once XamlGame made one.</summary>
        internal static UIContext current;
        private readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        public override void Post(SendOrPostCallback d, object state) { posted.Enqueue(() => d(state)); }

        public void RunPosted()
        {
            Action action;
            while (posted.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    if (!Application.RaiseUnhandled(e))
                        throw;
                }
            }
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs { }
}

namespace Windows.UI.Xaml.Navigation
{
    public sealed class NavigationEventArgs { }
}

namespace MonoGame.Framework
{
    public static class XamlGame<T> where T : Game, new()
    {
        /// <summary>Creates the game on this thread, which becomes its UI thread; it runs once the app has launched.</summary>
        public static T Create(string launchParameters, CoreWindow window, SwapChainBackgroundPanel swapChainBackgroundPanel)
        {
            var context = new Windows.UI.Xaml.UIContext();
            Windows.UI.Xaml.UIContext.current = context;
            SynchronizationContext.SetSynchronizationContext(context);
            var game = new T();
            game.Components.Add(new Pump(game, context));
            Windows.UI.Xaml.Application.run = game.Run;
            return game;
        }

        private sealed class Pump : GameComponent
        {
            private readonly Windows.UI.Xaml.UIContext context;
            public Pump(Game game, Windows.UI.Xaml.UIContext context) : base(game) { this.context = context; }
            public override void Update(GameTime gameTime) { context.RunPosted(); }
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>No message box or keyboard input is ever shown through the Guide.</summary>
    public static class Guide
    {
        public static bool IsVisible { get { return false; } }
        public static int? EndShowMessageBox(IAsyncResult result) { return null; }
        public static string EndShowKeyboardInput(IAsyncResult result) { return null; }
    }
}
