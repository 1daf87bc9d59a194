/*
 * Shows exactly one GameObject from an inspector-filled list by switching every entry off and then
 * switching the entry at the requested index on. Subclasses reuse both the list and the on/off
 * helper.
 */
using System.Collections.Generic;
using UnityEngine;
using Galnovo.Demo;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;

public class EffectSwitchController : Samurai.aMb
{
	[SerializeField, Tooltip("")]
	protected List<GameObject> effectObjectList = new List<GameObject> ();

	/// <summary>
	/// Effectのスイッチ
	/// 切り替え用のエフェクトがない場合は、System.ArgumentOutOfRangeExceptionが発生します
	/// </summary>
	/// <param name="id">Identifier.</param>
	public virtual void SwichEffect (int id)
	{
		// Clearing first stops the previously shown effect from staying on beside the new one.
		ChangeActiveObject (effectObjectList, false);

		if (effectObjectList [id] != null)
			effectObjectList [id].SetActive (true);
	}

	/// <summary>
	/// オブジェクトリストのon/off
	/// </summary>
	/// <param name="objectList">Object list.</param>
	public virtual void ChangeActiveObject (List<GameObject> objectList, bool bl)
	{
		// Null entries are skipped, so gaps left in the list are harmless here.
		for (int i = 0; i < objectList.Count; i++) {
			if (objectList [i] != null)
				objectList [i].SetActive (bl);
		}
	}
}
