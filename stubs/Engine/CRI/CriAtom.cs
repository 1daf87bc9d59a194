// Stand-in for CRI ADX2's CriAtom component (CRIWARE Unity plugin): the library-wide list of cue sheets and the
// DSP bus setting. It keeps what is added and removed; it loads no ACB/AWB file and plays nothing.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	public string acfFile = "";
	public CriAtomCueSheet[] cueSheets = {};
	public string dspBusSetting = "";
	public bool dontDestroyOnLoad = false;

	private static CriAtom instance;
	private static readonly List<CriAtomCueSheet> sheets = new List<CriAtomCueSheet>();
	private static string attachedDspBusSetting = "";

	/// <summary>The DSP bus setting attached last ("" when detached).</summary>
	public static string AttachedDspBusSetting { get { return attachedDspBusSetting; } }

	private void Awake()
	{
		instance = this;
		Refresh();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>Registers a cue sheet under its name (a sheet of the same name is replaced).</summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null, bool loadAwbOnMemory = false)
	{
		sheets.RemoveAll(s => s.name == name);
		var sheet = new CriAtomCueSheet();
		sheet.name = name;
		sheet.acbFile = acbFile;
		sheet.awbFile = awbFile;
		sheet.acb = new CriAtomExAcb(acbFile, awbFile);
		sheets.Add(sheet);
		Refresh();
		return sheet;
	}

	public static void RemoveCueSheet(string name)
	{
		foreach (var sheet in sheets.FindAll(s => s.name == name))
		{
			if (sheet.acb != null)
			{
				sheet.acb.Dispose();
			}
		}
		sheets.RemoveAll(s => s.name == name);
		Refresh();
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		return sheets.Find(s => s.name == name);
	}

	public static void AttachDspBusSetting(string settingName)
	{
		attachedDspBusSetting = settingName ?? "";
	}

	public static void DetachDspBusSetting()
	{
		attachedDspBusSetting = "";
	}

	private static void Refresh()
	{
		if (instance != null)
		{
			instance.cueSheets = sheets.ToArray();
		}
	}
}
