using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonDemo2D : aPrefabController
	{
		public cPrefabControllerCommonDemo2D( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
