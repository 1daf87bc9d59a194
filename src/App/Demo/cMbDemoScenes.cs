/*
 * Demo scene classes that each override the Load, Exec and End coroutines of aMbDemoScene. Most of
 * the bodies only wait one frame. cMbDemoSceneTestCutTest is the exception: it fades to black on
 * load and fades in on exec. It then plays two voice lines around a short pause set through
 * Time.Pause. Finally it waits for the main camera's animator to reach the Base Layer.Stop state
 * and logs completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Demo
{
	/// <summary>
	/// デモシーン.
	/// </summary>
    public class cMbDemoSceneTestCutOnsen : aMbDemoScene
	{
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
            // A single yield of null waits one frame and keeps the method a valid coroutine.
            yield return null;
		}
		
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
            yield return null;
		}
	}

	/// <summary>
	/// デモシーン.
	/// </summary>
    public class cMbDemoSceneTestCutTest : aMbDemoScene
	{
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
            // The black-out happens in Load so that the screen is already black when Exec starts
            // the fade in.
            sceneController.GenericUI.FadeBlackOut();
            yield return null;
		}
		
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
            // FadeIn only starts the fade; the loop below polls IsFadePlaying once per frame until
            // it ends.
            sceneController.GenericUI.FadeIn(0f);
		
			while(sceneController.GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            // WaitForSeconds counts scaled time, so a change to Unity's timeScale changes this
            // delay.
            yield return new WaitForSeconds(1.8f);
            PlayVoice("BattleKunoichi001", "voice_battle_kunoichi_001", false);
            
            // 1F停止.
            Time.Pause = true;
            float counter = 0.0f;
            while (true)
            {
                // The counter grows by a fixed 1/30 per frame whatever the real frame time, so the
                // pause lasts about 30 frames. That is one second only at 30 fps.
                counter += (1.0f / 30.0f);
                if(1.0f <= counter)
                {
                    break;
                }
                yield return null;
            }
            // Pause is cleared before the second voice line.
            Time.Pause = false;

            PlayVoice("BattleKunoichi001", "voice_battle_kunoichi_002", false);

            Animator anim = GetAnimator("MainCamera");
            // AnimatorStateInfo is a struct snapshot, so it must be read again after each yield or
            // the loop below would never see the state change.
            AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
            
            // If the controller never reaches Base Layer.Stop, Exec never finishes and the log
            // below never runs.
            while (!animState.IsName("Base Layer.Stop"))
            {
                yield return null;

                animState = anim.GetCurrentAnimatorStateInfo(0);
            }

            Debug.Log("Demo finish.");
		}
		
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
            yield return null;
		}
	}

	/// <summary>
	/// デモシーン.
	/// </summary>
    public class cMbDemoSceneTestCutkajikoubou : aMbDemoScene
	{
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
            yield return null;
		}
	}

	/// <summary>
	/// デモシーン.
	/// </summary>
    public class cMbDemoSceneTestCutmedalshop : aMbDemoScene
	{
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
            yield return null;
		}
	}

	/// <summary>
	/// デモシーン.
	/// </summary>
    public class cMbDemoSceneTestCutrakuichirakuza : aMbDemoScene
	{
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
            yield return null;
		}
	}

	/// <summary>
	/// デモシーン.
	/// </summary>
    public class cMbDemoSceneTestCutyorozuya : aMbDemoScene
	{
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
            yield return null;
		}
		
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
            yield return null;
		}
	}
}
