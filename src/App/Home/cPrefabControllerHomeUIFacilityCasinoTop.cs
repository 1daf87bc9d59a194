using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// カジノのトップ: 遊ぶ・投資・ドラムアップのボタンと, 一回の値段と施設レベルの表示.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityCasinoTop : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_GameButton;
		private bool m_PressGame;
		private cMbUIControlButton m_InvestButton;
		private bool m_PressInvest;
		private cMbUIControlButton m_BoostButton;
		private bool m_PressBoost;

		public cPrefabControllerHomeUIFacilityCasinoTop( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityCasinoTop", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// Uses the UI layer, while the casino dialogs use UI_Over and draw above this screen.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		public bool PressGame() {
			return m_PressGame;
		}
		public bool PressInvest() {
			return m_PressInvest;
		}
		public bool PressBoost() {
			return m_PressBoost;
		}

		/// <summary>値段・レベルの表示を今の状態にする</summary>
		public void SetUp() {
			cFacilityCasino casino = GameManager.ParamManager.Casino;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				lbl.text = casino.Cost.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Level", delegate( UILabel lbl ) {
				lbl.text = casino.Level.ToString();
			} );
		}

		private static bool isRelease( cMbUIControlButton button ) {
			// Inactive buttons are ignored even if their state reads Release.
			return button != null && button.gameObject.activeInHierarchy && button.State == eBtnState.Release;
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_GameButton = m_Indexer.getUIController<cMbUIControlButton>( "GameButton" );
			m_InvestButton = m_Indexer.getUIController<cMbUIControlButton>( "InvestButton" );
			m_BoostButton = m_Indexer.getUIController<cMbUIControlButton>( "BoostButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// These flags are valid only for the frame of the release. There is no back-key
			// handling here; the common part handles that.
			m_PressGame = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_GameButton ) );
			m_PressInvest = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_InvestButton ) );
			m_PressBoost = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_BoostButton ) );
		}
	}
}
