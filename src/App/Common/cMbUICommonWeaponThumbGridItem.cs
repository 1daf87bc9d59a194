/*
 * Weapon counterpart of the samurai grid item. The factory attaches this component to an item
 * thumb, registers it as the thumb controller and stores the catalog flag. applyListItemParam
 * later copies the weapon, button mode and check count from the current cWeaponThumbGridItemParam
 * onto the thumb.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cMbUICommonWeaponThumbGridItem : aMbUICommonThumbGridItem
    {
        private bool m_CatalogMode;
        public bool CatalogMode
        {
            set
            {
                m_CatalogMode = value;
            }
        }

        // -------------------------------
        // implement

        public static cMbUICommonWeaponThumbGridItem AddComponentToItemThumb( cPrefabControllerCommonItemThumb thumb, bool catalog = false )
        {
            cMbUICommonWeaponThumbGridItem comp = thumb.Object.AddComponent<cMbUICommonWeaponThumbGridItem>();
            comp.SetThumbController( thumb );
            comp.CatalogMode = catalog;
            
            return comp;
        }
        
        public override void applyListItemParam()
        {
            cPrefabControllerCommonItemThumb thumb = m_ThumbController as cPrefabControllerCommonItemThumb;
            cWeaponThumbGridItemParam param = m_GridItemParam as cWeaponThumbGridItemParam;
            if( thumb == null || param == null )
            {
                return;
            }

            // The catalog flag stored at creation is passed through to setWeapon on every apply.
            thumb.setWeapon( param.Weapon, m_CatalogMode, eItemThumbType.Full );
            thumb.setButtonMode(param.ButtonMode);
            thumb.check( param.Check );
        }
    }
}
