/*
 * Builds and drives one clickable thumbnail tile from a shared UI prefab, and shows either an
 * inventory item or a weapon on it. createArray or create loads the prefab, and Awake looks up
 * each child widget by name and sets a default visible state. After that, setItem or setWeapon
 * fills the data fields (m_Item, m_Weapon, m_Data, m_SamuraiData, m_KunoichiData), which the
 * display helpers, loadAtlas and releaseAtlas all read. Setters such as setNew,
 * setCatalogStyleWeapon and the ThumbType/SortType properties keep their flags in fields, so a
 * later setWeapon or refresh applies them again. Update copies the button state into Press and
 * Hold each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai;
using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// 汎用アイテムサムネイルクラス
	/// </summary>
	public class cPrefabControllerCommonItemThumb : iPrefabControllerCommonThumb
	{
        /// <summary>
        /// A public scale factor. Nothing in this class reads it; it can be passed to
        /// setThumbScale, where 0.9 gives a 99x99 collider.
        /// </summary>
        public const float LIST_SCALE = 0.9f;

        /// <summary>
        /// Width of the count label while the element icon is visible. setElementIconEnable
        /// switches between this value and the next one.
        /// </summary>
        const int CountNumWidth_ElementON = 74;
        const int CountNumWidth_ElementOFF = 92;
    
		/// <summary>
		/// Only one of these four data sources decides which atlas is used. loadAtlas and
		/// releaseAtlas check the samurai data first, then the kunoichi data, then m_Data.
		/// </summary>
		cItem		m_Item = null;				//! アイテム

		cWeapon		m_Weapon = null;			//! 武器

		/// <summary>
		/// setItem and setWeapon clear this to null; it is set again only for items in the Samurai
		/// category.
		/// </summary>
		cSamuraiData	m_SamuraiData = null;	//！装備変更に使用
		cKunoichiData	m_KunoichiData = null;	//！装備変更に使用

		/// <summary>
		/// Set from the weapon data, the item data or the weapon instance's data. This is the pack
		/// whose thumbnail atlas is loaded when neither samurai nor kunoichi data is present.
		/// </summary>
		iItemData	m_Data = null;				//! アイテムデータパック

		UISprite	m_Figure = null;            //! アイコン
		UISprite    m_Element = null;           //! 属性アイコン
        UISprite    m_BaseShadow = null;

		GameObject	m_Check = null;				//! チェック

		UIGrid m_Rare = null;						//! レア度

		/// <summary>
		/// Number badge shown by checkNum. check shows the plain check mark instead, so only one of
		/// the two is visible at a time.
		/// </summary>
		GameObject	m_CheckNum = null;			//! チェック数値
		UILabel		m_CheckNumLbl = null;

		UILabel			m_CountNum = null;		//! 所持数値

		GameObject m_New = null;                    //! NEW表示
		GameObject m_Lock = null;                   //! ロック表示
		GameObject m_Equip = null;                  //! 装備表示

		GameObject m_Level = null;					//! レベル表示
		UILabel m_LevelNum = null;					//! レベル数値

		GameObject m_Count = null;					//! 所持数親
		GameObject m_Info = null;					//! 情報親
		GameObject m_InfoChilds = null;				//! 情報子
		GameObject m_Broken = null;					//! 破損
		GameObject m_Empty = null;					//! からっぽ

		GameObject	m_FigUnknown	= null;			//! 絵未入手
		GameObject	m_Catalog		= null;			//! カタログ
		GameObject	m_Detail		= null;			//! あらすじ入手状態確認
		UILabel     m_CatalogNum    = null;		//! カタログ番号

		UISprite	m_Frame = null;           //! 枠
        UISprite    m_Category = null;        //! カテゴリ
        /// <summary>
        /// Chooses which weapon stat setInfoText writes into the count label. Rare and any other
        /// value not handled there show the level instead.
        /// </summary>
        eWeaponSort m_SortType = eWeaponSort.Rare;
		eItemThumbType m_ThumbType = eItemThumbType.Normal;

        UILabel m_OnlyUseSituationLabel = null;
        UILabel m_OnlyUseOnlyLabel = null;
		
		GameObject m_Selected = null;		// 選択時のマーカー

		/// <summary>
		/// Shared by check and checkNum; getCheckNo returns whichever value was set last.
		/// </summary>
		int m_No = 0;						//! 選択番号

		cMbUIControlButton m_Button;		//! 簡易ボタン

		cMbUIControlPlaySound m_ButtonSound;	//! 簡易ボタンサウンド


		/// <summary>
		/// プッシュ判定
		/// ボタンを押した瞬間ならTrue
		/// </summary>
		bool m_ButtonPress = false;

		/// <summary>
		/// ホールド判定
		/// ボタンを押し続けている状態ならTrue
		/// </summary>
		bool m_ButtonHold = false;

		//! Newフラグ
		bool m_isShowNew = false;
		//! Newフラグシリアル判定
		bool m_isNewSerial = false;
		//! カタログ style フラグ
		bool m_isCatalog = false;

        //! モバイルアイテム選択用
        GameObject m_CheckValue = null;
        /// <summary>
        /// Tens digit and units digit sprites for the mobile item selection value drawn by
        /// checkMobileItem.
        /// </summary>
        UISprite m_CheckValue10 = null;
        UISprite m_CheckValue01 = null;
        /// <summary>
        /// Above zero means the tile is picked for mobile item use; checkMobileItem sets it and
        /// getMobileItemNo returns it.
        /// </summary>
        int m_CheckValueIndex = 0;

        /// <summary>
        /// Fixed frame and figure layout used for samurai tiles. The non-samurai layout is not
        /// fixed here but read from the prefab in Awake.
        /// </summary>
        readonly Vector2 m_SamuraiPos_Back = new Vector2( 0f, -6f );
        readonly Vector2 m_SamuraiSize_Back = new Vector2( 116f, 116f );
        readonly Vector2 m_SamuraiPos_Thumb = new Vector2( 0f, 4f );
        readonly Vector2 m_SamuraiSize_Thumb = new Vector2( 128f, 128f );

        /// <summary>
        /// Frame and figure position and size captured in Awake before anything changes them, so
        /// setSamuraiThumbMode can return a reused tile from samurai layout to the prefab layout.
        /// </summary>
        Vector2 m_DefaultPos_Back;
        Vector2 m_DefaultSize_Back;
        Vector2 m_DefaultPos_Thumb;
        Vector2 m_DefaultSize_Thumb;


        public cPrefabControllerCommonItemThumb( aSceneController parentScene ): base( parentScene ){}

		/// <summary>
		/// Write-only. Setting it rewrites the count or level label at once for the current weapon.
		/// </summary>
		public eWeaponSort SortType{
			set {
				m_SortType = value;
				setInfoText (true);
			}
		}
		/// <summary>
		/// Write-only. Setting it reapplies the lock/equip/info visibility for the new style
		/// straight away.
		/// </summary>
		public eItemThumbType ThumbType{
			set {
				m_ThumbType = value;
				UpdateIcons ();
			}
		}

		/// <summary>
		/// ボタン押した判定
		/// </summary>
		public override bool Press{
			// True only on a frame where Update saw the button in the Release state.
			get{ return m_ButtonPress; }
		}

		/// <summary>
		/// ボタン押しっぱなし判定
		/// </summary>
		public override bool Hold{
			get{ return m_ButtonHold; }
		}

		/// <summary>
		/// 選択中か
		/// </summary>
		public bool Selected{
			// Reads the marker object's own active flag, so it still reports true while a parent
			// is inactive.
			get{ return m_Selected.activeSelf; }
			set {
				// SetActive is skipped when the state is already the same.
				if( value != m_Selected.activeSelf ){
					m_Selected.SetActive( value );
				}
			}
		}

		/// <summary>
		/// サムネイルの配列生成
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		/// <param name="array">Array to create</param>
		/// <param name="layer">レイヤータイプ</param>
        /// <param name="scale_xy">サイズ調整値</param>
		/// <param name="frame_division">Frame division count</param>
		public static IEnumerator createArray( aSceneController parentScene, iPrefabControllerCommonThumb[] array, eLayer layer = eLayer.UI, float scale_xy = 1.0f, int frame_division = 0 ){

			// A null or empty array returns before the asset bundle is loaded, so no load or
			// unload happens.
			if( array == null ){
				yield break;
			}
			if( array.Length == 0 ){
				yield break;
			}

			//リソース読み込み
			cResourceManager rm = parentScene.ResourceManager;
			// The prefab is loaded once for the whole array, not once per element.
			cAssetBundle ab = rm.Load( "UI/Common/ItemThumb", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// One inactive template copy is made; each element is cloned from it, and it is
			// destroyed at the end.
			GameObject gb = (GameObject)GameObject.Instantiate( ab.Object );
			CSTransform.SetSafeActive( gb, false );

			int create_num = 0; 

			//初期化・生成
			for( int i = 0; i < array.Length; i++ ){
				// Each slot is replaced with a new controller, so any objects the caller had in
				// the array are not reused.
				array[ i ] = new cPrefabControllerCommonItemThumb( parentScene );
				rm.InstantiatePrefabUI( gb, array[ i ], layer, string.Empty );
				array[ i ].setThumbScale( scale_xy );

				// With frame_division N, the coroutine yields one frame after every N creations.
				// For example, 10 thumbs with N=4 yield after the 4th and 8th; with 0 all are made
				// in a single frame.
				if( frame_division > 0 ) {
					if( ++create_num >= frame_division ) {
						create_num = 0;
						yield return null;
					}
				}
			}
			// Unload(false) runs only after every element has been created from the template.
			ab.Unload( false );
			GameObject.Destroy( gb );
		}

		/// <summary>
		//! @brief サムネイルの生成
		/// <param name="layer">レイヤータイプ</param>
        /// <param name="scale_xy">サイズ調整値</param>
		/// <returns></returns>
		/// </summary>
		public IEnumerator create( eLayer layer = eLayer.UI, float scale_xy = 1.0f ){

			//リソース読み込み
			cResourceManager rm = ParentScene.ResourceManager;
			// Same resource as createArray, but a single tile is instantiated straight from the
			// bundle object without a template copy.
			cAssetBundle ab = rm.Load( "UI/Common/ItemThumb", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			setThumbScale( scale_xy );
			ab.Unload( false );
		}
        
 
        /// <summary>
        /// 最初のフレームを経過した後に一度だけ呼ばれる
        /// Exceptionが起きても以降呼ばれないのでこの関数以下は
        /// こける可能性がある場合は、個別にtry catchをする必要あり
        /// </summary>
        public override void Awake() {
            // Every widget lookup goes through the Indexer by child name, so renaming a child in
            // the prefab breaks the matching lookup here.
            m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>( this.Object );


            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_ButtonSound = this.Object.GetComponent<cMbUIControlPlaySound>();            
            m_Figure = indexer.getGameObject( "Figure" ).GetComponent<UISprite>();

            m_Check = indexer.getGameObject( "Check" );
            m_CheckNum = indexer.getGameObject( "CheckNum" );
            m_CheckNumLbl = indexer.getGameObject( "CheckNumLbl" ).GetComponent<UILabel>();
            m_CountNum = indexer.getGameObject( "Count/Num" ).GetComponent<UILabel>();
            m_LevelNum = indexer.getGameObject( "Level/Num" ).GetComponent<UILabel>();

            m_New = indexer.getGameObject( "New" );

            m_Lock = indexer.getGameObject( "Lock" );
            m_Equip = indexer.getGameObject( "Equip" );

            m_Rare = indexer.getGameObject( "Rare" ).GetComponent<UIGrid>();

            m_Count = indexer.getGameObject( "Count" );
            m_Level = indexer.getGameObject( "Level" );

            m_Element = indexer.getGameObject( "Element" ).GetComponent<UISprite>();
            
            m_BaseShadow = indexer.getGameObject( "BaseShadow" ).GetComponent<UISprite>();

            m_Info = indexer.getGameObject( "Info" );
            m_InfoChilds = indexer.getGameObject( "InfoChilds" );

            m_Broken = indexer.getGameObject( "Broken" );
            m_Empty = indexer.getGameObject( "Empty" );

            m_FigUnknown = indexer.getGameObject("Unknown");
			m_Frame = indexer.getComponent<UISprite>("Frame");
			CSTransform.SetSafeActive(m_FigUnknown, false);

			m_Category = indexer.getGameObject("Category").GetComponent<UISprite>();

			m_Catalog = indexer.getGameObject("Catalog");
			m_Detail = indexer.getGameObject( "Detail" );
			m_CatalogNum = indexer.getComponent<UILabel>("Catalog/Num");

            m_OnlyUseSituationLabel = indexer.getComponent<UILabel>( "OnlyUseSituation" );
            m_OnlyUseOnlyLabel = indexer.getComponent<UILabel>( "OnlyUseOnly" );
			
			m_Selected = indexer.getGameObject( "Selected" );

            m_CheckValue = indexer.getGameObject( "CheckValue" );
            m_CheckValue10 = indexer.getComponent<UISprite>( "CheckValue10" );
            m_CheckValue01 = indexer.getComponent<UISprite>( "CheckValue01" );

            CSTransform.SetSafeActive( m_FigUnknown, false );
            // Starts the tile blank: no check, no NEW, not catalog, not unknown, no empty marker.
            // Info and rarity are visible.
            check( 0 );
			setNew( false );						//! Newのオン、オフを設定する
			setCatalogStyleWeapon( false );
			setUnknown( false );
			CSTransform.SetSafeActive( m_Empty, false ); //! からっぽ
			CSTransform.SetSafeActive( m_Rare.gameObject, true ); //! レア度はあり
			CSTransform.SetSafeActive( m_Info, true ); //! 各情報がデフォルト表示
			CSTransform.SetSafeActive( m_InfoChilds, true ); //! 各情報がデフォルト表示
			CSTransform.SetSafeActive( m_Detail, false ); //! あらすじ入手状態
            CSTransform.SetSafeActive( m_CheckValue, false );

            // Read before any setSamuraiThumbMode call, so these are the prefab's own values.
            // setSamuraiThumbMode must therefore not run before Awake.
            m_DefaultPos_Back = m_Frame.transform.localPosition;
            m_DefaultSize_Back = m_Frame.localSize;

            m_DefaultPos_Thumb = m_Figure.transform.localPosition;
            m_DefaultSize_Thumb = m_Figure.localSize;

            // base.Awake runs last, after every field above is assigned.
            base.Awake();
        }


        /// <summary>
        /// 初期化終了のタイミングで呼ばれる
        /// 基本初期化自体は各生成側で行い
        /// 初期化完了で外部へ教えるだけの関数
        /// </summary>
        public override void Start() {
			// 初期化終了フラグ
            InitializeEnd();
		}


        /// <summary>
        /// 毎フレーム呼ばれる
        /// ボタンの状態を取得する
        /// </summary>
        public override void Update () {

			// Until initialization ends, and while IsPlaying is true, Press and Hold keep their
			// previous values instead of being cleared.
			if( !IsInitialize ){
                return;
            }

			if( IsPlaying ){
				return;
			}

			if( isEnabled ){
				// Press comes from the Release state, so it goes true when the button is let go,
				// not when it first goes down.
				m_ButtonPress = ( m_Button.State == eBtnState.Release ) ? true : false;
				m_ButtonHold = ( m_Button.State == eBtnState.Hold ) ? true : false;
			}
		}


		/// <summary>
		/// 親のリストを作って渡す
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="grid">Grid.</param>
		public override void addTo( UIScrollView view, UIGrid grid ){

			// Adds the tile to the grid and points its drag component at the scroll view, so
			// dragging on the tile scrolls the list.
			grid.AddChild( Object.transform );
			Object.GetComponent<UIDragScrollView>().scrollView = view;
		}

		/// <summary>
		/// アイテム情報から外観情報を設定する
		/// </summary>
		public void setItem( cItem item, eItemThumbType type = eItemThumbType.None ){
			// A type of None keeps the current thumb style; any other value replaces it.
			m_Item = item;
			if (type != eItemThumbType.None) {
				m_ThumbType = type;
			}
			// The other sources are cleared so that setNew, setFull and the atlas code see this
			// item only.
			m_SamuraiData = null;
			m_KunoichiData = null;
			m_Weapon = null;

			//情報更新
			if( m_Item == null ){
				//! 空っぽの内容
				m_Data = null;
				// A null item becomes a plain button and clears m_Data. The unknown overlay is
				// re-shown if the flag is still set.
				setVerySimple();
				if( Unknown ) {
					setUnknown( Unknown );
				}
				return;
			}

            // Becomes true only for Samurai, which then uses the samurai frame and figure layout.
            bool samurai_flag = false;

			// データ
			switch( m_Item.Category ){
				// Only one source is assigned per category. m_Data is assigned only in the Weapon
				// and default branches.
				case eItemCategory.Weapon:
					m_Data = m_Item.WeaponData;
					break;
				case eItemCategory.Samurai:
					m_SamuraiData = m_Item.SamuraiData;
                    samurai_flag = true;
                    break;
				case eItemCategory.Kunoichi:
					// Kunoichi data is looked up by casting the item ID to the kunoichi enum, not
					// taken from the item itself.
					m_KunoichiData = GameManager.ParamManager.getKunoichiData( ( eKunoichi )m_Item.ID );
					break;
				default:
					m_Data = m_Item.ItemData;
					break;
			}

			// Infoテキスト
			setInfoText( true );

            // Must run before the category step below, because that step recolors the frame sprite
            // chosen here.
            setSamuraiThumbMode( samurai_flag );

            // 表示物
            UpdateIcons();

			// カテゴリー(ラベルつんのめりを解消するためsetInfoTextより後）
			setCategory();

            // レア度
            setRare_Category();

            // 属性
            setElement_Category();

			// Hides the empty marker and restores the info children that setEmpty may have hidden.
			CSTransform.SetSafeActive( m_Empty, false ); 

			CSTransform.SetSafeActive( m_InfoChilds, true );
		}

		/// <summary>
		/// 1つのアイテムの状態を変更する
		/// </summary>
		public void refresh() {
			// Redraws the tile with the stored weapon, catalog flag and style, for example after
			// the weapon's lock, equip or break state has changed.
			setWeapon( m_Weapon, m_isCatalog, m_ThumbType );
		}

		/// <summary>
		/// 武器情報から外観情報を設定する
		/// </summary>
		public void setWeapon( cWeapon weapon, bool catalog = false, eItemThumbType type = eItemThumbType.None ){
			if (type != eItemThumbType.None) {
				m_ThumbType = type;
			}
			m_Weapon = weapon;
			m_isCatalog = catalog;

			// The overlay is shown before the null check below, so it is updated even when weapon
			// is null.
			CSTransform.SetSafeActive( m_FigUnknown, Unknown );
			if( Unknown ) {
				// 武器の絵未入手の場合には要素を見せなくする
				CSTransform.SetSafeActive( m_Rare.gameObject, !Unknown );
				CSTransform.SetSafeActive( m_Category.gameObject, !Unknown );
			}
			
			// A null weapon returns here and leaves the data, labels and rarity from the last call
			// unchanged.
			if( m_Weapon == null ){
				return;
			}

			// データ
			m_Data = m_Weapon.Data;

			// カテゴリー
			CSTransform.SetSafeActive( m_Category.gameObject, false );

			// Infoテキスト
			setInfoText( true );

			// レア度
			setRarity( m_Weapon.Rare, m_Weapon.getRareMax() );

			// Clears any empty state left from setEmpty before the weapon's details are drawn.
			CSTransform.SetSafeActive( m_Empty, false );

			// 壊れているか
			setBroken( m_Weapon.Break );

			// 属性
			setElementIconEnable( true );
			if (!Unknown) {
				// For an unknown figure, the eWeaponType.Max icon name is used instead of the
				// weapon's real type.
				m_Element.spriteName = Utility.getWeaponTypeIconName( m_Weapon.Type );
			} else {
				m_Element.spriteName = Utility.getWeaponTypeIconName(eWeaponType.Max);
			}

            // Weapons always use the default layout, which undoes any samurai layout from an
            // earlier setItem.
            setSamuraiThumbMode( false );
            
			// 表示物
			UpdateIcons();

			// NEW設定
			setNew( m_isShowNew, m_isNewSerial );

			CSTransform.SetSafeActive( m_FigUnknown, Unknown );

			// Called last because it calls setInfoText again, which decides between catalog number
			// and stat/level for the stored catalog flag.
			setCatalogStyleWeapon( m_isCatalog );


			CSTransform.SetSafeActive( m_InfoChilds, true );
		}
        

        /// <summary>
        /// 必要なアトラスを読み込む
        /// </summary>
        public override IEnumerator loadAtlas(){

			// With no data source, the method stops before touching the LOADING flag or the atlas.
			if( m_SamuraiData == null && m_Data == null && m_KunoichiData == null ){
				// データ無い場合でも固有アセットを保持しているとUNLOADがなされてしまい
				// 再度登録すると登録に失敗してしまうので処理を打ち切る
				yield break;
			}

			// 他の処理と被っている場合は処理が終わるまで待つ。
			while( checkState( eAtlasFlag.LOADING ) ){
				yield return null;	
			}

			// アトラスを保持していたら読み込み済みとみなす
			if(
				Atlas != null
			){
				yield break;
			}

			// 読み込み処理開始
			onState( eAtlasFlag.LOADING );


			// 小アイコン
			if( m_SamuraiData != null ){
				// The source fields are checked again after the yield, because setItem or
				// setWeapon can change them while the load is running.
				yield return cGameManager.StartCoroutine( m_SamuraiData.loadThumbAtlas( false ) );
				if( m_SamuraiData != null ){
					Atlas = m_SamuraiData.getThumbAtlas();
				}
			} else if( m_KunoichiData != null ){
				yield return cGameManager.StartCoroutine( m_KunoichiData.loadThumbAtlas( false ) );
				if( m_KunoichiData != null ){
					Atlas = m_KunoichiData.getThumbAtlas();
				}
			} else if( m_Data != null ){
				yield return cGameManager.StartCoroutine( m_Data.loadThumbAtlas( false ) );
				if( m_Data != null ){
					Atlas = m_Data.getThumbAtlas();
				}
			}
			// 絵未入手じゃない場合だけ表示する
			if( !Unknown ) {
				CSTransform.SetSafeActive( m_Figure.gameObject, true );
				m_Figure.atlas = Atlas;
				// Each thumbnail atlas is expected to contain a sprite named "thumbnail".
				m_Figure.spriteName = "thumbnail";
			}


			// 読み込み処理終了
			offState( eAtlasFlag.LOADING );
		}

		/// <summary>
		/// 必要なアトラスを解放する
		/// </summary>
		public override IEnumerator releaseAtlas(){

			// Same early exit as loadAtlas, so a tile that never had data does not release
			// anything.
			if( m_SamuraiData == null && m_Data == null && m_KunoichiData == null ){
				// データ無い場合でも固有アセットを保持しているとUNLOADがなされてしまい
				// 再度登録すると登録に失敗してしまうので処理を打ち切る
				yield break;
			}

			// 予約
			offState( eAtlasFlag.UNLOAD );

			// 他の処理と被っている場合は処理が終わるまで待つ。
			while( checkState( eAtlasFlag.LOADING ) ){
				yield return null;	
			}

			// アトラスが無ければ解放済みとみなす
			if(
				Atlas == null
			){
				yield break;
			}

			onState( eAtlasFlag.LOADING );
			// The figure's atlas reference is cleared before the source releases its atlas.
			m_Figure.atlas = null;
			Atlas = null;


			// 小アイコン
			if( m_SamuraiData != null ){
				m_SamuraiData.releaseThumbAtlas();
			} else if( m_KunoichiData != null ){
				m_KunoichiData.releaseThumbAtlas();
			} else if( m_Data != null ){
				m_Data.releaseThumbAtlas();
			}

			// 解放済みにする
			offState( eAtlasFlag.LOADING );
		}
        
		/// <summary>
		//! @brief 絵を隠す
		/// </summary>
		public override void hideFigure() {
			// Both figure methods do nothing if Awake has not assigned m_Figure yet.
			if( m_Figure != null ){
				CSTransform.SetSafeActive( m_Figure.gameObject, false );
			}
		}
        
		/// <summary>
		//! @brief 絵を見せる
		/// </summary>
		public override void showFigure() {
			if( m_Figure != null ){
				CSTransform.SetSafeActive( m_Figure.gameObject, true );
			}
		}
        
		/// <summary>
		//! @brief ボタン操作の有効性を設定
		/// <param name="flag">操作する場合にはtrueを、無効化する場合にはfalseを設定。</param>
		/// <param name="fade">フェードさせながらの切り替えを行う場合にはtrueを、一瞬で切り替える場合にはfalseを。</param>
		/// </summary>
		public override void enableButton( bool flag, bool fade = true ) {
			// Switches the three input components on this tile, then passes the flag and fade
			// option to the base class.
			this.Object.GetComponent<UIButton>().enabled = flag;
            this.Object.GetComponent<cMbUIControlButton>().enabled = flag;
			this.Object.GetComponent<UIButtonScale>().enabled = flag;

			base.enableButton( flag, fade );
		}

		/// <summary>
		//! @brief 絵的カラーを設定
		/// <param name="color">反映する色。</param>
		/// </summary>
		public override void setFigureColor( Color color ) {
			m_Figure.color = color;
		}
        
		/// <summary>
		//! @brief 所持数を設定
		/// </summary>
		public void setCount( int count ) {
			// The count is inserted into a localized format string, so the layout of the text
			// comes from the text table.
			m_CountNum.text = string.Format( Text.Get( "CommonItemThumbPossessCount" ), count );
		}
        
		/// <summary>
		//! @brief 所持数の色設定
		/// </summary>
		public void setCountColor( Color color ) {
			m_CountNum.color = color;
		}
        
		/// <summary>
		/// 所持数の色を所持数0用の色に
		/// </summary>
		public void setCountColorZero() {
			// Fixed color for a count of zero, given in the hex form that calcHexColorRGBA takes.
			setCountColor( Utility.calcHexColorRGBA( 0xFF209BFF ) );
		}
        
		/// <summary>
		/// 武器アイテム毎のゲッター
		/// </summary>
		public cItem Item {
			get {
				return m_Item;
			}
		}

		/// <summary>
		/// 武器データの取得
		/// </summary>
		public cWeapon Weapon{
			get { return m_Weapon; }
		}
		
		/// <summary>
		/// ! チェックするか設定 0の場合ボタン自体オブジェクト非表示
		/// </summary>
		/// <param name="no">番号.</param>
		public override void check( int no ){
			m_No = no;
			// 0 or a negative number hides the check mark; any positive number shows it. The
			// number badge is always hidden here.
			CSTransform.SetSafeActive( m_Check, ( m_No > 0 ) );
			CSTransform.SetSafeActive( m_CheckNum, false );
		}
		
		/// <summary>
		/// チェックする個数を設定
		/// </summary>
		/// <param name="no">No.</param>
		public void checkNum( int no ){
			m_No = no;
			m_CheckNumLbl.text = m_No.ToString();
			// The badge label is written even for 0, but is shown only when the value is positive.
			CSTransform.SetSafeActive( m_CheckNum, ( m_No > 0 ) );
			CSTransform.SetSafeActive( m_Check, false );
		}

        /// <summary>
        /// モバイルアイテム使用時のチェック
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void checkMobileItem( int index = 0, int value = 0 ) {
            m_CheckValueIndex = index;
            bool flag = ( m_CheckValueIndex > 0 );

            // Unselected tiles draw the count in white and selected ones in gray. The count is
            // re-read from Item, so an item must be set before this call.
            Color col = ( !flag ) ? Color.white : Color.gray;

            CSTransform.SetSafeActive( m_CheckValue, flag );
            setCountColor( col );
            setCount( Item.Count );

            if( flag ) {
                // The value is clamped to 0 to 99 and drawn as two digit sprites. For example, 37
                // gives "n3" and "n7", and 150 clamps to 99 and gives "n9" and "n9".
                value = Mathf.Clamp( value, 0, 99 );
                m_CheckValue10.spriteName = string.Format( "n{0}", value / 10 );
                m_CheckValue01.spriteName = string.Format( "n{0}", value % 10 );
            }
        }

        /// <summary>
        /// モバイルアイテムの選択番号
        /// </summary>
        /// <returns></returns>
        public int getMobileItemNo() {
            return m_CheckValueIndex;
        }
        
		/// <summary>
		/// ! 選択しているか否かの番号
		/// </summary>
		/// <returns>番号.</returns>
		public override int getCheckNo(){
			return m_No;
		}
		
		/// <summary>
		/// ロックされているか設定
		/// </summary>
		public void setLock( bool flag ){
			CSTransform.SetSafeActive( m_Lock, flag );
		}
		
		/// <summary>
		/// 装備しているか設定
		/// </summary>
		public void setEquip( bool flag ){
			CSTransform.SetSafeActive( m_Equip, flag );
		}

		/// <summary>
		/// カタログスタイルか設定（カタログ表示ならときに使用する）
		/// </summary>
		public void setCatalog( bool flag ){
			CSTransform.SetSafeActive( m_Catalog, flag );
		}
		
		/// <summary>
		/// 説明が見れるか設定
		/// </summary>
		public void setDetail( bool flag ){
			CSTransform.SetSafeActive( m_Detail, flag );
		}

		/// <summary>
		/// レア度設定
		/// </summary>
		private void setRarity( eRare rare, eRare rare_max ){
			// Stars are found by name, Star1 to Star7, so at most seven are drawn.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			CSTransform.SetSafeActive( m_Rare.gameObject, true );
			string starname = "sm_star";
			string emptyname = "sm_star_r_none";
			for ( int i = 0; i < 7; i++){
				string child_name = "Star" + ( i + 1 );
				GameObject temp = indexer.getGameObject( child_name );
				// Star i+1 is shown when the max rarity as an int is at least i, and filled when
				// the current rarity is at least i. For example, rare 2 and max 4 show Star1 to
				// Star5, fill Star1 to Star3, and hide Star6 and Star7.
				if( (int)rare_max >= ( 0 + i ) ){
					CSTransform.SetSafeActive( temp, true );
					UISprite sprite = temp.GetComponent<UISprite>();
					sprite.spriteName = ( ( int )rare >= ( 0 + i ) ) ? starname : emptyname;
				} else {
					CSTransform.SetSafeActive( temp, false );
				}
			}

			// Reposition is called only while the grid is active in the hierarchy; otherwise the
			// grid component is just enabled.
			if( m_Rare.gameObject.activeInHierarchy ){
				m_Rare.Reposition();
			} else {
                m_Rare.enabled = true;
            }

		}

		/// <summary>
		/// 破損があるかどうか
		/// </summary>
		public void setBroken( bool flag ){
			CSTransform.SetSafeActive( m_Broken, flag );
		}
		
		/// <summary>
		/// カテゴリーの設定
		/// </summary>
		private void setCategory(){
			// With no item, the frame takes the None category color and the shadow turns black.
			// setEmpty relies on this to reset a reused tile.
			if( m_Item == null ){
				CSTransform.SetSafeActive( m_Category.gameObject, false );
				m_Frame.color = getCategoryColor( eItemCategory.None );
				m_BaseShadow.color = Color.black;
				return;
			}

			switch( m_Item.Category ){
				case eItemCategory.Material:
				case eItemCategory.Mobile:
				case eItemCategory.Equip:
				case eItemCategory.Parts:
				case eItemCategory.Boost:
				case eItemCategory.Ticket:
				case eItemCategory.Event:
				case eItemCategory.Casino:
				case eItemCategory.WeaponProgress:
				case eItemCategory.MultiContinue:
				case eItemCategory.PlayerExp:
				case eItemCategory.SkipTicket:
                    // These categories get a small category icon, with the sprite name from
                    // getCategory. All other categories hide it.
                    CSTransform.SetSafeActive(m_Category.gameObject, true);
					m_Category.spriteName = getCategory( m_Item.Category );
					break;
				default:
					CSTransform.SetSafeActive( m_Category.gameObject, false );
					break;
			}

			m_Frame.color = getCategoryColor( m_Item.Category );
			// Only samurai items get a colored base shadow, taken from the samurai's element;
			// every other category uses black.
			m_BaseShadow.color = (m_Item.Category != eItemCategory.Samurai) ? UnityEngine.Color.black : cPrefabControllerCommonSamuraiThumb.getBaseColor(m_Item.SamuraiData.Element);
		}

        /// <summary>
        /// レアリティのカテゴリー毎の設定
        /// </summary>
        private void setRare_Category() {
            // Needs a non-null m_Item; setItem calls it only after its null check.
            switch (m_Item.Category) {
                case eItemCategory.Boost:
                case eItemCategory.Mobile:
                case eItemCategory.Equip:
                case eItemCategory.Material:
                case eItemCategory.Parts:
                case eItemCategory.Ticket:
                case eItemCategory.Event:
                case eItemCategory.Casino:
                case eItemCategory.WeaponProgress:
                case eItemCategory.MultiContinue:
                case eItemCategory.SkipTicket:
                    // Plain items pass their rarity as both current and max, so every star shown
                    // is filled.
                    setRarity(m_Item.Rare, m_Item.Rare);
                    break;
                case eItemCategory.Weapon:
                    cWeaponData weapon_data = m_Item.WeaponData;
                    setRarity(weapon_data.Rare, cWeapon.GetRareMax(weapon_data));
                    break;
                case eItemCategory.Samurai:
                    // The samurai rarity comes from the data looked up by item ID, while
                    // setElement_Category uses m_Item.SamuraiData.
                    cSamuraiData samurai_data = GameManager.ParamManager.getSamuraiData((eSamurai)m_Item.ID);
                    setRarity(samurai_data.Rare, cSamurai.GetRareMax(samurai_data));
                    break;
                default:
                    CSTransform.SetSafeActive(m_Rare.gameObject, false);
                    break;
            }
        }

        /// <summary>
        /// 属性のカテゴリー毎の設定
        /// </summary>
        private void setElement_Category() {
            // Only weapons, samurai and kunoichi have an element or type icon. Other categories
            // hide it, which also widens the count label.
            switch (m_Item.Category) {
                case eItemCategory.Weapon:
                    cWeaponData weapon_data = m_Item.WeaponData;
                    setElementIconEnable(true);
                    m_Element.spriteName = Utility.getWeaponTypeIconName(weapon_data.Type);
                    break;
                case eItemCategory.Samurai:
                    cSamuraiData samurai_data = m_Item.SamuraiData;
                    setElementIconEnable(true);
                    m_Element.spriteName = Utility.getElementIconName(samurai_data.Element);
                    break;
                case eItemCategory.Kunoichi:
                    cKunoichiData kunoichi_data = GameManager.ParamManager.getKunoichiData((eKunoichi)m_Item.ID);
                    setElementIconEnable(true);
                    m_Element.spriteName = Utility.getElementIconName(kunoichi_data.Element);
                    break;
                default:
                    // 設定が無ければ表示しない
                    setElementIconEnable(false);
                    break;
            }
        }

        /// <summary>
        /// カウントのカテゴリー毎の設定
        /// </summary>
        private void setCount_Category() {
            // Weapons and kunoichi always show 1. Samurai show 1 only when their feed type is
            // Samurai; otherwise they show the item count.
            switch (m_Item.Category) {
                case eItemCategory.Weapon:
                case eItemCategory.Kunoichi:
                    setCount(1);
                    break;
                case eItemCategory.Samurai:
                    if (m_Item.SamuraiData.FeedType == eFeedType.Samurai) {
                        setCount(1);
                    } else {
                        setCount(m_Item.Count);
                    }
                    break;
                default:
                    setCount(m_Item.Count);
                    break;
            }
        }


		/// <summary>
		/// 情報テキスト関連の表示/非表示
		/// </summary>
		private void setInfoText( bool flag ){
			// Every call in this file passes true, so the Simple style alone decides when count,
			// level and catalog number are all hidden.
			if( m_ThumbType != eItemThumbType.Simple && flag ){
				// An item takes priority over a weapon. setItem clears m_Weapon, but setWeapon
				// does not clear m_Item.
				if( m_Item != null ){
					CSTransform.SetSafeActive( m_Count, true );
					CSTransform.SetSafeActive( m_Level, false );
					setCatalog( false );
                    setCount_Category();
				} else if( m_Weapon != null ){
					CSTransform.SetSafeActive( m_Count, false );
					CSTransform.SetSafeActive( m_Level, !m_isCatalog );
					setCatalog( m_isCatalog );
					
					
					// カタログ番号表示くん用
					if( m_isCatalog ){
						int no = m_Data.SortNo;
						// The catalog number is padded to three digits: SortNo 7 shows "007"; 1234
						// stays "1234".
						m_CatalogNum.text = string.Format( "{0:000}", no );
					}	else {
						// For a stat sort, the stat goes into the count label and the count group
						// is shown. For any other sort, the level label is filled and the level
						// group is shown.
						bool level_flag = false;
						switch( m_SortType ) {
							case eWeaponSort.HP:
								m_CountNum.text = m_Weapon.HP.ToString();
								break;
							case eWeaponSort.Atk:
								m_CountNum.text = m_Weapon.Atk.ToString();
								break;
							case eWeaponSort.Def:
								m_CountNum.text = m_Weapon.Def.ToString();
								break;
							case eWeaponSort.MAtk:
								m_CountNum.text = m_Weapon.MAtk.ToString();
								break;
							case eWeaponSort.MDef:
								m_CountNum.text = m_Weapon.MDef.ToString();
								break;
							case eWeaponSort.Agi:
								m_CountNum.text = m_Weapon.Agi.ToString();
								break;
							case eWeaponSort.Luck:
								m_CountNum.text = m_Weapon.Luck.ToString();
								break;
							case eWeaponSort.Faith:
								m_CountNum.text = m_Weapon.Faith.ToString();
								break;
							case eWeaponSort.Care:
								m_CountNum.text = m_Weapon.Care.ToString();
								break;
							case eWeaponSort.AtkCrt:
								m_CountNum.text = m_Weapon.Sp_Atk_Disp.ToString();
								break;
							case eWeaponSort.DefCrt:
								m_CountNum.text = m_Weapon.Sp_Def_Disp.ToString();
								break;
							case eWeaponSort.MAtkCrt:
								m_CountNum.text = m_Weapon.Sp_MAtk_Disp.ToString();
								break;
							case eWeaponSort.MDefCrt:
								m_CountNum.text = m_Weapon.Sp_MDef_Disp.ToString();
								break;
							default:
								level_flag = true;
								m_LevelNum.text = m_Weapon.Level.ToString();
								break;
						}
						CSTransform.SetSafeActive( m_Count, !level_flag );
						CSTransform.SetSafeActive( m_Level, level_flag );
					}
				}
			} else {
				CSTransform.SetSafeActive( m_Count, false );
				CSTransform.SetSafeActive( m_Level, false );
				setCatalog( false );
			}
		}

		//------------------
		// ▽ 拡大縮小パーツ
		//------------------
		
		/// <summary>
		/// 星の位置をセット
		/// </summary>
		public void RepositionStar() {
			// Lays the star grid out again; needed after the grid becomes active, because
			// setRarity only repositions it while it is active.
			m_Rare.Reposition();
		}


		/// <summary>
		/// 縮小させる
		/// </summary>
		public override void setThumbScale( float xy ){

			BoxCollider collider = this.Object.GetComponent<BoxCollider>();
			// The collider grows with the scale from a 110 base. For example, xy 0.9 gives a 99x99
			// touch area, and only the Container child's visuals are scaled to match.
			collider.size = new Vector3( 110.0f * xy, 110.0f * xy, 0.0f );

			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			GameObject cont = indexer.getGameObject("Container");
			cont.transform.localScale = new Vector3( xy, xy, 1.0f );
		}
		



		//----------------------
		// ▽ スタイルによる表示内容の差し替え
		//----------------------
		/// <summary>
		/// ! スタイルによる設定
		/// </summary>
		private void UpdateIcons() {
			// eItemThumbType.None and any other value not listed leave the current icons
			// unchanged.
			switch( m_ThumbType ) {
				case eItemThumbType.Simple:
					setVerySimple();
					break;
				case eItemThumbType.Normal:
					setSimple();
					break;
				case eItemThumbType.Full:
					setFull();
					break;
			}
		}
		
		/// <summary>
		/// ! アイコン類を見せず、ボタンにする
		/// </summary>
		public void setVerySimple() {
			setLock( false );
			setEquip( false );
			// Hides the whole info group, including count, level, rarity and so on, so the tile
			// shows only its figure and frame.
			CSTransform.SetSafeActive( m_Info, false );
		}
		
		/// <summary>
		/// ! レアや名前などのアイコンのみ見せる
		/// </summary>
		public void setSimple() {
			setLock( false );
			setEquip( false );
			CSTransform.SetSafeActive( m_Info, true );
		}
		
		/// <summary>
		/// ! ロックや装備中などアイコンを見せる
		/// </summary>
		public void setFull() {
			// Lock and equip marks exist only for weapons; with no weapon the tile falls back to
			// the Normal display.
			if( m_Weapon == null ) {
				setSimple();
				return;
			}
			setLock( m_Weapon.Favo );
			setEquip( m_Weapon.Equip );
			CSTransform.SetSafeActive( m_Info, m_Weapon != null || m_Item != null );
		}

		public void setCatalogStyleWeapon( bool flag = true ) {
			m_isCatalog = flag;
			setCatalog( m_isCatalog );
			// Catalog mode shows no lock, equip or broken marks, and shows rarity only when the
			// figure is known.
			if( m_isCatalog ){
				setSimple();
				setBroken( false );
				CSTransform.SetSafeActive( m_Rare.gameObject, !Unknown );
			}
			// Switches the label between catalog number and stat/level to match the new flag.
			setInfoText( true );
		}

		///! からっぽ設定
		public void setEmpty () {
			// Applies the style first; the lines after it then hide rarity, broken mark, info
			// children and category on top of it.
			UpdateIcons ();
			CSTransform.SetSafeActive( m_Rare.gameObject, false );
			CSTransform.SetSafeActive( m_Broken, false ); 
			CSTransform.SetSafeActive( m_Empty, true );
			CSTransform.SetSafeActive( m_InfoChilds, false );
			CSTransform.SetSafeActive( m_Category.gameObject, false );
			// Recolors the frame from m_Item, so the frame keeps the last item's colors unless
			// setItem(null) ran before.
			setCategory();
		}

		///! からっぽ設定 プラス表示別パターン
		public void setEmpty_noPlus () {
			// Same as setEmpty, but the empty marker object is never switched on.
			UpdateIcons ();
			CSTransform.SetSafeActive( m_Rare.gameObject, false );
			CSTransform.SetSafeActive( m_Broken, false );
			CSTransform.SetSafeActive( m_InfoChilds, false );
			CSTransform.SetSafeActive( m_Category.gameObject, false );
			setCategory();
		}
		
		///! NEW作成
		public void setNew( bool flag = false, bool isnew_serial = false ) {
			// The flags are stored even when nothing shows, so setWeapon can apply them again to
			// the next weapon.
			m_isShowNew = flag;
			m_isNewSerial = isnew_serial;
			bool isNew = false;
			if( m_Weapon != null ){
				// Weapons can use the per-instance serial flag; samurai and weapon items from
				// setItem use the serial option only to turn NEW off.
				isNew = ( !isnew_serial )? m_Weapon.Data.IsNew : m_Weapon.IsNewSerial;
			} else if( m_SamuraiData != null ){
				isNew = ( !isnew_serial )? m_SamuraiData.IsNew : false;
			} else if( m_Item != null && m_Item.Category == eItemCategory.Weapon ) {
				// For a weapon item, the NEW state comes from the weapon data looked up by item
				// ID.
				cWeaponData weapon_data = GameManager.ParamManager.getWeaponData( (eWeapon)m_Item.ID );
				isNew = ( !isnew_serial )? weapon_data.IsNew : false;
			}
			CSTransform.SetSafeActive( m_New, m_isShowNew && isNew );
			
		}
		
		///! 絵未入手かを設定
		public override void setUnknown( bool flag = false ) {
			// Setting the flag hides rarity, category and empty marks and swaps the element icon.
			// Clearing it only hides the overlay and leaves those parts as they are until the next
			// setItem or setWeapon.
			m_Unknown = flag;
			if( Unknown ) {
				CSTransform.SetSafeActive( m_Rare.gameObject, false );
				CSTransform.SetSafeActive( m_Category.gameObject, false );
				CSTransform.SetSafeActive( m_Empty.gameObject, false );
				m_Element.spriteName = Utility.getWeaponTypeIconName(eWeaponType.Max);
			}
			CSTransform.SetSafeActive( m_FigUnknown, Unknown );

			
		}

		/// <summary>
		/// 属性アイコン表示・非表示の設定
		/// </summary>
		public void setElementIconEnable ( bool sw ){
            // The count label width changes only when visibility actually changes, so repeated
            // calls with the same value do nothing.
            if (m_Element.gameObject.activeSelf != sw) {
                CSTransform.SetSafeActive(m_Element.gameObject, sw);
                m_CountNum.width = !sw ? CountNumWidth_ElementOFF : CountNumWidth_ElementON;
            }
		}


		/// <summary>
		/// ボタンの挙動モードを切り替える（アイテムボックスでラッチ制御をおこなう場合に設定。ゲーム除く）
		/// </summary>
		public override void setButtonMode( eBtnInputMode mode ){
			// Switches how the tile's button reports input, which changes what Update sees in
			// m_Button.State.
			m_Button.Mode = mode;
		}

		/// <summary>
		/// 押した時に再生する効果音をセット
		/// </summary>
		public void setButtonSE( ePermanentlySE queName ){
			// Does nothing on a prefab that has no sound component.
			if( m_ButtonSound != null ){
				m_ButtonSound.m_SE = queName;
			}
		}

        /// <summary>
        /// カテゴリー情報取得
        /// </summary>
        public string getCategory(eItemCategory category) {
            // Categories not listed here return an empty sprite name.
            switch( category ) {
                // byte採番が被っているので
                // 個別一意で指定する
                case eItemCategory.Material:
                    return "ic_itmct03";
                case eItemCategory.Mobile:
                    return "ic_itmct04";
                case eItemCategory.Equip:
                    return "ic_itmct01";
                case eItemCategory.Parts:
                    return "ic_itmct02";
                case eItemCategory.Boost:
                case eItemCategory.Ticket:
                case eItemCategory.Event:
                case eItemCategory.Casino:
                case eItemCategory.WeaponProgress:
                case eItemCategory.MultiContinue:
                case eItemCategory.SkipTicket:
                    return "ic_itmct05";
			}
            return string.Empty;
        }

        /// <summary>
        /// カテゴリー色取得
        /// </summary>
        public Color getCategoryColor( eItemCategory category ) {
			// Categories not listed here fall back to white. The Samurai case reads m_Item, so it
			// needs an item to be set.
			switch( category ) {
			    // byte採番が被っているので
				// 個別一意で指定する
				case eItemCategory.Material:
					return new Color(0.886f, 1.0f, 0.89f);
                case eItemCategory.Mobile:
                    return new Color(0.831f, 0.91f, 1.0f);
                case eItemCategory.Equip:
                    return new Color(1.0f, 0.992f, 0.82f);
                case eItemCategory.Parts:
                    return new Color(0.82f, 0.675f, 1.0f);
                case eItemCategory.Boost:
                case eItemCategory.Ticket:
                case eItemCategory.Event:
                case eItemCategory.Casino:
                case eItemCategory.WeaponProgress:
                case eItemCategory.MultiContinue:
                case eItemCategory.SkipTicket:
                    return new Color(0.827f, 0.827f, 0.827f);
                case eItemCategory.Samurai:
                    return cPrefabControllerCommonSamuraiThumb.getColor(m_Item.SamuraiData.Element);
            }
            return Color.white;
        }

		/// <summary>
		/// ロック状態の取得
		/// @note	キャンプ/武器チェンジ用
		/// 		台限定なので直参照、手持ちのセットは止めなかった
		/// </summary>
		public bool getLock() {
			// False whenever no weapon is set, for example on a tile filled through setItem.
			return (m_Weapon != null && m_Weapon.Favo );
		}


		/// <summary>
		/// ボタン状態リセット
		/// </summary>
		public void buttonReset() {
			// Resets the tile's button component; Press and Hold are updated from it on the next
			// Update.
			m_Button.Reset();
		}

		/// <summary>
		/// UIListItemの挙動制御
		/// </summary>
		/// <param name="sw">Push</param>
		public void setUIListItemRootEnable(bool sw) {
			cMbUIListItemRoot rootPanel = this.Object.GetComponent<cMbUIListItemRoot>();
			// Prefabs without the list item component are skipped without an error.
			if (rootPanel != null) {
				rootPanel.enabled = sw;
			}
		}

        /// <summary>
        /// サムライかそうでないか
        /// </summary>
        /// <param name="is_samurai"></param>
        private void setSamuraiThumbMode( bool is_samurai ) {

            // Switches the frame sprite, position and size together. The samurai values are fixed,
            // and the default ones are those captured in Awake.
            if( is_samurai ){
                // サムライ専用設定
                m_Frame.spriteName = "sm_thumbnail_b2";
                m_Frame.transform.localPosition = m_SamuraiPos_Back;
                m_Frame.width = ( int )m_SamuraiSize_Back.x;
                m_Frame.height = ( int )m_SamuraiSize_Back.y;
                
                m_Figure.transform.localPosition = m_SamuraiPos_Thumb;
                m_Figure.width = ( int )m_SamuraiSize_Thumb.x;
                m_Figure.height = ( int )m_SamuraiSize_Thumb.y;
            } else {
                // サムライ以外のデフォルト設定
                m_Frame.spriteName = "sm_thumb_item";
                m_Frame.transform.localPosition = m_DefaultPos_Back;
                m_Frame.width = ( int )m_DefaultSize_Back.x;
                m_Frame.height = ( int )m_DefaultSize_Back.y;

                m_Figure.transform.localPosition = m_DefaultPos_Thumb;
                m_Figure.width = ( int )m_DefaultSize_Thumb.x;
                m_Figure.height = ( int )m_DefaultSize_Thumb.y;
            }
        }

        /// <summary>
        /// 使用用途テキストを設定する
        /// </summary>
        public void setOnlyUseText( string text ) {
            // Both labels must exist; if either is missing, nothing is written.
            if( m_OnlyUseSituationLabel == null || m_OnlyUseOnlyLabel == null ) {
                return;
            }

            m_OnlyUseSituationLabel.text = text;
            // The second label always gets the same fixed text; only the first label changes
            // between field and battle.
            m_OnlyUseOnlyLabel.text = Text.Get( "CommonMobileItemOnly" );
        }

        /// <summary>
        /// 使用用途テキストをフィールドで設定する
        /// </summary>
        public void setOnlyUseFieldText() {
            setOnlyUseText( Text.Get( "CommonMobileItemOnlyField" ) );
        }

        /// <summary>
        /// 使用用途テキストをバトルで設定する
        /// </summary>
        public void setOnlyUseBattleText() {
            setOnlyUseText( Text.Get( "CommonMobileItemOnlyBattle" ) );
        }
        
		/// <summary>
		//! @brief ホールド状態のリセット
		/// </summary>
		public override void ResetHold() {
			// Sends a fake OnPress(false) through the NGUI UICamera to the button object, so the
			// button treats the press as released and stops reporting Hold.
			UICamera.Notify(
				m_Button.gameObject,
				"OnPress",
				false
			);
		}

    }
}
