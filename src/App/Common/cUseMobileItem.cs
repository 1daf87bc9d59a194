/*
 * Carries one mobile item from its selection to its use and is meant to be driven by the owner
 * screen calling Update once per frame. While nothing is pending, Update checks the selected slot
 * against the current Situation and the slot count, and tells the owner when that result changes.
 * On a press it records the slot and target and builds Item. The scene then uses Item and sets
 * Consumed. On the next Update, the effect is applied outside multiplay, one item is taken from
 * the slot, and Used is set.
 */
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// モバイルアイテム使用画面(cPrefabControllerCommonUIUseMobileItem)の使用の判定.
/// 選んだ枠のアイテムを対象(マルチでは使用ボタン)を押して使うと Item に入り、
/// 場面(フィールド・バトル)がそれを使い終えて Consumed を立てると、効果をかけ枠の数を減らして Used が立つ。
/// </summary>
public class cUseMobileItem {

	private cPrefabControllerCommonUIUseMobileItem m_Owner;

	/// <summary>
	/// With None, getItemUsable returns false for every item, so Situation must be Field or Battle
	/// before anything can be used.
	/// </summary>
	private eUseMobileItemSituation m_Situation = eUseMobileItemSituation.None;
	private cItem m_Item = null;
	private bool m_Consumed = false;
	private bool m_Used = false;
	private int m_Slot = -1;
	/// <summary>
	/// Set from the owner's PressedIndex at the press; it can stay -1 when multiplay is pressed
	/// through the use button without a chosen target.
	/// </summary>
	private int m_Target = -1;
	/// <summary>
	/// Last value sent to SetItemUsable, so the owner is told only on a change; because it starts
	/// false, an unusable first frame sends nothing.
	/// </summary>
	private bool m_Usable = false;

	public cUseMobileItem( cPrefabControllerCommonUIUseMobileItem owner ) {
		m_Owner = owner;
	}

	/// <summary>
	/// 使う場面.
	/// </summary>
	public eUseMobileItemSituation Situation {
		get { return m_Situation; }
		set { m_Situation = value; }
	}

	/// <summary>
	/// 使おうとしているアイテム(場面が使うまで).
	/// </summary>
	public cItem Item {
		get { return m_Item; }
		set { m_Item = value; }
	}

	/// <summary>
	/// 場面が Item を使い終えた.
	/// </summary>
	public bool Consumed {
		get { return m_Consumed; }
		set { m_Consumed = value; }
	}

	/// <summary>
	/// この画面でアイテムを使った.
	/// </summary>
	public bool Used {
		get { return m_Used; }
	}

	/// <summary>
	/// バトルでアイテムを使った.
	/// </summary>
	public bool getUsedOnBattle() {
		return m_Used && m_Situation == eUseMobileItemSituation.Battle;
	}

	public cMobileItemData getMobileItemData( eMobileItem id ) {
		// None returns null without a lookup, so an empty slot counts as having no data.
		if( id == eMobileItem.None ) {
			return null;
		}
		return cGameManager.GetInstance().ParamManager.getMobileItemData( id );
	}

	/// <summary>
	/// 枠のアイテムのデータ.
	/// </summary>
	public cMobileItemData getMobileItemData( int slot ) {
		return getMobileItemData( m_Owner.MobileItemList.getID( slot ) );
	}

	/// <summary>
	/// 今の場面で使えるアイテムか.
	/// </summary>
	public bool getItemUsable( cMobileItemData data ) {
		if( data == null ) {
			return false;
		}
		switch( m_Situation ) {
		case eUseMobileItemSituation.Field:
			return data.getPermission( eItemPermission.UseField );
		case eUseMobileItemSituation.Battle:
			return data.getPermission( eItemPermission.UseBattle );
		default:
			return false;
		}
	}

	/// <summary>
	/// 選んでいる枠のアイテムが HP 回復か.
	/// </summary>
	public bool isHealHpItem() {
		cMobileItemData data = getMobileItemData( m_Owner.Select );
		if( data == null ) {
			return false;
		}
		cCommandActionData action = cGameManager.GetInstance().ParamManager.getCommandActionData( data.getCommandAction() );
		return action != null && action.Icon == eCommandActionIcon.Heal;
	}

	/// <summary>
	/// 毎フレームの判定.
	/// </summary>
	public void Update( bool isMulti ) {
		if( m_Item != null ) {
			if( !m_Consumed ) {
				// 場面が使うのを待つ
				return;
			}
			// 使い終わった: 効果をかけ(マルチは戦闘のコマンドがかける)、枠の数を減らす
			if( !isMulti ) {
				// Reads the slot recorded at the press, not the current selection.
				applyEffect( getMobileItemData( m_Slot ) );
			}
			m_Owner.MobileItemList.consume( m_Slot );
			m_Item = null;
			m_Used = true;
			m_Owner.Refresh();
			m_Owner.SetWaitTime();
			return;
		}

		int slot = m_Owner.Select;
		cMobileItemData data = getMobileItemData( slot );
		// 使えるかを画面に伝える(対象の表示)
		bool usable = getItemUsable( data ) && m_Owner.MobileItemList.getCount( slot ) > 0;
		if( usable != m_Usable ) {
			m_Usable = usable;
			m_Owner.SetItemUsable( usable );
		}
		if( !usable ) {
			return;
		}

		// Outside multiplay, tapping a target (PressedIndex 0 or more) is the press; in multiplay
		// only the use button counts.
		bool press = isMulti ? m_Owner.PressedUse : ( m_Owner.PressedIndex >= 0 );
		if( !press ) {
			return;
		}

		m_Slot = slot;
		m_Target = m_Owner.PressedIndex;
		// Cleared so that a Consumed left true from the last use cannot complete this one on the
		// next frame.
		m_Consumed = false;
		// A count of 1, matching the single consume done when the use completes.
		m_Item = new cItem( eItemCategory.Mobile, (uint)data.ID, 1 );
		// The effect is skipped only for a single-member item with no target pressed, which can
		// happen only through the multiplay use button.
		if( m_Owner.PressedIndex >= 0 || data.Range != eMobileItemEffectRange.PartySingle ) {
			m_Owner.ShowUseEffect( data.Range, m_Owner.PressedIndex );
		}
	}

	/// <summary>
	/// HP 回復の道具: 対象(全体なら生きている全員)の HP を最大の Param % 回復.
	/// </summary>
	private void applyEffect( cMobileItemData data ) {
		cCommandActionData action = cGameManager.GetInstance().ParamManager.getCommandActionData( data.getCommandAction() );
		if( action == null || action.Icon != eCommandActionIcon.Heal ) {
			return;
		}
		cDeck deck = cGameManager.GetInstance().ParamManager.Player.Deck;
		// Walks SlotMax reserve slots of the deck, skipping empty and dead ones.
		for( int i = 0; i < cMobileItemList.SlotMax; i++ ) {
			cSamurai sam = deck.getSamuraiOnReserve( i );
			if( sam != null && !sam.IsDead && ( data.Range == eMobileItemEffectRange.PartyAll || i == m_Target ) ) {
				// Example: HPMax 500 and Param 30 give 500 * 30 / 100 = 150 HP.
				sam.HP += sam.HPMax * action.Param / 100;
			}
		}
	}
}

}
