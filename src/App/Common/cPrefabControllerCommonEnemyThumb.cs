/*
 * Each thumbnail wraps one instantiated prefab. createArray loads the bundle once, fills every
 * array slot with a new instance at the given layer and scale, then unloads it. Awake looks up the
 * child parts and starts with the new mark and the unknown art hidden. While enabled, Update
 * copies the button state into Press and Hold each frame. The atlas is loaded and released through
 * the shown enemy, and m_Busy keeps a load and a release on the same thumbnail from running at the
 * same time.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// 敵のサムネイル("UI/Common/EnemyThumb"). setEnemyDetail で敵を入れ、loadAtlas / releaseAtlas で画像を出し入れする。
/// 押されたフレームに Press が立つ。未発見(setUnknown)の敵は影の絵を出す。
/// </summary>
public class cPrefabControllerCommonEnemyThumb : iPrefabControllerCommonThumb {

	private const string PrefabPath = "UI/Common/EnemyThumb";

	private cMbUIControlIndexer m_Indexer;
	private cMbUIControlButton m_Button;
	private UISprite m_Figure;
	private GameObject m_FigUnknown;
	private GameObject m_New;
	private UILabel m_LevelNum;

	private cEnemy m_Enemy = null;
	private bool m_ButtonPress = false;
	private bool m_ButtonHold = false;
	/// <summary>
	/// This is true while loadAtlas or releaseAtlas is running, and each of them waits on it before
	/// starting its work.
	/// </summary>
	private bool m_Busy = false;

	public cPrefabControllerCommonEnemyThumb( aSceneController parentScene ) : base( parentScene ) {}

	public override bool Press { get { return m_ButtonPress; } }
	public override bool Hold { get { return m_ButtonHold; } }

	/// <summary>
	/// 表示している敵.
	/// </summary>
	public cEnemy Enemy {
		get { return m_Enemy; }
	}

	/// <summary>
	/// まとめて生成.
	/// </summary>
	public static IEnumerator createArray( aSceneController parentScene, iPrefabControllerCommonThumb[] array, eLayer layer = eLayer.UI, float scale_xy = 1.0f ) {
		// A null or empty array does nothing, so no bundle is loaded.
		if( array == null || array.Length == 0 ) {
			yield break;
		}
		cResourceManager rm = parentScene.ResourceManager;
		cAssetBundle prefab = rm.Load( PrefabPath, false );
		while( prefab.IsLoading ) {
			yield return null;
		}
		for( int i = 0; i < array.Length; ++i ) {
			array[ i ] = new cPrefabControllerCommonEnemyThumb( parentScene );
			rm.InstantiatePrefabUI( prefab.Object, array[ i ], layer, string.Empty );
			array[ i ].setThumbScale( scale_xy );
		}
		prefab.Unload( false );
	}

	public override void Awake() {
		m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
		m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>( Object );
		m_Figure = m_Indexer.getComponent<UISprite>( "Figure" );
		m_FigUnknown = m_Indexer.getGameObject( "Unknown" );
		m_New = m_Indexer.getGameObject( "New" );
		m_LevelNum = m_Indexer.getComponent<UILabel>( "Level/Num" );
		setNew( false );
		setUnknown( false );
		base.Awake();
	}

	public override void Start() {
		InitializeEnd();
	}

	public override void Update() {
		if( !IsInitialize ) return;
		if( IsPlaying ) return;
		if( isEnabled && m_Button != null ) {
			// Press is true only in a frame whose state is Release, and Hold only while held;
			// while disabled, both keep their last values.
			m_ButtonPress = ( m_Button.State == eBtnState.Release );
			m_ButtonHold = ( m_Button.State == eBtnState.Hold );
		}
	}

	public override void addTo( UIScrollView view, UIGrid grid ) {
		grid.AddChild( this.Object.transform );
		UIDragScrollView drag = this.Object.GetComponent<UIDragScrollView>();
		if( drag != null ) {
			drag.scrollView = view;
		}
	}

	/// <summary>
	/// 敵を入れる.
	/// </summary>
	public void setEnemyDetail( cEnemy enemy ) {
		m_Enemy = enemy;
		if( m_LevelNum != null && enemy != null ) {
			m_LevelNum.text = enemy.Level.ToString();
		}
	}

	public override IEnumerator loadAtlas() {
		if( m_Enemy == null ) {
			yield break;
		}
		while( m_Busy ) {
			yield return null;
		}
		// After waiting, a thumbnail that already has an atlas skips loading, so repeated calls
		// load it only once.
		if( this.Atlas != null ) {
			yield break;
		}
		m_Busy = true;
		yield return cGameManager.StartCoroutine( m_Enemy.loadThumbAtlas() );
		this.Atlas = m_Enemy.getThumbAtlas();
		if( m_Figure != null ) {
			// For an unknown enemy the figure stays hidden and no sprite is set; the unknown art
			// is handled by setUnknown.
			CSTransform.SetSafeActive( m_Figure.gameObject, !Unknown );
			if( !Unknown ) {
				m_Figure.atlas = this.Atlas;
				m_Figure.spriteName = "thumbnail";
			}
		}
		m_Busy = false;
	}

	public override IEnumerator releaseAtlas() {
		if( m_Enemy == null ) {
			yield break;
		}
		while( m_Busy ) {
			yield return null;
		}
		if( this.Atlas == null ) {
			yield break;
		}
		m_Busy = true;
		// The atlas reference is cleared from the sprite before the enemy releases it.
		this.Atlas = null;
		if( m_Figure != null ) {
			m_Figure.atlas = null;
		}
		m_Enemy.releaseThumbAtlas();
		m_Busy = false;
	}

	public override void setFigureColor( Color color ) {
		if( m_Figure != null ) {
			m_Figure.color = color;
		}
	}

	public override void setNew( bool flag ) {
		CSTransform.SetSafeActive( m_New, flag );
	}

	public override void setUnknown( bool flag = false ) {
		base.setUnknown( flag );
		CSTransform.SetSafeActive( m_FigUnknown, flag );
		if( m_Figure != null ) {
			// The figure shows only when the enemy is known and an atlas is loaded, e.g.
			// setUnknown(false) before loadAtlas leaves the figure hidden until the load finishes.
			CSTransform.SetSafeActive( m_Figure.gameObject, !flag && this.Atlas != null );
		}
	}

	public override void setThumbScale( float xy ) {
		if( this.Object != null ) {
			// Z scale stays 1, so only the width and height change.
			this.Object.transform.localScale = new Vector3( xy, xy, 1.0f );
		}
	}

	public override void setButtonMode( eBtnInputMode mode ) {
		if( m_Button != null ) {
			m_Button.Mode = mode;
		}
	}
}

}
