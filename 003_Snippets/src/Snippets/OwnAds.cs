/*
 * Chooses which advert to show from the banner and order lists that the base class fills by
 * parsing the configured ads text, and records which games the player has clicked.
 * reloadOwnAdInformation must run first, since it parses the ads and starts downloads of missing
 * images. getBannerAd then picks an element according to the selection method, skips clicked games
 * and ads without an image file, and loads the texture. The rotation cursor and clicked list live
 * in the shared OwnAdsConfig, so they outlive any single instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Snippets
{
	class OwnAds : OwnAdsBase
	{
		public const int ownAdsVersion = 4;

		int gameID;
		int currentEndingOwnAd;
		OwnAdsConfig cfg
		{ get { return TordeNo.g.cfg.ownAdsConfig; } }

		public OwnAds(int _gameID)
		{
			gameID = _gameID;
		}

		public int getCurrentStringChecksum()
		{
			// Line breaks are stripped before hashing, so the same ads text gives the same
			// checksum with CR LF or LF endings.
			string noEolString = cfg.ownAdsString.Replace("\r", "").Replace("\n", "");
			int currentCheckSum = Tools.checksum24bits(noEolString);

			return currentCheckSum;
		}

		public bool reloadOwnAdInformation(int currentGameID, string country)
		{
			bannerList.Clear();

			try
			{
				MemoryStream s;

				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(cfg.ownAdsString);
				s = new MemoryStream(bytes);

				// An empty ads string falls back to the built-in default ads file for this store.
				if (s == null || bytes.Length <= 0)
				{
					string fn = String.Format("Content/builtInAds/defaultOwnAds_{0}.kml",
						PlatformInfo.getStoreSmallName());
					s = FileIO.readContentFile(fn);
					if (s == null)
					{
						return false;
					}
				}

				bool success = reloadOwnAdInformation(currentGameID, country, s);
				if (!success)
				{
					return false;
				}

				foreach (AdElement adElem in bannerList)
				{
					processMedia(adElem);
				}

				// Method 2 restarts the shared rotation at the first ordered game after every
				// reload.
				if (method == 2)
				{
					cfg.currentOwnAd = 0;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		void processMedia(AdElement element)
		{
			// Images are fetched only for other games' ads that are missing on disk and whose game
			// is in the order list, since only those can be picked.
			if (element.gameID != gameID)
			{
				bool isMediaAvailable = element.isTextureFileAvailable();
				if (!isMediaAvailable)
				{
					if (orderList.Contains(element.gameID))
					{
						downloadMedia(element);
					}
				}
			}
		}

		bool downloadMedia(AdElement element)
		{
			string link;
			if (element.mediaFile.StartsWith("http"))
			{ link = element.mediaFile; }
			else
			{ link = String.Format("/ads/img/{0}", element.mediaFile); }

			TordeNo.Networking.NetSend.downloadFile(link);

			return true;
		}

		List<AdElement> getBannerListByID(int gameID)
		{
			List<AdElement> ls = new List<AdElement>();

			for (int i = 0; i < bannerList.Count(); i++)
			{
				if (bannerList[i].gameID == gameID)
				{
					ls.Add(bannerList[i]);
				}
			}

			return ls;
		}

		public AdElement getBannerAdByID(int gameID)
		{
			List<AdElement> ls = getBannerListByID(gameID);

			int cnt = ls.Count();
			if (cnt == 0)
			{
				return null;
			}

			int el = cpp.randBetween(0, cnt);

			return ls[el];
		}

		AdElement getRandomBannerAd()
		{
			// Walks the order list in a circle from a random start and returns the first usable ad
			// or null. With three games and start 2, it checks indexes 2, 0 and 1.
			int bannerGameStart = cpp.randBetween(0, orderList.Count());

			for (int i = 0; i < orderList.Count(); i++)
			{
				int idx = (i + bannerGameStart) % orderList.Count();
				if (idx < 0 || idx >= orderList.Count())
				{
					continue;
				}

				int gameID = orderList[idx];
				if (cfg.clickedGames.Contains(gameID))
				{
					continue;
				}

				AdElement adElem = getBannerAdByID(gameID);
				if (adElem == null)
				{
					continue;
				}

				if (!adElem.isTextureFileAvailable())
				{
					continue;
				}

				return adElem;
			}

			return null;
		}

		AdElement getBannerInOrder()
		{
			if (orderList.Count() == 0)
			{
				return null;
			}

			for (int i = 0; i < orderList.Count(); i++)
			{
				// The cursor advances on every try, including skipped ones, and wraps to 0. With
				// three games and cursor 2, this try checks index 2 and leaves the cursor at 0.
				int idx = cfg.currentOwnAd % orderList.Count();
				
				cfg.currentOwnAd++;
				if (cfg.currentOwnAd >= orderList.Count())
				{
					cfg.currentOwnAd = 0;
				}

				if (idx < 0 || idx >= orderList.Count())
				{
					continue;
				}

				int gameID = orderList[idx];
				if (cfg.clickedGames.Contains(gameID))
				{
					continue;
				}

				AdElement adElem = getBannerAdByID(gameID);
				if (adElem == null)
				{
					continue;
				}

				if (!adElem.isTextureFileAvailable())
				{
					continue;
				}

				return adElem;
			}

			return null;
		}

		AdElement getBannerOrderForcedClick(bool isExitAd)
		{
			if(!isExitAd)
			{
				return getBannerInOrder();
			}

			// Exit ads rotate with their own cursor, which is swapped into the config for this
			// call; the normal cursor is restored afterwards.
			int oldCurrentOwnAd = cfg.currentOwnAd;
			cfg.currentOwnAd = currentEndingOwnAd;

			AdElement adElem = getBannerInOrder();
			currentEndingOwnAd = cfg.currentOwnAd;
			cfg.currentOwnAd = oldCurrentOwnAd;

			return adElem;
		}

		AdElement getBannerUltraForcedMode()
		{
			// this one must try to show the same advert everytime in order to not waste impressions
			cfg.currentOwnAd = 0;
			AdElement adElem = getBannerInOrder();
			return adElem;
		}

		public AdElement getBannerAd(bool isExitAd = false)
		{
			if (bannerList.Count() == 0)
			{
				return null;
			}

			if (orderList.Count() == 0)
			{
				return null;
			}
			AdElement adElem;

			// Method 0 picks at random, 1 follows the shared order and 3 always restarts at the
			// first game. Any other value follows the order, using a separate cursor for exit ads.
			switch (method)
			{
				case 0:
					adElem = getRandomBannerAd();
					if (adElem != null)
					{
						adElem.loadImage();
					}
					return adElem;

				case 1:
					adElem = getBannerInOrder();
					if (adElem != null)
					{
						adElem.loadImage();
					}
					return adElem;

				default:
					adElem = getBannerOrderForcedClick(isExitAd);
					if (adElem != null)
					{
						adElem.loadImage();
					}
					return adElem;

				case 3:
					adElem = getBannerUltraForcedMode();
					if (adElem != null)
					{
						adElem.loadImage();
					}
					return adElem;
			}
		}

		public void addToClickedList(AdElement elem)
		{
			int gameID = elem.gameID;
			if (!cfg.clickedGames.Contains(gameID))
			{
				cfg.clickedGames.Add(gameID);
			}
		}

		public bool isGameClicked(int gameID)
		{
			if (cfg.clickedGames.Contains(gameID))
			{
				return true;
			}

			return false;
		}
	}
}
