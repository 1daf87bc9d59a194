// Stand-in for NGUI's RealTime: time that ignores Time.timeScale, taken from the engine's frame clock.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	/// <summary>Unscaled time since the start, in seconds.</summary>
	public static float time { get { return Time.unscaledTime; } }

	/// <summary>Unscaled length of the last frame, in seconds.</summary>
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
