using System;

namespace Snippets
{
    /// <summary>
    /// Game time in milliseconds, taken from XNA's timespans once per Update and once per Draw
    /// </summary>
    public class TordeNoTime
    {
        public int totalMilis;
        public int milisThisFrame;
        public float secondsThisFrame;

        // added to the game's running time, so that "long ago" (0) is already in the past at start
        int milisOffset;

        public TordeNoTime(int _totalMilis, int _milisOffset)
        {
            totalMilis = _totalMilis;
            milisOffset = _milisOffset;
        }

        public void getDataFromTimespans(TimeSpan elapsed, TimeSpan total, bool fromUpdate)
        {
            milisThisFrame = (int)elapsed.TotalMilliseconds;
            secondsThisFrame = (float)elapsed.TotalSeconds;
            totalMilis = milisOffset + (int)total.TotalMilliseconds;
        }
    }
}
