/*
 * Drives the accessory section of the kunoichi detail screen. It builds one item controller per
 * slot child, fills them from a kunoichi's equipment, shows the grade, and greys out the grade-up
 * and equip-all buttons when they cannot be used. Initialize must finish first: until then the
 * slot list is null, the slot methods return early, and Update ignores taps. Button taps only
 * latch the PressGradeUp and PressAllEquip flags, which the owner reads and clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// くノ一詳細のアクセサリ欄(6枠、グレード、進化ボタン、一括装備ボタン).
/// 枠は子の "Slot0"〜"Slot5" に cPrefabControllerCommonUIKunoichiDetailAccessoryItem を作って置く。
/// 進化・一括装備ボタンが押されると PressGradeUp / PressAllEquip が立ち、呼び出し側が戻す。
/// </summary>
public class cMbCommonUIKunoichiDetailAccessory : MonoBehaviour {

	/// <summary>
	/// アクセサリの枠の数.
	/// </summary>
	public const int SlotMax = 6;

	private List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem> m_AccessoryItemList = null;
	private bool m_IsInitialize = false;

	private cMbUIControlButton m_GradeUpButton;
	private cMbUIControlButton m_AllEquipButton;
	private UILabel m_Grade;
	private GameObject m_BackItem;
	private int m_AllEquipNeedZeny = 0;
	private bool m_PressGradeUp = false;
	private bool m_PressAllEquip = false;

	/// <summary>
	/// 枠(Initialize まで null).
	/// </summary>
	public List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem> AccessoryItemList {
		get { return m_AccessoryItemList; }
	}

	public bool IsInitialize {
		get { return m_IsInitialize; }
	}

	/// <summary>
	/// 一括装備に要るお金.
	/// </summary>
	public int AllEquipNeedZeny {
		get { return m_AllEquipNeedZeny; }
	}

	public bool PressGradeUp {
		get { return m_PressGradeUp; }
		set { m_PressGradeUp = value; }
	}

	public bool PressAllEquip {
		get { return m_PressAllEquip; }
		set { m_PressAllEquip = value; }
	}

	void Awake() {
		m_GradeUpButton = FindComponent<cMbUIControlButton>( "GradeUpButton" );
		m_AllEquipButton = FindComponent<cMbUIControlButton>( "AllEquipButton" );
		m_Grade = FindComponent<UILabel>( "Grade" );
		Transform back = transform.Find( "BackItem" );
		m_BackItem = ( back != null ) ? back.gameObject : null;
	}

	void Update() {
		if( !m_IsInitialize ) {
			return;
		}
		// A tap only sets the flag, and nothing here clears it, so it stays true across frames
		// until the caller writes false.
		if( m_GradeUpButton != null && m_GradeUpButton.SafeCheckTap() ) {
			m_PressGradeUp = true;
		}
		if( m_AllEquipButton != null && m_AllEquipButton.SafeCheckTap() ) {
			m_PressAllEquip = true;
		}
	}

	/// <summary>
	/// 枠を作る.
	/// </summary>
	public IEnumerator Initialize( aSceneController scene, cSynthUtil synthUtil ) {
		var list = new List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem>();
		// The Create coroutines of all slots are pooled and run together each frame, so the slots
		// load in parallel rather than one after another.
		ArrayList corList = new ArrayList();
		for( int i = 0; i < SlotMax; i++ ) {
			Transform root = transform.Find( "Slot" + i );
			var item = new cPrefabControllerCommonUIKunoichiDetailAccessoryItem( scene );
			// If a SlotN child is missing, that slot's item attaches to this object instead.
			cCoroutine.Pool( item.Create( ( root != null ) ? root.gameObject : gameObject, synthUtil ), corList );
			list.Add( item );
		}
		while( cCoroutine.Run( corList ) ) {
			yield return null;
		}
		// The list is published only after every slot has finished creating, so callers never see
		// half-built items.
		m_AccessoryItemList = list;
		m_IsInitialize = true;
	}

	/// <summary>
	/// くノ一のアクセサリを枠に出す(showState なら装備状態も出し、押せるようにする).
	/// </summary>
	public IEnumerator SetAccessorys( cKunoichi kuno, bool showState ) {
		if( m_AccessoryItemList == null ) {
			yield break;
		}
		for( int i = 0; i < m_AccessoryItemList.Count; i++ ) {
			var item = m_AccessoryItemList[ i ];
			// Slot i shows equipment index i of the kunoichi, wrapped as an equip-category item
			// with count 1. Each slot's SetAccessory is awaited before the next slot starts.
			eEquipItem equip = kuno.getEquipItem( i );
			yield return cGameManager.StartCoroutine( item.SetAccessory( new cItem( eItemCategory.Equip, (uint)equip, 1 ) ) );
			if( showState ) {
				item.SetIconState( kuno, i );
			}
			// This runs for every slot whatever showState is, and passes showState through so the
			// button state follows the same flag.
			item.SetIconButtonState( showState );
		}
	}

	/// <summary>
	/// グレードの表示と進化ボタン.
	/// </summary>
	public void SetGrade( cKunoichi kuno ) {
		if( m_Grade != null ) {
			m_Grade.text = kuno.Grade.ToString();
		}
		if( m_GradeUpButton != null ) {
			m_GradeUpButton.Mode = kuno.canGradeUp() ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
		}
	}

	/// <summary>
	/// 枠を出す.
	/// </summary>
	public void Show() {
		CSTransform.SetSafeActive( gameObject, true );
		if( m_AccessoryItemList == null ) {
			return;
		}
		foreach( var item in m_AccessoryItemList ) {
			item.Show( 0.0f );
		}
	}

	/// <summary>
	/// 進化演出の裏に出していたものを消す.
	/// </summary>
	public void HideBackItem() {
		CSTransform.SetSafeActive( m_BackItem, false );
	}

	/// <summary>
	/// その枠に装備した.
	/// </summary>
	public void EquipItem( cKunoichi kuno, int slot ) {
		// Out-of-range slots are ignored, and so are calls made before Initialize.
		if( m_AccessoryItemList == null || slot < 0 || slot >= m_AccessoryItemList.Count ) {
			return;
		}
		m_AccessoryItemList[ slot ].SetIconState( kuno, slot );
		m_AccessoryItemList[ slot ].PlayEffect();
	}

	/// <summary>
	/// 全枠の装備状態を出し直す.
	/// </summary>
	public void UpdateAccessorySlot( cKunoichi kuno ) {
		if( m_AccessoryItemList == null ) {
			return;
		}
		for( int i = 0; i < m_AccessoryItemList.Count; i++ ) {
			m_AccessoryItemList[ i ].SetIconState( kuno, i );
		}
		// Refreshing the grade here keeps the grade label and the grade-up button in step with the
		// slots just redrawn.
		SetGrade( kuno );
	}

	/// <summary>
	/// 一括装備ボタン(全部埋められる時だけ押せる)と要るお金.
	/// </summary>
	public void UpdateAllEquipButton( cKunoichi kuno ) {
		int need;
		// need receives the cost reported by canEquipAll and is stored below whether or not the
		// button ends up enabled.
		bool can = cSynthUtil.canEquipAll( kuno.getEquipItem, kuno.IsEquipAccessory, out need );
		bool allEquipped = true;
		// The button is enabled only when canEquipAll returns true and at least one slot is still
		// unequipped. For example, with five of six slots equipped and can true it is enabled, and
		// with all six equipped it is greyed out.
		for( int i = 0; i < SlotMax; i++ ) {
			if( !kuno.IsEquipAccessory( i ) ) {
				allEquipped = false;
			}
		}
		m_AllEquipNeedZeny = need;
		if( m_AllEquipButton != null ) {
			m_AllEquipButton.Mode = ( can && !allEquipped ) ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
		}
		SetGrade( kuno );
	}

	/// <summary>
	/// 進化演出で枠を1つずつ光らせる.
	/// </summary>
	public void SwitchDispSlot( int slot ) {
		if( m_AccessoryItemList == null || slot < 0 || slot >= m_AccessoryItemList.Count ) {
			return;
		}
		m_AccessoryItemList[ slot ].PlayEffect();
	}

	private T FindComponent<T>( string name ) where T : Component {
		Transform t = transform.Find( name );
		return ( t != null ) ? t.GetComponent<T>() : null;
	}
}

}
