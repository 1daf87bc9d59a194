using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIKunoichiDetail : aPrefabController
	{
		public cPrefabControllerFieldUIKunoichiDetail( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
