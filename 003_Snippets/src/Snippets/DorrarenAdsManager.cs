/*
 * Shows a single image advert in a XAML Image added to the page grid. startServingAds requests an
 * advert description over HTTP, and the reply is parsed as a KML tree for an id, an image address
 * and a link. The image bytes come from a local cache file, or from a second download that is then
 * cached. Network callbacks leave the bytes in rawDataToBeLoaded, and draw passes them to the UI
 * thread to be decoded into the Image. update reports false after an error, after stopServingAds,
 * or once an advert has been shown for over 60 seconds; a click raises AdvertClicked and opens the
 * link.
 */
using System;
using TordeNo;
using TordeNo.Networking;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Windows.UI.Xaml.Controls;

using System.Linq;
using System.IO;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml;
using Microsoft.Xna.Framework.Media;

namespace Snippets
{
    class DorrarenAdsManager : AdvertManagerImplementation3
    {
        public delegate void OnAdvertClicked(int advertID);

        Rectangle adRect;
        /// <summary>
        /// Set by OnAdError or a failed image decode; update returns false until startServingAds
        /// resets it.
        /// </summary>
        bool noAdServed = false;
        bool stoppedServingAds = false;
        /// <summary>
        /// True from OnAdServed until update sees that 60 seconds have passed.
        /// </summary>
        bool servingAd = false;
        int currentAdvertID;
        /// <summary>
        /// Static, so the request counter sent as cnt is shared by every instance and grows with
        /// each request.
        /// </summary>
        static int advertRetrievedCount=0;
        string cacheFileName;
        /// <summary>
        /// Pending image bytes, written by the network callbacks and taken once by draw.
        /// </summary>
        MemoryStream rawDataToBeLoaded;
        string AdUrl;
        /// <summary>
        /// Time in milliseconds, from g.tordeNoTime.totalMilis, when the current advert was served.
        /// </summary>
        int startServingTime;
        Grid rootGrid;
        Image image;
        Button button;
        private event OnAdvertClicked AdvertClicked;
        /// <summary>
        /// Returns the SHA-1 digest as Base64 text converted to bytes by cpp.stringToBytes, not the
        /// raw digest bytes.
        /// </summary>
        private byte[] ComputeSHA1(byte[] data)
        {
            // Create a buffer from the passed in data
            var buff = CryptographicBuffer.CreateFromByteArray(data);
            // Create a HashAlgorithmProvider object.
            HashAlgorithmProvider objAlgProv = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Sha1);
            //  Hash the message
            IBuffer buffHash = objAlgProv.HashData(buff);
            // Convert the buffer to a Base64 string
            var hashString = CryptographicBuffer.EncodeToBase64String(buffHash);
            return cpp.stringToBytes(hashString);
        }
		string appID = "";
        string userHash = "noHash";
        string country = "";
        public DorrarenAdsManager(Grid grid, string _appID, string _country)
        {
            rootGrid = grid;
			appID = _appID;
            country = _country;
            
            try
            {
                // Builds userHash from two uppercase hex digits per byte of that Base64 text. The
                // X format in the outer Format has no effect on a string, and width 2 matches the
                // X2 output. If ComputeSHA1 throws, userHash stays noHash.
                byte[] anonymousHashBytes = ComputeSHA1(cpp.stringToBytes(g.anonymousUserId));
                userHash = "";
                for (int i = 0; i < anonymousHashBytes.Length; i++)
                {
                    userHash += String.Format("{0,2:X}", anonymousHashBytes[i].ToString("X2"));
                }
            }
            catch (Exception)
            {
            }
            // The Image is created on the UI thread, so image is null until this runs; draw checks
            // for that.
            ThreadTools.runInUIThread(
            delegate()
            {
                createAdvertImage();
            }
            );
        }
        /// <summary>
        /// Raises AdvertClicked with the current id before opening AdUrl in the browser.
        /// </summary>
        void OnImageClick(Object sender, PointerRoutedEventArgs e)
        {
            OnAdClicked(this, null);
            Tools.openBrowser(AdUrl);
        }
        public DorrarenAdsManager registerClickedEvent(OnAdvertClicked func)
        {
            AdvertClicked += func;
            return this;
        }
        override public void initializeAdvertSpace()
        {
        }
        public override string getManagerID()
        {
            return "6";
        }
        public override void setConfiguration(string key, string configuration)
        {
        }
        /// <summary>
        /// Ignored after stopServingAds; otherwise it starts the 60-second serving period.
        /// </summary>
        private void OnAdServed(object sender, EventArgs e)
        {
            if (stoppedServingAds)
                return;
            startServingTime = g.tordeNoTime.totalMilis;
            servingAd = true;
        }
        private void OnAdClicked(object sender, EventArgs e)
        {
            if (stoppedServingAds)
                return;

            if (AdvertClicked != null)
            {
                AdvertClicked(currentAdvertID);
            }
        }
        private void OnAdError(object sender, EventArgs e)
        {
            // Marks the request as failed and clears the image source on the UI thread.
            noAdServed = true;
            unloadImage();
        }
        private void unloadImage()
        {
            ThreadTools.runInUIThread(
            delegate()
            {
                image.Source = null;
            }
            );
        }
        /// <summary>
        /// Sizes the image to half the grid's actual width with a 480:80 aspect ratio; a 1280-pixel
        /// grid gives 640 by 106. The Image is only updated when the size changes.
        /// </summary>
        private void setImageControlSizeIfNeeded()
        {
            double controlWidth = rootGrid.ActualWidth / 2;
            double controlHeight = controlWidth * 80 / 480;
            
            if (adRect.Width != (int)controlWidth || adRect.Height != (int)controlHeight)
            {
                adRect = new Rectangle(0, 0, (int)controlWidth, (int)controlHeight);
                image.Width = adRect.Width;
                image.Height = adRect.Height;
            }
        }
		override public void startServingAds(Rectangle rect)
		{
            // Hides the owner's advert container, resets the three state flags and starts a new
            // request; the image stays hidden until draw loads new bytes.
            owner.showAdvertContainer(false);
            setImageControlSizeIfNeeded();
			noAdServed = false;
			stoppedServingAds = false;
            servingAd = false;
			retrieveDorrarenAdsResponse();
		}
        override public void stopServingAds()
        {
            // Once this flag is set, later OnAdServed and OnAdClicked calls are ignored; the image
            // is cleared and collapsed on the UI thread.
            stoppedServingAds = true;
            unloadImage();
            ThreadTools.runInUIThread(
            delegate()
            {
                image.Visibility = Visibility.Collapsed;
            }
            );
        }
        override public bool update()
        {
            // Returns false after an error or a stop. When a served advert passes 60 seconds,
            // servingAd is cleared and false is returned once. The next call returns true again
            // unless another flag is set.
            if (noAdServed)
                return false;
            if (stoppedServingAds)
                return false;
            if (servingAd)
            {
                if (owner.secondsElapsedSince(startServingTime) > 60)
                {
                    servingAd = false;
                    return false;
                }
            }
            return true;
        }
        override public void draw()
        {
            if (image != null)
            {
                setImageControlSizeIfNeeded();
            }
            if (rawDataToBeLoaded != null)
            {
                // The bytes are copied into a new stream and the field is cleared before
                // dispatching, so the UI thread works on its own copy and the same data is not
                // loaded twice.
                MemoryStream tmpRawDataToBeLoaded = new MemoryStream(rawDataToBeLoaded.ToArray());
                rawDataToBeLoaded = null;
                ThreadTools.runInUIThread(
                async delegate()
                {
                    //loading image into control need to be done in UI thread, that's why I don't do it in async function called from server callback.
                    //loading image is async...
                    try
                    {
                        BitmapImage imgSource = new BitmapImage();
                        await imgSource.SetSourceAsync(tmpRawDataToBeLoaded.AsRandomAccessStream());
                        image.Source=imgSource;
                        image.Visibility = Visibility.Visible;
                    }
                    catch
                    {
                        // A decode failure counts as no advert, so update starts returning false.
                        noAdServed = true;
                    }
                }
                );
            }
        }
        private void retrieveDorrarenAdsResponse()
		{
            string opType = "requestAdWin8.php";
			// advertRetrievedCount is post-incremented, so the first request sends cnt 0; the rand
			// value makes each URL differ.
			string adURLString = string.Format("http://online.adserver.example/ads/dorrarenAds/{6}?aid={0}&plat=0&v=0&dsha={1}&cnt={2}&co={3}&os={4}&random={5}",
												appID, userHash, advertRetrievedCount++, country, PlatformInfo.getOSVersion(), cpp.rand(), opType);
			Uri adURL = new Uri(adURLString);
			
			DorrarenHTTPClient client = new DorrarenHTTPClient();
			client.GETAsync(adURL.AbsoluteUri, receiveURLData);
		}
        private void receiveURLData(byte[] webData, Exception e)
		{
            // Exceptions from handling the reply are logged here instead of propagating into the
            // HTTP client.
            try
            {
                receiveURLDataWithoutErrorHandling(webData, e);
            }
            catch (Exception ex)
            {
                NetSend.debugLog(-1, "receive URL data error: " + CrashReportHelper.getStackTrace(ex));
            }
        }
        private void receiveURLDataWithoutErrorHandling(byte[] webData, Exception e)
        {
            // A null body means the request failed; the exception argument is not examined.
            if (webData == null)
            {
                OnAdError(this, EventArgs.Empty);
                return;
            }
            
			byte[] adData = webData;
			KMLTree tr = KMLTree.createKMLTree(adData);
            if (tr == null)
            {
                OnAdError(this, EventArgs.Empty);
                return;
            }
			int id = tr.getInt("id", -1);
			string img = tr.getString("img", "");
			string link = tr.getString("link", "");
            // All three fields are required, and a missing one is treated as no advert.
            if (id == -1 || img == "" || link == "") 
            {
                OnAdError(this, EventArgs.Empty);
                return;
            }
            // One cache file per advert id, zero-padded to four digits: id 37 uses kakad_0037.bin.
            cacheFileName = string.Format("kakad_{0:0000}.bin", id);
            MemoryStream data = FileIO.readLocalFile(cacheFileName);
            // On a cache hit, the advert is served from the stored bytes without downloading the
            // image.
            if (data != null)
            {
                rawDataToBeLoaded = data;
                AdUrl = link;
                currentAdvertID = id;
                OnAdServed(this, EventArgs.Empty);
                return;
            }
			// On a cache miss, the image is downloaded, and AdUrl and the id are recorded while
			// the download is in progress.
			DorrarenHTTPClient imageClient = new DorrarenHTTPClient();
			imageClient.GETAsync(img, imageReceiveCallback2);
			AdUrl = link;
			currentAdvertID = id;
		}
        private void imageReceiveCallback2(byte[] data, Exception e)
        {
            // A null or empty download counts as an error.
            if (data == null || data.Length==0)
            {
                OnAdError(e, EventArgs.Empty);
                return;
            }
            try
            {
                // OnAdServed runs before the cache write. If the write throws, OnAdError then sets
                // noAdServed and clears the image after the advert was marked as served.
                rawDataToBeLoaded = new MemoryStream(data);
                OnAdServed(null, EventArgs.Empty);
                FileIO.writeLocalFile(cacheFileName, new MemoryStream(data));
            }
            catch (Exception ex)
            {
                OnAdError(ex, EventArgs.Empty); 
                return;
            }
        }
        private void createAdvertImage()
        {
            // The image starts collapsed and top-left aligned, stretched to the size set by
            // setImageControlSizeIfNeeded; a pointer press on it opens the advert.
            image = new Image();
            image.Visibility = Visibility.Collapsed;
            image.HorizontalAlignment = HorizontalAlignment.Left;
            image.VerticalAlignment = VerticalAlignment.Top;
            image.PointerPressed += OnImageClick;
            image.Stretch = Stretch.Fill;
            rootGrid.Children.Add(image);
        }
    }
}
