/*
 * Gameplay counters and flags kept across sessions. GameStorage writes the whole object as
 * "srStats" in the encrypted progress file and replaces g.stats with the copy read back on load.
 * minTimeAttackTime starts at 500000 and playEveryDay has seven entries.
 */
namespace TordeNo
{
    public class Stats
    {
        public int gamesSC;
        public int gamesTA;
        public int levels;
        public int milisPlayed;
        public bool askedToRate;
        public bool canRate;
        public int lastShownChangelog;
        public int logLevel;
        public int brokenBricks;
        public int indestructibleBrokenBricks;
        public int ballsHit;
        public int maxConsecutiveLevels;
        public int maxScoreRushScore;
        public int maxSimultaneousBals;
        public float medalCounter;
        public bool lowestScore;
        public bool moreLivesThanACat;
        public int minTimeAttackTime = 500000;
        public bool[] playEveryDay = new bool[7];
    }
}
