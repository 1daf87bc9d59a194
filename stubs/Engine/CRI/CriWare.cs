// Stand-in for the CRIWARE Unity plugin's CriWare class: where the plugin's streaming assets are.
using UnityEngine;

public static class CriWare
{
	public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
}
