/*
 * Drives the data-migration screen, which has an Issue panel and an Export panel switched by
 * Change. Update records a button release only for whichever panel is active, and the caller reads
 * PressIssue or PressCopy to decide when to run Export or Copy. Export requests a passcode from
 * the network manager. On success it syncs notification and option settings to the game server,
 * shows the code with its expiry and switches to the Export panel. Copy puts the shown code on the
 * clipboard and waits for the confirmation dialog to close.
 */
using UnityEngine;
using System.Collections;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			using App.Common;
			using Network;

			public class cPrefabControllerHomeUIMigrateCode :
				aPrefabController
			{
				public cPrefabControllerHomeUIMigrateCode(
					aSceneController	parentScene
				) : base( parentScene )
				{
				}

				UI.cMbUIControlButton		m_IssueButton;
				UI.cMbUIControlButton		m_CopyButton;
				UIScrollView				m_ScrollView;

				UILabel						m_Title;
				UILabel						m_PassCode;
				UILabel						m_Date;

				GameObject					m_IssueObject;
				GameObject					m_ExportObject;

				bool						m_IssueButtonPress;
				bool						m_CopyButtonPress;

				/// <summary>
				/// Starts true and is cleared by a successful Export; EnableReturn reads it.
				/// </summary>
				bool						m_EnableReturn	= true;

				public bool 				PressIssue
				{
					get
					{
						return m_IssueButtonPress;
					}
				}

				public bool					PressCopy
				{
					get
					{
						return m_CopyButtonPress;
					}
				}

				public bool					EnableReturn
				{
					get
					{
						// False only when the back button is pressed after a successful Export;
						// before that, or without the back button, it is true.
						return !BackButton || m_EnableReturn;
					}
				}

				public IEnumerator Create()
				{
					var scene = ParentScene;
					var resMan = scene.ResourceManager;

					var ab = resMan.Load( "UI/Home/UIMigrateCode", false );
					while( ab.IsLoading )
					{
						yield return null;
					}

					resMan.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );

					ab.Unload( false );
				}

				public override void Awake ()
				{
					m_IssueButton	= Object.GetComponent<UI.cMbUIControlIndexer>().getComponent<UI.cMbUIControlButton>("IssueButton");
					m_CopyButton	= Object.GetComponent<UI.cMbUIControlIndexer>().getComponent<UI.cMbUIControlButton>("CopyButton");
					m_IssueObject	= Object.GetComponent<UI.cMbUIControlIndexer>().getGameObject("Issue");
					m_ExportObject	= Object.GetComponent<UI.cMbUIControlIndexer>().getGameObject("Export");
					m_ScrollView = Object.GetComponent<UI.cMbUIControlIndexer>().getGameObject("ScrollView").GetComponent<UIScrollView>();

					m_Title		= Object.GetComponent<UI.cMbUIControlIndexer>().getGameObject("Title").GetComponent<UILabel>();
					m_PassCode	= Object.GetComponent<UI.cMbUIControlIndexer>().getGameObject("PassCode").GetComponent<UILabel>();
					m_Date		= Object.GetComponent<UI.cMbUIControlIndexer>().getGameObject("Date").GetComponent<UILabel>();

					ShowInit();

					// Starts on the Issue panel.
					Change(false);
				}

				public override void Start()
				{
					InitializeEnd();
				}

				public override void Update()
				{
					if( IsInitialize == false )
					{
						return;
					}

					if( IsPlaying == true )
					{
						return;
					}

					// Only the active panel's flag is refreshed; the other keeps the false value
					// that Change set.
					if( m_IssueObject.activeSelf ==  true )
					{
						m_IssueButtonPress = ( m_IssueButton.State == eBtnState.Release );
					}
					else if( m_ExportObject.activeSelf == true )
					{
						m_CopyButtonPress = ( m_CopyButton.State == eBtnState.Release );
					}
				}

				public void Change( bool export )
				{
					// Clearing both flags keeps a release seen on the old panel from acting on the
					// new one.
					m_IssueButtonPress = m_CopyButtonPress = false;
					CSTransform.SetSafeActive( m_IssueObject, !export );
					CSTransform.SetSafeActive( m_ExportObject, export );

					// The scroll view returns to its start position for the new panel's content.
					m_ScrollView.ResetPosition();

					m_Title.text = !export ? Text.Get( "OptionMigrateTitle1" ) : Text.Get( "OptionMigrateTitle2" );
				}

				public IEnumerator Export()
				{
					var net = cNetworkManager.GetInstance();
					yield return cGameManager.StartCoroutine( net.RequestPasscode() );
					// On failure nothing changes: the Issue panel stays and returning stays
					// enabled.
					if( net.Result == true )
					{
						var server = GameManager.ParamManager.GameServer;
						yield return cGameManager.StartCoroutine( server.setLocalNotification() );
						yield return cGameManager.StartCoroutine( server.setOptionParam() );

						// The expiry is the server time advanced through cTime.add by
						// net.PasscodeLimit.
						var time = new cTime( server.Time );
						time.add( 0, 0, 0, ( int )net.PasscodeLimit );

						m_PassCode.text = net.Passcode;
						// The year is passed as Year % 100, its last two digits, followed by
						// month, day, hour and minute into the localized format.
						m_Date.text = string.Format(
							Text.Get( "OptionMigrateLimit" ),
							time.Year % 100, time.Month, time.Day, time.Hour, time.Minute
						);

						Change( true );
						// Once a code is issued, EnableReturn becomes false while the back button
						// is pressed.
						m_EnableReturn = false;
					}
				}

				public IEnumerator Copy()
				{
					cClipboard.ExportText( m_PassCode.text );

					var genericUI = ParentScene.GenericUI;
					genericUI.ShowOkDialog(
						Text.Get( "OptionMigrateCopyTitle" ),
						Text.Get( "OptionMigrateCopyMain" )
					);
					// Copy finishes only once the OK dialog is dismissed.
					while( genericUI.IsShowDialog )
					{
						 yield return null;
					}
				}
			}
		}
	}
}
