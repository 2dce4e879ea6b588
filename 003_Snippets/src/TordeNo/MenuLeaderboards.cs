/*
 * Shows a leaderboard screen for two game types, Score Rush filtered by difficulty and Time Attack
 * filtered by a start-level band, each in a daily or all-time view. The leaderboard is requested
 * from the network thread in pages of ten, and each reply is parsed into a dictionary keyed by
 * zero-based rank. init sets the mode, raises GameMenu.lockedMainMenuNetMessageProcessing, clears
 * the cache and requests the first page. Each frame, update handles at most one queued response
 * and then routes taps to buttonChecker, while render draws from the same static state. Every
 * filter change calls resetRecords before askLeaderboard(-1), so rows from the previous filter are
 * never shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Snippets;

namespace TordeNo
{
	internal class MenuLeaderboards
	{
		/// <summary>
		/// Score Rush difficulty index from 0 to 4; buttonChecker cycles it with modulo 5, and
		/// render labels 2 as "Normal".
		/// </summary>
		static int dificultat = 2;
		/// <summary>
		/// Time Attack band start, kept a multiple of 5 between 0 and 195; for example, 10 is
		/// labelled "10-14".
		/// </summary>
		static int startLevel = 0;
		static bool scoreRushLeaderboard = false;
		static bool dailyRecords = false;

		/// <summary>
		/// Each rectangle serves as both the tap area and the draw area, and all are shifted down
		/// by g.renderYStart.
		/// </summary>
		static Rectangle backButtonRectangle = new Rectangle((g.guiWidth - 290) / 2,  622 + g.renderYStart, 290, 64);
		static Rectangle todayAllTimeRectangle = new Rectangle(0, 74 + g.renderYStart, 240, 56);
		static Rectangle dificultatRectangle = new Rectangle(240, 74 + g.renderYStart, 240, 56);
		static Rectangle gameTypeRectangle = new Rectangle((g.guiWidth - 320) / 2, 12 + g.renderYStart, 320, 56);
		static Rectangle recordUpRectangle = new Rectangle(40, 540 + g.renderYStart, 160, 56);
		static Rectangle recordDownRectangle = new Rectangle(280, 540 + g.renderYStart, 160, 56);
		static Rectangle roomRectangle = new Rectangle((g.guiWidth - 400) / 2, 134 + g.renderYStart, 400, 56);

		public static void init(bool _isScoreRush, int _dificultat)
		{
			scoreRushLeaderboard = _isScoreRush;
			dificultat = _dificultat;
			GameMenu.lockedMainMenuNetMessageProcessing = true;

			Networking.NetThread.askPlayingRooms();

			resetRecords();
			askLeaderboard(-1);
			g.game.setupSpriteList();
		}

		/// <summary>
		/// A position of -1 asks for the first page; otherwise it is the rank the page should start
		/// at. The page size is always 10, and myPosition is always sent as -1.
		/// </summary>
		public static void askLeaderboard(int position)
		{
			Int32 myPosition = -1;
			if (scoreRushLeaderboard == true)
			{
				Networking.NetThread.askLeaderboard(true, dificultat, dailyRecords, position, 10, myPosition);
			}
			else
			{
				Networking.NetThread.askLeaderboard(false, startLevel, dailyRecords, position, 10, myPosition);
			}
		}

		public static void setStartingLevel(int _level)
		{
			startLevel = _level;
		}

		/// <summary>
		/// firstRecordPos is the rank of the top visible row (-1 until the first row arrives),
		/// lastRecord is the rank at which the server reported the end (-1 while unknown), and
		/// myPos is the player's rank.
		/// </summary>
		static Dictionary<int, RecordEntry> recordList;
		static Int32 firstRecordPos;
		static Int32 lastRecord;
		static Int32 myPos;

		static bool recordsLoaded = false;

		public static void resetRecords()
		{
			recordList = new Dictionary<int, RecordEntry>();
			firstRecordPos = -1;
			lastRecord = -1;
			myPos = -1;
			recordsLoaded = false;
		}

		/// <summary>
		/// Callers pass unshifted y values because g.renderYStart is added here.
		/// </summary>
		public static void transparentRectangle(int x1, int y1, int width, int height, Color col)
		{
			g.game.drawRectangle(new Rectangle(x1, y1 + g.renderYStart, width, height), col, 26);
		}


		/// <summary>
		/// Takes at most one message from the queue per call. The first line holds the player's
		/// rank, or -1, and each later line is one tab-separated row; if the first line does not
		/// parse, the whole message is dropped.
		/// </summary>
		static void checkIngameMessages(TordeNoTime gameTime)
		{
			var msg = Networking.NetThread.getMessageFromResponseQueue(false);
			if (msg == null) return;

			if (msg.dataType == "TABLE_SR")
			{
				// A table for the other mode is still taken off the queue, but it is ignored.
				if(!scoreRushLeaderboard) return;

				recordsLoaded = true;
				string[] temp = msg.response.Split('\n');
				try
				{
					Int32 pos = Int32.Parse(temp[0]);					
					// A -1 keeps the rank that was already known.
					if(pos!=-1) myPos = pos;
				}
				catch (System.Exception)
				{
					return;
				}

				for (int i = 1; i < temp.Count(); i++)
				{
					string[] first = temp[i].Split('\t');

					Int32 company = 0;
					Int32 id;
					float medals;
					try
					{
						id = Int32.Parse(first[0]);
						company = Int32.Parse(first[1]);

						// A row whose second field is -1 marks the end of the list: its id becomes
						// lastRecord and parsing stops.
						if(company == -1)
						{
							lastRecord = id;
							break;
						}

						// Medals are parsed as a float and then truncated to int when stored.
						medals = cpp.atof(first[2], 0);
					}
					catch (System.Exception e)
					{
						continue;
					}

					RecordEntry entry = new RecordEntry();
					entry.score = company;
					entry.name = first[3];
					entry.medals = (int) medals;

					try
					{
						// Removing first means a page received twice replaces the cached rows
						// instead of making Add throw on a duplicate key.
						recordList.Remove(id);
					}
					catch (System.Exception)
					{
					}

					recordList.Add(id, entry);

					// After a reset, the first stored row sets the view, so a -1 request scrolls
					// to whichever page the server returns.
					if (firstRecordPos == -1)
					{
						firstRecordPos = id;
					}
				}
			}

			if (msg.dataType == "TABLE_TA")
			{
				if (scoreRushLeaderboard) return;

				recordsLoaded = true;
				string[] temp = msg.response.Split('\n');
				try
				{
					Int32 pos = Int32.Parse(temp[0]);
					if (pos != -1) myPos = pos;
				}
				catch (System.Exception)
				{
					return;
				}

				// A Time Attack row reads id, score, five time fields, medals and name, from index
				// 0 to 8.
				for (int i = 1; i < temp.Count(); i++)
				{
					string[] first = temp[i].Split('\t');

					RecordEntry entry = new RecordEntry();
					Int32 id;

					try
					{
						id = Int32.Parse(first[0]);
						entry.score = Int32.Parse(first[1]);

						if (entry.score == -1)
						{
							lastRecord = id;
							break;
						}

						for (int j = 0; j < 5; j++)
						{
							entry.time[j] = Int32.Parse(first[2 + j]);
						}

						entry.medals = cpp.atof(first[7], 0);
					}
					catch (System.Exception e)
					{
						continue;
					}

					entry.name = first[8];

					try
					{
						recordList.Remove(id);
					}
					catch (System.Exception)
					{
					}

					recordList.Add(id, entry);

					if (firstRecordPos == -1)
					{
						firstRecordPos = id;
					}
				}
			}
		}

		/// <summary>
		/// Left and top edges count as inside; right and bottom edges do not.
		/// </summary>
		static bool tapInside(Rectangle rect, Microsoft.Xna.Framework.Vector2 pos)
		{
			if (pos.X < rect.Left) return false;
			if (pos.X >= rect.Right) return false;
			if (pos.Y < rect.Top) return false;
			if (pos.Y >= rect.Bottom) return false;
			return true;
		}

		/// <summary>
		/// Reading a missing rank throws, so a gap anywhere in the ten visible ranks causes the
		/// page starting at firstRecordPos to be requested.
		/// </summary>
		static void askRecordsIfNeeded()
		{
			try
			{
				for (int i = firstRecordPos; i < firstRecordPos + 10; i++)
				{
					RecordEntry entry = recordList[i];
				}
			}
			catch (System.Exception)
			{
				askLeaderboard(firstRecordPos);
			}
		}

		/// <summary>
		/// Every check runs, even after the back button matches.
		/// </summary>
		public static void buttonChecker(Vector2 pos)
		{
			if (tapInside(backButtonRectangle, pos))
			{
				GameMenu.setMenu(MenuType.MainMenu);
				Sound.playSfx(Sound.sndGeneric2);
			}

			if (tapInside(dificultatRectangle, pos))
			{
				Sound.playSfx(Sound.sndGeneric);

				if (scoreRushLeaderboard)
				{
					dificultat++;
					dificultat %= 5;
					resetRecords();
					askLeaderboard(-1);
				}
				else
				{
					// The filter button spans x 240 to 480; a tap on its left half lowers the band
					// and a tap on its right half raises it.
					if (pos.X < 360)
					{
						startLevel = startLevel - 5;
						if (startLevel < 0)
						{
							// This evaluates to 195, so stepping down from 0 wraps to the last
							// band, 195-199; stepping up from 195 reaches 200 and wraps to 0.
							startLevel = ((200 - 5) / 5) * 5;
						}
					}
					else
					{
						startLevel = startLevel + 5;
						if (startLevel >= 200)
						{
							startLevel = 0;
						}
					}
					resetRecords();
					askLeaderboard(-1);
				}
			}

			if (tapInside(todayAllTimeRectangle, pos))
			{
				dailyRecords = !dailyRecords;
				resetRecords();
				askLeaderboard(-1);
			}

			if (tapInside(gameTypeRectangle, pos))
			{
				scoreRushLeaderboard = !scoreRushLeaderboard;
				resetRecords();
				askLeaderboard(-1);
			}

			if (tapInside(recordUpRectangle, pos))
			{
				// Up does nothing until a page has arrived.
				if(firstRecordPos==-1) return;

				// Example: 5 becomes -5, which is clamped to 0.
				firstRecordPos -= 10;

				if (firstRecordPos < 0)
				{
					firstRecordPos = 0;
				}

				askRecordsIfNeeded();
			}

			if (tapInside(recordDownRectangle, pos))
			{
				// Example: with lastRecord 37 and firstRecordPos 20, the value becomes 30, and
				// because 30 + 10 >= 37 it is pulled back to 27, showing ranks 28 to 37.
				firstRecordPos += 10;

				if (lastRecord != -1)
				{
					if (firstRecordPos + 10 >= lastRecord)
					{
						firstRecordPos = lastRecord - 10;
					}
				}
				if (firstRecordPos < 0)
				{
					firstRecordPos = 0;
				}

				askRecordsIfNeeded();
			}
		}

		public static void update(TordeNoTime gameTime)
		{
			checkIngameMessages(gameTime);

			// The flag is cleared so that one back press leaves the screen only once.
			if (g.backPressed)
			{
				g.backPressed = false;
				GameMenu.setMenu(MenuType.MainMenu);
				Sound.playSfx(Sound.sndGeneric2);
			}


			foreach (var gesture in GestureManager.gestureList)
			{
				if (gesture.GestureType == GestureType.Tap)
				{
					buttonChecker(gesture.Position);
				}
			}
		}

		public static void render(TordeNoTime gameTime)
		{
			int i, top = 200, height = 32;

			if (recordsLoaded == true)
			{
				recordsLoaded = true;
			}

			if (scoreRushLeaderboard)
			{
				g.spriteBatch.Draw(g.menuButton, gameTypeRectangle, null, Color.White);
				g.ingameFont.print(g.spriteBatch, 240, 24 + g.renderYStart, "Score Rush", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

				string str;
				switch (dificultat)
				{
					case 0:
						str = ("Very easy"); break;
					case 1:
						str = ("Easy"); break;
					case 2:
						str = ("Normal"); break;
					case 3:
						str = ("Hard"); break;
					default:
						str = ("Very hard"); break;
				}
				g.spriteBatch.Draw(g.menuButton, dificultatRectangle, null, Color.White);
				g.ingameFont.print(g.spriteBatch, 360, 84 + g.renderYStart, str, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

				g.spriteBatch.Draw(g.menuButton, todayAllTimeRectangle, null, Color.White);
				if (dailyRecords)
					str = ("Today");
				else
					str = ("All-time");
				g.ingameFont.print(g.spriteBatch, 0 + 120, 84 + g.renderYStart, str, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
			}
			else
			{
				string str;
				str = string.Format("{0}-{1}", startLevel, startLevel + 5 - 1);

				g.spriteBatch.Draw(g.menuButton, dificultatRectangle, null, Color.White);
				g.ingameFont.print(g.spriteBatch, 360, 84 + g.renderYStart, str, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
				g.ingameFont.print(g.spriteBatch, 256, 84 + g.renderYStart, "-", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
				g.ingameFont.print(g.spriteBatch, 464, 84 + g.renderYStart, "+", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

				g.spriteBatch.Draw(g.menuButton, gameTypeRectangle, null, Color.White);
				g.ingameFont.print(g.spriteBatch, 240, 24 + g.renderYStart, "Time Attack", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

				g.spriteBatch.Draw(g.menuButton, todayAllTimeRectangle, null, Color.White, 0, new Vector2(), SpriteEffects.None, 0.921875f);
				if (dailyRecords)
					str = ("Today");
				else
					str = ("All-time");
				g.ingameFont.print(g.spriteBatch, 0 + 120, 84 + g.renderYStart, str, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
			}

			
			transparentRectangle(0, top - 4, 480, 4, Color.Black);
			transparentRectangle(0, top + 10 * height, 480, 4, Color.Black);

			string strname;
			int score;
			// Before any data, the rows are drawn from rank 0.
			Int32 basePosition = firstRecordPos;
			if (basePosition == -1)
			{
				basePosition = 0;
			}

			for (i = 0; i < 10; i++)
			{
				float medals = 0;
				try
				{
					strname = recordList[i + basePosition].name;
					score = recordList[i + basePosition].score;
					medals = recordList[i + basePosition].medals;
				}
				catch (System.Exception)
				{
					strname = "<loading>";
					score = -1;
				}

				Color col;
				// Rows alternate between yellow and green.
				if ((i & 1) == 0)
					col = new Color(255, 255, 0, 128);
				else
					col = new Color(0, 255, 0, 128);

				// The player's own row shows the local medal counter and flashes white for the
				// first 1000 ms of every 2000 ms, unless it lies at or past the end of the list.
				if (i + basePosition == myPos)
				{
					medals = g.stats.medalCounter;

					if ((gameTime.totalMilis % 2000) < 1000)
					{
						if(lastRecord == -1 || myPos < lastRecord)
							col = new Color(255, 255, 255, 128);
					}
				}

				transparentRectangle(0, top + i * height, 480, height, col);

				// Draws fourteen medal pips in two rows of seven; for example, 9 medals brightens
				// all of the first row and two pips of the second.
				for (int y = 0; y < 2; y++)
				{
					for (int x = 0; x < 7; x++)
					{
						Color mycol = new Color(255, 255, 0, 64);
						if ((int)medals > (x + y * 7)) mycol = new Color(255, 255, 0, 192);
						g.spriteManager.blitSpriteAlphaColorize(174 - x * 5, 5 + 7 * y + (top + i * height) / 2, SpriteEnum.FX_1, mycol, 62, false);
					}
				}

				// Rows at or past the end are left blank. If even the top row is past the end,
				// firstRecordPos is moved to show the last ten ranks on the next frame.
				if ((lastRecord != -1) && (i + basePosition >= lastRecord))
				{
					if (i == 0)
					{
						firstRecordPos = lastRecord - 10;

						if (firstRecordPos < 0)
						{
							firstRecordPos = 0;
						}
					}
				}
				else
				{
					// Ranks are displayed one-based.
					g.ingameFont.print(g.spriteBatch, 16, 10 + top + i * height + g.renderYStart, String.Format("{0}", i + basePosition + 1), Snippets.PrintFlags.Colorize);

					g.ingameFont.print(g.spriteBatch, 80, 10 + top + i * height + g.renderYStart, strname, Snippets.PrintFlags.Colorize);


					if (score != -1)
					{
						string scoreStr = String.Format("{0}", score);
						if (!scoreRushLeaderboard)
						{
							// Time Attack scores are shown as times instead of plain numbers.
							scoreStr = g.game.getTimeString(score);	
						}

						g.ingameFont.print(g.spriteBatch, 464, 10 + top + i * height + g.renderYStart, scoreStr, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.Right | Snippets.PrintFlags.Monospace);
					}
				}
			}

			
			g.spriteBatch.Draw(g.menuButton, backButtonRectangle, null, Color.White);
			// The default font colour stays black for the remaining labels drawn this frame.
			g.ingameFont.setDefaultColor(Color.Black);
			g.ingameFont.print(g.spriteBatch,  g.guiWidth / 2, 636 + g.renderYStart, String.Format("Back to menu"), Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);


			g.spriteBatch.Draw(g.menuButton, recordUpRectangle, null, Color.White);
			g.ingameFont.print(g.spriteBatch, 0 + 120, 550 + g.renderYStart, String.Format("Up"), Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

			g.spriteBatch.Draw(g.menuButton, recordDownRectangle, null, Color.White);
			g.ingameFont.print(g.spriteBatch, 360, 550 + g.renderYStart, String.Format("Down"), Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
		}
	}
}
