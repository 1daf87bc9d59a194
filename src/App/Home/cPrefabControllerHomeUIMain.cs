/*
 * Controls the home main screen: it loads a prefab chosen by the time-based UI skin, caches its
 * buttons and badges in Awake, and fills the present, info, mission and campaign displays. Press
 * properties read each button's current state directly, so they are true only while that state is
 * Release. The owning scene calls reload to refresh the badges and polls Exit, which the back
 * button sets in Update. InOutBG plays a tween group and waits for it to end.
 */
namespace Samurai.App.Home {
using System.Collections;
using UnityEngine;

public class cPrefabControllerHomeUIMain : aPrefabController
{
	private Samurai.UI.cMbUIControlButton	m_ButtonShop;
	private Samurai.UI.cMbUIControlButton	m_ButtonPresent;
	private Samurai.UI.cMbUIControlButton	m_ButtonInfo;
	private Samurai.UI.cMbUIControlButton	m_ButtonMenu;
	private Samurai.UI.cMbUIControlButton	m_MissionButton;
	private Samurai.UI.cMbUIControlButton	m_ButtonDebug;

	private GameObject	m_Letter;
	private UISprite	m_PresentBadge;
	private UILabel		m_PresentCount;

	private GameObject	m_KomainuPos;

	private UISprite	m_InfoBadge;
	private UILabel		m_InfoCount;

	private UISprite	m_MissionBadge;
	private UILabel		m_MissionCount;

	private GameObject	m_ShopCampaign;
	
	private			bool	m_Exit;

	//------------------------------------------------
	public cPrefabControllerHomeUIMain(aSceneController parentScene) : base(parentScene)
	{
	}

	// お知らせボタンの状態。
	public bool PressInfo
	{
		get { return m_ButtonInfo.State == eBtnState.Release; }
	}

	// ショップのボタン状態。true:押されたてるよ 
	public bool PressShop
	{
		get { return m_ButtonShop.State == eBtnState.Release; }
	}

	// プレゼントのボタン状態。true:押されたてるよ 
	public bool PressPresent
	{
		get { return m_ButtonPresent.State == eBtnState.Release; }
	}

	// メニューボタンのボタン状態。true:押されたてるよ 
	public bool PressMenu
	{
		get { return m_ButtonMenu.State == eBtnState.Release; }
	}
	// ミッションボタンのボタン状態。true:押されたてるよ 
	public bool PressMission
	{
		get { return m_MissionButton.State == eBtnState.Release; }
	}

	// デバッグメニューボタンのボタン状態。true:押されたてるよ 
	public bool PressDebug
	{
		get { return m_ButtonDebug.State == eBtnState.Release; }
	}
	
	public GameObject GetKomainuArea()
	{
		return m_KomainuPos;
	}
	
	public void SetEnableMenuButton(bool enable)
	{
		m_ButtonMenu.button.isEnabled = enable;
	}

	//----------------------------------
	// メンバ関数
	//----------------------------------

	// プレゼントの数表示
	private	void UpdatePresentCount()
	{
		// With no presents the whole letter group is hidden; otherwise a count under 10 uses
		// "st_badge02" and 10 or more uses "st_badge03", resized by MakePixelPerfect to fit the
		// sprite.
		int	cnt = GameManager.ParamManager.Player.PresentCount;
		if(cnt == 0) {
			CSTransform.SetSafeActive(m_Letter.gameObject, false);
			return;
		}
		CSTransform.SetSafeActive(m_Letter.gameObject, true);
		m_PresentCount.text	= cnt.ToString();
		m_PresentBadge.spriteName	= (cnt < 10) ? "st_badge02" : "st_badge03";
		m_PresentBadge.MakePixelPerfect();
	}

	public void UpdateInfoCount()
	{
		// The badge is hidden first so it stays hidden on every early return.
		CSTransform.SetSafeActive(m_InfoBadge.gameObject, false);

		// A newest ID of 0 means no information exists, so no badge is shown.
		if( GameManager.ParamManager.InfomationNewestID == 0 )
			return;

		// The stored last-read ID is only read here; the badge stays until something else writes
		// "OFFICIAL_INFO_NEWEST_ID" to match the newest ID.
		int	readID = PlayerPrefs.GetInt("OFFICIAL_INFO_NEWEST_ID", 0);
		int newestID = GameManager.ParamManager.InfomationNewestID;

		if(readID != newestID)
		{
			CSTransform.SetSafeActive(m_InfoBadge.gameObject, true);
			m_InfoBadge.spriteName		= "st_badge03";
			m_InfoBadge.MakePixelPerfect();
			m_InfoCount.text = "New";
		}
	}

	public void UpdateMissionCount()
	{
		Samurai.App.Common.cMission			mission = GameManager.ParamManager.Mission;
		// Adds the claimable counts of the three categories; 3 + 0 + 8 = 11 gives the wider
		// "st_badge03".
		int	cnt = mission.GetCanAcquisitionCount( Samurai.App.Common.eMissionCategory.Daily );
		cnt	+= mission.GetCanAcquisitionCount( Samurai.App.Common.eMissionCategory.Event );
		cnt	+= mission.GetCanAcquisitionCount( Samurai.App.Common.eMissionCategory.Game );

		if(cnt == 0)
		{
			CSTransform.SetSafeActive(m_MissionBadge.gameObject, false);
		}
		else
		{
			CSTransform.SetSafeActive(m_MissionBadge.gameObject, true);
			m_MissionBadge.spriteName		= (cnt < 10) ? "st_badge02" : "st_badge03";
			m_MissionBadge.MakePixelPerfect();

			m_MissionCount.text = cnt.ToString();
		}
	}

	//----------------------------------------------------------------------------
	// 基底クラスから呼ばれるコールバック
	//----------------------------------------------------------------------------

	//!初期化処理（各ボタン取得）
	public override void Awake()
	{
		Samurai.UI.cMbUIControlIndexer ci = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_ButtonShop = ci.getComponent<Samurai.UI.cMbUIControlButton>("ShopButton");
		m_ButtonPresent = ci.getComponent<Samurai.UI.cMbUIControlButton>("PresentButton");
		m_ButtonInfo = ci.getComponent<Samurai.UI.cMbUIControlButton>("InfoButton");
		m_ButtonMenu = ci.getComponent<Samurai.UI.cMbUIControlButton>("MenuButton");
		m_MissionButton = ci.getComponent<Samurai.UI.cMbUIControlButton>("Mission");
		m_ButtonDebug = ci.getComponent<Samurai.UI.cMbUIControlButton>("DebugButton");

		m_Letter = ci.getGameObject("Letter");
		m_PresentBadge = ci.getComponent<UISprite>("Badge");
		m_PresentCount = ci.getComponent<UILabel>("LetterCount");

		m_KomainuPos = ci.getGameObject("KomainuPos");

		m_InfoBadge = ci.getComponent<UISprite>("InfoBadge");
		m_InfoCount = ci.getComponent<UILabel>("InfoCount");

		m_MissionBadge = ci.getComponent<UISprite>("MissionBadge");
		m_MissionCount = ci.getComponent<UILabel>("MissionCount");
		
		m_ShopCampaign = ci.getGameObject("ShopCampaign");
		
		UpdatePresentCount();
		UpdateInfoCount();
		UpdateMissionCount();
		// Runs only from Awake; reload does not refresh the campaign marker.
		UpdateGemCampaignDisp();

		ShowInit();
	}
	
	//----------------------------------
	public void reload()
	{
		UpdatePresentCount();
		UpdateInfoCount();
		UpdateMissionCount();
	}

	//----------------------------------
	public void UpdateGemCampaignDisp()
	{
		// The campaign object may be absent from some prefabs, so a missing one is skipped rather
		// than toggled.
		if( m_ShopCampaign == null )
		{
			return;
		}
		CSTransform.SetSafeActive( m_ShopCampaign, ParamManager.IsOpenGemBuyCampain() );
	}
	
	
	public override void Start()
	{
		InitializeEnd();
	}

	public override void Update()
	{
		if (!IsInitialize)
		{
			return;
		}
		
		if (IsPlaying)
		{
			return;
		}

		// Exit is latched here and is never cleared by this class.
		if (BackButton)
		{
			// 戻るボタンでゲーム終了確認
			Exit = true;
		}
	}

	public IEnumerator Create()
	{
		cResourceManager	rm = ParentScene.ResourceManager;
		Samurai.App.Common.cSkinData.cUISkinData skin = ParamManager.GetUISkinDataFromTime("UIMain");
		// Uses the skin's prefab when one applies to the current time, otherwise the default main
		// screen prefab.
		cAssetBundle ab = rm.Load(skin != null ? skin.PrefabPath : "UI/Home/UIMain");
		while (ab.IsLoading) {yield return null;}
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
		ab.Unload();
	}
	
	//! メイン画面を抜けた
	public bool Exit
	{
		get { return m_Exit; }
		set { m_Exit = value; }
	}
	
	public IEnumerator InOutBG(int tweenGroup)
	{
		Samurai.UI.cMbUIInOutAnimationTween	outAnim = Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();
		// The tween group decides which in or out animation plays; the coroutine ends when the
		// tween stops playing.
		outAnim.Play(tweenGroup);
		while(outAnim.IsPlaying)
		{
			yield return null;
		}
	}
}

} // namespace Samurai.App.Home
