/*
 * Shows a gacha's detail in a scrolling panel. Create loads the prefab onto the UI_Over layer.
 * Open waits for initialization, writes the Appeal text as the title, and clones a hidden template
 * row for each detail entry. Image rows get a web image and text rows get the text. Open then runs
 * the downloads one after another, lays out the grid and plays the show animation. Update raises
 * BackPress from the back button, and Close hides the panel and destroys the cloned rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ガチャの詳細: ガチャ一覧データの詳細 (画像はバナー用アドレスから, 文はそのまま) を上から並べ,
	/// 戻るボタン (BackPress) で閉じる.
	/// </summary>
	public class cPrefabControllerHomeUIGachaDetail : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_BackButton;
		private UIGrid				m_Grid;
		private UIScrollView		m_ScrollView;
		private UILabel				m_Title;
		/// <summary>
		/// Filled by AddRow and emptied only by Close, so Close has to run before the next Open or
		/// the old rows stay in the grid above the new ones.
		/// </summary>
		private List<GameObject>	m_Rows = new List<GameObject>();
		/// <summary>
		/// Set in Update and cleared only in Open, so once pressed it stays true until the panel is
		/// opened again.
		/// </summary>
		private bool				m_BackPress;

		public cPrefabControllerHomeUIGachaDetail( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIGachaDetail", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>data の詳細を並べて出す</summary>
		public IEnumerator Open( cGachaOperationData.cGachaListData data ) {
			while( !IsInitialize ) {
				yield return null;
			}
			if( m_Title != null ) {
				m_Title.text = data.Appeal;
			}
			GameObject imageRow = m_Indexer.getGameObject( "ImageRow" );
			GameObject textRow = m_Indexer.getGameObject( "TextRow" );
			// The templates are hidden so that only their clones are seen; AddRow activates each
			// clone.
			CSTransform.SetSafeActive( imageRow, false );
			CSTransform.SetSafeActive( textRow, false );
			List<IEnumerator> downloads = new List<IEnumerator>();
			// DetailContents is read with the same index as DetailType, so it must hold at least
			// as many entries.
			for( int i = 0; i < data.DetailType.Length; i++ ) {
				string contents = data.DetailContents[ i ];
				switch( data.DetailType[ i ] ) {
				case cGachaOperationData.cGachaListData.eDetailType.Image: {
					GameObject row = AddRow( imageRow );
					UI2DSprite sprite = ( row != null ) ? row.GetComponentInChildren<UI2DSprite>() : null;
					// The download is only collected here, not started; if the row or its sprite
					// is missing, a null sprite is passed on.
					downloads.Add( cOfficialInfomation.DownLoadWebImage( sprite, contents ) );
					break;
				}
				case cGachaOperationData.cGachaListData.eDetailType.Text: {
					GameObject row = AddRow( textRow );
					UILabel label = ( row != null ) ? row.GetComponentInChildren<UILabel>() : null;
					if( label != null ) {
						label.text = contents;
					}
					break;
				}
				}
			}
			// Downloads run one at a time in row order, each waiting for the previous to finish.
			foreach( IEnumerator download in downloads ) {
				yield return cGameManager.StartCoroutine( download );
			}
			// Layout happens after every row exists and every download has finished.
			if( m_Grid != null ) {
				m_Grid.Reposition();
			}
			if( m_ScrollView != null ) {
				m_ScrollView.ResetPosition();
			}
			m_BackPress = false;
			Show( 0.0f );
			SoundManager.PlaySE( "se009" );
			while( IsPlaying ) {
				yield return null;
			}
		}

		private GameObject AddRow( GameObject template ) {
			// Returns null when the template or the grid is missing; both callers check for null
			// before using the row.
			if( template == null || m_Grid == null ) {
				return null;
			}
			GameObject row = (GameObject)UnityEngine.Object.Instantiate( template );
			// Named with two digits from the current count, so the first row is "00" and the third
			// is "02".
			row.name = m_Rows.Count.ToString( "00" );
			CSTransform.SetParentAndResetTransform( row, m_Grid.gameObject, true );
			CSTransform.SetSafeActive( row, true );
			m_Rows.Add( row );
			return row;
		}

		/// <summary>閉じる</summary>
		public IEnumerator Close() {
			SoundManager.PlaySE( "se003" );
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
			foreach( GameObject row in m_Rows ) {
				UnityEngine.Object.Destroy( row );
			}
			m_Rows.Clear();
		}

		public bool BackPress {
			get { return m_BackPress; }
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton	= m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_Grid			= m_Indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView	= m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Title			= m_Indexer.getComponent<UILabel>( "Title" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Back input is ignored until the panel is initialized, while it animates and while it
			// is hidden.
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			if( ( m_BackButton != null && m_BackButton.State == eBtnState.Release ) || BackButton ) {
				m_BackPress = true;
			}
		}
	}
}
