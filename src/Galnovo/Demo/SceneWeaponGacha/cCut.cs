/*
 * Scene cut that adds an inspector-set eCutName to cSceneCut, exposed read-only, naming which of
 * the four cuts it is.
 */
using UnityEngine;
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// Cutのデータ.
    /// </summary>
    public class cCut : cSceneCut
    {
        /// <summary>
        /// Cutの名前.
        /// </summary>
        public enum eCutName
        {
            Cut1,       // Cut1.
            Cut2,       // Cut2.
            Cut2_N,     // Cut2_N.
            Cut3,       // Cut3.
        }

        [SerializeField]
        private eCutName m_CutName;

        public eCutName CutName { get { return m_CutName; } }
    }
}
