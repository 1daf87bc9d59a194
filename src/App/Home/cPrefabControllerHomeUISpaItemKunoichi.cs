/*
 * Drives one kunoichi cell in the spa list: a board sprite, a now-bathing marker, a remaining-time
 * label and an action button whose text depends on bathing state. setKunoichi binds the kunoichi
 * and refreshes the display. Update samples the button each frame and re-runs
 * updateKunoichiBathing, which derives the bathing and completion flags and the remaining time.
 * isPressBathing, isPressCancel and isPressComplete combine those flags with the press, so at most
 * one of them is true on a frame. Result mode hides the button, and StopUpdateKunoichiBathing
 * freezes the refresh.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Home;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaItemKunoichi : aPrefabController
	{

		private cKunoichi m_Kunoichi;

		/// <summary>
		/// True while the kunoichi's Spa value is No1, No2 or No3.
		/// </summary>
		private bool m_isBathing = false;
		/// <summary>
		/// True once the bath's end time has been reached.
		/// </summary>
		private bool m_isCompleteBathing = false;
		/// <summary>
		/// Once true, it stays true for the cell, because only Awake sets it back to false.
		/// </summary>
		private bool m_isNoNeed = false;

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_Button;
		private bool m_pressButton = false;
		private GameObject m_BoardObj;
		private GameObject m_TimeObj;
		private GameObject m_NowBathing;
		private GameObject m_ButtonObj;
		private GameObject m_ButtonTextObj;
		private GameObject m_NoNeedObj;

		private cMbUICommonKunoichiLife m_KunoichiLife;

		/// <summary>
		/// Holds the last computed remaining time. It is compared with the previous value so the
		/// time label is rewritten only when the value changes.
		/// </summary>
		private TimeSpan m_diff = new TimeSpan();

		/// <summary>
		/// While set, updateKunoichiBathing returns at once, freezing the flags and labels.
		/// </summary>
		private bool m_isStop_updateKunoichiBathing = false;

		public cPrefabControllerHomeUISpaItemKunoichi( aSceneController parentScene ) : base(parentScene)
		{
		}

		public cKunoichi Kunoichi{
			get{ return m_Kunoichi; }
		}

		public bool StopUpdateKunoichiBathing{
			set{ m_isStop_updateKunoichiBathing = value; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Button = m_Indexer.getUIController<cMbUIControlButton>( "Button" );
			m_BoardObj = m_Indexer.getGameObject( "Board" );
			m_TimeObj = m_Indexer.getGameObject( "Time" );
			m_NowBathing = m_Indexer.getGameObject( "NowBathing" );
			m_ButtonObj = m_Indexer.getGameObject( "Label" );
			m_ButtonTextObj = m_Indexer.getGameObject( "LabelText" );
			m_KunoichiLife = m_Indexer.getComponent<cMbUICommonKunoichiLife>( "KunoichiLife" );
			m_NoNeedObj = m_Indexer.getGameObject( "NoNeed" );
			m_isNoNeed = false;
			CSTransform.SetSafeActive( m_NoNeedObj, false );
			CSTransform.SetSafeActive( m_ButtonObj, true );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			//初期化待ち
			if( !IsInitialize )
			{
				return;
			}
			
			//集中
			if( IsPlaying )
			{
				return;
			}

			//ボタン押下
			m_pressButton = (m_Button.State == eBtnState.Release);

			updateKunoichiBathing();
		}

		public System.Collections.IEnumerator Create(){
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UISpaItemKunoichi" );
			while (ab.IsLoading)
			{
				yield return 0;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload();
		}

		public void setKunoichi( cKunoichi kunoichi, bool result=false ){
			m_Kunoichi = kunoichi;

			// In result mode, setting m_isNoNeed makes updateKunoichiBathing skip its no-need
			// check, so the hidden button is not shown again.
			if( result ){
				CSTransform.SetSafeActive( m_ButtonObj, false );
				CSTransform.SetSafeActive( m_NoNeedObj, false );
				m_isNoNeed = true;
			}

			m_KunoichiLife.Kunoichi = m_Kunoichi;
			updateKunoichi();
		}

		public void updateKunoichi(){
			UISprite sprite = m_BoardObj.GetComponent<UISprite>();
			if( sprite != null ){
				sprite.atlas = m_Kunoichi.getSpaAtlas();
				// The sprite name zero-pads the ID to three digits. For example, ID 7 gives
				// "tw_tegata_007_b" while bathing and "tw_tegata_007" otherwise.
				if( m_Kunoichi.Spa != eSpa.None ){
					sprite.spriteName = string.Format( "tw_tegata_{0:000}_b", (int)m_Kunoichi.ID );
				}else{
					sprite.spriteName = string.Format( "tw_tegata_{0:000}", (int)m_Kunoichi.ID );
				}
			}
			bool active = false;
			if( m_Kunoichi.Spa != eSpa.None ){
				active = true;
			}
			CSTransform.SetSafeActive( m_NowBathing, active );
			updateKunoichiBathing();
		}

		private void updateKunoichiBathing(){

			// Update calls this every frame, including before setKunoichi has bound a kunoichi.
			if( m_Kunoichi == null ){
				return;
			}

			if( m_isStop_updateKunoichiBathing ){
				return;
			}

			switch(m_Kunoichi.Spa){
				case eSpa.No1:
				case eSpa.No2:
				case eSpa.No3:
					m_isBathing = true;
					break;
				default:
					m_isBathing = false;
					break;
			}

			if( !m_isNoNeed ){
				// A kunoichi that is not bathing and has full life gets the NoNeed marker and a
				// disabled button. Because m_isNoNeed never clears here, the disable persists.
				m_isNoNeed = (!m_isBathing) && (m_Kunoichi.Life == m_Kunoichi.LifeMax);
				if( m_isNoNeed ){
					CSTransform.SetSafeActive( m_NoNeedObj, true );
					CSTransform.SetSafeActive( m_ButtonObj, false );
					m_Button.Mode = eBtnInputMode.Disable;
				}
			}
			TimeSpan old_diff = m_diff;
			// A bath that has already finished and is no longer active keeps its last m_diff and
			// completion flag without querying the server time again.
			if( m_isCompleteBathing && !m_isBathing ){
				//完了済み
			}else{
				cTime now = ParamManager.GameServer.Time;
				m_isCompleteBathing = false;
				if( m_Kunoichi.SpaTime != null ){
					// A compare result of zero or more against the server time is treated as a
					// finished bath. Otherwise m_diff is the remaining time until SpaTime.
					if( m_Kunoichi.SpaTime.compare( now ) >= 0 ){
						m_isCompleteBathing = true;
						m_diff = m_Kunoichi.SpaTime.diff( m_Kunoichi.SpaTime );
					}else{
						m_isCompleteBathing = false;
						m_diff = m_Kunoichi.SpaTime.diff( now );
					}
				}
			}

			// Button text: not bathing shows the bathing action, bathing and unfinished shows
			// cancel, bathing and finished shows finish. This matches the three isPress* methods
			// below.
			UILabel label = m_ButtonTextObj.GetComponent<UILabel>();
			if( m_isBathing ){
				if( !m_isCompleteBathing ){
					label.text = Text.Get("HomeSpaButtonCancel");
				}else{
					label.text = Text.Get("HomeSpaButtonFinish");
				}
			}else{
				label.text = Text.Get("HomeSpaButtonBathing");
			}

			if( m_TimeObj != null && m_diff != old_diff ){
				UILabel time = m_TimeObj.GetComponent<UILabel>();
				// Hours use the truncated TotalHours so they do not wrap at a day, while minutes
				// and seconds are components. Example: 1 day, 2 h, 5 m, 9 s shows as 26, 5, 9.
				int hour = (int)m_diff.TotalHours;
				int minute = (int)(m_diff.Minutes);
				int second = (int)(m_diff.Seconds);
				time.text = string.Format(Text.Get("HomeSpaTime"),hour,minute,second);
			}
		}

		public bool isPressBathing(){
			return (!m_isBathing && m_pressButton);
		}

		public bool isPressCancel(){
			return (m_isBathing && !m_isCompleteBathing && m_pressButton);
		}

		public bool isPressComplete(){
			return (m_isBathing && m_isCompleteBathing && m_pressButton);
		}
	}
}
