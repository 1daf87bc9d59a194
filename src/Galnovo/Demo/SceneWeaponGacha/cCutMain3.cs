using UnityEngine;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// Cut3の制御.
    /// </summary>
    public class cCutMain3 : cCutAnimation
    {
        /// <summary>
        /// 新規装備につけるもの.
        /// </summary>
        [SerializeField]
        private GameObject m_SymbolNew;

        /// <summary>
        /// 【Cut3 アニメ】 新規武器に「NEW」を制御.
        /// </summary>
        private void Cut3TurnBrandnew()
        {
            printf("【新規で手に入れた武器にはＮＥＷ】");
            RootScript.Cut3TurnBrandnew(m_SymbolNew);
        }

        /// <summary>
        /// Cut3 武器の回転ＳＥ.
        /// </summary>
        private void RotateWeapon()
        {
            RootScript.Cut3RotateWeapon();
        }


    }
}
