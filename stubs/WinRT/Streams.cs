// Stand-in for Windows.Storage.Streams: buffers and streams over byte arrays and .NET streams.
// Only what this project calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
        byte[] ToArray();
    }

    public sealed class Buffer : IBuffer
    {
        private readonly byte[] data;
        internal Buffer(byte[] data) { this.data = data; }
        public uint Length { get { return (uint)data.Length; } }
        public byte[] ToArray() { return (byte[])data.Clone(); }
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : IDisposable
    {
        void Seek(ulong position);
        Stream AsStream();
    }

    /// <summary>A random access stream over a .NET stream.</summary>
    public class RandomAccessStream : IRandomAccessStream
    {
        internal readonly Stream stream;
        internal RandomAccessStream(Stream stream) { this.stream = stream; }
        public void Seek(ulong position) { stream.Position = (long)position; }
        public Stream AsStream() { return stream; }
        public void Dispose() { stream.Dispose(); }
    }

    public sealed class InMemoryRandomAccessStream : RandomAccessStream
    {
        public InMemoryRandomAccessStream() : base(new MemoryStream()) { }
    }

    public sealed class DataWriter : IDisposable
    {
        private readonly IRandomAccessStream target;
        private readonly MemoryStream pending = new MemoryStream();
        public DataWriter(IRandomAccessStream stream) { target = stream; }
        public void WriteBytes(byte[] value) { pending.Write(value, 0, value.Length); }

        public IAsyncOperation<uint> StoreAsync()
        {
            uint n = (uint)pending.Length;
            pending.WriteTo(target.AsStream());
            pending.SetLength(0);
            return AsyncOperation<uint>.From(n);
        }

        /// <summary>
        /// Dispose leaves the target stream open in this stub, unlike the Windows Runtime
        /// DataWriter, whose Dispose also closes the stream it writes to unless DetachStream was
        /// called first.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DataReader
    {
        private readonly byte[] data;
        private int position;
        private DataReader(byte[] data) { this.data = data; }
        public static DataReader FromBuffer(IBuffer buffer) { return new DataReader(buffer.ToArray()); }

        public void ReadBytes(byte[] value)
        {
            Array.Copy(data, position, value, 0, value.Length);
            position += value.Length;
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IRandomAccessStream stream) { return stream.AsStream(); }
        public static IRandomAccessStream AsRandomAccessStream(this Stream stream) { return new global::Windows.Storage.Streams.RandomAccessStream(stream); }
    }

    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForWriteAsync(this global::Windows.Storage.StorageFile file)
        {
            return Task.FromResult<Stream>(File.Open(file.Path, FileMode.OpenOrCreate, FileAccess.ReadWrite));
        }
    }
}
