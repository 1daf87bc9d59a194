/*
 * Gives an aMb component a manual reference count and a name string. AddReference and Release
 * return the count after changing it, and the count can go below zero. Awake zeroes the count
 * without running aMb's setup.
 */
using UnityEngine;

namespace Samurai
{
	public abstract class aMbReferenceObject : aMb
	{
		int m_ReferenceCount = 0;
		public int ReferenceCount
		{
			get { return m_ReferenceCount; }
		}
		private string m_DetermineName = string.Empty;
		public string DetermineName
		{
			get { return m_DetermineName; }
			set
			{
				m_DetermineName = value;
			}
		}

		public override void Awake()
		{
			m_ReferenceCount = 0;
		}

		public int AddReference()
		{
			m_ReferenceCount++;
			return m_ReferenceCount;
		}

		public virtual int Release()
		{
			m_ReferenceCount--;
			return m_ReferenceCount;
		}
	}
}
