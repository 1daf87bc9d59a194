/*
 * Shows a modal dialog that asks the player to spend gems, medals or money on an update, and
 * reports which button closed it. Create loads the prefab from an asset bundle onto the UI_Over
 * layer, building that layer's root first if it is missing. Initialize then fills the body text
 * and picks the buttons for the currency and cost. Exec shows the dialog and polls the Press
 * flags, which Update refreshes each frame, until one is set or the back button fires.
 */
using UnityEngine;
using System.Collections;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			public class cPrefabControllerHomeUIMarketUpdateDialog :
				aPrefabController
			{
				public cPrefabControllerHomeUIMarketUpdateDialog(
					aSceneController	parentScene
				) : base( parentScene )
				{
				}

				public bool PressCancel
				{
					get;
					private set;
				}

				public bool PressUpdate
				{
					get;
					private set;
				}

				public bool PressBuyGem
				{
					get;
					private set;
				}

				public bool PressBuyMoney
				{
					get;
					private set;
				}

				UILabel				m_Body;
				GameObject			m_UpdateButtonObj;
				GameObject			m_BuyGemButtonObj;
				GameObject			m_BuyMoneyButtonObj;

				UI.cMbUIControlButton		m_CancelButton;
				UI.cMbUIControlButton		m_UpdateButton;
				UI.cMbUIControlButton		m_BuyGemButton;
				UI.cMbUIControlButton		m_BuyMoneyButton;

				public override void Awake ()
				{
					var indexer = Object.GetComponent<UI.cMbUIControlIndexer>();

					m_Body = indexer.getComponent< UILabel >( "Body" );
					m_UpdateButtonObj = indexer.getGameObject( "UpdateButtonObj" );
					m_BuyGemButtonObj = indexer.getGameObject( "BuyGemButtonObj" );
					m_BuyMoneyButtonObj = indexer.getGameObject( "BuyMoneyButtonObj" );

					m_CancelButton = indexer.getComponent< UI.cMbUIControlButton >( "CancelButton" );
					m_UpdateButton = indexer.getComponent< UI.cMbUIControlButton >( "UpdateButton" );
					m_BuyGemButton = indexer.getComponent< UI.cMbUIControlButton >( "BuyGemButton" );
					m_BuyMoneyButton = indexer.getComponent< UI.cMbUIControlButton >( "BuyMoneyButton" );

					ShowInit();
				}

				public override void Start ()
				{
					InitializeEnd();
				}

				public override void Update ()
				{
					if( IsInitialize == false )
					{
						return;
					}

					if( IsPlaying == true )
					{
						return;
					}

					// Each flag is true only on a frame where its button reports Release, so it
					// marks a finished tap rather than a held press. Update returns early before
					// InitializeEnd and while IsPlaying is set, leaving the flags as they were.
					PressCancel = m_CancelButton.State == eBtnState.Release;
					PressUpdate = m_UpdateButton.State == eBtnState.Release;
					PressBuyGem = m_BuyGemButton.State == eBtnState.Release;
					PressBuyMoney = m_BuyMoneyButton.State == eBtnState.Release;
				}

				public IEnumerator Create()
				{
					var rm = GameManager.ResourceManager;

					var ab = rm.Load( "UI/Home/UIMarketUpdateDialog", false );
					while( ab.IsLoading == true ) yield return null;

					// The prefab is instantiated on the UI_Over layer, so that layer's root is
					// built and awaited first when it is absent.
					if( cUtility.GetRoot( eLayer.UI_Over ) == null )
					{
						yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
					}

					rm.InstantiatePrefabUI(
						ab.Object,
						this,
						eLayer.UI_Over,
						string.Empty
					);

					// The bundle is released only after InstantiatePrefabUI has used ab.Object.
					ab.Unload( false );
				}

				public IEnumerator Exec()
				{
					// Waits a single frame if initialization has not finished; it does not loop
					// until it has.
					if( IsInitialize == false )
					{
						yield return null;
					}

					// Clears PressUpdate so a value left from an earlier Exec cannot end the loop
					// on its first pass.
					PressUpdate = false;

					Show( 0.0f );
					if( IsPlaying == true )
					{
						yield return null;
					}

					while( true )
					{
						// The loop ends on the first frame any of the four flags or the back
						// button is set.
						if( PressCancel == true ||
							PressUpdate == true ||
							PressBuyGem == true ||
							PressBuyMoney == true ||
							BackButton == true )
						{
							break;
						}
						yield return null;
					}

					Hide( 0.0f );
					if( IsPlaying == true )
					{
						yield return null;
					}
				}

				/// <summary>
				/// Must run after Create has instantiated the prefab, since SetBody and SetButton
				/// use the label and buttons found in Awake.
				/// </summary>
				public void Initialize( Common.eCurrency currency, int cost )
				{
					SetBody( currency, cost );
					SetButton( currency, cost );
				}

				void SetBody( Common.eCurrency currency, int cost )
				{
					var key = string.Empty;
					// Picks the text key for the currency; an unknown currency logs a warning and
					// leaves the body text unchanged.
					switch( currency )
					{
						case Common.eCurrency.Gem	:
							key = "HomeFacilityItemUpdateDialogBodyGem";
							break;
						case Common.eCurrency.Medal	:
							key = "HomeFacilityItemUpdateDialogBodyMedal";
							break;
						case Common.eCurrency.Money	:
							key = "HomeFacilityItemUpdateDialogBodyZeny";
							break;
						default						:
							Debug.LogWarning( "Not Found:" + currency );
							return;
					}

					// The localized text is a format string whose {0} is replaced by cost, so a
					// cost of 300 puts 300 in the body.
					m_Body.text = string.Format( Text.Get( key ), cost );
				}

				void SetButton( Common.eCurrency currency, int cost )
				{
					// Starts with all three option buttons hidden and the update button enabled,
					// so each case only turns on what it needs.
					InitButton();

					var player = GameManager.ParamManager.Player;

					switch( currency )
					{
						case Common.eCurrency.Gem	:
							// For gems, the player sees either the update button or the buy-gem
							// button in its place; with 50 gems and a cost of 100, isGem is false
							// and only buy-gem is shown.
							var isGem = player.Gem >= cost;
							CSTransform.SetSafeActive( m_UpdateButtonObj, isGem );
							CSTransform.SetSafeActive( m_BuyGemButtonObj, !isGem );
							break;
						case Common.eCurrency.Medal	:
							// Medals have no purchase button: the update button is always shown,
							// and it is disabled when the player holds fewer medals than cost.
							var isMedal = player.Medal >= cost;
							CSTransform.SetSafeActive( m_UpdateButtonObj, true );
							m_UpdateButton.Mode = ( isMedal == true ) ? eBtnInputMode.Enable : eBtnInputMode.Disable;
							break;
						case Common.eCurrency.Money	:
							// Money follows the gem rule and shows the buy-money button instead
							// when the balance is below cost.
							var isMoney = player.Money >= cost;
							CSTransform.SetSafeActive( m_UpdateButtonObj, isMoney );
							CSTransform.SetSafeActive( m_BuyMoneyButtonObj, !isMoney );
							break;
						default						:
							// For any other currency, none of the three option buttons is shown.
							Debug.LogWarning( "Not Found:" + currency );
							break;
					}
				}

				void InitButton()
				{
					CSTransform.SetSafeActive( m_UpdateButtonObj, false );
					CSTransform.SetSafeActive( m_BuyGemButtonObj, false );
					CSTransform.SetSafeActive( m_BuyMoneyButtonObj, false );

					m_UpdateButton.Mode = eBtnInputMode.Enable;
				}
			}
		}
	}
}
