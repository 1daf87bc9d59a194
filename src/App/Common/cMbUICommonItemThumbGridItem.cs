using UnityEngine;
using Samurai.App.Home;

namespace Samurai.App.Common
{
    /// <summary>
    /// Virtual-grid item for an item thumbnail: applies a cItemThumbGridItemParam (the item) to the
    /// thumbnail when the grid binds it to a row.
    /// </summary>
    public class cMbUICommonItemThumbGridItem : aMbUICommonThumbGridItem
    {
        public static cMbUICommonItemThumbGridItem AddComponentToItemThumb( cPrefabControllerCommonItemThumb thumb )
        {
            cMbUICommonItemThumbGridItem comp = thumb.Object.AddComponent<cMbUICommonItemThumbGridItem>();
            comp.SetThumbController( thumb );
            return comp;
        }

        /// <summary>
        /// Does nothing unless both the thumb controller and the param are of the item types.
        /// </summary>
        public override void applyListItemParam()
        {
            cPrefabControllerCommonItemThumb thumb = m_ThumbController as cPrefabControllerCommonItemThumb;
            cItemThumbGridItemParam param = m_GridItemParam as cItemThumbGridItemParam;
            if( thumb == null || param == null )
            {
                return;
            }
            thumb.setItem( param.Item, eItemThumbType.Full );
            // A cleared thumb is left disabled, so the mode is set each time, as for the samurai and weapon thumbs.
            thumb.setButtonMode( eBtnInputMode.Enable );
        }
    }
}
