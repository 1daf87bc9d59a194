/*
 * Shows tutorial explanations from the tutorial table in a panel that exists only for one showing.
 * The two static execute overloads choose the data, and run builds a new instance, loads the
 * prefab and atlases, pages through the content and then destroys the instance. Part tutorials are
 * checked against, and marked in, the table's seen flag; first tutorials have no flag and depend
 * only on the data existing and being open. Each page waits in WaitNext for the next button or
 * back, and the panel is shown once, on the first page that has content.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// チュートリアルの説明画面("UI/Common/UITutorial", UI_Over).
/// execute がマスタ(cTutorialTable)の説明を1ページずつ出し、次へボタンで進め、最後に閉じる。
/// 部分チュートリアルは一度見ると端末に見た印が付き、二度目からは出ない。
/// </summary>
public class cPrefabControllerCommonUITutorial : aPrefabController {

	private const string PrefabPath = "UI/Common/UITutorial";
	/// <summary>
	/// Page indexes 0..7 are probed; pages for which getPage is false are skipped, so the content
	/// may have gaps.
	/// </summary>
	private const int PageMax = 8;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Title;
	private UILabel m_Message;
	private UILabel m_Text;
	private UISprite m_Image;
	private cMbUIControlButton m_NextButton;

	public cPrefabControllerCommonUITutorial( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// その部分チュートリアルを見たか.
	/// </summary>
	public static bool checkPartTutorialFlag( ePartTutorial id ) {
		return cGameManager.GetInstance().ParamManager.TutorialTable.getPartTutorialFlag( id );
	}

	/// <summary>
	/// 部分チュートリアルを出す(見たことがあれば出さない).
	/// </summary>
	public static IEnumerator execute( aSceneController scene, ePartTutorial id ) {
		cTutorialTable table = cGameManager.GetInstance().ParamManager.TutorialTable;
		if( table.getPartTutorialFlag( id ) ) {
			yield break;
		}
		cTutorialData data = table.getPartTutorialData( id );
		if( data != null && data.IsOpen ) {
			yield return cGameManager.StartCoroutine( run( scene, data ) );
		}
		// The seen flag is set even when the data is missing or closed, so a later call with this
		// id returns at the check above without looking the data up again.
		table.setPartTutorialFlag( id );
	}

	/// <summary>
	/// 初回チュートリアルの説明を出す.
	/// </summary>
	public static IEnumerator execute( aSceneController scene, eFirstTutorial id ) {
		// First tutorials keep no seen flag, so the explanation is shown on every call while its
		// data is open.
		cTutorialData data = cGameManager.GetInstance().ParamManager.TutorialTable.getFirstTutorialData( id );
		if( data == null || !data.IsOpen ) {
			yield break;
		}
		yield return cGameManager.StartCoroutine( run( scene, data ) );
	}

	/// <summary>
	/// Creates its own controller instance rather than using an existing one, and destroys it at
	/// the end, so each call builds and tears down the panel.
	/// </summary>
	private static IEnumerator run( aSceneController scene, cTutorialData data ) {
		if( cUtility.GetRoot( eLayer.UI_Over ) == null ) {
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
		}

		cResourceManager rm = scene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		cPrefabControllerCommonUITutorial ui = new cPrefabControllerCommonUITutorial( scene );
		rm.InstantiatePrefabUI( ab.Object, ui, eLayer.UI_Over );
		ab.Unload( false );

		// Atlases are loaded before waiting for initialization and are released only after the
		// panel is destroyed at the end.
		yield return cGameManager.StartCoroutine( data.loadAtlas() );
		while( !ui.IsInitialize ) {
			yield return null;
		}

		ui.SetTitle( data.getTitle(), data.getMessage() );
		string voice = data.getVoice();
		// The voice plays only when the data names one and the scene has a SoundManager; otherwise
		// the tutorial runs silently.
		if( voice != null && scene.SoundManager != null ) {
			scene.SoundManager.PlayVoice( voice );
		}

		bool shown = false;
		for( int page = 0; page < PageMax; page++ ) {
			if( !data.getPage( page ) ) {
				continue;
			}
			ui.SetPage( data.getText( page ), data.getAtlas( page ) );
			// Only the first page with content shows the panel and waits for its animation; later
			// pages just replace text and image. With pages 1 and 4 present, the panel opens on
			// page 1 and page 4 reuses it.
			if( !shown ) {
				ui.Show( 0.0f );
				shown = true;
				while( ui.IsPlaying ) {
					yield return null;
				}
			}
			yield return cGameManager.StartCoroutine( ui.WaitNext() );
		}
		// SetPage(null, null) hides the text and the image, and one WaitNext still runs, so the
		// player must dismiss a title-only panel.
		if( !shown ) {
			// ページのない説明は見出しだけを出す
			ui.SetPage( null, null );
			ui.Show( 0.0f );
			while( ui.IsPlaying ) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine( ui.WaitNext() );
		}

		ui.Hide( 0.0f );
		while( ui.IsPlaying ) {
			yield return null;
		}
		ui.Destroy( true );
		data.releaseAtlas();
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Title = m_Indexer.getComponent<UILabel>( "Title" );
		m_Message = m_Indexer.getComponent<UILabel>( "Message" );
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );
		m_Image = m_Indexer.getComponent<UISprite>( "Image" );
		m_NextButton = m_Indexer.getComponent<cMbUIControlButton>( "NextButton" );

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

	private void SetTitle( string title, string message ) {
		if( m_Title != null ) m_Title.text = title;
		if( m_Message != null ) {
			// A null message hides the label and leaves its text empty.
			CSTransform.SetSafeActive( m_Message.gameObject, message != null );
			m_Message.text = message ?? string.Empty;
		}
	}

	private void SetPage( string text, UIAtlas atlas ) {
		if( m_Text != null ) {
			CSTransform.SetSafeActive( m_Text.gameObject, text != null );
			m_Text.text = text ?? string.Empty;
		}
		if( m_Image != null ) {
			// The image is active only when the page has an atlas, and then the sprite named
			// "image" is taken from it; with no atlas the sprite name is left as it was.
			CSTransform.SetSafeActive( m_Image.gameObject, atlas != null );
			m_Image.atlas = atlas;
			if( atlas != null ) {
				m_Image.spriteName = "image";
			}
		}
	}

	/// <summary>
	/// 次へ(または戻る)が押されるまで待つ.
	/// </summary>
	private IEnumerator WaitNext() {
		if( m_NextButton != null ) {
			// The button is reset and one frame passes before polling, so checking starts on the
			// frame after the reset.
			m_NextButton.Reset();
		}
		yield return null;
		while( true ) {
			if( ( m_NextButton != null && m_NextButton.SafeCheckTap() ) || this.BackButton ) {
				break;
			}
			yield return null;
		}
	}
}

}
