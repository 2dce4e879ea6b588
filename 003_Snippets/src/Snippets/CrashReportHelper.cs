/*
 * Catches exceptions that reach the application and turns each one into a crash report. The report
 * records the game version, platform, user id, server time and uptime, any caller-supplied extra
 * data, and the message with its stack trace. initialize subscribes handleException to the app's
 * UnhandledException event, and handleException passes each exception to reportUnhandledException.
 * The report is written as KML into a memory stream and sent through NetSend only once loading has
 * passed.
 */
using TordeNo;
using TordeNo.Networking;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Windows.UI.Xaml;
using win8_game;

namespace Snippets {

    /// <summary>
    /// Static helper class for reporting crashes and errors
    /// </summary>
    static class CrashReportHelper {

        /// <summary>
        /// Called after the standard properties are written and before the stack trace, so a caller
        /// can add its own properties to the report.
        /// </summary>
        public delegate void AddExtraDataToCrashReport(KMLWriter kml);

        /// <summary>
        /// Never reset, so the limit in handleException counts every exception over the whole run.
        /// </summary>
        private static int handledExceptionCount = 0;
        private static bool initialized = false;

        /// <summary>
        /// Sets up an application-wide handler for unhandled exceptions
        /// </summary>
        public static void initialize() {
            // Keeps repeated calls from subscribing a second handler, which would report and count
            // each exception twice.
            if (initialized) {
                return;
            }
            initialized = true;

            var app = win8_game.App.instance;

            // Setting Handled to handleException's result keeps the app running for the first four
            // exceptions and lets the fifth end it.
            app.UnhandledException += (s, e) => { e.Handled = handleException(e.Exception, "UNHANDLED CRH"); };
        }

        private static bool handleException(Exception e, string str = "") {
            // Under a debugger the exception breaks into it and is marked handled, without being
            // counted or reported.
            if (Debugger.IsAttached) {
                Debugger.Break();
                return true;
            }
            handledExceptionCount += 1;
            // Counts 1 to 4 are reported as handled; at count 5 the exception is reported as
            // QUITTING and left unhandled.
            if (handledExceptionCount < 5) {
                reportUnhandledException(e, str + $":: EXCEPTION #{handledExceptionCount} (HANDLED )");
                return true;
            }

            reportUnhandledException(e, str + $":: EXCEPTION #{handledExceptionCount} (QUITTING)");
            return false;
        }

        /// <summary>
        /// Reports a crash online. Nothing is sent until the game has finished loading.
        /// </summary>
        /// <param name="extraReportFunc">Optional callback that adds extra data to the report</param>
        public static void reportUnhandledException(Exception ex, string message = "", AddExtraDataToCrashReport extraReportFunc = null) {
            var ms = new System.IO.MemoryStream();
            var kml = new KMLWriter(ms);

            kml.writeProperty("versio", Tools.getGameExtendedVersion());
            kml.writeProperty("hw", PlatformInfo.getPlatform().ToString());
            kml.writeProperty("uid", TordeNo.g.anonymousUserId);
            kml.writeProperty("timestamp", ServerTime.getServerTimeAsSQLString());
            kml.writeProperty("customAppString", TordeNo.MainFSM.getCrashAppString());
            kml.writeProperty("secondsRunning", TordeNo.g.tordeNoTime.totalMilis / 1000);
            kml.writeProperty("activations", TordeNo.XNAMain.instance.activations);
            kml.writeProperty("lastAct", TordeNo.XNAMain.instance.lastActivationTimestamp / 1000);

            if (extraReportFunc != null) {
                extraReportFunc(kml);
            }

            string stacktrace = message + "\n";
            if (ex != null) {
                stacktrace += getStackTrace(ex);
            }

            // Text longer than 20000 characters is cut to its first 19999.
            if (stacktrace.Length > 20000) {
                stacktrace = stacktrace.Substring(0, 19999);
            }

            kml.writeBinaryProperty("stackTrace", Encoding.UTF8.GetBytes(stacktrace));
            var rawData = ms.ToArray();
            string kmlDump = Encoding.UTF8.GetString(rawData, 0, rawData.Length);

            // Before loading has passed, the report is built but not sent.
            if (TordeNo.g.loadPassed) {
                NetSend.logCrash(kmlDump);
            }
        }

        public static string getStackTrace(Exception e) {
            string res = "";
            // A null exception gives an empty string.
            if (e != null) {
                res += e.Message + "\r\n";
            }
            if (e != null) {
                res += e.StackTrace;
            }
            return res;
        }

        private static string getStackTraceFromExceptionOrCurrentLocation(Exception e) {
            return "";
        }

    }
}
