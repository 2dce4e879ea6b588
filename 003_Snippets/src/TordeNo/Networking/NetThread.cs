/*
 * Queues server requests from the game and handles them on one background thread.
 * addMessageToRequestQueue wakes the worker, which also wakes every 30 seconds on its own to
 * retry. Each pass copies the queue, posts or downloads each message, and moves finished ones to
 * the response queue that the game polls with getMessageFromResponseQueue. Important messages stay
 * queued until a post succeeds, are skipped while g.disableInternetAccess is set, and are written
 * to and read back from KML by saveImportantMessages and loadImportantMessages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Snippets;

namespace TordeNo.Networking
{
    /// <summary>
    /// Talks to the game's server from a worker thread: each request is posted to the server and
    /// comes back in the response queue with the server's answer (null when it failed). Important
    /// messages (records) are kept until the server takes them, across restarts too, and wait while
    /// internet access for records is disabled.
    /// </summary>
    static class NetThread
    {
        const string serverUrl = "http://online.gamestudio.example/";
        const string adServerUrl = "http://online.adserver.example";
        /// <summary>
        /// Longest wait between passes, so important messages still queued are retried at least
        /// this often.
        /// </summary>
        const int retryMilis = 30 * 1000;

        /// <summary>
        /// Shared between the game and the worker; every access locks on the list itself.
        /// </summary>
        static List<NetMessage> requestQueue = new List<NetMessage>();
        static Queue<NetMessage> responseQueue = new Queue<NetMessage>();
        /// <summary>
        /// Important messages whose first failure was already answered; used only by the worker
        /// thread, so it takes no lock.
        /// </summary>
        static HashSet<NetMessage> failureReported = new HashSet<NetMessage>();
        static AutoResetEvent wakeUp = new AutoResetEvent(false);
        static Thread worker;

        public static void initialize()
        {
            // Repeated calls return here and start no second worker.
            if (worker != null)
                return;
            worker = new Thread(run) { IsBackground = true, Name = "NetThread" };
            worker.Start();
        }

        public static void addMessageToRequestQueue(string phpFile, string dataType, string data, bool isImportant, bool downloadFile = false)
        {
            NetMessage msg = new NetMessage();
            msg.phpFile = phpFile;
            msg.dataType = dataType;
            msg.sentData = data;
            msg.isImportant = isImportant;
            msg.downloadFile = downloadFile;
            lock (requestQueue)
                requestQueue.Add(msg);
            // Wakes the worker at once instead of leaving the message until retryMilis runs out.
            wakeUp.Set();
        }

        // the next answer, null when there is none; peek leaves it in the queue
        public static NetMessage getMessageFromResponseQueue(bool peek)
        {
            lock (responseQueue)
            {
                if (responseQueue.Count == 0)
                    return null;
                return peek ? responseQueue.Peek() : responseQueue.Dequeue();
            }
        }

        static void run()
        {
            while (true)
            {
                // Returns on a Set from a new or loaded message, or after retryMilis with nothing
                // new.
                wakeUp.WaitOne(retryMilis);

                NetMessage[] pending;
                // A snapshot, so the lock is not held during network calls; messages added
                // meanwhile wait for the next pass.
                lock (requestQueue)
                    pending = requestQueue.ToArray();

                foreach (NetMessage msg in pending)
                {
                    // Left queued and unanswered until access is allowed again.
                    if (msg.isImportant && g.disableInternetAccess)
                        continue;

                    bool sent = msg.downloadFile ? download(msg) : post(msg);
                    // A non-important message is tried once: removed and answered whether it
                    // succeeded or not.
                    if (sent || !msg.isImportant)
                    {
                        lock (requestQueue)
                            requestQueue.Remove(msg);
                        // Clears the mark so the set does not keep delivered messages.
                        failureReported.Remove(msg);
                        answer(msg);
                    }
                    else if (failureReported.Add(msg))
                    {
                        // an important message's first failure is answered; it is then retried quietly
                        answer(msg);
                    }
                }
            }
        }

        static void answer(NetMessage msg)
        {
            // Downloads never reach the response queue; their result is the written file.
            if (msg.downloadFile)
                return;
            lock (responseQueue)
                responseQueue.Enqueue(msg);
        }

        static bool post(NetMessage msg)
        {
            // Each post starts with the anonymous id and online id lines, followed by the
            // message's own key=value lines.
            string data = string.Format("uid={0}\nuserID={1}\n", g.anonymousUserId, g.cfg.onlineID) + msg.sentData;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Result blocks the worker thread, not the game, until the answer arrives.
                    HttpResponseMessage response = client.PostAsync(serverUrl + msg.phpFile, new StringContent(data, Encoding.UTF8)).Result;
                    // A non-success status throws, so it counts as a failure just like a network
                    // error.
                    response.EnsureSuccessStatusCode();
                    msg.response = response.Content.ReadAsStringAsync().Result;
                    return true;
                }
            }
            catch
            {
                msg.response = null;
                return false;
            }
        }

        // an absolute URL, or a path on the studio's ad server; the file lands in the local folder
        static bool download(NetMessage msg)
        {
            // Example: "/img/a.png" becomes the ad server URL plus that path, and the file is
            // saved locally as a.png.
            string url = msg.phpFile.StartsWith("http") ? msg.phpFile : adServerUrl + msg.phpFile;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    byte[] data = client.GetByteArrayAsync(url).Result;
                    FileIO.writeLocalFile(Path.GetFileName(new Uri(url).AbsolutePath), new MemoryStream(data));
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static void saveImportantMessages(KMLWriter kml)
        {
            lock (requestQueue)
            {
                // Only the php file, type and data are written; loading rebuilds each one as
                // important.
                foreach (NetMessage msg in requestQueue.Where(m => m.isImportant))
                {
                    kml.writeProperty("message");
                    kml.incTabLevel();
                    kml.writeProperty("php", msg.phpFile);
                    kml.writeProperty("type", msg.dataType);
                    kml.writeProperty("data", msg.sentData);
                    kml.decTabLevel();
                }
            }
        }

        // the important messages saved before: they replace those waiting
        public static void loadImportantMessages(KMLReader reader)
        {
            List<NetMessage> loaded = new List<NetMessage>();
            string key = "";
            int depth = 0;
            while (reader.readHeader(ref key, ref depth) == KMLReaderStatus.OK)
            {
                switch (key)
                {
                    // Each "message" header starts a new entry, and the php, type and data keys
                    // after it fill the latest one.
                    case "message":
                        loaded.Add(new NetMessage { isImportant = true });
                        break;
                    case "php":
                        loaded.Last().phpFile = reader.readString();
                        break;
                    case "type":
                        loaded.Last().dataType = reader.readString();
                        break;
                    case "data":
                        loaded.Last().sentData = reader.readString();
                        break;
                }
            }
            lock (requestQueue)
            {
                requestQueue.RemoveAll(m => m.isImportant);
                requestQueue.AddRange(loaded);
            }
            // Makes the worker try the loaded messages right away.
            wakeUp.Set();
        }

        public static void asyncModifyPlayerName(string name)
        {
            addMessageToRequestQueue("setName.php", "SET_NAME", string.Format("name={0}\n", name), false);
        }

        public static void addUser(int room, int user, int status)
        {
            addMessageToRequestQueue("addUser.php", "ADD_USER", string.Format("room={0}\nuser={1}\nstatus={2}\n", room, user, status), false);
        }

        public static void sendScoreRushRecord(int dificultat, int level, int score)
        {
            // Record lines: the given values, then the player's name, medal count and server time.
            string data = string.Format("difficulty={0}\nlevel={1}\nscore={2}\n", dificultat, level, score) + recordData();
            addMessageToRequestQueue("setScoreRush.php", "SET_SCORE_RUSH", data, true);
        }

        public static void sendTimeAttackRecord(int startLevel, int timePerGame, int[] timePerLevel)
        {
            // Example: timePerLevel {30, 45} is sent as levelTimes=30,45.
            string data = string.Format("startLevel={0}\ntime={1}\nlevelTimes={2}\n", startLevel, timePerGame, string.Join(",", timePerLevel)) + recordData();
            addMessageToRequestQueue("setTimeAttack.php", "SET_TIME_ATTACK", data, true);
        }

        static string recordData()
        {
            // Invariant culture keeps the number formatting the same on every device locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "name={0}\nmedals={1}\ndateTime={2}\n", g.playerName, g.stats.medalCounter, ServerTime.getServerTimeAsSQLString());
        }

        // position -1: the page that holds the player's own record
        public static void askLeaderboard(bool scoreRush, int dificultatOrLevel, bool daily, int position, int count, int myPosition)
        {
            // Example: scoreRush, difficulty 2, daily, position 0, count 10 gives difficulty=2,
            // daily=1, position=0 and count=10, each on its own line.
            string data = string.Format("{0}={1}\ndaily={2}\nposition={3}\ncount={4}\n", scoreRush ? "difficulty" : "startLevel", dificultatOrLevel, daily ? 1 : 0, position, count);
            addMessageToRequestQueue("getTable.php", scoreRush ? "TABLE_SR" : "TABLE_TA", data, false);
        }

        public static void askPlayingRooms()
        {
            // Empty data, so only the uid and userID lines are posted.
            addMessageToRequestQueue("getRooms.php", "ROOMS", "", false);
        }
    }
}
