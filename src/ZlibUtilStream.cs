using System;
using System.IO;
using System.IO.Compression;

namespace Samurai
{
	/// <summary>
	/// Compressing and decompressing streams (System.IO.Compression).
	/// </summary>
	public static class ZlibUtilStream
	{
		/// <summary>
		/// A stream that reads the data of a compressed stream.
		/// </summary>
		public static Stream Decompress(Stream stream, ZlibFormat format)
		{
			switch (format)
			{
				case ZlibFormat.Deflate:
					return new DeflateStream(stream, CompressionMode.Decompress);
				case ZlibFormat.Zlib:
					return new ZLibStream(stream, CompressionMode.Decompress);
				case ZlibFormat.GZip:
					return new GZipStream(stream, CompressionMode.Decompress);
				default:
					throw new ArgumentException("unknown format " + format);
			}
		}

		/// <summary>
		/// A stream that compresses what is written into stream.
		/// </summary>
		public static Stream Compress(Stream stream, ZlibFormat format)
		{
			switch (format)
			{
				case ZlibFormat.Deflate:
					return new DeflateStream(stream, CompressionMode.Compress);
				case ZlibFormat.Zlib:
					return new ZLibStream(stream, CompressionMode.Compress);
				case ZlibFormat.GZip:
					return new GZipStream(stream, CompressionMode.Compress);
				default:
					throw new ArgumentException("unknown format " + format);
			}
		}
	}
}
