using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// カジノのドラムアップ画面: ドラムのボタン (上げられる・ロック・選択中) を並べ, 選んだドラムまで
	/// ドラムアップボタンで上げる. PressDrumButton は押されたドラムの番号 (無ければ -1).
	/// </summary>
	public class cPrefabControllerHomeUIFacilityCasinoBoost : aPrefabController
	{
		public const int DrumMax = 5;

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton[] m_DrumButton = new cMbUIControlButton[ DrumMax ];
		private eHomeCasinoDrumButtonState[] m_DrumState = new eHomeCasinoDrumButtonState[ DrumMax ];
		private cMbUIControlButton m_BoostButton;
		/// <summary>
		/// -1 means no drum is selected. Init and the Create/SetUp flow reset it to -1.
		/// </summary>
		private int m_Select = -1;

		public cPrefabControllerHomeUIFacilityCasinoBoost( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityCasinoBoost", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>今のドラムと施設レベルからボタンを作り直す</summary>
		public IEnumerator SetUp() {
			while( !IsInitialize ) {
				yield return null;
			}
			// Init clears the selection first, so the refresh in ApplyDrumUp never shows a stale
			// Select state.
			Init();
			ApplyDrumUp();
		}

		/// <summary>選択を外す</summary>
		public void Init() {
			m_Select = -1;
			UpdateButtons();
		}

		/// <summary>ドラムアップの結果 (今のドラム, 値段, 所持金) を表示に反映する</summary>
		public void ApplyDrumUp() {
			cFacilityCasino casino = GameManager.ParamManager.Casino;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Drum", delegate( UILabel lbl ) {
				lbl.text = casino.Drum.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				lbl.text = casino.DrumUpCost.ToString();
			} );
			UpdateButtons();
		}

		/// <summary>select のドラムを選ぶ</summary>
		public void ChangeDrum( int select ) {
			m_Select = select;
			UpdateButtons();
		}

		private void UpdateButtons() {
			cFacilityCasino casino = GameManager.ParamManager.Casino;
			for( int i = 0; i < DrumMax; i++ ) {
				// The order of the checks matters. Drums below the current Drum are always None,
				// even when selected, and Lock starts only above DrumLimit, so index DrumLimit
				// itself stays selectable. Example: Drum 2 and DrumLimit 3 give 0 and 1 None, 2
				// and 3 Normal or Select, and 4 Lock.
				if( i < casino.Drum ) {
					m_DrumState[ i ] = eHomeCasinoDrumButtonState.None;
				} else if( i > casino.DrumLimit ) {
					m_DrumState[ i ] = eHomeCasinoDrumButtonState.Lock;
				} else if( i == m_Select ) {
					m_DrumState[ i ] = eHomeCasinoDrumButtonState.Select;
				} else {
					m_DrumState[ i ] = eHomeCasinoDrumButtonState.Normal;
				}
				// The object names are 1-based, so index 0 maps to "DrumDown1", "DrumLock1" and
				// "DrumSelect1".
				string n = ( i + 1 ).ToString();
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "DrumDown" + n ), m_DrumState[ i ] == eHomeCasinoDrumButtonState.None );
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "DrumLock" + n ), m_DrumState[ i ] == eHomeCasinoDrumButtonState.Lock );
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "DrumSelect" + n ), m_DrumState[ i ] == eHomeCasinoDrumButtonState.Select );
			}
			if( m_BoostButton != null ) {
				// Boost is enabled only with a selection, a Drum below DrumLimit, and money of at
				// least DrumUpCost. Otherwise the button is blacked out and takes no input.
				bool enable = m_Select >= 0 && casino.Drum < casino.DrumLimit && GameManager.ParamManager.Player.Money >= casino.DrumUpCost;
				m_BoostButton.Mode = enable ? eBtnInputMode.Input : ( eBtnInputMode.InputOff | eBtnInputMode.BlackOut );
			}
		}

		/// <summary>押されたドラムの番号 (無ければ -1). 下がったドラムは押せない</summary>
		public int PressDrumButton() {
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return -1;
			}
			for( int i = 0; i < DrumMax; i++ ) {
				// Lowered (None) drums are skipped, so they never report a press. The lowest index
				// wins when more than one is released.
				if( m_DrumState[ i ] != eHomeCasinoDrumButtonState.None && m_DrumButton[ i ] != null && m_DrumButton[ i ].State == eBtnState.Release ) {
					return i;
				}
			}
			return -1;
		}

		public bool PressBoost() {
			return IsInitialize && !IsPlaying && IsShow && m_Select >= 0 && m_BoostButton != null && m_BoostButton.State == eBtnState.Release;
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			for( int i = 0; i < DrumMax; i++ ) {
				m_DrumButton[ i ] = m_Indexer.getUIController<cMbUIControlButton>( "Drum" + ( i + 1 ).ToString() );
			}
			m_BoostButton = m_Indexer.getUIController<cMbUIControlButton>( "BoostButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
