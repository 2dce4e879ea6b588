/*
 * Round-trip checks of the Snippets helpers: KML written then read back, the KML tree's lookups
 * and defaults, encryption with a password, Tools.between and the HTTP client's headers and
 * failure callback. Each test builds its own objects. Only the HTTP test touches shared state, by
 * routing traffic through the local servers.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Snippets;
using TordeNo;
using Xunit;

namespace Tests
{
    public class SnippetsTests
    {
        [Fact]
        public void WhatKmlWriterWritesKmlReaderReadsBack()
        {
            var ms = new MemoryStream();
            var kml = new KMLWriter(ms);
            // Writes typed scalars, then a block opened by a bare key and closed by "/block" with
            // one child a tab deeper, then a whole Config serialized under one key.
            kml.writeProperty("level", 42);
            kml.writeProperty("name", "jimmy connors");
            kml.writeProperty("speed", 1.25f);
            kml.writeProperty("sound", true);
            kml.writeProperty("block");
            kml.incTabLevel();
            // The value holds braces and a newline, so the round trip must keep them as text.
            kml.writeProperty("lines", "{a}1\n{b}2");
            kml.decTabLevel();
            kml.writeProperty("/block");
            var cfg = new Config { sessions = 3, country = "ES" };
            cfg.ownAdsConfig.clickedGames.Add(7);
            kml.writeSerializedProperty("config", cfg);

            var reader = new KMLReader();
            // The reader gets a new stream over a copy of the bytes, starting at position 0,
            // because ms is left at its end.
            reader.setInputStream(new MemoryStream(ms.ToArray()));
            string key = "";
            int depth = 0;
            // readHeader returns each key and its tab depth; the test reads each value with the
            // matching typed call before asking for the next header.
            Assert.Equal(KMLReaderStatus.OK, reader.readHeader(ref key, ref depth));
            Assert.Equal(("level", 0, 42), (key, depth, reader.readInteger()));
            reader.readHeader(ref key, ref depth);
            Assert.Equal("jimmy connors", reader.readString());
            reader.readHeader(ref key, ref depth);
            Assert.Equal(1.25f, reader.readFloat());
            reader.readHeader(ref key, ref depth);
            Assert.True(reader.readBool());
            // The block key has no value, so the next header follows straight after it.
            reader.readHeader(ref key, ref depth);
            Assert.Equal("block", key);
            reader.readHeader(ref key, ref depth);
            // Depth 1 comes from incTabLevel, and decTabLevel brings "/block" back to 0.
            Assert.Equal(("lines", 1, "{a}1\n{b}2"), (key, depth, reader.readString()));
            reader.readHeader(ref key, ref depth);
            Assert.Equal(("/block", 0), (key, depth));
            reader.readHeader(ref key, ref depth);
            var read = (Config)reader.readSerializedProperty(typeof(Config));
            Assert.Equal(3, read.sessions);
            Assert.Equal("ES", read.country);
            Assert.Equal(new[] { 7 }, read.ownAdsConfig.clickedGames);
            // At the end of the stream readHeader reports EndOfFile, and a further serialized read
            // returns null.
            Assert.Equal(KMLReaderStatus.EndOfFile, reader.readHeader(ref key, ref depth));
            Assert.Null(reader.readSerializedProperty(typeof(Stats)));
        }

        [Fact]
        public void KmlTreeFindsNestedValuesAndFallsBackToDefaults()
        {
            // Tabs nest id and file under each banner; the first banner has two files, the second
            // none.
            string text = "{ownAdOrder}3,1\n{banner}\n\t{id}3\n\t{file}a.png\n\t{file}b.png\n{banner}\n\t{id}1\n\t{override}1\n";
            var tree = KMLTree.createKMLTree(Encoding.UTF8.GetBytes(text));
            Assert.Equal("3,1", tree.getString("ownAdOrder", ""));
            var banners = tree.findAll("banner");
            Assert.Equal(2, banners.Count);
            Assert.Equal(3, banners[0].getInt("id"));
            // findAll keeps repeated keys in the order they were written.
            Assert.Equal(new object[] { "a.png", "b.png" }, banners[0].findAll("file").ConvertAll(f => f.getValue()));
            Assert.True(banners[1].getBool("override"));
            // getSubtree returns one banner, not both, so only one id is found under it.
            Assert.Single(tree.getSubtree("banner").findAll("id"));

            // A missing int comes back as -1 unless a default is given. The default also replaces
            // a value that is not an int, as "3,1" gives 5.
            Assert.Equal(-1, tree.getInt("ownAdMethod"));
            Assert.Equal(5, tree.getInt("ownAdOrder", 5));
            Assert.Null(tree.getString("overrideUntil"));
            Assert.Equal("x", tree.getString("missing", "x"));
            // override exists only inside the second banner, so a lookup from the root does not
            // find it and returns false.
            Assert.False(tree.getBool("override"));
            Assert.Null(tree.getSubtree("missing"));
            // Text that is not KML yields no tree at all.
            Assert.Null(KMLTree.createKMLTree(Encoding.UTF8.GetBytes("<html>not kml</html>")));
        }

        [Fact]
        public void EncryptionRoundTripsAndAWrongPasswordFails()
        {
            var enc = new Encryption();
            byte[] data = Encoding.UTF8.GetBytes("{maxReachedLevel0}12\n");
            byte[] encrypted = enc.encryptToArray(data, "Amber");
            // The encrypted bytes must not contain the plain key text.
            Assert.DoesNotContain("maxReachedLevel0", Encoding.UTF8.GetString(encrypted));

            bool success;
            Assert.Equal(data, enc.decryptToArray(encrypted, "Amber", out success));
            Assert.True(success);
            // Decrypting with a different password, or decrypting bytes that were never encrypted,
            // returns null and sets success to false.
            Assert.Null(enc.decryptToArray(encrypted, "Ember", out success));
            Assert.False(success);
            Assert.Null(enc.decryptToArray(data, "Amber", out success));
            Assert.False(success);
        }

        [Fact]
        public void BetweenHoldsFromTheFirstValueUpToTheSecond()
        {
            // The lower bound is included and the upper one excluded: 0 is in, 10 is out.
            Assert.True(Tools.between(5, 0, 10));
            Assert.True(Tools.between(0, 0, 10));
            Assert.False(Tools.between(10, 0, 10));
            Assert.False(Tools.between(-5, 0, 10));
        }

        [Fact]
        public async Task AGetSendsItsHeadersAndAFailedOneReachesTheCallback()
        {
            // The proxy set here does not apply to loopback addresses, so the request goes
            // straight to the local listener.
            Setup.UseServers();
            // A raw listener on a free loopback port captures the request text and never answers,
            // so closing the connection makes the GET fail.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var answered = new TaskCompletionSource<System.Exception>();
            var client = new DorrarenHTTPClient();
            client.addHeader("X-Dorraren", "banner");
            client.GETAsync("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ad", (data, e) => answered.TrySetResult(e));
            using (var connection = listener.AcceptTcpClient())
            {
                var request = new byte[4096];
                // One read of up to 4096 bytes is taken as holding the request headers.
                int read = connection.GetStream().Read(request, 0, request.Length);
                Assert.Contains("X-Dorraren: banner", Encoding.ASCII.GetString(request, 0, read));
            }
            listener.Stop();
            // A non-null exception passed to the callback shows that the failure reached it.
            Assert.NotNull(await answered.Task.WaitAsync(System.TimeSpan.FromSeconds(20)));
        }
    }
}
