namespace TordeNo
{
    /// <summary>
    /// Nombre de los distintos efectos
    /// </summary>
    internal enum EffectType
    {
        /// <summary>
        /// Values are explicit; renumbering changes the integer each name casts to.
        /// </summary>
        ClassicEffect = 0,
        Debris1 = 1,
        Debris2 = 2,
        Debris3 = 3
    }
}
