/*
 * Drives a popup that shows the details of one samurai command beside a grid of command icons.
 * Create builds a command icon button and then loads and instantiates the window prefab. Awake
 * then looks up every label, sprite and root object by name through the indexer. Callers open the
 * popup through the catalog or the unit entry point; each sets the mode and hands off to
 * SetCommand. SetCommand either closes the popup as a toggle or stores the command, looks up its
 * action data and lets Apply place and fill the window. Close and checkEnableOpen read and reset
 * the same stored command, index and arrow position.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Home
{
    /// <summary>
    /// ユニット情報のコマンド詳細ポップアップUIコントローラー.
    /// </summary>
    public class cPrefabControllerHomeUIUnitCommandDetailPopup : aPrefabController
    {
        /// <summary>
        /// 使用モード
        /// </summary>
        private enum eMode
        {
            None,       //!< 無し
            Catalog,    //!< カタログ
            Samurai,    //!< サムライ
        }

        // Private const define.
        private const float	ArrowPosMin	= -204f;
		private const int	ICON_DEPTH	= 300;
        private const float WINDOW_OFFSET_X = 205f; //! ウィンドウX方向のオフセット
        private const float WINDOW_OFFSET_Y = 145f; //! ウィンドウY方向のオフセット

        /// <summary>
        /// Set by the two public entry points just before SetCommand; in Apply only Samurai mode
        /// shows the proficiency block.
        /// </summary>
        private eMode                                   m_Mode;             //!< モード
		private GameObject							    m_Com;              //!< 設置場所
        private Samurai.App.Common.cPrefabControllerCommonUICommandSkillButton m_CommandIcon;//!< アイコン
        private cGameParamManager                       m_PM;               //!< パラメータ管理
        private Samurai.App.Common.cSamuraiCommand      m_SamuraiCommand;   //!< サムライコマンド
        private Samurai.App.Common.cCommandActionData   m_CommandData;      //!< コマンドデータ
        private Samurai.UI.cMbUIControlIndexer          m_Indexer;          //!< インデクサ
        private Samurai.App.Common.cSamurai             m_Samurai;          //!< サムライ
        // ウィンドウ
        private UILabel                                 m_Name;             //!< 名前
		private UILabel								    m_Info;             //!< 説明
		private UISprite							    m_ElementIcon;      //!< 属性
		private GameObject							    m_Arrow;            //!< 矢印
        private GameObject                              m_Window;           //!< ウィンドウ
        // コスト関連
        private UILabel                                 m_CostTitle;	    //!< コストタイトル
        private UILabel                                 m_Cost;             //!< コスト
        // 回数関連
        private GameObject                              m_LimitRoot;        //!< 最大使用回数ルート	
        private UILabel								    m_Limit;            //!< 最大使用回数
        // 熟練度関連
        private GameObject                              m_LevelRoot;        //!< 熟練度ルート
        private Samurai.UI.cMbUIParallelogramSprite     m_LevelGauge;       //!< 熟練度ゲージ
        private UILabel                                 m_LevelMax;	        //!< レベルMAX
        private UILabel                                 m_Level;	        //!< レベル

        // インデックス関連
        private int                                     m_CommandDataIndex;     //!< コマンドデータのインデックス
        /// <summary>
        /// Set in SetCommand to the command data index plus 2 and used in Apply to index the
        /// samurai's Command list, so data index 0 reads Command[2].
        /// </summary>
        private int                                     m_CommandActionIndex;   //!< アクション行動用
        /// <summary>
        /// Grid slot of the selected icon; a negative value hides the arrow. checkEnableOpen also
        /// compares against it.
        /// </summary>
        private int                                     m_ArrowIndex;           //!< 矢印の位置
        /// <summary>
        /// Grid that positions the arrow and window; when null, Apply skips all positioning.
        /// </summary>
        private UIGrid                                  m_Grid;                 //!< グリッド


        //----------------------------------------------------------------
        //==============================================================================.
        // public.
        //==============================================================================.
		
        public cPrefabControllerHomeUIUnitCommandDetailPopup(aSceneController parentScene) : base(parentScene){}
        /// <summary>
        /// ロード中.
        /// </summary>
        public bool IsLoading { get { return m_CommandIcon != null && m_CommandIcon.IsLoading; } }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <remarks>Awake直後に呼ばれます</remarks>
        public override void Awake()
        {
            m_PM = cGameManager.GetInstance().ParamManager;
            // Every widget below is fetched by a string key from this indexer, so each key must
            // match a name the indexer holds for the window prefab.
            m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            m_Name = m_Indexer.getComponent<UILabel>("CommandName");
            m_Info = m_Indexer.getComponent<UILabel>("CommandInfo");
			m_Com = m_Indexer.getGameObject("CommandIcon");
			m_ElementIcon = m_Indexer.getComponent<UISprite>("ElementIcon");
			m_Arrow = m_Indexer.getGameObject("CommandArrow");
            m_Window = m_Indexer.getGameObject("Window");
            m_CostTitle = m_Indexer.getComponent<UILabel>("CostTitle");
            m_Cost = m_Indexer.getComponent<UILabel>("Cost");
            m_LimitRoot = m_Indexer.getGameObject("LimitRoot");
            m_Limit = m_Indexer.getComponent<UILabel>("Limit");
            m_LevelRoot = m_Indexer.getGameObject("LevelRoot");
            m_LevelGauge = m_Indexer.getComponent<Samurai.UI.cMbUIParallelogramSprite>("LevelGauge");
            m_LevelMax = m_Indexer.getComponent<UILabel>("LevelMax");
            m_Level = m_Indexer.getComponent<UILabel>("Level");

            ShowInit();
        }

        /// <summary>
        /// 初期化開始.
        /// </summary>
        /// <remarks>Awake直後にリソースが読み込めてるはずです。</remarks>
        public override void Start(){ InitializeEnd(); }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update(){ if (!IsInitialize){ return; } if (IsPlaying){ return; } }


        //----------------------------------------------------------------
        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // Hides only when shown. Clearing the command afterwards means the next SetCommand
            // with the same command reopens instead of closing, because the toggle check then
            // compares against null.
            if (IsShow) { Hide(); }
            m_SamuraiCommand = null;
            m_CommandData = null;
            m_CommandDataIndex = 0;
			m_CommandActionIndex = 2 + m_CommandActionIndex;
        }

        /// <summary>
        /// 生成.
        /// </summary>
        /// <param name="layer">レイヤー</param>
        public IEnumerator Create(eLayer layer)
        {
            m_SamuraiCommand = null;
            m_CommandData = null;
			// The icon button is created and its Create coroutine is awaited before the window is
			// loaded, so the icon exists by the time Apply parents it under the window.
			m_CommandIcon= new Samurai.App.Common.cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
			yield return cGameManager.StartCoroutine(m_CommandIcon.Create(true, layer));
            cResourceManager resource_manager = this.ParentScene.ResourceManager;
            cAssetBundle load_window = resource_manager.Load("UI/Home/UIUnitCommandDetailPopup");
            // Polls once per frame until the bundle finishes loading; the prefab is instantiated
            // only after that.
            while (load_window.IsLoading) { yield return null; }
            resource_manager.InstantiatePrefabUI(load_window.Object, this, layer);
            load_window.Unload(false);
		}

		/// <summary>
		/// オブジェクトの破棄.
		/// </summary>
		private void ReleaseObject()
		{
			// Destroys the icon button made in Create and drops the reference, after which
			// IsLoading returns false.
			if(m_CommandIcon!= null)
			{
                m_CommandIcon.Destroy();
				m_CommandIcon= null;
			}
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		/// <remarks>外部から破棄。</remarks>
		public override void OnDestroy()
        {
			ReleaseObject();
        }



        //----------------------------------------------------------------
        #region カタログ通過時

        /// <summary>
        /// コマンド表示（カタログシーン通過時）.
        /// </summary>
        /// <param name="samurai">サムライ</param>
        /// <param name="com">コマンドデータ</param>
        /// <param name="index">インデックス</param>
        public void SetCommandCatalog(Samurai.App.Common.cSamurai samurai, Samurai.App.Common.cSamuraiCommand com, int index, int arrow_index, UIGrid grid)
        {
            // Catalog mode hides the proficiency block in Apply.
            m_Mode = eMode.Catalog;
            SetCommand(samurai, com, index, arrow_index, grid);
        }

        #endregion


        #region ユニットカタログ/データ通過時

        /// <summary>
        /// コマンド表示（ユニットカタログ/データ通過時）.
        /// </summary>
        /// <param name="samurai">サムライ</param>
        /// <param name="com">コマンドデータ</param>
        /// <param name="index">インデックス</param>
        public void SetCommandUnit(Samurai.App.Common.cSamurai samurai, Samurai.App.Common.cSamuraiCommand com, int index, int arrow_index, UIGrid grid)
        {
            // Samurai mode shows the level and experience gauge read from the samurai's own
            // command list.
            m_Mode = eMode.Samurai;
            SetCommand(samurai, com, index, arrow_index, grid);
        }

        #endregion
        

        //------------------------------------------------------------------
        /// <summary>
        /// コマンド表示.
        /// </summary>
        /// <param name="samurai">サムライ</param>
        /// <param name="com">コマンドデータ</param>
        /// <param name="index">インデックス</param>
        private void SetCommand(Samurai.App.Common.cSamurai samurai, Samurai.App.Common.cSamuraiCommand com, int index, int arrow_index, UIGrid grid)
        {
            // The samurai is stored even when this call only closes the popup.
            m_Samurai = samurai;
            // Passing the command and index already on display acts as a toggle and closes the
            // popup, so tapping the same icon twice opens it and then closes it.
            if (m_SamuraiCommand == com && m_CommandDataIndex == index)
            {
                Close();
                return;
            }

            m_SamuraiCommand= com;
			// Action data comes from the parameter manager by the command's action, so com must
			// not be null. If the lookup gives null, Apply only lays out the window and leaves the
			// name and description empty.
			m_CommandData= m_PM.getCommandActionData(m_SamuraiCommand.Action);
            m_ArrowIndex = arrow_index;
            m_CommandDataIndex= index;
			m_CommandActionIndex = 2 + m_CommandDataIndex;
            m_Grid = grid;
			
			// Apply runs before Show, so the contents and position are already set when the popup
			// becomes visible.
			Apply();
			Show();
		}

        
        #region ここから実処理

        /// <summary>
        /// 適用.
        /// </summary>
        private void Apply()
        {
            // Texts are cleared first so a command without action data never shows the previous
            // command's name or description.
            m_Name.text = null;
            m_Info.text = null;
            m_Arrow.SetActive(m_ArrowIndex >= 0);
            if (m_Grid != null)
            {
                // A grid whose maxPerLine is 0 is treated as having 5 per row in the column and
                // row arithmetic below.
                int MaxPerRow = (m_Grid.maxPerLine == 0) ? 5 : m_Grid.maxPerLine;

                if(m_ArrowIndex >= 0)
                {
                    Vector3 arrow_pos = m_Arrow.transform.localPosition;
                    // The column comes from the remainder. For arrow index 7 with 5 per row the
                    // column is 2, so with a cellWidth of 100 the arrow sits at x = -204 + 200 =
                    // -4.
                    arrow_pos.x = ArrowPosMin + (float)(m_ArrowIndex % MaxPerRow) * m_Grid.cellWidth;
                    m_Arrow.transform.localPosition = arrow_pos;
                }

                // The window is first snapped to the grid's world position, and the offsets are
                // then added in local space; the local position read on the next line depends on
                // this step.
                m_Window.transform.position = m_Grid.transform.position;
                Vector3 window_pos = m_Window.transform.localPosition;
                // Integer division gives the row, and each row lowers the window by one cell
                // height. Index 7 with 5 per row is row 1, so y becomes the snapped y + 145 minus
                // one cellHeight. An index of -1 divides to row 0.
                m_Window.transform.localPosition = new Vector3(window_pos.x + WINDOW_OFFSET_X
                                                             , window_pos.y + WINDOW_OFFSET_Y - (float)(m_ArrowIndex / MaxPerRow) * m_Grid.cellHeight);
            }

            // Without action data the cleared texts stay and none of the fields below are updated.
            if (m_CommandData == null) { return; }

            // 共通スキルデータ
            m_Name.text = m_CommandData.Name;
            m_Info.text = m_CommandData.Flavor;
            // The element sprite name is derived from the command's element by the battle UI
            // utility.
            m_ElementIcon.spriteName = Samurai.App.Battle.cBattleUIUtility.GetChakraAnimation2(m_CommandData.Element);
			// The icon button gets the same samurai, action data, index and arrow index that drive
			// this window.
			m_CommandIcon.SetCommandData(m_Samurai, m_CommandData, m_CommandDataIndex, m_ArrowIndex, true, false, false);

            // コスト
            bool flagHP = m_CommandData.FlagHP;
            // FlagHP picks the HP or CP wording for both the title and the cost text; the number
            // shown is the MP value in both cases.
            m_CostTitle.text = (!flagHP) ? Text.Get("CommandPopUpCostTitle_CP") : Text.Get("CommandPopUpCostTitle_HP");
            string costMsg = (!flagHP) ? Text.Get("CommandPopUpCost_CP") : Text.Get("CommandPopUpCost_HP");
            m_Cost.text = string.Format(costMsg, m_CommandData.MP);            
            // 回数
            if (0 < m_CommandData.UsageCount)
            {
                // The limit row appears only for a positive usage count; a count of 0 or below
                // hides it.
                CSTransform.SetSafeActive(m_LimitRoot, true);
                m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), m_CommandData.UsageCount);
            }
            else
            {
                CSTransform.SetSafeActive(m_LimitRoot, false);
            }
            // 熟練度
            if (m_Mode == eMode.Samurai)
            {
                CSTransform.SetSafeActive(m_LevelRoot, true);
                // Reads the shifted action index, so m_Samurai must be set and its Command list
                // must hold that index.
                m_Level.text = string.Format(Text.Get("CommandPopUpCommandLv"), m_Samurai.Command[m_CommandActionIndex].Level);
                m_LevelMax.text = string.Format(Text.Get("CommandPopUpCommandLvMax"), Samurai.App.Common.cSamuraiCommand.LevelMax);
                m_LevelGauge.power = m_Samurai.Command[m_CommandActionIndex].ExpRatio;
            }
            else
            {
                CSTransform.SetSafeActive(m_LevelRoot, false);
            }

            // 紐付けと配置
			AddChildPrefabController(m_CommandIcon);
            // The icon is placed under the icon slot and zeroed locally on every Apply, so it sits
            // at the slot's origin.
            CSTransform.SetParent(m_CommandIcon.Object, m_Com, true);
            m_CommandIcon.Object.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 表示切替できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool checkEnableOpen(int index)
        {
            // Returns false only while the popup is shown for the same arrow index, which is the
            // toggle-close case. A hidden popup or any other index returns true.
            int is_enable;
            if (IsShow && m_ArrowIndex == index)
            {
                is_enable = 0;
            }
            else
            {
                is_enable = 1;
            }
            return is_enable != 0;
        }
        
        #endregion
    }
}
