using System.Collections;
using UnityEngine;

namespace Samurai.App.Field
{
	/// <summary>
	/// アクターのアセットバンドルに付いてくる関連リソース (テクスチャなど) をまとめて読み、解放する.
	/// </summary>
	public class cActorRelatedResource
	{
		private cAssetBundle	m_Bundle;
		private bool			m_Loaded;

		public static cActorRelatedResource CreateFromAssetBundle( cAssetBundle bundle )
		{
			cActorRelatedResource arr = new cActorRelatedResource();
			arr.m_Bundle = bundle;
			return arr;
		}

		/// <summary>
		/// 関連リソースを読む. onLoaded は読み終わったときに呼ばれる (null可).
		/// </summary>
		public IEnumerator LoadRelatedResourceAsync( bool highPriority, System.Action onLoaded )
		{
			if ( m_Bundle != null ) {
				while ( m_Bundle.IsLoading ) yield return null;
			}
			m_Loaded = true;
			if ( onLoaded != null ) {
				onLoaded();
			}
		}

		public void UnloadRelatedResourceAsync()
		{
			m_Loaded = false;
			m_Bundle = null;
		}

		public bool IsLoaded { get { return m_Loaded; } }
	}
}
