/*
 * Cut 1 handlers that log a label and pass this cut's stone or effect variation objects to the
 * root script's rarity switch.
 */
using UnityEngine;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// カット１.
    /// </summary>
    public class cCutMain1 : cCutAnimation
    {
        /// <summary>
        /// レアリティ差分.
        /// </summary>
        [SerializeField]
        private GameObject[] m_StoneVariation;

        /// <summary>
        /// エフェクト差分.
        /// </summary>
        [SerializeField]
        private GameObject[] m_EffectVariation;

        /// <summary>
        /// 「Cut1の衝突」時に呼び出し.
        /// </summary>
        private void Cut1SwitchStoneReality()
        {
            printf("【レアリティ石差分】, レア１、レア２、レア３、レア４");

            // Which element applies is decided by the root script; this class only supplies the
            // array.
            RootScript.Cut1SwitchAnimationByReality(m_StoneVariation);
        }

        /// <summary>
        /// 「Cut1の衝突」時に呼び出し.
        /// </summary>
        private void Cut1SwitchEffectReality()
        {
            printf("【レアリティエフェクト差分】, レア１、レア２、レア３、レア４");

            RootScript.Cut1SwitchAnimationByReality(m_EffectVariation);
        }
    }
}
