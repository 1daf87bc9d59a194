/*
 * Evolution confirmation dialog. Create builds five material thumbnails, loads the prefab, fills
 * stat-difference labels by comparing the samurai with its evolved form, and checks money and
 * owned material counts. It then shows at most one warning, which puts the Yes button into buzzer
 * mode. Execute shows the dialog and loops until Yes or Cancel, setting IsEvolution; pressing a
 * material thumbnail meanwhile opens the acquisition-location dialog for that material. The field
 * data for that lookup is loaded once, on the first press, and kept. Execute releases the
 * thumbnail atlases before it ends.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;
using System.Linq;
using System.Collections.Generic;
using Samurai.App.Field;

namespace Samurai.App.Home
{
////////////////////////////////////////////////////////////////////////////////

/**
 * @class   cPrefabControllerHomeUIEvolutionConfirmDlg
 * @brief   進化確認ダイアログ コントローラ
 * @date    2014/08/20
 */
public class cPrefabControllerHomeUIEvolutionConfirmDlg : aPrefabController
{
	/// <summary>
	/// Per-slot state for one evolution material: the anchor object and count label bound in Awake,
	/// plus the thumbnail and material id assigned in Create.
	/// </summary>
	private class MaterialInfo {
		public GameObject thumbRoot		= null;
		public cPrefabControllerCommonSamuraiThumb thumb 	= null;
		public UILabel label	= null;
		public eSamurai id		= eSamurai.None;
	}



	//==========================================================================
	// ■メンバ変数

	cMbUIControlButton		m_YesButton;
	cMbUIControlButton		m_CancelButton;

	UILabel m_Power;
	UILabel m_HP;
	UILabel m_MP;
	UILabel m_ATK;
	UILabel m_ATK_Crt;
	UILabel m_MATK;
	UILabel m_MATK_Crt;
	UILabel m_Def;
	UILabel m_Def_Crt;
	UILabel m_MDef;
	UILabel m_MDef_Crt;
	UILabel m_Agi;
	UILabel m_Luck;
	UILabel m_Faith;
	UILabel m_Care;
	UILabel m_Sam_Luck;
	UILabel m_Cost;

	UIGrid m_Grid;

	UILabel m_NowMoney;
	UILabel m_UseMoney;

	/// <summary>
	/// Number of material slots. Awake binds ThumbRoot0..4 and LabelMaterial0..4, and Create reads
	/// this many entries from RarityUpFeedId.
	/// </summary>
	static readonly int MaterialMax = 5;
	private MaterialInfo[] m_MaterialInfo = new MaterialInfo[MaterialMax];

	UILabel m_Warning;
	UIWidget m_ButtonItem1;
	UIWidget m_ButtonItem2;

	bool IsYesButton 	= false;
	bool IsCancelButton = false;


	/// <summary>
	/// Material id of the last pressed thumbnail, or None. Update sets it and Execute resets it
	/// after the location dialog closes.
	/// </summary>
	eSamurai m_MaterialDetail		= eSamurai.None;

	/// <summary>
	/// Field data for the quests from getWeekQuest, loaded on the first material press and reused
	/// afterwards; null means it has not been loaded yet.
	/// </summary>
	private List<cFieldData> m_FieldData = null;

	//==========================================================================
	// ■プロパティ

	public bool IsEvolution	{ get; private set; }

	/**
	 * @brief	コンストラクタ
	 * @param	親Scene
	 */
	public cPrefabControllerHomeUIEvolutionConfirmDlg(aSceneController parentScene) : base(parentScene) {}



	/**
	 * @brief		生成
	 * @return	コルーチン
	 */
	public IEnumerator Create(cSamurai samurai)
	{
		// The thumbnails are created before the prefab so they exist when the slots are wired to
		// their anchors below.
		cPrefabControllerCommonSamuraiThumb[] thumbs = new cPrefabControllerCommonSamuraiThumb[MaterialMax];

		// サムライサムネイルを生成
		yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, thumbs, eLayer.UI_Over, 0.8f));

		m_MaterialDetail = eSamurai.None;

		cResourceManager objRM = ParentScene.ResourceManager;

		cAssetBundle ab = objRM.Load("UI/Home/UIEvolutionConfirmDlg", false);
		while (ab.IsLoading)
		{
			yield return null;
		}

		objRM.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
		ab.Unload(false);

		// 1フレ待ち(Prefab化された遅延対策)
		yield return null;

		// 素材設定
		for (int i = 0; i < MaterialMax; ++i)
		{
			// Each slot takes the id at the same index of RarityUpFeedId, so that array needs at
			// least five entries. Slots whose id is None still get a thumbnail and are hidden
			// further down.
			var info = m_MaterialInfo[i];
			info.id		= samurai.Data.RarityUpFeedId[i];
			info.thumb	= thumbs[i];
			info.thumb.setRootObject(info.thumbRoot);
			info.thumb.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController(info.thumb);
		}

		// パラメータセットアップ
		cSamurai after = samurai.createEvolution();
		SetUpSamuraiParam(samurai, after);

		// 資金の確認
		cPlayer player = ParamManager.Player;
		int money = player.Money;
		cSynthUtil synth = new cSynthUtil(ParamManager);
		int use_money = synth.getRareUpCost(samurai);
		// It counts as a shortage only when money is strictly below the cost; an exact balance is
		// enough. The balance is wrapped in a red or white colour tag that [-] closes.
		bool isNoMoney = money < use_money;
		m_NowMoney.text = (isNoMoney ? "[FF0000]" : "[FFFFFF]") + money.ToString() + "[-]";
		m_UseMoney.text = use_money.ToString();

		// アトラス非同期取得：素材サムネイル
		ArrayList corList = new ArrayList();
		// Only slots with a real material get data and an atlas load; all loads are pooled and run
		// together below.
		foreach (var info in m_MaterialInfo) {
			if (info.id == eSamurai.None)	continue;
			var data = ParamManager.getSamuraiData(info.id);
			cSamurai material = new cSamurai(data, 0);	// コスト表示がないので引数0
			info.thumb.setSamurai(material, eSamuraiThumbType.Simple);
			cCoroutine.Pool(info.thumb.loadAtlas(), corList);
		}

		// アトラス読込完了待ち
		while (cCoroutine.Run(corList))
		{
			yield return null;
		}

		// 素材情報のセットアップ
		Dictionary<eSamurai, int> samurai_count = new Dictionary<eSamurai, int>();
		foreach (var info in m_MaterialInfo)
		{
			if (info.id == eSamurai.None)						{ continue; }
			if (samurai_count.ContainsKey(info.id))	{ continue; }

			int count = player.getSamuraiCount(info.id);
			samurai_count.Add(info.id, count);
		}

		bool isNoMaterial = false;
		foreach (var info in m_MaterialInfo)
		{
			if (info.id == eSamurai.None)
			{
				CSTransform.SetSafeActive(info.thumbRoot.transform.parent.gameObject, false);
			} else {
				// Each slot consumes one owned copy, and duplicate ids share the counter. Example:
				// an id filling 3 slots with 2 copies owned goes 1, 0, -1, so only the third slot
				// is greyed out and flags a shortage.
				int count = --samurai_count[info.id];
				if (count < 0)
				{
					isNoMaterial = true;
					info.thumb.setButtonMode(eBtnInputMode.Grayout);
				} else {
					info.thumb.setButtonMode(eBtnInputMode.Enable);
				}
			}
		}

		foreach (var info in m_MaterialInfo)
		{
			if (info.id == eSamurai.None)
			{
				continue;
			}

			int count = player.getSamuraiCount(info.id);
			// The colour uses the remainder after every slot has taken its copy (black at 0 or
			// more, red below), while the number shown is the full owned count. With 2 owned and 3
			// needed, the label shows 2 in red.
			info.label.text = string.Format(Text.Get("UnitGrowthDetailEvolutionMaterialValue"), (0 <= samurai_count[info.id]) ? ("000000") : ("FF0000"), count);
		}

		// 警告
		if (samurai.Level < samurai.PrivateRearLevelMax) {
			m_Warning.text = string.Format(Text.Get("UnitGrowthDetailEvolutionWarning1"), samurai.PrivateRearLevelMax);	// レベルが足りない
		} else if (isNoMaterial == true) {
			m_Warning.text = Text.Get("UnitGrowthDetailEvolutionWarning2");	// 素材(サムライ)が足りない
		} else if (isNoMoney == true) {
			m_Warning.text = Text.Get("UnitGrowthDetailEvolutionWarning3");	// お金が足りない
		} else {
			// 進化警告を出さない
			CSTransform.SetSafeActive(m_Warning.gameObject, false);
		}
		// Any visible warning means evolution cannot go ahead, so the Yes button only buzzes and
		// both of its items turn grey.
		if (m_Warning.gameObject.activeSelf == true) {
			m_YesButton.Mode = eBtnInputMode.TapBuzzer;
			m_ButtonItem1.color = Color.gray;
			m_ButtonItem2.color = Color.gray;
		} else {
			m_YesButton.Mode = eBtnInputMode.Enable;
		}
	}



	public IEnumerator Execute()
	{
		Show(0f);

		// リポジション
		m_Grid.Reposition();

		while (IsPlaying)
		{
			yield return null;
		}

		SoundManager.PlaySE ("se009");

		// ダイアログをキャンセルされるまで待つ
		while (true)
		{
			// Yes is checked before Cancel, so if both register in the same frame the result is
			// evolution.
			if (IsYesButton)	{ IsEvolution = true;		break; }
			if (IsCancelButton)	{ IsEvolution = false;		break; }

			// A material press suspends this loop while the location dialog runs, so Yes and
			// Cancel are not acted on until it closes.
			if (m_MaterialDetail != eSamurai.None) {
				if (m_FieldData == null) {
					m_FieldData = new List<cFieldData>();

					// The field data for every week quest is loaded in parallel. Each cFieldData
					// is added to the list before its load finishes, and the loop below waits for
					// all of them.
					ArrayList corList = new ArrayList();
					// クエストデータ全詳細ロード
					cQuestInfomation[] quests = ParamManager.QuestTable.getWeekQuest();
					foreach (var quest in quests) {
						var d = new cFieldData();
						cCoroutine.Pool(cGameManager.GetInstance().ParamManager.loadFieldData(d, quest.ID), corList);
						m_FieldData.Add(d);
					}
		
					while (cCoroutine.Run(corList)) {
						yield return null;
					}
				}

				string[] places = GetMaterialPlaces();
				cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg dialog = new cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg(ParentScene);
				yield return cGameManager.StartCoroutine(dialog.Create(m_MaterialDetail, places));
				yield return cGameManager.StartCoroutine(dialog.Execute());
				// The location dialog is destroyed after each use, and a new one is built on the
				// next press.
				dialog.Destroy(true);

				// Resetting to None returns the loop to waiting; only a later press from Update
				// opens another dialog.
				m_MaterialDetail = eSamurai.None;
			}

			yield return null;
		}

		Hide();
		while (IsPlaying)
		{
			yield return null;
		}

		// Atlases are released only after the hide animation has finished, so the thumbnails stay
		// drawn while the dialog animates out.
		yield return cGameManager.StartCoroutine(releaseAtlas());
	}

	/// <summary>
	/// Fills each stat label with after minus before. Cost passes the reverse flag because a lower
	/// cost counts as an improvement.
	/// </summary>
	private void SetUpSamuraiParam(cSamurai sam_before, cSamurai sam_after) {
		setupParamLabel(m_Power	, sam_after.TotalPower 		- sam_before.TotalPower);
		setupParamLabel(m_HP	, sam_after.HPMax 			- sam_before.HPMax);
		setupParamLabel(m_MP	, sam_after.MPMax 			- sam_before.MPMax);
		setupParamLabel(m_ATK	, sam_after.Atk 			- sam_before.Atk);
		setupParamLabel(m_ATK_Crt, sam_after.Sp_Atk_Disp 	- sam_before.Sp_Atk_Disp);
		setupParamLabel(m_MATK	, sam_after.MAtk 			- sam_before.MAtk);
		setupParamLabel(m_MATK_Crt, sam_after.Sp_MAtk_Disp 	- sam_before.Sp_MAtk_Disp);
		setupParamLabel(m_Def	, sam_after.Def 			- sam_before.Def);
		setupParamLabel(m_Def_Crt, sam_after.Sp_Def_Disp 	- sam_before.Sp_Def_Disp);
		setupParamLabel(m_MDef	, sam_after.MDef 			- sam_before.MDef);
		setupParamLabel(m_MDef_Crt, sam_after.Sp_MDef_Disp 	- sam_before.Sp_MDef_Disp);
		setupParamLabel(m_Agi	, sam_after.Agi 			- sam_before.Agi);
		setupParamLabel(m_Luck	, sam_after.Luck 			- sam_before.Luck);
		setupParamLabel(m_Faith	, sam_after.Faith 			- sam_before.Faith);
		setupParamLabel(m_Care	, sam_after.Care 			- sam_before.Care);
		setupParamLabel(m_Sam_Luck, sam_after.SamuraiLuck 	- sam_before.SamuraiLuck);
		setupParamLabel(m_Cost	, sam_after.DeckCost - sam_before.DeckCost, true);	// コストは下降しているのが良いので反転
	}

	private void setupParamLabel(UILabel label, int diff, bool reverse = false) {
		// reverse only decides the colour style and the visibility; the printed number and the
		// Up/Down format still follow the raw diff. Example: a cost diff of -2 gives val 2, so the
		// label gets the Up styling, the StatusDown format and the text -2.
		int val = reverse ? diff * -1 : diff;
		string format = (0 < diff) ? Text.Get("RankUpConfirmDlgStatusUp") : Text.Get("RankUpConfirmDlgStatusDown");

		if (0 < val) {
			// 上昇
			CSTransform.SetSafeActive(label.gameObject, true);
			Utility.setupLabel_ParamUp(label);
			label.text = string.Format(format, diff);
		} else if (val < 0) {
			// 下降
			CSTransform.SetSafeActive(label.gameObject, true);
			Utility.setupLabel_ParamDown(label);
			label.text = string.Format(format, diff);
		} else {
			// 変化無し
			CSTransform.SetSafeActive(label.gameObject, false);
		}
	}

	/**
	 * @brief		アトラス解放
	 * @return	コルーチン
	 */
	public IEnumerator releaseAtlas()
	{
		ArrayList corList = new ArrayList();

		// Releases every thumbnail still held and clears its reference, so a repeated call skips
		// slots that are already released. The releases run pooled, and the coroutine ends when
		// all have finished.
		foreach (var info in m_MaterialInfo)
		{
			if (info.thumb != null)
			{
				cCoroutine.Pool(info.thumb.releaseAtlas(), corList);
				info.thumb = null;
			}
		}

		// アトラス解放完了待ち
		while (cCoroutine.Run(corList))
		{
			yield return null;
		}
	}

	//==============================
	// ■オーバーライド

	/**
	 * @brief	Awake
	 */
	public override void Awake() {
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_YesButton		= indexer.getComponent<cMbUIControlButton>("YesButton");
		m_CancelButton	= indexer.getComponent<cMbUIControlButton>("CancelButton");
		
		m_Power 	= indexer.getComponent<UILabel>("Power");
		m_HP 		= indexer.getComponent<UILabel>("HP");
		m_MP 		= indexer.getComponent<UILabel>("MP");
		m_ATK 		= indexer.getComponent<UILabel>("ATK");
		m_ATK_Crt 	= indexer.getComponent<UILabel>("ATK_Crt");
		m_MATK 		= indexer.getComponent<UILabel>("MATK");
		m_MATK_Crt 	= indexer.getComponent<UILabel>("MATK_Crt");
		m_Def 		= indexer.getComponent<UILabel>("Def");
		m_Def_Crt	= indexer.getComponent<UILabel>("Def_Crt");
		m_MDef 		= indexer.getComponent<UILabel>("MDef");
		m_MDef_Crt 	= indexer.getComponent<UILabel>("MDef_Crt");
		m_Agi 		= indexer.getComponent<UILabel>("Agi");
		m_Luck 		= indexer.getComponent<UILabel>("Luck");
		m_Faith		= indexer.getComponent<UILabel>("Faith");
		m_Care 		= indexer.getComponent<UILabel>("Care");
		m_Sam_Luck 	= indexer.getComponent<UILabel>("Sam_Luck");
		m_Cost 		= indexer.getComponent<UILabel>("Cost");

		m_Grid		= indexer.getComponent<UIGrid>("Grid");
		// MaterialInfo entries exist only after this loop runs; Create depends on them when it
		// fills the slots after instantiating the prefab.
		for (int i = 0; i < MaterialMax; ++i) {
			m_MaterialInfo[i] = new MaterialInfo();
			var info = m_MaterialInfo[i];
			info.thumbRoot	= indexer.getGameObject("ThumbRoot" + i);
			info.label 	= indexer.getComponent<UILabel>("LabelMaterial" + i);
		}

		m_NowMoney	= indexer.getComponent<UILabel>("NowMoney");
		m_UseMoney	= indexer.getComponent<UILabel>("UseMoney");

		m_Warning 		= indexer.getComponent<UILabel>("Warning");
		m_ButtonItem1 	= indexer.getComponent<UIWidget>("ButtonItem1");
		m_ButtonItem2 	= indexer.getComponent<UIWidget>("ButtonItem2");
		ShowInit();
	}

	/**
	 * @brief	Start
	 */
	public override void Start() {
		InitializeEnd();
	}

	/**
	 * @brief	Update
	 */
	public override void Update()
	{
		if (!IsInitialize) { return; }
		if (IsPlaying) { return; }

		// Each idle frame overwrites both flags with that frame's release state instead of
		// latching them.
		IsYesButton = (m_YesButton.State == eBtnState.Release);
		IsCancelButton = (m_CancelButton.State == eBtnState.Release) || BackButton;

		// Only the first pressed thumbnail in slot order is taken, and slots without a thumbnail
		// are skipped.
		foreach (var info in m_MaterialInfo) {
			if (info.thumb != null && info.thumb.Press) {
				m_MaterialDetail = info.id;
				break;
			}
		}
	}

	/**
	 * @brief	入手場所取得
	 */
	private string[] GetMaterialPlaces() {
		// A quest qualifies when its treasure list contains the pressed material as a samurai
		// item. Each match becomes its story title and quest title joined by a space, and no match
		// gives an empty array.
		return m_FieldData
			.Where(v => v.TreasureList.GetIndex(new cItem(eItemCategory.Samurai, (uint)m_MaterialDetail)) >= 0)
			.Select(v => {
				var d = ParamManager.QuestTable.get(v.ID);
				return string.Format("{0} {1}", d.StoryTitle, d.Title);
			}).ToArray();
	}

}	// class cPrefabControllerHomeUIEvolutionConfirmDlg

////////////////////////////////////////////////////////////////////////////////
} // namespace Samurai.App.Home
