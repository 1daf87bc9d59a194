/*
 * Runs a quest entry screen that shows the current deck's five samurai thumbnails, with the last
 * slot reserved for a friend, and waits for the player to start, skip or leave the quest. create
 * loads the prefabs and child controllers and must finish before either execute overload runs.
 * Update samples button, swipe and thumbnail input into flags each frame, and the execute loops
 * read those flags after yielding and act on the first one in priority order. Each loop ends by
 * setting Result, after which item changes are sent to the server, the screen is hidden and the
 * thumbnail atlases are released. The owner has to supply Menu and the kunoichi change callbacks,
 * because the loops idle while Menu is null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Samurai.App;
using Samurai.App.Generic;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home.MyPageStore;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Home
{
	// 任務選択画面
	public class cPrefabControllerHomeUIQuestEntry : aPrefabController
    {
        /// <summary>
        /// The arrays are only allocated here, with DeckSamuraiMax (5) and DeckMax entries. create
        /// later fills m_SamuraiThumb, and Awake fills the two root arrays. Awake runs when create
        /// instantiates this prefab, so these arrays must already exist at that point.
        /// </summary>
        public cPrefabControllerHomeUIQuestEntry(aSceneController parentScene) : base(parentScene)
		{
			m_Player = GameManager.ParamManager.Player;
			m_SamuraiRoot = new GameObject[DeckSamuraiMax];
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[DeckSamuraiMax];
			m_PageRoot = new GameObject[DeckMax];
        }

		/// <summary>
		/// Friend is the record for the last thumbnail slot. loadSamuraiThumb, SetCombat and
		/// executeUnitDetailPopup read it, and executeUnitDetailPopup may replace it with a copy
		/// fetched from the server.
		/// </summary>
		public cFriend Friend { get { return m_Friend; } set { m_Friend = value; } }
		public eBoostItem Boostid { get { return m_Boostid; } set { m_Boostid = value; } }
		/// <summary>
		/// The execute loops set this before they end, and the caller reads it to decide where to
		/// go next.
		/// </summary>
		public eQuestCommonResult Result { get { return m_Result; } }

        /// <summary>
        /// This is the number of deck pages that the left/right buttons wrap around. The
        /// constructor reads it, so the parameter manager must already hold the value when this
        /// object is built.
        /// </summary>
        private int DeckMax
		{
			get { return GameManager.ParamManager.DeckMax;	}
		}

		/// <summary>
		/// This fixed count of five slots is also hardcoded as Range(0, 5) in SetCombat. Index
		/// DeckSamuraiMax - 1 (4) is always the friend slot.
		/// </summary>
		private int DeckSamuraiMax
		{
			get { return 5;	}
		}

		/// <summary>
		/// This is true when the last successful entry chose wave mode. executeEntry and
		/// executeTowerEntry set it right before they set Result to Next.
		/// </summary>
		public bool WaveGame { get { return m_WaveGame; } }
        public string NextKunoichiScene { get; private set; }

		/// <summary>
		/// Loading happens in stages: the bundle binder first, then the thumbnail and item child
		/// controllers in parallel, then the background and the main prefab one after another.
		/// Instantiating the main prefab triggers Awake, which fills m_ItemRoot and m_SamuraiRoot.
		/// That is why the child controllers are given their root objects only after the second
		/// InstantiatePrefabUI.
		/// </summary>
		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			// 必要なバンドルの取得とロード.
			cAssetBundleBinder binder = rm.LoadBinder("UI/Home",
				"UIQuestEntryBack",
				"UIQuestEntry",
				"UIMobileItem"
				);
			
			while(binder.IsLoading)
			{
				yield return null;
			}
			
			// 子のプレハブコントローラ.
			ArrayList corList = new ArrayList();
			// Pool collects coroutines into corList, and the loop below yields until Run reports
			// that none of them are still going. This lets the five thumbnail controllers and the
			// item controller load at the same time.
			cCoroutine.Pool(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_SamuraiThumb, eLayer.UI_Over, 1.0f), corList);
			m_MobileItem = new cPrefabControllerHomeUIMobileItem(ParentScene);
			cCoroutine.Pool(m_MobileItem.Create(eLayer.UI_Over, false), corList);

			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
			
			// 背景プレハブ作成.
			m_Back = new cPrefabControllerHomeUIQuestEntryBack(ParentScene);
			// Each bundle is unloaded with false right after its prefab is instantiated. The
			// instance already exists, and only the bundle handle is dropped.
			cAssetBundle ab = rm.Load("UI/Home/UIQuestEntryBack", false);
			while(ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, m_Back, eLayer.UI, string.Empty);
			ab.Unload(false);
			
			// プレハブ作成.
			ab = rm.Load("UI/Home/UIQuestEntry", false);
			while(ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);
			
			// The binder is released only after both prefabs it preloaded have been instantiated.
			binder.Release();
			
			// 子のプレハブコントローラ.
			AddChildPrefabController(m_Back);
			AddChildPrefabController(m_MobileItem);
			// m_ItemRoot and m_SamuraiRoot were just filled by Awake during the
			// InstantiatePrefabUI call above.
			m_MobileItem.setRootObject(m_ItemRoot, false);
			for(int i = 0; i < DeckSamuraiMax; ++i) {
				m_SamuraiThumb[i].setRootObject(m_SamuraiRoot[i], false);
			}

			// The friend-select markers are reparented under the last thumbnail's blank object, so
			// they sit where an empty friend slot is drawn. changeFriendSelect switches between
			// them later.
			cPrefabControllerCommonSamuraiThumb friend_thumb = m_SamuraiThumb[DeckSamuraiMax - 1];
			CSTransform.SetParentNoChangeLocalTransform(m_FriendSelectEnableObj, friend_thumb.BlankObject, true);
			CSTransform.SetParentNoChangeLocalTransform(m_FriendSelectDisableObj, friend_thumb.BlankObject, true);
		}
		
		/// <summary>
		/// This fills the thumbnails for deck page index and then rewrites the leader skill labels.
		/// With friend false only slots 0 to 3 are touched, so page switching leaves the friend
		/// slot and its atlas in place. With friend true slot 4 is also filled from m_Friend, and
		/// the friend skill labels and seal are updated. The atlas loads of all filled slots run in
		/// parallel.
		/// </summary>
		private IEnumerator loadSamuraiThumb(int index, bool friend)
		{
			// The page cursor is moved onto the page marker for index, so index must be between 0
			// and DeckMax - 1.
			m_PageCursor.transform.localPosition = m_PageRoot[index].transform.localPosition;
		
			// For example, friend false gives count 4, so the loop covers slots 0 to 3. friend
			// true gives count 5, and the loop reaches the friend slot at i == 4.
			int count = !friend ? (DeckSamuraiMax - 1) : DeckSamuraiMax;
			cDeck deck = m_Player.getDeck(index);
			
			ArrayList corList = new ArrayList();

			for( int i = 0; i < count; ++i)
            {
				cSamurai sam;

				if( i == DeckSamuraiMax - 1 ) {
					if(m_Friend != null){
						sam = m_Friend.Samurai;
						// The friend's Guest flag is copied onto its samurai before setSamurai.
						// executeUnitDetailPopup does the same after it refreshes the friend.
						m_Friend.Samurai.Guest = m_Friend.Guest;
					}
					else {
						sam = null;
					}
				}
				else {
					sam = deck.getSamurai(i);
				}

				if( sam != null)
                {
					m_SamuraiThumb[i].setSamurai(sam, eSamuraiThumbType.None);
					cCoroutine.Pool(m_SamuraiThumb[i].loadAtlas(), corList);
					m_SamuraiThumb[i].Show(0.0f);
				}
				else {
					// An empty slot is still shown, but as a blank thumbnail with no samurai, so
					// Press and Hold on it lead to no popup.
					m_SamuraiThumb[i].setSamurai(null, eSamuraiThumbType.None);
					m_SamuraiThumb[i].setBlank();
					m_SamuraiThumb[i].Show(0.0f);
				}

				// Every slot, filled or blank, gets its slot index as its role.
				m_SamuraiThumb[i].SetRole(i);
			}

			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
			
			cGameParamManager pm = GameManager.ParamManager;
			
			// リーダースキル
			cSamurai leader = deck.getLeaderSamurai();
			// If the leader has a skill but getLeaderSkillData returns null, both labels keep
			// whatever text they had before.
			if(leader != null && leader.getLeaderSkill() != eLeaderSkill.None)
            {
				cLeaderSkillData sd = pm.getLeaderSkillData(leader.getLeaderSkill());
				if(sd != null)
                {
					m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), sd.Name);
					m_LeaderSkillFlavor.text = sd.Flavor;
				}
			}
			else {
				m_LeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
				m_LeaderSkillFlavor.text = string.Empty;
			}
			
			// 親交キャラのスキル
			if(friend)
            {
				if(m_Friend == null)
                {
					m_FriendSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNoSelect");
					m_FriendSkillFlavor.text = string.Empty;
				}
				else {
					eLeaderSkill fs = m_Friend.Samurai.getLeaderSkill();
					if(fs != eLeaderSkill.None)
                    {
						cLeaderSkillData sd = pm.getLeaderSkillData(fs);
						if(sd != null)
                        {
							m_FriendSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), sd.Name);
							m_FriendSkillFlavor.text = sd.Flavor;
						}
					}
					else {
						m_FriendSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
						m_FriendSkillFlavor.text = string.Empty;
					}
				}

				// The seal is shown only for a friend that is flagged as a guest. With no friend
				// selected it is hidden.
				bool seal = m_Friend != null && m_Friend.Guest;
				CSTransform.SetSafeActive(m_FriendSkillSeal, seal);
			}
		}
		
		/// <summary>
		/// This uses the same count rule as loadSamuraiThumb, so a page switch with friend false
		/// releases only the four deck slots it reloads. The final cleanup passes true to also
		/// release the friend slot.
		/// </summary>
		private IEnumerator releaseSamuraiThumb(bool friend)
		{
			int count = ! friend ? (DeckSamuraiMax - 1) : DeckSamuraiMax;
			ArrayList corList = new ArrayList();
			
			for( int i = 0; i < count; ++i)
			{
				m_SamuraiThumb[i].Hide(0.0f);
				cCoroutine.Pool(m_SamuraiThumb[i].releaseAtlas(), corList);
			}
			
			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
		}

		/// <summary>
		/// With dispIntimacy true, each filled thumbnail switches to the intimacy view for the
		/// given kunoichi. With false, the normal view is restored by setting the same samurai
		/// again with type None. Empty slots are skipped in both cases.
		/// </summary>
		private void SetSamuraiIntimacy(cKunoichi kuno, bool dispIntimacy)
		{
			if (m_SamuraiThumb == null)
				return;

			foreach (var thumb in m_SamuraiThumb)
            {
				if (thumb == null || thumb.Samurai == null)
					continue;

				if (dispIntimacy)
					thumb.setIntimacy(kuno);
				else
					thumb.setSamurai(thumb.Samurai, eSamuraiThumbType.None);
			}
		}

		/// <summary>
		/// ケンゲキボタンをはじめとしたモード切替の変更
		/// </summary>
        bool m_isButtonWaveMode = true;
        /// <summary>
        /// m_isButtonWaveMode holds the current mode. Wave mode shows only the wave button's parent
        /// and the extermination sprite, and normal mode shows only the entry button's parent and
        /// the normal sprite.
        /// </summary>
        private void ChangeMode(bool is_wavemode)
        {
            m_isButtonWaveMode = is_wavemode;

			CSTransform.SetSafeActive(m_EntryButtonObj, !m_isButtonWaveMode);
			CSTransform.SetSafeActive(m_WaveButtonObj, m_isButtonWaveMode);

			if (m_isButtonWaveMode)
			{
				m_ModeSprite.spriteName = "ibtn_modeselect_extermination";
			}
			else
			{
				m_ModeSprite.spriteName = "ibtn_modeselect_normal";
			}
		}

		/// <summary>
		/// This is the tower floor variant. Friend selection, the detail, skip and mode buttons are
		/// all turned off, and wave mode is forced. Entry goes through executeTowerEntry, which
		/// uses the floor's Life as the stamina cost. Setting m_IsTower also changes showCommonMenu
		/// and hideCommonMenu, and it decides which scene type executeUnitDetailPopup casts
		/// ParentScene to.
		/// </summary>
		public IEnumerator execute(cTowerData.cFloor data)
		{
			m_IsTower = true;
			
			// 親交欄を無効にする
			changeFriendSelect(false);
			
			// 詳細ボタンを非表示にする
			CSTransform.SetSafeActive(CSTransform.GetParent(m_DetailButton.gameObject), false);
			// スキップボタンを非表示にする
			CSTransform.SetSafeActive(CSTransform.GetParent(m_SkipButton.gameObject), false);
			
			// ボイス
			SoundManager.PlayVoice("kunoichi_kyara_0024", false, string.Empty, string.Empty);
			
			// ウンチク
			CSTransform.SetSafeActive(m_Term, false);
			CSTransform.SetSafeActive(m_TermSeal, false);
			
			// プレイヤーのデッキ
			int DeckIndex = m_Player.DeckNo;
			// Page labels are 1-based, so deck index 0 shows as 1.
			m_Back.setNumber(DeckIndex + 1);
			
			//初期化. 速さ優先で 並行処理(Pool)で参照
			ArrayList corList = new ArrayList();
            // The full thumbnail load, including the friend slot, runs in parallel with the item
            // slot refresh.
            cCoroutine.Pool(loadSamuraiThumb(DeckIndex, true), corList);
            cCoroutine.Pool(m_MobileItem.updateItemSlots(true), corList);
			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
			
			// APモードボタンを非表示にする
			CSTransform.SetSafeActive(CSTransform.GetParent(m_ModeButton.gameObject), false);
			
			// スタミナ
			m_LifeCost = data.Life;
			// Only the wave cost label is written, because this variant always stays in wave mode.
			m_WaveCostLabel.text = m_LifeCost.ToString();

            // ケンゲキ切り替え
            bool isWaveDefault = true;
            ChangeMode(isWaveDefault);

			// 選択陣容戦力
			SetCombat(m_Player.Deck, m_Friend);
			
			Show(0.0f);
			// FadeIn is called only when a fade overlay is currently shown.
			if(ParentScene.GenericUI.IsFadeShow()) {
				ParentScene.GenericUI.FadeIn(0.0f);
			}
			
			// Each pass yields first, so Update has sampled the input flags for the new frame. At
			// most one action runs per frame, in this priority: the generic menu, then the item
			// button, then the screen's own buttons in else-if order.
			while(true)
			{
				yield return null;
				// m_Menu comes from the owner through the Menu property. Until it is set the loop
				// just keeps waiting.
				if(m_Menu == null) { continue; }

				if(GenericUI.IsGenericMenuShow)
				{
					// While the generic menu is open, its chosen scene is copied into
					// m_Menu.NextScene. The kunoichi detail scene counts as SafeSceneChange, and
					// any other non-empty scene counts as Exit.
					m_Menu.NextScene = GenericUI.GetNextSceneName();
					
					if(GenericUI.NextIsKunoichiDetail)
					{
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					else if(m_Menu.NextScene != string.Empty)
					{
						m_Result = eQuestCommonResult.Exit;
						break;
					}
					
					// When the menu reports a kunoichi change, the owner's change routine runs and
					// the combat total is recomputed, because SetCombat depends on the kunoichi.
					if(CheckChangeKunoichiFunc())
					{
						yield return cGameManager.StartCoroutine(ChangeKunoichiFunc(true));
						SetCombat(m_Player.Deck, m_Friend);
					}
				}
				else if(m_MobileItem.PressButton)
				{
					yield return cGameManager.StartCoroutine(executeItemSelect());
					
					// After item selection, the item UI's NextScene decides the result in the same
					// way as the generic menu: kunoichi detail gives SafeSceneChange, and any
					// other non-empty value gives Exit.
					string next = m_MobileItem.NextScene;
					
                    if(cSceneControllerCommonKunoichiDetail.IsKunoichiDetailScene(next))
					{
						m_Result = eQuestCommonResult.SafeSceneChange;
						m_Menu.NextScene = next;
						break;
					}
					else if(next != string.Empty)
					{
						m_Result = eQuestCommonResult.Exit;
						m_Menu.NextScene = next;
						break;
					}
				}
				else
				{
					if(m_Menu.BackPress)
					{
						m_Result = eQuestCommonResult.Prev;
						break;
					}
					else if(m_Menu.KunoichiPress)
					{
						GenericUI.ShowGenericMenu_OpenKunoichiList();
					}
					else if(m_Menu.IntimacyPress)
					{
						// Thumbnails switch to the intimacy view only for as long as the menu's
						// intimacy display is running.
						SetSamuraiIntimacy(m_Player.Kunoichi, true);
						yield return cGameManager.StartCoroutine(m_Menu.ShowIntimacy());
						SetSamuraiIntimacy(m_Player.Kunoichi, false);
					}
					else if(m_Menu.MenuPress)
					{
						GenericUI.ShowGenericMenu();
					}
					else if(m_EntryPress || m_WavePress)
					{
						yield return cGameManager.StartCoroutine(executeTowerEntry(data));
						// executeTowerEntry sets Next only when every check passes. Otherwise a
						// dialog was shown and the loop keeps running.
						if(m_Result == eQuestCommonResult.Exit || m_Result == eQuestCommonResult.Next)
						{
							break;
						}
					}
					else if(m_LeftPress || m_RightPress)
					{
						// The page index wraps around. With DeckMax 5, pressing left on index 0
						// gives 4, and pressing right on index 4 gives 0.
						if(m_LeftPress) 
						{
							if((--DeckIndex) < 0) { DeckIndex = (DeckMax - 1); }
						}
						else {
							if((++DeckIndex) >= DeckMax) { DeckIndex = 0; }
						}
						
						m_Player.setCurrentDeck(DeckIndex, false);
						m_Back.setNumber(DeckIndex + 1);
						
						// Release and reload use friend false, so only the four deck slots change
						// and the friend slot stays loaded.
						yield return cGameManager.StartCoroutine(releaseSamuraiThumb(false));
						yield return cGameManager.StartCoroutine(loadSamuraiThumb(DeckIndex, false));
						SetCombat(m_Player.Deck, m_Friend);
						SoundManager.PlaySE("se015", false, string.Empty, string.Empty);
					}
					else if(m_EditPress)
					{
						m_Result = eQuestCommonResult.Party;
						break;
					}
					else if(m_DeckDetailPress)
					{
						yield return cGameManager.StartCoroutine(execDeckDetail());
					}
					else if (m_ModePress)
					{
                        // The toggled mode is saved in UIRemembrance. The quest variant reads it
                        // back as the default once the quest is cleared.
                        ChangeMode(!m_isButtonWaveMode);
                        GameManager.ParamManager.UIRemembrance.WaveBattleSelected = m_isButtonWaveMode;
					}
					else if( m_TappedSamurai >= 0)
					{
						// In this variant a tap on any slot, including the friend slot, opens the
						// detail popup instead of starting friend selection.
						yield return cGameManager.StartCoroutine(executeUnitDetailPopup(m_TappedSamurai));
					}
					else if( m_HoldSamurai >= 0)
					{
						yield return cGameManager.StartCoroutine(executeUnitDetailPopup(m_HoldSamurai));
					}
				}
			}
			
			// サーバーに反映
			yield return cGameManager.StartCoroutine(m_MobileItem.sendServer());
			
			// Any result other than Prev or FriendSelect fades the whole screen out and waits for
			// the fade before hiding.
			if(m_Result != eQuestCommonResult.Prev && m_Result != eQuestCommonResult.FriendSelect)
			{
				// フェードアウトして終了
				GenericUI.FadeOut(0.0f);
				while(GenericUI.IsFadePlaying) { yield return null; }
				Hide(0.0f);
			}
            else
            {
				// Pop,Push時に背景を直ちに表示する処理
				Hide(0.0f);
				// Waits for the hide animation to finish before the thumbnails are released.
				while(IsPlaying) { yield return null; }
			}
			
			// サムライの静止画を解放する
			yield return cGameManager.StartCoroutine(releaseSamuraiThumb(true));
			
			// サムライ装備画像を解放する
			yield return cGameManager.StartCoroutine(m_MobileItem.releaseThumbAtlas());
		}



		/// <summary>
		/// The play count label is shown only when the quest has an entry limit above zero at the
		/// current difficulty. For example, count 2 and limit 3 shows blue text, and 3 of 3 shows
		/// red text. A null quest or a limit of 0 hides the whole row.
		/// </summary>
		private void SetPlayLimitInfo( cQuestInfomation quest )
		{
			if ( quest != null && quest.getEntryLimit( m_Difficulty ) > 0 )
			{
				m_PlayLimitCount.text = string.Format(Text.Get("QuestPlayCount"), quest.getEntryCount( m_Difficulty ), quest.getEntryLimit( m_Difficulty ));
				m_PlayLimitCount.color = ((quest.getEntryCount( m_Difficulty ) < quest.getEntryLimit( m_Difficulty )) ? new Color(0.0f, 0.05f, 1.0f) : Color.red);
				CSTransform.SetSafeActive( m_PlayLimit, true );
			}
			else
			{
				CSTransform.SetSafeActive( m_PlayLimit, false );
			}
		}

		/// <summary>
		/// This runs after at least one skip ticket was used. It resyncs the entry count for
		/// limited quests, refreshes the skip ticket button and count, redraws every filled
		/// thumbnail, recomputes combat and recharges the item display.
		/// </summary>
		private IEnumerator reloadAfterSkipTicket( cQuestInfomation questInfo )
		{
			// プレイ制限のある任務のばあい、いまの残数と同期
			if ( questInfo.checkEntryLimit() )
			{
				yield return cGameManager.StartCoroutine( syncEntryCount(questInfo) );
			}
			// (スキップ券表示)スキップ券の数、スキップ可能かを更新
			SetSkipTicketInfo( questInfo );
			// サムライ情報の更新
			if ( m_SamuraiThumb != null ) {
				foreach( var s in m_SamuraiThumb ) {
					if ( s == null || s.Samurai == null ) {
						continue;
					}
					s.setSamurai( s.Samurai, eSamuraiThumbType.None );
				}
			}
			SetCombat( m_Player.Deck, m_Friend );
			// アイテム情報を再表示
			m_MobileItem.ChargeItem();
		}


		/// <summary>
		/// スキップチケットで必要な更新
		/// </summary>
		private void SetSkipTicketInfo(cQuestInfomation quest)
		{
			// Skipping is disabled with NoInput and the filter overlay when the quest has no
			// ticket type, has not been cleared at this difficulty, or has zero wave enemies.
			// Otherwise the button starts out enabled, and the first owned item in the SkipTicket
			// category whose ticket ID matches the quest is looked up.
			bool checkQuestClear = quest.checkQuestClear(m_Difficulty);
			bool checkWaveEnemyCountZero = quest.getWaveEnemyCount(m_Difficulty) == 0;

			if (quest.SkipTicket == eSkipTicket.None || !checkQuestClear || checkWaveEnemyCountZero)
			{
				m_SkipButton.Mode = eBtnInputMode.NoInput;
				m_SkipButtonFilter.SetActive(true);

				m_SkipTicketCount.text = string.Empty;
			}
			else
			{
				m_SkipButton.Mode = eBtnInputMode.Enable;
				m_SkipButtonFilter.SetActive(false);

				cItem skipTicketItem = null;
				List<cItem> items = m_Player.ItemList.getCategoryList(eItemCategory.SkipTicket);
				for (int i = 0; i < items.Count; ++i)
				{
					if (items[i].SkipTicket.ID == quest.SkipTicket)
					{
						skipTicketItem = items[i];
						break;
					}
				}

				// When no matching ticket is owned, the button is set to Disable without the
				// filter, and the count shows "0".
				if (skipTicketItem == null)
				{
					m_SkipButton.Mode = eBtnInputMode.Disable;
					m_SkipTicketCount.text = "0";
				}
				else
				{
					m_SkipButton.Mode = eBtnInputMode.Enable;
					m_SkipTicketCount.text = skipTicketItem.Count.ToString();
				}
			}
		}

		/// <summary>
		/// This is the regular quest variant. It configures the friend slot, the info panels, the
		/// play limit, skip tickets and the mode availability from the quest table entry and
		/// difficulty, then runs the same input loop as the tower variant. The loop here also
		/// handles skip, quest detail, and friend selection through the last slot. Entry goes
		/// through executeEntry, which runs the full set of checks.
		/// </summary>
		public IEnumerator execute(int quest_id, eQuestDifficulty difficulty)
		{
			// info is used without a null check in the lines below, so quest_id must exist in
			// QuestTable.
			cQuestInfomation info = GameManager.ParamManager.QuestTable.get(quest_id);
			// m_Difficulty is stored first because SetPlayLimitInfo, SetSkipTicketInfo and the
			// limit checks all read it.
			m_Difficulty = difficulty;
			
			// 親交欄の有効/無効
			changeFriendSelect(!info.TermNoGuest);
			
			// 詳細ボタンを表示にする
			CSTransform.SetSafeActive(CSTransform.GetParent(m_DetailButton.gameObject), true);
			
			// 意思疎通ボタン表示
			m_Menu.showIntimacyButtonAndField(true);
			
			// ボイス
			SoundManager.PlayVoice("kunoichi_kyara_0024", false, string.Empty, string.Empty);
			
			// ウンチク
			m_TermText.text = info.getEntryText();
			// The info panel is shown only when the entry text is not empty. The seal over it
			// depends on whether entry is disabled.
			CSTransform.SetSafeActive(m_Term, m_TermText.text != string.Empty);
			CSTransform.SetSafeActive(m_TermSeal, info.EntryDisabled);

			CSTransform.SetSafeActive( m_NoContinueObj, info.TermNoContinue );
			
			// プレイ制限数
			SetPlayLimitInfo( info );

			// スキップ券表示
			SetSkipTicketInfo(info);

			// リストの再配置
			if ( m_LimitGrid.gameObject.activeInHierarchy ) {
				m_LimitGrid.Reposition();
			}
			else {
				m_LimitGrid.repositionNow = true;
			}

			// プレイヤーのデッキ
			int DeckIndex = m_Player.DeckNo;
			m_Back.setNumber(DeckIndex + 1);
			
			//初期化
			ArrayList corList = new ArrayList();
			cCoroutine.Pool(loadSamuraiThumb(DeckIndex, true), corList);
			cCoroutine.Pool(m_MobileItem.updateItemSlots(true), corList);
			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
			
			cFieldData data = new cFieldData();
			yield return cGameManager.StartCoroutine( GameManager.ParamManager.loadFieldData(data, quest_id));
			
			// スタミナ
			m_LifeCost = info.getAP(difficulty);
			m_LifeCostLabel.text = m_LifeCost.ToString();

            // ケンゲキ切り替え
            bool isWaveDefault = false;
            string only_marker = "ibtn_modeselect_no";
            string lock_marker = "ibtn_modeselect_lock";
            // There are four cases for the mode. Zero wave enemies means normal only. Wave-only
            // quests are forced to wave mode. Cleared quests restore the remembered choice and
            // enable the mode button. Uncleared quests default to normal with the lock marker. In
            // all but the cleared case the mode button only buzzes.
            if ( info.getWaveEnemyCount(difficulty) != 0 )
            {
                m_WaveCostLabel.text = m_LifeCost.ToString();

                bool clear = info.checkQuestClear(difficulty);

                if ( info.getWaveOnly(difficulty) )
                {
                    isWaveDefault = true;

                    m_ModeButton.Mode = eBtnInputMode.TapBuzzer;
                    m_LockWaveLabel.text = Text.Get("QuestWaveOnly");
                    CSTransform.SetSafeActive( m_LockWaveObj, true );
                    CSTransform.SetSafeActive( m_LockWaveMarker.gameObject, true );
                    m_LockWaveMarker.spriteName = only_marker;
                }
				else if ( clear )
                {
                    isWaveDefault = GameManager.ParamManager.UIRemembrance.WaveBattleSelected;

                    m_ModeButton.Mode = eBtnInputMode.Enable;
                    CSTransform.SetSafeActive( m_LockWaveObj, false );
                    CSTransform.SetSafeActive( m_LockWaveMarker.gameObject, false );
                }
                else
                {
                    m_ModeButton.Mode = eBtnInputMode.TapBuzzer;
                    m_LockWaveLabel.text = Text.Get("QuestWaveLock");
                    CSTransform.SetSafeActive( m_LockWaveObj, true );
                    CSTransform.SetSafeActive( m_LockWaveMarker.gameObject, true );
                    m_LockWaveMarker.spriteName = lock_marker;
                }
            }
			else
			{
                m_ModeButton.Mode = eBtnInputMode.TapBuzzer;
                m_LockWaveLabel.text = Text.Get("HomeQuestEntryNormalOnly");
                CSTransform.SetSafeActive( m_LockWaveObj, true );
                CSTransform.SetSafeActive( m_LockWaveMarker.gameObject, true );
                m_LockWaveMarker.spriteName = only_marker;
            }
            // LockWave is hidden after every branch, so in the locked cases only the marker sprite
            // stays visible, even though the label text was set above.
            CSTransform.SetSafeActive( m_LockWaveObj, false );
            ChangeMode(isWaveDefault);
			
			// 選択陣形の戦力
			SetCombat(m_Player.Deck, m_Friend);
			
			Show(0.0f);
			if(ParentScene.GenericUI.IsFadeShow()) {
				ParentScene.GenericUI.FadeIn(0.0f);
			}
			
			while(true)
			{
				yield return null;
				if(m_Menu == null) { continue; }
				
				if(GenericUI.IsGenericMenuShow)
				{
					m_Menu.NextScene = GenericUI.GetNextSceneName();
					
					if(GenericUI.NextIsKunoichiDetail)
					{
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					else if(m_Menu.NextScene != string.Empty)
					{
						m_Result = eQuestCommonResult.Exit;
						break;
					}
					
					if(CheckChangeKunoichiFunc())
					{
						yield return cGameManager.StartCoroutine(ChangeKunoichiFunc(true));
						SetCombat(m_Player.Deck, m_Friend);
						// After a kunoichi change the entry-disabled seal is applied again from
						// info.
						CSTransform.SetSafeActive(m_TermSeal, info.EntryDisabled);
					}
				}
				else if(m_MobileItem.PressButton)
				{
					yield return cGameManager.StartCoroutine(executeItemSelect());
					
					string next = m_MobileItem.NextScene;
					
                    if(cSceneControllerCommonKunoichiDetail.IsKunoichiDetailScene(next))
					{
						m_Result = eQuestCommonResult.SafeSceneChange;
						m_Menu.NextScene = next;
						break;
					}
					else if(m_MobileItem.NextScene != string.Empty)
					{
						m_Result = eQuestCommonResult.Exit;
						m_Menu.NextScene = next;
						break;
					}
				}
				else
				{
					if(m_Menu.BackPress)
					{
						m_Result = eQuestCommonResult.Prev;
						break;
					}
					else if(m_Menu.KunoichiPress)
					{
						GenericUI.ShowGenericMenu_OpenKunoichiList();
					}
					else if(m_Menu.IntimacyPress)
					{
						SetSamuraiIntimacy(m_Player.Kunoichi, true);
						yield return cGameManager.StartCoroutine(m_Menu.ShowIntimacy());
						SetSamuraiIntimacy(m_Player.Kunoichi, false);
					}
					else if(m_Menu.MenuPress)
					{
						GenericUI.ShowGenericMenu();
					}
					else if(m_EntryPress || m_WavePress)
					{
                        // The mode comes from which of the two buttons was released. Only one of
                        // them is visible at a time, through ChangeMode.
                        bool is_wave = m_WavePress;

						yield return cGameManager.StartCoroutine(executeEntry(is_wave, info));
                        // SafeSceneChange can come from the capacity dialog inside executeEntry
                        // when it picks a scene to go to.
                        if(m_Result == eQuestCommonResult.Exit 
                            || m_Result == eQuestCommonResult.Next
                            || m_Result == eQuestCommonResult.SafeSceneChange)
                        {
							break;
						}
					}
					else if(m_SkipPress)
					{
						// A completed skip keeps the screen open with refreshed counts. Only a
						// scene change from inside the checks ends the loop.
						yield return cGameManager.StartCoroutine(executeSkipConfirm(info));
						if (m_Result == eQuestCommonResult.SafeSceneChange)
						{
							break;
						}
					}
					else if(m_LeftPress || m_RightPress)
					{
						if(m_LeftPress) 
						{
							if((--DeckIndex) < 0) { DeckIndex = (DeckMax - 1); }
						}
						else {
							if((++DeckIndex) >= DeckMax) { DeckIndex = 0; }
						}
						
						m_Player.setCurrentDeck(DeckIndex, false);
						m_Back.setNumber(DeckIndex + 1);
						
						yield return cGameManager.StartCoroutine(releaseSamuraiThumb(false));
						yield return cGameManager.StartCoroutine(loadSamuraiThumb(DeckIndex, false));
						SetCombat(m_Player.Deck, m_Friend);
						SoundManager.PlaySE("se015", false, string.Empty, string.Empty);
					}
					else if(m_EditPress)
					{
						m_Result = eQuestCommonResult.Party;
						break;
					}
					else if(m_DeckDetailPress)
					{
						yield return cGameManager.StartCoroutine(execDeckDetail());
					}
					else if(m_DetailPress)
					{
						yield return cGameManager.StartCoroutine(execQuestDetail(quest_id, difficulty));
					}
					else if (m_ModePress)
					{
                        ChangeMode(!m_isButtonWaveMode);
                        GameManager.ParamManager.UIRemembrance.WaveBattleSelected = m_isButtonWaveMode;
					}
					else if( m_TappedSamurai >= 0)
					{
						// Tapping the friend slot (index 4) ends the screen with FriendSelect.
						// Holding it still opens the detail popup.
						if(m_TappedSamurai == DeckSamuraiMax - 1)
						{
							m_Result = eQuestCommonResult.FriendSelect;
							break;
						}
						else
						{
							yield return cGameManager.StartCoroutine(executeUnitDetailPopup(m_TappedSamurai));
						}
					}
					else if( m_HoldSamurai >= 0)
					{
						yield return cGameManager.StartCoroutine(executeUnitDetailPopup(m_HoldSamurai));
					}
				}
			}
			
			// サーバーに反映
			yield return cGameManager.StartCoroutine(m_MobileItem.sendServer());
			
			if(m_Result != eQuestCommonResult.Prev && m_Result != eQuestCommonResult.FriendSelect)
			{
				// フェードアウトして終了
				GenericUI.FadeOut(0.0f);
				while(GenericUI.IsFadePlaying) { yield return null; }
				Hide(0.0f);
			}
            else
            {
				// Pop,Push時に背景を直ちに表示する処理
				Hide(0.0f);

				// This variant showed the intimacy button at the start, so it is hidden here when
				// returning to the previous screen or going to friend selection.
				m_Menu.showIntimacyButtonAndField(false);	// 意思疎通ボタンを消す
				
				while(IsPlaying) { yield return null; }
			}
			
			// サムライの静止画を解放する
			yield return cGameManager.StartCoroutine(releaseSamuraiThumb(true));
			
			// サムライ装備画像を解放する
			yield return cGameManager.StartCoroutine(m_MobileItem.releaseThumbAtlas());
		}
		
		/// <summary>
		/// The kunoichi change callbacks and the menu and back controls are handed to the item UI
		/// so it can run the same logic while this screen is hidden. The screen, the kunoichi and
		/// the common menu are hidden before selectItem and shown again after it, in reverse order.
		/// </summary>
		private IEnumerator executeItemSelect()
		{
			// 右クリック戦力の変更時に共通処理を呼び出せるようにする
			m_MobileItem.ChangeKunoichiFunc = ChangeKunoichiFunc;
			m_MobileItem.CheckChangeKunoichiFunc = CheckChangeKunoichiFunc;
			
			hideCommonMenu();
			m_MobileItem.MenuButton = m_Menu.MenuButtonControl;
			m_MobileItem.BackButtonControl = m_Menu.BackButtonControl;
			hideKunoichi();
			
			Hide(0.0f);
			
			yield return cGameManager.StartCoroutine(m_MobileItem.selectItem());
			
			// 任務選択ページに戻ってきた時の処理
			Show(0.0f);
			showKunoichi();
			showCommonMenu();
		}

		/// <summary>
		/// Slot indexes outside the thumbnail array, and slots that are empty, end without a popup.
		/// A normal samurai flagged as Friend is fetched again by the current friend's ID and
		/// replaces both Friend and the thumbnail's samurai before the popup opens.
		/// </summary>
		private IEnumerator executeUnitDetailPopup(int samuraislot)
		{
			if (samuraislot < 0 || m_SamuraiThumb.Length <= samuraislot)
				yield break;

			var samuraithumb = m_SamuraiThumb[samuraislot];
			if (samuraithumb == null)
				yield break;

			if (samuraithumb.Samurai == null)
				yield break;

			// 親交枠で登録されているサムライだった場合、最新の情報に更新して表示する
			if (samuraithumb.Samurai.SamuraiType == eSamuraiType.Normal && samuraithumb.Samurai.Friend)
			{
				// 詳細を開いたサムライは現在この親交枠に登録されているサムライだった為、最新の情報をもってくる
				var friends = new List<cFriend>();
				var server = GameManager.ParamManager.GameServer;
				// Friend.ID is read directly, so a friend-flagged samurai in a thumbnail requires
				// m_Friend to be set.
				yield return cGameManager.StartCoroutine(server.getFriend(Friend.ID, friends));

				// The first returned friend is used, so the server call has to have added at least
				// one entry.
				Friend = friends[0];
				samuraithumb.Samurai = Friend.Samurai;
				samuraithumb.Samurai.Guest = Friend.Guest;
			}

			if (m_IsTower)
			{
				// The cast follows m_IsTower. Tower mode expects ParentScene to be the tower main
				// scene, and otherwise it expects the quest select scene. Any other scene type
				// would throw InvalidCastException.
				var UIParent = (Tower.cSceneControllerTowerMain)ParentScene;
				yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(samuraithumb.Samurai, UIParent, eLayer.UI_Over, true, false));
			}
			else
			{
				var UIParent = (cSceneControllerHomeQuestSelect)ParentScene;
				yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(samuraithumb.Samurai, UIParent, eLayer.UI_Over, true, false));
			}
		}

		/// <summary>
		/// Before any check, this syncs the time if needed and takes the kunoichi out of the spa if
		/// the spa check reports her there. The checks then run in order, and only the first
		/// failing one shows its dialog or flow. When all pass, the wave choice is recorded and
		/// Result becomes Next.
		/// </summary>
		private IEnumerator executeEntry(bool isWave, cQuestInfomation info)
		{
			// サーバーと時刻の同期
			if(!checkSyncTime())
			{
				yield return cGameManager.StartCoroutine(syncTime());
			}
			
			// 逢瀬中なら下げる
			if (ParamManager.Spa.check(m_Player.Kunoichi))
			{
				yield return cGameManager.StartCoroutine(ParamManager.Spa.leave(m_Player.Kunoichi, false));
			}
			
			// 最新の情報に更新する
			if(this.checkEntryLimitOver(info))
			{
				yield return cGameManager.StartCoroutine( this.syncEntryCount(info) );
			}
			
			// 編成不備のとき出撃できない
			if(this.checkEntryLimitOver(info))
			{
				GenericUI.ShowCommonDialog(
					Text.Get("QuestPlayLimitDialogTitle"), 
					string.Format(Text.Get("QuestPlayLimitDialogMain"), info.getEntryCount(m_Difficulty), info.getEntryLimit(m_Difficulty)),
					3,
					false);
			}
			else if(m_Player.Deck.getSamurai(0) == null)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestNoSamuraiTitle"), Text.Get("QuestNoSamuraiMain"), 3, false);
			}
			else if(m_Player.FreeSamuraiSlotCount <= 0)
			{
				// If the capacity dialog leads to another scene, m_Menu.NextScene is non-empty and
				// the screen ends with SafeSceneChange.
				yield return cGameManager.StartCoroutine(ExecCapacityLimitDlg(true));
				if(m_Menu.NextScene != string.Empty)
				{
					m_Result = eQuestCommonResult.SafeSceneChange;
					yield break;
				}
			}
			else if(m_Player.FreeWeaponSlotCount <= 0)
			{
				yield return cGameManager.StartCoroutine(ExecCapacityLimitDlg(false));
				if(m_Menu.NextScene != string.Empty)
				{
					m_Result = eQuestCommonResult.SafeSceneChange;
					yield break;
				}
			}
			else if(m_Player.Deck.Cost > m_Player.DeckCost)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"), 3, false);
			}
			else if(info != null && info.EntryDisabled)
			{
				// 任務締切ダイアログ
				yield return cGameManager.StartCoroutine(executeQuestLimitDialog(info));
			}
			else if(info != null && m_Player.ApMax < info.getAP(m_Difficulty))
			{
				// 上限コストダイアログ
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, false));
			}
			else if(m_Player.Kunoichi.Spa != eSpa.None)
			{
				yield return cGameManager.StartCoroutine(executeSpaLeaveDialog());
			}
			else if(checkTimeLimit(info))
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestTimeLimitOverTitle"), Text.Get("QuestTimeLimitOverMain"), 3, false);
			}
			else if(info != null && m_Player.Ap < info.getAP(m_Difficulty))
			{
				// スタミナ不足ダイアログ
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, true));
			}
			else
			{
				SoundManager.PlaySE("se458", false, string.Empty, string.Empty);
				
				// クイックケンゲキ時にライフ警告ダイアログ
				if(!isWave && m_Player.Kunoichi.LifeRate < 0.25f)
				{
					bool pressYes = false;
					GenericUI.ShowYesNoDialog(Text.Get("HomeQuestLifeWarning"), Text.Get("HomeQuestLifeWarningBody"), (yes) => { pressYes = yes; }, 1);
					while(GenericUI.IsShowDialog) { yield return null; }
					
					if(!pressYes)
					{
						// for文にいかずに 処理を戻したい時(呼び出し順の違いによって戻りガク付きを抑制)
						yield break;
					}
				}
				
				m_WaveGame = isWave;
                GameManager.ParamManager.UIRemembrance.WaveBattleSelected = m_WaveGame;
				m_Result = eQuestCommonResult.Next;
				// yield break skips the dialog wait below, because no common dialog was opened on
				// this path.
				yield break;
			}
			
			// モーダルダイアログ待機
			while(GenericUI.IsShowDialog) { yield return null; }
		}

		/// <summary>
		/// This returns true when the quest can no longer be played. For key-story quests that
		/// means key data exists but is not in service, and missing data counts as not expired. For
		/// an opened campaign it calls updateCampaign and then reads isOpened again, so true means
		/// the campaign closed during that update. info is dereferenced without a null check.
		/// </summary>
		private bool checkTimeLimit(cQuestInfomation info)
		{
			cQuestTable instance = ParamManager.QuestTable;
			
			if(info.Genre == eQuestGenre.Key)
			{
				// キーストーリーの場合は運営判定
				cKeyQuestData ky = instance.getKeyQuestData(info.Story);
				if(ky == null) { return false; }
				return ! ky.InService;
			}
			else
			{
				// キャンペーンの場合の有効判定
				cQuestInfomation st = instance.getStage1(info.ID);
				if(st != null && st.isCampaign && st.isOpened)
				{
					instance.updateCampaign(info.ID);
					return ! st.isOpened;
				}
			}
			
			return false;
		}

		private bool checkSyncTime()
		{
			cGameServer server = GameManager.ParamManager.GameServer;
			return server.checkSyncTime();
		}

		/// <summary>
		/// The kunoichi is synced right after the time. The life gauge is redrawn when one is
		/// attached, since the sync can change the kunoichi's values.
		/// </summary>
		private IEnumerator syncTime()
		{
			cGameServer server = GameManager.ParamManager.GameServer;

			yield return cGameManager.StartCoroutine(server.syncTime());
			yield return cGameManager.StartCoroutine(server.syncKunoichi(m_Player.Kunoichi));

			// クノイチを更新した場合、ライフゲージも更新する
			if (m_KunoichiLife != null) { m_KunoichiLife.setKunoichi(m_Player.Kunoichi); }
		}

		/// <summary>
		/// This runs the same pre-steps and ordered checks as executeEntry. The differences are
		/// that there is no low-life warning and that success opens the skip ticket confirmation
		/// instead of setting Next.
		/// </summary>
		private IEnumerator executeSkipConfirm(cQuestInfomation info)
		{
			// サーバーと時刻の同期
			if (!checkSyncTime())
			{
				yield return cGameManager.StartCoroutine(syncTime());
			}

			// 逢瀬中なら下げる
			if (ParamManager.Spa.check(m_Player.Kunoichi))
			{
				yield return cGameManager.StartCoroutine(ParamManager.Spa.leave(m_Player.Kunoichi, false));
			}

			// 最新の情報に更新する
			if (this.checkEntryLimitOver(info))
			{
				yield return cGameManager.StartCoroutine(this.syncEntryCount(info));
			}

			// 編成不備のとき出撃できない
			if (this.checkEntryLimitOver(info))
			{
				GenericUI.ShowCommonDialog(
					Text.Get("QuestPlayLimitDialogTitle"),
					string.Format(Text.Get("QuestPlayLimitDialogMain"), info.getEntryCount(m_Difficulty), info.getEntryLimit(m_Difficulty)),
					3,
					false);
			}
			else if (m_Player.Deck.getSamurai(0) == null)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestNoSamuraiTitle"), Text.Get("QuestNoSamuraiMain"), 3, false);
			}
			else if (m_Player.FreeSamuraiSlotCount <= 0)
			{
				yield return cGameManager.StartCoroutine(ExecCapacityLimitDlg(true));
				if (m_Menu.NextScene != string.Empty)
				{
					m_Result = eQuestCommonResult.SafeSceneChange;
					yield break;
				}
			}
			else if (m_Player.FreeWeaponSlotCount <= 0)
			{
				yield return cGameManager.StartCoroutine(ExecCapacityLimitDlg(false));
				if (m_Menu.NextScene != string.Empty)
				{
					m_Result = eQuestCommonResult.SafeSceneChange;
					yield break;
				}
			}
			else if (m_Player.Deck.Cost > m_Player.DeckCost)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"), 3, false);
			}
			else if (info != null && info.EntryDisabled)
			{
				// 任務締切ダイアログ
				yield return cGameManager.StartCoroutine(executeQuestLimitDialog(info));
			}
			else if (info != null && m_Player.ApMax < info.getAP(m_Difficulty))
			{
				// 上限コストダイアログ
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, false));
			}
			else if (m_Player.Kunoichi.Spa != eSpa.None)
			{
				yield return cGameManager.StartCoroutine(executeSpaLeaveDialog());
			}
			else if (checkTimeLimit(info))
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestTimeLimitOverTitle"), Text.Get("QuestTimeLimitOverMain"), 3, false);
			}
			else if (info != null && m_Player.Ap < info.getAP(m_Difficulty))
			{
				// スタミナ不足ダイアログ
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, true));
			}
			else
			{
				// 確認画面
				yield return cGameManager.StartCoroutine(ExecSkipTicketConfirmDlg(info));
			}

			// モーダルダイアログ待機
			while (GenericUI.IsShowDialog) { yield return null; }
		}

		/// <summary>
		/// The skip ticket UI receives this class's time sync, time limit and detail routines as
		/// callbacks. After Create and Execute, the screen is refreshed only if SkipCount is above
		/// zero, and the UI is destroyed in either case.
		/// </summary>
		public IEnumerator ExecSkipTicketConfirmDlg( cQuestInfomation info )
		{
			cPrefabControllerHomeUIQuestSkipTicketMain uiSkipTicket = new cPrefabControllerHomeUIQuestSkipTicketMain( ParentScene );
			uiSkipTicket.CheckSyncTimeFunc = checkSyncTime;
			uiSkipTicket.SyncTimeFunc = syncTime;
			uiSkipTicket.CheckTimeLimitFunc = checkTimeLimit;
			uiSkipTicket.UnitDetailFunc = ExecuteUnitDetail;
			uiSkipTicket.WeaponDetailFunc = ExecuteWeaponDetail;
			yield return cGameManager.StartCoroutine( uiSkipTicket.Create( info, m_Difficulty, null ) );
			yield return cGameManager.StartCoroutine( uiSkipTicket.Execute() );
			if ( uiSkipTicket.SkipCount > 0 )
			{
				yield return cGameManager.StartCoroutine( reloadAfterSkipTicket( info ) );
			}
			uiSkipTicket.Destroy( true );
		}

		/// <summary>
		/// A limit of 0 or less means unlimited, so this returns false. For example, count 3 with
		/// limit 3 returns true, and count 2 with limit 3 returns false.
		/// </summary>
		private bool checkEntryLimitOver(cQuestInfomation info)
		{
			if(info.getEntryLimit(m_Difficulty) > 0){
				eQuestDifficulty d = m_Difficulty;
				return info.getEntryCount(d) >= info.getEntryLimit(d);
			}
			else{
				return false;
			}
		}
		
		/// <summary>
		/// Nothing is fetched for an expired quest, and the play limit label is not redrawn either.
		/// Multi-difficulty quests use the second play count request. In every case that is not
		/// expired, the label is redrawn from info afterwards.
		/// </summary>
		private IEnumerator syncEntryCount(cQuestInfomation info)
		{
			if(checkTimeLimit(info)){ yield break; }

			if ( info.checkEntryLimit( ) ){
				int[] idlist = { info.ID };
				if(info.MultiDifficulty){
					yield return cGameManager.StartCoroutine( ParamManager.GameServer.getQuestPlayCount2( idlist ) );
				}
				else{
					yield return cGameManager.StartCoroutine( ParamManager.GameServer.getQuestPlayCount( idlist ) );
				}
			}

			SetPlayLimitInfo( info );
		}

		/// <summary>
		/// This is the tower version of the entry checks. There is no entry limit, disabled-quest
		/// or time-limit check. Full slots show plain dialogs instead of the capacity dialog. The
		/// floor's Life is the stamina cost, and success always means wave mode with Result Next.
		/// </summary>
		private IEnumerator executeTowerEntry(cTowerData.cFloor data)
		{
			// サーバーと時刻の同期
			if (!checkSyncTime())
			{
				yield return cGameManager.StartCoroutine(syncTime());
			}

			// 逢瀬中なら下げる
			if (ParamManager.Spa.check(m_Player.Kunoichi))
			{
				yield return cGameManager.StartCoroutine(ParamManager.Spa.leave(m_Player.Kunoichi, false));
			}

			// 編成不備のとき出撃できない
			if (m_Player.Deck.getSamurai(0) == null)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestNoSamuraiTitle"), Text.Get("QuestNoSamuraiMain"), 3, false);
			}
			else if (m_Player.FreeSamuraiSlotCount <= 0)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestSamuraiSlotOverTitle"), Text.Get("QuestSamuraiSlotOverMain"), 3, false);
			}
			else if (m_Player.FreeWeaponSlotCount <= 0)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestWeaponSlotOverTitle"), Text.Get("QuestWeaponSlotOverMain"), 3, false);
			}
			else if (m_Player.Deck.Cost > m_Player.DeckCost)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"), 3, false);
			}
			else if (data != null && m_Player.ApMax < data.Life)
			{
				// 上限コストダイアログ
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, false));
			}
			else if (m_Player.Kunoichi.Spa != eSpa.None)
			{
				yield return cGameManager.StartCoroutine(executeSpaLeaveDialog());
			}
			else if (data != null && m_Player.Ap < data.Life)
			{
				// スタミナ不足ダイアログ
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, true));
			}
			else
			{
				SoundManager.PlaySE("se458", false, string.Empty, string.Empty);

				m_WaveGame = true;
				m_Result = eQuestCommonResult.Next;
				yield break;
			}

			// モーダルダイアログ待機
			while (GenericUI.IsShowDialog) { yield return null; }
		}

		/// <summary>
		/// The dialog is rebuilt on every call. The criteria are set after create, the code waits
		/// for initialization, and the dialog is destroyed once execute returns.
		/// </summary>
		private IEnumerator executeQuestLimitDialog(cQuestInfomation info)
		{
			cPrefabControllerHomeUIQuestLimit p = new cPrefabControllerHomeUIQuestLimit(ParentScene);
			
			yield return cGameManager.StartCoroutine(p.create());
			
			p.SetSortieCriteria(info);
			
			while(!p.IsInitialize){
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine(p.execute());
			p.Destroy(true);
			p = null;
		}

		/// <summary>
		/// The dialog's NextScene is written into m_Menu.NextScene, which the callers check to
		/// decide on SafeSceneChange. Extension syncs the store and opens the purchase dialog for
		/// the samurai or weapon slot item, but only if the store has one.
		/// </summary>
		private IEnumerator ExecCapacityLimitDlg(bool is_samurai)
		{
			cPrefabControllerCommonUICapacityLimitDlg capacityLimitDlg = new cPrefabControllerCommonUICapacityLimitDlg(ParentScene);
			yield return cGameManager.StartCoroutine(capacityLimitDlg.Create( eLayer.UI_Over));
			yield return cGameManager.StartCoroutine( capacityLimitDlg.execute( is_samurai ) );
			
			m_Menu.NextScene = capacityLimitDlg.NextScene;
			
			switch(capacityLimitDlg.Reaction)
			{
			case cPrefabControllerCommonUICapacityLimitDlg.eReaction.Close: break;
			case cPrefabControllerCommonUICapacityLimitDlg.eReaction.ToList: break;
			
			case cPrefabControllerCommonUICapacityLimitDlg.eReaction.Extension:
				cMyPageStoreUtil store_util = new cMyPageStoreUtil();
				yield return cGameManager.StartCoroutine(store_util.Sync());
				cShopItemData itemdata = is_samurai ? store_util.getSamuraiSlotItem() : store_util.getWeaponSlotItem();
				if ( itemdata != null )
				{
					yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util ));
				}
				break;
			}
		}

		/// <summary>
		/// On Yes, the kunoichi leaves the spa and the life gauge is redrawn before a result dialog
		/// is shown. If no game manager instance exists, the leave is skipped but the result dialog
		/// is still shown. On No, nothing further happens.
		/// </summary>
		private IEnumerator executeSpaLeaveDialog()
		{
			bool isYes = false;
			string text = string.Format( Text.Get("HomeQuestSpaLeaveDialogConfirm2"), m_Player.Kunoichi.Name );
			GenericUI.ShowYesNoDialog( Text.Get("HomeQuestSpaLeaveDialogConfirm1"), text, (yes)=>{isYes=yes;}, 1 );
			
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			
			if ( isYes )
			{
				// 選択した場合
				cGameManager gm = cGameManager.GetInstance();
				if ( gm != null ) {
					yield return cGameManager.StartCoroutine( gm.ParamManager.Spa.leave( m_Player.Kunoichi, true ) );
					m_KunoichiLife.setKunoichi( m_Player.Kunoichi );
				}
				GenericUI.ShowCommonDialog(Text.Get("HomeQuestSpaLeaveDialogResult1"), Text.Get("HomeQuestSpaLeaveDialogResult2"), 3, false);
				while(GenericUI.IsShowDialog){
					yield return null;
				}
			}
		}
		
		/// <summary>
		/// The detail controller is created on first use and reused afterwards. The initialization
		/// wait passes at once on later calls.
		/// </summary>
		private IEnumerator execQuestDetail(int quest_id, eQuestDifficulty difficulty)
		{
			m_Difficulty = difficulty;
			
			if(m_UIDetail == null)
			{
				m_UIDetail = new cPrefabControllerHomeUIQuestEntryDetail(ParentScene);
                yield return cGameManager.StartCoroutine(m_UIDetail.create());
            }
			
            while(!m_UIDetail.IsInitialize){
                yield return null;
            }
			
			yield return cGameManager.StartCoroutine(m_UIDetail.execute(quest_id, difficulty));
		}
		
		/// <summary>
		/// This uses the same lazy creation as execQuestDetail. The dialog gets the samurai of all
		/// five thumbnails, including null for empty slots and the friend slot when no friend is
		/// set.
		/// </summary>
		private IEnumerator execDeckDetail()
		{
			if(m_DeckDetailDialog == null){
				m_DeckDetailDialog = new cPrefabControllerHomeUIQuestDeckDetailDialog(ParentScene);
				yield return cGameManager.StartCoroutine(m_DeckDetailDialog.create());
			}
			
			while(!m_DeckDetailDialog.IsInitialize){
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine(m_DeckDetailDialog.SetData(GameManager.ParamManager.Player.Kunoichi, m_SamuraiThumb.Select(x => x.Samurai).ToArray()));
			
			yield return cGameManager.StartCoroutine(m_DeckDetailDialog.execute());
		}
		
		/// <summary>
		/// The kunoichi grade is attached to the deck, and each filled slot's ForceInQuestParam is
		/// turned on only while TotalPower is summed, then turned off again before the grade is
		/// detached. For example, slot powers 100, 200, empty, 50 and empty sum to 350. The
		/// friend's samurai is handled the same way with the player's kunoichi attached only for
		/// that one read.
		/// </summary>
		private void SetCombat(cDeck deck, cFriend friend)
		{
			deck.attachKunoichiGrade();
			Enumerable.Range(0, 5).Select(i => deck.getSamurai(i)).Where(v => v != null).ForEach(x => x.ForceInQuestParam = true);
			int combat = Enumerable.Range(0, 5).Select(i => deck.getSamurai(i)).Where(v => v != null).Sum(v => v.TotalPower);
			Enumerable.Range(0, 5).Select(i => deck.getSamurai(i)).Where(v => v != null).ForEach(x => x.ForceInQuestParam = false);
			deck.detachKunoichiGrade();

			// フレンドサムライの戦力も加算する
			if ( friend != null )
			{
				friend.Samurai.setKunoichi( m_Player.Kunoichi );
				friend.Samurai.ForceInQuestParam = true;
				combat += friend.Samurai.TotalPower;
				friend.Samurai.ForceInQuestParam = false;
				friend.Samurai.setKunoichi( null );
			}

			m_Combat.text = combat.ToString();
		}
		
		// 初期化処理 アセットバインダをダウンロードしていない間は実行不可能、アセットバンドルをダウンロードした後に実行可能
		public override void Awake()
		{
            // Awake runs when create instantiates the prefab. It looks up named children through
            // the indexer into fields, and the root arrays it fills were allocated by the
            // constructor.
            cMbUIControlIndexer indexer = GetComponent<cMbUIControlIndexer>();
			
			m_Term = indexer.getGameObject("Term");
			m_ItemRoot = indexer.getGameObject("ItemRoot");
			
			for(int i = 0; i < DeckSamuraiMax; ++i) {
				// Child names are 1-based, so index 0 looks up "Samurai1" and index 4 looks up
				// "Samurai5".
				m_SamuraiRoot[i] = indexer.getGameObject("Samurai" + (i + 1));
			}
			for(int i = 0; i < DeckMax; ++i) {
				m_PageRoot[i] = indexer.getGameObject("Page" + (i + 1));
			}
			m_PageCursor = indexer.getGameObject("PageCursor");
			
			m_LockWaveObj = indexer.getGameObject("LockWave");
			m_LockWaveLabel = m_LockWaveObj.GetComponent<UILabel>();
			m_LockWaveMarker = indexer.getComponent<UISprite>("ModeChangeMarker");
			
			m_EntryButton = indexer.getGameObject("Entry").GetComponent<cMbUIControlButton>();
			m_WaveButton = indexer.getGameObject("Wave").GetComponent<cMbUIControlButton>();
			m_SkipButton = indexer.getGameObject("SkipButton").GetComponent<cMbUIControlButton>();
			
			m_EditButton = indexer.getGameObject("Edit").GetComponent<cMbUIControlButton>();
			m_DeckDetailButton = indexer.getGameObject("DeckDetail").GetComponent<cMbUIControlButton>();
			
			m_LeftButton = indexer.getGameObject("Left").GetComponent<cMbUIControlButton>();
			m_RightButton = indexer.getGameObject("Right").GetComponent<cMbUIControlButton>();
			
			m_ModeButton = indexer.getGameObject("ModeButton").GetComponent<cMbUIControlButton>();
			m_DetailButton = indexer.getGameObject("DetailButton").GetComponent<cMbUIControlButton>();
			
			m_Swipe = indexer.getGameObject("Swipe").GetComponent<cMbUIControlSwipe>();
			
			m_LeaderSkillName = indexer.getGameObject("LeaderSkill/Name").GetComponent<UILabel>();
			m_LeaderSkillFlavor = indexer.getGameObject("LeaderSkill/Text").GetComponent<UILabel>();
			m_FriendSkillName = indexer.getGameObject("FriendSkill/Name").GetComponent<UILabel>();
			m_FriendSkillFlavor = indexer.getGameObject("FriendSkill/Text").GetComponent<UILabel>();
			
			m_Combat = indexer.getComponent<UILabel>("Combat");
			
			m_Term = indexer.getGameObject("Term");
			m_TermText = indexer.getGameObject("Term/Text").GetComponent<UILabel>();
			m_FriendSkillSeal = indexer.getGameObject("FriendSkillSeal");
			m_TermSeal = indexer.getGameObject("TermSeal");
			m_FriendSelectEnableObj = indexer.getGameObject("FriendSelectEnable");
			m_FriendSelectDisableObj = indexer.getGameObject("FriendSelectDisable");

			m_NoContinueObj = indexer.getGameObject("NoContinue");

			// ChangeMode toggles these parent objects rather than the buttons themselves.
			m_EntryButtonObj = CSTransform.GetParent(m_EntryButton.gameObject);
			m_WaveButtonObj = CSTransform.GetParent(m_WaveButton.gameObject);
			m_ModeSprite = indexer.getComponent<UISprite>("ModeSprite");
			m_LifeCostLabel = indexer.getComponent<UILabel>("LifeCost");
			m_WaveCostLabel = indexer.getComponent<UILabel>("WaveCost");

			m_PlayLimit = indexer.getGameObject("PlayLimit");
			m_PlayLimitCount = indexer.getGameObject("PlayLimitCount").GetComponent<UILabel>();
			// The play limit row stays hidden until SetPlayLimitInfo finds a limit above zero.
			CSTransform.SetSafeActive( m_PlayLimit, false );
			m_LimitGrid = indexer.getGameObject("LimitGrid").GetComponent<UIGrid>();

			m_SkipButtonFilter = indexer.getGameObject("SkipButtonFilter");
			m_SkipTicketCount = indexer.getGameObject("SkipTicketCount").GetComponent<UILabel>();
			
			ShowInit();
		}
		
		public override void Start()
		{
			// InitializeEnd marks the controller as initialized, which lets Update start sampling
			// and ends the IsInitialize waits in other controllers.
			InitializeEnd();
		}
		
		/// <summary>
		/// A button counts as pressed in the frame its state is Release. While the controller is
		/// not initialized or is animating, sampling is skipped and every flag keeps its last
		/// value.
		/// </summary>
		public override void Update()
		{
			if(! IsInitialize){ return; }
			if(IsPlaying){ return; }
			
			m_EntryPress = (m_EntryButton.State == eBtnState.Release);
			m_WavePress = (m_WaveButton.State == eBtnState.Release);
			m_SkipPress = (m_SkipButton.State == eBtnState.Release);
			m_EditPress = (m_EditButton.State == eBtnState.Release);
			m_DeckDetailPress = (m_DeckDetailButton.State == eBtnState.Release);
			// A swipe to the right acts like the left button and moves to the previous page, and a
			// swipe to the left moves to the next page. Swipes count only when no menu or dialog
			// is open.
			m_LeftPress = (m_LeftButton.State == eBtnState.Release) || (isSwipeEnable() && m_Swipe.IsSwipe(eSwipeDirection.Right, 0));
			m_RightPress = (m_RightButton.State == eBtnState.Release) || (isSwipeEnable() && m_Swipe.IsSwipe(eSwipeDirection.Left, 0));
			m_ModePress = (m_ModeButton.State == eBtnState.Release);
			m_DetailPress = (m_DetailButton.State == eBtnState.Release);
			// Both thumbnail indexes reset to -1 each frame. The first slot that is pressed or
			// held wins, a press is checked before a hold in the same slot, and later slots are
			// ignored.
			m_TappedSamurai = -1;
			m_HoldSamurai = -1;
			for(int i = 0; i < m_SamuraiThumb.Length; ++i)
			{
				cPrefabControllerCommonSamuraiThumb p = m_SamuraiThumb[i];
				if(p == null) { continue; }
				
				if(p.Press) 
				{ 
					m_TappedSamurai = i;
					break;
				}
				
				if(p.Hold) 
				{ 
					m_HoldSamurai = i;
					break;
				}
			}
		}
		
		private bool isSwipeEnable()
		{
			// ダイアログ等が表示されていない場合のみスワイプ可能.
			if(GenericUI.IsGenericMenuShow || GenericUI.IsShowDialog){ return false; }
			return true;
		}
		
		private void showKunoichi()
		{
			// Both kunoichi views are optional and are touched only when the owner has supplied
			// them.
			if(m_KunoichiLife != null) { m_KunoichiLife.Show(0.0f); }
			if(m_KunoichiActor != null) { m_KunoichiActor.Show(); }
		}
		
		private void hideKunoichi()
		{
			if(m_KunoichiLife != null) { m_KunoichiLife.Hide(0.0f); }
			if(m_KunoichiActor != null) { m_KunoichiActor.Hide(); }
		}
		
		private void showCommonMenu()
		{
			// In tower mode the title is left alone both when the menu is shown and when it is
			// hidden.
			if(!m_IsTower){
				m_Menu.showTitle(true);
			}
			m_Menu.showField(true);
			m_Menu.showKunoichiButtonAndField(true);
		}
		
		private void hideCommonMenu()
		{
			if(!m_IsTower){
				m_Menu.showTitle(false);
			}
			m_Menu.showField(false);
			m_Menu.showKunoichiButtonAndField(false);
		}
		
		public cPrefabControllerHomeUICommonQuestMenu Menu
		{
			get { return m_Menu;	}
			set { m_Menu = value; }
		}
		
		public cMbActorControllerHomeKunoichi ActorKunoichi  
		{
			get { return m_KunoichiActor;	}
			set { m_KunoichiActor = value; }
		}
		
		public cPrefabControllerHomeUIQuestKunoichi Life
		{
			get { return m_KunoichiLife;	}
			set { m_KunoichiLife = value; }
		}
		
		/// <summary>
		/// These callbacks are called without null checks in the execute loops and are passed on to
		/// the item UI, so the owner must set them before the generic menu can be used.
		/// </summary>
		public Func< bool > CheckChangeKunoichiFunc { private get; set; }
		public Func< bool, IEnumerator > ChangeKunoichiFunc { private get; set; }
		/// <summary>
		/// When these are null, ExecuteUnitDetail and ExecuteWeaponDetail only append this
		/// controller to the caller list and return.
		/// </summary>
		public Func<List<aPrefabController>, cSamurai, IEnumerator> UnitDetailFunc { get; set; }
		public Func<List<aPrefabController>, cWeapon, IEnumerator> WeaponDetailFunc { get; set; }
		/// <summary>
		/// The enable and disable markers always show the opposite state to each other. The last
		/// thumbnail (role 4 with five slots) gets Enable or Disable button mode to match.
		/// </summary>
		public void changeFriendSelect(bool enable)
		{
			CSTransform.SetSafeActive(m_FriendSelectEnableObj, enable);
			CSTransform.SetSafeActive(m_FriendSelectDisableObj, !enable);
			var role = m_SamuraiThumb.Length - 1;
			if ( 0 <= role && m_SamuraiThumb[role] != null ){
				m_SamuraiThumb[role].setButtonMode( enable ? eBtnInputMode.Enable : eBtnInputMode.Disable );
			}
		}

        #region サムライ・武器詳細ポップアップタップ
        /// <summary>
        /// This controller is added to the caller list before forwarding, so the handler can see
        /// every controller in the chain that opened the popup.
        /// </summary>
        public IEnumerator ExecuteUnitDetail(List< aPrefabController > caller, cSamurai samurai)
        {
            caller.Add(this);

            if(UnitDetailFunc != null)
            {
                yield return cGameManager.StartCoroutine(UnitDetailFunc(caller, samurai));
            }
        }

        public IEnumerator ExecuteWeaponDetail(List< aPrefabController > caller, cWeapon weapon)
        {
            caller.Add(this);

            if(WeaponDetailFunc != null)
            {
                yield return cGameManager.StartCoroutine(WeaponDetailFunc(caller, weapon));
            }
        }
        #endregion

        #region Root,Page,ScrollView

        private GameObject[] m_SamuraiRoot;
		private GameObject[] m_PageRoot;
        private GameObject m_PageCursor;
		private GameObject m_ItemRoot;
		private GameObject m_EntryButtonObj;
		private GameObject m_WaveButtonObj;
		private GameObject m_LockWaveObj;
		private GameObject m_NoContinueObj;
		private GameObject m_FriendSelectEnableObj;
		private GameObject m_FriendSelectDisableObj;
		
		private bool m_EntryPress;
		private bool m_WavePress;
		private bool m_SkipPress;
		private bool m_EditPress;
		private bool m_DeckDetailPress;
		private bool m_LeftPress;
		private bool m_RightPress;
		private bool m_ModePress; // ケンゲキ切り替え用。 クイック切り替え用
		private bool m_DetailPress;
		/// <summary>
		/// These hold the index of the thumbnail tapped or held this frame, or -1 when there is
		/// none.
		/// </summary>
		private int m_TappedSamurai;
		private int m_HoldSamurai;

		private cMbUIControlButton m_EntryButton;
		private cMbUIControlButton m_WaveButton;
		private cMbUIControlButton m_SkipButton;
		private cMbUIControlButton m_EditButton;
		private cMbUIControlButton m_DeckDetailButton;

		private cMbUIControlButton m_LeftButton;
		private cMbUIControlButton m_RightButton;

        private cMbUIControlButton m_ModeButton;
        private cMbUIControlButton m_DetailButton;

		private cMbUIControlSwipe m_Swipe;


		private UILabel m_LeaderSkillName;
		private UILabel m_LeaderSkillFlavor;
		private UILabel m_FriendSkillName;
		private UILabel m_FriendSkillFlavor;
		private UILabel m_LockWaveLabel;
		
		private UILabel m_Combat;


		private UISprite m_LockWaveMarker;
		private GameObject m_Term;
		private UILabel m_TermText;
		private GameObject m_FriendSkillSeal;
		private GameObject m_TermSeal;
		
		private cPrefabControllerHomeUIQuestEntryBack m_Back;
		private cPrefabControllerHomeUIMobileItem m_MobileItem;
		private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;
		private cPrefabControllerHomeUICommonQuestMenu m_Menu;
		private cPrefabControllerHomeUIQuestEntryDetail m_UIDetail;
		private cPrefabControllerHomeUIQuestDeckDetailDialog m_DeckDetailDialog;

		/// <summary>
		/// Execute loops and the entry and skip routines set this value, and each execute loop ends
		/// based on it.
		/// </summary>
		private eQuestCommonResult m_Result;
		private bool m_WaveGame;
		private bool m_IsTower;
		private cPlayer m_Player;
		private cFriend m_Friend;
		private eBoostItem m_Boostid;
		private cItem m_BoostItem;

		private int m_LifeCost;
		/// <summary>
		/// Both execute(int, ...) and execQuestDetail set this value. The tower variant does not
		/// change it.
		/// </summary>
		private eQuestDifficulty m_Difficulty;
		private cMbActorControllerHomeKunoichi m_KunoichiActor;
		private cPrefabControllerHomeUIQuestKunoichi m_KunoichiLife;
		private UISprite m_ModeSprite;
		private UILabel m_LifeCostLabel;
		private UILabel m_WaveCostLabel;

		private GameObject m_PlayLimit;
		private UILabel m_PlayLimitCount;
		private UIGrid m_LimitGrid;

		private GameObject m_SkipButtonFilter;
		private UILabel m_SkipTicketCount;

		private cPrefabControllerHomeUIQuestSkipTicketConfirmDlg m_UISkipTicketConfirmDlg;
		#endregion
	}
}
