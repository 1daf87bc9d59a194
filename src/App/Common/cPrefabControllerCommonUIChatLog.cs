/*
 * Keeps the chat log as a scrolling list of rows, each copied from a hidden template under a grid.
 * SetText and AddText both build a row through AddItem. SetText also lays out the grid and resets
 * the scroll, while AddText leaves that to a later RepositionItem call. Stamp rows load their
 * picture in a coroutine and keep the stamp in m_Stamps until ReleaseAtlas releases them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// マルチプレイのチャットのログ. "UI/Common/UIChatLog"。
/// 1件ずつ "Item" の見本を複製して "Grid" に並べる(名前、時刻、本文またはスタンプ、くノ一の顔、自分の発言か)。
/// AddText はログを閉じている間に溜め、SetText は開いている間に足す。RepositionItem で並べ直す。
/// </summary>
public class cPrefabControllerCommonUIChatLog : aPrefabController {

	private const string PrefabPath = "UI/Common/UIChatLog";

	/// <summary>
	/// 残すログの数.
	/// </summary>
	private const int LogMax = 50;

	private cMbUIControlIndexer m_Indexer;
	private UIScrollView m_ScrollView;
	private UIGrid m_Grid;
	private GameObject m_Template;

	private List<GameObject> m_Items = new List<GameObject>();
	/// <summary>
	/// Holds every stamp loaded since the last ReleaseAtlas, including stamps whose rows were
	/// dropped by the LogMax limit.
	/// </summary>
	private List<cChatStamp> m_Stamps = new List<cChatStamp>();

	public cPrefabControllerCommonUIChatLog( aSceneController parentScene ) : base( parentScene ) {}

	public IEnumerator Create( bool isBattle ) {
		eLayer layer = isBattle ? eLayer.UI_Over : eLayer.UI;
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
		m_ScrollView = m_Indexer.getComponent<UIScrollView>( "ScrollView" );
		m_Grid = m_Indexer.getComponent<UIGrid>( "Grid" );
		m_Template = m_Indexer.getGameObject( "Item" );
		// The template is hidden so it does not show as a row itself; AddItem switches each copy
		// on.
		CSTransform.SetSafeActive( m_Template, false );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
	}

	/// <summary>
	/// ログを開いている時の1件.
	/// </summary>
	public void SetText( bool isStamp, string message, DateTime time, string name, bool isMine, eKunoichi kunoichi ) {
		AddItem( isStamp, message, time, name, isMine, kunoichi );
		RepositionItem();
	}

	/// <summary>
	/// ログを閉じている時の1件(並べ直しは開いた時).
	/// </summary>
	public void AddText( bool isStamp, string message, DateTime time, string name, bool isMine, eKunoichi kunoichi ) {
		AddItem( isStamp, message, time, name, isMine, kunoichi );
	}

	public void RepositionItem() {
		if( m_Grid != null ) {
			m_Grid.Reposition();
		}
		if( m_ScrollView != null ) {
			m_ScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// スタンプの画像を手放す.
	/// </summary>
	public void ReleaseAtlas() {
		foreach( cChatStamp stamp in m_Stamps ) {
			stamp.releaseAtlas();
		}
		m_Stamps.Clear();
	}

	private void AddItem( bool isStamp, string message, DateTime time, string name, bool isMine, eKunoichi kunoichi ) {
		// Without a template or grid nothing is added and the log stays as it is.
		if( m_Template == null || m_Grid == null ) {
			return;
		}
		GameObject item = GameObject.Instantiate( m_Template ) as GameObject;
		CSTransform.SetParentNoChangeLocalTransform( item, m_Grid.gameObject, true );
		// Named by the count before adding, so the fourth row gets "003".
		item.name = m_Items.Count.ToString( "000" );
		CSTransform.SetSafeActive( item, true );

		SetLabel( item, "Name", name );
		// Short time in the current culture's format.
		SetLabel( item, "Time", time.ToShortTimeString() );
		// For a stamp the message holds the stamp number, so the text label is left empty.
		SetLabel( item, "Text", isStamp ? string.Empty : message );
		SetActive( item, "Mine", isMine );
		SetActive( item, "Other", !isMine );

		UISprite face = Find<UISprite>( item, "Face" );
		if( face != null ) {
			cKunoichiData data = cGameManager.GetInstance().ParamManager.getKunoichiData( kunoichi );
			// Without data for the kunoichi the face gets no atlas and shows nothing.
			face.atlas = ( data != null ) ? data.getThumbAtlas() : null;
			face.spriteName = "thumbnail";
		}

		UISprite stampSprite = Find<UISprite>( item, "Stamp" );
		if( stampSprite != null ) {
			CSTransform.SetSafeActive( stampSprite.gameObject, isStamp );
			int id;
			// A stamp message that is not a number leaves the stamp sprite shown but with no
			// picture loaded.
			if( isStamp && int.TryParse( message, out id ) ) {
				cChatStamp stamp = new cChatStamp( id );
				m_Stamps.Add( stamp );
				cGameManager.StartCoroutine( LoadStamp( stamp, stampSprite ) );
			}
		}

		m_Items.Add( item );
		// When a 51st row is added the oldest row is destroyed, so at most 50 remain.
		if( m_Items.Count > LogMax ) {
			GameObject.Destroy( m_Items[ 0 ] );
			m_Items.RemoveAt( 0 );
		}
	}

	private IEnumerator LoadStamp( cChatStamp stamp, UISprite sprite ) {
		yield return cGameManager.StartCoroutine( stamp.loadAtlas() );
		// The row may have been destroyed while loading, for example dropped by the limit. Unity's
		// null check then skips setting it.
		if( sprite != null ) {
			sprite.atlas = stamp.getAtlas();
			sprite.spriteName = stamp.Name;
		}
	}

	private static T Find<T>( GameObject item, string path ) where T : Component {
		Transform t = item.transform.Find( path );
		return ( t != null ) ? t.GetComponent<T>() : null;
	}

	private static void SetLabel( GameObject item, string path, string text ) {
		UILabel label = Find<UILabel>( item, path );
		if( label != null ) {
			label.text = text;
		}
	}

	private static void SetActive( GameObject item, string path, bool flag ) {
		Transform t = item.transform.Find( path );
		if( t != null ) {
			CSTransform.SetSafeActive( t.gameObject, flag );
		}
	}
}

}
