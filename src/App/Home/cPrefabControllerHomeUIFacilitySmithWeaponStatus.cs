/*
 * Shows one weapon's status panel for the smith screens in one of several modes. Create loads the
 * thumbnail, the panel prefab, an effect detail popup and eight parameter rows, running the row
 * creation in parallel. SetUp stores the mode, the weapon, a comparison weapon and the materials,
 * then fills the name, type, element, effect, level, experience, attack rows, parameter grid and
 * thumbnail. In most modes a value is compared with m_tmpWeapon to pick an up, down or default
 * text format. Update opens the effect popup when the effect button is released, and OnDestroy
 * destroys that popup because it was created separately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Home
{
    /// <summary>
    /// 鍛冶武器ステータス
    /// </summary>
    public class cPrefabControllerHomeUIFacilitySmithWeaponStatus : aPrefabController
    {
        // インデクサー
        private cMbUIControlIndexer m_Indexer = null;
        /// <summary>
        /// The weapon whose values are displayed.
        /// </summary>
        private cWeapon             m_Weapon  = null;
        /// <summary>
        /// The comparison weapon; SetLv dereferences it in the CompositeBase, Result and
        /// TemporaryEvolResult modes, so it must not be null there.
        /// </summary>
        private cWeapon             m_tmpWeapon = null;
        /// <summary>
        /// Taken from ParamManager in Awake; SetExp uses it for the experience lookups.
        /// </summary>
        private cFacilitySmith      m_Smith   = null;

        // モード
        private eHomeSmithWeaponStatusMode m_Mode = eHomeSmithWeaponStatusMode.CompositeBase;

        // タイトル
        private GameObject          m_TitleStrengthBase = null;
        /// <summary>
        /// Together with m_TitleStrengthBase, these titles are switched by SetWinTitle so that at
        /// most one is active.
        /// </summary>
        private GameObject          m_TitleEvoBase      = null;
        private GameObject          m_TitleEvoResult    = null;

        // 効果ボタン
        private cMbUIControlButton  m_Effect = null;
        /// <summary>
        /// Recomputed on each update from CheckPressEffect.
        /// </summary>
        private bool                m_PressEffect = false;
        // 合成後武器サムネイル
        private cPrefabControllerCommonItemThumb    m_WeaponThumb  = null;
        
        // 素材リスト
        private List<cWeapon>       m_MaterialList = new List<cWeapon>();

        // 素材約詳細
        private cPrefabControllerHomeUIWeaponEffectDetailPopup       m_EffectPopup = null;
        /// <summary>
        /// Applied to the "Window" widget only in EvolutionBase mode; other modes leave the height
        /// as it is.
        /// </summary>
        static readonly int EvolutionBaseWindowHeight = 460;
        /// <summary>
        /// Number of parameter rows. Twelve stats are candidates in SetUp, and only the first eight
        /// non-zero ones get a row.
        /// </summary>
        static readonly int ParameterDispMax = 8;
        cPrefabControllerCommonUIParameterItem[] m_ParameterItems = null;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cPrefabControllerHomeUIFacilitySmithWeaponStatus(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// 枠作り
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            // The thumbnail prefab is instantiated into its own controller first, and it is
            // attached under the panel's "WeaponThumb" object only after the panel prefab exists.
            cAssetBundle assetbundle = rm.Load("UI/Common/ItemThumb", false);
            while (assetbundle.IsLoading)
                yield return null;

            m_WeaponThumb = new cPrefabControllerCommonItemThumb(ParentScene);
            rm.InstantiatePrefabUI(assetbundle.Object, m_WeaponThumb, eLayer.UI);
            assetbundle.Unload(false);

            assetbundle = rm.Load("UI/Home/UIFacilitySmithWeaponStatus", false);
            while (assetbundle.IsLoading)
                yield return null;
            rm.InstantiatePrefabUI(assetbundle.Object, this, eLayer.UI);
            assetbundle.Unload(false);

            m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup(ParentScene);
            // The popup is created and awaited here, then parented under this panel's object.
            yield return cGameManager.StartCoroutine(m_EffectPopup.Create(eLayer.UI));
            CSTransform.SetParent(m_EffectPopup.Object, Object, true);

            AddChildPrefabController(m_WeaponThumb);

            // m_Indexer comes from Awake, which has to have run on the panel prefab instantiated
            // above.
            var rootObj = m_Indexer.getGameObject("WeaponThumb");
            m_WeaponThumb.setRootObject(rootObj, false);
            m_WeaponThumb.Object.transform.localPosition = Vector3.zero;

            m_TitleStrengthBase = m_Indexer.getGameObject("TitleStrengthBase");
            m_TitleEvoBase      = m_Indexer.getGameObject("TitleEvoBase");
            m_TitleEvoResult    = m_Indexer.getGameObject("TitleEvoResult");

            // Each row's Create coroutine is pooled and all of them run together; Create finishes
            // only when all eight are done.
            m_ParameterItems = new cPrefabControllerCommonUIParameterItem[ParameterDispMax];
            ArrayList col = new ArrayList();
            for (int i = 0; i < m_ParameterItems.Length; ++i) {
                m_ParameterItems[i] = new cPrefabControllerCommonUIParameterItem(ParentScene);
                cCoroutine.Pool(m_ParameterItems[i].Create(), col);
            }
            while (cCoroutine.Run(col)) {
                yield return null;
            }

            yield break;
        }

        /// <summary>
        /// Destroys the popup and clears the field, so a second call returns at the null check.
        /// </summary>
        public override void OnDestroy()
        {
            if (m_EffectPopup == null)
                return;

            m_EffectPopup.Destroy(true);
            m_EffectPopup = null;
        }

        /// <summary>
        /// 設定
        /// <para>mode : eHomeSmithWeaponStatusMode (表示種別)</para>
        /// <para>wpn  : cWeapon (表示する武器)</para>
        /// <para>tmpwpn : 強化または合成成功時の武器データ(合成なら色つける)</para>
        /// <para>mat : 強化時の素材リスト(経験値表示用)</para>
        /// <para>showTitle : false ならタイトル表示をしない</para>
        /// </summary>
        public void SetUp(eHomeSmithWeaponStatusMode mode, cWeapon wpn, cWeapon tmpwpn = null, List<cWeapon> material = null, bool showTitle = true)
        {
            m_Mode      = mode;
            m_Weapon    = wpn;
            m_tmpWeapon = tmpwpn;
            m_MaterialList = material;

            // m_Effect is the "EffectBtn" button looked up in Awake.
            m_EffectPopup.SetIconButton(m_Weapon.Effect, m_Effect);

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "WeaponName", (text) =>
            {
                text.text = m_Weapon.Data.Name;
            });
            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "WeaponType"    , (spr) =>
            {
                spr.spriteName = Utility.getWeaponTypeIconName(m_Weapon.Type);
            });

            string elemName = Utility.getElementIconName(m_Weapon.ElementTrue);
			 // In CompositeBase mode the element icon comes from m_tmpWeapon's ElementTrue; in
			 // every other mode it comes from the displayed weapon.
			 if ( m_Mode == eHomeSmithWeaponStatusMode.CompositeBase ) {
				 elemName = Utility.getElementIconName(m_tmpWeapon.ElementTrue);
			 }
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "WeaponElement", (spr) => {
				spr.spriteName = elemName;
			});
            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "EffectThumb", (spr) =>
            {
                spr.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(m_Weapon.Effect);
            });
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "EffectLabel", (text) =>
            {
                text.text = Utility.getWeaponEffectText(m_Weapon.Effect);
            });
            // SetLv also switches the title, and in TemporaryEvolResult SetExp writes
            // m_Weapon.Exp. SetAttack and SetMAtk hide zero-valued rows, which is why
            // MainParamGrid is repositioned only afterwards.
            SetLv();
            SetExp();
            SetAttack();
            SetMAtk();

            UIGrid mainParamGrid = m_Indexer.getComponent<UIGrid>("MainParamGrid");
            mainParamGrid.Reposition();

            List<ParameterItemData> paramList = new List<ParameterItemData>() 
            {
                new ParameterItemData(Text.Get("HomeCommonStatusPSAtk")  , wpn.Sp_Atk_Disp)  ,
                new ParameterItemData(Text.Get("HomeCommonStatusHP")     , wpn.HP)      ,
				new ParameterItemData(Text.Get("HomeCommonStatusCP")     , wpn.MP)      ,
                new ParameterItemData(Text.Get("HomeCommonStatusDef")    , wpn.Def)     ,
                new ParameterItemData(Text.Get("HomeCommonStatusPSDef")  , wpn.Sp_Def_Disp)  ,
                new ParameterItemData(Text.Get("HomeCommonStatusMSAtk")  , wpn.Sp_MAtk_Disp) ,
                new ParameterItemData(Text.Get("HomeCommonStatusMDef")   , wpn.MDef)    ,
                new ParameterItemData(Text.Get("HomeCommonStatusMSDef")  , wpn.Sp_MDef_Disp) ,
                new ParameterItemData(Text.Get("HomeCommonStatusAgi")    , wpn.Agi)     ,
                new ParameterItemData(Text.Get("HomeCommonStatusLuk")    , wpn.Luck)    ,
                new ParameterItemData(Text.Get("HomeCommonStatusFaith")  , wpn.Faith)   ,
				new ParameterItemData(Text.Get("HomeCommonStatusHeal")   , wpn.Care)
            };
            // For example, a weapon whose only non-zero stats are HP, Def and Agi leaves three
            // entries in this order.
            paramList = paramList.Where(x => x.Value != 0).ToList();    // パラメータが0の武器は省く

            var itemParent = m_Indexer.getComponent<UIGrid>("ParamGrid");
            // Every one of the eight rows is processed. With three entries, rows 0 to 2 are
            // activated and filled, and rows 3 to 7 get SetParameter(null).
            for (int itemIndex = 0; itemIndex < ParameterDispMax; ++itemIndex) {
                var item = m_ParameterItems[itemIndex];
                item.setRootObject(itemParent.gameObject, false);
                // ShowItem starts as an independent coroutine and is not awaited.
                cGameManager.StartCoroutine(item.ShowItem());

                if (itemIndex >= paramList.Count) {
                    item.SetParameter(null);
                    continue;
                }

                var itemData = paramList[itemIndex];
                CSTransform.SetSafeActive(item.Object, true);
                item.SetParameter(itemData);
            }
            itemParent.Reposition();

            m_WeaponThumb.setWeapon(m_Weapon, false, eItemThumbType.Normal);
            m_WeaponThumb.setButtonMode(eBtnInputMode.NoInput);
            cGameManager.StartCoroutine(m_WeaponThumb.loadAtlas());

			// Only TemporaryEvolResult tints the "Back" sprite; other modes do not reset its color
			// here.
			if (m_Mode == eHomeSmithWeaponStatusMode.TemporaryEvolResult) {
				cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Back", (spr)=> {
						spr.color = new Color(255f/255f, 241f/255f, 0f/255f);
					});
			}

            if (m_Mode == eHomeSmithWeaponStatusMode.EvolutionBase) {
                cUtility.searchIndexAndSetupComponent<UIWidget>(m_Indexer, "Window", (widget) => {
                    widget.height = EvolutionBaseWindowHeight;
                });
            }

            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Element", (spr) => {
                // The "Element" sprite uses wpn.Element through GetChakraAnimation2, while the
                // "WeaponElement" icon above uses ElementTrue.
                spr.spriteName = cBattleUIUtility.GetChakraAnimation2(wpn.Element);
            });
        }

        /// <summary>
        /// 合成モードごとのタイトル表示にする
        /// </summary>
        private void SetWinTitle(eHomeSmithWeaponStatusMode mode)
        {
            // 強化ベースタイトル
            CSTransform.SetSafeActive(m_TitleStrengthBase, mode == eHomeSmithWeaponStatusMode.CompositeBase);
            // 進化ベースタイトル、結果タイトル
            CSTransform.SetSafeActive(m_TitleEvoBase, mode == eHomeSmithWeaponStatusMode.EvolutionBase);
            // Each of the three titles is active only for its own mode, so Result and any other
            // mode hide all three.
            CSTransform.SetSafeActive(m_TitleEvoResult, mode == eHomeSmithWeaponStatusMode.TemporaryEvolResult);
        }

        /// <summary>
        /// レベル
        /// </summary>
        public void SetLv()
        {
            string format;
            switch (m_Mode)
            {
            // 進化ベースは素材の強化経験値での変更なし
            case eHomeSmithWeaponStatusMode.EvolutionBase:
                // In EvolutionBase, a weapon at maximum level uses the default format and any
                // other weapon uses the down format; m_tmpWeapon is not read here.
                format = m_Weapon.CheckLevelMax() ? "CommonParamDefaultFormat" : "CommonParamDownFormat";
                break;

            // 強化成功時(数値の値が強化アニメーション終了後のもの)
            case eHomeSmithWeaponStatusMode.Result:
                // For example, a displayed level of 12 against a comparison level of 10 gives the
                // up format, and 10 against 12 gives the down format.
                if (m_Weapon.Level > m_tmpWeapon.Level)
                {//レベルが上昇していた場合
                    // 値は上昇
                    format = "CommonParamUpFormat";
                }
                else if (m_Weapon.Level < m_tmpWeapon.Level)
                {//レベルが減少していた場合
                    // 値は下降
                    format = "CommonParamDownFormat";
                }
                else
                {//レベルが変化していない場合
                    // 値は変更なし
                    format = "CommonParamDefaultFormat";
                }
                break;

            // 強化前の状態
            // 現武器(強化成功時の武器) < temp(一時保存してある現武器) => レベルが変化してぱわーあっぷ
            case eHomeSmithWeaponStatusMode.CompositeBase:
            // 進化先のため、一時保存データ<現状態 ならレベルアップしたことになる。
            case eHomeSmithWeaponStatusMode.TemporaryEvolResult:

                // Only the order of the checks differs from Result, so the outcome is the same:
                // lower gives down, higher gives up, equal gives default.
                if (m_Weapon.Level < m_tmpWeapon.Level)
                {//レベルが減少した状態の時
                    // 値は下降
                    format = "CommonParamDownFormat";
                }
                else if (m_Weapon.Level > m_tmpWeapon.Level)
                {//レベルが上昇した状態の時
                    // 値は上昇
                    format = "CommonParamUpFormat";
                }
                else
                {//レベルが変化していない場合
                    // 値は変更なし
                    format = "CommonParamDefaultFormat";
                }
                break;
            // Any other mode uses the default format and needs no comparison weapon.
            default:
                // 上記の場合はパワーアップ赤色なしでデフォルトで表示
                format = "CommonParamDefaultFormat";
                break;
            }

            // The title follows m_Mode whenever SetLv runs.
            SetWinTitle(m_Mode);

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Lv", (text) => {
                // The chosen key is resolved through Text.Get, and the level is put into the
                // resulting format string.
                text.text = string.Format(Text.Get(format), m_Weapon.Level);
            });
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "LvMax", (text) => {
                text.text = string.Format(Text.Get("CommonDenominator"), m_Weapon.Data.LevelMax);
            });
        }

        /// <summary>
        /// 経験値
        /// </summary>
        public void SetExp()
        {
            int nowExp = 0;     // 現在の経験値
            int maxLvExp = 0;   // 次のレベルに必要な経験値
            int remainExp = 0;  // 次までの経験値(表示用)
            float rate = 0;

            // In TemporaryEvolResult, the m_Weapon instance the caller passed has its Exp
            // overwritten with the table value for Level - 1 before the experience is read below.
            if (m_Mode == eHomeSmithWeaponStatusMode.TemporaryEvolResult)
            {//一時進化の時
                // ギミック的に使用しているだけ、武器データ調整してしまっているため、データ上には影響なし。
                m_Weapon.Exp = cGameManager.GetInstance().ParamManager.ExpTable.getWeaponExpCurrentMax(m_Weapon.Level - 1);
            }

            //レベルにあった経験値テーブルから必要な経験値量を取得
            m_Smith.getNowlevelExp(m_Weapon, out nowExp, out maxLvExp);
            
            //次のレベルまでの残り経験値を計算(必要な経験値 - 現在の経験値)
            if (maxLvExp > 0) {
                // remainExp stays 0 when maxLvExp is 0 or negative; for example now 30 and need
                // 100 give 70.
                remainExp = maxLvExp - nowExp;
            }

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Exp", (text)=> {
                text.text = string.Format(Text.Get("SmithWeaponExp"), remainExp);
            });

            // A negative need returns before the gauge is touched, so the gauge keeps its previous
            // power while the Exp label above is still written.
            if (maxLvExp < 0) {
                // 上限は表示しない
                return;
            }

            // In CompositeBase, the need and the current experience are taken from m_tmpWeapon,
            // and the material experience for m_Weapon is added. For example now 80, need 100 and
            // materials 50 give 130, which is clamped to 100 for a full gauge.
            if (m_Mode == eHomeSmithWeaponStatusMode.CompositeBase)
            {//強化開始時は素材経験値を計算して、表示用に使用
                // 必要経験値
                m_Smith.getNowlevelExp(m_tmpWeapon, out nowExp, out maxLvExp);

                // 現在の経験値+素材経験値
                nowExp += m_Smith.GetStrengtheningExp(m_Weapon, m_MaterialList);
                
                if (nowExp > maxLvExp)
                {//入手経験値が上回らないようにする。
                    nowExp = maxLvExp;
                }
            }

            // For example 30 of 100 gives 0.3; a need of 0 gives 0 and avoids dividing by zero.
            rate = (maxLvExp > 0) ? nowExp / (float)maxLvExp : 0f;

            cUtility.searchIndexAndSetupComponent<cMbUIParallelogramSprite>(m_Indexer, "Gauge", (spr)=> {
                spr.power = rate;
            });
        }

        /// <summary>
        /// 攻撃力
        /// </summary>
        public void SetAttack()
        {
            // An attack of zero hides the "Atk" object, so m_tmpWeapon is read only when the
            // attack is non-zero.
            int param = m_Weapon.Atk;

            var gameObject = m_Indexer.getGameObject("Atk");
            // 表示文言変更
            if (param != 0)
            {
                string format = "CommonParamDefaultFormat";
                switch (m_Mode)
                {
                    case eHomeSmithWeaponStatusMode.EvolutionBase:
                        format = "CommonParamDefaultFormat";
                        break;
                    case eHomeSmithWeaponStatusMode.CompositeBase:
                    case eHomeSmithWeaponStatusMode.TemporaryEvolResult:
                    case eHomeSmithWeaponStatusMode.Result:
                        // For example an Atk of 120 against 100 gives the up format, and equal
                        // values give the default format.
                        if (m_Weapon.Atk > m_tmpWeapon.Atk)
                        {
                            format = "CommonParamUpFormat";
                        }
                        else if (m_Weapon.Atk < m_tmpWeapon.Atk)
                        {
                            format = "CommonParamDownFormat";
                        }
                        else
                        {
                            format = "CommonParamDefaultFormat";
                        }
                        break;
                }

                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "AttackNum", (text)=> {
                    text.text = string.Format(Text.Get(format), m_Weapon.Atk);
                });
                CSTransform.SetSafeActive(gameObject, true);
            }
            else
            {
                CSTransform.SetSafeActive(gameObject, false);
            }
        }

        /// <summary>
        /// 空攻撃力
        /// </summary>
        private void SetMAtk()
        {
            int param = m_Weapon.MAtk;

            var gameObject = m_Indexer.getGameObject("MAtk");
            // 表示文言変更
            if (param != 0)
            {
                // The attack rows use the "CommonWeaponSubParam" format keys instead of the
                // CommonParam keys used for level and attack.
                string format = "CommonWeaponSubParamDefaultFormat";
                switch (m_Mode)
                {
                    case eHomeSmithWeaponStatusMode.EvolutionBase:
                        format = "CommonWeaponSubParamDefaultFormat";
                        break;
                    // Result and the CompositeBase and TemporaryEvolResult cases only order the
                    // checks differently and give the same format for the same values; any mode
                    // not listed keeps the default format.
                    case eHomeSmithWeaponStatusMode.Result:
                        if (param > m_tmpWeapon.MAtk)
                        {
                            format = "CommonWeaponSubParamUpFormat";
                        }
                        else if (param < m_tmpWeapon.MAtk)
                        {
                            format = "CommonWeaponSubParamDownFormat";
                        }
                        else
                        {
                            format = "CommonWeaponSubParamDefaultFormat";
                        }
                        break;
                    case eHomeSmithWeaponStatusMode.CompositeBase:
                    case eHomeSmithWeaponStatusMode.TemporaryEvolResult:
                        if (param < m_tmpWeapon.MAtk)
                        {
                            format = "CommonWeaponSubParamDownFormat";
                        }
                        else if (param > m_tmpWeapon.MAtk)
                        {
                            format = "CommonWeaponSubParamUpFormat";
                        }
                        else
                        {
                            format = "CommonWeaponSubParamDefaultFormat";
                        }
                        break;
                }

                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "MAtkNum", (text)=> {
                    text.text = string.Format(Text.Get(format), param);
                });
                CSTransform.SetSafeActive(gameObject, true);
            }
            else
            {
                CSTransform.SetSafeActive(gameObject, false);
            }
        }

        /// <summary>
        /// Lays out the "Grid" object again and repositions the stars on the weapon thumbnail.
        /// </summary>
        public void RepositionItem()
        {            
            var grid = m_Indexer.getComponent<UIGrid>("Grid");
            grid.Reposition();

			m_WeaponThumb.RepositionStar();
        }

        /// <summary>
        /// サムネイルアトラス開放
        /// </summary>
        public IEnumerator ReleaseThumb()
        {
            // Waits until the thumbnail atlas has been released.
            yield return cGameManager.StartCoroutine(m_WeaponThumb.releaseAtlas());
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            // SetExp depends on m_Smith, so SetUp must run after Awake.
            m_Smith   = GameManager.ParamManager.Smith;
            m_Effect = m_Indexer.getComponent<cMbUIControlButton>("EffectBtn");

            ShowInit();
        }
        private void SetParameterBackgroundStyle(cWeapon weapon, cMbUIControlIndexer indexer)
        {
            var paramList = new List<int>()
            {
                weapon.Sp_Atk_Disp,
                weapon.HP,
                weapon.Def,
                weapon.Sp_Def_Disp,
                weapon.MAtk,
                weapon.Sp_MAtk_Disp,
                weapon.MDef,
                weapon.Sp_MDef_Disp,
                weapon.Agi,
                weapon.Luck,
                weapon.Faith,
                weapon.Care
            };
            paramList.RemoveAll(item => item == 0);
        }

        /// <summary>
        /// 初期化完了
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }

            m_PressEffect = false;
            m_PressEffect = CheckPressEffect(m_Effect, m_Weapon);
            // The popup is moved to the world origin and filled only if it is not already showing,
            // so pressing the button again while it is open does nothing.
            if (m_PressEffect && m_EffectPopup.IsShow == false)
            {
                m_EffectPopup.Object.transform.position = Vector3.zero;
                m_EffectPopup.SetEffect(m_Weapon);
            }
        }

        /// <summary>
        /// 効果ボタン押下処理
        /// </summary>
        private bool CheckPressEffect(cMbUIControlButton button, cWeapon weapon)
        {
            // A null weapon or one without an effect never counts as pressed, whatever the button
            // state is.
            if (weapon == null)
                return false;
            if (weapon.Effect == eWeaponEffect.None)
                return false;

            // Only the Release state counts, so the press is seen on the update where the button
            // is let go.
            if (button.State == eBtnState.Release)
                return true;

            return false;
        }
    }
}
