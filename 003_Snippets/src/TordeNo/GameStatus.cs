namespace TordeNo
{
    /// <summary>
    /// Estados del juego
    /// </summary>
    internal enum GameStatus
    {
        /// <summary>
        /// Modo de juego normal
        /// </summary>
        PLAYING_MODE = 0,
        /// <summary>
        /// Muerto, transicción entre VIVO y START_MODE
        /// </summary>
        DYING_MODE = 1,
        /// <summary>
        /// Inicial
        /// </summary>
        START_MODE = 2,
        /// <summary>
        /// Mostrar boost
        /// </summary>
        SHOW_BOOST_MODE = 3,
        /// <summary>
        /// Compra de gemas
        /// </summary>
        PURCHASE_DIAMONDS_MODE = 4,
        /// <summary>
        /// Juego terminado
        /// </summary>
        GAME_OVER_MODE = 5,
        /// <summary>
        /// Puntuación elevada
        /// </summary>
        HIGH_SCORE_MODE = 6
    }
}
