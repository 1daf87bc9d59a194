/*
 * Drives the spa header bar, which shows money and gems, the free-service time window and a
 * campaign marker, and reports presses of the return, menu and town buttons. The constructor
 * caches the spa facility parameters. create instantiates the prefab and then fills the money and
 * service-time labels. Update recomputes the three press flags each frame once initialization has
 * ended and no animation is playing. isFree reflects the result of the most recent
 * updateServiceTime call.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaHeader : aPrefabController
	{

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_ReturnButton;
		private bool m_PressReturn = false;
		private cMbUIControlButton m_MenuButton;
		private bool m_PressMenu = false;
		private cMbUIControlButton m_TownButton;
		private bool m_PressTown = false;
		private GameObject m_CampaignObject;

		private bool m_isFree;

		private cFacilitySpa m_ParamSpa;

		public cPrefabControllerHomeUISpaHeader( aSceneController parentScene ) : base(parentScene)
		{
			// Cached here so updateServiceTime can query the free-time window without looking it
			// up again.
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			m_ParamSpa = paramManager.Spa;
		}

		public bool PressReturn{
			// The hardware back key counts as a return press only while no generic menu is shown,
			// so the back key that closes that menu does not also leave the spa.
			get{ return m_PressReturn || (BackButton && !GenericUI.IsGenericMenuShow); }
		}

		public bool PressMenu{
			get{ return m_PressMenu; }
		}

		public bool PressTown{
			get{ return m_PressTown; }
		}

		public bool isFree{
			get{ return m_isFree; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
			m_ReturnButton = m_Indexer.getUIController<cMbUIControlButton>( "ReturnButton" );
			m_TownButton = m_Indexer.getUIController<cMbUIControlButton>( "TownButton" );
			m_CampaignObject = m_Indexer.getGameObject( "Campaign" );
			// The campaign marker is active only when the spa parameters report a running
			// campaign.
			CSTransform.SetSafeActive( m_CampaignObject, GameManager.ParamManager.Spa.CheckCampaign() );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			//初期化待ち
			if( !IsInitialize ){
				return;
			}
			
			//集中
			if( IsPlaying ){
				return;
			}

			//ボタン押下
			m_PressMenu = (m_MenuButton.State == eBtnState.Release);
			m_PressTown = (m_TownButton.State == eBtnState.Release);
			m_PressReturn = (m_ReturnButton.State == eBtnState.Release);
		}
		
		public System.Collections.IEnumerator create(){

			cAssetBundle ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaHeader" );
			while (ab.IsLoading)
			{
				yield return 0;
			}

			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload();

			// These run after instantiation so that the indexed labels they write to exist.
			updateMoney();
			updateServiceTime();
		}

		public void updateMoney(){
			cPlayer Player = GameManager.ParamManager.Player;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "Money" , delegate(UILabel text) {
				text.text = Player.Money.ToString();
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "Gem" , delegate(UILabel text) {
				text.text = Player.Gem.ToString();
			});
		}

		public void updateServiceTime(){
			System.DateTime start;
			System.DateTime end;
			// The out values are read below in both branches. When the result is true, the title
			// shows the current service and isFree is set; otherwise the title shows the next one.
			// Example: a window from 21:00 to 23:30 passes 21, 0, 23, 30 into the
			// "HomeSpaServiceTime" format.
			bool result = m_ParamSpa.CheckFreeTime(out start ,out end);
			if( result ){
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "FreeTitle" , delegate(UILabel text) {
					text.text = Text.Get("HomeSpaService");
				});
				m_isFree = true;
			}else{
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "FreeTitle" , delegate(UILabel text) {
					text.text = Text.Get("HomeSpaServiceNext");
				});
				m_isFree = false;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "FreeTime" , delegate(UILabel text) {
				text.text = string.Format(Text.Get("HomeSpaServiceTime"),start.Hour,start.Minute,end.Hour,end.Minute);
			});
		}
	}
}
