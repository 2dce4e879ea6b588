using System;
using System.Globalization;

namespace Snippets
{
    /// <summary>
    /// The server's clock: local time until the server tells its time, then local time moved by the difference
    /// </summary>
    public static class ServerTime
    {
        const string sqlFormat = "yyyy-MM-dd HH:mm:ss";
        static TimeSpan offset = TimeSpan.Zero;

        // the server's time as an SQL string ("2026-12-10 19:48:51")
        public static void setServerTime(string str)
        {
            DateTime serverTime;
            if (DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out serverTime))
                offset = serverTime - DateTime.Now;
        }

        public static DateTime getServerTime()
        {
            return DateTime.Now + offset;
        }

        public static string getServerTimeAsSQLString()
        {
            return getServerTime().ToString(sqlFormat, CultureInfo.InvariantCulture);
        }
    }
}
