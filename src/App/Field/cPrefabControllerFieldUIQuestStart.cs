using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIQuestStart : aPrefabController
	{
		public cPrefabControllerFieldUIQuestStart( aSceneController parentScene ) : base( parentScene )
		{
		}
	}
}
