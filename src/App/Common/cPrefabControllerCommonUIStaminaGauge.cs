/*
 * Shows the player's stamina as text, a gauge fill and a time until recovery, refreshed every
 * Update once initialized. Create picks one of two prefabs. For the second one it hides the common
 * background and shows the quest-select background unless the flag marks a quest result. Awake
 * looks up the labels, gauge and backgrounds and takes the player from the parameter manager;
 * UpdateStaminaValue reads that player each frame.
 */
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// スタミナゲージ制御.
/// </summary>
public class cPrefabControllerCommonUIStaminaGauge : aPrefabController {

	/// <summary>
	/// プレイヤ.
	/// </summary>
	/// <value>The player.</value>
	private cPlayer m_Player;

	/// <summary>
	/// UIインデクス.
	/// </summary>
	private Samurai.UI.cMbUIControlIndexer m_Indexer;
	/// <summary>
	/// 回復時間.
	/// </summary>
	private UILabel m_Time;
	/// <summary>
	/// スタミナ値.
	/// </summary>
	private UILabel m_StaminaValue;
	/// <summary>
	/// スタミナゲージ.
	/// </summary>
	private Samurai.UI.cMbUIParallelogramSprite m_Gauge;

	/// <summary>
	/// 共通のコントローラーの背景
	/// </summary>
	GameObject m_Back;
	/// <summary>
	/// 共通のコントローラーの背景(クエスト選択用)
	/// </summary>
	GameObject m_Back_QuestSelect;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerCommonUIStaminaGauge( aSceneController parentScene ) : base( parentScene ) {}


	/// <summary>
	/// 生成.
	/// </summary>
	public System.Collections.IEnumerator Create(bool is_homemain, bool is_quest_result, eLayer layer = eLayer.UI) {

		string pass = "UI/Common/UIStaminaGauge";
		if (!is_homemain) {
			pass = "UI/Common/UIStaminaGauge2";
		}

		// 生成
		var resMng = this.ParentScene.ResourceManager;
		var asset = resMng.Load (pass, false);
		while (asset.IsLoading) yield return null;
		resMng.InstantiatePrefabUI (asset.Object, this, layer);
		asset.Unload(false);

		if (!is_homemain) {
			CSTransform.SetSafeActive (m_Back, false);
			// Uses m_Back and m_Back_QuestSelect, which only Awake assigns.
			CSTransform.SetSafeActive (m_Back_QuestSelect, !is_quest_result);
		}
	}

	/// <summary>
	/// スタミナ値の更新.
	/// </summary>
	public void UpdateStaminaValue() {

		int cure = 0;
		// The value is split into minutes and seconds below, so it is treated as a count of
		// seconds.
		cure = this.m_Player.cure ();

		// スタミナ.
		int ap = m_Player.Ap;
		int apLimit = m_Player.ApMax;
		string apMessageKey = null;

		if( ap < apLimit ){
			apMessageKey = "CommonStaminaValue";
		}else{
			// Stamina at or above the limit uses the max message key, for example 50 of 50.
			apMessageKey = "CommonStaminaValueMax";
		}

		m_StaminaValue.text = string.Format(Text.Get(apMessageKey), ap, apLimit);
		// The fill is the stamina fraction, for example 30 of 50 gives 0.6.
		m_Gauge.power = (float)ap / (float)apLimit;

		// スタミナ満タンの時に回復時間を０表示する
		if (ap >= apLimit) {
			m_Time.text = string.Format (Text.Get ("CommonStaminaTime"), 0, 0);
		} else {
			// 回復時間.
			int cureMinutes = cure / 60;
			// For example, 125 seconds shows as 2 minutes and 5 seconds.
			int cureSeconds = cure % 60;

			m_Time.text = string.Format(Text.Get("CommonStaminaTime"), cureMinutes, cureSeconds);
		}
	}


	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		// UIインデクス取得.
		m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Time = m_Indexer.getComponent<UILabel>("Time");
		m_StaminaValue	= m_Indexer.getComponent<UILabel>("StaminaValue");
		m_Gauge = m_Indexer.getComponent<Samurai.UI.cMbUIParallelogramSprite>("Gauge");
		m_Back = m_Indexer.getGameObject ("Back");
		m_Back_QuestSelect = m_Indexer.getGameObject ("Back_QuestSelect");

		// プレイヤ.
		m_Player = GameManager.ParamManager.Player;

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	} 

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update() {

		// 初期化チェック.
		if( this.IsInitialize == false ) {
			return;
		}

		// 演出中かチェック.
		if( this.IsPlaying == true ) {
			return;
		}

		UpdateStaminaValue ();
	}
}

}
