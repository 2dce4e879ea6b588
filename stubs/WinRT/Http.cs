// Stand-in for Windows.Web.Http over System.Net.Http (so http_proxy applies). Only what this project calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage.Streams
{
    public interface IInputStream
    {
        Stream AsStream();
    }

    internal sealed class InputStream : IInputStream
    {
        private readonly Stream stream;
        public InputStream(Stream stream) { this.stream = stream; }
        public Stream AsStream() { return stream; }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeInputStreamExtensions
    {
        public static Stream AsStreamForRead(this IInputStream stream) { return stream.AsStream(); }
    }
}

namespace Windows.Web.Http
{
    public sealed class HttpMethod
    {
        public static HttpMethod Get { get; } = new HttpMethod();
    }

    public sealed class HttpRequestMessage
    {
        public Uri RequestUri { get; set; }
        public HttpMethod Method { get; set; }
        public global::System.Collections.Generic.Dictionary<string, string> Headers { get; } = new global::System.Collections.Generic.Dictionary<string, string>();
    }

    public sealed class HttpContent
    {
        private readonly global::System.Net.Http.HttpContent content;
        internal HttpContent(global::System.Net.Http.HttpContent content) { this.content = content; }

        public IAsyncOperation<ulong> BufferAllAsync()
        {
            // This operation reports no progress, unlike Windows.Web.Http, where BufferAllAsync
            // returns an operation with progress.
            return Task.Run(async () => { await content.LoadIntoBufferAsync(); return (ulong)(await content.ReadAsByteArrayAsync()).Length; }).AsAsyncOperation();
        }

        public IAsyncOperation<IInputStream> ReadAsInputStreamAsync()
        {
            return Task.Run(async () => (IInputStream)new InputStream(await content.ReadAsStreamAsync())).AsAsyncOperation();
        }
    }

    public sealed class HttpResponseMessage
    {
        public bool IsSuccessStatusCode { get; internal set; }
        public HttpContent Content { get; internal set; }
    }

    public sealed class HttpClient
    {
        public IAsyncOperation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
        {
            return Task.Run(async () =>
            {
                // Every request goes out as GET, whatever request.Method holds; Windows.Web.Http's
                // HttpClient sends the method the request names.
                var message = new global::System.Net.Http.HttpRequestMessage(global::System.Net.Http.HttpMethod.Get, request.RequestUri);
                foreach (var header in request.Headers)
                    message.Headers.Add(header.Key, header.Value);
                var response = await new global::System.Net.Http.HttpClient().SendAsync(message);
                return new HttpResponseMessage { IsSuccessStatusCode = response.IsSuccessStatusCode, Content = new HttpContent(response.Content) };
            }).AsAsyncOperation();
        }
    }
}
