/*
 * Routes the game's log calls to UnityEngine.Debug. The overloads taking an eTTY channel are
 * filtered by a bit mask that setTTY changes and hasTTY reads. Further helpers report managed
 * memory use and store a debug account record in PlayerPrefs, keyed by server URL.
 */
using System;
using UnityEngine;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// The game's log, over the engine's. Channel (eTTY) logs go out only for the enabled channels.
/// </summary>
public class Debug
{
	/// <summary>
	/// All bits are set, so every channel from 0 to 31 starts enabled.
	/// </summary>
	private static int g_ttyMask = -1;

	//----------------------------------------------------------------------------
	public static void Log( object message )
	{
		UnityEngine.Debug.Log( message );
	}

	public static void Log( object message, UnityEngine.Object context )
	{
		UnityEngine.Debug.Log( message, context );
	}

	public static void Log( eTTY tty, object message )
	{
		// Filtered by the channel mask; the overloads without a channel always log.
		if( hasTTY( tty ) ) {
			UnityEngine.Debug.Log( "[" + tty + "] " + message );
		}
	}

	public static void LogInfo( object message )
	{
		UnityEngine.Debug.Log( message );
	}

	public static void LogInfo( eTTY tty, object message )
	{
		Log( tty, message );
	}

	public static void LogWarning( object message )
	{
		UnityEngine.Debug.LogWarning( message );
	}

	public static void LogWarning( object message, UnityEngine.Object context )
	{
		UnityEngine.Debug.LogWarning( message, context );
	}

	public static void LogWarning( eTTY tty, object message )
	{
		if( hasTTY( tty ) ) {
			UnityEngine.Debug.LogWarning( "[" + tty + "] " + message );
		}
	}

	public static void LogError( object message )
	{
		UnityEngine.Debug.LogError( message );
	}

	public static void LogError( object message, UnityEngine.Object context )
	{
		UnityEngine.Debug.LogError( message, context );
	}

	public static void LogError( eTTY tty, object message )
	{
		// Unlike the other channel overloads, errors are logged whatever the mask holds.
		UnityEngine.Debug.LogError( "[" + tty + "] " + message );
	}

	public static void LogException( Exception e )
	{
		UnityEngine.Debug.LogException( e );
	}

	public static void LogException( Exception e, UnityEngine.Object context )
	{
		UnityEngine.Debug.LogException( e, context );
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Whether the channel is enabled.
	/// </summary>
	public static bool hasTTY( eTTY tty )
	{
		// Channel n is bit n: channel 3 tests 1 << 3 = 8. C# uses only the low five bits of an int
		// shift count, so channel 35 would test bit 3 as well.
		return ( g_ttyMask & ( 1 << (int)tty ) ) != 0;
	}

	/// <summary>
	/// Enables or disables a channel.
	/// </summary>
	public static void setTTY( eTTY tty, bool enable )
	{
		if( enable ) {
			g_ttyMask |= ( 1 << (int)tty );
		} else {
			g_ttyMask &= ~( 1 << (int)tty );
		}
	}

	/// <summary>
	/// Bytes of managed memory in use.
	/// </summary>
	public static uint getUsedMemorySize()
	{
		// GetTotalMemory(false) does not wait for a collection, and the Min clamps at
		// uint.MaxValue so the cast cannot wrap.
		return (uint)Math.Min( uint.MaxValue, GC.GetTotalMemory( false ) );
	}

	//----------------------------------------------------------------------------
	// Debug record of the account (kept in PlayerPrefs under the server URL).

	public static void SavePlayerSettings( string udid, string secretKey, string deviceID, string url )
	{
		// The URL is part of each key, so every server keeps its own record. Save writes the prefs
		// out at once.
		PlayerPrefs.SetString( "Debug.udid." + url, udid );
		PlayerPrefs.SetString( "Debug.secret_key." + url, secretKey );
		PlayerPrefs.SetString( "Debug.device_id." + url, deviceID );
		PlayerPrefs.Save();
	}

	public static void SavePlyaerSettingsName( string name, string url )
	{
		// Uses the same URL suffix as SavePlayerSettings, so the name is stored beside that
		// server's record.
		PlayerPrefs.SetString( "Debug.name." + url, name );
		PlayerPrefs.Save();
	}
}

}
