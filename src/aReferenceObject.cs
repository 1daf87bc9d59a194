/*
 * Plain serializable counterpart of aMbReferenceObject with the same count and name. AddReference,
 * Release and DetermineName are virtual, so subclasses may override them. The count is not clamped
 * at zero and can go negative.
 */
using System;
using UnityEngine;

namespace Samurai
{
	[Serializable]
	public abstract class aReferenceObject
	{
		int m_ReferenceCount = 0;
		public int ReferenceCount
		{
			get { return m_ReferenceCount; }
		}

		private string m_DetermineName = string.Empty;
		public virtual string DetermineName
		{
			get { return m_DetermineName; }
			set
			{
				m_DetermineName = value;
			}
		}

		public aReferenceObject()
		{
			m_ReferenceCount = 0;
		}

		public virtual int AddReference()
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
