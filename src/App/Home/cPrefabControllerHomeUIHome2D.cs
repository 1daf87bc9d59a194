/*
 * Drives the home screen's 2D HUD. It shows the player's name, level, money, gems and experience,
 * a friend-request badge, a stamina gauge, an optional campaign banner, and the current kunoichi
 * with her voice lines. Create builds the stamina gauge, loads the home assets, creates the banner
 * when campaigns exist, and instantiates the prefab; Awake then binds the controls and fills them
 * in. Each frame while idle, Update polls the buttons, follows kunoichi changes or calls cure, and
 * releases finished voices. Scene changes are read through NextScene, which hands out the pending
 * name once and clears it.
 */
using System.Collections;
using Samurai.Network;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Sound;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIHome2D:aPrefabController
	{
		private const string Selecter = "EventVoice";
		/// <summary>
		/// These are default selector values for PlayTimeSignalVoice. A voice skin found for the
		/// kunoichi replaces them.
		/// </summary>
		private const string SelecterLabel = "default";
		
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_ButtonOption;
		private cMbUIControlButton m_CurrentKunoichi;
		/// <summary>
		/// Update sets this flag only in the frame the kunoichi button is released; otherwise it is
		/// false.
		/// </summary>
		private bool m_PressCurrentKunoichi;

		private cKunoichi m_Kunoichi;
		/// <summary>
		/// While a mark atlas is loading, this is non-null, and it blocks any other SetKunoichi
		/// call.
		/// </summary>
		private cKunoichi m_LoadingKunoichi;
		private cMbUICommonKunoichiLife m_KunoichiLife;
		private UnityEngine.GameObject m_StaminaParent;

		private string m_CueName;
		/// <summary>
		/// A voice is held here with AutoDestroy off, and its lifetime is managed by Update,
		/// PlayVoice and StopVoice.
		/// </summary>
		private cMbCriAtomSource m_Voice;

		private string m_NextScene = "";

		// バナー表示
		private cPrefabControllerHomeUIBanner m_Banner;

		private cMbUIInOutAnimationTween m_Anim;

		private UISprite m_FriendBadge;
		private UILabel m_FriendCount;

		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;
		
		public cPrefabControllerHomeUIHome2D(aSceneController parentScene):base(parentScene)
		{
		}
		
		public string NextScene()
		{
			string scene = m_NextScene;
			// The name is cleared on read, so each option press is reported once. An empty string
			// means no change.
			m_NextScene = "";
			return scene;
		}
		public bool PressCurrentKunoichi
		{
			get{ return m_PressCurrentKunoichi; }
		}
		// バナー表示
		public cPrefabControllerHomeUIBanner Banner
		{
			get { return m_Banner; }
		}
		
		void CheckButton()
		{
			if(m_ButtonOption.State == eBtnState.Release)
			{
				m_NextScene = "HomeOptionTop";
			}
		}


		public void UpdateFriendCount() {
			int count = GameManager.ParamManager.Player.FriendList.RequestedCount;
			// No pending requests hides the badge. For counts 1–9 the badge uses st_badge02; for
			// example, 12 uses st_badge03.
			if (count == 0) {
				CSTransform.SetSafeActive(m_FriendBadge.gameObject, false);
			}
			else {
				CSTransform.SetSafeActive(m_FriendBadge.gameObject, true);
				m_FriendBadge.spriteName = count < 10 ? "st_badge02" : "st_badge03";
				m_FriendBadge.MakePixelPerfect();
				m_FriendCount.text = count.ToString();
			}
		}

		#region 初期化	
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ButtonOption = m_Indexer.getComponent<cMbUIControlButton>("OptionButton");
			m_CurrentKunoichi = m_Indexer.getComponent<cMbUIControlButton>("CurrentKunoichi");
			m_KunoichiLife = m_Indexer.getComponent<cMbUICommonKunoichiLife>("KunoichiLife");
			m_Anim = Object.GetComponent<cMbUIInOutAnimationTween>();
			m_FriendBadge = m_Indexer.getComponent<UISprite>("FriendBadge");
			m_FriendCount = m_Indexer.getComponent<UILabel>("FriendCount");
			m_StaminaParent = m_Indexer.getGameObject("StaminaParent");
			
			ShowInit();
				
			// ApplyParam and UpdateFriendCount run only after the indexer lookups above, because
			// they use the bound controls.
			ApplyParam();
			UpdateFriendCount();
		}

		// 歩き後リロード
		public void reload()
		{
			ApplyParam();
			UpdateFriendCount();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if (!IsInitialize) {
				return;
			}

			if(!IsPlaying)
			{
				CheckButton();
				// When the player's kunoichi is unchanged, this calls cure every idle frame.
				UpdateKunoichi();
				m_PressCurrentKunoichi = false;
				if(m_CurrentKunoichi.State == eBtnState.Release)
				{
					m_PressCurrentKunoichi = true;
					m_CueName = "kunoichi_kyara_0007_R";
					PlayVoice();
				}
				
				// A finished voice is handed back to automatic cleanup, and the reference is
				// dropped.
				if(m_Voice != null && m_Voice.source.status == CriAtomSource.Status.PlayEnd)
				{
					m_Voice.AutoDestroy = true;
					m_Voice = null;
				}
			}
		}

		#endregion
		#region プレファブ作成
		public IEnumerator Create()
		{
			this.m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge(this.ParentScene);
			// The gauge is created first, but it can only be reparented once the home prefab
			// exists.
			yield return cGameManager.StartCoroutine(this.m_UIStaminaGauge.Create(true, false, eLayer.UI_Over));

			cResourceManager resourceManager = this.ParentScene.ResourceManager;

			cAssetBundle assetBundlePrefabHome2D = resourceManager.LoadDirectory("UI/Home");
			while(assetBundlePrefabHome2D.IsLoading)
			{
				yield return null;
			}

			//非同期読み込みを指定
			assetBundlePrefabHome2D.LoadAssetAsync(new string[]
			    {
				"UIHome2D",
				"UIBanner",  		// バナー表示に使用
				"UIBannerItem",		// 同上
				}
			);

			//ロード完了を待って処理
			while(assetBundlePrefabHome2D.IsLoadingAssets)
			{
				yield return null;
			}

			// バナー表示
			cManagementData m_mngd = GameManager.ParamManager.ManagementData;
			// The banner exists only when campaign information is present and not empty; otherwise
			// m_Banner stays null.
			if (m_mngd.CampaignInfomation != null && m_mngd.CampaignInfomation.Count > 0) {
				this.m_Banner = new cPrefabControllerHomeUIBanner(this.ParentScene);
				yield return cGameManager.StartCoroutine(this.m_Banner.Create(assetBundlePrefabHome2D));
			}

			resourceManager.InstantiatePrefabUI(assetBundlePrefabHome2D.GetObjectFromName("UIHome2D"),this,eLayer.UI_Over);
			assetBundlePrefabHome2D.Unload(false);

			AddChildPrefabController(this.m_UIStaminaGauge);
			// This relies on m_StaminaParent, which is filled in Awake.
			this.m_UIStaminaGauge.Object.transform.parent = this.m_StaminaParent.transform;
			this.m_UIStaminaGauge.Object.transform.localPosition =	UnityEngine.Vector3.zero;
		}	
		#endregion	

		// リストの値を設定
		public void ApplyParam()
		{
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			cPlayer player = paramManager.Player;
			
			// 名前
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Name",
			delegate(UILabel cmp){
				cmp.text = player.Name;

			});
			
			// レベル
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Level",
			delegate(UILabel cmp){
				cmp.text = player.Level.ToString();
				
			});

			// マネー
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"MoneyA",
			delegate(UILabel cmp){
				cmp.text = player.Money.ToString();
				
			});
			
			// ジェム
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"MoneyB",
			delegate(UILabel cmp){
				cmp.text = player.Gem.ToString();
				
			});
			
			// ライフ
			cUtility.searchIndexAndSetupComponent<cMbUIParallelogramSprite>(m_Indexer,"ExpGauge",
			delegate(cMbUIParallelogramSprite sprite){
				sprite.power = player.ExpRatio;
			});
			
			/// クノイチ表示
			cGameManager.StartCoroutine(SetKunoichi(player.Kunoichi));
		}
		
		void UpdateKunoichi()
		{	
			cGameParamManager gpm = cGameManager.GetInstance().ParamManager;
			cPlayer 		currentPlayer = gpm.Player;
		
			if(m_Kunoichi != currentPlayer.Kunoichi)
			{
				// クノイチ表示変えよう
				cGameManager.StartCoroutine(SetKunoichi(currentPlayer.Kunoichi));
			}
			else
			{
				// 回復
				m_Kunoichi.cure();
			}
		}
		
		public IEnumerator SetKunoichi(cKunoichi kuno)
		{
			// The atlas loads only for a different kunoichi, and only when no other load is
			// running. UpdateKunoichi calls made during a load are ignored and retried on later
			// frames.
			if(kuno != m_Kunoichi && m_LoadingKunoichi == null)
			{
				m_LoadingKunoichi = kuno;
				yield return cGameManager.StartCoroutine(kuno.loadMarkAtlas());
				m_LoadingKunoichi = null;
				
				// The previous kunoichi's mark atlas is released only after the new one has
				// loaded.
				ReleaseMark();
				m_Kunoichi = kuno;

				// 声
				StopVoice();
				
				// ゲージ情報
				m_KunoichiLife.Kunoichi = m_Kunoichi;
			}
		}
		
		private void ReleaseMark()
		{
			if(m_Kunoichi != null)
			{
				m_Kunoichi.releaseMarkAtlas();
				m_Kunoichi = null;
			}
		}
		
		#region 削除
		// 削除
		public override void OnDestroy ()
		{
			// バナー表示
			if(this.m_Banner != null)
			{
				this.m_Banner.Destroy(true);
			}

			ReleaseMark();
			StopVoice();
			// The sheet released is the one named by the last cue set in m_CueName.
			SoundManager.ReleaseCueSheet(this.m_CueName);
		}
		#endregion
		
		// 件数しょり
		void UpdateCount(int count, string objStr)
		{
			// ゼロ
			if(count == 0)
			{
				UnityEngine.GameObject obj = m_Indexer.getGameObject(objStr+"Fram");
				CSTransform.SetSafeActive(obj,false);
				
				// おわり
				return;
			}
			
			// 表示
			string spr_path = "st_badge0";
			UISprite spr = m_Indexer.getComponent<UISprite>(objStr+"Fram");
			// For counts of 10 or more the badge uses st_badge03, and for smaller counts
			// st_badge02. The sprite is then resized to the atlas entry's size. A count of 0 hides
			// the frame instead.
			if(count >=10 )
			{
				// 2ke
				spr.spriteName = spr_path + 3;
				UISpriteData dat = spr.GetAtlasSprite();
				spr.width	 = dat.width;
				spr.height = dat.height;
			}
			else
			{
				// 1keta
				spr.spriteName = spr_path + 2;
				UISpriteData dat = spr.GetAtlasSprite();
				spr.width  = dat.width;
				spr.height = dat.height;
			}
			
			// 値の設定
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,objStr+"",
			delegate(UILabel text) {
				text.text = count.ToString();
			});
			
		}
		
		public static string getTimeSignalVoice()
		{
			cGameManager 	mg = cGameManager.GetInstance();
			cGameServer		gs = mg.ParamManager.GameServer;
			cTime			ct = gs.Time;
			
			// For example, hour 9 gives the morning cue and hour 15 the afternoon cue. Hours 19–23
			// give the evening cue, and hours 0–6 fall through to the last cue.
			if(7 <= ct.Hour && ct.Hour <12)
			{
				return "kunoichi_kyara_0003";
			}
			else if(12<= ct.Hour && ct.Hour<19)
			{
				return "kunoichi_kyara_0004";
			}
			else if(19<= ct.Hour && ct.Hour<24)
			{
				return "kunoichi_kyara_0005";
			}
			
			return "kunoichi_kyara_0006";
		}
		
		// タイムサインのボイス再生
		public void PlayTimeSignalVoice()
		{
			string selecter = Selecter;
			string selecterLabel = SelecterLabel;

			// 疲れてる
			if(m_Kunoichi.Tired)
			{
				m_CueName = "kunoichi_kyara_0043";
			}			
			// いしき
			else if (m_Kunoichi.LifeRate < 0.25f)
			{
				m_CueName = "kunoichi_kyara_0042";
			}
			// たんじゅん
			else
			{
				m_CueName = getTimeSignalVoice();
				// Only the time-of-day voice can use a skin-specific selector.
				cSkinData.cKunoichiVoiceSkinData skinData = this.ParamManager.GetKunoichiVoiceSkinDataFromTime("HomeVoice", this.m_Kunoichi.ID);
				if (skinData != null) {
					selecter = skinData.Selecter;
					selecterLabel = skinData.SelecterLabel;
				}
			}
			PlayVoice(selecter, selecterLabel);
		}
		
		// 回復しきった時のボイス
		public void PlayCureMAXVoice()
		{
			m_CueName = "kunoichi_kyara_0041";
			PlayVoice();
		}
		
		public void PlayVoice(string selecter = "", string selecterLabel = "")
		{
			// 前回分
			if(m_Voice != null)
			{
				m_Voice.AutoDestroy = true;
				// The previous voice is cut immediately so that only one voice is held.
				m_Voice.StopImmediate();
				m_Voice = null;
			}

			m_Voice = this.SoundManager.PlayVoice(this.m_CueName, false, selecter, selecterLabel);
			if(m_Voice != null)
			{
				m_Voice.AutoDestroy = false;
			}
		}
		
		public void StopVoice()
		{
			if(m_Voice != null)
			{
				m_Voice.AutoDestroy = true;
				// The fading voice stays in m_Voice until Update sees PlayEnd or the next
				// PlayVoice replaces it.
				m_Voice.StopFade();
			}
		}
		
		public bool IsDestoryVoice()
		{
			// This returns true whenever a voice handle is still held, including one that is
			// fading.
			if(m_Voice != null)
			{
				return true;
			}
			
			return false;
		}

		#region 生成時、隠蔽時アニメーション処理
		/// <summary>
		/// イン、アウトのTweenアニメーション再生
		/// </summary>
		public IEnumerator InOutAnim(int tweenGroup, float delaytime = 0.0f)
		{
			if (delaytime > 0.0f) {
				yield return new UnityEngine.WaitForSeconds(delaytime);
			}
			
			this.m_Anim.Play(tweenGroup, null);
			
			// The coroutine ends only after the tween group finishes.
			while (this.m_Anim.IsPlaying)
				yield return null;
		}
		#endregion

		#region 上に乗る、乗っているアニメーション処理

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="delay">ディレイ指定。</param>
		public override void Show(float delay = 0f)
		{
			base.Show(delay);

			// バナー表示
			if(this.m_Banner != null && this.m_Banner.BannersCount > 0)
			{
				this.m_Banner.StartDownloadBanners();
				this.m_Banner.Show(delay);
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		/// <param name="delay">ディレイ指定。</param>
		public override void Hide(float delay = 0f)
		{
			base.Hide(delay);

			// バナー非表示
			if(this.m_Banner != null && this.m_Banner.BannersCount > 0)
			{
				this.m_Banner.Hide(delay);
			}
		}
			
		#endregion
		
		public void disableButton() {
			m_ButtonOption.Mode = eBtnInputMode.Disable;
			m_CurrentKunoichi.Mode = eBtnInputMode.Disable;
		}
		public void enableButton() {
			m_ButtonOption.Mode = eBtnInputMode.Enable;
			m_CurrentKunoichi.Mode = eBtnInputMode.Enable;
		}
	}
}
