/*
 * Builds and runs the confirmation dialog for receiving all reserved gifts. create tallies the
 * reserved gifts per category and instantiates one summary row per non-empty category, then the
 * dialog prefab, then attaches the rows to its grid. execute shows the dialog and waits for
 * Receive (Result true) or Cancel or back (Result false). It then hides the dialog and waits for
 * the hide to finish.
 */
using UnityEngine;
using System.Collections;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			public class cPrefabControllerHomeUIGiftCategoryGet : aPrefabController
			{
				private Samurai.App.Common.cPresentBox m_PresentBox;

				private UIScrollView m_ScrollView;		//スクロールビュー
				private UIGrid m_Grid;

				private UILabel m_Message;

				private cPrefabControllerHomeUIGiftCategoryItem[] m_Item;
				
				private Samurai.UI.cMbUIControlButton m_ReceiveButton;
				private Samurai.UI.cMbUIControlButton m_CancelButton;
				
				private bool m_ReceivePress = false;
				private bool m_CancelPress = false;
				
				private bool m_Result = false;

				/**
				* コンストラクタ
				*/
				public cPrefabControllerHomeUIGiftCategoryGet(aSceneController parentScene) :
					 base(parentScene)
				{
				}

				public bool Result
				{
					get
					{
						return m_Result;
					}
				}

				public IEnumerator create(Samurai.App.Common.cPresentBox box)
				{
					// 先にアイテムのタイプごとの集計を行う
					int[] list = new int[28];
					int total = 0;

					for (int i = 0; i < box.Count; i++)
					{
						Samurai.App.Common.cPresentItem gift = box.get(i);

						if( gift.Reserve )
						{
							// 加算値
							int cnt = 1;

							if( Samurai.App.Common.cItem.checkUnique( gift.Category ) )
							{
								cnt = 1;
							}
							else
							{
								cnt = gift.Count;
							}

							list[(int)gift.Category] += cnt;
							total++;
						}
					}


					cResourceManager rm = ParentScene.ResourceManager;
					cAssetBundle ab = null;

					ab = rm.Load("UI/Home/UIGiftCategoryItem", false);
					while (ab.IsLoading)
					{
						yield return null;
					}
					// Rows exist only for categories with a positive tally; other entries stay
					// null and are skipped below.
					m_Item = new cPrefabControllerHomeUIGiftCategoryItem[list.Length];
					for(int i=0;i<28;i++)
					{
						if( list[i] > 0)
						{
							m_Item[i] = new cPrefabControllerHomeUIGiftCategoryItem(ParentScene);
							rm.InstantiatePrefabUI(ab.Object, m_Item[i], eLayer.UI, string.Empty);
						}
					}
					ab.Unload(false);
					
					ab = rm.Load("UI/Home/UIGiftCategoryGet", false);
					
					while (ab.IsLoading)
					{
						yield return null;
					}
					// The dialog prefab is instantiated after the rows; Awake binds the scroll
					// view and grid the rows attach to.
					rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

					ab.Unload(false);
					
					//１つ入るか確認する
					for(int i=0;i<28;i++)
					{
						// Rows attach in category order, and Reposition then lays them out.
						if (m_Item[i] != null)
						{
							m_Item[i].add(m_ScrollView, m_Grid);
							m_Item[i].setText( (Samurai.App.Common.eItemCategory)i, list[i] );
							this.AddChildPrefabController(m_Item[i]);
						}
					}
					
					//グリットの再設定
					m_Grid.Reposition();

					// 文言
					m_Message.text = string.Format(Text.Get("HomeGiftsReceive"), total );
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

					m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
					m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();
					
					m_ReceiveButton = indexer.getGameObject("Receive").GetComponent<Samurai.UI.cMbUIControlButton>();
					m_CancelButton = indexer.getGameObject("Cancel").GetComponent<Samurai.UI.cMbUIControlButton>();

					m_Message = indexer.getGameObject("Message").GetComponent<UILabel>();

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
					m_ReceivePress = m_ReceiveButton.State == Samurai.eBtnState.Release;
					m_CancelPress = m_CancelButton.State == Samurai.eBtnState.Release;
				}
				
				/**
				*/
				public IEnumerator execute()
				{
					m_Result = false;

					//停止していた音の再生
					SoundManager.PlaySE("se009");
					
					// Waits for initialization before showing the dialog.
					while (this.IsInitialize == false)
					{
						yield return null;
					}
					
					//UIのモードの再生
					Show();

					m_ScrollView.ResetPosition();

					m_ScrollView.InitScrollBounds (false, true);

					while (true)
					{
						yield return null;
						
						//もらうを押した時の処理
						if (m_ReceivePress == true)
						{
							m_Result = true;
							break;
						}
						
						//キャンセルや戻るが押されていたら処理を抜ける
						if ( m_CancelPress == true || this.BackButton == true)
						{
							break;
						}

					}

					// 終わりはここでそろえてみる
					Hide();

					// Waits until the hide finishes so the caller can destroy the dialog.
					while(IsPlaying)
					{
						yield return null;
					}
				}
			}
		}
	}
}
