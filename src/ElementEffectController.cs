/*
 * Repeats the base switch but first logs the index cast to eElement, so list order is read against
 * that enum.
 */
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;
public class ElementEffectController : EffectSwitchController
{
	public override void SwichEffect (int id)
	{
		Samurai.Debug.Log ("SwichEffect：属性色変更：".LimeGreen () + (Samurai.App.Common.eElement)id);

		ChangeActiveObject (effectObjectList , false);

		if (effectObjectList [id] != null)
			effectObjectList [id].SetActive (true);
	}


}
