using System;
using System.Text;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Helpers for the names that identify loaded assets ("discrimination" names): paths compared
/// without regard to case or to the kind of slash.
/// </summary>
public static class CSObject
{
	/// <summary>
	/// Whether two names identify the same thing.
	/// </summary>
	public static bool IsSameDiscrimination( string a, object b )
	{
		if( a == null || b == null ) {
			return a == null && b == null;
		}
		// An asset is identified by its name.
		UnityEngine.Object asset = b as UnityEngine.Object;
		string bs = ( asset != null ) ? asset.name : b.ToString();
		return string.Equals( Normalize( a ), Normalize( bs ), StringComparison.OrdinalIgnoreCase );
	}

	/// <summary>
	/// Joins two names into one ("a/b").
	/// </summary>
	public static string CombineToDiscrimination( string a, string b )
	{
		if( string.IsNullOrEmpty( a ) ) {
			return b ?? string.Empty;
		}
		if( string.IsNullOrEmpty( b ) ) {
			return a;
		}
		return Normalize( a ).TrimEnd( '/' ) + "/" + Normalize( b ).TrimStart( '/' );
	}

	/// <summary>
	/// "a,b,c".
	/// </summary>
	public static string ToStringCsv( string[] values )
	{
		if( values == null ) {
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder();
		for( int i = 0; i < values.Length; ++i ) {
			if( i > 0 ) {
				sb.Append( ',' );
			}
			sb.Append( values[i] );
		}
		return sb.ToString();
	}

	private static string Normalize( string s )
	{
		return s.Replace( '\\', '/' ).Trim();
	}
}

}
