using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// A loaded ScriptableObject (So) shared by reference count; registered in the resource
	/// manager by its path while referenced.
	/// </summary>
	public class cSoResource : aReferenceObject
	{
		private ScriptableObject m_so;

		public cSoResource(string path, ScriptableObject so)
		{
			DetermineName = (path ?? string.Empty).TrimEnd('/');
			m_so = so;
			AddReference();
		}

		public ScriptableObject So
		{
			get { return m_so; }
		}

		public override int AddReference()
		{
			int count = base.AddReference();
			if (count == 1 && cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().AddSoResourceList(this);
			}
			return count;
		}

		public override int Release()
		{
			int count = base.Release();
			if (count == 0)
			{
				m_so = null;
				if (cResourceManager.GetInstance() != null)
				{
					cResourceManager.GetInstance().RemoveSoResourceList(this);
				}
			}
			return count;
		}
	}
}
