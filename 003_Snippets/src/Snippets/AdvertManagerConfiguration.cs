namespace Snippets
{
    /// <summary>
    /// The advert string: the default one the game starts with, and the one the server sets.
    /// Kept in Config, so it is saved with it.
    /// </summary>
    public class AdvertManagerConfiguration
    {
        public string defaultAdvertString = "";
        public string advertString = "";

        public void setDefaultAdvertString(string str)
        {
            defaultAdvertString = str;
        }

        public string getAdvertString()
        {
            // A null or empty server string falls back to the default string.
            return string.IsNullOrEmpty(advertString) ? defaultAdvertString : advertString;
        }

        // true when the string changed
        public bool setAdvertString(string str)
        {
            // This is ordinal string equality, so setting the same string again reports no change
            // and leaves it as it is.
            if (str == advertString)
                return false;
            advertString = str;
            return true;
        }
    }
}
