using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Holder of the push notification service on the plugin monitor object (kept across scenes).
	/// The service itself is reached through GrowthPush.GetInstance().
	/// </summary>
	[AddComponentMenu("Samurai/Common/GrowthPush")]
	public class cMbGrowthPush : MonoBehaviour
	{
	}
}
