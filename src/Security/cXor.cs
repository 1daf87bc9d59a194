namespace Samurai.Security {

//------------------------------------------------------------------------------
/// <summary>
/// XOR of data with a repeating key of 32-bit words (applying it twice gives the data back).
/// </summary>
public class cXor
{
	private uint[] m_mask;

	public cXor( uint[] mask )
	{
		m_mask = ( mask != null && mask.Length > 0 ) ? mask : new uint[] { 0 };
	}

	/// <summary>
	/// The first length bytes of data, each XORed with the key byte at its place.
	/// </summary>
	public byte[] process( byte[] data, int length )
	{
		byte[] result = new byte[length];
		for( int i = 0; i < length; ++i ) {
			uint word = m_mask[( i / 4 ) % m_mask.Length];
			byte key = (byte)( word >> ( 8 * ( i % 4 ) ) );
			result[i] = (byte)( data[i] ^ key );
		}
		return result;
	}
}

}
