/*
 * Converts in-memory streams to and from GZip, using the first three bytes to test whether data is
 * already compressed. Input that is already in the wanted form comes back as the same stream
 * object. On failure the input is returned unchanged, or an exception is thrown when throwOnError
 * is set. Converted results are fresh MemoryStreams positioned at the start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Snippets
{
    public static class GZipTools
    {
        static byte[] header = new byte[3];

       public static bool isCompressedStream(MemoryStream ms)
        {
            if (ms == null)
            {
                return false;
            }

            // Reads from position 0 and rewinds afterwards, so the caller's position is lost but
            // the stream is ready to read from the start; a stream shorter than three bytes leaves
            // cleared zeros and fails the check.
            ms.Seek(0, SeekOrigin.Begin);
            Array.Clear(header, 0, 3);
            ms.Read(header, 0, 3);
            ms.Seek(0, SeekOrigin.Begin);

            // 1F 8B is the GZip magic number and 08 the deflate method byte.
            if (header[0] != 0x1f)
            {
                return false;
            }

            if (header[1] != 0x8b)
            {
                return false;
            }

            if (header[2] != 0x08)
            {
                return false;
            }     

            return true;
        }

        public static MemoryStream getCompressedStream(MemoryStream ms, bool throwOnError= false)
        {
            if (isCompressedStream(ms))
            {
                return ms;
            }

            MemoryStream msRet = new MemoryStream();

            try
            {
                ms.Seek(0, SeekOrigin.Begin);

                // The compressor must be disposed before ToArray so the GZip trailer is written
                // into msRet.
                using (GZipStream Compressor = new GZipStream(msRet, CompressionMode.Compress))
                    {
                        ms.CopyTo(Compressor);
                    }

                    return new MemoryStream(msRet.ToArray());

            }
            catch
            {
                if (throwOnError)
                {
                     throw new Exception("Wrong compression");
                }
                return ms;
            }
        }

        public static MemoryStream getDecompressedStream(MemoryStream ms,bool throwOnError = false)
        {
            if (ms == null)
            {
                return null;
            }

            if (!isCompressedStream(ms))
            {
                return ms;

            }

            MemoryStream msDec = new MemoryStream();

            try
            {
                ms.Seek(0, SeekOrigin.Begin);

                // leaveOpen keeps the input usable after the decompressor is disposed, so the
                // catch can still return it.
                using (GZipStream Decompressor = new GZipStream(ms, CompressionMode.Decompress, true))
                {                    
                    Decompressor.CopyTo(msDec);
                }

                return new MemoryStream(msDec.ToArray());
            }
            catch
            {
                if (throwOnError)
                {
                     throw new Exception("Wrong uncompressiong");
                }
                return ms;
            }
        }
              
    }
}
