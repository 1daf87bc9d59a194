/*
 * Runs the town facility investment yes/no dialog. Create loads the prefab and attaches it to this
 * controller. Setup fills in the level, the cost and the player's money, and decides whether Yes
 * can be pressed. Update records button releases each frame, and callers read them through
 * PressYes and PressNo.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 城下町の設備投資ダイアログ: 施設の今のレベル, 次のレベルまでの投資額と所持金を見せる.
	/// はい (投資額が払えて最高レベルでないときだけ押せる) / いいえ.
	/// </summary>
	public class cPrefabControllerHomeUITownInvestDlg : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_YesButton;
		private cMbUIControlButton	m_NoButton;
		private bool				m_PressYes;
		private bool				m_PressNo;

		public cPrefabControllerHomeUITownInvestDlg( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UITownInvestDlg", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>facility の投資内容を表示する</summary>
		public void Setup( cFacilityBase facility ) {
			// Clears the press flags so a press left over from an earlier showing is not read
			// again.
			m_PressYes = m_PressNo = false;
			int cost = facility.getNextLevelAmount();
			int money = GameManager.ParamManager.Player.Money;
			bool max = facility.IsLevelMax;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Level", delegate( UILabel lbl ) {
				lbl.text = facility.Level.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				lbl.text = cost.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", delegate( UILabel lbl ) {
				lbl.text = money.ToString();
			} );
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "LevelMax" ), max );
			// The shortage mark shows only below max level when money is short. For example, cost
			// 500 with money 300 shows the shortage and turns Yes off and blacks it out.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Shortage" ), !max && money < cost );
			if( m_YesButton != null ) {
				m_YesButton.Mode = ( !max && money >= cost ) ? eBtnInputMode.Input : ( eBtnInputMode.InputOff | eBtnInputMode.BlackOut );
			}
		}

		public bool PressYes {
			get { return m_PressYes; }
		}

		/// <summary>いいえ (端末の戻るを含む)</summary>
		public bool PressNo {
			// The device back button counts as No only while the dialog is shown and not
			// animating.
			get { return m_PressNo || ( IsShow && !IsPlaying && BackButton ); }
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_YesButton	= m_Indexer.getUIController<cMbUIControlButton>( "YesButton" );
			m_NoButton	= m_Indexer.getUIController<cMbUIControlButton>( "NoButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// While the dialog is not initialized or is animating, the last press flags are kept
			// rather than cleared.
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			m_PressYes = m_YesButton != null && m_YesButton.State == eBtnState.Release;
			m_PressNo = m_NoButton != null && m_NoButton.State == eBtnState.Release;
		}
	}
}
