/*
 * Home-scene subclass of the common number prefab controller that only passes its parent scene to
 * the base constructor.
 */
using UnityEngine;
using Samurai.UI;

using Samurai.App.Common;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUINumber : cPrefabControllerCommonUINumber
    {
		public cPrefabControllerHomeUINumber(aSceneController parentScene)
			:base(parentScene)
		{

		}
    }
}
