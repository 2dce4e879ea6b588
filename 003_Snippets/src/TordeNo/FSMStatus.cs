namespace TordeNo
{
    /// <summary>
    /// Status de la máquina de estados 
    /// </summary>
    internal enum FSMStatus
    {
        /// <summary>
        /// Inicialización del juego.
        /// </summary>
        FSM_INITIALIZE = 0,
        /// <summary>
        /// Ejecución de la primera parte de la carga de recursos en background.
        /// </summary>
        FSM_LOAD_P1 = 1,
        /// <summary>
        /// Ejecución de la segunda parte de la carga de recursos en background.
        /// </summary>
        FSM_LOAD_P2 = 2,
        /// <summary>
        /// Esperando que el shader se cargue.
        /// </summary>
        FSM_LOAD_END = 3,
        /// <summary>
        /// Se está mostrando el menú principal.
        /// </summary>
        FSM_MENU = 4,
        /// <summary>
        /// Se está inicializando el nivel.
        /// </summary>
        FSM_INIT_LEVEL = 5,
        /// <summary>
        /// Se está dibujando la lápida.
        /// </summary>
        FSM_LOAD_TOMBSTONE = 6,
        /// <summary>
        /// El juego está en marcha.
        /// </summary>
        FSM_GAME = 7
    }
}
