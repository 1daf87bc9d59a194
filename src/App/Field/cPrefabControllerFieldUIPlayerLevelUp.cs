using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIPlayerLevelUp : aPrefabController
	{
		public cPrefabControllerFieldUIPlayerLevelUp( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
