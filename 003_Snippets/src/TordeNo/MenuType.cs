namespace TordeNo
{
    /// <summary>
    /// Controla la forma de navegar entre los distintos menees de la aplicación.
    /// </summary>
    internal enum MenuType
    {
        /// <summary>
        /// El juego está en curso.
        /// </summary>
        Game = 0,
        /// <summary>
        /// Se está visualizando el menú principal.
        /// </summary>
        MainMenu = 1,
        /// <summary>
        /// Se está visualizando el menú de jugar.
        /// </summary>
        PlayMenu = 2,
        /// <summary>
        /// Se está visualizando el menú de selección del nivel.
        /// </summary>
        SelectLevelMenu = 3,
        /// <summary>
        /// Se está visualizando el menú de selección del nivel en modo time attack.
        /// </summary>
        SelectLevelTimeAttackMenu = 4,
        /// <summary>
        /// Se está visualizando el menú de selección de opciones.
        /// </summary>
        OptionsMenu = 5,
        /// <summary>
        /// Se está visualizando el menú de selección de dificulatad.
        /// </summary>
        DifficultyMenu = 6,
        /// <summary>
        /// Se está visualizando el menú de puntuación final de la partida.
        /// </summary>
        FinalScoreMenu = 7,
        /// <summary>
        /// Se está visualizando la tabla de puntuaciones.
        /// </summary>
        LeaderboardMenu = 8,
        /// <summary>
        /// Se está visualizando la información sobre la aplicación.
        /// </summary>
        AboutMenu = 9,
        /// <summary>
        /// Se está visualizando el menú de conexión de opciones.
        /// </summary>
        OptionsConnection = 10,
        /// <summary>
        /// Se está visualizando el menú de sonido de opciones.
        /// </summary>
        OptionsSound = 11,
        /// <summary>
        /// Se está visualizando el menú de juego online de opciones.
        /// </summary>
        OptionsOnline = 12,
        /// <summary>
        /// Se están visualizando las medallas.
        /// </summary>
        MedalsMenu = 13,
    }
}
