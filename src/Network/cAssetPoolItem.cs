using UnityEngine;

namespace Samurai.Network
{
	/// <summary>
	/// One loaded asset kept in asset pools. It starts with the reference of the pool that
	/// registered it; when its count falls to zero the asset is let go.
	/// </summary>
	public class cAssetPoolItem : aReferenceObject
	{
		private Object m_obj;
		private string m_name = string.Empty;
		private float m_lastUsed;
		private SDebug.cMemoryUsedChecker m_checker;

		public cAssetPoolItem(Object obj, SDebug.cMemoryUsedChecker checker)
		{
			m_obj = obj;
			m_name = (obj != null) ? obj.name : string.Empty;
			m_checker = checker;
			if (m_checker != null)
			{
				m_checker.AddReference();
			}
			update();
			AddReference();
		}

		/// <summary>
		/// The asset.
		/// </summary>
		public Object obj
		{
			get { return m_obj; }
		}

		/// <summary>
		/// The asset's name in its pool.
		/// </summary>
		public string name
		{
			get { return m_name; }
			set { m_name = value ?? string.Empty; }
		}

		/// <summary>
		/// Time of the last use (update).
		/// </summary>
		public float lastUsed
		{
			get { return m_lastUsed; }
		}

		/// <summary>
		/// Marks the asset as used now.
		/// </summary>
		public void update()
		{
			m_lastUsed = UnityEngine.Time.realtimeSinceStartup;
		}

		public override int AddReference()
		{
			int count = base.AddReference();
			if (count == 1 && App.cResourceManager.GetInstance() != null)
			{
				App.cResourceManager.GetInstance().AddAssetPoolItemList(this);
			}
			return count;
		}

		public override int Release()
		{
			int count = base.Release();
			if (count == 0)
			{
				m_obj = null;
				if (m_checker != null)
				{
					m_checker.Release();
					m_checker = null;
				}
				if (App.cResourceManager.GetInstance() != null)
				{
					App.cResourceManager.GetInstance().RemoveAssetPoolItemList(this);
				}
			}
			return count;
		}
	}
}
