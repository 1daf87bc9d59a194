using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIQuestSuccess : aPrefabController
	{
		public cPrefabControllerFieldUIQuestSuccess( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
