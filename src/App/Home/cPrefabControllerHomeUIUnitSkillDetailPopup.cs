/*
 * Shows a popup with the name, flavor text and icon of one weapon skill, plus an arrow pointing at
 * that skill's slot. Create first builds a command skill button to serve as the icon. It then
 * loads and instantiates the popup prefab on the requested layer, waits a frame, and reparents the
 * icon under SkillParent as a child controller. SetSkill acts as a toggle: passing the skill and
 * index already set closes the popup, and anything else stores them and calls Apply to refresh the
 * labels, icon and arrow before showing. checkEnableOpen lets a caller ask beforehand whether a
 * slot would open rather than close, and OnDestroy destroys the icon.
 */
using UnityEngine;
using Samurai.UI;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    /// <summary>
    /// 装備武器のスキルの詳細ポップアップ
    /// </summary>
    public class cPrefabControllerHomeUIUnitSkillDetailPopup : aPrefabController
    {
        /// <summary>
        /// The arrow's x is Min + index × Fact, and the catalog layout uses its own arrow object
        /// and its own pair of constants.
        /// </summary>
        private const float ArrowPosMin 		  = -210f; //矢印のx座標
        private const float ArrowPosMin_Catalog	  = -204f; //矢印のx座標(カタログ時)
        private const float ArrowPosFact 		  = 84f; //スキル一つ毎にXをずらす
        private const float ArrowPosFact_Catalog  = 89f; //スキル一つ毎にXをずらす(カタログ時)

        private cSamuraiSkillData               m_SkillData;
        private cMbUIControlIndexer             m_Indexer;
        private UILabel                         m_Name;
        private UILabel                         m_Info;
        private GameObject                      m_Arrow;
        private GameObject                      m_Arrow_Catalog;
        /// <summary>
        /// Slot of the shown skill. Close resets it to 0 together with m_SkillData, so the next
        /// SetSkill compares against that cleared state.
        /// </summary>
        private int                             m_SkillIndex;
        private bool                            m_isCatalog = false; //カタログ用か

        /// <summary>
        /// Child skill button used as the icon; it is created in Create and destroyed in
        /// ReleaseObject.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton m_SkillIcon;
        private GameObject                                  m_SkillParent;      //スキルアイコンの親
        
        //-----------------------------------------------------------------------
        // @ コンストラク		:
        // @ パラメーター	:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public cPrefabControllerHomeUIUnitSkillDetailPopup(aSceneController parentScene) : base(parentScene)
        {
        }

        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Awake()
        {
            m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Name = m_Indexer.getComponent<UILabel>("SkillName");
            m_Info = m_Indexer.getComponent<UILabel>("SkillInfo");
            m_Arrow = m_Indexer.getGameObject("SkillArrow");
            m_Arrow_Catalog = m_Indexer.getGameObject("SkillArrow_Catalog");
            m_SkillParent = m_Indexer.getGameObject("SkillParent");

            this.ShowInit();
        }

        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Start()
        {
            this.InitializeEnd();
        }

        //-----------------------------------------------------------------------
        // @ フレーム更新		:
        // @ 返値			:
        // @ 引数			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }
        }

        //-----------------------------------------------------------------------
        // @ 閉じる : トグル処理はsetSkillしたところで完了してるので独立して処理
        //-----------------------------------------------------------------------
        public void Close()
        {
            // After this reset, SetSkill(null, 0) matches the cleared state and closes again
            // instead of opening.
            m_SkillData = null;
            m_SkillIndex = 0;
            this.Hide();
        }


        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public IEnumerator Create(eLayer layer)
        {
            // Cleared first so the first SetSkill call only toggles closed when it passes a null
            // skill with index 0.
            m_SkillData = null;

            // The icon is created before the popup prefab and on the same layer.
            m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
            yield return cGameManager.StartCoroutine(m_SkillIcon.Create(false, layer)); //IEnumeratorで回収できない

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = null;

            ab = rm.Load("UI/Home/UIUnitSkillDetailPopup", false);

            while (ab.IsLoading == true)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);

            ab.Unload(false);
            yield return null; //この中でAwakeで生成してるので。

            // m_SkillParent is assigned in Awake, so reparenting the icon has to come after the
            // frame yielded above; the icon is then placed at the parent's origin and registered
            // as a child controller.
            m_SkillIcon.setRootObject(m_SkillParent,false);
            m_SkillIcon.Object.transform.localPosition = Vector3.zero;
            AddChildPrefabController(m_SkillIcon);

        }
        private void ReleaseObject()
        {
            // Destroyed and then nulled, so a second call does nothing.
            if (m_SkillIcon != null)
            {
                m_SkillIcon.Destroy(true);
                m_SkillIcon = null;
            }
        }

        public override void OnDestroy()
        {
            ReleaseObject();
        }

        //-----------------------------------------------------------------------
        // @ セットスキル関数 :
        // @ 返値			:
        // @ 引数			:
        // @ 説明			:更新処理もやる
        //-----------------------------------------------------------------------
        public void SetSkill(cSamuraiSkillData skill, int index, bool catalog = false)
        {
            //同じものをセットされたらトグルで閉じる
            if (m_SkillData == skill && m_SkillIndex == index)
            {
                Close();
                return;
            }
            // The catalog flag is taken from every call, so leaving it out returns the popup to
            // the normal arrow layout.
            m_isCatalog = catalog;
            m_SkillData = skill;
            m_SkillIndex = index;
            Apply();
            this.Show();
        }
        private void Apply()
        {
            //初期化
            m_Name.text = null;
            m_Info.text = null;

            // Only the arrow for the current layout stays active; the labels are cleared above, so
            // a null skill leaves them empty while the arrow still moves.
            CSTransform.SetSafeActive(m_Arrow, !m_isCatalog);
            CSTransform.SetSafeActive(m_Arrow_Catalog, m_isCatalog);

            if (m_isCatalog)
            {
                Vector3 pos = m_Arrow_Catalog.transform.localPosition;
                // For example, catalog index 2 gives -204 + 2 × 89 = -26.
                pos.x = ArrowPosMin_Catalog + (m_SkillIndex * ArrowPosFact_Catalog);
                m_Arrow_Catalog.transform.localPosition = pos;
            }
            else
            {
                Vector3 pos = m_Arrow.transform.localPosition;
                // For example, index 2 gives -210 + 2 × 84 = -42, and index 0 leaves the arrow at
                // -210.
                pos.x = ArrowPosMin + (m_SkillIndex * ArrowPosFact);
                m_Arrow.transform.localPosition = pos;
            }

            if (m_SkillData != null)
            {
                m_Name.text = m_SkillData.Name;
                m_Info.text = m_SkillData.Flavor;
                m_SkillIcon.SetSkillData(m_SkillData);
                // The icon is for display only, so it takes no input inside the popup.
                m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;
            }
        }
        /// <summary>
        /// 開けるかのチェック 開いてなくて、別のスキルか、もともとから閉じてるならtrue
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool checkEnableOpen(int index)
        {
            //開いてる && アタッチ位置が同じならfalseだけど、それ意外はすべてtrue
            return !(IsShow == true && m_SkillIndex == index);            
        }

    }
}
