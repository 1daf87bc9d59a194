using System;
using System.Security.Cryptography;
using System.Text;

namespace Samurai.Network
{
	/// <summary>
	/// リクエストの改ざん防止(nonce と署名).
	/// 署名は本文(署名欄を 64 個の空白にしたもの)の HMAC-SHA256 を 16 進 64 文字にしたもの. 鍵は端末の秘密鍵.
	/// </summary>
	public static class cNetworkSecurity
	{
		/// <summary> 1 回限りの値(16 進 32 文字). </summary>
		public static string getNonce()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary> 本文の署名(16 進 64 文字). </summary>
		public static string getSignature(string body)
		{
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SecretKey)))
			{
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(body ?? string.Empty));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}

		/// <summary> 署名の鍵(端末の秘密鍵). </summary>
		public static string SecretKey
		{
			get
			{
				cNetworkManager manager = cNetworkManager.GetInstance();
				return (manager != null) ? (manager.SecretKey ?? string.Empty) : string.Empty;
			}
		}
	}
}
