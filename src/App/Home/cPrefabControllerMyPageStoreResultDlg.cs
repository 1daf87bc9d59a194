/*
 * Dialog shown after a my-page store purchase. Create builds an optional item thumbnail and the
 * result prefab on the UI_Over layer. Execute fills the message with apply, shows the dialog,
 * plays a kunoichi skill cut-in when the game server reports one, and waits until checkButton sees
 * OK or back. Slot items get a message with the old and new counts taken from cMyPageStoreDialog,
 * and other items get a plain message with the item name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.App.Home.MyPageStore;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// マイページストアでアイテムを購入したあとに表示する.
	/// </summary>
	public class cPrefabControllerMyPageStoreResultDlg : aMyPageStoreDialog
	{
		private cShopItemData m_Data;
		
		/// <summary>
		/// Per instance, reset to None by Execute and set to OK on close; no cancel outcome is ever
		/// set.
		/// </summary>
		private eResult m_Result;
		
		private GameObject m_Type1;
		private GameObject m_Type2;
		private UILabel m_Info1;
		private UILabel m_Info2;
		private GameObject m_ThumbPos;
		
		private Samurai.UI.cMbUIControlButton m_BtnOK;
		
		private cPrefabControllerCommonItemThumb m_ItemThumb;
		
		/// <summary>
		/// Ends Execute's wait; once set, checkButton ignores input.
		/// </summary>
		private bool m_Over;
		
		
		/// <summary>
		/// Private; instances come from NewDlg.
		/// </summary>
		private cPrefabControllerMyPageStoreResultDlg(aSceneController parentScene, cMyPageStoreUtil util)
			:base(parentScene, util)
		{
		}
		
		public override System.Collections.IEnumerator Create(cShopItemData data)
		{
			m_Data = data;
			
			// アイテムのサムネイルを作成する.
			if ( m_Data.ItemCategory != eItemCategory.None ) {
				// The quantity is the base unit plus the extra unit.
				cItem item = new cItem(
					m_Data.ItemCategory, 
					m_Data.ItemID, 
					m_Data.Unit + m_Data.ExtraUnit
					);
				
				m_ItemThumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine(m_ItemThumb.create(eLayer.UI_Over, 1.0f) );
				m_ItemThumb.setItem(item, eItemThumbType.None);
				yield return cGameManager.StartCoroutine(m_ItemThumb.loadAtlas());
				
				// Unlike the confirm dialog, no scale or button mode is applied to this thumbnail.
				m_ItemThumb.setVerySimple();
			}
			
			// 本体を作成する.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMyPageStoreResult", false );
			while(ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
			
			// サムネイル実体化できてないなら。
			if( m_ItemThumb != null ) {
				// サムネイルにオブジェクトの親を設定する.
				m_ItemThumb.Object.transform.parent = m_ThumbPos.gameObject.transform;
				m_ItemThumb.Object.transform.localPosition = Vector3.zero;
			}
		}
		
		public override System.Collections.IEnumerator Execute()
		{
			cGameServer server = ParentScene.ParamManager.GameServer;
			
			m_Over = false;
			m_Result = eResult.None;
			
			
			
			while( !IsInitialize ) yield return null;
			apply();
			Show();
			
			// くの一スキルの割り込み演出.
			if(server.KunoichiSkill != null)
			{
				// The cut-in runs to completion before the wait for OK begins.
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(ParentScene, server.KunoichiSkill,eKunoichiSkill.No004));
			}
			
			
			while(!m_Over) yield return null;
			Hide();
			
			while( IsPlaying ) yield return null;
		}
		
		public static aMyPageStoreDialog NewDlg(aSceneController parent, cMyPageStoreUtil util)
		{
			return new cPrefabControllerMyPageStoreResultDlg(parent, util);
		}
		
		public override eResult Result 
		{
			get 
			{
				return m_Result;
			}
		}
		
		#region system
		
		public override void Awake()
		{
			var indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			m_Type1 = indexer.getGameObject("Type1");
			m_Type2 = indexer.getGameObject("Type2");
			m_Info1 = indexer.getComponent<UILabel>("Info1");
			m_Info2 = indexer.getComponent<UILabel>("Info2");
			m_ThumbPos = indexer.getGameObject("ThumbPos");
			m_BtnOK  = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnOK" );
			
			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// ボタンをチェックするよ.
		/// </summary>
		public override void checkButton()
		{
			// もう押したので帰る.
			if (m_Over) return;
			
			
			// OK? or 戻った？
			if( m_BtnOK.State == eBtnState.Release || BackButton ) {
				// Back also yields OK, so the result is OK either way.
				m_Over = true;
				m_Result = eResult.OK;
				return;
			}
		}
		
		/// <summary>
		/// 表示を切り替える.
		/// </summary>
		private void apply()
		{
			cMyPageStoreUtil util = m_Util;
			
			bool useNormalMessage = true;
			
			// スロット切り替えた場合はメッセージも若干特別.
			if ((util.isSamuraiSlotItem (m_Data)) || (util.isWeaponSlotItem (m_Data))) {
				// Samurai and weapon slot items use Type2 with old and new counts; everything else
				// uses Type1.
				useNormalMessage = false;
			}
			
			// サムネイルが表示してないなら
			if ( m_ItemThumb != null && !m_ItemThumb.IsShow ) {
				m_ItemThumb.Show(0);
			}
			
			if (useNormalMessage) {
				CSTransform.SetSafeActive (m_Type1, true);
				CSTransform.SetSafeActive (m_Type2, false);
				m_Info1.text = string.Format (Text.Get ("HomeMyPageResult"), m_Data.Name);
			} else {
				CSTransform.SetSafeActive( m_Type1, false );
				CSTransform.SetSafeActive( m_Type2, true );
				// The counts are static values on cMyPageStoreDialog and are read as they stand
				// when apply runs.
				m_Info2.text = string.Format( Text.Get( "HomeMyPageResultSlotItem" ), m_Data.Name, cMyPageStoreDialog.OldItemCount, cMyPageStoreDialog.NewItemCount);
			}
		}
		
		#endregion // system
		
	} // class cPrefabControllerMyPageStoreResultDlg
} // namespace Samurai.App.Home
