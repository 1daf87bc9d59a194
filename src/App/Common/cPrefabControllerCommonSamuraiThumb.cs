/*
 * Drives one samurai thumbnail in the UI: it finds the prefab's child widgets once in Awake, then
 * turns them on or off to match the assigned samurai, the sort type, the thumb type and the
 * catalog, unknown, empty and blank modes. setSamurai is the central refresh: it lays out the
 * rarity stars, info text, element icon, grade and catalog number, then calls UpdateIcons and
 * re-applies the stored New and catalog flags. That is why setters record their flags in fields.
 * The thumbnail image is loaded and released by separate coroutines guarded by a shared state bit.
 * Update copies the button state into Press and Hold each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>
    /// サムライ用サムネイル.
    /// </summary>
    public class cPrefabControllerCommonSamuraiThumb : iPrefabControllerCommonThumb
    {
        /// <summary>
        /// Scale factor meant to be passed as scale_xy; setThumbScale(0.9) gives a 99 by 99
        /// collider.
        /// </summary>
        public const float LIST_SCALE = 0.9f;
        /// <summary>
        /// Chooses which stat setInfoText shows and which icon setElement shows; Rare falls to the
        /// level display.
        /// </summary>
        eSamuraiSort m_SortType = eSamuraiSort.Rare;
        cSamurai m_Samurai = null;

        /// <summary>
        /// Looks up child widgets by path in Awake; setSamurai also uses it for the Star1 to Star7
        /// sprites.
        /// </summary>
        cMbUIControlIndexer m_Indexer = null;


        /// <summary>
        /// Gets its atlas and the "thumbnail" sprite only in loadAtlas, and only when the samurai
        /// is not unknown.
        /// </summary>
        UISprite m_Figure;                  // 画像
        GameObject m_FigUnknown;            // 未所持侍
        GameObject m_Empty;                 // 空画像.
        /// <summary>
        /// Shown only by setBlank; setEmpty and setSamurai hide it, so Empty and Blank are never
        /// shown together by this class.
        /// </summary>
        GameObject m_Blank = null;          // 空欄.

        GameObject m_Check;                 // チェックマーク
        UILabel m_SelectNum;                // 選択No
        GameObject m_New;                   // Newアイコン
        GameObject m_Party;                 // 出撃中アイコン
        GameObject m_Lock;                  // ロックアイコン
        UISprite m_Equip;                   // 装備アイコン
        GameObject m_Grade;                 // グレードアイコン
        UILabel m_GradeNum;                 // グレード数字
        GameObject m_Info;                  // 情報.
        GameObject m_CheckMark;             // チェックマーク.
        GameObject m_SelectNumBg;           // 選択背景画像.
        GameObject m_Level;                 // レベル.
        UILabel m_LevelNum;                 // レベル数値.
        GameObject m_InfoText;              // 説明文.
        UILabel m_InfoTextLabel;            // 説明文テキスト.
        GameObject m_Element;               // 属性.
        GameObject m_CatalogNo;             // 図鑑番号.
        UILabel m_CatalogNum;               // 図鑑番号の数字.
        UISprite m_Leader;                  // リーダーアイコン.
        UISprite m_SoulPlus;                // SOUL+.
        UISprite m_Frame;                   // 背景枠.
        UISprite m_BaseShadow;              // レアリティ混合色.
        /// <summary>
        /// Grid holding Star1 to Star7; it is hidden for unknown, empty and blank thumbs and
        /// re-laid out by RepositionStar.
        /// </summary>
        UIGrid m_Rare;                      // レアリティ.
        /// <summary>選択番号.</summary>
        int m_No = 0;
        /// <summary>
        /// Read every frame by Update to derive Press and Hold, so the prefab must carry this
        /// component.
        /// </summary>
        cMbUIControlButton m_Button = null;

        /// <summary>
        /// True only while the button reports Release; Update leaves it at its last value while the
        /// thumb is not initialized or is playing.
        /// </summary>
        bool m_ButtonPress = false;         // ボタン押し.
        bool m_ButtonHold = false;          // ボタン押している.
		/// <summary>
		/// Picks the icon set in UpdateIcons; setInfoText hides the stat and level text whenever
		/// this is Simple.
		/// </summary>
		eSamuraiThumbType m_ThumbType = eSamuraiThumbType.Normal;
        /// <summary>
        /// Kept so setSamurai can re-apply the New icon for a new samurai without the caller
        /// repeating setNew.
        /// </summary>
        bool m_isShowNew = false;
        bool m_isNewSerial = false;
        /// <summary>
        /// Catalog mode flag, re-applied at the end of setSamurai and read by setUnknown to decide
        /// whether m_Info stays visible.
        /// </summary>
        bool m_isCatalog = false;

        GameObject m_CheckValue;
        UISprite m_CheckValue10;
        UISprite m_CheckValue01;

        UILabel m_Stock;

        //====================================================
        // プロパティ.
        //====================================================
        public eSamuraiSort SortType
        {
            // Write-only; a new sort type updates the element icon and the info text at once,
            // without a full setSamurai.
            set
            {
                m_SortType = value;
                setElement(true);
                setInfoText(true);
            }
        }

		public eSamuraiThumbType ThumbType
		{
			// Write-only; unlike setSamurai with a type, this re-applies the icons immediately.
			set
			{
				m_ThumbType = value;
				UpdateIcons();
			}
		}

        /// <summary>
        /// Press holds the Release state, so callers see it as a completed tap.
        /// </summary>
        public override bool Press { get { return m_ButtonPress; } }
        public override bool Hold { get { return m_ButtonHold; } }

        public GameObject BlankObject
        {
            get
            {
                return m_Blank;
            }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerCommonSamuraiThumb( aSceneController parentScene )
            : base( parentScene )
        {
        }

        /// <summary>
        /// Fills every slot of array with a new thumb built from one prefab load; a null or empty
        /// array ends the coroutine before anything is loaded. For an array of 3 the bundle is
        /// loaded once, one template is instantiated and deactivated, three thumbs are created from
        /// it and scaled, and then the bundle is unloaded and the template destroyed.
        /// </summary>
        public static IEnumerator createArray( aSceneController parentScene , iPrefabControllerCommonThumb[] array , eLayer layer = eLayer.UI, float scale_xy = 1.0f )
        {
            if( array == null )
            {
                yield break;
            }
            if( array.Length == 0 )
            {
                yield break;
            }
            cResourceManager rm = parentScene.ResourceManager;

            cAssetBundle prefab = rm.Load("UI/Common/SamuraiThumb", false);
            // Polls once per frame until the bundle finishes loading, so the caller must run this
            // as a coroutine.
            while ( prefab.IsLoading )
            {
                yield return null;
            }

            // プレハブからインスタンスを取得しＵＩに追加。
            GameObject gb;
            gb = GameObject.Instantiate( prefab.Object ) as GameObject;
            // 最初に非アクティブにしておかなければ
			CSTransform.SetSafeActive(gb, false);

            // Existing entries in array are replaced, not reused.
            for ( int i = 0; i < array.Length; ++i )
            {
                array[i] = new cPrefabControllerCommonSamuraiThumb( parentScene );
                rm.InstantiatePrefabUI( gb , array[i] , layer, string.Empty );
                array[i].setThumbScale( scale_xy );
            }

            // Runs only after every clone is made, because each InstantiatePrefabUI call uses gb
            // and the loaded prefab.
            prefab.Unload(false);
            GameObject.Destroy(gb);
        }

        
        /// <summary>
        /// Builds this single thumb straight from the loaded prefab, with no inactive template,
        /// then applies the scale after instantiation because setThumbScale reads components on
        /// Object.
        /// </summary>
        public IEnumerator create( eLayer layer = eLayer.UI, float scale_xy = 1.0f )
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle prefab = rm.Load("UI/Common/SamuraiThumb", false);
            while ( prefab.IsLoading )
            {
                yield return null;
            }

            // プレハブからインスタンスを取得しＵＩに追加。
            rm.InstantiatePrefabUI( prefab.Object , this , layer, string.Empty );
			prefab.Unload(false);
            setThumbScale(scale_xy);
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Awake()
        {
            // Every widget lookup below has to succeed before the initial state calls that follow,
            // because they dereference m_Rare, m_Leader, m_Stock and m_SoulPlus directly.
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(Object);
            m_Figure      = m_Indexer.getComponent<UISprite>( "Figure" );
            m_FigUnknown  = m_Indexer.getGameObject( "Unknown" );
            m_Check       = m_Indexer.getGameObject( "Check" );
            m_SelectNum   = m_Indexer.getComponent<UILabel>( "Select/Num" );
            m_SelectNumBg = m_Indexer.getGameObject( "SelectNumBg" );
            m_CheckMark   = m_Indexer.getGameObject( "CheckMark" );
            m_New         = m_Indexer.getGameObject( "New" );
            m_Party       = m_Indexer.getGameObject( "Party" );
            m_Lock        = m_Indexer.getGameObject( "Lock" );
            m_Equip       = m_Indexer.getComponent<UISprite>( "Equip" ) as UISprite;
            m_Grade       = m_Indexer.getGameObject( "Grade" );
            m_GradeNum    = m_Indexer.getComponent<UILabel>( "Grade/Num" );
            m_Info        = m_Indexer.getGameObject( "Info" );
            m_Empty       = m_Indexer.getGameObject( "Empty" );
            m_Level       = m_Indexer.getGameObject( "Level" );
            m_LevelNum    = m_Indexer.getComponent<UILabel>( "Level/Num" );
            m_InfoText    = m_Indexer.getGameObject( "Count" );
            m_InfoTextLabel = m_Indexer.getComponent<UILabel>("Count/Num");
            m_Element       = m_Indexer.getGameObject( "Element" );
            m_CatalogNo     = m_Indexer.getGameObject( "No" );
            m_CatalogNum    = m_Indexer.getComponent<UILabel>( "No/Num" );
            m_Frame         = m_Indexer.getComponent<UISprite>( "Frame" );
            m_BaseShadow    = m_Indexer.getComponent<UISprite>( "BaseShadow" );
            m_Rare          = m_Indexer.getComponent<UIGrid>( "Rare" );
            m_Leader        = m_Indexer.getComponent<UISprite>( "Leader" );
            m_Blank         = m_Indexer.getGameObject( "Blank" );
            m_SoulPlus      = m_Indexer.getComponent<UISprite>("SoulPlus");

            m_CheckValue      = m_Indexer.getGameObject("CheckValue");
            m_CheckValue10    = m_Indexer.getComponent<UISprite>( "CheckValue10" );
            m_CheckValue01    = m_Indexer.getComponent<UISprite>( "CheckValue01" );

            m_Stock = m_Indexer.getComponent<UILabel>("Stock");

            // Puts the thumb into a neutral state: no check, number-style selection, no New, no
            // soul plus, no catalog and no unknown; the flags stored by these calls are the
            // defaults that setSamurai re-applies.
            CSTransform.SetSafeActive( m_FigUnknown , false );
            check( 0 );
            setCheckNumEnable( true );
            setNew();
            DispPlusSoul(false);
            setCatalogStyle();
            setUnknown();

            CSTransform.SetSafeActive(m_Empty, false);
            CSTransform.SetSafeActive(m_Blank, false);
            CSTransform.SetSafeActive(m_Rare.gameObject, true);
            CSTransform.SetSafeActive(m_Info, true);

            CSTransform.SetSafeActive(m_Leader.gameObject, false);

            CSTransform.SetSafeActive(m_CheckValue, false);
            CSTransform.SetSafeActive(m_Stock.gameObject, false);
            // Base Awake is called only after all references and the initial visibility are set.
            base.Awake();
        }

        public override void Start()
        {
            // Sets IsInitialize, which Update checks before reading the button.
            InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            // Before Start and during IsPlaying, Press and Hold are not refreshed and keep their
            // previous values.
            if ( !IsInitialize )
            {
                return;
            }

            if ( IsPlaying )
            {
                return;
            }

            if (isEnabled)
            {
                m_ButtonPress = (m_Button.State == eBtnState.Release);
                m_ButtonHold = (m_Button.State == eBtnState.Hold);
            }
        }

		/// <summary>
		/// Parents the thumb into the grid and points its UIDragScrollView at view, so a drag that
		/// starts on the thumb scrolls the list; the prefab must have that component.
		/// </summary>
		public override void addTo( UIScrollView view, UIGrid grid )
		{
			grid.AddChild( this.Object.transform );
			this.Object.GetComponent<UIDragScrollView>().scrollView = view;
		}

        /// <summary>
        /// サムライセット.
        /// </summary>
        /// <param name="samurai">サムライ.</param>
        /// <param name="type">表示タイプ.</param>
		public void setSamurai( cSamurai samurai, eSamuraiThumbType type = eSamuraiThumbType.None )
        {
            // Passing type None keeps the current thumb type; any other value replaces it before
            // the icons are rebuilt.
            m_Samurai = samurai;
			if (type != eSamuraiThumbType.None)
			{
				m_ThumbType = type;
			}
			if( m_Samurai == null )
            {
				// A null samurai shows the simple layout, and the unknown look is re-applied only
				// when the unknown flag is already set.
				setSimple();

                // ユニークの時は属性と未確認が消えないようにしている為、解除時チェックする
                if (Unknown)
                    setUnknown(this.Unknown);

                return;
            }

			// Turned on first because setElement below hides it again for unknown samurai.
			CSTransform.SetSafeActive(m_Rare.gameObject, true);

            // レアリティ
            string star = getStarName( m_Samurai.SamuraiPartsLevel );
            string blank_star = getBlankStarName();
            int rare = (int)m_Samurai.Rare;
            int rare_max = (int)m_Samurai.getRareMax();
            int i;
            // Star i+1 is filled when i is at most the rarity, blank up to the maximum rarity,
            // otherwise hidden. With rare 2 and rare_max 4, Star1 to Star3 are filled, Star4 and
            // Star5 blank, and Star6 and Star7 hidden.
            for( i = 0; i < 7; i++ )
            {
                UISprite star_icon = m_Indexer.getComponent<UISprite>( "Star" + ( i + 1 ) );
                if( i <= rare )
                {
                    CSTransform.SetSafeActive( star_icon.gameObject, true );
                    star_icon.spriteName = star;
                }
                else if( i <= rare_max )
                {
                    CSTransform.SetSafeActive( star_icon.gameObject, true );
                    star_icon.spriteName = blank_star;
                }
                else
                {
                    CSTransform.SetSafeActive( star_icon.gameObject, false );
                }
            }
            // Called after the loop so the grid packs only the stars left active.
            RepositionStar();

            setInfoText( true );
            setElement( true );

            CSTransform.SetSafeActive( m_Empty, false );
            CSTransform.SetSafeActive( m_Blank, false );

            // グレード
            int grade = m_Samurai.EquipCompCount;
            // Two-digit padding: 7 shows as "07", while 123 stays "123".
            m_GradeNum.text = string.Format( "{0:00}" , grade );

            // 図鑑番号
            int catalog = m_Samurai.Data.SortNo;
            // Three-digit padding: 5 shows as "005".
            m_CatalogNum.text = string.Format( "{0:000}" , catalog );

            // Must run before setCatalogStyle, which calls setSimple in catalog mode and would
            // otherwise have its hidden icons shown again.
            UpdateIcons();

            // Re-applies the stored New and catalog flags against the new samurai, so the caller
            // does not have to repeat those calls after each swap.
            setNew( m_isShowNew, m_isNewSerial );
            CSTransform.SetSafeActive( m_FigUnknown, this.Unknown );
            setCatalogStyle( m_isCatalog );
        }

        /// <summary>
        /// 画像読み込み.
        /// </summary>
        /// <returns></returns>
        public override IEnumerator loadAtlas()
        {
            // Does nothing without a samurai, so setSamurai must run first.
            if( m_Samurai == null )
            {
                yield break;
            }

            // State bit 8 is set for the whole load or release; a second call waits here until the
            // first one clears it.
            while ( checkState( 8 ) )
            {
                yield return null;
            }

            // Skips loading when an atlas is already held, so repeated calls load only once.
            if (this.Atlas != null)
            {
                yield break;
            }

            onState( 8 );

            if( m_Samurai != null )
            {
                yield return cGameManager.StartCoroutine( m_Samurai.loadThumbAtlas( false ) );
                this.Atlas = m_Samurai.getThumbAtlas();
                if( this.Atlas != null )
                {
                    CSTransform.SetSafeActive( m_Figure.gameObject, true );
                }

                // For an unknown samurai the atlas is kept but the real image is not assigned.
                if ( !Unknown )
                {
                    CSTransform.SetSafeActive( m_FigUnknown, false );
                    CSTransform.SetSafeActive( m_Figure.gameObject, true );
                    m_Figure.atlas = this.Atlas;
                    m_Figure.spriteName = "thumbnail";
                }
            }
            offState( 8 );
        }

        /// <summary>画像破棄</summary>
        public override IEnumerator releaseAtlas()
        {
            if (m_Samurai == null)
            {
                yield break;
            }
            // Clears state bit 32 before waiting, so the clear happens even if the release later
            // returns without work.
            offState(32);

            while (checkState(8))
            {
                yield return null;
            }

            if (this.Atlas == null)
            {
                yield break;
            }

            onState(8);

            if (m_Samurai != null)
            {
                // Drops the reference from the sprite and from this object before releasing the
                // samurai's atlas.
                this.Atlas = m_Figure.atlas = null;
                m_Samurai.releaseThumbAtlas();
            }
            offState(8);
        }

        /// <summary>
        /// 画像カラーセット.
        /// </summary>
        /// <param name="color">カラー.</param>
        public override void setFigureColor( Color color )
        {
            m_Figure.color = color;
        }

        /// <summary>
        /// 画像非表示.
        /// </summary>
        public override void hideFigure()
        {
            if( m_Figure != null )
            {
                CSTransform.SetSafeActive( m_Figure.gameObject, false );
            }
        }

        /// <summary>
        /// 画像表示.
        /// </summary>
        public override void showFigure()
        {
            if( m_Figure != null )
            {
                CSTransform.SetSafeActive( m_Figure.gameObject, true );
            }
        }
        /// <summary>
        /// サムライ.
        /// </summary>
        public cSamurai Samurai
        {
            get
            {
                return m_Samurai;
            }
            set
            {
                setSamurai( value );
            }
        }


        /// <summary>
        /// 選択番号セット.
        /// </summary>
        /// <param name="no">選択番号.</param>
        public override void check( int no )
        {
            // The number label is updated even for 0; only the check overlay depends on the value
            // being positive.
            m_No = no;
            m_SelectNum.text = m_No.ToString();
            CSTransform.SetSafeActive( m_Check, (m_No > 0) );
        }

        /// <summary>
        /// Shows a two-digit count built from sprites. The value is clamped to 0 to 99, so 37 gives
        /// "n3" and "n7", 150 gives "n9" twice, and -5 gives "n0" twice.
        /// </summary>
        public void checkMaterial( bool enable, int value = 0 )
        {
            CSTransform.SetSafeActive(m_CheckValue, enable);
            if (enable)
            {
                value = Mathf.Clamp(value, 0, 99);
                m_CheckValue10.spriteName = string.Format("n{0}", value / 10);
                m_CheckValue01.spriteName = string.Format("n{0}", value % 10);
            }
        }

        /// <summary>
        /// Shows the stock label as "x" and the count, so 12 gives "x12"; font is applied only
        /// while it is enabled.
        /// </summary>
        public void setStock( bool enable, UIFont font = null, int value = 0 )
        {
            CSTransform.SetSafeActive( m_Stock.gameObject, enable );
            if ( enable )
            {
                m_Stock.bitmapFont = font;
                m_Stock.text = string.Format("x{0}",value);
            }
        }

        /// <summary>
        /// Switches the selection look between a numbered background (true) and a plain check mark
        /// (false); exactly one of the two is active.
        /// </summary>
        public void setCheckNumEnable(bool show_num)
        {
            if (show_num)
            {
                CSTransform.SetSafeActive(m_CheckMark, false);
                CSTransform.SetSafeActive(m_SelectNumBg, true);
            }
            else
            {
                CSTransform.SetSafeActive(m_CheckMark, true);
                CSTransform.SetSafeActive(m_SelectNumBg, false);
            }
        }

        /// <summary>
        /// 選択番号.
        /// </summary>
        /// <returns>選択番号.</returns>
        public override int getCheckNo()
        {
            return m_No;
        }

        /// <summary>
        /// 出撃中アイコン表示設定.
        /// </summary>
        /// <param name="flag">表示するならtrue.</param>
        /// <returns></returns>
        public void setParty( bool flag )
        {
            CSTransform.SetSafeActive( m_Party, flag );
        }

        /// <summary>
        /// ロックアイコン表示設定.
        /// </summary>
        /// <param name="flag">表示するならtrue.</param>
        /// <returns></returns>
        public void setLock( bool flag )
        {
            CSTransform.SetSafeActive( m_Lock, flag );
        }

        /// <summary>
        /// 装備アイコン表示設定.
        /// </summary>
        /// <param name="flag">表示するならtrue.</param>
        /// <returns></returns>
        public void setEquip( bool flag )
        {
            // When flag is true a samurai must be set, because its weapon is read here; setFull
            // checks this before calling.
            if( flag )
            {
                // 武器.
                string equip = "sm_equipment_e";
                cWeapon weapon = m_Samurai.getWeapon();
                if( weapon != null )
                {
                    // 装備.
                    equip = ( weapon.Break == false ) ? "sm_equipment_e" : "sm_break";
                }
                m_Equip.spriteName = equip;
            }
            CSTransform.SetSafeActive( m_Equip.gameObject, flag );
        }

        /// <summary>
        /// グレードアイコン表示設定.
        /// </summary>
        /// <param name="flag">表示するならtrue.</param>
        /// <returns></returns>
        public void setGrade( bool flag )
        {
            // The grade icon is forced off when there is no samurai, or when its feed type is
            // anything but None, whatever flag says.
            if( m_Samurai == null )
            {
                CSTransform.SetSafeActive( m_Grade, false );
                return;
            }
            // 通常以外は表示しない.
            if( m_Samurai.Data.FeedType != eFeedType.None )
            {
                CSTransform.SetSafeActive( m_Grade, false );
                return;
            }

            CSTransform.SetSafeActive( m_Grade, flag );
        }

        /// <summary>
        /// 説明文表示設定.
        /// </summary>
        /// <param name="flag">表示するならtrue.</param>
        public void setInfoText( bool flag )
        {
            // Shows nothing for Simple thumbs, a false flag or a null samurai; otherwise exactly
            // one of the stat text and the level text is shown.
            if( m_ThumbType != eSamuraiThumbType.Simple && flag == true && m_Samurai != null )
            {
                // 説明文をここで決める.
                bool level = false;
                switch ( m_SortType )
                {
                    case eSamuraiSort.SLuck: m_InfoTextLabel.text = "" + m_Samurai.SamuraiLuck; break;
                    // Rank fills the localized format with the current and maximum parts level.
                    case eSamuraiSort.Rank: m_InfoTextLabel.text = string.Format(Text.Get("CommonSamuraiThumbFormat_Rank"), m_Samurai.SamuraiPartsLevel, m_Samurai.PrivateSamuraiPartsLevelMax); break;
                    case eSamuraiSort.Cost: m_InfoTextLabel.text = "" + m_Samurai.DeckCost; break;

                    case eSamuraiSort.HP: m_InfoTextLabel.text = "" + m_Samurai.HP; break;
                    case eSamuraiSort.Power: m_InfoTextLabel.text = "" + m_Samurai.TotalPower; break;
                        
                    case eSamuraiSort.Atk: m_InfoTextLabel.text = "" + m_Samurai.Atk; break;
                    case eSamuraiSort.Def: m_InfoTextLabel.text = "" + m_Samurai.Def; break;
                    case eSamuraiSort.MAtk: m_InfoTextLabel.text = "" + m_Samurai.MAtk; break;
                    case eSamuraiSort.MDef: m_InfoTextLabel.text = "" + m_Samurai.MDef; break;
                    case eSamuraiSort.Agi: m_InfoTextLabel.text = "" + m_Samurai.Agi; break;
                    case eSamuraiSort.Luck: m_InfoTextLabel.text = "" + m_Samurai.Luck; break;
                    case eSamuraiSort.Faith: m_InfoTextLabel.text = "" + m_Samurai.Faith; break;
                    case eSamuraiSort.Care: m_InfoTextLabel.text = "" + m_Samurai.Care; break;
                    case eSamuraiSort.AtkCrt: m_InfoTextLabel.text = "" + m_Samurai.Sp_Atk_Disp; break;
                    case eSamuraiSort.DefCrt: m_InfoTextLabel.text = "" + m_Samurai.Sp_Def_Disp; break;
                    case eSamuraiSort.MAtkCrt: m_InfoTextLabel.text = "" + m_Samurai.Sp_MAtk_Disp; break;
                    case eSamuraiSort.MDefCrt: m_InfoTextLabel.text = "" + m_Samurai.Sp_MDef_Disp; break;
                    // Any sort type not listed, such as Rare or WeaponType, shows the level widget
                    // instead of the stat text.
                    default:
                        level = true;
                        m_LevelNum.text = "" + m_Samurai.Level;
                        break;
                }
                CSTransform.SetSafeActive( m_InfoText, !level );
                CSTransform.SetSafeActive( m_Level, level );
            }
            else
            {
                CSTransform.SetSafeActive( m_InfoText, false );
                CSTransform.SetSafeActive( m_Level, false );
            }
        }

        /// <summary>
        /// 属性アイコン表示設定.
        /// </summary>
        /// <param name="flag">表示するならtrue.</param>
        public void setElement( bool flag )
        {
            // The element widget's visibility follows flag in every branch, but the icon and
            // colors change only for an unknown thumb or a set samurai.
            CSTransform.SetSafeActive( m_Element, flag );
            if (this.Unknown)
            {
                // レアリティを一時的に非表示
                CSTransform.SetSafeActive(m_Rare.gameObject, false);
                // Unknown thumbs use the eElement.Max icon, a white frame and a gray shadow, and
                // hide the rarity and New icons, so their real attributes are not shown.
                m_Element.GetComponent<UISprite>().spriteName = Utility.getElementIconName(eElement.Max);
                m_Frame.color = Color.white;
                m_BaseShadow.color = Color.gray;

                // 未確認キャラはNewを消す
                CSTransform.SetSafeActive(m_New, false);
            }
            else if( m_Samurai != null )
            {
                // The sort type only changes the icon; the frame and shadow colors always come
                // from the element.
                if( m_SortType == eSamuraiSort.WeaponType )
                {
                    m_Element.GetComponent<UISprite>().spriteName = Utility.getWeaponTypeIconName( m_Samurai.WeaponType );
                }
                else if( m_SortType == eSamuraiSort.SamuraiType )
                {
                    m_Element.GetComponent<UISprite>().spriteName = Utility.getDispSamuraiTypeIconName( m_Samurai.Data.DispSamuraiType );
                }
                else
                {
                    m_Element.GetComponent<UISprite>().spriteName = Utility.getElementIconName( m_Samurai.Element );
                }
                m_Frame.color = getColor( m_Samurai.Element );
                m_BaseShadow.color = getBaseColor(m_Samurai.Element);
            }
        }

        /// <summary>
        /// 属性アイコン表示を親密度に変更
        /// おつかれ部屋専用.
        /// </summary>
        public void setIntimacy( cKunoichi kuno )
        {
            // Reuses the element and level widgets to show an intimacy level. GetIntimacy
            // returning -1 shows level 1; any other value is looked up through ParamManager. kuno
            // must not be null when a samurai is set.
            if ( m_Samurai != null )
            {
                m_Element.GetComponent<UISprite>().spriteName = "ck_friendly";
                int intimacy = kuno.GetIntimacy( m_Samurai.UniqueId );
                bool not_intimacy = (intimacy == -1);
                int level = 1;
                if ( !not_intimacy )
                {
                    level = ParamManager.getIntimateDataFromNum((uint)intimacy).Level;
                }
                m_LevelNum.text = level.ToString();
                
                CSTransform.SetSafeActive(m_InfoText, false);
                CSTransform.SetSafeActive(m_Level, true);
            }
        }

        /// <summary>
        /// 図鑑番号表示.
        /// </summary>
        public void setCatalog( bool flag )
        {
            CSTransform.SetSafeActive( m_CatalogNo, flag );
        }

		public void UpdateIcons()
		{
			// Thumb types outside these three, such as None, leave the icons unchanged.
			switch (m_ThumbType)
			{
			case eSamuraiThumbType.Simple:
				setSimple();
				break;
			case eSamuraiThumbType.Normal:
				setNormal();
				break;
			case eSamuraiThumbType.Full:
				setFull();
				break;
			}
		}
		/// <summary>
		/// 普通表示.
		/// </summary>
		void setNormal()
		{
            // Falls back to the simple layout without a samurai; otherwise it matches simple
            // except that m_Info stays visible.
            if( m_Samurai == null )
            {
                setSimple();
                return;
            }

			setEquip( false );
			setLock( false );
			setGrade( false );
			setParty( false );
            CSTransform.SetSafeActive( m_Info, true );
		}
		/// <summary>
		/// シンプル表示.
		/// </summary>
		void setSimple()
		{
			// Hides all four status icons and the info block; used as the base state by the empty,
			// blank, catalog and null-samurai paths.
			setEquip( false );
			setLock( false );
			setGrade( false );
			setParty( false );
            CSTransform.SetSafeActive( m_Info, false );
		}
		/// <summary>
		/// フル表示.
		/// </summary>
		void setFull()
		{
            if( m_Samurai == null )
            {
                setSimple();
                return;
            }

            cWeapon weapon = m_Samurai.getWeapon();

			// Shows the equipment icon only when a weapon is equipped; setEquip then picks the
			// normal or broken sprite.
			setEquip( ( weapon != null ) );	// 武器装備中は、盾も装備中が確定->武器で統一
            setLock( m_Samurai.Favo );
            // Passing true still leaves the grade hidden for samurai whose feed type is not None.
            setGrade( true );
            setParty( m_Samurai.InDeck );

            CSTransform.SetSafeActive( m_Info, true );
		}

        /// <summary>
        /// Calling it with no argument turns catalog mode off. Catalog mode shows the number,
        /// forces the simple layout and shows the rarity only for known samurai; the info text is
        /// shown only outside catalog mode.
        /// </summary>
        public void setCatalogStyle(bool flag = false)
        {
            m_isCatalog = flag;
            setCatalog(m_isCatalog);
            if (m_isCatalog)
            {
                setSimple();
                CSTransform.SetSafeActive(m_Rare.gameObject, !Unknown);
            }
            setInfoText(!m_isCatalog);
        }


        /// <summary>
        /// empty表示.
        /// </summary>
        public virtual void setEmpty()
        {
            // Clears the samurai so setNew and loadAtlas treat this slot as empty.
            m_Samurai = null;
            setSimple();
            CSTransform.SetSafeActive(m_Rare.gameObject, false);
            CSTransform.SetSafeActive( m_Empty, true );
            CSTransform.SetSafeActive( m_Blank, false );
        }

        /// <summary>
        /// blank表示.
        /// </summary>
        public virtual void setBlank()
        {
            m_Samurai = null;
            setSimple();
            CSTransform.SetSafeActive(m_Rare.gameObject, false);
            CSTransform.SetSafeActive( m_Empty, false );
            CSTransform.SetSafeActive( m_Blank, true );
        }

        /// <summary>
        /// New表示.
        /// </summary>
        public void setNew( bool flag = false, bool isnew_serial = false )
        {
            m_isShowNew = flag;
            m_isNewSerial = isnew_serial;

            // Stays false without a samurai, and the && then short-circuits before Friend is read,
            // so the icon is hidden on a null samurai.
            bool new_flag = false;
            if( m_Samurai != null )
            {
                // The serial flag picks which "new" marker is tested: the samurai's own
                // IsNewSerial or its data's IsNew.
                new_flag = isnew_serial ? m_Samurai.IsNewSerial : m_Samurai.Data.IsNew;
            }

            // Friend samurai never show the New icon, even when both flags are set.
            CSTransform.SetSafeActive( m_New, (this.m_isShowNew && new_flag == true) && m_Samurai.Friend == false );
        }

        public void DispPlusSoul(bool disp) { CSTransform.SetSafeActive(m_SoulPlus.gameObject, disp); }
        public void SetPlusSoulAlpha(float alpha) { m_SoulPlus.alpha = alpha; }

		public override void setUnknown( bool flag = false )
		{
			// Stores the flag in the base field, then refreshes the element icon, which applies or
			// removes the unknown look. m_Info stays visible only in catalog mode.
			this.m_Unknown = flag;
			CSTransform.SetSafeActive( m_FigUnknown, Unknown );
			setElement( true );
			CSTransform.SetSafeActive( m_Info, m_isCatalog );
		}

        /// <summary>
        /// Parts levels 0 to 4 map to their own star sprites; 5 and above, and any negative value,
        /// fall to "sm_star_r6".
        /// </summary>
        public static string getStarName(int level)
        {
            switch ( level )
            {
                case 0: return "sm_star";
                case 1: return "sm_star_r2";
                case 2: return "sm_star_r3";
                case 3: return "sm_star_r4";
                case 4: return "sm_star_r5";
                default: return "sm_star_r6";
            }
        }

        public static string getBlankStarName()
        {
            return "sm_star_r_none";
        }
        
        /// <summary>
        /// Frame color for the element; any element not listed gets Color.gray.
        /// </summary>
        public static Color getColor(eElement e)
        {
            switch (e)
            {
                case eElement.Fire: return new Color(0.8784314f, 0.1215686f, 0.1215686f);
                case eElement.Water: return new Color(0.2901961f, 0.7372549f, 1f);
                case eElement.Thunder: return new Color(1f, 0.9019608f, 0.09411765f);
                case eElement.Wind: return new Color(0.7215686f, 0.9490196f, 0.2352941f);
                case eElement.Light: return new Color(1f, 1f, 1f);
                case eElement.Dark: return new Color(0.627451f, 0.3137255f, 0.8313726f);
                default:
                    break;
            }
            // ノーマル.
            return Color.gray;
        }
        
        /// <summary>
        /// Shadow color paired with getColor; elements not listed get the fixed fallback color
        /// below.
        /// </summary>
        public static Color getBaseColor(eElement e)
        {
            switch (e)
            {
                case eElement.Fire: return new Color(0.4901961f, 0, 0);           // 赤系.
                case eElement.Water: return new Color(0, 0.3647059f, 0.7019608f); //青系
                case eElement.Thunder: return new Color(0.7764706f, 0.5490196f, 0); //黄色
                case eElement.Wind: return new Color(0.3529412f, 0.8156863f, 0.09411765f); //緑

                case eElement.Light: return new Color(0.627451f, 0.627451f, 0.627451f);
                case eElement.Dark: return new Color(0.3647059f, 0, 0.5568628f);

                default:
                    break;
            }
            // ノーマル.
            return new Color(0.4862745f, 0.3725490f, 0.2784314f);
        }


        /// <summary>
        /// Pads the enum's integer value to three digits, so 5 gives "ic_wpef_005".
        /// </summary>
        public static string getWeaponEffect(eWeaponEffect e)
        {
            return string.Format("ic_wpef_{0:000}",(int)e);
        }

        /// <summary>
        /// Scales the 110 by 110 touch collider and the visual container together, so the tap area
        /// matches the drawn size; at 0.5 both become 55 wide.
        /// </summary>
        public override void setThumbScale(float xy)
        {
            BoxCollider bc = Object.GetComponent<BoxCollider>();
            bc.size = new Vector3(110 * xy, 110 * xy, 0);

            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            GameObject container = indexer.getGameObject("Container");
            container.transform.localScale = new Vector3(xy,xy,1);
        }

        public override void setButtonMode(eBtnInputMode mode)
        {
            m_Button.Mode = mode;
        }

        /// <summary>
        /// レアリティの再配置
        /// </summary>
        public void RepositionStar()
        {
            // Reposition is called directly only while the grid is active in the hierarchy;
            // otherwise the component is just enabled.
            if (m_Rare.gameObject.activeInHierarchy) m_Rare.Reposition();
            else m_Rare.enabled = true;
        }

        public override void Hide(float delay = 0.0f)
        {
            // Resets the button before hiding so no press state is left over from the hidden
            // thumb.
            m_Button.Reset();
            base.Hide(delay);
        }

        /// <summary>
        /// 決定武将表示
        /// </summary>
        public void SetLeader( bool enable )
        {
            // Always uses the leader sprite; SetRole is the version that picks the sprite from the
            // slot and samurai.
            CSTransform.SetSafeActive( m_Leader.gameObject, enable );
            m_Leader.spriteName = "ic_leader";
        }

        /// <summary>
        /// Party index 0 always shows the leader icon; other slots show the guest or friend icon
        /// for friend samurai, and no icon otherwise, including when there is no samurai.
        /// </summary>
        public void SetRole(int party_index)
        {
            string sprite_name = null;
            cSamurai samurai = m_Samurai;
            if(samurai != null)
            {
                if(party_index == 0)
                {
                    sprite_name = "ic_leader";
                }
                else if(samurai.Friend)
                {
                    if (samurai.Guest)
                    {
                        sprite_name = "ic_guest";
                    }
                    else
                    {
                        sprite_name = "ic_friend";
                    }
                }
            }

            if(sprite_name != null)
            {
                CSTransform.SetSafeActive( m_Leader.gameObject, true );
                m_Leader.spriteName = sprite_name;
            }
            else
            {
                CSTransform.SetSafeActive(m_Leader.gameObject, false);
            }
        }

        /// <summary>
        /// ボタン有効無効かんりたくてUpdateで動作を止めてしまっているのでそれ仕様で代用する
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="fade"></param>
        public override void enableButton(bool flag, bool fade = true)
        {
            // Toggles the collider as well as the base state, so a disabled thumb stops receiving
            // touches; a missing collider is skipped.
            BoxCollider bc = Object.GetComponent<BoxCollider>();
            if (bc != null) bc.enabled = flag;
            base.enableButton(flag, fade);
        }

        public void SetStarDisp(bool disp)
        {
            // The null check lets this run before Awake has found the rarity grid.
            if(m_Rare != null) CSTransform.SetSafeActive(m_Rare.gameObject, disp);
        }

        public override void ResetHold()
        {
            // Sends NGUI an OnPress(false) on the button's object, ending a hold that is still in
            // progress.
            UICamera.Notify( m_Button.gameObject, "OnPress", false );
        }
    }
}
