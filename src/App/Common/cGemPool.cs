/*
 * Counts gems for the six elements from Fire to Dark, each capped at GemMax, and keeps their sum
 * in Total. add clips anything over the cap and adds only the part that fit to Total. draw without
 * an argument removes one gem chosen at random, weighted by the counts. draw with an element
 * removes one of that element. Both return None when nothing is taken.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cGemPool
	{
		public const int GemMax = 99;

		private const int PoolLength = 6;

		private int m_Total;
		private int[] m_Pool;

		public cGemPool()
		{
			this.m_Pool = new int[PoolLength];
		}

		/// <summary>
		/// 残数.
		/// </summary>
		public int Total
		{
			get
			{
				return m_Total;
			}
		}

		/// <summary>
		/// 増える.
		/// </summary>
		public void add(eElement gem)
		{
			add(gem, 1);
		}

		/// <summary>
		/// 増える.
		/// </summary>
		public void add(eElement gem, int count)
		{
			if (eElement.Fire <= gem && gem <= eElement.Dark)
			{
				// Assumes Fire to Dark are six consecutive enum values that map to slots 0 to 5.
				int id = (int)gem - (int)eElement.Fire;

				m_Pool[id] += count;
				int carry = 0;
				// Example: a slot holding 95 that gains 10 reaches 105. The carry is then 6, the
				// slot is set to 99 and Total grows by 4.
				if( m_Pool[id] > GemMax ) {
					carry = m_Pool[id] - GemMax;
					m_Pool[id] = GemMax;
				}
				m_Total += (count - carry);
			}
		}

		/// <summary>
		/// 数を取得.
		/// </summary>
		public int getCount(eElement gem)
		{
			if (eElement.Fire <= gem && gem <= eElement.Dark)
			{
				return this.m_Pool[(int)gem - (int)eElement.Fire];
			}
			return 0;
		}

		/// <summary>
		/// 引く.
		/// </summary>
		public eElement draw()
		{
			eElement gem = eElement.None;

			// The integer Random.Range excludes its upper bound, so num falls in 0 to Total-1. The
			// loop subtracts each slot's count until num lands inside one. For counts {2,0,3} and
			// num 3, the third slot is picked. With Total 0, no slot is taken and None is
			// returned.
			int num = Random.Range(0, this.m_Total);
			for (int i = 0; i < PoolLength; i++)
			{
				if (num < this.m_Pool[i])
				{
					gem = (eElement)(i + (int)eElement.Fire);
					this.m_Pool[i]--;
					this.m_Total--;
					break;
				}
				num -= this.m_Pool[i];
			}
			return gem;
		}

		/// <summary>
		/// 引く.
		/// </summary>
		public eElement draw(eElement gem)
		{
			eElement ret = eElement.None;
			if (eElement.Fire <= gem && gem <= eElement.Dark)
			{
				int id = (int)gem - (int)eElement.Fire;
				if( m_Pool[id] > 0 )
				{
					m_Pool[id]--;
					m_Total--;
					ret = gem;
				}
			}
			return ret;
		}

		/// <summary>
		/// 空にする.
		/// </summary>
		public void clear()
		{
			for (int i = 0; i < PoolLength; i++) this.m_Pool[i] = 0;
			this.m_Total = 0;
		}

		/// <summary>
		/// クローン.
		/// </summary>
		/// <returns>The clone.</returns>
		public cGemPool clone()
		{
			cGemPool pool = new cGemPool();
			// The counts are copied into the new pool's own array, so changes to either pool do
			// not affect the other.
			for (int i = 0; i < PoolLength; i++) pool.m_Pool[i] = this.m_Pool[i];
			pool.m_Total = m_Total;
			return pool;
		}
	}
}
