/*
 * Deletes the device-stored new-mark state under the cNewState cache key; Delete checks Exists
 * first, so with nothing saved it does nothing.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// 新着状態（NEWマーク）の端末内保存データ
	/// 引き継ぎ時などに端末内のデータを削除する
	/// </summary>
	[System.Serializable]
	public class cNewState
	{
		private const string KeyName = "cNewState";

		public cNewState() {
		}

		/// <summary>
		/// 端末内の新着状態を削除
		/// </summary>
		public static void Delete()
		{
			cDataCache cache = new cDataCache( KeyName );

			if( cache.Exists() ) {
				cache.Delete();
			}
		}
	}
}
