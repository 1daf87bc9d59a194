using UnityEngine;
using System.Text;
using System.Security;
using System.Security.Cryptography;


namespace Samurai.Security {
	/// <summary>
	/// キーチェーン
	/// </summary>
	/// <remarks>
	/// 未調査: iOSのKeyChainは設定を消してもアプリを再インストールしても情報が残るようです。
	/// </remarks>
	public static class cKeyChain {
		/// <summary>
		/// キーチェーン取得
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="defaultValue">キーが無かったときに返されるデフォルト値</param>
		public static string Get( string key , string defaultValue ) {
			// Despite the name, values go to PlayerPrefs rather than a platform keychain, and are
			// stored as plain strings.
			return	PlayerPrefs.GetString( key , defaultValue );
		}
	
		/// <summary>
		/// キーチェーン設定
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="value">値</param>
		public static void Set( string key , string value ) {
			// As with other PlayerPrefs writes, the value may not reach disk until
			// PlayerPrefs.Save or a normal exit.
			PlayerPrefs.SetString( key , value );
		}
	
		/// <summary>
		/// キーチェーン削除
		/// </summary>
		/// <param name="key">キー</param>
		public static void Delete( string key ) {
			PlayerPrefs.DeleteKey( key );
		}
	}
}
