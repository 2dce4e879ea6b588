using System;
using Snippets;

namespace TordeNo.Networking
{
    static class NetThread
    {
        public static void initialize() { throw new NotImplementedException(); }
        public static void addMessageToRequestQueue(string phpFile, string dataType, string data, bool isImportant, bool downloadFile = false) { throw new NotImplementedException(); }
        public static NetMessage getMessageFromResponseQueue(bool peek) { throw new NotImplementedException(); }
        public static void saveImportantMessages(KMLWriter kml) { throw new NotImplementedException(); }
        public static void loadImportantMessages(KMLReader reader) { throw new NotImplementedException(); }
        public static void asyncModifyPlayerName(string name) { throw new NotImplementedException(); }
        public static void addUser(int room, int user, int status) { throw new NotImplementedException(); }
        public static void sendScoreRushRecord(int dificultat, int level, int score) { throw new NotImplementedException(); }
        public static void sendTimeAttackRecord(int startLevel, int timePerGame, int[] timePerLevel) { throw new NotImplementedException(); }
        public static void askLeaderboard(bool scoreRush, int dificultatOrLevel, bool daily, int position, int count, int myPosition) { throw new NotImplementedException(); }
        public static void askPlayingRooms() { throw new NotImplementedException(); }
    }
}
