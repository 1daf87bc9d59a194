/*
 * Runs a field test entry scene. Load creates the field debug UI. Exec requires a signed-up
 * network account: it signs in and forces the first tutorial to finished. The debug UI then picks
 * a field phase, local field storage is cleared, and FieldMain opens with a DebugMode query.
 * Without a sign-up, or for an unsupported phase, it shows a dialog and aborts the game.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

namespace Samurai.App.Test
{
    public class cSceneControllerTestFieldTest : aSceneController
    {
        private cPrefabControllerFieldUIDebug m_Debug;
        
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

            m_Debug = new cPrefabControllerFieldUIDebug(this);
            yield return cGameManager.StartCoroutine(m_Debug.create());
            
            LoadEnd();
        }

        public override IEnumerator Exec()
        {
            while (ExecWait == false)
                yield return null;

            while (m_Debug.IsInitialize == false)
                yield return null;

            while (IsFirstShowWait())
                yield return null;

            GenericUI.SetFadeDuration(1.0f);
            GenericUI.FadeIn(0);
            
            cTutorialTable tutorial = cGameManager.GetInstance().ParamManager.TutorialTable;
            cNetworkManager nmng = cNetworkManager.GetInstance();
            // Sign-in runs only when the network manager reports a sign-up, and the tutorial is
            // forced to finished only after sign-in completes.
            if(nmng.isSignup == true)
            {
                Debug.Log( "sign in !!" );
                yield return cGameManager.StartCoroutine( nmng.RequestSignIn() );
                tutorial.finishFirstTutorialForce();
            }
            else
            {
                // The dialog is waited on until it closes, then the game aborts; yield break ends
                // Exec so no scene change follows.
                GenericUI.ShowCloseDialog("*Please sign up !!", "*Please sign up !!");
                while(GenericUI.IsShowDialog == true)
                {
                    yield return null;
                }
                cGameManager.Abort();
                yield break;
            }
            
            m_Debug.Show(0);
            // The debug UI's execute coroutine sets Next, which picks the FieldMain mode below.
            yield return cGameManager.StartCoroutine(m_Debug.execute());
            m_Debug.Hide(0);

            // Local field data is deleted before FieldMain opens.
            cFieldData.DeleteLocalStrage(true);
            
            string paramater = string.Empty;
            // Only Viewer, MultiViewer and Quest are supported, so Quest opens
            // FieldMain?DebugMode=Quest; any other phase shows a dialog and aborts.
            switch (m_Debug.Next)
            {
                case cSceneControllerFieldMain.ePhase.Viewer:
                {
                    paramater += "DebugMode=Viewer";
                    break;
                }
                case cSceneControllerFieldMain.ePhase.MultiViewer:
                {
                    paramater += "DebugMode=MultiViewer";
                    break;
                }
                case cSceneControllerFieldMain.ePhase.Quest:
                {
                    paramater += "DebugMode=Quest";
                    break;
                }
                default:
                {
                    GenericUI.ShowCloseDialog("*not implemented", "*not impremented!!");
                    while(GenericUI.IsShowDialog == true)
                    {
                        yield return null;
                    }
                    cGameManager.Abort();
                    yield break;
                }
            }
            
            while (IsLastHideWait())
                yield return null;

            SceneManager.NextScene("FieldMain?" + paramater);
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
