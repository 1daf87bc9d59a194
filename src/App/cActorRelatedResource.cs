using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// The resources an actor needs beside its own bundle in one mode (eActorCommonSetting): the
	/// mode's common settings directory and the mode's sound cue sheets (CPK files). Loading them
	/// reports the list of what was loaded as JSON (cDataInfo), which callers keep so that a later
	/// run can load the same list without the actor.
	/// </summary>
	public class cActorRelatedResource
	{
		/// <summary>
		/// One related resource: a directory path, or a CPK name (cpk) under "ADX2/".
		/// </summary>
		public class cDataInfo
		{
			public string path;
			public bool cpk;

			public cDataInfo(string path, bool cpk)
			{
				this.path = path;
				this.cpk = cpk;
			}

			public static string SerializeArray(List<cDataInfo> list)
			{
				List<object> array = new List<object>();
				foreach (cDataInfo info in list)
				{
					Dictionary<string, object> item = new Dictionary<string, object>();
					item["path"] = info.path;
					item["cpk"] = info.cpk;
					array.Add(item);
				}
				return MiniJSON.Json.Serialize(array);
			}

			/// <summary>
			/// The list in json, or null when json is not such a list.
			/// </summary>
			public static List<cDataInfo> DeserializeArray(string json)
			{
				List<object> array = MiniJSON.Json.Deserialize(json) as List<object>;
				if (array == null)
				{
					return null;
				}
				List<cDataInfo> list = new List<cDataInfo>();
				foreach (object o in array)
				{
					Dictionary<string, object> item = o as Dictionary<string, object>;
					if (item == null || !item.ContainsKey("path"))
					{
						return null;
					}
					bool cpk = item.ContainsKey("cpk") && item["cpk"] is bool && (bool)item["cpk"];
					list.Add(new cDataInfo(item["path"] as string, cpk));
				}
				return list;
			}
		}

		private cMbActorSettings m_Settings;
		private eActorCommonSetting m_Mode;
		private List<cAssetBundle> m_Bundles = new List<cAssetBundle>();

		public cActorRelatedResource(cMbActorSettings settings, eActorCommonSetting mode)
		{
			m_Settings = settings;
			m_Mode = mode;
		}

		/// <summary>
		/// The related resources of the actor in bundle, in the battle mode.
		/// </summary>
		public static cActorRelatedResource CreateFromAssetBundle(cAssetBundle bundle)
		{
			GameObject go = (bundle != null) ? bundle.Object as GameObject : null;
			cMbActorSettings settings = (go != null) ? go.GetComponent<cMbActorSettings>() : null;
			return new cActorRelatedResource(settings, eActorCommonSetting.Battle);
		}

		/// <summary>
		/// The mode, as an index (0: battle, 1: field, 2: home).
		/// </summary>
		public int index { get { return (int)m_Mode; } }

		private List<cDataInfo> collect()
		{
			List<cDataInfo> list = new List<cDataInfo>();
			list.Add(new cDataInfo(cMbActorSettings.COMMON_SETTINGS_PATH + m_Mode.ToString(), false));
			if (m_Settings != null && m_Settings.SoundQueSheetNames != null && index < m_Settings.SoundQueSheetNames.Length && m_Settings.SoundQueSheetNames[index] != null)
			{
				foreach (string name in m_Settings.SoundQueSheetNames[index].List)
				{
					if (!string.IsNullOrEmpty(name))
					{
						list.Add(new cDataInfo(name, true));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Loads the related resources (kept loaded when permanently); onLoaded gets this and the
		/// JSON list of what was loaded (may be null).
		/// </summary>
		public IEnumerator LoadRelatedResourceAsync(bool permanently, Action<cActorRelatedResource, string> onLoaded)
		{
			cResourceManager rm = cResourceManager.GetInstance();
			List<cDataInfo> list = collect();
			if (rm != null)
			{
				foreach (cDataInfo info in list)
				{
					cAssetBundle ab = info.cpk ? rm.LoadCPK("ADX2/" + info.path) : rm.LoadDirectory(info.path, false, true);
					ab.Permanently = permanently;
					m_Bundles.Add(ab);
				}
				foreach (cAssetBundle ab in m_Bundles)
				{
					while (ab.IsLoading)
					{
						yield return null;
					}
				}
			}
			if (onLoaded != null)
			{
				onLoaded(this, cDataInfo.SerializeArray(list));
			}
		}

		public void UnloadRelatedResourceAsync()
		{
			foreach (cAssetBundle ab in m_Bundles)
			{
				ab.Unload(false);
			}
			m_Bundles.Clear();
		}
	}
}
