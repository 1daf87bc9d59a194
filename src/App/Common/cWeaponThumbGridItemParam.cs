/*
 * Holds the per-row data that the weapon thumbnail grid item applies: the weapon, its check count,
 * and the button mode, which is enabled by default.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Home;

namespace Samurai.App.Common
{
    public class cWeaponThumbGridItemParam
    {
        public cWeapon Weapon;
        public int Check;
        public eBtnInputMode ButtonMode = eBtnInputMode.Enable;

        public cWeaponThumbGridItemParam( cWeapon wp = null )
        {
            Weapon = wp;
        }

        public class cComparer : IComparer
        {
            private cWeaponSortManager m_Sort;
            
            public cComparer( cWeaponSortManager sort )
            {
                m_Sort = sort;
            }
            
            /// <summary>
            /// Orders rows by passing their weapons to the sort manager; each argument must be a
            /// cWeaponThumbGridItemParam or the cast throws.
            /// </summary>
            int IComparer.Compare(object x, object y)
            {
                cWeaponThumbGridItemParam a = (cWeaponThumbGridItemParam)x;
                cWeaponThumbGridItemParam b = (cWeaponThumbGridItemParam)y;

                return m_Sort.Compare( a.Weapon, b.Weapon );
            }
        }
    }
}
