/*
 * Options are read from PlayerPrefs once in the constructor, changed through the clamped
 * properties and SetFlag, and written back only by Save. Edits are therefore lost unless Save runs
 * afterwards. All flags share one int bitmask indexed by ePlayerOptionFlag. Update from the server
 * saves at once, and Initialize reloads the instance held by the game manager so it falls back to
 * the defaults.
 */
using UnityEngine;
using Samurai.Network;
using Samurai.Sound;

namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// The player's options, kept on the device (PlayerPrefs): sound volumes (0..VOLUME_MAX),
/// on/off flags (ePlayerOptionFlag) and the weapon list sorts. Apply hands the volumes to the
/// sound manager and the resolution setting to the game manager; the server keeps a copy
/// (GetParam / Update).
/// </summary>
public class cPlayerOption
{
	public const int VOLUME_MAX = 10;
	public const int VOLUME_DEFAULT = 8;

	private const string KEY_BGM = "PLAYERPREFS_OPTION_BGM";
	private const string KEY_SE = "PLAYERPREFS_OPTION_SE";
	private const string KEY_VOICE = "PLAYERPREFS_OPTION_VOICE";
	private const string KEY_FLAG = "PLAYERPREFS_OPTION_FLAG";
	private const string KEY_SORT_WEAPON = "PLAYERPREFS_OPTION_SORT_WEAPON";
	private const string KEY_SORT_WEAPON_MATERIAL = "PLAYERPREFS_OPTION_SORT_WEAPON_MATERIAL";

	/// <summary>
	/// Flags on by default: battle effects, the command window and notices.
	/// </summary>
	private static int DefaultFlags {
		get {
			// Each flag is bit (int)flag of the mask; this default is used only when KEY_FLAG has
			// never been saved or has been deleted.
			return ( 1 << (int)ePlayerOptionFlag.BattleEffect )
				| ( 1 << (int)ePlayerOptionFlag.CommandWindow )
				| ( 1 << (int)ePlayerOptionFlag.CommandWindowWave )
				| ( 1 << (int)ePlayerOptionFlag.HighResolution )
				| ( 1 << (int)ePlayerOptionFlag.Push1 );
		}
	}

	private int m_BgmVolume;
	private int m_SeVolume;
	private int m_VoiceVolume;
	private int m_Flags;
	private int m_SortWeapon;
	private int m_SortWeaponMaterial;

	//----------------------------------------------------------------------------
	public cPlayerOption()
	{
		Load();
	}

	/// <summary>
	/// Forgets the saved options (account reset).
	/// </summary>
	public static void Initialize()
	{
		// Once all six keys are deleted, the next Load returns VOLUME_DEFAULT for the volumes,
		// DefaultFlags for the flags and 0 for both sorts.
		PlayerPrefs.DeleteKey( KEY_BGM );
		PlayerPrefs.DeleteKey( KEY_SE );
		PlayerPrefs.DeleteKey( KEY_VOICE );
		PlayerPrefs.DeleteKey( KEY_FLAG );
		PlayerPrefs.DeleteKey( KEY_SORT_WEAPON );
		PlayerPrefs.DeleteKey( KEY_SORT_WEAPON_MATERIAL );
		PlayerPrefs.Save();
		cGameManager gm = cGameManager.GetInstance();
		// Without this reload the instance in use would keep the deleted values in memory until it
		// is recreated.
		if( gm != null && gm.ParamManager != null && gm.ParamManager.Option != null ) {
			gm.ParamManager.Option.Load();
		}
	}

	private void Load()
	{
		m_BgmVolume = PlayerPrefs.GetInt( KEY_BGM, VOLUME_DEFAULT );
		m_SeVolume = PlayerPrefs.GetInt( KEY_SE, VOLUME_DEFAULT );
		m_VoiceVolume = PlayerPrefs.GetInt( KEY_VOICE, VOLUME_DEFAULT );
		m_Flags = PlayerPrefs.GetInt( KEY_FLAG, DefaultFlags );
		m_SortWeapon = PlayerPrefs.GetInt( KEY_SORT_WEAPON, 0 );
		m_SortWeaponMaterial = PlayerPrefs.GetInt( KEY_SORT_WEAPON_MATERIAL, 0 );
	}

	public void Save()
	{
		PlayerPrefs.SetInt( KEY_BGM, m_BgmVolume );
		PlayerPrefs.SetInt( KEY_SE, m_SeVolume );
		PlayerPrefs.SetInt( KEY_VOICE, m_VoiceVolume );
		PlayerPrefs.SetInt( KEY_FLAG, m_Flags );
		PlayerPrefs.SetInt( KEY_SORT_WEAPON, m_SortWeapon );
		PlayerPrefs.SetInt( KEY_SORT_WEAPON_MATERIAL, m_SortWeaponMaterial );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Puts the options into effect.
	/// </summary>
	public void Apply()
	{
		cSoundManager sm = cSoundManager.GetInstance();
		if( sm != null ) {
			// Volumes become 0..1 fractions for the sound manager, e.g. 8 / 10 gives 0.8.
			sm.BGMVolume = (float)m_BgmVolume / VOLUME_MAX;
			sm.SEVolume = (float)m_SeVolume / VOLUME_MAX;
			sm.VoiceVolume = (float)m_VoiceVolume / VOLUME_MAX;
		}
		cGameManager gm = cGameManager.GetInstance();
		// Resolution is applied only once the game manager has a positive DefaultWidth;
		// HighResolution picks full scale 1.0, otherwise 0.75.
		if( gm != null && gm.DefaultWidth > 0 ) {
			gm.SetResolution( GetFlag( ePlayerOptionFlag.HighResolution ) ? 1.0f : 0.75f );
		}
	}

	//----------------------------------------------------------------------------
	public bool GetFlag( ePlayerOptionFlag flag )
	{
		return ( m_Flags & ( 1 << (int)flag ) ) != 0;
	}

	public void SetFlag( ePlayerOptionFlag flag, bool value )
	{
		if( value ) {
			m_Flags |= ( 1 << (int)flag );
		} else {
			// Clearing ANDs with the complement, so only that bit changes, e.g. flags 0b1011 with
			// bit 1 cleared gives 0b1001.
			m_Flags &= ~( 1 << (int)flag );
		}
	}

	public int BgmVolume {
		get { return m_BgmVolume; }
		// Out-of-range input is clamped rather than rejected: 12 stores 10, and -1 stores 0.
		set { m_BgmVolume = Mathf.Clamp( value, 0, VOLUME_MAX ); }
	}

	public int SeVolume {
		get { return m_SeVolume; }
		set { m_SeVolume = Mathf.Clamp( value, 0, VOLUME_MAX ); }
	}

	public int VoiceVolume {
		get { return m_VoiceVolume; }
		set { m_VoiceVolume = Mathf.Clamp( value, 0, VOLUME_MAX ); }
	}

	public int SortWeapon {
		get { return m_SortWeapon; }
		// Sort values are stored as given, with no range check.
		set { m_SortWeapon = value; }
	}

	public int SortWeaponMaterial {
		get { return m_SortWeaponMaterial; }
		set { m_SortWeaponMaterial = value; }
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Takes the options kept by the server.
	/// </summary>
	public void Update( cOptionParam param )
	{
		if( param == null ) {
			return;
		}
		BgmVolume = param.BgmVol;
		SeVolume = param.SeVol;
		VoiceVolume = param.VoiceVol;
		// From the server only the push flag is taken, and any non-zero PushFlag turns it on. The
		// other flags stay as they are, and everything is written to PlayerPrefs right away.
		SetFlag( ePlayerOptionFlag.Push1, param.PushFlag != 0 );
		Save();
	}

	/// <summary>
	/// The options to send to the server.
	/// </summary>
	public cOptionParam GetParam()
	{
		cOptionParam param = new cOptionParam();
		// Volumes are sent as bytes; values set through the properties stay within 0..VOLUME_MAX.
		param.BgmVol = (byte)m_BgmVolume;
		param.SeVol = (byte)m_SeVolume;
		param.VoiceVol = (byte)m_VoiceVolume;
		param.PushFlag = (byte)( GetFlag( ePlayerOptionFlag.Push1 ) ? 1 : 0 );
		return param;
	}
}

}
