/*
 * Runs a modal dialog where the player picks how many of one material to sell or to feed into a
 * fusion, with a running total. Create sets the starting count, loads the prefab on the UI_Over
 * layer, titles it for the chosen Type, builds a samurai thumbnail inside IconBase and then draws
 * the values. Execute shows the dialog and applies one button action per frame from flags that
 * Update refreshes, until OK or cancel; the caller then reads Value. The thumbnail's atlas is
 * released before Create builds a new thumbnail and again when the controller is destroyed.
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

			public class cPrefabControllerHomeUIMaterialSelectDialog :
				aPrefabController
			{
				public enum Type
				{
					Sell	= 0,	//素材売る
					Fusion	= 1		//素材を武具へ
				}

				public cPrefabControllerHomeUIMaterialSelectDialog(
					aSceneController	parentScene
				) : base( parentScene )
				{
				}

				UI.cMbUIControlIndexer		m_Indexer;

				GameObject					m_IconBase;
				UILabel						m_UnitName;
				UILabel						m_UnitMoney;
				UILabel						m_SelectValue;
				UILabel						m_SelectValueMax;
				UILabel						m_AllMoney;
				UILabel						m_Title;
				UILabel						m_MoenyName;
				UILabel						m_AllMoneyName;
				GameObject					m_SpriteMax;

				UI.cMbUIControlButton		m_ClearButton;
				UI.cMbUIControlButton		m_DecButton;
				UI.cMbUIControlButton		m_IncButton;
				UI.cMbUIControlButton		m_MaxButton;
				UI.cMbUIControlButton		m_OkButton;
				UI.cMbUIControlButton		m_CancelButton;

				bool						m_PressClear;
				bool						m_PressDec;
				bool						m_PressInc;
				bool						m_PressMax;
				bool						m_PressOk;
				bool						m_PressCancel;

				cPrefabControllerCommonSamuraiThumb	m_Thumb;

				int		m_NowValue;
				/// <summary>
				/// The count that cancel restores. It is the value passed to Create, even when the
				/// shown count started at 1.
				/// </summary>
				int		m_StartValue;
				int		m_Max;
				int		m_Value;		//１個あたりの選択数
				Type	m_Type;		//表示形態

				cFusionUpgradeCalc	m_Calc;

				cSamurai m_Samurai;

				/// <summary>
				/// The chosen count, read after Execute; after a cancel it equals the start value.
				/// </summary>
				public int Value
				{
					get
					{
						return m_NowValue;
					}
				}

				public IEnumerator Create(
					cSamurai	samurai,
					int			one_value,
					int			value,
					int			max,
					Type		type,
					cFusionUpgradeCalc calc = null
				)
				{
					m_Samurai = samurai;

					m_StartValue = value;
					// Sets the starting count. A nonzero value is used as is. With value 0, the
					// count is 1 when max is above 0 and 0 when max is 0. So value 0 with max 5
					// starts at 1, yet cancel still returns 0.
					if( m_StartValue == 0 )
					{
						if( max == 0 )
						{
							m_NowValue = 0;
						}
						else
						{
							m_NowValue = 1;
						}
					}
					else
					{
						m_NowValue = m_StartValue;
					}
					m_Max = max;

					m_Type = type;

					var resMan = ParentScene.ResourceManager;

					var ab = resMan.Load( "UI/Home/UIUnitMaterialSelectDialog", false );
					while( ab.IsLoading == true ) yield return null;

					resMan.InstantiatePrefabUI(
						ab.Object,
						this,
						eLayer.UI_Over,
						string.Empty
					);

					ab.Unload( false );

					// The Max marker starts hidden; only UpdateValue in Fusion mode turns it on.
					CSTransform.SetSafeActive( m_SpriteMax, false );

					// calc is only read in Fusion mode, so a Fusion dialog needs a non-null calc.
					m_Calc = calc;

					// The per-unit amount, shown in UnitMoney and multiplied by the count for the
					// Sell total.
					m_Value = one_value;

					if( type == Type.Sell )
					{
						m_Title.text = Text.Get( "HomeMaterialSellDialogTitle" );
						m_MoenyName.text = Text.Get( "HomeMaterialSellDialogMoney" );

						m_AllMoneyName.text = Text.Get( "HomeMaterialSellDialogAllMoney" );
					}
					else if( type == Type.Fusion )
					{
						m_Title.text = Text.Get( "HomeFusionMaterialSelectTitle" );
						m_MoenyName.text = Text.Get( "HomeFusionMaterialSelectValue" );
						m_AllMoneyName.text = Text.Get( "HomeFusionMaterialSelectAllValue" );
					}

					// Releases any thumbnail atlas held from an earlier Create before a new
					// thumbnail replaces m_Thumb; on the first call m_Thumb is null and nothing
					// happens.
					yield return cGameManager.StartCoroutine( Release() );
					// サムライアイコン制作

					m_Thumb			= new cPrefabControllerCommonSamuraiThumb( ParentScene );
					yield return cGameManager.StartCoroutine(
						m_Thumb.create( eLayer.UI_Over, 1.0f )
					);
					// The thumbnail is moved under IconBase, reset to its origin and unit scale,
					// and has its buttons turned off.
					CSTransform.SetParent( m_Thumb.Object, m_IconBase.gameObject, true );
					m_Thumb.Object.transform.localPosition = Vector3.zero;
					m_Thumb.Object.transform.localScale = Vector3.one;
					m_Thumb.enableButton( false, false );
					m_Thumb.SetSafeActive( false );

					m_Thumb.setSamurai( samurai, eSamuraiThumbType.None );
					yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );

					m_Thumb.Show( 0.0f );


					//表示
					m_UnitName.text = samurai.Name;
					m_UnitMoney.text = m_Value.ToString();
					m_SelectValueMax.text = string.Format(
						"/{0}",
						max
					);

					// Draws the starting count and total once, before Execute shows the dialog.
					UpdateValue();
				}

				public IEnumerator Execute()
				{
					Show(0.0f);

					while( true )
					{
						//クリア
						if( m_PressClear == true )
						{
							m_NowValue = 0;
							UpdateValue();
						}
						else if( m_PressDec == true && m_NowValue > 0 )//減らす
						{
							// Decrease stops at 0 and increase stops at m_Max; because both
							// buttons also count while held, holding one steps the count once per
							// frame.
							m_NowValue--;
							UpdateValue();
						}
						else if( m_PressInc == true && m_NowValue < m_Max )//増やす
						{
							m_NowValue++;
							UpdateValue();
						}
						else if( m_PressMax == true )//上限
						{
							m_NowValue = m_Max;
							UpdateValue();
						}
						else if( m_PressOk == true )//終了
						{
							break;
						}
						else if( m_PressCancel == true )//NOと同じ
						{
							// Cancel discards the edits by restoring the start value before
							// leaving the loop.
							m_NowValue = m_StartValue;
							break;
						}

						yield return null;
					}

					Hide( 0.0f );

					yield return null;
				}


				public override void Awake ()
				{
					// Looks up the labels, buttons and the IconBase and Max objects by name
					// through the prefab's indexer; the other methods rely on these fields.
					m_Indexer = Object.GetComponent<UI.cMbUIControlIndexer>();

					m_IconBase = m_Indexer.getGameObject( "IconBase");
					m_UnitName = m_Indexer.getComponent< UILabel >( "UnitName");
					m_UnitMoney = m_Indexer.getComponent< UILabel >("UnitMoney");
					m_SelectValue = m_Indexer.getComponent< UILabel >("SelectValue" );
					m_SelectValueMax = m_Indexer.getComponent< UILabel >("SelectValueMax" );
					m_AllMoney = m_Indexer.getComponent< UILabel >("AllMoney" );

					m_ClearButton = m_Indexer.getComponent< UI.cMbUIControlButton >("ButtonClear" );
					m_DecButton= m_Indexer.getComponent< UI.cMbUIControlButton >("ButtonDec" );
					m_IncButton= m_Indexer.getComponent< UI.cMbUIControlButton >("ButtonInc" );
					m_MaxButton= m_Indexer.getComponent< UI.cMbUIControlButton >("ButtonMax" );
					m_OkButton= m_Indexer.getComponent< UI.cMbUIControlButton >("ButtonOk" );
					m_CancelButton = m_Indexer.getComponent< UI.cMbUIControlButton >("ButtonCancel" );

					m_Title = m_Indexer.getComponent< UILabel >("LabelTitle" );
					m_MoenyName = m_Indexer.getComponent< UILabel >("LabelValueName" );
					m_AllMoneyName = m_Indexer.getComponent< UILabel >("LabelAllValueName" );
					m_SpriteMax = m_Indexer.getGameObject("Max" );
					ShowInit();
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

					m_PressClear = m_ClearButton.State == eBtnState.Release;
					// Dec and Inc also count HoldOn, so they repeat while held; Clear, Max, OK and
					// cancel fire only on Release.
					m_PressDec = m_DecButton.State == eBtnState.Release || m_DecButton.State == eBtnState.HoldOn;
					m_PressInc = m_IncButton.State == eBtnState.Release || m_IncButton.State == eBtnState.HoldOn;
					m_PressMax = m_MaxButton.State == eBtnState.Release;
					m_PressOk = m_OkButton.State == eBtnState.Release;
					// The back button counts as cancel.
					m_PressCancel = (m_CancelButton.State == eBtnState.Release) || BackButton;
				}

				public override void OnDestroy()
				{
					// Release is started as a coroutine through cGameManager before the base
					// teardown, so the thumbnail atlas is released when the dialog is destroyed.
					cGameManager.StartCoroutine( Release() );
					base.OnDestroy();
				}

				void UpdateValue()
				{
					m_SelectValue.text = m_NowValue.ToString();
					// The count turns red when it exceeds m_Max, which can only happen when the
					// start value is above max.
					m_SelectValue.color = ( m_NowValue > m_Max ) ? Color.red : Color.white;

					if( m_Type == Type.Sell )
					{
						// The Sell total is the count times the per-unit amount: 3 selected at 120
						// each shows 360.
						m_AllMoney.text = ( m_NowValue * m_Value ).ToString();
					}
					else if( m_Type == Type.Fusion )
					{
						var over = false;
						// Fusion asks m_Calc for the experience the count would give; when over is
						// set, the total turns red and the Max marker is shown.
						var exp =  m_Calc.GetMaterialsExp( m_Samurai, m_NowValue, out over );
						m_AllMoney.text = exp.ToString();
						m_AllMoney.color = ( over == false ) ? Color.white : Color.red;

						CSTransform.SetSafeActive( m_SpriteMax, over );
					}
				}

				IEnumerator Release()
				{
					// Does nothing until a thumbnail exists.
					if( m_Thumb != null )
					{
						yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
					}
				}
			}
		}
	}
}
