/*
 * Per-game values saved as the "partida" property of the tombstone and restored with it.
 */
namespace TordeNo
{
    public class Partida
    {
        public int currentRestart;
        public bool enteringStore;
        public bool enteredStore;
        public int startingBoost = -2;
        public bool initialSticky = true;
    }
}
