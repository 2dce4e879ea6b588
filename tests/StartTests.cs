using System.Globalization;
using System.IO;
using System.Linq;
using Snippets;
using TordeNo;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Tests
{
    /// <summary>The game started the program's way, driven with the mouse and the keyboard.</summary>
    public class StartTests
    {
        public StartTests()
        {
            GameHost.Reset();
            GameHost.Run(() => { GameStorage.eraseTombstone(); g.mainFSM.initMainMenu(false); });
        }

        static MenuType Menu() { return GameHost.Get(() => GameMenu.getCurrentMenuType()); }

        [Fact]
        public void TheMouseWalksTheMenusAndBackReturns()
        {
            Assert.Equal(new[] { "Play", "Medals", "Options" }, GameHost.Get(() => ((System.Collections.Generic.List<MenuItem>)typeof(MenuManager).GetField("currentMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Select(i => i.text).ToArray()));

            GameHost.TapMenu("Play");
            Assert.Equal(MenuType.PlayMenu, Menu());
            GameHost.TapMenu("Score rush");
            Assert.Equal(MenuType.DifficultyMenu, Menu());
            GameHost.TapMenu("Normal");
            Assert.Equal(MenuType.SelectLevelMenu, Menu());
            GameHost.Key("Escape");
            Assert.Equal(MenuType.DifficultyMenu, Menu());
            GameHost.TapMenu("Back");
            Assert.Equal(MenuType.PlayMenu, Menu());

            GameHost.TapMenu("Time attack");
            Assert.Equal(MenuType.SelectLevelTimeAttackMenu, Menu());
            var back = win8_game.GamePage.rootGrid.Children.OfType<Button>().Single();
            GameHost.Run(() => back.RaiseClick());
            GameHost.Frames(2);
            Assert.Equal(MenuType.PlayMenu, Menu());
            GameHost.TapMenu("Back");
            Assert.Equal(MenuType.MainMenu, Menu());

            GameHost.Run(() => g.stats.brokenBricks = 20000);
            GameHost.TapMenu("Medals");
            Assert.Equal(MenuType.MedalsMenu, Menu());
            GameHost.Frames(2);
            Assert.True(GameHost.Get(() => g.stats.medalCounter) >= 0.5f);
            GameHost.Key("Escape");
            Assert.Equal(MenuType.MainMenu, Menu());
        }

        [Fact]
        public void TextsComeFromTheLanguageFileThenEnglishThenTheKey()
        {
            string file = Path.Combine(System.AppContext.BaseDirectory, "Content", "text", "de.xml");
            File.WriteAllText(file, "<resources><string name=\"yes\">Ja</string></resources>");
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                Initialization.reloadLanguageData();
                Assert.Equal(("Ja", "JA", "No"), (g.yes, g.YES, g.no));
                Assert.Equal("Name changed", g.t("Name changed"));
            }
            finally
            {
                File.Delete(file);
                CultureInfo.CurrentUICulture = culture;
                Initialization.reloadLanguageData();
            }
            Assert.Equal("Yes", g.yes);
        }
    }
}
