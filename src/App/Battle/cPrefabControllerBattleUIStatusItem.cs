/*
 * Fills the numbered status slots "Status00", "Status01" and so on from a list of battle statuses.
 * SetBattleStatusList only stores the list reference, so the list is read at Show time. Slots are
 * rebuilt on each Show.
 */
using System.Collections;
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.UICommon;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// バトルステータスに関するUIの表示を担当
/// </summary>
public class cPrefabControllerBattleUIStatusItem : aPrefabController
{
// Member Field
	private ArrayList  m_BattleStatus = null;

// Initializer
	public cPrefabControllerBattleUIStatusItem(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public override void Awake()
	{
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
	
	/// <summary>
	/// バトルステータスを受け取る
	/// </summary>
	/// <param name="battle_status">バトルステータス</param> 
	public void SetBattleStatusList(ArrayList battle_status){
		m_BattleStatus = battle_status;
	}

	public override void Show(float delay = 0.0f)
	{
		this.syncStatus();
		base.Show(delay);
	}

	/// <summary>
	/// バトルステータスとステータスアイコンの同期
	/// </summary>
	private void syncStatus(){
		if(m_BattleStatus == null){ return; }
		
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		
		// 現在設定されているバトルステータスから順に表示させる
		int cnt = 0;
		// Stops at the first null entry or when no slot with the next name exists. A status that
		// setBattleStatus rejects uses no slot, so with A rejected and B accepted, B goes into
		// Status00.
		foreach (cBattleStatus bs in m_BattleStatus) {
			if( bs == null ) {
				break;
			}

			cMbStatusIcon status = indexer.getComponent<cMbStatusIcon>(string.Format("Status{0:D2}", cnt));
			if( status == null ) {
				break;
			}

			bool b = status.setBattleStatus(bs);
			if ( b ) {
				CSTransform.SetSafeActive( status.gameObject, true ) ;
				cnt++;
			}
		}

		// Hides every later slot until a name lookup fails, so slot names must run without gaps
		// from Status00.
		for ( ; ; ) {
			cMbStatusIcon status = indexer.getComponent<cMbStatusIcon>(string.Format("Status{0:D2}", cnt));
			if( status == null ) {
				break;
			}
			CSTransform.SetSafeActive( status.gameObject, false ) ;
			cnt++;
		}
	}
}

}
