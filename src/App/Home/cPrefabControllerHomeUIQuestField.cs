/*
 * Shows one quest field entry: an image loaded from a per-field atlas inside the UIQuestField
 * prefab. create records the field type, tries to load the atlas, then instantiates the prefab and
 * assigns the atlas to the image. The atlas is kept until OnDestroy releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.Network;

using Samurai.App.Common;


namespace Samurai.App.Home {

    public class cPrefabControllerHomeUIQuestField : aPrefabController {
        private eFieldType m_ID;
        private UISprite m_Image;
        cUIAtlas m_Atlas;
        public cPrefabControllerHomeUIQuestField(aSceneController parentScene) : base(parentScene) {
        }

        public eFieldType ID {
            get {
                return this.m_ID;
            }
        }

        public IEnumerator create(eFieldType id) {
            this.m_ID = id;
            {
                // The field number is zero-padded to three digits for both the folder and the
                // file; field 7 gives "Actor2D/QuestField/No007/No007".
                string filename = string.Format("Actor2D/QuestField/No{0:000}/No{1:000}", (int)id, (int)id);
                cResourceManager rm = this.ParentScene.ResourceManager;

                bool            isOK    = true;
                cMbResourceAsyncLoader sync = null;
                try {
                    // If starting the load throws, the error is swallowed, m_Atlas stays null and
                    // the prefab's image is left unchanged.
                    sync = rm.LoadUIAtlasAsync(filename);
                } catch {
                    // 今は、とりあえずファイルが存在しない時は無条件で無視する。
                    isOK = false; 
                    this.m_Atlas = null;
                }

                if(isOK) {
                    // すぐに終わることを想定して終了を待つ。
                    while(sync.IsLoading == true) { yield return null; }
                    this.m_Atlas = sync.UIAtlas;
                }
                // The loader is released whether or not loading succeeded; the atlas itself is
                // kept in m_Atlas.
                if(sync != null) sync.Release();
            }
            {
                cResourceManager rm = this.ParentScene.ResourceManager;
                cAssetBundle ab    = rm.Load("UI/Home/UIQuestField");
                while(ab.IsLoading) { yield return null; }
                rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
                ab.Unload(false);
            }

            // クエスト画像.
            if(this.m_Atlas != null) {
                // m_Image is assigned in Awake, so this step has to follow prefab instantiation.
                this.m_Image.atlas = this.m_Atlas.UIAtlas;
                this.m_Image.spriteName = "all";
            }
        }

        public override void OnDestroy() {
            // Null when loading failed, in which case there is nothing to release.
            if(this.m_Atlas != null) {
                this.m_Atlas.Release();
            }
        }

        public override void Awake() {
            cMbUIControlIndexer idxUI = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Image      = idxUI.getGameObject("Image").GetComponent<UISprite>();
            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        public override void Update() {
            if(this.IsInitialize == false) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }
        }
    }

}
