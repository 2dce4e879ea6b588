namespace Snippets
{
    public enum PrintFlags
    {
        None        = 0,
        Centered    = 1 << 0,
        Colorize    = 1 << 1,
        Alpha		= 1 << 2,
        RightAlign  = 1 << 3,
		Scale		= 1 << 5,
        FixedFont   = 1 << 6
    }
}
