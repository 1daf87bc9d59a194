using System;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Localised strings by key, from the loaded localisation table (NGUI Localization, one
/// column per known language). A key that is not there gives the key itself.
/// </summary>
public class Text
{
	public static string Get( string key )
	{
		if( string.IsNullOrEmpty( key ) ) {
			return string.Empty;
		}
		string[] values = null;
		if( Localization.dictionary != null && Localization.dictionary.TryGetValue( key, out values ) && values != null && values.Length > 0 ) {
			string[] languages = Localization.knownLanguages;
			int index = ( languages != null ) ? Array.IndexOf( languages, Localization.language ) : -1;
			if( index >= 0 && index < values.Length && values[index] != null ) {
				return values[index];
			}
			return values[0];
		}
		return key;
	}

	public static bool Exists( string key )
	{
		if( string.IsNullOrEmpty( key ) || Localization.dictionary == null ) {
			return false;
		}
		return Localization.dictionary.ContainsKey( key );
	}
}

}
