using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドの補助.
	/// </summary>
	public static class cFieldUtility
	{
		/// <summary>
		/// 鍵の掛かった扉 (配置物 74..77) を開ける道具. 道具表 (eMobileItem) に鍵がない間は None.
		/// </summary>
		public static eMobileItem getLockedGateKey( eFieldObject obj )
		{
			return eMobileItem.None;
		}

		/// <summary>
		/// 鍵の掛かった宝箱 (配置物 33..36) を開ける道具. 道具表 (eMobileItem) に鍵がない間は None.
		/// </summary>
		public static eMobileItem getLockedTreasureKey( eFieldObject obj )
		{
			return eMobileItem.None;
		}

		/// <summary>
		/// クエストで手に入れたレアアイテムを rares に加える.
		/// </summary>
		public static IEnumerator getRareItemList( eQuestDifficulty difficulty, int questID, List<cItem> rares )
		{
			cFieldData fieldData = cGameManager.GetInstance().ParamManager.FieldData;
			if ( fieldData != null && fieldData.ID == questID && fieldData.Difficulty == difficulty ) {
				foreach ( cChest chest in fieldData.getRewardArray() ) {
					if ( chest != null && chest.Rare ) {
						rares.Add( new cItem( chest.Category, chest.ID, chest.Count ) );
					}
				}
			}
			yield break;
		}
	}
}
