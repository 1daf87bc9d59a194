/*
 * Shows a weapon's detail panel and, through a subclass, an animated experience gain after battle.
 * Create loads the prefab, builds the effect popup and eight parameter item slots, then applies
 * simple mode. Awake looks up named controls and, based on the display mode, picks which level
 * labels show and where the info block sits. SetStatus fills every label, the gauge, the parameter
 * grid, rarity and equip restriction from one weapon, and Update polls the favorite and effect
 * buttons each frame. SetStatusOld stores a copy of the earlier weapon, and ShowStatusChange
 * compares the current weapon against it to highlight increases.
 */
using System.Linq;
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using Samurai.App.UICommon;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIWeaponDetailStatus : aPrefabController
	{
        private const int WeaponStarMax = 7;
		/// <summary>
		/// Number of parameter slots. SetStatus builds twelve stat entries but fills only the first
		/// eight nonzero ones, so any further nonzero stats are not shown.
		/// </summary>
		private const int ParameterDispMax = 8;

		/// <summary>
		/// 名前など.
		/// </summary>
        private cMbUIControlIndexer m_Indexer = null;

		/// <summary>
		/// 矢印のあれ.
		/// </summary>
		private bool m_PressArrow = false;
		
		private cMbUIControlButton m_Favo = null;
		/// <summary>
		/// True only on frames where Update saw the favorite button in Release; PressFavo exposes
		/// it.
		/// </summary>
		private bool m_PressFavo = false;
		private GameObject m_FavoIcon = null;
		private cMbUIControlButton m_Effect = null;
		private bool m_PressEffect = false;
		private cMbUIParallelogramSprite m_ExpGauge = null;
		/// <summary>
		/// Weapon last passed to SetStatus. Update uses it for the effect popup, and
		/// ShowStatusChange treats it as the new state.
		/// </summary>
		protected cWeapon m_Weapon = null;
		/// <summary>
		/// Earlier weapon stored by SetStatusOld; ShowStatusChange does nothing while it is null.
		/// </summary>
		protected cWeapon m_WeaponOld = null;
		private GameObject m_DrillEffect = null;
		
		/// <summary>
		/// Parent of the parameter item objects; it is repositioned after the slots are filled.
		/// </summary>
		private UIGrid m_ParaGrid;

		private cMbUICommonRarity m_Rarity;
		
		private cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup = null;
		private cPrefabControllerCommonUIParameterItem[] m_ParameterItems = null;
		
		private GameObject m_DirCatalog;
		private GameObject m_DirOther;
		private GameObject m_InfoObj;
		private GameObject m_LevelObjOther;
		private GameObject m_LevelObjCatalog;

		/// <summary>
		/// Catalog shows only the LvCatalog label, while any other value shows Lv together with
		/// MaxLv.
		/// </summary>
		public enum DispMode : int
		{
			Catalog = 0,
			Other = 1,
		}
		/// <summary>
		/// Defaults to Catalog, but Create overwrites it with its own argument, which defaults to
		/// Other.
		/// </summary>
		private DispMode m_Mode = DispMode.Catalog;
		
		public cPrefabControllerHomeUIWeaponDetailStatus(aSceneController parentScene) : base(parentScene)
		{
		}

		private bool m_SimpleMode = false;
		/// <summary>
		/// Setting it reapplies the Favo object's visibility at once; Create assigns the field
		/// directly and calls ApplyMode once at the end.
		/// </summary>
		public bool SimpleMode
		{
			get { return m_SimpleMode; }
			set
			{
				m_SimpleMode = value;
				ApplyMode();
			}
		}
		
		/// <summary>
		/// Write-only. It only raises the popup's close flag; the popup hides itself in its own
		/// Update if it is showing.
		/// </summary>
		public bool CloseRequestEffectPopup
		{
			set 
			{
				if (m_EffectPopup != null)
				{
					m_EffectPopup.CloseRequest = true;
				}
			}
		}
		
		/// <summary>
		/// Must finish as a coroutine before the panel is used. m_Mode is assigned before the
		/// prefab is instantiated because Awake reads it to choose the level objects and the info
		/// parent.
		/// </summary>
		public IEnumerator Create(bool Simple = false, DispMode mode = DispMode.Other)
		{
			this.m_Mode = mode;
			
			var rm = this.ParentScene.ResourceManager;
			var ab = rm.Load("UI/Home/UIWeaponDetailStatus", false);
			
			while ( ab.IsLoading )
			{
				yield return null;
			}
		
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

			ab.Unload(false);

			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup(this.ParentScene);
			yield return cGameManager.StartCoroutine(m_EffectPopup.Create(eLayer.UI));
			// Centers the popup on x and y and keeps its own z depth.
			m_EffectPopup.Object.transform.localPosition = new UnityEngine.Vector3(0, 0, m_EffectPopup.Object.transform.localPosition.z);
			
			// 表示アイテム生成.
			m_ParameterItems = new cPrefabControllerCommonUIParameterItem[ParameterDispMax];
            // Collects the Create coroutine of each item so all eight load together; the loop
            // below yields each frame while cCoroutine.Run reports work left.
            var col = new System.Collections.ArrayList();
			for ( int i = 0; i < m_ParameterItems.Length; ++i )
			{
				m_ParameterItems[i] = new cPrefabControllerCommonUIParameterItem(this.ParentScene);
				var item = m_ParameterItems[i];
                cCoroutine.Pool(item.Create(), col);
			}

            while (cCoroutine.Run(col))
            {
				yield return null;
			}
			
			// The field is written instead of the property so that ApplyMode runs only once, after
			// all controls exist.
			m_SimpleMode = Simple;
			
			ApplyMode();
		}
		
		/// <summary>
		/// Destroys the owned popup. The null check covers a Create that never got as far as
		/// building it.
		/// </summary>
		public override void OnDestroy()
		{
			if (m_EffectPopup == null)
			{
				return;
			}
			m_EffectPopup.Destroy(true);
			m_EffectPopup = null;
		}
		
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_Favo = m_Indexer.getComponent<cMbUIControlButton>("FavoBtn");
			m_FavoIcon = m_Indexer.getGameObject("Favo");
			
			m_Effect = m_Indexer.getComponent<cMbUIControlButton>("EffectBtn");

			m_ExpGauge = m_Indexer.getComponent<cMbUIParallelogramSprite>("ExpGauge");
			m_ParaGrid = m_Indexer.getComponent<UIGrid>("ParaGrid");
			m_Rarity = m_Indexer.getComponent<cMbUICommonRarity>("Rarity");
			m_DrillEffect = m_Indexer.getGameObject("DrillEffect");

			m_DirCatalog = m_Indexer.getGameObject("DirCatalog");
			m_DirOther = m_Indexer.getGameObject("DirOther");
			
			m_InfoObj = m_Indexer.getGameObject("InfoObj");
			
			m_LevelObjOther = m_Indexer.getGameObject("LevelOther");
			m_LevelObjCatalog = m_Indexer.getGameObject("LevelCatalog");
			
			// Levelの出し分け.
			CSTransform.SetSafeActive(m_LevelObjOther, (m_Mode != DispMode.Catalog));
			CSTransform.SetSafeActive(m_LevelObjCatalog, (m_Mode == DispMode.Catalog));
			
			switch(m_Mode)
			{
			case DispMode.Catalog:
				CSTransform.SetParentAndResetTransform(m_InfoObj, m_DirCatalog);
				break;
				
			case DispMode.Other:
				CSTransform.SetParentAndResetTransform(m_InfoObj, m_DirOther);
				break;
				
			// Any unexpected mode value is treated like Other.
			default:
				CSTransform.SetParentAndResetTransform(m_InfoObj, m_DirOther);
				break;
			}
			
			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// Does nothing until initialized or while IsPlaying is true. Both press flags are
		/// recomputed every frame, so each is true for a single polled frame.
		/// </summary>
		public override void Update()
		{
			if ( this.IsInitialize == false )
			{
				return;
			}
			
			if ( this.IsPlaying == true )
			{
				return;
			}
			
			m_PressFavo = false;
			if (m_Favo.State == eBtnState.Release)
			{
				m_PressFavo = true;
			}
			
			m_PressEffect = false;
			m_PressEffect = CheckPressEffect(m_Effect, m_Weapon);
			
			// The popup is filled and shown only when it is not already showing, so repeated
			// presses do not reopen it.
			if (m_PressEffect && m_EffectPopup.IsShow == false)
			{
				m_EffectPopup.SetEffect(m_Weapon);
			}
		}
		
		/// <summary>
		/// Returns true only when a weapon is set, its effect is not NONE, and the button reports
		/// Release.
		/// </summary>
		private bool CheckPressEffect(cMbUIControlButton button, cWeapon weapon)
		{
			if (weapon == null)
			{
				return false;
			}
			
			if (weapon.Effect == eWeaponEffect.NONE)
			{
				return false;
			}
			
			// 押したかどうか.
			if ( button.State == eBtnState.Release )
			{
				return true;
			}
			return false;
		}
		
		
		public bool PressFavo
		{
			get { return this.m_PressFavo; }
		}
		
		public bool PressEffect
		{
			get { return this.m_PressEffect; }
		}

		/// <summary>
		/// Hides the same Favo object that ApplyMode toggles, so a later ApplyMode with simple mode
		/// off shows it again.
		/// </summary>
		private void HideFavobutton()
		{
			CSTransform.SetSafeActive(m_FavoIcon, false);
		}

		/// <summary>
		/// Closes any open effect popup first, then redraws the whole panel from the weapon. The
		/// lambdas below capture the parameter, not the field.
		/// </summary>
		public void SetStatus(cWeapon weapon, bool isHideFavo = false)
		{
			m_EffectPopup.CloseRequest = true;
			
			m_Weapon = weapon;

			if (isHideFavo)
			{
				HideFavobutton();
			}

			// 名前.
			cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Name", (text) =>
			{
		        text.text = weapon.Data.Name;
			});

			// 経験値.
			UpdateExpGauge(m_Weapon);

			// レベル.
			UpdateLevel(m_Weapon);

			// 攻撃力.
			cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Atk", (text) =>
			{
				text.text = string.Format(Text.Get("CommonParamDefaultFormat"), weapon.Atk);
			});
			
			// 技巧力.
			cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "MAtk", (text) =>
			{
				text.text = string.Format(Text.Get("CommonParamDefaultFormat"), weapon.MAtk);
			});

			var dataList = new System.Collections.Generic.List<ParameterItemData> ()
			{
				new ParameterItemData(Text.Get("HomeCommonStatusPSAtk"), weapon.Sp_Atk_Disp),
				new ParameterItemData(Text.Get("HomeCommonStatusHP"), weapon.HP),
				new ParameterItemData(Text.Get("HomeCommonStatusCP"), weapon.MP),
				
				new ParameterItemData(Text.Get("HomeCommonStatusDef"), weapon.Def),
				new ParameterItemData(Text.Get("HomeCommonStatusPSDef"), weapon.Sp_Def_Disp),
				new ParameterItemData(Text.Get("HomeCommonStatusMSAtk"), weapon.Sp_MAtk_Disp),
				new ParameterItemData(Text.Get("HomeCommonStatusMDef"), weapon.MDef),
				new ParameterItemData(Text.Get("HomeCommonStatusMSDef"), weapon.Sp_MDef_Disp),
				
				new ParameterItemData(Text.Get("HomeCommonStatusAgi"), weapon.Agi),
				new ParameterItemData(Text.Get("HomeCommonStatusLuk"), weapon.Luck),
				new ParameterItemData(Text.Get("HomeCommonStatusFaith"), weapon.Faith),
				new ParameterItemData(Text.Get("HomeCommonStatusHeal"), weapon.Care),
			};
			
			// Drops zero stats while keeping list order. Example: with only Sp_Atk_Disp at zero,
			// the eight slots get HP, MP, Def, Sp_Def_Disp, Sp_MAtk_Disp, MDef, Sp_MDef_Disp and
			// Agi, and Luck, Faith and Care are left out.
			dataList = dataList.Where(x => x.Value != 0).ToList();
			// 詳細項目.
			for(int i = 0; i < ParameterDispMax; ++i)
			{
				// UI要素.
				var item = m_ParameterItems[i];
				
				// Every slot is reparented to the grid on each call, whether or not it gets data.
				item.setRootObject(this.m_ParaGrid.gameObject, false);

				// ShowItem also starts for empty slots, which then receive a null parameter.
				cGameManager.StartCoroutine(item.ShowItem());
				if(i >= dataList.Count)
				{
					item.SetParameter(null, false);
				}
				else
				{
					// データ.
					var data = dataList[i];
				
					CSTransform.SetSafeActive(item.Object, true);
					item.SetParameter(data, false);
				}
			}
			// The grid is repositioned here unconditionally, and again at the end through
			// repositionSubParam.
			this.m_ParaGrid.Reposition();
			
			// レアリティ
			m_Rarity.SetRarity(weapon.Rare, weapon.getRareMax());

			// 装備制限対象.
			var limit = m_Indexer.getGameObject("EquipLimit");
			// For a personal weapon, the first PersonalSamurai entry other than None decides the
			// shown name. If there is no such entry or no data for it, the EquipLimit object keeps
			// its previous state.
			if( weapon.Data.IsPersonal == true )
			{
				cSamuraiData personal_samurai = null;
				for(int i=0;i<weapon.Data.PersonalSamurai.Length;i++ )
				{
					if( weapon.Data.PersonalSamurai[i] != eSamurai.None )
					{
						personal_samurai = GameManager.ParamManager.getSamuraiData(weapon.Data.PersonalSamurai[i]);
						break;
					}
				}
				if( personal_samurai != null )
				{
					CSTransform.SetSafeActive(limit, true);
					cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "EquipLimitTarget", (text) =>
					{
						text.text = personal_samurai.Name;
					});
				}
			}
			else
			{
				// For other weapons the restriction comes from the weapon's sex; any value besides
				// Male or Female hides the restriction.
				switch( weapon.Sex )
				{
				case eSex.Male:
					CSTransform.SetSafeActive(limit, true);
					cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "EquipLimitTarget", (text) =>
					{
						text.text = string.Format(Text.Get("CommonWeaponDetails_MaleSamurai"));
					});
					break;
				case eSex.Female:
					CSTransform.SetSafeActive(limit, true);
					cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "EquipLimitTarget", (text) =>
					{
						text.text = string.Format(Text.Get("CommonWeaponDetails_FemaleSamurai"));
					});
					break;
				default:
					CSTransform.SetSafeActive(limit, false);
					break;
				}
			}
						
			// アイコン
			cUtility.searchIndexAndSetupComponent<UISprite>(this.m_Indexer, "WeaponType", (sprite) =>
			{
				sprite.spriteName = Utility.getWeaponTypeIconName(weapon.Type);
			});

			cUtility.searchIndexAndSetupComponent<UISprite>(this.m_Indexer, "Element", (sprite) =>
			{
				sprite.spriteName = Utility.getElementIconName(weapon.ElementTrue);
			});

			UpdateFavorites(weapon.Favo);
			
			cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "SkillEffect", (text) =>
			{
				text.text = Utility.getWeaponEffectText(weapon.Effect);
			});

			cUtility.searchIndexAndSetupComponent<UISprite>(this.m_Indexer, "SkillEffectIcon", (icon) =>
			{
                icon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(weapon.Effect);
            });

			// Hidden on every redraw; only ShowStatusChange turns it on, when the effect differs
			// from the earlier weapon.
			CSTransform.SetSafeActive(m_DrillEffect, false);
	
			// Disables input on the effect button when the weapon has no effect.
			m_EffectPopup.SetIconButton(weapon.Effect, m_Effect);
			repositionSubParam();
		}


		/// <summary>
		/// Fills the gauge with the fraction of the current level already earned and shows the
		/// remainder. Example: now 30 and max 120 give power 0.25 and a remaining value of 90.
		/// </summary>
		public void UpdateExpGauge(cWeapon weapon)
		{
			int nowExp = 0;
			int maxExp = 0;
			GetNowlevelExp(weapon, out nowExp, out maxExp);

			m_ExpGauge.power = (maxExp > 0) ? (float)nowExp / (float)maxExp : 0f;

			// 経験値.
			cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Exp", (text) =>
			{
				text.text = string.Format(Text.Get("CommonRankRemain"), maxExp - nowExp);
			});
		}
		
		/// <summary>
		/// In Catalog mode only the level is written; in any other mode the level and its maximum
		/// both go to separate labels.
		/// </summary>
		public void UpdateLevel(cWeapon weapon)
		{
			// レベル.
			string level = string.Format(Text.Get("CommonParamDefaultFormat"), weapon.Level);
			// Max表示用.
			string level_max = string.Format(Text.Get("CommonDenominator"), weapon.Data.LevelMax);
			
			switch(m_Mode)
			{
			case DispMode.Catalog:
				// カタログ専用.
				m_Indexer.getComponent<UILabel>("LvCatalog").text = level;
				break;
				
			default:
				m_Indexer.getComponent<UILabel>("Lv").text = level;
				m_Indexer.getComponent<UILabel>("MaxLv").text = level_max;
				break;
			}
		}
		
		// グリッドの再配置.
		private void repositionSubParam()
		{
			// 有効ならここで処理する.
			if (m_ParaGrid.gameObject.activeInHierarchy)
			{
				// Called at the end of SetStatus after the grid has already been repositioned
				// once.
				this.m_ParaGrid.Reposition();
			}
			// 無効ならReposition判定用フラグを立てる.その後に有効になったときにReplositionしている.
			else
			{
				this.m_ParaGrid.enabled = true;
			}
		}

		/// <summary>
		/// Sprite name follows the flag and is copied into the button's normal sprite so the button
		/// keeps showing it. The sprite is hidden in simple mode.
		/// </summary>
		public void UpdateFavorites(bool favo)
		{
			cUtility.searchIndexAndSetupComponent<UISprite>(this.m_Indexer, "FavoSprite", (sprite) =>
			{
				sprite.spriteName = (favo == false) ? "co_k_unrock" : "co_k_rock";
				m_Favo.button.normalSprite = sprite.spriteName;

                CSTransform.SetSafeActive(sprite.gameObject, m_SimpleMode == false);
            });
		}

		/// <summary>
		/// Shows the Favo object only when simple mode is off; both the SimpleMode setter and
		/// Create call it.
		/// </summary>
		public void ApplyMode()
		{
			var favo = m_Indexer.getGameObject("Favo");
			CSTransform.SetSafeActive(favo, m_SimpleMode == false);
		}

		//------------------------------
		//  Static
		//------------------------------

		public static void GetNowlevelExp(cWeapon weapon, out int now, out int max)
		{
			// Reads the table value for a level as the experience total reached at that level.
			// Example: values 100 for level minus one and 250 for the level, with weapon Exp 160,
			// give max 150 and now 60.
			var table = cGameManager.GetInstance().ParamManager.ExpTable;
			if (weapon.CheckLevelMax())
			{
				// At max level both values are zero, so callers must treat max 0 as "no gauge".
				// The demo loop stops on it, and UpdateExpGauge shows an empty gauge for it.
				now = max = 0;
				return;
			}

			max = table.getWeaponExpCurrentMax(weapon.Level) - table.getWeaponExpCurrentMax(weapon.Level - 1);
			now = weapon.Exp - table.getWeaponExpCurrentMax(weapon.Level - 1);
		}

		/// <summary>
		/// Compares two values on the label objects. If there is no increase, the up label is
		/// hidden and the value gets the no-change style; otherwise the up label shows the gain,
		/// for example Lv 5 to 7 shows "+2", and is styled and animated.
		/// </summary>
		private void statusChange(string value_obj_name, string up_obj_name, int nwpara, int old)
		{
			var value_obj = m_Indexer.getGameObject(value_obj_name);
			var label = value_obj.GetComponent<UILabel>();

			var up_obj = m_Indexer.getGameObject(up_obj_name);
			var up_label = up_obj.GetComponent<UILabel>();

			if (nwpara <= old)
			{
				CSTransform.SetSafeActive(up_obj, false);
				Utility.setupLabel_ParamNoChange(label);
			}
			else
			{
				up_label.text = string.Format("+{0}", (nwpara - old));
				Utility.setupLabel_ParamUp(up_label);
				Utility.setupParamChangeObjAnimation(up_obj);
			}
		}
		
		/// <summary>
		/// Looks up the parameter slot whose Name matches the localized stat label; if no slot
		/// matches, nothing happens.
		/// </summary>
		private void statusChange(string name, int before, int after)
		{
			var item = m_ParameterItems.FirstOrDefault(x => x.Name == name);
			if (item == null)
			{
				return;
			}
			
			item.ShowDiff(before, after);
		}
		
		/// <summary>
		/// Needs SetStatusOld before it, and m_Weapon must already hold the new weapon. Level, Atk
		/// and MAtk use the label pairs; the other stats go through the parameter slots by their
		/// localized name.
		/// </summary>
		public void ShowStatusChange()
		{
			if (m_WeaponOld == null)
			{
				return;
			}
			var NewParam = m_Weapon;
			var PreParam = m_WeaponOld;
			
			statusChange("Lv", "LevelUp", NewParam.Level, PreParam.Level);
            statusChange("Atk", "AtkUp", NewParam.Atk, PreParam.Atk);
            statusChange("MAtk", "MAtkUp", NewParam.MAtk, PreParam.MAtk);
			
			// 各能力値
			statusChange(Text.Get("HomeCommonStatusDef"), PreParam.Def, NewParam.Def);
			statusChange(Text.Get("HomeCommonStatusMDef"), PreParam.MDef, NewParam.MDef);
			
			statusChange(Text.Get("HomeCommonStatusPSAtk"), PreParam.Sp_Atk_Disp, NewParam.Sp_Atk_Disp);
			statusChange(Text.Get("HomeCommonStatusPSDef"), PreParam.Sp_Def_Disp, NewParam.Sp_Def_Disp);
			statusChange(Text.Get("HomeCommonStatusMSAtk"), PreParam.Sp_MAtk_Disp, NewParam.Sp_MAtk_Disp);
			statusChange(Text.Get("HomeCommonStatusMSDef"), PreParam.Sp_MDef_Disp, NewParam.Sp_MDef_Disp);

			statusChange(Text.Get("HomeCommonStatusAgi"), PreParam.Agi, NewParam.Agi);
			statusChange(Text.Get("HomeCommonStatusLuk"), PreParam.Luck, NewParam.Luck);
			statusChange(Text.Get("HomeCommonStatusFaith"), PreParam.Faith, NewParam.Faith);
			statusChange(Text.Get("HomeCommonStatusHeal"), PreParam.Care, NewParam.Care);
			
			if (NewParam.Effect != PreParam.Effect)
			{
				CSTransform.SetSafeActive(m_DrillEffect, true);
			}
		}

		/// <summary>
		/// Hides one up label and resets its value label to the no-change style.
		/// </summary>
		public void OffstatusChange(string value_obj_name, string up_obj_name)
		{
			var up_obj = m_Indexer.getGameObject(up_obj_name);
			CSTransform.SetSafeActive(up_obj, false);

			var label = m_Indexer.getComponent<UILabel>(value_obj_name);
			Utility.setupLabel_ParamNoChange(label);
		}

		/// <summary>
		/// Uses the label object names from the prefab, not the localized names that
		/// ShowStatusChange uses for the parameter slots.
		/// </summary>
		public void ClearStatusChange()
		{
			OffstatusChange("Lv", "LevelUp");
			OffstatusChange("HP", "HPUp");
			OffstatusChange("Atk", "AtkUp");
			OffstatusChange("Def", "DefUp");
			OffstatusChange("MAtk", "MAtkUp");
			OffstatusChange("MDef", "MDefUp");
			OffstatusChange("SpAtk", "AtkCrtUp");
			OffstatusChange("SpDef", "DefCrtUp");
			OffstatusChange("SpMAtk", "MAtkCrtUp");
			OffstatusChange("SpMDef", "MDefCrtUp");
			OffstatusChange("Agi", "AgiUp");
			OffstatusChange("Luck", "LuckUp");
			OffstatusChange("Faith", "FaithUp");
			OffstatusChange("Care", "CareUp");

			cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "SkillEffectDiff", (text) =>
			{
				CSTransform.SetSafeActive(text.gameObject, false);
			});
		}

		/// <summary>
		/// Batle後の武器
		/// </summary>
		/// <param name="wp">Wp.</param>
		public void SetStatusOld(cWeapon wp)
		{
			// Stores a new cWeapon built from wp rather than wp itself; null clears the stored
			// weapon, so ShowStatusChange then does nothing.
			m_WeaponOld = null;
			if(wp == null)
			{
				return;
			}
			m_WeaponOld = new cWeapon(wp);
		}
	}



	/// <summary>
	/// Animates the experience gain from PreParam to NewParam, then switches the panel to NewParam
	/// and highlights the differences.
	/// </summary>
	public class cPrefabControllerHomeUIWeaponDetailStatus_Demo : cPrefabControllerHomeUIWeaponDetailStatus
	{
		/// <summary>
		/// Each step adds maxExp / 12 + 1, which is more than a twelfth of the level, so one level
		/// fills in at most twelve frames.
		/// </summary>
		private const int FramePerGauge = 12;
		
		private const string SE_Add = "se316";
		private const string SE_Stop = "se316_stop";

		public cPrefabControllerHomeUIWeaponDetailStatus_Demo(aSceneController parentScene) : base(parentScene)
		{
		}
		
		/// <summary>
		/// Set by FinishExpAdd; the next loop step adds all remaining experience at once.
		/// </summary>
		private bool m_DemoSkip = false;
		private bool m_DemoPlaying = false;
		public bool IsDemoPlaying
		{
			get {return m_DemoPlaying;}
		}
		private int m_LevelUpCount = 0;
		public int LevelUpCount
		{
			get {return m_LevelUpCount;}
		}
		
		
		private bool m_EffectChange = false;
		public bool EffectChange
		{
			get {return m_EffectChange;}
		}

		private cWeapon m_NewParam = null;
		private cWeapon m_PreParam = null;
		
		/// <summary>
		/// Needs SetDemoStatus first and ends at once without both weapons. It works on a new
		/// cWeapon built from m_PreParam, counts level ups, and plays the stop sound however the
		/// loop ends.
		/// </summary>
		public IEnumerator StartExpAdd()
		{
			if (m_NewParam == null || m_PreParam == null)
			{
				yield break;
			}
            m_DemoPlaying = true;
			m_DemoSkip = false;
			m_LevelUpCount = 0;
			int addExpRemain = m_NewParam.Exp - m_PreParam.Exp;

            SoundManager.PlaySE(SE_Add);

			var currentParam = new cWeapon(m_PreParam);

			while(addExpRemain > 0)
			{
				int nowExp = 0;
				int maxExp = 0;
				cPrefabControllerHomeUIWeaponDetailStatus.GetNowlevelExp(currentParam, out nowExp, out maxExp);

				// A zero max means max level has been reached (see GetNowlevelExp), so the loop
				// stops even if experience remains.
				if (maxExp <= 0)
				{
					break;
				}

				// 1レベルアップ毎に FramePerGauge 周するような設定を入れる.
				int addExpFrame = maxExp / FramePerGauge + 1;
	
				// The last or skipped step adds exactly what is left. Example: 5 remaining with a
				// step of 11 adds 5 and ends the loop.
				if (addExpRemain < addExpFrame || m_DemoSkip)
				{
					addExpFrame = addExpRemain;
					addExpRemain = 0;
				}
				else
				{
					addExpRemain -= addExpFrame;
				}
				
				// addExp's return value is summed as the number of level ups exposed by
				// LevelUpCount.
				int up = currentParam.addExp(addExpFrame);
				this.UpdateExpGauge(currentParam);
				m_LevelUpCount += up;
				
				yield return null;
			}

            SoundManager.PlaySE(SE_Stop);
            m_DemoPlaying = false;
		}
		
		/// <summary>
		/// Requests a skip and waits until StartExpAdd has finished; it returns on its first check
		/// if no demo is playing.
		/// </summary>
		public IEnumerator FinishExpAdd()
		{
			m_DemoSkip = true;
			while(m_DemoPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Shows the earlier weapon with the favorite icon hidden, and records whether the effect
		/// will change.
		/// </summary>
		public void SetDemoStatus(cWeapon NewParam,cWeapon PreParam)
		{
			m_NewParam = NewParam;
			m_PreParam = PreParam;

			this.SetStatus(m_PreParam, true);

			m_EffectChange = (NewParam.Effect != PreParam.Effect);
		}

		/// <summary>
		/// Order matters: the old weapon must be stored before SetStatus replaces m_Weapon, and
		/// ShowStatusChange compares the two.
		/// </summary>
		public void ApplyStatusChange()
		{
			this.SetStatusOld(m_PreParam);
			this.SetStatus(m_NewParam, true);
			this.ShowStatusChange();
		}
	}
	
	/// <summary>
	/// 武器の詳細情報ポップアップ.
	/// </summary>
	public class cPrefabControllerHomeUIWeaponEffectDetailPopup : aPrefabController
	{
		private UILabel m_SkillName;
		private UILabel m_SkillInfo;
		private UISprite m_SkillThumb;
		
		private cWeapon m_Weapon;
		
		private cMbUIControlButton m_CloseButton = null;
		
		/// <summary>
		/// m_IsShow tracks visibility; m_RqExit is acted on only while the popup is shown, and
		/// showing the popup clears it.
		/// </summary>
		private bool m_IsShow = false;
		private bool m_RqExit = false;
		public bool CloseRequest
		{
			set {m_RqExit = value;}
		}
		
		public cPrefabControllerHomeUIWeaponEffectDetailPopup(aSceneController parentScene) : base(parentScene)
		{
		}
		
		public override void Awake()
		{
			var controls = this.Object.GetComponent<cMbUIControlIndexer>();
			
			m_SkillName = controls.getComponent<UILabel>("SkillName");
			m_SkillInfo = controls.getComponent<UILabel>("SkillInfo");
			m_SkillThumb = controls.getComponent<UISprite>("SkillThumb");
			
			m_CloseButton = controls.getComponent<cMbUIControlButton>("CloseButton");

			// 初期状態なら隠しておく
			this.ShowInit();
		}
		
		/// <summary>
		/// Loads and instantiates the popup prefab on the given layer; it must finish before the
		/// popup is used.
		/// </summary>
		public IEnumerator Create(eLayer layer)
		{
			var rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;
			
			ab = rm.Load("UI/Home/UIWeaponEffectDetailPopup", false);
			
			while ( ab.IsLoading )
			{
				yield return null;
			}

			rm.InstantiatePrefabUI(ab.Object, this, layer);

			ab.Unload(false);
		}

		public void SetEffect(cWeapon weapon)
		{
			this.SetEffectInfo(weapon);
			this.ShowEffectPopup();
		}

		public void SetEffectInfo(cWeapon weapon)
		{
			m_Weapon = weapon;

			m_SkillName.text = Utility.getWeaponEffectText(weapon.Effect);
			m_SkillInfo.text = Utility.getWeaponEffectFlavorText(weapon.Effect);
			m_SkillThumb.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(weapon.Effect);
		}

		/// <summary>
		/// Does nothing until SetEffectInfo has supplied a weapon. Clearing m_RqExit here discards
		/// any close request made while the popup was hidden.
		/// </summary>
		public void ShowEffectPopup()
		{
			if (m_Weapon == null)
			{
				return;
			}
			
			// 表示開始.
			Show();
			SoundManager.PlaySE("se009");
				
			m_IsShow = true;
			m_RqExit = false;
			m_CloseButton.Reset();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// A Release on the close button only raises the request, so the popup hides on the
		/// following polled frame.
		/// </summary>
		public override void Update()
		{
			if ( this.IsInitialize == false )
			{
				return;
			}
			
			if ( this.IsPlaying == true )
			{
				return;
			}
			
			if (m_IsShow == true)
			{
				// 要求あり.
				if (m_RqExit == true)
				{
					// 始点に戻す.
					this.Hide();
					SoundManager.PlaySE("se003");

					m_RqExit = false;
					m_IsShow = false;
					m_CloseButton.Reset();
				}
				else
				{
					if ( m_CloseButton.State == eBtnState.Release )
					{
						m_RqExit = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Effect NONE sets the button to NoInput; any other effect enables it.
		/// </summary>
		public void SetIconButton(eWeaponEffect effect, cMbUIControlButton button)
		{
			if (effect == eWeaponEffect.NONE)
			{
				button.Mode = eBtnInputMode.NoInput;
				return;
			}
			
			button.Mode = eBtnInputMode.Enable;
		}
	}
}
