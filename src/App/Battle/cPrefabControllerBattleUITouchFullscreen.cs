/*
 * Battle-scene subclass of the generic full-screen touch controller; each lifecycle override only
 * calls the base, so all its behaviour comes from the base class.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// スキル選択のフルスクリーンボタン
/// </summary>
public class cPrefabControllerBattleUITouchFullscreen : cPrefabControllerGenericTouchFullscreen
{
// Initializer
	public cPrefabControllerBattleUITouchFullscreen(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}
}

}
