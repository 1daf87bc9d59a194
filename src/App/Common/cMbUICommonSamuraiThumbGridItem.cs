/*
 * Binds a samurai thumbnail controller to the shared thumbnail grid item behaviour. The static
 * factory adds this component to the thumb's own game object and registers the controller. Each
 * later call to applyListItemParam reads the current cSamuraiThumbGridItemParam and pushes the
 * samurai, button mode, check and stock state onto the thumb. It then runs the optional callback
 * set through SetApplyCallback.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cMbUICommonSamuraiThumbGridItem : aMbUICommonThumbGridItem
    {
        private System.Action<cSamurai, cPrefabControllerCommonSamuraiThumb> applyCallBack;

        // -------------------------------
        // implement

        public static cMbUICommonSamuraiThumbGridItem AddComponentToSamuraiThumb( cPrefabControllerCommonSamuraiThumb thumb )
        {
            cMbUICommonSamuraiThumbGridItem comp = thumb.Object.AddComponent<cMbUICommonSamuraiThumbGridItem>();
            comp.SetThumbController( thumb );
            
            return comp;
        }

        public override void applyListItemParam()
        {
            cPrefabControllerCommonSamuraiThumb thumb = m_ThumbController as cPrefabControllerCommonSamuraiThumb;
            cSamuraiThumbGridItemParam param = m_GridItemParam as cSamuraiThumbGridItemParam;
            // A missing controller or parameter, or one of another type, leaves the thumb
            // untouched and also skips the callback.
            if( thumb == null || param == null ) {
                return;
            }
            
            cSamurai sam = param.Samurai;
            
            thumb.setSamurai( sam, eSamuraiThumbType.Full );
            thumb.setButtonMode( param.ButtonMode );

            // Material samurai carry their check count on the material marker and clear the plain
            // check; other samurai do the reverse.
            if( sam.HasMatrial ) {
                thumb.check( 0 );
                thumb.checkMaterial( param.Check > 0, param.Check );
            }
            else {
                thumb.check( param.Check );
                thumb.checkMaterial( false, 0 );
            }

            thumb.setStock( sam.HasMatrial && param.Font != null, param.Font, sam.Count );


            if (applyCallBack != null)
            {
                applyCallBack( param.Samurai, thumb );
            }
        }

        public void SetApplyCallback(System.Action<cSamurai, cPrefabControllerCommonSamuraiThumb> callback)
        {
            applyCallBack = callback;
        }
    }
}
