/*
 * Loads the field's fore and back asset bundles and keeps them until unloadBinder is called.
 * loadBinder starts every load before waiting, so the bundles load side by side, and IsLoading
 * stays true until each of them has finished.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドの地形モデルのアセットバンドルを、フィールド生成の間だけ読み込んでおく.
	/// </summary>
	public class cFieldResourceBinder
	{
		private cAssetBundle[]	m_Bundles;
		private bool			m_Loading;

		public IEnumerator loadBinder( cFieldData fieldData )
		{
			m_Loading = true;
			if ( fieldData != null ) {
				cResourceManager rm = cResourceManager.GetInstance();
				string[] names = new string[] {
					fieldData.GetBaseName( fieldData.Fore ),
					fieldData.GetBaseName( fieldData.Back ),
				};
				m_Bundles = new cAssetBundle[names.Length];
				for ( int i = 0; i < names.Length; i++ ) {
					// A slot with no base name stays null, and both the wait loop and unloadBinder
					// skip it.
					if ( string.IsNullOrEmpty( names[i] ) ) continue;
					m_Bundles[i] = rm.Load( names[i], false );
				}
				for ( int i = 0; i < m_Bundles.Length; i++ ) {
					while ( m_Bundles[i] != null && m_Bundles[i].IsLoading ) yield return null;
				}
			}
			m_Loading = false;
		}

		public void unloadBinder()
		{
			if ( m_Bundles == null ) return;
			for ( int i = 0; i < m_Bundles.Length; i++ ) {
				if ( m_Bundles[i] != null ) {
					m_Bundles[i].Unload( false );
					// Each slot is nulled as it is unloaded, so a bundle is never unloaded twice.
					m_Bundles[i] = null;
				}
			}
			m_Bundles = null;
		}

		public bool IsLoading { get { return m_Loading; } }
	}
}
