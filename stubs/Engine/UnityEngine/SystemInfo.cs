// Stands in for UnityEngine.SystemInfo: facts about the device, taken from this machine where they exist.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string s_DeviceId;

		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		public static string deviceModel { get { return "StandIn"; } }

		public static string deviceName { get { return Environment.MachineName; } }

		/// <summary>A stable id of this machine (settable for tests).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceId == null)
				{
					using (var md5 = System.Security.Cryptography.MD5.Create())
					{
						byte[] h = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
						s_DeviceId = BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
					}
				}
				return s_DeviceId;
			}
			set { s_DeviceId = value; }
		}
	}
}
