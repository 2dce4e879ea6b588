/*
 * Converts between 8-bit RGB colors and HSV triples packed into a Vector3 as (hue in degrees,
 * saturation, value). rgbToHsv scales the channels to 0..1 and then normalises them in stages,
 * using MIN3 and MAX3 after each stage. hsvToRgb wraps the hue, picks one of six 60-degree sectors
 * and scales back to bytes through Clamp. The two private structs only hold intermediate channel
 * values, and no state survives between calls.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

namespace Snippets
{
    [StructLayout(LayoutKind.Sequential)]
    struct hsv_color
    {
        /// <summary>
        /// Hue in degrees (0 to below 360); sat and val stay in 0..1 while rgbToHsv runs.
        /// </summary>
        public double hue;
        public double sat;
        public double val;
    }

    struct rgb_color
    {
        public double r;
        public double g;
        public double b;
    }

    public static class ColorRGB
    {
        /// <summary>
        /// On ties the strict comparisons fall through to a later argument holding the same value,
        /// so the result is still the minimum; MAX3 behaves the same way.
        /// </summary>
        private static double MIN3(double x, double y, double z)
        {
            if (x < y && x < z)
                return x;
            if (y < z)
                return y;

            return z;
        }
        private static double MAX3(double x, double y, double z)
        {
            if (x > y && x > z)
                return x;
            if (y > z)
                return y;

            return z;
        }

        /// <summary>
        /// Example for (255,128,0): r=1, g≈0.502, b=0 gives val=1 and sat=1. After stretching, red
        /// is largest, so hue = 60*0.502 ≈ 30.1. The result is about (30.1, 1, 1).
        /// </summary>
        public static Vector3 rgbToHsv(Color col)
        {
            hsv_color hsv = new hsv_color();
            rgb_color rgb;

            rgb.r = col.R / 255f;
            rgb.g = col.G / 255f;
            rgb.b = col.B / 255f;

            double min = MIN3(rgb.r, rgb.g, rgb.b);
            double max = MAX3(rgb.r, rgb.g, rgb.b);
            hsv.val = max;
            // Black is handled first because the next step divides every channel by val.
            if (hsv.val == 0) {
                return new Vector3(0, 0, 0); //!!!!DANGER
            }

            // Dividing by the maximum makes the largest channel exactly 1, so the saturation below
            // equals 1 - min/max.
            rgb.r = rgb.r / hsv.val;
            rgb.g = rgb.g / hsv.val;
            rgb.b = rgb.b / hsv.val;
            min = MIN3(rgb.r, rgb.g, rgb.b);
            max = MAX3(rgb.r, rgb.g, rgb.b);

            hsv.sat = max - min;
            // Equal channels mean grey with no defined hue; returning here also avoids a zero
            // divisor at the stretch step below.
            if (hsv.sat == 0) {
                hsv.hue = 0;                
                return new Vector3((float)hsv.hue, (float)hsv.sat, (float)hsv.val);
            }

            // Stretching maps min to 0 and max to 1, so the difference of the other two channels
            // gives the position inside a 60-degree sector.
            rgb.r = (rgb.r - min) / (max - min);
            rgb.g = (rgb.g - min) / (max - min);
            rgb.b = (rgb.b - min) / (max - min);
            min = MIN3(rgb.r, rgb.g, rgb.b);
            max = MAX3(rgb.r, rgb.g, rgb.b);

            // Exact equality is reliable because max was taken from these same values. Red as
            // maximum yields a negative hue when b > g, for example g=0, b=0.5 gives -30, which
            // wraps to 330.
            if (max == rgb.r) {
                hsv.hue = 0 + 60 * (rgb.g - rgb.b);
                if (hsv.hue < 0) {
                    hsv.hue = hsv.hue + 360;
                }
            } else if (max == rgb.g) {
                hsv.hue = 120 + 60 * (rgb.b - rgb.r);
            } else {
                hsv.hue = 240 + 60 * (rgb.r - rgb.g);
            }

            return new Vector3((float)hsv.hue, (float)hsv.sat, (float)hsv.val);
        }

        private static int Clamp(int i)
        {
            if (i < 0)
                return 0;
            else if (i > 255)
                return 255;
            return i;
        }

        /// <summary>
        /// Expects hue in degrees with s and v in 0..1. Example (30,1,1): hf=0.5, i=0, f=0.5, pv=0,
        /// tv=0.5, so case 0 gives R=1, G=0.5, B=0, which becomes (255,127,0).
        /// </summary>
        public static Color hsvToRgb(Vector3 hsv)
        {
            int r, g, b;
            double _h = hsv.X;
            double s = hsv.Y;
            double v = hsv.Z;



            // Wraps any hue into [0,360): -30 becomes 330 and 720 becomes 0.
            double h = _h;
            while (h < 0.0) { h += 360.0; };
            while (h >= 360.0) { h -= 360.0; };
            double R, G, B;
            // Zero value is black whatever the hue; zero saturation is a grey of level v.
            if (v <= 0.0) {
                R = G = B = 0.0;
            } else if (s <= 0.0) {
                R = G = B = v;
            } else {
                // i picks the sector 0..5 and f is the fraction within it. pv, qv and tv are the
                // falling and rising channel levels that each case assigns.
                double hf = h / 60.0;
                int i = (int)Math.Floor(hf);
                double f = hf - i;
                double pv = v * (1 - s);
                double qv = v * (1 - s * f);
                double tv = v * (1 - s * (1 - f));
                switch (i) {
                // Red is the dominant color
                    case 0:
                        R = v;
                        G = tv;
                        B = pv;
                        break;

                    // Green is the dominant color
                    case 1:
                        R = qv;
                        G = v;
                        B = pv;
                        break;

                    case 2:
                        R = pv;
                        G = v;
                        B = tv;
                        break;

                    // Blue is the dominant color
                    case 3:
                        R = pv;
                        G = qv;
                        B = v;
                        break;

                    case 4:
                        R = tv;
                        G = pv;
                        B = v;
                        break;

                    // Red is the dominant color
                    case 5:
                        R = v;
                        G = pv;
                        B = qv;
                        break;

                    // Just in case we overshoot on our math by a little, we put these here. Since its a switch it won't slow us down at all to put these here.
                    case 6:
                        R = v;
                        G = tv;
                        B = pv;
                        break;
                    case -1:
                        R = v;
                        G = pv;
                        B = qv;
                        break;

                    default:
                        R = G = B = v; // Just pretend its black/white
                        break;
                }
            }
            // The cast truncates rather than rounds, so 0.5*255=127.5 becomes 127. Clamp catches
            // inputs above 1, for example v=1.2 gives 306, which becomes 255.
            r = Clamp((int)(R * 255.0));
            g = Clamp((int)(G * 255.0));
            b = Clamp((int)(B * 255.0));



            return new Color(r, g, b);
        }
    }
}
