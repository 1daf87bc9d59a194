/*
 * Forwards the app's per-frame update, pause and quit events from a scene object to the listener,
 * which createMonitor sets to a battle controller. Each event is ignored while no listener is set.
 */
namespace Samurai.Network
{
    using System.Collections;

    public class cMultiplayClientMonitor : aMb
    {
        private iMultiplayClientListener m_Listener;

        /// <summary>
        /// Runs the listener's pause handling as a coroutine on this component, so reauthentication
        /// can wait across frames.
        /// </summary>
        private IEnumerator OnApplicationPause(bool pauseStatus)
        {
            if (this.m_Listener == null)
            {
                yield break;
            }
            yield return base.StartCoroutine(this.m_Listener.ApplicationPause(pauseStatus));
        }

        private void OnApplicationQuit()
        {
            if (this.m_Listener != null)
            {
                this.m_Listener.ApplicationQuit();
            }
        }

        private void Update()
        {
            if (this.m_Listener != null)
            {
                this.m_Listener.Update();
            }
        }

        public iMultiplayClientListener Listener
        {
            get => 
                this.m_Listener;
            set => 
                this.m_Listener = value;
        }
    }
}
