namespace TordeNo
{
    /// <summary>
    /// Modo de juego
    /// </summary>
    internal enum GameMode
    {
        /// <summary>
        /// Modo por puntuación, se destruyen las plantas ( ladrillos ) avanzando en en niveles
        /// hasta alcanzar la máxima puntuación.
        /// </summary>
        SCORE_RUSH = 0,
        /// <summary>
        /// Modo contrarreloj, se ha de destruir el máximo de plantas en un tiempo límite.
        /// </summary>
        TIME_ATTACK = 1,
        /// <summary>
        /// Alias with the same value 0 as SCORE_RUSH; the finish menu compares against this name,
        /// so keep both equal.
        /// </summary>
        ScoreRush = SCORE_RUSH
    }
}
