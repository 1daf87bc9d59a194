namespace Samurai
{
	/// <summary>
	/// 分析(アナリティクス)へのイベント送信.
	/// 分析 SDK はこのビルドに含まれないので, イベントは送らずに捨てる.
	/// </summary>
	public static class cMetaps
	{
		/// <summary> アイテム・通貨の消費. </summary>
		public static void TrackSpendItem(string category, string id, long count)
		{
		}

		/// <summary> インストール(初回起動). </summary>
		public static void TrackEventInstall()
		{
		}

		/// <summary> 戦闘演出のスキップ. </summary>
		public static void TrackEventBattleSkip(string message)
		{
		}

		/// <summary> 終了時のシーン. </summary>
		public static void TrackEventLastSceneAccess(string sceneName)
		{
		}

		/// <summary> 中断時のシーン. </summary>
		public static void TrackEventSuspendSceneAccess(string sceneName)
		{
		}

		/// <summary> 再開時のシーン. </summary>
		public static void TrackEventResumeSceneAccess(string sceneName)
		{
		}
	}
}
