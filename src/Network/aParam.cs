/*
 * Base for network data objects, plus static helpers that read values from the Dictionary<string,
 * object> trees built from JSON and write JSON text by hand. On a null dictionary or key, a
 * missing key or a failed conversion, the readers give default(T), null or an empty array, so
 * callers cannot tell an absent field from a zero one. Cast, Deserialize_Arr and the enum path
 * route single values through ConvertValue, which accepts the numeric, string and bool forms a
 * parser may hand back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Samurai.Network
{
	/// <summary>
	/// 通信データの基底クラス.
	/// Serialize は送信する JSON を組み立て, Deserialize は MiniJSON で読んだ Dictionary から値を読む.
	/// 静的ヘルパーは値が無い場合や型が合わない場合に既定値を返す.
	/// </summary>
	public abstract class aParam
	{
		/// <summary> JSON 文字列にする. </summary>
		public abstract string Serialize();

		/// <summary> Dictionary から値を読む. </summary>
		public abstract void Deserialize(Dictionary<string, object> dict);

		/// <summary>
		/// キーの値を T にして返す. 無い場合, null の場合, 変換できない場合は default(T).
		/// 数値は long/double で届くので Convert で変換する. 文字列の数値 ("3600") も読む.
		/// </summary>
		public static T Cast<T>(Dictionary<string, object> dict, string key)
		{
			if (dict == null || key == null)
			{
				return default(T);
			}

			object value;
			// A missing key and a key holding a value that cannot be converted both come back as
			// default(T).
			if (dict.TryGetValue(key, out value) == false)
			{
				return default(T);
			}

			return ConvertValue<T>(value);
		}

		/// <summary>
		/// キーの値を文字列で返す. 無い場合は null.
		/// </summary>
		public static string GetString(Dictionary<string, object> dict, string key)
		{
			if (dict == null || key == null)
			{
				return null;
			}

			object value;
			if (dict.TryGetValue(key, out value) == false || value == null)
			{
				return null;
			}

			if (value is string)
			{
				return (string)value;
			}

			if (value is bool)
			{
				// Written lowercase, since Convert.ToString would give "True" or "False".
				return ((bool)value) ? "true" : "false";
			}

			// Invariant culture keeps numbers such as 1.5 from being written with a locale's
			// comma.
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// キーの値をハッシュ(JSON オブジェクト)で返す. 無い場合は null.
		/// </summary>
		public static Dictionary<string, object> GetHash(Dictionary<string, object> dict, string key)
		{
			if (dict == null || key == null)
			{
				return null;
			}

			object value;
			if (dict.TryGetValue(key, out value) == false)
			{
				return null;
			}

			// A value that is present but not a JSON object also comes back as null.
			return value as Dictionary<string, object>;
		}

		/// <summary>
		/// キーの値をリスト(JSON 配列)で返す. 無い場合は null.
		/// </summary>
		/// <param name="optional">true: キーが無くてもよい. false: キーが無ければ警告を出す.</param>
		public static IList GetList(Dictionary<string, object> dict, string key, bool optional = false)
		{
			object value = null;
			if (dict != null && key != null)
			{
				dict.TryGetValue(key, out value);
			}

			IList list = value as IList;
			// Warns when the key is absent or holds something other than a list, unless optional
			// or the dictionary itself is null.
			if (list == null && optional == false && dict != null)
			{
				UnityEngine.Debug.LogWarning("aParam.GetList: \"" + key + "\" is missing");
			}

			return list;
		}

		/// <summary>
		/// 値の配列を T[] にする. null の場合は空の配列.
		/// </summary>
		public static T[] Deserialize_Arr<T>(IList list)
		{
			if (list == null)
			{
				return new T[0];
			}

			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; ++i)
			{
				// Each element is converted on its own, so one bad element becomes default(T)
				// without failing the rest.
				result[i] = ConvertValue<T>(list[i]);
			}

			return result;
		}

		/// <summary>
		/// オブジェクトの配列を T[] にする. null の場合は空の配列.
		/// </summary>
		/// <param name="optional">true: 配列が無くてもよい.</param>
		public static T[] Deserialize_ObjectArr<T>(IList list, bool optional = false) where T : aParam, new()
		{
			if (list == null)
			{
				return new T[0];
			}

			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; ++i)
			{
				T param = new T();
				// An element that is not a JSON object passes null to Deserialize.
				param.Deserialize(list[i] as Dictionary<string, object>);
				result[i] = param;
			}

			return result;
		}

		/// <summary>
		/// 列挙の名前か数値の文字列を T にする. 読めない場合は default(T).
		/// </summary>
		public static T Deserialize_Enum<T>(string value)
		{
			if (string.IsNullOrEmpty(value) || typeof(T).IsEnum == false)
			{
				return default(T);
			}

			try
			{
				// Matches names ignoring case and also accepts numeric strings, so "3" parses even
				// when no member has that value.
				return (T)Enum.Parse(typeof(T), value.Trim(), true);
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		/// <summary>
		/// 値の配列を JSON 配列にする.
		/// </summary>
		/// <param name="isBool">true: true/false で書く.</param>
		/// <param name="isString">true: 文字列として "" で囲む.</param>
		public static string Serialize_Arr<T>(T[] arr, bool isBool, bool isString)
		{
			if (arr == null)
			{
				// Writes the JSON null literal rather than an empty array.
				return "null";
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			for (int i = 0; i < arr.Length; ++i)
			{
				if (i > 0)
				{
					sb.Append(",");
				}

				object value = arr[i];
				if (isBool)
				{
					// Non-bool values go through Convert.ToBoolean, so 1 writes true and 0 writes
					// false.
					bool b = (value is bool) ? (bool)value : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
					sb.Append(b ? "true" : "false");
				}
				else if (isString)
				{
					sb.Append("\"").Append(value == null ? string.Empty : value.ToString()).Append("\"");
				}
				else
				{
					// Invariant culture keeps decimal points as dots in the JSON.
					sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				}
			}
			sb.Append("]");
			return sb.ToString();
		}

		/// <summary>
		/// オブジェクトの配列を JSON 配列にする.
		/// </summary>
		public static string Serialize_ObjectArr<T>(T[] arr) where T : aParam
		{
			if (arr == null)
			{
				return "null";
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			for (int i = 0; i < arr.Length; ++i)
			{
				if (i > 0)
				{
					sb.Append(",");
				}
				// A null element is written as null so positions in the array are kept.
				sb.Append(arr[i] == null ? "null" : arr[i].Serialize());
			}
			sb.Append("]");
			return sb.ToString();
		}

		/// <summary>
		/// 1 つの値を T にする.
		/// </summary>
		private static T ConvertValue<T>(object value)
		{
			if (value == null)
			{
				return default(T);
			}

			// A value already of type T is returned unchanged without conversion.
			if (value is T)
			{
				return (T)value;
			}

			Type type = typeof(T);
			try
			{
				if (type == typeof(bool))
				{
					if (value is string)
					{
						string s = ((string)value).Trim();
						// Lets "1" and "0" stand for booleans; any other text goes to bool.Parse,
						// which ignores case and throws on words it does not know.
						if (s == "1") { return (T)(object)true; }
						if (s == "0" || s == string.Empty) { return (T)(object)false; }
						return (T)(object)bool.Parse(s);
					}
					// Numbers become true when non-zero, so 2 or 0.5 reads as true.
					return (T)(object)(Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0);
				}

				if (type.IsEnum)
				{
					if (value is string)
					{
						return (T)Enum.Parse(type, (string)value, true);
					}
					// Whole numbers arrive as long or double, so they go through Int64 to pick the
					// member; 3.0 selects value 3.
					return (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
				}

				if (type == typeof(string))
				{
					return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
				}

				if (value is bool)
				{
					// Maps bool to 1 or 0 so numeric targets can take it.
					value = ((bool)value) ? 1 : 0;
				}

				// Handles numeric narrowing and numeric strings, e.g. long 3600 or "3600" to int
				// 3600; overflow or bad text throws and lands in the catch.
				return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return default(T);
			}
		}
	}
}
