/*
 * Builds the PvP result text by concatenation and masks it with the key from
 * cNetworkSecurity.SecretKey, which is read afresh on every call.
 */
using System;
using System.Text;

namespace Samurai.Network
{
	/// <summary>
	/// PvP の結果の暗号化.
	/// 結果の JSON {"id":..,"victory":..,"deck":..,"power":..,"log":..,} を UTF-8 にし,
	/// 端末の秘密鍵のバイト列を繰り返して XOR し, Base64 にする(秘密鍵が空なら XOR しない).
	/// </summary>
	public static class cPVPEncrypt
	{
		public static string Encrypt(string id, bool victory, int deckNo, int power, string log)
		{
			// Backslashes are escaped before quotes, so the backslash added in front of a quote is
			// not doubled.
			string json = "{"
				+ "\"id\":\"" + id + "\","
				+ "\"victory\":" + (victory ? "true" : "false") + ","
				+ "\"deck\":" + deckNo + ","
				+ "\"power\":" + power + ","
				+ "\"log\":\"" + (log ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\","
				+ "}";

			byte[] data = Encoding.UTF8.GetBytes(json);
			byte[] key = Encoding.UTF8.GetBytes(cNetworkSecurity.SecretKey);
			if (key.Length > 0)
			{
				for (int i = 0; i < data.Length; ++i)
				{
					// The key repeats over the data: with a 3-byte key, data byte 3 uses key byte
					// 0.
					data[i] = (byte)(data[i] ^ key[i % key.Length]);
				}
			}
			return Convert.ToBase64String(data);
		}
	}
}
