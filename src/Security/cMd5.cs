using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace Samurai.Security {
	/// <summary>
	/// MD5ハッシュ計算
	/// </summary>
	/// <remarks>
	/// System.Security.Cryptography.MD5CryptoServiceProviderクラスを使って実装しています。
	/// </remarks>
	public class cMd5 {

		// ----- ----- ----- ----- ----- -----
		// インスタンス側の変数
		private string		m_String			= default(string);
	
		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="srcStr">ハッシュ化する文字列</param>
		public cMd5( string srcStr ) {
			m_String	= srcStr;
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		public cMd5() {
		}
	
		/// <summary>
		/// MD5ハッシュ計算
		/// </summary>
		/// <param name="srcStr">ハッシュを求める文字列</param>
		/// <retval>文字列からMD5ハッシュで計算した文字列</retval>
		public string get( string srcStr ) {
			// Encodes as UTF-8 so the same text always gives the same digest on every platform.
			byte[]      sourceBytes = Encoding.GetEncoding("UTF-8").GetBytes (srcStr);
			// A new provider is created on each call, and it is never disposed.
			MD5         md5         = new MD5CryptoServiceProvider();
			byte[]      md5Bytes    = md5.ComputeHash (sourceBytes);
			// The result is 32 lowercase hex characters with the hyphens removed, not Base64 as
			// the variable name suggests.
			string	base64str	= BitConverter.ToString(md5Bytes).ToLower().Replace("-", String.Empty);
			return base64str;
		}

		/// <summary>
		/// MD5ハッシュ計算
		/// </summary>
		/// <retval>文字列からMD5ハッシュで計算した文字列</retval>
		public string get() {
			// With the parameterless constructor m_String stays null, and GetBytes then throws.
			return get( m_String );
		}
	}
}
