/*
 * Runs the pharmacy screen, where the player picks a mobile item and has it made. Load builds the
 * list of makeable items and creates the header, shopkeeper and goods-list UI. Exec waits for that
 * UI to initialize, fetches the creation counts, then repeatedly runs the coroutine for the
 * current m_Phase. Each phase coroutine sets m_Phase before it returns: Top leads to ItemInfo or
 * Return, and ItemInfo leads to Top, MaterialInfo or Compose, which go back to Top or on to
 * ReEntry. The chosen item is kept in m_Select between ItemInfo and Compose. Return and ReEntry
 * set the next scene name and end the loop, which leads to fade-out, hide and the scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.Sound;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.Network;

namespace Samurai.App.Home{

	// 医務室 (携帯品の製造) のフェーズ制御シーン
	public class cSceneControllerHomePharmacy : aSceneController{

		// 製造できる携帯品のID (cPrefabControllerHomeUIFacilityPharmacy.CreateItem と同じ並び)
		private const int ITEM_MAX = 60;

		/// <summary>
		/// The phase the Exec loop runs on its next pass; each Exec* coroutine sets it before
		/// finishing.
		/// </summary>
		private eHomePharmacyPhase m_Phase;
		private cFacilityPharmacy m_Pharmacy;
		/// <summary>
		/// Filled once in Load; ExecTop indexes it with the value PressGoods returns.
		/// </summary>
		private List<cItem> m_GoodsList = new List<cItem>();
		/// <summary>
		/// Set by ExecTop and read by ExecItemInfo and ExecCompose.
		/// </summary>
		private cItem m_Select = null;
		/// <summary>
		/// Set only by the Return and ReEntry cases and passed to SceneManager.NextScene at the end
		/// of Exec.
		/// </summary>
		private string m_NextScene = "";

		private cPrefabControllerHomeUICommon m_UICommon;
		private cPrefabControllerHomeUIFacilityPharmacy m_UIPharmacy;
		private cPrefabControllerHomeUIFacilityPharmacyChara m_UIChara;

		public IEnumerator ExecTop(){
			m_UICommon.Show();
			m_UIChara.Show();
			m_UIPharmacy.Show();
			m_UIPharmacy.SetActiveGoodsList(true);

			if(GameManager.Notice.Check()){
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			while(!IsDestroy){
				int index = m_UIPharmacy.PressGoods();
				// An index is taken only when it is below both ITEM_MAX and the list count; with
				// 12 goods, index 12 falls through to the back-button check.
				if(index < ITEM_MAX && index < m_GoodsList.Count){
					m_Select = m_GoodsList[index];
					m_Phase = eHomePharmacyPhase.ItemInfo;
					break;
				}else if(m_UIPharmacy.BackButton && !GenericUI.IsShowDialog){
					m_Phase = eHomePharmacyPhase.Return;
					break;
				}
				yield return null;
			}
		}

		// 製造する携帯品の確認
		public IEnumerator ExecItemInfo(){
			cMobileItemData data = m_Select.MobileItem;
			int cost = m_Pharmacy.getCost(data.ID);

			bool yes = false;
			// The callback only stores the answer; it is read after the wait loop below sees the
			// dialog close.
			dYesNoDialogSubmitProcess callback = delegate(bool a){
				yes = a;
			};
			GenericUI.ShowYesNoDialog(data.Name,
			                          string.Format(Text.Get("HomePharmacyComposeConfirm"), data.Name, cost, data.Flavor),
			                          callback, 3);
			while(GenericUI.IsShowDialog){
				yield return null;
			}

			if(!yes){
				m_Phase = eHomePharmacyPhase.Top;
			}else if(!data.Materials.check() || ParamManager.Player.Money < cost){
				m_Phase = eHomePharmacyPhase.MaterialInfo;
			}else{
				m_Phase = eHomePharmacyPhase.Compose;
			}
		}

		// 素材 (またはお金) が足りない
		public IEnumerator ExecMaterialInfo(){
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomePharmacyShortage"));
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			m_Phase = eHomePharmacyPhase.Top;
		}

		// 製造
		public IEnumerator ExecCompose(){
			cGameServer server = ParamManager.GameServer;
			cMobileItemData data = m_Select.MobileItem;

			GenericUI.ShowLoading(true);
			// The result is read from server.ResponseCode after the coroutine completes.
			yield return cGameManager.StartCoroutine(server.createMobileItem(m_Pharmacy, data.ID));
			GenericUI.ShowLoading(false);

			// A failed creation shows a notice and reloads this scene through ReEntry.
			if(server.ResponseCode != eApiResponseCode.OK){
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeFacilityNewArrival2"));
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				m_Phase = eHomePharmacyPhase.ReEntry;
				yield break;
			}

			// On success the header money and the list cells are refreshed before the result
			// dialog opens.
			SoundManager.PlaySE("se009");
			m_UICommon.UpdateShowMoney();
			m_UIPharmacy.UpdateCellItem();

			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), string.Format(Text.Get("HomePharmacyComposeResult"), data.Name));
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			m_Phase = eHomePharmacyPhase.Top;
		}

		// 初期化の前処理
		public override void Awake(){
			base.Awake();
		}

		// // 初期化の各フレーム毎の処理
		public override void Update(){
			// The base per-frame update runs only once ExecWait is true.
			if(!ExecWait){
				return;
			}
			base.Update();
		}

		// 初期化
		public override IEnumerator Load(){
			// ローディング開始
			GenericUI.ShowLoading(true);
			while(!LoadWait){
				yield return null;
			}

			// The UI_Over root is created only when it does not exist yet.
			if(cUtility.GetRoot(eLayer.UI_Over) == null){
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			}

			// 製造できる携帯品 (リストと同じ条件)
			for(int i = 1; i < ITEM_MAX + 1; ++i){
				// IDs run from 1 through 60 inclusive, and only items that pass the Antiquary
				// permission are kept, so list indices need not equal ID-1: if ID 3 fails, ID 4
				// sits at index 2.
				cItem item = new cItem(eItemCategory.Mobile, (uint)i);
				if(item.MobileItem.getPermission(eItemPermission.Antiquary)){
					m_GoodsList.Add(item);
				}
			}

			// ヘッダー
			m_UICommon = new cPrefabControllerHomeUICommon(this);
			m_UICommon.setTitle(cPrefabControllerHomeUICommon.eTitle.Town);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());

			// 店主
			m_UIChara = new cPrefabControllerHomeUIFacilityPharmacyChara(this);
			yield return cGameManager.StartCoroutine(m_UIChara.Create());

			// 商品リスト
			m_UIPharmacy = new cPrefabControllerHomeUIFacilityPharmacy(this);
			yield return cGameManager.StartCoroutine(m_UIPharmacy.Create());
			// The item cells are created after the list prefab itself.
			yield return cGameManager.StartCoroutine(m_UIPharmacy.CreateItem());

			if(GenericUI.IsNotExistGenericMenu){
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			// ローディング終了
			GenericUI.ShowLoading(false);

			LoadEnd();
		}

		// 初期化
		public override IEnumerator Exec(){
			while(!ExecWait){
				yield return null;
			}

			// 各PrefabController初期化待機
			while(!m_UICommon.IsInitialize){
				yield return null;
			}
			while(!m_UIChara.IsInitialize){
				yield return null;
			}
			while(!m_UIPharmacy.IsInitialize){
				yield return null;
			}

			// m_Pharmacy is first set here, not in Load, and every phase coroutine relies on it.
			m_Pharmacy = GameManager.ParamManager.Pharmacy;
			// The creation counts are fetched from the server before the first phase runs.
			yield return cGameManager.StartCoroutine(ParamManager.GameServer.getMobileItemCreateCount(m_Pharmacy));

			m_NextScene = "";
			m_UICommon.Show();
			m_UIChara.Show();
			m_UIPharmacy.Show();
			m_UIPharmacy.RepositionItem();

			m_Phase = eHomePharmacyPhase.Top;

			bool end = false;

			// IsFirstShowWait returns false in this class, so this loop does not wait.
			while(IsFirstShowWait()){
				yield return null;
			}

			GenericUI.FadeIn();
			// Each pass runs one phase coroutine to completion and then yields a frame; an unknown
			// phase falls back to Top.
			while(!IsDestroy){
				switch(m_Phase){
				case eHomePharmacyPhase.Top :
					yield return cGameManager.StartCoroutine(ExecTop());
					break;
				case eHomePharmacyPhase.ItemInfo :
					yield return cGameManager.StartCoroutine(ExecItemInfo());
					break;
				case eHomePharmacyPhase.MaterialInfo :
					yield return cGameManager.StartCoroutine(ExecMaterialInfo());
					break;
				case eHomePharmacyPhase.Compose :
					yield return cGameManager.StartCoroutine(ExecCompose());
					break;
				case eHomePharmacyPhase.Return :
					m_NextScene = "HomeMain";
					end = true;
					break;
				case eHomePharmacyPhase.ReEntry :
					// ReEntry reloads this same scene to refresh the counts after a failure.
					m_NextScene = "HomePharmacy";
					end = true;
					break;
				default :
					m_Phase = eHomePharmacyPhase.Top;
					break;
				}
				// end is set only by the Return and ReEntry cases.
				if(end){
					break;
				}
				yield return null;
			}

			GenericUI.FadeOut();
			while(GenericUI.IsFadePlaying){
				yield return null;
			}

			// The thumbnail atlas is released before the UI is hidden and the scene changes.
			m_UIPharmacy.ReleaseThumbAtlas();
			m_UICommon.Hide();
			m_UIChara.Hide();
			m_UIPharmacy.Hide();

			while(IsLastHideWait()){
				yield return null;
			}

			SceneManager.NextScene(m_NextScene);
		}

		protected override bool IsFirstShowWait() {
			return false;
		}

		protected override bool IsLastHideWait() {
			return false;
		}
	}
}
