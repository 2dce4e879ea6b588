/*
 * Static helpers shared by the game. An async message box counter is decremented by its completion
 * callback, and a checksum folds a string into a 24-bit integer.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TordeNo
{
    class GTools
    {
        static int asyncMessageBoxes = 0;

        /// <summary>
        /// Decrements the count of open async message boxes once the box completes.
        /// </summary>
        static void asyncMessageBoxCallback(IAsyncResult r)
        {
            if (r.IsCompleted)
            {
                asyncMessageBoxes--;
            }
        }
        public static void asyncMessageBox(string title,string message)
        {
        }

        public static void asyncMessageQuestion(string title, string message, string option1, string option2)
        {
        }

        public static void openBrowser(string url)
        {
        }

        public static void openMarketplace(string gameID)
        {
        }

        /// <summary>
        /// Adds each byte shifted left by its index mod 8, then keeps the low 24 bits, so the
        /// result is in 0..0xFFFFFF even after overflow. Example: "AB" gives 65&lt;&lt;0 +
        /// 66&lt;&lt;1 = 65 + 132 = 197.
        /// </summary>
        public static int checksum24bits(string str)
        {
            int sum = 0;
            //assuming the input string contains only ASCII chars.
            byte[] bytes = Encoding.UTF8.GetBytes(str);

            for (int i, j = 0; j < str.Length; j++)
            {
                i = bytes[j];
                sum += (i << j % 8);
            }
            //Now sum may overflow...
            sum = sum & 0xffffff;
            return sum;
        }

    }

}
