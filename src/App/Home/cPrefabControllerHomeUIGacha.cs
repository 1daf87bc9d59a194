/*
 * Builds and runs the gacha screen of the home scene. Create loads the child prefabs and sorts the
 * server's gacha list into samurai, weapon and point tabs plus a separate ticket list. Awake then
 * wires the indexed UI objects. Execute fades in and runs ExecSequence, or ExecFirstSequence
 * during the first tutorial; either is a loop that dispatches on m_Phase until it becomes Exit.
 * Each frame, Update polls buttons, which sets m_Phase. It also spins the showcase 3D actor and
 * runs the timers that cycle the featured CM panel. After a confirmed draw, the server results are
 * copied into the parent scene and the demo data pool, and the caller reads DemoName and CutName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.Sound;
using Samurai.ThreeD;
using Samurai.Network;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.App.Home.MyPageStore;
using System.Linq;

namespace Samurai.App.Home {
	public partial class cPrefabControllerHomeUIGacha : aPrefabController {
		/// <summary>
		/// Cache key for the set of gacha IDs already listed once. SaveNew writes the set as
		/// comma-separated text under this key and LoadNew reads it back.
		/// </summary>
		private const string GACHA_BANNER_NEW_KEY_NAME = "GachaBannerNewDataKey";

		#region Construct
		/// <summary>
		/// Bit flags. Both is Single | Continuity, which is 3.
		/// </summary>
		private enum eFlgBtn {
			None= 0,
			Single= 1,
			Continuity= 2,
			Both = Single | Continuity,	
		}

		
		/// <summary>
		/// Each value indexes m_Obj and m_tblname, so this order must match the name table in the
		/// constructor. None has no object and Max gives the array size.
		/// </summary>
		enum eObj {
			None,
			Menu,
			StoneCount,
			PointCount,
			CmSamurai,
			CmFig,
			CmFigShadow,
			CmNameTitle,
			CmNameTxt,
			CmElement,
			CmCircle,
			CmAppeal,
			AppealImage,
			Max,
		}
		
		/// <summary>
		/// The value of m_Phase picks what the sequence loops do on their next pass. None means
		/// idle and waiting for input that checkButton turns into a phase; Exit ends the loop.
		/// </summary>
		public enum ePhase {
			None = 0,
			Init,
			Update,
			Exe01,
			Exe10,
			Menu,
			Exit,
			BannerSelect,
			Confirm01,
			Confirm10,
			Result,
			Gem,
			Detail,
			Ticket,
			Max
		}

		/// <summary>
		/// Indexer names indexed by eObj. Entry 0 is null because eObj.None has no object, and
		/// Awake starts its lookups at 1.
		/// </summary>
		private string[] m_tblname;

		private const int CellHeight = 100;
		private const float ScrollDelta = 0.5f;
		/// <summary>
		/// Seconds between automatic CM changes. Update also uses it as the time the actor takes
		/// for one full turn.
		/// </summary>
		private const float CMTime = 10.0f;
		private const float CMTimeMin = 1.0f;
		private const float FadeCont = 5.0f;
		/// <summary>
		/// Per-frame step of m_FadeValue, so a fade from 0 to 1 takes five frames.
		/// </summary>
		private const float DFade = 0.2f;
		private const int MaxTab = 3;
		/// <summary>
		/// Default number of draws in a multi draw. For point gachas, PhaseExecGacha also uses it
		/// as the threshold for sending one serial request.
		/// </summary>
		private const int MaxGachaPlay = 10;
		
		private enum eTabType
		{
			Samurai,
			Weapon,
			Point,
		}
		/// <summary>
		/// Rows follow eTabType order. Column 0 is the selected sprite and column 1 the unselected
		/// one.
		/// </summary>
		private readonly string[,] m_TabButtonSpriteName =
		{
			{ "tab_samurai_on", "tab_samurai_off" },
			{ "tab_weapon_on", "tab_weapon_off" },
			{ "tab_point_on", "tab_point_off" },
		};
		
		/// <summary>
		/// Always one of the lists held in m_GachaDatas, assigned by reference and never copied.
		/// Clearing or refilling that tab list changes what this field sees.
		/// </summary>
		private List<cGachaOperationData.cGachaListData> m_GachaListData;
		/// <summary>
		/// Gachas whose bet is a ticket. They are offered through the ticket dialog rather than a
		/// tab.
		/// </summary>
		private List<cGachaOperationData.cGachaListData> m_GachaTicketListData = new List<cGachaOperationData.cGachaListData>();
		private Dictionary<eTabType, List<cGachaOperationData.cGachaListData>> m_GachaDatas = new Dictionary<eTabType, List<cGachaOperationData.cGachaListData>>()
		{
			{ eTabType.Samurai, new List<cGachaOperationData.cGachaListData>() },
			{ eTabType.Weapon, new List<cGachaOperationData.cGachaListData>() },
			{ eTabType.Point, new List<cGachaOperationData.cGachaListData>() },
		};
		
		/// <summary>
		/// The explicit cast requires the parent to be a cSceneControllerHomeGacha; any other scene
		/// type throws here.
		/// </summary>
		public cPrefabControllerHomeUIGacha(aSceneController parentScene)
			: base(parentScene) {
			m_PM = cGameManager.GetInstance().ParamManager;
			m_Env = m_PM.UIEnvironmentTable.get(eUIEnvironment.P06_Gacha_RareUnitGacha);
			m_ParentScene = (cSceneControllerHomeGacha) ParentScene;
			
			m_tblname = new string[] {
				null,
				"Menu",
				"StoneCount",
				"PointCount",
				"CmSamurai",
				"CmFig",
				"CmFigShadow",
				"CmNameTitle",
				"CmNameTxt",
				"CmElement",
				"CmCircle",
				"CmAppeal",
				"AppealImage",
			};
		}

		#endregion

		#region Fields
		private cPrefabControllerHomeUIGachaFront m_Front;
		private cPrefabControllerEmpty m_Back;
		private cPrefabControllerHomeUIGachaDialog m_Dialog;

		/// <summary>
		/// Filled in Awake from the indexer using the names in m_tblname.
		/// </summary>
		private GameObject[] m_Obj = new GameObject[(int) eObj.Max];

		/// <summary>
		/// Replaced in Awake by the CmFig sprite's height, then used as the fixed display height of
		/// samurai figures.
		/// </summary>
		private int m_CmHeight = 512;

		private cMbUICommonRarity m_Rarity;
		private cGachaOperationData.cGachaCM m_Cm;
		private cGachaOperationData.cGachaCM m_NextCm;
		private cGameParamManager m_PM;
		private ePhase m_Phase;
		private float m_Rot = 0.0f;

		/// <summary>
		/// Selected banner index within the current tab. It can reach or pass the list count, so
		/// readers take it modulo the count.
		/// </summary>
		private int m_ModeIndex = -1;
		/// <summary>
		/// Last index that PhaseSelect or setSelect handled. Setting it to -1 makes the next
		/// PhaseSelect rebuild the CM even for the same banner.
		/// </summary>
		private int m_ModeIndexOld = -2;
		/// <summary>
		/// Index of the banner being drawn, or -1 when no draw is pending.
		/// </summary>
		private int m_ExecuteIndex = -1;
		
		/// <summary>
		/// Number of items the pending draw yields; 0 means the draw is cancelled.
		/// </summary>
		private int m_GetCount;
		private int m_CostA;
		private int m_CostB;

		/// <summary>
		/// Counts down to the next automatic CM change. m_TimerHalf runs a second, five-second
		/// countdown beside it.
		/// </summary>
		private float m_Timer = CMTime;
		private float m_TimerHalf = 5.0f;
		private bool m_FadeIn;
		/// <summary>
		/// True after a CM change until SwitchWeaponStatus has flipped the weapon panel once.
		/// </summary>
		private bool m_Change = true;
		/// <summary>
		/// Off until Execute finishes its intro, so the CM timers in Update do not run before the
		/// first selection.
		/// </summary>
		private bool m_EnableChangeCM;

		/// <summary>
		/// IDs of gachas seen in earlier listings. It is created and loaded from the cache on the
		/// first non-tutorial getGachaInfo.
		/// </summary>
		private HashSet<int> m_NewTable;

		/// <summary>
		/// Current alpha of the CM figure and appeal image, kept between 0 and 1 by updateFade.
		/// </summary>
		private float m_FadeValue = 0;
		private cUIEnvironment m_Env;
		private cMbActorControllerCommonSamurai m_SamuraiActor = null;
		private aMbActorControllerCommonWeapon m_WeaponActor = null;
		/// <summary>
		/// LoadSamuraiActor and LoadWeaponActor set this flag while loading. ReleaseActor checks it
		/// and, while it is set, only records m_actorReqRelease.
		/// </summary>
		private bool m_actorLoading = false;
		private bool m_actorReqRelease = false;

		private static readonly Vector3 ActorCameraPosition = new Vector3(0f, 0.5f, 2.7f);
		private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
		private static readonly Vector3 ActorLightPosition = new Vector3(0.5f, 1.5f, 2f);
		private static readonly Vector3 SamuraiActorPosition = new Vector3(0.25f, 0f, 0f);
		private const float ActorCameraFieldOfView = 45f;
		private const float ActorCameraNearClip = 0.3f;
		private const float ActorCameraFarClip = 400f;
		
		private uint m_FirstTutorialSamurai = 0;

		private UIAtlas m_CmAtlas;
		private cUIAtlas m_CmMaskAtlas;
		private bool m_CmAppealImageEnable;
		private string m_CmAppealImageName;

		private Texture m_CharaMask;

		/// <summary>
		/// Set during the server call so a second draw request in the meantime is dropped.
		/// </summary>
		private bool m_ExecGacha;
		
		/// <summary>
		/// Results of the last server draw: normal items, set items and bonus items.
		/// </summary>
		private cItemParam[] m_resultsNormal;
		private cItemParam[] m_resultsSet;
		private cItemParam[] m_resultsBonus;

		private string m_DemoName;
		private string m_CutName;
		private cSceneControllerHomeGacha m_ParentScene;

		private const int CmWeaponSize = 358;
		private const float WeaponActorX = 0.25f;
		private const float WeaponActorY1 = 0.6f;
		private const float WeaponActorY2 = 0.45f;
		private const float WeaponActorY3 = 0.3f;
		private const float WeaponActorAngle = 210f;
		private const float WeaponActorScale1 = 0.8f;
		private const float WeaponActorScale2 = 1.2f;
		private const float WeaponActorScale3 = 2f;

		private UIWidget m_CmSamuraiFig;
		private UIWidget m_CmAppealFig;
		/// <summary>
		/// Rest offset of the figure shadow, captured in Awake. updateFade scales it by the fade
		/// value.
		/// </summary>
		private Vector3 m_CmShadowPos;

		/// <summary>
		/// True when the pending draw is a single pull. It chooses between the single and
		/// continuity parameters and the demo variant.
		/// </summary>
		private bool m_SingleGacha;
		/// <summary>
		/// Set when a chosen gacha is out of service, so the screen exits and the owner can enter
		/// again.
		/// </summary>
		private bool m_ReEnter;
	

		private GameObject m_TopRoot, m_CntRoot, m_BtmRoot;

		private GameObject m_TicketNotification;

		private cMbUIControlButton[] m_TabButton = new cMbUIControlButton[MaxTab];
		private UISprite[] m_TabButtonSprite = new UISprite[MaxTab];
		private GameObject[] m_TabNew = new GameObject[MaxTab];
		/// <summary>
		/// Tab pressed this frame, or -1 when no tab switch is pending.
		/// </summary>
		private int m_TabButtonIndex = -1;

		private cMbUIControlButton m_TicketButton;

		private Camera m_ActorDetailCamera;
		
		/// <summary>
		/// Set after a successful ticket draw, so the Result phase reopens the ticket dialog once
		/// the results have been shown.
		/// </summary>
		private bool m_IsStartTicket = false;

		/// <summary>
		/// Has side effects beyond the check. During the first tutorial it stores the tutorial
		/// samurai, and if that is 0 it force-finishes the tutorial. It still returns true for that
		/// call.
		/// </summary>
		private bool IsTutorial()
		{
			var isTutorial = false;
			var tutorialTable = GameManager.ParamManager.TutorialTable;
			if(tutorialTable.IsPlayingFirstTutorial)
			{
				m_FirstTutorialSamurai = tutorialTable.getFirstTutorialSamurai();
				if( 0 == m_FirstTutorialSamurai )
				{
					tutorialTable.finishFirstTutorialForce();
				}
				isTutorial = true;
			}
			return isTutorial;
		}

		/// <summary>
		/// Order matters here: the 3D layer first, then the wait for operation data, then
		/// getGachaInfo, which must fill m_GachaListData before the front is built from it. Each
		/// bundle is unloaded with false after its prefab is instantiated. Front and background
		/// become children, while the dialog is kept apart and destroyed in OnDestroy.
		/// </summary>
		public IEnumerator Create()
		{
			bool isTutorial = IsTutorial();

			yield return cGameManager.StartCoroutine( InitializeLayer() );

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;

			// Polls once per frame until the parent scene reports the gacha data loaded.
			while( !m_ParentScene.GachaOperationData.LoadOk )
			{
				yield return null;
			}

			getGachaInfo( isTutorial );
			
			m_Front = new cPrefabControllerHomeUIGachaFront( ParentScene, this );
			yield return cGameManager.StartCoroutine( m_Front.Create(m_GachaListData) );

			m_Back = new cPrefabControllerEmpty(ParentScene);
			ab = rm.Load("UI/Home/UIGachaBG",false);
			while(ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, m_Back, eLayer.UI, string.Empty);
			ab.Unload(false);

			m_Dialog = new cPrefabControllerHomeUIGachaDialog(ParentScene);
			ab = rm.Load("UI/Home/UIGachaDialog",false);
			while(ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, m_Dialog, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			ab = rm.Load("UI/Home/UIGacha", false);
			
			while(ab.IsLoading)
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			
			AddChildPrefabController(m_Front);
			AddChildPrefabController(m_Back);

			// Blanks the name label and rarity so nothing stale shows before the first CM is
			// selected.
			ClearCMText();
		}

		/// <summary>
		/// Clearing every tab list also empties m_GachaListData, because that field refers to one
		/// of them, so getGachaInfo refills the current tab in place. The front is then rebuilt
		/// from the new list and the new markers are refreshed.
		/// </summary>
		public IEnumerator reload() {
			bool isTutorial = IsTutorial();
			foreach (KeyValuePair<eTabType, List<cGachaOperationData.cGachaListData>> pair in m_GachaDatas) {
				pair.Value.Clear();
			}
			
			this.getGachaInfo( isTutorial );
			
			this.RemoveChildPrefabController(m_Front);
			m_Front.Destroy(false);
			m_Front = new cPrefabControllerHomeUIGachaFront( ParentScene, this );
			yield return cGameManager.StartCoroutine( m_Front.Create(m_GachaListData) );

			this.AddChildPrefabController(m_Front);
			m_Front.Show(0f);
			
			for (int i = 0; i < MaxTab; ++i) {
				CSTransform.SetSafeActive(m_TabNew[i], m_GachaDatas[(eTabType)i].Any(v => v.IsNew));
			}

			CSTransform.SetSafeActive(m_TicketNotification, m_GachaTicketListData.Count > 0);
			
			// Hides any showcase actor and clears the demo names so a previous draw's demo is not
			// reported again.
			ShowActor(false);
			m_DemoName = null;
			m_CutName = null;
		}

		/// <summary>
		/// Banners and the CM are released before their owners are destroyed.
		/// </summary>
		public override void OnDestroy() {
			m_Front.ReleaseBanner();
			ReleaseCM();
			m_Dialog.Destroy(true);
			m_Back.Destroy(true);
			m_Front.Destroy(true);
			base.OnDestroy();
		}

		public override void Awake() {
			m_PM = cGameManager.GetInstance().ParamManager;
			m_Phase = ePhase.Init;
			
			cMbUIControlIndexer ind = Object.GetComponent<cMbUIControlIndexer>();
			// Starts at 1 to skip eObj.None, whose name entry is null.
			for (var i = 1; i < (int) eObj.Max; i++) {
				this.m_Obj[i] = ind.getGameObject(m_tblname[i]);
			}
			// The prefab's figure height becomes the fixed height SetSamuraiInfo uses.
			m_CmHeight = GetSprite(eObj.CmFig).height;
			CSTransform.SetSafeActive(m_Obj[(int) eObj.CmSamurai],true);
			m_CmSamuraiFig = m_Obj[(int)eObj.CmSamurai].GetComponent<UIWidget>();
			// Both figures start fully transparent so the first FadeIn begins from invisible.
			m_CmSamuraiFig.alpha = 0.0f;
			m_CmAppealFig = m_Obj[(int)eObj.CmAppeal].GetComponent<UIWidget>();
			m_CmAppealFig.alpha = 0.0f;
			CSTransform.SetSafeActive(m_Obj[(int)eObj.CmAppeal],false);
			// Captured before updateFade starts overwriting the shadow's local position.
			m_CmShadowPos = m_Obj[(int)eObj.CmFigShadow].gameObject.transform.localPosition;

			this.m_Rarity = ind.getComponent<cMbUICommonRarity>("Rarity");

			m_TopRoot = ind.getGameObject("TopRoot");
			m_CntRoot = ind.getGameObject("CntRoot");
			m_BtmRoot = ind.getGameObject("BtmRoot");

			m_CharaMask = ind.getComponent<UI2DSprite>("CmMaskImage").sprite2D.texture;

			for (int i = 0; i < MaxTab; i++)
			{
				// The format pads i + 1 to two digits, so i = 0 looks up "TabBtn01" and i = 2
				// looks up "TabBtn03".
				m_TabButton[i] = ind.getComponent<cMbUIControlButton>(string.Format("TabBtn{0:D2}", i + 1));
				m_TabButtonSprite[i] = ind.getComponent<UISprite>(string.Format("TabBtnSprite{0:D2}", i + 1));
				m_TabNew[i] = ind.getGameObject(string.Format("TabNew{0:D2}", i + 1));
				// Shows a tab's new marker when any entry in that tab is flagged new.
				CSTransform.SetSafeActive(m_TabNew[i], m_GachaDatas[(eTabType)i].Any(v => v.IsNew));
			}
			// Index -1 in the tutorial leaves every tab unselected with its collider off.
			// Otherwise the Samurai tab, index 0, is selected.
			TabButtonUpdate(!IsTutorial() ? 0 : -1);
			
			m_TicketButton = ind.getComponent<cMbUIControlButton>("TicketGacha");
			// The ticket entry is hidden during the first tutorial.
			if (IsTutorial())
			{
				GameObject ticketButtonObj = ind.getGameObject("TicketGachaObj");
				CSTransform.SetSafeActive(ticketButtonObj, false);
			}

			m_TicketNotification = ind.getGameObject("TicketNotification");
			CSTransform.SetSafeActive(m_TicketNotification, m_GachaTicketListData.Count > 0);
			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		/// <summary>
		/// Returns early until initialization ends or while a show or hide transition is playing.
		/// </summary>
		public override void Update() {
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}
			checkButton();

			m_Front.checkArrow(m_ModeIndex);

			if (m_SamuraiActor != null)
			{
				// m_Rot is this frame's increment, not an accumulated angle. At 60 fps deltaTime
				// is about 0.0167, giving about 0.6 degrees, so one full turn takes CMTime
				// seconds.
				m_Rot = Time.deltaTime / CMTime * 360;
				if (m_Rot > 360)
					m_Rot -= 360;
				m_SamuraiActor.gameObject.transform.Rotate(new Vector3(0f, m_Rot, 0f));
			}
			else if (m_WeaponActor != null)
			{
				m_Rot = Time.deltaTime / CMTime * 360;
				if (m_Rot > 360)
					m_Rot -= 360;
				// The weapon turns about the world Y axis because its own axes are tilted by the
				// 210-degree roll applied when it loads.
				m_WeaponActor.gameObject.transform.Rotate(
					new Vector3(0f, m_Rot, 0f),
					Space.World);
			}

			if (m_EnableChangeCM)
			{
				m_Timer -= Time.deltaTime;
				m_TimerHalf -= Time.deltaTime;

				// The automatic change fires only when idle. Otherwise the timer keeps falling
				// below zero and fires as soon as the phase returns to None.
				if (m_Timer < 0f && m_Phase == ePhase.None) {
					m_Timer = CMTime;
					m_TimerHalf = 5.0f;
					m_Change = true;
					changeCM();
				}

				// Every five seconds the weapon panel may switch. When an appeal image is showing,
				// the CM also changes early, so the appeal image lasts only this half period.
				if(m_TimerHalf < 0f)
				{
					m_TimerHalf = 5.0f;
					SwitchWeaponStatus();
					if(m_CmAppealImageEnable)
					{
						m_Timer = CMTime;
						m_Change = true;
						changeCM();
						m_CmAppealImageEnable = false;
					}
				}
			}
			updateFade();
		}

		/// <summary>
		/// Flips the weapon panel at most once per CM, since it clears m_Change. It does nothing
		/// for samurai CMs or when the front says no switch is allowed.
		/// </summary>
		private void SwitchWeaponStatus()
		{
			if (!m_Change)
				return;
			if (m_WeaponActor == null)
				return;
			if (!m_Front.IsSwitchWeaponStatus)
				return;

			m_Front.ShowGachaWeaponParamList(true);
			m_Change = false;
		}

		/// <summary>
		/// Runs only while the phase is None and no generic menu is open. The first released screen
		/// button wins, and a button that is still held ends the scan, so nothing after it counts
		/// this frame. The front handles its own buttons and may return a new phase; a pressed tab
		/// is only recorded here, and the ticket button overrides any phase the front returned.
		/// </summary>
		private void checkButton() {
			if (m_Phase != ePhase.None)
				return;

			if (Samurai.UI.GenericUI.IsGenericMenuShow == true)
				return;
			
			eObj ret = eObj.None;
			for (eObj i = eObj.None; i < eObj.Max; i++) {
				cMbUIControlButton button = GetButton(i);
				if (button == null)
					continue;
				if (!button.isActiveAndEnabled)
					continue;
				if (button.State == eBtnState.Release) {
					ret = i;
					break;
				}
				else if (button.State == eBtnState.Hold
				         || button.State == eBtnState.HoldOn) {
					break;
				}
			}
			switch (ret) {
				case eObj.Menu:
					m_Phase = ePhase.Menu;
					return;
			}

			m_Phase = m_Front.checkButton(m_Phase, m_ModeIndex);

			for (int i = 0; i < m_TabButton.Length; i++)
			{
				if (m_TabButton[i].State == eBtnState.Release)
				{
					m_TabButtonIndex = i;
					break;
				}
			}

			if (m_TicketButton.State == eBtnState.Release)
				m_Phase = ePhase.Ticket;
		}

		private cMbUIControlButton GetButton(eObj obj) {
			return Component<cMbUIControlButton>(obj);
		}
		
		private UISprite GetSprite(eObj obj) {
			return Component<UISprite>(obj);
		}
		
		private UILabel GetLabel(eObj obj) {
			return Component<UILabel>(obj);
		}

		/// <summary>
		/// Returns null for eObj.None or for an object the indexer did not find, so the wrappers
		/// above may return null.
		/// </summary>
		private T Component<T>(eObj obj) where T : MonoBehaviour {
			if (obj == eObj.None) {
				return null;
			}
			if (this.m_Obj[(int) obj] == null) {
				return null;
			}
			T comp = m_Obj[(int) obj].GetComponent<T>();
			return comp;
		}

		/// <summary>
		/// Waits for the front, then restores the index the parent scene kept. It falls back to 0
		/// when that index is past the current list, for example a stored 5 with three entries.
		/// </summary>
		public IEnumerator SetGachaTop() {
			while (m_Front.IsInitialize == false) {
				yield return null;
			}
			
			m_ModeIndex = m_ParentScene.Index;
			if(m_ModeIndex >= m_GachaListData.Count)
			{
				m_ModeIndex = 0;
			}
			m_Back.Show(0f);
		}

		/// <summary>
		/// setSelect records the index, so m_ModeIndexOld is then set to -1 so the next PhaseSelect
		/// still loads the CM for it.
		/// </summary>
		public void SetFont(bool quick = false) {
			m_Front.Show(0f);
			m_Front.ShowBanner();
			m_Front.SetBanner(m_ModeIndex, quick);
			
			this.setSelect();

			m_ModeIndexOld = -1;
		}
		public IEnumerator FadeInPlay()
		{
			GenericUI.FadeIn(0f);
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Two entry paths. Coming back with results shows only the result dialog, while a normal
		/// entry selects the banner and loads its CM before the input loop starts. Once the loop
		/// ends, the screen fades out and the selected index is stored on the parent scene for the
		/// next entry.
		/// </summary>
		public IEnumerator Execute() {
			cTutorialTable tutorial = GameManager.ParamManager.TutorialTable;

			while (!IsInitialize) {
				yield return null;
			}
			
			this.PhaseInit();
			
			// The top, centre and bottom roots stay hidden until PhaseResult re-enables them after
			// the result dialog closes.
			if (m_Phase == ePhase.Result) {
				Show(0f);
				yield return cGameManager.StartCoroutine(SetGachaTop());
				m_Front.Hide(0f);
				CSTransform.SetSafeActive(m_TopRoot,false);
				CSTransform.SetSafeActive(m_CntRoot,false);
				CSTransform.SetSafeActive(m_BtmRoot,false);
				yield return cGameManager.StartCoroutine( FadeInPlay() );
			} else {
				yield return cGameManager.StartCoroutine(SetGachaTop());
				Show(0f);
				SetFont();
				yield return cGameManager.StartCoroutine( FadeInPlay() );
				yield return cGameManager.StartCoroutine(UpdateInit());
			}

			m_EnableChangeCM = true;
			
			// The tutorial turns off the menu, exit and gem buttons so the only path forward is
			// the scripted draw.
			if (tutorial.IsPlayingFirstTutorial)
			{
				GetButton(eObj.Menu).Mode = eBtnInputMode.Disable;
				m_Front.DesableExitButton();
				m_Front.GetButton(cPrefabControllerHomeUIGachaFront.eObj.BtnGem).Mode = eBtnInputMode.Disable;
				yield return cGameManager.StartCoroutine( ExecFirstSequence() );
			}
			else
			{
				yield return cGameManager.StartCoroutine( ExecSequence() );
			}
			
			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
			
			m_Back.Hide(0f);
			m_Front.Hide(0f);
			Hide(0f);

			m_ParentScene.Index = m_ModeIndex;
		}
		
		public bool ReEnter
		{
			get { return m_ReEnter;}
		}

		/// <summary>
		/// Returns false when all three arrays are null, when all three are empty, or when each
		/// one's first item has ID 0.
		/// </summary>
		private bool resultOk() {
			if (m_resultsNormal == null && m_resultsBonus == null&& m_resultsSet == null) {
				return false;
			}
			if (m_resultsNormal.Length == 0 && m_resultsBonus.Length == 0 && m_resultsSet.Length == 0) {
				return false;
			}
			if (m_resultsNormal[0].ID == 0 && m_resultsBonus[0].ID == 0 && m_resultsSet[0].ID == 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Handles one phase per pass and waits a frame between passes. It leaves on Exit or as
		/// soon as the parent scene's CheckMenu returns true, then waits for banner loading to
		/// finish.
		/// </summary>
		public IEnumerator ExecSequence() {
			if (m_Phase != ePhase.Result) {
				this.m_Phase = ePhase.None;
			}
			
			// With no entries in the current tab it returns at once and Execute fades out.
			if (m_GachaListData.Count == 0)
				yield break;
			
			while (this.m_Phase != ePhase.Exit) {
				if (m_ParentScene.CheckMenu()) {
					break;
				}
				switch (m_Phase) {
					case ePhase.None:
						// TabButtonUpdate has already pointed m_GachaListData at the new tab and
						// reset the indices to 0 and -1. All CMs are reset and released before the
						// front is rebuilt, and BannerSelect then loads the first banner's CM.
						if (m_TabButtonIndex >= 0)
						{
							cSoundManager.GetInstance().PlaySE(ePermanentlySE.se014_TabButton, false);
							TabButtonUpdate(m_TabButtonIndex);
							ResetAllBannerCM();
							ReleaseCM();
							yield return cGameManager.StartCoroutine(m_Front.Recreate(m_GachaListData));
							yield return null;
							m_TabButtonIndex = -1;
							SetFont(true);
							m_Phase = ePhase.BannerSelect;
						}
						break;
					case ePhase.Result:
						yield return cGameManager.StartCoroutine(PhaseResult());
						// Set by a ticket draw. After its results, the ticket dialog reopens if
						// any ticket gachas are still listed.
						if (m_IsStartTicket)
						{
							m_IsStartTicket = false;
							if (m_GachaTicketListData.Count <= 0)
								break;
							m_Phase = ePhase.Ticket;
						}
						break;
					case ePhase.Update:
						yield return cGameManager.StartCoroutine(PhaseUpdate());
						break;
					case ePhase.BannerSelect:
						m_Phase = ePhase.None;
						yield return cGameManager.StartCoroutine(PhaseSelect());
						break;
					case ePhase.Confirm01:
					case ePhase.Confirm10:
						// Modulo keeps an index that has wrapped past the end inside the list.
						m_ExecuteIndex = m_ModeIndex % m_GachaListData.Count;
						if(!m_GachaListData[m_ExecuteIndex].InService)
						{
							GenericUI.ShowCloseDialog(Text.Get("HomeGachaError"), Text.Get("HomeGachaErrorNoService"));
							while (GenericUI.IsShowDialog) {
								yield return null;
							}
							m_ReEnter = true;
							m_Phase = ePhase.Exit;
							break;
						}
						// Sets m_SingleGacha and m_GetCount for the chosen button and banner.
						checkGetCount( m_Phase, m_GachaListData[m_ExecuteIndex]);
						if (m_GetCount > 0) {
							bool is_samurai_capaOk = true;
							bool is_weapon_capaOk = true;
							cGachaParam para = (m_SingleGacha) ? m_GachaListData[m_ExecuteIndex].ParamSingle : m_GachaListData[m_ExecuteIndex].ParamContinuity;
							cPlayer player = GameManager.ParamManager.Player;
							// Each kind of reward the gacha can give needs at least one free slot.
							if (m_GachaListData[m_ExecuteIndex].HasSamurai) {
								is_samurai_capaOk = player.FreeSamuraiSlotCount > 0;
							}
							if (m_GachaListData[m_ExecuteIndex].HasWeapon) {
								is_weapon_capaOk = player.FreeWeaponSlotCount > 0;
							}
							if (is_samurai_capaOk && is_weapon_capaOk) {
								// Pressing Buy opens the gem shop, refreshes the counters and
								// shows the confirmation again. Any other answer leaves the loop
								// with that answer in m_Dialog.
								while (true)
								{
									SoundManager.PlaySE("se009");
									int betnum = 0;
									if (m_SingleGacha)
									{
										betnum = (int)para.SingleBetNum;
									}
									else if(para.Bet == eGachaBet.Point && (int)m_GetCount < para.SerialGetNum)
									{
										int gachacost = m_GetCount * (int)para.SingleBetNum;
										betnum = gachacost;
									}
									else
									{
										betnum = (int)para.SerialBetNum;
									}
									yield return cGameManager.StartCoroutine( m_Dialog.ExecuteConfirm(m_GachaListData.Count, para , m_SingleGacha, betnum) );
									if(m_Dialog.Buy)
									{
										Common.cPrefabControllerCommonUIGemShop GemShop = new Common.cPrefabControllerCommonUIGemShop(ParentScene);
										yield return cGameManager.StartCoroutine(GemShop.Run());
										UpdatePoint();
									}
									else
									{
										break;
									}
								}
							}
							else {
								// After the capacity dialog, m_GetCount is set to 0 so the phase
								// below falls back to None.
								yield return cGameManager.StartCoroutine( ExecCapacityLimitDlg(!is_samurai_capaOk));
								m_GetCount = 0;
								UpdatePoint();
							}
						}
						if (m_GetCount > 0 && m_Dialog.OK) {
							m_Phase = m_SingleGacha ? ePhase.Exe01 : ePhase.Exe10;
						} else {
							m_Phase = ePhase.None;
						}
						break;
					case ePhase.Exe01:
					case ePhase.Exe10:
						// On a valid result this ends with makeDemoParams setting Exit, so the
						// loop stops and the caller plays the demo.
						yield return cGameManager.StartCoroutine( PhaseExecGacha() );
						break;
					case ePhase.Gem:
					{
						Common.cPrefabControllerCommonUIGemShop GemShop = new Common.cPrefabControllerCommonUIGemShop(ParentScene);
						yield return cGameManager.StartCoroutine(GemShop.Run());
					}
						UpdatePoint();
						m_Phase = ePhase.None;
						break;
					case ePhase.Detail:
					{
						m_Phase = ePhase.None;
				
						// Resets the phase first, so the detail view is shown once and then input
						// resumes.
						cGachaOperationData.cGachaListData data = m_GachaListData[m_ModeIndex % m_GachaListData.Count];
						if (data != null)
						{
							if (data.HasDetailContents == true)
							{
								cPrefabControllerHomeUIGachaDetail prefab = new cPrefabControllerHomeUIGachaDetail(ParentScene);
								yield return cGameManager.StartCoroutine(prefab.Create());

								yield return cGameManager.StartCoroutine(prefab.Open(data));

								while (prefab.BackPress == false)
									yield return null;

								yield return cGameManager.StartCoroutine(prefab.Close());

								prefab.Destroy(true);
							}
						}
						break;
					}
					case ePhase.Menu:
						Samurai.UI.GenericUI.ShowGenericMenu();
						while(Samurai.UI.GenericUI.IsGenericMenuShow == false)
						{
							yield return null;
                        }
						m_Phase = ePhase.None;
						break;
					case ePhase.Ticket:
						yield return cGameManager.StartCoroutine(TicketExec());
						break;
				}
				yield return null;
			}
			// Waits for pending banner loads before returning, so the front is not hidden while
			// still loading.
			while (m_Front.CheckBannerLoading()) {
				yield return null;
			}
		}

		/// <summary>
		/// Copies the dialog's NextScene to the parent scene whatever the reaction. For Extension
		/// only, it syncs the store and opens the purchase dialog for the samurai or weapon slot
		/// item when one exists.
		/// </summary>
		IEnumerator ExecCapacityLimitDlg(bool is_samurai)
		{
			cPrefabControllerCommonUICapacityLimitDlg capacityLimitDlg = new cPrefabControllerCommonUICapacityLimitDlg(ParentScene);
			yield return cGameManager.StartCoroutine( capacityLimitDlg.Create(eLayer.UI_Over));
			yield return cGameManager.StartCoroutine(capacityLimitDlg.execute(is_samurai));

			m_ParentScene.NextScene = capacityLimitDlg.NextScene;

			switch (capacityLimitDlg.Reaction)
			{
				case cPrefabControllerCommonUICapacityLimitDlg.eReaction.Close:
				case cPrefabControllerCommonUICapacityLimitDlg.eReaction.ToList:
				default:
					break;
				case cPrefabControllerCommonUICapacityLimitDlg.eReaction.Extension:
				{
					cMyPageStoreUtil store_util = new cMyPageStoreUtil();
					yield return cGameManager.StartCoroutine(store_util.Sync());

					cShopItemData itemdata;
					if (is_samurai)
					{
						itemdata = store_util.getSamuraiSlotItem();
					}
					else
					{
						itemdata = store_util.getWeaponSlotItem();
					}
					
					if (itemdata != null)
					{
						yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util));
					}
				}
					break;
			}
		}
		
		/// <summary>
		/// A fresh entry runs tutorial steps 7 and 8 and then waits for Confirm01. That phase
		/// builds demo data from the tutorial samurai without calling the server. A return from the
		/// demo shows the result and step 9, then exits.
		/// </summary>
		public IEnumerator ExecFirstSequence() {
			int count = m_GachaListData.Count;
			
			if (count == 0)
				yield break;
			
			if (m_Phase != ePhase.Result)
			{
				yield return cGameManager.StartCoroutine(Common.cPrefabControllerCommonUITutorial.execute(ParentScene, eFirstTutorial.No007));
				yield return cGameManager.StartCoroutine(Common.cPrefabControllerCommonUITutorial.execute(ParentScene, eFirstTutorial.No008));
				GameManager.ParamManager.QuestTable.ignoreSequence();
			}
			else
			{
				yield return cGameManager.StartCoroutine(PhaseResult());
				yield return cGameManager.StartCoroutine(Common.cPrefabControllerCommonUITutorial.execute( ParentScene, eFirstTutorial.No009));
				GameManager.ParamManager.QuestTable.ignoreSequence(false);
				m_Phase = ePhase.Exit;
			}
			
			while (this.m_Phase != ePhase.Exit) {
				switch (m_Phase) {
					case ePhase.BannerSelect:
						m_Phase = ePhase.None;
						yield return cGameManager.StartCoroutine(PhaseSelect());
						break;
					case ePhase.Confirm01:
						makeFirstDemoParams();
						m_Phase = ePhase.Exit;
						break;
					case ePhase.Update:
						yield return cGameManager.StartCoroutine(PhaseUpdate());
						break;
				}
				yield return null;
			}
			while (m_Front.CheckBannerLoading()) {
				yield return null;
			}
		}
			
		/// <summary>
		/// Concatenates normal results followed by set results; bonus items stay separate. For
		/// example, 9 normal and 1 set give 10 entries with the set item last. The order of these
		/// entries drives the demo pool arrays and the parent scene's Result.
		/// </summary>
		private void makeDemoParams(cGachaOperationData.cGachaListData param)
		{
			int num = m_resultsNormal.Length + m_resultsSet.Length;
			cItemParam[] results = new cItemParam[num];
			for (int i = 0; i < m_resultsNormal.Length; i++) {
				results[i] = m_resultsNormal[i];
			}
			for (int i = 0; i < m_resultsSet.Length; i++) {
				results[i + m_resultsNormal.Length] = m_resultsSet[i];
			}
			
			foreach (var v in results)
			{
				if (v.Category != (int)eItemCategory.Samurai)
					continue;

				cSamuraiData data = ParamManager.getSamuraiData((eSamurai)v.ID);
				if (data == null || data.FeedType == eFeedType.Samurai)
					continue;

				// v is the same object held in m_resultsNormal or m_resultsSet, so this Count
				// change is visible there too. It applies only to samurai whose FeedType is not
				// Samurai.
				v.Count = cSamurai.MatrialSirialBase + (uint)data.ID;
			}
			
			m_DemoName = param.GetDemoSceneName(m_SingleGacha);
			m_CutName = param.GetDemoCutName(m_SingleGacha);
			if (param.Type == eGachaType.Samurai) 
			{
				// Samurai gachas choose a single or multi category. Weapon gachas fill separate
				// weapon arrays and leave Gacha_Category as it was, and every other type is filed
				// as FreePoint.
				GalnovoDemoDataPool.Gacha_Category = m_SingleGacha ? GalnovoDemoDataPool.eGachaCategory.SamuraiSingle : GalnovoDemoDataPool.eGachaCategory.SamuraiMulti;
				GalnovoDemoDataPool.ItemGacha_Category = new eItemCategory[num];
				GalnovoDemoDataPool.ItemGacha_ItemId = new int[num];
				GalnovoDemoDataPool.ItemGacha_IsNew = new bool[num];

				for (int i = 0; i < num; i++)
				{
					GalnovoDemoDataPool.ItemGacha_Category[i] = (eItemCategory)results[i].Category;
					GalnovoDemoDataPool.ItemGacha_ItemId[i] = (int)results[i].ID;
					GalnovoDemoDataPool.ItemGacha_IsNew[i] = checkIsUnitNew((eItemCategory)results[i].Category, results[i].ID);
				}

			}
			else if (param.Type == eGachaType.Weapon)
			{
				GalnovoDemoDataPool.weaponGacha_Category =new eItemCategory[num];
				GalnovoDemoDataPool.weaponGacha_ItemId = new int[num];
				GalnovoDemoDataPool.weaponGacha_IsNew = new bool[num];

				for (int i = 0; i < num; i++)
				{
					GalnovoDemoDataPool.weaponGacha_Category[i] = (eItemCategory)results[i].Category;
					GalnovoDemoDataPool.weaponGacha_ItemId[i] = (int)results[i].ID;
					GalnovoDemoDataPool.weaponGacha_IsNew[i] = checkIsUnitNew((eItemCategory)results[i].Category, results[i].ID);
				}
			}
			else
			{
				GalnovoDemoDataPool.Gacha_Category = GalnovoDemoDataPool.eGachaCategory.FreePoint;
				GalnovoDemoDataPool.ItemGacha_Category = new eItemCategory[num];
				GalnovoDemoDataPool.ItemGacha_ItemId = new int[num];
				GalnovoDemoDataPool.ItemGacha_IsNew = new bool[num];

				for (int i = 0; i < num; i++)
				{
					GalnovoDemoDataPool.ItemGacha_Category[i] = (eItemCategory)results[i].Category;
					GalnovoDemoDataPool.ItemGacha_ItemId[i] = (int)results[i].ID;
					GalnovoDemoDataPool.ItemGacha_IsNew[i] = checkIsUnitNew((eItemCategory)results[i].Category, results[i].ID);
				}
			}
			
			// Copies into new objects so the scene's result does not share instances with the
			// server arrays.
			m_ParentScene.Result = new cItemParam[num];
			for (int i = 0; i < num; i++) {
				m_ParentScene.Result[i] = new cItemParam();
				m_ParentScene.Result[i].Category = results[i].Category;
				m_ParentScene.Result[i].ID = results[i].ID;
				m_ParentScene.Result[i].Count = results[i].Count;
			}
			if (m_resultsBonus.Length > 0) {
				num = m_resultsBonus.Length;
				m_ParentScene.ResultBonus = new cItemParam[num];
				for (int i = 0; i < num; i++) {
					m_ParentScene.ResultBonus[i] = new cItemParam();
					m_ParentScene.ResultBonus[i].Category = m_resultsBonus[i].Category;
					m_ParentScene.ResultBonus[i].ID = m_resultsBonus[i].ID;
					m_ParentScene.ResultBonus[i].Count = m_resultsBonus[i].Count;
				}
			} else {
				// Null tells the result side that there were no bonus items.
				m_ParentScene.ResultBonus = null;
			}
			m_Phase = ePhase.Exit;
		}

		private bool checkIsUnitNew(eItemCategory Category, uint ID)
		{
			if (Category == eItemCategory.Samurai)
			{
				return GameManager.ParamManager.getSamuraiData((eSamurai)ID).IsNew;
			}
			else if (Category == eItemCategory.Weapon)
			{
				return GameManager.ParamManager.getWeaponData((eWeapon)ID).IsNew;
			}
			return false;
		}

		/// <summary>
		/// Fakes a single samurai draw for the tutorial. Count carries the value passed to
		/// findSamurai. The caller ignores the return value; when the samurai is missing, nothing
		/// is set and the caller still moves to Exit.
		/// </summary>
		private bool makeFirstDemoParams()
		{
			uint uid = GameManager.ParamManager.TutorialTable.getFirstTutorialSamurai();
			cSamurai samurai = GameManager.ParamManager.Player.findSamurai(uid);
			if (samurai == null)
				return false;
			
			cGachaOperationData.cGachaListData gacha = m_GachaListData[0];

			int num = 1;
			
			GalnovoDemoDataPool.ItemGacha_Category = new eItemCategory[num];
			GalnovoDemoDataPool.ItemGacha_ItemId = new int[num];
			GalnovoDemoDataPool.ItemGacha_IsNew = new bool[num];

			GalnovoDemoDataPool.ItemGacha_Category[0] = eItemCategory.Samurai;
			GalnovoDemoDataPool.ItemGacha_ItemId[0] = (int)samurai.ID;
			GalnovoDemoDataPool.ItemGacha_IsNew[0] = true;
			
			GalnovoDemoDataPool.Gacha_Category = GalnovoDemoDataPool.eGachaCategory.SamuraiSingle;
			m_DemoName = gacha.GetDemoSceneName(true);
			m_CutName = gacha.GetDemoCutName(true);
			m_Phase = ePhase.Exit;
			
			m_ParentScene.Result = new cItemParam[1];
			m_ParentScene.Result[0] = new cItemParam();
			m_ParentScene.Result[0].Category = (int)eItemCategory.Samurai;
			m_ParentScene.Result[0].ID = (uint)samurai.ID;
			m_ParentScene.Result[0].Count = uid;
			
			return true;
		}

		public IEnumerator InitCM() {
			ReleaseCM();
			yield return null;
		}

		/// <summary>
		/// Always turns the actor camera off. Atlases are released and m_Cm cleared only when both
		/// a CM and its atlas are present, which lets the next PhaseSelect see a changed CM and
		/// reload it.
		/// </summary>
		private void ResetCmAtlas()
		{
			m_ActorDetailCamera.enabled = false;
			if (m_Cm == null )
			{
				return;
			}
			if (m_CmAtlas == null)
			{
				return;
			}
			if (m_Cm.Samurai != null)
			{
				m_Cm.Samurai.releaseAtlas();
			}

			if (m_Cm.WeaponData != null)
			{
				m_Cm.WeaponData.releaseAtlas();
			}

			if (m_CmMaskAtlas != null)
			{
				m_CmMaskAtlas.Release();
			}

			m_CmMaskAtlas = null;
			m_CmAtlas = null;
			m_Cm = null;
		}
		
		/// <summary>
		/// Also clears the figure atlases, the appeal sprite and the appeal state, so the next
		/// PhaseSelect starts from an empty panel.
		/// </summary>
		private void ReleaseCM() {
			ReleaseActor();
			
			ResetCmAtlas();

			UISprite sprite = GetSprite(eObj.CmFig);
			UISprite sprite2 = GetSprite(eObj.CmFigShadow);
			sprite.atlas = null;
			sprite2.atlas = null;
			m_Obj[(int)eObj.AppealImage].GetComponent<UI2DSprite>().sprite2D = null;

			m_CmAppealImageEnable = false;
			m_CmAppealImageName = null;
		}

		/// <summary>
		/// Loads what the CM panel shows for the selected banner: either a web appeal image, or a
		/// samurai or weapon with its atlas and 3D actor. It waits for the fade-out to finish
		/// before swapping content, then fades back in and restarts the CM timers.
		/// </summary>
		private IEnumerator PhaseSelect() {
			if (m_GachaListData.Count == 0)
				yield break;
			
			int modeindex = m_ModeIndex % m_GachaListData.Count;
			// Nothing to do when this banner's content was already shown.
			if (modeindex == m_ModeIndexOld) {
				yield break;
			}
			
			// Calls ResetCM on the newly selected banner only after a real banner switch. Changes
			// forced by changeCM or SetFont set m_ModeIndexOld to -1, so they skip this and keep
			// advancing.
			if (m_ModeIndexOld >= 0)
			{
				ResetBannerCM(modeindex);
			}

			m_Phase = ePhase.None;
			setSelect();

			if(m_ModeIndex == -1)
				yield break;

			if ( m_GachaListData[modeindex].AppealEnable 
			&&  (m_GachaListData[modeindex].Appeal != string.Empty))
			{
				UI2DSprite spr = m_Obj[(int)eObj.AppealImage].GetComponent<UI2DSprite>();
				// The image is fetched only when none is loaded or the name changed. A name
				// without an extension gets ".png" added, so "banner" becomes "banner.png".
				if (spr.sprite2D == null || m_CmAppealImageName != m_GachaListData[modeindex].Appeal)
				{
					m_CmAppealImageName = m_GachaListData[modeindex].Appeal;
					FadeOut();
					string filename = m_CmAppealImageName;
					if(System.IO.Path.GetExtension(filename) == string.Empty)
						filename += ".png";
					cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(filename);
					while(webimg.IsLoading)
					{
						yield return null;
					}
					// Waits for the fade-out too, so the new sprite never appears at full alpha.
					while(IsFadeOut)
					{
						yield return null;
					}
					spr.sprite2D = webimg.sprite;
					CSTransform.SetSafeActive(m_Obj[(int)eObj.CmAppeal],true);
					CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamurai], false);
					webimg.Release();
				}

				m_CmAppealImageEnable = true;
			}
			else
			{
				FadeOut();

				while(IsFadeOut)
				{
					yield return null;
				}

				CSTransform.SetSafeActive(m_Obj[(int)eObj.CmAppeal], false);
				m_Obj[(int)eObj.AppealImage].GetComponent<UI2DSprite>().sprite2D = null;
				m_CmAppealImageEnable = false;
			}

			if(m_CmAppealImageEnable)
			{
				ResetCmAtlas();
				SetCircle(eElement.None);
				SetSimpleInfo();
			}
			else
			{
				// Takes this banner's current CM and advances it, so the next automatic change
				// shows the following one.
				m_NextCm = m_GachaListData[modeindex].CmInfo;
                m_GachaListData[modeindex].ChangeCM();

				if (m_NextCm != m_Cm)
				{
					FadeOut();
					while(IsFadeOut)
					{
						yield return null;
					}

					ResetCmAtlas();

					// Both coroutines are pooled and stepped together, so the atlas and the 3D
					// actor load in parallel.
					ArrayList corList = new ArrayList();

					if (m_NextCm != null && m_NextCm.Samurai != null)
					{
						SetCircle(m_NextCm.Samurai.Element);
						
						cCoroutine.Pool(m_NextCm.Samurai.loadAtlas(), corList);
						cCoroutine.Pool(LoadSamuraiActor(m_NextCm.Samurai), corList);
					
						while (cCoroutine.Run(corList))
						{
							yield return null;
						}

						m_CmAtlas = m_NextCm.Samurai.getAtlas();
						m_ActorDetailCamera.enabled = true;
						
						SetSamuraiInfo( m_NextCm );
					}
					else if (m_NextCm != null && m_NextCm.WeaponData != null)
					{
						SetCircle(m_NextCm.WeaponData.Element);
						cCoroutine.Pool(m_NextCm.WeaponData.loadAtlas(), corList);
						cCoroutine.Pool(LoadWeaponActor(m_NextCm.WeaponData), corList);

						while (cCoroutine.Run(corList))
						{
							yield return null;
						}

						m_CmAtlas = m_NextCm.WeaponData.getAtlas();
						m_ActorDetailCamera.enabled = true;

						SetWeaponInfo( m_NextCm );
					}
					else
					{
						SetCircle(eElement.None);
						SetSimpleInfo();
					}
					
					m_Cm = m_NextCm;
					m_NextCm = null;
				}
			}
			
			if( m_Cm == null ) // 空データの場合は情報クリア
			{
				ClearCMText();
			}
			
			// Refreshed each time so the banner's appeal flag is up to date for the next
			// selection.
			m_GachaListData[modeindex].UpdateAppealEnable();
			
			// A fresh selection always gets a full display period.
			m_Timer = CMTime;
			m_TimerHalf = 5.0f;
			m_Change = true;
			
			FadeIn();

			m_ModeIndexOld = modeindex;
			yield return null;
		}

		/// <summary>
		/// 演出から戻った時: 結果を出し、閉じたらトップに戻す.
		/// </summary>
		private IEnumerator PhaseResult() {
			if (m_ParentScene.Result != null) {
				yield return cGameManager.StartCoroutine(m_Dialog.ExecuteResult(m_ParentScene.Result, m_Back));
			}
			// Cleared so the next PhaseInit does not enter the Result path again.
			m_ParentScene.Result = null;
			m_ParentScene.ResultBonus = null;
			m_Front.DesableBannerSelect = false;

			CSTransform.SetSafeActive(m_TopRoot,true);
			CSTransform.SetSafeActive(m_CntRoot,true);
			CSTransform.SetSafeActive(m_BtmRoot,true);
			SetFont();
			yield return cGameManager.StartCoroutine(UpdateInit());
			m_Phase = ePhase.Update;
		}

		private IEnumerator UpdateInit() {
			yield return cGameManager.StartCoroutine( InitCM() );
			yield return cGameManager.StartCoroutine( PhaseSelect() );
		}

		private void UpdatePoint() {
			GetLabel(eObj.StoneCount).text = string.Format("{0}", m_PM.Player.Gem);
			GetLabel(eObj.PointCount).text = string.Format("{0}", m_PM.Player.GachaPoint);
		}

		/// <summary>
		/// Pending results in the parent scene choose the Result path and block banner selection
		/// until they are shown, which changeCM checks.
		/// </summary>
		private void PhaseInit() {
			UpdatePoint();
            if (m_ParentScene.Result != null) {
				this.m_Phase = ePhase.Result;
				m_Front.DesableBannerSelect = true;
			} else {
				this.m_Phase = ePhase.Update;
			}
		}
		
		private void ResetBannerCM(int index)
		{
			m_GachaListData[index].ResetCM();
		}

		private void ResetAllBannerCM()
		{
			foreach (var tab in m_GachaDatas)
			{
				foreach (var data in tab.Value)
				{
					data.ResetCM();
				}
			}
		}

		/// <summary>
		/// Returns true when any samurai item is of rarity Level5 or above; non-samurai items and a
		/// null array give false.
		/// </summary>
		private bool CheckStar5(cItemParam[] res)
		{
			if (res != null)
			{
				foreach (cItemParam item in res)
				{
					if (item.Category == (int)eItemCategory.Samurai)
					{
						var s = GameManager.ParamManager.getSamuraiData((eSamurai)((int)item.ID));
						if ((int)s.Rare >= (int)eRare.Level5)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private IEnumerator PhaseUpdate() {
			UpdatePoint();

			setSelect();
			m_Phase = ePhase.None;
			yield return null;
		}

		private IEnumerator PhaseExecGacha() {
			int count = m_GachaListData.Count;
			if (m_ExecuteIndex < 0) {
				yield break;
			}
			if (count == 0) {
				yield break;
			}
			if (m_GetCount == 0) {
				yield break;
			}

			if (m_ExecGacha)
			{
				m_Phase = ePhase.None;
				yield break;
			}
			m_ExecGacha = true;
			// Uses Param rather than the single or continuity parameter that the confirmation
			// showed.
			cGachaParam para = m_GachaListData[m_ExecuteIndex].Param;

			int playCount = 1;
			bool isSerial = !m_SingleGacha;
			// A point multi draw under the threshold is sent as separate plays. For example, 7
			// gives a non-serial request with playCount 7, while 10 gives one serial request.
			if(para.Bet == eGachaBet.Point && !m_SingleGacha)
			{
				isSerial = m_GetCount >= MaxGachaPlay;
				playCount = isSerial ? 1 : m_GetCount;
			}

			m_resultsNormal = null;
			m_resultsSet = null;
			m_resultsBonus = null;
			
			cGameServer server = GameManager.ParamManager.GameServer;

			yield return cGameManager.StartCoroutine(server.execGacha(para, isSerial, playCount));
			m_resultsNormal = server.GachaItems;
			m_resultsSet = server.GachaItemsSet;
			m_resultsBonus = server.GachaItemsAdd;
			m_ExecGacha = false;
			// Update is only a fallback. When the result is valid, makeDemoParams changes it to
			// Exit.
			m_Phase = ePhase.Update;
			yield return null;

			m_DemoName = null;
			m_CutName = null;

			if (resultOk())
			{
				makeDemoParams(m_GachaListData[m_ExecuteIndex]);
			}
			m_ExecuteIndex = -1;
		}
		
		
		/// <summary>
		/// Looks up the ticket's gacha and always requests a serial draw of summonCount plays. On a
		/// valid result it flags the Result phase to reopen the ticket dialog.
		/// </summary>
		private IEnumerator PhaseTicketExecGacha(int id, int summonCount) {
			List<cGachaOperationData.cGachaListData> list = m_GachaTicketListData;
			
			cGachaOperationData.cGachaListData data = list.FirstOrDefault(x => (int)x.Param.Ticket == id);
			if (data != null)
			{
				checkGetCountOfTicket(data, summonCount);
			}
			
			bool GachaStart = false;
			if (m_GetCount > 0) 
			{
				bool is_samurai_capaOk = true;
				bool is_weapon_capaOk = true;
				
				cPlayer player = GameManager.ParamManager.Player;
				if (data.HasSamurai) {
					is_samurai_capaOk = player.FreeSamuraiSlotCount > 0;
				}
				if (data.HasWeapon) {
					is_weapon_capaOk = player.FreeWeaponSlotCount > 0;
				}
				if (is_samurai_capaOk && is_weapon_capaOk)
				{
					GachaStart = true;
				}
				else 
				{
					yield return cGameManager.StartCoroutine( ExecCapacityLimitDlg(!is_samurai_capaOk));
					m_GetCount = 0;
					UpdatePoint();
				}
			}
			
			
			if(GachaStart == true)
			{
				int count = list.Count;
				
				if (count == 0)
					yield break;
				if (m_GetCount == 0) 
					yield break;
				if (m_ExecGacha)
				{
					m_Phase = ePhase.None;
					yield break;
				}
				m_ExecGacha = true;
				
				cGachaParam para = data.Param;

				m_resultsNormal = null;
				m_resultsSet = null;
				m_resultsBonus = null;
				cGameServer server = GameManager.ParamManager.GameServer;

				yield return cGameManager.StartCoroutine(server.execGacha(para, true, summonCount));
				m_resultsNormal = server.GachaItems;
				m_resultsSet = server.GachaItemsSet;
				m_resultsBonus = server.GachaItemsAdd;
				m_ExecGacha = false;
				m_Phase = ePhase.Update;
				yield return null;

				m_DemoName = null;
				m_CutName = null;

				if (resultOk())
				{
					makeDemoParams(data);
					m_IsStartTicket = true;
				}
			}
			else
			{
				m_Phase = ePhase.None;
			}
		}

		/// <summary>
		/// Works out the costs and counts that the front shows on the draw buttons for the selected
		/// banner. When both parameters exist, the continuity parameter's bet wins.
		/// </summary>
		private void setSelect() {
			int count = m_GachaListData.Count;
			
			if (m_ModeIndex < 0)
				return;
			if (count <= 0)
				return;
			
			int modeindex = m_ModeIndex % count;

			if (m_GachaListData[modeindex] != null && m_GachaListData[modeindex].HasDetailContents == true)
				m_Front.SetDetailButton(eBtnInputMode.Enable);
			else
				m_Front.SetDetailButton(eBtnInputMode.Disable);


			cGachaParam A = m_GachaListData[modeindex].ParamSingle;
			cGachaParam B = m_GachaListData[modeindex].ParamContinuity;
			cGachaParam P = m_GachaListData[modeindex].Param;
			uint stepnum = (P != null) ? P.StepNum : 0;
			uint maxnum = (P != null) ? P.MaxStepNum : 0;
			int serialGetNum = MaxGachaPlay;	// 連続実行時の設定数を保持しておく(デフォルト10回)
			eGachaBet eBet = eGachaBet.None;

			if (A != null)
			{
				m_CostA = (int)A.SingleBetNum;
				eBet = A.Bet;
			}
			if (B != null)
			{
				m_CostB = (int)B.SerialBetNum;
				eBet = B.Bet;
				serialGetNum = (int)B.SerialGetNum;
			}
			
			if (eBet == eGachaBet.Point && (A != null && B != null))
			{
				// With 750 points and a single cost of 100, GetMultiplePlayCountOfGachaPoint
				// returns 7, so the multi button shows 7 draws for 700.
				serialGetNum = GetMultiplePlayCountOfGachaPoint(m_CostA, (int)B.SerialGetNum);
				m_CostB = serialGetNum * m_CostA;
			}
			
			// The tutorial shows a free single draw with no multi button and no step counter.
			if (ParamManager.TutorialTable.IsPlayingFirstTutorial)
			{
				eBet = eGachaBet.Gem;
				m_CostA = m_CostB = 0;
				A = new cGachaParam();
				A.SerialGetNum = 1;
				B = null;
				stepnum = 0;
				maxnum = 0;
			}
			
			m_Front.SetBet(eBet, m_CostA, m_CostB, modeindex, A, B, stepnum, maxnum, serialGetNum);
			m_Front.SetRecenter();
			m_ModeIndexOld = modeindex;
		}

		/// <summary>
		/// Builds a masked atlas from the samurai's atlas and m_CharaMask. It releases any earlier
		/// mask first and keeps the figure's aspect at the fixed height: a 300x600 sprite at height
		/// 512 becomes 256 wide.
		/// </summary>
		private void SetSamuraiInfo(cGachaOperationData.cGachaCM cm) {
			cSamurai sam = cm.Samurai;
			if (sam == null)
			{
				return;
			}

			Vector2 sz = Vector2.zero;
			UISprite spriteFig = GetSprite(eObj.CmFig);
			UISprite spriteFigShadow = GetSprite(eObj.CmFigShadow);

			spriteFig.height = m_CmHeight;
			spriteFigShadow.height = m_CmHeight;

			eElement element = sam.Element;

			if (m_CmAtlas != null)
			{
				if (m_CmMaskAtlas != null)
				{
					m_CmMaskAtlas.Release();
				}
				m_CmMaskAtlas = cUIAtlas.CreateMask(sam.Data.AtlasAsset, m_CharaMask);
				spriteFig.atlas = m_CmMaskAtlas.UIAtlas;
				spriteFigShadow.atlas = m_CmMaskAtlas.UIAtlas;

				sz = sam.getAtlasSize(spriteFig.spriteName);
				if (sz.y > 0f)
				{
					spriteFig.width = (int)(sz.x * m_CmHeight /sz.y);
					spriteFigShadow.width = spriteFig.width;
				}
			}

			UISprite spriteElement = Component<UISprite>(eObj.CmElement);
			spriteElement.spriteName = Utility.getElementIconName(element);
			GetLabel(eObj.CmNameTitle).text = Text.Get("HomeGachaCharaName");
			GetLabel(eObj.CmNameTxt).text = sam.Name;

			m_Rarity.SetRarity(sam.Rare, sam.getRareMax(), sam.SamuraiPartsLevel);
			CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamurai],true);
			bool bLeaderSkill = cm.Opt2 == eGachaCMOption2.LeaderSkill1 || cm.Opt2 == eGachaCMOption2.LeaderSkill2;
			m_Front.SetCommand(cm.Opt1CommandAction, sam, cm.Opt1Text, cm.Opt2Text, cm.Opt2Name, bLeaderSkill);
		}

		/// <summary>
		/// Weapons use the plain atlas at the fixed height of 358, so a 179x358 sprite stays 179
		/// wide. The element icon slot shows the weapon type icon instead.
		/// </summary>
		private void SetWeaponInfo(cGachaOperationData.cGachaCM cm) {
			cWeaponData weapon = cm.WeaponData;
			if (weapon == null)
			{
				return;
			}

			Vector2 sz = Vector2.zero;
			UISprite spriteFig = GetSprite(eObj.CmFig);
			UISprite spriteFigShadow = GetSprite(eObj.CmFigShadow);

			spriteFig.height = CmWeaponSize;
			spriteFigShadow.height = CmWeaponSize;

			if (m_CmAtlas != null)
			{
				spriteFig.atlas = m_CmAtlas;
				spriteFigShadow.atlas = m_CmAtlas;

				sz = weapon.getAtlasSize(spriteFig.spriteName);
				if (sz.y > 0f)
				{
					spriteFig.width = (int)(sz.x * CmWeaponSize / sz.y);
					spriteFigShadow.width = spriteFig.width;
				}
			}

			eWeaponType weaponType = weapon.Type;

			UISprite spriteElement = Component<UISprite>(eObj.CmElement);
			spriteElement.spriteName = Utility.getWeaponTypeIconName(weaponType);
			GetLabel(eObj.CmNameTxt).text = weapon.Name;
			GetLabel(eObj.CmNameTitle).text = Text.Get("HomeGachaWeaponName");

			m_Rarity.SetRarity(weapon.Rare, cWeapon.GetRareMax(weapon), 0);
			CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamurai],true);

			m_Front.SetWeapon(weapon);
		}

		private void SetSimpleInfo() {
			CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamurai],false);

			m_Front.SetSimpleInfo();
		}

		private void ClearCMText() {
			GetLabel(eObj.CmNameTxt).text = null;

			m_Rarity.SetRarity(eRare.Level1, eRare.Level1, 0);

			m_Front.ClearCMText();
		}

		/// <summary>
		/// The rotation is reset before applying the Euler angles, so repeated calls give the same
		/// pose. The field of view goes through the aspect adjuster rather than being set on the
		/// camera.
		/// </summary>
		private void setCameraParam(Camera cam) {
			cam.transform.position = ActorCameraPosition;
			cam.transform.rotation = Quaternion.identity;
			cam.transform.Rotate(ActorCameraEulerAngle);
			cam.nearClipPlane = ActorCameraNearClip;
			cam.farClipPlane = ActorCameraFarClip;
			cam.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
		}

		/// <summary>
		/// Showing also resets the actor camera, because its parameters may have been changed
		/// elsewhere.
		/// </summary>
		public void ShowActor(bool flag)
		{
			if (m_SamuraiActor != null)
				CSTransform.SetSafeActive(m_SamuraiActor.gameObject, flag);
			
			if (m_WeaponActor != null)
				CSTransform.SetSafeActive(m_WeaponActor.gameObject, flag);
			
			if (flag == true)
			{
				setCameraParam(m_ActorDetailCamera);
			}
		}

		/// <summary>
		/// Creates the Detail3D and UI_Over roots when missing. The Detail3D camera is set up but
		/// left off until an actor loads, and a directional light limited to that layer is added
		/// only once.
		/// </summary>
		private IEnumerator InitializeLayer() {
			const eLayer layer = eLayer.Detail3D;
			const eLayer layerover = eLayer.UI_Over;
			
			if (cUtility.GetRoot(layer) == null) {
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
			}
			
			if (cUtility.GetRoot(layerover) == null) {
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layerover));
			}
			
			GameObject root = cUtility.GetRoot(layer);
			Camera cam = cUtility.GetRootCamera(layer);

			if (cam != null) {
				setCameraParam(cam);
				cam.enabled = false;
			}
			m_ActorDetailCamera = cam;
			
			Transform lightTransform = root.transform.Find("light");
			if (lightTransform == null) {
				GameObject lightObject = new GameObject("light");
				Light light = lightObject.AddComponent<Light>();
				lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform(lightObject, root);
				light.type = LightType.Directional;
				light.cullingMask = LayerMask.GetMask(new string[] {layer.ToString()});
				light.transform.position = ActorLightPosition;
				m_Env.apply(light);
			}
		}

		private IEnumerator LoadSamuraiActor(cSamurai samurai)
		{
			//カメラで撮影しているアクターのロード中でないことを確認
			while(m_actorLoading)
			{
				yield return null;
			}
			
			// Nothing is loading at this point, so this releases the current actor at once and
			// clears any pending release request.
			ReleaseActor();
			m_actorLoading = true;

			//アクターのロード
			cSamuraiResourceLoader loader = new cSamuraiResourceLoader(ParentScene, eLayer.Detail3D);
			
			// For Scale 1.5, sc is 1.0 and the factor passed is about 0.667; for Scale 0.5, sc is
			// 0.5 and the factor is 1.
			float sc = (samurai.Scale + 0.5f) * 0.5f;
			yield return cGameManager.StartCoroutine(loader.Load(samurai,0, null, sc / samurai.Scale));
			cMbActorControllerCommonSamurai sam = loader.getLastLoadSamuraiActor();

			loader.Release();

			//アクターの向きや位置調整
			sam.gameObject.transform.position = SamuraiActorPosition;

			sam.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
			sam.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

			m_actorLoading = false;
			m_SamuraiActor = sam;
			//アクターがリリースされるよりまえにロードが始まってれば
			//リリースする
			if (m_actorReqRelease)
			{
				ReleaseActor();
			}
			
		}
		
		public IEnumerator LoadWeaponActor(cWeaponData weapon)
		{
			while(m_actorLoading)
			{
				yield return null;
			}
			
			ReleaseActor();
			m_actorLoading = true;
			
			string model_resource = weapon.ActorPath;

			// 武器アクター
			cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
			// In high-spec mode the actor is first loaded through the global binder when that
			// binder does not hold it yet.
			if( gabb.HighSpecMode)
			{
				if( false == gabb.hasWeaponActor(weapon))
				{
					yield return cGameManager.StartCoroutine(gabb.loadWeaponActor(weapon));
				}
			}

			cAssetBundle ab = ParentScene.ResourceManager.Load( model_resource, false );
			while(ab.IsLoading)
			{
				yield return null;
			}
			
			float WeaponScale = WeaponActorScale1;
			float WeaponY = WeaponActorY1;
			// Defaults are scale 0.8 at height 0.6. Sword uses 1.2 at 0.3, Axe 0.8 at 0.3, and Gun
			// 2 at 0.45.
			switch( weapon.Type )
			{
				case eWeaponType.Sword:
					WeaponScale = WeaponActorScale2;
					WeaponY = WeaponActorY3;
					break;
				case eWeaponType.Axe:
					WeaponY = WeaponActorY3;
					break;
				case eWeaponType.Gun:
					WeaponScale = WeaponActorScale3;
					WeaponY = WeaponActorY2;
					break;
			}
			aMbActorControllerCommonWeapon wep = (aMbActorControllerCommonWeapon)ParentScene.ResourceManager.InstantiatePrefabActor
				( ab.Object
				, cResourceManager.eActorScene.Battle
				, null
				, weapon.ActorController
				, ParentScene
				, eLayer.Detail3D
				, string.Empty
				, WeaponScale);
			ab.Unload(false);

			wep.gameObject.transform.position = new Vector3(WeaponActorX, WeaponY, 0f);
			wep.gameObject.transform.Rotate(new Vector3(0f, 0f, WeaponActorAngle));
			
			wep.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
			wep.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

			m_actorLoading = false;
			m_WeaponActor = wep;
			//アクターがリリースされるよりまえにロードが始まってれば
			//リリースする
			if (m_actorReqRelease)
			{
				ReleaseActor();
			}
		}
		
		/// <summary>
		/// While a load is running, this only records the request and the loader releases on
		/// completion. Otherwise it destroys whichever actor exists, unloads unused assets and
		/// clears the request.
		/// </summary>
		public void ReleaseActor()
		{
			m_actorReqRelease = true;
			if (m_actorLoading)
			{
				return;
			}
			if (m_SamuraiActor != null)
			{
				GameObject.Destroy(m_SamuraiActor.gameObject);
				m_SamuraiActor = null;
				cGameManager.UnloadUnusedAssets();
			}
			if (m_WeaponActor != null)
			{
				GameObject.Destroy(m_WeaponActor.gameObject);
				m_WeaponActor = null;
				cGameManager.UnloadUnusedAssets();
			}
			m_actorReqRelease = false;
		}

		
		/// <summary>
		/// The tutorial lists only the first Tutorial-category entry, in the Samurai tab.
		/// Otherwise, entries without a parameter or type, and those filtered by the two
		/// comparisons against server time, are left out. The rest go into tabs by bet, and each
		/// tab is sorted by ascending Rank.
		/// </summary>
		private void getGachaInfo(bool isTutorial) {
			
			if (isTutorial)
			{
				foreach (var data in m_ParentScene.GachaOperationData.GachaList)
				{
					if (data.Category == eGachaCategory.Tutorial)
					{
						m_GachaDatas[eTabType.Samurai].Add(data);
						break;
					}
				}
			}
			else
			{
				if (this.m_NewTable == null)
				{
					m_NewTable = new HashSet<int>();
					LoadNew();
				}
				
				HashSet<int> nextNewTable = new HashSet<int>(m_NewTable);
				cTime now = ParamManager.GameServer.Time;
				m_GachaTicketListData.Clear();
				foreach (var data in m_ParentScene.GachaOperationData.GachaList)
				{
					if (data.Category == eGachaCategory.Tutorial)
						continue;
					
					if (data.Param == null)
						continue;
					if (data.Type == eGachaType.None)
						continue;
					if (now.compare(data.Start) > 0)
						continue;
					if (now.compare(data.End) < 0)
						continue;
					
					// An entry is new when its ID was not in the stored set. Every listed ID is
					// then added and saved, and IDs are never removed from the set.
					data.IsNew = !m_NewTable.Contains((int)data.ID);
					nextNewTable.Add((int)data.ID);

					// Taken from the single parameter, or from the continuity parameter when there
					// is no single one.
					var bet = (data.ParamSingle != null) ? data.ParamSingle.Bet : data.ParamContinuity.Bet;
					switch (bet)
					{
						case eGachaBet.Ticket:
							m_GachaTicketListData.Add(data);
							break;
						case eGachaBet.Gem:
							// Gem gachas that give only weapons go to the Weapon tab, and every
							// other gem gacha goes to the Samurai tab.
							if (data.HasWeapon && !data.HasSamurai)
							{
								m_GachaDatas[eTabType.Weapon].Add(data);
							}
							else
							{
								m_GachaDatas[eTabType.Samurai].Add(data);
							}
							break;
						case eGachaBet.Point:
							m_GachaDatas[eTabType.Point].Add(data);
							break;
					}
				}
				SaveNew(nextNewTable);
				foreach (var v in m_GachaDatas)
				{
					List<cGachaOperationData.cGachaListData> t = v.Value;
					t.Sort((a,b) => a.Rank - b.Rank);
				}
			}

			// Only the first call picks the default tab; later calls keep the tab the user chose.
			if (m_GachaListData == null)
				m_GachaListData = m_GachaDatas[eTabType.Samurai];

			setSelect();
		}


		public string DemoName
		{
			get { return m_DemoName; }
		}

		public string CutName
		{
			get { return m_CutName; }
		}
		/// <summary>
		/// Forces a reload of the same banner with m_ModeIndexOld at -1, which advances its CM. It
		/// is blocked while results are pending.
		/// </summary>
		private void changeCM() {
			if (m_Front.DesableBannerSelect)
			{
				return;
			}
			m_ModeIndexOld = -1;
			m_Phase = ePhase.BannerSelect;
		}

		private void SetCircle(Common.eElement element) {
		}

		/// <summary>
		/// Channel values are on a 0 to 255 scale divided by 255. Elements not listed give gray.
		/// </summary>
		public static Color getElementColor(eElement e) {
			switch (e) {
				case eElement.Fire:
					return new Color(224f/255f, 31f/255f, 31f/255f);
				case eElement.Water:
					return new Color(74f/255f, 188f/255f, 255f/255f);
				case eElement.Thunder:
					return new Color(255f/255f, 230f/255f, 24f/255f);
				case eElement.Wind:
					return new Color(184f/255f, 242f/255f, 60f/255f);
				case eElement.Light:
					return new Color(255f/255f, 255f/255f, 255f/255f);
				case eElement.Dark:
					return new Color(160f/255f, 80f/255f, 212f/255f);
				default:
					return Color.gray;
			}
		}

		/// <summary>
		/// Moves the fade 0.2 per frame toward the target and clamps it to 0..1. At 0.4, the shadow
		/// sits at 40% of its rest offset.
		/// </summary>
		private void updateFade() {
			if (m_CmSamuraiFig == null || m_CmAppealFig == null)
				return;

			if (m_FadeIn) {
				m_FadeValue += DFade;
			}
			else {
				m_FadeValue -= DFade;
			}
			if (m_FadeValue < 0f) {
				m_FadeValue = 0f;
			}
			if (m_FadeValue > 1f) {
				m_FadeValue = 1f;
			}
			m_CmSamuraiFig.alpha = m_FadeValue;
			Vector3 zure = m_CmShadowPos * m_FadeValue;
			m_Obj[(int) eObj.CmFigShadow].gameObject.transform.localPosition = zure;
			m_CmAppealFig.alpha = m_FadeValue;
		}

		private bool IsFade {
			get { return (IsFadeOut || IsFadeIn); }
		}

		/// <summary>
		/// True from FadeOut until the value reaches 0. PhaseSelect waits on it before swapping
		/// content.
		/// </summary>
		private bool IsFadeOut {
			get { return !m_FadeIn && m_FadeValue > 0f; }
		}

		private bool IsFadeIn {
			get { return m_FadeIn && m_FadeValue < 1f; }
		}

		private void FadeIn() {
			m_FadeIn = true;
		}

		private void FadeOut() {
			m_FadeIn = false;
		}

		/// <summary>
		/// A null parameter, or any phase other than the two confirm phases, leaves m_SingleGacha
		/// and m_GetCount unchanged.
		/// </summary>
		private void checkGetCount(ePhase phase, cGachaOperationData.cGachaListData data) {
			if (data.Param == null) {
				return;
			}
			switch (phase) 
			{
				case ePhase.Confirm01:
					m_SingleGacha = true;
					m_GetCount = (int)data.Param.SingleGetNum;
					break;				
				case ePhase.Confirm10:
					m_SingleGacha = false;
					if (data.Param.Bet == eGachaBet.Point)
					{
						m_GetCount = GetMultiplePlayCountOfGachaPoint((int)data.Param.SingleBetNum, (int)data.Param.SerialGetNum);
					}
					else
					{
						m_GetCount = (int)data.Param.SerialGetNum;
					}
					break;				
			}
		}
		
		/// <summary>
		/// A serial count of 1 with 5 summons gives 5 draws; exactly 1 draw in total counts as a
		/// single pull.
		/// </summary>
		private void checkGetCountOfTicket(cGachaOperationData.cGachaListData data, int count) {
			if (data.Param == null) {
				return;
			}

			int cnt = (int)data.Param.SerialGetNum * count;
			m_SingleGacha = (cnt == 1);
			m_GetCount = cnt;
		}

		public void SetModeIndex(int index) {
			m_ModeIndex = index;
		}
		
		/// <summary>
		/// The selected tab gets its on sprite and loses its collider, so it cannot be pressed
		/// again. Each sprite is resized from the atlas and its new marker sits at the sprite's top
		/// edge. A non-negative index also switches the list, and the banner index always resets to
		/// the first entry.
		/// </summary>
		void TabButtonUpdate(int index)
		{
			UIAtlas atlas = m_TabButtonSprite[0].atlas;

			for (int i = 0; i < m_TabButton.Length; i++)
			{
				bool isSelect = i == index;
				if (index < 0)
				{
					isSelect = false;
					m_TabButton[i].GetComponent<BoxCollider>().enabled = false;
				}
				else
					m_TabButton[i].GetComponent<BoxCollider>().enabled = !isSelect;
				
				string s = m_TabButtonSpriteName[i, isSelect ? 0 : 1];
				m_TabButtonSprite[i].spriteName = s;

				UISpriteData spriteData = atlas.GetSprite(s);
				m_TabButtonSprite[i].width = spriteData.width;
				m_TabButtonSprite[i].height = spriteData.height;

				Vector3 newPos = m_TabNew[i].transform.localPosition;
				newPos.y = spriteData.height;
				m_TabNew[i].transform.localPosition = newPos;
			}

			if (index >= 0)
			{
				m_GachaListData = m_GachaDatas[(eTabType)index];
			}
			m_ModeIndex = 0;
			m_ModeIndexOld = -1;
		}

		private void SaveNew(HashSet<int> table)
		{
			cDataCache cache = new cDataCache(GACHA_BANNER_NEW_KEY_NAME, string.Empty);
			try
			{
				// The set is written as text such as "1,5,9".
				cache.SaveText(string.Join(",", table.Select(v => v.ToString()).ToArray()));
			}
			catch(System.Exception e)
			{
				Debug.LogException(e);
				// Deleting the cache means the next load finds nothing, so every entry counts as
				// new again.
				cache.Delete();
			}
		}
		
		private void LoadNew()
		{
			cDataCache cache = new cDataCache(GACHA_BANNER_NEW_KEY_NAME, string.Empty);
			try
			{
				var tableString = cache.LoadText();
				if (!string.IsNullOrEmpty(tableString))
				{
					// Any parse error ends loading quietly, and IDs parsed before it stay in the
					// set.
					var tableSplit = tableString.Split(new char[]{','});
					foreach (var v in tableSplit)
						m_NewTable.Add(int.Parse(v));
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Polls the ticket list dialog each frame until back is pressed or a summon count is
		/// confirmed. The detail button opens the detail view and then returns to the list. The
		/// list dialog is hidden and destroyed before the draw runs.
		/// </summary>
		private IEnumerator TicketExec()
		{
			cPrefabControllerHomeUIGachaTicketListDialog dialog = new cPrefabControllerHomeUIGachaTicketListDialog(ParentScene);
			yield return cGameManager.StartCoroutine(dialog.Create(m_GachaTicketListData));
			yield return cGameManager.StartCoroutine(dialog.ShowAll());

			cItem ticket = null;
			int summonCount = 0;
			while (true)
			{
				if (dialog.PressBackButton)
				{
					ticket = null;
					m_Phase = ePhase.None;
					break;
				}
				
				ticket = dialog.CheckItemListDetailButton();
				if (ticket != null)
				{
					cGachaOperationData.cGachaListData data = m_GachaTicketListData.FirstOrDefault(x => (uint)x.Param.Ticket == ticket.ID);
					if (data != null)
					{
						if (data.HasDetailContents)
						{
							cPrefabControllerHomeUIGachaDetail prefab = new cPrefabControllerHomeUIGachaDetail(ParentScene);
							yield return cGameManager.StartCoroutine(prefab.Create());
							yield return cGameManager.StartCoroutine(prefab.Open(data));
							while (!prefab.BackPress)
							{
								yield return null;
							}
							yield return cGameManager.StartCoroutine(prefab.Close());
							prefab.Destroy(true);
						}
					}
					ticket = null;
					yield return null;
					continue;
				}

				var dispStatus = dialog.CheckItemListSummonButton();
				if (dispStatus != null && dispStatus.ticket != null)
				{
					cPrefabControllerHomeUIGachaTicketSummonDialog summonDialog = new cPrefabControllerHomeUIGachaTicketSummonDialog(ParentScene);
					yield return cGameManager.StartCoroutine(summonDialog.Create(dispStatus));
					summonDialog.Show(0f);
					while (summonDialog.IsPlaying)
						yield return null;

					// Waits until the summon dialog reports a positive count or its back button is
					// pressed. A cancel leaves summonCount at 0 and returns to the list.
					while (summonCount <= 0 && !summonDialog.PushBackButton)
					{
						summonCount = summonDialog.GetSummonCount();
						yield return null;
					}
					
					summonDialog.Hide(0f);
					while (summonDialog.IsPlaying)
						yield return null;
					summonDialog.Destroy(true);
					
					if (summonCount > 0)
					{
						ticket = dispStatus.ticket;
						break;
					}
					ticket = null;
					continue;
				}
				yield return null;
			}

			yield return cGameManager.StartCoroutine(dialog.HideAll());

			dialog.Destroy(true);

			if (ticket != null)
			{
				yield return cGameManager.StartCoroutine(PhaseTicketExecGacha((int)ticket.ID, summonCount));
			}
		}
		
		/// <summary>
		/// Returns how many draws the player's points allow when that is between 2 and the maximum,
		/// and the maximum otherwise. With a cost of 100 and a maximum of 10: 750 points give 7,
		/// 150 points give 10 because 1 is below 2, and 5000 points give 10 because 50 is above 10.
		/// A cost of 0 or less also gives the maximum.
		/// </summary>
		private int GetMultiplePlayCountOfGachaPoint(int singleCost, int maxGachaPlay = MaxGachaPlay)
		{
			if (singleCost <= 0)
			{
				return maxGachaPlay;
			}

			int point = GameManager.ParamManager.Player.GachaPoint;
			int num = point / singleCost;
			if (num < 2 || maxGachaPlay < num)
			{
				return maxGachaPlay;
			}
			return num;
		}
		#endregion
	}
}
