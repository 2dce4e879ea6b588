/*
 * Drives the front-end menus: it builds one list of MenuItem entries per list-based screen, keeps
 * a history stack of MenuType values, and routes each frame's update and render to the screen on
 * top of that stack. setMenu pushes a screen and hands its list (or null) to MenuManager, calling
 * the screen class's init where there is one; setPreviousMenu pops back. setupMainMenu must run
 * first, since updateMenu, renderMenu and getCurrentMenuType all read the stack's last entry. Each
 * update frame also takes at most one queued server response and applies it, including HELLO
 * settings such as ad configuration, server time and the canRate flag the options menu reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Snippets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using TordeNo.Networking;
using System.IO;
using TordeNo.Gui;

namespace TordeNo
{
	static class GameMenu
	{
		/// <summary>
		/// Screen that a difficulty choice leads to; the Score rush item writes it, and it is read
		/// only when a difficulty item is picked, so it follows the last mode chosen.
		/// </summary>
		private static MenuType menuAfterDifficulty;

		private static List<MenuItem> mainMenu;
		private static List<MenuItem> playMenu;
		private static List<MenuItem> optionsMenu;
		private static List<MenuItem> difficultyMenu;
		private static List<MenuItem> genericBackMenu;
		private static List<MenuItem> optionsOnlineMenu;
		private static List<MenuItem> aboutTwitterMenu;

        #region MENU ITEM NEW CLIENT HANDLING
		/// <summary>
		/// Builds three CRLF-separated {key}value lines (game id 0, online id, server timestamp),
		/// encodes them as UTF-8 then Base64 so they travel as one query-string parameter, and
		/// opens the resulting address in the browser.
		/// </summary>
		private static void showPubli()
		{
			// Notify the server!!
			string crudeData = "{gameID}" + 0 + "\r\n"
							+ "{userID}" + g.cfg.onlineID + "\r\n"
							+ "{stamp}" + ServerTime.getServerTimeAsSQLString() + "\r\n";

			byte[] base64Bytes = Encoding.UTF8.GetBytes(crudeData);
			string base64Data = Convert.ToBase64String(base64Bytes);

			string url = String.Format("http://online.gamestudio.example/ourgames/wp.php?data={0}", base64Data);

			Tools.openBrowser(url);
		}
        #endregion

		#region INITIALIZE MENUS
		private static void initMainMenu()
		{
			// Positions use yposMenu += heightSpace inside each constructor, so the first item
			// already sits one step below the start. With a saved game the spacing drops to 32 to
			// fit four items: Continue, Play, Medals and Options at renderYStart+96, 128, 160 and
			// 192; without one, three items sit at +100, 136 and 172.
			int yposMenu = 64 + g.renderYStart;
			int heightSpace = 36;
			bool continueAvailable = false;

			continueAvailable = GameStorage.isTombstoneAvailable();

			if (continueAvailable)
				heightSpace -= 4;

			mainMenu = new List<MenuItem>();

			if (continueAvailable)
			{
				MenuItem miContinue = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Continue game");
				miContinue.action = () => { g.mainFSM.setLoadTombstone(); };
				mainMenu.Add(miContinue);
			}

			#region MAIN MENU ITEM LIST
			MenuItem miPlay = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Play");
			miPlay.action = () => { setMenu(MenuType.PlayMenu); };
			mainMenu.Add(miPlay);

			MenuItem miLeaderboard = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Medals");
			miLeaderboard.action = () => { setMenu(MenuType.MedalsMenu); };
			mainMenu.Add(miLeaderboard);

			MenuItem mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Options");
			mi.action = () => 
			{
                // Opens the system settings pane on the UI thread instead of pushing a MenuType;
                // any exception is swallowed, so a failure leaves the menu as it was.
                ThreadTools.runInUIThread(() => { try { Windows.UI.ApplicationSettings.SettingsPane.Show(); } catch { } });
			};
			mainMenu.Add(mi);
			#endregion
		}

		private static void initPlayMenu()
		{
			int yposMenu = 96 + g.renderYStart;
			int heightSpace = 40;

			playMenu = new List<MenuItem>();

			MenuItem miCarreraPuntos = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Score rush");
			miCarreraPuntos.action = () => 
						{ 
							g.gameMode = GameMode.SCORE_RUSH;
							// Score rush goes through the difficulty screen, which then continues
							// to level selection through menuAfterDifficulty.
							menuAfterDifficulty = MenuType.SelectLevelMenu; 
							setMenu(MenuType.DifficultyMenu); 
						};
			playMenu.Add(miCarreraPuntos);

			MenuItem mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Time attack");
			mi.action = () => 
						{ 
							g.gameMode = GameMode.TIME_ATTACK;
							// Time attack skips the difficulty screen and fixes the difficulty at
							// 2, the same value the Normal item sets.
							g.dificultat = 2;
							setMenu(MenuType.SelectLevelTimeAttackMenu);
						};
			playMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Back");
			mi.action = () => { setPreviousMenu(); };
			playMenu.Add(mi);
		}

		private static void initDifficultyMenu()
		{
			int yposMenu = 36 + g.renderYStart;
			int heightSpace = 40;

			difficultyMenu = new List<MenuItem>();

			MenuItem mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Very easy");
			// Difficulty values run from 0 to 4 in the order the items are listed.
			mi.action = () => { g.dificultat = 0; setMenu(menuAfterDifficulty); };
			difficultyMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Easy");
			mi.action = () => { g.dificultat = 1; setMenu(menuAfterDifficulty); };
			difficultyMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Normal");
			mi.action = () => { g.dificultat = 2; setMenu(menuAfterDifficulty); };
			difficultyMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Hard");
			mi.action = () => { g.dificultat = 3; setMenu(menuAfterDifficulty); };
			difficultyMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Very hard");
			mi.action = () => { g.dificultat = 4; setMenu(menuAfterDifficulty); };
			difficultyMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Back");
			// Back pops this screen off the history and returns to whichever screen pushed it.
			mi.action = () => { setPreviousMenu(); };
			difficultyMenu.Add(mi);
		}

		private static void initGenericBackMenu()
		{
			// Fixed position with no renderYStart offset: the single item lands at y 336.
			int yposMenu = 8 * 37;
			int heightSpace = 40;

			genericBackMenu = new List<MenuItem>();

			MenuItem mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Back to menu");
			mi.action = () => { setPreviousMenu(); };
			genericBackMenu.Add(mi);
		}

		private static void initAboutTwitterMenu()
		{
			// Items land at y 296 and 336, with no renderYStart offset.
			int yposMenu = 8 * 32;
			int heightSpace = 40;

			aboutTwitterMenu = new List<MenuItem>();

			MenuItem miTwitter = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Twitter");
			miTwitter.action = () => { };
			aboutTwitterMenu.Add(miTwitter);

			miTwitter = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Back to menu");
			miTwitter.action = () => { setPreviousMenu(); };
			aboutTwitterMenu.Add(miTwitter);
		}

		/// <summary>
		/// Keyboard-input callback: a null or whitespace-only result is ignored; otherwise the name
		/// is cut to at most 16 characters (a 20-character entry keeps its first 16), stored in
		/// g.playerName, saved, and then sent to the server.
		/// </summary>
		private static void changeOnlineNameGetTypedChars(IAsyncResult r)
		{
			if (r.IsCompleted)
			{
				string str = Guide.EndShowKeyboardInput(r);
				if (str != null && str.Trim().Length > 0)
				{
					if (str.Length > 16)
						str = str.Substring(0, 16);

					g.playerName = str;
					GameStorage.saveGameData();
					NetThread.asyncModifyPlayerName(g.playerName);
				}
			}
		}

		public static void handleChangeOnlineName()
		{
			NetThread.asyncModifyPlayerName("jimmy connors");
		}

		private static void initOptionsMenu()
		{
			int yposMenu = 44 - 22 + g.renderYStart;
			int heightSpace = 40;

			optionsMenu = new List<MenuItem>();

			#region OPTIONS MENU ITEM LIST
			// Rate us appears only after more than 99 minutes of play (5,940,000 ms) and when the
			// HELLO reply set canRate. Otherwise the else branch still advances y, so Sound and
			// the items after it keep the same positions either way, starting at renderYStart+102.
			if (g.stats.milisPlayed > 99 * 1000 * 60 && g.stats.canRate)
			{
				MenuItem miRateUs = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Rate us");
				miRateUs.action = () => { };
				optionsMenu.Add(miRateUs);
			}
			else
			{
				yposMenu += heightSpace;
			}

			MenuItem miSound = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Sound");
			miSound.action = () => { setMenu(MenuType.OptionsSound); };
			optionsMenu.Add(miSound);

			MenuItem miConnection = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Online options");
			miConnection.action = () => { setMenu(MenuType.OptionsOnline); };
			optionsMenu.Add(miConnection);

			MenuItem miAbout = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "About");
			miAbout.action = () => { setMenu(MenuType.AboutMenu); };
			optionsMenu.Add(miAbout);

			MenuItem miBack = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Back");
			miBack.action = () => { setPreviousMenu(); };
			optionsMenu.Add(miBack);
			#endregion
		}

		private static void initOptionsOnlineMenu()
		{
			int yposMenu = 62 + g.renderYStart;
			int heightSpace = 40;

			optionsOnlineMenu = new List<MenuItem>();

			MenuItem mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Set name");
			mi.action = () => { handleChangeOnlineName(); };
			optionsOnlineMenu.Add(mi);

			mi = new MenuItem(g.guiWidth / 2, yposMenu += heightSpace, "Back");
			mi.action = () => { setPreviousMenu(); };
			optionsOnlineMenu.Add(mi);
		}

		private static void initMenus()
		{
			// Builds every list-based screen; the history stack is left alone.
			initMainMenu();
			initPlayMenu();
			initOptionsMenu();
			initDifficultyMenu();
			initGenericBackMenu();
			initOptionsOnlineMenu();
			initAboutTwitterMenu();
		}

		#endregion
		
		/// <summary>
		/// Screen history: the last entry is the current screen. setMenu appends to it and
		/// setPreviousMenu removes from it.
		/// </summary>
		private static List<MenuType> menuStack = new List<MenuType>();
		/// <summary>
		/// While true, updateMenu stops taking server responses from the queue; every call to
		/// setMenu clears it again.
		/// </summary>
		public static bool lockedMainMenuNetMessageProcessing = false;
		/// <summary>
		/// Keyboard-input callback for a room number. Text that is not a whole int in range, such
		/// as an empty string or letters, makes int.Parse throw, and the catch only sets
		/// notValidRoomNumber; updateMenu shows the error box on its next frame.
		/// </summary>
		private static void joinRoomNumberGetTypedChars(IAsyncResult r)
		{
			if (r.IsCompleted)
			{
				string str = Guide.EndShowKeyboardInput(r);
				if (str != null)
				{
					try
					{
						int number = int.Parse(str);
						NetThread.addUser(number, -1, 0);
					}
					catch (Exception)
					{
						notValidRoomNumber = true;
					}
				}
			}
		}

		/// <summary>
		/// Deferred-action flags that updateMenu checks and clears.
		/// </summary>
		public static bool notValidRoomNumber = false;
		public static bool pendingChangeOnlineName = false;

		private static void joinRoomFunc()
		{
		}

		// functions
		public static void setupMainMenu()
		{
			// The lists must exist before the first screen is shown, and the stack needs its first
			// entry before update or render index into it.
			initMenus();
			menuStack.Add(MenuType.MainMenu);
			MenuManager.setNewMenu(mainMenu);
		}

		public static void setPreviousMenu()
		{
			// Removes the current screen, reads the one below it, removes that too, and lets
			// setMenu push it again so its list is reinstalled and its init runs. Example: [Main,
			// Play, Difficulty] becomes [Main], then [Main, Play]. Needs at least two entries, or
			// the index goes out of range.
			menuStack.RemoveAt(menuStack.Count() - 1);
			MenuType mt = menuStack[menuStack.Count() - 1];
			menuStack.RemoveAt(menuStack.Count() - 1);
			setMenu(mt);
		}

		public static void setMenu(MenuType mt)
		{
			setMenu(mt, 0);
		}

		public static void setMenu(MenuType mt, int param)
		{
			// Each screen change turns server-response processing back on.
			lockedMainMenuNetMessageProcessing = false;
			// The type is pushed even when no case below matches, so getCurrentMenuType and
			// setPreviousMenu still see it.
			menuStack.Add(mt);

			switch (mt)
			{
				case MenuType.MainMenu:			MenuManager.setNewMenu(mainMenu);			break;
				case MenuType.PlayMenu:			MenuManager.setNewMenu(playMenu);			break;
				case MenuType.OptionsMenu:		MenuManager.setNewMenu(optionsMenu);		break;
				case MenuType.OptionsOnline:	MenuManager.setNewMenu(optionsOnlineMenu);	break;
				case MenuType.DifficultyMenu:	MenuManager.setNewMenu(difficultyMenu);		break;

				// Screens drawn by their own class get a null item list here; their init prepares
				// them, and updateMenu and renderMenu call into them directly.
				case MenuType.SelectLevelMenu:
						MenuManager.setNewMenu(null);
						MenuSelectLevel.init();
						break;
				case MenuType.SelectLevelTimeAttackMenu:
						MenuManager.setNewMenu(null);
						MenuSelectLevelTimeAttack.init();
						break;
				case MenuType.FinalScoreMenu:
						MenuManager.setNewMenu(null);
						MenuScoreRushFinish.init();
						break;
				case MenuType.LeaderboardMenu:
						MenuManager.setNewMenu(null);
						// param reaches only this case; setMenu(mt) passes 0.
						MenuLeaderboards.init(g.gameMode == GameMode.SCORE_RUSH, param);
						break;
				case MenuType.AboutMenu:
						MenuManager.setNewMenu(aboutTwitterMenu);
						MenuAbout.init();
						break;
				case MenuType.OptionsConnection:
						// Three screens share genericBackMenu, so its Back item returns through
						// the stack to whichever screen opened them.
						MenuManager.setNewMenu(genericBackMenu);
						MenuOptionsConnection.init();
						break;
				case MenuType.OptionsSound:
						MenuManager.setNewMenu(genericBackMenu);
						MenuOptionsSound.init();
						break;
				case MenuType.MedalsMenu:
						MenuManager.setNewMenu(genericBackMenu);
						MenuMedals.init();
						break;
				case MenuType.Game:
						// Game leaves MenuManager unchanged and instead hands control to the main
						// state machine, while Game itself stays on the stack.
						g.level = 0;
						g.status = FSMStatus.FSM_INIT_LEVEL;
						break;
				default:
						break;
			}
		}

		public static void processHello(string str)
		{
			// Parses a HELLO reply as header/value pairs until readHeader reports anything other
			// than KMLR_NoError. Values are applied in arrival order, so a repeated header keeps
			// its last value, and unknown headers are skipped rather than ending the loop.
			KMLReader reader = new KMLReader();

			string header = "";
			int headerIndex = 0;

			byte[] buffer = Encoding.UTF8.GetBytes(str);
			MemoryStream memStream = new MemoryStream(buffer);

			reader.setInputStream(memStream);

			while (reader.readHeader(ref header, ref headerIndex) == KMLReaderStatus.KMLR_NoError)
			{
				switch (header)
				{
					case "id": g.cfg.onlineID = reader.readInteger(); break;
					case "ip": g.cfg.lastIP = reader.readString(); break;
					case "adList":
						{
							string advertString = reader.readString();

							// The string reaches the live ad manager only when setAdvertString
							// returns true and that manager has already been created.
							if (g.cfg.adCfg.setAdvertString(advertString))
							{
								if (g.dorrarenAdvertManager != null)
									g.dorrarenAdvertManager.setAdvertConfiguration(advertString, SetAdConf.Delayed);
							}
						} 
						break;
					case "intList":
						{
							string advertString = reader.readString();
							if (g.cfg.intAdCfg.setAdvertString(advertString))
							{
								if (g.intAdManager != null)
									g.intAdManager.setAdvertConfiguration(advertString);
							}
						} 
						break;
					case "msg":
						{
							string message = reader.readString();
							Tools.asyncMessageBox("Message from a faraway land...", message);
						} 
						break;
					case "country": g.country = reader.readString(); break;
					case "canRate": g.stats.canRate = reader.readBool(); break;
					case "logLevel": g.stats.logLevel = reader.readInteger(); break;
					case "oai":
						{
							string ownAdsString = reader.readString();

							g.ownAds.setConfigurationString(ownAdsString);
							g.ownAds.reloadOwnAdInformation(0, g.cfg.country);
						} 
						break;

					case "time":
						{
							ServerTime.setServerTime(reader.readString());
						} 
						break;

					default: reader.skip(); break;
				}
			}
		}

		private static void processNetMessage(NetMessage nm)
		{
			// SET_NAME replies are space-separated, with a status code as the third token. On
			// anything not starting with 'OK ', code 2 or 3 picks a specific message and any other
			// or missing code gets the generic one; a null response yields no tokens and also gets
			// the generic one. On success, code 1, as in 'OK 7 1', means an earlier name was
			// replaced.
			if (nm.dataType == "SET_NAME")
			{
				if (nm.response == null || !nm.response.StartsWith("OK "))
				{
					string[] strs = nm.response != null ? nm.response.Split(' ') : new string[0];
					
					if (strs.Length > 2 && strs[2] == "2")
					{
						Tools.asyncMessageBox("Online server", "You're no longer allowed to change your name.");
					}
					else if (strs.Length > 2 && strs[2] == "3")
					{
						Tools.asyncMessageBox("Online server", "I'm a database newbie but I think your previous name was not really a name. I'm sure you know a lot more than me and will eventually find a bug, but you'll have to find another WP7 to continue testing SQL injection ;) ");
					}
					else
					{
						Tools.asyncMessageBox("Online server", "There was an error setting your player name. Please retry.");
					}
					return;
				}

				string[] objs = nm.response.Split(' ');
				if (objs[2] == "1")
				{
					Tools.asyncMessageBox("Online server", "A previous name was found inapropiated and was changed. Please do not submit inapropiated names again.");
				}
				else
				{
					Tools.asyncMessageBox("Online server", "Name changed");
				}
			}
			else if (nm.dataType == "ADD_USER")
			{
				if (nm.response.StartsWith("ERROR"))
				{
					// 'ERROR_ALREADY' also starts with 'ERROR', so it has to be tested inside the
					// ERROR branch.
					if (nm.response.StartsWith("ERROR_ALREADY"))
					{
						Tools.asyncMessageBox("Error", "Error: already a room member");
					}
					else
					{
						Tools.asyncMessageBox("Error", "Error: not a valid room number");
					}
				}
				else
				{
					// Split() with no arguments splits on whitespace; tokens from the third on are
					// rejoined as the room name, each followed by a space, so a reply 'x y Blue
					// Room' gives 'Blue Room '.
					string[] objs = nm.response.Split();
					string name = "";

					for (int i = 2; i < objs.Count(); i++)
					{
						name += objs[i] + " ";
					}

					Tools.asyncMessageBox("Success!", String.Format("You joined the room '{0}', however the room owner must accept your entry", name));

				}
			} else if (nm.dataType == "HELLO")
            {
                processHello(nm.response);
            }
		}

		/// <summary>
		/// Per-frame menu update, in this order: the deferred name change once the system keyboard
		/// (Guide) is closed, the deferred room-number error, the current screen's own update, then
		/// at most one queued server response.
		/// </summary>
		public static void updateMenu(TordeNoTime gameTime)
		{
			if (pendingChangeOnlineName && Guide.IsVisible == false)
			{
				// Cleared before the call so the change runs only once.
				pendingChangeOnlineName = false;
				handleChangeOnlineName();
			}

			if (notValidRoomNumber)
			{
				notValidRoomNumber = false;
				Tools.asyncMessageBox("Error", "Error: not a valid room number");
			}

			MenuType currentMenuType = menuStack[menuStack.Count() - 1];

			if (currentMenuType == MenuType.SelectLevelMenu)
			{
				MenuSelectLevel.updateMenuSelectLevel(gameTime);
			}
			else if (currentMenuType == MenuType.SelectLevelTimeAttackMenu)
			{
				MenuSelectLevelTimeAttack.updateMenuSelectLevel(gameTime);
			}
			else if (currentMenuType == MenuType.FinalScoreMenu)
			{
				MenuScoreRushFinish.updateScoreRushFinish(gameTime);
			}
			else if (currentMenuType == MenuType.LeaderboardMenu)
			{
				MenuLeaderboards.update(gameTime);
			}
			else if (currentMenuType == MenuType.AboutMenu)
			{
				MenuAbout.update(gameTime);
			}
			else if (currentMenuType == MenuType.OptionsConnection)
			{
				MenuOptionsConnection.update(gameTime);
			}
			else if (currentMenuType == MenuType.OptionsSound)
			{
				MenuOptionsSound.update(gameTime);
			}
			else if (currentMenuType == MenuType.MedalsMenu)
			{
				MenuMedals.update(gameTime);
			}
			else
			{
				if (currentMenuType == MenuType.MainMenu)
				{
					string res;
					// RtUpdate reports a click and the id of the element hit; 'removeAds' matches
					// the button id that renderMenu draws.
					bool click = MenuGenerator.RtUpdate(out res);

					if (click && res == "removeAds")
						g.inAppManager.purchaseProduct("removeAds");
				}

				MenuManager.updateMenu(gameTime);
			}

			if (!lockedMainMenuNetMessageProcessing)
			{
				NetMessage nm = NetThread.getMessageFromResponseQueue(false);
				if (nm != null)
					processNetMessage(nm);
			}
		}

		public static MenuType getCurrentMenuType()
		{
			return menuStack[menuStack.Count() - 1];
		}
		
		/// <summary>
		/// Clears to black, draws the background, then hands drawing to the current screen.
		/// </summary>
		public static void renderMenu(TordeNoTime gameTime)
		{
			g.GraphicsDevice.Clear(Color.Black);
			MenuType currentMenuType = menuStack[menuStack.Count() - 1];

			// Lazily rebuilds only the main menu list; the stack must already hold an entry, since
			// it is read just above.
			if (mainMenu == null)
			{
				initMainMenu();
				MenuManager.setNewMenu(mainMenu);
			}

			Tools.beginGuiSpriteBatch();
			// The source rectangle is the whole texture and the destination is the whole GUI area,
			// so the background stretches to fit.
			g.spriteBatch.Draw(g.menuBackground, new Rectangle(0, 0, g.guiWidth, g.guiHeight), new Rectangle(0, 0, g.menuBackground.Width, g.menuBackground.Height), Color.White);

			if (currentMenuType == MenuType.SelectLevelMenu)
			{
				MenuSelectLevel.renderSelectLevel();
			}
			else if (currentMenuType == MenuType.SelectLevelTimeAttackMenu)
			{
				MenuSelectLevelTimeAttack.renderSelectLevel();
			}
			else if (currentMenuType == MenuType.FinalScoreMenu)
			{
				MenuScoreRushFinish.renderScoreRushFinishMenu();
				g.spriteBatch.End();
			}
			else if (currentMenuType == MenuType.LeaderboardMenu)
			{
				MenuLeaderboards.render(gameTime);
				g.spriteBatch.End();
			}
			else if (currentMenuType == MenuType.AboutMenu)
			{
				MenuAbout.render(gameTime);
				g.spriteBatch.End();
			}
			else if (currentMenuType == MenuType.OptionsConnection)
			{
				MenuOptionsConnection.render(gameTime);
				g.spriteBatch.End();
			}
			else if (currentMenuType == MenuType.OptionsSound)
			{
				MenuOptionsSound.render(gameTime);
				g.spriteBatch.End();
			}
			else if (currentMenuType == MenuType.MedalsMenu)
			{
				MenuMedals.render(gameTime);
				g.spriteBatch.End();
			}
			else
			{
				if (currentMenuType == MenuType.MainMenu)
				{
					// The Remove Ads button is hidden when ad removal was bought or more than 20
					// bought diamonds remain unspent. Bought 50 and spent 25 leaves 25 and hides
					// it; bought 30 and spent 10 leaves exactly 20, so it still shows.
					bool visible = g.cfg.noAdvertsPurchased;
					if (g.cfg.boughtDiamonds - g.cfg.spentBoughtDiamonds > 20)
						visible = true;

					MenuGenerator.RtDraw();
					if (!visible)
					{
						Button.drawButton("removeAds", "Remove Ads", g.spriteBatch, g.guiWidth / 2, 160, 0, false);
					}
				}
				// The item list installed by setMenu is drawn last, after the main-menu extras.
				MenuManager.renderMenu();
				g.spriteBatch.End();
			}
		}		
	}
}
