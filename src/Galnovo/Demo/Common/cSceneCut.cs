using UnityEngine;

namespace Galnovo.Demo.Common
{
    /// <summary>
    /// Base of the cut objects of a demo scene: a cut is shown while it plays.
    /// </summary>
    public class cSceneCut : MonoBehaviour
    {
        /// <summary>
        /// Shows or hides the cut.
        /// </summary>
        public virtual void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
