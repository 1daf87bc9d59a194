/*
 * Stores a PvP match result across sessions in PlayerPrefs and reads it back. Save builds JSON
 * text from the API info and XORs its UTF-16 bytes with keys derived from the MD5 of the stored
 * device ID. It then Base64-encodes the result and appends an MD5 of that Base64 text; Composite
 * and Load reverse these steps. CheckData is the entry point for reading: it loads the value, and
 * deletes it when it is missing, unreadable or written by another app version.
 */
using System;

using UnityEngine;

using Samurai.Security;
using Samurai.Network;
using Samurai.App.Pvp;
using Samurai.App.PVP;

using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using MiniJSON;

namespace Samurai.App.Common
{
	public class cPvPResultData
	{
		const string KEY_NAME = "PvPResultDataKey";

		public cPvPResultData()
		{
		}

		public string AppVersion { get; private set; }

		public uint StandardPointBefore { get; private set; }
		public uint StandardPointAfter { get; private set; }

		public uint StandardRankingBefore { get; private set; }
		public uint StandardRankingAfter { get; private set; }

		public bool IsWin { get; private set; }

		public int AddPoint { get; private set; }

		public int[] SamuraiExp { get; private set; }

		public cPvpTitleReward[] RankUpReward { get; private set; }

		public cItemParam[] PointReward { get; private set; }

		public cFriendParam FriendParam { get; private set; }

		/// <summary>
		/// Key names shared by Save and Load; both sides must use the same strings.
		/// </summary>
		readonly string APP_VERSION = "AppVersion";

		readonly string STANDARD_POINT_BEFORE = "StandardPointBefore";

		readonly string STANDARD_POINT_AFTER = "StandardPointAfter";

		readonly string STANDARD_RANKING_BEFORE = "StandardRankingBefore";

		readonly string STANDARD_RANKING_AFTER = "StandardRankingAfter";

		readonly string IS_WIN = "IsWin";

		readonly string ADD_POINT = "AddPoint";

		readonly string SAMURAI_EXP = "SamuraiExp";

		readonly string RANK_UP_REWARD = "RankUpReward";

		readonly string POINT_REWARD = "PointReward";

		readonly string FRIEND_PARAM = "FriendParam";

		public void Save(cPvPGenericInfo apiInfo)
		{
			// Entries are written by hand, one per line. AppVersion comes from the running build
			// so that CheckData can reject results saved by a different version.
			string json = "{\n";
			json += this.GetJsonFormatString(APP_VERSION, cRevision.AppVersion);
			json += this.GetJsonFormatString(STANDARD_POINT_BEFORE, apiInfo.RankingPointBefore);
			json += this.GetJsonFormatString(STANDARD_POINT_AFTER, apiInfo.RankingPointAfter);
			json += this.GetJsonFormatString(STANDARD_RANKING_BEFORE, apiInfo.StandardRankingBefore);
			json += this.GetJsonFormatString(STANDARD_RANKING_AFTER, apiInfo.StandardRankingAfter);
			json += this.GetJsonFormatString(IS_WIN, apiInfo.IsWin ? "true": "false");
			json += this.GetJsonFormatString(ADD_POINT, apiInfo.AddPoint);
			json += this.GetJsonFormatString(SAMURAI_EXP, apiInfo.SamuraiExp);
			json += this.GetJsonFormatStringParamArr(RANK_UP_REWARD, apiInfo.RankUpReward);
			json += this.GetJsonFormatStringParamArr(POINT_REWARD, apiInfo.PointReward);
			json += this.GetJsonFormatStringParam(FRIEND_PARAM, apiInfo.FriendParam);
			json += "}";

			PlayerPrefs.SetString(KEY_NAME, Encryption(json));
		}

		public void Load()
		{
			var base64 = PlayerPrefs.GetString(KEY_NAME);
			var json = Composite(base64);

			var root = Json.Deserialize(json) as Dictionary<string, object>;
			if(root == null)
			{
				Debug.LogError("Json Format Error");
				throw new Exception("Json Format Error");
			}

			// AppVersion and FriendParam are indexed directly, so a missing key throws, while the
			// numeric fields fall back to defaults through the To helpers.
			this.AppVersion = root[APP_VERSION].ToString();
			this.StandardPointBefore = this.ToUInt(root, STANDARD_POINT_BEFORE);
			this.StandardPointAfter = this.ToUInt(root, STANDARD_POINT_AFTER);
			this.StandardRankingBefore = this.ToUInt(root, STANDARD_RANKING_BEFORE);
			this.StandardRankingAfter = this.ToUInt(root, STANDARD_RANKING_AFTER);
			this.IsWin = this.ToBool(root, IS_WIN);
			this.AddPoint = this.ToInt(root, ADD_POINT);
			this.SamuraiExp = this.ToIntArray(root, SAMURAI_EXP);
			this.RankUpReward = aParam.Deserialize_ObjectArr<cPvpTitleReward>(aParam.GetList(root, RANK_UP_REWARD, false), false);
			this.PointReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(root, POINT_REWARD, false), false);
			this.FriendParam = new cFriendParam();
			this.FriendParam.Deserialize((Dictionary<string, object>)root[FRIEND_PARAM]);
		}

		public static void DeleteCache()
		{
			PlayerPrefs.DeleteKey(KEY_NAME);
		}

		/// <summary>
		/// Load must succeed before the version check. Any failure or version mismatch removes the
		/// stored result, so the next check returns false at once.
		/// </summary>
		public bool CheckData()
		{
			if(PlayerPrefs.HasKey(KEY_NAME) == false)
			{
				return false;
			}
			try
			{
				this.Load();
			}
			catch(Exception e)
			{
				DeleteCache();
				Debug.LogError(e);
				return false;
			}
			if(this.AppVersion != cRevision.AppVersion)
			{
				DeleteCache();
				return false;
			}

			return true;
		}

		string GetJsonFormatString( string key, object value )
		{
			return "\t\"" + key + "\":" + Json.Serialize(value) + ",\n";
		}

		string GetJsonFormatStringParam<T>( string key, T value) where T : aParam
		{
			return "\t\"" + key + "\":" + value.Serialize() + ",\n";
		}

		/// <summary>
		/// Items are separated by a comma and newline, with none after the last; e.g. two rewards
		/// become two lines with one comma between them.
		/// </summary>
		string GetJsonFormatStringParamArr<T>( string key, T[] arr ) where T : aParam
		{
			string outputstr = "\t\"" + key + "\":[\n";
			for(int i = 0; i < arr.Length; ++i)
			{
				T t = arr[i];
				outputstr += "\t\t" + t.Serialize();
				if(i != arr.Length - 1)
				{
					outputstr += ",\n";
				}
			}
			return outputstr + "\n\t],\n";
		}

		/// <summary>
		/// A missing key yields 0; a present value is parsed from its text form, so a non-numeric
		/// value throws.
		/// </summary>
		int ToInt(Dictionary<string, object> dict, string key)
		{
			if(dict.ContainsKey(key) == false)
				return 0;
			return int.Parse(dict[key].ToString());
		}

		uint ToUInt(Dictionary<string, object> dict, string key)
		{
			if(dict.ContainsKey(key) == false)
				return 0;
			return uint.Parse(dict[key].ToString());
		}

		bool ToBool(Dictionary<string, object> dict, string key)
		{
			if(dict.ContainsKey(key) == false)
				return false;
			return bool.Parse(dict[key].ToString());
		}

		/// <summary>
		/// A missing key gives an empty array, not null.
		/// </summary>
		int[] ToIntArray(Dictionary<string, object> dict, string key)
		{
			var outputList = new List<int>();
			if(dict.ContainsKey(key) == false)
				return outputList.ToArray();
			var srcList = dict[key] as IList;
			return srcList.Cast<object>().Select(v => int.Parse(v.ToString())).ToArray();
		}

		/// <summary>
		/// The byte buffer is zero-padded to a multiple of 4 before the XOR, e.g. 10 bytes become
		/// 12, in line with the uint keys. The appended hash lets Composite detect any change to
		/// the stored text.
		/// </summary>
		private string Encryption(string json)
		{
			cMd5 md5 = new cMd5( PlayerPrefs.GetString( "PLAYERPREFS_DEVICE_ID" ) );
			uint[] list = this.GetKeyList( md5.get() );
			cXor xor = new cXor( list );
			var output = string.Empty;
			var bytes = Encoding.GetEncoding("UNICODE").GetBytes( json);
			using (var ms = new MemoryStream())
			{
				ms.SetLength(Mathf.CeilToInt(bytes.Length / 4f) * 4);
				ms.Write( bytes, 0, bytes.Length );
				var buffer = ms.GetBuffer();
				var encryptedBuffer = xor.process( buffer, buffer.Length);
				output = Convert.ToBase64String( encryptedBuffer );
			}
			md5 = new cMd5( output );

			return output + md5.get();
		}

		private string Composite(string base64)
		{
			// The last 32 characters are the hash; it must equal the MD5 of the rest, or an
			// exception is thrown before any decoding.
			var hashValue = base64.Substring(base64.Length - 32, 32);
			base64 = base64.Substring(0, base64.Length - 32);
			cMd5 checkMd5 = new cMd5(base64);
			var checkMd5Value = checkMd5.get();
			if(hashValue != checkMd5Value)
			{
				throw new Exception("Integrity Error");
			}
			// The key is rebuilt from the same device ID, so text saved under a different device
			// ID decodes to different bytes.
			cMd5 md5 = new cMd5( PlayerPrefs.GetString( "PLAYERPREFS_DEVICE_ID" ) );
			uint[] list = this.GetKeyList( md5.get() );
			cXor xor = new cXor( list );
			var output = string.Empty;
			var bytes = Convert.FromBase64String(base64);
			using (var ms = new MemoryStream())
			{
				ms.SetLength(Mathf.CeilToInt(bytes.Length / 4f) * 4);
				ms.Write( bytes, 0, bytes.Length );
				var buffer = ms.GetBuffer();
				var decodedBuffer = xor.process( buffer, buffer.Length);
				output = Encoding.GetEncoding("UNICODE").GetString( decodedBuffer );
			}

			return output;
		}

		/// <summary>
		/// Each character's byte value is ORed in at a shift that grows by 4, and every 8
		/// characters close one uint. A 32-character hash yields 4 keys, and any trailing
		/// characters short of 8 are dropped.
		/// </summary>
		private uint[] GetKeyList(string md5Str)
		{
			// ４バイトで一つ
			var uintList = new List<uint>();
			var currentValue = 0u;
			var currentShift = 0;
			foreach( var c in md5Str )
			{
				currentValue |= (uint)(byte)c << currentShift;
				currentShift += 4;

				if( currentShift >= 32 ) {
					uintList.Add( currentValue );
					currentValue = 0;
					currentShift = 0;
				}

			}
			return uintList.ToArray();
		}

	}
}
