/*
 * Holds the per-row data that the samurai thumbnail grid item applies: the samurai, its check
 * count, an optional font for the stock count, and the button mode, which defaults to enabled.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Home;

namespace Samurai.App.Common
{
    public class cSamuraiThumbGridItemParam
    {
        public cSamurai Samurai;
        public int Check;
        public UIFont Font;
        public eBtnInputMode ButtonMode = eBtnInputMode.Enable;

        public cSamuraiThumbGridItemParam( cSamurai sam = null )
        {
            this.Samurai = sam;
        }
        
        public class cComparer : IComparer
        {
            private cSamuraiSortManager m_Sort;
            
            public cComparer( cSamuraiSortManager sort )
            {
                m_Sort = sort;
            }
            
            /// <summary>
            /// Both arguments are cast to this parameter type, so sorting a list that holds
            /// anything else throws; ordering is then left to the sort manager's comparison of the
            /// two samurai.
            /// </summary>
            int IComparer.Compare(object x, object y)
            {
                cSamuraiThumbGridItemParam a = (cSamuraiThumbGridItemParam)x;
                cSamuraiThumbGridItemParam b = (cSamuraiThumbGridItemParam)y;

                return m_Sort.Compare( a.Samurai, b.Samurai );
            }
        }
    }
}
