namespace Samurai
{
	/// <summary>
	/// Compressed data formats of ZlibUtilStream.
	/// </summary>
	public enum ZlibFormat
	{
		Deflate,
		Zlib,
		GZip,
	}
}
