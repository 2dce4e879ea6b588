/*
 * Persisted advert state: rotation cursor, ads text and clicked game IDs.
 */
using System.Collections.Generic;

namespace Snippets
{
	public class OwnAdsConfig
	{
		public int currentOwnAd;
		public string ownAdsString = "";
		public List<int> clickedGames =
			new List<int>();
	}
}
