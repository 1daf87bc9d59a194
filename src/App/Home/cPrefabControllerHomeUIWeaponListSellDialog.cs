/*
 * Shows a confirmation dialog for selling a list of weapons. Create loads and instantiates the
 * dialog prefab, builds one item thumbnail per weapon, parents them into a grid and starts the
 * thumbnail atlas manager. SetInit then fills in the total sale price and picks a normal or rare
 * confirmation message. Update exposes Yes/No button releases through PressYes and PressNo for the
 * caller to poll, and Release finishes the atlas manager and releases each thumbnail's atlas.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIWeaponListSellDialog : aPrefabController {
#region prefabparam
		//LabelType
		private cMbUIControlIndexer m_Indexer = null;

		//ButtonType
		private cMbUIControlButton m_YesButton = null;
		/// <summary>
		/// Set only on a frame where the Yes button reports Release. It is reset at the start of
		/// each Update that gets past the initialization and playing checks, so it keeps its last
		/// value while those checks return early.
		/// </summary>
		private bool m_PressYes = false;

		private cMbUIControlButton m_NoButton = null;
		private bool m_PressNo = false;
#endregion
		public cPrefabControllerHomeUIWeaponListSellDialog(aSceneController parentScene) : base(parentScene) {}

		public IEnumerator Create(List<cWeapon> list){
			//リソース取得
			var rm = ParentScene.ResourceManager;
			var ab = rm.Load("UI/Home/UIWeaponListSellDialog");
			while(ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);

			//awake処理
			/*
 * サムネイルオブジェクトを取得
 * スクロールエリアコライダーを取得
 * グリッドを作成
 * サムネイル個数分用意
 * サムネイル表示処理を開始
 * 武器情報を反映
 * */

			m_ThumbList = new cPrefabControllerCommonItemThumb[list.Count];
			// m_ThumbList is sized to the weapon count before createArray fills it, so the
			// thumbnails follow the list order.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList, eLayer.UI));

			var collider = m_Indexer.getGameObject("ScrollDrag").GetComponent<BoxCollider>();
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add(m_ThumbList, collider);

			m_Grid = m_Indexer.getComponent<UIGrid>("Grid");

			// Only the first SelectMax (10) thumbnails are added as children and placed under the
			// grid. With 12 weapons, thumbnails 10 and 11 still get a weapon in the loop below but
			// are not parented here.
			for(int i=0;i<SelectMax;i++){
				if(i < m_ThumbList.Length){
					var icon = m_ThumbList[i];
					AddChildPrefabController(icon);
					icon.Object.transform.parent = m_Grid.transform;
				}
			}

			// Waits one frame between parenting the thumbnails and assigning their weapons.
			yield return null;

			for(int i=0;i<m_ThumbList.Length;i++){
				var thumb = (cPrefabControllerCommonItemThumb)m_ThumbList[i];
				thumb.setWeapon(list[i]);
				thumb.setButtonMode(eBtnInputMode.NoInput2);
			}

			StartThumbManager();
		}

		public void StartThumbManager(){
			cGameManager.StartCoroutine(m_ThumbManager.execute());
		}

		public IEnumerator FinishThumbManager(){
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}

		public void ReleaseThumb(){
			for(int i=0;i<m_ThumbList.Length;i++){
				iPrefabControllerCommonThumb icon = m_ThumbList[i];
				icon.releaseAtlas();
			}
		}

		public void Reposition(){
			m_Grid.Reposition();
		}

		public void Release(){
			// Starts finishing the thumbnail manager without waiting for it, then releases every
			// thumbnail's atlas in the same frame.
			cGameManager.StartCoroutine(FinishThumbManager());
			ReleaseThumb();
		}

#region prefab
		public override void Awake() {
			//ラベル取得
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			//ボタン関係取得
			m_YesButton = m_Indexer.getComponent<cMbUIControlButton>("YesButton");
			m_NoButton = m_Indexer.getComponent<cMbUIControlButton>("NoButton");

			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if(IsInitialize == false)
				return;
			if(IsPlaying == true)
				return;
			
			//入力初期化
			m_PressYes = false;
			//ボタン入力取得
			if(m_YesButton.State == eBtnState.Release){
				m_PressYes = true;
			}
			
			//入力初期化
			m_PressNo = false;
			//ボタン入力取得
			if(m_NoButton.State == eBtnState.Release){
				m_PressNo = true;
			}
		}
#endregion

		public void SetInit(List<cWeapon> list){
			int getMoney = 0;
			bool rare = false;
			for(int i=0;i<list.Count;i++){
				getMoney += list[i].SellPrice;
				// Rare is offset by one before comparing, so any weapon whose Rare value is 2 or
				// more switches to the rare message. For example, Rare values 0 and 2 give 1 and
				// 3, and 3 >= 3 sets rare.
				if(((int)list[i].Rare + 1) >= 3){
					rare = true;
				}
			}
			m_Indexer.searchIndexAndSetupComponent<UILabel >("GetMoney",(UILabel text)=>{text.text = getMoney.ToString();});
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Confirm",(UILabel text) => {
				if(rare){
					text.text = string.Format(Text.Get("HomeWeaponListSellConfirmMesRare"));
				}else{
					text.text = string.Format(Text.Get("HomeWeaponListSellConfirmMes"));
				}
			});

			// Reads m_ThumbList, so SetInit has to run after Create has finished.
			for(int i=0;i<m_ThumbList.Length;i++){
				m_ThumbList[i].setThumbScale(0.75f);
			}
			
		}

		public bool PressNo {get {return m_PressNo;}}
		public bool PressYes {get {return m_PressYes;}}

		//thumb
		private UIGrid m_Grid = null;
		private iPrefabControllerCommonThumb[] m_ThumbList = null;
		private cThumbAtlasManager m_ThumbManager = null;

		private const int SelectMax = 10;
	}
}
