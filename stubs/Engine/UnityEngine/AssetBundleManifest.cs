// Stands in for UnityEngine.AssetBundleManifest: the list of asset bundles and their dependencies. Read from a
// bundle's "AssetBundleManifest" entry when it has one (one line a bundle: "name: dep1 dep2"), else empty.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, string[]> m_Bundles = new Dictionary<string, string[]>();

		public AssetBundleManifest() { }

		internal AssetBundleManifest(string text)
		{
			m_Name = "AssetBundleManifest";
			foreach (string raw in (text ?? "").Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0) continue;
				int colon = line.IndexOf(':');
				string name = colon < 0 ? line : line.Substring(0, colon).Trim();
				string deps = colon < 0 ? "" : line.Substring(colon + 1);
				m_Bundles[name] = deps.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			}
		}

		public string[] GetAllAssetBundles() { return new List<string>(m_Bundles.Keys).ToArray(); }

		public string[] GetDirectDependencies(string assetBundleName)
		{
			string[] deps;
			return assetBundleName != null && m_Bundles.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
		}

		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> all = new List<string>();
			Collect(assetBundleName, all);
			return all.ToArray();
		}

		void Collect(string name, List<string> all)
		{
			foreach (string d in GetDirectDependencies(name))
			{
				if (all.Contains(d)) continue;
				all.Add(d);
				Collect(d, all);
			}
		}
	}
}
