/*
 * Drives one accessory slot, built around a child item thumbnail, with a name label, a highlight,
 * a gray state and an equip effect. Item changes are deferred: SetItem and RequestApply only set
 * m_RequestApply, and the next Update or LoadAtlas calls Apply. Atlas loading is kept apart from
 * Apply and goes through LoadAtlas, ReleaseAtlas and SetItemAndLoadAtlas. CreateArray builds many
 * slots from a single bundle load by running their Create coroutines together.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ユニット詳細・製造ツリーの装備品 (アクセサリー) の一枠: 装備品のサムネイルと名前, 選択中の枠の強調,
	/// 空き枠の暗転と装備したときの演出. 枠を押すと Press.
	/// </summary>
	public class cPrefabControllerHomeUIUnitAccessoryItem : aPrefabController
	{
		private cMbUIControlIndexer					m_Indexer;
		private cMbUIControlButton					m_Button;
		private GameObject							m_ThumbParent;
		private GameObject							m_HighLight;
		private UIPlayTween							m_Effect;
		private cPrefabControllerCommonItemThumb	m_Thumb;
		private cSamurai							m_Samurai;
		private cItem								m_Item;
		/// <summary>
		/// -1 means the slot has no slot number.
		/// </summary>
		private int									m_Slot = -1;
		private bool								m_Simple;
		private bool								m_RequestApply;
		private bool								m_Press;

		/// <param name="simple">製造ツリー用 (サムライを持たない, 名前と強調だけ)</param>
		public cPrefabControllerHomeUIUnitAccessoryItem( aSceneController parentScene, bool simple = false ) : base( parentScene ) {
			m_Simple = simple;
		}

		/// <summary>一回のロードで array の枠を全部作り, items を入れる</summary>
		public static IEnumerator CreateArray( aSceneController parentScene, cPrefabControllerHomeUIUnitAccessoryItem[] array, cItem[] items ) {
			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIUnitAccessoryItem" );
			while( ab.IsLoading ) {
				yield return null;
			}
			ArrayList corList = new ArrayList();
			for( int i = 0; i < array.Length; i++ ) {
				array[ i ] = new cPrefabControllerHomeUIUnitAccessoryItem( parentScene );
				cItem item = ( items != null && i < items.Length ) ? items[ i ] : null;
				// Every Create coroutine is pooled and stepped together by cCoroutine.Run. The
				// shared bundle is unloaded only after all of them finish, because each one
				// instantiates from it.
				cCoroutine.Pool( array[ i ].Create( null, i, ab, i.ToString() ), corList );
				array[ i ].m_Item = item;
			}
			while( cCoroutine.Run( corList ) ) {
				yield return null;
			}
			ab.Unload( false );
		}

		/// <summary>ab (UIUnitAccessoryItem) から作る. slot は枠の番号 (-1 は枠なし), name はオブジェクト名</summary>
		public IEnumerator Create( cSamurai samurai, int slot, cAssetBundle ab, string name ) {
			m_Samurai = samurai;
			m_Slot = slot;
			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			this.Object.name = name;
			m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
			yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI, 1.0f ) );
			AddChildPrefabController( m_Thumb );
			// The thumbnail goes under the prefab's ThumbParent if there is one, and under the
			// slot's root otherwise.
			m_Thumb.setRootObject( m_ThumbParent != null ? m_ThumbParent : this.Object, false );
			m_Thumb.Object.transform.localPosition = Vector3.zero;
			// The thumbnail's own button takes no input, so presses reach this slot's Button.
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
		}

		/// <summary>装備品 (表示は LoadAtlas か SetItemAndLoadAtlas で)</summary>
		public cItem Item {
			get { return m_Item; }
		}

		/// <summary>装備品の名前 (空き枠は空)</summary>
		public string Name {
			// An item with ID 0 counts as an empty slot, the same as null.
			get { return ( m_Item != null && m_Item.ID != 0 ) ? m_Item.Name : string.Empty; }
		}

		public bool Press {
			get { return m_Press; }
		}

		/// <summary>枠を free slot の並びに入れる</summary>
		public void setToSlot( cMbUIFreeSlot slots ) {
			if( slots == null ) {
				return;
			}
			// Scale is reset to one after reparenting, and then the free slot row lays its
			// children out again.
			CSTransform.SetParent( this.Object, slots.gameObject, true );
			this.Object.transform.localScale = Vector3.one;
			slots.Reposition();
		}

		public void SetSamurai( cSamurai samurai ) {
			m_Samurai = samurai;
		}

		/// <summary>装備品を替える (アトラスはそのまま)</summary>
		public void SetItem( cItem item ) {
			m_Item = item;
			m_RequestApply = true;
		}

		/// <summary>製造ツリー用: 装備品を替えて読み込む</summary>
		public void setData( cItem item ) {
			m_Item = item;
			// The coroutine is started without waiting, so the new atlas may not be loaded yet
			// when setData returns.
			cGameManager.StartCoroutine( SetItemAndLoadAtlas( item ) );
		}

		/// <summary>次のフレームで装備品の表示を更新する</summary>
		public void RequestApply() {
			m_RequestApply = true;
		}

		private void Apply() {
			m_RequestApply = false;
			// A null item or one with ID 0 shows an empty thumbnail without a plus sign.
			bool empty = m_Item == null || m_Item.ID == 0;
			if( m_Thumb != null ) {
				if( empty ) {
					m_Thumb.setEmpty_noPlus();
				} else {
					m_Thumb.setItem( m_Item, eItemThumbType.Simple );
				}
				// Setting the thumbnail's item may change its button mode, so NoInput is set again
				// here.
				m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", delegate( UILabel lbl ) {
				lbl.text = this.Name;
			} );
		}

		public IEnumerator SetItemAndLoadAtlas( cItem item ) {
			// The old atlas is released before the item is swapped. Then the display is updated
			// and the atlas for the new item is loaded.
			yield return cGameManager.StartCoroutine( ReleaseAtlas() );
			m_Item = item;
			Apply();
			yield return cGameManager.StartCoroutine( LoadAtlas() );
		}

		public IEnumerator LoadAtlas() {
			if( m_Thumb == null ) {
				yield break;
			}
			// A pending apply is done first so that the thumbnail shows the current item before
			// its atlas loads.
			if( m_RequestApply ) {
				Apply();
			}
			// Empty slots skip the atlas load but still have their thumbnail shown.
			if( m_Item != null && m_Item.ID != 0 ) {
				yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
			}
			m_Thumb.Show( 0.0f );
		}

		public IEnumerator ReleaseAtlas() {
			// The atlas is released only when checkState reports that there is something to
			// release.
			if( m_Thumb != null && m_Thumb.checkState() ) {
				yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
			}
		}

		/// <summary>選択中の枠の強調</summary>
		public void SetHighLight( bool flag ) {
			CSTransform.SetSafeActive( m_HighLight, flag );
		}

		public void setButtonMode( eBtnInputMode mode ) {
			if( m_Button != null ) {
				m_Button.Mode = mode;
			}
		}

		/// <summary>空き枠を暗くする</summary>
		public void setGray( bool gray ) {
			if( m_Thumb != null ) {
				m_Thumb.setFigureColor( gray ? Color.gray : Color.white );
			}
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Gray" ), gray );
		}

		/// <summary>装備した演出</summary>
		public void PlayEffect() {
			if( m_Effect != null ) {
				CSTransform.SetSafeActive( m_Effect.gameObject, true );
				m_Effect.Play( true );
			}
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button		= m_Indexer.getUIController<cMbUIControlButton>( "Button" );
			m_ThumbParent	= m_Indexer.getGameObject( "ThumbParent" );
			m_HighLight		= m_Indexer.getGameObject( "HighLight" );
			m_Effect		= m_Indexer.getComponent<UIPlayTween>( "Effect" );
			CSTransform.SetSafeActive( m_HighLight, false );
			if( m_Effect != null ) {
				CSTransform.SetSafeActive( m_Effect.gameObject, false );
			}
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Press is cleared at the start of every frame, so it is true only on the frame the
			// button is released.
			m_Press = false;
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			if( m_RequestApply ) {
				Apply();
			}
			m_Press = m_Button != null && m_Button.State == eBtnState.Release;
		}
	}
}
