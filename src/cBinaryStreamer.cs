/*
 * Lets cBinaryReader's getters read a byte array held in memory.
 */
namespace Samurai
{
	/// <summary>
	/// メモリ上のバイト列を読む cBinaryReader.
	/// </summary>
	public class cBinaryStreamer : cBinaryReader
	{
		public cBinaryStreamer()
		{
		}

		public bool open(byte[] bytes)
		{
			return openBytes(bytes);
		}
	}
}
