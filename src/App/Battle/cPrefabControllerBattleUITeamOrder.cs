/*
 * Drives the action-order list panel. Awake finds five order slots, "Order01" to "Order05", plus a
 * reserve root and a target-all group that starts hidden. Accessors hand these nodes to other code
 * for placing members. showTargetAll and hideTargetAll toggle the group, isTargetAllPressed and
 * ResetTargetAllButtonStatus read and reset its button, and setDepth sets the panel's UIPanel
 * depth.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// 行動順入れかえリスト用
/// </summary>
public class cPrefabControllerBattleUITeamOrder : aPrefabController
{
// Member Field
	private GameObject					m_OrderRoot;
	private GameObject[]				m_OrderPosition = new GameObject[5];
	private GameObject					m_TargetAllPlayer;
	private cMbUIControlButton	m_TargetAllPlayerButton;
	private GameObject					m_ReservePosition;

// Initializer
	public cPrefabControllerBattleUITeamOrder(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public override void Awake()
	{
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_OrderRoot = indexer.getGameObject("OrderList");
		for (int i = 0; i < 5; i++) {
			// Names are 1-based: index 0 looks up "Order01" and index 4 looks up "Order05".
			m_OrderPosition[i] = indexer.getGameObject("Order0" + (i + 1));
		}
		m_TargetAllPlayer = indexer.getGameObject("TargetAllPlayer");
		CSTransform.SetSafeActive( m_TargetAllPlayer, false );

		m_TargetAllPlayerButton = indexer.getComponent<cMbUIControlButton>( "TargetAllPlayerButton" );
		m_ReservePosition = indexer.getGameObject("ReserveRoot");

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

	public GameObject Root {
		get { return m_OrderRoot; }
	}

	public GameObject GetOrderPosition(int i) {
		// i must be 0 to 4; any other value throws IndexOutOfRangeException.
		return m_OrderPosition[i];
	}

	public GameObject GetReservePosition() { 
		return m_ReservePosition; 
	}

	public void SetLine(int order)
	{
	}
	
	public void ShowAllAttackCount(int num)
	{
	}

	//Depthの設定
	public void setDepth(int depth){
		this.Object.GetComponent<UIPanel>().depth = depth;
	}

	public void hideTargetAll() {
		CSTransform.SetSafeActive( m_TargetAllPlayer, false );
	}
	public void showTargetAll() {
		CSTransform.SetSafeActive( m_TargetAllPlayer, true );
	}
	public bool isTargetAllPressed() {
		return m_TargetAllPlayerButton.Pressed;
	}
	public void ResetTargetAllButtonStatus() {
		m_TargetAllPlayerButton.Reset();
	}
}

}
