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
        FixedFont   = 1 << 6,

        // other names of the above
        Center = Centered, HCenter = Centered, Middle = Centered, JustifyXCenter = Centered, PR_CENTER_ALIGN = Centered, TEXT_MIDDLE = Centered,
        Right = RightAlign,
        Monospace = FixedFont, MonoSpace = FixedFont,
        FONT_BIG = Scale,
        // print has no vertical alignment and aligns left unless told otherwise
        VCenter = None, JustifyYCenter = None, PR_VERTICAL_ALIGN = None, PR_LEFT_ALIGN = None
    }
}
