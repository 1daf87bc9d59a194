/*
 * Drives the quest stage-select screen: a centered, scrollable row of up to 20 stage cards for one
 * quest part, plus a detail panel for the centered stage with its clear reward, mission rewards,
 * treasures, enemy info, power and entry terms. create loads the prefabs and attaches 14 shared
 * item thumbnails to the treasure grid, clear-reward icon and mission icons, using widgets that
 * Awake binds by name. execute fills the cards from the quest table, loads field data and play
 * counts, then polls input every frame until the player picks a stage, backs out or leaves through
 * the generic menu, and stores the outcome in Result. Update feeds button states and a debounce
 * timer into that loop. finish and clear hide the screen and release thumbnail atlases afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home {
	/// <summary>
	/// クエストステージ選択UI
	/// </summary>
	public class cPrefabControllerHomeUIQuestStageSelect : aPrefabController {
		/// <summary>
		/// Capacity limits: up to 20 cards, 10 treasure thumbs and 3 mission rewards; PrizeMax 14
		/// equals 10 treasures + 1 clear reward + 3 missions, which is how create splits the shared
		/// thumb array.
		/// </summary>
		private int StageMax = 20;
		private int TreasureMax = 10;
		private int MissionMax = 3;
		private int PrizeMax = 14;

		/// <summary>
		/// Stage cards, allocated in the constructor and instantiated in create; after setQuest
		/// only the first m_StageCount entries hold a quest.
		/// </summary>
		private cPrefabControllerHomeUIQuestStageItem[] m_Item;
		
		private const float THUMB_SCALE = 0.6f;
		
		private UICenterOnChild	m_CenterOnChild;
		private UIScrollView	m_ScrollView;
		private UIGrid			m_Grid;
		
		private cMbUIControlButton	m_ButtonR;
		private cMbUIControlButton	m_ButtonL;
		
		private GameObject	m_ButtonContainerR;
		private GameObject	m_ButtonContainerL;
		
		private cMbUIControlButton	m_ButtonDetail;
		
		private bool	m_PressButtonR = false;
		private bool	m_PressButtonL = false;
		private bool	m_PressButtonDetail = false;
		
		/// <summary>
		/// Highest difficulty offered to the difficulty dialog; setQuest recomputes it only for
		/// Scenario quests.
		/// </summary>
		private eQuestDifficulty m_DifficultyMax;
		
		/// <summary>
		/// Widgets of one reward slot: Icon hosts the thumb, Comp marks a cleared mission, and None
		/// is shown when the slot has no reward.
		/// </summary>
		private class cRewardInfo {
			public GameObject						Base;
			public GameObject						Icon;
			public GameObject						Comp;
			public GameObject						None;
			public cPrefabControllerCommonItemThumb	Thumb;
		}
		private cRewardInfo[]					m_Mission;
		private cRewardInfo						m_ClearReward;
		private GameObject						m_Term;
		private UILabel							m_TermTitle;
		private UILabel							m_TermText;
		private GameObject						m_Continuous;
		private GameObject						m_PlayLimit;
		private UILabel							m_PlayLimitCount;
		private GameObject						m_NoContinue;
		
		/// <summary>
		/// Index of the centered card, set both by setCenter and by the OnCenter callback.
		/// </summary>
		private int								m_Current;
		private int								m_StageCount;
		/// <summary>
		/// While browsing, this is the quest of the centered card. After execute it holds the
		/// chosen quest for Next and null for Prev. On the next execute, a card whose quest equals
		/// it becomes the initial center.
		/// </summary>
		private cQuestInfomation				m_Quest;
		/// <summary>
		/// Debounce for the detail panel. It is reset to 0 when the center changes and advanced by
		/// Update only within 0..UPDATE_WAIT_SEC. It is set to -1 after a refresh, so it stops
		/// counting.
		/// </summary>
		private float							m_UpdateWaitTimer = 0f;
		private const float UPDATE_WAIT_SEC = 0.3f;
		
		private cPrefabControllerHomeUIQuestMission	m_QuestMission;
		private cPrefabControllerHomeUICommonQuestMenu	m_Menu;
		private eQuestCommonResult						m_Result;
		
		/// <summary>
		/// シーン遷移タイプ
		/// </summary>
		public eQuestCommonResult Result {
			get { return m_Result; }
		}
		
		private eQuestDifficulty						m_Difficulty;
		
		/// <summary>
		/// Difficulty that setQuest and execute use to judge playability and to pick reward data;
		/// set it before calling execute.
		/// </summary>
		public eQuestDifficulty Difficulty {
			get {
				return m_Difficulty;
			}
			set {
				m_Difficulty = value;
			}
		}
		
		/// <summary>
		/// Shared thumbnails: indices 0..9 show treasures, 10 the clear reward and 11..13 the
		/// missions.
		/// </summary>
		private cPrefabControllerCommonItemThumb[]		m_PrizeThumb = null;
		
		private UIGrid							m_TresureGrid;
		
		private cMbHomeUIQuestSelectEnemyInfo	m_mbEnemyInfo;
		
		private UILabel							m_Power;
		
		private GameObject						m_NoPrize;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerHomeUIQuestStageSelect(aSceneController parentScene)
			: base(parentScene) {
			// The reward slot objects are created here because Awake writes their widget
			// references before create attaches the thumbs.
			m_Item = new cPrefabControllerHomeUIQuestStageItem[StageMax];
			m_ClearReward = new cRewardInfo();
			m_Mission = new cRewardInfo[MissionMax];
			for(int i = 0; i < MissionMax; i++) {
				m_Mission[i] = new cRewardInfo();
			}
		}
		
		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator create() {
			m_PrizeThumb = new cPrefabControllerCommonItemThumb[PrizeMax];
			// The thumbs must exist before they are re-parented into the treasure grid and icon
			// anchors further down.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_PrizeThumb, eLayer.UI, THUMB_SCALE, 0));
			
			cResourceManager	rm;
			cAssetBundle		ab;
			cAssetBundleBinder	binder;
			
			rm = ParentScene.ResourceManager;
			
			// The binder covers both UI/Home prefabs and is held until both have been
			// instantiated, then released.
			binder = rm.LoadBinder("UI/Home", new string[]{
				"UIQuestStageItem",
				"UIQuestStageSelect"
			});
			
			while(binder.IsLoading) {
				yield return null;
			}
			
			ab = rm.Load("UI/Home/UIQuestStageItem", false);
			while(ab.IsLoading) {
				yield return null;
			}
			for(int i = 0; i < StageMax; i++) {
				// Each card gets a delegate that reads m_IsInitScrollEnd, so cards can tell
				// whether the first centering scroll has settled.
				m_Item[i] = new cPrefabControllerHomeUIQuestStageItem(ParentScene, delegate() { return m_IsInitScrollEnd; });
				rm.InstantiatePrefabUI(ab.Object, m_Item[i], eLayer.UI, string.Empty);
			}
			ab.Unload(false);

			ab = rm.Load("UI/Home/UIQuestStageSelect", false);
			while(ab.IsLoading) {
				yield return null;
			}
			// The steps below use m_ScrollView, m_Grid, m_TresureGrid and the reward Icon objects
			// assigned in Awake, so they must come after this instantiation.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			
			binder.Release();
			
			for(int i = 0; i < StageMax; i++) {
				m_Item[i].Entry(m_ScrollView, m_Grid);
			}
			
			for(int i = 0; i < TreasureMax; i++) {
				m_PrizeThumb[i].Object.transform.parent = m_TresureGrid.transform;
			}
			
			// Thumb index TreasureMax (10) is the clear reward. Mission i takes index 11 + i, so
			// mission 2 uses 13, the last of the 14.
			m_ClearReward.Thumb = m_PrizeThumb[TreasureMax];
			m_ClearReward.Thumb.Object.transform.parent = m_ClearReward.Icon.transform;
			m_ClearReward.Thumb.Object.transform.localPosition = Vector3.zero;
			
			for(int i = 0; i < MissionMax; i++) {
				m_Mission[i].Thumb = m_PrizeThumb[TreasureMax + i + 1];
				m_Mission[i].Thumb.Object.transform.parent = m_Mission[i].Icon.transform;
				m_Mission[i].Thumb.Object.transform.localPosition = Vector3.zero;
			}
			
			// Zeroing the cache makes the first execute with a nonzero quest ID refetch play
			// counts.
			m_CheckQuestID = 0;
			m_CheckDay = 0;
		}
		
		private bool		m_ForceUpdate	= false;
		private bool		m_IsInitScrollEnd = false;
		
		/// <summary>
		/// 破棄
		/// </summary>
		public override void OnDestroy() {
			// Destroys the thumbs, the cards and any open mission panel, skipping entries that
			// were never created.
			int count;
			
			count = PrizeMax;
			for(int i = 0; i < count; i++) {
				if(m_PrizeThumb[i] != null) {
					m_PrizeThumb[i].Destroy(true);
				}
			}
			count = StageMax;
			for(int i = 0; i < count; i++) {
				if(m_Item[i] != null) {
					m_Item[i].Destroy(true);
				}
			}
			if(m_QuestMission != null) {
				m_QuestMission.Destroy(true);
			}
		}
		
		/// <summary>
		/// 実行
		/// </summary>
		public IEnumerator execute(int QuestID, int StageID, bool direct) {
			// Waits for Start to finish initialization and for the previous run's finish
			// coroutine, which IsFinishPlaying steps forward each time it is read.
			while(!IsInitialize) {
				yield return null;
			}
			while(IsFinishPlaying) {
				yield return null;
			}
			
			int		current = -1;
			
			m_ForceUpdate = true;
			m_IsInitScrollEnd = false;
			
			// setQuest fills the cards and returns a default center index. The loop below
			// overrides it when a card holds the previously centered quest.
			int top = this.setQuest(QuestID, StageID);
			
			ArrayList									limitList = new ArrayList();
			ArrayList									corList = new ArrayList();
			List<cFieldData>							fieldDataList = new List<cFieldData>();
			
			// Field-data loads for every filled card are pooled in corList together with the
			// optional play-count request and are awaited as one batch below.
			for(int i = 0; i < m_StageCount; i++) {
				if(m_Item[i].Quest != null) {
					cFieldData							data = new cFieldData();
					
					fieldDataList.Add(data);
					
					cCoroutine.Pool(GameManager.ParamManager.loadFieldData(data, m_Item[i].Quest.ID), corList);
					
					if(m_Item[i].Quest == m_Quest) {
						top = i;
					}
					
					if(m_Item[i].Quest.checkEntryLimit()) {
						limitList.Add(m_Item[i].Quest.ID);
					}
				}
			}
			
			int							day = GameManager.ParamManager.GameServer.Time.Day;
			// Play counts are refetched only when the quest part or the server day differs from
			// the last fetch. The MultiDifficulty flag of the first limited quest decides which
			// server call serves the whole ID list.
			if(m_CheckQuestID != QuestID || m_CheckDay != day) {
				m_CheckQuestID = QuestID;
				m_CheckDay = day;
				if(limitList.Count > 0) {
					cQuestInfomation		info = GameManager.ParamManager.QuestTable.get((int)limitList[0]);
					int[]					idlist = (int[])limitList.ToArray(typeof(int));
					if(info.MultiDifficulty) {
						cCoroutine.Pool(GameManager.ParamManager.GameServer.getQuestPlayCount2(idlist), corList);
					} else {
						cCoroutine.Pool(GameManager.ParamManager.GameServer.getQuestPlayCount(idlist), corList);
					}
				}
			}
			
			while(cCoroutine.Run(corList)) {
				yield return null;
			}
			
			// Filled cards are the contiguous first m_StageCount entries, so taking
			// fieldDataList[0] and removing it hands each card the data that was requested for it.
			for(int i = 0; i < m_StageCount; i++) {
				if(m_Item[i].Quest != null) {
					cFieldData data = fieldDataList[0];
					
					data.Difficulty = m_Difficulty;
					
					m_Item[i].FieldData = data;
					m_Item[i].Apply();
					m_Item[i].isEnabled = m_Item[i].Quest.checkPlayable(m_Difficulty, true);
					
					fieldDataList.Remove(data);
				}
			}
			
			m_Menu.setDifficulty(m_Difficulty);
			
			if(!direct) {
				this.Show(0.0f);
			}
			
			// The grids and scroll view are rebuilt before centering, so CenterOn works against
			// the current layout.
			m_Grid.Reposition();
			m_TresureGrid.Reposition();
			
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds(false, true);
			
			this.setCenter(top);
			
			if(ParentScene.GenericUI.IsFadeShow()) {
				ParentScene.GenericUI.FadeIn(0.0f);
				this.m_Menu.showField(true);
			}
			
			// The tutorial and notices run before input handling starts. m_Quest is then cleared,
			// so from here on it reflects only centering done by OnCenter.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(ParentScene, ePartTutorial.No011));

			if(GameManager.Notice.Check()) {
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			m_Quest = null;

			while(true) {
				yield return null;
				
				// Latches true once the centered card sits within 1 unit of the view origin. For
				// example, scroll x -400 and card x 400.5 sum to 0.5. It is not reset until the
				// next execute.
				this.m_IsInitScrollEnd |= this.m_ScrollView.transform.localPosition.x + this.m_Item[this.m_Current].Object.transform.localPosition.x >= -1.0f &&
										this.m_ScrollView.transform.localPosition.x + this.m_Item[this.m_Current].Object.transform.localPosition.x <= 1.0f;
				
				if(this.m_Menu == null) {
					continue;
				}
				// While the generic menu is open, its next scene decides the exit: kunoichi detail
				// gives SafeSceneChange and any other scene name gives Exit. With no scene, a
				// pending kunoichi change is applied and browsing continues.
				if(GenericUI.IsGenericMenuShow) {
					m_Menu.NextScene = GenericUI.GetNextSceneName();
					if(GenericUI.NextIsKunoichiDetail) {
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					} else if(m_Menu.NextScene != string.Empty) {
						m_Result = eQuestCommonResult.Exit;
						break;
					} else {
						var parent = (cSceneControllerHomeQuestSelect)this.ParentScene;
						if(parent.CheckChangeKunoichi()) {
							yield return cGameManager.StartCoroutine(parent.ChangeKunoichi(true));
						}
					}
				} else {
					// Only one input is handled per frame, in this order: the centered card, Back,
					// menu, kunoichi list, difficulty, the arrows, the detail toggle, a tap on the
					// mission panel, and finally a tap on another card.
					if(this.m_Item[m_Current].Press) {
						m_Quest = m_Item[m_Current].Quest;
						m_Result = eQuestCommonResult.Next;
						break;
					} else if(this.m_Menu.BackPress) {
						// Back first closes an open mission panel; only when none is open does it
						// leave with Prev.
						if(this.m_QuestMission == null) {

							m_Quest = null;
							m_Result = eQuestCommonResult.Prev;
							break;
						} else {
							this.m_QuestMission.Hide(0.0f);
				
							while(this.m_QuestMission.IsPlaying) {
								yield return null;
							}
							this.m_QuestMission.Destroy(true);
							SoundManager.PlaySE("se003");
							this.m_QuestMission = null;
						}
					} else if(m_Menu.MenuPress) {
						GenericUI.ShowGenericMenu();
						continue;
					} else if(m_Menu.KunoichiPress) {
						GenericUI.ShowGenericMenu_OpenKunoichiList();
						continue;
					} else if(m_Menu.DifficultyPress) {
						// A dialog result of Max, or the same difficulty, changes nothing.
						// Otherwise the choice is remembered, every card is re-evaluated and the
						// panel is refreshed at once through m_ForceUpdate.
						cPrefabControllerHomeUIQuestDifficultySelect	dialog = new cPrefabControllerHomeUIQuestDifficultySelect(ParentScene);
						yield return cGameManager.StartCoroutine(dialog.create());
						while(!dialog.IsInitialize) {
							yield return null;
						}
						dialog.Difficulty = m_Difficulty;
						dialog.DifficultyMax = m_DifficultyMax;
						yield return cGameManager.StartCoroutine(dialog.execute());
						if(dialog.Difficulty != eQuestDifficulty.Max && dialog.Difficulty != m_Difficulty) {
							
							m_Difficulty = dialog.Difficulty;
							
							GameManager.ParamManager.UIRemembrance.QuestDifficulty = m_Difficulty;
							
							for(int i = 0; i < m_StageCount; i++) {
								if(m_Item[i].Quest != null) {
									m_Item[i].FieldData.Difficulty = m_Difficulty;
									m_Item[i].Apply();
									m_Item[i].isEnabled = m_Item[i].Quest.checkPlayable(m_Difficulty, true);
								}
							}
							
							m_Menu.setDifficulty(m_Difficulty);
							
							m_ForceUpdate = true;
							
							updateInfomation(m_Item[m_Current].Quest);
						}
						dialog.Destroy(true);
					} else if(this.m_PressButtonR) {
						// setCenter ignores cards without a quest. The right arrow is enabled only
						// while a next stage exists.
						this.setCenter(this.m_Current + 1);
					} else if(this.m_PressButtonL) {
						this.setCenter(this.m_Current - 1);
					} else if(this.m_PressButtonDetail) {
						// The detail button toggles the mission panel: it creates and shows it for
						// the centered card's field data, or hides, destroys and clears it.
						if(this.m_QuestMission == null) {
							SoundManager.PlaySE("se001");
							cFieldData	data = m_Item[m_Current].FieldData;
							this.m_QuestMission = new cPrefabControllerHomeUIQuestMission(ParentScene);
							yield return cGameManager.StartCoroutine(this.m_QuestMission.create());
							yield return cGameManager.StartCoroutine(this.m_QuestMission.change(data));
							while(!this.m_QuestMission.IsInitialize) {
								yield return null;
							}
							this.m_QuestMission.Show(0.0f);
							SoundManager.PlaySE("se009");
						} else {
							this.m_QuestMission.Hide(0.0f);
				
							while(this.m_QuestMission.IsPlaying) {
								yield return null;
							}
							this.m_QuestMission.Destroy(true);
							SoundManager.PlaySE("se003");
							this.m_QuestMission = null;
						}
					} else if(m_QuestMission != null && m_QuestMission.Press) {
						m_QuestMission.Hide(0.0f);
			
						while(this.m_QuestMission.IsPlaying) {
							yield return null;
						}
						this.m_QuestMission.Destroy(true);
						this.m_QuestMission = null;
					} else {
						// Tapping a card that is not centered scrolls it to the center.
						for(int i = 0; i < m_StageCount; i++) {
							if(m_Item[i].Press) {
								setCenter(i);
								break;
							}
						}
					}
					// A change of center updates the arrows and restarts the debounce, so during
					// fast scrolling the panel refreshes only after the center has rested for 0.3
					// seconds.
					if(m_Current != current) {
						current = m_Current;
						updateArrow();
						m_UpdateWaitTimer = 0.0f;
					}
					if(m_UpdateWaitTimer >= UPDATE_WAIT_SEC || m_ForceUpdate) {
						// -1 parks the timer, so Update stops advancing it until the center
						// changes again.
						this.m_UpdateWaitTimer = -1.0f;
						m_ForceUpdate = false;
						
						// All markers and thumbs are reset, and loaded atlases are released,
						// before the new stage's rewards are applied.
						CSTransform.SetSafeActive(m_ClearReward.None, false);
						for(int i = 0; i < MissionMax; i++) {
							CSTransform.SetSafeActive(m_Mission[i].None, false);
							CSTransform.SetSafeActive(m_Mission[i].Comp, false);
						}
						for(int i = 0; i < PrizeMax; i++) {
							m_PrizeThumb[i].Hide(0.0f);
						}
						
						ArrayList	a = new ArrayList();
						for(int i = 0; i < PrizeMax; i++) {
							if(m_PrizeThumb[i].checkState()) {
								cCoroutine.Pool(m_PrizeThumb[i].releaseAtlas(), a);
							}
						}
						// The clear-reward thumb's release is pooled even when checkState is
						// false.
						cCoroutine.Pool(m_ClearReward.Thumb.releaseAtlas(), a);
						
						if(this.m_QuestMission != null) {
							// フィールド切り替え
							cFieldData	data = this.m_Item[this.m_Current].FieldData;
							cCoroutine.Pool(this.m_QuestMission.change(data), a);
						}
						
						// メニュー切り替え
						cPrefabControllerHomeUIQuestStageItem	stage = this.m_Item[this.m_Current];
						if(this.m_Menu != null) {
							cCoroutine.Pool(this.m_Menu.changeField(stage.FieldData.Fore), a);
						}
						
						while(cCoroutine.Run(a)) {
							yield return null;
						}

						// A stage with no trophy at the current difficulty shows the None marker
						// in the clear-reward slot.
						cQuestData.sDifficultyParam	param = stage.FieldData.QuestData.getDifficultyParam((int)m_Difficulty);
						if(param.Trophy != null) {
							cItem	item;
							item = param.Trophy;
							m_ClearReward.Thumb.setItem(item, eItemThumbType.Simple);
							m_ClearReward.Thumb.setButtonMode(eBtnInputMode.NoInput);
							m_ClearReward.Thumb.Show(0.0f);
							cGameManager.StartCoroutine(m_ClearReward.Thumb.loadAtlas());
						} else {
							CSTransform.SetSafeActive(m_ClearReward.None, true);
						}
						
						m_mbEnemyInfo.SetFieldData(stage.FieldData);
						
						uint	power = stage.FieldData.QuestData.getDifficultyParam((int)m_Difficulty).Power;
						m_Power.text = power.ToString();

						for(int i = 0; i < MissionMax; i++) {
							// A mission slot shows its reward only when the mission has a term and
							// the reward has a valid category and a nonzero ID; otherwise None is
							// shown. Comp is added on top when that mission is already cleared.
							if(stage.FieldData.QuestData.getMissionParam((int)m_Difficulty, i).Term != eMissionTerm.None) {
								cItem	item = stage.FieldData.QuestData.getMissionReward((int)m_Difficulty, i);
								if(item != null && item.Category != eItemCategory.INVALID && item.ID != 0) {
									if(stage.Quest.checkMissionClear(m_Difficulty, i)) {
										CSTransform.SetSafeActive(m_Mission[i].Comp, true);
									}
									m_Mission[i].Thumb.setItem(item, eItemThumbType.Simple);
									m_Mission[i].Thumb.setButtonMode(eBtnInputMode.NoInput);
									m_Mission[i].Thumb.Show(0.0f);
									cGameManager.StartCoroutine(m_Mission[i].Thumb.loadAtlas());
								} else {
									CSTransform.SetSafeActive(m_Mission[i].None, true);
								}
							} else {
								CSTransform.SetSafeActive(m_Mission[i].None, true);
							}
						}
						
						// The open-condition text takes priority over the entry-condition text;
						// when both are empty the term box is hidden.
						string	text = stage.Quest.getPlayableText(m_Difficulty);
						if(text != string.Empty) {
							this.m_TermTitle.text = Text.Get("QuestOpenTermTitle");
							this.m_TermText.text = text;
							CSTransform.SetSafeActive(this.m_Term, true);
						} else {
							text = stage.Quest.getEntryText();
							if(text != string.Empty) {
								this.m_TermTitle.text = Text.Get("QuestTermTitle");
								this.m_TermText.text = text;
								CSTransform.SetSafeActive(this.m_Term, true);
							} else {
								CSTransform.SetSafeActive(this.m_Term, false);
							}
						}
						bool	isNoPrize = true;
						
						// The grid stays hidden while it is filled and is reactivated and
						// repositioned only if a treasure exists. For example, a list of 3 fills
						// thumbs 0..2 and hides 3..9.
						CSTransform.SetSafeActive(m_TresureGrid.gameObject, false);
						cRewardList		list = stage.FieldData.TreasureList;
						for(int i = 0; i < TreasureMax; i++) {
							cItem	item = i >= list.Count ? null : list.GetItem(i);
							if(item == null) {
								m_PrizeThumb[i].Hide(0.0f);
							} else {
								isNoPrize = false;
								m_PrizeThumb[i].setItem(item, eItemThumbType.Simple);
								cGameManager.StartCoroutine(m_PrizeThumb[i].loadAtlas());
								m_PrizeThumb[i].setButtonMode(eBtnInputMode.NoInput);
								m_PrizeThumb[i].Show(0.0f);
							}
						}
						CSTransform.SetSafeActive(m_NoPrize, isNoPrize);
						if(!isNoPrize) {
							CSTransform.SetSafeActive(m_TresureGrid.gameObject, true);
							m_TresureGrid.Reposition();
						}
						for(int i = 0; i < PrizeMax; i++) {
							m_PrizeThumb[i].RepositionStar();
						}
					}
					// A direct entry tries exactly once, after the first refresh, to go straight
					// into StageID if that stage is centered and enabled. Otherwise browsing
					// continues normally.
					if(direct) {
						direct = false;
						
						if(m_Item[m_Current].isEnabled) {
							cQuestInfomation	quest = m_Item[m_Current].Quest;
							if(quest != null && quest.ID == StageID) {
								m_Quest = quest;
								m_Result = eQuestCommonResult.Next;
								break;
							}
						}
					}
				}
			}
			
			// finish is pooled into m_CoroutineFinish and stepped once here. Later reads of
			// IsFinishPlaying or WaitFinish drive it to the end.
			cCoroutine.Pool(finish(direct), m_CoroutineFinish);
			cCoroutine.Run(m_CoroutineFinish);
		}

		/// <summary>
		/// Non-Next results hide the field and wait for the fade-out; Next waits for this panel's
		/// hide animation. In both cases a direct call skips hiding this panel. The mission panel
		/// is destroyed once its animation ends, and clear runs last.
		/// </summary>
		private IEnumerator finish(bool direct) {
			
			if(this.m_QuestMission != null) {
				this.m_QuestMission.Hide(0.0f);
			}
			if(m_Result != eQuestCommonResult.Next) {
				this.m_Menu.showField(false);
				ParentScene.GenericUI.FadeOut(0.0f);
				while(ParentScene.GenericUI.IsFadePlaying) {
					yield return null;
				}
				if(!direct) {
					this.Hide(0.0f);
				}
			} else {
				if(!direct) {
					this.Hide(0.0f);
					while(this.IsPlaying) {
						yield return null;
					}
				}
			}

			if(this.m_QuestMission != null) {
				while(this.m_QuestMission.IsPlaying) {
					yield return null;
				}
				this.m_QuestMission.Destroy(true);
				this.m_QuestMission = null;
			}
			yield return cGameManager.StartCoroutine(clear());
		}
		
		private ArrayList						m_CoroutineFinish = new ArrayList();
		
		/// <summary>
		/// Each read advances the pending finish coroutines by one step and reports whether any
		/// remain, so polling this property is what makes finish progress.
		/// </summary>
		public bool IsFinishPlaying {
			get {
				return cCoroutine.Run(m_CoroutineFinish);
			}
		}
		
		public IEnumerator WaitFinish() {
			while(IsFinishPlaying) {
				yield return null;
			}
		}
		
		/// <summary>
		/// Hides all thumbs, waits for their atlases to be released, then empties every card.
		/// </summary>
		private IEnumerator clear() {
			for(int i = 0; i < PrizeMax; i++) {
				m_PrizeThumb[i].Hide(0.0f);
			}
			ArrayList	coroutineList = new ArrayList();
			for(int i = 0; i < PrizeMax; i++) {
				if(m_PrizeThumb[i].checkState()) {
					cCoroutine.Pool(m_PrizeThumb[i].releaseAtlas(), coroutineList);
				}
			}
			while(cCoroutine.Run(coroutineList)) {
				yield return null;
			}
			// クエスト情報
			for(int i = 0; i < StageMax; i++) {
				m_Item[i].setQuest(null);
			}
		}
		
		/// <summary>
		/// Callback from UICenterOnChild, set in Awake. It maps the centered object back to a card
		/// index and records it as current, then updates the play-limit and no-continue badges. The
		/// arrows are updated even when no card matches.
		/// </summary>
		private void OnCenter(GameObject obj) {
			for(int i = 0; i < StageMax; i++) {
				if(m_Item[i] != null && m_Item[i].Object == obj) {
					this.m_Current = i;
					this.m_Quest = m_Item[i].Quest;
					this.updateInfomation(this.m_Quest);
					break;
				}
			}
			this.updateArrow();
		}
		
		/// <summary>
		/// Negative indices and cards without a quest are ignored, so the arrows cannot move past
		/// the filled cards. m_Current is set at once rather than waiting for OnCenter.
		/// </summary>
		private void setCenter(int index) {
			if(index < 0) {
				return;
			}
			if(m_Item[index].Quest == null) {
				return;
			}
			this.m_CenterOnChild.CenterOn(this.m_Item[index].Object.transform);
			this.m_Current = index;
		}
		
		/// <summary>
		/// Example: with 3 stages and m_Current 2, next is 3, so the right arrow is hidden and
		/// disabled while the left one stays active.
		/// </summary>
		private void updateArrow() {
			int		next = m_Current + 1;
			bool	r = next < m_StageCount;
			bool	l = m_Current > 0;
			CSTransform.SetSafeActive(this.m_ButtonContainerR, r);
			CSTransform.SetSafeActive(this.m_ButtonContainerL, l);
			this.m_ButtonR.Mode = r ? eBtnInputMode.EnableInput : eBtnInputMode.NoInput;
			this.m_ButtonL.Mode = l ? eBtnInputMode.EnableInput : eBtnInputMode.NoInput;
			this.m_ButtonR.Reset();
			this.m_ButtonL.Reset();
		}
		
		/// <summary>
	    /// Awake
	    /// </summary>
		public override void Awake() {
			// Children are looked up by name through the indexer. Slot name 0 is the clear reward
			// and names 1..3 map to mission indices 0..2.
			cMbUIControlIndexer	indexer;
			
			indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			
			m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();

			m_mbEnemyInfo = indexer.getComponent<cMbHomeUIQuestSelectEnemyInfo>("mbEnemyInfo");
			m_Power = indexer.getComponent<UILabel>("Power");
			
			m_CenterOnChild = indexer.getGameObject("Grid").GetComponent<UICenterOnChild>();
			m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
			
			m_ButtonR = indexer.getGameObject("ButtonR").GetComponent<cMbUIControlButton>();
			m_ButtonL = indexer.getGameObject("ButtonL").GetComponent<cMbUIControlButton>();
			
			m_ButtonContainerR = indexer.getGameObject("ButtonContainerR");
			m_ButtonContainerL = indexer.getGameObject("ButtonContainerL");
			
			m_ButtonDetail = indexer.getGameObject("Detail").GetComponent<cMbUIControlButton>();
			
			m_Term				= indexer.getGameObject("Term");
			m_TermTitle			= indexer.getGameObject("Term/Title").GetComponent<UILabel>();
			m_TermText			= indexer.getGameObject("Term/Text").GetComponent<UILabel>();
			m_Continuous		= indexer.getGameObject("Continuous");
			
			// トレジャー
			
			m_TresureGrid		= indexer.getComponent<UIGrid>("TresureGrid");
			
			// 報酬
			m_ClearReward.Base	= indexer.getGameObject("Item0");
			m_ClearReward.Icon	= indexer.getGameObject("Icon0");
			m_ClearReward.None	= indexer.getGameObject("None0");
			
			for(int i = 0; i < MissionMax; i++) {
				int	no = i + 1;
				m_Mission[i].Base = indexer.getGameObject("Item" + no);
				m_Mission[i].Icon = indexer.getGameObject("Icon" + no);
				m_Mission[i].Comp = indexer.getGameObject("Comp" + no);
				m_Mission[i].None = indexer.getGameObject("None" + no);
			}
			
			m_NoPrize			= indexer.getGameObject("NoPrize");
			
			m_CenterOnChild.onCenter = OnCenter;
			
			m_PlayLimit = indexer.getGameObject("PlayLimit");
			m_PlayLimitCount = indexer.getGameObject("PlayLimitCount").GetComponent<UILabel>();
			// The play-limit and no-continue badges start hidden; updateInfomation shows them per
			// quest.
			CSTransform.SetSafeActive(m_PlayLimit, false);
			m_NoContinue = indexer.getGameObject("NoContinue");
			CSTransform.SetSafeActive(m_NoContinue, false);
			
			ShowInit();
		}
		
		/// <summary>
	    /// Start
	    /// </summary>
		public override void Start() {
			InitializeEnd();
		}
		
		/// <summary>
		/// Update
		/// </summary>
		public override void Update() {
			if(!IsInitialize) {
				return;
			}
			
			// The debounce advances only while armed (0 to 0.3). Once past 0.3 it stops growing
			// until execute resets or parks it.
			if(0.0f <= this.m_UpdateWaitTimer && this.m_UpdateWaitTimer <= UPDATE_WAIT_SEC) {
				this.m_UpdateWaitTimer += Time.deltaTime;
			}
			
			if(IsPlaying) {
				return;
			}
			
			// A button counts as pressed on the frame it reports Release. While IsPlaying, these
			// flags are not recomputed and keep their last values.
			this.m_PressButtonR = (this.m_ButtonR.State == eBtnState.Release);
			this.m_PressButtonL = (this.m_ButtonL.State == eBtnState.Release);
			this.m_PressButtonDetail = (this.m_ButtonDetail.State == eBtnState.Release);
		}
		
		/// <summary>
		/// Collects consecutive quest IDs from QuestID onward while genre, story and part stay the
		/// same, up to StageMax. It returns the starting index: the requested StageID if playable,
		/// else the first playable new stage, else the last playable stage.
		/// </summary>
		private int setQuest(int QuestID, int StageID) {
			int									i;
			cQuestTable							table;
			cQuestInfomation					quest;
			
			for(i = 0; i < StageMax; i++) {
				m_Item[i].setQuest(null);
			}
			this.m_StageCount = 0;
			
			table = GameManager.ParamManager.QuestTable;
			
			quest = table.get(QuestID);
			
			if(m_Menu != null) {
				m_Menu.setTitle(quest.PartTitle);
			}
			
			if(quest.Genre == eQuestGenre.Scenario) {
				m_DifficultyMax = table.getPlayableScenarioQuestDifficulty(quest.Story, quest.Part);
				CSTransform.SetSafeActive(this.m_Continuous, quest.Continuous);
			} else {
				CSTransform.SetSafeActive(this.m_Continuous, false);
			}
			
			for(i = 0; i < StageMax; i++) {
				cQuestInfomation	next;
				next = table.get(QuestID + i);
				if(next == null) {
					break;
				}
				if(next.Genre != quest.Genre || next.Story != quest.Story || next.Part != quest.Part) {
					break;
				}
				m_Item[i].setQuest(next);
				quest = next;
				m_StageCount++;
			}

			if(StageID > 0) {
				for(i = 0; i < m_StageCount; i++) {
					if(StageID == m_Item[i].Quest.ID && m_Item[i].checkPlayable(m_Difficulty)) {
						return i;
					}
				}
			}

			for(i = 0; i < m_StageCount; i++) {
				if(m_Item[i].checkPlayable(m_Difficulty) && m_Item[i].checkNew(m_Difficulty)) {
					return i;
				}
			}
			// Example: five stages with 0..2 playable and none new returns 2. If only stage 0 is
			// playable, the default 0 is kept.
			int result = 0;
			for(i = 1; i < m_StageCount; i++) {
				if(m_Item[i].checkPlayable(m_Difficulty)) {
					result = i;
				}
			}
			return result;
		}
		
		/// <summary>
		/// 現在クリック中のクエスト情報取得
		/// </summary>
		public cQuestInfomation Quest {
			get {
				return m_Quest;
			}
		}
		
		/// <summary>
		/// クエストメニュー
		/// </summary>
		public cPrefabControllerHomeUICommonQuestMenu Menu {
			set {
				m_Menu = value;
			}
			get {
				return m_Menu;
			}
		}
		
		/// <summary>
		/// These hold the quest ID and server day of the last play-count fetch in execute.
		/// </summary>
		private int									m_CheckQuestID;
		private int									m_CheckDay;
		
		/// <summary>
		/// Shows "count/limit" when the quest has an entry limit at the current difficulty. For
		/// example, 2 of 3 is shown in blue and 3 of 3 in red. Badges are toggled only when their
		/// active state differs.
		/// </summary>
		public void updateInfomation(cQuestInfomation Quest) {
			eQuestDifficulty		difficulty = m_Difficulty;
			if(Quest != null && Quest.getEntryLimit(difficulty) > 0) {
				m_PlayLimitCount.text = string.Format(Text.Get("QuestPlayCount"), Quest.getEntryCount(difficulty), Quest.getEntryLimit(difficulty));
				m_PlayLimitCount.color = Quest.getEntryCount(difficulty) < Quest.getEntryLimit(difficulty) ? new Color(0.0f, 0.05f, 1.0f) : Color.red;
				if(!m_PlayLimit.activeSelf) {
					CSTransform.SetSafeActive(m_PlayLimit, true);
				}
			} else {
				if(m_PlayLimit.activeSelf) {
					CSTransform.SetSafeActive(m_PlayLimit, false);
				}
			}
			if(Quest != null && Quest.TermNoContinue) {
				if(!m_NoContinue.activeSelf) {
					CSTransform.SetSafeActive(m_NoContinue, true);
				}
			} else {
				if(m_NoContinue.activeSelf) {
					CSTransform.SetSafeActive(m_NoContinue, false);
				}
			}
		}
	}
}
