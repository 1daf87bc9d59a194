/*
 * Runs a test entry scene: Exec fades in, attaches a cMbTestEntryMenu component to the
 * EntryManager object and polls its end flag each frame. It then fades out and moves to the scene
 * name the menu chose.
 */
using System.Collections;

namespace Samurai.App.Test
{
    public class cSceneControllerTestEntryMain : aSceneController
    {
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
            
            LoadEnd();
        }

        public override IEnumerator Exec()
        {
            while (ExecWait == false)
                yield return null;

            while (IsFirstShowWait())
                yield return null;
            
            GenericUI.FadeIn(0);

            // An if, not a loop: at most one frame is yielded while the fade plays.
            if(GenericUI.IsFadePlaying)
                yield return null;

            // EntryManager must exist in the scene; Find returns null otherwise and the
            // AddComponent call would throw.
            UnityEngine.GameObject entryObject = UnityEngine.GameObject.Find("EntryManager");
            Samurai.SDebug.cMbTestEntryMenu menu = entryObject.AddComponent<Samurai.SDebug.cMbTestEntryMenu>();
            
            while(IsDestroy == false)
            {
                if(menu.end == true)
                {
                    break;
                }
                
                yield return null;
            }
            
            while (IsLastHideWait())
                yield return null;

            GenericUI.FadeOut(0);

            if(GenericUI.IsFadePlaying)
                yield return null;

            // nextSceneName is read only after the menu set end, or after the scene began to be
            // destroyed.
            SceneManager.NextScene(menu.nextSceneName);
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
