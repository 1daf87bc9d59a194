/*
 * Shows the mirror figure matching an eSg value by using its integer value as an index into the
 * list and hiding every other entry.
 */
using UnityEngine;
using Galnovo.Demo;
using System.Collections.Generic;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

using Samurai.App;

using Galnovo.Demo.StringExtensions;


   
namespace Galnovo.Demo.SamuraiAndFreeGacha
{
    public class MirrorSilhouetteController : Samurai.aMb
    {
        [SerializeField, Tooltip("")]
        List<GameObject> effectObjectList = new List<GameObject>();

        #region 鏡の人物

        public void SwichSilhouette(eSg sg)
        {
            int id = (int)sg;

            printf((name + ":" + sg + ":" + id).Yellow());


            // The loop never indexes the list directly, so a value outside the list turns every
            // figure off instead of throwing. Null or destroyed entries fail the Unity object test
            // and are skipped.
            for (int i = 0; i < effectObjectList.Count; i++)
            {
                if (effectObjectList[i])
                {
                    if (i == id)
                    {
                        effectObjectList[i].SetActive(true);
						printf((effectObjectList [i].name + " 表示" + effectObjectList [id].activeSelf).Yellow ());
                    }
                    else
                    {
                        effectObjectList[i].SetActive(false);
                    }
                }
            }
        }

        #endregion
    }
}
