/*
 * Builds the chat stamp picker. CreateItem copies a hidden template once per stamp under a grid
 * and gives each copy a button. The scene polls PressStamp and isPressClose for taps, and the
 * index in the button list ties a tap back to its stamp. Loaded stamps stay in m_Stamps until
 * ReleaseAtlas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// マルチプレイのチャットのスタンプ一覧. "UI/Common/UIChatStampList"。
/// CreateItem で "Item" の見本を複製してスタンプを並べる。押されたスタンプの番号を PressStamp が返す(なければ -1)。
/// 閉じるボタンが押されていれば isPressClose。
/// </summary>
public class cPrefabControllerCommonUIChatStampList : aPrefabController {

	private const string PrefabPath = "UI/Common/UIChatStampList";

	/// <summary>
	/// スタンプの数.
	/// </summary>
	public const int StampMax = 81;

	private cMbUIControlIndexer m_Indexer;
	private UIScrollView m_ScrollView;
	private UIGrid m_Grid;
	private GameObject m_Template;
	private cMbUIControlButton m_CloseButton;

	private List<cMbUIControlButton> m_Buttons = new List<cMbUIControlButton>();
	private List<cChatStamp> m_Stamps = new List<cChatStamp>();

	public cPrefabControllerCommonUIChatStampList( aSceneController parentScene ) : base( parentScene ) {}

	public bool isPressClose {
		// Asks the button on each read instead of storing a flag.
		get { return m_CloseButton != null && m_CloseButton.SafeCheckTap(); }
	}

	public IEnumerator Create() {
		if( cUtility.GetRoot( eLayer.UI_Over ) == null ) {
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
		}
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
		ab.Unload( false );
	}

	/// <summary>
	/// スタンプを並べる.
	/// </summary>
	public IEnumerator CreateItem() {
		// Without a template or grid no items or buttons are made.
		if( m_Template == null || m_Grid == null ) {
			yield break;
		}
		// Stamps are numbered from 1, so item i shows stamp i + 1. Each atlas finishes loading
		// before the next item is made, so the list fills one stamp at a time.
		for( int i = 0; i < StampMax; i++ ) {
			cChatStamp stamp = new cChatStamp( i + 1 );
			yield return cGameManager.StartCoroutine( stamp.loadAtlas() );
			m_Stamps.Add( stamp );

			GameObject item = GameObject.Instantiate( m_Template ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( item, m_Grid.gameObject, true );
			item.name = i.ToString( "000" );
			CSTransform.SetSafeActive( item, true );

			UISprite sprite = item.GetComponentInChildren<UISprite>( true );
			if( sprite != null ) {
				sprite.atlas = stamp.getAtlas();
				sprite.spriteName = stamp.Name;
			}
			cMbUIControlButton button = item.GetComponent<cMbUIControlButton>();
			// The template may lack a button, so one is added to make each item tappable.
			if( button == null ) {
				button = item.AddComponent<cMbUIControlButton>();
			}
			m_Buttons.Add( button );
		}
		RepositionItem();
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_ScrollView = m_Indexer.getComponent<UIScrollView>( "ScrollView" );
		m_Grid = m_Indexer.getComponent<UIGrid>( "Grid" );
		m_Template = m_Indexer.getGameObject( "Item" );
		m_CloseButton = m_Indexer.getComponent<cMbUIControlButton>( "CloseButton" );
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
	/// 押されたスタンプの番号(なければ -1).
	/// </summary>
	public int PressStamp() {
		// Returns the first tapped button in list order. The result is 0-based: a tap on the first
		// stamp gives 0, which is stamp number 1. If CreateItem stopped early there are no buttons
		// and the result is always -1.
		for( int i = 0; i < m_Buttons.Count; i++ ) {
			if( m_Buttons[ i ] != null && m_Buttons[ i ].SafeCheckTap() ) {
				return i;
			}
		}
		return -1;
	}

	public void RepositionItem() {
		if( m_Grid != null ) {
			m_Grid.Reposition();
		}
	}

	/// <summary>
	/// 一覧の先頭に戻す.
	/// </summary>
	public void Recenter() {
		if( m_ScrollView != null ) {
			m_ScrollView.ResetPosition();
		}
	}

	public void ReleaseAtlas() {
		foreach( cChatStamp stamp in m_Stamps ) {
			stamp.releaseAtlas();
		}
		m_Stamps.Clear();
	}
}

}
