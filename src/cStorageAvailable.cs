using System;
using System.IO;
using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// Free storage where the game keeps its data.
	/// </summary>
	public static class cStorageAvailable
	{
		/// <summary>
		/// Free megabytes on the drive of the persistent data folder.
		/// </summary>
		public static long GetMB()
		{
			try
			{
				string path = Path.GetFullPath(Application.persistentDataPath);
				DriveInfo drive = new DriveInfo(Path.GetPathRoot(path));
				return drive.AvailableFreeSpace / (1024 * 1024);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return long.MaxValue / (1024 * 1024);
			}
		}
	}
}
