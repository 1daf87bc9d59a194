using System;
using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// Frees memory: on the platform's low-memory warning (OnReceiveMemoryWarning message) and
	/// when the game asks.
	/// </summary>
	[AddComponentMenu("Samurai/Common/Memory Warning Reciever")]
	public class cMbMemoryWarningReciever : MonoBehaviour
	{
		/// <summary>
		/// Collects garbage.
		/// </summary>
		public static void GCCollect()
		{
			GC.Collect();
		}

		/// <summary>
		/// Unloads the assets nothing refers to.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Unloads unused assets and collects garbage.
		/// </summary>
		public static void UnusedUnloadMemory()
		{
			UnloadUnusedAssets();
			GCCollect();
		}

		public void OnReceiveMemoryWarning(string message)
		{
			Debug.LogWarning("memory warning : " + message);
			UnusedUnloadMemory();
		}
	}
}
