/*
 * Static helpers shared across the game. They cover asset loading with retries, search paths and
 * placeholder textures, clamping and interpolation maths, raw byte conversions, store and launcher
 * links, forced shutdown, GUI sprite-batch setup and DPI conversion. Shared state is small:
 * texturePaths is consulted in order by safeLoadTexture2D, exitAlreadyBeingForced makes forceExit
 * act once, and beginCrashCount tallies sprite-batch failures. The loaders and beginGuiSpriteBatch
 * use the graphics device, content manager and GUI fields reached through g and TordeNo.g, so
 * those must exist before the loaders are called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Windows.Storage;
using Windows.UI.Popups;
using TordeNo;
using TordeNo.Networking;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Media;
using Windows.ApplicationModel;
using Windows.UI.StartScreen;
using Windows.System;
using System.Threading.Tasks;


namespace Snippets
{
    internal static class Tools
    {
        /// <summary>
        /// Decremented by asyncMessageBoxCallback each time an async result reports completion.
        /// </summary>
        private static int asyncMessageBoxes = 0;

        /// <summary>
        /// Set by the first forceExit call and never cleared, so only the first exit request is
        /// reported and acted on.
        /// </summary>
        private static bool exitAlreadyBeingForced = false;

        public static bool isDebugMode()
        {
            return false;
        }


        /// <summary>
        /// Ordered search prefixes for safeLoadTexture2D; addTexturePath guarantees each ends with
        /// a slash.
        /// </summary>
        private static List<string> texturePaths = new List<string>();
        public static void addTexturePath(string path)
        {
            // Appending the slash lets a bare file name be concatenated directly: "Textures"
            // becomes "Textures/". Duplicates are kept, and they are searched in the order they
            // were added.
            if (!path.EndsWith("/") && !path.EndsWith("\\")) {
                path += "/";
            }
            texturePaths.Add(path);
        }

        public static void clearTexturePaths()
        {
            texturePaths.Clear();
        }


        private static void asyncMessageBoxCallback(IAsyncResult r)
        {
            if (r.IsCompleted) {
                asyncMessageBoxes--;
            }
        }

        /// <summary>
        /// Both texts pass through g.t before they are joined; an empty translated title leaves
        /// just the message. The dialog is shown on the UI thread through
        /// ThreadTools.runInUIThread, and this method returns without waiting for it.
        /// </summary>
        public static void asyncMessageBox(string title, string message)
        {
            title = g.t(title);
            message = g.t(message);

            string fullMsg = title + ":\n" + message;
            if (title == "") fullMsg = message;

            var messageDialog = new MessageDialog(fullMsg);

            ThreadTools.runInUIThread(async () =>
            {
                await messageDialog.ShowAsync();
            });
        }


        /// <summary>
        /// The callback receives true for option1 and false for option2. ShowAsync is not awaited,
        /// so the method returns at once and the callback runs later, when the user chooses. Unlike
        /// asyncMessageBox, the title and message are not passed through g.t.
        /// </summary>
        public static void asyncMessageQuestion(string title, string message, string option1, string option2, Action<bool> callbackFunc, object userObject = null)
        {
            // Create the message dialog 
            var messageDialog = new MessageDialog(message, title);

            // Add commands and set their callbacks
            messageDialog.Commands.Add(new UICommand(option1, cmd => { callbackFunc(true); }));
            messageDialog.Commands.Add(new UICommand(option2, cmd => { callbackFunc(false); }));
            // Show the message dialog
            messageDialog.ShowAsync();
        }


        /// <summary>
        /// Builds an 8x8 checkerboard used as a last-resort texture. Cells with an even x+y are
        /// black, and x + y*8 indexes the pixels row by row. If creation throws, a fatal error is
        /// raised and null is returned.
        /// </summary>
        private static Texture2D createDummyTexture(string fn)
        {
            try
            {
                Texture2D ret = new Texture2D(TordeNo.g.GraphicsDevice, 8, 8);
                Color[] c = new Color[8 * 8];
                for (int x = 0; x < 8; x++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        if ((x + y) % 2 == 0)
                        {
                            c[x + y * 8] = Color.Black;
                        }
                        else
                        {
                            c[x + y * 8] = Color.White;
                        }
                    }
                }

                ret.SetData(c);
                return ret;
            }
            catch 
            {
                Tools.fatalError("Error creating dummy texture as a last resort: " + fn);
                return null;
            }
        }

        public static Texture2D safeLoadTexture2D(string fn)
        {
            // Splits the input into directory and file name: "Textures/ui/button.png" gives
            // "Textures/ui/" and "button.png".
            string texFilename = Path.GetFileName(fn);
            string texPath = fn.Substring(0, fn.Length - texFilename.Length);

            return safeLoadTexture2D(texPath, texFilename);
        }

        public static Texture2D safeLoadTexture2D(string path, string fn)
        {
            // The extension is dropped because the content manager loads assets by name alone.
            fn = Path.GetFileNameWithoutExtension(fn);

            if (fn.StartsWith("Content")) {
                throw new Exception("WARNING: la textura no pot tenir extensio, o be estas volent fer servir safeLoadRawTexture2D");
            }

            // The loop tries every registered path in order and uses the caller's own path last,
            // when the index equals Count. For paths ["A/","B/"], path "C/" and name "x", it tries
            // A/x, B/x and then C/x. Load failures are swallowed, and if every attempt fails a
            // checkerboard is returned.
            for (int tryWithPathIndex = 0; tryWithPathIndex < texturePaths.Count + 1; tryWithPathIndex++)
            {
                string filenameWithPath;

                if (tryWithPathIndex == texturePaths.Count) {
                    filenameWithPath = path + fn;
                } else {
                    filenameWithPath = texturePaths[tryWithPathIndex] + fn;
                }

                try {
                    return TordeNo.g.Content.Load<Texture2D>(filenameWithPath);
                } catch {
                }
            }

            return createDummyTexture(path + fn);
        }

        public static Texture2D safeLoadFromStream(Stream ms)
        {
            // A stream that cannot be decoded yields a blank 32x32 texture instead; null is
            // returned only if even that allocation fails.
            try
            {
                return Texture2D.FromStream(TordeNo.g.GraphicsDevice, ms);
            }
            catch {}


            try {
                Texture2D tex = new Texture2D(TordeNo.g.GraphicsDevice, 32, 32);
                return tex;
            }
            catch {
            }

            return null;
        }

        public static Texture2D safeLoadRawTexture2D(string fn)
        {           
            // On failure, the whole read-and-decode is repeated once. A warning is logged if the
            // second try succeeds. Otherwise a crash log is sent and a blank 32x32 texture is
            // returned, so callers always get a texture unless texture creation itself throws.
            try {
                MemoryStream fileStream = FileIO.readContentFile(fn);
                Texture2D texture = Texture2D.FromStream(TordeNo.g.GraphicsDevice, fileStream);
                return texture;
            } catch(Exception e) {
                cpp.unused(e);
                try
                {
                    MemoryStream fileStream = FileIO.readContentFile(fn);
                    Texture2D texture = Texture2D.FromStream(TordeNo.g.GraphicsDevice, fileStream);
                    NetSend.debugLog(-1, "Warning: Error loading raw texture " + fn + " but loaded on second try");
                    return texture;
                }
                catch {
                   NetSend.logCrash("Warning: Error loading texture " + fn);
                    Texture2D tex = new Texture2D(TordeNo.g.GraphicsDevice, 32, 32);
                    return tex;
                }
            }          
        }

        /// <summary>
        /// Loading is tried twice. After two failures null is returned, so callers must cope with a
        /// missing sound.
        /// </summary>
        public static SoundEffect safeLoadSoundEffect(string fn)
        {           
            try
            {
                SoundEffect sfx = TordeNo.g.Content.Load<SoundEffect>(fn);
                return sfx;

            }
            catch 
            {
                try
                {
                    SoundEffect sfx = TordeNo.g.Content.Load<SoundEffect>(fn);
                    NetSend.debugLog(-1, "Warning: Error loading sfx " + fn + " but loaded on second try");
                    return sfx;
                }
                catch 
                {
                    NetSend.debugLog(-1, "Warning: Error loading sfx " + fn);
                    return null;
                }
                
            }          
        }

        /// <summary>
        /// A second failure ends the game through forceExit, with the stack trace appended to the
        /// message.
        /// </summary>
        public static Model safeLoadModel(string fn)
        {                       
            try
            {                
                Model m = TordeNo.g.Content.Load<Model>(fn);
                return m;

            }
            catch (Exception e)
            {
                cpp.unused(e);
                try {
                   Model m = TordeNo.g.Content.Load<Model>(fn);
                   NetSend.debugLog(-1, "Warning: Error loading model " + fn + " but loaded on second try");
                   return m;
                } catch(Exception e2)  {
                    cpp.unused(e2);
                    Tools.forceExit("Error loading model " + fn + "  \n" + CrashReportHelper.getStackTrace(e2));
                    return null;
                }
            }                      
        }

        /// <summary>
        /// A null name returns null without touching the content manager. Otherwise loading is
        /// tried twice, and a second failure calls forceExit.
        /// </summary>
        public static Song safeLoadSong(string fn)
        {
            if (fn == null) {
                return null;
            }

            try
            {
                Song s = TordeNo.g.Content.Load<Song>(fn);
                return s;
            }
            catch(Exception e)
            {
                cpp.unused(e);
                try
                {
                    Song s = TordeNo.g.Content.Load<Song>(fn);
                    NetSend.debugLog(-1, "Warning: Error loading song " + fn + " but loaded on second try");
                    return s;
                }
                catch (Exception e2)
                {

                    Tools.forceExit("Error loading song " + fn, e2);
                    return null;
                    
                }

            }
        }

        public static bool gameHasMediaPlayerControl()
        {
            // Any exception from querying the media player is treated as not having control.
            try {
                return MediaPlayer.GameHasControl;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// min is tested first, so the result always lies in [min, max] when min &lt;= max; clampD
        /// and clamp follow the same order.
        /// </summary>
        public static float clampF(float value, float min, float max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        public static double clampD(double value, double min, double max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }



        public static int clamp(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }


        public static float sqr(float x)
        {
            return x * x;
        }
        public static int sqr(int x)
        {
            return x * x;
        }


        public static void swap<T>(ref T x, ref T y)
        {
            T tmp = x;
            x = y;
            y = tmp;
        }

        /// <summary>
        /// Each UTF-8 byte is shifted left by its index modulo 8, so the shifts repeat every eight
        /// bytes, and only the low 24 bits of the sum are kept. Example "AB": 65&lt;&lt;0 +
        /// 66&lt;&lt;1 = 65 + 132 = 197.
        /// </summary>
        public static int checksum24bits(string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            int acc = 0;
            for (int i = 0; i < bytes.Length; i++) {
                int newChar = bytes[i];
                acc += newChar << (i % 8);
            }
            return acc & 0xffffff;
        }

        /// <summary>
        /// Completes once an empty delegate has run on the thread pool.
        /// </summary>
        public async static Task doNothingAsync()
        {
            await Task.Run(() => { });
        }


        public static bool openBrowser(string url)
        {
            // The launch is not awaited, so true only means the call started without throwing
            // synchronously, for example on a malformed URI.
            try {
                Windows.System.Launcher.LaunchUriAsync(new Uri(url));
                return true;
            } catch {
                return false;
            }
        }


        public static void rateGame(string appID = "")
        {            
            // The review link is built from the running package's family name.
            string link = @"ms-windows-store://review?PFN=" + Package.Current.Id.FamilyName;
            Tools.openBrowser(link);
        }
       

        public static void openMarketplace(string gameID)
        {
            // gameID is placed in the link as the package family name of the product page.
            string link = @"ms-windows-store:PDP?PFN="  + gameID;
            Tools.openBrowser(link);
        }
        public static void openOurGames(int gameID, int onlineID, string storeGameID = null)
        {
            string preFilteredPayload = string.Format("{{gameID}}{0}\r\n{{userID}}{1}\r\n", gameID, onlineID);
            string storePayload = Convert.ToBase64String(Encoding.UTF8.GetBytes(preFilteredPayload));
            string link = "ms-windows-store:Publisher?name=Example%20Studio";
            Tools.openBrowser(link);
        }
                                       



        public static void fatalError(string errorMessage, Exception e = null)
        {
            Tools.forceExit(errorMessage, e);
        }

        /// <summary>
        /// The flag is set before reporting, so a reentrant call made while reporting or exiting
        /// returns immediately. The exception may be null, in which case only the message
        /// accompanies the report. Shutdown goes through the main state machine's Exit.
        /// </summary>
        public static void forceExit(string errorMessage, Exception e = null)
        {
            if (exitAlreadyBeingForced) return;

            exitAlreadyBeingForced = true;

            Tools.throwErrorOnDebug(errorMessage);

            CrashReportHelper.reportUnhandledException(e, errorMessage, null);
            TordeNo.g.mainFSM.Exit();
        }


        public static void throwErrorOnDebug(string errorMessage)
        {
        }

        public static bool isAppPinned(string title)
        {
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static void pinToStart(string title, string backgroundImage = "/Background.png")
        {
        }


        

        /// <summary>
        /// Treats null, empty, or names beginning with "user", "User", "player" or "Player" as
        /// unset. Only those two capitalisations match, so "Player7" is unset while "PLAYER7"
        /// counts as set.
        /// </summary>
        public static bool isUnsetPlayerName(string playerName)
        {
            if (string.IsNullOrEmpty(playerName)) {
                return true;
            }

            if (playerName.StartsWith("user") || playerName.StartsWith("User")) {
                return true;
            }

            if (playerName.StartsWith("player") || playerName.StartsWith("Player")) {
                return true;
            }
            return false;
        }

        public static string getUserAgent()
        {
            return "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Win64; x64; Trident/6.0)";
        }

        public static string getAnid2FromAnid(string anid)
        {
            return anid;
        }

        public static string removeExtension(string filename)
        {
            // Path.GetExtension returns an empty string when there is no extension, so the
            // Substring keeps the whole name. For "a/b.png" the result is "a/b". It returns null
            // for null input, which the next line passes straight back.
            string ext = Path.GetExtension(filename);

            if (ext == null) return filename;

            return filename.Substring(0, filename.Length - ext.Length);
        }

        public static string getGameExtendedVersion()
        {
            return getGameVersionString(true) + " _ " + getGameVersionString(false);
        }

        public static string getAppID()
        {
            return "?";
        }

        /// <summary>
        /// The full form reads Major.Minor.Build.Revision from the package id. If that lookup
        /// throws, or fullVersion is false, the fixed string "12" is returned.
        /// </summary>
        public static string getGameVersionString(bool fullVersion)
        {
            if (fullVersion)
            {
                try
                {
                    var package = Package.Current;
                    PackageVersion packageVersion = package.Id.Version;

                    string ret = string.Format("{0}.{1}.{2}.{3}", packageVersion.Major, packageVersion.Minor, packageVersion.Build, packageVersion.Revision);

                    return ret;
                }
                catch
                {
                }
            }

            return 12.ToString();
        }

        public static string dorrarenEncFunc(string str)
        {
            StringBuilder sb = new StringBuilder(str.Length + 1);
            for (int i = 0; i < str.Length; i++)
            {
                if (i % 2 == 0)
                {
                    char c = str[i];
                }
            }
            return str;
        }

        public static string dorrarenDecFunc(string str)
        {
            return str;
        }

        /// <summary>
        /// Converts backslashes to forward slashes so paths compare and concatenate uniformly.
        /// </summary>
        public static string normalizePath(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// The range is half-open [v1, v2), so between(2, 0, 2) is false while between(0, 0, 2) is
        /// true.
        /// </summary>
        public static bool between(float val, float v1, float v2)
        {
            if (val < v1) return false;
            if (val >= v2) return false;
            return true;
        }

        public static byte[] toByteArray(float[] arr)
        {
            // Each float takes 4 bytes, copied raw in the machine's byte order.
            byte[] byteArr = new byte[arr.Length * 4];
            Buffer.BlockCopy(arr, 0, byteArr, 0, byteArr.Length);
            return byteArr;
        }

        public static float[] toFloatArray(byte[] arr)
        {
            // The input length must be a multiple of 4. Otherwise the copy of arr.Length bytes
            // exceeds the destination, which holds only Length/4 floats, and BlockCopy throws.
            float[] floatArray = new float[arr.Length / 4];
            Buffer.BlockCopy(arr, 0, floatArray, 0, arr.Length);
            return floatArray;
        }

        /// <summary>
        /// Writes 12 bytes per vector as X, Y and Z singles; toVector3Array reads the same layout
        /// back.
        /// </summary>
        public static byte[] toByteArray(Vector3[] arr)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            for (int i = 0; i < arr.Length; i++)
            {
                bw.Write(arr[i].X);
                bw.Write(arr[i].Y);
                bw.Write(arr[i].Z);
            }

            return ms.ToArray();
        }


        public static Vector3[] toVector3Array(byte[] arr)
        {
            BinaryReader ms = new BinaryReader(new MemoryStream(arr));
            // Trailing bytes beyond a whole multiple of 12 are ignored.
            Vector3[] vec3array = new Vector3[arr.Length / 12];
            for (int i = 0; i < (arr.Length / 12); i++)
            {
                vec3array[i].X = ms.ReadSingle();
                vec3array[i].Y = ms.ReadSingle();
                vec3array[i].Z = ms.ReadSingle();
            }
            return vec3array;
        }


        /// <summary>
        /// Funció que donat una per exemple X entre 0 i 100 et retorna un valor equivalent entre Y1 i Y2
        /// </summary>
        /// <param name="destinationVal1"></param>
        /// <param name="destinationVal2"></param>
        /// <param name="sourceVal1"></param>
        /// <param name="sourceVal2"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float lerp(float destinationVal1, float destinationVal2, float sourceVal1, float sourceVal2, float value)
        {
            // Remaps value from the source range onto the destination range. With destination
            // 10..20, source 0..100 and value 25, the weight is 0.25 and the result is 12.5. Equal
            // source bounds make the divisor zero.
            float value2 = (value - sourceVal1) / (sourceVal2 - sourceVal1);
            return lerp(destinationVal1, destinationVal2, value2);
        }

        public static float lerpWithSaturation(float destinationVal1, float destinationVal2, float sourceVal1, float sourceVal2, float value)
        {
            // Same remapping, but the weight is clamped, so value 150 in the example above gives
            // 20 rather than 25.
            float value2 = (value - sourceVal1) / (sourceVal2 - sourceVal1);
            return lerpWithSaturation(destinationVal1, destinationVal2, value2);
        }

        //Como el otro pero para pasar a un array de valores en vez de 2 valores hardocodeados.
        public static float lerpArray(float[] arrSrc, float[] arrDst, float value)
        {
            // arrSrc holds ascending breakpoints and arrDst the matching outputs. The first
            // segment whose upper breakpoint is at least value is used, so values below arrSrc[0]
            // extrapolate from the first segment. Example: src [0,10,20], dst [0,100,50] and value
            // 15 use segment 1 and return 75.
            int i = 0;
            for (; i < arrSrc.Length - 1; i++) {
                if (arrSrc[i + 1] >= value) {
                    //Estamos entre este actual y el siguiente:
                    return lerp(arrDst[i], arrDst[i + 1], arrSrc[i], arrSrc[i + 1], value);
                }
            }

            ///Si llega aqui es que estamos al final:
            i = arrSrc.Length - 2;
            // Values past the last breakpoint extrapolate along the final segment; at least two
            // entries are required.
            return lerp(arrDst[i], arrDst[i + 1], arrSrc[i], arrSrc[i + 1], value);

        }


        public static Vector2 lerp(Vector2 destinationVal1, Vector2 destinationVal2, float sourceVal1, float sourceVal2, float value)
        {
            // Vector version of the range remapping, applying one weight to both components.
            float value2 = (value - sourceVal1) / (sourceVal2 - sourceVal1);
            return lerp(destinationVal1, destinationVal2, value2);
        }

        public static Vector2 lerpWithSaturation(Vector2 destinationVal1, Vector2 destinationVal2, float sourceVal1, float sourceVal2, float value)
        {
            float value2 = (value - sourceVal1) / (sourceVal2 - sourceVal1);
            return lerpWithSaturation(destinationVal1, destinationVal2, value2);
        }

        public static float lerp(float val1, float val2, float weigth)
        {
            // The weight is not limited, so values outside 0..1 extrapolate beyond val1 or val2.
            return val1 + (val2 - val1) * weigth;
        }


        public static float lerpWithSaturation(float val1, float val2, float weigth)
        {
            if (weigth < 0) weigth = 0;
            if (weigth > 1) weigth = 1;

            return val1 + (val2 - val1) * weigth;
        }

        public static Vector2 lerp(Vector2 val1, Vector2 val2, float weigth)
        {
            return val1 + (val2 - val1) * weigth;
        }


        public static Vector2 lerpWithSaturation(Vector2 val1, Vector2 val2, float weigth)
        {

            if (weigth < 0) weigth = 0;
            if (weigth > 1) weigth = 1;

            return val1 + (val2 - val1) * weigth;
        }

        /// <summary>
        /// Steps currentValue toward targetValue by at most maxDelta without overshooting. Target
        /// 10, current 8 and delta 5 give 10; target 10, current 2 and delta 5 give 7.
        /// </summary>
        public static float moveTo(float targetValue, float currentValue, float maxDelta)
        {
            if (targetValue < currentValue)
            {
                currentValue -= maxDelta;
                if (currentValue < targetValue)
                {
                    currentValue = targetValue;
                }
            }
            else
            {
                currentValue += maxDelta;
                if (currentValue > targetValue)
                {
                    currentValue = targetValue;
                }
            }
            return currentValue;
        }

        /// <summary>
        /// Counts failed Begin calls over the process lifetime.
        /// </summary>
        static int beginCrashCount = 0;
        public static void beginGuiSpriteBatch(SpriteSortMode sortMode = SpriteSortMode.Deferred, BlendState blendState = null, SamplerState samplerState = null, DepthStencilState depthStencilState = null, RasterizerState rasterizerState = null)
        {
            Matrix m = Matrix.Identity;
            // The scale maps GUI coordinates onto the last viewport. A 1280x720 GUI on a 1920x1080
            // viewport scales by 1.5 on both axes.
            m *= Matrix.CreateScale(new Vector3((float)g.lastViewport.Width / (float)g.guiWidth, (float)g.lastViewport.Height / (float)g.guiHeight, 1));

            // Null arguments fall back to non-premultiplied blending, linear clamped sampling,
            // default depth and no culling.
            if (blendState == null) blendState = BlendState.NonPremultiplied;
            if (samplerState == null) samplerState = SamplerState.LinearClamp;
            if (depthStencilState == null) depthStencilState = DepthStencilState.Default;
            if (rasterizerState == null) rasterizerState = RasterizerState.CullNone;

            try
            {
                g.guiSpriteBatch.Begin(sortMode, blendState, samplerState, depthStencilState, rasterizerState, null, m);
            }
            catch (Exception e)
            {
                // Failures are swallowed, and only the first and tenth are reported, so a
                // repeating failure does not flood crash reports.
                beginCrashCount++;
                if (beginCrashCount == 10 || beginCrashCount == 1)
                {
                    //Si es un crash inusual entonces envio bug report
                    CrashReportHelper.reportUnhandledException(e, string.Format("Crashed BeginGuiSpriteBatch. Crash count={0}", beginCrashCount));
                }
            }
        }


        /// <summary>
        /// Both guiToScreen overloads and screenToGui delegate to CoordConv.
        /// </summary>
        public static Vector2 guiToScreen(Vector2 gui)
        {
            return CoordConv.guiToScreen(gui);
        }

        public static Rectangle guiToScreen(Rectangle gui)
        {
            return CoordConv.guiToScreen(gui);
        }



        public static Vector2 screenToGui(Vector2 screen)
        {
            return CoordConv.screenToGUI(screen);
        }

        /// <summary>
        /// Returns a Unique device identifier
        /// </summary>
        public static string getUniqueIdentifier()
        {
            // If the hardware id is missing or shorter than 8 characters, an MD5 hash of a fresh
            // Guid is used instead. That fallback differs on every call.
            string ret = null;
            ret = PlatformInfo.getHardwareUniqueID();
            if (ret == null || ret.Length < 8) ret = MD5.MD5Core.GetHashString(Guid.NewGuid().ToByteArray());
            return ret;
        }

        /// <summary>
        /// With logical DPI fixed at 96, the same value as the DIU base, the two public conversions
        /// below return their input unchanged.
        /// </summary>
        public static float getLogicalDPI()
        {
            return 96.0f;
        }

        public static Vector2 getHardwareDisplayDPI()
        {

            return new Vector2(96.0f, 96.0f);
        }

        /// <summary>
        /// Example: 192 pixels at 192 dpi is 96 DIU; DIUToPixels reverses this.
        /// </summary>
        private static float pixelsToDIU(float pixels, float dotsPerInch)
        {
            return (pixels / dotsPerInch) * 96.0f;
        }

        private static float DIUToPixels(float DIUs, float dotsPerInch)
        {
            return (DIUs / 96.0f) * dotsPerInch;
        }


        public static Vector2 pixelsToDIU(Vector2 value)
        {
            float dpi = getLogicalDPI();
            return new Vector2(pixelsToDIU(value.X, dpi), pixelsToDIU(value.Y, dpi));
        }

        public static Vector2 DIUToPixels(Vector2 value)
        {
            float dpi = getLogicalDPI();
            return new Vector2(DIUToPixels(value.X, dpi), DIUToPixels(value.Y, dpi));
        }
    }
}
