/*
 * Saves and restores game state through FileIO in four files. The roaming progress.kml holds level
 * progress, stats and config, encrypted with Encryption. The roaming userData.kml holds player
 * options as plain KML, and the roaming network.kml holds NetThread's messages. The local
 * tombstone.kml holds the game in progress, encrypted with MemoryStreamEncryption. Each public
 * method wraps a private writer or parser in a try/catch that drops any exception, so a failed
 * call returns silently, possibly after some fields of g were already assigned. The loaders read
 * header/value pairs from KMLReader and assign the matching static fields of g.
 */
#region using directive
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Snippets;
using System.Linq;
using TordeNo.Networking;
using System.IO;
#endregion

namespace TordeNo
{
    /// <summary>
    /// All members are static and read or assign the shared fields of g directly, so the order in
    /// which loads and saves run decides which values end up on disk and in memory.
    /// </summary>
    class GameStorage
    {
        #region EasyStorage methods
        /// <summary>
        /// Sets up FileIO, which every read, write, existence check and erase in this class goes
        /// through.
        /// </summary>
        public static void easyStorageInitialize(Microsoft.Xna.Framework.GameComponentCollection Components)
        {
            FileIO.initialize();
        }
        #endregion


        #region Save / Load progress (options) and load / save game (User userData and Tombstone)
        public static void saveProgressData()
        {
            // Every save here returns without writing while g.loadPassed is false, so no file is
            // replaced until whatever sets that flag has run.
            if (g.loadPassed == false)
                return;

            try {
                MemoryStream ms = new MemoryStream();
                // The serializer puts already encrypted bytes into ms, so writeRoamingFile stores
                // ciphertext.
                serializedSaveProgressData(ms);
                FileIO.writeRoamingFile("progress.kml", ms);

            } catch (Exception) {
            }
        }
        
        public static void loadProgressData()
        {
            try {
                MemoryStream ms = FileIO.readRoamingFile("progress.kml");
                // On a null stream nothing is parsed and g keeps its current progress values.
                if (ms != null)
                    serializedLoadProgressData(ms);

            } catch (Exception) {
            }
        }

        public static void saveGameData()
        {
            if (g.loadPassed == false)
                return;

            try {
                MemoryStream ms = new MemoryStream();
                // Unlike progress data, these options are written as plain KML with no encryption
                // step.
                serializedSaveGameData(ms);
                FileIO.writeRoamingFile("userData.kml", ms);

            } catch (Exception) {
            }
        }

        public static void loadGameData()
        {
            try {
                MemoryStream ms = FileIO.readRoamingFile("userData.kml");
                // Same null handling as progress: no file content means no field of g is touched.
                if (ms != null)
                    serializedLoadGameData(ms);

            } catch (Exception) {
            }
        }

        public static void saveTombstone()
        {
            if (g.loadPassed == false)
                return;

            try {
                // The tombstone goes to a local file rather than a roaming one, encrypted by
                // MemoryStreamEncryption inside the serializer.
                serializedSaveTombstoneViaRegistry();
            } catch (Exception) {
            }
        }

        public static void loadTombstone()
        {
            try {
                // The loader clears g.tombstoneLoad first and sets it only after a complete parse,
                // so an exception caught here leaves it false. Lists and fields may already have
                // been reset or partly refilled.
                serializedLoadTombstoneDataViaRegistry();
            } catch (Exception) {
            }
        }


        public static void saveNetworkThreadData()
        {
            if (g.loadPassed == false)
                return;
            
            try {   
                // NetThread writes its messages into a writer over a fresh MemoryStream, which
                // getStream hands back for storing.
                KMLWriter kml = new KMLWriter(new MemoryStream());
                NetThread.saveImportantMessages(kml);
                FileIO.writeRoamingFile("network.kml", kml.getStream() as System.IO.MemoryStream);
            } catch (Exception) {
            }
        }

        public static void loadNetworkThreadData()
        {
            // The reader is created before the try but used only inside it; a missing file returns
            // before any parsing.
            KMLReader reader = new KMLReader();

            try {
                MemoryStream ms = FileIO.readRoamingFile("network.kml");
                if (ms == null)
                    return;
                
                reader.setInputStream(ms);
                NetThread.loadImportantMessages(reader);
            } catch (Exception) {
            }
        }





        /// <summary>
        /// Builds the progress KML in its own buffer, encrypts the whole buffer, then writes the
        /// ciphertext to the caller's stream. The field names written here must match the fixed
        /// cases in serializedLoadProgressData.
        /// </summary>
        static void serializedSaveProgressData(System.IO.Stream stream)
        {
            KMLWriter kml = new KMLWriter();
            int i;

            MemoryStream ms = new MemoryStream();
            kml.setOutputStream(ms);

            string s;
            // Five slots per array; for i = 2 the keys are "maxReachedLevel2" and "lastLevel2",
            // each matched by a literal case in the loader.
            for (i = 0; i < 5; i++) {
                s = string.Format("maxReachedLevel{0}", i);
                kml.writeProperty(s, g.maxLevelReached[i]);
                s = string.Format("lastLevel{0}", i);
                kml.writeProperty(s, g.lastLevelSelectedSR[i]);
            }
            kml.writeProperty("maxReachedLevelTA", g.maxLevelReachedTimeAttack);
            kml.writeProperty("lastLevelTA", g.lastLevelSelectedTA);
            kml.writeSerializedProperty("srStats", g.stats); 
            // Stats and config are stored whole as serialized properties, so new public fields in
            // those classes are saved without changes here.
            kml.writeSerializedProperty("config",  g.cfg);

            Encryption enc = new Encryption();
            // The key literal must match the one passed to decryptToArray in
            // serializedLoadProgressData, or the saved progress cannot be read back.
            byte[] data = enc.encryptToArray(ms.ToArray(), "Amber");
            stream.Write(data, 0, data.Count());
        }


        /// <summary>
        /// Decrypts the buffer, then reads header/value pairs until readHeader stops returning OK,
        /// assigning each known key into g. Unknown keys fall into the default case and are
        /// skipped.
        /// </summary>
        static void serializedLoadProgressData(MemoryStream stream)
        {
            KMLReader reader = new KMLReader();
            string tkn = "";
            KMLReaderStatus rs;
            int d = 0;
            bool success;

            // Decrypt the read buffer of the file.
            byte[] data = stream.ToArray();
            Encryption enc = new Encryption();
            byte[] decodedData = enc.decryptToArray(data, "Amber", out success);
            // Checks that a successful decrypt returned data. If decodedData is null, the
            // MemoryStream constructor below throws ArgumentNullException, which loadProgressData
            // catches, and no progress field is changed.
            System.Diagnostics.Debug.Assert(decodedData != null || !success);

            MemoryStream ms = new MemoryStream(decodedData);
            reader.setInputStream(ms);


            while ((rs = reader.readHeader(ref tkn, ref d)) == KMLReaderStatus.OK) {
                switch (tkn) {
                    case "maxReachedLevel0":
                        g.maxLevelReached[0] = reader.readInteger();
                        break;
                    case "maxReachedLevel1":
                        g.maxLevelReached[1] = reader.readInteger();
                        break;
                    case "maxReachedLevel2":
                        g.maxLevelReached[2] = reader.readInteger();
                        break;
                    case "maxReachedLevel3":
                        g.maxLevelReached[3] = reader.readInteger();
                        break;
                    case "maxReachedLevel4":
                        g.maxLevelReached[4] = reader.readInteger();
                        break;
                    case "maxReachedLevelTA":
                        g.maxLevelReachedTimeAttack = reader.readInteger();
                        break;
                    case "lastLevel0":
                        g.lastLevelSelectedSR[0] = reader.readInteger();
                        break;
                    case "lastLevel1":
                        g.lastLevelSelectedSR[1] = reader.readInteger();
                        break;
                    case "lastLevel2":
                        g.lastLevelSelectedSR[2] = reader.readInteger();
                        break;
                    case "lastLevel3":
                        g.lastLevelSelectedSR[3] = reader.readInteger();
                        break;
                    case "lastLevel4":
                        g.lastLevelSelectedSR[4] = reader.readInteger();
                        break;
                    case "lastLevelTA":
                        g.lastLevelSelectedTA = reader.readInteger();
                        break;
                    case "srStats":
                        g.stats = reader.readSerializedProperty(typeof(Stats)) as Stats;
                        break;
                    case "config":
                        g.cfg = reader.readSerializedProperty(typeof(Config)) as Config;
                        // A config that cannot be read as a Config is replaced by a fresh one, so
                        // g.cfg gets the initializer defaults rather than null.
                        if (g.cfg == null)
                            g.cfg = new Config();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes straight into the caller's stream with no encryption; the four keys match the
        /// cases in serializedLoadGameData.
        /// </summary>
        static void serializedSaveGameData(System.IO.MemoryStream ms)
        {
            KMLWriter kml = new KMLWriter(ms);
            kml.writeProperty("playerName", g.playerName);
            kml.writeProperty("disableInternetAccess", g.disableInternetAccess);
            kml.writeProperty("downloadPositionEachLevel", g.downloadPositionEachLevel);
            kml.writeProperty("showGapInTimeAttack", g.showGapInTimeAttack);
        }

        static void serializedLoadGameData(System.IO.Stream stream)
        {
            KMLReader reader = new KMLReader();
            string tkn = "";
            KMLReaderStatus rs;
            int d = 0;

            reader.setInputStream(stream);
            // This switch has no default case, so keys it does not know are read past and ignored.
            while ((rs = reader.readHeader(ref tkn, ref d)) == KMLReaderStatus.OK) {
                switch (tkn) {
                    case "playerName":
                        g.playerName = reader.readString();
                        break;
                    case "disableInternetAccess":
                        g.disableInternetAccess = reader.readBool();
                        break;
                    case "downloadPositionEachLevel":
                        g.downloadPositionEachLevel = reader.readBool();
                        break;
                    case "showGapInTimeAttack":
                        g.showGapInTimeAttack = reader.readBool();
                        break;
                }
            }
        }


        /// <summary>
        /// Writes the game in progress as KML: scalar properties first, then one space-separated
        /// line per object inside marker headers such as "brickData" and "/brickData". A
        /// "/tombstone" header ends the data, and the buffer is then encrypted to the local file.
        /// Field order in every line must match the parsing order in loadDecodedTombstone.
        /// </summary>
        static void serializedSaveTombstoneViaRegistry()
        {
            KMLWriter kml = new KMLWriter();

            int i;
            string s;

            MemoryStream ms = new System.IO.MemoryStream();
            kml.setOutputStream(ms);

            kml.writeProperty("level", g.level);
            kml.writeProperty("lives", g.lives);
            kml.writeProperty("score", g.score);
            // Enums are stored as their integer values; the loader casts them back with (GameMode)
            // and (GameStatus).
            kml.writeProperty("gm", (int)g.gameMode);
            kml.writeProperty("diff", g.dificultat);
            kml.writeProperty("slev", g.startingLevel);
            kml.writeProperty("speed", g.speed);
            // Booleans go out as 1 or 0 because the loader reads them with readInteger or
            // int.Parse and tests for non-zero.
            kml.writeProperty("togen", g.autogenBall ? 1 : 0);
            kml.writeProperty("out", g.goingOut);
            kml.writeProperty("gs", (int)g.gameStatus);

            // Objecte pal
            s = String.Format("{0} {1} {2} {3} {4} {5} {6}",
                        g.pal.posX, g.pal.width, g.pal.sticky ? 1 : 0, g.pal.stickyCount, g.pal.stickyTime, g.pal.fireMode ? 1 : 0, g.pal.fireRatio);
            // Seven fields in the order posX, width, sticky, stickyCount, stickyTime, fireMode,
            // fireRatio; with posX 100, width 32 and sticky true the line starts "100 32 1".
            kml.writeProperty("pal", s);

            s = "";
            for (i = 0; i < 5; i++)
                s += String.Format("{0} ", g.timePerLevel[i]);
            kml.writeProperty("tpl", s);
            kml.writeProperty("tpg", g.timePerGame);

            kml.writeProperty("brickData");
            kml.incTabLevel();
            for (i = 0; i < g.brickContainer.brickList.Count(); i++) {
                Brick b = g.brickContainer.brickList[i];
                // Only bricks marked used are written; the loader adds every "brick" line back
                // into the container.
                if (b.used) {
                    s = String.Format("{0} {1} {2} {3} {4} {5} {6}", b.x, b.y, b.initialLife, b.life, (int)b.type, b.premi, b.color);
                    kml.writeProperty("brick", s);
                }
            }
            kml.decTabLevel();
            kml.writeProperty("/brickData");

            kml.writeProperty("ballData");
            kml.incTabLevel();
            for (i = 0; i < g.ballList.Count(); i++) {
                Ball b = g.ballList[i];
                s = String.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",
                    b.x, b.y, b.vx, b.vy, b.fakeBall, b.attached ? 1 : 0, b.megaBall, b.lastX, b.lastY, b.megaBallBricks);
                kml.writeProperty("ball", s);
            }
            kml.decTabLevel();
            kml.writeProperty("/ballData");

            kml.writeProperty("aidData");
            kml.incTabLevel();
            for (i = 0; i < g.aidList.Count(); i++) {
                Aid a = g.aidList[i];
                // Only aids whose disappearing counter is zero are saved, so aids in the middle of
                // disappearing are dropped from the tombstone.
                if (a.disappearing == 0) {
                    char c = a.type;
                    if (c == ' ')
                        c = (char)0;

                    s = String.Format("{0} {1} {2}",
                        a.x, a.y, c);
                    kml.writeProperty("aid", s);
                }
            }
            kml.decTabLevel();
            kml.writeProperty("/aidData");

            kml.writeProperty("bulletData");
            kml.incTabLevel();
            for (i = 0; i < g.bulletList.Count(); i++) {
                Bullet b = g.bulletList[i];
                s = String.Format("{0} {1}", b.x, b.y);
                kml.writeProperty("bullet", s);
            }
            kml.decTabLevel();
            kml.writeProperty("/bulletData");

            kml.writeSerializedProperty("partida", g.partida);
           

            // The loader stops at this header, so anything written after it would not be read.
            kml.writeProperty("/tombstone");


            /* Guarda encriptat*/
            ms = MemoryStreamEncryption.getEncryptedMemoryStream(ms, "tombstone");
            // Written with writeLocalFile; isTombstoneAvailable and eraseTombstone work on this
            // same local name.
            FileIO.writeLocalFile("tombstone.kml", ms);

        }



        static void serializedLoadTombstoneDataViaRegistry()
        {
            // Cleared before anything else, so a missing file or a parse that throws leaves the
            // flag false.
            g.tombstoneLoad = false;

            MemoryStream ms = FileIO.readLocalFile("tombstone.kml");
            if (ms == null)
                return;

            // Must use the same name string as getEncryptedMemoryStream in the save, or the
            // content cannot be decoded.
            ms = MemoryStreamEncryption.getDecryptedMemoryStream(ms, "tombstone");
            loadDecodedTombstone(ms);
        }


        /// <summary>
        /// Empties the brick container and the bullet, aid and ball lists, then rebuilds them from
        /// the decoded KML, so restored objects replace the current ones rather than adding to
        /// them. g.level is set to -1 as a marker that no game data was read. Unlike the progress
        /// loader, an unknown token throws here.
        /// </summary>
        static void loadDecodedTombstone(MemoryStream ms)
        {
            KMLReader reader = new KMLReader();
            string tkn = "";
            KMLReaderStatus rs;
            int n = 0;

            reader.setInputStream(ms);

            g.brickContainer.reset();

            g.bulletList.Clear();
            g.aidList.Clear();
            g.ballList.Clear();

            g.level = -1;

            // The loop ends at the "/tombstone" header or at the first non-OK status from
            // readHeader.
            while ((rs = reader.readHeader(ref tkn, ref n)) == KMLReaderStatus.OK && tkn != "/tombstone") {
                switch (tkn) {
                    case "level":
                        g.level = reader.readInteger();
                        break;
                    case "lives":
                        g.lives = reader.readInteger();
                        break;
                    case "score":
                        g.score = reader.readInteger();
                        break;
                    case "speed":
                        g.speed = reader.readFloat();
                        break;
                    case "out":
                        g.goingOut = reader.readInteger();
                        break;

                    case "slev":
                        g.startingLevel = reader.readInteger();
                        break;
                    case "diff":
                        g.dificultat = reader.readInteger();
                        break;
                    case "togen":
                        // Any non-zero value counts as true, matching the 1/0 written by the save.
                        g.autogenBall = (reader.readInteger() != 0 ? true : false);
                        break;

                    case "gm":
                        g.gameMode = (GameMode)reader.readInteger();
                        break;

                    case "gs":
                        g.gameStatus = (GameStatus)reader.readInteger();
                        break;
                    case "tpg":
                        g.timePerGame = reader.readInteger();
                        break;
                    case "tpl": {
                            int i;
                            string s = reader.readString();
                            string[] x = s.Split(new char[] { ' ' });
                            // Only the first five split entries are used, which skips the empty
                            // entry left by the trailing space.
                            for (i = 0; i < 5; i++)
                                g.timePerLevel[i] = int.Parse(x[i]);
                        }
                        break;
                    case "pal": {
                            string s = reader.readString();
                            string[] x = s.Split(new char[] { ' ' });
                            g.pal.posX = int.Parse(x[0]);
                            g.pal.width = int.Parse(x[1]);
                            g.pal.sticky = (int.Parse(x[2]) != 0 ? true : false);
                            g.pal.stickyCount = int.Parse(x[3]);
                            g.pal.stickyTime = int.Parse(x[4]);
                            g.pal.fireMode = (int.Parse(x[5]) != 0 ? true : false);
                            g.pal.fireRatio = int.Parse(x[6]);
                        }
                        break;
                    case "aidData":
                        break;
                    case "aid": {
                            string s = reader.readString();
                            string[] x = s.Split(new char[] { ' ' });
                            Aid a = new Aid();
                            a.x = int.Parse(x[0]);
                            a.y = int.Parse(x[1]);
                            // The type is the first character of the third field, which is
                            // character 0 when the saved aid had a space type.
                            a.type = x[2][0];
                            g.aidList.Add(a);
                        }
                        break;
                    case "/aidData":
                        break;
                    case "bulletData":
                        break;
                    case "bullet": {
                            string s = reader.readString();
                            string[] x = s.Split(new char[] { ' ' });
                            Bullet b = new Bullet();
                            b.x = int.Parse(x[0]);
                            b.y = int.Parse(x[1]);
                            g.bulletList.Add(b);
                        }
                        break;
                    case "/bulletData":
                        break;
                    case "brickData":
                        break;
                    case "brick": {
                            string s = reader.readString();
                            string[] x = s.Split(new char[] { ' ' });
                            Brick b = new Brick();
                            b.x = int.Parse(x[0]);
                            b.y = int.Parse(x[1]);
                            b.initialLife = int.Parse(x[2]);
                            b.life = int.Parse(x[3]);
                            b.type = (BrickType)int.Parse(x[4]);
                            b.premi = x[5][0];
                            b.color = int.Parse(x[6]);
                            // Added into the container emptied by reset above, so its bricks are
                            // only those listed in the tombstone.
                            g.brickContainer.addBrick(b);
                        }
                        break;
                    case "/brickData":
                        break;
                    case "ballData":
                        break;
                    case "ball": {
                            string s = reader.readString();
                            string[] x = s.Split(new char[] { ' ' });
                            Ball b = new Ball();
                            b.x = int.Parse(x[0]);
                            b.y = int.Parse(x[1]);
                            b.vx = int.Parse(x[2]);
                            b.vy = int.Parse(x[3]);
                            b.fakeBall = int.Parse(x[4]);
                            b.attached = (int.Parse(x[5]) != 0 ? true : false);
                            b.megaBall = int.Parse(x[6]);
                            b.lastX = int.Parse(x[7]);
                            b.lastY = int.Parse(x[8]);
                            b.megaBallBricks = int.Parse(x[9]);
                            g.ballList.Add(b);
                        }
                        break;
                    case "/ballData":
                        break;
                    case "partida":
                        g.partida = reader.readSerializedProperty(typeof(Partida)) as Partida;
                        if (g.partida == null)
                            g.partida = new Partida();

                        break;
                    default:
                        // Any header without a case here aborts the whole restore; loadTombstone
                        // catches the exception and g.tombstoneLoad stays false.
                        throw new Exception(string.Format("Unknown token {0}", tkn));
                }
            }

            // No s'ha llegit cap dada de la partida en curs.
            if (g.level == -1)
                return;

            // Reached only when a "level" token was read; g.tombstoneLoad then tells callers that
            // a saved game was restored.
            g.pauseMode = true;
            g.tombstoneLoad = true;
        }

        #endregion

        #region FileExists / EraseFile

        public static bool isTombstoneAvailable()
        {
            // Checks the local file that saveTombstone writes, not a roaming one.
            return FileIO.localFileExists("tombstone.kml"); 
        }

        public static void eraseTombstone()
        {
            // Deletes that same local file.
            FileIO.eraseLocalFile("tombstone.kml");
        }

      #endregion
    }

}
