/*
 * Runs a demo viewer test scene. Load shows the loading indicator, waits for register
 * initialisation, instantiates the DemoViewer UI bundle into a viewer controller and unloads the
 * bundle. Exec shows and sets up the viewer, then polls its Demo3D, Demo2D and Exit flags each
 * frame. It then fades out and hands off to a 3D demo, to the 2D demo scene, or back to TestDebug.
 */
using System.Collections;

namespace Samurai.App.Test
{
    public class cSceneControllerTestDemoViewer : aSceneController
    {
        private cPrefabControllerTestDemoViewer m_Viewer;
        
        /// <summary>
        /// Exit is the starting value, so leaving the loop because the scene is destroyed also
        /// returns to TestDebug.
        /// </summary>
        private enum eNext
        {
            Exit,
            Demo3D,
            Demo2D
        }
        
        public override void Awake()
        {
            base.Awake();
        }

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

            GenericUI.ShowLoading(true);

            yield return cGameManager.StartCoroutine(cGameManager.GetInstance().initializeRegister());

            cAssetBundle ab = ResourceManager.Load("UI/Test/DemoViewer");
            
            while (ab.IsLoading)
                yield return ab;

            m_Viewer = new cPrefabControllerTestDemoViewer(this);
            ResourceManager.InstantiatePrefabUI(ab.Object, m_Viewer, eLayer.UI, string.Empty);
            
            ab.Unload();

            GenericUI.ShowLoading(false);
            
            LoadEnd();
        }

        public override IEnumerator Exec()
        {
            while (ExecWait == false)
                yield return null;

            while (m_Viewer.IsInitialize == false)
                yield return null;

            while (IsFirstShowWait())
                yield return null;

            while (m_Viewer.IsInitialize == false)
                yield return null;
            
            eNext next = eNext.Exit;
            
            GenericUI.FadeIn(0);
            
            m_Viewer.Show(0);
            
            m_Viewer.Setup();

            // Flags are checked after each yielded frame; if several are set at once Demo3D wins
            // over Demo2D, and Demo2D over Exit.
            while (IsDestroy == false)
            {
                yield return null;
                
                if(m_Viewer.Demo3D)
                {
                    next = eNext.Demo3D;
                    break;
                }
                else if(m_Viewer.Demo2D)
                {
                    next = eNext.Demo2D;
                    break;
                }
                else if (m_Viewer.Exit)
                {
                    break;
                }
            }
            
            // The fade out is waited to completion before the viewer is hidden and the scene
            // changes.
            GenericUI.FadeOut(0);

            while (GenericUI.IsFadePlaying)
                yield return null;

            m_Viewer.Hide(0);
            
            while (IsLastHideWait())
                yield return null;

            if (next == eNext.Demo3D)
            {
                // The viewer's chosen scene and cut are passed along with this scene's name.
                SceneManager.NextDemoScene(m_Viewer.Demo3DScene, m_Viewer.Demo3DCut, "TestDemoViewer");
            }
            else if (next == eNext.Demo2D)
            {
                // The 2D demo ID is placed in SceneManager.Argument before switching to
                // CommonDemo2DMain.
                SceneManager.Argument = m_Viewer.Demo2DID;
                SceneManager.NextScene("CommonDemo2DMain");
            }
            else
            {
                SceneManager.NextScene("TestDebug");   
            }
        }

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
