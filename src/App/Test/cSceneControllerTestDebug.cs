/*
 * Runs a debug menu scene: Load builds the debug UI, and Exec waits until it is initialised, runs
 * its Execute coroutine once, then switches scene by the UI's Next value.
 */
using System.Collections;

namespace Samurai.App.Test
{
    public class cSceneControllerTestDebug : aSceneController
    {
        private cPrefabControllerTestUIDebug m_UIDebug;

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The base update runs only once execution has been allowed.
        /// </summary>
        public override void Update()
        {
            if (ExecWait == false)
                return;
            
            base.Update();
        }

        public override IEnumerator Load()
        {
            while (LoadWait == false)
                yield return null;

            m_UIDebug = new cPrefabControllerTestUIDebug(this);
            yield return cGameManager.StartCoroutine(m_UIDebug.Create());
            
            LoadEnd();
        }

        public override IEnumerator Exec()
        {
            while (ExecWait == false)
                yield return null;

            while (m_UIDebug.IsInitialize == false)
                yield return null;

            while (IsFirstShowWait())
                yield return null;

            while (IsDestroy == false)
            {
                yield return cGameManager.StartCoroutine(m_UIDebug.Execute());
                break;
            }
            
            while (IsLastHideWait())
                yield return null;
            
            // Next 1 opens TestDemoViewer, 2 HomePharmacy and 3 HomeCasino; any other value,
            // including 0, goes to HomeMain.
            if (m_UIDebug.Next == 1)
            {
                SceneManager.NextScene("TestDemoViewer");
            }
            else if (m_UIDebug.Next == 2)
            {
                SceneManager.NextScene("HomePharmacy");
            }
            else if (m_UIDebug.Next == 3)
            {
                SceneManager.NextScene("HomeCasino");
            }
            else
            {
                SceneManager.NextScene("HomeMain");
            }
        }

        /// <summary>
        /// Both waits are overridden to false, so Exec never pauses for show or hide transitions.
        /// </summary>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
