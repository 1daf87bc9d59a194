/*
 * Runs the smith facility scene as a phase state machine. Exec picks a starting phase, then loops:
 * each pass dispatches on m_Phase to one coroutine. Each coroutine shows its view, polls buttons
 * once per frame, writes the next phase and breaks, then hides its view unless the next phase
 * still uses it. Load builds every view from two asset bundle binders before Exec runs. Static
 * records survive the trip out to the strengthening or evolution demo scene, so the next Exec can
 * resume on the same weapon; Exec clears them once it has read them. Demo data pools are filled
 * just before and just after each server-side change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ItemInfoPopup = Samurai.App.Common.cPrefabControllerCommonUIItemInfoPopup;
using SamuraiApp = Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeSmith : aSceneController
	{
		private const int SELECT_MAX = 10; // 多重選択の選択上限数
		/// <summary>
		/// All 32 bits set. Written to cPrefabControllerHomeUIWeaponList.SerialToSmith on every
		/// exit through the generic menu, replacing any serial stored there by a base change.
		/// </summary>
		private const uint SerialNoItem = 0xFFFFFFFF; // アイテム用シリアルNo


		// フェーズ
		private eHomeSmithPhase m_Phase = eHomeSmithPhase.SmithTop;

		/// <summary>
		/// Assigned in Exec from ParamManager.Smith. Read by invest, cost, strengthening and
		/// evolution calls, all of which run only after that assignment.
		/// </summary>
		private cFacilitySmith m_Smith = null; // 鍛冶屋情報
		/// <summary>
		/// Set by a tap in ExecBaseSelect, or in Exec by finding a weapon in m_WeaponList whose
		/// Serial matches a static record. Find yields null when no weapon has that serial.
		/// </summary>
		private SamuraiApp.cWeapon m_BaseWeapon = null; // 素体(武器)

		/// <summary>
		/// Copy of the base weapon taken after strengthening and just before the demo scene loads.
		/// On the next Exec its Serial locates the updated weapon. A non-null value with
		/// m_tmpWeaponRecord still null makes Exec open material select for that weapon.
		/// </summary>
		private static SamuraiApp.cWeapon m_CompoBaseWeaponRecord = null; // ここの武器が素体になっていた
		/// <summary>
		/// Evolution counterpart of m_CompoBaseWeaponRecord. It is checked only when the
		/// strengthening record is null.
		/// </summary>
		private static SamuraiApp.cWeapon m_EvolBaseWeaponRecord = null; // ここの武器が素体になっていた
		/// <summary>
		/// Pre-change copy of the base weapon, made right before strengthening or evolution runs.
		/// In Exec, a non-null value here tells a return from the demo apart from a plain entry
		/// with a preselected weapon.
		/// </summary>
		private static SamuraiApp.cWeapon m_tmpWeaponRecord = null; // 進化もしくは強化前の武器
		/// <summary>
		/// Static and not reset by InitializeStaticComponents, so it lasts through the demo round
		/// trip. Return buttons and the post-demo path then send the player to HomeWeaponList.
		/// Every terminal phase in Exec clears it.
		/// </summary>
		private static bool m_BackToWeponList = false; // 所持一覧から来たかどうか(強化または進化後にもう一度戻るボタン)
		/// <summary>
		/// Assigned in Exec to the player's weapon list and searched by serial to resolve the
		/// static records.
		/// </summary>
		private List<SamuraiApp.cWeapon> m_WeaponList = new List<SamuraiApp.cWeapon>(); // 武器リスト
		/// <summary>
		/// Taken from the material list view's GetMaterialList. A non-zero Count lets
		/// ExecCompoMaterialsSelect reuse the built list instead of recreating it.
		/// </summary>
		private List<SamuraiApp.cWeapon> m_MaterialWeaponList = new List<SamuraiApp.cWeapon>(); // 武器リスト(素材)
		/// <summary>
		/// Taken from the drilling material view. A non-zero Count makes ExecDrillingMaterialSelect
		/// skip CreateItem, and the list feeds the standby and confirmation views.
		/// </summary>
		private List<SamuraiApp.cItem> m_DrillingMaterialList = new List<SamuraiApp.cItem>();// アイテムリスト(採掘素材
		private SamuraiApp.cWeapon m_ResultWeapon = null; // 結果の武器
		/// <summary>
		/// When a terminal phase finds this empty, it supplies a default: HomeMain for Return and
		/// HomeSmith for DrillingDemo. ReEntry always overwrites it with HomeSmith.
		/// </summary>
		private string m_NextScene = string.Empty; // 遷移先シーン名

		/// <summary>
		/// Set when drilling is confirmed. Exec then reloads this scene, and the next Exec opens
		/// directly on DrillingStanby. InitializeStaticComponents clears it afterwards.
		/// </summary>
		private static bool m_DrillingPhase = false; // 採掘直後かどうか
		/// <summary>
		/// Read once in Load from open campaign data. It is forwarded only to
		/// m_Smith.Strengthening.
		/// </summary>
		private bool m_CampaignSuccessUp = false; // キャンペーン 強化成功率UP
		/// <summary>
		/// Also read once in Load. It goes into the material list view's constructor, the cost
		/// check, and the strengthening call.
		/// </summary>
		private bool m_CampaignCostDown = false; // キャンペーン 強化費用DOWN
		/// <summary>
		/// Set when a base-change button leaves a selection screen. It lets ExecBaseSelect reshow
		/// the existing base list instead of rebuilding it, and is cleared on every entry to
		/// ExecBaseSelect.
		/// </summary>
		bool m_isChangeBase = false; // 素体選択に移行したかどうか
		/// <summary>
		/// Set by Exec after a strengthening demo, because weapon stats have changed. It forces
		/// ExecBaseSelect to rebuild its list even on a base change, and ExecBaseSelect clears it
		/// once the rebuild finishes.
		/// </summary>
		bool m_RqUpdateBaseSelect = false; // Update更新フラグ
		/// <summary>
		/// Same role for the composite material list. ExecCompoMaterialsSelect rebuilds while this
		/// is set and then clears it.
		/// </summary>
		bool m_RqUpdateMaterialSelect = false; // Update更新フラグ

		// リソース
		private cAssetBundleBinder m_binder = null;
		/// <summary>
		/// Both binders are only held until every view reports IsInitialize; Exec releases them and
		/// sets them to null.
		/// </summary>
		private cAssetBundleBinder m_binder2 = null;

		// View
		cPrefabControllerHomeUIFacilitySmithCommon m_UICommon = null;
		/// <summary>
		/// Each view below is created in Load and awaited in Exec, so all of them are non-null
		/// whenever any phase coroutine runs.
		/// </summary>
		cPrefabControllerHomeUIFacilitySmith m_UISmith = null;
		cPrefabControllerHomeUIFacilitySmithTop m_UITop = null;
		cPrefabControllerHomeUIFacilitySmithBaseWeaponList m_UIBaseWeaponList = null;
		cPrefabControllerHomeUIFacilitySmithMaterialWeaponList m_UIMaterialWeaponList = null;
		cPrefabControllerHomeUIFacilitySmithStreDialog m_UIStreDialog = null;
		cPrefabControllerHomeUIFacilitySmithEvolMaterials m_UIEvolMaterials = null;
		cPrefabControllerHomeUIFacilitySmithEvolDialog m_UIEvolDialog = null;
		cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog = null;
		cPrefabControllerHomeUIFacilitySmithDrillingStanby m_UIDrillingStanby = null;
		cPrefabControllerHomeUIFacilitySmithDrillingMaterialList m_UIDrillingMaterialList = null;
		cPrefabControllerHomeUIFacilitySmithDrillingDialog m_UIDrillingDialog = null;

		/// <summary>
		/// 静的変数初期化
		/// </summary>
		public static void InitializeStaticComponents()
		{
			// Exec calls this after it has picked the starting phase, so each record steers
			// exactly one entry. m_BackToWeponList is deliberately not reset here.
			m_CompoBaseWeaponRecord = null;
			m_EvolBaseWeaponRecord = null;
			m_tmpWeaponRecord = null;
			m_DrillingPhase = false;
		}

		// プロパティ
		public static SamuraiApp.cWeapon CompoBaseWeaponRecord { get { return m_CompoBaseWeaponRecord; } set { m_CompoBaseWeaponRecord = value; } }
		public static SamuraiApp.cWeapon EvolBaseWeaponRecord { get { return m_EvolBaseWeaponRecord; } set { m_EvolBaseWeaponRecord = value; } }
		public static SamuraiApp.cWeapon tmpWeaponRecord { get { return m_tmpWeaponRecord; } set { m_tmpWeaponRecord = value; } }

		/// <summary>
		/// 情報表示
		/// </summary>
		IEnumerator ExecSmithTop()
		{
			// Entry point of the top menu. It shows the view, runs tutorial No002 and any pending
			// notice, then handles at most one button per frame in the order strengthen, evolve,
			// drill, invest, return, menu, town.
			if (m_UITop.IsShow == false)
			{
				m_UITop.Show(0.0f);
			}
			m_UITop.SetUp();
			m_UICommon.SetTitle(m_Phase);
			m_UICommon.ShowTownButton(true);

			yield return cGameManager.StartCoroutine(SamuraiApp.cPrefabControllerCommonUITutorial.execute(this, SamuraiApp.ePartTutorial.No002));

			if (GameManager.Notice.Check())
			{
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			while (IsDestroy == false)
			{
				if (m_UITop.PressGousei())
				{
					m_Phase = eHomeSmithPhase.CompositeBaseSelect;
					break;
				}
				else if (m_UITop.PressEvol())
				{
					m_Phase = eHomeSmithPhase.EvolutionBaseSelect;
					break;
				}
				else if (m_UITop.PressDrilling())
				{
					m_Phase = eHomeSmithPhase.DrillingStanby;
					// The drilling material list's cells are cleared before drilling starts from
					// the top menu.
					m_UIDrillingMaterialList.ClearCellItem();
					break;
				}
				else if (m_UITop.PressInvest())
				{
					m_Phase = eHomeSmithPhase.Invest;
					break;
				}
				else if (m_UICommon.PressReturn)
				{
					// Return is ignored while the generic menu is open, so closing that menu does
					// not also leave the facility.
					if (GenericUI.IsGenericMenuShow == false)
					{
						m_Phase = eHomeSmithPhase.Return;
						break;
					}
				}
				else if (m_UICommon.PressMenu)
				{
					GenericUI.ShowGenericMenu();
				}
				else if (m_UICommon.PressTown)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
				}

				// Every loop pass also asks the generic menu for a chosen scene. A non-empty name
				// ends the phase as Return with that scene as the destination.
				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
			}

			// 投資へ行く場合はダイアログを出す都合上切らない
			if (m_Phase != eHomeSmithPhase.Invest)
			{
				m_UITop.Hide(0.0f);
				m_UICommon.ShowTownButton(false);

				// The top view is hidden and a 0.05 second pause follows before Exec dispatches
				// the next phase.
				yield return new WaitForSeconds(0.05f);
			}
		}

		/// <summary>
		/// 投資
		/// </summary>
		/// <returns></returns>
		public IEnumerator ExecInvest()
		{
			// The level is captured before investing; the level-up sequence below runs only when
			// m_Smith.Level is higher afterwards.
			int level = m_Smith.Level;

			SoundManager.PlaySE("se009");

			m_UIInvestDialog.Show();
			m_UIInvestDialog.Setup(m_Smith);

			while (IsDestroy == false)
			{
				if (m_UIInvestDialog.PressYes)
				{
					// 投資
					int cost = m_Smith.getNextLevelAmount();
					// Yes passes the next-level amount to m_Smith.invest and waits for it. Both
					// Yes and No return to SmithTop.
					SoundManager.PlayVoice("npc_kaji_shisetsu_0002");
					yield return cGameManager.StartCoroutine(m_Smith.invest(cost));

					m_Phase = eHomeSmithPhase.SmithTop;
					break;
				}
				else if (m_UIInvestDialog.PressNo)
				{
					m_Phase = eHomeSmithPhase.SmithTop;
					break;
				}

				yield return null;
			}

			m_UIInvestDialog.Hide();
			while (m_UIInvestDialog.IsPlaying == true) yield return null;

			// When the level has risen, the dialog is created, the level-up animation plays, the
			// dialog runs for the new level, and then the dialog is destroyed, in that order.
			if (m_Smith.Level > level)
			{
				cPrefabControllerHomeUIFacilityLevelUpDialog dialog = new cPrefabControllerHomeUIFacilityLevelUpDialog(this);
				yield return cGameManager.StartCoroutine(dialog.Create());

				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityLevelUp.LevelUp(this, m_Smith.Level));
				yield return cGameManager.StartCoroutine(dialog.Execute(m_Smith.Level, SamuraiApp.eFacility.Smith));

				dialog.Destroy();
			}
		}

		//----------------------------------------------------------------------------
		// 素体選択
		//----------------------------------------------------------------------------
		IEnumerator ExecBaseSelect()
		{
			// Shared by four phases: CompositeBaseSelect, CompositeBaseChange, EvolutionBaseSelect
			// and EvolutionBaseChange. The phase on entry decides where a tap or Return leads.
			m_UICommon.SetTitle(m_Phase);

			// The existing list is reused only when all three hold: the phase was entered through
			// a base change, items exist, and no rebuild is pending. For example, coming from
			// SmithTop leaves m_isChangeBase false, so the material list is cleared and the base
			// list is rebuilt for this phase.
			bool blockCreateItem = m_isChangeBase && m_UIBaseWeaponList.isCreatedListItem() && !m_RqUpdateBaseSelect;
			if (!blockCreateItem)
			{
				m_UIMaterialWeaponList.ClearCellItem();
				yield return cGameManager.StartCoroutine(m_UIBaseWeaponList.CreateItem(m_Phase));

				yield return null;

				m_UIBaseWeaponList.Show(0.0f);
				m_UIBaseWeaponList.RepositionItem(true);
				m_RqUpdateBaseSelect = false;
			}
			else
			{
				m_UIBaseWeaponList.Show(0.0f);
				m_UIBaseWeaponList.RepositionItem(true);
			}
			// Cleared on each entry, so a later plain entry from the top menu rebuilds the list.
			m_isChangeBase = false;

			m_UIBaseWeaponList.Show(0.0f);

			m_UIBaseWeaponList.StartThumbManager();

			cGameManager gameMng = cGameManager.GetInstance();
			if (gameMng.Notice.Check())
			{
				yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
			}
			while (IsDestroy == false)
			{
				// Tap and hold are sampled every frame. Sort is checked first, so a sort press
				// wins over a tap in the same frame.
				SamuraiApp.cWeapon tapWeapon = m_UIBaseWeaponList.TapItem();
				SamuraiApp.cWeapon holdWeapon = m_UIBaseWeaponList.HoldItem();
				if (m_UIBaseWeaponList.PressSort)
				{
					yield return cGameManager.StartCoroutine(m_UIBaseWeaponList.ChangeSort());
					m_UIBaseWeaponList.RepositionItem(false);
				}
				else if (tapWeapon != null)
				{
					m_BaseWeapon = tapWeapon;
					if (m_Phase == eHomeSmithPhase.CompositeBaseChange || m_Phase == eHomeSmithPhase.EvolutionBaseChange)
					{ 
						// Only base changes record the chosen serial in SerialToSmith. First-time
						// selections leave it as it is.
						cPrefabControllerHomeUIWeaponList.SerialToSmith = m_BaseWeapon.Serial;
					}
					// Both composite phases continue to material select, and both evolution phases
					// continue to evolution standby.
					switch (m_Phase)
					{
						case eHomeSmithPhase.CompositeBaseSelect:
						case eHomeSmithPhase.CompositeBaseChange:
							m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
							break;

						case eHomeSmithPhase.EvolutionBaseSelect:
						case eHomeSmithPhase.EvolutionBaseChange:
							m_Phase = eHomeSmithPhase.EvolutionStandBy;
							break;
					}

					break;
				}
				else if (holdWeapon != null)
				{
					yield return cGameManager.StartCoroutine(ItemInfoPopup.ExecWeaponInfoPopup(this, holdWeapon));
				}
				else if (m_UICommon.PressReturn)
				{
					if (GenericUI.IsGenericMenuShow == false)
					{
						// Return from a base change goes back to the screen that opened it, so
						// that screen keeps its state. Return from a first-time selection goes
						// back to the top menu.
						if( m_Phase == eHomeSmithPhase.CompositeBaseChange )
						{
							m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
							break;
						}
						else if( m_Phase == eHomeSmithPhase.EvolutionBaseChange )
						{
							m_Phase = eHomeSmithPhase.EvolutionStandBy;
							break;
						}
						else
						{
							m_Phase = eHomeSmithPhase.SmithTop;
							break;
						}
					}
				}
				else if (m_UICommon.PressMenu)
				{
					GenericUI.ShowGenericMenu();
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
			}

			// The view is hidden, the hide animation finishes, and then the thumbnail manager is
			// stopped. This happens on every exit, including a tap.
			m_UIBaseWeaponList.Hide(0.0f);

			while (m_UIBaseWeaponList.IsPlaying == true) yield return null;

			yield return cGameManager.StartCoroutine(m_UIBaseWeaponList.FinishThumbManager());

		}

		//----------------------------------------------------------------------------
		// 素材武器選択(強化)
		//----------------------------------------------------------------------------
		IEnumerator ExecCompoMaterialsSelect()
		{
			// When the base weapon is already at LevelMax, the material view is reloaded before
			// anything else.
			if (m_BaseWeapon.Level == m_BaseWeapon.LevelMax)
			{
				m_UIMaterialWeaponList.reload();
			}
			m_UICommon.SetTitle(m_Phase);

			m_MaterialWeaponList = m_UIMaterialWeaponList.GetMaterialList;

			// A list that already holds materials is kept unless m_RqUpdateMaterialSelect asks for
			// a rebuild. This keeps the selection intact when coming back from a refused
			// confirmation or from the cost-shortage dialog.
			bool blockCreateItem = m_MaterialWeaponList.Count > 0 && !m_RqUpdateMaterialSelect;
			if (!blockCreateItem)
			{
				yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.CreateItem(m_BaseWeapon));

				yield return null;

				m_UIMaterialWeaponList.Show(0.0f);
				m_UIMaterialWeaponList.SetUp();
				m_UIMaterialWeaponList.UpdateShow();
				m_UIMaterialWeaponList.RepositionItem(true);
				m_RqUpdateMaterialSelect = false;
			}
			else
			{
				// On reuse with a different base, for example after a base change, the materials
				// are rebuilt for the new base, the selection counts are reset, and the display is
				// refreshed.
				if (m_BaseWeapon != m_UIMaterialWeaponList.BaseWeapon)
				{
					// 素材武器再構成
					yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.ChangeBaseWeapon(m_BaseWeapon));

					// 選択数リセット
					m_UIMaterialWeaponList.SetSelectNumAll();
					// 表示更新
					m_UIMaterialWeaponList.UpdateShow();
				}

				if (m_UIMaterialWeaponList.IsShow == false)
				{
					m_UIMaterialWeaponList.Show();
					m_UIMaterialWeaponList.RepositionItem(true);
					m_UIMaterialWeaponList.ReloadThumb();
				}
			}

			m_UIMaterialWeaponList.ResetButtons();
			m_UIMaterialWeaponList.StartThumbManager();

			while (m_UIMaterialWeaponList.IsPlaying == true) yield return null;


			cGameManager gameMng = cGameManager.GetInstance();
			if (gameMng.Notice.Check())
			{
				yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
			}
			// Taps are unlocked only after the view has finished animating and any notice is done.
			// Decide locks them again while the checks below run.
			m_UIMaterialWeaponList.TapLock = false;
			while (IsDestroy == false)
			{
				SamuraiApp.cWeapon holdwp = m_UIMaterialWeaponList.HoldItem();
				if (m_UIMaterialWeaponList.PressDecide)
				{
					m_UIMaterialWeaponList.TapLock = true;

					// 金が足りない時
					int cost = m_Smith.GetStrengtheningCost(m_BaseWeapon, m_MaterialWeaponList, m_CampaignCostDown);
					int money = gameMng.ParamManager.Player.Money;
					// For example, a cost of 1200 against 1000 money is a shortage. The dialog is
					// shown, and the break keeps the phase unchanged, so Exec reruns this
					// coroutine with the view still shown.
					bool shortage = (cost > money);
					if (shortage)
					{
						GenericUI.ShowCloseDialog(Text.Get("CommonDlgTitleConfirm"), Text.Get("HomeSmithCaution_ShortageMoney"));

						// 部屋を閉じるまで待つ
						while (GenericUI.IsShowDialog) yield return null;

						break;
					}

					// The selection is read again here, because it may have changed since entry.
					m_MaterialWeaponList = m_UIMaterialWeaponList.GetMaterialList;

					bool is_contain_effect = false;
					bool is_contain_rare = false;

					// The scan flags materials that carry an effect and materials of Rare4 or
					// higher. It stops early once both flags are set.
					for (int i = 0; i < m_MaterialWeaponList.Count; i++)
					{
						if (m_MaterialWeaponList[i].Effect != SamuraiApp.eWeaponEffect.None)
						{
							is_contain_effect = true;
						}
						if (m_MaterialWeaponList[i].Rare >= SamuraiApp.eRare.Rare4)
						{
							is_contain_rare = true;
						}
						if (is_contain_effect == true && is_contain_rare == true)
						{
							break;
						}
					}

					// The rare warning comes first. The effect warning is shown only if the rare
					// warning was accepted or was not needed. The last answer decides: for
					// example, rare and effect answered Yes then No leaves isYes false, so the
					// phase stays here.
					bool isYes = false;
					if (is_contain_rare)
					{
						void DlgCallFunc(bool yes) { isYes = yes; }
						GenericUI.ShowYesNoDialog(Text.Get("SmithCautionDlgTitle_Rare"), Text.Get("SmithCautionDlgText_Rare"), DlgCallFunc);

						// 部屋を閉じるまで待つ
						while (GenericUI.IsShowDialog) yield return null;
					}
					if(isYes || !is_contain_rare)
					{
						if (is_contain_effect)
						{
							void DlgCallFunc(bool yes) { isYes = yes; }
							GenericUI.ShowYesNoDialog(Text.Get("SmithCautionDlgTitle_AddEffect"), Text.Get("SmithCautionDlgText_AddEffect"), DlgCallFunc);

							// 部屋を閉じるまで待つ
							while (GenericUI.IsShowDialog) yield return null;
						}
					}
					// Proceeding needs a Yes to the last dialog shown, or no dialog at all.
					if (isYes || (!is_contain_effect && !is_contain_rare) )
					{
						m_Phase = eHomeSmithPhase.CompositeConfirmation;
						break;
					}

					// Any refusal keeps CompositeMaterialsSelect, so Exec re-enters with the
					// selection kept.
					break;
				}
				else if (m_UIMaterialWeaponList.PressBaseChange)
				{
					m_Phase = eHomeSmithPhase.CompositeBaseChange;
					m_isChangeBase = true;
					break;
				}
				else if (m_UICommon.PressReturn)
				{
					if (GenericUI.IsGenericMenuShow == false)
					{
						// A player who arrived from HomeWeaponList with a preselected weapon is
						// sent back there, not to base select.
						if (m_BackToWeponList)
						{
							m_Phase = eHomeSmithPhase.Return;
							m_NextScene = "HomeWeaponList";
							m_BackToWeponList = false;
						}
						else
						{
							m_Phase = eHomeSmithPhase.CompositeBaseSelect;
						}
						break;
					}
				}
				else if (m_UICommon.PressMenu)
				{
					GenericUI.ShowGenericMenu();
				}
				else if (m_UIMaterialWeaponList.PressSort())
				{
					yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.ChangeSort());
					m_UIMaterialWeaponList.RepositionItem(false);
				}
				else if (holdwp != null)
				{
					yield return cGameManager.StartCoroutine(ItemInfoPopup.ExecWeaponInfoPopup(this, holdwp));
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
			}

			// The view stays up for confirmation, because the dialog overlays it, and for a re-run
			// of this same phase. Any other exit hides it and stops the thumbnails.
			if (m_Phase != eHomeSmithPhase.CompositeConfirmation && m_Phase != eHomeSmithPhase.CompositeMaterialsSelect)
			{
				m_UIMaterialWeaponList.Hide(0.0f);
				while (m_UIMaterialWeaponList.IsPlaying == true) yield return null;
				yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.FinishThumbManager());
			}
		}

		//----------------------------------------------------------------------------
		// 進化実行前
		//----------------------------------------------------------------------------
		IEnumerator ExecEvolStandby()
		{
			// SetUp must finish before the view is shown, since it prepares the materials for
			// m_BaseWeapon.
			m_UICommon.SetTitle(m_Phase);
			yield return cGameManager.StartCoroutine(m_UIEvolMaterials.SetUp(m_BaseWeapon));
			m_UIEvolMaterials.Show();
			m_UIEvolMaterials.RepositionItem();

			while (IsDestroy == false)
			{
				if (m_UIEvolMaterials.PressExec())
				{
					// ボタンを押した瞬間
					SoundManager.PlaySE("se009");

					yield return cGameManager.StartCoroutine(m_UIEvolDialog.execute(m_BaseWeapon));
					if (m_UIEvolDialog.DlgResult)
					{
						GenericUI.FadeOut();
						m_UIEvolMaterials.Hide(0.0f);

						while (GenericUI.IsFadePlaying == true && m_UIEvolMaterials.IsPlaying == true) yield return null;

						// This copy marks the next Exec as a return from the demo. It is taken
						// before the evolution changes m_BaseWeapon.
						m_tmpWeaponRecord = new SamuraiApp.cWeapon(m_BaseWeapon);
						yield return cGameManager.StartCoroutine(m_UIEvolMaterials.ReleaseThumb());

						// The pre-change data must be captured before Evolution runs and the
						// post-change data after it. Reversing the order would give the demo
						// identical before and after stats.
						SetUpEvolutionDemoScene_Pre();

						// 処理実行
						yield return cGameManager.StartCoroutine(m_Smith.Evolution(m_BaseWeapon));

						SetUpEvolutionDemoScene_Aft();

						// The post-evolution copy lets Exec find the weapon by serial when the
						// scene is loaded again.
						m_EvolBaseWeaponRecord = new SamuraiApp.cWeapon(m_BaseWeapon);

						// デモへ
						m_Phase = eHomeSmithPhase.EvolutionDemo;
						break;
					}
				}
				else if (m_UIEvolMaterials.PressBaseChange)
				{
					m_Phase = eHomeSmithPhase.EvolutionBaseChange;
					m_isChangeBase = true;
					break;
				}
				else if (m_UICommon.PressReturn)
				{
					if (m_BackToWeponList)
					{
						m_Phase = eHomeSmithPhase.Return;
						m_NextScene = "HomeWeaponList";
						m_BackToWeponList = false;
					}
					else
					{
						m_Phase = eHomeSmithPhase.EvolutionBaseSelect;
					}
					break;
				}
				else if (m_UICommon.PressMenu)
				{
					GenericUI.ShowGenericMenu();
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
			}
			// On EvolutionDemo the view was already faded, hidden and released inside the exec
			// branch, so only other exits clean up here.
			if (m_Phase != eHomeSmithPhase.EvolutionDemo)
			{
				m_UIEvolMaterials.Hide(0.0f);
				while (m_UIEvolMaterials.IsPlaying == true) yield return null;
				yield return cGameManager.StartCoroutine(m_UIEvolMaterials.ReleaseThumb());

			}
		}

		//----------------------------------------------------------------------------
		// 最終確認
		//----------------------------------------------------------------------------
		IEnumerator ExecCompoConfirmation()
		{
			// Overlays the composite material view, which stays shown unless strengthening goes
			// ahead.
			m_UICommon.SetTitle(m_Phase);

			SoundManager.PlaySE("se009");

			m_UIStreDialog.Show();
			m_UIStreDialog.SetUp(m_MaterialWeaponList);
			m_UIStreDialog.RepositionItem();

			// Stays OK unless strengthening ran and the server reported another code.
			Samurai.Network.eApiResponseCode code = Samurai.Network.eApiResponseCode.OK;
			while (IsDestroy == false)
			{
				if (m_UIStreDialog.PressYes)
				{
					// The snapshot, the pre-change demo data, the server call, the post-change
					// demo data and the record must keep this order. Clearing the materials list
					// before SetUpCompositeDemoScene_Pre would size the demo arrays to zero.
					m_tmpWeaponRecord = new SamuraiApp.cWeapon(m_BaseWeapon);
					SetUpCompositeDemoScene_Pre();

					// 処理実行
					yield return cGameManager.StartCoroutine(m_Smith.Strengthening(m_BaseWeapon, m_MaterialWeaponList, m_CampaignSuccessUp, m_CampaignCostDown));
					code = ParamManager.GameServer.ResponseCode;
					// The weapon's new-serial flag is cleared once strengthening has been
					// processed.
					m_BaseWeapon.IsNewSerial = false;

					SetUpCompositeDemoScene_Aft();

					m_CompoBaseWeaponRecord = new SamuraiApp.cWeapon(m_BaseWeapon);

					// デモへ
					m_Phase = eHomeSmithPhase.CompositeDemo;
					m_MaterialWeaponList.Clear();
					break;
				}
				else if (m_UIStreDialog.PressNo)
				{
					m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
					break;
				}

				yield return null;
			}

			// On a demo exit the material view is hidden too, because ExecCompoMaterialsSelect
			// left it up for this dialog. On No it remains for the next pass.
			m_UIStreDialog.Hide(0.0f);

			// 終了しない
			if (m_Phase == eHomeSmithPhase.CompositeDemo)
			{
				m_UIMaterialWeaponList.Hide(0.0f);
				while (m_UIMaterialWeaponList.IsPlaying == true) yield return null;
				yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.FinishThumbManager());
			}

			while (m_UIStreDialog.IsPlaying == true) yield return null;
			yield return cGameManager.StartCoroutine(m_UIStreDialog.ReleaseThumb());

			// A non-OK code overrides CompositeDemo with ReEntry, so the demo is skipped and
			// HomeSmith is reloaded. Text is shown only for the two codes that mean a campaign has
			// ended, with campaign name 018 or 020 inserted into the message.
			if (code != Samurai.Network.eApiResponseCode.OK)
			{
				string title = Text.Get("HomeCampaignFailureTitle");
				string text = Text.Get("HomeCampaignFailureMain");
				if (code == Samurai.Network.eApiResponseCode.CampaignSuccessIsGone)
				{
					GenericUI.ShowOkDialog(title, string.Format(text, Text.Get("HomeCampaignName018")));
				}
				while (GenericUI.IsShowDialog) yield return null;
				if (code == Samurai.Network.eApiResponseCode.CampaignDiscountIsGone)
				{
					GenericUI.ShowOkDialog(title, string.Format(text, Text.Get("HomeCampaignName020")));
				}
				while (GenericUI.IsShowDialog) yield return null;
				m_Phase = eHomeSmithPhase.ReEntry;
			}
		}

		/// <summary>
		/// 採掘実行前
		/// </summary>
		IEnumerator ExecDrillingStanby()
		{

			// The standby view is shown only if hidden, because it is left up while the
			// confirmation dialog runs. Its items come from whatever the drilling material view
			// currently holds.
			m_UICommon.SetTitle(m_Phase);


			if (m_UIDrillingStanby.IsShow == false)
			{
				m_UIDrillingStanby.Show(0.0f);
			}
			m_DrillingMaterialList = m_UIDrillingMaterialList.GetMaterialList;

			m_UIDrillingStanby.SetUp( m_DrillingMaterialList);
			m_UIDrillingStanby.RepositionItem();

			while (IsDestroy == false)
			{
				SamuraiApp.cItem hold_item = m_UIDrillingStanby.HoldItem();
				if (m_UIDrillingStanby.PressSelect())
				{
					m_Phase = eHomeSmithPhase.DrillingMaterialSelect;
					break;
				}
				else if (m_UIDrillingStanby.PressExec())
				{
					
					// Exec with any material of Rare4 or higher asks for confirmation first. A No
					// leaves the loop running, so the player stays on this screen.
					bool is_contain_rare = false;

					 bool isYes = false;
					for (int i = 0; i < m_DrillingMaterialList.Count; i++)
					{
						if (m_DrillingMaterialList[i].Rare >= SamuraiApp.eRare.Rare4)
						{
							is_contain_rare = true;
							break;
						}
						
					}
					if (is_contain_rare)
					{
						void DlgCallFunc(bool yes) { isYes = yes; }
					GenericUI.ShowYesNoDialog(Text.Get("SmithDrillingCautionDlgTitle_Rare"), Text.Get("SmithDrillingCautionDlgText_Rare"), DlgCallFunc);

						// 部屋を閉じるまで待つ
						while (GenericUI.IsShowDialog) yield return null;
					}
					if (isYes || !is_contain_rare )
					{
						m_Phase = eHomeSmithPhase.DrillingConfirmation;
						break;
					}
				}
				else if (m_UICommon.PressReturn)
				{
					if (GenericUI.IsGenericMenuShow == false)
					{
						m_Phase = eHomeSmithPhase.SmithTop;
						m_UIMaterialWeaponList.ClearCellItem();
						break;
					}
				}
				else if (m_UICommon.PressMenu)
				{
					GenericUI.ShowGenericMenu();
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
			}
			// The view is kept for confirmation, which overlays it. Every other exit hides it and
			// releases its thumbnails.
			if (m_Phase != eHomeSmithPhase.DrillingConfirmation)
			{
				m_UIDrillingStanby.Hide();
				while (m_UIDrillingStanby.IsPlaying == true) yield return null;
				yield return cGameManager.StartCoroutine(m_UIDrillingStanby.ReleaseThumb());
			}
		}

		/// <summary>
		/// 素材武器選択(採掘)
		/// </summary>
		IEnumerator ExecDrillingMaterialSelect()
		{
			m_UICommon.SetTitle(m_Phase);

			// The drilling list is built only while nothing is selected, so returning from standby
			// keeps earlier choices.
			bool blockCreateItem = m_DrillingMaterialList.Count > 0;
			if (!blockCreateItem)
			{
				yield return cGameManager.StartCoroutine(m_UIDrillingMaterialList.CreateItem());

				yield return null;


				m_UIDrillingMaterialList.Show();
				m_UIDrillingMaterialList.SetUp();
				m_UIDrillingMaterialList.UpdateShow();
				m_UIDrillingMaterialList.RepositionItem();
			}

			m_UIDrillingMaterialList.ResetButtons();

			m_UIDrillingMaterialList.Show();
			m_UIDrillingMaterialList.StartThumbManager();



			while (IsDestroy == false)
			{
				SamuraiApp.cItem hold_item = m_UIDrillingMaterialList.HoldItem();
				// Decide and Return are handled the same way: both go back to standby with the
				// current selection, so Return does not discard choices.
				if (m_UIDrillingMaterialList.PressDecide || m_UICommon.PressReturn)
				{
					m_Phase = eHomeSmithPhase.DrillingStanby;
					m_DrillingMaterialList = m_UIDrillingMaterialList.GetMaterialList;
					break;
				}
				else if (m_UICommon.PressMenu)
				{
					GenericUI.ShowGenericMenu();
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
			}

			m_UIDrillingMaterialList.Hide(0.0f);
			while (m_UIDrillingMaterialList.IsPlaying == true) yield return null;
			yield return cGameManager.StartCoroutine(m_UIDrillingMaterialList.FinishThumbManager());
		}


		/// <summary>
		/// 最終確認
		/// </summary>
		IEnumerator ExecDrillingConfimation()
		{
			// The confirmation only chooses the next phase. Yes leads to DrillingDemo, which ends
			// the scene and reloads HomeSmith; No goes back to standby.
			m_UICommon.SetTitle(m_Phase);

			SoundManager.PlaySE("se009");

			m_UIDrillingDialog.Show();
			m_UIDrillingDialog.SetUp(m_DrillingMaterialList);
			m_UIDrillingDialog.RepositionItem();


			while (IsDestroy == false)
			{
				if (m_UIDrillingDialog.PressYes)
				{
					// This static flag makes the reloaded scene's Exec open on DrillingStanby.
					m_DrillingPhase = true;
					m_Phase = eHomeSmithPhase.DrillingDemo;
					break;
				}
				else if (m_UIDrillingDialog.PressNo)
				{
					m_Phase = eHomeSmithPhase.DrillingStanby;
					break;
				}

				yield return null;
			}
			// Only when drilling goes ahead are the material list's thumbnails stopped here.
			if (m_Phase == eHomeSmithPhase.DrillingDemo)
			{ 
				yield return cGameManager.StartCoroutine(m_UIDrillingMaterialList.FinishThumbManager());
			}

			m_UIDrillingDialog.Hide();
			while (m_UIDrillingDialog.IsPlaying == true) yield return null;
			yield return cGameManager.StartCoroutine(m_UIDrillingDialog.ReleaseThumb());



		}


		/// <summary>
		/// 事前データ(変更前)取得
		/// </summary>
		void SetUpCompositeDemoScene_Pre()
		{
			// Fills the demo pool with the state before strengthening. The two arrays are sized to
			// the material count and filled slot by slot, so index i holds material i's ID and the
			// player's weapon with that serial.
			SamuraiApp.cPlayer playData = GameManager.ParamManager.Player;

			GalnovoDemoDataPool.WeaponPowerup_Materials = new SamuraiApp.eWeapon[m_MaterialWeaponList.Count];
			GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials = new SamuraiApp.cWeapon[m_MaterialWeaponList.Count];

			// Each slot is first reset to None and null, then overwritten by the loop below.
			for (int i = 0; i < GalnovoDemoDataPool.WeaponPowerup_Materials.Length; i++)
			{
				GalnovoDemoDataPool.WeaponPowerup_Materials[i] = SamuraiApp.eWeapon.None;
				GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials[i] = null;
			}

			// 事前データ
			for (int i = 0; i < m_MaterialWeaponList.Count; i++)
			{
				GalnovoDemoDataPool.WeaponPowerup_Materials[i] = m_MaterialWeaponList[i].ID;
				GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials[i] = playData.findWeapon(m_MaterialWeaponList[i].Serial);
			}

			// The base weapon is copied before m_Smith.Strengthening changes it.
			GalnovoDemoDataPool.WeaponPowerup_PreParam = new SamuraiApp.cWeapon(m_BaseWeapon);
		}
		/// <summary>
		/// 事後データ(変更後)取得
		/// </summary>
		void SetUpCompositeDemoScene_Aft()
		{
			// Stores the post-strengthening copy and the server's skill result. Every field is
			// written on both branches, so no value from an earlier run carries over.
			GalnovoDemoDataPool.WeaponPowerup_NewParam = new SamuraiApp.cWeapon(m_BaseWeapon);

			// API で付与されたスキルの情報をここで取得する
			bool isGreatSuccess = false;
			uint[] skillArray = ParamManager.GameServer.KunoichiSkill;
			// Null or empty means no great success. Otherwise only the first element is checked:
			// for example, [0] means a normal result and [5] means a great success.
			if (skillArray != null && skillArray.Length > 0)
			{
				isGreatSuccess = skillArray[0] != 0;
			}

			if (isGreatSuccess)
			{
				GalnovoDemoDataPool.WeaponPowerup_GreatSuccess = true;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiIDArray = skillArray;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID = SamuraiApp.eKunoichiSkill.No003;
			}
			else
			{
				GalnovoDemoDataPool.WeaponPowerup_GreatSuccess = false;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiIDArray = null;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID = SamuraiApp.eKunoichiSkill.None;
			}
		}
		/// <summary>
		/// 進化事前データ(変更前)取得
		/// </summary>
		void SetUpEvolutionDemoScene_Pre()
		{
			// Six progress material slots, filled with getProgressItem(0) through
			// getProgressItem(5) of the base weapon's data.
			GalnovoDemoDataPool.WeaponProgress_Materials = new SamuraiApp.eWeaponProgressItem[6];

			for (int i = 0; i < GalnovoDemoDataPool.WeaponProgress_Materials.Length; i++)
			{
				GalnovoDemoDataPool.WeaponProgress_Materials[i] = m_BaseWeapon.Data.getProgressItem(i);
			}

			GalnovoDemoDataPool.WeaponProgress_PreParam = new SamuraiApp.cWeapon(m_BaseWeapon);
		}
		/// <summary>
		/// 進化事後データ(変更後)取得
		/// </summary>
		void SetUpEvolutionDemoScene_Aft()
		{
			// Captured after m_Smith.Evolution completes, so it holds the evolved stats.
			GalnovoDemoDataPool.WeaponProgress_NewParam = new SamuraiApp.cWeapon(m_BaseWeapon);
		}

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			// The base update is skipped every frame until ExecWait becomes true.
			if (ExecWait == false) return;

			base.Update();
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public override IEnumerator Load()
		{
			// The loading indicator stays up from here until every view's Create coroutine has
			// finished.
			GenericUI.ShowLoading(true);

			while (LoadWait == false) yield return null;

			// キャンペーン
			m_CampaignSuccessUp = ParamManager.ManagementData.getOpenCampaignData(SamuraiApp.eCampaignType.No011) != null;
			// A campaign counts as active when open campaign data exists for its type.
			m_CampaignCostDown = ParamManager.ManagementData.getOpenCampaignData(SamuraiApp.eCampaignType.No013) != null;

			// リソース
			m_binder = ResourceManager.LoadBinder("UI/Home", new string[]
			{
				"UIFacilitySmithCommon",
				"UIFacilitySmith",
				"UIFacilitySmithTop",
				"UISmithChara",
				"UIFacilitySmithBaseWeaponList",
				"UIFacilitySmithMaterialWeaponList",
				"UIFacilitySmithWeaponStatus",
				"UIFacilitySmithStreDialog",
				"UIFacilitySmithEvolMaterials",
				"UIFacilitySmithEvolDialog",
				"UIFacilitySmithDrillingStanby",
				"UIFacilitySmithDrillingMaterialList",
				"UIFacilitySmithDrillingDialog",
				"UIWeaponEffectDetailPopup",
				"UITownInvestDlg",
			});
			// Both binders must finish loading before any view is created from them.
			m_binder2 = ResourceManager.LoadBinder("UI/Common", new string[] { "ItemThumb" });

			while (m_binder.IsLoading) yield return null;
			while (m_binder2.IsLoading) yield return null;

			// View生成
			ArrayList corList = new ArrayList();
			m_UICommon = new cPrefabControllerHomeUIFacilitySmithCommon(this);
			// Each Create coroutine is pooled instead of awaited, so the views build together;
			// cCoroutine.Run is polled until all of them finish.
			cCoroutine.Pool(m_UICommon.Create(), corList);
			m_UISmith = new cPrefabControllerHomeUIFacilitySmith(this);
			cCoroutine.Pool(m_UISmith.Create(), corList);
			m_UITop = new cPrefabControllerHomeUIFacilitySmithTop(this);
			cCoroutine.Pool(m_UITop.Create(), corList);
			m_UIBaseWeaponList = new cPrefabControllerHomeUIFacilitySmithBaseWeaponList(this);
			cCoroutine.Pool(m_UIBaseWeaponList.Create(), corList);
			// The material view gets the cost-down flag at construction, ahead of any cost shown
			// to the player.
			m_UIMaterialWeaponList = new cPrefabControllerHomeUIFacilitySmithMaterialWeaponList(this, m_CampaignCostDown);
			cCoroutine.Pool(m_UIMaterialWeaponList.Create(), corList);
			m_UIStreDialog = new cPrefabControllerHomeUIFacilitySmithStreDialog(this);
			cCoroutine.Pool(m_UIStreDialog.Create(), corList);
			m_UIEvolMaterials = new cPrefabControllerHomeUIFacilitySmithEvolMaterials(this);
			cCoroutine.Pool(m_UIEvolMaterials.Create(), corList);
			m_UIEvolDialog = new cPrefabControllerHomeUIFacilitySmithEvolDialog(this);
			cCoroutine.Pool(m_UIEvolDialog.Create(), corList);
			m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			cCoroutine.Pool(m_UIInvestDialog.Create(), corList);
			m_UIDrillingStanby = new cPrefabControllerHomeUIFacilitySmithDrillingStanby(this);
			cCoroutine.Pool(m_UIDrillingStanby.Create(), corList);
			m_UIDrillingMaterialList = new cPrefabControllerHomeUIFacilitySmithDrillingMaterialList(this);
			cCoroutine.Pool(m_UIDrillingMaterialList.Create(), corList);
			m_UIDrillingDialog = new cPrefabControllerHomeUIFacilitySmithDrillingDialog(this);
			cCoroutine.Pool(m_UIDrillingDialog.Create(), corList);

			while (cCoroutine.Run(corList)) yield return null;

			// LoadEnd is reached only after the binders and all view creations are complete.
			GenericUI.ShowLoading(false);
			LoadEnd();
		}

		/// <summary>
		/// 再読み込み
		/// </summary>
		public override IEnumerator Reload()
		{
			// Refreshes the material view only; all other views and their state are left as they
			// are.
			m_UIMaterialWeaponList.reload();
			LoadEnd();
			yield break;
		}

		/// <summary>
		/// 時報ボイス取得
		/// </summary>
		string GetTimeSignalVoice()
		{
			// Chooses a greeting by server hour: 7 to 11, 12 to 18, 19 to 23, and otherwise 0 to
			// 6. For example, hour 6 falls through to the last voice.
			cGameManager gameMng = cGameManager.GetInstance();
			Samurai.Network.cGameServer server = gameMng.ParamManager.GameServer;
			SamuraiApp.cTime now = server.Time;

			if (now.Hour >= 7 && now.Hour < 12)
			{
				return "npc_kaji_time_0001_R";
			}
			else if (now.Hour >= 12 && now.Hour < 19)
			{
				return "npc_kaji_time_0004_R";
			}
			else if (now.Hour >= 19 && now.Hour < 24)
			{
				return "npc_kaji_time_0007_R";
			}
			return "npc_kaji_time_0010_R";
		}

		/// <summary>
		/// 入店時ボイス
		/// </summary>
		void PlayTimeSignalVoice(string prev)
		{
			// No entry voice plays when returning from a demo scene or from HomeWeaponList.
			if (prev == "CommonDemoMain") return;
			if (prev == "HomeWeaponList") return;

			string voice = GetTimeSignalVoice();
			SoundManager.PlayVoice(voice);
		}

		/// <summary>
		/// 退店時ボイス
		/// </summary>
		void PlayTimeSignalVoiceOut(string next, string prev)
		{
			// No exit voice plays after arriving from HomeWeaponList, or when a demo return heads
			// back to HomeWeaponList.
			if (prev == "HomeWeaponList") return;
			if (prev == "CommonDemoMain" && next == "HomeWeaponList") return;

			Samurai.Sound.cMbCriAtomSource source = SoundManager.PlayVoice("npc_kaji_taiten_0001_R");
			if (source != null)
			{
				// acrossScene(650) is called only when PlayVoice returned a source.
				source.acrossScene(650);
			}
		}

		/// <summary>
		/// 実行
		/// </summary>
		public override IEnumerator Exec()
		{
			// BGM is started here unless the previous scene was CommonDemoMain.
			string prev = SceneManager.PreviousSceneName;
			if (prev != "CommonDemoMain")
			{
				yield return cGameManager.StartCoroutine(playBGM());
			}

			while (ExecWait == false) yield return null;

			// View初期化待ち
			while (m_UICommon.IsInitialize == false) yield return null;
			while (m_UISmith.IsInitialize == false) yield return null;
			while (m_UITop.IsInitialize == false) yield return null;
			while (m_UIBaseWeaponList.IsInitialize == false) yield return null;
			while (m_UIMaterialWeaponList.IsInitialize == false) yield return null;
			while (m_UIStreDialog.IsInitialize == false) yield return null;
			while (m_UIEvolMaterials.IsInitialize == false) yield return null;
			while (m_UIEvolDialog.IsInitialize == false) yield return null;
			while (m_UIInvestDialog.IsInitialize == false) yield return null;
			while (m_UIDrillingStanby.IsInitialize == false) yield return null;
			while (m_UIDrillingMaterialList.IsInitialize == false) yield return null;
			while (m_UIDrillingDialog.IsInitialize == false) yield return null;

			// Shown only after every view has reported IsInitialize, which requires Load to have
			// finished.
			m_UICommon.Show(0.0f);
			m_UISmith.Show(0.0f);

			m_Smith = GameManager.ParamManager.Smith;
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			// The binders are released only after this point, because every view had to finish
			// initializing from them first.
			m_WeaponList = pm.Player.WeaponList;

			// リソース解放
			if (m_binder != null)
			{
				m_binder.Release();
				m_binder = null;
			}
			if (m_binder2 != null)
			{
				m_binder2.Release();
				m_binder2 = null;
			}

			while (IsFirstShowWait()) yield return null;

			// Default start. The static records then override it: a set record with a snapshot
			// means a return from the demo, a set record without a snapshot means an entry with a
			// preselected weapon, and the drilling flag means a return from drilling.
			m_Phase = eHomeSmithPhase.SmithTop;
			if (m_CompoBaseWeaponRecord != null)
			{
				if (m_tmpWeaponRecord != null)
				{
					// 強化デモから戻ってきた
					m_BaseWeapon = m_WeaponList.Find(x => x.Serial == m_CompoBaseWeaponRecord.Serial);
					// Returning from the demo with m_BackToWeponList set leaves at once for
					// HomeWeaponList, and no fade-in is shown.
					if (m_BackToWeponList)
					{
						m_Phase = eHomeSmithPhase.Return;
						m_NextScene = "HomeWeaponList";
						m_BackToWeponList = false;
					}
					else
					{
						// Both lists are rebuilt because strengthening changed the weapon data. A
						// weapon that has reached max level goes back to base select, since it
						// cannot be strengthened further.
						m_RqUpdateBaseSelect = true;
						m_RqUpdateMaterialSelect = true;
						if (m_BaseWeapon.CheckLevelMax())
						{
							m_Phase = eHomeSmithPhase.CompositeBaseSelect;
						}
						else
						{
							m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
						}
					}
				}
				else
				{
					// The flag is raised only for a preselected weapon arriving from
					// HomeWeaponList. Returns then lead back there.
					if (SceneManager.PreviousSceneName == "HomeWeaponList")
					{
						m_BackToWeponList = true;
					}
					m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
					m_BaseWeapon = m_WeaponList.Find(x => x.Serial == m_CompoBaseWeaponRecord.Serial);
				}
			}
			else if (m_EvolBaseWeaponRecord != null)
			{
				if (m_tmpWeaponRecord != null)
				{
					// 進化デモから戻ってきた
					m_BaseWeapon = m_WeaponList.Find(x => x.Serial == m_EvolBaseWeaponRecord.Serial);
					if (m_BackToWeponList)
					{
						m_Phase = eHomeSmithPhase.Return;
						m_NextScene = "HomeWeaponList";
						m_BackToWeponList = false;
					}
					else if (m_BaseWeapon.Data.ProgressWeapon == SamuraiApp.eWeapon.None)
					{
						// A weapon with no further progress weapon cannot evolve again, so base
						// select opens instead of standby.
						m_Phase = eHomeSmithPhase.EvolutionBaseSelect;
					}
					else
					{
						m_Phase = eHomeSmithPhase.EvolutionStandBy;
					}
				}
				else
				{
					if (SceneManager.PreviousSceneName == "HomeWeaponList")
					{
						m_BackToWeponList = true;
					}
					m_Phase = eHomeSmithPhase.EvolutionStandBy;
					m_BaseWeapon = m_WeaponList.Find(x => x.Serial == m_EvolBaseWeaponRecord.Serial);
				}
			}
			else if (m_DrillingPhase)
			{
				m_Phase = eHomeSmithPhase.DrillingStanby;
			}

			// Return skips the fade-in, because the scene is about to leave.
			if (m_Phase != eHomeSmithPhase.Return)
			{
				GenericUI.FadeIn();
			}

			m_UICommon.ShowTownButton(false);
			PlayTimeSignalVoice(prev);
			// The records have been read by now, so clearing them keeps the choice above from
			// repeating on a later entry.
			InitializeStaticComponents();

			// The loop runs phase coroutines one after another. DrillingDemo, Return and ReEntry
			// set end, and the two demo phases leave Exec through yield break.
			bool end = false;
			while (IsDestroy == false)
			{
				switch (m_Phase)
				{
					case eHomeSmithPhase.SmithTop:
						yield return cGameManager.StartCoroutine(ExecSmithTop());
						break;

					case eHomeSmithPhase.Invest:
						yield return cGameManager.StartCoroutine(ExecInvest());
						break;

					case eHomeSmithPhase.CompositeBaseSelect:
					case eHomeSmithPhase.CompositeBaseChange:
					case eHomeSmithPhase.EvolutionBaseSelect:
					case eHomeSmithPhase.EvolutionBaseChange:
						yield return cGameManager.StartCoroutine(ExecBaseSelect());
						break;

					case eHomeSmithPhase.CompositeMaterialsSelect:
						yield return cGameManager.StartCoroutine(ExecCompoMaterialsSelect());
						break;

					case eHomeSmithPhase.CompositeConfirmation:
						yield return cGameManager.StartCoroutine(ExecCompoConfirmation());
						break;

					case eHomeSmithPhase.CompositeDemo:
						// Evolution needs no fade here, because ExecEvolStandby faded out before
						// evolving.
						GenericUI.FadeOut();
						while (GenericUI.IsFadePlaying) yield return null;
						// Both demo launches pass HomeSmith as the return scene. The yield break
						// skips the exit sequence below, including StopBGM.
						SceneManager.NextDemoScene("weapon", "weapon_strength", "HomeSmith", true, new string[0]);
						yield break;

					case eHomeSmithPhase.EvolutionStandBy:
						yield return cGameManager.StartCoroutine(ExecEvolStandby());
						break;

					case eHomeSmithPhase.EvolutionDemo:
						SceneManager.NextDemoScene("weapon_evolution", "weapon_evolution", "HomeSmith", true, new string[0]);
						yield break;

					case eHomeSmithPhase.DrillingStanby:
						yield return cGameManager.StartCoroutine(ExecDrillingStanby());
						break;

					case eHomeSmithPhase.DrillingMaterialSelect:
						yield return cGameManager.StartCoroutine(ExecDrillingMaterialSelect());
						break;

					case eHomeSmithPhase.DrillingConfirmation:
						yield return cGameManager.StartCoroutine(ExecDrillingConfimation());
						break;

					case eHomeSmithPhase.DrillingDemo:
						// Drilling reloads HomeSmith unless a destination was already set.
						if (m_NextScene == string.Empty)
						{
							m_NextScene = "HomeSmith";
						}
						end = true;
						break;

					case eHomeSmithPhase.Return:
						if (m_NextScene == string.Empty)
						{
							m_NextScene = "HomeMain";
						}
						end = true;
						break;

					// A forced reload, used after a campaign failure, so that campaign-dependent
					// state is read again in Load.
					case eHomeSmithPhase.ReEntry:
						m_NextScene = "HomeSmith";
						end = true;
						break;
				}

				if (end)
				{
					// The flag is cleared before leaving, so a later plain entry does not route
					// back to HomeWeaponList.
					m_BackToWeponList = false;
					break;
				}

				yield return null;
			}

			// The exit sequence plays the exit voice, fades out if not yet faded, hides every
			// view, releases the base thumbnail atlas, stops BGM, and only then changes scene.
			PlayTimeSignalVoiceOut(m_NextScene, prev);

			if (GenericUI.IsFadeShow() == false)
			{
				GenericUI.FadeOut();
				while (GenericUI.IsFadePlaying) yield return null;
			}

			m_UICommon.Hide(0.0f);
			m_UISmith.Hide(0.0f);
			m_UITop.Hide(0.0f);
			m_UIBaseWeaponList.Hide(0.0f);
			m_UIMaterialWeaponList.Hide(0.0f);
			m_UIStreDialog.Hide(0.0f);
			m_UIEvolMaterials.Hide(0.0f);
			m_UIEvolDialog.Hide(0.0f);
			m_UIInvestDialog.Hide(0.0f);
			m_UIDrillingStanby.Hide(0.0f);
			m_UIDrillingMaterialList.Hide(0.0f);
			m_UIDrillingDialog.Hide(0.0f);

			yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.ReleaseBaseThumbAtlas());
			yield return cGameManager.StartCoroutine(StopBGM());

			while (IsLastHideWait()) yield return null;

			SceneManager.NextScene(m_NextScene);
		}

		/// <summary>
		/// Returning false makes the first-show wait in Exec pass at once.
		/// </summary>
		protected override bool IsFirstShowWait()
		{
			return false;
		}

		/// <summary>
		/// Returning false makes the last-hide wait in Exec pass at once.
		/// </summary>
		protected override bool IsLastHideWait()
		{
			return false;
		}

		/// <summary>
		/// BGM再生
		/// </summary>
		IEnumerator playBGM()
		{
			// The cue sheet must finish loading before PlayBGM is called.
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0011", false));
			SoundManager.PlayBGM("BGM_0011", true, string.Empty, string.Empty);
		}

		/// <summary>
		/// BGM停止
		/// </summary>
		IEnumerator StopBGM()
		{
			// Stops the BGM first and then releases its cue sheet, the reverse of the order in
			// playBGM.
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0011");
			yield break;
		}
	}
}
