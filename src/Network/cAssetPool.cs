using System;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// A pool of loaded assets, named by DetermineName (an asset bundle or binder). Each item
	/// is registered under "pool name/asset name". The pool holds one reference from its
	/// creation; when its count falls to zero it releases its items and leaves the manager's list.
	/// </summary>
	public class cAssetPool : aReferenceObject, IEnumerable<cAssetPoolItem>
	{
		private List<cAssetPoolItem> m_items = new List<cAssetPoolItem>();
		private bool m_additiveMode;

		public cAssetPool()
		{
			AddReference();
		}

		/// <summary>
		/// Assets may be added to the pool after it was filled.
		/// </summary>
		public bool additiveMode
		{
			get { return m_additiveMode; }
			set { m_additiveMode = value; }
		}

		public int Count
		{
			get { lock (m_items) { return m_items.Count; } }
		}

		public cAssetPoolItem this[int index]
		{
			get { lock (m_items) { return m_items[index]; } }
		}

		public cAssetPoolItem Find(Predicate<cAssetPoolItem> match)
		{
			lock (m_items)
			{
				return m_items.Find(match);
			}
		}

		/// <summary>
		/// Registers an item under this pool's name and the asset name (no reference is added).
		/// </summary>
		public void AddItem(cAssetPoolItem item, string name)
		{
			if (item == null)
			{
				return;
			}
			item.name = name;
			item.DetermineName = CSObject.CombineToDiscrimination(DetermineName, name);
			lock (m_items)
			{
				if (!m_items.Contains(item))
				{
					m_items.Add(item);
				}
			}
		}

		/// <summary>
		/// Takes an item out of the pool (its reference is left to the caller).
		/// </summary>
		public void RemoveItem(cAssetPoolItem item)
		{
			lock (m_items)
			{
				m_items.Remove(item);
			}
		}

		/// <summary>
		/// Drops the items no longer referenced (every item when forced).
		/// </summary>
		public void flush(bool force = false)
		{
			lock (m_items)
			{
				m_items.RemoveAll(x => force || x.ReferenceCount <= 0);
			}
		}

		public override int AddReference()
		{
			int count = base.AddReference();
			if (count == 1 && App.cResourceManager.GetInstance() != null)
			{
				App.cResourceManager.GetInstance().AddAssetPoolList(this);
			}
			return count;
		}

		public override int Release()
		{
			int count = base.Release();
			if (count <= 0)
			{
				cAssetPoolItem[] items;
				lock (m_items)
				{
					items = m_items.ToArray();
					m_items.Clear();
				}
				foreach (cAssetPoolItem item in items)
				{
					item.Release();
				}
				if (App.cResourceManager.GetInstance() != null)
				{
					App.cResourceManager.GetInstance().RemoveAssetPoolList(this);
				}
			}
			return count;
		}

		public IEnumerator<cAssetPoolItem> GetEnumerator()
		{
			cAssetPoolItem[] items;
			lock (m_items)
			{
				items = m_items.ToArray();
			}
			return ((IEnumerable<cAssetPoolItem>)items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
