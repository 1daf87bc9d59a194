/*
 * Plans and then runs a fusion upgrade in which BaseSamurai absorbs the samurai in FeedData, using
 * cSynthUtil for cost, growth and exp figures. Callers fill FeedData through the material methods
 * and call CalcCost and CalcGrowth to preview the outcome. ExecUpgrade then sends the upgrade to
 * the server with the Cost left by the most recent CalcCost. Two campaign flags, read once in the
 * constructor, are passed to both the cost and upgrade calls.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cFusionUpgradeCalc
	{
		public cSamurai BaseSamurai;
		public List<cSamurai> FeedData = new List<cSamurai>();
		public cSamurai SamuraiOld;
		public cSamurai SamuraiNew;
		public int Cost;

		private cSynthUtil m_SynthUtil;
		private bool m_CampaignCostDown;
		private bool m_CampaignSuccessUp;
		private bool m_Error;
		private bool m_PowerupSuccess;
		private bool m_IsExpMax;

		/// <summary>
		/// A util passed in is used as is; otherwise a new one is built from the param manager.
		/// </summary>
		public cFusionUpgradeCalc(cSynthUtil util = null)
		{
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;

			m_SynthUtil = util;
			if (m_SynthUtil == null)
				m_SynthUtil = new cSynthUtil(pm);

			// Campaign state is read only here, so a campaign that opens later is not seen by this
			// instance.
			m_CampaignSuccessUp = pm.ManagementData.getOpenCampaignData(eCampaignType.No010) != null;
			m_CampaignCostDown = pm.ManagementData.getOpenCampaignData(eCampaignType.No012) != null;
		}

		public bool Error { get { return m_Error; } }
		public bool PowerupSuccess { get { return m_PowerupSuccess; } }
		public bool IsExpMax { get { return m_IsExpMax; } }

		public int GetExpGain()
		{
			if (SamuraiNew == null)
				return 0;
			if (SamuraiOld == null)
				return 0;
			return SamuraiNew.Exp - SamuraiOld.Exp;
		}

		public int CalcCost()
		{
			// With no materials this returns 0 and leaves Cost at its previous value.
			if (FeedData.Count == 0)
				return 0;
            
			Cost = m_SynthUtil.getSamuraiLevelupCost(
				new cSamurai(BaseSamurai, false),
				FeedData.ToArray(),
				m_CampaignCostDown);
			return Cost;
		}

		public void CalcGrowth()
		{
			SamuraiNew = null;
			SamuraiOld = null;

			// With no materials, old and new both point at the base, so GetExpGain returns 0.
			if (FeedData.Count == 0)
			{
				SamuraiOld = BaseSamurai;
				SamuraiNew = BaseSamurai;
				m_IsExpMax = false;
				return;
			}

			m_SynthUtil.calcSamuraiLevelup(BaseSamurai, FeedData.ToArray(), out SamuraiOld, out SamuraiNew, out m_IsExpMax);
		}

		public void AddMaterial(cSamurai samurai)
		{
			// A samurai without HasMatrial can be added only once; a samurai with it can be added
			// again, each copy counting as one more unit.
			if (!samurai.HasMatrial && FeedData.Any(v => v == samurai))
				return;
			FeedData.Add(samurai);
		}

		public void RemoveMaterial(cSamurai samurai)
		{
			FeedData.Remove(samurai);
		}

		public void RemoveMaterialAll(cSamurai samurai)
		{
			FeedData.RemoveAll(v => v == samurai);
		}

		public void ClearMaterials()
		{
			FeedData.Clear();
			m_IsExpMax = false;
		}

		public IEnumerator ExecUpgrade()
		{
			m_Error = m_PowerupSuccess = false;
			yield return cGameManager.StartCoroutine(
				m_SynthUtil.synthPowerUp(BaseSamurai, FeedData.Select(v => v.Serial).ToArray(),
				Cost, m_CampaignSuccessUp, m_CampaignCostDown));
			m_PowerupSuccess = m_SynthUtil.PowerUpResult;

			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			// Error reflects the server's response code and is tracked separately from
			// PowerupSuccess.
			m_Error = pm.GameServer.ResponseCode != Network.eApiResponseCode.OK;
		}

		/****************************************/
		// 自分を素材から外す
		/****************************************/
		public void CheckMaterialList()
		{
			// Removes only the first entry equal to the base.
			FeedData.Remove(BaseSamurai);
		}

		/****************************************/
		// 強化対象と強化素材にランクでかぶりがあったらtrue
		/****************************************/
		public bool CheckNoGetFragment()
		{
			for (var i = 0; i < FeedData.Count; i++)
			{
				// A material with the same SortNo as the base counts if either the base or that
				// material is below its maximum rarity.
				if (FeedData[i].Data.SortNo == BaseSamurai.Data.SortNo)
				{
					if (BaseSamurai.Rare != BaseSamurai.getRareMax())
						return true;
					if (FeedData[i].Rare != FeedData[i].getRareMax())
						return true;
				}
			}
			return false;
		}

		/****************************************/
		// 合成素材 １つの経験値を計算
		/****************************************/
		public int GetMaterialExp(cSamurai samurai)
		{
			cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData(BaseSamurai.ID);
			// Exp is measured against a new samurai built from the base's data, so the current
			// base's progress does not affect the result.
			cSamurai new_base_samurai = new cSamurai(data, 0);

			cSamurai gaining_samurai, new_samurai;
			bool is_max;

			m_SynthUtil.calcSamuraiLevelup(new_base_samurai, new cSamurai[]{samurai},
				out gaining_samurai, out new_samurai, out is_max);

			return new_samurai.Exp - gaining_samurai.Exp;
		}

		/****************************************/
		// 合成素材 複数素材１つの経験値を計算
		/****************************************/
		public int GetMaterialsExp(cSamurai samurai, int value, out bool is_max)
		{
			cSamurai gaining_samurai, new_samurai;

			// 変更対象外を用意
			List<cSamurai> new_list = FeedData.Where<cSamurai>(v => v != samurai).ToList<cSamurai>();

			// 変更対象
			for (int i = 0; i < value; i++)
			{
				new_list.Add(samurai);
			}

			m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_list.ToArray(), out gaining_samurai, out new_samurai, out is_max);

			return new_samurai.Exp - gaining_samurai.Exp;
		}

		/****************************************/
		// 合成素材 最大値を計算 ※最初の経験値は足さない
		/****************************************/
		public int GetMaxMaterial(cSamurai samurai, int max)
		{
			cSamurai gaining_samurai, new_samurai;
			bool is_max;

			// 変更対象外を用意
			List<cSamurai> new_list = FeedData.Where<cSamurai>(v => v != samurai).ToList<cSamurai>();

			// Each pass adds one copy, so pass i tests i copies; the first count that reaches max
			// exp is returned, for example 3 if three copies reach it, and otherwise max is
			// returned.
			for (int i = 1; i < max; i++)
			{

				// 変更対象
				new_list.Add(samurai);

				m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_list.ToArray(), out gaining_samurai, out new_samurai, out is_max);

				if (is_max)
				{
					return i;
				}
			}

			return max;
		}
	}
}
