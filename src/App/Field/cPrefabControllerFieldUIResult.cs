/*
 * Runs the end-of-quest result screen. Create loads the result prefabs from an asset bundle,
 * builds one child item per owned deck samurai and one per mission, then instantiates the main
 * window and attaches those children to it. execute, or executeOfTower for tower quests, plays the
 * stages in a fixed order: rewards, player exp, money, missions, samurai exp, level-ups and
 * follow-up screens, then waits for the close button. Update turns button releases into the shared
 * m_Skip and m_Close flags, which each stage resets and polls to fast-forward or to finish.
 * m_ResultParam holds either normal field data or a skip-ticket result, and that choice decides
 * which prefabs, layers and stages are used.
 */
namespace Samurai.App.Field
{
	using App.Home;
	using Network;
	using Samurai.App.Common;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UI;
	using UnityEngine;

	/// <summary>
	/// フィールド画面UIリザルト.
	/// </summary>
	public class cPrefabControllerFieldUIResult : aPrefabController
	{
		#region Type

		/// <summary>
		/// MissionCount sizes m_Mission and bounds every mission loop; SamuraiMax is the number of
		/// deck slots Create reads through deck.getSamurai.
		/// </summary>
		const int MissionCount = 3;
		const int SamuraiMax = 4;

		/// <summary>
		/// リザルトウィンドウ縦サイズ(ミッションが無い場合)
		/// </summary>
		const int ResultWinHight = 266;
		/// <summary>
		/// リザルトウィンドウ縦位置(ミッションが無い場合)
		/// </summary>
		const int ResultWinPositionY = 124;

		#endregion

		#region メンバ変数

		/// <summary>
		/// Filled by the constructor, SetSkipTicketResult or a Create overload. Its IsSkipTicket
		/// flag and whether FieldData is null pick the branches taken throughout Create and
		/// execute.
		/// </summary>
		cFieldUIResultParam m_ResultParam = new cFieldUIResultParam();

		cPlayer m_Player;

		cMbUIControlButton m_TouchScreen;

		UIGrid m_Grid;
		cMbUIParallelogramSprite m_ExpGauge;
		UILabel m_Title;
		UILabel m_LevelPoint;
		UILabel m_ExpPoint;
		UILabel m_NextExpPoint;
		UILabel m_MoneyPoint;

		GameObject m_MissionRoot;
		UIWidget m_LeftWin;

		/// <summary>
		/// Set by Update on a screen tap. Each stage resets it to false before its own loop, so a
		/// tap made during one stage does not skip the next.
		/// </summary>
		bool m_Skip;
		/// <summary>
		/// Set by the close button in Update and never cleared here. It ends the final wait in both
		/// execute and executeOfTower.
		/// </summary>
		bool m_Close;

		/// <summary>
		/// Indexed by deck slot. Empty slots and friend samurai stay null, so loops over this array
		/// null-check each entry.
		/// </summary>
		cPrefabControllerFieldUIResultSamurai[] m_SamuraiItem;

		cPrefabControllerFieldUIResultMission[] m_Mission;

		GameObject m_TreasureRoot;
		UILabel m_TreasureNumNormal;
		UILabel m_TreasureNumRare;

		cMbUIControlButton m_CloseBtn;
		GameObject m_CloseBtnObj;

		cPrefabControllerHomeUIQuestField m_FieldBack;

		UIAtlas[] m_MissionRewardThumb;

		int[] m_SamuraiLevel;

		/// <summary>
		/// Copies of each samurai taken after the mission stage and before the exp animation,
		/// passed to the level-up screen as the "before" state. Uses the same slot index as
		/// m_SamuraiItem.
		/// </summary>
		cSamurai[] m_OldSamurai;

		/// <summary>
		/// Set only by executePlayerExp and never cleared. execute reads it to choose which
		/// kunoichi sync call to send.
		/// </summary>
		bool m_PlayerLevelUp;

		/// <summary>
		/// Guards createFieldBack against running twice. execute waits for it to clear before
		/// destroying the background, so a half-loaded background is never destroyed.
		/// </summary>
		bool m_IsLoadingFieldBack;

		#endregion

		#region アクセサ(Get/Set)

		/// <summary>
		/// プレイヤーのレベルが上がった場合に真を返します
		/// </summary>
		public bool PlayerLevelUp { get { return this.m_PlayerLevelUp; } }

		#endregion

		#region Body

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親のシーンコントローラー</param>
		public cPrefabControllerFieldUIResult(aSceneController parentScene, cFieldData data)
			: base(parentScene)
		{
			// Cached here because Awake reads the player's level and exp to seed the labels, so
			// the labels start from the values held before this result is applied.
			this.m_Player = this.GameManager.ParamManager.Player;

			// A null data leaves the result for SetSkipTicketResult or a Create overload to fill
			// in.
			if (data != null) this.m_ResultParam.SetNormalQuest(data);

			// The arrays have fixed sizes and start empty; Create fills only the slots that get an
			// item.
			this.m_SamuraiItem = new cPrefabControllerFieldUIResultSamurai[SamuraiMax];
			this.m_SamuraiLevel = new int[SamuraiMax];
			this.m_OldSamurai = new cSamurai[SamuraiMax];
			this.m_Mission = new cPrefabControllerFieldUIResultMission[MissionCount];
		}

		/// <summary>
		/// 設定
		/// </summary>
		/// <param name="param"></param>
		public void SetSkipTicketResult(App.Home.cSkipTicketResultParam param)
		{
			this.m_ResultParam.SetSkipTicketResult(param);
		}

		/// <summary>
		/// ※通常一人用クエスト用
		/// 生成する.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create(cAssetBundle ab, cFieldData data)
		{
			// Stores the normal-quest data, then waits for the shared Create to finish.
			this.m_ResultParam.SetNormalQuest(data);
			yield return cGameManager.StartCoroutine(this.Create(ab));
		}

		/// <summary>
		/// ※スキップチケット用
		/// 生成する.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create(cAssetBundle ab, cSkipTicketResultParam data)
		{
			// Same as the normal-quest overload, but stores a skip-ticket result, which makes
			// Create load the skip-ticket prefabs.
			this.m_ResultParam.SetSkipTicketResult(data);
			yield return cGameManager.StartCoroutine(this.Create(ab));
		}

		/// <summary>
		/// 生成する.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create(cAssetBundle ab)
		{
			var rm = this.ParentScene.ResourceManager;

			// The skip-ticket path loads only the samurai and window assets; the mission prefab is
			// loaded only on the normal path.
			if (this.m_ResultParam.IsSkipTicket)
			{
				ab.LoadAssetAsync(
					"UIResultSamurai_SkipTicket",
					"UIResult_SkipTicket");
			}
			else
			{
				ab.LoadAssetAsync(
					"UIResultSamurai",
					"UIResultMission",
					"UIResult");
			}

			while (ab.IsLoadingAssets) yield return null;

			// Child create coroutines are pooled into this list and stepped together by
			// cCoroutine.Run until it reports false, so the children load side by side instead of
			// one after another.
			var corList = new ArrayList();

			// 侍UI
			{
				// Any exception is logged and Create carries on with whatever items were already
				// built.
				try
				{
					var deck = this.GameManager.ParamManager.Player.Deck;
					var skill = deck.getLeaderSamurai().getLeaderSkill();
					var bonus = 0;
					// Only these three leader skills give a bonus, taken from the skill's Param;
					// any other leader gives 0. The same bonus is passed to every samurai item.
					if (skill == eLeaderSkill.No048 || skill == eLeaderSkill.No049 || skill == eLeaderSkill.No073)
					{
						var skillData = this.GameManager.ParamManager.getLeaderSkillData(skill);
						bonus = skillData.Param;
					}

					for (int i = 0; i < SamuraiMax; i++)
					{
						var samurai = deck.getSamurai(i);

						if (samurai == null) continue;
						
						// Friends get no result item, so their slot stays null.
						if (samurai.Friend) continue;

						// SamuraiExp is indexed by the same deck slot as the samurai.
						var exp = this.m_ResultParam.SamuraiExp[i];

						this.m_SamuraiItem[i] = new cPrefabControllerFieldUIResultSamurai(this.ParentScene, samurai, bonus, exp);
						cCoroutine.Pool(this.m_SamuraiItem[i].create(ab, this.m_ResultParam.IsSkipTicket), corList);
						this.m_SamuraiLevel[i] = samurai.Level;
					}

					if (this.m_ResultParam.FieldData != null)
					{
						for (int i = 0; i < MissionCount; i++)
						{
							this.m_Mission[i] = new cPrefabControllerFieldUIResultMission(this.ParentScene);
							cCoroutine.Pool(this.m_Mission[i].create(ab, this.m_ResultParam.FieldData, i), corList);
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}

			while (cCoroutine.Run(corList) == true) yield return null;

			// The window is instantiated only after every child has loaded. The skip-ticket window
			// goes on the UI_Over layer so it draws above other UI.
			if (this.m_ResultParam.IsSkipTicket)
			{
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResult_SkipTicket"), this, eLayer.UI_Over);
			}
			else
			{
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResult"), this, eLayer.UI);
			}

			// Reads this.Object, so it must come after the instantiation above.
			var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			// 侍UI
			for (int i = 0; i < SamuraiMax; i++)
			{
				if (this.m_SamuraiItem[i] != null)
				{
					// Each item is parented under its slot's anchor, so slot 2 goes under
					// "Samurai2", and its local position is zeroed to sit on that anchor.
					var obj = indexer.getGameObject("Samurai" + i);
					this.m_SamuraiItem[i].Object.transform.parent = obj.transform;
					this.m_SamuraiItem[i].Object.transform.localPosition = UnityEngine.Vector3.zero;
					this.AddChildPrefabController(this.m_SamuraiItem[i]);
				}
			}

			// ミッション
			if (this.m_ResultParam.FieldData != null)
			{
				for (int i = 0; i < MissionCount; i++)
				{
					this.m_Mission[i].Object.transform.localPosition = UnityEngine.Vector3.zero;
					// Items are added to the grid here, and execute calls Reposition after Show to
					// lay them out.
					this.m_Grid.AddChild(this.m_Mission[i].Object.transform);
					this.AddChildPrefabController(this.m_Mission[i]);
				}
			}
		}

		/// <summary>
		/// フィールドの背景を生成します
		/// </summary>
		/// <returns></returns>
		IEnumerator createFieldBack()
		{
			// A second call while a load is in progress returns at once.
			if (this.m_IsLoadingFieldBack)
			{
				yield break;
			}

			this.m_IsLoadingFieldBack = true;

			if (this.m_ResultParam.FieldData != null)
			{
				this.m_FieldBack = new cPrefabControllerHomeUIQuestField(this.ParentScene);
				yield return cGameManager.StartCoroutine(this.m_FieldBack.create(this.m_ResultParam.FieldData.Fore));

				// create finishing does not guarantee initialisation, so this polls IsInitialize
				// as well.
				while (!this.m_FieldBack.IsInitialize)
				{
					yield return null;
				}

				// プレハブ配置の深度を自分自身のひとつ手前にセットしておく
				UIPanel panel1 = this.Object.GetComponent<UIPanel>();
				UIPanel panel2 = this.m_FieldBack.Object.GetComponent<UIPanel>();
				if (panel1 != null && panel2 != null)
				{
					// Places the background one depth behind the result window; a window at depth
					// 10 puts the background at 9.
					panel2.depth = panel1.depth - 1;
				}

				// フィールドの背景プレハブを表示する
				this.m_FieldBack.Show(0f);
			}

			// Cleared even when FieldData is null, so the wait at the end of execute always ends.
			this.m_IsLoadingFieldBack = false;
		}

		/// <summary>
		/// フィールドの背景を破棄します
		/// </summary>
		void destroyFieldBack()
		{
			// Set to null after destroying, so repeat calls do nothing.
			if (this.m_FieldBack != null)
			{
				this.m_FieldBack.Destroy(true);
				this.m_FieldBack = null;
			}
		}

		/// <summary>
		/// [通常クエスト専用]リザルトウィンドウの大きさを設定します
		/// </summary>
		void SetResultWindowNoMission()
		{
			// Shrinks the left window to the no-mission height and position, then hides the
			// mission area.
			this.m_LeftWin.height = ResultWinHight;
			CSTransform.SetLocalY(this.m_LeftWin.cachedGameObject.transform, ResultWinPositionY);
			CSTransform.SetSafeActive(this.m_MissionRoot, false);
		}

		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns></returns>
		public IEnumerator execute(bool isMulti = false)
		{
			// 一人用か協力用で仕様が異なる部分があるのでそこで分岐
			var bMulti = true;

			// タイトル.
			if (isMulti)
			{
				// 協力クエストの場合「エリア１」のような表記は無いため
				// 協力フィールド情報からタイトルを取得する
				var mulitFieldData = this.GameManager.ParamManager.MultiplayFieldData;
				// Multiplay quests take their title from the multiplay field data, not from the
				// quest table.
				this.m_Title.text = string.Format(Text.Get("FieldResultStageNameFormat"), mulitFieldData.Data.Title);

				// 協力なので画面下部のミッションは無い
				bMulti = true;	// for文で再設定しているので面倒ですが念のためにずっとtrue
			}
			else
			{
				// Looks up the quest by the ID stored in the result.
				var questInfo = this.GameManager.ParamManager.QuestTable.@get(this.m_ResultParam.ID);
				this.m_Title.text = string.Format(Text.Get("FieldResultStageNameFormat"), questInfo.Title);

				// スキップチケットの場合はまだ進行中のクエストのためミッションが取れませんので、
				// リザルト結果パラメータがフィールドデータを持つ場合はスキップしています
				if (this.m_ResultParam.FieldData != null)
				{
					// 通常クエスト.
					var questData = this.m_ResultParam.FieldData.QuestData;
					// bMulti stays true, meaning no mission panel, unless at least one mission has
					// a nonzero Term and a real reward (category not No, ID not 0). If all three
					// missions have Term 0, the window stays shrunk.
					for (int i = 0; i < MissionCount; i++)
					{
						// 経過時間がゼロではない場合は有効なミッション
						if (questData.getMissionParam(
							(int)this.m_ResultParam.FieldData.Difficulty, 
							i).Term != 0)
						{
							// ミッションの戦功
							var reward = questData.getMissionReward(
								(int)this.m_ResultParam.FieldData.Difficulty, i);

							// 報酬有り
							if (reward != null && reward.Category != eItemCategory.No && reward.ID != 0)
							{
								bMulti = false;
							}
						}	// if
					}	// for
				}	// if
			}	// else

			// スキップチケットの場合はウィンドウの大きさを変更しない
			if (!this.m_ResultParam.IsSkipTicket && (bMulti || isMulti))
			{
				// Runs only for non-skip-ticket results that are multiplay or have no rewarded
				// mission.
				this.SetResultWindowNoMission();
			}

			// 表示.
			this.Show(0f);
			// Must run after Show so the mission items added in Create are laid out.
			this.m_Grid.Reposition();

			// フィールドの背景を作成して表示する
			cGameManager.StartCoroutine(this.createFieldBack());

			// フェードイン.
			this.GenericUI.FadeIn(0f);

			while (this.GenericUI.IsFadePlaying || (this.IsPlaying == true)) yield return null;

			// Clears any tap made during the fade-in.
			this.m_Skip = false;

			// クエストクリア報酬
			if (this.m_ResultParam.FieldData != null && this.m_ResultParam.FieldData.QuestRewardResult != null)
			{
				// Waits for the clear-reward dialog, then one more frame.
				yield return cGameManager.StartCoroutine(
					cPrefabControllerFieldUIClearedReward.Got(
						this.ParentScene, this.m_ResultParam.FieldData.QuestRewardResult));
				yield return null;
			}

			// プレイヤー経験値.
			if (this.m_ResultParam.PlayerExp > 0)
			{
				yield return cGameManager.StartCoroutine(this.executePlayerExp(this.m_ResultParam.PlayerExp));
			}

			// 金.
			{
				this.m_Skip = false;
				// The total is the base money plus every money-category item in the mission
				// rewards.
				int money = this.m_ResultParam.Money;

				// ミッションの報酬を上乗せ.
				{
					if (this.m_ResultParam.FieldData != null)
					{
						foreach (cItem item in this.m_ResultParam.FieldData.RewardResult)
						{
							if (item != null && item.Category == eItemCategory.Money)
							{
								money += item.Count;
							}
						}
					}
				}

				if (money > 0)
				{
					int moneyBk = money;

					this.m_Skip = false;

					// Steps by one fiftieth of the total per frame, at least 1. For 1234 the step
					// is 24, so 51 frames add 1224 and a 52nd adds the last 10; for 30 the step
					// becomes 1, so it takes 30 frames.
					int diffMoney = money / 50;
					if (diffMoney < 1) diffMoney = 1;

					this.SoundManager.PlaySE("se319");

					while (money > 0)
					{
						int addMoney = money <= diffMoney ? money : diffMoney;
						// A tap adds the whole remainder in one frame. The label shows moneyBk
						// minus what is left, so it counts up to the total.
						if (this.m_Skip == true) addMoney = money;
						money -= addMoney;

						this.m_MoneyPoint.text = (moneyBk - money).ToString();

						yield return null;
					}
				}
			}

			// ミッション.
			{
				this.m_Skip = false;

				for (int i = 0; i < MissionCount; i++)
				{
					if (this.m_ResultParam.FieldData != null && this.m_ResultParam.FieldData.MissionResult[i])
					{
						// Each cleared mission is marked, then held for about one second. m_Skip
						// is not reset inside this loop, so one tap cuts short the wait for this
						// mission and every later one, though each is still marked.
						this.m_Mission[i].clear();
						for (float t = 0f; t < 1f; )
						{
							if (this.m_Skip == true) break;
							t += Time.deltaTime;
							yield return null;
						}
					}
				}
				// ミッションによって減らした体力なしを初期化するのに使用する
				for (int i = 0; i < this.m_OldSamurai.Length; i++)
				{
					if (this.m_SamuraiItem[i] != null)
					{
						// Snapshots are taken after the missions and before the exp animation, and
						// are used as each samurai's pre-level-up state.
						this.m_OldSamurai[i] = new cSamurai(this.m_SamuraiItem[i].Samurai, false);
					}
				}
			}

			// 侍.
			if (this.m_ResultParam.SamuraiExp != null)
			{
				// 経験値入手の演出
				foreach (cPrefabControllerFieldUIResultSamurai samurai in this.m_SamuraiItem)
				{
					// サムライが死亡したときバグるのでキャンセル不可
					this.m_Skip = false;
					
					if (samurai != null)
					{
						// The up coroutines are started without waiting, so every samurai's exp
						// animation runs at the same time.
						cGameManager.StartCoroutine(samurai.up());
					}
				}

				// Polls each item's Wait every frame. A tap forwards Skip to every item and leaves
				// the loop at once, even if some items are still animating.
				this.m_Skip = false;
				while (true)
				{
					bool wait = false;

					foreach (cPrefabControllerFieldUIResultSamurai samurai in this.m_SamuraiItem)
					{
						if (samurai != null)
						{
							wait |= samurai.Wait;

							if (this.m_Skip == true) samurai.Skip = true;
						}
					}

					if (this.m_Skip == true || !wait) break;
					yield return null;
				}
			}

			// レベルアップ.
			if (this.m_ResultParam.SamuraiExp != null)
			{
				// The level-up screen is built lazily for the first samurai that levelled, reused
				// for the rest, and destroyed afterwards.
				cPrefabControllerFieldUILevelUp levelup = null;

				// no advances on both paths, so m_OldSamurai[no] always refers to the same slot as
				// the current item.
				int no = 0;
				foreach (cPrefabControllerFieldUIResultSamurai samurai in this.m_SamuraiItem)
				{
					if (samurai == null || samurai.LevelUpCount <= 0)
					{
						no++;
						continue;
					}
					
					if (levelup == null)
					{
						levelup = new cPrefabControllerFieldUILevelUp(this.ParentScene);
						yield return cGameManager.StartCoroutine(levelup.create());

						// スキップチケットの時は描画順を前面に持ってくる
						if (this.m_ResultParam.IsSkipTicket)
						{
							UIPanel panel = levelup.Object.GetComponent<UIPanel>();
							if (panel != null)
							{
								// Raises the depth by 300 so the screen draws above the UI_Over
								// skip-ticket window.
								panel.depth += 300;
							}
						}
					}

					yield return cGameManager.StartCoroutine(levelup.execute(samurai.Samurai, this.m_OldSamurai[no]));

					no++;
				}

				if (levelup != null)
				{
					levelup.Destroy(true);
					levelup = null;
				}
			}

			cQuestTable questTable = this.ParamManager.QuestTable;

			// クエストが夫婦クエなら夫婦の間柄表示
			if (this.m_ResultParam.FieldData != null &&
				questTable.@get(this.m_ResultParam.FieldData.ID).Genre == eQuestGenre.Chara)
			{
				// For character-genre quests, finds the owned samurai whose SpecialCommandQuest is
				// this quest. The command/skill screen appears only if that samurai has a special
				// command or skill.
				cSamurai sam = this.m_Player.SamuraiList.FirstOrDefault(x => 
				x.Data.SpecialCommandQuest == this.m_ResultParam.FieldData.ID);

				if (sam != null)
				{
					if(sam.checkSpecialCommandExist() || sam.checkSpecialSkillExist())
					{
						cPrefabControllerFieldUICommandSkillGet result = new cPrefabControllerFieldUICommandSkillGet(this.ParentScene);
						yield return cGameManager.StartCoroutine(result.create(sam));
						yield return cGameManager.StartCoroutine(result.execute(sam));
					}
				}
			}

			// 親密度リストを再取得してLVが上がっているかチェック
			yield return cGameManager.StartCoroutine(this.ParamManager.CheckIntimateLvUP(this.ParentScene));

			// クエスト開放
			yield return cGameManager.StartCoroutine(this.GameManager.ParamManager.QuestOpenExec(this.ParentScene));

			// スキップチケットの時はお知らせを表示
			if (this.m_ResultParam.IsSkipTicket && this.GameManager.Notice.Check())
			{
				// The notice appears only for skip-ticket results, and only when Check returns
				// true.
				yield return cGameManager.StartCoroutine(this.GameManager.Notice.Execute());
			}

			// 戦闘終了後の演出.
			{
				if (this.m_CloseBtnObj != null)
				{
					// The close button appears only once every stage is done.
					CSTransform.SetSafeActive(this.m_CloseBtnObj, true);
				}

				// スキップを押したらスキップが発動し、演出をスキップ出来るように変更
				this.m_Skip = false;

				// スキップチケットではスキップ不可
				if (!this.m_ResultParam.IsSkipTicket)
				{
					while (this.m_Skip == false && this.m_Close == false) yield return null;
				}
				else
				{
					while (this.m_Close == false) yield return null;
				}

				// レベルアップ通知を届ける
				// レベルの整合性がずれないようにプレイヤー経験値を送っていたがレベルの処理まで帰ってくるようになったため、
				// 侍、女忍、プレイヤーのデータを送る
				if (this.PlayerLevelUp)
				{
					// A player level-up syncs the whole kunoichi list; otherwise only the current
					// kunoichi is synced.
					yield return cGameManager.StartCoroutine(
						this.ParamManager.GameServer.syncKunoichiList(this.m_Player.KunoichiList));
				}
				else
				{
					yield return cGameManager.StartCoroutine(
						this.ParamManager.GameServer.syncKunoichi(this.m_Player.Kunoichi));
				}
			}

			// フィールドの背景プレハブの表示を非表示にする
			if (!this.m_IsLoadingFieldBack && this.m_FieldBack != null && this.m_FieldBack.IsInitialize)
			{
				// Hides the background only if it has finished loading.
				this.m_FieldBack.Hide(0f);
			}

			// 終了まで待つ.
			if (!this.m_ResultParam.IsSkipTicket)
			{
				// Skip-ticket results end without a fade-out.
				this.GenericUI.FadeOut(0f);

				while (this.GenericUI.IsFadePlaying) yield return null;
			}

			this.Hide(0f);

			// Waits out any background load still in progress, so destroyFieldBack sees the
			// finished controller.
			while (this.m_IsLoadingFieldBack)
			{
				yield return null;
			}

			this.destroyFieldBack();
		}

		/// <summary>
		/// 塔クエストのリザルトを実行
		/// </summary>
		/// <returns></returns>
		public IEnumerator executeOfTower()
		{
			cTowerData TowerData = this.ParamManager.TowerData;
			cTower Tower = this.ParamManager.Tower;

			// Without tower data the method ends without showing anything.
			if (TowerData == null || Tower == null)
			{
				yield break;
			}

			// The title shows the tower's EnterableFloor.
			this.m_Title.text = string.Format(Text.Get("FieldTowerFloorTitle"), Tower.EnterableFloor);
			// Tower results always use the no-mission layout.
			this.SetResultWindowNoMission();

			this.Show(0f);
			this.m_Grid.Reposition();

			// フェードイン.
			this.GenericUI.FadeIn(0f);

			while (this.GenericUI.IsFadePlaying) yield return null;

			// Each reward dialog is awaited in turn.
			cItem[] Rewards = Tower.QuestRewardResult;
			if (Rewards != null)
			{
				foreach (cItem item in Rewards)
				{
					yield return cGameManager.StartCoroutine(
						cPrefabControllerFieldUIClearedReward.Got(
							this.ParentScene,
							item
							)
						);
				}
			}

			// プレイヤー経験値.
			if (Tower.PlayerExp > 0)
			{
				yield return cGameManager.StartCoroutine(this.executePlayerExp(Tower.PlayerExp));
			}

			yield return cGameManager.StartCoroutine(this.GameManager.ParamManager.QuestOpenExec(this.ParentScene));

			// スキップを押すまで止めておく
			this.m_Skip = false;
			while ((!this.m_Skip) && (!this.m_Close)) yield return null;

			// フェードアウト.
			this.GenericUI.FadeOut(0f);

			while (this.GenericUI.IsFadePlaying) yield return null;

			// The window is hidden before the new-unit screens below, so they show on their own.
			this.Hide(0f);

			// クエストクリア報酬の後に侍らの新規演出を流したいので別でループさせる
			if (Rewards != null)
			{
				// A second pass over the rewards, run after the result closes, to introduce newly
				// obtained samurai and weapons.
				foreach (cItem item in Rewards)
				{
					// 侍が入手できるクエストなのか判定
					if (item.Category == eItemCategory.Samurai)
					{
						// プレイヤーが所持した時点で侍データは破棄されるため手動で侍を生成する
						cSamurai sam = this.m_Player.findSamurai((uint)item.Count);
						// The samurai is looked up using the item's Count as its key. If none is
						// found, a temporary one is built from the master data only for display.
						if (sam == null)
						{
							cSamuraiData data = this.GameManager.ParamManager.getSamuraiData((eSamurai)item.ID);
							sam = new cSamurai(data, 0);
						}

						// 初回入手だったので侍詳細画面を紹介
						if (sam.Data.IsNew)
						{
							yield return cGameManager.StartCoroutine(
								cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(
									sam, this.ParentScene, null, true));
							// Clearing IsNew here means the detail screen is shown only once for
							// each new unit.
							sam.Data.IsNew = false;
						}
						sam = null;
					}
					// 武器が入手できるクエストなのか判定
					else if (item.Category == eItemCategory.Weapon)
					{
						// プレイヤーが所持した時点で武器データは破棄されるため手動で武器を生成する
						cWeapon wp = new cWeapon((eWeapon)item.ID, 0);
						// The weapon is built only to check IsNew and to feed the detail screen.
						if (wp.Data.IsNew)
						{
							yield return cGameManager.StartCoroutine(
							cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetail(
								wp, this.ParentScene, null, true));
							wp.Data.IsNew = false;
						}
						wp = null;
					}
				}
			}
		}

		/// <summary>
		/// プレイヤー経験値の実行
		/// </summary>
		/// <param name="playerExp"></param>
		/// <returns></returns>
		public IEnumerator executePlayerExp(int playerExp)
		{
			if (playerExp > 0)
			{
				this.m_Skip = false;

				// The starting level is saved for the level-up screen shown after the count.
				int level = this.m_Player.Level;

				int exp = playerExp;

				// Uses the same stepping as money: one fiftieth per frame, at least 1, with a tap
				// adding the remainder at once.
				int diffExp = exp / 50;
				if (diffExp < 1) diffExp = 1;

				this.SoundManager.PlaySE("se316");

				while (exp > 0)
				{
					int addExp = exp <= diffExp ? exp : diffExp;
					if (this.m_Skip == true) addExp = exp;
					exp -= addExp;

					// addExp returns how many levels this step gained. The gauge, the gained-exp
					// label and the next-level label refresh every frame.
					int up = this.m_Player.addExp(addExp);
					this.m_ExpGauge.power = this.m_Player.ExpRatio;
					this.m_ExpPoint.text = (playerExp - exp).ToString();

					// Clamped so the label never shows a negative value.
					int next = this.m_Player.ExpNext - this.m_Player.Exp;
					if (next < 0) next = 0;
					this.m_NextExpPoint.text = next.ToString();

					if (up > 0)
					{
						// Once set, the flag is never cleared, so the level-up screen below plays
						// once even when several levels were gained.
						this.m_PlayerLevelUp = true;
						this.m_LevelPoint.text = this.m_Player.Level.ToString();
						this.SoundManager.PlaySE("se317");
					}

					yield return null;
				}

				this.SoundManager.PlaySE("se316_stop");

				// レベル経験値の演出.
				if (this.m_PlayerLevelUp)
				{
					// Shows the level before the count and the player's current level after it.
					var levelup = new cPrefabControllerFieldUIPlayerLevelUp(this.ParentScene);
					yield return cGameManager.StartCoroutine(levelup.create(eLayer.UI_Over));

					// スキップチケットの時はパネルの深度を調整して前面に出す
					if (this.m_ResultParam.IsSkipTicket)
					{
						UIPanel panel = levelup.Object.GetComponent<UIPanel>();
						if (panel != null)
						{
							panel.depth += 300;
						}
					}

					yield return cGameManager.StartCoroutine(
						levelup.execute(
						this.m_Player.Name,
						level, this.m_Player.Level));

					levelup.Destroy(true);
					levelup = null;

					// 元気← プレイヤーがレベルアップして最大AP変わったので回復する
					this.m_Player.setAp(this.m_Player.Ap + this.m_Player.ApMax);
				}

				// スコアアタック用のリーダーズボードに自分の最高経験値情報を送る
				cUtility.RequestLeaderboardExp(m_Player.Exp);

				// Waits one frame before returning to the caller.
				yield return null;
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{

			// Every widget is found by name through the indexer on the instantiated prefab.
			var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_TouchScreen = CSTransform.GetSafeComponent<cMbUIControlButton>(this.Object);

			var obj = indexer.getGameObject("Grid");
			this.m_Grid = obj.GetComponent<UIGrid>();

			obj = indexer.getGameObject("Title");
			this.m_Title = obj.GetComponent<UILabel>();

			obj = indexer.getGameObject("LevelPoint");
			this.m_LevelPoint = obj.GetComponent<UILabel>();
			// Starts from the player's level before the gain; executePlayerExp updates it.
			this.m_LevelPoint.text = this.m_Player.Level.ToString();

			obj = indexer.getGameObject("ExpPoint");
			this.m_ExpPoint = obj.GetComponent<UILabel>();
			this.m_ExpPoint.text = 0.ToString();

			obj = indexer.getGameObject("ExpNextPoint");
			int next = this.m_Player.ExpNext - this.m_Player.Exp;
			if (next < 0) next = 0;
			this.m_NextExpPoint = obj.GetComponent<UILabel>();
			this.m_NextExpPoint.text = next.ToString();

			obj = indexer.getGameObject("ExpGauge");
			this.m_ExpGauge = obj.GetComponent<cMbUIParallelogramSprite>();
			this.m_ExpGauge.power = this.m_Player.ExpRatio;

			obj = indexer.getGameObject("MoneyPoint");
			this.m_MoneyPoint = obj.GetComponent<UILabel>();
			this.m_MoneyPoint.text = 0.ToString();

			this.m_TreasureRoot			= indexer.getGameObject("TreasureRoot");
			this.m_TreasureNumNormal	= indexer.getComponent<UILabel>("TreasureNumNormal");
			this.m_TreasureNumRare		= indexer.getComponent<UILabel>("TreasureNumRare");

			this.m_CloseBtn				= indexer.getComponent<cMbUIControlButton>("CloseBtn");
			this.m_CloseBtnObj			= indexer.getGameObject("CloseBtnObj");
			// The close button is hidden until execute reaches its final stage.
			if (this.m_CloseBtnObj != null) CSTransform.SetSafeActive(this.m_CloseBtnObj, false);

			// The treasure counts are shown only for results that carry field data.
			if (this.m_ResultParam.FieldData != null	)
			{
				CSTransform.SetSafeActive(this.m_TreasureRoot, true );
			}
			else
			{
				CSTransform.SetSafeActive(this.m_TreasureRoot, false);
			}

			this.m_LeftWin			= indexer.getComponent<UIWidget>("LeftWin");
			this.m_MissionRoot		= indexer.getGameObject("MissionRoot");


			// Display starts only after every reference above is bound.
			this.ShowInit();	// 初期化が終わってから表示する
		}

		/// <summary>
		/// 宝箱入手数をセット
		/// </summary>
		public void SetTreasureCount(int normal, int rare)
		{
			// Relies on Awake having bound both labels.
			this.m_TreasureNumNormal.text	= normal.ToString();
			this.m_TreasureNumRare.text		= rare.ToString();
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public override void Start()
		{
			// Marks the controller initialised, which lets Update begin reading input.
			this.InitializeEnd();
		}

		/// <summary>
		/// 減少.
		/// </summary>
		public override void Update()
		{
			// Input is ignored before initialisation and while IsPlaying is true.
			if (this.IsInitialize == false) return;
			if (this.IsPlaying) return;

			// The button component sits on the root object, so a tap anywhere on the screen
			// requests a skip.
			if (this.m_TouchScreen.State == eBtnState.Release)
			{
				this.m_Skip = true;
			}

			// The close button may be missing from the prefab, so it is null-checked.
			if (this.m_CloseBtn != null && this.m_CloseBtn.State == eBtnState.Release)
			{
				this.m_Close = true;
			}
		}

		#endregion
	}
}
