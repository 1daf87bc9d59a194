/*
 * Chooses a sequence type for each prize of a samurai or free point gacha from weighted tables in
 * the serialized sequence data, and turns it into the state list the demo plays, each state
 * written as cut*100+state. GetGachaSequenceByRareList is the entry point. It clears and refills
 * the mirror silhouette and color lists so that their i-th entry matches the i-th returned state
 * list, so read those properties only after calling it. Init may set a debug controller beforehand
 * to force types in turn. Without one, GetSequenceType draws each type through
 * GetRandomArrayIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using Galnovo.Demo.SequenceData;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;
using Samurai.App.Common;

namespace Galnovo.Demo.SceneData
{
	/// <summary>
	/// サムライ・無料ポイントガチャ演出のシーケンス抽選
	/// SamuraiAndFreeGachaSequenceData の抽選表から、景品ごとにシーケンスタイプを選び、
	/// そのステート順（カット番号*100+ステート番号）と鏡のシルエット・色の並びを決める。
	/// 無料ポイントガチャは景品をまとめて見せるので、最もレアな景品で一つだけ選ぶ。
	/// </summary>
	public class SamuraiAndFreeGachaSequenceDataController : Samurai.aMb
	{
		/// <summary>
		/// 最初の景品の前に再生するステート（カット１：登場、カット２：開始待ち）
		/// </summary>
		private static readonly int[] IntroStateList = { 101, 201 };

		/// <summary>
		/// 景品ごとの最後に再生するステート（カット５：結果）
		/// </summary>
		private static readonly int[] ResultStateList = { 501 };

		/// <summary>
		/// Supplies the rate tables, state sequences and shikigami and mirror lists, indexed by
		/// sequence type; it must be assigned before the draw or the rate getters run.
		/// </summary>
		[SerializeField, Tooltip("ガチャ共通データ")]
		private SamuraiAndFreeGachaSequenceData m_SequenceData;

		/// <summary>
		/// Null unless Init was given one, and null means every type is drawn at random.
		/// </summary>
		private SamuraiAndFreeGachaDebugController m_DebugController;

		private List<List<eSg>> m_MirrorSilhouetteDataList = new List<List<eSg>>();
		private List<List<eMe>> m_MirrorColorDataList = new List<List<eMe>>();

		/// <summary>
		/// 景品ごとの鏡のシルエットの並び
		/// </summary>
		public List<List<eSg>> mirrorSilhouetteDataList
		{
			// Returns the list itself, which the next GetGachaSequenceByRareList call clears and
			// refills.
			get { return m_MirrorSilhouetteDataList; }
		}

		/// <summary>
		/// 景品ごとの鏡の色の並び（最後が最終的な色）
		/// </summary>
		public List<List<eMe>> mirrorColorDataList
		{
			get { return m_MirrorColorDataList; }
		}

		/// <summary>
		/// 珠色ごとの札色抽選レート
		/// </summary>
		public int[][] amuletColorRateList
		{
			get { return m_SequenceData.amuletColorRateList; }
		}

		/// <summary>
		/// 鏡の色ごとの珠色抽選レート
		/// </summary>
		public int[][] orgColorRateList
		{
			get { return m_SequenceData.orbColorRateList; }
		}

		/// <summary>
		/// デバッグ用コンポーネントの割当て（シーケンス指定モードなら、そのシーケンスタイプを順に使う）
		/// </summary>
		public void Init(SamuraiAndFreeGachaDebugController debugController)
		{
			m_DebugController = debugController;
		}

		/// <summary>
		/// 景品のレア度からステート順のリストを作る
		/// </summary>
		/// <param name="rareList">景品のレア度（景品順）</param>
		/// <returns>景品ごとのステート順</returns>
		public List<List<int>> GetGachaSequenceByRareList(List<eRare> rareList)
		{
			// Reset first so entries left from an earlier draw cannot break the index match with
			// the new result.
			m_MirrorSilhouetteDataList.Clear();
			m_MirrorColorDataList.Clear();

			List<eRare> targetList = rareList;
			// Free point shows all prizes in one run, so a single entry built from the rarest
			// prize replaces the list; an empty rareList still yields one entry, at Level1.
			if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint)
			{
				targetList = new List<eRare>() { GetMostRare(rareList) };
			}

			List<List<int>> result = new List<List<int>>();
			for (int i = 0; i < targetList.Count; i++)
			{
				int type = GetSequenceType(i, targetList[i]);

				List<int> stateList = new List<int>();
				// Only the first list gets the intro states, and every list ends with the result
				// state: two prizes give {101, 201, sequence..., 501} and {sequence..., 501}.
				if (i == 0)
				{
					stateList.AddRange(IntroStateList);
				}
				stateList.AddRange(m_SequenceData.sequenceDataList[type]);
				stateList.AddRange(ResultStateList);
				result.Add(stateList);

				// Added at the same index as stateList, so consumers pair mirror data and states
				// by prize.
				m_MirrorSilhouetteDataList.Add(m_SequenceData.shikiGamiPatternList[type]);
				m_MirrorColorDataList.Add(m_SequenceData.mirrorEffectTypeList[type]);
			}
			return result;
		}

		/// <summary>
		/// index 番の景品のシーケンスタイプ
		/// </summary>
		private int GetSequenceType(int index, eRare rare)
		{
			// The override needs the mode flag and a non-empty list; index % Count cycles through
			// it, so with three debug types the fifth prize (index 4) gets the second.
			if (m_DebugController != null && m_DebugController.debugSwquenceMode && m_DebugController.debugSequenceTypeList.Count > 0)
			{
				List<eSamuraiSequenceType> list = m_DebugController.debugSequenceTypeList;
				return (int)list[index % list.Count];
			}

			// 抽選表はレア度５段階（★１〜★５）
			int[][] rateList = m_SequenceData.sequenceRateList;
			// The rarity's numeric value picks the row; values past the table fall to the last
			// row, negatives to the first.
			int slot = Mathf.Clamp((int)rare, 0, rateList.Length - 1);
			int type = GetRandomArrayIndex(rateList[slot]);
			// Keeps a draw from a rate row longer than sequenceDataList inside that list's range.
			return Mathf.Clamp(type, 0, m_SequenceData.sequenceDataList.Count - 1);
		}

		/// <summary>
		/// 最もレアなレア度
		/// </summary>
		public eRare GetMostRare(List<eRare> rareList)
		{
			// Compares by enum value; an empty list returns Level1.
			eRare most = eRare.Level1;
			foreach (eRare rare in rareList)
			{
				if (rare > most)
				{
					most = rare;
				}
			}
			return most;
		}

		/// <summary>
		/// 重みに従って添字を抽選する（重みが無ければ 0）
		/// </summary>
		public int GetRandomIndex(List<int> rateList)
		{
			// Converts to an array so both overloads share one weighted draw.
			return rateList == null ? 0 : GetRandomArrayIndex(rateList.ToArray());
		}

		/// <summary>
		/// 重みに従って添字を抽選する（重みが無ければ 0）
		/// </summary>
		public int GetRandomArrayIndex(int[] rateList)
		{
			if (rateList == null)
			{
				return 0;
			}

			int total = 0;
			foreach (int rate in rateList)
			{
				total += rate;
			}
			// An empty array or all-zero weights leave nothing to draw, so index 0 is returned.
			if (total <= 0)
			{
				return 0;
			}

			// Random.Range with int arguments excludes the maximum, so n lies in 0..total-1; with
			// weights {3, 0, 5}, n of 0 to 2 picks 0 and n of 3 to 7 picks 2, and a zero weight is
			// never picked.
			int n = Random.Range(0, total);
			for (int i = 0; i < rateList.Length; i++)
			{
				n -= rateList[i];
				if (n < 0)
				{
					return i;
				}
			}
			return rateList.Length - 1;
		}
	}
}
