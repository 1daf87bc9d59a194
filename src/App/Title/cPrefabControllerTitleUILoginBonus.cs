/*
 * Runs the daily login bonus and the campaign bonus calendar presentations on the title screen.
 * create builds fourteen item thumbnails and all sub-controllers from one asset directory,
 * parenting the first ten to calendar slots and handing the last four to the today/next category
 * panels; it must finish before either execute method runs. Both execute methods follow one
 * pattern: an init method computes today's slot, the today/next items and texts and the
 * featured-item labels, then thumbnails load, animations play in sequence and the flow waits on
 * the button flag that Update refreshes. The campaign flow can switch the calendar to the next
 * ten-day page, and each flow releases its thumbnail atlases at the end.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] デイリーボーナス演出Prefabコントローラ
	/// </summary>
	public class cPrefabControllerTitleUILoginBonus : aPrefabController
	{
		#region Field
		/// <summary>
		/// Ten calendar slots; m_Thumb indices 10 to 13 are the today, next, special today and
		/// special next category thumbnails, for 14 in total.
		/// </summary>
		private const int ThumbSetMax = 10;
		private const int ThumbToday = ThumbSetMax;
		private const int ThumbNext = ThumbSetMax + 1;
		private const int ThumbSpecialToday = ThumbSetMax + 2;
		private const int ThumbSpecialNext = ThumbSetMax + 3;
		private const int ThumbMax = ThumbSetMax + 4;
		/// <summary>
		/// m_Bonus[0] holds today's item and text, m_Bonus[1] the next day's.
		/// </summary>
		private const int BonusMax = 2;
		/// <summary>
		/// Pause in seconds between animation steps, counted down with Time.deltaTime.
		/// </summary>
		private const float Interval = 0.3f;

		/// <summary>
		/// Background heights for the calendar without and with the featured-item section;
		/// MedamaSetUp picks one.
		/// </summary>
		private const int BGHeight = 432;
		private const int BGHeight_Medama = 588;
		
		private cNetworkManager				m_Network;			// 通信マネージャ
		private cMbUIControlButton				m_Button;			// ボタン
		/// <summary>
		/// Refreshed in Update only while initialized and not playing; true in a frame where the
		/// button reports Release.
		/// </summary>
		private bool						m_Press;			// ボタン押下

		private cPrefabControllerTitleUICommon			m_Stamp;			// スタンプ
		private cPrefabControllerTitleUICommon			m_Animal;			// 王国動物
		private cPrefabControllerTitleUICommon			m_Pop;				// ポップ
		private cPrefabControllerTitleUILoginBonusText	m_Text;				// テキスト
		private cPrefabControllerTitleUILoginBonusToday	m_Todays;			// デイリーカテゴリー
		private cPrefabControllerTitleUILoginBonusToday	m_Nexts;			// Nextカテゴリー
		private cPrefabControllerTitleUILoginBonusToday	m_SpecialTodays;	// デイリー、キャンペーン限定ボーナス表示用
		private cPrefabControllerTitleUILoginBonusToday	m_SpecialNexts;		// Next、キャンペーン限定ボーナス表示用
		private cPrefabControllerTitleUICommon			m_Light;			// ライト
		private cPrefabControllerTitleUICommon			m_Back;				// 背景

		private cPrefabControllerCommonItemThumb[]	m_Thumb;			// サムネイル10個と、今日、次の2種のカテゴリー、特別ボーナスのカテゴリー2種、合計14種のサムネイルへの参照
		private GameObject[]		m_Obj;				// サムネイル
		private GameObject[]		m_StampObj;			// スタンプ
		private GameObject			m_TodayObj;			// 今日
		private GameObject			m_NextObj;			// 次
		private GameObject			m_BG1Obj;			// 背景1
		private GameObject			m_BG2Obj;			// 背景2
		private GameObject			m_ItemsObj;			// アイテムオブジェ
		private GameObject			m_TitleObj;			// タイトルオブジェ
		private GameObject			m_Title2Obj;		// 特別ボーナスタイトルオブジェ
		private UILabel				m_Title2Label;		// 特別ボーナスタイトルラベル
		private UIWidget			m_BGRoot;			// 背景root
		private GameObject			m_MedamaRoot;		// 目玉アイテム報酬演出root
		private UISprite			m_MedamaItemIcon;	// 報酬アイテムアイコン
		private GameObject			m_MedamaGetLabelRoot;			// 今回の報酬ラベルroot
		private GameObject			m_MedamaDaysAfterLabelRoot;		// 報酬まであとｘ日ラベルroot
		private UILabel				m_MedamaGetLabel;				// 今回の報酬ラベル
		private UILabel				m_MedamaDaysLabel;				// 報酬まであとｘ日ラベル
		private UILabel				m_MedamaInfoLabel;				// 次回予告テキスト
		
		/// <summary>
		/// Today's slot 0 to 9 within the current ten-day page, or -1 when there is no bonus; both
		/// execute methods end early on -1.
		/// </summary>
		private int					m_Current;			// 今日付
		private sBonus[]			m_Bonus;			// 今日、次のアイテムと今日、次の表示用テキスト
		/// <summary>
		/// First campaign day index of the page on display, a multiple of ten: day 23 gives active
		/// 22 and offset 20.
		/// </summary>
		private int					m_OffsetItems;		// 特別ボーナス用 今日付のset分
		/// <summary>
		/// True when the next campaign day falls on slot 0 of the following page, so the calendar
		/// must be reloaded before the next item is shown.
		/// </summary>
		private bool				m_ChangeItems;		// 特別ボーナス用 今日、次の表示用カテゴリー切り替えフラグ

		/// <summary>
		/// Its atlas is loaded and released together with the thumbnails; null when no featured
		/// item is set for the current flow.
		/// </summary>
		private cItem m_MedamaItem = null;		// 目玉アイテム
		#endregion

		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ</param>
		public cPrefabControllerTitleUILoginBonus(aSceneController parentScene)
			: base(parentScene)
		{
			this.m_Network		= cNetworkManager.GetInstance();
			this.m_Obj			= new GameObject[ThumbSetMax];
			this.m_StampObj		= new GameObject[ThumbSetMax];
			this.m_Bonus		= new sBonus[BonusMax];
		}
		
		/// <summary>
		/// 演出生成 
		/// </summary>
		/// <returns>The create.</returns>
		public IEnumerator create()
		{
			// サムネイル14種生成
			this.m_Thumb		= new cPrefabControllerCommonItemThumb[ThumbMax];
			// createArray fills every one of the 14 entries before anything below indexes m_Thumb.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene,
				m_Thumb, eLayer.UI, 1.0f, 0));

			// データ読み込み
			cAssetBundle ab = this.ResourceManager.LoadDirectory("UI/Title");
			while(ab.IsLoading)
			{
				yield return null;
			}

			// アセットデータ先読み
			ab.LoadAssetAsync(
				"UILoginBonus",
				"UILoginBonusStamp",
				"UILoginBonusAnimal",
				"UILoginBonusText",
				"UILoginBonusPop",
				"UILoginBonusToday",
				"UILoginBonusNext",
				"UILoginBonusLight",
				"UILoginBonusSpecial",
				"UILoginBonusBack"
			);
			// All named assets must finish loading before GetObjectFromName reads them.
			while(ab.IsLoadingAssets)
			{
				yield return null;
			}

			// 背景
			m_Back = new cPrefabControllerTitleUICommon(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusBack"), m_Back, eLayer.UI);

			// 各種演出パーツの生成
			m_Stamp = new cPrefabControllerTitleUICommon(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusStamp"), m_Stamp, eLayer.UI);
			m_Animal = new cPrefabControllerTitleUICommon(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusAnimal"), m_Animal, eLayer.UI);
			m_Pop = new cPrefabControllerTitleUICommon(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusPop"), m_Pop, eLayer.UI);
			m_Text = new cPrefabControllerTitleUILoginBonusText(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusText"), m_Text, eLayer.UI);
			m_Todays = new cPrefabControllerTitleUILoginBonusToday(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusToday"), m_Todays, eLayer.UI);
			m_Nexts = new cPrefabControllerTitleUILoginBonusToday(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusNext"), m_Nexts, eLayer.UI);
			m_SpecialTodays = new cPrefabControllerTitleUILoginBonusToday(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusSpecial"), m_SpecialTodays, eLayer.UI);
			m_SpecialNexts = new cPrefabControllerTitleUILoginBonusToday(this.ParentScene);
			// The same prefab is instantiated a second time so special today and special next each
			// get their own instance.
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusSpecial"), m_SpecialNexts, eLayer.UI);
			m_Light = new cPrefabControllerTitleUICommon(this.ParentScene);
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusLight"), m_Light, eLayer.UI);

			// ログインボーナスの生成
			this.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonus"), this, eLayer.UI);
			// Unloaded only after every GetObjectFromName above has read from it.
			ab.Unload();
			
			// サムネイル10種を各位置にペアレントで設定
			// 当日と明日カテゴリー位置調整はボーナス情報が決まったら行う
			int i;
			for(i = 0; i < ThumbSetMax; i++)
			{
				// Each calendar thumbnail becomes a child controller that ignores input, then is
				// reparented under its slot object; m_Obj is filled by Awake, so the slots must
				// exist by this point.
				this.AddChildPrefabController(m_Thumb[i]);
				
				m_Thumb[i].setButtonMode(eBtnInputMode.NoInput);
				
				Transform t = m_Thumb[i].Object.transform;
				t.parent = m_Obj[i].transform;
				// Zero local position and unit scale after reparenting make the thumbnail sit
				// exactly on its slot.
				t.localPosition = Vector3.zero;
				t.localScale = Vector3.one;
			}
			
			// Indices 10 to 13 go to the category panels with today or next labels; after this the
			// special next panel's UIPanel depth is raised by 10 to draw above the others.
			this.m_Todays.setLabel(true);
			this.m_Todays.setThumb(m_Thumb[ThumbToday]);
			this.m_Nexts.setLabel(false);
			this.m_Nexts.setThumb(m_Thumb[ThumbNext]);
			
			this.m_SpecialTodays.setLabel(true);
			this.m_SpecialTodays.setThumb(m_Thumb[ThumbSpecialToday]);
			this.m_SpecialNexts.setLabel(false);
			this.m_SpecialNexts.setThumb(m_Thumb[ThumbSpecialNext]);
			
			// SpecialCategoryのみdepthを変更する
			this.m_SpecialNexts.Object.GetComponent<UIPanel>().depth += 10;
		}
		
		/// <summary>
		/// ログインボーナスのサムネイル読み込み
		/// </summary>
		/// <returns>The login bonus thumb.</returns>
		public IEnumerator loadLoginBonusThumb()
		{
			cManagementData data = GameManager.ParamManager.ManagementData;
			
			// サムネイル10種の読み込みとセット
			ArrayList coroutineList = new ArrayList();
			for(int i = 0; i < ThumbSetMax; i++)
			{
				// Slot i shows the i-th bonus of the fixed ten-day cycle, so all ten slots are
				// filled and shown.
				m_Thumb[i].setItem(data.getLoginBonus(i), eItemThumbType.None);
				// Atlas loads are pooled and driven together; cCoroutine.Run is polled each frame
				// until it reports no work left.
				cCoroutine.Pool(m_Thumb[i].loadAtlas(), coroutineList);
				CSTransform.SetSafeActive(m_Obj[i], true);
			}
			
			if(m_MedamaItem != null) {
				cCoroutine.Pool(m_MedamaItem.ItemData.loadThumbAtlas(), coroutineList);
			}
			
			while(cCoroutine.Run(coroutineList))
			{
				yield return null;
			}
			// アトラスを先読みした後、目玉アイテムのサムネイル設定
			if(m_MedamaItem != null) {
				// The featured icon's atlas is assigned only after its pooled load has completed.
				m_MedamaItemIcon.atlas = m_MedamaItem.ItemData.getThumbAtlas();
			}
		}

		/// <summary>
		/// キャンペーンボーナスのサムネイル読み込み
		/// </summary>
		/// <returns></returns>
		public IEnumerator loadCampaignBonusThumb(int offset, uint id)
		{
			cManagementData data = GameManager.ParamManager.ManagementData;
			ArrayList coroutineList = new ArrayList();
			// サムネイル10個分の読み込み
			for(int i = 0; i < ThumbSetMax; i++)
			{
				// Slot i shows campaign day offset + i; slots with no item, such as days past the
				// campaign's end, are hidden instead.
				cItem item = data.getCampaignBonus(i + offset, id);
				if(item != null)
				{
					m_Thumb[i].setItem(item, eItemThumbType.None);
					cCoroutine.Pool(m_Thumb[i].loadAtlas(), coroutineList);
					CSTransform.SetSafeActive(m_Obj[i], true);
				}
				else
				{
					// 取得アイテムが無い場合は、非表示とする
					CSTransform.SetSafeActive(m_Obj[i], false);
				}
			}

			if(m_MedamaItem != null) {
				cCoroutine.Pool(m_MedamaItem.ItemData.loadThumbAtlas(), coroutineList);
			}
			
			while(cCoroutine.Run(coroutineList))
			{
				yield return null;
			}
			// アトラスを先読みした後、目玉アイテムのサムネイル設定
			if(m_MedamaItem != null) {
				m_MedamaItemIcon.atlas = m_MedamaItem.ItemData.getThumbAtlas();
			}
		}
		
		/// <summary>
		/// ログインボーナス（キャンペーン含む）画像の破棄
		/// </summary>
		/// <returns>The thumb.</returns>
		public IEnumerator releaseThumb()
		{
			ArrayList coroutineList = new ArrayList();
			// サムネイル14種のアトラスを破棄
			for(int i = 0; i < ThumbMax; i++)
			{
				// Releases all 14 thumbnails, including the four category ones.
				cCoroutine.Pool(m_Thumb[i].releaseAtlas(), coroutineList);
			}

			if(m_MedamaItem != null) {
				// The featured atlas is released directly, before the pooled releases are waited
				// on.
				m_MedamaItem.ItemData.releaseThumbAtlas();
			}
			
			while(cCoroutine.Run(coroutineList))
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// ログインボーナス演出
		/// </summary>
		/// <returns>The execute.</returns>
		public IEnumerator executeLoginBonus()
		{
			// Waits until Start has ended this controller's initialization.
			while(this.IsInitialize == false)
			{
				yield return null;
			}
			
			// Normal login bonus uses the first title and background; the campaign flow shows the
			// second pair instead.
			CSTransform.SetSafeActive(m_TitleObj, true);
			CSTransform.SetSafeActive(m_Title2Obj, false);
			CSTransform.SetSafeActive(m_BG1Obj, true);
			CSTransform.SetSafeActive(m_BG2Obj, false);
			
			initLoginBonus();
			// No bonus today: returns before loading thumbnails or showing anything.
			if(m_Current < 0)
			{
				yield break;
			}
			
			// サムネイル画像の読み込み
			yield return cGameManager.StartCoroutine(loadLoginBonusThumb());
			
			// おうこくの王様（ドット絵）演出
			m_Animal.Show();
			while(m_Animal.IsPlaying)
			{
				yield return null;
			}
			
			// カレンダー2 演出
			Show();
			while(IsPlaying)
			{
				yield return null;
			}
			
			// 待機時間
			for(float t = 0.0f; t < Interval; t += Time.deltaTime)
			{
				yield return null;
			}
			
			// スタンプ演出
			m_TodayObj.transform.position = m_Obj[m_Current].transform.position;
			m_Stamp.Object.transform.position = m_TodayObj.transform.position;
			SoundManager.PlaySE("se010");
			m_Stamp.Show();
			while(m_Stamp.IsPlaying)
			{
				yield return null;
			}
			m_Stamp.Hide();
			CSTransform.SetSafeActive(m_StampObj[m_Current], true);
			
			// 待機時間
			for(float t = 0.0f; t < Interval; t += Time.deltaTime)
			{
				yield return null;
			}
			
			// アイテムカテゴリ2種に今日と明日の情報を与える
			yield return cGameManager.StartCoroutine(m_Todays.setItem(m_Bonus[0].Item));
			yield return cGameManager.StartCoroutine(m_Nexts.setItem(m_Bonus[1].Item));
			
			// アイテム表示演出
			m_Text.Text = m_Bonus[0].Text;
			m_Text.Show();
			m_Pop.Show();
			m_Todays.Show();
			SoundManager.PlaySE("se011");
			m_Light.Show();
			// Waits for the light effect and then the today panel's entry to finish before
			// accepting input.
			while(m_Light.IsPlaying)
			{
				yield return null;
			}
			m_Light.Hide();
			while(m_Todays.IsPlaying)
			{
				yield return null;
			}
			
			// ボタン入力
			while(m_Press == false)
			{
				yield return null;
			}
			
			// 今日カテゴリを退場
			m_Todays.Hide();
			while(m_Todays.IsPlaying)
			{
				yield return null;
			}
			
			// 明日カテゴリを入場 => 退場
			m_Text.Text = m_Bonus[1].Text;
			m_Nexts.Show();
			while(m_Nexts.IsPlaying)
			{
				yield return null;
			}
			
			// A second press closes the presentation after the next-day panel.
			while(m_Press == false)
			{
				yield return null;
			}
			
			m_Nexts.Hide();
			m_Pop.Hide();
			m_Text.Hide();
			m_Animal.Hide();
			// Hides this controller and waits for that to finish before releasing atlases, so they
			// are not freed while still shown.
			Hide();
			while(IsPlaying)
			{
				yield return null;
			}
			
			// 画像の破棄
			yield return cGameManager.StartCoroutine(releaseThumb());
		}
		
		/// <summary>
		/// ログインボーナス初期化
		/// </summary>
		public void initLoginBonus()
		{
			// Resets state first so values from an earlier run do not carry over when there is no
			// bonus.
			m_Current = -1;
			m_MedamaItem = null;
			
			cLoginBonusParam loginBonus = m_Network.LoginBonusNormal;
			int i;
			for(i = 0; i < BonusMax; i++)
			{
				m_Bonus[i].Item = null;
				m_Bonus[i].Text = null;
			}
			
			cManagementData data = GameManager.ParamManager.ManagementData;
			// Number is a 1-based day count; 0 means no bonus, leaving m_Current at -1.
			if(loginBonus.Number > 0)
			{
				string name = Text.Get("TitleLoginBonusName1");
				int active = (int)loginBonus.Number - 1;
				
				// Number 13 gives active 12, today slot 2 and next slot 3; Number 10 gives slot 9
				// and the next slot wraps to 0.
				m_Current = active % ThumbSetMax;
				
				// 今日情報
				cItem item = data.getLoginBonus(m_Current);
				// When no item exists for a day, that bonus entry keeps a null item and null text.
				if(item != null)
				{
					m_Bonus[0].Item = item;
					m_Bonus[0].Text = string.Format(Text.Get("TitleLoginBonusToday"), name, item.Name);
				}
				
				// 明日情報
				active = (active + 1) % ThumbSetMax;
				item = data.getLoginBonus(active);
				if(item != null)
				{
					m_Bonus[1].Item = item;
					m_Bonus[1].Text = string.Format(Text.Get("TitleLoginBonusNext"), name, item.Name);
				}
				
				// 次回表示用のオブジェを正しい位置に移動
				m_NextObj.transform.position = m_Obj[active].transform.position;

				// 目玉アイテム報酬演出
				int today_index = (int)loginBonus.Number -1;
				// The featured item comes from the next featured day index, and m_MedamaItem is
				// set before MedamaSetUp because that method reads its name.
				int nextMedamaDays = data.getNextMedamaDay_LoginBonus(today_index);

				m_MedamaItem = data.getLoginBonus(nextMedamaDays);

				this.MedamaSetUp(today_index, nextMedamaDays);
			}
			
			// ログインボーナスは、スタンプを押した状態で始めるために、最終ボーナスを押した直後から開始となる
			if(m_Current >= 0)
			{
				// 最終ボーナスまで、１０日分とする
				for(i = 0; i < ThumbSetMax; i++)
				{
					CSTransform.SetSafeActive(m_StampObj[i], (i < m_Current));
				}
			}
		}

		/// <summary>
		/// 特別のデイリーボーナス演出
		/// </summary>
		/// <returns></returns>
		public IEnumerator executeCampaignSpecialBonus(cLoginBonusParam param)
		{
			while(this.IsInitialize == false)
			{
				yield return null;
			}
			
			// The campaign flow uses the second title and background, whose label
			// initCampaignBonus fills.
			CSTransform.SetSafeActive(m_TitleObj, false);
			CSTransform.SetSafeActive(m_Title2Obj, true);
			CSTransform.SetSafeActive(m_BG1Obj, false);
			CSTransform.SetSafeActive(m_BG2Obj, true);

			initCampaignBonus(param);
			if(m_Current < 0)
			{
				yield break;
			}

			// サムネイル画像の読み込み
			yield return cGameManager.StartCoroutine(loadCampaignBonusThumb(m_OffsetItems, param.Campaign));

			// おうこくの王様（ドット絵）演出
			m_Animal.Show();
			while(m_Animal.IsPlaying)
			{
				yield return null;
			}
			
			// カレンダー2 演出
			Show();
			while(IsPlaying)
			{
				yield return null;
			}
			
			// 待機時間
			for(float t = 0.0f; t < Interval; t += Time.deltaTime)
			{
				yield return null;
			}
			
			// スタンプ演出
			m_TodayObj.transform.position = m_Obj[m_Current].transform.position;
			m_Stamp.Object.transform.position = m_TodayObj.transform.position;
			SoundManager.PlaySE("se010");
			m_Stamp.Show();
			while(m_Stamp.IsPlaying)
			{
				yield return null;
			}
			m_Stamp.Hide();
			CSTransform.SetSafeActive(m_StampObj[m_Current], true);
			
			// 待機時間
			for(float t = 0.0f; t < Interval; t += Time.deltaTime)
			{
				yield return null;
			}
			
			// アイテムカテゴリに今日の情報を与える
			yield return cGameManager.StartCoroutine(m_SpecialTodays.setItem(m_Bonus[0].Item));
			
			// アイテム表示演出
			m_Text.Text = m_Bonus[0].Text;
			m_Text.Show();
			m_SpecialTodays.Show();
			SoundManager.PlaySE("se011");
			while(m_SpecialTodays.IsPlaying)
			{
				yield return null;
			}
			
			// ボタン入力
			while(m_Press == false)
			{
				yield return null;
			}
			
			// 今日カテゴリを退場
			m_SpecialTodays.Hide();
			while(m_SpecialTodays.IsPlaying)
			{
				yield return null;
			}
			
			// 明日カテゴリを入場 => 退場
			if(m_Bonus[1].Item != null)
			{
				// When the next day starts a new page, the items are faded out, all atlases
				// released, the following ten days loaded and the items faded back in before the
				// next panel shows.
				if(m_ChangeItems)
				{
					yield return cGameManager.StartCoroutine(hideItems());

					// サムネイルの再読込
					yield return cGameManager.StartCoroutine(releaseThumb());
					yield return cGameManager.StartCoroutine(loadCampaignBonusThumb(m_OffsetItems + ThumbSetMax, param.Campaign));

					yield return cGameManager.StartCoroutine(showItems());
				}

				// setItem reloads the special next thumbnail's atlas, which the page switch above
				// may have released.
				yield return cGameManager.StartCoroutine(m_SpecialNexts.setItem(m_Bonus[1].Item));
				m_Text.Text = m_Bonus[1].Text;
				m_SpecialNexts.Show();
				while(m_SpecialNexts.IsPlaying)
				{
					yield return null;
				}
				
				while(m_Press == false)
				{
					yield return null;
				}
				
				// With no next-day item, the flow skips straight to hiding after the first press.
				m_SpecialNexts.Hide();
			}
			
			m_Text.Hide();
			m_Animal.Hide();
			Hide();
			while(IsPlaying)
			{
				yield return null;
			}
			
			// 画像の破棄
			yield return cGameManager.StartCoroutine(releaseThumb());
		}

		/// <summary>
		/// 特別のデイリーキャンペーンボーナス初期化
		/// </summary>
		/// <returns></returns>
		public void initCampaignBonus(cLoginBonusParam param)
		{
			m_Current = -1;
			m_OffsetItems = 0;
			m_MedamaItem = null;
			int i;
			for(i = 0; i < BonusMax; i++)
			{
				m_Bonus[i].Item = null;
				m_Bonus[i].Text = null;
			}
			
			cManagementData data = GameManager.ParamManager.ManagementData;
			if(param.Number > 0)
			{
				// タイトル文字列のセット
				m_Title2Label.text = Text.Get("TitleCampaignBonusC" + param.Campaign);
				string name = Text.Get("TitleCampaignBonus" + param.Campaign);
				int active = (int)param.Number - 1;
				
				m_Current = active % ThumbSetMax;
				// Number 23 gives active 22, slot 2 and offset 20; Number 20 gives active 19, slot
				// 9 and offset 10.
				m_OffsetItems = (active/ThumbSetMax) * ThumbSetMax;		// サムネイルの読みこみを、１０個単位で管理するのオフセット

				// 今日情報
				cItem item = data.getCampaignBonus(active, param.Campaign);
				if(item != null)
				{
					m_Bonus[0].Item = item;
					m_Bonus[0].Text = string.Format(Text.Get("TitleLoginBonusToday"), name, item.Name);
				}
				
				// 明日情報
				active += 1;
				item = data.getCampaignBonus(active, param.Campaign);
				if(item != null)
				{
					m_Bonus[1].Item = item;
					m_Bonus[1].Text = string.Format(Text.Get("TitleLoginBonusNext"), name, item.Name);

					// 次回表示用のオブジェを正しい位置に移動
					active %= ThumbSetMax;
					m_NextObj.transform.position = m_Obj[active].transform.position;
					CSTransform.SetSafeActive(m_NextObj, active != 0);
					m_ChangeItems = active == 0;
				}
				else
				{
					// No next-day item: the marker is hidden and no page switch happens.
					CSTransform.SetSafeActive(m_NextObj, false);
					m_ChangeItems = false;
				}

				// 目玉アイテム演出
				int today_index = (int)param.Number -1;
				int nextMedamaDays = data.getNextMedamaDay_CampaignBonus(today_index, param.Campaign);

				m_MedamaItem = data.getCampaignBonus(nextMedamaDays, param.Campaign);
				// today_index and nextMedamaDays are absolute day indices, so their difference is
				// the number of days until the featured reward.
				this.MedamaSetUp(today_index, nextMedamaDays);
			}
			
			// ログインボーナスは、スタンプを押した状態で始めるために、最終ボーナスを押した直後から開始となる
			if(m_Current >= 0)
			{
				// 最終ボーナスまで、１０日分とする
				for(i = 0; i < ThumbSetMax; i++)
				{
					CSTransform.SetSafeActive(m_StampObj[i], (i < m_Current));
				}
			}
		}
		#endregion

		/// <summary>
		/// Today 4 and next featured day 6 give a countdown of 2 days naming day 7; equal values
		/// show the receive label instead; a negative difference changes neither label root.
		/// </summary>
		private void MedamaSetUp(int current_index, int next_index)
		{
			// 目玉アイテム演出
			int daysDiff = next_index - current_index;
			if(daysDiff > 0)
			{
				CSTransform.SetSafeActive(m_MedamaGetLabelRoot, false);
				CSTransform.SetSafeActive(m_MedamaDaysAfterLabelRoot, true);

				m_MedamaDaysLabel.text = string.Format(Text.Get("TitleLoginBonusMedamaDays"), daysDiff);
				m_MedamaInfoLabel.text = string.Format(Text.Get("TitleLoginBonusMedamaInfo"), next_index+1, m_MedamaItem.Name);
			}
			else if(daysDiff == 0)
			{
				CSTransform.SetSafeActive(m_MedamaGetLabelRoot, true);
				CSTransform.SetSafeActive(m_MedamaDaysAfterLabelRoot, false);

				// 1始まりの日数で表示するので+1する
				m_MedamaGetLabel.text = string.Format(Text.Get("TitleLoginBonusMedamaGet"), next_index+1, m_MedamaItem.Name);
			}
					
			// A negative next index hides the featured section and uses the shorter background;
			// otherwise the taller one is used.
			CSTransform.SetSafeActive(m_MedamaRoot, next_index >= 0);

			m_BGRoot.height = next_index < 0 ? BGHeight : BGHeight_Medama;
		}

		/// <summary>
		/// Fades the items from alpha 1 to 0 while sliding them 20 units right, waits 0.2 seconds
		/// of frame time, then hides the today marker.
		/// </summary>
		private IEnumerator hideItems()
		{
			UIPlayTween play = m_ItemsObj.GetComponent<UIPlayTween>();
			TweenAlpha alpha = m_ItemsObj.GetComponent<TweenAlpha>();
			TweenPosition pos = m_ItemsObj.GetComponent<TweenPosition>();
			// 下部情報1、2を削除
			alpha.from = 1.0f;
			alpha.to = 0.0f;
			pos.from = new Vector3(0, 0, 0);
			pos.to = new Vector3(20, 0, 0);
			play.enabled = true;
			play.Play(true);
			for(float t = 0.0f; t < 0.2f; t += Time.deltaTime)
			{
				yield return null;
			}
			
			CSTransform.SetSafeActive(m_TodayObj, false);
		}
		
		/// <summary>
		/// Clears every stamp because a new page has no past days, shows the next marker, and fades
		/// the items in from 20 units left.
		/// </summary>
		private IEnumerator showItems()
		{
			for(int i = 0; i < ThumbSetMax; i++)
			{
				CSTransform.SetSafeActive(m_StampObj[i], false);
			}
			CSTransform.SetSafeActive(m_NextObj, true);
			
			UIPlayTween play = m_ItemsObj.GetComponent<UIPlayTween>();
			TweenAlpha alpha = m_ItemsObj.GetComponent<TweenAlpha>();
			TweenPosition pos = m_ItemsObj.GetComponent<TweenPosition>();
			// 下部情報1、2を表示
			alpha.from = 0.0f;
			alpha.to = 1.0f;
			pos.from = new Vector3(-20, 0, 0);
			pos.to = new Vector3(0, 0, 0);
			play.enabled = true;
			play.Play(true);
			for(float t = 0.0f; t < 0.2f; t += Time.deltaTime)
			{
				yield return null;
			}
		}
		
		#region System.IDisposable

		/// <summary>
		/// 解放
		/// </summary>
		public override void OnDestroy()
		{
			// Destroys the stamp, animal, pop, text, category and light sub-controllers made in
			// create.
			this.m_Stamp.Destroy();
			this.m_Animal.Destroy();
			this.m_Pop.Destroy();
			this.m_Text.Destroy();
			this.m_Todays.Destroy();
			this.m_Nexts.Destroy();
			this.m_SpecialTodays.Destroy();
			this.m_SpecialNexts.Destroy();
			this.m_Light.Destroy();
		}
		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 生成時に一度だけ呼ばれる処理
		/// </summary>
		public override void Awake()
		{
			// Each part is looked up by name through the indexer; slots Obj0 to Obj9 and their
			// Stamp children fill the arrays allocated in the constructor.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();

			this.m_TodayObj = indexer.getGameObject("Today");
			this.m_NextObj = indexer.getGameObject("Next");
			this.m_BG1Obj = indexer.getGameObject("BG");
			this.m_BG2Obj = indexer.getGameObject("BG2");
			this.m_ItemsObj = indexer.getGameObject("Items");
			this.m_TitleObj = indexer.getGameObject("Title");
			this.m_Title2Obj = indexer.getGameObject("Title2");
			this.m_Title2Label = indexer.getGameObject("Title2/Label").GetComponent<UILabel>();
			for(int i = 0; i < ThumbSetMax; i++)
			{
				this.m_Obj[i] = indexer.getGameObject("Obj" + i);
				this.m_StampObj[i] = indexer.getGameObject("Obj" + i + "/Stamp");
			}

			this.m_BGRoot = indexer.getComponent<UIWidget>("BGRoot");
			this.m_MedamaRoot = indexer.getGameObject("MedamaRoot");
			this.m_MedamaItemIcon = indexer.getComponent<UISprite>("MedamaItemIcon");
			this.m_MedamaGetLabelRoot = indexer.getGameObject("MedamaGetLabelRoot");
			this.m_MedamaDaysAfterLabelRoot = indexer.getGameObject("MedamaDaysAfterLabelRoot");
			this.m_MedamaGetLabel = indexer.getComponent<UILabel>("MedamaGetLabel");
			this.m_MedamaDaysLabel = indexer.getComponent<UILabel>("MedamaDaysLabel");
			this.m_MedamaInfoLabel = indexer.getComponent<UILabel>("MedamaInfoLabel");
			
			this.ShowInit();
		}
		
		/// <summary>
		/// 初期状態で必要な処理
		/// 全てのインスタンス生成が終わち呼ばれる
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		public override void Update()
		{
			// 親クラスの更新処理	
			if(IsInitialize == false)
			{
				return;
			}

			// 演出実行中
			if(IsPlaying == true) {
				return;
			}
			
			// Only the Release state counts; while initializing or while this controller is
			// playing, the flag keeps its last value.
			m_Press = (m_Button.State == eBtnState.Release);
		}
		#endregion
		
		/// <summary>
		/// 背景の表示切替
		/// </summary>
		/// <param name="flag"></param>
		public void showBack(bool flag)
		{
		   	// Toggles the separately created background controller independently of the calendar.
		   	if(flag)
			{
			  	m_Back.Show();
			}
		   	else
			{
			  	m_Back.Hide();
			}
		}
		
		/// <summary>
		/// A value type, so m_Bonus elements are written in place through m_Bonus[i] without
		/// allocating.
		/// </summary>
		private struct sBonus
		{
			public cItem	Item;
			public string	Text;
		}
	}
}
