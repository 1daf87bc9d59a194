/*
 * Shows the pharmacy character panel. Create loads the character prefab into an empty controller,
 * then instantiates this panel, and only then parents the character under the panel's "Chara"
 * anchor, because m_Indexer is set in Awake when the panel comes up.
 */
namespace Samurai.App.Home
{
    using Common;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cPrefabControllerHomeUIFacilityPharmacyChara : aPrefabController
    {
        //============================================================
        // フィールド
        //============================================================

        // インデックサ
        private cMbUIControlIndexer m_Indexer;

        /// <summary>
        /// Holder for the character prefab, which becomes a child controller of this panel.
        /// </summary>
        private cPrefabControllerEmpty m_UIChara;
        

        //============================================================
        // メソッド
        //============================================================

        /// <summary>
        /// プレハブ生成
        /// </summary>
        public cPrefabControllerHomeUIFacilityPharmacyChara(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// Prefabの生成
        /// </summary>
        public IEnumerator Create()
        {
           cResourceManager rm = ParentScene.ResourceManager;
           m_UIChara = new cPrefabControllerEmpty(ParentScene);
            cAssetBundle ab = rm.Load("UI/Home/UIPharmacyChara");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, m_UIChara, eLayer.UI);
            ab.Unload();


            ab = rm.Load("UI/Home/UIFacilityPharmacyChara");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();

			// Registered as a child once the panel exists, then placed at the origin of the
			// "Chara" anchor.
			AddChildPrefabController(m_UIChara);

			m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
			m_UIChara.Object.transform.localPosition = Vector3.zero;
            
        }

        //============================================================
        /// <summary>
        /// 初期化直後のイベント
        /// </summary>
        public override void Awake()
        {
            // Every later lookup, including the "Chara" anchor, goes through this indexer.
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
