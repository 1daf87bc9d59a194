/*
 * Shows a paid continue dialog and reports whether the player chose to go on. A caller runs create
 * to load and instantiate the prefab on the chosen layer, then runs execute as a coroutine and
 * reads Result once IsExecuting turns false. Awake binds the labels and buttons, and Start marks
 * initialization done; execute waits for that before it shows the panel. Each round of execute
 * refreshes the labels, waits for a tap, and then leaves, shows a shortage dialog and repeats, or
 * sends continueQuest. A server response other than OK also sends the player back to the choice
 * instead of ending.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Common {

/// <summary>
/// コンティニューの確認("UI/Common/UIContinue"). 石を払って続けるか、あきらめるかを選ぶ。
/// 続けるを選ぶと石が足りればサーバ(continueQuest)で払い、continueCallback を呼んで Result が true。
/// 足りなければ知らせて選び直し。あきらめると Result は false。execute の間 IsExecuting。
/// </summary>
public class cPrefabControllerCommonUIContinue : aPrefabController {

	private const string PrefabPath = "UI/Common/UIContinue";

	public delegate void ContinueCallback();

	/// <summary>
	/// 続けると決まった時の処理.
	/// </summary>
	public ContinueCallback continueCallback = null;

	private bool m_IsTower;
	/// <summary>
	/// Set by both create and execute and cleared only at the end of execute, so a caller that
	/// polls IsExecuting right after create keeps waiting until the player has chosen and the panel
	/// has hidden.
	/// </summary>
	private bool m_IsExecuting = false;
	private bool m_Result = false;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Cost;
	private UILabel m_Gem;
	private cMbUIControlButton m_Yes;
	private cMbUIControlButton m_No;

	public cPrefabControllerCommonUIContinue( aSceneController parentScene, bool isTower ) : base( parentScene ) {
		m_IsTower = isTower;
	}

	/// <summary>
	/// 天守閣(タワー)のコンティニューか.
	/// </summary>
	public bool IsTower {
		get { return m_IsTower; }
	}

	public bool IsExecuting {
		get { return m_IsExecuting; }
	}

	/// <summary>
	/// 続けるか.
	/// </summary>
	public bool Result {
		get { return m_Result; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public IEnumerator create( bool overUI = true ) {
		m_IsExecuting = true;
		// The root for the chosen layer is built first if it is missing, since the prefab is
		// instantiated under that root.
		eLayer layer = overUI ? eLayer.UI_Over : eLayer.UI;
		if( cUtility.GetRoot( layer ) == null ) {
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
		}
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload( false );
	}

	public override void Awake() {
		// Any named part the indexer lacks stays null, which is why execute guards every use of
		// these fields.
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Cost = m_Indexer.getComponent<UILabel>( "Cost" );
		m_Gem = m_Indexer.getComponent<UILabel>( "Gem" );
		m_Yes = m_Indexer.getComponent<cMbUIControlButton>( "YesButton" );
		m_No = m_Indexer.getComponent<cMbUIControlButton>( "NoButton" );

		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
	}

	/// <summary>
	/// 選ばせて、続けるなら払う.
	/// </summary>
	public IEnumerator execute() {
		m_IsExecuting = true;
		m_Result = false;
		// Waits for the instantiated object and for InitializeEnd from Start, so execute may be
		// started before create has finished.
		while( this.Object == null || !this.IsInitialize ) {
			yield return null;
		}

		cGameParamManager pm = cGameManager.GetInstance().ParamManager;
		// The price is read once per execute, while the player's gem count is re-read on every
		// round of the loop below.
		int cost = pm.ManagementData.getGemCost( "ContinueQuest" );

		this.Show( 0.0f );
		while( this.IsPlaying ) {
			yield return null;
		}

		// Each round rewrites both labels and resets both buttons before polling, so a return from
		// the shortage dialog or a failed request starts from a fresh choice.
		while( true ) {
			if( m_Cost != null ) m_Cost.text = cost.ToString();
			if( m_Gem != null ) m_Gem.text = pm.Player.Gem.ToString();
			if( m_Yes != null ) m_Yes.Reset();
			if( m_No != null ) m_No.Reset();

			bool yes = false;
			while( true ) {
				// Yes is checked before No and the back button, so if both register in the same
				// frame the continue path wins.
				if( m_Yes != null && m_Yes.SafeCheckTap() ) {
					yes = true;
					break;
				}
				if( ( m_No != null && m_No.SafeCheckTap() ) || this.BackButton ) {
					break;
				}
				yield return null;
			}
			if( !yes ) {
				break;
			}

			// Checked on the client before any request: with cost 5 and 3 gems the shortage dialog
			// appears and the loop returns to the choice without calling the server.
			if( pm.Player.Gem < cost ) {
				// 石が足りない
				while( !GenericUI.ShowOkDialog( Text.Get( "CommonContinueTitle" ), Text.Get( "CommonContinueGemShortage" ) ) ) {
					yield return null;
				}
				// ShowOkDialog above is retried each frame until it accepts the request; this loop
				// then waits for the player to close the dialog.
				while( GenericUI.IsShowDialog ) {
					yield return null;
				}
				continue;
			}

			GenericUI.ShowConnecting( true );
			yield return cGameManager.StartCoroutine( pm.GameServer.continueQuest( pm.FieldData ) );
			GenericUI.ShowConnecting( false );
			// Only an OK response ends the loop; any other code falls through to the top of the
			// outer loop. The callback runs before Result becomes true.
			if( pm.GameServer.ResponseCode == eApiResponseCode.OK ) {
				if( continueCallback != null ) {
					continueCallback();
				}
				m_Result = true;
				break;
			}
		}

		this.Hide( 0.0f );
		while( this.IsPlaying ) {
			yield return null;
		}
		m_IsExecuting = false;
	}
}

}
