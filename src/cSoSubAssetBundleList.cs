/*
 * Serialized list of Unity objects, read and replaced through AssetList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai
{
	public class cSoSubAssetBundleList : aSo
	{
		[SerializeField]
		private List<Object>	m_AssetList;
		
		public cSoSubAssetBundleList()
		{
		}

		public List<Object>		AssetList			{ get { return m_AssetList; }	set { m_AssetList = value; } }
	}
}
