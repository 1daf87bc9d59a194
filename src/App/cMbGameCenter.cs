using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Game Center / achievements window, on the supervisor's plugin object
	/// (cMbSupervisor.GenerateGameCenter). Mission achievements are reserved by mission ID and
	/// sent when a platform account is signed in; with no such account here they stay reserved,
	/// and the achievements and leaderboard screens do not open.
	/// </summary>
	public class cMbGameCenter : MonoBehaviour
	{
		private static cMbGameCenter g_instance = null;

		/// <summary>
		/// Reserved achievement progress (mission ID, count).
		/// </summary>
		private static Dictionary<uint, int> g_reserved = new Dictionary<uint, int>();

		public static cMbGameCenter GetInstance()
		{
			return g_instance;
		}

		/// <summary>
		/// Reserves achievement progress for a mission.
		/// </summary>
		public static void reserveAchivementGameMission(uint missionID, int count)
		{
			int now;
			g_reserved.TryGetValue(missionID, out now);
			g_reserved[missionID] = now + count;
		}

		private void Awake()
		{
			g_instance = this;
		}

		private void OnDestroy()
		{
			if (g_instance == this)
			{
				g_instance = null;
			}
		}

		/// <summary>
		/// Opens the platform's achievements screen (none without a signed-in account).
		/// </summary>
		public void ShowAchivementsUI()
		{
			Debug.Log("GameCenter: no platform account; achievements screen not shown");
		}

		/// <summary>
		/// Opens the platform's leaderboard screen (none without a signed-in account).
		/// </summary>
		public void ShowLeaderboardUI()
		{
			Debug.Log("GameCenter: no platform account; leaderboard screen not shown");
		}
	}
}
