/*
 * Base for cut animation scripts. It holds a root cMbDemoSceneWeaponGachaCutMain set in the
 * inspector and forwards sound effect, voice, state-end and stop requests to it.
 */
using UnityEngine;
using Samurai.App.Demo;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// アニメーションのスクリプトの親.
    /// </summary>
    public class cCutAnimation : aMb
    {
        /// <summary>
        /// ルートの制御.
        /// </summary>
        [SerializeField]
        private cMbDemoSceneWeaponGachaCutMain m_RootScript;

        /// <summary>
        /// ルートスクリプトのアクセサ.
        /// </summary>
        public cMbDemoSceneWeaponGachaCutMain RootScript { get { return m_RootScript; } }

        /// <summary>
        /// SEを再生.
        /// </summary>
        /// <param name="name"></param>
        private void PlaySE(string name)
        {
            // m_RootScript is not checked here. If the inspector reference is unset, this and the
            // other forwarders throw NullReferenceException.
            m_RootScript.PlaySoundEffect(name);
        }

        /// <summary>
        /// ボイスを再生.
        /// </summary>
        /// <param name="name"></param>
        private void PlayVoice(string name)
        {
            m_RootScript.PlaySoundVoice(name);
        }

        private void StateEnd()
        {
            m_RootScript.StateEnd();
        }

        private void Stop()
        {
            m_RootScript.Stop();
        }
    }
}
