using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIMultiName : aPrefabController
	{
		public cPrefabControllerFieldUIMultiName( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
