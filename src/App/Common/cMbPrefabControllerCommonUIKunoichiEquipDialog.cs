/*
 * Shows one weapon in the kunoichi equip dialog. SetLabel fills the labels and loads the weapon
 * thumbnail; it creates the thumbnail controller on first use and reuses it afterwards. ResetItem
 * releases the thumbnail and destroys it.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// くノ一の武器装備ダイアログの武器1つ分(名前、レベル、攻撃、サムネイル).
/// SetLabel で中身を入れ、ShowItem でサムネイルを出し、ResetItem で手放す。
/// </summary>
public class cMbPrefabControllerCommonUIKunoichiEquipDialog : MonoBehaviour {

	[SerializeField]
	private UILabel m_Name = null;

	[SerializeField]
	private UILabel m_Level = null;

	[SerializeField]
	private UILabel m_Atk = null;

	[SerializeField]
	private GameObject m_ThumbRoot = null;

	private cPrefabControllerCommonItemThumb m_Thumb = null;

	/// <summary>
	/// 武器を出す.
	/// </summary>
	public IEnumerator SetLabel( cWeapon weapon, eLayer layer, aSceneController parentScene ) {
		// A null weapon leaves the previous labels and thumbnail as they were.
		if( weapon == null ) {
			yield break;
		}
		if( m_Name != null && weapon.Data != null ) m_Name.text = weapon.Data.Name;
		if( m_Level != null ) m_Level.text = weapon.Level.ToString();
		if( m_Atk != null ) m_Atk.text = weapon.Atk.ToString();

		if( m_Thumb == null ) {
			m_Thumb = new cPrefabControllerCommonItemThumb( parentScene );
			yield return cGameManager.StartCoroutine( m_Thumb.create( layer ) );
			m_Thumb.setRootObject( ( m_ThumbRoot != null ) ? m_ThumbRoot : gameObject );
		}else {
			// On reuse, the previous weapon's atlas is released and awaited before the new weapon
			// is set and its atlas loaded.
			yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
		}
		m_Thumb.setWeapon( weapon );
		yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
	}

	/// <summary>
	/// サムネイルを出す.
	/// </summary>
	public void ShowItem() {
		if( m_Thumb != null ) {
			m_Thumb.Show( 0.0f );
		}
	}

	/// <summary>
	/// サムネイルを手放す.
	/// </summary>
	public void ResetItem() {
		if( m_Thumb != null ) {
			// The release coroutine is started but not awaited before the thumbnail is destroyed.
			cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
			m_Thumb.Destroy( true );
			m_Thumb = null;
		}
	}
}

}
