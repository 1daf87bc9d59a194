/*
 * Builds, runs and tears down the field screen's UI. The constructor picks a quest resumption
 * handler (the multiplay one when multiplay field data exists) and creates the field logic. The
 * `create` coroutine then loads the kunoichi atlases and the skill icon, fetches a binder of field
 * UI prefabs and instantiates the shared child controllers. It next branches into the single-play
 * or multiplay builder, each of which instantiates the main UI through `createUIEnd` and parents
 * children under it. After that it builds the field state, starts the preloader, optionally plays
 * BGM and releases the binder. `OnDestroy` destroys the UI and releases every atlas and bundle
 * recorded on the way.
 */
namespace Samurai.App.Field
{
	using cPrefabControllerBattleUIReserve = Battle.cPrefabControllerBattleUIReserve;
	using cPrefabControllerBattleUITeamOrder = Battle.cPrefabControllerBattleUITeamOrder;
	using cPrefabControllerBattleUIOrderItem = Battle.cPrefabControllerBattleUIOrderItem;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.App.Common;
	using Samurai.UI;
	using UnityEngine;
	using Object = UnityEngine.Object;
	
	public class cPrefabControllerFieldUIMain : aPrefabController
	{
		// フィールドUIの予備読み込み(高品質時)
		public class cFieldUIPreloader : aAssetBundlePreloader
		{
			/// <summary>
			/// Loads nothing unless high-spec mode is on; in that case it starts three common UI
			/// prefabs through one binder plus the retreat bundle, without waiting for either.
			/// </summary>
			public override void StartLoad(cResourceManager rm)
			{
				if (cGameManager.GetInstance().HighSpecMode)
				{
					StartLoadBinder(rm, "UI/Common", new string[]
					{
						"UIQuestMenu",
						"ToggleSwitch",
						"Slider"
					});
					StartLoadAssetBundle(rm, "UI/Field/UIRetreat");
				}
			}
		}
		
		/// <summary>
		/// Size of the enemy status pool that `createUIByModeForMultiplay` builds up front.
		/// </summary>
		public const int EnemyStatusMax = 20;
		/// <summary>
		/// Size of the fixed pool of name labels that `pushMultiPlayerName` and
		/// `popMultiPlayerName` hand out.
		/// </summary>
		public const int MultiKunoichiNameMax = 25;
		/// <summary>
		/// Depth given to the minimap in `create`.
		/// </summary>
		public const int DepthBack = 50;
		public const int DepthFront = 650;
		
		private cPrefabControllerFieldUIMain.cFieldUIPreloader m_UIPreloader = new cPrefabControllerFieldUIMain.cFieldUIPreloader();
		// フィールドで使用される侍、幼女のフィールドリソース
		private cFieldResourceBinder m_fieldResourceBinder = null;
		
		/// <summary>
		/// Slot in `MultiPlayerName` that the next push writes to. After every push or pop it is
		/// moved to the lowest slot whose player is null.
		/// </summary>
		private int m_MultiPlayerNamePtr = 0;
		
		// 動的リソースバインダ
		private cAssetBundleBinder m_uiBinder = null;
		// エンカウント用アセット
		private cAssetBundle m_encountAb = null;
		
		// メインUIのプレハブオブジェクト
		private Object m_mainUIObject = null;
		// 使用している侍達のサムネイルアトラス
		private ArrayList m_samuraiThumbAtlasList = new ArrayList();
		// 使用している幼女のサムネイルアトラス
		private cKunoichi m_kunoichiThumbAtlas = null;
		
		private readonly cPlayer m_Player = null;
		
		/// <summary>
		/// Set once in the constructor. Its `IsOngoing` decides whether `create` builds the
		/// single-play status and deck.
		/// </summary>
		private readonly cQuestResumptionHandler m_resumptionHandler;
		
		/// <summary>
		/// Exceptions here are logged and swallowed, so a failure leaves `FieldLogic` and
		/// `m_Player` null for every later call.
		/// </summary>
		public cPrefabControllerFieldUIMain(aSceneController parentScene, cFieldLogic.eViewer viewer)
			: base(parentScene)
		{
			try
			{
				if (parentScene.ParamManager.MultiplayFieldData != null)
				{
					m_resumptionHandler = new cMultiplayQuestResumptionHandler();
				}
				else
				{
					m_resumptionHandler = new cQuestResumptionHandler();
				}
				
				FieldLogic = new cFieldLogic(this, m_resumptionHandler, parentScene, viewer);
				m_Player = ParentScene.ParamManager.Player;
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		
		/// <summary>
		/// フィールドロジック
		/// </summary>
		public cFieldLogic FieldLogic
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 操作クラス
		/// </summary>
		public cFieldUIController Controller
		{
			get;
			private set;
		}
		
		/// <summary>
		/// ステータス
		/// </summary>
		public aPrefabControllerFieldUIStatus Status
		{
			get;
			private set;
		}
		
		/// <summary>
		/// ミニマップ
		/// </summary>
		public cPrefabControllerFieldUIMinimap Minimap
		{
			get;
			private set;
		}
		
		/// <summary>
		/// デッキコントローラ
		/// </summary>
		public aPrefabControllerFieldUIDeck Deck
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 侍ユニットコントローラ
		/// </summary>
		public cPrefabControllerFieldUIUnit[] Unit
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 控え(フィールド表示用)
		/// </summary>
		public cPrefabControllerBattleUIReserve ReserveUnit
		{
			get;
			private set;
		}
		
		/// <summary>
		/// マルチ用-デッキコントローラ
		/// </summary>
		public cPrefabControllerBattleUITeamOrder DeckMulti
		{
			get;
			private set;
		}
		
		/// <summary>
		/// マルチ用-侍ユニットコントローラ
		/// </summary>
		public cPrefabControllerBattleUIOrderItem UnitMulti
		{
			get;
			private set;
		}
		
		/// <summary>
		/// メッセージ
		/// </summary>
		public cPrefabControllerFieldUIMessage Message
		{
			get;
			private set;
		}
		
		/// <summary>
		/// スキルアイコン
		/// </summary>
		public Common.cPrefabControllerCommonUISkillIcon SkillIcon
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 奥義カットイン
		/// </summary>
		public cPrefabControllerFieldUISkillCutIn CutIn
		{
			get;
			private set;
		}
		
		/// <summary>
		/// マルチ用-敵ステータス
		/// </summary>
		public cPrefabControllerFieldUIMultiBattle[] MultiEnemyBattle
		{
			get;
			private set;
		}
		
		/// <summary>
		/// マルチ用-ネーム表示
		/// </summary>
		public cPrefabControllerFieldUIMultiName[] MultiPlayerName
		{
			get;
			private set;
		}
		
		/// <summary>
		/// マップ
		/// </summary>
		public cPrefabControllerFieldUIMap Map
		{
			get;
			private set;
		}
		
		/// <summary>
		/// チャット描画
		/// </summary>
		public Common.cChatManager chatManager
		{
			get;
			private set;
		}
		
		/// <summary>
		/// フィールドで使用される侍、幼女のフィールドリソース
		/// </summary>
		public cFieldResourceBinder fieldResourceBinder
		{
			// Triggers the lazy load when no binder exists yet. The result is still null when the
			// param manager has no field data.
			get
			{
				cFieldResourceBinder binder = m_fieldResourceBinder;
				if (binder == null)
				{
					// 非同期で読んでいなかったリソースのために遅延読み込みに対応する
					loadFieldBinder();
				}
				return m_fieldResourceBinder;
			}
			private set
			{
				m_fieldResourceBinder = value;
			}
		}
		
		/// <summary>
		/// インスタンス生成後の作成処理
		/// </summary>
		private void createUIEnd()
		{
			// Called by both mode builders after their child controllers exist. Instantiating
			// `m_mainUIObject` with this controller is what makes `Object` the main UI root used
			// by the `setRootObject` calls below and by the builders afterward.
			try
			{
				cResourceManager rm = ParentScene.ResourceManager;
				rm.InstantiatePrefabUI(m_mainUIObject, this, eLayer.UI);
				
				// 透明状態にしておく
				Hide(0.0f);
				
				Minimap.setRootObject(Object);
				Message.setRootObject(Object);
				Map.setRootObject(Object);
				CutIn.setRootObject(Object);
				CutIn.SetSkillIcon(SkillIcon);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		
		/// <summary>
		/// The binder is assigned before its coroutine starts, so a second call sees it non-null
		/// and does not start a second load.
		/// </summary>
		public void loadFieldBinder()
		{
			// 非同期でデータを読み込んでいない場合に遅延読み込みを行う
			if (ParentScene.ParamManager.FieldData != null && m_fieldResourceBinder == null)
			{
				// 1回のみ呼ぶように
				m_fieldResourceBinder = new cFieldResourceBinder();
				
				// coroutineはいらないがコルーチンになっているので一応
				cGameManager.StartCoroutine(m_fieldResourceBinder.loadBinder(ParentScene.ParamManager.FieldData));
			}
		}
		
		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="stepCallback"></param>
		/// <param name="bgmPlay">BGM再生フラグ</param>
		/// <returns>生成完了確認</returns>
		public IEnumerator create(Action<int> stepCallback, bool bgmPlay)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cGameParamManager pm = ParentScene.ParamManager;
			cAssetBundle ab = null;
			
			ArrayList kunoichiResourcesCoroutineList = new ArrayList();
			// The mark and thumb atlases load side by side as pooled coroutines. The loop yields
			// one frame per pass until `Run` returns false.
			cCoroutine.Pool(m_Player.Kunoichi.loadMarkAtlas(false), kunoichiResourcesCoroutineList);
			cCoroutine.Pool(m_Player.Kunoichi.loadThumbAtlas(false), kunoichiResourcesCoroutineList);
			while (cCoroutine.Run(kunoichiResourcesCoroutineList) == true)
			{
				yield return null;
			}
			stepCallback.Invoke(7);
			
			// Kept loaded until the skill icon prefab is instantiated, then unloaded right after.
			cAssetBundle skillAb = rm.Load("UI/Common/UISkillIcon",false);
			while(skillAb.IsLoading == true)
			{
				yield return null;
			}
			
			stepCallback.Invoke(7);
			
			// UIを除いたプレハブの読み込み
			try
			{
				// 動的UIプレハブ
				m_uiBinder = rm.LoadBinder("UI/Field",
											new string[]
											{
												"UIMinimap",
												"UIMap",
												"UIMessage",
												"UISkillCutIn",
												"UIMain"
											});
				// In normal mode `m_encountAb` stays null, so the wait below and the unload in
				// `OnDestroy` are skipped.
				if (cGameManager.GetInstance().HighSpecMode == true)
				{
					// エンカウント用
					m_encountAb = rm.Load("UI/Battle/seni", false);
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			
			while (m_uiBinder.IsLoading == true)
			{
				yield return null;
			}
			
			if (m_encountAb != null)
			{
				while (m_encountAb.IsLoading == true)
				{
					yield return null;
				}
				
				// Survives normal unloading; `OnDestroy` unloads it explicitly.
				m_encountAb.Permanently = true;// 解放しない
			}
			
			stepCallback.Invoke(7);
			
			try
			{
				ab = m_uiBinder.assetBundle;
				// The reference taken here is given back by `ab.Unload(false)` once the shared
				// prefabs are instantiated. The binder itself is released only at the end of
				// `create`, because the mode builders still read `m_uiBinder.assetBundle`.
				ab.AddReference();
				
				// テキストなどの上に表示させたい底面にあるプレハブ達の登録テスト
				m_mainUIObject = ab.GetObjectFromName("UIMain");
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			
			stepCallback.Invoke(7);
			try
			{
				// ミニマップ
				Minimap = new cPrefabControllerFieldUIMinimap(ParentScene);
				// Only the minimap is registered as a child controller and given a depth here.
				// Map, cut-in and message are parented under the main UI in `createUIEnd`.
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIMinimap"), Minimap, eLayer.UI);
				AddChildPrefabController(Minimap);
				Minimap.SetDepth(DepthBack);
				
				// マップ
				Map = new cPrefabControllerFieldUIMap(ParentScene);
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIMap"), Map, eLayer.UI);
				
				// 奥義カットイン表示はここで作成
				CutIn = new cPrefabControllerFieldUISkillCutIn(ParentScene,m_Player.Kunoichi);
				// The cut-in is built with the player's kunoichi; its skill icon is handed over in
				// `createUIEnd`.
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UISkillCutIn"), CutIn, eLayer.UI);
				
				
				// メッセージウィンドウ
				Message = new cPrefabControllerFieldUIMessage(ParentScene);
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIMessage"), Message, eLayer.UI);
				
				SkillIcon = new Common.cPrefabControllerCommonUISkillIcon(ParentScene);
				rm.InstantiatePrefabUI(skillAb.Object, SkillIcon, eLayer.UI);
                skillAb.Unload(false);
				// これ以降使用しないので解放してしまう
				ab.Unload(false);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			
			// モードごとのUI (Status, Deck)
			if (FieldLogic.isMultiplay == true)
			{
				// Multiplay always builds its own UI. Single-play builds only when the player is
				// not in an ongoing quest, that is when the phase is not Quest or the handler
				// reports nothing ongoing. `createUIByModeForSingleplay` is public and returns at
				// once if `Status` already exists, so running it later cannot build twice.
				yield return cGameManager.StartCoroutine(createUIByModeForMultiplay());
			}
			else if(m_Player.GamePhase != ePlayerGamePhase.Quest || m_resumptionHandler.IsOngoing == false)
			{
                yield return cGameManager.StartCoroutine(createUIByModeForSingleplay());
            }
			
			stepCallback.Invoke(7);
			
			// フィールド状態の生成
			yield return cGameManager.StartCoroutine(FieldLogic.create(false));
			
			stepCallback.Invoke(7);
			
			try
			{
				// 次から強制解放
				cMbMemoryWarningReciever.UnusedUnloadMemory();
				
				// Starts the high-spec preload only after the field state exists.
				m_UIPreloader.StartLoad(ResourceManager);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			
			// BGMの再生
			if (bgmPlay)
			{
				// Reads `FieldData.Bgm`, so field data must be present whenever `bgmPlay` is true.
				yield return cGameManager.StartCoroutine(FieldLogic.playBGM(pm.FieldData.Bgm));
			}
			
			if (m_uiBinder != null)
			{
				m_uiBinder.Release();
				m_uiBinder = null;
			}
			
			// Each of the seven progress points passes 7, for 49 in total across a full `create`.
			stepCallback.Invoke(7);
		}
		
		/// <summary>
		/// ステータスとデッキのUIを生成する（シングルプレイ版）
		/// </summary>
		/// <returns>コルーチン</returns>
		public IEnumerator createUIByModeForSingleplay()
		{
			// Guard that makes a repeated call a no-op once status and deck exist.
			if (Status != null)
			{
				yield break;
			}
			
			cResourceManager rm = ParentScene.ResourceManager;
			
			// Loads only the two prefabs this mode needs from the already opened field bundle.
			m_uiBinder.assetBundle.LoadAssetAsync(new string[]
			{
				"UIStatus",
				"UIDeck"
			});
			while (m_uiBinder.assetBundle.IsLoadingAssets == true)
			{
				yield return null;
			}
			
			cAssetBundle ab = m_uiBinder.assetBundle;
			ab.AddReference();
			
			// ステータス
			Status = new cPrefabControllerFieldUIStatus(ParentScene);
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIStatus"), Status, eLayer.UI);
			AddChildPrefabController(Status);
			
			// 侍ユニット
			cAssetBundle abUnit = rm.LoadDirectory("UI/Battle", false, false);
			while (abUnit.IsLoading == true)
			{
				yield return null;
			}
			
			abUnit.LoadAssetAsync(new string[]
			{
				"UIOrderItem"
			});
			while (abUnit.IsLoadingAssets == true)
			{
				yield return null;
			}
			
			ArrayList samCoroutineList = new ArrayList();
			// Always five slots; empty deck positions stay null. For example, samurai in positions
			// 0, 1 and 3 leave `Unit[2]` and `Unit[4]` null, which `DestroyUI` skips.
			Unit = new cPrefabControllerFieldUIUnit[5];
			for (int i = 0; i < 5; i++)
			{
				cSamurai sam = m_Player.Deck.getSamurai(i);
				if (sam != null)
				{
					// Recorded so `OnDestroy` releases this samurai's thumb atlas. All the atlas
					// loads are pooled and awaited together at the loop below.
					m_samuraiThumbAtlasList.Add(sam);// 使用している侍
					cCoroutine.Pool(sam.loadThumbAtlas(false), samCoroutineList);
					
					Unit[i] = new cPrefabControllerFieldUIUnit(ParentScene,sam,i);
					rm.InstantiatePrefabUI(abUnit.GetObjectFromName("UIOrderItem"), Unit[i], eLayer.UI);
				}
			}
			
			
			while (cCoroutine.Run(samCoroutineList) == true)
			{
				yield return null;
			}
			
			// 控え
			abUnit.LoadAssetAsync(new string[]
			{
				"UIReserve",
			});
			while (abUnit.IsLoadingAssets == true)
			{
				yield return null;
			}
			
			ReserveUnit = new cPrefabControllerBattleUIReserve(ParentScene);
			rm.InstantiatePrefabUI(abUnit.GetObjectFromName("UIReserve"), ReserveUnit, eLayer.UI);
			
			
			Deck = new cPrefabControllerFieldUIDeck(ParentScene);
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIDeck"), Deck, eLayer.UI);
			AddChildPrefabController(Deck);


			// これ以降使用しないので解放してしまう
			ab.Unload(false);
			abUnit.Unload(false);
			ab = null;
			
			// Must come before the `setRootObject` calls, since `Object` is the main UI instance
			// only after this.
			createUIEnd();
			
			Status.setRootObject(Object);
			Deck.setRootObject(Object);
			// The deck receives the unit array, nulls included, and the reserve before
			// `SetDeckSamurai` fills them.
			Deck.setUnit(Unit);
			Deck.setReserveUnit(ReserveUnit);
			Deck.SetDeckSamurai();
			// ここでステータスにセットしている
			((cPrefabControllerFieldUIStatus)Status).UIMessage = Message;
		}
		
		/// <summary>
		/// ステータスとデッキのUIを生成する（マルチプレイ版）
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator createUIByModeForMultiplay()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			m_uiBinder.assetBundle.LoadAssetAsync(new string[]
			{
				"UIStatusMulti",
				"UIDeck",
				"UIUnitKunoichi",
				"UIMultiBattle",
				"UIMultiName",
			});
			while (m_uiBinder.assetBundle.IsLoadingAssets == true)
			{
				yield return null;
			}
			
			cAssetBundle ab = m_uiBinder.assetBundle;
			ab.AddReference();
			
			// 敵バトル
			MultiEnemyBattle = new cPrefabControllerFieldUIMultiBattle[EnemyStatusMax];
			for (int i=0; i<EnemyStatusMax; ++i)
			{
				MultiEnemyBattle[i] = new cPrefabControllerFieldUIMultiBattle(ParentScene);
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIMultiBattle"), MultiEnemyBattle[i], eLayer.UI);
			}
			// 対人名前表示
			MultiPlayerName = new cPrefabControllerFieldUIMultiName[MultiKunoichiNameMax];
			for (int i=0; i<MultiKunoichiNameMax; ++i)
			{
				MultiPlayerName[i] = new cPrefabControllerFieldUIMultiName(ParentScene);
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIMultiName"), MultiPlayerName[i], eLayer.UI);
			}
			
			// ステータス
			Status = new cPrefabControllerFieldUIStatusMulti(ParentScene);
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIStatusMulti"), Status, eLayer.UI);
			AddChildPrefabController(Status);
			
			// マルチチーム用の自幼女
			cKunoichi playerKunoichi = m_Player.Kunoichi;
			// The team order and its single unit are built only when the player has a kunoichi.
			if (playerKunoichi != null)
			{
				cAssetBundle abUnit = rm.LoadDirectory("UI/Battle", false, false);
				while (abUnit.IsLoading == true)
				{
					yield return null;
				}
				
				abUnit.LoadAssetAsync(new string[]
				{
					"UIOrderItem",
					"UITeamOrder"
				});
				while (abUnit.IsLoadingAssets == true)
				{
					yield return null;
				}
				
				UnitMulti = new cPrefabControllerBattleUIOrderItem(ParentScene, true, false);
				rm.InstantiatePrefabUI(abUnit.GetObjectFromName("UIOrderItem"), UnitMulti, eLayer.UI);
				
				DeckMulti = new cPrefabControllerBattleUITeamOrder(ParentScene);
				rm.InstantiatePrefabUI(abUnit.GetObjectFromName("UITeamOrder"), DeckMulti, eLayer.UI);
				
				// 用済み
				abUnit.Unload(false);
				
				// リソース読み込み
				yield return cGameManager.StartCoroutine(playerKunoichi.loadThumbAtlas(false));
				// Kept so `OnDestroy` releases this second thumb atlas load separately from the
				// one made at the start of `create`.
				m_kunoichiThumbAtlas = playerKunoichi;
				
				
				AddChildPrefabController(DeckMulti);
				AddChildPrefabController(UnitMulti);
				
				
				// UnitMulti は DeckMulti 配下に配置
				UnitMulti.setRootObject(DeckMulti.GetOrderPosition(0));
				UnitMulti.Object.transform.localPosition = Vector3.zero;
				
				// Current HP comes from the multiplay field data, maximum HP from the player.
				UnitMulti.SetKunoichi(m_Player.Kunoichi, ParamManager.MultiplayFieldData.hp, m_Player.HPMax, null);
			}
			
			chatManager = new Common.cChatManager();
			// Setup is awaited; `Execute` is started without waiting and keeps running alongside
			// the field.
			yield return cGameManager.StartCoroutine(chatManager.SetUp(ParentScene, false));
			cGameManager.StartCoroutine(chatManager.Execute());
			
			// 用済み
			ab.Unload(false);
			ab = null;
			
			createUIEnd();
			
			// The named nodes belong to the main UI instance, which exists only after
			// `createUIEnd`.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			GameObject multiBattleObject = indexer.getGameObject("MultiBattle");
			for (int i=0; i<EnemyStatusMax; ++i)
			{
				MultiEnemyBattle[i].setRootObject(multiBattleObject);
			}
			
			GameObject multiNameObject = indexer.getGameObject("MultiName");
			for (int i=0; i<MultiKunoichiNameMax; ++i)
			{
				MultiPlayerName[i].setRootObject(multiNameObject);
			}
			
			Status.setRootObject(Object);
			DeckMulti.setRootObject(Object);
			
			// A null-deck object stands in so code that calls `Deck`, such as `reload` and
			// `DestroyUI`, works the same in multiplay.
			Deck = new cPrefabControllerNullDeck(ParentScene);
		}
		
		/// <summary>
		/// シーン更新後に使用する、フィールド状態の生成
		/// </summary>
		/// <returns>コルーチン</returns>
		public IEnumerator reload()
		{
			// Expects `Controller` from `Awake` and `Deck` from a builder to exist already. Unlike
			// `create`, it always plays the BGM.
			Controller.init();// カーソルを最下部へ
			Deck.SetDeckSamurai(); 

			// フィールド状態の生成
			yield return cGameManager.StartCoroutine(FieldLogic.create(true));
			
			cGameParamManager pm = ParentScene.ParamManager;
			
			// BGMの再生
			yield return cGameManager.StartCoroutine(FieldLogic.playBGM(pm.FieldData.Bgm));
		}
		
		public void DestroyUI()
		{
			// Each part is destroyed and nulled, so a second call does nothing. `Controller` is
			// only dropped, not destroyed.
			if (Deck != null)
			{
				Deck.Destroy(true);
				Deck = null;
			}
			
			if (Unit != null)
			{
				for (int i = 0; i < Unit.Length; ++i)
				{
					if (Unit[i] != null)
					{
						Unit[i].Destroy(true);
						Unit[i] = null;
					}
				}
			}
			
			if (DeckMulti != null)
			{
				DeckMulti.Destroy(true);
				DeckMulti = null;
			}
			
			if (UnitMulti != null)
			{
				UnitMulti.Destroy(true);
				UnitMulti = null;
			}
			
			if (Controller != null)
			{
				Controller = null;
			}
			
			if (Status != null)
			{
				Status.Destroy(true);
				Status = null;
			}
			
			if (Minimap != null)
			{
				Minimap.Destroy(true);
				Minimap = null;
			}
			
			if (Map != null)
			{
				Map.Destroy(true);
				Map = null;
			}
			
			if (Message != null)
			{
				Message.Destroy(true);
				Message = null;
			}
			
			if (CutIn != null)
			{
				CutIn.Destroy(true);
				CutIn = null;
			}
			
			if (SkillIcon != null)
			{
				SkillIcon.Destroy(true);
				SkillIcon = null;
			}
		}
		
		/// <summary>
		/// シーン終了時の破棄処理
		/// </summary>
		public override void OnDestroy()
		{
			// UI goes first, then BGM, atlases and the encounter bundle, each matched to a load
			// made in `create` or a mode builder.
			DestroyUI();
			
			// UIフィールドシーン専用のリソース
			FieldLogic.releaseBGM();
			
			// 自幼女アトラス
			m_Player.Kunoichi.releaseMarkAtlas();
			m_Player.Kunoichi.releaseThumbAtlas();
			
			// 使用している侍のアトラス
			foreach (cSamurai sam in m_samuraiThumbAtlasList)
			{
				sam.releaseThumbAtlas();
			}
			// Cleared so a repeated `OnDestroy` does not release the same atlases twice.
			m_samuraiThumbAtlasList.Clear();
			
			// マルチチーム用の自幼女アトラス
			if (m_kunoichiThumbAtlas != null)
			{
				m_kunoichiThumbAtlas.releaseThumbAtlas();
				m_kunoichiThumbAtlas = null;
			}
			
			if (m_encountAb != null)
			{
				m_encountAb.Unload(false);
				m_encountAb = null;
			}
		}
		
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{
			// コントローラを生成
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			// Needs the indexer on the main UI root with Touch, StepL and StepR nodes, each
			// carrying a control button.
			cMbUIControlButton controlBtn = indexer.getGameObject("Touch").GetComponent<cMbUIControlButton>();
			cMbUIControlButton stepBtnL = indexer.getGameObject("StepL").GetComponent<cMbUIControlButton>();
			cMbUIControlButton stepBtnR = indexer.getGameObject("StepR").GetComponent<cMbUIControlButton>();
			Controller = new cFieldUIController(controlBtn, stepBtnL, stepBtnR);
			
			// プレハブの初期化を行うかどうか
			ShowInit();
		}
		
		/// <summary>
		/// Sets the flag that `Update` waits on before doing any work.
		/// </summary>
		public override void Start()
		{
			// 初期化完了
			InitializeEnd();
		}
		
		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false)
			{
				// 初期化完了待ち
				return;
			}
			
			// アニメーション中は次の処理へ進まない
			if (IsPlaying == true)
			{
				return;
			}
			
			FieldLogic.Update();
			
			// Null after `DestroyUI`, so the check stops input handling once the UI is gone.
			if(Controller != null)
			{
				Controller.Update();
			}
		}
		
		public void pushMultiPlayerName(cMbFieldActorMultiplay player, string name, bool friend)
		{
			// Writes to the pointed slot only if it is free; otherwise it logs and returns. The
			// rescan afterward moves the pointer to the lowest free slot. For example, with slots
			// 0 to 2 filled and 3 free, the pointer becomes 3. When no slot is free it stays on
			// the filled slot, so the next push hits the error branch.
			cPrefabControllerFieldUIMultiName prefabMultiName = MultiPlayerName[m_MultiPlayerNamePtr];
			if (prefabMultiName.player != null)
			{
				Debug.LogError("player name is already exists!");
				return;
			}
			MultiPlayerName[m_MultiPlayerNamePtr].Set(player, name, friend);
			for (int i = 0; i < MultiPlayerName.Length; ++i)
			{
				if (MultiPlayerName[i].player == null)
				{
					m_MultiPlayerNamePtr = i;
					break;
				}
			}
		}
		
		public void popMultiPlayerName(cMbFieldActorMultiplay player)
		{
			// Matches by reference and clears the slot with an empty name. The rescan then pulls
			// the pointer down: popping slot 1 while the pointer is at 3 sets it to 1.
			var found = Array.Find(MultiPlayerName, x => x.player == player);
			if (found != null)
			{
				// clear
				found.Set(null, string.Empty, false);
			}
			
			for (int i = 0; i < MultiPlayerName.Length; ++i)
			{
				if (MultiPlayerName[i].player == null)
				{
					m_MultiPlayerNamePtr = i;
					break;
				}
			}
		}
		
		public void UIPreloaderStart()
		{
			// Starts the same high-spec preload that `create` starts, using this controller's
			// resource manager.
			m_UIPreloader.StartLoad(ResourceManager);
		}
		
		public void UIPreloaderRelease()
		{
			m_UIPreloader.Release();
		}
	}
}
