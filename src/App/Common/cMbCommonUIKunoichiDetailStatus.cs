/*
 * Fills the stat labels of the kunoichi detail screen. SetStatus writes the current values, and
 * for a grade-up SetDiffData writes the gains into the Diff child, which ShowDiff and HideDiff
 * turn on and off. Labels are looked up by child path once in Awake, and any missing label is
 * skipped.
 */
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// くノ一詳細のステータス欄. SetStatus で今の値を出し、進化の時は SetDiffData で上がった分を出す
/// (ShowDiff / HideDiff で上がり幅の表示を出し入れ)。
/// </summary>
public class cMbCommonUIKunoichiDetailStatus : MonoBehaviour {

	private UILabel m_Hp;
	private UILabel m_Mp;
	private UILabel m_Pattack;
	private UILabel m_Pguard;
	private UILabel m_Mattack;
	private UILabel m_Mguard;
	private UILabel m_Cp;
	private GameObject m_Diff;
	private UILabel m_DiffHp;
	private UILabel m_DiffMp;
	private UILabel m_DiffPattack;
	private UILabel m_DiffPguard;
	private UILabel m_DiffMattack;
	private UILabel m_DiffMguard;
	private UILabel m_DiffCp;

	void Awake() {
		m_Hp = Find( "Hp" );
		m_Mp = Find( "Mp" );
		m_Pattack = Find( "Pattack" );
		m_Pguard = Find( "Pguard" );
		m_Mattack = Find( "Mattack" );
		m_Mguard = Find( "Mguard" );
		m_Cp = Find( "Cp" );
		Transform diff = transform.Find( "Diff" );
		m_Diff = ( diff != null ) ? diff.gameObject : null;
		m_DiffHp = Find( "Diff/Hp" );
		m_DiffMp = Find( "Diff/Mp" );
		m_DiffPattack = Find( "Diff/Pattack" );
		m_DiffPguard = Find( "Diff/Pguard" );
		m_DiffMattack = Find( "Diff/Mattack" );
		m_DiffMguard = Find( "Diff/Mguard" );
		m_DiffCp = Find( "Diff/Cp" );
	}

	/// <summary>
	/// 今のステータスを出す.
	/// </summary>
	public void SetStatus( cKunoichi kuno ) {
		// Without grade data the six stat labels keep whatever text they had. The Cp label is
		// always written, and its value is the kunoichi's MPMax, not the grade row's Mp.
		cKunoichiGradeData grade = kuno.getGradeData();
		if( grade != null ) {
			Set( m_Hp, grade.Hp );
			Set( m_Mp, grade.Mp );
			Set( m_Pattack, grade.Pattack );
			Set( m_Pguard, grade.Pguard );
			Set( m_Mattack, grade.Mattack );
			Set( m_Mguard, grade.Mguard );
		}
		Set( m_Cp, kuno.MPMax );
	}

	/// <summary>
	/// 進化で上がった分を出す.
	/// </summary>
	public void SetDiffData( cKunoichiGradeData before, cKunoichiGradeData after, int beforeCp, int afterCp ) {
		if( before != null && after != null ) {
			SetDiff( m_DiffHp, after.Hp - before.Hp );
			SetDiff( m_DiffMp, after.Mp - before.Mp );
			SetDiff( m_DiffPattack, after.Pattack - before.Pattack );
			SetDiff( m_DiffPguard, after.Pguard - before.Pguard );
			SetDiff( m_DiffMattack, after.Mattack - before.Mattack );
			SetDiff( m_DiffMguard, after.Mguard - before.Mguard );
		}
		// The CP gain comes from the two values passed in, so it is shown even when either grade
		// row is null.
		SetDiff( m_DiffCp, afterCp - beforeCp );
	}

	public void ShowDiff() {
		CSTransform.SetSafeActive( m_Diff, true );
	}

	public void HideDiff() {
		CSTransform.SetSafeActive( m_Diff, false );
	}

	private UILabel Find( string path ) {
		Transform t = transform.Find( path );
		return ( t != null ) ? t.GetComponent<UILabel>() : null;
	}

	private static void Set( UILabel label, int value ) {
		if( label != null ) {
			label.text = value.ToString();
		}
	}

	private static void SetDiff( UILabel label, int value ) {
		if( label != null ) {
			// Zero and gains get a plus sign, and losses keep the minus sign from ToString: 150 −
			// 120 shows "+30", 0 shows "+0", −5 shows "-5".
			label.text = ( value >= 0 ? "+" : "" ) + value.ToString();
		}
	}
}

}
