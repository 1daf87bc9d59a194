/*
 * Fills a samurai status panel from a cSamurai, pushing name, type, icons, rarity, level and rank
 * with their gauges, base stats and additive bonuses into child widgets assigned in the inspector.
 * SetSamurai stores a current and an optional previous samurai. It then writes each widget's
 * Current and Max from the first and its Prev from the second, and ShowStatusChange,
 * HideStatusChange and ChangeMaxColor later act on what that call left behind. Every widget
 * reference is checked for null before use, so a prefab can wire only the parts it shows. When a
 * growth-detail scene controller is attached, the rank gauge is fed from its fragment data instead
 * of the experience table.
 */
using UnityEngine;
using System;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
	/// <summary>
	/// Registers the component under the Samurai/UI entry of the editor's Add Component menu.
	/// </summary>
	[AddComponentMenu("Samurai/UI/CommonSamuraiStatus")]
	public class cMbUICommonSamuraiStatus : aMb
	{
		/// <summary>
		/// The sprite names for these two icons come from Utility lookups on the samurai's weapon
		/// type and element.
		/// </summary>
		[SerializeField]
		private UISprite m_WeaponTypeIcon = null;
		[SerializeField]
		private UISprite m_ElementIcon = null;
		[SerializeField]
		private	UILabel				m_SamuraiName = null;
		[SerializeField]
		private	UILabel				m_Type = null;
		[SerializeField]
		private	cMbUICommonRarity	m_Rarity = null;
		/// <summary>
		/// Level and rank each have a number widget and a separate gauge; the numbers receive
		/// Current, Max and Prev, while the gauges receive progress values from ApplyExpGauge and
		/// ApplyRankGauge.
		/// </summary>
		[SerializeField]
		private	cMbUICommonStatusParam	m_Level = null;
		[SerializeField]
		private	cMbUICommonStatusExpGauge	m_LevelGauge = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Rank = null;
		[SerializeField]
		private	cMbUICommonStatusExpGauge	m_RankGauge = null;
		/// <summary>
		/// Power and cost receive only Current and Prev; no Max is set on them anywhere here.
		/// </summary>
		[SerializeField]
		private	cMbUICommonStatusParam	m_Power = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Cost = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_HP = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_SamuraiLuck = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Atk = null;
		/// <summary>
		/// The Crt widgets show the samurai's Sp_*_Disp values, not the raw Atk, MAtk, Def or MDef
		/// stats.
		/// </summary>
		[SerializeField]
		private	cMbUICommonStatusParam	m_AtkCrt = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_MAtk = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_MAtkCrt = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Def = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_DefCrt = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_MDef = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_MDefCrt = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Agi = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Luck = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Faith = null;
		[SerializeField]
		private	cMbUICommonStatusParam	m_Care = null;

		/// <summary>
		/// Grade is driven by the equipment completion count and its maximum.
		/// </summary>
		[SerializeField]
		private	cMbUICommonStatusParam	m_Grade = null;

		[SerializeField]
		private	cMbUICommonStatusParam	m_MP = null;

		/// <summary>
		/// Unity's serializer builds this nested group from inspector data, and each member inside
		/// it is checked for null before use.
		/// </summary>
		[SerializeField]
		private Additive m_Additive = null;
		
		/// <summary>
		/// Holds the pair from the most recent SetSamurai call; ChangeMaxColor reads m_PrevSamurai
		/// later, so its result depends on that call.
		/// </summary>
		private cSamurai				m_Samurai = null;
		private cSamurai				m_PrevSamurai = null;

		/// <summary>
		/// When true, the HP or MP widget shows the maximum as the current value instead of the
		/// samurai's present HP or MP, both for Current and for Prev.
		/// </summary>
		[SerializeField] private bool	m_HPFull = true;
		[SerializeField] private bool	m_MPFull = true;
		
		/// <summary>
		/// Set only through the write-only GrowthParent property; when it is non-null at SetSamurai
		/// time, the rank gauge is taken from its SynthUtil instead of the experience table.
		/// </summary>
		private Samurai.App.Home.cSceneControllerHomeUnitGrowthDetail m_GrowthParent = null;

		public Samurai.App.Home.cSceneControllerHomeUnitGrowthDetail GrowthParent
		{
			// Must be assigned before SetSamurai for the growth-detail rank gauge to take effect;
			// OverwriteRankGauge does not consult it.
			set { m_GrowthParent = value; }
		}

		//=========================================================
		//
		//=========================================================
		public void SetSamurai( cSamurai sam, cSamurai pre_sam = null )
		{
			// A null sam skips the block that writes current values, but the previous-value block
			// still runs, so the Prev fields are refreshed either way.
			m_Samurai = sam;
			m_PrevSamurai = pre_sam;
			ApplySamuraiParam();
		}
		
		//=========================================================
		//
		//=========================================================
		public void OverwriteExpGauge( cSamurai sam )
		{
			// Refreshes only the level gauge and the level number's Current; Max, Prev and the
			// stored m_Samurai stay as the last SetSamurai left them. When m_Level is assigned,
			// sam must be non-null, because sam.Level is read directly after ApplyExpGauge has
			// returned.
			ApplyExpGauge( sam );
			if ( m_Level != null ) {
				m_Level.Current = sam.Level;
			}
		}
		
		//=========================================================
		//
		//=========================================================
		public void OverwriteRankGauge( cSamurai sam )
		{
			// Same pattern for rank, but always through the experience table: unlike SetSamurai,
			// it does not switch to the growth-detail gauge even when GrowthParent is set.
			ApplyRankGauge( sam );
			if ( m_Rank != null ) {
				m_Rank.Current = sam.SamuraiPartsLevel;
			}
		}
		
		//=========================================================
		//
		//=========================================================
		public void ShowStatusChange()
		{
			// Calls ShowStatusChange on every assigned base widget, then on every assigned
			// additive widget; HideStatusChange walks the same list, so a widget added to one
			// method should be added to the other.
			if ( m_Level != null ) m_Level.ShowStatusChange();
			if ( m_Rank != null ) m_Rank.ShowStatusChange();
			if ( m_Power != null ) m_Power.ShowStatusChange();
			if ( m_Cost != null ) m_Cost.ShowStatusChange();
			if ( m_HP != null ) m_HP.ShowStatusChange();
			if ( m_SamuraiLuck != null ) m_SamuraiLuck.ShowStatusChange();
			if ( m_Atk != null ) m_Atk.ShowStatusChange();
			if ( m_AtkCrt != null ) m_AtkCrt.ShowStatusChange();
			if ( m_MAtk != null ) m_MAtk.ShowStatusChange();
			if ( m_MAtkCrt != null ) m_MAtkCrt.ShowStatusChange();
			if ( m_Def != null ) m_Def.ShowStatusChange();
			if ( m_DefCrt != null ) m_DefCrt.ShowStatusChange();
			if ( m_MDef != null ) m_MDef.ShowStatusChange();
			if ( m_MDefCrt != null ) m_MDefCrt.ShowStatusChange();
			if ( m_Agi != null ) m_Agi.ShowStatusChange();
			if ( m_Luck != null ) m_Luck.ShowStatusChange();
			if ( m_Faith != null ) m_Faith.ShowStatusChange();
			if ( m_Care != null ) m_Care.ShowStatusChange();

			if ( m_Grade != null ) m_Grade.ShowStatusChange();
			if ( m_MP != null ) m_MP.ShowStatusChange();
			
			// The additive list includes the four Crt entries, whose Current and Prev are pinned
			// to 0 whenever a previous samurai is given.
			if ( m_Additive.HP != null ) m_Additive.HP.ShowStatusChange();
			if ( m_Additive.MP != null ) m_Additive.MP.ShowStatusChange();
			if ( m_Additive.Atk != null ) m_Additive.Atk.ShowStatusChange();
			if ( m_Additive.AtkCrt != null ) m_Additive.AtkCrt.ShowStatusChange();
			if ( m_Additive.MAtk != null ) m_Additive.MAtk.ShowStatusChange();
			if ( m_Additive.MAtkCrt != null ) m_Additive.MAtkCrt.ShowStatusChange();
			if ( m_Additive.Def != null ) m_Additive.Def.ShowStatusChange();
			if ( m_Additive.DefCrt != null ) m_Additive.DefCrt.ShowStatusChange();
			if ( m_Additive.MDef != null ) m_Additive.MDef.ShowStatusChange();
			if ( m_Additive.MDefCrt != null ) m_Additive.MDefCrt.ShowStatusChange();
			if ( m_Additive.Agi != null ) m_Additive.Agi.ShowStatusChange();
			if ( m_Additive.Luck != null ) m_Additive.Luck.ShowStatusChange();
			if ( m_Additive.Faith != null ) m_Additive.Faith.ShowStatusChange();
			if ( m_Additive.Care != null ) m_Additive.Care.ShowStatusChange();
		}
		
		//=========================================================
		//
		//=========================================================
		public void HideStatusChange()
		{
			if ( m_Level != null ) m_Level.HideStatusChange();
			if ( m_Rank != null ) m_Rank.HideStatusChange();
			if ( m_Power != null ) m_Power.HideStatusChange();
			if ( m_Cost != null ) m_Cost.HideStatusChange();
			if ( m_HP != null ) m_HP.HideStatusChange();
			if ( m_SamuraiLuck != null ) m_SamuraiLuck.HideStatusChange();
			if ( m_Atk != null ) m_Atk.HideStatusChange();
			if ( m_AtkCrt != null ) m_AtkCrt.HideStatusChange();
			if ( m_MAtk != null ) m_MAtk.HideStatusChange();
			if ( m_MAtkCrt != null ) m_MAtkCrt.HideStatusChange();
			if ( m_Def != null ) m_Def.HideStatusChange();
			if ( m_DefCrt != null ) m_DefCrt.HideStatusChange();
			if ( m_MDef != null ) m_MDef.HideStatusChange();
			if ( m_MDefCrt != null ) m_MDefCrt.HideStatusChange();
			if ( m_Agi != null ) m_Agi.HideStatusChange();
			if ( m_Luck != null ) m_Luck.HideStatusChange();
			if ( m_Faith != null ) m_Faith.HideStatusChange();
			if ( m_Care != null ) m_Care.HideStatusChange();

			if ( m_Grade != null ) m_Grade.HideStatusChange();
			if ( m_MP != null ) m_MP.HideStatusChange();
			
			if ( m_Additive.HP != null ) m_Additive.HP.HideStatusChange();
			if ( m_Additive.MP != null ) m_Additive.MP.HideStatusChange();
			if ( m_Additive.Atk != null ) m_Additive.Atk.HideStatusChange();
			if ( m_Additive.AtkCrt != null ) m_Additive.AtkCrt.HideStatusChange();
			if ( m_Additive.MAtk != null ) m_Additive.MAtk.HideStatusChange();
			if ( m_Additive.MAtkCrt != null ) m_Additive.MAtkCrt.HideStatusChange();
			if ( m_Additive.Def != null ) m_Additive.Def.HideStatusChange();
			if ( m_Additive.DefCrt != null ) m_Additive.DefCrt.HideStatusChange();
			if ( m_Additive.MDef != null ) m_Additive.MDef.HideStatusChange();
			if ( m_Additive.MDefCrt != null ) m_Additive.MDefCrt.HideStatusChange();
			if ( m_Additive.Agi != null ) m_Additive.Agi.HideStatusChange();
			if ( m_Additive.Luck != null ) m_Additive.Luck.HideStatusChange();
			if ( m_Additive.Faith != null ) m_Additive.Faith.HideStatusChange();
			if ( m_Additive.Care != null ) m_Additive.Care.HideStatusChange();
		}
		
		//=========================================================
		//　各パラメータの最大値色反映
		//=========================================================
		public void ChangeMaxColor()
		{
			// 上限色 反映
			if ( m_PrevSamurai == null ) {
				// With no previous samurai there are no limits to take, so highlighting from an
				// earlier call is removed instead.
				ClearMaxColor();
				return;
			}
			// The limits passed in belong to the previous samurai, not the current one, and only
			// Level, Grade and Rank take part.
			if ( m_Level != null ) m_Level.ChangeMaxColor( m_PrevSamurai.PrivateLevelMax );
			if ( m_Grade != null ) m_Grade.ChangeMaxColor( m_PrevSamurai.EquipCompCountMax );
			if ( m_Rank != null ) m_Rank.ChangeMaxColor( m_PrevSamurai.PrivateSamuraiPartsLevelMax );
		}

		//=========================================================
		//　各パラメータの最大値色反映
		//=========================================================
		public void ClearMaxColor()
		{
			// 上限色を除去
			if ( m_Level != null ) m_Level.ClearMaxColor();
			if ( m_Grade != null ) m_Grade.ClearMaxColor();
			if ( m_Rank != null ) m_Rank.ClearMaxColor();
		}

		//=========================================================
		//
		//=========================================================
		private void ApplySamuraiParam()
		{
			// This block writes Current and Max from the current samurai; the block after it
			// writes only Prev, plus MaxPrev for level.
			if ( m_Samurai != null ) {
				cSamurai sam = m_Samurai;
				
				//----------------------------------------------
				// ゲージ系を反映
				//----------------------------------------------
				ApplyExpGauge( sam );
				
				// The growth-detail rank gauge replaces the experience-table gauge only on this
				// path through SetSamurai.
				if (m_GrowthParent != null)
				{
					ApplyRankGaugeForGrowthDetail();
				}
				else
				{
					ApplyRankGauge( sam );
				}


				//----------------------------------------------
				// 各値を反映
				//----------------------------------------------
				if ( m_Rarity != null ) {
					// Rarity receives the current rarity, its maximum from getRareMax, and the
					// parts level, all in one call.
					m_Rarity.SetRarity( sam.Rare, sam.getRareMax(), sam.SamuraiPartsLevel );
				}
				if (m_WeaponTypeIcon != null)
				{
					m_WeaponTypeIcon.spriteName = Utility.getWeaponTypeIconName(sam.WeaponType);
				}
				if (m_ElementIcon != null)
				{
					m_ElementIcon.spriteName = Utility.getElementIconName(sam.Element);
				}

				if ( m_SamuraiName != null ) {
					m_SamuraiName.text = sam.Name;
				}
				if ( m_Type != null ) {
					m_Type.text = Utility.getSamuraiTypeName(sam.SamuraiType);
				}

				// 強化
				if ( m_Level != null ) {
					// Max is the samurai's private cap, not a shared one, so two samurai at the
					// same level can show different maxima.
					m_Level.Current = sam.Level;
					// 個別上限レベルを反映する
					m_Level.Max = sam.PrivateLevelMax;
				}
				if ( m_Rank != null ) {
					m_Rank.Current = sam.SamuraiPartsLevel;
					// 個別上限レベル　をセットする
					m_Rank.Max = sam.PrivateSamuraiPartsLevelMax;
				}

				// ステータス
				if ( m_HP != null ) {
					int hpMax = sam.HPMax;
					// Example: with HPMax 500 and HP 320, the widget shows 500/500 when m_HPFull
					// is set and 320/500 when it is not. The Prev block makes the same choice, so
					// before and after are compared on equal terms.
					m_HP.Current = ( m_HPFull == true ) ? hpMax : sam.HP;
					m_HP.Max = hpMax;
				}
				if ( m_MP != null ) {
					int mpMax = sam.MPMax;
					m_MP.Current = ( m_MPFull == true ) ? mpMax : sam.MP;
					m_MP.Max = mpMax;
				}
				if ( m_Grade != null ) {
					m_Grade.Current = sam.EquipCompCount;
					m_Grade.Max = sam.EquipCompCountMax;
				}
				if ( m_SamuraiLuck != null ) {
					m_SamuraiLuck.Current = sam.SamuraiLuck;
					// Unlike the other capped values, the luck maximum is a class-wide constant on
					// cSamurai rather than a per-samurai value.
					m_SamuraiLuck.Max = cSamurai.SamuraiLuckMax;
				}
				if ( m_Power != null ) {
					m_Power.Current = sam.TotalPower;
				}
				if ( m_Cost != null ) {
					m_Cost.Current = sam.DeckCost;
				}
				if ( m_Atk != null ) {
					m_Atk.Current = sam.Atk;
				}
				if ( m_AtkCrt != null ) {
					m_AtkCrt.Current = sam.Sp_Atk_Disp;
				}
				if ( m_MAtk != null ) {
					m_MAtk.Current = sam.MAtk;
				}
				if ( m_MAtkCrt != null ) {
					m_MAtkCrt.Current = sam.Sp_MAtk_Disp;
				}
				if ( m_Def != null ) {
					m_Def.Current = sam.Def;
				}
				if ( m_DefCrt != null ) {
					m_DefCrt.Current = sam.Sp_Def_Disp;
				}
				if ( m_MDef != null ) {
					m_MDef.Current = sam.MDef;
				}
				if ( m_MDefCrt != null ) {
					m_MDefCrt.Current = sam.Sp_MDef_Disp;
				}
				if ( m_Agi != null ) {
					m_Agi.Current = sam.Agi;
				}
				if ( m_Luck != null ) {
					m_Luck.Current = sam.Luck;
				}
				if ( m_Faith != null ) {
					m_Faith.Current = sam.Faith;
				}
				if ( m_Care != null ) {
					m_Care.Current = sam.Care;
				}

				// 加算
				if ( m_Additive.HP != null ) {
					// SetCurrent receives the bonus together with its limit-over flag from the
					// samurai's Additive data.
					m_Additive.HP.SetCurrent( sam.Additive.aHP, sam.Additive.aHP_IsLimitOver );
				}
				if ( m_Additive.MP != null ) {
					m_Additive.MP.SetCurrent( sam.Additive.aMP, sam.Additive.aMP_IsLimitOver );
				}
				if ( m_Additive.Atk != null ) {
					m_Additive.Atk.SetCurrent( sam.Additive.aAtk, sam.Additive.aAtk_IsLimitOver );
				}
				if ( m_Additive.MAtk != null ) {
					m_Additive.MAtk.SetCurrent( sam.Additive.aMAtk, sam.Additive.aMAtk_IsLimitOver );
				}
				if ( m_Additive.Def != null ) {
					m_Additive.Def.SetCurrent( sam.Additive.aDef, sam.Additive.aDef_IsLimitOver );
				}
				if ( m_Additive.MDef != null ) {
					m_Additive.MDef.SetCurrent( sam.Additive.aMDef, sam.Additive.aMDef_IsLimitOver );
				}
				if ( m_Additive.Agi != null ) {
					m_Additive.Agi.SetCurrent( sam.Additive.aAgi, sam.Additive.aAgi_IsLimitOver );
				}
				if ( m_Additive.Luck != null ) {
					m_Additive.Luck.SetCurrent( sam.Additive.aLuck, sam.Additive.aLuck_IsLimitOver );
				}
				if ( m_Additive.Faith != null ) {
					m_Additive.Faith.SetCurrent( sam.Additive.aFaith, sam.Additive.aFaith_IsLimitOver );
				}
				if ( m_Additive.Care != null ) {
					m_Additive.Care.SetCurrent( sam.Additive.aCare, sam.Additive.aCare_IsLimitOver );
				}
				// クリティカル系はつけない
				if ( m_Additive.AtkCrt != null ) {
					// The four critical bonuses are forced to 0 with no limit-over flag, and the
					// Prev block sets their Prev to 0 too when a previous samurai exists.
					m_Additive.AtkCrt.SetCurrent( 0, false );
				}
				if ( m_Additive.MAtkCrt != null ) {
					m_Additive.MAtkCrt.SetCurrent( 0, false );
				}
				if ( m_Additive.DefCrt != null ) {
					m_Additive.DefCrt.SetCurrent( 0, false );
				}
				if ( m_Additive.MDefCrt != null ) {
					m_Additive.MDefCrt.SetCurrent( 0, false );
				}
			}
			// Prev values come from the earlier samurai and are set whether or not m_Samurai was
			// null.
			if ( m_PrevSamurai != null ) {
				cSamurai sam = m_PrevSamurai;
				
				// 強化
				if ( m_Level != null ) {
					// Only level receives MaxPrev; rank, grade, HP and MP get no previous maximum.
					m_Level.Prev = sam.Level;
					// 個別上限レベルを反映する
					m_Level.MaxPrev = sam.PrivateLevelMax;
				}
				if ( m_Rank != null ) {
					m_Rank.Prev = sam.SamuraiPartsLevel;
				}

				// ステータス
				if ( m_Power != null ) {
					m_Power.Prev = sam.TotalPower;
				}
				if ( m_Cost != null ) {
					m_Cost.Prev = sam.DeckCost;
				}
				
				if ( m_HP != null ) {
					// Follows the same full-HP choice as Current: with m_HPFull set and a previous
					// HPMax of 450, Prev becomes 450 whatever the previous HP was.
					m_HP.Prev = ( m_HPFull == true ) ? sam.HPMax : sam.HP;
				}
				if ( m_SamuraiLuck != null ) {
					m_SamuraiLuck.Prev = sam.SamuraiLuck;
				}
				if ( m_Atk != null ) {
					m_Atk.Prev = sam.Atk;
				}
				if ( m_AtkCrt != null ) {
					m_AtkCrt.Prev = sam.Sp_Atk_Disp;
				}
				if ( m_MAtk != null ) {
					m_MAtk.Prev = sam.MAtk;
				}
				if ( m_MAtkCrt != null ) {
					m_MAtkCrt.Prev = sam.Sp_MAtk_Disp;
				}
				if ( m_Def != null ) {
					m_Def.Prev = sam.Def;
				}
				if ( m_DefCrt != null ) {
					m_DefCrt.Prev = sam.Sp_Def_Disp;
				}
				if ( m_MDef != null ) {
					m_MDef.Prev = sam.MDef;
				}
				if ( m_MDefCrt != null ) {
					m_MDefCrt.Prev = sam.Sp_MDef_Disp;
				}
				if ( m_Agi != null ) {
					m_Agi.Prev = sam.Agi;
				}
				if ( m_Luck != null ) {
					m_Luck.Prev = sam.Luck;
				}
				if ( m_Faith != null ) {
					m_Faith.Prev = sam.Faith;
				}
				if ( m_Care != null ) {
					m_Care.Prev = sam.Care;
				}

				// その他
				if ( m_Grade != null ) {
					m_Grade.Prev = sam.EquipCompCount;
				}
				if ( m_MP != null ) {
					m_MP.Prev = ( m_MPFull == true ) ? sam.MPMax : sam.MP;
				}

				// 加算
				if ( m_Additive.HP != null ) {
					// Additive Prev is set directly from the previous bonus; no limit-over flag is
					// carried for the earlier state.
					m_Additive.HP.Prev = sam.Additive.aHP;
				}
				if ( m_Additive.MP != null ) {
					m_Additive.MP.Prev = sam.Additive.aMP;
				}
				if ( m_Additive.Atk != null ) {
					m_Additive.Atk.Prev = sam.Additive.aAtk;
				}
				if ( m_Additive.AtkCrt != null ) {
					m_Additive.AtkCrt.Prev = 0;
				}
				if ( m_Additive.MAtk != null ) {
					m_Additive.MAtk.Prev = sam.Additive.aMAtk;
				}
				if ( m_Additive.MAtkCrt != null ) {
					m_Additive.MAtkCrt.Prev = 0;
				}
				if ( m_Additive.Def != null ) {
					m_Additive.Def.Prev = sam.Additive.aDef;
				}
				if ( m_Additive.DefCrt != null ) {
					m_Additive.DefCrt.Prev = 0;
				}
				if ( m_Additive.MDef != null ) {
					m_Additive.MDef.Prev = sam.Additive.aMDef;
				}
				if ( m_Additive.MDefCrt != null ) {
					m_Additive.MDefCrt.Prev = 0;
				}
				if ( m_Additive.Agi != null ) {
					m_Additive.Agi.Prev = sam.Additive.aAgi;
				}
				if ( m_Additive.Luck != null ) {
					m_Additive.Luck.Prev = sam.Additive.aLuck;
				}
				if ( m_Additive.Faith != null ) {
					m_Additive.Faith.Prev = sam.Additive.aFaith;
				}
				if ( m_Additive.Care != null ) {
					m_Additive.Care.Prev = sam.Additive.aCare;
				}
			} else {
				// 強化
				if ( m_Level != null ) {
					// Without a previous samurai, every Prev and level's MaxPrev are set to -1, so
					// values from an earlier SetSamurai that had one do not linger. Keep this list
					// in step with the block above.
					m_Level.Prev = -1;
					// 個別上限レベルを反映する
					m_Level.MaxPrev = -1;
				}
				if ( m_Rank != null ) {
					m_Rank.Prev = -1;
				}

				// ステータス
				if ( m_Power != null ) {
					m_Power.Prev = -1;
				}
				if ( m_Cost != null ) {
					m_Cost.Prev = -1;
				}
				
				if ( m_HP != null ) {
					m_HP.Prev = -1;
				}
				if ( m_SamuraiLuck != null ) {
					m_SamuraiLuck.Prev = -1;
				}
				if ( m_Atk != null ) {
					m_Atk.Prev = -1;
				}
				if ( m_AtkCrt != null ) {
					m_AtkCrt.Prev = -1;
				}
				if ( m_MAtk != null ) {
					m_MAtk.Prev = -1;
				}
				if ( m_MAtkCrt != null ) {
					m_MAtkCrt.Prev = -1;
				}
				if ( m_Def != null ) {
					m_Def.Prev = -1;
				}
				if ( m_DefCrt != null ) {
					m_DefCrt.Prev = -1;
				}
				if ( m_MDef != null ) {
					m_MDef.Prev = -1;
				}
				if ( m_MDefCrt != null ) {
					m_MDefCrt.Prev = -1;
				}
				if ( m_Agi != null ) {
					m_Agi.Prev = -1;
				}
				if ( m_Luck != null ) {
					m_Luck.Prev = -1;
				}
				if ( m_Faith != null ) {
					m_Faith.Prev = -1;
				}
				if ( m_Care != null ) {
					m_Care.Prev = -1;
				}

				// その他
				if ( m_Grade != null ) {
					m_Grade.Prev = -1;
				}
				if ( m_MP != null ) {
					m_MP.Prev = -1;
				}

				// 加算
				if ( m_Additive.HP != null ) {
					m_Additive.HP.Prev = -1;
				}
				if ( m_Additive.MP != null ) {
					m_Additive.MP.Prev = -1;
				}
				if ( m_Additive.Atk != null ) {
					m_Additive.Atk.Prev = -1;
				}
				if ( m_Additive.AtkCrt != null ) {
					m_Additive.AtkCrt.Prev = -1;
				}
				if ( m_Additive.MAtk != null ) {
					m_Additive.MAtk.Prev = -1;
				}
				if ( m_Additive.MAtkCrt != null ) {
					m_Additive.MAtkCrt.Prev = -1;
				}
				if ( m_Additive.Def != null ) {
					m_Additive.Def.Prev = -1;
				}
				if ( m_Additive.DefCrt != null ) {
					m_Additive.DefCrt.Prev = -1;
				}
				if ( m_Additive.MDef != null ) {
					m_Additive.MDef.Prev = -1;
				}
				if ( m_Additive.MDefCrt != null ) {
					m_Additive.MDefCrt.Prev = -1;
				}
				if ( m_Additive.Agi != null ) {
					m_Additive.Agi.Prev = -1;
				}
				if ( m_Additive.Luck != null ) {
					m_Additive.Luck.Prev = -1;
				}
				if ( m_Additive.Faith != null ) {
					m_Additive.Faith.Prev = -1;
				}
				if ( m_Additive.Care != null ) {
					m_Additive.Care.Prev = -1;
				}
			}
		}
		
		//=========================================================
		//
		//=========================================================
		private void ApplyExpGauge( cSamurai sam )
		{
			// A null samurai returns before the exp-table lookup and leaves the gauge unchanged.
			if ( sam == null ) {
				return;
			}
			
			// The experience table is fetched from the global game manager's parameter manager on
			// every call.
			cExpTable exp_table = cGameManager.GetInstance().ParamManager.ExpTable;
			
			if ( m_LevelGauge != null ) {
				int level = 0;
				int level_max = 0;
				
				// 個人限出来上限値に達していたら全部０にする
				if ( sam.Level >= sam.PrivateLevelMax ) {
					level = 0;
					level_max = 0;
				} else {
					level_max = exp_table.getSamuraiExpCurrentMax( sam );
					level = exp_table.getSamuraiExpCurrent( sam );
				}
				
				m_LevelGauge.SetParam( level, level_max );
			}
		}
		
		//=========================================================
		//
		//=========================================================
		private void ApplyRankGauge( cSamurai sam )
		{
			if ( sam == null ) {
				return;
			}
			
			cExpTable exp_table = cGameManager.GetInstance().ParamManager.ExpTable;
			if ( m_RankGauge != null ) {
				int rank = 0;
				int rank_max = 0;
				// At or past the private rank cap the gauge gets 0/0, mirroring the level gauge.
				if( sam.SamuraiPartsLevel >= sam.PrivateSamuraiPartsLevelMax ) {
					rank = 0;
					rank_max = 0;
				} else {
					rank_max = exp_table.getSamuraiPartsCountCurrentMax( sam );
					rank = exp_table.getSamuraiPartsCountCurrent( sam );
				}
				
				m_RankGauge.SetParam( rank, rank_max );
			}
		}
		
		//=========================================================
		//
		//=========================================================
		private void ApplyRankGaugeForGrowthDetail()
		{
			// Returns without change if either the controller or the gauge is missing, so the rank
			// gauge keeps its prior state.
			if (m_GrowthParent == null || m_RankGauge == null)
			{
				return;
			}
			
			// The gauge gets a ratio and a remaining fragment count through
			// SetParamForGrowthDetail rather than a current/max pair.
			float ratio = m_GrowthParent.SynthUtil.FragRatio;
			int	  remain = m_GrowthParent.SynthUtil.FragRemain;

			m_RankGauge.SetParamForGrowthDetail(ratio, remain);
		}

		//=========================================================
		//
		//=========================================================
		[Serializable]
		private class Additive
		{
			/// <summary>
			/// Each member here is written in ApplySamuraiParam's current, previous and -1 blocks
			/// and toggled in Show/HideStatusChange, so a new entry needs matching lines in all of
			/// those places.
			/// </summary>
			[SerializeField] public cMbUICommonStatusAdditiveParam	HP = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	MP = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	Atk = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	AtkCrt = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	MAtk = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	MAtkCrt = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	Def = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	DefCrt = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	MDef = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	MDefCrt = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	Agi = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	Luck = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	Faith = null;
			[SerializeField] public cMbUICommonStatusAdditiveParam	Care = null;
		}
	}
}
