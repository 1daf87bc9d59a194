/*
 * Shows a confirmation dialog with up to ten material weapons as thumbnails and reports whether
 * the player pressed yes or no. Create builds the ten thumbnail controllers, loads the dialog
 * prefab and moves the thumbnails under its "Grid" object. SetUp then fills the thumbnails from
 * the material list and picks the dialog message, and RepositionItem shows only as many slots as
 * there are materials. While initialized and not playing, Update reads both buttons and stores the
 * results in flags, which PressYes and PressNo expose, and ReleaseThumb frees the thumbnail
 * atlases at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    /// <summary>
    /// ホーム　鍛冶強化エフェクト確認ダイアログ
    /// </summary>
    public class cPrefabControllerHomeUIFacilitySmithStreDialog : aPrefabController
    {
        /// <summary>
        /// Size of the thumbnail array; SetItem and RepositionItem index it by material position,
        /// so the list given to SetUp must hold at most this many weapons.
        /// </summary>
        const int SELECT_MAX = 10;
        const float MATERIALTHUMB_SCALE = 0.8f;

        // 強化素材リスト
        private List<cWeapon>   m_MaterialList          = new List<cWeapon>();
        // 強化素材アイコン
        private cPrefabControllerCommonItemThumb[]  m_MaterialIcon = new cPrefabControllerCommonItemThumb[SELECT_MAX];

        // インデクサー
        private cMbUIControlIndexer                 m_Indexer               = null;

        // はいボタン
        private cMbUIControlButton                  m_YesButton             = null;
        // はいフラグ
        private bool                                m_Yes                   = false;

        // いいえボタン
        private cMbUIControlButton                  m_NoButton              = null;
        // いいえフラグ
        private bool                                m_No                    = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cPrefabControllerHomeUIFacilitySmithStreDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// 枠作り
        /// </summary>
        public IEnumerator Create()
        {
            // The thumbnails are created and awaited before the dialog prefab loads, so all ten
            // exist when the loop below moves them under the grid.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_MaterialIcon, eLayer.UI, MATERIALTHUMB_SCALE));

            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle assetbundle = rm.Load("UI/Home/UIFacilitySmithStreDialog", false);
            while (assetbundle.IsLoading)
                yield return null;
            rm.InstantiatePrefabUI(assetbundle.Object, this, eLayer.UI);
            assetbundle.Unload(false);

            // m_Indexer is assigned only in Awake, so this lookup depends on Awake having run on
            // the prefab instantiated just above.
            GameObject grid = m_Indexer.getGameObject("Grid");

            for (int i = 0; i < SELECT_MAX; i++)
            {
                AddChildPrefabController(m_MaterialIcon[i]);
                // Reparenting under the grid lets UIGrid.Reposition in RepositionItem lay the
                // thumbnails out.
                m_MaterialIcon[i].Object.transform.parent = grid.transform;
            }
        }

        /// <summary>
        /// 設定
        /// </summary>
        public void SetUp(List<cWeapon> w_List)
        {
            // 強化素材リストの受け取り
            m_MaterialList = w_List;

            // 強化素材をアイコンに設定
            SetItem();

            // The rare message is chosen if any material has a Rare value of 2 or more as an int;
            // for example values 0, 1 and 3 give true, while 0 and 1 give false.
            bool rare = false;
            for (int i = 0; i < m_MaterialList.Count; ++i)
            {
                if ((int)m_MaterialList[i].Rare >= 2)
                {
                    rare = true;
                }
            }

            // The lambda captures the rare result computed above, so the label text is fixed for
            // this SetUp call.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "DlgText", (text)=>
            {
                if (rare)
                {
                    text.text = Text.Get("SmithCompositeDlgMesRare");
                }
                else
                {
                    text.text = Text.Get("SmithCompositeDlgMes");
                }
            });
        }

        /// <summary>
        /// 位置調整
        /// </summary>
        public void RepositionItem()
        {
            // With three materials, slots 0 to 2 are shown here and slots 3 to 9 are hidden by the
            // next loop.
            for (int i = 0; i < m_MaterialList.Count; i++)
            {
                m_MaterialIcon[i].Show();
            }

            for (int i = m_MaterialList.Count; i < SELECT_MAX; i++)
            {
                m_MaterialIcon[i].Hide();
            }

            GameObject grid = m_Indexer.getGameObject("Grid");
            // The grid is laid out again after the visibility changes.
            grid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// 強化素材リストをアイコンに流し込む
        /// </summary>
        private void SetItem()
        {
            for(int i=0; i<m_MaterialList.Count; i++)
            {
                m_MaterialIcon[i].setWeapon(m_MaterialList[i], false, eItemThumbType.Full);
                m_MaterialIcon[i].setButtonMode(eBtnInputMode.NoInput);

                // Atlas loading starts as a separate coroutine and is not awaited, so SetUp
                // returns before the icons finish loading.
                cGameManager.StartCoroutine(m_MaterialIcon[i].loadAtlas());
            }
        }

        /// <summary>
        /// サムネイルアトラス開放
        /// </summary>
        public IEnumerator ReleaseThumb()
        {
            ArrayList corList = new ArrayList();
            foreach (cPrefabControllerCommonItemThumb thumb in m_MaterialIcon)
            {
                // All ten slots are pooled, including hidden ones, and run together until every
                // release coroutine has finished.
                cCoroutine.Pool(thumb.releaseAtlas(), corList);
            }
            while (cCoroutine.Run(corList))
            {
                yield return null;
            }
        }


        /// <summary>
        /// はいボタン押下チェック
        /// </summary>
        public bool PressYes
        {
            get { return m_Yes; }
        }

        /// <summary>
        /// いいえボタン押下チェック
        /// </summary>
        public bool PressNo
        {
            // The back button also counts as no.
            get { return(m_No || this.BackButton); }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            m_childHideOff = true;			//!< 子は勝手にアクティブ状態にするのでfalseに
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_YesButton = m_Indexer.getUIController<cMbUIControlButton>("YesButton");
            m_NoButton  = m_Indexer.getUIController<cMbUIControlButton>("NoButton");

            ShowInit();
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
            // Until initialization ends or while playing, the flags keep whatever value they had
            // on the last full update.
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }

			// Both flags are recomputed on every update, so each is true only while its button
			// state is Release, and callers have to poll on every frame.
			m_Yes = ( m_YesButton.State == eBtnState.Release ) ? true : false;
			m_No  = ( m_NoButton.State  == eBtnState.Release ) ? true : false;

			if ( m_Yes ) {
				// The voice plays on each update in which m_Yes is true.
				SoundManager.PlayVoice("npc_kaji_kakutei-k_0010_R");
			}
        }

    }
}
