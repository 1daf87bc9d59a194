/*
 * Drives a five-slot mobile item panel. The player picks a slot, sees its name and flavor text,
 * and for party-targeting items taps one samurai target or an all-party area. Create loads the
 * slot thumbnails and the panel prefab together, binds each thumbnail to its slot anchor, gathers
 * the range and effect objects, fills the slot states from the player's mobile item list, selects
 * slot 0 and sets the created flag. After that, each Update honours the post-use wait, records the
 * pressed target in PressedIndex, moves the selection on thumbnail taps, lets the cUseMobileItem
 * helper act for the frame, and sets IsEnd on either close button or back. SetItemUsable supplies
 * the flag that decides which range visuals setSelected shows.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Battle;

namespace Samurai.App.Common {
	public class cPrefabControllerCommonUIUseMobileItem : aPrefabController {

		#region 定義
		public delegate void	dCallback();

		/// <summary>
		/// Slot count; every per-slot array and each Slot, Select, useEff, front/back and target
		/// object name runs over indices 0 to 4.
		/// </summary>
		private const int	c_SlotMax	= 5;
		private const float c_WaitTime	= 1.0f;	// 携帯アイテム使用報告表示時間
		public const int	c_SamuraiMax	= 5;

		private cPlayer				m_Player;
		private cUseMobileItem		m_Calc;
        private cMobileItemList m_MobileItemList;	//セーブには使用しない
		
		private cPrefabControllerCommonItemThumb[]	m_Thumb;

		private cMbUIControlIndexer		m_Indexer;

		private GameObject		m_Description;
		private UILabel			m_DescriptionTitle;
		private UILabel			m_DescriptionText;
		private cMbUIControlButton	m_CloseButton;
		private cMbUIControlButton	m_Close2Button;

		private GameObject		m_ContinueItem;
		private UILabel			m_ContinueItemNum;

		private GameObject		m_itemRangeAll;	// 範囲アイコン表示背景：全体
		private GameObject		m_itemRangeSingle;	// 範囲アイコン表示背景：個別
		private GameObject		m_itemRangeNone;	// 範囲アイコン表示背景：なし

		private GameObject[]	m_SlotArray	= new GameObject[c_SlotMax];

		private GameObject[]	m_ItemUseEff	= new GameObject[c_SlotMax];
		/// <summary>
		/// Target range of the item in each slot, filled by initializeObjects. Empty slots and
		/// slots without item data get None, and setSelected and updatePressedIndex branch on this
		/// value.
		/// </summary>
		private eMobileItemEffectRange[] m_itemEffectRanges	= new eMobileItemEffectRange[c_SlotMax];

		private GameObject[]	m_itemRangeSingleFront	= new GameObject[c_SlotMax];	// サムライアイコン背面表示: 前
		private GameObject[]	m_itemRangeSingleBack	= new GameObject[c_SlotMax];	// サムライアイコン背面表示: 後
		private GameObject[]	m_itemRangeAllFront		= new GameObject[c_SlotMax];	// サムライアイコン背面表示: 全体
		/// <summary>
		/// Target chosen this frame: a party position for single-target items, 0 for the all-party
		/// area, or -1 when nothing was pressed.
		/// </summary>
		private int				m_pressedIndex			= -1;
		private cMbUIControlButton[]	m_pressedSingle	= new cMbUIControlButton[c_SlotMax];	// 個別
		private cMbUIControlButton		m_pressedAll	= null;									// 全体
		private GameObject[]    m_itemTargetEff         = new GameObject[c_SlotMax];

		/// <summary>
		/// Selected slot index; it starts at 0 and changes only through setSelected.
		/// </summary>
		private int				m_Select;
		private bool			m_Created;
		private bool			m_End;
		/// <summary>
		/// Seconds remaining during which Update ignores input; set by SetWaitTime and counted down
		/// by waitTime.
		/// </summary>
		private float			m_WaitTime;

		private bool			m_isMulti;
		private cMbUIControlButton	m_ButtonUseMulti;	// 使用ボタン

		/// <summary>
		/// Defaults to false, so until SetItemUsable(true) is called no single or all-party target
		/// visuals appear.
		/// </summary>
		private bool            m_canUseItem;       // バトルで使用できる状況かどうか

		private GameObject[]    m_SelectObj;
		/// <summary>
		/// Pending atlas load coroutines, started by startLoadAtlas and drained by releasAtlas
		/// before any release.
		/// </summary>
		ArrayList				m_CoroutineList_LoadAtlas = new ArrayList();
		#endregion

		public cPrefabControllerCommonUIUseMobileItem( aSceneController parentScene, bool isMulti=false ) : base( parentScene ) {
			// The helper receives this controller; several members below read m_Calc directly
			// rather than through Calc.
			this.m_Calc		= new cUseMobileItem( this );
			this.m_Select	= 0;

			this.m_isMulti	= isMulti;
		}

		#region プロパティ
		/// <summary>
		/// Taken from the game parameter manager on first read and cached afterwards.
		/// </summary>
		public cPlayer Player {
			get {
				if( this.m_Player == null ) {
					cGameParamManager m_PM = cGameManager.GetInstance().ParamManager;
					this.m_Player = m_PM.Player;
				}
				return this.m_Player;
			}
		}
		/// <summary>
		/// Recreates the helper on demand, for example after OnDestroy cleared it. Used, Item and
		/// Consumed instead read the field and return false or null when it is gone, without
		/// recreating it.
		/// </summary>
		public cUseMobileItem Calc {
			get {
				if( this.m_Calc == null ) {
					this.m_Calc = new cUseMobileItem( this );
				}
				return this.m_Calc;
			}
		}
        /// <summary>
        /// Cached on first read, so a later replacement of the player's list object is not seen
        /// here.
        /// </summary>
        public cMobileItemList MobileItemList
        {
			get {
				if( this.m_MobileItemList == null ) {
					this.m_MobileItemList = this.Player.MobileItemList;
				}
				return this.m_MobileItemList;
			}
		}

		public bool IsCreated {
			get { return this.m_Created; }
		}
		public bool IsEnd {
			get { return this.m_End; }
		}
		public int Select {
			get { return this.m_Select; }
		}
		public int PressedIndex {
			get { return this.m_pressedIndex; }
		}

		public bool Used {
			get {
				if( this.m_Calc == null ) {
					return false;
				}
				return this.m_Calc.Used;
			}
		}
		public cItem Item {
			get {
				return ( this.m_Calc != null ) ? this.m_Calc.Item : null;
			}
			set {
				if( this.m_Calc != null ) {
					this.m_Calc.Item = value;
				}
			}
		}
		public bool Consumed {
			get {
				if( this.m_Calc == null ) {
					return false;
				}
				return this.m_Calc.Consumed;
			}
			set {
				if( this.m_Calc != null ) {
					this.m_Calc.Consumed = value;
				}
			}
		}

		#endregion
		/// <summary>
		/// True while the multi-play use button is in the Press, Hold or HoldOn state; false when
		/// the button was not found.
		/// </summary>
		public bool PressedUse {
			get {
				if( this.m_ButtonUseMulti == null ) {
					return false;
				}
				switch( this.m_ButtonUseMulti.State ) {
				case eBtnState.Press:
				case eBtnState.Hold:
				case eBtnState.HoldOn:
					return true;
				default:
					break;
				}
				return false;
			}
		}

		#region MonoBehavior
		public override void Awake() {
			this.m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_Description		= this.m_Indexer.getGameObject( "Description" );
			this.m_DescriptionTitle	= this.m_Indexer.getComponent<UILabel>( "Description/Title" );
			this.m_DescriptionText	= this.m_Indexer.getComponent<UILabel>( "Description/Text" );
			this.m_CloseButton  = this.m_Indexer.getComponent<cMbUIControlButton>( "Close" );
			this.m_Close2Button	= this.m_Indexer.getComponent<cMbUIControlButton>( "Close2" );

			this.m_ContinueItem		= this.m_Indexer.getGameObject( "ContinueItem" );
			this.m_ContinueItemNum	= this.m_Indexer.getComponent<UILabel>( "ContinueItem/Num" );

			for( int i = 0; i < c_SlotMax; i++ ) {
				this.m_SlotArray[i]	= this.m_Indexer.getGameObject( string.Concat( "Slot", i ) );
			}
			this.m_ButtonUseMulti	= this.m_Indexer.getComponent<cMbUIControlButton>( "BtnUse" );
			this.m_SelectObj = new GameObject[c_SlotMax];
			for(int i = 0;i < this.m_SelectObj.Length; i++){
				this.m_SelectObj[i] = this.m_Indexer.getGameObject("Select"+i);
			}
			ShowInit();
		}
		public override void Start() {
			this.m_DescriptionTitle.text  = string.Empty;
			this.m_DescriptionText.text   = string.Empty;

			SetContinueItem();

			InitializeEnd();
		}
		/// <summary>
		/// Nothing runs before initialization and creation finish, during a show/hide animation, or
		/// after the end flag is set. The wait timer then blocks everything else, including the
		/// close buttons.
		/// </summary>
		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}
			if( IsCreated == false ) {
				return;
			}
			if( IsPlaying || this.m_End ) {
				return;
			}

			if( waitTime() ) {
				return;
			}

			// Thumbnails are asked to show on every active frame.
			for( int i = 0; i < this.m_Thumb.Length; i++ ) {
				if( this.m_Thumb[i] != null ) {
					this.m_Thumb[i].Show();
				}
			}
			// The target press is read for the currently selected slot before a slot tap can
			// change the selection in the same frame.
			updatePressedIndex();
			updateItemSlot();
			SetContinueItem();

			this.Calc.Update( this.m_isMulti );

			// Closing only raises the end flag read through IsEnd; from then on, Update returns
			// early on every frame.
			if( this.m_CloseButton.State == eBtnState.Release || this.m_Close2Button.State == eBtnState.Release || BackButton ) {
				this.m_End = true;
			}

		}
		// アイテム使用演出セット
		public void ShowUseEffect( eMobileItemEffectRange mode, int index ) {
			// The effect of the selected slot, not of index, is switched off and on again so that
			// it goes through a fresh activation even when it is already shown.
			HideUseEffect( this.m_ItemUseEff[this.m_Select] );
			CSTransform.SetSafeActive( this.m_ItemUseEff[this.m_Select], true );

			// For all-party items, each reserve position holding a samurai above 0 HP gets its
			// target effect and the others are hidden. Single-target items light only the effect
			// at index, which must be 0 to 4. Other ranges show just the slot effect and play no
			// sound.
			if( mode == eMobileItemEffectRange.PartyAll ) {
				cDeck deck	= cGameManager.GetInstance().ParamManager.Player.Deck;
				for( int j = 0; j < m_itemTargetEff.Length; j++ ) {
					HideUseEffect( this.m_itemTargetEff[j] );
				}
				//全体ボタンなので、対象を全部表示
				for( int j = 0; j < m_itemTargetEff.Length; j++ ) {
					cSamurai sam = deck.getSamuraiOnReserve(j);
					if( sam == null || sam.HP == 0 ) {
						CSTransform.SetSafeActive( this.m_itemTargetEff[j], false );
					}
					else {
						CSTransform.SetSafeActive( this.m_itemTargetEff[j], true );
					}
				}
				SoundManager.PlaySE( "se008" );
			}
			else if( mode == eMobileItemEffectRange.PartySingle ) {
				HideUseEffect( this.m_itemTargetEff[index] );
				CSTransform.SetSafeActive( this.m_itemTargetEff[index], true );
				SoundManager.PlaySE( "se008" );
			}
		}
		void HideUseEffect( GameObject target ) {
			// activeSelf is read directly, so target must not be null; an already inactive object
			// is left alone.
			bool hide = target.activeSelf;
			if( !hide ) {
				return;
			}
			CSTransform.SetSafeActive( target, false );
		}

		/// <summary>
		/// Shows the thumbnails, slides the description in with the same delay, then runs the base
		/// show; it reads m_Thumb, so Create must have run first.
		/// </summary>
		public override void Show(float delay = 0f){

			for( int i = 0; i < this.m_Thumb.Length; i++ ) {
				if( this.m_Thumb[i] != null ) {
					this.m_Thumb[i].Show();
				}
			}

			this.showDescription( true, delay );

			base.Show(delay);
		}
		/// <summary>
		/// The cancel sound plays on every Hide call.
		/// </summary>
		public override void Hide(float delay = 0f){

			this.showDescription( false, delay );
			
			base.Hide(delay);
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
		}
		/// <summary>
		/// Drops the helper and destroys each created thumbnail; m_Thumb is indexed with no null
		/// check of its own, so this relies on Create having allocated the array.
		/// </summary>
		public override void OnDestroy() {
			this.m_Calc	= null;

			for( int i = 0; i < c_SlotMax; i++ ) {
				if( this.m_Thumb[i] != null ) {
					this.m_Thumb[i].Destroy(true);
					this.m_Thumb[i]	= null;
				}
			}
			this.m_Thumb	= null;
		}
		#endregion

		#region メソッド
		public IEnumerator Create() {
			// Thumbnail creation is pooled before the bundle load, and the Run loop below waits
			// for it, so the two can overlap.
			ArrayList corList	= new ArrayList();

			cResourceManager rm = this.ParentScene.ResourceManager;

			this.m_Thumb	= new cPrefabControllerCommonItemThumb[c_SlotMax];
			cCoroutine.Pool( cPrefabControllerCommonItemThumb.createArray( this.ParentScene, this.m_Thumb, eLayer.UI, 0.9f ), corList );
			
			cAssetBundle	ab;
			ab = rm.Load( "UI/Common/UIUseMobileItem" ,false );
			while( ab.IsLoading == true ) {
				yield return null;
			}
			// The lookups through m_Indexer further down depend on the prefab instantiated here.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );

			while( cCoroutine.Run( corList ) ) {
				yield return null;
			}
			ab.Unload(false);

			// Each thumbnail is parented to its Slot anchor and centred on it with a zero local
			// position; this needs both the thumbnails and the prefab to be ready.
			for( int i = 0; i < c_SlotMax; i++ ) {
				this.m_Thumb[i].setRootObject( m_SlotArray[i], false );
				this.m_Thumb[i].Object.transform.localPosition= Vector3.zero;
			}

			#region 表示オブジェクトの取得
			this.m_itemRangeAll	= this.m_Indexer.getGameObject( "itemRangeAll" ); 
			this.m_itemRangeSingle	= this.m_Indexer.getGameObject( "itemRangeSingle" ); 
			this.m_itemRangeNone	= this.m_Indexer.getGameObject( "itemRangeNone" );

			for( int i = 0; i < c_SlotMax; i++ ) {
				this.m_ItemUseEff[i]	= this.m_Indexer.getGameObject( string.Format( "useEff{0}", i ) );
			}
			for( int i = 0; i < c_SlotMax; i++ ) {
				this.m_itemRangeSingleFront[i]	= this.m_Indexer.getGameObject( string.Format( "itemRangeSingle/front{0}", i ) );
				this.m_itemRangeSingleBack[i]	= this.m_Indexer.getGameObject( string.Format( "itemRangeSingle/back{0}", i ) );
				this.m_itemRangeAllFront[i]	= this.m_Indexer.getGameObject( string.Format( "itemRangeAll/front{0}", i ) );
				// The single-target button is taken from the front object, so moving that object
				// in SetUIPosition also moves the tap area.
				this.m_pressedSingle[i]		= this.m_itemRangeSingleFront[i].GetComponent<cMbUIControlButton>();
				this.m_itemTargetEff[i] = this.m_Indexer.getGameObject(string.Format("target{0}", i));
			}
			this.m_pressedAll	= this.m_Indexer.getComponent<cMbUIControlButton>( "itemRangeAll/TapArea");
			#endregion

			// initializeObjects needs the thumbnails and range objects, and setSelected needs the
			// filled ranges. Only after both is the created flag raised, which lets Update start
			// handling input.
			initializeObjects();

			setSelected( 0 );

			this.m_Created	= true;
			startLoadAtlas();
		}


		/// <summary>
		/// アイテム使用画面をセット（情報コピー）
		/// </summary>
		public void SetUIPosition(cPrefabControllerBattleUIOrderItem[] items) {
			// 座標を帳尻合わせ
			for( int i = 0; i < items.Length; i++ ) {
				// A missing order item leaves that position's objects where they are.
				if(items[i]==null){
					continue;
				}

				cMbUIControlIndexer m_Indexer = items[i].Object.GetComponent<cMbUIControlIndexer>();
				Vector3 pos = m_Indexer.getGameObject( "Samurai/BGMulti" ).transform.position;
				// The front object shifts by the same delta that moves the back object onto
				// BGMulti, keeping their offset; with the back at (0,0,0) and BGMulti at (2,1,0),
				// the front moves by (2,1,0).
				this.m_itemRangeSingleFront[i].transform.position += pos - this.m_itemRangeSingleBack[i].transform.position;
				this.m_itemRangeSingleBack[i].transform.position = pos;
			}
		}

		/// <summary>
		/// Writes m_Calc directly, so this must not be called after OnDestroy.
		/// </summary>
		public void SetSituation( eUseMobileItemSituation situation ) {
			this.m_Calc.Situation	= situation;
		}
		public void SetSituationField() {
			SetSituation( eUseMobileItemSituation.Field );
		}
		public void SetSituationBattle() {
			SetSituation( eUseMobileItemSituation.Battle );
		}

		public void Refresh() {
			// アイテムの個数に合わせてコントロールを初期化
			this.RefreshItem();
		}
		/// <summary>
		/// Without an argument, the wait lasts c_WaitTime, one second.
		/// </summary>
		public void SetWaitTime( float time = c_WaitTime ) {
			this.m_WaitTime	= time;
		}
		public void Close() {
			this.m_End	= true;
		}
		#endregion

		/// <summary>
		/// An empty ID grays the slot and sets its range to None. Otherwise the thumbnail gets an
		/// item built from the ID and count, and the range comes from the item data. A slot is
		/// enabled only when the helper reports the item usable in the current situation and the
		/// count is above zero.
		/// </summary>
		private void initializeObjects() {
			for( int i = 0; i < c_SlotMax; i++ ) {
				this.m_Thumb[i].setButtonSE( ePermanentlySE.se014_TabButton );
				eMobileItem id= this.MobileItemList.getID( i );
				if( id == eMobileItem.Null ) {
					this.m_Thumb[i].setItem( null, eItemThumbType.None );
					this.m_Thumb[i].setEmpty_noPlus();
					this.m_Thumb[i].setButtonMode( eBtnInputMode.Grayout );
					m_itemEffectRanges[i] = eMobileItemEffectRange.None;
				}
				else {
					int count = this.MobileItemList.getCount( i );
					cItem item	= new cItem( eItemCategory.Mobile, (uint)id, count );
					this.m_Thumb[i].setItem( item, eItemThumbType.None );

					cMobileItemData calc = this.Calc.getMobileItemData( id );
					m_itemEffectRanges[i] = ( calc == null ) ? eMobileItemEffectRange.None : calc.Range;
					bool active = this.m_Calc.getItemUsable( calc );
					bool hasCount = this.MobileItemList.getCount( i ) > 0;

					if( active && hasCount ) {
						this.m_Thumb[i].setButtonMode(eBtnInputMode.Enable);
					}
					else {
						this.m_Thumb[i].setButtonMode(eBtnInputMode.Grayout);
						// An unusable item is labelled field-only when field use is permitted,
						// otherwise battle-only when battle use is permitted; UseField is checked
						// first.
						if( !active && calc != null ) {
							if( calc.getPermission( eItemPermission.UseField ) ) {
								this.m_Thumb[i].setOnlyUseFieldText();
							}
							else if( calc.getPermission( eItemPermission.UseBattle ) ) {
								this.m_Thumb[i].setOnlyUseBattleText();
							}
						}
						if( !hasCount ) {
							this.m_Thumb[i].setCountColorZero();
						}
					}
				}
			}
		}

		/// <summary>
		/// Recomputed every frame, so a press shows through PressedIndex for that frame only.
		/// </summary>
		private void updatePressedIndex() {
			if( this.m_Select < 0 || this.m_Select >= c_SlotMax ) {
				this.m_pressedIndex	= -1;
				return;
			}
			switch( this.m_itemEffectRanges[this.m_Select] ) {
			case eMobileItemEffectRange.None:
				break;
			case eMobileItemEffectRange.PartySingle:

				// Only targets whose front object is active count, and the lowest pressed index
				// wins.
				for( int i = 0; i < this.m_pressedSingle.Length; i++ ) {
					if( ! this.m_itemRangeSingleFront[i].activeSelf ) {
						continue;
					}
					if( this.m_pressedSingle[i].Pressed ) {
						this.m_pressedIndex	= i;
						return;
					}
				}
				break;
			case eMobileItemEffectRange.PartyAll:
				if( this.m_pressedAll.Pressed ) {
					this.m_pressedIndex = 0;
					return;
				}
				break;
			}
			this.m_pressedIndex	= -1;
		}
		private void updateItemSlot() {
			for( int i = 0; i < c_SlotMax; i++ ) {
				// All slots are scanned, so when several report a press, the highest index ends up
				// selected.
				if( this.m_Thumb[i].Press ) {
					this.setSelected( i );
				}
			}
		}
		private void SetContinueItem() {
			// The continue item counter is shown only in multi play and refreshed from the player
			// on each call.
			CSTransform.SetSafeActive( this.m_ContinueItem, m_isMulti );
			if( m_isMulti ) {
				int count = this.ParamManager.Player.MultiPlayContinueItem;
				m_ContinueItemNum.text = count.ToString();
			}
		}

		private void setSelected( int slot ) {
			// Markers are cleared only when the slot changes; reselecting the same slot just
			// re-enables its own marker.
			if( slot != this.m_Select ) {
				foreach( GameObject o in m_SelectObj ) {
					CSTransform.SetSafeActive( o, false );
				}
			}
			this.m_Select	= slot;

			CSTransform.SetSafeActive( m_SelectObj[slot], true );
			this.setItemDescription( slot );

			// 範囲表示準備ここから
			// アイテムデータ取得
			bool singleActive = ( this.m_itemEffectRanges[slot] == eMobileItemEffectRange.PartySingle && m_canUseItem );//個別の場合
			bool allActive    = ( this.m_itemEffectRanges[slot] == eMobileItemEffectRange.PartyAll && m_canUseItem );//全体の場合
			// With m_canUseItem true, this holds for any range, so a single-target slot shows the
			// single and the None backgrounds together; with it false, it holds only for
			// None-range slots.
			bool noneActive   = ( this.m_itemEffectRanges[slot] == eMobileItemEffectRange.None || m_canUseItem );//未設定の場合

			// 表示処理
			CSTransform.SetSafeActive( this.m_itemRangeSingle, singleActive ); //個別にする場合は、全体は有無にかかわらずfalse
			CSTransform.SetSafeActive( this.m_itemRangeAll,    false ); //全体は操作アイテム以外は使わないはず。falseにしてから判別開始

			// For an all-party selection, the area opens unconditionally for escape items and
			// otherwise only when checkDamagedSamuraiWithoutReserve on the player's deck returns
			// true. The None background is not written in this branch, so it keeps its previous
			// state.
			if(allActive){//全体かつ現状使えるものは操作アイテムだけ
				//まず逃げるの窓での判別用変数
				cMobileItemData param = Calc.getMobileItemData( slot );
				//逃げるアイテムだったら、無条件で全体表示to選ぶだけ
				if( param.Effect == eMobileItemEffect.Escape){
					CSTransform.SetSafeActive( this.m_itemRangeAll, true );
				}else{//それ以外なら条件付き
					//パーティの体力が減っているかを判別する
					cDeck pDeck	= cGameManager.GetInstance().ParamManager.Player.Deck;
					if( pDeck.checkDamagedSamuraiWithoutReserve() ) {
						CSTransform.SetSafeActive( this.m_itemRangeAll, true );
					}
				}
			}else{//全体以外はすべて未設定（none）と同じ表示整理
				CSTransform.SetSafeActive( this.m_itemRangeNone, noneActive ); //全体以外だと、個別と未設定の背景は同じになる
			}

			// サムライアイコン背面表示
			if( singleActive ) {
				// Front and back objects are filtered per reserve position by setActiveSamurai.
				setActiveSamurai( this.m_itemRangeSingleFront );
				setActiveSamurai( this.m_itemRangeSingleBack );
			}
			// The all-party fronts are filtered whenever allActive holds, even if the area itself
			// stayed hidden.
			if( allActive ) {
				setActiveSamurai( this.m_itemRangeAllFront );
			}
			// 範囲表示準備ここまで
		}
		/// <summary>
		/// In multi play only the first object is shown. Otherwise position i is hidden when no
		/// samurai sits there, when its HP is 0, or when it has taken no damage while the current
		/// item is an HP healing item.
		/// </summary>
		void setActiveSamurai( GameObject[] objects ) {
			cDeck pDeck	= cGameManager.GetInstance().ParamManager.Player.Deck;
			//マルチは共通
			if( m_isMulti ) {
				CSTransform.SetSafeActive( objects[0], true );
				for( int i = 1; i < objects.Length; i++ ) {
					CSTransform.SetSafeActive( objects[i], false );
				}
				return;
			}

			for( int i = 0; i < objects.Length; i++ ) {
				cSamurai sam	= pDeck.getSamuraiOnReserve( i );
				if( sam == null || sam.HP == 0 ) {
					CSTransform.SetSafeActive( objects[i], false );
				}
				else {
					if(sam.isNoDamage()&&m_Calc.isHealHpItem())
					{//HP回復アイテム時にHPが満たんだったらアイコン表示をしない
							CSTransform.SetSafeActive( objects[i], false );
					}else{
						CSTransform.SetSafeActive( objects[i], true );
					}
				}
			}
		}

		private void setItemDescription( int slot ) {

			// Data is looked up by slot; when there is none, the description panel is hidden and
			// the previous title and text stay in the labels.
			cMobileItemData	param	= this.Calc.getMobileItemData( slot );	//data
			if( param == null ) {
				this.showDescription( false );
				return;
			}

			this.m_DescriptionTitle.text  = param.Name;
			this.m_DescriptionText.text   = param.Flavor;
		}

		private void showDescription( bool show, float delay = 0f ) {
			if( this.m_Description == null ) {
				return;
			}
			// Without the in/out animation component, the description is left as it is.
			cMbUIInOutAnimationSimple animation = this.m_Description.GetComponent<cMbUIInOutAnimationSimple>();
			if( animation ) {
				if( show ) {
					animation.Show( delay );
				}
				else {
					animation.Hide( delay );
				}
			}
		}

		/// <summary>
		/// Only counts and the zero state are updated; empty slots are skipped, and a count above
		/// zero does not change the button mode here. When the selected slot reaches zero,
		/// SetItemUsable(false) re-runs setSelected and hides its target visuals.
		/// </summary>
		private void RefreshItem() {
			// アイテムの個数に合わせてコントロールを初期化
			for( int i = 0; i < c_SlotMax; i++ ) {
                eMobileItem id = this.MobileItemList.getID(i);
				if( id == eMobileItem.Null ) {
					continue;
				}
				int count = this.MobileItemList.getCount( i );
				if( this.m_Thumb[i] != null ) {
					this.m_Thumb[i].setCount( count );
				}
				if( count <= 0 ) {
					if( this.m_Thumb[i] != null ) {
						this.m_Thumb[i].setButtonMode( eBtnInputMode.Grayout );
						this.m_Thumb[i].setCountColorZero();
					}
					if( this.m_Select == i ) {
						this.SetItemUsable( false );
					}
				}
			}
		}

		/// <summary>
		/// Counts down by frame time while positive; starting at 1.0 at 60 frames a second, it
		/// blocks about 60 frames. On the frame it reaches zero, it ends the panel if the helper
		/// reports use in battle, and it still returns true, so input resumes on the next frame.
		/// </summary>
		private bool waitTime() {
			if( this.m_WaitTime > 0 ) {
				this.m_WaitTime	-= Time.deltaTime;
				if( this.m_WaitTime <= 0 ) {
					this.m_WaitTime	= 0;
					if( this.m_Calc.getUsedOnBattle() ) {
						this.m_End	= true;
					}
				}
				return true;
			}
			return false;
		}

	

		/// <summary>
		/// Stores the flag and re-runs setSelected on the current slot, so the range visuals follow
		/// it at once.
		/// </summary>
		public void SetItemUsable( bool enable ) {
			this.m_canUseItem	= enable;
			this.setSelected( m_Select );
		}



		/// <summary>
		/// AtlasLoad開始してリストに突っ込み
		/// </summary>
		public void startLoadAtlas()
		{
			// Each thumbnail's atlas load is pooled into the shared list, and the list is run once
			// here; releasAtlas keeps running that same list until it finishes before starting any
			// release.
			for(int i = 0; i < this.m_Thumb.Length; i++){
				cCoroutine.Pool( m_Thumb[i].loadAtlas(), m_CoroutineList_LoadAtlas );
			}
			cCoroutine.Run( this.m_CoroutineList_LoadAtlas );
		}

		/// <summary>
		/// Atlas開放処理
		/// </summary>
		public IEnumerator releasAtlas(){
			// Releases wait for the pending loads first, then each thumbnail's release runs to
			// completion before the coroutine ends.
			while( cCoroutine.Run( this.m_CoroutineList_LoadAtlas ) ) {
				yield return null;
			}
			ArrayList corList	= new ArrayList();

			for(int i = 0; i < this.m_Thumb.Length; i++){
				cCoroutine.Pool( m_Thumb[i].releaseAtlas(), corList );
			}

			while( cCoroutine.Run( corList ) ) {
				yield return null;
			}
			yield break;
		}

	}
}
