using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIQuestFailure : aPrefabController
	{
		public cPrefabControllerFieldUIQuestFailure( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
