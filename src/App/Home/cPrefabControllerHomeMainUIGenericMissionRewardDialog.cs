/*
 * Shows a single reward in a dialog: an item thumbnail and its count label, closed with one
 * button. create loads the prefab and binds the widgets, and CreateReward builds the thumbnail
 * under ThumParent and sets the label. execute shows the dialog and thumbnail, waits for the
 * button's release and then hides. CreateReward must finish before execute, because execute shows
 * m_itemThumb.
 */
using System;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeMainUIGenericMissionRewardDialog : aPrefabController
    {
        private GameObject m_ThumParent;
        private UILabel m_ItemCount;
        private cMbUIControlButton m_Button;
        private cPrefabControllerCommonItemThumb m_itemThumb;
        private bool m_ButtonPress;

        public cPrefabControllerHomeMainUIGenericMissionRewardDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            this.ShowInit();
        }

        /// <summary>
        /// Widgets are bound here rather than in Awake, so CreateReward can only run after this
        /// coroutine finishes.
        /// </summary>
        public System.Collections.IEnumerator create()
        {
            var rm = this.ParentScene.ResourceManager;
            var ab = rm.Load("UI/HomeMain/UIGenericMissionRewardDialog", false);
            while (ab.IsLoading) { yield return null; }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);

            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_ThumParent = indexer.getGameObject("ThumParent");
            m_ItemCount = indexer.getGameObject("ItemCountLabel").GetComponent<UILabel>();
            m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) { return; }

            if (this.IsPlaying) { return; }

            m_ButtonPress = this.m_Button.State == eBtnState.Release;
        }

        /// <summary>
        /// Waits for initialization, polls once per frame for the release captured by Update, then
        /// waits for the hide animation to finish.
        /// </summary>
        public System.Collections.IEnumerator execute()
        {
            while (!this.IsInitialize) { yield return null; }

            this.Show();
            this.m_itemThumb.Show();

            for (; ; )
            {
                yield return null;
                if (m_ButtonPress) { break; }
            }

            this.Hide();
            while (this.IsPlaying) { yield return null; }
        }

        public System.Collections.IEnumerator CreateReward(eItemCategory category, uint itemId, int count)
        {
            yield return cGameManager.StartCoroutine(CreateIconThumb(category, itemId, count));
            // The label is set after the thumbnail exists; the item ID is cast to int for the
            // suffix lookup.
            this.m_ItemCount.text = Utility.getCounterSuffix(category, (int)itemId, count);
        }

        private System.Collections.IEnumerator CreateIconThumb(eItemCategory category, uint itemId, int count)
        {
            this.m_itemThumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_itemThumb.create(eLayer.Generic, 1.0f));
            var item = new cItem(category, itemId);
            item.Count = count;
            this.m_itemThumb.setItem(item, eItemThumbType.Simple);
            // Parents the thumbnail under ThumParent and turns its button off, so it only displays
            // the item.
            CSTransform.SetParentNoChangeLocalTransform(m_itemThumb.Object, this.m_ThumParent, true);
            this.m_itemThumb.enableButton(false, false);
            // The call waits for the thumbnail's atlas to load before CreateReward completes.
            yield return cGameManager.StartCoroutine(this.m_itemThumb.loadAtlas());
        }

    }
}
