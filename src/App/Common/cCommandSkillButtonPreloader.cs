using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// コマンド・スキルボタンの prefab を先に読んでおく. 読み込み中は IsLoading、
/// ボタンを作り終えたら Release で手放す(持っている間は createArray の読み込みがすぐ終わる)。
/// </summary>
public class cCommandSkillButtonPreloader {

	/// <summary>
	/// 読むもの.
	/// </summary>
	public enum eMode {
		All,
		Command,
		Skill,
	}

	private eMode m_Mode;
	private cAssetBundle m_Command = null;
	private cAssetBundle m_Skill = null;

	public cCommandSkillButtonPreloader( eMode mode ) {
		m_Mode = mode;
	}

	/// <summary>
	/// 読み込み開始.
	/// </summary>
	public void StartLoad( cResourceManager rm ) {
		if( m_Mode == eMode.All || m_Mode == eMode.Command ) {
			m_Command = rm.Load( cPrefabControllerCommonUICommandSkillButton.CommandPrefabPath, false );
		}
		if( m_Mode == eMode.All || m_Mode == eMode.Skill ) {
			m_Skill = rm.Load( cPrefabControllerCommonUICommandSkillButton.SkillPrefabPath, false );
		}
	}

	/// <summary>
	/// 読み込み中.
	/// </summary>
	public bool IsLoading {
		get {
			return ( m_Command != null && m_Command.IsLoading ) || ( m_Skill != null && m_Skill.IsLoading );
		}
	}

	/// <summary>
	/// 手放す.
	/// </summary>
	public void Release() {
		if( m_Command != null ) {
			m_Command.Unload( false );
			m_Command = null;
		}
		if( m_Skill != null ) {
			m_Skill.Unload( false );
			m_Skill = null;
		}
	}
}

}
