/*
 * Battle-scene helpers for the partial controller class. They preload cut-in and pursuit assets,
 * play the defeat sequence, show escape dialogs and build voice cue names. They also swap dead or
 * continued samurai with the reserve actor, apply auto, fast-forward and command options, and keep
 * the per-index active samurai and enemy skill lists. The load coroutines share the m_isMovingLoad
 * flag, which is set while a load runs and cleared when it finishes. The reserve swaps keep the
 * deck's reserveIndex, the BattleDemo.Samurai slot and the parked m_ReserveActorSamurai in step
 * with one another.
 */
namespace Samurai.App.Battle
{
	using Samurai.App.Common;
	using Samurai.App.Field;
	using Samurai.App.Generic;
	using ArrayList = System.Collections.ArrayList;
	using Color = UnityEngine.Color;
	using IEnumerator = System.Collections.IEnumerator;
	using Random = UnityEngine.Random;
	using Transform = UnityEngine.Transform;
	using WaitForSeconds = UnityEngine.WaitForSeconds;

	public partial class cSceneControllerBattleMain : aSceneController
	{
		/// <summary>
		/// Scans the five reserve slots in order and returns the first slot whose samurai compares
		/// equal to the argument, so the result is 0..4, or -1 when no slot matches.
		/// </summary>
		public int searchSamuraiTeamOrderNumber(Samurai.App.Common.cSamurai samurai)
		{
			for (int i = 0; i < 5; i++)
			{
				if (samurai == this.m_Player.Deck.getSamuraiOnReserve(i))
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns true as soon as one of the first five skill entries has a samurai and its Show
		/// flag set. Indices past the list's end come back as default entries, which have no
		/// samurai, so a short list is handled.
		/// </summary>
		private bool activeShowSamuraiSkillData()
		{
			for (int i = 0; i < 5; i++)
			{
				cSceneControllerBattleMain.sActiveSamuraiSkillData activeSamuraiSkillData = this.getActiveSamuraiSkillData(i);
				if (!(activeSamuraiSkillData.Samurai == null))
				{
					if (this.getActiveSamuraiSkillData(i).Show)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Chooses between two preload paths: the cut-ins for every listed active samurai skill, or
		/// else one special cut-in when the battle calc asks for one. In both cases it then moves
		/// the camera. When no calc is passed, the controller's current m_BattleCalc is used.
		/// </summary>
		private IEnumerator preloadCutInAssetBundles(cBattleCalc bc = null)
		{
			if (bc == null)
			{
				bc = this.m_BattleCalc;
			}
			this.m_isMovingLoad = true;
			if (this.activeShowSamuraiSkillData())
			{
				for (int j = 0; j < 5; j++)
				{
					cSceneControllerBattleMain.sActiveSamuraiSkillData activeSamuraiSkillData = this.getActiveSamuraiSkillData(j);
					Samurai.App.Common.cSamurai samurai = activeSamuraiSkillData.Samurai;
					if (samurai == null)
					{
						continue;
					}
					// The team-order slot, not the skill-list index j, selects the UI team-order
					// object that parents the cut-in.
					int samuraiId = this.searchSamuraiTeamOrderNumber(samurai);
					Transform parentTransform = this.m_UIMain.GetSamuraiTeamOrder(samuraiId).Object.transform;
					Samurai.App.Common.cSamuraiSkillData skilldata = GameManager.ParamManager.getSamuraiSkillData((Samurai.App.Common.eSamuraiSkill)this.getActiveSamuraiSkillData(j).Data.ID);
					// Each preload is awaited before the next entry starts, so the cut-ins load
					// one after another.
					yield return cGameManager.StartCoroutine(this.m_UIMain.PreloadSamuraiCutIn(samuraiId, samurai, skilldata, parentTransform));
				}
			}
			else if (bc.CutIn)
			{
				Samurai.App.Common.cSamurai samurai = null;
				// In Multi mode the actor index addresses the multi-battle point status table
				// rather than the player's deck.
				if (this.m_Mode == cSceneControllerBattleMain.eMode.Multi)
				{
					samurai = this.m_MultiBattlePointStatus[bc.ActorIndex].m_Samurai;
				}
				else
				{
					samurai = this.m_Player.Deck.getSamuraiOnReserve(bc.ActorIndex);
				}
				if (samurai != null)
				{
					string name = bc.CommandActionData.Name;
					// Only the Typical2 command icon marks the special cut-in as typical; every
					// other icon leaves it false.
					bool typical = false;
					if (bc.CommandActionData.Icon == Samurai.App.Common.eCommandActionIcon.Typical2)
					{
						typical = true;
					}
					Debug.Log(eTTY.Battle, string.Concat(new object[]
					{
						"SamuraiSpecialCutIn: ",
						samurai.Data.Name,
						",",
						name,
						",",
						typical
					}));
					yield return cGameManager.StartCoroutine(this.m_UIMain.PreloadSamuraiSpecialCutIn(samurai, name, typical));
				}
			}
			// The camera target is the kunoichi actor when one exists, otherwise the samurai actor
			// at the calc's actor index. This runs even when nothing was preloaded.
			aMbActorControllerCommonBattle actor = this.m_BattleDemo.Kunoichi;
			if (actor == null)
			{
				actor = this.m_BattleDemo.Samurai[bc.ActorIndex];
			}
			// Uses camera parameter 0 with the "entire" move, while setKunoichiCutInParam uses
			// parameter 1 with the near variant.
			this.m_BattleCamera.moveGlobalCameraToKunoichiEntire(actor.SearchKunoichiCutInCameraParameter(0), 0.375f);
			this.m_isMovingLoad = false;
			yield break;
		}
		private IEnumerator preloadPursuit()
		{
			this.m_isMovingLoad = true;
			yield return cGameManager.StartCoroutine(this.m_UIMain.PreloadPursuance());
			this.m_isMovingLoad = false;
			yield break;
		}
		/// <summary>
		/// The only loader here that checks m_isMovingLoad first; it returns at once while another
		/// load holds the flag.
		/// </summary>
		private IEnumerator loadSamuraiContinueEffect()
		{
			if (this.m_isMovingLoad)
			{
				yield break;
			}
			this.m_isMovingLoad = true;
			this.m_samuraiContinueEffect = cMbSamuraiContinueEffectMonitor.Create(base.ResourceManager, this.m_UIMain);
			// Polls once per frame until the created monitor reports its assets loaded.
			while (!this.m_samuraiContinueEffect.IsLoaded)
			{
				yield return null;
			}
			this.m_isMovingLoad = false;
			yield break;
		}
		/// <summary>
		/// Plays the defeat sequence with win fixed at false. It fades out to white, plays a Down
		/// pose and the end demo, fades back in, then dims the screen and optionally shows the
		/// finish UI.
		/// </summary>
		private IEnumerator loseDemo(bool playFinishDemo = true)
		{
			bool win = false;
			this.m_isMovingLoad = true;
			// Sets the fade colours to run from transparent white to opaque white.
			GenericUI.SetFadeProperty(new Color(1f, 1f, 1f, 0f), Color.white, 1f);
			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
			if (this.m_Mode != cSceneControllerBattleMain.eMode.Multi)
			{
				this.m_BattleDemo.Kunoichi.Anim.Play("Down");
				// Updating with zero elapsed time evaluates the Down state at once, before the end
				// demo starts.
				this.m_BattleDemo.Kunoichi.Anim.Update(0f);
				// Outside Multi mode the end demo is only started, not awaited; the Multi branch
				// waits for its coroutine before fading in.
				this.m_BattleDemo.battleEndDemo(win, base.ParamManager.Player.Kunoichi.ID, this.m_LastSamurai, null);
			}
			else
			{
				this.m_BattleDemo.Samurai[0].Anim.Play("Down");
				this.m_BattleDemo.Samurai[0].Anim.Update(0f);
				yield return cGameManager.StartCoroutine(this.playDemoEndBattleMulti_corroutine(win, base.ParamManager.Player.Kunoichi.ID));
			}
			GenericUI.SetFadeDuration(0.5f);
			GenericUI.FadeIn(0f);
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
			// Restores the default fade settings so later fades do not keep the white colour and
			// 0.5 duration.
			GenericUI.SetFadeDefaultProperty();
			// Dims the screen with a translucent black filter.
			this.m_UIMain.uiFilter.UpdateFilter(0.5f, 0f, new Color(0f, 0f, 0f, 0.62745f));
			if (playFinishDemo)
			{
				// Callers pass false to skip the finish UI.
				yield return cGameManager.StartCoroutine(this.m_UIMain.Finish(win));
			}
			this.m_isMovingLoad = false;
			yield break;
		}
		private void showDialogEscape()
		{
			// The result is reset to false before the dialog opens; it only becomes the player's
			// choice once the dialog callback runs.
			this.m_EscapeDialogResult = false;
			string title = Text.Get("BattleEscapeTitle");
			string text = Text.Get("BattleEscapeSentence");
			GenericUI.ShowYesNoDialog(title, text, delegate(bool yes)
			{
				this.m_EscapeDialogResult = yes;
			}, 1);
		}
		private void showDialogDisableEscape()
		{
			// Resetting here keeps an earlier "yes" from lingering when escape is refused. The
			// failed-escape dialog below leaves the result untouched.
			this.m_EscapeDialogResult = false;
			string title = Text.Get("BattleMainEscapeDialogTitle");
			string text = Text.Get("BattleMainEscapeDisable");
			GenericUI.ShowCloseDialog(title, text);
		}
		private void showDialogFailedEscape()
		{
			string title = Text.Get("BattleMainEscapeDialogTitle");
			string text = Text.Get("BattleMainEscapeFailed");
			GenericUI.ShowCloseDialog(title, text);
		}
		/// <summary>
		/// Field types cycle through the seasons in fours: No001 is Spring, No002 Summer, No003
		/// Autumn, No004 Winter, No005 Spring again. For example, No014 gives (14-1)%4 = 1, which
		/// is Summer. Any field outside No001–No024 falls back to Spring.
		/// </summary>
		public static cSceneControllerBattleMain.eBGMCountry getBGMCountryFromFieldType(Samurai.App.Common.eFieldType field)
		{
			switch (field)
			{
			case Samurai.App.Common.eFieldType.No001:
			case Samurai.App.Common.eFieldType.No005:
			case Samurai.App.Common.eFieldType.No009:
			case Samurai.App.Common.eFieldType.No013:
			case Samurai.App.Common.eFieldType.No017:
			case Samurai.App.Common.eFieldType.No021:
				return cSceneControllerBattleMain.eBGMCountry.Spring;
			case Samurai.App.Common.eFieldType.No002:
			case Samurai.App.Common.eFieldType.No006:
			case Samurai.App.Common.eFieldType.No010:
			case Samurai.App.Common.eFieldType.No014:
			case Samurai.App.Common.eFieldType.No018:
			case Samurai.App.Common.eFieldType.No022:
				return cSceneControllerBattleMain.eBGMCountry.Summer;
			case Samurai.App.Common.eFieldType.No003:
			case Samurai.App.Common.eFieldType.No007:
			case Samurai.App.Common.eFieldType.No011:
			case Samurai.App.Common.eFieldType.No015:
			case Samurai.App.Common.eFieldType.No019:
			case Samurai.App.Common.eFieldType.No023:
				return cSceneControllerBattleMain.eBGMCountry.Autumn;
			case Samurai.App.Common.eFieldType.No004:
			case Samurai.App.Common.eFieldType.No008:
			case Samurai.App.Common.eFieldType.No012:
			case Samurai.App.Common.eFieldType.No016:
			case Samurai.App.Common.eFieldType.No020:
			case Samurai.App.Common.eFieldType.No024:
				return cSceneControllerBattleMain.eBGMCountry.Winter;
			}
			return cSceneControllerBattleMain.eBGMCountry.Spring;
		}
		private void setKunoichiCutInParam()
		{
			// Same actor fallback as the cut-in preload: the kunoichi if present, otherwise the
			// samurai at the calc's actor index.
			aMbActorControllerCommonBattle kunoichi = this.m_BattleDemo.Kunoichi;
			if (kunoichi == null)
			{
				kunoichi = this.m_BattleDemo.Samurai[this.m_BattleCalc.ActorIndex];
			}
			this.m_BattleCamera.moveGlobalCemaraToKunoichiNearEntire(kunoichi.SearchKunoichiCutInCameraParameter(1), 0.375f);
		}
		public void playKunoichiVoice(string queName, Samurai.App.Common.eKunoichi kunoichi = Samurai.App.Common.eKunoichi.None)
		{
			// None selects the player's own kunoichi. The ID is zero-padded to three digits, so an
			// enum value of 7 gives the cue "VO_KUNOICHI_007".
			Samurai.App.Common.eKunoichi kunoichi2 = (kunoichi == Samurai.App.Common.eKunoichi.None) ? this.m_Player.Kunoichi.ID : kunoichi;
			string cue = string.Format("VO_KUNOICHI_{0:000}", (int)kunoichi2);
			SoundManager.PlayVoice(cue, queName, false, string.Empty, string.Empty);
		}
		/// <summary>
		/// This and the next two wrappers differ only in which reserve samurai speaks: a random
		/// living one, the last acting slot (m_LastSamurai), or an explicit slot.
		/// </summary>
		public void playSamuraiVoiceRandom(string queName)
		{
			this.playSamuraiVoice(queName, this.m_Player.Deck.getRandomAliveSamuraiOnReserve());
		}
		public void playSamuraiVoiceActor(string queName)
		{
			this.playSamuraiVoice(queName, this.m_Player.Deck.getSamuraiOnReserve(this.m_LastSamurai));
		}
		public void playSamuraiVoiceDeckID(string queName, int id)
		{
			this.playSamuraiVoice(queName, this.m_Player.Deck.getSamuraiOnReserve(id));
		}
		/// <summary>
		/// A null samurai plays nothing. Otherwise the voice ID comes from the samurai data's
		/// AtlasSrc value.
		/// </summary>
		public void playSamuraiVoice(string queName, Samurai.App.Common.cSamurai samurai)
		{
			if (samurai == null)
			{
				return;
			}
			this.playSamuraiVoice(queName, samurai.Data.AtlasSrc);
		}
		public void playSamuraiVoice(string queName, Samurai.App.Common.eSamurai samurai)
		{
			// Pads to four digits, so an enum value of 12 gives "VO_SAMURAI_0012".
			string cue = string.Format("VO_SAMURAI_{0:0000}", (int)samurai);
			SoundManager.PlayVoice(cue, queName, false, string.Empty, string.Empty);
		}
		private IEnumerator notifyWeaponBroken()
		{
			yield break;
		}
		/// <summary>
		/// Each side keeps its own last target, chosen by whether the UI is currently targeting the
		/// enemy side.
		/// </summary>
		public void MemorizeTargetIndex(int index)
		{
			if (this.m_UIMain.isTargetEnemySide)
			{
				this.m_TargetIndexForEnemy = index;
			}
			else
			{
				this.m_TargetIndexForSamurai = index;
			}
		}
		private IEnumerator LoadBattleDemoCommonSettingsPreLoad_EntryPvp(cFieldAssetCache cache)
		{
			yield return cGameManager.StartCoroutine(cache.BattleDemo.load(this.m_GameParamManager, this.m_PvpMain));
			yield break;
		}
		private void RleaseBattleDemoCommonSettingsPreLoad_EntryPvp(cFieldAssetCache cache)
		{
			cache.BattleDemo.release(false);
		}
		/// <summary>
		/// Gathers the distinct enemy IDs over every party on the enterable tower floor, skipping
		/// None, and loads the battle demo with them. Each party contributes up to five slots.
		/// Contains keeps the first-seen order, so parties [A, B] and [B, C] give [A, B, C].
		/// </summary>
		private IEnumerator LoadBattleDemoCommonSettingsPreLoad_EntryTower(cFieldAssetCache cache)
		{
			ArrayList enemyIds = new ArrayList();
			int floorIndex = base.ParamManager.Tower.EnterableFloor;
			cTowerData.cFloor floor = base.ParamManager.TowerData.getFloorInfo(floorIndex);
			foreach (cTowerData.cEnemyParty party in floor.EnemyParty)
			{
				for (int i = 0; i < 5; i++)
				{
					eEnemy enemyId = party.Enemy[i];
					if (enemyId != eEnemy.None)
					{
						if (!enemyIds.Contains(enemyId))
						{
							enemyIds.Add(enemyId);
						}
					}
				}
			}
			eEnemy[] enemy = (eEnemy[])enemyIds.ToArray(typeof(eEnemy));
			yield return cGameManager.StartCoroutine(cache.BattleDemo.load(this.m_GameParamManager, this.m_Player, enemy));
			yield break;
		}
		private void RleaseBattleDemoCommonSettingsPreLoad_EntryTower(cFieldAssetCache cache)
		{
			cache.BattleDemo.release(false);
		}
		/// <summary>
		/// Acts only in Multi and PVPStandard modes. Passing true calls DisableSleep and false
		/// calls EnableSleep; every other mode is left unchanged.
		/// </summary>
		private void setSleepByMode(bool sleep)
		{
			switch (this.m_Mode)
			{
			case cSceneControllerBattleMain.eMode.Multi:
			case cSceneControllerBattleMain.eMode.PVPStandard:
				if (sleep)
				{
					cUtility.DisableSleep();
				}
				else
				{
					cUtility.EnableSleep();
				}
				break;
			}
		}
		/// <summary>
		/// PVPStandard leaves the fast-forward state as it is. Wave battles read the wave-specific
		/// option flag. The demo's FF and the UI are always set together.
		/// </summary>
		private void setFFModeFromOptionSetting()
		{
			if (this.Mode == cSceneControllerBattleMain.eMode.PVPStandard)
			{
				return;
			}
			if (base.ParamManager.Option.GetFlag(this.m_isWave ? ePlayerOptionFlag.AutoBattleWave : ePlayerOptionFlag.AutoBattle))
			{
				this.m_BattleDemo.FF = true;
				this.m_UIMain.SetFFMode(true);
			}
			else
			{
				this.m_BattleDemo.FF = false;
				this.m_UIMain.SetFFMode(false);
			}
		}
		private void setAutoModeFromOptionSetting()
		{
			// Turning auto on also disables fullscreen touch; turning it off does not re-enable it
			// here.
			if (base.ParamManager.Option.GetFlag(this.m_isWave ? ePlayerOptionFlag.OwnAutoCommandWave : ePlayerOptionFlag.OwnAutoCommand))
			{
				this.setAutoBattle(true);
				this.m_UIMain.SetEnabledTouchFullscreen(false);
			}
			else
			{
				this.setAutoBattle(false);
			}
		}
		private void setCommandModeFromOptionSetting()
		{
			if (base.ParamManager.Option.GetFlag(this.m_isWave ? ePlayerOptionFlag.CommandWindowWave : ePlayerOptionFlag.CommandWindow))
			{
				this.m_UIMain.SetCommandMode(true);
			}
			else
			{
				this.m_UIMain.SetCommandMode(false);
			}
		}
		private void showEnemySkill(string skillName)
		{
			this.m_UIMain.showEnemySkillActivate(skillName);
		}
		/// <summary>
		/// Returns the slot of the first dead samurai that has not run away, so the reserve can
		/// take its place. It returns -1 in tower battles, when no reserve samurai exists, or when
		/// the reserve is already in use (reserveIndex &gt;= 0).
		/// </summary>
		private int checkReserveSamuraiAdvent()
		{
			if (this.m_isTower)
			{
				return -1;
			}
			if (this.m_Player.Deck.getReservedSamurai() == null)
			{
				return -1;
			}
			if (this.m_Player.Deck.reserveIndex >= 0)
			{
				return -1;
			}
			for (int i = 0; i < 5; i++)
			{
				Samurai.App.Common.cSamurai samuraiOnReserve = this.m_Player.Deck.getSamuraiOnReserve(i);
				if (samuraiOnReserve != null && samuraiOnReserve.IsDead && !samuraiOnReserve.Getaway)
				{
					return i;
				}
			}
			return -1;
		}
		private void swapDeadSamuraiToReserveSamurai(int dead_samurai_index, bool resurrection)
		{
			// The deck's reserveIndex is written before any check, so a negative argument leaves
			// it negative and the method returns without swapping.
			this.m_Player.Deck.reserveIndex = dead_samurai_index;
			int reserveIndex = this.m_Player.Deck.reserveIndex;
			if (reserveIndex < 0)
			{
				return;
			}
			if (this.m_BattleDemo.Samurai[reserveIndex] != null)
			{
				// The dead actor is saved before its slot is overwritten; it becomes the parked
				// reserve actor on the Default layer, while the incoming actor moves to Action3D.
				cMbActorControllerCommonSamurai deadActor = this.m_BattleDemo.Samurai[reserveIndex];
				Samurai.App.Common.cSamurai reservedSamurai = this.m_Player.Deck.getReservedSamurai();
				if (reservedSamurai != null)
				{
					if (resurrection)
					{
						// Revives the reserve samurai's data only when the caller asks for it and
						// a reserve samurai exists.
						reservedSamurai.Resurrection();
					}
				}
				this.m_BattleDemo.Samurai[reserveIndex] = this.m_ReserveActorSamurai;
				this.m_ReserveActorSamurai = deadActor;
				CSTransform.ChangeLayerWithChildren(this.m_ReserveActorSamurai.Object, eLayer.Default);
				CSTransform.ChangeLayerWithChildren(this.m_BattleDemo.Samurai[reserveIndex].Object, eLayer.Action3D);
				this.AttachBattlePointSamuraiActor(this.m_BattleDemo.Samurai[reserveIndex], reservedSamurai, reserveIndex);
				this.m_BattleDemo.Samurai[reserveIndex].OnDemoPlayIdle();
				this.m_BattleDemo.Samurai[reserveIndex].Show();
				this.m_BattleDemo.Samurai[reserveIndex].BattleInit();
				this.m_BattleDemo.Samurai[reserveIndex].DisplayAdventEffect();
				this.m_UIMain.ParticipateReserveSamurai(reserveIndex);
			}
		}
		/// <summary>
		/// Undoes a reserve swap. The parked actor returns to the slot, the outgoing actor is
		/// parked, and reserveIndex is cleared to -1 so checkReserveSamuraiAdvent can offer the
		/// reserve again.
		/// </summary>
		private void swapReserveSamuraiToContinueSamurai(int reserveIndex, bool withEffect = false)
		{
			if (reserveIndex >= 0 && this.m_BattleDemo.Samurai[reserveIndex] != null)
			{
				// Resurrection is called on the outgoing actor here and on the incoming actor
				// after the swap, so both actors leave in a revived state.
				this.m_BattleDemo.Samurai[reserveIndex].Resurrection();
				Samurai.App.Common.cSamurai samurai = this.m_Player.Deck.getSamurai(reserveIndex);
				cMbActorControllerCommonSamurai currentActor = this.m_BattleDemo.Samurai[reserveIndex];
				this.m_ReserveActorSamurai.Show();
				this.m_BattleDemo.Samurai[reserveIndex] = this.m_ReserveActorSamurai;
				this.m_ReserveActorSamurai = currentActor;
				CSTransform.ChangeLayerWithChildren(this.m_ReserveActorSamurai.Object, eLayer.Default);
				CSTransform.ChangeLayerWithChildren(this.m_BattleDemo.Samurai[reserveIndex].Object, eLayer.Action3D);
				this.m_BattleDemo.Samurai[reserveIndex].Resurrection();
				this.AttachBattlePointSamuraiActor(this.m_BattleDemo.Samurai[reserveIndex], samurai, reserveIndex);
				this.m_BattleDemo.Samurai[reserveIndex].BattleInit();
				if (withEffect)
				{
					this.m_BattleDemo.Samurai[reserveIndex].DisplayAdventEffect();
				}
				this.m_Player.Deck.reserveIndex = -1;
				this.m_UIMain.resetOrderItem(reserveIndex);
				this.m_UIMain.ShowReserveSamurai();
			}
		}
		/// <summary>
		/// A non-negative m_continueInFieldReserveIndex records where the reserve stood when the
		/// battle continued. The swap back happens only when the deck samurai at that slot is
		/// alive. The marker is reset to -1 in both cases.
		/// </summary>
		private void InitializeReserveSamurai()
		{
			if (this.m_continueInFieldReserveIndex >= 0)
			{
				Samurai.App.Common.cSamurai samurai = this.m_Player.Deck.getSamurai(this.m_continueInFieldReserveIndex);
				if (!samurai.IsDead)
				{
					this.swapReserveSamuraiToContinueSamurai(this.m_continueInFieldReserveIndex, false);
				}
				this.m_continueInFieldReserveIndex = -1;
			}
		}
		public int continueInFieldReserveIndex
		{
			get
			{
				return this.m_continueInFieldReserveIndex;
			}
			set
			{
				this.m_continueInFieldReserveIndex = value;
			}
		}
		private void addMpByAction()
		{
			// MP is only added when the UI's selected index is 1; any other selection leaves MP
			// unchanged.
			if (this.UIMain.GetSelectedIndex() != 1)
			{
				return;
			}
			bool levelCriticalTarget = this.m_BattleCalc.isElementCriticalTarget();
			bool criticalTarget = this.m_BattleCalc.isCriticalTarget();
			// The element-critical and critical target checks are passed through so the deck can
			// scale the MP it adds for the acting slot.
			this.m_Player.Deck.addMpByAction(this.m_BattleCalc.ActorIndex, levelCriticalTarget, criticalTarget);
			this.m_UIMain.UpdateMPHP();
		}
		/// <summary>
		/// True when at least one reserve slot holds a samurai that is alive, not down, not
		/// stunned, and free of the Incapacitate, Confuse, Fear and Angry statuses.
		/// </summary>
		private bool isExistExecutableSamurai()
		{
			for (int i = 0; i < 5; i++)
			{
				Samurai.App.Common.cSamurai samuraiOnReserve = this.m_Player.Deck.getSamuraiOnReserve(i);
				if (samuraiOnReserve != null)
				{
					if (!samuraiOnReserve.IsDead)
					{
						if (!samuraiOnReserve.Down)
						{
							if (!samuraiOnReserve.Stun)
							{
								bool disabled = false;
								foreach (Samurai.App.Common.cBattleStatus status in samuraiOnReserve.BattleStatus)
								{
									if (status.Data.ID == Samurai.App.Common.eBattleStatus.Incapacitate || status.Data.ID == Samurai.App.Common.eBattleStatus.Confuse || status.Data.ID == Samurai.App.Common.eBattleStatus.Fear || status.Data.ID == Samurai.App.Common.eBattleStatus.Angry)
									{
										disabled = true;
										break;
									}
								}
								if (!disabled)
								{
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// True means the all-attack preload must be redone. That is the case when nothing is
		/// preloaded, when the counts differ, or when any position holds a different samurai than
		/// the current enable list, compared in order.
		/// </summary>
		private bool checkRePreloadAllAttack()
		{
			int enableCount;
			ArrayList samuraiListEnableAllAttack = this.m_Player.Deck.getSamuraiListEnableAllAttack(out enableCount);
			Samurai.App.Common.cSamurai[] preloadSamurai = this.m_UIMain.getPreloadSamurai();
			if (preloadSamurai.Length <= 0)
			{
				return true;
			}
			if (samuraiListEnableAllAttack.Count != preloadSamurai.Length)
			{
				return true;
			}
			int preloadIndex = 0;
			foreach (Samurai.App.Common.cSamurai enableSamurai in samuraiListEnableAllAttack)
			{
				if (enableSamurai != preloadSamurai[preloadIndex++])
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Re-applies each activated leader skill by its range. PartyAll goes to all five reserve
		/// slots, EnemyAll to all five enemies, and Myself only to the owning samurai. Any other
		/// range is skipped.
		/// </summary>
		private void ReActivateLeaderSkill()
		{
			if (this.m_BattleCalcSamuraiSkill == null)
			{
				return;
			}
			ArrayList activatedSkill = this.m_BattleCalcSamuraiSkill.ActivatedSkill;
			foreach (cBattleCalcSamuraiSkill.sActivatedSkill activated in activatedSkill)
			{
				Samurai.App.Common.cLeaderSkill leaderSkill = activated.LeaderSkill;
				if (leaderSkill != null)
				{
					switch (leaderSkill.Data.Range)
					{
					case Samurai.App.Common.eAttackRange.PartyAll:
						for (int i = 0; i < 5; i++)
						{
							this.m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai(activated.Samurai, leaderSkill, this.m_Player.Deck.getSamuraiOnReserve(i), false);
						}
						break;
					case Samurai.App.Common.eAttackRange.EnemyAll:
						for (int j = 0; j < 5; j++)
						{
							this.m_BattleCalcSamuraiSkill.calcAddLeaderSkillForEnemy(activated.Samurai, leaderSkill, this.m_BattleCalc.getEnemy(j), false);
						}
						break;
					case Samurai.App.Common.eAttackRange.Myself:
						this.m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai(activated.Samurai, leaderSkill, activated.Samurai, false);
						break;
					}
				}
			}
		}
		/// <summary>
		/// A null list or an out-of-range index yields a default entry with no samurai, so callers
		/// may query any index.
		/// </summary>
		public cSceneControllerBattleMain.sActiveSamuraiSkillData getActiveSamuraiSkillData(int index)
		{
			cSceneControllerBattleMain.sActiveSamuraiSkillData result = default(cSceneControllerBattleMain.sActiveSamuraiSkillData);
			if (this.m_ActiveSamuraiSkillDataList == null)
			{
				return result;
			}
			if (index < 0 || index >= this.m_ActiveSamuraiSkillDataList.Count)
			{
				return result;
			}
			return (cSceneControllerBattleMain.sActiveSamuraiSkillData)this.m_ActiveSamuraiSkillDataList[index];
		}
		public void setActiveSamuraiSkillData(int index, cSceneControllerBattleMain.sActiveSamuraiSkillData skill)
		{
			cSceneControllerBattleMain.sActiveSamuraiSkillData value = default(cSceneControllerBattleMain.sActiveSamuraiSkillData);
			if (this.m_ActiveSamuraiSkillDataList == null)
			{
				this.m_ActiveSamuraiSkillDataList = new ArrayList();
			}
			// Grows the list with default entries up to the index. For example, Count 2 and index
			// 4 adds entries 2, 3 and 4, then overwrites 4.
			if (this.m_ActiveSamuraiSkillDataList.Count <= index)
			{
				for (int i = this.m_ActiveSamuraiSkillDataList.Count; i <= index; i++)
				{
					this.m_ActiveSamuraiSkillDataList.Add(value);
				}
			}
			this.m_ActiveSamuraiSkillDataList[index] = skill;
		}
		/// <summary>
		/// Drops every entry from index to the end. For example, Count 5 and index 2 removes three,
		/// leaving two. An index at or past Count does nothing.
		/// </summary>
		public void cutActiveSamuraiSkillData(int index)
		{
			if (this.m_ActiveSamuraiSkillDataList == null)
			{
				return;
			}
			if (this.m_ActiveSamuraiSkillDataList.Count <= index)
			{
				return;
			}
			int removeCount = this.m_ActiveSamuraiSkillDataList.Count - index;
			if (removeCount <= 0)
			{
				return;
			}
			this.m_ActiveSamuraiSkillDataList.RemoveRange(index, removeCount);
		}
		/// <summary>
		/// Same default-on-miss lookup as the samurai list, over the enemy skill entries.
		/// </summary>
		public cSceneControllerBattleMain.sActiveEnemySkillData getActiveEnemySkillData(int index)
		{
			cSceneControllerBattleMain.sActiveEnemySkillData result = default(cSceneControllerBattleMain.sActiveEnemySkillData);
			if (this.m_ActiveEnemySkillDataList == null)
			{
				return result;
			}
			if (index < 0 || index >= this.m_ActiveEnemySkillDataList.Count)
			{
				return result;
			}
			return (cSceneControllerBattleMain.sActiveEnemySkillData)this.m_ActiveEnemySkillDataList[index];
		}
		/// <summary>
		/// Pads with default entries and then overwrites, as setActiveSamuraiSkillData does.
		/// </summary>
		public void setActiveEnemySkillData(int index, cSceneControllerBattleMain.sActiveEnemySkillData skill)
		{
			cSceneControllerBattleMain.sActiveEnemySkillData value = default(cSceneControllerBattleMain.sActiveEnemySkillData);
			if (this.m_ActiveEnemySkillDataList == null)
			{
				this.m_ActiveEnemySkillDataList = new ArrayList();
			}
			if (this.m_ActiveEnemySkillDataList.Count <= index)
			{
				for (int i = this.m_ActiveEnemySkillDataList.Count; i <= index; i++)
				{
					this.m_ActiveEnemySkillDataList.Add(value);
				}
			}
			this.m_ActiveEnemySkillDataList[index] = skill;
		}
		/// <summary>
		/// Truncates from index onward, as cutActiveSamuraiSkillData does.
		/// </summary>
		public void cutActiveEnemySkillData(int index)
		{
			if (this.m_ActiveEnemySkillDataList == null)
			{
				return;
			}
			if (this.m_ActiveEnemySkillDataList.Count <= index)
			{
				return;
			}
			int removeCount = this.m_ActiveEnemySkillDataList.Count - index;
			if (removeCount <= 0)
			{
				return;
			}
			this.m_ActiveEnemySkillDataList.RemoveRange(index, removeCount);
		}
		/// <summary>
		/// Picks a random living actor that has not been picked since the history was last cleared,
		/// so each living actor appears once before any repeats.
		/// </summary>
		private void playPickupDemo()
		{
			int pickupIndex = 0;
			ArrayList candidates = new ArrayList();
			cMbActorControllerCommonSamurai[] samurai = this.m_BattleDemo.Samurai;
			for (int i = 0; i < samurai.Length; i++)
			{
				cMbActorControllerCommonSamurai actor = samurai[i];
				if (!(actor == null) && !actor.IsDead)
				{
					candidates.Add(actor.IndexBattleMain);
				}
			}
			// Already-picked candidates are removed one at a time until an unpicked one is drawn.
			while (candidates.Count > 0)
			{
				int index = Random.Range(0, candidates.Count);
				pickupIndex = (int)candidates[index];
				if (!this.m_AlreadyPickupList.Contains(pickupIndex))
				{
					break;
				}
				candidates.RemoveAt(index);
			}
			// When every candidate was already picked, the history is cleared and the last index
			// drawn is reused. With no living actors, index 0 is used.
			if (candidates.Count == 0)
			{
				this.m_AlreadyPickupList.Clear();
			}
			this.m_AlreadyPickupList.Add(pickupIndex);
			this.m_BattleDemo.battlePickupDemo(pickupIndex, null);
		}
		private void ResetSamuraiSkillUseCount()
		{
			this.m_BattleCalcSamuraiSkill.ResetSamuraiSkillUseCount();
		}
		private void applyFFMode()
		{
			// Fast-forward uses the shared FF time scale; otherwise normal speed. nonApplyFFMode
			// always restores 1.
			Time.timeScale = ((!this.m_BattleDemo.FF) ? 1f : cBattleUIUtility.TimeScaleFF);
		}
		private void nonApplyFFMode()
		{
			Time.timeScale = 1f;
		}
	}
}
