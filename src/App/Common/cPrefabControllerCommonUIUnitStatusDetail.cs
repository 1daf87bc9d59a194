/*
 * Builds and runs a detail screen for one samurai, weapon or enemy, in a plain mode or in one of
 * four catalog modes. Create loads assets in two batches of pooled coroutines: first the 3D or 2D
 * figure and variation icons, then the info pages, the overlay UI, the optional background and the
 * layout prefab, which it wires together. Update polls input through checkButton, which only sets
 * m_Phase and m_DetailResult. The execute coroutine reacts to those phases until one of them is
 * Exit. Centering an info page in the scroll view calls onCenter, which keeps m_infindex, the
 * paging buttons and the 2D/3D figure in step. The static Execute helpers create, run and destroy
 * instances one after another, moving through a list when a sideways swipe returns a next or
 * previous result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Battle;
using Samurai.App.Home;
using Samurai.App.Home.Catalog;
using Samurai.App.UICommon;
using Samurai.App.Common.Detail;
using Samurai.App.Generic;
using Samurai.SDebug;
using Samurai.Sound;
using Samurai.UI;


namespace Samurai.App.Common
{
    /// <summary>
    /// One instance serves one visit to the screen. It must be built with Create, then run with
    /// execute, and is destroyed by its caller. Only one of m_Samurai, m_Weapon and m_Enemy is set
    /// by Create. m_Mode decides which info pages and variation strips exist. m_InfoItems,
    /// m_infindex and m_variationindex are shared between the input, centering and variation-change
    /// code.
    /// </summary>
    public class cPrefabControllerCommonUIUnitStatusDetail : aPrefabController
    {

        //-------------------------------------------------------------------
        // プロパティ.
        //-------------------
        // 親.
        cSceneControllerHomeCatalog				m_CatalogParent			= null;
		// バリエーション.
		cCatalogVariationList					m_variation				= null;
		// 戻る.
		cMbUIControlButton						m_Return				= null;		
		// メニュー.
		cMbUIControlButton						m_Menu					= null;
		// サムライ.
		cSamurai								m_Samurai				= null;
		// 敵.
		cEnemy									m_Enemy					= null;
		// 武器.
		cWeapon									m_Weapon				= null;
		// 解放したかどうか.
		bool									m_ReqSamuDestroy		= false;
		// フルモード.
		bool									m_FullMode				= false;
		// UIかぶせ.
		cPrefabControllerUIOver					m_UIOver				= null;
        // ステータス情報.
        cPrefabControllerHomeUIUnitGrowthDetailStatus m_Status			= null;
        // プロフィール情報.
        cPrefabControllerHomeUIUnitGrowthDetailProfile m_Profile		= null;
		// プロフィール武器情報.
        cPrefabControllerHomeUICatalogDetailProfile m_ProfileWeaponAndEnemy			= null;
		// プロフィール武器情報(素材武器用).
		cPrefabControllerCommonUIWeaponDetailMaterialProfile m_ProfileWeaponMaterial = null;
		// スキル情報.
        cPrefabControllerHomeUIUnitGrowthDetailSkill m_Skill			= null;
		// ステータス情報.
		cPrefabControllerHomeUICatalogDetailSamuraiStatus m_CatalogSamuraiStatus		= null;
		// ステータス情報.
		cPrefabControllerHomeUIWeaponDetailStatus m_WeaponDetail		= null;
		// くノ一武器用の特殊ページ.
		cPrefabControllerHomeUICatalogDetailKunoichiWeapon m_CatalogKunoichiWeapon		= null;
        // この下に並ぶ情報.
        System.Collections.ArrayList			m_InfoItems				= new System.Collections.ArrayList();
        // グリッドの情報.
        UIGrid									m_Grid					= null;
        // レアの情報.
        UIGrid									m_RareGrid				= null;
		// 属性の情報.
		UIGrid									m_ElementGrid			= null;
        // 属性のバリエーション.
        cPrefabElementVariation[]				m_ElementVariation		= null;
		// レアのファブ.
		cPrefabRareVariation[]					m_RareVariation			= null;
        // 中央寄せ.
        UICenterOnChild							m_Center				= null;
        // インフォビュー.
        UIScrollView							m_InfoView				= null;
        // 現在の情報.
        int										m_infindex				= -1;
        // ダウンボタン.
        cMbUIControlButton						m_BtnDown				= null;
        // アップボタン.
        cMbUIControlButton						m_BtnUp					= null;
        // 上下スワイプ.
        cMbUIControlSwipe						m_SwipeVertical			= null;
        // 左右スワイプ.
        cMbUIControlSwipe						m_SwipeHorizontal		= null;
        // スワイプのEnable.
        bool									m_SwipeEnable			= true;
		// 立ち絵化.
		cMbUIControlButton						m_FigBtn				= null;
        // ダウンボタン.
        GameObject								m_BtnDownObj			= null;
        // アップボタン.
        GameObject								m_BtnUpObj				= null;
		// 全体.
		GameObject								m_All					= null;
        // 下の案内ラベル.
        UILabel									m_NavDown				= null;
	
		// グレードの数値.
		UILabel									m_Grade1				= null;
		/// <summary>
		/// The grade labels come in pairs. Apply writes the same text into both labels of a pair,
		/// and skips a pair when either label is missing from the prefab.
		/// </summary>
		UILabel									m_Grade2				= null;
		UILabel									m_GradeMax1				= null;
		UILabel									m_GradeMax2				= null;
		/// <summary>
		/// Create deactivates this object for samurai whose feed type is not Samurai, so only real
		/// samurai show the equip-completion grade.
		/// </summary>
		GameObject								m_GradeBase				= null;
		// 武器セロットの表示.
		cMbUICommonWeaponSlot					m_mbWeaponSlot			= null;
		// 運.
		cMbUICommonStatusParam					m_mbLuck				= null;
		// 3D表示.
		cUnitDetail3D							m_Detail3D				= null;
		// 情報のタイトル.
		string[]								m_InfoTitles			= null;
		// 表示モード.
		eDetailMode								m_Mode;
		// 2D表示.
		cPrefabControllerDetail2D				m_Fig					= null;
		// 音声.
		cMbCriAtomSource						m_Voice					= null;
		// ID.
		uint									m_ID					= 0;
		// 結果.
		eDetailResult							m_DetailResult;
		// 読み込み完了.
		bool									m_AtlasOk				= false;
		// バリエーションの番号.
		int										m_variationindex		= -1;
		// 図鑑番号.
		int										m_CatalogNo				= -1;

		// スワイプの有効化.
		public bool SwipeEnable {
			// Combined with the dialog checks in isSwipeEnable, this gates vertical page swipes
			// and the horizontal next/previous swipes. The static plain-mode helpers set it to
			// false after Create.
			get { return m_SwipeEnable; }
			set { m_SwipeEnable = value; }
		}
        //-------------------------------------------------------------------
        // 実装.
		public cPrefabControllerCommonUIUnitStatusDetail( aSceneController parentScene, bool withBG ) : base(parentScene)
		{
			// The background is created only when requested. Its create coroutine is pooled in the
			// second batch of Create, it is shown in execute, and ReleaseBase destroys it.
			if(withBG) {
				m_UIBackground	= new cPrefabControllerCommonBackground(ParentScene);
			}
		}
		
        //-------------------
        // 結果を得る.
        public eDetailResult Result
        {
            // execute resets this to None. A left or right horizontal swipe sets ChangeSamuraiNext
            // or ChangeSamuraiPrev. The static helpers treat None as "leave the screen" and either
            // other value as "open the neighbouring entry".
            get { return m_DetailResult; }
        }
		// モード
		ePhase					m_Phase					= ePhase.None;
        //-------------------
        private enum ePhase
        {
            /// <summary>
            /// None means execute is idle and checkButton may read input. Exit ends execute's loop.
            /// Menu, Change and EquipInfo are handled inside execute's loop, which puts the phase
            /// back to None afterwards.
            /// </summary>
            None = 0,
            Init,
            Exit,
			Menu,
			Change,
			EquipInfo,
			Max
        };
		// この上にかぶさる背景.
		cPrefabControllerCommonBackground m_UIBackground			= null;

		//-------------------
		// 主.
		public override void Awake()
		{
			// 選択ボタン.
			cMbUIControlIndexer indexer	= Object.GetComponent<cMbUIControlIndexer>();
			// Controls are looked up by name in the prefab's indexer. checkButton reads m_Return
			// without a null check, so the prefab needs a "Return" entry. "Menu" may be absent.
			m_Return				= indexer.getComponent<cMbUIControlButton>("Return");
			m_Menu					= indexer.getComponent<cMbUIControlButton>("Menu");

			// グレードの数値取得.
			m_Grade1	= indexer.getComponent<UILabel>("GradeValue1");
			// Any of these labels may be missing. Apply tests each pair for null before writing to
			// it.
			m_Grade2	= indexer.getComponent<UILabel>("GradeValue2");
			m_GradeMax1	= indexer.getComponent<UILabel>("GradeValueMax1");
			m_GradeMax2	= indexer.getComponent<UILabel>("GradeValueMax2");

			m_GradeBase		= indexer.getGameObject("Grade");

			// 全体.
			m_All			= indexer.getGameObject("All");

			// 表示完了.
			ShowInit();
		}
		//-------------------
		// 初期化.
		void initContents()
		{
			// Every control below is taken from the overlay prefab and the 2D figure. Create
			// therefore calls this only after m_UIOver and m_Fig have finished creating, and
			// before any AddItem call, because AddItem needs m_Grid.
			m_Grid				= m_UIOver.Grid;
			m_RareGrid			= m_UIOver.RareGrid;
			m_ElementGrid		= m_UIOver.ElementGrid;
			m_Center			= m_UIOver.CenterOnChild;
			m_InfoView			= m_UIOver.ScrollView;
			m_BtnDown			= m_UIOver.BtnDown;
			m_BtnUp				= m_UIOver.BtnUp;
			m_BtnDownObj		= m_UIOver.BtnDownObj;
			m_BtnUpObj			= m_UIOver.BtnUpObj;
			m_SwipeHorizontal	= m_UIOver.SwipeHorizontal;
			m_SwipeVertical		= m_UIOver.SwipeVertical;
			m_NavDown			= m_UIOver.NavDown;
			// Each time the scroll view centers a page, onCenter runs. This is how the current
			// page index and the buttons get updated after CenterOn calls.
			m_Center.onCenter	= onCenter;

			// The figure button starts disabled. onCenter enables it while the profile page is
			// centered and disables it again when that page is left.
			m_FigBtn			= m_Fig.FigBtn;
			m_FigBtn.Mode		= eBtnInputMode.Disable;

			// 武器スロット表示.
			m_mbWeaponSlot		= m_UIOver.WeaponSlot;
			m_mbLuck			= m_UIOver.Luck;
		}
		//-------------------
		void Apply() {
			// Refreshes the grade and object-number labels and highlights the variation icon whose
			// data ID equals m_ID, storing that position in m_variationindex. For example, if the
			// variation IDs are 101, 102 and 103 and m_ID is 102, icon 1 is selected and the
			// others are cleared. If no entry matches, m_variationindex keeps its old value.
			if(m_Samurai != null) {
				// グレードの設定.
				if(m_Grade1 != null && m_Grade2 != null) {
					// The completed count and the maximum go to separate labels. A count of 3 out
					// of 5 is shown as "3" and "/5".
					string s = string.Format("{0}", m_Samurai.EquipCompCount);
					m_Grade2.text = s;
					m_Grade1.text = s;
				}
				
				if(m_GradeMax1 != null && m_GradeMax2 != null) {
					string s = string.Format("/{0}", m_Samurai.EquipCompCountMax);
					m_GradeMax1.text = s;
					m_GradeMax2.text = s;
				}

			}

			UILabel objTypeID = m_UIOver.ObjectID;
			if (objTypeID != null) 
			{
				// The localized format string receives the SortNo-based catalog number set by
				// Create, SetSamurai or ChangeVariation.
				objTypeID.text = string.Format(Text.Get("HomeCatalogObjectID"), m_CatalogNo);
			}

			if(m_RareVariation != null) {
				// Rare icons exist only in the samurai and weapon catalog modes. Samurai mode
				// reads cSamuraiData entries and the weapon modes read cWeaponData entries at the
				// same positions. The icon order must therefore match the variation list.
				if(m_Mode == eDetailMode.StatusCatalog) {
					for(int i = 0; i < m_RareVariation.Length; i ++) {
						cSamuraiData ss   = m_variation.get<cSamuraiData>(i);
						bool         flag = false;
						if(ss != null && m_ID == (uint)ss.ID) {
							flag           = true;
							m_variationindex = i;
						}
						m_RareVariation[i].SetSelect(flag);
					}
				}
				else {
					for(int i = 0; i < m_RareVariation.Length; i ++) {
						cWeaponData ss   = m_variation.get<cWeaponData>(i);
						bool        flag = false;
						if(ss != null && m_ID == (uint)ss.ID) {
							flag           = true;
							m_variationindex = i;
						}
						m_RareVariation[i].SetSelect(flag);
					}
				}
			}

			// Element icons are created only in enemy catalog mode, so the variation list is read
			// as cEnemyData here.
			if(m_ElementVariation != null) {
				for(int i = 0; i < m_ElementVariation.Length; i ++) {
					cEnemyData ss   = m_variation.get<cEnemyData>(i);
					bool       flag = false;
					if(ss != null && m_ID == (uint)ss.ID) {
						flag           = true;
						m_variationindex = i;
					}
					m_ElementVariation[i].SetSelect(flag);
				}
			}
		}
		//-------------------
		public override void Start()
		{
			// Marks base initialization as finished. Update ignores input until IsInitialize is
			// true.
			InitializeEnd();
		}
		//-------------------
		public override void Update()
		{
			// Input is not polled before initialization, or while the base reports IsPlaying.
			if(IsInitialize == false) {
				return;
			}
			if(IsPlaying == true) {
				return;
			}
			
            checkButton();

            // The 3D model's weapon rotation advances every frame while a 3D view exists, whatever
            // page is shown.
            if (m_Detail3D != null)
            {
                //３Dのモデルの回転処理.
                m_Detail3D.UpdateWeaponRotation();
            }
            
        }
        //-------------------
        // 生成.
		public IEnumerator Create(object item,
            eDetailMode mode = eDetailMode.StatusEasy, 
            cCatalogVariationList variation = null)
		{
            // Create runs in this order. It sets up the 3D layer, then starts the model load for
            // the mode and builds page controllers and titles. It waits for the first pool of
            // figure and variation prefabs, then for the UI_Over root. It pools page, overlay,
            // background and bundle loads and waits again. Finally it instantiates the layout,
            // wires pages into the grid and applies the selection. The model load started with
            // StartCoroutine is not awaited here, so callers poll IsSamuraiOK, IsWeaponOK or
            // IsEnemyOK.
            cLoadCheck lc = new cLoadCheck(eTTY.UI);
            lc.TimeLog("unit status load start!");

            ArrayList corList = new ArrayList();

			// variation may be null in StatusEasy. Only the catalog modes read variation.Count, so
			// they require a list.
			m_variation	= variation;

			// キャラクター読み込み.
            yield return cGameManager.StartCoroutine( cUnitDetail3D.InitLayer());

			cResourceManager	rm		= ParentScene.ResourceManager;
			cAssetBundle		bundle	= null;

            // m_Mode must be set before the switch, because the page controllers, the figure and
            // onCenter all branch on it.
            m_Mode = mode;
            Debug.Log(string.Format("m_Mode:{0}",m_Mode));
            switch (m_Mode)
            {
                case eDetailMode.StatusEasy:
                    {
                        // LoadSamurai runs alongside the rest of Create. A Samurai feed type gets
                        // three pages (status, skill, detail) and any other feed type gets only
                        // the profile page. The title order must match the AddItem order further
                        // down, because onCenter labels the down button with m_InfoTitles[index +
                        // 1].
                        m_Samurai = (cSamurai)item;
                        cGameManager.StartCoroutine(LoadSamurai());
                        bool isEasy = (m_Mode == eDetailMode.StatusEasy);
                        if (m_Samurai.Data.FeedType == eFeedType.Samurai)
                        {
                            m_Status = new cPrefabControllerHomeUIUnitGrowthDetailStatus(ParentScene, isEasy);
                            m_Skill = new cPrefabControllerHomeUIUnitGrowthDetailSkill(ParentScene, isEasy);
                            m_InfoTitles = new string[3]{Text.Get("HomeCatalogStatus"),Text.Get("HomeCatalogSkill"),Text.Get("HomeCatalogDetail")};
                        }
                        else {
                            m_InfoTitles = new string[1] { Text.Get("HomeCatalogDetail") };
                        }
                        m_Profile = new cPrefabControllerHomeUIUnitGrowthDetailProfile(ParentScene, isEasy);
                    }
                    break;
                case eDetailMode.StatusCatalog:
                    {
                        m_Samurai = (cSamurai)item;
                        // The catalog view always uses the simplified profile layout, whatever
                        // isEasy is in StatusEasy.
                        bool isEasy = true;
                        cGameManager.StartCoroutine(LoadSamurai());
                        if (m_Samurai.Data.FeedType == eFeedType.Samurai)
                        {
                            m_CatalogSamuraiStatus = new cPrefabControllerHomeUICatalogDetailSamuraiStatus(ParentScene);
                            m_InfoTitles = new string[2] { Text.Get("HomeCatalogStatus"), Text.Get("HomeCatalogDetail") };
                        }
                        else {
                            m_InfoTitles = new string[1] { Text.Get("HomeCatalogDetail") };
                        }
                        m_Profile = new cPrefabControllerHomeUIUnitGrowthDetailProfile(ParentScene, isEasy);
                        if (m_Samurai.Data.FeedType == eFeedType.Samurai)
                        {
                            // The array has one slot per variation entry. CreateVariation fills
                            // the slots inside the pooled coroutine, so they are usable only after
                            // the first cCoroutine.Run loop ends.
                            m_RareVariation = new cPrefabRareVariation[variation.Count];
                            cCoroutine.Pool(
                                cPrefabRareVariation.CreateVariation(ParentScene, m_Mode, m_RareVariation, variation),
                                corList);
                        }

                    }
                    break;
                case eDetailMode.StatusCatalogWeapon:
                    {
                        m_Weapon = (cWeapon)item;
                        cGameManager.StartCoroutine(LoadWeapon());
                        // A material weapon gets only the material profile page. Any other weapon
                        // gets a status page plus the shared profile. With a single page, onCenter
                        // finds that index 0 is also the last index and never reads the second
                        // title.
                        if(m_Weapon.Data.IsMaterial) {
                            m_ProfileWeaponMaterial		= new cPrefabControllerCommonUIWeaponDetailMaterialProfile(ParentScene);
                        }
                        else {
                            m_WeaponDetail				= new cPrefabControllerHomeUIWeaponDetailStatus(ParentScene);
                            m_ProfileWeaponAndEnemy		= new cPrefabControllerHomeUICatalogDetailProfile(ParentScene);
                        }
                        m_InfoTitles					= new string[2] { Text.Get("HomeCatalogStatus"), Text.Get("HomeCatalogDetail") };
                        if(!m_Weapon.Data.IsMaterial) {
                            m_RareVariation					= new cPrefabRareVariation[variation.Count];
                            cCoroutine.Pool(cPrefabRareVariation.CreateVariation(ParentScene, m_Mode, m_RareVariation, variation),
                                    corList);
                        }
                    }
                    break;
                case eDetailMode.StatusCatalogKunoichiWeapon:
                    {
                        m_Weapon = (cWeapon)item;
                        cGameManager.StartCoroutine(LoadWeapon());
                        // The kunoichi weapon view swaps the regular weapon status page for its
                        // own special page, while sharing the same profile controller and titles.
                        m_CatalogKunoichiWeapon = new cPrefabControllerHomeUICatalogDetailKunoichiWeapon(ParentScene);
                        m_ProfileWeaponAndEnemy				= new cPrefabControllerHomeUICatalogDetailProfile(ParentScene);
                        m_InfoTitles						= new string[2] { Text.Get("HomeCatalogStatus"), Text.Get("HomeCatalogDetail") };
                        if(!m_Weapon.Data.IsMaterial) {
                            m_RareVariation						= new cPrefabRareVariation[variation.Count];
                            cCoroutine.Pool(cPrefabRareVariation.CreateVariation(ParentScene, m_Mode, m_RareVariation, variation),
                                    corList);
                        }
                    }
                    break;
                case eDetailMode.StatusCatalogEnemy:
                    {
                        m_Enemy = (cEnemy)item;
                        cGameManager.StartCoroutine(LoadEnemy());
                        m_ProfileWeaponAndEnemy	= new cPrefabControllerHomeUICatalogDetailProfile(ParentScene);
                        m_InfoTitles			= new string[1] { Text.Get("HomeCatalogDetail") };
                        // Enemy variations are shown as element icons instead of rare icons.
                        // checkButton and Apply handle the two arrays separately.
                        m_ElementVariation	= new cPrefabElementVariation[variation.Count];

                        cCoroutine.Pool( cPrefabElementVariation.CreateVariation(ParentScene, m_Mode, m_ElementVariation, variation), corList);
                    }
                    break;

            }

			// 2D表示の読み込み.
			if(m_Samurai != null) {
				// The 2D figure is built for whichever item this mode set. Samurai and enemies use
				// a square background and weapons use a circular one.
				m_Fig = new cPrefabControllerDetail2D(ParentScene, m_Mode);
				m_Fig.SetSamurai(m_Samurai);
				cCoroutine.Pool(m_Fig.Create(cPrefabControllerDetail2D.BGMode.Square),corList);
			}
			if(m_Enemy != null) {
				m_Fig = new cPrefabControllerDetail2D(ParentScene, m_Mode);
				m_Fig.SetEnemy(m_Enemy);
				cCoroutine.Pool(m_Fig.Create(cPrefabControllerDetail2D.BGMode.Square),corList);
			}
            if (m_Weapon != null)
            {
                m_Fig = new cPrefabControllerDetail2D(ParentScene, m_Mode);
                m_Fig.SetWeapon(m_Weapon);
                cCoroutine.Pool(m_Fig.Create(cPrefabControllerDetail2D.BGMode.Circle), corList);
            }

            // First wait: it yields one frame at a time until every pooled coroutine (variation
            // icons and figure) reports done.
            while (cCoroutine.Run(corList))
            {
                yield return null;
            }
            
            //UI Rootができるまで待つ.
            while (cUtility.GetRoot(eLayer.UI_Over) == null)
            {
                // The info pages and the overlay are created on the UI_Over layer, so their
                // creation waits until that root exists.
                yield return null;
            }

            //UIオーバーは最後でいい.
            
            if (m_Status != null)
            {
                // Second batch: page controllers, the overlay and the background are pooled into
                // the same list and run together with the bundle load added below.
                cCoroutine.Pool(m_Status.Create(m_Samurai, eLayer.UI_Over), corList);
            }
            if(m_CatalogSamuraiStatus != null) {
                cCoroutine.Pool(m_CatalogSamuraiStatus.Create(m_Samurai), corList);
            }
            
            if (m_Skill != null)
            {
                cCoroutine.Pool(m_Skill.Create(m_Samurai, eLayer.UI_Over), corList);
            }
            if (m_Profile != null)
            {
                cCoroutine.Pool(m_Profile.Create(m_Samurai, eLayer.UI_Over), corList);
            }
            if(m_WeaponDetail != null) {
                cCoroutine.Pool(m_WeaponDetail.Create(
					true,
					cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Catalog), corList);
            }
            if(m_CatalogKunoichiWeapon != null) {
                cCoroutine.Pool(m_CatalogKunoichiWeapon.Create(
						m_Weapon), corList);
            }
            
            if(m_ProfileWeaponAndEnemy != null) {
                if(m_Enemy != null) {
                    cCoroutine.Pool(m_ProfileWeaponAndEnemy.Create(m_Enemy), corList);
                }
                else
                if(m_Weapon != null) {
                    cCoroutine.Pool(m_ProfileWeaponAndEnemy.Create(m_Weapon), corList);
                }
            }
            if(m_ProfileWeaponMaterial != null && m_Weapon != null) {
                cCoroutine.Pool(m_ProfileWeaponMaterial.Create(), corList);
            }
            
            // The overlay holds the grid, scroll view, buttons and swipe areas that initContents
            // later copies into fields.
            m_UIOver = new cPrefabControllerUIOver(ParentScene, m_Mode);
            cCoroutine.Pool(m_UIOver.Create(), corList);
            if(m_UIBackground != null) {
                cCoroutine.Pool(m_UIBackground.create(),corList);
            }

			// Each supported mode picks its layout bundle and sets m_ID and m_CatalogNo, which
			// Apply uses. Any other mode ends Create here, before anything is instantiated.
			switch(m_Mode) {
			case eDetailMode.StatusEasy:
				bundle	= rm.Load("UI/Common/UIUnitStatusDetail", false );
                m_ID = (uint)m_Samurai.ID;
				m_CatalogNo	= m_Samurai.Data.SortNo;
				break;

            case eDetailMode.StatusCatalog:
                // Catalog modes require ParentScene to be a cSceneControllerHomeCatalog, because
                // the cast throws otherwise. The Menu phase in execute uses this parent.
                m_CatalogParent = (cSceneControllerHomeCatalog)ParentScene;
				bundle	= rm.Load("UI/Home/UICatalogDetail", false );
				m_ID = (uint)m_Samurai.ID;
				m_CatalogNo	= m_Samurai.Data.SortNo;
				break;

			case eDetailMode.StatusCatalogWeapon:
                m_CatalogParent = (cSceneControllerHomeCatalog)ParentScene;
				bundle	= rm.Load("UI/Home/UICatalogDetail", false );
				m_ID = (uint)m_Weapon.ID;
				m_CatalogNo	= m_Weapon.Data.SortNo;
				break;

            case eDetailMode.StatusCatalogKunoichiWeapon:
                m_CatalogParent = (cSceneControllerHomeCatalog)ParentScene;
                bundle = rm.Load("UI/Home/UICatalogDetail", false);
                m_ID = (uint)m_Weapon.ID;
                m_CatalogNo = m_Weapon.Data.SortNo;
                break;

			case eDetailMode.StatusCatalogEnemy:
                m_CatalogParent = (cSceneControllerHomeCatalog)ParentScene;
				bundle	= rm.Load("UI/Home/UICatalogDetail", false );
				m_ID = (uint)m_Enemy.ID;
				m_CatalogNo	= m_Enemy.Data.SortNo;
				break;

			default : 
				yield break;
			}
            // The bundle load joins the second batch, so the layout and all pages are ready
            // together when the loop below ends.
            cCoroutine.Pool(cCoroutine.IsLoading(bundle, false), corList);

            while (cCoroutine.Run(corList))
            {
                yield return null;
            }
            
            if (m_WeaponDetail != null)
            {
                // SetStatus is called only after the weapon status page has finished initializing.
                // Filling it earlier would target objects that do not exist yet.
                while (!m_WeaponDetail.IsInitialize)
                {
                    yield return null;
                }
                m_WeaponDetail.SetStatus(m_Weapon, false);
            }
            if (m_ProfileWeaponMaterial != null && m_Weapon != null)
            {
                while (!m_ProfileWeaponMaterial.IsInitialize)
                {
                    yield return null;
                }
                m_ProfileWeaponMaterial.SetProfile(m_Weapon);
                m_ProfileWeaponMaterial.SetCatalogPosition();
            }
            // The layout prefab is instantiated under this controller on UI_Over. The bundle is
            // then unloaded with false, which per Unity's AssetBundle semantics keeps
            // already-instantiated objects.
            rm.InstantiatePrefabUI(bundle.Object, this, eLayer.UI_Over, string.Empty);
			bundle.Unload(false);

			// AddItem only places pages into m_Grid and m_InfoItems once initContents has set
			// m_Grid. Null pages are skipped, so m_InfoItems ends up holding the existing pages in
			// the order of these calls.
			initContents();
			AddItem(m_Status);
			AddItem(m_CatalogSamuraiStatus);
			AddItem(m_Skill);
			AddItem(m_Profile);
			AddItem(m_WeaponDetail);
			AddItem(m_CatalogKunoichiWeapon);
			AddItem(m_ProfileWeaponAndEnemy);
			AddItem(m_ProfileWeaponMaterial);
			
			// The figure and overlay are registered as children without entering the grid. They
			// are not pages and do not count toward m_InfoItems.
			if(m_Fig != null) {
				AddChildPrefabController(m_Fig);
			}
			
			AddChildPrefabController(m_UIOver);

			// 武器枠表示.
			if(m_Samurai != null) {
				// The weapon slot and the luck gauge apply only to Samurai feed types and are
				// hidden for every other type. The slot needs the equipped weapon's thumbnail
				// atlas, which ReleaseItem frees again.
				if(m_mbWeaponSlot != null) {
					if(m_Samurai.Data.FeedType == eFeedType.Samurai) {
						CSTransform.SetSafeActive(m_mbWeaponSlot.gameObject, true);
						cWeapon	weapon = m_Samurai.getWeapon();
						m_mbWeaponSlot.SetWeapon(weapon, m_Samurai.WeaponType);
						if(weapon != null) {
							// アトラスの準備を行う.
							yield return cGameManager.StartCoroutine(weapon.Data.loadThumbAtlas());
							// The atlas is assigned only after loadThumbAtlas has completed, so
							// the slot never shows a half-loaded atlas.
							m_mbWeaponSlot.Atlas = weapon.Data.getThumbAtlas();
						}
					}
					else {
						// 非アクティブ.
						CSTransform.SetSafeActive(m_mbWeaponSlot.gameObject, false);
					}
				}
				// 運.
				if(m_mbLuck != null) {
					if(m_Samurai.Data.FeedType == eFeedType.Samurai) {
						CSTransform.SetSafeActive(m_mbLuck.gameObject, true);
						// Current and Prev are set to the same value, so the gauge shows no change
						// from a previous value.
						m_mbLuck.Current = m_mbLuck.Prev = m_Samurai.SamuraiLuck;
						m_mbLuck.Max = cSamurai.SamuraiLuckMax;
					}
					else {
						// 非アクティブ.
						CSTransform.SetSafeActive(m_mbLuck.gameObject, false);
					}
				}
			}

			if(m_RareVariation != null && m_RareGrid != null) {
				// Three icons fit at the default grid position. Each icon beyond three shifts the
				// grid left by half a cell so the strip stays centered. For example, 5 icons with
				// cellWidth 100 give x = 100 × 0.5 × 2 = 100, so the grid moves 100 units left.
				if(m_RareVariation.Length > 3) {
					float x = m_RareGrid.cellWidth * 0.5f * (m_RareVariation.Length - 3);
					Vector3 pos = m_RareGrid.gameObject.transform.localPosition;
					pos.x -= x;
					m_RareGrid.gameObject.transform.localPosition = pos;
				}

				// Index 0 is used without a length check, so a catalog samurai or weapon needs at
				// least one variation entry.
				m_RareVariation[0].setSpace(false);
				for(int i=0; i<m_RareVariation.Length; ++i)
				{
					var itm = m_RareVariation[i];
					m_RareGrid.AddChild(itm.Object.transform);
					AddChildPrefabController(itm);

					// Icons for variations the variation list reports as not open are shown
					// grayed. checkButton still reacts when they are pressed.
					bool opn = m_variation.IsOpen(i);
					itm.SetGray(!opn);

				}
				m_RareGrid.Reposition();
			}

			if(m_ElementVariation != null && m_ElementGrid != null) {
				for(int i=0; i<m_ElementVariation.Length; ++i) {
					var itm = m_ElementVariation[i];
					// The position is zeroed before reparenting into the grid, so Reposition lays
					// out from a known origin.
					itm.Object.transform.localPosition = Vector3.zero;
					m_ElementGrid.AddChild(itm.Object.transform);
					AddChildPrefabController(itm);

					bool opn = m_variation.IsOpen(i);
					itm.SetGray(!opn);
				}
				m_ElementGrid.Reposition();
			}

			// OnDestroy may have run while Create was still yielding. In that case the objects
			// loaded since then are released here, so they are not left alive after the screen is
			// gone.
			if(m_ReqSamuDestroy) {
				ReleaseItem();
				ReleaseBase();
            }

			// Lays out the page grid and resets the scroll view so the first page starts in view.
			ResetPosition();
			
			// サムライ以外はグレードを非表示.
			if(m_Samurai != null && m_Samurai.Data.FeedType != eFeedType.Samurai && m_GradeBase != null) {
				// Hides the grade display for samurai whose feed type is not Samurai.
				CSTransform.SetSafeActive(m_GradeBase, false);
			}

			// Apply runs last, because it needs m_ID, m_CatalogNo and the variation icons set up
			// above.
			Apply();
            lc.TimeLog("samurai detail load end!");
		}
        //-------------------
        // 解放.
        private void ReleaseBase()
        {
            // Destroys every page controller and the background, then nulls each field. Because of
            // the null checks, calling this again (from OnDestroy and from the end of Create) does
            // nothing the second time.
            if (m_Status != null)
            {
                m_Status.Destroy(true);
                m_Status = null;
            }
            if (m_Skill != null)
            {
                m_Skill.Destroy(true);
                m_Skill = null;
            }
            if(m_CatalogSamuraiStatus != null) {
                m_CatalogSamuraiStatus.Destroy(true);
                m_CatalogSamuraiStatus = null;
            }
            if (m_Profile != null)
            {
                m_Profile.Destroy(true);
                m_Profile = null;
            }
            if (m_UIBackground != null)
            {
                m_UIBackground.Destroy(true);
                m_UIBackground = null;
            }
            if(m_WeaponDetail != null) {
                m_WeaponDetail.Destroy(true);
                m_WeaponDetail = null;
            }
            if(m_CatalogKunoichiWeapon != null) {
                m_CatalogKunoichiWeapon.Destroy(true);
                m_CatalogKunoichiWeapon = null;
            }
            if(m_ProfileWeaponAndEnemy != null) {
                m_ProfileWeaponAndEnemy.Destroy(true);
                m_ProfileWeaponAndEnemy = null;
            }
            if(m_ProfileWeaponMaterial != null) {
                m_ProfileWeaponMaterial.Destroy(true);
                m_ProfileWeaponMaterial = null;
            }
        }
        //-------------------
        // サムライの読み込み.
        private IEnumerator LoadSamurai()
        {
            // m_AtlasOk stays false while the model loads, so IsSamuraiOK reports false during
            // that time. Only Samurai feed types get a 3D model. The voice starts after loading so
            // it plays together with the finished model.
            m_AtlasOk = false;
			if(m_Samurai.Data.FeedType == eFeedType.Samurai) {
				m_Detail3D = new cUnitDetail3D(ParentScene);
				yield return cGameManager.StartCoroutine(m_Detail3D.Create(m_Samurai));
			}
			m_AtlasOk = true;
			
			// 音声.
			PlayVoice();
        }



        /// <summary>
        /// Weapons have no 3D model. The flag becomes true one frame after the start, which is
        /// enough for IsWeaponOK.
        /// </summary>
        private IEnumerator LoadWeapon()
        {
            m_AtlasOk = false;
            yield return null;
            m_AtlasOk = true;
        }

        /// <summary>
        /// The enemy model is built in a new 3D view. IsEnemyOK needs both this flag and the view's
        /// own IsOk.
        /// </summary>
        private IEnumerator LoadEnemy()
        {
            m_AtlasOk = false;
            //3D
            m_Detail3D = new cUnitDetail3D(ParentScene);
            yield return cGameManager.StartCoroutine(m_Detail3D.CreateEnemy(m_Enemy));
            
            m_AtlasOk = true;
        }

		// サムライ準備.
		public bool IsSamuraiOK
		{
			get
			{
				// True only when a samurai is set and its load has finished. For a Samurai feed
				// type, the 3D view must also exist and report IsOk. Other feed types only need
				// m_AtlasOk.
				if (m_Samurai == null)
				{
					return false;
				}

				bool detalsOk = true;
				if(m_Samurai.Data.FeedType == eFeedType.Samurai) {
					if(m_Detail3D == null) {
						return false;
					}
					detalsOk = m_Detail3D.IsOk;
				}
				if (!m_AtlasOk) {
					return false;
				}
				
				return detalsOk;
			}
		}
        //-------------------
        public bool IsWeaponOK
        {
            get
            {
                // A weapon counts as ready once LoadWeapon has set the flag.
                if (m_Weapon == null)
                {
                    return false;
                }
                return (m_AtlasOk) ? true : false;
            }
        }
        //-------------------
        public bool IsEnemyOK
        {
            get
            {
                // An enemy counts as ready when the flag is set and its 3D view reports IsOk.
                if (m_Enemy == null)
                {
                    return false;
                }
                if (m_Detail3D == null)
                {
                    return false;
                }
                return (m_AtlasOk && m_Detail3D.IsOk) ? true : false;
            }
        }
        //-------------------
        // 解放.
        private void ReleaseItem()
        {
            // Frees what the current item holds: the 3D view, the equipped weapon's thumbnail
            // atlas (loaded at the end of Create) and the samurai's voice cue sheet. Afterwards
            // all three item fields are null, whichever of them was set.
            if (m_Detail3D != null)
            {
                m_Detail3D.Release();
                m_Detail3D = null;
            }

            if (m_Samurai != null)
            {
				if(m_mbWeaponSlot != null) {
					// The slot's atlas reference is cleared before the atlas itself is released,
					// so the slot never points at a freed atlas.
					m_mbWeaponSlot.Atlas = null;
					cWeapon	weapon = m_Samurai.getWeapon();
					if(weapon != null) {
						weapon.Data.releaseThumbAtlas();
					}
				}
				if(m_Samurai.Data.FeedType == eFeedType.Samurai) {
                	// Only Samurai feed types have voice played by PlayVoice, so only their cue
                	// sheet is released.
                	SoundManager.ReleaseCueSheetImmediate(m_Samurai.Data.CueSheetName);
				}
                m_Samurai = null;
            }
            if (m_Weapon != null)
            {
                m_Weapon = null;
            }
            if (m_Enemy != null)
            {
                m_Enemy = null;
            }
        }
        //-------------------
        // サムライの再設定
        public IEnumerator SetSamurai(cSamurai sam)
        {
            // Replaces the shown samurai. The old item is released (3D view included), the new one
            // is loaded, and the coroutine waits for IsSamuraiOK before refreshing labels and
            // selection. Pages are not refilled here.
            if (m_Samurai != null)
            {
                ReleaseItem();
            }
            m_Samurai = sam;
            m_ID = (uint)sam.ID;
			m_CatalogNo	= sam.Data.SortNo;
            cGameManager.StartCoroutine(LoadSamurai());
            while (!IsSamuraiOK)
            {
                yield return null;
            }
            Apply();
        }
        //-------------------
        // 武器の再設定
        public IEnumerator SetWeapon(cWeapon wep)
        {
            // Replaces the shown weapon the same way as SetSamurai, waiting for IsWeaponOK before
            // Apply.
            if (m_Weapon != null)
            {
                ReleaseItem();
            }
            m_Weapon = wep;
            cGameManager.StartCoroutine(LoadWeapon());
            while (!IsWeaponOK)
            {
                yield return null;
            }
            Apply();
        }
        //-------------------
		// アイテムの追加.
		public void AddItem(aPrefabController obj)
		{
			// Null pages, and pages whose object was never created, are ignored. A page only
			// becomes pageable when the grid exists. It is registered as a child controller either
			// way.
			if ( obj == null )
			{
				return ;
			}
			if ( obj.Object == null )
			{
				return ;
			}
			if ( m_Grid != null )
			{
				m_InfoItems.Add(obj);

				m_Grid.AddChild(obj.Object.transform);
				obj.Object.transform.localPosition = Vector3.zero;
			}
			AddChildPrefabController(obj);
		}
        // アイテムの削除
        public void RemoveItem(aPrefabController obj)
        {
            // Takes the page out of the grid and the page list, without destroying it.
            if (m_Grid != null) {
				m_Grid.RemoveChild(obj.Object.transform);
            }
            m_InfoItems.Remove(obj);
        }
		//-------------------
		// 概要表示を閉じる.
		void ClosePopup() {
			// Closes the skill page's popup. It is called on every vertical page change so a popup
			// does not stay open over another page.
			if(m_Skill != null) {
				m_Skill.ClosePopup();
			}
		}
        //-------------------
        // 戻るが押されたか.
        private bool m_SequenceOver = false;
        /// <summary>
        /// True when the screen was left through the Return or back button, or because the common
        /// menu interrupted it. Swipe exits leave it false.
        /// </summary>
        public bool PressReturn
        {
            get { return m_SequenceOver; }
        }
        //-------------------
        // ボタンのチェック.
        private void checkButton() {
         	// Input is read only while execute is idle in phase None. The checks run in order, so
         	// a later check in the same frame overwrites m_Phase set by an earlier one.
         	if(m_Phase != ePhase.None) {
				return;
			}
			
			// 戻る.
			if(m_Return.State == eBtnState.Release || (BackButton && isBackButtonEnable())) {
				// Return, or the device back button when no dialog or generic menu is showing,
				// ends execute and sets PressReturn.
				m_Phase			= ePhase.Exit;
				m_SequenceOver	= true;
			}
			if(m_Menu != null && m_Menu.State == eBtnState.Release) {
				m_Phase = ePhase.Menu;
			}

			// The up button or a downward swipe centers the previous page. The resulting onCenter
			// call updates m_infindex and the buttons. The up button is hidden on the first page,
			// so this branch does not run there.
			if (m_BtnUp.isActiveAndEnabled) {
				if (m_BtnUp.State == eBtnState.Release ) {
                    m_Center.CenterOn(((aPrefabController)m_InfoItems[m_infindex - 1]).Object.transform);
					ClosePopup();
				}
				else if (m_SwipeVertical.IsSwipe(eSwipeDirection.Down) && isSwipeEnable()) {
					SoundManager .PlaySE("se015",false);
                    m_Center.CenterOn(((aPrefabController)m_InfoItems[m_infindex - 1]).Object.transform);
					ClosePopup();
				}
			}
			// The down button or an upward swipe centers the next page. onCenter hides this button
			// on the last page, so the branch does not run there.
			if (m_BtnDown.isActiveAndEnabled) {
				if (m_BtnDown.State == eBtnState.Release) {
                    m_Center.CenterOn(((aPrefabController)m_InfoItems[m_infindex + 1]).Object.transform);
					ClosePopup();
				}
				else if (m_SwipeVertical.IsSwipe(eSwipeDirection.Up ) && isSwipeEnable()) {
					SoundManager .PlaySE( "se015",false );
                    m_Center.CenterOn(((aPrefabController)m_InfoItems[m_infindex + 1]).Object.transform);
					ClosePopup();
				}
			}
			
			if(m_SwipeHorizontal != null) {
				// A left swipe asks the caller for the next entry and a right swipe for the
				// previous one. Setting Exit makes execute return, so the static helpers can
				// destroy this screen and build the neighbour's.
				if(isSwipeEnable() && m_SwipeHorizontal.IsSwipe(eSwipeDirection.Left)) {
					SoundManager .PlaySE(ePermanentlySE.se015_PageChange,false);
					m_Phase = ePhase.Exit;
					m_DetailResult = eDetailResult.ChangeSamuraiNext;
				}
				else
				if(isSwipeEnable() && m_SwipeHorizontal.IsSwipe(eSwipeDirection.Right)) {
					SoundManager .PlaySE(ePermanentlySE.se015_PageChange,false);
					m_Phase = ePhase.Exit;
					m_DetailResult = eDetailResult.ChangeSamuraiPrev;
				}
			}
			
			// Full-screen figure mode can be toggled only for samurai and only while onCenter has
			// enabled the button.
			if(m_FigBtn.isActiveAndEnabled) {
				if(m_Samurai != null && m_FigBtn.State == eBtnState.Release) {
					ChangeFullMode();
				}
			}


			// The first pressed rare icon wins. Pressing the icon already shown does nothing. Any
			// other icon queues a Change phase, which execute handles with ChangeVariation.
			if(m_RareVariation != null) {
				for(int i = 0; i < m_RareVariation.Length; i ++) {
					if(m_RareVariation[i].IsPress) {
						if(i != m_variationindex) {
							m_variationindex   = i;
							m_Phase          = ePhase.Change;
						}
						break;
					}
				}
			}
			
			// Same behaviour for element icons in enemy mode.
			if(m_ElementVariation != null) {
				for(int i = 0; i < m_ElementVariation.Length; i ++) {
					if(m_ElementVariation[i].IsPress && m_variationindex != i) {
						m_variationindex   = i;
						m_Phase          = ePhase.Change;
						break;
					}
				}
			}
			
			// 武器詳細ボタン.
			if(m_mbWeaponSlot != null && m_mbWeaponSlot.InputDetail) {
				// Opens the equipped weapon's info popup through execute's EquipInfo phase.
				m_Phase = ePhase.EquipInfo;
			}
		}
		//-------------------
		private bool isBackButtonEnable() {
			// いずれかのダイアログを表示中は抜けない.
			if (GenericUI.IsShowDialog || GenericUI.IsGenericMenuShow) return false;
			return true;
		}
		//-------------------
		private bool isSwipeEnable() {
			// Swipes need both the back-button conditions (no dialog or generic menu showing) and
			// the SwipeEnable property to be true.
			return isBackButtonEnable() && m_SwipeEnable;
		}
        //-------------------
        // 開放.
        public override void OnDestroy()
        {
            // The flag tells a Create still in progress to release what it loads after this point.
            // The release calls here free whatever already exists.
            m_ReqSamuDestroy = true;
            ReleaseItem();
            ReleaseBase();
        }
		//-------------------
		// シーケンス開始関数
		public  IEnumerator execute()
		{
            // execute waits for the layout, the background and any 3D view, centers the first page
            // and shows the background. It then services phases until Exit and stops the voice on
            // the way out.
            m_DetailResult = eDetailResult.None;
			
			// 初期化完了まで待つ.
			while(IsInitialize == false) {
				yield return null;
			}

            if (m_UIBackground != null)
            {
                while (m_UIBackground.IsInitialize == false)
                {
                    yield return null;
                }
                
            }

			while(m_Detail3D != null && m_Detail3D.IsOk == false) {
				yield return null;
			}
			
			var obj = m_InfoItems;

            if (obj != null)
            {
				// Centering page 0 triggers onCenter with index 0, which hides the up button and
				// sets the down-button label to the second title.
				m_Center.CenterOn(((aPrefabController)m_InfoItems[0]).Object.transform);
            }

			// ベースが表示されたら現れる.
			if(m_UIBackground != null) {
				m_UIBackground.Show();
			}
			
			// 終了待ち.
			m_Phase = ePhase.None;
			// Each handled phase falls back to None so checkButton resumes. The loop yields one
			// frame per pass, and only Exit leaves it.
			while(m_Phase != ePhase.Exit) {
				switch(m_Phase) {
				case ePhase.Menu:
					m_Phase = ePhase.None;
					// The common menu is available only in catalog modes, where m_CatalogParent is
					// set. If the menu reports it was interrupted, the screen exits as if Return
					// had been pressed.
					if(m_CatalogParent != null) {
						yield return cGameManager.StartCoroutine(m_CatalogParent.ExecCommonMenu());
						if(m_CatalogParent.IsInterruptedByCommonMenu) {
							m_Phase		= ePhase.Exit;
							m_SequenceOver = true;
						}
					}
					break;

				case ePhase.Change:
					// m_variationindex was set by checkButton just before it queued this phase.
					yield return cGameManager.StartCoroutine(ChangeVariation(m_variationindex));
					m_Phase = ePhase.None;
					break;
				case ePhase.EquipInfo:
					// 装備武器情報
					if(m_Samurai.getWeapon() != null) {
						yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup( ParentScene, m_Samurai.getWeapon(), eLayer.UI_Over));
					}
					m_Phase = ePhase.None;
					break;
				}
				yield return null;
			}
			
			// 音声を止める.
			StopVoice();
		}
		// バリエーションの変更.
		IEnumerator ChangeVariation(int index) {
		
			// A negative index means no variation is selected, so nothing changes.
			if(index < 0) {
				yield break;
			}
			
			switch(m_Mode) {
			case eDetailMode.StatusCatalogEnemy:
				// The enemy is rebuilt from the selected variation data with level 1 and a scale
				// of 1. Its model is recreated in the existing 3D view, and the profile page is
				// refilled.
				m_Enemy = new cEnemy(m_variation.get<cEnemyData>(index), 1, 1f);
				// 3D作成.
				yield return cGameManager.StartCoroutine(m_Detail3D.CreateEnemy(m_Enemy));
				// 情報の書き出し.
				m_ProfileWeaponAndEnemy.SetEnemy(m_Enemy);
				
				m_ID = (uint)m_Enemy.ID;
				m_CatalogNo	= m_Enemy.Data.SortNo;
				m_Detail3D.SetEnable(true);

				break;

			case eDetailMode.StatusCatalog:
				// サムライの書き出し.
				cSamurai oldSamurai = m_Samurai;
				// The variation is built as a new maxed-out samurai. The 3D model is rebuilt and
				// the voice replayed only when the actor path differs from the previous one.
				// Otherwise the current actor is reused.
				m_Samurai = new cSamurai(m_variation.get<cSamuraiData>(index), 0);
				m_Samurai.setMax();

				// 表示
				if(m_Detail3D != null && oldSamurai != null && oldSamurai.ActorPath != m_Samurai.ActorPath) {
					yield return  cGameManager .StartCoroutine(m_Detail3D.Create(m_Samurai));
					PlayVoice();
				}
				var actor_samurai = m_Detail3D.SamuraiActor as cMbActorControllerCommonSamurai;
				if(actor_samurai != null) {
					// Rarity 4 and above shows the rotating special effect, and lower rarities
					// hide it, so switching variations never leaves a stale effect.
					if((int)m_Samurai.Rare >= 4) {
						// 回転エフェクト.
						actor_samurai.DisplaySpecialEffectEffect();
						actor_samurai.showSpecialEffect(true);
					}
					else {
						actor_samurai.showSpecialEffect(false);
					}
				}

				// 情報の書き出し.
				m_Profile.SetSamurai(m_Samurai);
				if(m_CatalogSamuraiStatus != null) {
					m_CatalogSamuraiStatus.SetSamurai(m_Samurai);
				}

				m_ID = (uint)m_Samurai.ID;
				m_CatalogNo	= m_Samurai.Data.SortNo;

				// The 3D model stays hidden while the profile page is centered, because that page
				// shows the 2D figure. Before any page has been centered (m_infindex -1), page 0
				// is used for this check.
				bool sw = false;
				int idx = 0;
				if(m_infindex >= 0) {
					idx = m_infindex;
				}
				sw = (m_InfoItems[idx] != m_Profile);
				
				if(m_Detail3D != null) {
					m_Detail3D.SetEnable( sw );
				}
				// カード.
				m_Fig.ChangeValiation(m_Samurai);
				break;

			case eDetailMode.StatusCatalogWeapon:{
				cWeaponData wd = m_variation.get<cWeaponData>(index);
				// The weapon is rebuilt from the variation's ID as a new maxed-out weapon.
				// Material and non-material weapons fill different pages, matching the pages
				// Create built.
				m_Weapon = new cWeapon(wd.ID, 0);
				m_Weapon.setMax();
				// 情報の書き出し.
				if(m_Weapon.Data.IsMaterial) {
					m_ProfileWeaponMaterial.SetProfile(m_Weapon);
				}
				else {
					m_ProfileWeaponAndEnemy.SetWeapon(m_Weapon);
					m_WeaponDetail.SetStatus(m_Weapon, false);
				}

				m_ID = (uint)m_Weapon.ID;
				m_CatalogNo	= m_Weapon.Data.SortNo;

				yield return  cGameManager   .StartCoroutine  ( m_Fig   .ChangeValiation   ( m_Weapon ) );

				break;
				}
			case eDetailMode.StatusCatalogKunoichiWeapon:{
				cWeaponData wd = m_variation.get<cWeaponData>(index);
				// Kunoichi weapons refill the shared profile and the special page, then swap the
				// 2D figure.
				m_Weapon = new cWeapon(wd.ID, 0);
				m_Weapon.setMax();
				// 情報の書き出し.
				m_ProfileWeaponAndEnemy.SetWeapon(m_Weapon);
				m_CatalogKunoichiWeapon.SetWeapon(m_Weapon);

				m_ID = (uint)m_Weapon.ID;
				m_CatalogNo	= m_Weapon.Data.SortNo;

				yield return  cGameManager   .StartCoroutine  ( m_Fig   .ChangeValiation   ( m_Weapon ) );

				break;
				}
			}

			// Re-highlights the icon for the new m_ID and updates the catalog number label.
			Apply();
		}
		//-------------------
		// 中央移動のダレゲート.
		private void onCenter( GameObject obj )
		{
			// Finds the position of the centered object in m_InfoItems, then updates the buttons,
			// the down label and the figure mode. If no object is given or the list is empty,
			// nothing changes.
			int index = -1;
			if ( obj == null )
			{
				return ;
			}
			int count = m_InfoItems.Count;
			if ( count == 0 )
			{
				return ;
			}
			for(int i=0; i<count; ++i)
			{
				var itm = (aPrefabController)m_InfoItems[i];
				if(obj == itm.Object) {
					index = i;
					break;
				}
			}

			// The up button is hidden on the first page and the down button on the last. With
			// three pages and index 1, both are shown and the down label reads m_InfoTitles[2].
			bool upBtn = true, downBtn = true;
			if(index == 0) {
				upBtn = false;
				m_BtnUp.Reset();
			}
			if(index == count-1) {
				downBtn = false;
				m_BtnDown.Reset();
			}

			// ボタンの表示切替.
			CSTransform.SetSafeActive(m_BtnDownObj, downBtn);
			CSTransform.SetSafeActive(m_BtnUpObj, upBtn);
			if(downBtn) {
				m_NavDown.text = m_InfoTitles[index+1];
			}
			
			// 表示の切替.
			if(m_infindex != index) {
				GameObject oldObj = null;
				if(m_infindex >= 0) {
					oldObj = ((aPrefabController)m_InfoItems[m_infindex]).Object;
				}
				// In the samurai modes, the profile page switches the figure to 2D (hiding the 3D
				// model and the figure background) and enables the figure button. The weapon slot
				// is hidden while that page is centered.
				if(m_Mode == eDetailMode.StatusEasy || m_Mode == eDetailMode.StatusCatalog) {
					// 立ち絵は情報ページのみなので.
					bool sw = true;
					if(obj == m_Profile.Object) {
						//立ち絵化.
						m_Fig.ShowFig2D();
						m_Fig.HideFigBG();
						sw = false;
						m_FigBtn.Mode = eBtnInputMode.Enable;
					}
					if(m_mbWeaponSlot != null) {
						CSTransform.SetSafeActive(m_mbWeaponSlot.gameObject, (obj != m_Profile.Object));
					}
					
					// Leaving the profile page restores the 3D model and the figure background and
					// disables the figure button. The SetEnable call below then applies the final
					// visibility for the new page.
					if(oldObj == m_Profile.Object) {
						// 3Dにする
						m_Fig.HideFig2D();
						m_Fig.ShowFigBG();
						if(m_Detail3D != null) {
							m_Detail3D.SetEnable( true );
						}
						m_FigBtn.Reset();
						m_FigBtn.Mode = eBtnInputMode.Disable;
					}

					if(m_Detail3D != null) {
						m_Detail3D.SetEnable( sw );
					}
					
					
					//スキル.
					if(m_Skill != null) {
						// The skill page runs its own Execute coroutine while centered and is
						// asked to exit when another page takes its place.
						if(obj == m_Skill.Object) {
							//スキル情報表示.
							 cGameManager .StartCoroutine  (m_Skill.Execute ());
						}
						else if(oldObj == m_Skill.Object) {
							//スキル情報非表示.
							m_Skill.RequestExit();
						}
					}
				}
				else if(m_Mode == eDetailMode.StatusCatalogWeapon) {
					// In weapon catalog mode, only the profile page enables the figure button, and
					// leaving it disables the button again.
					if(m_ProfileWeaponAndEnemy != null && m_ProfileWeaponAndEnemy != null) {
						if(obj == m_ProfileWeaponAndEnemy.Object) {
							//立ち絵化.
							m_FigBtn.Mode = eBtnInputMode.Enable;
						}
						if(oldObj == m_ProfileWeaponAndEnemy.Object) {
							m_FigBtn.Reset();
							m_FigBtn.Mode = eBtnInputMode.Disable;
						}
					}
				}
				else if(m_Mode == eDetailMode.StatusCatalogEnemy) {
					// Enemy mode keeps its 3D model visible on every page.
					if(m_Detail3D != null) {
						m_Detail3D.SetEnable( true );
					}
				}
			}
			// m_infindex is updated last, so every comparison above still saw the previous page
			// index.
			m_infindex = index;
		}
		//-------------------
		// 音声再生.
		void PlayVoice() {
			// The catalog always plays one fixed cue. Other modes choose a cue from the game
			// server's hour: 0–6, 7–11, 12–18 and 19 or later each have their own cue, so hour 12
			// gives the third. Auto-destroy is turned off so StopVoice can still fade the source
			// after playback.
			if(m_Samurai == null) {
				return;
			}

			if(m_Samurai.Data.FeedType == eFeedType.Samurai) {
				if(m_Mode == eDetailMode.StatusCatalog) {
					m_Voice = SoundManager .PlayVoice  ( m_Samurai.Data.CueSheetName, "samurai_kyara_0001" ,false);
				}
				else {
					int hour = GameManager.ParamManager.GameServer .Time.Hour;
					if(hour <= 6) {
						m_Voice = SoundManager .PlayVoice  ( m_Samurai.Data.CueSheetName, "samurai_kyara_0005" ,false);
					}
					else if(hour <= 11) {
						m_Voice = SoundManager .PlayVoice  ( m_Samurai.Data.CueSheetName, "samurai_kyara_0002" ,false);
					}
					else if(hour <= 18) {
						m_Voice = SoundManager .PlayVoice  ( m_Samurai.Data.CueSheetName, "samurai_kyara_0003" ,false);
					}
					else {
						m_Voice = SoundManager .PlayVoice  ( m_Samurai.Data.CueSheetName, "samurai_kyara_0004" ,false);
					}
				}
				// 自動破棄しない.
				if(m_Voice != null) {
					m_Voice.AutoDestroy = false;			
				}
			}
		}
		//-------------------
		// 音声停止.
		void StopVoice() {
			// Fades the voice out and gives the source back to auto-destroy, so it is cleaned up
			// after the fade.
			if(m_Voice != null) {
				m_Voice.StopFade();
				m_Voice.AutoDestroy = true;
				m_Voice = null;
			}
		}
		//-------------------
		// フルモードに変更.
		private void ChangeFullMode() {
			// Turning full mode on shows the full figure and hides the 2D figure, the overlay and
			// the "All" root. Turning it off reverses each step. The flag flips after either
			// branch.
			if(m_FullMode == false) {
				SoundManager .PlaySE( "se001" ,false );
				m_Fig.ShowFigFull();
				m_Fig.HideFig2D();
				m_UIOver.Hide();
				CSTransform.SetSafeActive(m_All,false);
			}
			else {
				SoundManager .PlaySE( "se003" ,false );
				m_Fig.HideFigFull();
				m_Fig.ShowFig2D();
				
				m_UIOver.Show();
				CSTransform.SetSafeActive(m_All,true);
			}
			m_FullMode = !m_FullMode;
		}
		//-------------------
		void ResetPosition()
		{
			// Both fields come from initContents, so this must not run before Create has finished.
			m_Grid.Reposition();
			m_InfoView.ResetPosition();
		}
		// いい感じにしておく.
		public bool isGotoQuest
		{
			// These return constant values. Nothing in this class changes them.
			get {	return false; }
		}
		public int   stageQuestID { get { return 0; } }
		public ushort questID { get { return 0;} }
		
		//--------------------------------
		// 外からの呼び出しやすいように省略.
		public static IEnumerator ExecuteUnitStatusDetail(cSamurai samurai, aSceneController scene, aPrefabController org = null, bool BG = true) {
			// 元画面を隠す.
			bool fade = false;
			// When an originating screen is given, it fades out (unless a fade is already showing)
			// and is hidden, then shown again at the end. Samurai feed types open the growth
			// detail screen instead of this class. Every other feed type opens this class in
			// StatusEasy mode with no variations and swipes off.
			if(org != null) {
				fade = org.GenericUI.IsFadeShow();
				if(!fade) {
					org.GenericUI.FadeOut();
					while(org.GenericUI.IsFadePlaying) {
						yield return null;
					}
				}
				org.Hide();
			}
			cSceneControllerGenericMain genericUI = scene.GameManager.GenericUI;
			if(samurai.Data.FeedType == eFeedType.Samurai) {
				// 立体サムライ画面.
				genericUI.ShowLoading(true);

				cPrefabControllerCommonBackground backGround = null;
				if(BG) {
					backGround = new cPrefabControllerCommonBackground(scene);
					yield return cGameManager.StartCoroutine(backGround.create());
					while(!backGround.IsInitialize) {
						yield return null;
					}
				}

				var growthDetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase(scene);
				yield return cGameManager.StartCoroutine(growthDetailBase.Create());
				while(!growthDetailBase.IsInitialize) {
						yield return null;
				}
				var growthDetail = new cPrefabControllerHomeUIUnitGrowthDetail(scene);						
				growthDetail.SetSimpleMode(true);
				// Samurai switching is sealed here because this helper shows a single samurai and
				// has no list to move through.
				growthDetail.SealSamuraiChange = true;
				yield return cGameManager.StartCoroutine(growthDetail.Create(samurai));
				while(!growthDetail.IsInitialize) {
						yield return null;
				}
				growthDetail.setDetailBase(growthDetailBase,growthDetailBase.Object.GetComponent<UIPanel>());

				genericUI.ShowLoading(false);
				genericUI.FadeIn();
				growthDetailBase.Show(0f);
				if(backGround != null) {
					backGround.Show();
				}
				// The growth detail's own Execute loop decides when the user leaves. The
				// background and base are hidden afterwards, before the fade-out.
				yield return cGameManager.StartCoroutine( growthDetail.Execute());
				if(backGround != null) {
					backGround.Hide();
				}
				growthDetailBase.Hide();

				// フェードアウト.
				if(genericUI.IsNotCalledFadeOut) {
					// The fade-out runs only if the growth screen has not already started one. The
					// wait below covers both cases.
					genericUI.FadeOut();
				}
				while(genericUI.IsFadePlaying) {
						yield return null;
				}
				if(backGround != null) {
					backGround.Destroy(true);
				}
				growthDetail.Destroy(true);
				growthDetailBase.Destroy(true);
				
				
				
			}
			else {
				// 平面サムライ画面.
				cPrefabControllerCommonUIUnitStatusDetail detail	= new cPrefabControllerCommonUIUnitStatusDetail(scene, BG);
				// Loading stays visible until Create has returned and the samurai reports ready.
				detail.GenericUI.ShowLoading(true);
				yield return cGameManager.StartCoroutine(detail.Create(samurai, eDetailMode.StatusEasy, null));

				// Swipes are turned off so a sideways swipe cannot return a next or previous
				// result, since this helper has no list to move through.
				detail.SwipeEnable = false;
				while(detail.IsInitialize == false) {
					yield return null;
				}
				while(detail.IsSamuraiOK == false) {
					yield return null;
				}
				detail.GenericUI.ShowLoading(false);

				detail.Show();
				detail.GenericUI.FadeIn();

				yield return cGameManager.StartCoroutine(detail.execute());
				
				detail.GenericUI.FadeOut();
				while(detail.GenericUI.IsFadePlaying) {
					yield return null;
				}
				detail.Hide();
				detail.Destroy(true);

			}
			if(org != null) {
				org.Show();
				if(!fade) {
					org.GenericUI.FadeIn();
				}
			}
		}
		//--------------------------------
		// 外からの呼び出しやすいように省略.
		public static IEnumerator ExecuteUnitStatusDetailLooper(List<cSamurai> samurais, cSamurai target, aSceneController scene, aPrefabController org = null, bool BG = true) {
			// A null target opens nothing, and an empty or null list opens just the target.
			// Otherwise the target's position is found by reference, with 0 used if it is not in
			// the list, and the index overload runs the loop.
			if(target == null) {
				yield break;
			}
			if(samurais == null || samurais.Count <= 0) {
				yield return cGameManager.StartCoroutine(ExecuteUnitStatusDetail(target, scene, org, BG));
			}
			else {
				int index = 0;
				for(int i=0; i<samurais.Count; ++i) {
					if(samurais[i] == target) {
						index = i;
						break;
					}
				}
				yield return cGameManager.StartCoroutine(ExecuteUnitStatusDetailLooper(samurais, index, scene, org, BG));
			}
		}
		//--------------------------------
		// サムライグロース.
		public static IEnumerator ExecuteUnitStatusDetailLooper(List<cSamurai> samurais, int index, aSceneController scene, aPrefabController org = null, bool BG = true) {

			// One background serves the whole loop. The growth detail screen is built once and
			// re-pointed with SetupSamurai for each Samurai-type entry. Other feed types get a
			// fresh status detail for each visit.
			cSceneControllerGenericMain genericUI = scene.GameManager.GenericUI;

			// 元画面を隠す.
			bool fade = false;
			if(org != null) {
				fade = genericUI.IsFadeShow();
				if(!fade) {
					genericUI.FadeOut();
					while(genericUI.IsFadePlaying) {
						yield return null;
					}
				}
				org.Hide();
			}


			cPrefabControllerHomeUIUnitGrowthDetail growthDetail = null;
			cPrefabControllerHomeUIUnitGrowthDetailBase growthDetailBase = null;
			cPrefabControllerCommonBackground backGround = null;
			if(BG) {
				backGround = new cPrefabControllerCommonBackground(scene);
				yield return cGameManager.StartCoroutine(backGround.create());
				while(!backGround.IsInitialize) {
					yield return null;
				}
				backGround.Show();
			}

			// サムライグロース画面.
			while(true) {
				eDetailResult result = eDetailResult.None;
				var sam = samurais[index];
				if(sam.Data.FeedType == eFeedType.Samurai) {
					// 立体サムライ画面.
					genericUI.ShowLoading(true);

					if(growthDetail == null) {
						growthDetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase(scene);
						yield return cGameManager.StartCoroutine(growthDetailBase.Create());
						while(!growthDetailBase.IsInitialize) {
								yield return null;
						}

						growthDetail = new cPrefabControllerHomeUIUnitGrowthDetail(scene);						
						growthDetail.SetSimpleMode(true);
						yield return cGameManager.StartCoroutine(growthDetail.Create(sam));
						while(!growthDetail.IsInitialize) {
								yield return null;
						}
						growthDetail.setDetailBase(growthDetailBase, growthDetailBase.Object.GetComponent<UIPanel>());
					}
					else {
						yield return cGameManager.StartCoroutine(growthDetail.SetupSamurai(sam));
					}

					genericUI.ShowLoading(false);
					
					genericUI.FadeIn();
					growthDetailBase.Show();
					yield return cGameManager.StartCoroutine(growthDetail.Execute());
					growthDetailBase.Hide();
	
					// フェードアウト.
					if(genericUI.IsNotCalledFadeOut) {
						genericUI.FadeOut();
					}
					while(genericUI.IsFadePlaying) {
							yield return null;
					}
					

					// Either screen's result decides whether the loop ends (None) or moves on to a
					// neighbouring entry.
					result = growthDetail.Result;
				}
				else {
					cPrefabControllerCommonUIUnitStatusDetail statusDetail	= new cPrefabControllerCommonUIUnitStatusDetail(scene, false);
					genericUI.ShowLoading(true);
					yield return cGameManager.StartCoroutine(statusDetail.Create(samurais[index], eDetailMode.StatusEasy, null));

					while(statusDetail.IsInitialize == false) {
						yield return null;
					}
					while(statusDetail.IsSamuraiOK == false) {
						yield return null;
					}
					genericUI.ShowLoading(false);

					statusDetail.Show();
					
					genericUI.FadeIn();

					yield return cGameManager.StartCoroutine(statusDetail.execute());
					
					genericUI.FadeOut();
					while(genericUI.IsFadePlaying) {
						yield return null;
					}
					
					
					result = statusDetail.Result;
					statusDetail.Hide();
					statusDetail.Destroy(true);


				}
				
				if(result == eDetailResult.None) {
					break;
				}
				while(true) {
					if(result == eDetailResult.ChangeSamuraiNext) {
						// Moving past the end wraps around. With 4 entries, index 3 goes to 0, and
						// going back from index 0 gives (0 + 4 − 1) % 4 = 3. Null entries are
						// stepped over in the same direction.
						index = ++index % samurais.Count;
					}
					else
					if(result == eDetailResult.ChangeSamuraiPrev) {
						index = (index + samurais.Count - 1) % samurais.Count;
					}

					if(samurais[index] != null) {
						break;
					}
				}
			}
			if(backGround != null) {
				backGround.Hide();
				backGround.Destroy(true);
			}

			// growthDetail and growthDetailBase are created together, so one check covers both.
			if(growthDetail != null) {
				growthDetail.Destroy(true);
				growthDetailBase.Destroy(true);
			}
			
			if(org != null) {
				org.Show();
				if(!fade) {
					genericUI.FadeIn();
				}
			}
		}
		//--------------------------------
		// 外からの呼び出しやすいように省略.
		public static IEnumerator ExecuteCatalogSamuraiDetail(cSamurai[] samurais, int index, aPrefabController org, cCatalogList list) {
			// The Generic layer root is hidden while a missing UI_Over root is created, then shown
			// again. The originating screen fades out and stays hidden until the loop ends. Each
			// pass builds a new StatusCatalog screen with the variation list for the current
			// index.
			GameObject gene			= cUtility.GetRoot( eLayer.Generic);
			// 情報ダイアログのレイヤー背景も色が付くので隠しておく.

			GameObject uiover			= cUtility.GetRoot( eLayer.UI_Over);
			CSTransform.SetSafeActive(   gene, false );
			if(uiover == null) {
				yield return cGameManager .StartCoroutine ( cUtility.CreateRoot( eLayer.UI_Over ));
			}
			CSTransform.SetSafeActive(   gene, true  );

			// ベースはフェードアウトしておく.
			org.GenericUI.FadeOut();
			while(org.GenericUI.IsFadePlaying) {
				yield return null;
			}
			org.Hide();
		
		
			
			
			while(true) {
				cPrefabControllerCommonUIUnitStatusDetail detail	= new cPrefabControllerCommonUIUnitStatusDetail(org.ParentScene, false);
				yield return cGameManager.StartCoroutine ( detail.Create( samurais[index], eDetailMode.StatusCatalog, list.getVariationList(index) ));
				while ( detail . IsInitialize  == false )
				{
					yield return null ;
				}

				// 全部揃うまで.
				while ( detail . IsSamuraiOK == false )
				{
					yield return null ;
				}
				
				detail.Show();
			
				detail.ResetPosition();

				// フェードイン.
				detail.GenericUI.FadeIn();

				// Waits until the user leaves the detail screen, whether by Return, Menu or a
				// sideways swipe.
				yield return cGameManager .StartCoroutine (detail  . execute () );
				
				detail.GenericUI.FadeOut();
				while ( detail . GenericUI . IsFadePlaying  )
				{
					yield return null ;
				}
				
				eDetailResult result = detail.Result;
				detail.Hide();
				// コマンドアイコンの読み込み完了を待つ.
				if(detail.m_CatalogSamuraiStatus != null) {
					// The screen is destroyed only after the status page's command icons have
					// finished loading.
					while(detail.m_CatalogSamuraiStatus.IsCommandIconLoading) {
						yield return null;
					}
				}
				detail.Destroy(true);
				detail = null;
				
				if(result == eDetailResult.None) {
					break;
				}

				while(true) {
					if(result == eDetailResult.ChangeSamuraiNext) {
						index = ++index % samurais.Length;
					}
					else
					if(result == eDetailResult.ChangeSamuraiPrev) {
						index = (index + samurais.Length - 1) % samurais.Length;
					}

					if(samurais[index] != null) {
						break;
					}
				}
			}
			
			// 背景画像ベースを再表示する.
			org.Show();
			
			org.GenericUI.FadeIn();
		}
		//--------------------------------
		// 外からの呼び出しやすいように省略.
		public static IEnumerator ExecuteCatalogSamuraiDetail(cWeapon[] weapons, int index, aPrefabController org, cCatalogList list, bool isKunoichiWeapon = false) {
			// The flag selects between the kunoichi weapon mode and the regular weapon catalog
			// mode. The rest follows the samurai catalog loop, waiting on IsWeaponOK instead.
			GameObject gene			= cUtility.GetRoot( eLayer.Generic );
			// 情報ダイアログのレイヤー背景も色が付くので隠しておく.
			eDetailMode mode	= isKunoichiWeapon ? eDetailMode.StatusCatalogKunoichiWeapon : eDetailMode.StatusCatalogWeapon;

			GameObject uiover			= cUtility.GetRoot( eLayer.UI_Over);
			CSTransform.SetSafeActive(   gene, false );
			if(uiover == null) {
				yield return cGameManager .StartCoroutine ( cUtility.CreateRoot( eLayer.UI_Over ));
			}
			CSTransform.SetSafeActive(   gene, true  );

			// ベースはフェードアウトしておく.
			org.GenericUI.FadeOut();
			while(org.GenericUI.IsFadePlaying) {
				yield return null;
			}
			org.Hide();
		
		
			while(true) {
				cPrefabControllerCommonUIUnitStatusDetail detail	= new cPrefabControllerCommonUIUnitStatusDetail(org.ParentScene, false);
				// Each pass passes in the variation list that belongs to the weapon at the current
				// index.
				yield return cGameManager.StartCoroutine ( detail.Create( weapons[index], mode, list.getVariationList(index) ));

				while ( detail . IsInitialize  == false )
				{
					yield return null ;
				}

				// 全部揃うまで.
				while ( detail . IsWeaponOK == false )
				{
					yield return null ;
				}
			
				detail.Show();
			
				detail.ResetPosition();

				// フェードイン.
				detail.GenericUI.FadeIn();
				

				yield return cGameManager .StartCoroutine (detail  . execute () );
				
				detail.GenericUI.FadeOut();
				while ( detail . GenericUI . IsFadePlaying  )
				{
					yield return null ;
				}
				
				eDetailResult result = detail.Result;
				detail.Hide();
				detail.Destroy(true);
				detail = null;
				
				if(result == eDetailResult.None) {
					break;
				}

				while(true) {
					if(result == eDetailResult.ChangeSamuraiNext) {
						index = ++index % weapons.Length;
					}
					else
					if(result == eDetailResult.ChangeSamuraiPrev) {
						index = (index + weapons.Length - 1) % weapons.Length;
					}

					if(weapons[index] != null) {
						break;
					}
				}
			}
			
			// 背景画像ベースを再表示する.
			org.Show();
			
			org.GenericUI.FadeIn();
		}
		//--------------------------------
		// 外からの呼び出しやすいように省略.
		public static IEnumerator ExecuteCatalogSamuraiDetail(cEnemy[] enemys, int index, aPrefabController org, cCatalogList list) {
			// Same loop for enemies, waiting on IsEnemyOK. Fades here go through org.GenericUI
			// instead of the detail screen's own GenericUI.
			GameObject gene			= cUtility.GetRoot( eLayer.Generic );
			// 情報ダイアログのレイヤー背景も色が付くので隠しておく.

			GameObject uiover			= cUtility.GetRoot( eLayer.UI_Over);
			CSTransform.SetSafeActive(   gene, false );
			if(uiover == null) {
				yield return cGameManager  .StartCoroutine ( cUtility.CreateRoot( eLayer.UI_Over ));
			}
			CSTransform.SetSafeActive(   gene, true  );

			// ベースはフェードアウトしておく.
			org.GenericUI.FadeOut();
			while(org.GenericUI.IsFadePlaying) {
				yield return null;
			}
			if ( org != null )
			{
				org.Hide();
			}
		
		
			while(true) {
				cPrefabControllerCommonUIUnitStatusDetail detail	= new cPrefabControllerCommonUIUnitStatusDetail(org.ParentScene, false);

				yield return cGameManager.StartCoroutine ( detail.Create( enemys[index], eDetailMode.StatusCatalogEnemy, list.getVariationList(index) ));
					
				while ( detail . IsInitialize  == false )
				{
					yield return null ;
				}

				// 全部揃うまで.
				while ( detail . IsEnemyOK == false )
				{
					yield return null ;
				}
				
				detail.Show();

				// フェードイン.
				org.GenericUI.FadeIn();

				yield return cGameManager .StartCoroutine (detail  . execute () );
				
				org.GenericUI.FadeOut();
				while ( org . GenericUI . IsFadePlaying  )
				{
					yield return null ;
				}
				
				eDetailResult result = detail.Result;
				detail.Hide();
				detail.Destroy(true);
				detail = null;
				
				if(result == eDetailResult.None) {
					break;
				}

				while(true) {
					if(result == eDetailResult.ChangeSamuraiNext) {
						// Wraps the same way as the other loops. With 3 enemies, index 2 goes to 0
						// on next, and index 0 goes to 2 on previous.
						index = ++index % enemys.Length;
					}
					else
					if(result == eDetailResult.ChangeSamuraiPrev) {
						index = (index + enemys.Length - 1) % enemys.Length;
					}

					if(enemys[index] != null) {
						break;
					}
				}
			}
			
			// 背景画像ベースを再表示する.
			if ( org != null )
			{
				org.Show();
			}
			
			org.GenericUI.FadeIn();
		}

	}
}
