/*
 * Shows the multiplayer continue choice and reports the outcome in Result. create loads and
 * instantiates the prefab, and execute shows the panel and waits for a choice. The item count is
 * read from the player only once, when execute starts; it fills the label and grays out the Yes
 * button when it is zero. No server call is made and no busy flag is kept, so a caller waits for
 * the execute coroutine itself to end before reading Result.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// マルチプレイのコンティニューの確認("UI/Common/UIContinueMulti").
/// コンティニューアイテムを持っていれば続けるを選べる(Result が true)。あきらめると false。
/// アイテムの消費はバトルがサーバに知らせて行う。
/// </summary>
public class cPrefabControllerCommonUIContinueMulti : aPrefabController {

	private const string PrefabPath = "UI/Common/UIContinueMulti";

	private bool m_Result = false;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Count;
	private cMbUIControlButton m_Yes;
	private cMbUIControlButton m_No;

	public cPrefabControllerCommonUIContinueMulti( aSceneController parentScene ) : base( parentScene ) {}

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
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Count = m_Indexer.getComponent<UILabel>( "Count" );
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
	/// 選ばせる.
	/// </summary>
	public IEnumerator execute() {
		// Result is reset first, so a second execute on the same instance starts from false.
		m_Result = false;
		while( !this.IsInitialize ) {
			yield return null;
		}

		cPlayer player = cGameManager.GetInstance().ParamManager.Player;
		int count = player.MultiPlayContinueItem;
		if( m_Count != null ) m_Count.text = count.ToString();
		if( m_Yes != null ) {
			// At count 0 the button is put in Grayout, and the tap check below also requires count
			// > 0, so only No or the back button can end the loop.
			m_Yes.Mode = ( count > 0 ) ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
			m_Yes.Reset();
		}
		if( m_No != null ) m_No.Reset();

		this.Show( 0.0f );
		while( this.IsPlaying ) {
			yield return null;
		}

		// The count is not re-read while waiting, so a change to the player's items during the
		// dialog does not enable or disable Yes.
		while( true ) {
			if( count > 0 && m_Yes != null && m_Yes.SafeCheckTap() ) {
				m_Result = true;
				break;
			}
			if( ( m_No != null && m_No.SafeCheckTap() ) || this.BackButton ) {
				break;
			}
			yield return null;
		}

		// The hide animation is awaited before the coroutine ends, so Result is final once execute
		// completes.
		this.Hide( 0.0f );
		while( this.IsPlaying ) {
			yield return null;
		}
	}
}

}
