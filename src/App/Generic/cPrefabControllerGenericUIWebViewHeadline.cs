using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Generic {

/// <summary>
/// お知らせ(Web ページ)の見出し枠.
/// Open で枠を出して URL の Web ビューを開き、Execute は Web ビューが閉じられるまで回る
/// (閉じるボタン、戻るボタン、または IsWebViewOpen = false)。Close で Web ビューと枠を閉じる。
/// </summary>
public class cPrefabControllerGenericUIWebViewHeadline : aPrefabController {

	/// <summary>
	/// Web ビューの上下の余白(枠の見出しと閉じるボタンの分).
	/// </summary>
	private const int MarginTop = 120;
	private const int MarginBottom = 120;

	private cMbUIControlIndexer m_Indexer;
	private cMbUIControlButton m_CloseButton;

	private string m_URL = string.Empty;
	private eHeadline m_Headline = eHeadline.DataDownload;
	private int m_InfomationID = 0;
	private bool m_IsWebViewOpen = false;
	private bool m_Executing = false;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericUIWebViewHeadline( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 開くページ.
	/// </summary>
	public string URL {
		get { return m_URL; }
		set { m_URL = value; }
	}

	/// <summary>
	/// どこから開いたか.
	/// </summary>
	public eHeadline Headline {
		get { return m_Headline; }
	}

	/// <summary>
	/// Web ビューが開いているか(false にすると Execute が Web ビューを閉じて終わる).
	/// </summary>
	public bool IsWebViewOpen {
		get { return m_IsWebViewOpen; }
		set { m_IsWebViewOpen = value; }
	}

	/// <summary>
	/// Execute 中.
	/// </summary>
	public bool Executing {
		get { return m_Executing; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="headline">どこから開いたか</param>
	/// <param name="id">開くお知らせの ID(0 なら一覧)</param>
	public IEnumerator Create( eHeadline headline, int id = 0 ) {
		m_Headline = headline;
		m_InfomationID = id;

		if( cUtility.GetRoot( eLayer.UI_Over ) == null ) {
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
		}

		var resMng = this.ParentScene.ResourceManager;
		var asset = resMng.Load( "UI/Generic/UIWebViewHeadline", false );
		while( asset.IsLoading ) yield return null;
		resMng.InstantiatePrefabUI( asset.Object, this, eLayer.UI_Over );
		asset.Unload( false );
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
	}

	/// <summary>
	/// 枠を出して Web ビューを開く.
	/// </summary>
	public void Open() {
		this.Show( 0.0f );

		string url = m_URL;
		if( m_InfomationID > 0 ) {
			url += ( url.IndexOf( '?' ) < 0 ? "?" : "&" ) + "id=" + m_InfomationID;
		}
		cNetworkManager.OpenWebView( url, false, false, MarginTop, 0, MarginBottom, 0 );
		m_IsWebViewOpen = true;
		if( m_CloseButton != null ) {
			m_CloseButton.Reset();
		}
	}

	/// <summary>
	/// Web ビューが閉じられるまで待つ.
	/// </summary>
	public IEnumerator Execute() {
		m_Executing = true;

		while( m_IsWebViewOpen ) {
			if( ( m_CloseButton != null && m_CloseButton.SafeCheckTap() ) || this.BackButton ) {
				m_IsWebViewOpen = false;
				break;
			}
			yield return null;
		}
		cNetworkManager.CloseWebView();

		m_Executing = false;
	}

	/// <summary>
	/// Web ビューと枠を閉じる.
	/// </summary>
	public void Close() {
		if( m_IsWebViewOpen ) {
			m_IsWebViewOpen = false;
			cNetworkManager.CloseWebView();
		}
		this.Hide( 0.0f );
	}
}

}
