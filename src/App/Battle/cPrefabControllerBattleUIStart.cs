/*
 * Drives the battle-start banner, which shows either a wave number or an advantage indicator.
 * Awake looks up the labelled nodes. SetWave and SetAdvantage each switch on one group and off the
 * other, so the last call decides what shows. Within the advantage group, each case turns on
 * exactly one of None, Player and Enemy.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// BATTLE START演出用
/// </summary>
public class cPrefabControllerBattleUIStart : aPrefabController
{
// Member Field
	private UILabel m_Stage;
	private GameObject m_Wave;
	private GameObject m_Advantage;
	private GameObject m_AdvantageNone;
	private GameObject m_AdvantagePlayer;
	private GameObject m_AdvantageEnemy;

// Initializer
	public cPrefabControllerBattleUIStart(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public override void Awake()
	{
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Stage = indexer.getComponent<UILabel>("Stage");
		m_Wave = indexer.getGameObject("Wave");
		m_Advantage = indexer.getGameObject("Advantage");
		m_AdvantageNone = indexer.getGameObject("None");
		m_AdvantagePlayer = indexer.getGameObject("Player");
		m_AdvantageEnemy = indexer.getGameObject("Enemy");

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

	public void SetAdvantage(cEnemyParty.eAdvantage advantage)
	{
		// Hides the wave group so only the advantage group shows.
		CSTransform.SetSafeActive( m_Wave, false );
		CSTransform.SetSafeActive( m_Advantage, true );

		switch (advantage) {
		case cEnemyParty.eAdvantage.None:
			CSTransform.SetSafeActive( m_AdvantageNone, true );
			CSTransform.SetSafeActive( m_AdvantagePlayer, false );
			CSTransform.SetSafeActive( m_AdvantageEnemy, false );
			break;
		case cEnemyParty.eAdvantage.Player:
			CSTransform.SetSafeActive( m_AdvantageNone, false );
			CSTransform.SetSafeActive( m_AdvantagePlayer, true );
			CSTransform.SetSafeActive( m_AdvantageEnemy, false );
			break;
		case cEnemyParty.eAdvantage.Enemy:
			CSTransform.SetSafeActive( m_AdvantageNone, false );
			CSTransform.SetSafeActive( m_AdvantagePlayer, false );
			CSTransform.SetSafeActive( m_AdvantageEnemy, true );
			break;
		// Any value outside the three named cases shows the same None indicator.
		default:
			CSTransform.SetSafeActive( m_AdvantageNone, true );
			CSTransform.SetSafeActive( m_AdvantagePlayer, false );
			CSTransform.SetSafeActive( m_AdvantageEnemy, false );
			break;
		}
	}

	public void SetWave(int stage)
	{
		// The reverse of SetAdvantage: the wave group is shown and the advantage group hidden.
		CSTransform.SetSafeActive( m_Wave, true );
		CSTransform.SetSafeActive( m_Advantage, false );
		// The number is written as plain decimal text, e.g. stage 3 shows "3".
		m_Stage.text = stage.ToString();
	}
}

}
