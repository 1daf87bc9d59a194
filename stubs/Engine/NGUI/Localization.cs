// Stand-in for NGUI's Localization: the dictionary of localized strings, one value a language, read from
// CSV text ("KEY,English,Japanese,..." then one key a line; quoted fields may hold commas, quotes and
// line breaks). Get(key) answers in the selected language (the key itself when it is unknown). Project
// addition kept: AddLoadDictionary(TextAsset) merges a CSV asset into the dictionary.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public delegate byte[] LoadFunction(string path);
	public delegate void OnLocalizeNotification();

	/// <summary>Loads the "Localization" asset when set; otherwise Resources.Load is used.</summary>
	public static LoadFunction loadFunction;

	/// <summary>Called when the language changes.</summary>
	public static OnLocalizeNotification onLocalize;

	/// <summary>Whether the dictionary has been loaded (set it false to load again on next use).</summary>
	public static bool localizationHasBeenSet = false;

	static string[] mLanguages = null;
	static Dictionary<string, string> mOldDictionary = new Dictionary<string, string>();
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static int mLanguageIndex = -1;
	static string mLanguage;

	/// <summary>Every key with its values, one a language (in the order of knownLanguages).</summary>
	public static Dictionary<string, string[]> dictionary
	{
		get
		{
			if (!localizationHasBeenSet) LoadDictionary(PlayerPrefs.GetString("Language", "English"));
			return mDictionary;
		}
		set
		{
			localizationHasBeenSet = (value != null);
			mDictionary = value ?? new Dictionary<string, string[]>();
		}
	}

	/// <summary>The languages of the loaded CSV.</summary>
	public static string[] knownLanguages
	{
		get
		{
			if (!localizationHasBeenSet) LoadDictionary(PlayerPrefs.GetString("Language", "English"));
			return mLanguages;
		}
	}

	/// <summary>The selected language; setting it selects that column (and remembers it).</summary>
	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				mLanguage = PlayerPrefs.GetString("Language", "English");
				LoadAndSelect(mLanguage);
			}
			return mLanguage;
		}
		set
		{
			if (mLanguage != value)
			{
				mLanguage = value;
				LoadAndSelect(value);
			}
		}
	}

	static bool LoadDictionary(string value)
	{
		byte[] bytes = null;
		if (!localizationHasBeenSet)
		{
			if (loadFunction == null)
			{
				TextAsset asset = Resources.Load<TextAsset>("Localization");
				if (asset != null) bytes = asset.bytes;
			}
			else bytes = loadFunction("Localization");
			localizationHasBeenSet = true;
		}
		if (bytes != null && bytes.Length > 0 && LoadCSV(bytes)) return true;
		if (string.IsNullOrEmpty(value)) value = mLanguage;
		return !string.IsNullOrEmpty(value) && mOldDictionary.Count > 0;
	}

	static bool LoadAndSelect(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			if (mDictionary.Count == 0 && !LoadDictionary(value)) return false;
			if (SelectLanguage(value)) return true;
		}
		if (mOldDictionary.Count > 0) return true;
		mOldDictionary.Clear();
		if (string.IsNullOrEmpty(value)) PlayerPrefs.DeleteKey("Language");
		return false;
	}

	static bool SelectLanguage(string lang)
	{
		mLanguageIndex = -1;
		if (mDictionary.Count == 0 || mLanguages == null) return false;
		for (int i = 0; i < mLanguages.Length; ++i)
		{
			if (mLanguages[i] == lang)
			{
				mOldDictionary.Clear();
				mLanguageIndex = i;
				mLanguage = lang;
				PlayerPrefs.SetString("Language", mLanguage);
				if (onLocalize != null) onLocalize();
				UIRoot.Broadcast("OnLocalize");
				return true;
			}
		}
		return false;
	}

	/// <summary>Project addition: merges the CSV asset into the dictionary and selects the current language.</summary>
	public static void AddLoadDictionary(TextAsset asset)
	{
		if (asset == null) return;
		localizationHasBeenSet = true;
		if (LoadCSV(asset.bytes, true) && !string.IsNullOrEmpty(mLanguage)) SelectLanguage(mLanguage);
	}

	public static bool LoadCSV(TextAsset asset) { return LoadCSV(asset, false); }

	public static bool LoadCSV(TextAsset asset, bool merge)
	{
		return asset != null && LoadCSV(asset.bytes, merge);
	}

	public static bool LoadCSV(byte[] bytes) { return LoadCSV(bytes, false); }

	/// <summary>Reads the CSV; merge keeps the keys already there (and their languages).</summary>
	public static bool LoadCSV(byte[] bytes, bool merge)
	{
		if (bytes == null || bytes.Length == 0) return false;
		string text = Encoding.UTF8.GetString(bytes);
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
		List<List<string>> rows = ReadCSV(text);
		if (rows.Count == 0) return false;

		List<string> header = rows[0];
		if (header.Count < 2) return false;
		string[] languages = new string[header.Count - 1];
		for (int i = 0; i < languages.Length; ++i) languages[i] = header[i + 1].Trim();

		if (!merge || mLanguages == null || mDictionary.Count == 0)
		{
			mDictionary.Clear();
			mLanguages = languages;
			for (int r = 1; r < rows.Count; ++r) AddRow(rows[r], null);
			return true;
		}

		// Merge: map the new columns onto the known languages, adding the new ones.
		List<string> known = new List<string>(mLanguages);
		int[] columnOf = new int[languages.Length];
		for (int i = 0; i < languages.Length; ++i)
		{
			int idx = known.IndexOf(languages[i]);
			if (idx < 0)
			{
				known.Add(languages[i]);
				idx = known.Count - 1;
			}
			columnOf[i] = idx;
		}
		if (known.Count != mLanguages.Length)
		{
			mLanguages = known.ToArray();
			List<string> keys = new List<string>(mDictionary.Keys);
			foreach (string key in keys)
			{
				string[] old = mDictionary[key];
				string[] grown = new string[mLanguages.Length];
				for (int i = 0; i < old.Length && i < grown.Length; ++i) grown[i] = old[i];
				mDictionary[key] = grown;
			}
		}
		for (int r = 1; r < rows.Count; ++r) AddRow(rows[r], columnOf);
		return true;
	}

	static void AddRow(List<string> row, int[] columnOf)
	{
		if (row.Count == 0) return;
		string key = row[0];
		if (string.IsNullOrEmpty(key)) return;
		string[] values;
		if (!mDictionary.TryGetValue(key, out values) || values.Length != mLanguages.Length)
		{
			string[] grown = new string[mLanguages.Length];
			if (values != null) for (int i = 0; i < values.Length && i < grown.Length; ++i) grown[i] = values[i];
			values = grown;
		}
		for (int i = 1; i < row.Count; ++i)
		{
			int col = columnOf != null ? (i - 1 < columnOf.Length ? columnOf[i - 1] : -1) : i - 1;
			if (col < 0 || col >= values.Length) continue;
			values[col] = row[i].Replace("\\n", "\n");
		}
		mDictionary[key] = values;
	}

	// Splits CSV text into rows of fields. A field in double quotes may hold commas, line breaks and
	// doubled quotes. Blank lines are skipped.
	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool inQuotes = false;
		bool fieldStarted = false;

		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (inQuotes)
			{
				if (ch == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
					else inQuotes = false;
				}
				else field.Append(ch);
				continue;
			}
			if (ch == '"' && field.Length == 0) { inQuotes = true; fieldStarted = true; }
			else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; fieldStarted = true; }
			else if (ch == '\r' || ch == '\n')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (fieldStarted || field.Length > 0) row.Add(field.ToString());
				if (row.Count > 0) rows.Add(row);
				row = new List<string>();
				field.Length = 0;
				fieldStarted = false;
			}
			else { field.Append(ch); fieldStarted = true; }
		}
		if (fieldStarted || field.Length > 0) row.Add(field.ToString());
		if (row.Count > 0) rows.Add(row);
		return rows;
	}

	/// <summary>Replaces the dictionary with a single language's key/value pairs.</summary>
	public static void Set(string languageName, Dictionary<string, string> dictionary)
	{
		mLanguage = languageName;
		PlayerPrefs.SetString("Language", mLanguage);
		mOldDictionary = dictionary ?? new Dictionary<string, string>();
		localizationHasBeenSet = true;
		mLanguageIndex = -1;
		mLanguages = new string[] { languageName };
		if (onLocalize != null) onLocalize();
		UIRoot.Broadcast("OnLocalize");
	}

	/// <summary>Sets one key's value for the selected language.</summary>
	public static void Set(string key, string value)
	{
		string[] values;
		if (mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out values) && mLanguageIndex < values.Length)
			values[mLanguageIndex] = value;
		else mOldDictionary[key] = value;
	}

	/// <summary>The value of key in the selected language; the key itself when there is none.</summary>
	public static string Get(string key)
	{
		if (!localizationHasBeenSet) LoadDictionary(PlayerPrefs.GetString("Language", "English"));
		if (key == null) return null;
		if (mLanguageIndex < 0 && !string.IsNullOrEmpty(mLanguage)) SelectLanguage(mLanguage);

		string val;
		string[] vals;
		if (mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals))
		{
			if (mLanguageIndex < vals.Length && vals[mLanguageIndex] != null) return vals[mLanguageIndex];
		}
		if (mOldDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	/// <summary>string.Format over the localized value of key.</summary>
	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	/// <summary>Whether key has a value (in any language).</summary>
	public static bool Exists(string key)
	{
		if (!localizationHasBeenSet) LoadDictionary(PlayerPrefs.GetString("Language", "English"));
		return mDictionary.ContainsKey(key) || mOldDictionary.ContainsKey(key);
	}
}
