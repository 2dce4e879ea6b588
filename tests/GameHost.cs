using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using TordeNo;
using Windows.UI.Xaml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game started the program's way (Application.Start with App) on a thread of its own, in a
    /// window of the X display (Xvfb in CI). Tests act on it on its own thread, between frames, and
    /// click in its window with xdotool as the user.
    /// </summary>
    static class GameHost
    {
        /// <summary>
        /// Only one game runs per test process; Start does nothing once the thread exists.
        /// </summary>
        static Thread thread;

        public static void Start()
        {
            if (thread != null)
                return;
            Setup.FreshAppData();
            Setup.UseServers();
            // A background thread does not keep the test process alive after the tests end.
            thread = new Thread(() => Application.Start(p => new win8_game.App())) { IsBackground = true };
            thread.Start();
            // onlineID stays -1 until the server's answer to hello has been applied.
            Setup.WaitFor(() => g.loadPassed && g.status == FSMStatus.FSM_MENU && g.cfg.onlineID != -1, 60);
        }

        /// <summary>Back at the main menu, with nothing on top of it.</summary>
        public static void Reset()
        {
            Start();
            Run(() =>
            {
                // Clearing ownAdsControl removes any own ad left on top by an earlier test.
                g.ownAdsControl = null;
                g.status = FSMStatus.FSM_MENU;
                GameMenu.setMenu(MenuType.MainMenu);
            });
        }

        /// <summary>Waits until the game has drawn a frame.</summary>
        public static void Drawn()
        {
            // A default viewport has width 0, so the wait below passes only after a new frame has
            // been drawn.
            Run(() => g.lastViewport = new Microsoft.Xna.Framework.Graphics.Viewport());
            Setup.WaitFor(() => Get(() => g.lastViewport.Width != 0));
        }

        /// <summary>Runs the action on the game's thread at its next update, and waits for it.</summary>
        public static void Run(Action action)
        {
            Start();
            // The wait is bounded at 20000 ms. The assertion fails the test if the game thread
            // never ran the action.
            Assert.True(Window.Current.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => action()).AsTask().Wait(20000), "the game did not run it");
        }

        public static T Get<T>(Func<T> read)
        {
            // The value is written on the game thread, and Run returns only after that write has
            // happened.
            T value = default(T);
            Run(() => value = read());
            return value;
        }

        /// <summary>Lets the game run the given number of updates.</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Run(() => { });
        }

        /// <summary>Moves the game's clock forward.</summary>
        public static void Advance(int milis)
        {
            Run(() =>
            {
                // offset is the game clock minus XNA's clock. Both are moved by milis, so the game
                // clock jumps ahead. For example, total 5000 with XNA at 4000 gives offset 1000,
                // and Advance(61000) gives total 66000 and offset 62000.
                int offset = g.tordeNoTime.totalMilis - (int)XNAMain.instance.xnaGameTime.TotalGameTime.TotalMilliseconds;
                g.tordeNoTime = new Snippets.TordeNoTime(g.tordeNoTime.totalMilis + milis, offset + milis);
            });
        }

        /// <summary>Clicks at a point of the game's 480x800 screen, as the user does.</summary>
        public static void Tap(int x, int y)
        {
            var screen = Get(() =>
            {
                var bounds = XNAMain.instance.Window.ClientBounds;
                // xdotool works in display coordinates, so the GUI point is converted and shifted
                // by the window's client origin.
                return Snippets.CoordConv.guiToScreen(new Vector2(x, y)) + new Vector2(bounds.X, bounds.Y);
            });
            Xdotool("mousemove", ((int)screen.X).ToString(), ((int)screen.Y).ToString(), "mousedown", "1");
            // The frames between press and release let the game see them in separate updates.
            Frames(3);
            Xdotool("mouseup", "1");
            Frames(3);
        }

        /// <summary>Clicks the item of the menu on screen that shows the text.</summary>
        public static void TapMenu(string text)
        {
            // currentMenu is private static and is read through reflection. Single throws if no
            // item, or more than one, shows the text.
            var item = Get(() => ((System.Collections.Generic.List<MenuItem>)typeof(MenuManager).GetField("currentMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Single(i => i.text == text));
            Tap(item.rect.Center.X, item.rect.Center.Y);
        }

        public static void Key(string key)
        {
            Xdotool("keydown", key);
            Frames(3);
            Xdotool("keyup", key);
            Frames(3);
        }

        static void Xdotool(params string[] args)
        {
            var info = new ProcessStartInfo("xdotool");
            // ArgumentList passes each argument unsplit, and WaitForExit makes the input land
            // before the next step.
            foreach (var a in args)
                info.ArgumentList.Add(a);
            using (var p = Process.Start(info))
                p.WaitForExit();
        }
    }
}
