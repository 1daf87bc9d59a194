/*
 * Shows a pharmacy goods list built from portable items. Create instantiates the panel, and
 * CreateItem then checks portable item IDs 1 to 60, keeps those with the Antiquary permission,
 * makes one goods cell per kept item in the grid, sets the cells up and lays them out. m_CellItem
 * and m_MobileItemList share indices, which PressGoods relies on when it reports the pressed cell.
 * CreateItem needs m_Indexer, which Awake sets when the panel is instantiated, so Create must run
 * first.
 */
namespace Samurai.App.Home
{
    using Common;
    using UICommon;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cPrefabControllerHomeUIFacilityPharmacy : aPrefabController
    {
        //============================================================
        // フィールド
        //============================================================

        // 定数
        private const int ITEM_MAX = 60;
        
                // インデックサ
        private cMbUIControlIndexer m_Indexer;
        /// <summary>
        /// One cell per kept item, at the same index as its entry in m_MobileItemList.
        /// </summary>
        private cPrefabControllerHomeUIFacilityPharmacyGoods[] m_CellItem;
        private List<cItem> m_MobileItemList = new List<cItem>();          

        //============================================================
        // メソッド
        //============================================================

        /// <summary>
        /// プレハブ生成
        /// </summary>
        public cPrefabControllerHomeUIFacilityPharmacy(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// Prefabの生成
        /// </summary>
        public IEnumerator Create()
        {
           cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Home/UIFacilityPharmacy");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();
        }

		/// <summary>
	    /// 追加したprefabを生成する
	    /// </summary>
	    public IEnumerator CreateItem()
		{
            //-----------------------------------------------------
            // cellItemの中身をmobileからセットする必要がある
            //-----------------------------------------------------
            for (int i = 1; i < ITEM_MAX + 1; ++i)
            {
                // Loops over IDs 1 to ITEM_MAX inclusive, so 60 portable items are checked.
                cItem item = new cItem(eItemCategory.Mobile, (uint)i);

                // 携帯品を古物商で売却可能フラグの設定
                if (item.MobileItem.getPermission(eItemPermission.Antiquary))
                {
                    // Only items allowed for the Antiquary make it into the list. Example: if just
                    // IDs 3 and 7 qualify, the list holds two items.
                    m_MobileItemList.Add(item);
                }
            }

            m_CellItem = new cPrefabControllerHomeUIFacilityPharmacyGoods[m_MobileItemList.Count];


            // ロード
            cResourceManager rm = ParentScene.ResourceManager;
            // One goods bundle is loaded and instantiated once per cell, then unloaded after the
            // loop.
            cAssetBundle ab = rm.Load("UI/Home/UIFacilityPharmacyGoods");
            while (ab.IsLoading) yield return null;

            // PREFABごとにインスタンス化
            for (int i = 0; i < m_CellItem.Length; i++)
            {
                m_CellItem[i] = new cPrefabControllerHomeUIFacilityPharmacyGoods(ParentScene);
                rm.InstantiatePrefabUI(ab.Object, m_CellItem[i], eLayer.UI);
            }
            ab.Unload();


            UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
            GameObject scrollview = m_Indexer.getGameObject("ScrollView");

            for (int i = 0; i < m_CellItem.Length; i++)
            {
                // Each cell is prepared for the scroll view and parented under the grid before
                // SetUpCellItem and the layout run.
                cListPanelUtility.Initialize(scrollview, m_CellItem[i].Object);
                AddChildPrefabController(m_CellItem[i]);
                m_CellItem[i].Object.transform.parent = grid.transform;
            }

            SetUpCellItem();

            RepositionItem();
		}

        /// <summary>
        /// リポジション
        /// </summary>
        public void RepositionItem()
        {
            UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
            UIScrollView scroll = m_Indexer.getComponent<UIScrollView>("ScrollView");
            // Lays out the grid, then resets the scroll position and bounds so the list starts at
            // its beginning.
            grid.Reposition();
            scroll.ResetPosition();
            scroll.InitScrollBounds(false, true);

        }

        public void SetUpCellItem()
        {
            for (int i = 0; i < m_CellItem.Length; i++)
            {
                // Cell i shows list item i, so the array and the list must stay the same length.
                m_CellItem[i].SetUp(m_MobileItemList[i]);
            }
        }

        public void UpdateCellItem()
        {
            for (int i = 0; i < m_CellItem.Length; i++)
            {
                m_CellItem[i].UpdateShow();
            }
        }

        public void ReleaseThumbAtlas()
        {
            for (int i = 0; i < m_CellItem.Length; i++)
            {
                m_CellItem[i].releaseIcon();
            }
        }

        public void SetActiveGoodsList(bool active)
        {
            CSTransform.SetSafeActive(m_Indexer.getGameObject("GoodsList"), active);
        }

        /// <summary>
        /// Returns the index of the first pressed cell, which is a list index rather than an item
        /// ID. With IDs 3 and 7 kept, pressing the second cell returns 1, meaning ID 7.
        /// </summary>
        public int PressGoods()
        {
            for (int i = 0; i < m_CellItem.Length; i++)
            {
                if (m_CellItem[i].PressButton())
                {
                    return i;
                }
            }
            // ITEM_MAX means nothing was pressed. It cannot be a real index, since at most 60
            // cells exist, numbered 0 to 59.
            return ITEM_MAX;
        }

        //============================================================
        /// <summary>
        /// 初期化直後のイベント
        /// </summary>
        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            ShowInit();
        }

        /// <summary>
        /// プレハブ生成直後の初期化処理
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// プレハブ更新
        /// </summary>
        public override void Update()
        {
			if( ! IsInitialize )
				return;

			if (IsPlaying)
				return;
        }

        #region 継承メソッド

        #endregion

    }
}
