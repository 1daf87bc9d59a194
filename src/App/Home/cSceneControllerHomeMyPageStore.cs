/*
 * Runs the my-page store screen as a scene. Load creates the overlay root if needed, syncs store
 * data through cMyPageStoreUtil, loads the UI bundles, and builds the background and store
 * contents. Exec plays a voice chosen by the server hour, shows the background, releases the
 * binders and hands control to the contents coroutine until it ends. While the scene runs,
 * checkMenu records the generic menu's chosen scene in m_nextscene. Exec then moves to that scene,
 * or to HomeMain when none was recorded. Util stays null until Load creates it.
 */
using System.Collections;

using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Home.MyPageStore;
using Samurai.Network;
using Samurai.Sound;

namespace Samurai.App.Home
{
    public class cSceneControllerHomeMyPageStore : aSceneController
    {
        private cPrefabControllerEmpty m_UIBackground;
        private cPrefabControllerHomeUIMyPageStore m_Contents;
        private cMyPageStoreUtil m_Util;
        /// <summary>
        /// Null until Exec resets it to empty. checkMenu fills it from the generic menu, and a
        /// non-empty value selects the scene Exec moves to.
        /// </summary>
        private string m_nextscene = null;

        private cAssetBundleBinder m_BinderHome;
        private cAssetBundleBinder m_BinderCommon;

        public cSceneControllerHomeMyPageStore() : base() { }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Update()
        {
            // Frame updates, including the base update, are skipped until the scene is allowed to
            // execute.
            if (!this.ExecWait) return;
            base.Update();
        }

        public override IEnumerator Load()
        {
            GenericUI.ShowLoading(true);
            
            if (cUtility.GetRoot(eLayer.UI_Over) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
            }

            m_Util = new cMyPageStoreUtil();
            // The store data sync must finish before the bundles are loaded and the contents are
            // created, so the UI is built after the sync.
            yield return cGameManager.StartCoroutine(Util.Sync());

            while (!this.LoadWait) yield return 0;
            m_BinderHome = ResourceManager.LoadBinder("UI/Home",
                new string[] { "UIMyPageStore", "UIMyPageStoreBack", "UIMyPageStoreItem"
                , "UIMyPageStorePageCtrlItem", "UIMyPageStoreConfirm", "UIMyPageStoreResult" });
            m_BinderCommon = ResourceManager.LoadBinder("UI/Common", new string[] { "Background" });

            while (m_BinderHome.IsLoading) yield return 0;
            while (m_BinderCommon.IsLoading) yield return 0;

            m_UIBackground = new cPrefabControllerEmpty(this);
            cResourceManager rm = this.ResourceManager;
            cAssetBundle ab;
            // The background bundle is loaded separately, instantiated onto the UI layer under
            // m_UIBackground, and unloaded right after instantiation.
            ab = rm.Load("UI/Home/UIMyPageStoreBack", false);
            while (ab.IsLoading) yield return 0;
            rm.InstantiatePrefabUI(ab.Object, m_UIBackground,eLayer.UI);
            ab.Unload();

            m_Contents = new cPrefabControllerHomeUIMyPageStore(this);
            yield return cGameManager.StartCoroutine(m_Contents.Create());

            if (GenericUI.IsNotExistGenericMenu)
            {
                yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
            }

            GenericUI.ShowLoading(false);
            this.LoadEnd();
        }

        private string GetTimeSignalVoice()
        {
            cGameManager m = cGameManager.GetInstance();
            cGameParamManager p = m.ParamManager;
            cGameServer s = p.GameServer;
            cTime t = s.Time;

            // Hours 7–11, 12–18 and 19–23 each pick one voice, and any other hour (0–6) falls to
            // the last branch. For example, hour 18 gives the second voice and hour 19 gives the
            // third.
            if (t.Hour >= 7 && t.Hour < 12)
            {
                return "npc_komainu_time_0001_R";
            }
            else if (t.Hour >= 12 && t.Hour < 19)
            {
                return "npc_komainu_time_0004_R";
            }
            else if (t.Hour >= 19 && t.Hour < 24)
            {
                return "npc_komainu_time_0007_R";
            }
            else
            {
                return "npc_komainu_time_0010_R";
            }
        }

        private void PlayTimeSignalVoice()
        {
            var voicename = GetTimeSignalVoice();
            SoundManager.PlayVoice(voicename);
        }

        public override IEnumerator Exec()
        {
            // Reset to empty so that checkMenu takes a menu choice made during this run.
            m_nextscene = string.Empty;
            PlayTimeSignalVoice();
            while (!this.ExecWait) yield return 0;
            while (!m_UIBackground.IsInitialize) yield return 0;

            m_UIBackground.Show();

            // The binders are released only after the background has initialized and been shown.
            m_BinderHome.Release();
            m_BinderHome = null;
            m_BinderCommon.Release();
            m_BinderCommon = null;

            // Blocks until the store contents coroutine ends; m_nextscene is read only after this
            // point.
            yield return cGameManager.StartCoroutine(m_Contents.Execute());

            var taitenVoice = SoundManager.PlayVoice("npc_komainu_taiten_0001_R");
            if( taitenVoice != null ){
				taitenVoice.acrossScene(650L);
			}
            
            m_UIBackground.Hide();

			// An empty m_nextscene means no menu choice was recorded, so the screen returns to
			// HomeMain.
			if(m_nextscene  != string.Empty)
			{
            	SceneManager.NextScene(m_nextscene);
			}
			else
			{
            	SceneManager.NextScene("HomeMain");
			}
        }


        public cMyPageStoreUtil Util { get { return m_Util; } }

        /// <summary>
        /// メニューを開くかどうか
        /// </summary>
        public bool checkMenu()
        {
            // A scene name is taken only while m_nextscene is null or empty, so the first
            // non-empty choice sticks for later calls. The result is true once any scene is set.
            string nextSceneName = GenericUI.GetNextSceneName();

			if (m_nextscene == null)
			{
				m_nextscene = nextSceneName;
			}else if(m_nextscene == string.Empty)
			{
				m_nextscene = nextSceneName;
			}
			if (m_nextscene != string.Empty)
            {
                return true;
            }

            return false;
        }
    }
}
