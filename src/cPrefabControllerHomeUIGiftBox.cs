/*
 * Runs the home-screen gift box. create loads the box prefab, gives each virtual-grid slot a
 * thumbnail, and splits the present box into unreceived and received lists. execute then runs a
 * loop that each frame reads the button flags latched by Update. Two filter tabs pick which list
 * the grid shows through updateList, which also moves newly received gifts from the pending list
 * to the front of the received list. "Receive all" reserves gifts and opens the category summary
 * dialog, while tapping a grid row opens the single-gift dialog. Both paths call the server,
 * refresh the lists and count, and show the level-up dialog when the player's level changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			public class cPrefabControllerHomeUIGiftBox : aPrefabController
			{
				//=========================================================================
				/**
				*/
				public class cDialogPreloader : aAssetBundlePreloader
				{
					public cDialogPreloader()
					{
					}
					
					/// <summary>
					/// Starts loading the UI/Home prefabs that the two gift dialogs later load, so
					/// the dialog paths in execute only have to wait on IsLoading before building
					/// them.
					/// </summary>
					public override void StartLoad(cResourceManager rm)
					{
						StartLoadBinder(rm, "UI/Home", new string[]{"UIGiftCategoryItem", "UIGiftGet"});
					}
				}
				
				/// <summary>
				/// Number of filter tabs: updateList shows unreceived gifts for index 0 and
				/// received gifts for any other index.
				/// </summary>
				private const int FILTER_MAX = 2;

				/// <summary>
				/// Denominator shown beside the unreceived count; a count above it makes SetCount
				/// pick the over-limit text.
				/// </summary>
				private const int COUNT_MAX = 500;				

				/// <summary>
				/// Started in execute and released after execute leaves its loop.
				/// </summary>
				private cDialogPreloader m_DialogPreloader = new cDialogPreloader();
				private Samurai.App.Common.cPresentBox m_PresentBox;

				private UIScrollView m_ScrollView;		//スクロールビュー
				private cMbUIVirtualGrid m_VGrid;

				private UILabel m_Count;
				private UILabel m_CountMax;

				private Samurai.App.Common.cPrefabControllerCommonItemThumb[] m_Thumb;
				private Samurai.App.Common.cThumbAtlasManager m_Manager;

				private GameObject m_NoItem;
				private UILabel m_NoItem_Label;
				/// <summary>
				/// Gifts not yet received; updateList moves entries out of it once their Got flag
				/// is set.
				/// </summary>
				private System.Collections.ArrayList m_PresentList = new System.Collections.ArrayList();
				/// <summary>
				/// Received gifts; gifts received during this screen are inserted at the front.
				/// </summary>
				private System.Collections.ArrayList m_ReceivedList = new System.Collections.ArrayList();

				private Samurai.UI.cMbUIControlButton m_MenuButton;
				private Samurai.UI.cMbUIControlButton m_BackButton;
				private Samurai.UI.cMbUIControlButton m_OpenButton;
				
				/// <summary>
				/// Set by Update to whether each button was released, and read by execute after it
				/// yields a frame.
				/// </summary>
				private bool m_MenuPress = false;
				private bool m_BackPress = false;
				private bool m_OpenPress = false;

				private Samurai.UI.cMbUIControlButton[] m_FilterButton;
				private Samurai.App.UICommon.cMbUICommonTabEffect[] m_FilterButtonEffect;
				private bool[] m_FilterPress;
				/// <summary>
				/// -1 means no tab chosen yet, so the first setFilter(0) is not skipped by its
				/// same-tab check.
				/// </summary>
				private int m_Filter = -1;

				/// <summary>
				/// Scene name taken from the generic menu; null means execute ended without one.
				/// </summary>
				private string m_NextScene = null;
				private int m_Current;
				
				/**
				* コンストラクタ
				*/
				public cPrefabControllerHomeUIGiftBox(aSceneController parentScene) :
					 base(parentScene)
				{
					// The filter arrays are sized here because Awake fills them by index.
					m_FilterButton = new Samurai.UI.cMbUIControlButton[FILTER_MAX];
					m_FilterButtonEffect = new Samurai.App.UICommon.cMbUICommonTabEffect[FILTER_MAX];
					m_FilterPress = new bool[FILTER_MAX];
				}
				
				public string NextScene
				{
					get
					{
						return m_NextScene;
					}
				}

				public IEnumerator create(Samurai.App.Common.cPresentBox box)
				{
					cResourceManager rm = ParentScene.ResourceManager;

					m_PresentBox = box;

					cAssetBundle ab = null;
					
					// Waits a frame at a time until the bundle finishes loading, instantiates the
					// box prefab with this controller attached, then unloads the bundle.
					ab = rm.Load("UI/Home/UIGiftBox", false);
					
					while (ab.IsLoading)
					{
						yield return null;
					}
					rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
					ab.Unload(false);

					//ボックスの生成
					int gridItemNum = m_VGrid.GridItemMax;
					// Only GridItemMax slot objects are made, whatever the number of gifts;
					// execute later ties slots to gifts through each slot's ParamIndex.
					m_VGrid.CreateItems(0);
					
					//itemの生成
					m_Thumb = new Samurai.App.Common.cPrefabControllerCommonItemThumb[gridItemNum];
					// Creates all slot thumbnails in one batch and waits for it to finish before
					// wiring them to slots.
					yield return cGameManager.StartCoroutine(Samurai.App.Common.cPrefabControllerCommonItemThumb.createArray(this.ParentScene, m_Thumb, eLayer.UI, 1.0f, 0));

					//itemのセット
					for (int i = 0; i < gridItemNum; i++)
					{
						cMbHomeUIGiftItem gridItem = m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIGiftItem>();
                        Samurai.App.Common.cPrefabControllerCommonItemThumb thumbItem = m_Thumb[i];
                        // Each slot gets the thumbnail with the same index, set to its simplest
                        // display and registered as a child controller.
                        thumbItem.setUIListItemRootEnable(false);
						
						gridItem.SetThumbController(thumbItem);
						thumbItem.setUnknown(false);
						
						thumbItem.setVerySimple();
						this.AddChildPrefabController(thumbItem);
					}

					//VGridの開始
					cGameManager.StartCoroutine(m_VGrid.CoroutineMode());

					//サムネ管理クラスの生成
					m_Manager = new Samurai.App.Common.cThumbAtlasManager();
					// The atlas manager's execute cycle is started in execute, and its finish is
					// awaited at the end of execute.
					m_Manager.add(m_Thumb, null);

					// 受取リストを作っておく
					this.m_PresentList.Clear();
					this.m_ReceivedList.Clear();

					//アイテム存在確認
					{
						// Splits the box by Got flag: for example, a box of 5 gifts with 2
						// received leaves 3 in m_PresentList and 2 in m_ReceivedList.
						for (int i = 0; i < m_PresentBox.Count; i++)
						{
							Samurai.App.Common.cPresentItem gift = m_PresentBox.get(i);

							if( gift.Got )
							{
								this.m_ReceivedList.Add( gift );
							}
							else
							{
								this.m_PresentList.Add( gift );
							}
						}
					}


					// 表示するかは別にして、検索は未取り分だけ行うよう決めた
					m_VGrid.Clear();
					// The grid starts with unreceived gifts only; setFilter(0) in execute rebuilds
					// it through updateList.
					m_VGrid.SetParam(this.m_PresentList);		//ここでパラム数を設定する
					m_VGrid.Refresh();
					m_VGrid.ResetPosition();	//これで初期位置をセットし直す
					
					m_ScrollView.ResetPosition();

					m_ScrollView.InitScrollBounds (false, true);

					// Disabled for an empty box; updateList later sets the mode again from the tab
					// and the list it shows.
					m_OpenButton.Mode = ( (m_PresentBox.Count <= 0)? Samurai.eBtnInputMode.OFF : Samurai.eBtnInputMode.NORMAL );

					// 表示数を表示する
					this.SetCount();
				}
				
				//--------------------------------
				// MonoBehaviourメソッド
				//--------------------------------
				/**
				*/
				public override void Awake()
				{
					// Binds widgets by name through the prefab's indexer; the tab objects are
					// named Filter0, Filter1 and so on.
					Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

					m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
					m_VGrid = indexer.getGameObject("VGrid").GetComponent<cMbUIVirtualGrid>();

					m_NoItem = indexer.getGameObject("NoItem");
					m_NoItem_Label = indexer.getComponent<UILabel>("NoItem_Label");

					m_MenuButton = indexer.getGameObject("Menu").GetComponent<Samurai.UI.cMbUIControlButton>();
					m_BackButton = indexer.getGameObject("Back").GetComponent<Samurai.UI.cMbUIControlButton>();
					m_OpenButton = indexer.getGameObject("Open").GetComponent<Samurai.UI.cMbUIControlButton>();

					m_Count = indexer.getGameObject("Count").GetComponent<UILabel>();
					m_CountMax = indexer.getGameObject("CountMax").GetComponent<UILabel>();

					// フィルタ
					for (int i = 0; i < FILTER_MAX; i++)
					{
						m_FilterButton[i] = indexer.getGameObject("Filter" + i).GetComponent<Samurai.UI.cMbUIControlButton>();
						m_FilterButtonEffect[i] = indexer.getGameObject("Filter" + i).GetComponent<Samurai.App.UICommon.cMbUICommonTabEffect>();

						// All tab highlights start off until setFilter enables the chosen one.
						m_FilterButtonEffect[i].SetEnable(false);
					}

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
					// Before initialization ends and while IsPlaying is true, the flags keep their
					// previous values.
					if (this.IsInitialize == false) return;
					if (this.IsPlaying == true) return;

					m_BackPress	= m_BackButton.State == Samurai.eBtnState.Release;
					m_MenuPress	= m_MenuButton.State == Samurai.eBtnState.Release;
					m_OpenPress	= m_OpenButton.State == Samurai.eBtnState.Release;

					for (int i = 0; i < FILTER_MAX; i++)
					{
						m_FilterPress[i] = m_FilterButton[i].State == Samurai.eBtnState.Release;
					}
				}
				

				//実行処理
				public IEnumerator execute()
				{
					//初期化
					m_NextScene =null;

					//itemのサイクル開始
					if(m_Manager != null) cGameManager.StartCoroutine(m_Manager.execute());

					//バイナリデータのプリロードを始める
					m_DialogPreloader.StartLoad(ResourceManager);

					// 開始
					Show();
						
					// フィルタは選ばれていないことにする
					m_Filter = -1;
					// Forces tab 0: this builds the unreceived list, highlights its tab and resets
					// the scroll.
					setFilter(0);

					//ハイフェードイン
					GenericUI.FadeIn( 0f );

					//UI処理開始
					while (true)
					{
						// Yields first so Update has latched this frame's button states before
						// they are read.
						yield return null;
						
						//汎用側が継続中の時は１フレームを返して処理を終える
						if (GenericUI.IsGenericMenuShow)
						{
							// While the generic menu is showing, only a non-empty scene name from
							// it ends the loop, and all other buttons are ignored.
							string id = GenericUI.GetNextSceneName();
							
							if (id != string.Empty)
							{
								m_NextScene = id;
								break;
							}

							//以下はトップレベルの発生させない
							continue;
						}
						
						// Button priority is menu, then receive-all, then tabs, grid rows and
						// back.
						if( m_MenuPress )
						{
							GenericUI.ShowGenericMenu();
						}
						else if (m_OpenPress)
						{
							//すべてをもらうを押した時の処理
							// 受け取り予約をした数を調べて
							if( m_PresentBox.reserveAll() > 0 )
							{
								// Runs the summary dialog for the reserved gifts, then clears the
								// reservations so a later single-gift reservation starts from
								// empty.
								yield return cGameManager.StartCoroutine(executeDialogAll());
								
								// 予約を空にして
								m_PresentBox.clearReserve();
							}
							else
							{
								// When nothing could be reserved, shows a closable message and
								// waits until it is closed.
								GenericUI.ShowCloseDialog(Text.Get("HomeGiftReceive"), Text.Get("HomeGiftZero"));
								
								while (GenericUI.IsShowDialog == true)
								{
									yield return null;
								}
							}
						}
						else
						{
							// Only the first pressed tab is applied.
							for (int i = 0; i < FILTER_MAX; i++)
							{
								if (m_FilterPress[i] == true)
								{
									setFilter(i);
									break;
								}
							}



							//ページボタンの取得
							{
								// Scans the grid slots: a slot whose ParamIndex falls outside 0 to
								// ParamCount - 1 holds no gift and is skipped, and only the first
								// released slot opens its gift's dialog, followed by the
								// quest-open popup.
								int max = m_VGrid.GridItemCount;
								
								for (int i = 0; i < max; i++)
								{
									cMbHomeUIGiftItem gridItem = m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIGiftItem>();
									int gdx = gridItem.ParamIndex;
									
									if (gdx < 0) continue;
									if( m_VGrid.ParamCount <= gdx) continue;
									if( gridItem.Button.State != Samurai.eBtnState.Release) continue;

									// 合ってる人がいるので
									Samurai.App.Common.cPresentItem data = (Samurai.App.Common.cPresentItem)m_VGrid.Param[gdx];

									// 確認ダイアログの処理
									yield return cGameManager.StartCoroutine(executeDialogOne( data) );

									// ポップアップを出す処理
									yield return cGameManager.StartCoroutine(GameManager.ParamManager.QuestOpenExec(this.ParentScene));

									break;
								}
							}

							// 誰かが選ばれていたら
							if (m_NextScene != null) break;

							//戻る
							if ( m_BackPress || this.BackButton) break;
						}	// 全部のボタンの処理
					}

					// プリローダをここで解放
					m_DialogPreloader.Release();
					
					// ハイフェードアウト
					GenericUI.FadeOut( 0f );
					
					// Waits for the fade-out before stopping the grid coroutine and hiding.
					while( GenericUI.IsFadePlaying)
					{
						yield return null;
					}
								
					// Ends the CoroutineMode loop started in create.
					m_VGrid.CoroutineModeEnd();

					// 閉じる
					Hide();
					
					//サムネマネージャの終了
					if(m_Manager != null) yield return cGameManager.StartCoroutine(m_Manager.finish());
				}

				// のこり表示数を設定する
				public void SetCount()
				{
					// For example, 520 pending gifts exceed 500 and select "CommonNumeratorOver",
					// while 12 use "CommonNumerator"; the denominator always shows 500.
					int count = this.m_PresentList.Count;
					int max = COUNT_MAX;
					
					string name = ( count > max ? "CommonNumeratorOver" : "CommonNumerator" );

					m_Count.text = string.Format(Text.Get(name), count);
					m_CountMax.text = string.Format(Text.Get("CommonDenominator"), max);
				}

				// 確認ダイアログを呼ぶ
				private IEnumerator executeDialogAll()
				{
					// Level is captured before the dialog so a level-up caused by receiving can be
					// detected afterward.
					Samurai.App.Common.cPlayer player = this.GameManager.ParamManager.Player;
					int level = player.Level;


					// ロードが終わっていない時は終わるまで待つ
					while (m_DialogPreloader.IsLoading)
					{
						yield return null;
					}

					// 追加のフェードはなし
					cPrefabControllerHomeUIGiftCategoryGet dialog = new cPrefabControllerHomeUIGiftCategoryGet(this.ParentScene);

					// bool を受け取る
					yield return cGameManager.StartCoroutine(dialog.create(m_PresentBox));

					// だめだと押されたら終了
					yield return cGameManager.StartCoroutine(dialog.execute());

					// もらえた時は内部処理
					if( dialog.Result == true )
					{
						// サーバー処理
						Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
						// After the server call, updateList(false) moves gifts now marked Got
						// without resetting the scroll.
						yield return cGameManager.StartCoroutine(server.getPresent(m_PresentBox));

						// 位置は保存する
						updateList(false);

						//表示更新
						this.SetCount();
					}

					// 終われば消す
					dialog.Destroy(true);

					// On a level change, shows the level-up dialog on the UI_Over layer with the
					// old and new level, syncs the kunoichi list and runs any pending notices.
					if (level != player.Level)
					{
						//レベルが上がっていたら
						Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp dialogLvup = new Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp(this.ParentScene);
						yield return cGameManager.StartCoroutine(dialogLvup.create(eLayer.UI_Over));
						yield return cGameManager.StartCoroutine(dialogLvup.execute(player.Name, level, player.Level));
						dialogLvup.Destroy(true);
						
						Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
						yield return cGameManager.StartCoroutine(server.syncKunoichiList(this.GameManager.ParamManager.Player.KunoichiList));
						
						//	そしてポップアップチェック
						cGameManager gameMng = cGameManager.GetInstance();
						if(gameMng.Notice.Check() == true) yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
					}
					
					// ポップアップを出す処理
					yield return cGameManager.StartCoroutine(GameManager.ParamManager.QuestOpenExec(this.ParentScene));


				}

				// 個別の確認ダイアログを呼ぶ
				private IEnumerator executeDialogOne( Samurai.App.Common.cPresentItem gift)
				{
					// A null gift ends at once without a dialog.
					if( gift == null ) yield break;

					// ロードが終わっていない時は終わるまで待つ
					while (m_DialogPreloader.IsLoading)
					{
						yield return null;
					}

					// 受け取り済みなのでエラーを返す
					if (gift.Got == true)
					{
						// An already received gift gets the error form of the dialog, which offers
						// only OK.
						yield return cGameManager.StartCoroutine(executeDialogOne_Error( gift) );
					}
					else
					{
						// 受け取りに行けるか尋ねる
						// 確認ダイアログ表示
						if( gift.reserve() == true)
						{
							// When the gift can be reserved it goes to confirmation, and the
							// reservation is cleared afterward; otherwise the error dialog
							// explains why, based on the gift's category.
							yield return cGameManager.StartCoroutine(executeDialogOne_Confirm(gift) );
		
							// 予約を空にして
							m_PresentBox.clearReserve();
						}
						else
						{
							yield return cGameManager.StartCoroutine(executeDialogOne_Error(gift) );
						}
					}
				}

				// 確認ダイアログ
				private IEnumerator executeDialogOne_Confirm( Samurai.App.Common.cPresentItem gift)
				{
					// Same flow as executeDialogAll, but with the single-gift dialog.
					Samurai.App.Common.cPlayer player = this.GameManager.ParamManager.Player;
					int level = player.Level;

					// 追加のフェードはなし
					cPrefabControllerHomeUIGiftGet dialog = new cPrefabControllerHomeUIGiftGet(this.ParentScene);

					// bool を受け取る
					yield return cGameManager.StartCoroutine(dialog.create( gift, false));

					// だめだと押されたら終了
					yield return cGameManager.StartCoroutine(dialog.execute());

					// もらえた時は内部処理
					if( dialog.Result == true )
					{
						// サーバー処理
						Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
						// Passes the whole box to the server, with this gift as the one just
						// reserved.
						yield return cGameManager.StartCoroutine(server.getPresent(m_PresentBox));

						// 位置は保存する
						updateList(false);

						//表示更新
						this.SetCount();
					}

					// 終われば消す
					dialog.Destroy(true);

					if (level != player.Level)
					{
						//レベルが上がっていたら
						Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp dialogLvup = new Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp(this.ParentScene);
						yield return cGameManager.StartCoroutine(dialogLvup.create(eLayer.UI_Over));
						yield return cGameManager.StartCoroutine(dialogLvup.execute(player.Name, level, player.Level));
						dialogLvup.Destroy(true);

						Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
						yield return cGameManager.StartCoroutine(server.syncKunoichiList(this.GameManager.ParamManager.Player.KunoichiList));
						
						//	そしてポップアップチェック
						cGameManager gameMng = cGameManager.GetInstance();
						if(gameMng.Notice.Check() == true) yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
					}

				}

				// 確認ダイアログ
				private IEnumerator executeDialogOne_Error( Samurai.App.Common.cPresentItem gift)
				{
					// 追加のフェードはなし
					cPrefabControllerHomeUIGiftGet dialog = new cPrefabControllerHomeUIGiftGet(this.ParentScene);

					// bool を受け取る
					yield return cGameManager.StartCoroutine(dialog.create( gift, true));

					// だめだと押されたら終了
					yield return cGameManager.StartCoroutine(dialog.execute());

					// 終われば消す
					dialog.Destroy(true);
				}

				// フィルタを設定する
				private void setFilter( int no)
				{
					// おなじ所が押されたら
					if( m_Filter == no) return;

					// 保管
					m_Filter = no;

					// 一回だけエフェクトをオフにして
					for (int i = 0; i < FILTER_MAX; i++)
					{
						// Enables only the chosen tab's highlight and skips null entries.
						if (m_FilterButtonEffect[i] != null)
						{
							m_FilterButtonEffect[i].SetEnable(i == no);
						}
					}




					// 選んだ項目を表示する
					updateList( true );
				}

				private void setFilter_afterGet()
				{
					// 選んだ項目を表示する
					updateList( false );
				}

				/// <summary>
				/// Rebuilds the grid for the current tab; resetscroll false keeps the scroll
				/// position after a gift is received.
				/// </summary>
				private void updateList( bool resetscroll = true )
				{
					// まず全部見て、受け取っているものを移動する
					for (int i = m_PresentList.Count - 1; i >= 0; i-- )
					{
						Samurai.App.Common.cPresentItem iGift = (Samurai.App.Common.cPresentItem)m_PresentList[i];
						if( iGift.Got )
						{
							m_PresentList.Remove( iGift );
							m_ReceivedList.Insert(0, iGift );
						}
					}

					System.Collections.ArrayList list = null;
					string notexist = null;
					// Receive-all is enabled only on tab 0 with a non-empty list.
					bool socond = true;

					if( m_Filter == 0 )
					{
						list = this.m_PresentList;
						notexist = Text.Get( "HomeGiftNoItem_yet");
					}
					else
					{
						list = this.m_ReceivedList;
						notexist = Text.Get( "HomeGiftNoItem_already");
						socond = false;

					}


					// An empty list shows the tab-specific "no item" text.
					if ((list == null) || (list.Count == 0))
					{
						m_NoItem_Label.text = notexist;
						CSTransform.SetSafeActive(m_NoItem, true);
						socond = false;
					}
					else
					{
						CSTransform.SetSafeActive(m_NoItem, false);
					}

					// リストがなくてもデータが入っていると表示が消えるので注意
					m_OpenButton.Mode = ( socond ? Samurai.eBtnInputMode.NORMAL : Samurai.eBtnInputMode.OFF );

					//リストの総数を再設定する
					m_VGrid.Clear ();
					// Clears and refills the grid from the chosen list, so the slot count follows
					// the new list length.
					m_VGrid.SetParam(list);		//ここでパラム数を設定する
					m_VGrid.ForceUpdate();

					// 位置を先頭に戻す
					if( resetscroll ) m_ScrollView.ResetPosition();

					// リセットできてない感がすごいので追加
					m_ScrollView.UpdateScrollbars(true);
					m_ScrollView.RestrictWithinBounds(true, false, true);
				}
			}
		}
	}
}
