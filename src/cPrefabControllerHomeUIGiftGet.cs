/*
 * Shows one gift for receiving, in confirm or error form. create builds the item thumbnail and
 * dialog prefab, loads the thumbnail atlas, places the thumbnail under the Item anchor, and fills
 * the labels. In error form the receive button is hidden and a second text says why the gift can't
 * be taken. execute shows the dialog and waits for Receive (Result true) or OK, Cancel or back
 * (Result false), then hides it. OnDestroy starts releasing the thumbnail atlas.
 */
using UnityEngine;
using System.Collections;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			public class cPrefabControllerHomeUIGiftGet : aPrefabController
			{
				//プレハブに保持するリストの参照情報
				private Samurai.App.Common.cPrefabControllerCommonItemThumb m_Thumb;
				
				private Samurai.UI.cMbUIControlButton m_ReceiveButton;
				private Samurai.UI.cMbUIControlButton m_CancelButton;
				private Samurai.UI.cMbUIControlButton m_OKButton;
				
				private GameObject m_ReceiveButtonObj;
				private GameObject m_OKButtonObj;
				
				private UILabel m_Title;
				private UILabel m_Text;
				private UILabel m_Text2;
				private UILabel m_Count;
				
				private GameObject m_ItemObject;
				
				private bool m_ReceivePress = false;
				private bool m_CancelPress = false;
				private bool m_OKPress = false;
				
				private bool m_Result = false;

				/**
				* コンストラクタ
				*/
				public cPrefabControllerHomeUIGiftGet(aSceneController parentScene) :
					 base(parentScene)
				{
				}
				
				public IEnumerator create(Samurai.App.Common.cPresentItem gift, bool error)
				{
					cResourceManager rm = ParentScene.ResourceManager;
					
					//Thumbの生成
					m_Thumb = new Samurai.App.Common.cPrefabControllerCommonItemThumb(ParentScene);
					
					// The thumbnail is created first, but it is placed only after the dialog
					// prefab exists, because Awake binds the Item anchor it attaches to.
					yield return cGameManager.StartCoroutine(m_Thumb.create(eLayer.UI, 1.0f));
					
					cAssetBundle ab = null;
					
					ab = rm.Load("UI/Home/UIGiftGet", false);
					
					while (ab.IsLoading)
					{
						yield return null;
					}
					rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

					ab.Unload(false);

					
					// 数値なら数値
					if( Samurai.App.Common.cItem.checkNumerical( gift.Category ) )
					{
						m_Thumb.setItem(gift, Samurai.App.Common.eItemThumbType.Simple);
					}
					else
					{
						m_Thumb.setItem(gift, Samurai.App.Common.eItemThumbType.None);
					}

					//Thumbの生成
					yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());
					
					//親と位置の設定
					m_Thumb.Object.transform.parent = m_ItemObject.transform;
					m_Thumb.Object.transform.localPosition = Vector3.zero;
					m_Thumb.Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
					this.AddChildPrefabController(m_Thumb);
					
					// ここで表示する文言を作る
					string count_text = Samurai.App.Common.Utility.getItemNameWithCounterSuffix(
							gift.Category,
							gift.Name,
							gift.ID, 
							gift.Count );
					
					m_Count.text = count_text;
					m_Text.text = gift.Comment;
					
					string title_text = Text.Get("HomeGiftReceiveTitle1");
					
					// Error form: only an already received gift switches to the second title;
					// otherwise Text2 picks a category-specific message with a general fallback.
					if(error) {
						
						CSTransform.SetSafeActive(m_ReceiveButtonObj, false);
						
						if( gift.Got )
						{
							m_Text2.text = Text.Get("HomeGiftReceived");
							
							title_text = Text.Get("HomeGiftReceiveTitle2");
						}
						else if( gift.Category == Samurai.App.Common.eItemCategory.Samurai)
						{
							m_Text2.text = Text.Get("HomeGiftFullSamurai");
						}
						else if( gift.Category == Samurai.App.Common.eItemCategory.Weapon)
						{
							m_Text2.text = Text.Get("HomeGiftFullWeapon");
						}
						else if (gift.Category == Samurai.App.Common.eItemCategory.PlayerLife)
						{
							m_Text2.text = Text.Get("HomeGiftFullLife");
						}
						else
						{
							m_Text2.text = Text.Get("HomeGiftFull");
						}
					}else{
						
						m_Title.text = Text.Get("HomeGiftReceiveTitle1");
						
						// Confirm form hides the OK button, its after-receive object and the
						// second text.
						CSTransform.SetSafeActive(m_OKButton.gameObject, false);
						CSTransform.SetSafeActive(m_OKButtonObj, false);
						CSTransform.SetSafeActive(m_Text2.gameObject, false);
					}
					
					m_Title.text = title_text;
				}
				
				public override void OnDestroy()
				{
					//あればアトラスのアンロード
					cGameManager.StartCoroutine(m_Thumb.releaseAtlas());
				}
				

				//--------------------------------
				// MonoBehaviourメソッド
				//--------------------------------
				/**
				*/
				public override void Awake()
				{
					this.m_childHideOff = true;
					Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
					
					m_ItemObject = indexer.getGameObject("Item");
					
					m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
					m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
					m_Text2 = indexer.getGameObject("Text2").GetComponent<UILabel>();
					m_Count = indexer.getGameObject("Count").GetComponent<UILabel>();
					
					m_ReceiveButton = indexer.getGameObject("Receive").GetComponent<Samurai.UI.cMbUIControlButton>();
					m_ReceiveButtonObj = indexer.getGameObject("ReceiveObj");
					m_CancelButton = indexer.getGameObject("Cancel").GetComponent<Samurai.UI.cMbUIControlButton>();
					m_OKButton = indexer.getGameObject("Ok").GetComponent<Samurai.UI.cMbUIControlButton>();
					m_OKButtonObj = indexer.getGameObject("AfterReceiveObj");
					
					this.ShowInit();
				}
				
				/**
				*/
				public override void Start()
				{
					this.InitializeEnd();
				}
				
				/**
				*/
				public override void Update()
				{
					if (this.IsInitialize == false) return;
					if (this.IsPlaying == true) return;
					
					// Latched each frame and read by execute after it yields.
					m_CancelPress = m_CancelButton.State == Samurai.eBtnState.Release;
					m_ReceivePress = m_ReceiveButton.State == Samurai.eBtnState.Release;
					m_OKPress = m_OKButton.State == Samurai.eBtnState.Release;
				}
				
				/**
				*/
				public IEnumerator execute()
				{
					m_Result = false;

					//停止していた音の再生
					SoundManager.PlaySE("se009");
					
					while (this.IsInitialize == false)
					{
						yield return null;
					}


					// 表示させるんだもんね
					Show();
					
					while (true)
					{
						yield return null;
						
						// OK, Cancel and back are checked before Receive, so when both are latched
						// in one frame the result stays false.
						if (m_OKPress == true || m_CancelPress == true || this.BackButton == true)
						{
							break;
						}
						
						//もらうを押した時の処理
						if (m_ReceivePress == true)
						{
							m_Result = true;
							break;
						}
					}
					
					Hide();
					
					// Waits until the hide finishes so the caller can destroy the dialog.
					while(IsPlaying)
					{
						yield return null;
					}
				}

				public bool Result
				{
					get
					{
						return m_Result;
					}
				}
			}
		}
	}
}
