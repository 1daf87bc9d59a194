/*
 * Wraps the all-enemies attack button. Awake finds "Button"; isPressed reports its Pressed state
 * and ResetButtonStatus resets it.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// 全体攻撃ボタン用
/// </summary>
public class cPrefabControllerBattleUITargetAllEnemy : aPrefabController
{
// Member Field
	// 全体攻撃ボタン
	private cMbUIControlButton m_Button;

// Initializer
	public cPrefabControllerBattleUITargetAllEnemy(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public override void Awake()
	{
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Button = indexer.getComponent<cMbUIControlButton>( "Button" );

		ShowInit();
	}

	public override void Start()
	{
		this.InitializeEnd();
	}

	public override void Update()
	{
		if(!IsInitialize){	return;	}
		if(this.IsPlaying){ return;	}
	}

	public bool isPressed() {
		return m_Button.Pressed;
	}
	public void ResetButtonStatus() {
		m_Button.Reset();
	}
}

}
