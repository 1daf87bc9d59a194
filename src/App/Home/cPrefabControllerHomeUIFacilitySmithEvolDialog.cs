/*
 * Asks the player to confirm evolving a weapon, showing before and after stats, the cost and the
 * money held. execute is a coroutine the caller yields on. It waits for initialization, fills the
 * labels, shows the dialog and waits until Update records a decision. It then hides the dialog and
 * waits for the hide to finish, after which DlgResult tells whether yes was chosen.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 鍛冶屋の進化の確認ダイアログ: 進化前と進化後の武器 (名前, レベル, 攻撃), 費用と所持金.
	/// はいで DlgResult が true (費用か素材が足りなければはいは押せない).
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithEvolDialog : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_YesButton;
		private cMbUIControlButton	m_NoButton;
		private bool				m_Result;
		/// <summary>
		/// Set once per execute by Update, which stops reading the buttons after that.
		/// </summary>
		private bool				m_Decided;
		/// <summary>
		/// Yes is accepted only when the player has both the money and the evolution materials.
		/// </summary>
		private bool				m_Enable;

		public cPrefabControllerHomeUIFacilitySmithEvolDialog( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithEvolDialog", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>baseWeapon の進化を確認し, はい・いいえを待つ</summary>
		public IEnumerator execute( cWeapon baseWeapon ) {
			while( !IsInitialize ) {
				yield return null;
			}
			cFacilitySmith smith = ParamManager.Smith;
			cWeapon after;
			// after receives the evolved weapon computed from baseWeapon; SetWeapon skips a null
			// result.
			smith.calcWeaponEvoltion( baseWeapon, out after );
			int cost = smith.GetEvolutionCost( baseWeapon );
			int money = ParamManager.Player.Money;
			// e.g. a cost of 5000 with 4000 money disables yes even when the materials are
			// present.
			m_Enable = money >= cost && smith.CheckEvolMaterials( baseWeapon );
			SetWeapon( "Before", baseWeapon );
			SetWeapon( "After", after );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				// A cost above the money is formatted with SmithTextPink; an affordable cost is
				// shown as plain digits.
				lbl.text = ( cost > money ) ? string.Format( Text.Get( "SmithTextPink" ), cost ) : cost.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", delegate( UILabel lbl ) {
				lbl.text = money.ToString();
			} );
			if( m_YesButton != null ) {
				// Update checks m_Enable again on its own, so yes cannot pass when disabled
				// whatever the button mode.
				m_YesButton.Mode = m_Enable ? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;
			}
			// Reset before Show so that a result from an earlier call is not reused.
			m_Result = false;
			m_Decided = false;
			Show( 0.0f );
			while( !m_Decided ) {
				yield return null;
			}
			// Hides the dialog and waits out the hide before returning, so the caller resumes with
			// the dialog gone.
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
		}

		private void SetWeapon( string prefix, cWeapon w ) {
			// A null weapon leaves that side's labels as they were.
			if( w == null ) {
				return;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, prefix + "Name", delegate( UILabel lbl ) {
				lbl.text = w.Data.Name;
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, prefix + "Level", delegate( UILabel lbl ) {
				lbl.text = w.Level.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, prefix + "Atk", delegate( UILabel lbl ) {
				lbl.text = w.Atk.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, prefix + "MAtk", delegate( UILabel lbl ) {
				lbl.text = w.MAtk.ToString();
			} );
		}

		/// <summary>はいが押された</summary>
		public bool DlgResult {
			get { return m_Result; }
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
			// Once decided, input is ignored until the next execute clears m_Decided.
			if( !IsInitialize || IsPlaying || !IsShow || m_Decided ) {
				return;
			}
			// Yes is checked before no, so if both are released in the same frame the result is
			// true.
			if( m_Enable && m_YesButton != null && m_YesButton.State == eBtnState.Release ) {
				m_Result = true;
				m_Decided = true;
			} else if( ( m_NoButton != null && m_NoButton.State == eBtnState.Release ) || BackButton ) {
				m_Result = false;
				m_Decided = true;
			}
		}
	}
}
