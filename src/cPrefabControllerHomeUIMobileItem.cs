/*
 * Shows the player's five mobile item slots on the home screen and lets the player change them
 * through an item select dialog. The constructor allocates the five slots and takes the player's
 * mobile item list. Create builds the thumbnails, loads the prefab, moves the thumbnails into its
 * grid and sets their input mode. selectItem opens the dialog and loops until a scene change, a
 * cancel or a decision; only a decision keeps the new items and reloads the slot thumbnails
 * through updateItemSlots. m_ServerUpdate records that the list changed, and sendServer sends it
 * only while that flag is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			using App.Common;
			using Network;

			/// <summary>
			/// ホームシーンで使うモバイルアイテムのプレハブコントローラー
			/// </summary>
			public class cPrefabControllerHomeUIMobileItem : aPrefabController
			{
				/// <summary>
				/// Scale passed to createArray for each slot thumbnail.
				/// </summary>
				const float THUMB_SCALE = 0.45f;

				public cPrefabControllerHomeUIMobileItem(
					aSceneController	parentScene
				) : base( parentScene )
				{
					// The slot count 5 is repeated in ChargeItem, selectItem, updateItemSlots and
					// setItemThumbInputEnable, so changing it means changing each of them.
					m_Item			= new cItem[ 5 ];
					m_ItemThumb		= new cPrefabControllerCommonItemThumb[ 5 ];
					m_MobileItemList= GameManager.ParamManager.Player.MobileItemList;
				}

				//ボタン押し中
				public bool PressButton
				{
					get
					{
						return m_PressButton;
					}
				}

				//クノイチの武器が変更できるかチェック
				public Func< bool >	CheckChangeKunoichiFunc
				{
					// This is set-only from outside, and selectItem invokes it on every pass of
					// its loop without a null check, so it must be assigned before selectItem
					// runs.
					private get;
					set;
				}

				//クノイチ変更
				public Func< bool, IEnumerator > ChangeKunoichiFunc
				{
					// Called with false from selectItem when CheckChangeKunoichiFunc returns true,
					// and awaited before the loop continues.
					private get;
					set;
				}

				public UI.cMbUIControlButton MenuButton
				{
					set
					{
						// Optional; selectItem checks it for null and opens the generic menu when
						// it is released.
						m_MenuButton = value;
					}
				}

				public UI.cMbUIControlButton BackButtonControl
				{
					set
					{
						// Optional; a release on it ends the selection the same way as the
						// dialog's own cancel.
						m_BackButton = value;
					}
				}

				//次に繊維するシーン名
				public string NextScene
				{
					get
					{
						// Set by selectItem from GenericUI; string.Empty means no scene change was
						// requested.
						return m_NextScene;
					}
				}

				//プレハブ生成
				public IEnumerator Create( eLayer layer = eLayer.UI, bool ismulti = false )
				{
					// アイテムアイコン作成
					yield return cGameManager.StartCoroutine(
						cPrefabControllerCommonItemThumb.createArray(
							ParentScene,
							m_ItemThumb,
							layer,
							THUMB_SCALE
						)
					);


					// プレハブ生成アセットバンドル事読み込み
					var resMan = ParentScene.ResourceManager;

					// ChargeItem, run from Awake, sets counts on all five entries of m_ItemThumb,
					// which createArray fills above.
					cAssetBundle ab = null;

					ab = resMan.Load( "UI/Home/UIMobileItem", false );
					while( ab.IsLoading == true ) yield return null;

					resMan.InstantiatePrefabUI(
						ab.Object,
						this,
						layer,
						string.Empty
					);
					ab.Unload( false );

					// ペアレント変更
					for( int i = 0; i < m_ItemThumb.Length; ++i )
					{
						// Each thumbnail becomes a child controller and a child of the grid, and
						// Reposition then lays them out.
						AddChildPrefabController( m_ItemThumb[ i ] );
						m_ItemThumb[ i ].Object.transform.parent = m_UIGrid.transform;
					}
					m_UIGrid.Reposition();

					// In multiplayer the blocker is shown and the thumbnails are set to Disable;
					// otherwise the blocker is hidden and the thumbnails get NoInput.
					CSTransform.SetSafeActive( m_Blocker, ismulti );
					eBtnInputMode mode = ( ismulti == false ) ?
						eBtnInputMode.NoInput :
						eBtnInputMode.Disable;
					for( int i = 0; i < m_ItemThumb.Length; ++i )
					{
						m_ItemThumb[ i ].setButtonMode( mode );
					}

					// 入力可能化
					m_Button.Mode = eBtnInputMode.Enable;
				}

				public override void Awake()
				{
					var indexer	= Object.GetComponent<UI.cMbUIControlIndexer>();

					m_Button	= indexer.getComponent< UI.cMbUIControlButton >( "Button" );
					m_UIGrid	= indexer.getComponent< UIGrid >( "Grid" );
					m_Blocker	= indexer.getGameObject( "Blocker" );

					// Refreshes the slot counts before ShowInit.
					ChargeItem();
					ShowInit();
				}

				public void ChargeItem()
				{
					// Marks the list for sending, then calls packItem and charge on it and redraws
					// the five slot counts from the result.
					m_ServerUpdate = true;
					m_MobileItemList.packItem();
					m_MobileItemList.charge();

					for( var i = 0; i < 5; ++i )
					{
						// アイテム更新
						m_ItemThumb[i].setCount( m_MobileItemList.getCount(i) );
					}
				}

				public override void Show( float delay )
				{
					base.Show( delay );

					// The grid is laid out again each time the controller is shown.
					m_UIGrid.Reposition();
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

					//アイテムの選択中は何もしない
					if( m_ItemSelectFlag == true )
					{
						return;
					}

					// True only on a frame where the main button reports Release.
					m_PressButton = ( ( m_Button.State == eBtnState.Release ) );
				}

				public void cancelSelectItem()
				{
					// Lets Update refresh PressButton again.
					m_ItemSelectFlag = false;
				}

				/// <summary>
				/// マスターデータをもとにアイテムアイコンのテクスチャ開放
				/// </summary>
				public IEnumerator releaseThumbAtlas()
				{
					// ロードコルーチン終わるのを待つ
					while( cCoroutine.Run( m_CoroutineLoadAtlas ) == true ){ yield return null; }

					// テクスチャ開放
					var corList = new ArrayList();
					// cCoroutine.Run is called until it returns false. The first such loop
					// finishes any atlas loads left pending by updateItemSlots; the second
					// finishes the pooled release coroutines of every thumbnail. So no release
					// starts while a load is still running.
					for( var i = 0; i < m_ItemThumb.Length; ++i )
					{
						cCoroutine.Pool( m_ItemThumb[i].releaseAtlas(), corList );
					}
					while( cCoroutine.Run( corList ) == true ){ yield return null; }
				}

				//アイテム選択
				public IEnumerator selectItem()
				{
					// Saves the five current slot IDs so that a scene change or a cancel can put
					// them back.
					var tmpIDArray = new eMobileItem[ 5 ];
					for( var i = 0; i < tmpIDArray.Length; ++i )
					{
						tmpIDArray[i] = m_MobileItemList.getID( i );
					}

					// Stops Update from reading the main button while the dialog is open.
					m_ItemSelectFlag  = true;

					// The dialog is built once and reused; later calls only rebuild its list.
					if( m_Dialog == null )
					{
						m_Dialog = new cPrefabControllerHomeUIItemSelectDialog( ParentScene , eItemCategory.Mobile );
						yield return cGameManager.StartCoroutine(
							m_Dialog.Create(
								m_MobileItemList.getItems(),
								null,
								eLayer.UI_Over,
								eLayer.UI_Over
							)
						);
					}
					else
					{
						yield return cGameManager.StartCoroutine( m_Dialog.CreateList() );
						yield return null;
					}

					m_Dialog.Show( 0.0f );

					// リストをリセット
					m_Dialog.Reset();

					// アイテム一覧初期化
					m_Dialog.StartThumbManager();

					// フェードイン
					var fade = GenericUI.IsFadeShow();
					// The dialog fades in only if a fade is showing now, and fades out at the end
					// only in that same case.
					if( fade == true )
					{
						GenericUI.FadeIn( 0.0f );
					}

					while( true )
					{
						// 遷移チェック
						m_NextScene = GenericUI.GetNextSceneName();
						// A requested scene change ends the selection without keeping it.
						if( m_NextScene != string.Empty )
						{
							//アイテムセレクト終了
							yield return cGameManager.StartCoroutine( m_Dialog.releaseSelectThumbAtlas() );

							for( var i = 0; i < tmpIDArray.Length; ++i )
							{
								// Writes the saved IDs back into the list, so the slots are as
								// they were before selectItem.
								m_MobileItemList.set( i, tmpIDArray[i] );
							}
							break;
						}
						else if( CheckChangeKunoichiFunc() == true )
						{
							yield return cGameManager.StartCoroutine( ChangeKunoichiFunc( false ) );
						}
						else if( ( m_BackButton != null && m_BackButton.State == eBtnState.Release ) || m_Dialog.CheckCancel() )
						{
							//アイテムセレクト終了
							yield return cGameManager.StartCoroutine( m_Dialog.releaseSelectThumbAtlas() );

							// Cancel, through the back button or the dialog, restores the slots
							// the same way as a scene change.
							for( var i = 0; i < tmpIDArray.Length; ++i )
							{
								m_MobileItemList.set( i, tmpIDArray[i] );
							}
							break;
						}
						else if( m_MenuButton != null && m_MenuButton.State == eBtnState.Release )
						{
							GenericUI.ShowGenericMenu();
						}
						else if( m_Dialog.PressDecide )
						{
							// Deciding keeps the list as it now stands, flags it for sendServer
							// and reloads the slot thumbnails.
							m_ServerUpdate = true;
							yield return cGameManager.StartCoroutine( updateItemSlots() );

							break;
						}
						else if( m_Dialog.HoldIndex >= 0 )
						{
							// A held item opens its pop-up, and the loop resumes after the pop-up
							// closes.
							yield return cGameManager.StartCoroutine( m_Dialog.ExecPopUp( m_Dialog.HoldIndex ) );
						}

						yield return null;
					}

					//フェードアウト
					if( fade == true )
					{
						GenericUI.FadeOut( 0.0f );
						while( GenericUI.IsFadePlaying ) yield return null;
					}

					m_Dialog.Hide( 0.0f );
					//ダイアログ消しちゃうとスレートへのキャッシュが崩れるから消さない

					cancelSelectItem();

					// After any selection the slot thumbnails are set to Enable, whatever mode
					// Create gave them.
					setItemThumbInputEnable( true );

					//アイテム一覧終了
					yield return cGameManager.StartCoroutine( m_Dialog.FinishThumbManager() );
				}

				//アイテムスロットの表示を更新
				public IEnumerator updateItemSlots( bool first = false )
				{
					//マスターデータをもとにスロットのテクスチャ破棄

					if( first == false )
					{
						// On later calls the current slot atlases are released first, which also
						// waits for pending loads; passing first skips this when nothing has been
						// loaded yet.
						yield return cGameManager.StartCoroutine( releaseThumbAtlas() );
					}

					for( var i = 0; i < 5; ++i )
					{
						var id = m_MobileItemList.getID( i );
						// An empty slot clears its item and shows the empty look; a filled slot
						// gets a new cItem with the slot's ID and count.
						if( id == eMobileItem.None )
						{
							m_Item[ i ] = null;
							m_ItemThumb[ i ].setItem( m_Item[ i ], eItemThumbType.None );
							m_ItemThumb[ i ].setEmpty();
						}
						else
						{
							var count = m_MobileItemList.getCount(i);
							m_Item[ i ] = new App.Common.cItem( eItemCategory.Mobile, (uint)id );
							m_Item[ i ].Count = count;

							// The atlas load is pooled into m_CoroutineLoadAtlas. After the loop
							// that list is run once without waiting, and releaseThumbAtlas later
							// runs it until it reports done.
							m_ItemThumb[ i ].setItem( m_Item[ i ], eItemThumbType.None );
							//マスターデータをもとにアトラス読み込みを予約
							cCoroutine.Pool( m_ItemThumb[ i ].loadAtlas(), m_CoroutineLoadAtlas );
						}
					}

					//アトラスをロード
					cCoroutine.Run( m_CoroutineLoadAtlas );
				}

				public IEnumerator sendServer()
				{
					if( m_ServerUpdate == true )
					{
						// The flag is cleared before the request, so a second call while the
						// request is in progress sends nothing.
						m_ServerUpdate = false;
						var	server = GameManager.ParamManager.GameServer;
						yield return cGameManager.StartCoroutine( server.setMobileItemList() );
					}
				}

				//updateItemSlotsで生成されたアイテムアイコンの入力モードを変更
				void setItemThumbInputEnable( bool flag )
				{
					var mode = eBtnInputMode.Enable;
					// false gives NoInput and true gives Enable.
					if( flag == false ) mode = eBtnInputMode.NoInput;

					for( var i = 0; i < 5; ++i )
					{
						m_ItemThumb[ i ].setButtonMode( mode );
					}
				}

				string							m_NextScene				= string.Empty;	//次のシーンの名前

				cItem[]							m_Item;
				cPrefabControllerCommonItemThumb[]	m_ItemThumb;
				UI.cMbUIControlButton 			m_Button;
				bool							m_PressButton;

				cMobileItemList					m_MobileItemList;
				/// <summary>
				/// Set for the duration of selectItem; Update ignores the main button while it is
				/// true.
				/// </summary>
				bool							m_ItemSelectFlag;

				cPrefabControllerHomeUIItemSelectDialog m_Dialog;

				bool							m_ServerUpdate; // 送信が必要ならフラグを立てる

				/// <summary>
				/// Shared queue of pending atlas loads, filled by updateItemSlots and drained by
				/// releaseThumbAtlas.
				/// </summary>
				ArrayList						m_CoroutineLoadAtlas = new ArrayList();

				UIGrid							m_UIGrid;
				GameObject						m_Blocker;


				UI.cMbUIControlButton			m_MenuButton;
				UI.cMbUIControlButton			m_BackButton;
			}
		}
	}
}
