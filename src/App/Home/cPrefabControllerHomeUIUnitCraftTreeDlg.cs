/*
 * Runs the accessory crafting dialog for one equipment slot of a samurai or kunoichi. Create loads
 * the thumbnail and dialog prefabs, Awake binds the named UI parts, and SetUp fills in names, stat
 * text, material counts, cost and button modes from the slot's accessory. Execute loops over
 * execCompose, execMaterialInfo and execItemInfo according to m_CraftTreeState. Each of these
 * polls press flags that Update rewrites every frame, then sets the next state, or None to close.
 * The info states list stage panels for the quests that drop the selected item. On exit Execute
 * waits for animations, releases the thumbnail atlases and drops any loaded particle settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.UI;

using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
    /// <summary>
    /// アクセサリー合成のダイアログ
    /// </summary>
    public class cPrefabControllerHomeUIUnitCraftTreeDlg : aPrefabController
    {
        #region Member
        //--Member----------------------------------------
        //  合成パネル上
        private const int MATERIALS_MAX = 4;		/**< 素材の数 */

        //  ステージパネル配置
        private const float FIRSTPOSITION_Y1 = 0.0f;	//  一つのみ
        private const float FIRSTPOSITION_Y2 = 0.0f;	//  二つ
        /// <summary>
        /// Used only as the denominator next to the owned count in setPossessionNum; nothing in
        /// this dialog caps the owned count itself.
        /// </summary>
        private const int ITEM_MAX = 999;               /**< 所持した時のアイテムの上限 */

        //  合成エフェクト
        private const int COMPOSE_X = 234;    /**< エフェクトのX座標 */
        private const int COMPOSE_Y = 42;     /**< エフェクトのY座標 */

        /// <summary>
        /// When the samurai is set, it is checked before the kunoichi in GetEquipItem, canCompose,
        /// canEquip and IsEquip. canMaterialCompose checks the kunoichi last, so there a set
        /// kunoichi overrides the samurai.
        /// </summary>
        private Samurai.App.Common.cSamurai	m_Samurai;		/**< 合成するサムライ */
        private Samurai.App.Common.cKunoichi	m_Kunoichi;		/**< 合成するクノイチ */

        private cMbUIControlIndexer m_Indexer;                                  /**< コントローラー */
        private cMbUIControlButton m_ExecButton;                                /**< 合成ボタン */
        /// <summary>
        /// Rewritten every Update from the exec button's Release state and cleared by
        /// ResetButtonInput. PressExec reads it without clearing it.
        /// </summary>
        private bool m_pressExec;                                               /**< 合成ボタン押した */
        private cMbUIControlButton m_CloseButton;                               /**< 戻るボタン */
        private cMbUIControlButton m_BgButton;                                  /**< 戻る背景ボタン */
        /// <summary>
        /// True when either the close button or the background button was released in the latest
        /// Update.
        /// </summary>
        private bool m_pressClose;											    /**< 戻るボタン押した */
        private cMbUIControlButton m_BackButton;                                /**< 一つ前に戻るボタン */
        private bool m_pressBack;											    /**< 一つ前に戻るボタン押した */
        private cMbUIControlButton m_AttachButton;                              /**< 装備ボタン */
        private bool m_pressAttach;											    /**< 装備ボタン押した */
        /// <summary>
        /// Tween on the Window_R part. PlayWindowAnim passes its number straight through, and the
        /// exec coroutines wait on IsPlayWindowAnim before they hand over to the next state.
        /// </summary>
        private cMbUIInOutAnimationTween m_WindowAnim;	                        /**< アニメーション3種類 */
        /// <summary>
        /// Item whose drop quests CreateStagePanel lists. PressItem or PressMaterials sets it, and
        /// CompositeMode clears it.
        /// </summary>
        private cItem m_StageInfoItem;											/**< ステージ情報表示中のアイテム */

        /// <summary>
        /// Holds the panels made by CreateStagePanel, one per enabled quest. ClearStagePanel
        /// destroys them and empties the list, and Awake replaces the list with a new one.
        /// </summary>
        private List<cPrefabControllerHomeUIFacilityPharmacyStagePanel> m_StagePanel = new List<cPrefabControllerHomeUIFacilityPharmacyStagePanel>();              /**< ステージパネル */
        /// <summary>
        /// Filled by PressStagePanel from the pressed panel. A nonzero value makes isGotoQuest
        /// true, which ends both info states.
        /// </summary>
        private int m_questID;													/**< 押したクエストのID */
        private int m_stageQuestID;												/**< 押したクエストステージのID */
        private Samurai.App.Common.eQuestDifficulty m_difficulty;				/**< 難易度 */

        /// <summary>
        /// Comes from the constructor. Only its instance method makeEquipItem is used here; every
        /// other synth call is static on cSynthUtil.
        /// </summary>
        private cSynthUtil m_SynthUtil = null;										    /**< 合成ユーティリティ */
        /// <summary>
        /// The left thumbnail is set to NoInput in setupThumbnails and only displays the item. The
        /// right one is tappable, and PressItem reads it to open item info.
        /// </summary>
        private cPrefabControllerHomeUIUnitAccessoryItem m_ItemThumb_L;                 /**< 上の左アイテムのサムネイル */
        private cPrefabControllerHomeUIUnitAccessoryItem m_ItemThumb_R;                 /**< 下の左アイテムのサムネイル */
        private GameObject m_ItmePosL;                                                  /**< 上のアイテムサムネイルの配置先 */
        private GameObject m_ItmePosR;                                                  /**< 下のアイテムサムネイルの配置先 */
        /// <summary>
        /// Index i matches recipe material i and the UI names Material(i+1), Count(i+1), Need(i+1)
        /// and mThumb(i+1).
        /// </summary>
        private cPrefabControllerHomeUIUnitAccessoryItem[] m_MaterialThumb
            = new cPrefabControllerHomeUIUnitAccessoryItem[MATERIALS_MAX];              /**< 素材のサムネイル */
        private GameObject[] m_ItemPos = new GameObject[MATERIALS_MAX];                 /**< サムネイルの配置先 */
        /// <summary>
        /// The player's owned item for each recipe material, or null when the item list has no
        /// entry for it; filled by setMaterials.
        /// </summary>
        private cItem[] m_Materials = new cItem[MATERIALS_MAX];                         /**< 素材Item配列 */

        /// <summary>
        /// The objects below are shown, hidden or moved together by RepositionMaterials,
        /// ItemInfoMode, MaterialInfoMode and CompositeMode to switch between the crafting view and
        /// the info views.
        /// </summary>
        private UnityEngine.GameObject m_Composition;       //!< 合成リストの品目一覧
        private UnityEngine.GameObject m_OnlyCompositeMode; //!< 合成可能であることを表示する
        private UnityEngine.GameObject m_BtnAndCostObj;     //!< ボタンと合成コストを含むオブジェクト
        private UnityEngine.GameObject m_MaterialsObj;      //!< 素材一覧のオブジェクト
        private UnityEngine.GameObject m_MaterialInfo;      //!< 素材情報の
        private UnityEngine.GameObject m_NoGetPlace;        //!< 取得場所無しの文字列の親オブジェクトの格納

        private UnityEngine.GameObject m_FlavorBG;				/**< アクセサリー説明文のBG */

        private UIGrid m_MaterialsGrid;         //!< 素材一覧のグリッド
        private UILabel m_NameL;                /**< 上の左アイテム名前 */
        private UILabel m_NameR;                /**< 下の左アイテム名前 */
        private UILabel m_InfoL;                /**< 下の左アイテム説明文 */
        private UILabel m_NumL;                 /**< 所持数 */
        private UILabel m_NumMaxL;              /**< 所持数最大値 */
        private UILabel m_Money;				/**< お金 */
        private UILabel m_Cost;					/**< 合成料金 */
        private UILabel m_GuideMessage;         /**< 画面左下のメッセージ */
        /// <summary>
        /// Its sprite name switches between the two names below according to canMaterialCompose in
        /// setEnableExecButton.
        /// </summary>
        private UISprite m_SpriteMaterialComposite;	/**< 素材合成ボタンの画像 */
        private const string materialCompositeEnableButtonName = "btn_mt_compo";
        private const string materialCompositeDisableButtonName = "btn_mt_compo_disable";

        /// <summary>
        /// When false, the attach button stays disabled even if canEquip passes. SetUp sets it from
        /// its second argument.
        /// </summary>
        private bool m_canset = true;
        private cMbUIInOutAnimationTween m_DlgAnim;             /**< ダイアログのアニメーション */
        private cMbUIControlButton m_DlgAnimButton;             /**< ダイアログのアニメーションボタン */
        private bool m_pressDlgAnim;                            /**< ダイアログのアニメーションボタン押した */
        /// <summary>
        /// Records whether PlayDlgAnim last opened the dialog. It picks one of two animation
        /// numbers and lets PlayDlgAnimClose do nothing when the dialog is already closed.
        /// </summary>
        private bool m_OpenDlg = false;

        private cItem m_Item;                                         /**< 表示中のアイテム */
        /// <summary>
        /// Set by the info states when they return to Compose, so that execCompose skips SetUp and
        /// keeps the current item and selection display. execCompose clears it right after checking
        /// it.
        /// </summary>
        private bool m_NoSet = false;                                 /**< ダイアログを初期化しない */
        private bool m_AttachAccessory = false;                       /**< 装備した */
        /// <summary>
        /// Slot given to Execute; execCompose passes it to SetUp each time it enters without
        /// m_NoSet.
        /// </summary>
        private int m_AccessorySelectSlot;                            /**< 選択した装備のスロット */
        /// <summary>
        /// Selects which coroutine Execute runs next. None ends Execute's loop.
        /// </summary>
        private eCraftTreeState m_CraftTreeState = eCraftTreeState.None;  /**< ダイアログの状態　*/
        /// <summary>
        /// Accessory to craft, taken from GetEquipItem in SetUp. makeEquipItem and the effect name
        /// in execCompose both use it.
        /// </summary>
        private eEquipItem m_AccessoryID;                             /**< アクセサリーのID */
        /// <summary>
        /// -1 means no material is selected. PressMaterials ignores a tap on the slot already
        /// selected; CompositeMode and releaseIcon reset this value.
        /// </summary>
        private int m_StageInfoSlot = -1;							  /**< ステージ情報表示中の素材スロット */
        private int m_EquipSlot = -1;                                 /**< 装備スロット */
        /// <summary>
        /// Loaded on the first craft of an Execute run and reused for later crafts. Execute
        /// uninitializes and drops it when it exits.
        /// </summary>
        private cSoCommonSettings m_Particles;                        /**< パーティクル */

        private void applyStatus()
        {
        }
        #endregion

        #region Function
        //--Function--------------------------------------
        public cPrefabControllerHomeUIUnitCraftTreeDlg(aSceneController parentScene, cSynthUtil synthUtil) : base(parentScene)
        {
			// Kept for makeEquipItem, the only instance call this dialog makes on the utility.
			m_SynthUtil = synthUtil;
        }
        /// <summary>
        /// UI生成
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            //  サムネイル準備
            cAssetBundle ab = rm.Load("UI/Home/UIUnitAccessoryItem");
            // All six thumbnail Create calls below take this bundle, so it must finish loading
            // first.
            while (ab.IsLoading)
            {
                yield return null;
            }

            // The six thumbnail creations are pooled into one list and advanced together by
            // cCoroutine.Run until every one has completed.
            ArrayList corList = new ArrayList();

            m_ItemThumb_L = new cPrefabControllerHomeUIUnitAccessoryItem(ParentScene, true);
            cCoroutine.Pool(m_ItemThumb_L.Create(null, -1, ab, "ItemL"), corList);

            m_ItemThumb_R = new cPrefabControllerHomeUIUnitAccessoryItem(ParentScene, true);
            cCoroutine.Pool(m_ItemThumb_R.Create(null, -1, ab, "ItemR"), corList);

            for (int i = 0; i < m_MaterialThumb.Length; i++)
            {
                m_MaterialThumb[i] = new cPrefabControllerHomeUIUnitAccessoryItem(ParentScene, true);
                cCoroutine.Pool(m_MaterialThumb[i].Create(null, -1 , ab, "Item" + i), corList);
            }

            while (cCoroutine.Run(corList))
            {
                yield return null;
            }

            // Reached only after every pooled create has finished, so none of them still needs the
            // bundle.
            ab.Unload(false);


            ab = rm.Load("UI/Home/UIUnitCraftTreeDlg");
            while (ab.IsLoading)
            {
                yield return null;
            }

            // The dialog prefab is instantiated with this controller as owner on the UI_Over
            // layer, after the thumbnails exist, so SetUp can later parent them into its slots.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);

            ab.Unload(false);
        }
        /// <summary>
        /// 対象のサムライ設定
        /// </summary>
        /// <param name="sam">対象のサムライ</param>
        public void SetSamurai(Samurai.App.Common.cSamurai sam)
        {
            m_Samurai = sam;
        }

		/// <summary>
		/// 対象のクノイチ設定
		/// </summary>
		/// <param name="kuno">対象のクノイチ</param>
		public void SetKunoichi(Samurai.App.Common.cKunoichi kuno)
		{
			m_Kunoichi = kuno;
		}

        /// <summary>
        /// 対象のサムライ変更
        /// </summary>
        /// <param name="sam">変更するサムライ</param>
        public void ChangeSamurai(Samurai.App.Common.cSamurai sam)
        {
            // Refreshes counts, money, cost and button modes against the new samurai. The item,
            // names, flavor text and thumbnails stay as SetUp left them.
            SetSamurai(sam);
            ShowUpdate();
        }

		/// <summary>
		/// アクセサリーのアイテムID取得
		/// </summary>
		/// <param name="slot">スロット</param>
		/// <param name="equipCheck">装備チェック</param>
		/// <returns>アイテムID</returns>
		eEquipItem GetEquipItem(int slot, bool equipCheck = false)
		{
			// The samurai is checked first, and only the samurai receives equipCheck. With neither
			// unit set, the result is None.
			if (m_Samurai != null)
			{
				return m_Samurai.getEquipItem(slot, equipCheck);
			}
			if (m_Kunoichi != null)
			{
				return m_Kunoichi.getEquipItem(slot);
			}
			return eEquipItem.None;
		}

        /// <summary>
        /// Rebuilds the dialog for the accessory in the slot. Press flags are cleared first so that
        /// a release seen before setup is not acted on. m_Item must be assigned before ShowUpdate,
        /// because setMaterials, setPrice and the others read it.
        /// </summary>
        public void SetUp(int slot, bool canset = true)
        {
            ResetButtonInput();

            m_EquipSlot = slot;

            //  対象のアクセサリーを判断
            eEquipItem itemID = GetEquipItem(m_EquipSlot);
            // m_Item.ID is cast back to eEquipItem for every recipe lookup in this class, so this
            // item keeps the equip ID unchanged.
            cItem item = new cItem(eItemCategory.Equip, (uint)itemID);
            m_AccessoryID = itemID;
            m_Item = item;
            m_canset = canset;

            m_NameL.text = m_Item.Name;
            m_NameR.text = m_Item.Name;

            string FlavorText = makeFlavor(itemID);
            m_InfoL.text = FlavorText;
            // The flavor background shows only when makeFlavor produced text, which requires at
            // least one positive stat.
            CSTransform.SetSafeActive(m_FlavorBG, !string.IsNullOrEmpty(FlavorText));

            // 画面描画
            ShowUpdate();

            // Runs on every SetUp. It sets each thumbnail's data again and reparents it under its
            // slot object.
            setupThumbnails();
        }

        /// <summary>
        /// アイテムのボタン押した確認をリセット
        /// </summary>
        public void ResetButtonInput()
        {
            m_pressExec = false;
            m_pressBack = false;
            m_pressAttach = false;
            m_pressClose = false;
        }
        /// <summary>
        /// 素材リスト
        /// </summary>
        private void setMaterials()
        {
            //  素材表示
            //  素材必要なもの
            cCompositeMaterials material_list = cSynthUtil.getEquipMaterials((eEquipItem)m_Item.ID);

            //  素材数
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);

            //  素材画像
            for (int i = 0; i < materialMax; i++)
            {
                // For each recipe material i, the Material(i+1) group is shown and its owned and
                // needed counts are written. Owned is 0 when the player has none.
                CSTransform.SetSafeActive(m_Indexer.getGameObject("Material" + (i + 1)), true);

                cItem materialItem
                    = GameManager.ParamManager.Player.ItemList.find(material_list.getItem(i));
                m_Materials[i] = materialItem;

                int poss = 0;
                if (materialItem != null)
                {
                    poss = materialItem.Count;
                }

                int need = material_list.getCount(i);

                // poss and need are declared inside the loop, so each lambda writes its own
                // iteration's value.
                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Count" + (i + 1), (text) =>
                    {
                        text.text = poss.ToString();
                    });

                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Need" + (i + 1), (text) =>
                    {
                        text.text = need.ToString();
                    });
            }
            // Groups past the recipe's material count are hidden, so a shorter recipe leaves no
            // earlier group visible.
            for (int i = materialMax; i < MATERIALS_MAX; i++)
            {
                CSTransform.SetSafeActive(m_Indexer.getGameObject("Material" + (i + 1)), false);
            }

            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "HorizontalLine", (spr) =>
                {
                    // The line grows 100 per material after the first, plus 6. With 3 materials it
                    // is 6 + 2 * 100 = 206, and with 1 material it is 6.
                    spr.width = 6 + (materialMax - 1) * 100;
                });
        }

        /// <summary>
        /// アクセサリー説明文生成
        /// </summary>
        /// <param name="id">アクセサリーのID</param>
        /// <returns>生成した説明文</returns>
        string makeFlavor(eEquipItem id)
        {
            // Stat data comes from the parameter manager by accessory ID; each stat appears only
            // when its value is above zero.
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cEquipItemData data = pm.getEquipItemData(id);

            string flavor = string.Empty;

            // Each entry is title+value, with the title from Text.Get. After every third entry a
            // newline is appended, otherwise a full-width space, so the entries wrap three to a
            // line.
            string value = "{0}+{1}";
            // Counts the entries on the current line. Because ++cnt is evaluated before the
            // comparison, the third entry appends the newline and resets the counter to 0.
            int cnt = 0;
            // Stats are checked in a fixed order, which is also the display order. For example, HP
            // 50, Atk 10, Def 5 and Agi 3 give HP+50, Atk+10 and Def+5 on the first line and Agi+3
            // on the second, each with a trailing separator.
            if (data.HP > 0)
            {
                flavor += string.Format(value, Text.Get("CommonHPTitle"), data.HP);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Atk > 0)
                {
                flavor += string.Format(value, Text.Get("CommonAtkTitle"), data.Atk);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            // The critical attack entries use the _Disp values and are formatted like the plain
            // stats.
            if (data.Sp_Atk_Disp > 0)
            {
                flavor += string.Format(value, Text.Get("CommonCrtAtkTitle2"), data.Sp_Atk_Disp);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.MAtk > 0)
            {
                flavor += string.Format(value, Text.Get("CommonMAtkTitle"), data.MAtk);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Sp_MAtk_Disp > 0)
            {
                flavor += string.Format(value, Text.Get("CommonCrtMAtkTitle2"), data.Sp_MAtk_Disp);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Def > 0)
            {
                flavor += string.Format(value, Text.Get("CommonDefTitle"), data.Def);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Sp_Def_Disp > 0)
            {
                flavor += string.Format(value, Text.Get("CommonCrtDefTitle2"), data.Sp_Def_Disp);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.MDef > 0)
            {
                flavor += string.Format(value, Text.Get("CommonMDefTitle"), data.MDef);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Sp_MDef_Disp > 0)
            {
                // Same pattern as above. The running counter carries across all stats, so the line
                // position depends on how many earlier stats were positive.
                flavor += string.Format(value, Text.Get("CommonCrtMDefTitle2"), data.Sp_MDef_Disp);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Agi > 0)
            {
                flavor += string.Format(value, Text.Get("CommonAgiTitle"), data.Agi);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Luck > 0)
            {
                flavor += string.Format(value, Text.Get("CommonLuckTitle"), data.Luck);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            if (data.Faith > 0)
            {
                flavor += string.Format(value, Text.Get("CommonFaithTitle"), data.Faith);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }
            // Care is the last stat checked, and a separator is appended after it just as after
            // every other entry.
            if (data.Care > 0)
            {
                flavor += string.Format(value, Text.Get("CommonCareTitle"), data.Care);
                if(++cnt == 3)
                {
                    cnt = 0;
                    flavor += "\n";
                }
                else
                {
                    //    0x3000: 全角スペース 
                    flavor += "　";
                }
            }

            // Empty when no stat is positive; SetUp then hides the flavor background.
            return flavor;
        }
        /// <summary>
        /// 素材リストの並び直し
        /// </summary>
        public void RepositionMaterials()
        {
            // Restores the crafting layout. The grid is repositioned, the composition list and
            // material info go back to local Y 0, the materials and the button/cost group are
            // shown, and material info is hidden.
            m_MaterialsGrid.Reposition();

        // 位置調整
            // 合成リストの位置戻す
            CSTransform.SetLocalY(m_Composition.transform, 0f);
            // 合成のみモードを表示する
            CSTransform.SetSafeActive(m_OnlyCompositeMode, true);

            // ボタンとコストを含むオブジェクトの表示
            CSTransform.SetSafeActive(m_BtnAndCostObj, true);

            // 素材一覧の表示
            CSTransform.SetSafeActive(m_MaterialsObj, true);

            // 素材情報の素材テキストの位置戻し
            CSTransform.SetLocalY(m_MaterialInfo.transform, 0f);

            // 素材情報を非表示にする
            CSTransform.SetSafeActive(m_MaterialInfo, false);

        //  ハイライト
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);
            // Every recipe thumbnail is highlighted here, whereas MaterialInfoMode highlights only
            // the selected slot.
            for (int i = 0; i < materialMax; i++)
            {
                m_MaterialThumb[i].SetHighLight(true);
            }
        }
        /// <summary>
        /// サムネイルイメージを配置
        /// </summary>
        /// <param name="thumb_prefab">対象のサムネイル</param>
        /// <param name="place">配置オブジェクト</param>
        /// <param name="scale">スケール</param>
        private void addThumbnail(cPrefabControllerHomeUIUnitAccessoryItem thumb_prefab, GameObject place, float scale = 1f)
        {
            // Registers the thumbnail as a child controller, reparents it under the slot object,
            // zeroes its local position, and applies the scale to X and Y with Z kept at 1.
            AddChildPrefabController(thumb_prefab, false);
            thumb_prefab.Object.transform.parent = place.transform;
            thumb_prefab.Object.transform.localPosition = new Vector3(0, 0, 0);
            thumb_prefab.Object.transform.localScale = new Vector3(scale, scale, 1);
        }
        /// <summary>
        /// サムネイル群を設定
        /// </summary>
        private void setupThumbnails()
        {
            // Both large thumbnails show the accessory itself. The left one is set to NoInput so
            // that only the right one reacts to taps.
            m_ItemThumb_L.setData(m_Item);
            addThumbnail(m_ItemThumb_L, m_ItmePosL);
            m_ItemThumb_L.setButtonMode(eBtnInputMode.NoInput);

            m_ItemThumb_R.setData(m_Item);
            addThumbnail(m_ItemThumb_R, m_ItmePosR);

            //  素材用
            cCompositeMaterials material_list = cSynthUtil.getEquipMaterials((eEquipItem)m_Item.ID);

            //  素材数
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);

            for (int i = 0; i < materialMax; i++)
            {
                // Material thumbnails are built from the recipe's item IDs as Material category
                // items, whether or not the player owns any.
                cItem item = new cItem(eItemCategory.Material, (uint)material_list.getItem(i));
                m_MaterialThumb[i].setData(item);

                addThumbnail(m_MaterialThumb[i], m_ItemPos[i]);
            }
        }
        /// <summary>
        /// 選択したサムライの表示情報を書き換え
        /// </summary>
        public void ShowUpdate()
        {
            //  素材必要なもの
            setMaterials();

            //  所持しているアイテム
            setPossessionNum();

            //  所持金表示
            setMoney();

            //  価格表示
            setPrice();

            //  作製可能かどうかの判定
            setEnableExecButton();
        }

        private void setPossessionNum()
        {
            // 所持中のアイテム
            cItem possessItemL = GameManager.ParamManager.Player.ItemList.find(m_Item.EquipItem.ID);
            // Owned count of the accessory itself; 0 when the item list has no entry for it.
            int possNumL = 0;
            if (possessItemL != null)
            {
                possNumL = possessItemL.Count;
            }

            m_NumL.text = possNumL.ToString();
            // The maximum label is the CommonDenominator text formatted with ITEM_MAX.
            m_NumMaxL.text = string.Format(Text.Get("CommonDenominator"), ITEM_MAX);
        }
        /// <summary>
        /// ユーザーの現在のお金を表示
        /// </summary>
        private void setMoney()
        {
            int money = GameManager.ParamManager.Player.Money;
            // The money label is only written when the indexer found it.
            if (m_Money != null)
            {
                m_Money.text = money.ToString();
            }
        }
        /// <summary>
        /// 合成料金の表示更新
        /// </summary>
        private void setPrice()
        {
            //  所持金取得
            int money = GameManager.ParamManager.Player.Money;

            int fir_cost = cSynthUtil.calcEquipSynthCost((eEquipItem)m_Item.ID);
            // A cost above current money is written with the HomePharmacyNumPink format; equal
            // money counts as affordable. For example, cost 500 with 400 money uses the format,
            // and with 500 money it shows plain 500.
            if (fir_cost > money) m_Cost.text = string.Format(Text.Get("HomePharmacyNumPink"), fir_cost);
            else m_Cost.text = fir_cost.ToString();
        }

        /// <summary>
        /// Samurai first, then kunoichi; false when neither is set.
        /// </summary>
        private bool canCompose(int slot)
        {
            if (m_Samurai != null)
            {
                return cSynthUtil.canSynthEquip(m_Samurai, slot);
            }
			if (m_Kunoichi != null)
			{
				return cSynthUtil.canSynthEquip(m_Kunoichi, slot);
			}

			return false;
        }
        /// <summary>
        /// Unlike the other checks, both branches run, so with both units set the kunoichi's item
        /// is tested. With neither set, None is passed on.
        /// </summary>
        private bool canMaterialCompose(int slot)
        {
            eEquipItem itemid = eEquipItem.None;
            if (m_Samurai != null)
            {
                itemid = m_Samurai.getEquipItem(slot, false);
            }
            if(m_Kunoichi != null)
            {
                itemid = m_Kunoichi.getEquipItem(slot);
            }

            return cSynthUtil.canMaterialCompose(itemid);
        }
        private bool canEquip(int slot)
        {
            if (m_Samurai != null)
            {
                cItem origin = null;
                // The origin value returned through ref by the samurai overload is not used here.
                return cSynthUtil.canEquip(m_Samurai, slot, ref origin);
            }
			if (m_Kunoichi != null)
			{
				return cSynthUtil.canEquip(m_Kunoichi, slot);
			}
			return false;
        }

        private bool IsEquip(int slot)
        {
            // 装備中かどうか
            if (m_Samurai != null)
            {
                // The samurai is checked through cSynthUtil; the kunoichi answers the equipped
                // question itself.
                return cSynthUtil.checkEquipped(m_Samurai, slot);
            }
            if (m_Kunoichi != null)
            {
                return m_Kunoichi.IsEquipAccessory(slot);
            }
            return false;
        }

        /// <summary>
        /// 作成ボタン入力モード更新
        /// </summary>
        private void setEnableExecButton()
        {
            //  作成できるか
            bool enableExec = canCompose(m_EquipSlot);
            // Every disabled button in this method gets InputOff combined with BlackOut.
            m_ExecButton.Mode = (enableExec) ? eBtnInputMode.Input : eBtnInputMode.InputOff | eBtnInputMode.BlackOut;

            //  装備できるか
            bool enableEquip = (m_canset && canEquip(m_EquipSlot));
            // Attaching needs both m_canset from SetUp and canEquip for the slot.
            m_AttachButton.Mode = (enableEquip) ? eBtnInputMode.Input : eBtnInputMode.InputOff | eBtnInputMode.BlackOut;

            //  素材合成できるか
            bool enableMaterialCompose = canMaterialCompose(m_EquipSlot);
            // The sprite and the dialog animation button follow the same check, so the button is
            // disabled exactly when the disable sprite shows.
            m_SpriteMaterialComposite.spriteName = (enableMaterialCompose) ? materialCompositeEnableButtonName : materialCompositeDisableButtonName;
            m_DlgAnimButton.Mode = (enableMaterialCompose) ? eBtnInputMode.Input : eBtnInputMode.InputOff | eBtnInputMode.BlackOut;

            // 装備中の場合のメッセージ
            var equipped = IsEquip(m_EquipSlot);
            // The equipped warning takes priority. Otherwise the default key depends on whether a
            // kunoichi is set.
            if (m_GuideMessage != null) {
                bool isKuno = !(m_Kunoichi == null);
                string defaultMessage = (isKuno) ? "CommonAccessoryWarnKuno" : "CommonAccessoryWarn";
                m_GuideMessage.text = Text.Get((equipped) ? "CommonAccessoryWarn_Equipped" : defaultMessage);
            }
        }

        /// <summary>
        /// アイテム情報モード切り替え
        /// </summary>
        public void ItemInfoMode()
        {
            // Clearing here removes old panels before the window animation that runs ahead of
            // CreateStagePanel in execItemInfo.
            ClearStagePanel();

            // 素材一覧の非表示
            CSTransform.SetSafeActive(m_MaterialsObj, false);

            // 合成のみモードを表示する
            CSTransform.SetSafeActive(m_OnlyCompositeMode, true);

            // ボタンとコストを含むオブジェクトの非表示
            CSTransform.SetSafeActive(m_BtnAndCostObj, false);

            // 素材情報を表示する
            CSTransform.SetSafeActive(m_MaterialInfo, true);

            // 取得場所無し文字列を非表示にする
            CSTransform.SetSafeActive(m_NoGetPlace, false); 

            // 所持中のアイテム
            cItem possessItemL = GameManager.ParamManager.Player.ItemList.find(m_ItemThumb_R.Item.EquipItem.ID);
            // The count is looked up from the right thumbnail's item, which setupThumbnails set to
            // m_Item.
            int possNumL = 0;
            if (possessItemL != null)
            {
                possNumL = possessItemL.Count;
            }

            // 所持数の書き換え
            m_Indexer.getComponent<UILabel>("ItemCount_Info").text
                = string.Format(Text.Get("GrowthAccessoryMaterialItemCount"), possNumL);
        }

        /// <summary>
        /// 素材情報モード切り替え
        /// </summary>
        public void MaterialInfoMode()
        {
            // Old panels are cleared before the window animation, as in ItemInfoMode.
            ClearStagePanel();

            // 合成のみモードを表示する
            CSTransform.SetSafeActive(m_OnlyCompositeMode, true);

            // ボタンとコストを含むオブジェクトの非表示
            CSTransform.SetSafeActive(m_BtnAndCostObj, false);

            // 素材情報を表示する
            CSTransform.SetSafeActive(m_MaterialInfo, true);

            // 素材一覧の表示
            CSTransform.SetSafeActive(m_MaterialsObj, true);

            // 取得場所無し文字列を非表示にする
            CSTransform.SetSafeActive(m_NoGetPlace, false); 

        //  ハイライト
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);
            for (int i = 0; i < materialMax; i++)
            {
                // Only the selected slot stays highlighted. With no selection (-1), every recipe
                // thumbnail is unhighlighted.
                if (i == m_StageInfoSlot && m_StageInfoSlot != -1)
                {
                    m_MaterialThumb[i].SetHighLight(true);
                }
                else
                {
                    m_MaterialThumb[i].SetHighLight(false);
                }
            }

            // 所持中のアイテム
            cItem possessItemL = GameManager.ParamManager.Player.ItemList.find(m_MaterialThumb[m_StageInfoSlot].Item.MaterialItem.ID);
            // Counts the selected material. This needs m_StageInfoSlot to be a valid index, which
            // execCompose provides by calling this method only after PressMaterials returned a
            // slot.
            int possNumL = 0;
            if (possessItemL != null)
            {
                possNumL = possessItemL.Count;
            }

            // 所持数の書き換え
            m_Indexer.getComponent<UILabel>("ItemCount_Info").text
                = string.Format(Text.Get("GrowthAccessoryMaterialItemCount"), possNumL);

            if (m_StageInfoSlot != -1)
            {
                // The right name label switches from the accessory name to the selected material's
                // name.
                m_NameR.text = m_MaterialThumb[m_StageInfoSlot].Name;
            }
        }

        /// <summary>
        /// ステージパネルの表示
        /// </summary>
        public void ShowStagePanel()
        {
            for (int i = 0; i < m_StagePanel.Count; i++)
            {
                // Called by the info states after CreateStagePanel and one extra frame, and before
                // RepositionItem lays the panels out.
                m_StagePanel[i].Show(0);
            }
        }

        /// <summary>
        /// 合成モードに切り替え
        /// </summary>
        /// <param name="activeInfo">素材モード中の情報の表示＝true</param>
        public void CompositeMode(bool activeInfo = false)
        {
            // Clearing the selection lets the next PressMaterials accept any slot, including the
            // one viewed just before.
            m_StageInfoItem = null;
            m_StageInfoSlot = -1;

            // 素材情報の表示
            CSTransform.SetSafeActive(m_MaterialInfo, activeInfo);

            // 合成のみモードの表示
            CSTransform.SetSafeActive(m_OnlyCompositeMode, true);

            // ボタンとコストを含むオブジェクトを表示する
            CSTransform.SetSafeActive(m_BtnAndCostObj, true);

            // 素材一覧の表示
            CSTransform.SetSafeActive(m_MaterialsObj, true);

            // 取得場所無し文字列を非表示にする
            CSTransform.SetSafeActive(m_NoGetPlace, false); 

            // ハイライト
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);
            for (int i = 0; i < materialMax; i++)
            {
                // Every recipe thumbnail is highlighted again, matching RepositionMaterials.
                m_MaterialThumb[i].SetHighLight(true);
            }

            // 素材名称の表示
            m_NameR.text = m_Item.Name;
        }

        /// <summary>
        /// 素材情報非表示
        /// </summary>
        public void HideInfo()
        {
            // execItemInfo calls this only after its return animation ends, so the info stays
            // visible while the animation plays.
            CSTransform.SetSafeActive(m_MaterialInfo, false);
        }

        /// <summary>
        /// 素材情報切り替え
        /// </summary>
        public void ChangeMaterialInfo()
        {
            // 取得場所無し文字列を非表示にする
            CSTransform.SetSafeActive(m_NoGetPlace, false); 

            // ハイライト
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);
            for (int i = 0; i < materialMax; i++)
            {
                // Highlights only the newly selected slot. execMaterialInfo calls this when a
                // different material is tapped, before it reruns for that material.
                m_MaterialThumb[i].SetHighLight((i == m_StageInfoSlot));
            }

            // 素材名称の表示
            if (m_StageInfoSlot != -1)
            {
                m_NameR.text = m_MaterialThumb[m_StageInfoSlot].Name;
            }
        }

        /// <summary>
        /// クエストの挑戦回数の同期
        /// </summary>
        private IEnumerator syncEntryCount(cItemDropQuest dropQuest)
        {
            // Before stage panels are built, refreshes play counts from the server for enabled
            // drop quests that have an entry limit.
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cQuestTable qt = pm.QuestTable;

            ArrayList limitList = new ArrayList();

            for (int i = 0; i < dropQuest.QuestArray.Length; i++)
            {
                int questID = dropQuest.QuestArray[i].ID;

                // Quest IDs repeated in the drop list are requested only once.
                if (limitList.Contains(questID)) continue;

                if (isEnableQuest(questID))
                {
                    cQuestInfomation q_info = qt.get(questID);

                    // Only quests that pass isEnableQuest and report an entry limit are added to
                    // the list.
                    if (q_info.checkEntryLimit())
                    {
                        limitList.Add(questID);
                    }
                }
            }

            if (limitList.Count > 0)
            {
                // The first listed quest's MultiDifficulty chooses the server call for every
                // batch.
                cQuestInfomation info = pm.QuestTable.get((int)limitList[0]);
                // IDs are sent in batches of 20, and the condition reduces to i < Count. For
                // example, 45 IDs give batches starting at 0, 20 and 40, of sizes 20, 20 and 5.
                for (int i = 0; (i + 20) < (limitList.Count + 20); i += 20)
                {
                    int start = i;
                    int count = 20;

                    if (start + count > limitList.Count)
                    {
                        count = limitList.Count - start;
                    }

                    // GetRange copies the IDs out of the ArrayList, and ToArray(typeof(int)) gives
                    // an int array of them.
                    int[] idlist = (int[])limitList.GetRange(start, count).ToArray(typeof(int));

                    if (info.MultiDifficulty)
                    {
                        // Each batch request finishes before the next batch is sent.
                        yield return cGameManager.StartCoroutine(ParamManager.GameServer.getQuestPlayCount2(idlist));
                    }
                    else
                    {
                        yield return cGameManager.StartCoroutine(ParamManager.GameServer.getQuestPlayCount(idlist));
                    }
                }
            }
        }

        /// <summary>
        /// ステージパネルの作成
        /// </summary>
        public IEnumerator CreateStagePanel()
        {
            // Panels from an earlier material or item are destroyed before the new list is built.
            ClearStagePanel();

            cGameParamManager pm = cGameManager.GetInstance().ParamManager;

            cItemDropQuestTable questTable = pm.ItemDropQuestTable;
            // Drop quests are looked up by the selected item's category and ID, so m_StageInfoItem
            // must already be set by PressItem or PressMaterials.
            cItemDropQuest dropQuest = questTable.getItemDropQuest(m_StageInfoItem.Category, m_StageInfoItem.ID);

            cResourceManager rm = ParentScene.ResourceManager;
            // The panel bundle load starts before the play count sync, so the load overlaps the
            // server calls.
            cAssetBundle ab = rm.Load("UI/Home/UIUnitStagePanel");

            if (dropQuest != null)
            {
                yield return cGameManager.StartCoroutine(syncEntryCount(dropQuest));
            }

            while (ab.IsLoading)
            {
                yield return null;
            }

            if (dropQuest != null)
            {
                for (int i = 0; i < dropQuest.QuestArray.Length; i++)
                {
                    int questID = dropQuest.QuestArray[i].ID;
                    eQuestDifficulty difficulty = dropQuest.QuestArray[i].Difficulty;
                    // Same filter as syncEntryCount, so panels appear only for retryable, opened
                    // scenario quests.
                    if (isEnableQuest(questID))
                    {
                        cPrefabControllerHomeUIFacilityPharmacyStagePanel panel
                            = new cPrefabControllerHomeUIFacilityPharmacyStagePanel(ParentScene);
                        // Each panel gets its own prefab instance on the UI layer, then receives
                        // its quest and difficulty.
                        rm.InstantiatePrefabUI(ab.Object, panel, eLayer.UI, string.Empty);
                        panel.SetQuest(questID, difficulty);
                        m_StagePanel.Add(panel);
                    }
                }

                // Unloaded only after every panel has been instantiated from it.
                ab.Unload(false);

                UIGrid grid = m_Indexer.getComponent<UIGrid>("StageGrid");

                GameObject scrollview = m_Indexer.getGameObject("StageScrollView");

                for (int i = 0; i < m_StagePanel.Count; i++)
                {
                    // Each panel is set up with the scroll view, registered as a child, and
                    // parented under the grid. RepositionItem lays them out later.
                    cListPanelUtility.Initialize(scrollview, m_StagePanel[i].Object);

                    AddChildPrefabController(m_StagePanel[i], false);

                    m_StagePanel[i].Object.transform.parent = grid.transform;
                }
            }
            else
            {
                ab.Unload(false);

                // Shown only when the item has no drop data. If drop data exists but no quest
                // passes the filter, the list is simply empty and this text stays hidden.
                CSTransform.SetSafeActive(m_NoGetPlace, true);
            }
        }

    /// <summary>
    /// ステージパネルの削除
    /// </summary>
    public void ClearStagePanel()
    {
        // Panels are compared against this object to decide whether the grid still lists them.
        var gridgo = m_Indexer.getGameObject("StageGrid");

        for (int i = 0; i < m_StagePanel.Count; i++)
        {
            cPrefabControllerHomeUIFacilityPharmacyStagePanel panel
                = m_StagePanel[i];

            // Null entries are skipped, so one missing panel does not stop the others from being
            // destroyed.
            if (panel == null)
                continue;

            if (panel.Object != null)
            {
                CSTransform.SetSafeActive(panel.Object, false);

                // A panel is removed from the grid's children only while it is still parented to
                // the grid, and then it is destroyed.
                if (CSTransform.GetParent(panel.Object) == gridgo)
                {
                    gridgo.GetComponent<UIGrid>().RemoveChild(panel.Object.transform);
                }
            }
            panel.Destroy(true);
        }
        // The list is emptied after the loop, so ShowStagePanel and PressStagePanel see no
        // destroyed panels.
        m_StagePanel.Clear();
    }

        /// <summary>
        /// 素材のクエストが表示条件を満たすかの判定
        /// </summary>
        /// <param name="questID">Quest ID</param>
        public static bool isEnableQuest(int questID)
        {
            // A quest qualifies only if retry is enabled, it is opened and its genre is Scenario.
            // Static, so the filter does not depend on dialog state.
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cQuestTable qt = pm.QuestTable;
            cQuestInfomation q_info = qt.get(questID);

            // 再挑戦できないものは除外
            if (!q_info.RetryEnable)
            {
                // Retry is checked first; opened and genre are read only for retryable quests.
                return false;
            }
            // 開放されているもの以外も除外
            return (q_info.isOpened && q_info.Genre == eQuestGenre.Scenario);
        }

        /// <summary>
        /// パネルリストを並び直しをする
        /// </summary>
        public void RepositionItem()
        {
            UIGrid grid = m_Indexer.getComponent<UIGrid>("StageGrid");
            UIScrollView scrollview = m_Indexer.getComponent<UIScrollView>("StageScrollView");

            // The grid is laid out first so the scroll view resets and computes its bounds from
            // the final panel positions.
            grid.Reposition();
            scrollview.ResetPosition();
            scrollview.InitScrollBounds(false, true);
        }

#region Property
        /// <summary>
        /// IDプロパティ
        /// </summary>
        public int questID
        {
            get { return m_questID; }
        }
        /// <summary>
        /// StageIDプロパティ
        /// </summary>
        public int stageQuestID
        {
            get { return m_stageQuestID; }
        }
        /// <summary>
        /// Difficultプロパティ
        /// </summary>
        public Samurai.App.Common.eQuestDifficulty difficulty
        {
            get { return m_difficulty; }
        }
        /// <summary>
        /// Goto処理判定プロパティ
        /// </summary>
        public bool isGotoQuest
        {
            // Becomes true once any stage panel is pressed, because PressStagePanel copies that
            // panel's questID. Both info states close the dialog when it is true.
            get { return m_questID != 0; }
        }

#endregion
        #endregion

        /// <summary>
        /// ウィンドウアニメ再生
        /// </summary>
        /// <param name="num">再生するアニメの番号</param>
        public void PlayWindowAnim(int num)
        {
            // The number is passed straight to the tween. The info states use 0 and 2 to return
            // and execCompose uses 1 and 3 to enter.
            m_WindowAnim.Play(num, null, false, true);
        }

        /// <summary>
        /// ウィンドウが再生中かどうかを返す
        /// </summary>
        public bool IsPlayWindowAnim { get { return m_WindowAnim.IsPlaying; } }

        /// <summary>
        /// ダイアログのアニメーション再生
        /// </summary>
        public void PlayDlgAnim()
        {
            // Alternates between two animation numbers, using 201 when m_OpenDlg is set and 200
            // otherwise. The flag flips before the animation plays.
            int animnum = (m_OpenDlg) ? 201 : 200;
            m_OpenDlg = !m_OpenDlg;
            m_DlgAnim.Play(animnum, null, false, true);
        }

        /// <summary>
        /// ダイアログのアニメーション再生(Close)
        /// </summary>
        public void PlayDlgAnimClose()
        {
            // Does nothing when the dialog animation is already in its closed state, so close
            // paths can call it unconditionally.
            if (!m_OpenDlg)
            {
                return;
            }
            const int animnum = 201;
            m_OpenDlg = false;
            m_DlgAnim.Play(animnum, null, false, true);
        }

        /// <summary>
        /// アイコンの解放
        /// </summary>
        public IEnumerator releaseIcon()
        {
            // The atlas releases of all thumbnails run together and are awaited as one group, like
            // the creates in Create.
            ArrayList corList = new ArrayList();

            cCoroutine.Pool(m_ItemThumb_L.ReleaseAtlas(), corList);
            cCoroutine.Pool(m_ItemThumb_R.ReleaseAtlas(), corList);

            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                // Material thumbnails are null after OnDestroy, so those entries are skipped.
                if (m_MaterialThumb[i] == null)
                    continue;

                cCoroutine.Pool(m_MaterialThumb[i].ReleaseAtlas(), corList);
            }

            while (cCoroutine.Run(corList))
            {
                yield return null;
            }

            // Resetting the selection means the next Execute run starts with no material selected.
            m_StageInfoSlot = -1;
        }
        #region Property
        //--Property--------------------------------------
        public bool PressAttach
        {
            get
            {
                // Reading clears the flag, so one release is acted on once per read; Update still
                // overwrites it on the next frame.
                bool press = m_pressAttach;
                m_pressAttach = false; //   一度頂けばおしまいだよー
                return press;
            }
        }
        public bool PressBack
        {
            get
            {
                // Also true while BackButton is true. Only m_pressBack is cleared on read.
                bool press = (m_pressBack || BackButton);
                m_pressBack = false; //   一度頂けばおしまいだよー
                return press;
            }
        }
        public bool PressExec
        {
            // Not cleared on read. The value lasts until the next Update or ResetButtonInput.
            get { return m_pressExec; }

        }
        public bool PressClose
        {
            // Also true while BackButton is true, and nothing is cleared on read.
            get { return (m_pressClose || BackButton); }
        }
        public bool PressDlgAnim
        {
            // Reflects only the latest Update; not cleared on read.
            get { return m_pressDlgAnim; }
        }
        /// <summary>
        /// アイテム情報表示ボタンを押したかどうかをチェックする
        /// </summary>
        /// <returns>アイテム押したかどうか</returns>
        public bool PressItem()
        {
            // A tap on the right thumbnail selects the accessory itself as the item whose drop
            // quests are listed.
            bool pressed = m_ItemThumb_R.Press;
            if (pressed)
            {
                m_StageInfoItem = m_ItemThumb_R.Item;
            }
            return pressed;
        }
        /// <summary>
        /// 素材情報ボタンを押したかどうかをチェック
        /// </summary>
        /// <returns>どの素材押したかスロット番号を返す</returns>
        public int PressMaterials()
        {
            int materialMax = cSynthUtil.getEquipMaterialsNum((eEquipItem)m_Item.ID);
            for (int i = 0; i < materialMax; i++)
            {
                // Returns the first pressed slot other than the current selection. Tapping the
                // selected slot again returns -1 and changes nothing.
                if (m_MaterialThumb[i].Press && (i != m_StageInfoSlot))
                {
                    m_StageInfoItem = m_MaterialThumb[i].Item;
                    m_StageInfoSlot = i;

                    return i;
                }
            }

            // -1 means no new material was tapped this frame.
            return -1;
        }
        /// <summary>
        /// ステージパネルを押したかの確認
        /// </summary>
        public void PressStagePanel()
        {
            // If several panels report a press in one frame, the last one in the list wins, since
            // each overwrites the stored quest.
            for (int i = 0; i < m_StagePanel.Count; i++)
            {
                cPrefabControllerHomeUIFacilityPharmacyStagePanel panel 
                    = m_StagePanel[i];

                if (panel.Press())
                {
                    m_questID        = panel.questID;
                    m_stageQuestID   = panel.questStageID;
                    m_difficulty = panel.Difficulty;
                }
            }
        }
        #endregion
    	#region Overrides
        //--Overrides-------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Awake()
        {
            // コントローラー検索
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            // Every part is found by name through the indexer, so these names must match the
            // prefab's entries.
            m_ExecButton = m_Indexer.getUIController<cMbUIControlButton>("ExecButton");
            m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>("CloseButton");
            m_BgButton = m_Indexer.getUIController<cMbUIControlButton>("BgButton");
            m_BackButton = m_Indexer.getUIController<cMbUIControlButton>("BackButton");
            m_WindowAnim = m_Indexer.getComponent<cMbUIInOutAnimationTween>("Window_R");
            m_AttachButton = m_Indexer.getComponent<cMbUIControlButton>("BtnAdd");

            m_ItmePosL = m_Indexer.getGameObject("ItemThumb_L");
            m_ItmePosR = m_Indexer.getGameObject("ItemThumb_R");
            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                // Slot objects mThumb1 to mThumb4 map to array indices 0 to 3.
                m_ItemPos[i] = m_Indexer.getGameObject("mThumb" + (i + 1));
            }

            m_NameL = m_Indexer.getComponent<UILabel>("Name_L");
            m_NameR = m_Indexer.getComponent<UILabel>("Name_R");
            m_InfoL = m_Indexer.getComponent<UILabel>("Info_L");

            m_NumL = m_Indexer.getComponent<UILabel>("Num_L");
            m_NumMaxL = m_Indexer.getComponent<UILabel>("NumMax_L");

            m_Money = m_Indexer.getComponent<UILabel>("Money");
		    m_Cost = m_Indexer.getComponent<UILabel>("Cost");
            m_GuideMessage = m_Indexer.getComponent<UILabel>("GuideMessage");
        
            m_MaterialsGrid = m_Indexer.getComponent<UIGrid>("MaterialsGrid");

            m_Composition = m_Indexer.getGameObject("Composition");
            m_OnlyCompositeMode = m_Indexer.getGameObject("OnlyCompositeMode");
            m_BtnAndCostObj = m_Indexer.getGameObject("BtnAndCost");
            m_MaterialsObj = m_Indexer.getGameObject("Materials");
            m_MaterialInfo = m_Indexer.getGameObject("MaterialInfo");
            m_NoGetPlace = m_Indexer.getGameObject("NoGetPlace");

            m_FlavorBG = m_Indexer.getGameObject("FlavorBG");

            m_DlgAnim = m_Indexer.getComponent<cMbUIInOutAnimationTween>("Root");
            m_DlgAnimButton = m_Indexer.getComponent<cMbUIControlButton>("DlgAnimButton");
            m_SpriteMaterialComposite = m_Indexer.getComponent<UISprite>("SpriteMaterialCompsite");

            // The root object is activated here, so the looked-up parts are live before ShowInit.
            CSTransform.SetSafeActive(Object, true);

            // Replaces the list created by the field initializer.
            m_StagePanel = new List<cPrefabControllerHomeUIFacilityPharmacyStagePanel>();

            // 状態を初期化済みにする
            ShowInit();
        }
        /// <summary>
        /// 起動処理
        /// </summary>
        public override void Start()
        {
            // Marks initialization finished; until this runs, Update returns without reading any
            // buttons.
            InitializeEnd();
        }
        /// <summary>
        /// 毎フレーム更新
        /// </summary>
        public override void Update()
        {
            // 初期化完了していない場合は何もしない
            if (!IsInitialize)
            {
                // No press flag is rewritten before initialization, so earlier flags keep their
                // values.
                return;
            }
            // アニメーション再生中は何もしない
            if (IsPlaying)
            {
                // While the controller's own animation plays, the flags also keep their last
                // values.
                return;
            }
            // Each flag is overwritten every frame from the button's Release state rather than
            // latched.
            m_pressExec = (m_ExecButton.State == eBtnState.Release);
            m_pressClose = (m_CloseButton.State == eBtnState.Release || m_BgButton.State == eBtnState.Release);
            m_pressBack = (m_BackButton.State == eBtnState.Release);
            m_pressAttach = (m_AttachButton.State == eBtnState.Release);
            m_pressDlgAnim = (m_DlgAnimButton.State == eBtnState.Release);
            // Runs every frame, so a stage panel press sets m_questID even while the compose state
            // is active.
            PressStagePanel();
        }
        /// <summary>
        /// 削除遷移
        /// </summary>
        public override void OnDestroy()
        {
            // Destroys the thumbnails created in Create and nulls them, and releaseIcon skips any
            // material entry that is null.
            if (m_ItemThumb_L != null)
            {
                m_ItemThumb_L.Destroy(true);
                m_ItemThumb_L = null;
            }
            if (m_ItemThumb_R != null)
            {
                m_ItemThumb_R.Destroy(true);
                m_ItemThumb_R = null;
            }

            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                if (m_MaterialThumb[i] != null)
                {
                    m_MaterialThumb[i].Destroy(true);
                    m_MaterialThumb[i] = null;
                }
            }
        }
        #endregion

        #region Execute
        /// <summary>
        /// ダイアログの状態
        /// </summary>
        enum eCraftTreeState
        {
            /// <summary>
            /// None ends Execute's loop; each of the other states maps to one coroutine.
            /// </summary>
            None,
            Compose,
            MateInfo,
            ItemInfo,
        }

        /// <summary>
        /// 装備したかを返す
        /// </summary>
        public bool Attached
        {
            // Set only by the attach branches, which also end the dialog. Execute resets it at the
            // start of each run.
            get { return m_AttachAccessory; }
        }

        /// <summary>
        /// 合成ダイアログの主な処理
        /// </summary>
        /// <param name="slot">表示する装備のスロット</param>
        /// <returns>コルーチン用戻り値</returns>
        public IEnumerator Execute(int slot)
        {
            // Stored for execCompose, which passes it to SetUp whenever it enters without m_NoSet.
            m_AccessorySelectSlot = slot;

            m_AttachAccessory = false;

            m_CraftTreeState = eCraftTreeState.Compose;

            // Each state coroutine runs until it has set the next state. The loop ends once one of
            // them sets None.
            while (m_CraftTreeState != eCraftTreeState.None)
            {
                switch(m_CraftTreeState)
                {
                case eCraftTreeState.Compose:
                    yield return cGameManager.StartCoroutine(execCompose());
                    break;
                case eCraftTreeState.MateInfo:
                    yield return cGameManager.StartCoroutine(execMaterialInfo());
                    break;
                case eCraftTreeState.ItemInfo:
                    yield return cGameManager.StartCoroutine(execItemInfo());
                    break;
                }

            }
            // アニメ再生中ならば終了を待つ
            while (IsPlaying)
            {
                yield return null;
            }

            // Atlases are released only after the dialog has finished hiding.
            yield return cGameManager.StartCoroutine(releaseIcon());

            // Particle settings loaded during crafting are uninitialized and dropped, so the next
            // Execute run loads them again.
            if (m_Particles != null)
            {
                m_Particles.Uninitialize();
                m_Particles = null;
            }
        }

        /// <summary>
        /// 合成時の処理
        /// </summary>
        /// <returns>コルーチン用戻り値</returns>
        public IEnumerator execCompose()
        {
            // Skipped when returning from an info state, so the current item and the material
            // selection display are kept.
            if (!m_NoSet)
            {
                SetUp(m_AccessorySelectSlot);
            }
            // The sound and show run only when the dialog is hidden, so returning from an info
            // state does not replay them.
            if (!IsShow)
            {
                SoundManager.PlaySE("se009");
                Show(0f);
            }
            m_NoSet = false;

            // Restores the crafting layout every time this state is entered, including after an
            // info state.
            RepositionMaterials();

            while (true)
            {
                // Both checks run every frame before the branches, so a material or item tap
                // updates the selection even in a frame where exec wins.
                int materialSlotTap = PressMaterials();
                bool itemThumbTap = PressItem();

                if (PressExec)
                {
                    // 作る
                    yield return cGameManager.StartCoroutine(m_SynthUtil.makeEquipItem(m_AccessoryID));

                    // Counts, money, cost and button modes are refreshed after the craft so the
                    // new state shows.
                    ShowUpdate();

                    // The particle settings load once per Execute run and are reused for later
                    // crafts.
                    if (m_Particles == null)
                    {
                        cAssetBundle ab = ResourceManager.Load("UI/Home/Home001");
                        while (ab.IsLoading)
                        {
                            yield return null;
                        }

                        m_Particles = ab.Object as cSoCommonSettings;
                        yield return cResourceManager.GetLoader().StartCoroutine(m_Particles.Initialize());

                        ab.Unload(false);
                    }
                    int matnum = cSynthUtil.getEquipMaterialsNum(m_AccessoryID);
                    // The effect name ends with the recipe's material count, for example Compose3
                    // for a three-material recipe.
                    CreateUIParticleFromPosition("Compose" + matnum, COMPOSE_X, COMPOSE_Y);

                    applyStatus();
                }
                else if (materialSlotTap != -1)
                {
                    // The info layout is set before the window animation plays. The loop exits
                    // only after the animation ends, so the next state starts with it finished.
                    m_CraftTreeState = eCraftTreeState.MateInfo;
                    MaterialInfoMode();
                    PlayWindowAnim(1);
                    // アニメ再生中ならば終了を待つ
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    break;
                }
                else if (itemThumbTap)
                {
                    // Same order as the material branch, using window animation 3 and the item
                    // info layout.
                    m_CraftTreeState = eCraftTreeState.ItemInfo;
                    ItemInfoMode();
                    PlayWindowAnim(3);
                    // アニメ再生中ならば終了を待つ
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    break;
                }
                else if (PressClose)
                {
                    // Closing hides the dialog and closes the dialog animation if it is open.
                    // Execute then waits for playback before releasing icons.
                    m_CraftTreeState = eCraftTreeState.None;
                    Hide(0f);
                    PlayDlgAnimClose();
                    break;
                }
                else if (PressDlgAnim)
                {
                    // Toggles the dialog animation and stays in the compose loop.
                    PlayDlgAnim();
                }
                else if (PressAttach)
                {
                    // 装備したか〜
                    m_AttachAccessory = true;
                    m_CraftTreeState = eCraftTreeState.None;
                    Hide(0f);
                    break;
                }
                // Input is polled once per frame.
                yield return null;
            }
        }

        /// <summary>
        /// 素材情報の時の処理
        /// </summary>
        /// <returns>コルーチン用戻り値</returns>
        public IEnumerator execMaterialInfo()
        {
            // クエスト情報の読込
            yield return cGameManager.StartCoroutine(CreateStagePanel());

            // One extra frame passes between creating the panels and showing and repositioning
            // them.
            yield return null;

            ShowStagePanel();

            RepositionItem();

            while (true)
            {
                int materialSlotTap = PressMaterials();

                // Returns to compose without SetUp. The window animation runs after the layout
                // switch, and this state exits once it ends.
                if (PressBack)
                {
                    m_CraftTreeState = eCraftTreeState.Compose;
                    m_NoSet = true;

                    // 合成モードの表示にする
                    CompositeMode();

                    // 再生
                    PlayWindowAnim(0);
                    // アニメ再生中ならば終了を待つ
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }

                    // ダイアログは開いたままにするためここで抜ける
                    break;
                }
                // The state stays MateInfo, so Execute reruns this coroutine, which rebuilds the
                // panels for the newly selected material.
                if (materialSlotTap != -1)
                {
                    // 素材選択中の表示を切り替える
                    ChangeMaterialInfo();
                    break;
                }
                if (PressClose)
                {
                    // Closes straight from material info; Execute waits for the hide before
                    // releasing icons.
                    m_CraftTreeState = eCraftTreeState.None;
                    // ダイアログを閉じて探索を終了する
                    Hide(0f);
                    PlayDlgAnimClose();
                    break;
                }

                // Returns to compose like the back branch, then toggles the dialog animation once
                // the window animation has ended.
                if (PressDlgAnim)
                {
                    m_CraftTreeState = eCraftTreeState.Compose;
                    m_NoSet = true;

                    // 合成モードの表示にする
                    CompositeMode();

                    // 再生
                    PlayWindowAnim(0);
                    // アニメ再生中ならば終了を待つ
                    
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }

                    PlayDlgAnim();
                    // ダイアログは開いたままにするためここで抜ける
                    break;
                }

                // A pressed stage panel ends the dialog, and the caller reads questID,
                // stageQuestID and difficulty afterwards.
                if (isGotoQuest)
                {
                    m_CraftTreeState = eCraftTreeState.None;
                    // ダイアログを閉じて探索を終了する
                    Hide(0f);
                    break;
                }

                // Same as the attach branch in execCompose.
                if (PressAttach)
                {
                    // 装備したか〜
                    m_AttachAccessory = true;
                    m_CraftTreeState = eCraftTreeState.None;
                    Hide(0f);
                    break;
                }
                // Input is polled once per frame.
                yield return null;
            }
        }

        /// <summary>
        /// アイテム情報の時の処理
        /// </summary>
        /// <returns>コルーチン用戻り値</returns>
        public IEnumerator execItemInfo()
        {
            // クエスト情報の読込
            yield return cGameManager.StartCoroutine(CreateStagePanel());

            // One extra frame passes before showing and repositioning, as in execMaterialInfo.
            yield return null;

            ShowStagePanel();

            RepositionItem();

            while (true)
            {
                // Here the window animation starts before CompositeMode, and CompositeMode(true)
                // keeps the info visible. HideInfo runs only after the animation ends.
                if (PressBack)
                {
                    m_CraftTreeState = eCraftTreeState.Compose;
                    m_NoSet = true;

                    // 再生開始
                    PlayWindowAnim(2);

                    // 合成モードの表示にする
                    CompositeMode(true);

                    // アニメ再生中ならば終了を待つ
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }

                    // 素材情報の非表示
                    HideInfo();
                    break;
                }
                // Close plays the same return sequence before hiding the dialog, so the layout is
                // back in compose form when the hide happens.
                if (PressClose)
                {
                    m_CraftTreeState = eCraftTreeState.None;
                    // 再生開始
                    PlayWindowAnim(2);

                    // 合成モードの表示にする
                    CompositeMode(true);

                    // アニメ再生中ならば終了を待つ
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }

                    // 素材情報の非表示
                    HideInfo();

                    // ダイアログを閉じて探索を終了する
                    Hide(0f);
                    PlayDlgAnimClose();
                    break;
                }

                // Returns to compose like the back branch, then toggles the dialog animation after
                // the info is hidden.
                if (PressDlgAnim)
                {
                    m_CraftTreeState = eCraftTreeState.Compose;
                    m_NoSet = true;

                    // 再生開始
                    PlayWindowAnim(2);

                    // 合成モードの表示にする
                    CompositeMode(true);

                    // アニメ再生中ならば終了を待つ
                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }

                    // 素材情報の非表示
                    HideInfo();

                    PlayDlgAnim();
                    // ダイアログは開いたままにするためここで抜ける
                    break;
                }

                // A pressed stage panel ends the dialog so that the caller can go to that quest.
                if (isGotoQuest)
                {
                    m_CraftTreeState = eCraftTreeState.None;
                    // ダイアログを閉じて探索を終了する
                    Hide(0f);
                    break;
                }

                // Same as the attach branch in execCompose.
                if (PressAttach)
                {
                    // 装備したか〜
                    m_AttachAccessory = true;
                    m_CraftTreeState = eCraftTreeState.None;
                    Hide(0f);
                    break;
                }
                yield return null;
            }
        }
        #endregion

        public cMbParticleController CreateUIParticleFromPosition(string name, float x, float y)
        {
            // Returns null when no particle settings are loaded; execCompose loads them before
            // calling this.
            if (m_Particles == null)
            {
                return null;
            }
            Camera camera = cUtility.GetRootCamera(eLayer.UIEffect3D_Over);
            // The effect is created under the camera for the UIEffect3D_Over layer.
            cMbParticleController pc = m_Particles.InstantiateReservedParticleUI(name, x, y, camera, true);
            Vector3 pos = new Vector3(x, y);
            // The same x and y are then set as the local position before the effect is scaled for
            // the screen aspect.
            pc.transform.localPosition = pos;
            pc.SetScaleForScreenAspect();
            return pc;
        }
    }

}
