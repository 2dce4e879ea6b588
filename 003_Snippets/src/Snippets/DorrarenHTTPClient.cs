/*
 * Sends HTTP GET requests carrying a stored set of custom headers and passes the whole response
 * body to a callback as a byte array. Headers set through addHeader or addHeaders are copied onto
 * every request that GETAsync builds.
 */
using System;
using System.Collections.Generic;
using Windows.Web.Http;
using System.IO;
using Windows.Storage.Streams;

namespace Snippets {
    class DorrarenHTTPClient {
        private Dictionary<string, string> headers;

        public DorrarenHTTPClient() {
            headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adding a header that already exists replaces its value instead of throwing, as
        /// Dictionary.Add would on a duplicate key.
        /// </summary>
        public void addHeader(string header, string value) {
            string res = "";
            if (headers.TryGetValue(header, out res)) {
                headers.Remove(header);
                headers.Add(header, value);
            }
            else {
                headers.Add(header, value);
            }
        }

        public void addHeaders(Dictionary<string, string> headerDict) {
            foreach (var v in headerDict.Keys) {
                addHeader(v, headerDict[v]);
            }
        }

        /// <summary>
        /// The callback receives (bytes, null) on a success status, (null, null) on any other
        /// status, and (null, exception) when sending or reading throws. Control returns to the
        /// caller at the first await.
        /// </summary>
        async public void GETAsync(string url, Action<byte[], Exception> callbackFunc) {
            HttpClient httpClient = new HttpClient();

            HttpRequestMessage request = new HttpRequestMessage { RequestUri = new Uri(url), Method = HttpMethod.Get };
            foreach (var k in headers.Keys) {
                request.Headers.Add(k, headers[k]);
            }

            try {
                var response = await httpClient.SendRequestAsync(request);
                if (response.IsSuccessStatusCode) {
                    // BufferAllAsync loads the whole body and yields its length in bytes, which
                    // sizes the array below.
                    var buffer = await response.Content.BufferAllAsync();
                    ulong bufferLength = buffer;
                    var bufferStream = await response.Content.ReadAsInputStreamAsync();
                    Stream inputStream = bufferStream.AsStreamForRead();
                    byte[] arr = new byte[bufferLength];
                    int offset = 0;
                    // Read may return fewer bytes than asked for, so reading loops until the array
                    // is full; a read of 0 stops early and leaves the remaining bytes zero.
                    while (offset < arr.Length) {
                        int read = inputStream.Read(arr, offset, arr.Length - offset);
                        if (read <= 0)
                            break;
                        offset += read;
                    }
                    callbackFunc(arr, null);
                }
                else {
                    callbackFunc(null, null);
                }
            }
            catch (Exception e) {
                callbackFunc(null, e);
            }
        }
    }
}
