/*
 * Shows one icon per active battle status of a samurai. Awake maps each eBattleStatusIcon value to
 * a node named by cBattleUIUtility.GetStatusIcon2. SetStatus hides all icons, turns on those whose
 * status still has turns left, and shows the "StateOn" grid only when at least one icon is on. The
 * grid is repositioned at once and again in the first Update after the controller is shown,
 * through m_UpdateIcons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {

/// <summary>
/// バトルステータス
/// </summary>
public class cPrefabControllerBattleUIStatusIcons : aPrefabController
{
// Member Field
	private cSamurai m_Samurai;
	private bool m_UpdateIcons;
	private GameObject m_StateOn;
	private GameObject[] m_StateIcon;

// Initializer
	public cPrefabControllerBattleUIStatusIcons(aSceneController parentScene) : base(parentScene)
	{
		// Sized by eBattleStatusIcon.Max and indexed by each enum value's integer.
		m_StateIcon = new GameObject[(int)eBattleStatusIcon.Max];
	}

// Method
	public IEnumerator create()
	{
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load("UI/Battle/UIStatusIcons", false);
		while (ab.IsLoading) { yield return null; }

		rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
		ab.Unload(false);
	}

	public void SetStatus(cSamurai samurai)
	{
		if(samurai == null)
		{
			return;
		}

		m_Samurai = samurai;
		ArrayList list = m_Samurai.BattleStatus;

		// With no statuses the container is hidden and the icons keep whatever state they had.
		if (list == null || list.Count == 0) {
			CSTransform.SetSafeActive( m_StateOn, false ) ;
			return;
		}

		cGameParamManager paramManager = this.GameManager.ParamManager;
		// Slots below Anti_Physical are left unset both here and in Awake.
		for (eBattleStatusIcon i = eBattleStatusIcon.Anti_Physical; i < eBattleStatusIcon.Max; i++) {
			if( m_StateIcon[(int)i].activeSelf) {
				CSTransform.SetSafeActive( m_StateIcon[(int)i], false );
			}
		}

		int num = 0;
		foreach (cBattleStatus bs in list) {
			cBattleStatusData data = paramManager.getBattleStatusData(bs.ID);
			GameObject obj = m_StateIcon[(int)data.Icon];
			// Statuses that share one icon count once, since the second finds it already active.
			// For example, two statuses with 2 and 1 turns left on the same icon give num 1.
			if( bs.ActiveTurn > 0 && obj != null && !obj.activeSelf ) {
				CSTransform.SetSafeActive( obj, true ) ;
				++num;
			}
		}

		if ( num > 0 ) {
			CSTransform.SetSafeActive( m_StateOn, true ) ;
			m_UpdateIcons	= true;
			m_StateOn.GetComponent<UIGrid>().Reposition() ;
		} else {
			CSTransform.SetSafeActive( m_StateOn, false ) ;
		}
	}
	
	public override void Awake()
	{
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_StateOn = indexer.getGameObject("StateOn");

		for (eBattleStatusIcon i = eBattleStatusIcon.Anti_Physical; i < eBattleStatusIcon.Max; i++) {
			m_StateIcon[(int)i] = indexer.getGameObject(cBattleUIUtility.GetStatusIcon2(i));
		}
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

		// The second reposition waits until IsShow is true, then clears the flag so it happens
		// only once per SetStatus.
		if(m_UpdateIcons && IsShow)
		{
			m_StateOn.GetComponent<UIGrid>().Reposition();
			m_UpdateIcons = false;
		}
	}
}

}
