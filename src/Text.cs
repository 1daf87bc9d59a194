namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Localised strings by key, from the loaded localisation table (NGUI Localization).
/// A missing key gives the key itself.
/// </summary>
public class Text
{
	public static string Get( string key )
	{
		if( string.IsNullOrEmpty( key ) ) {
			return string.Empty;
		}
		if( Localization.Exists( key ) ) {
			return Localization.Get( key );
		}
		return key;
	}

	public static bool Exists( string key )
	{
		if( string.IsNullOrEmpty( key ) ) {
			return false;
		}
		return Localization.Exists( key );
	}
}

}
