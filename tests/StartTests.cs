/*
 * Drives the running game with taps and keys, and checks menu changes, text lookup by language,
 * colour codes in a bitmap font and lists that scroll. The constructor resets the game, erases any
 * saved mid-level game and opens the main menu, so menu tests start from Play, Medals and Options.
 * Render and FourByFourFont serve the drawing tests. Render draws into an off-screen 480x800
 * target inside GameHost.Get and returns its pixels, and FourByFourFont writes a small font file
 * and loads it.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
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
            // Erasing the saved game keeps Continue out of the main menu checked below.
            GameHost.Run(() => { GameStorage.eraseTombstone(); g.mainFSM.initMainMenu(false); });
        }

        static MenuType Menu() { return GameHost.Get(() => GameMenu.getCurrentMenuType()); }

        [Fact]
        public void TheMouseWalksTheMenusAndBackReturns()
        {
            // Reads the private currentMenu list to get the labels as built.
            Assert.Equal(new[] { "Play", "Medals", "Options" }, GameHost.Get(() => ((System.Collections.Generic.List<MenuItem>)typeof(MenuManager).GetField("currentMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Select(i => i.text).ToArray()));

            GameHost.TapMenu("Play");
            Assert.Equal(MenuType.PlayMenu, Menu());
            GameHost.TapMenu("Score rush");
            Assert.Equal(MenuType.DifficultyMenu, Menu());
            GameHost.TapMenu("Normal");
            Assert.Equal(MenuType.SelectLevelMenu, Menu());
            // Escape steps back one menu, as Back does.
            GameHost.Key("Escape");
            Assert.Equal(MenuType.DifficultyMenu, Menu());
            GameHost.TapMenu("Back");
            Assert.Equal(MenuType.PlayMenu, Menu());

            GameHost.TapMenu("Time attack");
            Assert.Equal(MenuType.SelectLevelTimeAttackMenu, Menu());
            // The time-attack level menu puts one XAML button on the page; two frames after its
            // click the play menu is current.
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
            // With broken bricks set high beforehand, two frames on the medals menu must bring
            // medalCounter to at least 0.5.
            Assert.True(GameHost.Get(() => g.stats.medalCounter) >= 0.5f);
            GameHost.Key("Escape");
            Assert.Equal(MenuType.MainMenu, Menu());
        }

        [Fact]
        public void TextsComeFromTheLanguageFileThenEnglishThenTheKey()
        {
            // A German file holding only "yes": yes is found there, no falls back to English, and
            // an unknown key comes back as itself.
            string file = Path.Combine(System.AppContext.BaseDirectory, "Content", "text", "de.xml");
            File.WriteAllText(file, "<resources><string name=\"yes\">Ja</string></resources>");
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                Initialization.reloadLanguageData();
                // YES is the upper-case form of the looked-up yes.
                Assert.Equal(("Ja", "JA", "No"), (g.yes, g.YES, g.no));
                Assert.Equal("Name changed", g.t("Name changed"));

                // what is saved loads again, marks and all
                Lang.currentLanguage.setText("R&D", "<\"Ja\">");
                Lang.currentLanguage.saveAsXML("de.xml");
                File.WriteAllBytes(file, FileIO.readLocalFile("de.xml").ToArray());
                Initialization.reloadLanguageData();
                Assert.Equal(("Ja", "<\"Ja\">"), (g.yes, g.t("R&D")));
            }
            finally
            {
                // Deleting the file and restoring the culture before reloading brings English
                // back, checked after the finally block.
                File.Delete(file);
                CultureInfo.CurrentUICulture = culture;
                Initialization.reloadLanguageData();
            }
            Assert.Equal("Yes", g.yes);
        }

        /// <summary>Draws on the game's thread into a 480x800 target and returns its pixels.</summary>
        static Color[] Render(System.Action<SpriteBatch> draw)
        {
            return GameHost.Get(() =>
            {
                var target = new RenderTarget2D(g.GraphicsDevice, 480, 800);
                g.GraphicsDevice.SetRenderTarget(target);
                g.GraphicsDevice.Clear(Color.Black);
                var batch = new SpriteBatch(g.GraphicsDevice);
                draw(batch);
                g.GraphicsDevice.SetRenderTarget(null);
                var pixels = new Color[480 * 800];
                target.GetData(pixels);
                return pixels;
            });
        }

        /// <summary>A font of 95 characters, each the top left 4x4 of its (placeholder) texture.</summary>
        static KFont2 FourByFourFont()
        {
            // Each of the 95 chars maps to rect 0,0,4,4, so every glyph is 4x4 pixels.
            File.WriteAllText(Path.Combine(System.AppContext.BaseDirectory, "Content", "fourbyfour.fdt"),
                "{charList}\n" + string.Concat(Enumerable.Repeat("\t{char}\n\t\t{rect}0,0,4,4\n", 95)));
            var font = new KFont2(0);
            GameHost.Run(() => font.loadDorrarenFont(g.Content, "fourbyfour", -1, 4));
            return font;
        }

        [Fact]
        public void ColourCodesColourTheTextAndTakeNoRoom()
        {
            var font = FourByFourFont();
            int plain = 0, coloured = 0;
            var pixels = Render(batch =>
            {
                batch.Begin();
                plain = font.print(batch, 0, 100, "AB");
                // The colour-code prefix changes the colour but adds no width, so both prints
                // return the same width.
                coloured = font.print(batch, 0, 0, KFont2.changeColor(Color.Red) + "AB");
                batch.End();
            });
            Assert.Equal(plain, coloured);
            Assert.Equal(plain, font.getTextWidth(KFont2.changeColor(Color.Red) + "AB", PrintFlags.None));
            // Red must appear in the first four rows (480 * 4 pixels), where the coloured text was
            // drawn at y 0.
            Assert.Contains(Color.Red, pixels.Take(480 * 4));
        }

        [Fact]
        public void ScrolledListsStayBelowTheirTitle()
        {
            var device = GameHost.Get(() => g.GraphicsDevice);
            var box = new AsyncGuiDropBox(device, g.ingameFont, 1);
            // Twenty items are more than the drop box shows, so it can scroll.
            box.setItemList(Enumerable.Range(0, 20).Select(i => new AG_DropBoxItem("item")).ToList());
            box.setTitle("Pick one");
            // Thirty lines of text likewise overflow the viewer.
            var viewer = new AsyncGuiTextViewer(device, FourByFourFont(), " ", string.Join("\n", Enumerable.Repeat("AAAAAAAA", 30)));
            foreach (AsyncGuiControl list in new AsyncGuiControl[] { box, viewer })
            {
                list.init();
                var pixels = Render(batch =>
                {
                    list.Draw(g.tordeNoTime);
                    GestureManager.gestureList.Clear();
                    // One gesture with a y delta of -300 is fed between two draws; the list is
                    // cleared after Update so no later frame sees it again.
                    GestureManager.gestureList.Add(new GestureSample((GestureType)0x200, System.TimeSpan.Zero, Vector2.Zero, Vector2.Zero, new Vector2(0, -300), Vector2.Zero));
                    list.Update(g.tordeNoTime);
                    GestureManager.gestureList.Clear();
                    list.Draw(g.tordeNoTime);
                });
                // Rows 81 to 115 (35 rows of 480 pixels) must all keep this one colour, so
                // scrolled content is not drawn over that band.
                Assert.All(pixels.Skip(81 * 480).Take(35 * 480), p => Assert.Equal(new Color(32, 32, 128), p));
            }
        }
    }
}
