/*
 * Shows the result after a weapon sale. Create loads and instantiates the dialog prefab, Awake
 * finds the OK button, and Update sets PressOK on the frame the button is released. SetText fills
 * in the player's current money and a result message formatted with the amount gained.
 */
using System.Collections;

using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIWeaponListSellResultDialog : aPrefabController {

#region prefabparam
		//LabelType
		private cMbUIControlIndexer m_Indexer = null;

		//ButtonType
		private cMbUIControlButton m_OKButton = null;
		private bool m_PressOK = false;

#endregion
		public cPrefabControllerHomeUIWeaponListSellResultDialog(aSceneController parentScene) : base(parentScene) {}

		public IEnumerator Create(){
			//リソース取得
			var rm = ParentScene.ResourceManager;
			var ab = rm.Load("UI/Home/UIWeaponListSellResultDialog");
			while(ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}

		#region prefab
		public override void Awake() {
			//ラベル取得
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			
			//ボタン関係取得
			m_OKButton = m_Indexer.getComponent<cMbUIControlButton>("OKButton");
			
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
			m_PressOK = false;
			//ボタン入力取得
			if(m_OKButton.State == eBtnState.Release){
				m_PressOK = true;
			}
		}
#endregion
		public bool PressOK {get {return m_PressOK;}}
		
		public void SetText(int getMoney){
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			// Shows the Money value held by the player parameters at the moment SetText runs, not
			// the getMoney argument.
			m_Indexer.searchIndexAndSetupComponent<UILabel >("Money",(UILabel text)=>{text.text = player.Money.ToString();});
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Result",(UILabel text) => {
				// getMoney is passed as the format argument to the localized result text.
				text.text = string.Format(Text.Get("HomeWeaponListSellResultMes"),getMoney);
			});
			
		}

	}
}
