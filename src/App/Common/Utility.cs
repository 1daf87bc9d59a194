using System;
using System.Text;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// UI helpers shared by the screens: icon sprite names, item names with counters, colours of
/// changed parameters, text checks of the player's input, scene checks.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Label colour of a raised parameter.
	/// </summary>
	public static readonly Color COLOR_PARAM_UP = new Color( 0.0f, 1.0f, 0.0f, 1.0f );
	/// <summary>
	/// Label colour of a lowered parameter.
	/// </summary>
	public static readonly Color COLOR_PARAM_DOWN = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
	/// <summary>
	/// Label colour of an unchanged parameter.
	/// </summary>
	public static readonly Color COLOR_PARAM_NOCHANGE = Color.white;

	/// <summary>
	/// Characters the player may not use in names and comments.
	/// </summary>
	private static readonly char[] ILLEGAL_CHARS = new char[] { '<', '>', '&', '"', '\'', '\\', '\t', '\r', '\n', '[', ']' };

	/// <summary>
	/// The scenes of a quest.
	/// </summary>
	private static readonly string[] QUEST_SCENES = new string[] { "FieldMain", "FieldWaveMain", "BattleMain", "FieldResult" };

	//----------------------------------------------------------------------------
	// Icons and names

	public static string getElementIconName( eElement element )
	{
		return "icon_element_" + element.ToString().ToLowerInvariant();
	}

	public static string getWeaponTypeIconName( eWeaponType type )
	{
		return "icon_weapon_" + type.ToString().ToLowerInvariant();
	}

	public static string getDispSamuraiTypeIconName( eDispSamuraiType type )
	{
		return "icon_samurai_type_" + type.ToString().ToLowerInvariant();
	}

	public static string getSamuraiTypeName( eSamuraiType type )
	{
		return Text.Get( "SamuraiType_" + type.ToString() );
	}

	public static string getWeaponEffectText( eWeaponEffect effect )
	{
		return Text.Get( "WeaponEffect_" + effect.ToString() );
	}

	public static string getWeaponEffectFlavorText( eWeaponEffect effect )
	{
		return Text.Get( "WeaponEffectFlavor_" + effect.ToString() );
	}

	/// <summary>
	/// The counter of the category with the count ("x3" when the text table has none).
	/// </summary>
	public static string getCounterSuffix( eItemCategory category, int count, int max )
	{
		string key = "CounterSuffix_" + category.ToString();
		if( Text.Exists( key ) ) {
			return string.Format( Text.Get( key ), count, max );
		}
		return "x" + count;
	}

	/// <summary>
	/// "name x count".
	/// </summary>
	public static string getItemNameWithCounterSuffix( eItemCategory category, string name, uint id, int count )
	{
		return name + " " + getCounterSuffix( category, count, count );
	}

	/// <summary>
	/// The element the given one is weak against: the elements (after None) form a ring where
	/// each is weak against the next one. No weakness gives a value outside the enum.
	/// </summary>
	public static eElement GetWeakElement( eElement element )
	{
		Array values = Enum.GetValues( typeof( eElement ) );
		int first = -1;
		int count = 0;
		int index = -1;
		foreach( object v in values ) {
			int i = (int)v;
			if( i <= 0 ) {
				continue;
			}
			if( first < 0 ) {
				first = count;
			}
			if( i == (int)element ) {
				index = count;
			}
			++count;
		}
		if( index < 0 || count < 2 ) {
			return (eElement)( -1 );
		}
		int n = 0;
		int target = ( index + 1 ) % count;
		foreach( object v in values ) {
			if( (int)v <= 0 ) {
				continue;
			}
			if( n == target ) {
				return (eElement)v;
			}
			++n;
		}
		return (eElement)( -1 );
	}

	public static Color getDifficultyButtonColor( eQuestDifficulty difficulty )
	{
		switch( (int)difficulty ) {
			case 0:
			case 1:  return calcHexColorRGBA( 0x3c8cffffu );
			case 2:  return calcHexColorRGBA( 0xffb400ffu );
			case 3:  return calcHexColorRGBA( 0xff3c3cffu );
			default: return calcHexColorRGBA( 0xb43cffffu );
		}
	}

	//----------------------------------------------------------------------------
	// Colours and labels

	/// <summary>
	/// 0xRRGGBBAA to a colour.
	/// </summary>
	public static Color calcHexColorRGBA( uint rgba )
	{
		return new Color(
			( ( rgba >> 24 ) & 0xff ) / 255.0f,
			( ( rgba >> 16 ) & 0xff ) / 255.0f,
			( ( rgba >> 8 ) & 0xff ) / 255.0f,
			( rgba & 0xff ) / 255.0f );
	}

	public static void setupLabel_ParamUp( UILabel label )
	{
		if( label != null ) {
			label.color = COLOR_PARAM_UP;
		}
	}

	public static void setupLabel_ParamDown( UILabel label )
	{
		if( label != null ) {
			label.color = COLOR_PARAM_DOWN;
		}
	}

	public static void setupLabel_ParamNoChange( UILabel label )
	{
		if( label != null ) {
			label.color = COLOR_PARAM_NOCHANGE;
		}
	}

	internal static void setupLabel_ParamNoChange( UILabel label, eCommonStatusParamType type )
	{
		setupLabel_ParamNoChange( label );
	}

	/// <summary>
	/// Replays the tweens of a "parameter changed" marker.
	/// </summary>
	public static void setupParamChangeObjAnimation( GameObject obj )
	{
		if( obj == null ) {
			return;
		}
		CSTransform.SetSafeActive( obj, true );
		cUtility.GameObjectRecursiveProcessFromParent( obj, delegate( GameObject o ) {
			foreach( UITweener tween in o.GetComponents<UITweener>() ) {
				tween.ResetToBeginning();
				tween.enabled = true;
				tween.PlayForward();
			}
		});
	}

	/// <summary>
	/// Smooth step of t (0..1).
	/// </summary>
	public static float easeInOut( float t )
	{
		t = Mathf.Clamp01( t );
		return t * t * ( 3.0f - 2.0f * t );
	}

	//----------------------------------------------------------------------------
	// Player input

	/// <summary>
	/// Escapes a string for sending (backslash, quotes, control characters).
	/// </summary>
	public static string EscapeString( string s )
	{
		if( s == null ) {
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder( s.Length );
		foreach( char c in s ) {
			switch( c ) {
				case '\\': sb.Append( "\\\\" ); break;
				case '"':  sb.Append( "\\\"" ); break;
				case '\n': sb.Append( "\\n" ); break;
				case '\r': sb.Append( "\\r" ); break;
				case '\t': sb.Append( "\\t" ); break;
				default:   sb.Append( c ); break;
			}
		}
		return sb.ToString();
	}

	public static bool isContainIllegalString( string s )
	{
		return s != null && s.IndexOfAny( ILLEGAL_CHARS ) >= 0;
	}

	/// <summary>
	/// The string with every illegal character removed.
	/// </summary>
	public static string ExclusionString( string s )
	{
		if( s == null ) {
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder( s.Length );
		foreach( char c in s ) {
			if( Array.IndexOf( ILLEGAL_CHARS, c ) < 0 ) {
				sb.Append( c );
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// The string with every illegal character replaced by a blank.
	/// </summary>
	public static string ReplacementIllegalString( string s )
	{
		if( s == null ) {
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder( s.Length );
		foreach( char c in s ) {
			sb.Append( Array.IndexOf( ILLEGAL_CHARS, c ) < 0 ? c : ' ' );
		}
		return sb.ToString();
	}

	//----------------------------------------------------------------------------
	// Scenes

	/// <summary>
	/// Whether the scene belongs to a quest (field, battle, result).
	/// </summary>
	public static bool checkQuestScene( string sceneName )
	{
		return Array.IndexOf( QUEST_SCENES, sceneName ) >= 0;
	}

	/// <summary>
	/// The scene when it can be entered (it exists), otherwise the home scene.
	/// </summary>
	public static string checkSceneOpened( string sceneName )
	{
		if( string.IsNullOrEmpty( sceneName ) ) {
			return "HomeMain";
		}
		int q = sceneName.IndexOf( '?' );
		string name = ( q < 0 ) ? sceneName : sceneName.Substring( 0, q );
		foreach( cSceneFactory.cContainer c in new cSceneFactory().List ) {
			if( c.SceneName == name ) {
				return sceneName;
			}
		}
		return "HomeMain";
	}
}

}
