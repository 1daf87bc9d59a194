/*
 * Runs the friend list screen. Load fetches the UI bundles, builds the background, list, common
 * bar and three dialog controllers, then fills the requested and normal friend lists from the game
 * server. Exec waits for every controller to initialize, builds the list items, releases the
 * bundles and loops on m_Phase: ExecList runs for the friend and requested tabs and ExecSearch for
 * search, until the Return phase ends the loop. ExecList and ExecSearch poll button presses once
 * per frame and leave by changing m_Phase or breaking out. ExecConfirm performs the chosen server
 * action and edits the local lists that the next ExecList redraws.
 */
using Samurai.App.Common;
using Samurai.App.Generic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// ホーム->マイページ->フレンドリスト
    /// </summary>
    public class cSceneControllerHomeFriendList : aSceneController
    {
		/// <summary>
		/// Selects which sub-loop Exec runs; ExecList and ExecSearch change it to switch tabs or to
		/// Return.
		/// </summary>
		private eHomeFriendListPhase          m_Phase;              ///< フレンド一覧の状態
        
        /// <summary>
        /// Set just before ExecConfirm runs; it decides which server action a Yes triggers.
        /// </summary>
        private eHomeFriendListConfirmDlgMode m_ConfirmDlgMode;     ///< 確認ダイアログの状態
        private eHomeFriendListResultDlgMode  m_ResultDlgMode;      ///< 結果ダイアログの状態
		
        
		/// <summary>
		/// Empty means no destination has been chosen yet; Exec substitutes HomeOptionTop when the
		/// phase becomes Return.
		/// </summary>
		private string                        m_NextScene = string.Empty; ///< 次のシーン名
        
        
		private cFriendList                   m_FriendList;         ///< フレンドリスト内容
		private cFriend                       m_SelectFriend;       ///< 選択されたフレンド
        /// <summary>
        /// Filled by the server in Load and Reload, then edited in place after successful remove
        /// and agree actions, so the rebuilt list reflects them.
        /// </summary>
        private List<cFriend>                 m_PlayerFriendList = new List<cFriend>(); ///< プレイヤーのフレンド一覧
		private List<cFriend>                 m_RequestedList = new List<cFriend>();    ///< フレンドリク一覧
        /// <summary>
        /// Receives search results; only its first entry is used as the selected friend.
        /// </summary>
        private List<cFriend>                 m_TmpFriendList = new List<cFriend>();    ///< フレンド検索一覧
        
        
		private eSearchFriendError            m_SearchErrorCode;    ///< 検索エラーではない
		
		
		private cAssetBundleBinder            m_binder;     ///< アセットバンドル管理クラス
        private cAssetBundleBinder            m_binder2;     ///< アセットバンドル管理クラス
		
        
		private cPrefabControllerCommonBackground   m_UIBackground;    ///< 背景UI描画クラス
		private cPrefabControllerHomeUIFriendList   m_UIFriendList;    ///< フレンド一覧UI描画クラス
		private cPrefabControllerHomeUIFriendListCommon  m_UICommon;   ///< 共通UI描画クラス
		private cPrefabControllerHomeUIFriendListConfirmDlg   m_UIConfirmDlg;  ///< 確認ダイアログUI描画クラス
		private cPrefabControllerHomeUIFriendListSearchDlg    m_UISearchDlg;   ///< 検索ダイアログUI描画クラス
		private cPrefabControllerHomeUIFriendListResultDlg    m_UIResultDlg;   ///< 結果ダイアログUI描画クラス

        
        /// <summary>
        /// Stays true until the first ExecList call. That call skips CreateItem because Exec has
        /// just built the items; Reload sets the flag again.
        /// </summary>
        private bool m_isFirst = true;
        
        
        /// <summary>
        /// フレンド一覧画面
        /// </summary>
		public IEnumerator ExecList()
		{
            // On later calls the items are rebuilt from the current lists, picking up changes made
            // by ExecConfirm or a tab switch, before the list is shown again.
            if (m_isFirst == false) {
                yield return cGameManager.StartCoroutine(m_UIFriendList.CreateItem(m_Phase, m_PlayerFriendList, m_RequestedList));
                yield return null;

                m_UIFriendList.SetUp(m_RequestedList.Count);

                m_UIFriendList.ShowItems();
                m_UIFriendList.ShowList(true);
                m_UIFriendList.RepositionItem();
            }
            m_UIFriendList.StartThumbManager();
            
            
            m_SelectFriend = null;
            if (m_isFirst == true) {
                m_isFirst = false;
            }
            
            
            while (!IsDestroy)
            {
                // Each press method returns the row index whose button was pressed, or -1. Remove
                // indices address m_PlayerFriendList, while agree and reject indices address
                // m_RequestedList.
                int removeIndex = -1;
                int agreeIndex = -1;
                int rejectIndex = -1;
                
                removeIndex = m_UIFriendList.PressRemove();
                agreeIndex = m_UIFriendList.PressAgree();
                rejectIndex = m_UIFriendList.PressReject();
                if (removeIndex != -1 || agreeIndex != -1 || rejectIndex != -1)
                {
                    if (removeIndex != -1) {
                        m_SelectFriend = m_PlayerFriendList[removeIndex];
                        m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.RemoveConfirm;
                    }
                    else if (agreeIndex != -1) {
                        m_SelectFriend = m_RequestedList[agreeIndex];
                        m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.AgreeConfirm;
                    }
                    else if (rejectIndex != -1) {
                        m_SelectFriend = m_RequestedList[rejectIndex];
                        m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.RejectConfirm;
                    }
                    
                    // A Yes breaks out, so Exec, with m_Phase unchanged, calls ExecList again and
                    // the items are rebuilt. A No keeps polling the same list.
                    yield return cGameManager.StartCoroutine(ExecConfirm());
                    if (m_UIConfirmDlg.isSelectYes) {
                        break;
                    }
                }
                else if (m_UIFriendList.PressDenyAll()) {
                    // Reject-all asks for confirmation through a generic yes/no dialog whose
                    // callback sets press_yes, and waits for the dialog to close.
                    bool press_yes = false;
                    GenericUI.ShowYesNoDialog(
                        Text.Get("FriendListDlgTitleConfirm"),
                        Text.Get("FriendListRejectAllFriendMes"),
                        (bool yes) => { press_yes = yes; }
                    );
                    while (GenericUI.IsShowDialog) {
                        yield return null;
                    }
                    
                    if (press_yes)
                    {
                        // Sends every pending requester ID in one acceptFriendList call with
                        // false, then empties the local request list.
                        uint[] friends = new uint[m_RequestedList.Count];
                        for (var i = 0; i < m_RequestedList.Count; ++i) {
                            friends[i] = m_RequestedList[i].ID;
                        }
                        
                        yield return cGameManager.StartCoroutine(ParamManager.GameServer.acceptFriendList(friends, false));
                        
                        m_RequestedList.Clear();
                        rejectIndex = -1;
                        
                        break;
                    }
                }
                else if (m_UIFriendList.PressFriendList()) {
                    m_Phase = eHomeFriendListPhase.FriendList;
                    break;
                }
                else if (m_UIFriendList.PressRequestedList()) {
                    m_Phase = eHomeFriendListPhase.RequestedList;
                    break;
                }
                else if (m_UIFriendList.PressSearch()) {
                    m_Phase = eHomeFriendListPhase.SearchFriend;
                    break;
                }
                else if (m_UICommon.PressReturn()) {
                    m_Phase = eHomeFriendListPhase.Return;
                    break;
                }
                else if (m_UICommon.PressMenu()) {
                    // The menu opens without leaving the loop; a scene picked in it is caught by
                    // the check below on this or a later frame.
                    GenericUI.ShowGenericMenu();
                }
                
                // A non-empty name from the generic menu ends the screen with that destination,
                // instead of the default chosen in Exec.
                var next_scene = GenericUI.GetNextSceneName();
                if (next_scene != string.Empty) {
                    m_NextScene = next_scene;
                    m_Phase = eHomeFriendListPhase.Return;
                    break;
                }
                
				yield return null;
			}
            
            // Runs after every exit from the loop, including a Yes in the confirm dialog, so the
            // thumbnail manager started above is finished.
            yield return cGameManager.StartCoroutine(m_UIFriendList.FinishThumbManager());
		}
        
        /// <summary>
        /// 検索
        /// </summary>
		public IEnumerator ExecSearch()
		{
            // Shows the search dialog over a hidden list. This loop has no search-tab check; it is
            // left through the tab buttons, return, or a menu destination.
            m_UISearchDlg.SetUp();
            m_UISearchDlg.Show();
            m_UIFriendList.ShowList(false);
            
            while (!IsDestroy)
            {
                if (m_UISearchDlg.PressCopy()) {
                    // Copies the player's own ID, as decimal text, to the clipboard.
                    cClipboard.ExportText(GameManager.ParamManager.Player.ID.ToString());
                }
                else if (m_UISearchDlg.PressSearch())
                {
                    // The typed text must parse as a uint. For example, "abc" raises
                    // FormatException and "4294967296" raises OverflowException; both are shown as
                    // NotFound without calling the server.
                    var stringID = m_UISearchDlg.GetInputID();
                    var ID = (uint)0;
                    var success = true;
                    
                    try {
                        ID = uint.Parse(stringID);
                    } catch (FormatException e) {                                  //不正文字列の場合
                        Debug.LogException(e);
                        success = false;
                        
                        m_ResultDlgMode = eHomeFriendListResultDlgMode.NotFound;
                        m_SearchErrorCode = eSearchFriendError.NotFound;
                    } catch (OverflowException) {                                   // オーバーフロー（出力先の型に収まりきらない場合）
                        success = false;
                        m_ResultDlgMode = eHomeFriendListResultDlgMode.NotFound;
                        m_SearchErrorCode = eSearchFriendError.NotFound;
                    } catch (ArgumentNullException e) {
                        Debug.LogException(e);
                        Debug.Log("input string is null.");
                        success = false;
                        yield break;
                    }
                    
                    if (success)
                    {
                        // SearchFriend fills m_TmpFriendList. Only an OK result makes its first
                        // entry the selection; any other result shows the NotFound dialog with the
                        // search error from m_FriendList.
                        yield return cGameManager.StartCoroutine(m_FriendList.SearchFriend(ID, m_TmpFriendList));
                        if (m_FriendList.GetSearchFriendResult == eSearchFriendError.OK) {
                            m_SelectFriend = m_TmpFriendList[0];
                        } else {
                            m_SelectFriend = null;
                        }
                        
                        if (m_SelectFriend != null) {
                            // A found player goes straight to the request confirmation;
                            // ExecConfirm sends the request only on Yes.
                            m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.RequestConfirm;
                            yield return cGameManager.StartCoroutine(ExecConfirm());
                        } else {
                            m_ResultDlgMode = eHomeFriendListResultDlgMode.NotFound;
                            yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
                                m_ResultDlgMode, m_FriendList.GetSearchFriendResult, eRequestFriendError.OK
                            ));
                        }
                    }
                    else
                    {
                        yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
                            m_ResultDlgMode, m_SearchErrorCode, eRequestFriendError.OK
                        ));
                        m_SearchErrorCode = eSearchFriendError.OK;
                    }
                }
                else if (m_UIFriendList.PressFriendList()) {
                    m_Phase = eHomeFriendListPhase.FriendList;
                    break;
                }
                else if (m_UIFriendList.PressRequestedList()) {
                    m_Phase = eHomeFriendListPhase.RequestedList;
                    break;
                }
                else if (m_UICommon.PressReturn()) {
                    m_Phase = eHomeFriendListPhase.Return;
                    break;
                }
                else if (m_UICommon.PressMenu()) {
                    GenericUI.ShowGenericMenu();
                }

                var next_scene = GenericUI.GetNextSceneName();
                if (next_scene != string.Empty) {
                    m_NextScene = next_scene;
                    m_Phase = eHomeFriendListPhase.Return;
                    break;
                }
                
				yield return null;
			}
            
            m_UISearchDlg.Hide();
		}
		
        /// <summary>
        /// 確認ダイアログ
        /// </summary>
		public IEnumerator ExecConfirm()
		{
			// The body always ends in the break at the bottom, so it runs at most once; the while
			// only keeps it from starting after the scene is destroyed.
			while( !IsDestroy )
			{
			
	            SoundManager.PlaySE ("se009", false, string.Empty, string.Empty);

                yield return cGameManager.StartCoroutine(m_UIConfirmDlg.Exec( m_ConfirmDlgMode, m_SelectFriend ));
			
				// A No leaves the lists untouched. On Yes each mode calls its action on
				// m_FriendList and then shows a result dialog; local lists change only on success,
				// and the next ExecList rebuild shows the change.
				if( m_UIConfirmDlg.isSelectYes == true )
				{
					switch( m_ConfirmDlgMode )
					{
					case eHomeFriendListConfirmDlgMode.RemoveConfirm:   //!< フレンド削除
						
						yield return cGameManager.StartCoroutine(m_FriendList.RemoveFriend(m_SelectFriend));
						if (m_FriendList.Result == true) {
							m_PlayerFriendList.Remove(m_SelectFriend);
						}
						yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
							eHomeFriendListResultDlgMode.RemoveResult, eSearchFriendError.OK, eRequestFriendError.OK
						));
						
						break;
					case eHomeFriendListConfirmDlgMode.AgreeConfirm:   //!< 声がかかっていたものを許可
						
						yield return cGameManager.StartCoroutine(m_FriendList.AcceptFriend(m_SelectFriend, true));
						// Agree checks RequestFriendResult rather than Result. On failure it
						// passes that error to the AgreeFailed dialog; on success the friend moves
						// from the requested list to the friend list after the dialog closes.
						if (m_FriendList.RequestFriendResult == eRequestFriendError.OK) {
							yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
								eHomeFriendListResultDlgMode.AgreeResult, eSearchFriendError.OK, eRequestFriendError.OK
							));
							m_PlayerFriendList.Add(m_SelectFriend);
							m_RequestedList.Remove (m_SelectFriend);
						} else {
							yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
								eHomeFriendListResultDlgMode.AgreeFailed, eSearchFriendError.OK, m_FriendList.RequestFriendResult
							));
						}

						break;
					case eHomeFriendListConfirmDlgMode.RejectConfirm:   //!< 声がかかっていたものを拒否
						
						yield return cGameManager.StartCoroutine(m_FriendList.AcceptFriend(m_SelectFriend, false));
						if (m_FriendList.Result == true) {
							m_RequestedList.Remove(m_SelectFriend);
						}
						yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
							eHomeFriendListResultDlgMode.RejectResult, eSearchFriendError.OK, eRequestFriendError.OK
						));

						break;
					case eHomeFriendListConfirmDlgMode.RequestConfirm:  //!< 申請
						
						// Requesting changes neither local list; RequestFriendResult goes to the
						// result dialog whether or not it succeeded.
						yield return cGameManager.StartCoroutine(m_FriendList.RequestFriend(m_SelectFriend));
						yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(
							eHomeFriendListResultDlgMode.RequestResult, eSearchFriendError.OK, m_FriendList.RequestFriendResult
						));
						
						break;

					default:
						
						break;
					}
				}
				break;
			}
		
		}

        public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			
			// The base Update runs only once ExecWait is true.
			if( ExecWait == false ) return;                                     // ※

			base.Update();

		}

		public override IEnumerator Load()
		{

            GenericUI.ShowLoading(true);

            // 読込待ちまち
			while( LoadWait == false ) yield return null;						// [*]1/4
											
			// アセットバンドル取得
			m_binder = ResourceManager.LoadBinder
			(
				"UI/Home",
				new string[]//!< アセットバンドル正規名
				{
					"UIFriendList",
					"UIFriendListCommon",
					"UIFriendListConfirmDlg",
                    "UIFriendListItem",
                    "UIFriendListSearchDlg",
                    "UIFriendListResultDlg"
				}
			);
			// The UI/Common binder carries the background and thumbnail bundles. Both binders must
			// finish loading before any controller is created, and both are released in Exec after
			// the list items are built.
			m_binder2 = ResourceManager.LoadBinder(
                "UI/Common",
                new string[] {
                    "Background",
                    "SamuraiThumb",
                }
            );
			while( m_binder.IsLoading ) yield return null;
			while( m_binder2.IsLoading ) yield return null;

			// Back
			m_UIBackground = new Common.cPrefabControllerCommonBackground(this);
			// Controllers are created one at a time in this order, and Exec later waits on the
			// IsInitialize of each one.
			yield return cGameManager.StartCoroutine(m_UIBackground.create());

			// コントローラを初期化
            m_UIFriendList = new cPrefabControllerHomeUIFriendList(this);
			yield return cGameManager.StartCoroutine(m_UIFriendList.Create());
			m_UICommon = new cPrefabControllerHomeUIFriendListCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());
			m_UIConfirmDlg = new cPrefabControllerHomeUIFriendListConfirmDlg(this);
			yield return cGameManager.StartCoroutine(m_UIConfirmDlg.Create());
			m_UISearchDlg = new cPrefabControllerHomeUIFriendListSearchDlg(this);
			yield return cGameManager.StartCoroutine(m_UISearchDlg.Create());
			m_UIResultDlg = new cPrefabControllerHomeUIFriendListResultDlg(this);
            yield return cGameManager.StartCoroutine(m_UIResultDlg.Create());
			
            // サーバから取得
			var server = GameManager.ParamManager.GameServer;
            // The server calls fill both lists in place, requested before normal.
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Requested, m_RequestedList));
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Normal, m_PlayerFriendList));
			
            GenericUI.ShowLoading(false);

			LoadEnd();
		}
        
        /// <summary>
        /// Refreshes without recreating controllers. It resets the first-run flag and the phase to
        /// the friend tab, asks the list UI to reload, refetches both lists and signals LoadEnd
        /// again.
        /// </summary>
        public override IEnumerator Reload ()
        {
            m_isFirst = true;
            m_Phase = eHomeFriendListPhase.FriendList;
            
            m_UIFriendList.reload ();
            
            var server = GameManager.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Requested, m_RequestedList));
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Normal, m_PlayerFriendList));
            
            LoadEnd();
        }

        public override IEnumerator Exec()
		{

            while (!ExecWait) {
                yield return null;
            }

            // Waits for all six controllers, so none is shown or used before it is ready.
            while (!m_UIBackground.IsInitialize) {
                yield return null;
            }
            while (!m_UIFriendList.IsInitialize) {
                yield return null;
            }
            while (!m_UICommon.IsInitialize) {
                yield return null;
            }
            while (!m_UIConfirmDlg.IsInitialize) {
                yield return null;
            }
            while (!m_UISearchDlg.IsInitialize) {
                yield return null;
            }
            while (!m_UIResultDlg.IsInitialize) {
                yield return null;
            }
			// 背景表示
            m_UIBackground.Show();
            
			m_UICommon.Show();
			
			var end = false;
			
			
			// 初期化
			m_FriendList = GameManager.ParamManager.Player.FriendList;
			// Builds the first set of list items for the current phase; ExecList skips this step
			// on its first call.
			yield return cGameManager.StartCoroutine(m_UIFriendList.CreateItem(
                m_Phase, m_PlayerFriendList, m_RequestedList
            ));
            yield return null;
			
            m_UIFriendList.SetUp(m_RequestedList.Count);
            
			m_UIFriendList.ShowList(true);
			m_UIFriendList.Show();
            
            m_UIFriendList.RepositionItem();
            

			// アセットバンドル
			if( m_binder != null )
			{
				// The bundles are released only after the first items have been built.
				m_binder.Release();
				m_binder = null;
			}
			if( m_binder2 != null )
			{
				m_binder2.Release();
				m_binder2 = null;
			}
			

			// イントロ開始                                                 // ※
			while( IsFirstShowWait() )                                      // ※
			{                                                               // ※
				yield return null;                                          // [※]1/2	イントロ開始指示
			}                                                               // ※

			GenericUI.FadeIn();										
			
			// Each pass runs one sub-loop to completion. A sub-loop returns when a tab changes, a
			// confirmed action needs a redraw, or Return is chosen.
			while( IsDestroy == false )
			{
				// フェーズ処理の遷移があったかチェック
				switch( m_Phase )
				{
				case eHomeFriendListPhase.FriendList:
				case eHomeFriendListPhase.RequestedList:
					yield return cGameManager.StartCoroutine(ExecList());
					break;

				case eHomeFriendListPhase.SearchFriend:
					yield return cGameManager.StartCoroutine(ExecSearch());
					break;

				case eHomeFriendListPhase.Return:
					
					// With no menu destination, the screen falls back to HomeOptionTop.
					if (m_NextScene == string.Empty) {
						m_NextScene = "HomeOptionTop";
					}
					
					end = true;
					break;
				}

				if( end == true ){ break; }
						
				yield return null;
			}
			
			// アウトロ
			GenericUI.FadeOut();
			// Controllers are hidden only after the fade-out has finished.
			while( GenericUI.IsFadePlaying == true )						// [*]3/4 フェード待ち
			{	                                                            // ※
				yield return null;                                          // [※]3/4 フェード待ち
			}                                                               // ※

			m_UIBackground.Hide();
			
            m_UIFriendList.Hide();
			m_UICommon.Hide();
			m_UIConfirmDlg.Hide();
			m_UISearchDlg.Hide();
			m_UIResultDlg.Hide();
					
			// アウトロ開始待ち
			while( IsLastHideWait() )                                       // ※
			{                                                               // ※
				yield return null;                                          // [※]4/7	アウトロフレーム終ち
			}	                                                            // ※
			
			// 画面遷移
            if (m_NextScene == "HomeOptionTop") {
                SceneManager.NextScene(m_NextScene, eSceneMode.Additive);
            } else {
                SceneManager.NextScene(m_NextScene);
            }

        }

		protected override bool IsFirstShowWait()
		{
			return false;
		}
		
		protected override bool IsLastHideWait()
		{
			return false;
		}

	}

}
