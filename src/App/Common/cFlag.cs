using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// ビットの並びで持つフラグ(図鑑の登録済みなど). n 番目のフラグは要素 n / 32 のビット n % 32。
/// </summary>
public class cFlag {

	private uint[] m_Bits;

	public cFlag( uint[] bits ) {
		m_Bits = ( bits != null ) ? bits : new uint[ 0 ];
	}

	/// <summary>
	/// n 番目のフラグが立っているか.
	/// </summary>
	public bool check( int n ) {
		if( n < 0 ) {
			return false;
		}
		int index = n / 32;
		if( index >= m_Bits.Length ) {
			return false;
		}
		return ( m_Bits[ index ] & ( 1u << ( n % 32 ) ) ) != 0;
	}
}

}
