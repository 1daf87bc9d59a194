using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIKunoichi : aPrefabController
	{
		public cPrefabControllerFieldUIKunoichi( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
