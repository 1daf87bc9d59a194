/*
 * Builds and drives the tower floor map. Create fills one grid with a floor item per floor and a
 * second grid with enough repeated background tiles to cover it, then scrolls to the enterable
 * floor. As the scroll view moves, a scroll action keeps the cursor and the render-texture
 * character image at offsets captured in Awake. Update turns the settled scroll position into
 * SelectIndex and IsInfoUpdate for the caller. UpdateMarkder swaps the marker sprite's atlas for a
 * given character, and OnDestroy releases the atlas it holds.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Tower
{
	//==========================================================================
	// cPrefabControllerTower.
	//--------------------------------------------------------------------------
	public class cPrefabControllerTowerUITowerMap : aPrefabController
	{
		private UIGrid m_ItemGrid;
		private GameObject  m_Cursor;
		private UIScrollView m_ScrollView;
		private UIGrid m_BgGrid;
		private GameObject m_LoopBg;
		private UITexture m_KunoichiTexture;
		private UISprite m_Marker;
		private Transform m_MarkerTrans;
		private UICenterOnChild m_CenterOnChild;
		private UISpriteAnimation m_MarkerAnimation;
		/// <summary>
		/// Vertical offsets of the cursor and character image from the scroll view, captured once
		/// in Awake and reapplied by UpdateCursorPosition.
		/// </summary>
		private float m_CursorSub;
		private float m_KunoichiSub;
		/// <summary>
		/// Integer scroll y from the previous Update, compared each frame to detect that the view
		/// has stopped.
		/// </summary>
		private int m_BackScrollY;
		private SpringPanel m_SpringPanel;
		private RenderTexture m_RenderTexture;
		
		public cPrefabControllerTowerUITowerMap(
			aSceneController parentScene,
			RenderTexture rm
			)
			: base( parentScene )
		{
			// Held until Awake assigns it to the character texture; the scene's actor camera
			// renders into this same texture in map mode.
			m_RenderTexture = rm;
		}
		
		public bool IsInfoUpdate{get; private set;}
		public int SelectIndex{get; private set;}

		//----------------------------------------------------------------------
		public override void Awake()
		{
			// Control初期化.
			cMbUIControlIndexer control = this.Object.GetComponent<cMbUIControlIndexer>();
			m_ItemGrid				= control.getComponent<UIGrid>			( "ItemGrid"			);
			m_Cursor				= control.getGameObject					( "Cursor"				);
			m_ScrollView			= control.getComponent<UIScrollView>	( "ScrollView"			);
			m_BgGrid				= control.getComponent<UIGrid>			( "BgGrid"              );
			m_LoopBg				= control.getGameObject					( "LoopBg"				);
			m_KunoichiTexture		= control.getComponent<UITexture>		( "KunoichiTexture"		);
			m_Marker				= control.getComponent<UISprite>		( "Marker"				);
			m_MarkerTrans			= control.getGameObject					( "MarkerTrans"			).transform;
			m_CenterOnChild			= m_ItemGrid.GetComponent<UICenterOnChild>();
			m_MarkerAnimation		= m_Marker.GetComponent<UISpriteAnimation>();
			// Example: a cursor at y 100 and a scroll view at y 20 give 80. When the view later
			// sits at y 50, UpdateCursorPosition puts the cursor at 30, moving it opposite to the
			// view.
			m_CursorSub				= m_Cursor.transform.localPosition.y - m_ScrollView.transform.localPosition.y;
			m_KunoichiSub			= m_KunoichiTexture.transform.localPosition.y - m_ScrollView.transform.localPosition.y;
			// The offsets are reapplied each time the scroll view invokes its registered actions.
			m_ScrollView.AddAction( UpdateCursorPosition );
			IsInfoUpdate 			= false;
			SelectIndex             = 1;
			m_BackScrollY			= ( int )m_ScrollView.transform.localPosition.y;
			m_KunoichiTexture.mainTexture = m_RenderTexture;
			// 初期状態に.
			this.ShowInit();
		}
		
		public override void Start()
		{
			// 終了.
			this.InitializeEnd();
		}

		public override void Update()
		{
			if( !this.IsInitialize ){
				return;
			}
			
			if( this.IsPlaying ){
				return;
			}
			// スクロール位置に変化があったかどうかを判定.
			IsInfoUpdate = m_BackScrollY == (int)m_ScrollView.transform.localPosition.y &&
				!m_ScrollView.isDragging && !IsMoveScrollSpring();
			// The comparison above used the previous frame's y. IsInfoUpdate therefore turns true
			// only on a frame whose integer y matches the last one, with no drag and no active
			// spring.
			m_BackScrollY = ( int )m_ScrollView.transform.localPosition.y;
			
			int unit = (int)m_ItemGrid.cellHeight;
			// Turns scroll y into a 1-based floor index rounded to the nearest cell. With
			// cellHeight 100, y 0 gives 50/100+1 = 1, y 160 gives 210/100+1 = 3, and y -40 gives
			// |10|/100+1 = 1.
			SelectIndex = Mathf.Abs(m_BackScrollY + unit/2)/unit + 1;
		}

		public IEnumerator Create( UnityEngine.Object mapItem )
		{
			// Floors from lockIndex upward get true as Initialize's first argument. Example:
			// EnterableFloor 3 and FloorNum 11 create items for floors 1 to 10, and floors 4 to 10
			// get true.
			int lockIndex = ParamManager.Tower.EnterableFloor + 1;
			for( int i=1; i<ParamManager.TowerData.FloorNum; i++){
				// アイテム配置.
				GameObject prefab = GameObject.Instantiate( mapItem ) as GameObject;
				m_ItemGrid.AddChild(prefab.transform);
				Vector3 pos = prefab.transform.localPosition;
				prefab.transform.localPosition = pos;
				pos = prefab.transform.localPosition;
				// Only z and scale are forced here; x and y are left for Reposition to lay out.
				pos.z = 0;
				prefab.transform.localPosition = pos;
				prefab.transform.localScale = Vector3.one;
				
				cMbTowerFloorInfo info = prefab.GetComponent<cMbTowerFloorInfo>();
				if( info != null ){
					info.Initialize( i >= lockIndex, i, m_CenterOnChild );
				}
			}
			m_ItemGrid.Reposition();
			
			int maxFloor = ParamManager.TowerData.FloorNum - 1;
			int height = (int)(((float)maxFloor) * m_ItemGrid.cellHeight);
			// Tiles cover the floor column plus two extra. Example: 10 floors at 100 give 1000,
			// and with a tile height of 300 that is 3 + 2 = 5 tiles.
			int repeat = (int)(((float)height)/m_BgGrid.cellHeight) + 2;
			for( int i=0; i<repeat; i++){
				// アイテム配置.
				GameObject prefab = GameObject.Instantiate( m_LoopBg ) as GameObject;
				m_BgGrid.AddChild(prefab.transform);
				Vector3 pos = prefab.transform.localPosition;
				prefab.transform.localPosition = pos;
				pos = prefab.transform.localPosition;
				pos.z = 0;
				prefab.transform.localPosition = pos;
				prefab.transform.localScale = Vector3.one;
			}
			m_BgGrid.Reposition();
			
			// 最後に現在のクリアエリアまで移動.
			float moveHeight = (ParamManager.Tower.EnterableFloor - 1) * m_ItemGrid.cellHeight;
			// Scrolls one cell per floor below the enterable floor; for example, EnterableFloor 3
			// with cells of 100 moves 200. The marker axis then moves down by the same amount.
			m_ScrollView.MoveRelative(new Vector3(0,moveHeight,0));
			
			// マーカーとマーカー軸を移動させます.
			Vector3 parentPos = m_MarkerTrans.localPosition;
			parentPos.y -= moveHeight;
			m_MarkerTrans.localPosition = parentPos;
			
			// No yield precedes this, so the whole build runs in the coroutine's first step.
			yield break;
		}
		
		// スクロールビューイベント.
		public void UpdateCursorPosition( UIScrollView view )
		{
			// マーカー.
			Vector3 pos = m_Cursor.transform.localPosition;
			pos.y = m_CursorSub - view.transform.localPosition.y;
			m_Cursor.transform.localPosition = pos;
			
			// クノイチ.
			pos = m_KunoichiTexture.transform.localPosition;
			pos.y = m_KunoichiSub - view.transform.localPosition.y;
			m_KunoichiTexture.transform.localPosition = pos;
		}
		
		 bool IsMoveScrollSpring()
		 {
			 // The component is looked up again on every call while it is missing, because NGUI
			 // attaches SpringPanel only when a spring move begins.
			 if( m_SpringPanel == null ){
				 m_SpringPanel = m_ScrollView.GetComponent<SpringPanel>();
			 }
			 
			 if( m_SpringPanel != null && m_SpringPanel.enabled == true ){
				 return true;
			 }
			 return false;
		 }
		 
		 
		Samurai.App.Common.eKunoichi m_KunoichiID;
		cUIAtlas m_Atlas;
		
		public IEnumerator UpdateMarkder( Samurai.App.Common.eKunoichi id )
		{
			// Requesting the character already shown does nothing.
			if( id == m_KunoichiID ){
				yield break;
			}
			
			if( m_Atlas != null ){
				// At most one atlas is held: the previous one is released before the next load.
				m_Atlas.Release();
			}
			
			// The id is recorded before the load finishes, so a repeat call with this id during
			// the load returns at once.
			m_KunoichiID = id;

			cResourceManager rm = this.ParentScene.ResourceManager;
			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(
				cGameManager.GetInstance().ParamManager.getKunoichiData(id).MiniKunoichiPath, false );
			while( sync.IsLoading ){
				yield return null;
			}
			m_Atlas = sync.UIAtlas;
			// The loader is released once its atlas has been taken.
			sync.Release();
			
			// The sprite is reset to the walk01 frame at native size, and the animation rebuilds
			// its frame list from the new atlas.
			m_Marker.atlas = m_Atlas.UIAtlas;
			m_Marker.spriteName = "walk01";
			m_Marker.MakePixelPerfect();
			m_MarkerAnimation.RebuildSpriteList();
		}
		
		public override void OnDestroy()
		{
			// Nulling the field keeps a later call from releasing the atlas twice.
			if( m_Atlas != null ){
				m_Atlas.Release();
				m_Atlas = null;
			}
		}
	}

} // namespace Tower.
