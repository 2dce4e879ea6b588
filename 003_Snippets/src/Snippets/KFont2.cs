/*
 * Draws bitmap-font text with a SpriteBatch from a glyph atlas, where entry i of the glyph table
 * draws character code 32+i. loadDorrarenFont fills that table, either from a "Content/<name>.fdt"
 * descriptor or by scanning the texture's columns, and until it succeeds print and getTextWidth
 * return 0. print and getTextWidth walk text with the same rules: tilde-delimited control codes
 * are skipped, '\r' is ignored, spaces have a set width, and per-glyph deltas and an optional
 * callback apply. splitText builds on getTextWidth to wrap text at spaces. Color, alpha and scale
 * are stored beforehand and only take effect when the matching PrintFlags bit is passed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Snippets
{
    public class KFont2
    {
	    /// <summary>
	    /// Atlas that every glyph rectangle refers to; set by loadDorrarenFont.
	    /// </summary>
	    public Texture2D fontTex;
        /// <summary>
        /// Extra unscaled pixels after every glyph; print and getTextWidth subtract one at the end
        /// so the last glyph leaves no trailing gap.
        /// </summary>
        public int interletterSpace;
        /// <summary>
        /// Applied on top of baseScale only when PrintFlags.Scale is passed; also the scale used by
        /// the two-argument getTextWidth overloads.
        /// </summary>
        Vector2 scale = new Vector2(1f, 1f);  // última escala d'impressió

	    /// <summary>
	    /// Multiplied into every print and width result, with or without PrintFlags.Scale.
	    /// </summary>
	    Vector2 baseScale = new Vector2(1f, 1f);  // escala base d'impressió (dins seran les de les fonts ja reduïdes)

        /// <summary>
        /// Subtracted from y in each print call, moving all glyphs up by this many pixels.
        /// </summary>
        int yCut;
        /// <summary>
        /// Unscaled advance for ' ' in proportional mode; in FixedFont mode a space advances
        /// fixedFontSize instead.
        /// </summary>
        public int spaceWidth = 8;
        /// <summary>
        /// Set from loadDorrarenFont's _fontHeight and read only by getFontHeight; glyph rectangles
        /// keep their own heights.
        /// </summary>
        int fontHeight = 8;  // alçada dels caràcters (no de la tex!)
        /// <summary>
        /// Cell width per character, spaces included, when PrintFlags.FixedFont is set.
        /// </summary>
        public int fixedFontSize = 12;
        /// <summary>
        /// Glyph table indexed by character code minus 32; null until a font is loaded.
        /// </summary>
        CharacterInfo[] charList;

        /// <summary>
        /// Called for characters outside the glyph table; returns the unscaled advance it used, or
        /// -1 to fall back to '?'. getTextWidth calls it with a null batch, position 0,0 and scale
        /// one only to measure, so an implementation must not draw when batch is null.
        /// </summary>
        public delegate int NonPrintableCharacterDelegate(SpriteBatch batch, int x, int y, Vector2 scale, char ch);
        NonPrintableCharacterDelegate nonPrintableCharacterDelegate;
        /// <summary>
        /// Reused buffers so the string overloads don't allocate per call; printing and measuring
        /// each have their own, so one doesn't overwrite text the other holds.
        /// </summary>
        StringBuilder sbPrintWork = new StringBuilder(4096);
        StringBuilder sbWidthWork = new StringBuilder(4096);
		Color defaultColor;
		/// <summary>
		/// Working color of the current print call, reset at its start and changed mid-string by ~c
		/// control codes.
		/// </summary>
		Color actualPrintColor;
		/// <summary>
		/// Kept in 0..1 by setAlpha and turned into the color's A byte only with PrintFlags.Alpha.
		/// </summary>
		float alphaValue;

        public KFont2(int _yCut)
	    {
            yCut = _yCut;
	    }

		/// <summary>
		/// Uses the X components of both scales for the vertical size; e.g. fontHeight 8, scale 2
		/// and baseScale 0.5 give 8.
		/// </summary>
		public int getFontHeight(Vector2 scale)
		{
			return (int)(fontHeight * scale.X * baseScale.X);
		}

        public void setNonPrintableCharacterCallback(NonPrintableCharacterDelegate func)
        {
            nonPrintableCharacterDelegate = func;
        }
		public int getFontHeight()
		{
			return getFontHeight(Vector2.One);
		}

	    public void setDefaultColor(Color col)
	    {
		    defaultColor = col;
	    }

	    public void setBaseScale(Vector2 sc)
	    {
		    baseScale = sc;
	    }

	    public void setAlpha(float _alphaValue)
	    {
		    alphaValue = _alphaValue;
            // Clamped so the later alphaValue * 255 cast stays within a byte.
            if (alphaValue < 0f)
            {
                alphaValue = 0f;
            }
            if (alphaValue > 1f)
            {
                alphaValue = 1f;
            }		
	    }

	    /// <summary>
	    /// Per-character kerning: left is subtracted from the pen position before the glyph is
	    /// drawn, right after its advance. Ignored before a font is loaded or for characters
	    /// outside the table.
	    /// </summary>
	    public void setCharacterDelta(char ch, int left, int right)
	    {
		    int idx = ch;
		    idx -= 32;
		    if (charList == null)
		    {
			    return;
		    }
		    if (idx < 0 || idx >= charList.Count())
		    {
			    return;
		    }
		    charList[idx].leftDelta = left;
		    charList[idx].rightDelta = right;
	    }

        /// <summary>
        /// States of the column scan: BuscantInici waits for a non-empty column, EsperantFinal for
        /// the empty column that ends the current glyph.
        /// </summary>
        enum EstatCerca { BuscantInici, EsperantFinal };

        /// <summary>
        /// Builds the glyph table by splitting the texture into horizontal bands of bitmapRowHeight
        /// pixels (-1 means one band of the full height) and taking each run of non-empty columns
        /// as one glyph, left to right and band after band. Glyphs must therefore be separated by
        /// at least one empty column and laid out in character-code order from space onward.
        /// </summary>
        void extractCharacterInformationFromTexture(int bitmapRowHeight, int minAlpha)
	    {
		    List<CharacterInfo> lst = new List<CharacterInfo>();
		    uint[] fontData = new uint[fontTex.Width * fontTex.Height];
		    fontTex.GetData(fontData);
		    if (bitmapRowHeight == -1)
		    {
			    bitmapRowHeight = fontTex.Height;
		    }
		    // The top-left pixel defines the background; any other value counts as ink unless
		    // minAlpha is set and its top byte, the alpha channel of the packed color, is not
		    // above minAlpha.
		    uint backColor = fontData[0];  // el primer color el trio com el backcolor. Transparent
		    int totalChars = 0;
		    // Integer division drops any partial band at the bottom of the texture.
		    for (int block = 0; block < (fontTex.Height / bitmapRowHeight); block++)  // per cada bloc de caràcters...
		    {
			    CharacterInfo ID;
			    // Starting in EsperantFinal with tempBeginX 0 makes the first run of each band
			    // begin at column 0 although scanning starts at x = 1, even if column 0 is
			    // background; e.g. ink in columns 1-5 and an empty column 6 yields a rect at x 0,
			    // width 6.
			    EstatCerca estat = EstatCerca.EsperantFinal;
			    int startY = block * bitmapRowHeight;
			    int tempBeginX = 0;
			    for (int x = 1; x < fontTex.Width; x++)  // busquem tots els caràcters
			    {
				    // detectem si hi ha algo que no sigui el backcolor en aquesta columna
				    bool somethingInThisColumn = false;
				    for (int actualY = startY; actualY < startY + bitmapRowHeight; actualY++)
				    {
					    uint col = fontData[x + actualY * fontTex.Width];
					    if (col != backColor)
					    {
                            if (minAlpha == -1 || ((col >> 24) & 0xff) > minAlpha)
                            {
                                somethingInThisColumn = true;
                                break;
                            }
					    }
				    }

				    switch (estat)
				    {
				    case EstatCerca.BuscantInici:
					    if (somethingInThisColumn)
					    {
						    estat = EstatCerca.EsperantFinal;
						    tempBeginX = x;
					    }
					    break;
				    case EstatCerca.EsperantFinal:
					    if (somethingInThisColumn == false)
					    {
						    bool crear = true;
						    // That leading run is dropped in every band below the first, so only
						    // the first band can have a glyph at column 0.
						    if (block > 0 && tempBeginX == 0)
						    {
							    crear = false;  // els caràcters de les files per sota de la primera no poden començar a la coordenada de x 0
						    }
						    if (crear)
						    {
							    // The height leaves out the band's last two pixel rows. A run that
							    // reaches the texture's right edge never meets an empty column, so
							    // it is not recorded.
							    ID.rect = new Rectangle(tempBeginX, startY, x - tempBeginX, bitmapRowHeight - 2);
							    ID.leftDelta = 0;
							    ID.rightDelta = 0;
							    lst.Add(ID);
						    }
						    estat = EstatCerca.BuscantInici;
						    totalChars++;
					    }
					    break;
				    }
			    }
		    }

		    charList = lst.ToArray();
	    }

	    /// <summary>
	    /// Reads the glyph table from a KML descriptor, unzipping it first if it is
	    /// gzip-compressed. Each "char" node under "charList", in order, gives the ld/rd deltas
	    /// (default 0) and rect as "x,y,w,h" (default all zero).
	    /// </summary>
	    void extractCharacterInformationFromFile(System.IO.MemoryStream ms)
	    {
		    List<CharacterInfo> lst = new List<CharacterInfo>();
		    if (GZipTools.isCompressedStream(ms))
		    {
			    ms = GZipTools.getDecompressedStream(ms, false);
		    }
		    // An empty table is set first, so a descriptor that yields no tree or no charList
		    // leaves a loaded but empty font rather than null.
		    charList = lst.ToArray();

		    KMLTree tree = KMLTree.createKMLTree(ms);
		    if (tree == null)
		    {
			    return;
		    }
		    KMLTree chars = tree.getSubtree("charList");
		    if (chars == null)
		    {
			    return;
		    }
		    List<KMLTree> list = chars.findAll("char");
		    foreach (KMLTree node in list)
		    {
                CharacterInfo ci = new CharacterInfo();
			    ci.leftDelta = node.getInt("ld", 0);
			    ci.rightDelta = node.getInt("rd", 0);
			    string rect = node.getString("rect", "0,0,0,0");
			    string[] parts = rect.Split(',');
			    ci.rect = new Rectangle();
                ci.rect.X = cpp.atoi(parts[0]);
			    ci.rect.Y = cpp.atoi(parts[1]);
			    ci.rect.Width = cpp.atoi(parts[2]);
			    ci.rect.Height = cpp.atoi(parts[3]);
			    lst.Add(ci);
		    }

		    charList = lst.ToArray();
	    }

	    /// <summary>
	    /// Returns false only when the texture can't be loaded. A descriptor beside the texture
	    /// takes priority over scanning it, and bitmapRowHeight and minAlpha are used only for
	    /// scanning.
	    /// </summary>
	    public bool loadDorrarenFont(ContentManager content, string resourceName, int bitmapRowHeight, int _fontHeight, int minAlpha = -1)
	    {
		    // carrega la textura de font i l'analitza
		    try
		    {
				fontTex = Tools.safeLoadTexture2D(resourceName);
                if (fontTex == null)
                {
                    return false;
                }
		    }
		    catch
		    {
                return false;
            };
		    fontHeight = _fontHeight;
		    string configFileName = "Content/" + resourceName + ".fdt";  // DorrarenFont descriptor
		    System.IO.MemoryStream ms = FileIO.readContentFile(configFileName);
		    if (ms == null)
		    {
			    extractCharacterInformationFromTexture(bitmapRowHeight, minAlpha);
		    }
		    else
		    {
			    extractCharacterInformationFromFile(ms);
		    }
		    return true;
	    }

	    public void setScale(float scaleX, float scaleY)
	    {
		    scale.X = scaleX;
		    scale.Y = scaleY;
	    }

	    public void setScale(Vector2 vect)
	    {
		    scale = vect;
	    }

	    public void setScale(float _scale)
	    {
		    scale.X = scale.Y = _scale;
	    }

	    /// <summary>
	    /// Any non-hex character reads as 0, so a malformed code still yields a color.
	    /// </summary>
	    int hexToInt(char ch)
	    {
		    if (ch >= '0' && ch <= '9')
		    {
			    return ch - '0';
		    }
		    if (ch >= 'a' && ch <= 'f')
		    {
			    return ch - 'a' + 10;
		    }
		    if (ch >= 'A' && ch <= 'F')
		    {
			    return ch - 'A' + 10;
		    }
		    return 0;
	    }

	    // ~cRRGGBBAA~  canvia el color
	    void parseControlCode(string str, int index)  // index apunta al tilde
	    {
		    index++;
		    if (str[index] == 'c')
		    {
			    int r = hexToInt(str[index + 1]) * 16 + hexToInt(str[index + 2]);
			    int g = hexToInt(str[index + 3]) * 16 + hexToInt(str[index + 4]);
			    int b = hexToInt(str[index + 5]) * 16 + hexToInt(str[index + 6]);
			    int a = hexToInt(str[index + 7]) * 16 + hexToInt(str[index + 8]);
			    actualPrintColor = new Microsoft.Xna.Framework.Color(r, g, b, a);
		    }
	    }

        public int print(SpriteBatch batch, int x, int y, string text)
        {
	        return print(batch, x, y, text, PrintFlags.None);
        }

        public int print(SpriteBatch batch, int x, int y, StringBuilder text)
        {
	        return print(batch, x, y, text, PrintFlags.None);
        }

	    public int print(SpriteBatch batch, int x, int y, string text, PrintFlags printFlags)
	    {
		    sbPrintWork.Clear();
		    sbPrintWork.Append(text);
		    return print(batch, x, y, sbPrintWork, printFlags);
	    }

	    /// <summary>
	    /// Draws text with its top-left at (x, y - yCut), after moving x left by the measured width
	    /// (RightAlign) or half of it (Centered), and returns the horizontal advance in pixels.
	    /// printX builds up as a float and is truncated only for each glyph's position and for the
	    /// result.
	    /// </summary>
	    public int print(SpriteBatch batch, int x, int y, StringBuilder text, PrintFlags printFlags)
	    {
		    if (text == null)
		    {
			    return 0;
		    }
		    if (charList == null)
		    {
			    return 0;
		    }
		    Vector2 printScale;
            if ((printFlags & PrintFlags.Scale) != 0)
            {
                printScale = new Vector2(scale.X * baseScale.X, scale.Y * baseScale.Y);
            }
            else
            {
                printScale = baseScale;
            }
		    y -= yCut;

		    if ((printFlags & PrintFlags.Centered) != 0)
		    {
			    // Measures with the stored scale field, which getTextWidth applies only when
			    // printFlags also has Scale, the same rule that sets printScale.
			    x -= getTextWidth(text, printFlags) / 2;
		    }
		    else if ((printFlags & PrintFlags.RightAlign) != 0)
		    {
                x -= getTextWidth(text, printFlags);
		    }

		    // Each call starts again from white or, with Colorize, from defaultColor, so a ~c code
		    // from an earlier call doesn't carry over; Alpha replaces only the A byte.
		    actualPrintColor = Microsoft.Xna.Framework.Color.White;
            if ((printFlags & PrintFlags.Colorize) != 0)
            {
                actualPrintColor = defaultColor;
            }
            if ((printFlags & PrintFlags.Alpha) != 0)
            {
			    actualPrintColor.A = (byte)(alphaValue * 255f);
            }

		    float printX = 0f;

		    for (int i = 0; i < text.Length; i++)
		    {
			    char ch = text[i];
			    // A tilde with a closing tilde later in the text starts a control code, which is
			    // parsed and skipped through the closing tilde; a lone tilde falls through as an
			    // ordinary character.
			    if (ch == '~')
			    {
				    string str = text.ToString();
				    int end = str.IndexOf('~', i + 1);
				    if (end != -1)
				    {
					    parseControlCode(str, i);
					    i = end;
					    continue;
				    }
			    }
			    if (ch == '\r')
			    {
				    continue;
			    }
			    // Characters outside the table go to the callback first, and its result is scaled
			    // like any other advance; without a callback, or when it returns -1, the character
			    // is drawn as '?'.
			    if (ch < ' ' || ch >= charList.Length + 32)
			    {
				    if (nonPrintableCharacterDelegate != null)
				    {
					    int added = nonPrintableCharacterDelegate(batch, (int)(x + printX), y, printScale, ch);
					    if (added > -1)
					    {
						    printX += added * printScale.X;
						    continue;
					    }
				    }
				    ch = '?';
			    }
			    if (ch == ' ')
			    {
				    if ((printFlags & PrintFlags.FixedFont) != 0)
				    {
					    printX += fixedFontSize * printScale.X;
				    }
				    else
				    {
					    printX += spaceWidth * printScale.X;
				    }
			    }
			    else
			    {
				    int idx = ch - 32;
				    // Reached only when the table has fewer than 32 entries so '?' has no glyph;
				    // then just the inter-letter gap is added.
				    if (idx >= charList.Count())
				    {
					    printX += interletterSpace * printScale.X;
					    continue;
				    }
				    CharacterInfo info = charList[idx];

				    printX -= info.leftDelta * printScale.X;

				    Rectangle r;
				    r.X = (int)(x + printX);
				    r.Y = y;
				    r.Width = (int)((float)info.rect.Width * printScale.X);
				    r.Height = (int)((float)info.rect.Height * printScale.Y);
				    if ((printFlags & PrintFlags.FixedFont) != 0)
				    {
					    // Centers the glyph in its fixed cell: fixedFontSize 12, glyph width 6,
					    // interletterSpace 2 and scale 1 move it right by (12 - 8) / 2 = 2.
					    r.X += (int)((float)fixedFontSize * printScale.X - ((float)(info.rect.Width + interletterSpace) * printScale.X)) / 2;
				    }

				    batch.Draw(fontTex, r, info.rect, actualPrintColor);

                    if ((printFlags & PrintFlags.FixedFont) != 0)
                    {
					    printX += fixedFontSize * printScale.X;
				    }
				    else
				    {
					    printX += (info.rect.Width + interletterSpace) * printScale.X;
				    }
				    printX -= info.rightDelta * printScale.X;
			    }
		    }
		    // Removes the gap added after the last glyph; for empty text the result is minus one
		    // gap.
		    printX -= interletterSpace * printScale.X;

		    return (int)printX;
	    }

	    /// <summary>
	    /// Uses the stored scale, which only counts when flags include Scale.
	    /// </summary>
	    public int getTextWidth(string text, PrintFlags flags)
	    {
		    return getTextWidth(text, flags, scale);
	    }

	    public int getTextWidth(StringBuilder text, PrintFlags flags)
	    {
		    return getTextWidth(text, flags, scale);
	    }

        public int getTextWidth(string text, PrintFlags flags, Vector2 scale)
	    {
		    sbWidthWork.Clear();
		    sbWidthWork.Append(text);
		    return getTextWidth(sbWidthWork, flags, scale);
	    }

	    /// <summary>
	    /// Adds up unscaled advances by print's rules (control codes, spaces, deltas, FixedFont
	    /// cells, callback, '?' fallback) and scales the total once, by baseScale.X and also
	    /// scale.X when Scale is set. E.g. "ab" with glyph widths 5 and 6, interletterSpace 1, no
	    /// deltas and baseScale 1 gives 6 + 7 - 1 = 12.
	    /// </summary>
	    public int getTextWidth(StringBuilder text, PrintFlags flags, Vector2 scale)
	    {
		    if (text == null)
		    {
			    return 0;
		    }
		    if (charList == null)
		    {
			    return 0;
		    }
		    int width = 0;
		    for (int i = 0; i < text.Length; i++)
		    {
			    char ch = text[i];
			    if (ch == '~')
			    {
				    int end = text.ToString().IndexOf('~', i + 1);
				    if (end != -1)
				    {
					    i = end;
					    continue;
				    }
			    }
			    if (ch == '\r')
			    {
				    continue;
			    }
			    if (ch == ' ')
			    {
                    if ((flags & PrintFlags.FixedFont) != 0)
                    {
					    width += fixedFontSize;
				    }
                    else
                    {
					    width += spaceWidth;
                    }
			    }
			    else
			    {
				    int idx = ch - 32;
				    if (idx < 0 || idx >= charList.Count())
				    {
					    if (nonPrintableCharacterDelegate != null)
					    {
						    int customTextWidth = nonPrintableCharacterDelegate(null, 0, 0, Vector2.One, ch);
						    if (customTextWidth != -1)
						    {
							    width += customTextWidth;
							    continue;
						    }
					    }
					    idx = '?' - 32;
				    }
				    if (idx >= charList.Count())
				    {
					    width += interletterSpace;
				    }
				    else
				    {
					    CharacterInfo info = charList[idx];
					    width -= info.leftDelta;
					    if ((flags & PrintFlags.FixedFont) != 0)
					    {
						    width += fixedFontSize;
					    }
					    else
                        {
						    width += info.rect.Width + interletterSpace;
                        }
					    width -= info.rightDelta;
				    }
			    }
		    }

		    width -= interletterSpace;
            if ((flags & PrintFlags.Scale) != 0)
            {
			    return (int)((float)width * scale.X * baseScale.X);
            }
            else
            {
			    return (int)((float)width * baseScale.X);
            }
	    }

	    /// <summary>
	    /// Returns how many leading characters of text make one line: it cuts at the last space
	    /// until the prefix fits width, measured with PrintFlags.Scale and textScale. If the first
	    /// word alone doesn't fit, that word's full length is returned, so a long word overflows
	    /// instead of being broken.
	    /// </summary>
	    private int getFittingIndex(string text, int width, Vector2 textScale)
	    {
            while (true)
            {
                int textWidth = getTextWidth(text, PrintFlags.Scale, textScale);
                if (textWidth <= width)
                {
                    return text.Length;  // cap greu que cap
                }
                int i = text.LastIndexOf(' ');
                if (i == -1)
                {
                    return text.Length; // no hi ha cap espai. Imprimim lo que hi hagi
                }
                text = text.Substring(0, i);  // anem tai-llant el string fins que hagi arribat a què ocupar la mida
            }
	    }

	    // parteix un text llarg en línies de menys de width píxels de ample
	    public string[] splitText(string text, int width, Vector2 textScale)
	    {
		    // agafa el màxim fragment esquerrà que hi pugui cabre
		    List<string> outList = new List<string>();
		    // Each pass keeps the longest fitting prefix and drops it plus the single space after
		    // it; e.g. "hello world foo" where only "hello world" fits yields that line, then
		    // "foo". An empty remainder gives index 0 and ends the loop.
		    while (true)
		    {
			    int index = getFittingIndex(text, width, textScale);
			    if (index == 0)
			    {
				    break;
			    }
			    string s = text.Substring(0, index);
			    outList.Add(s);
			    if (index == text.Length)
			    {
				    break;
			    }
			    else
			    {
				    text = text.Substring(index + 1);
			    }
		    }
		    return outList.ToArray();
	    }

	    /// <summary>
	    /// Builds the code parseControlCode reads: Color(255, 128, 0, 255) becomes "~cff8000ff~",
	    /// which changes the print color from that point in the text.
	    /// </summary>
	    public static string changeColor(Color col)
	    {
		    return string.Format("~c{0:x2}{1:x2}{2:x2}{3:x2}~", col.R, col.G, col.B, col.A);
	    }

        /// <summary>
        /// print and getTextWidth skip these codes and parseControlCode ignores them, so they take
        /// no width and leave the color unchanged.
        /// </summary>
        public static string underline(bool activate)
        {
            if (activate)
            {
                return "~u~";
            }
            return "~!u~";
        }

	    /// <summary>
	    /// True for an empty string or when every character has a glyph (codes 32 through 31 +
	    /// table size); false for null. Needs a loaded font.
	    /// </summary>
	    public bool allCharactersPrintable(string str)
	    {
		    if (str == null)
		    {
			    return false;
		    }
		    for (int i = 0; i < str.Length; i++)
		    {
			    char ch = str[i];
			    if (ch < ' ')
			    {
				    return false;
			    }
			    if (ch >= (' ' + charList.Count()))
			    {
				    return false;
			    }
		    }
		    return true;
	    }

        /// <summary>
        /// index is the character code minus 32, as in the table.
        /// </summary>
        public CharacterInfo getCharacterInfo(int index)
        {
            return charList[index];
        }

        public void setCharacterInfo(int index, CharacterInfo inf)
        {
            charList[index] = inf;
        }
    }
}
