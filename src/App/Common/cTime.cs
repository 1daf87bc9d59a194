/*
 * Keeps a game clock that starts either from the game manager's GameServer time or from a given
 * moment, then runs forward on the device clock. A constructor or update(string) sets the base
 * time. Each update() call adds the device time passed since the previous update, so the clock
 * only advances when update() is called. update(string) also marks the sync moment that
 * MinutesFromSync counts from. Strings that cannot be parsed fall back to DateTime tick 0 instead
 * of throwing.
 */
using System;
using System.Globalization;

namespace Samurai.App.Common
{
	[System.Serializable]
	public class cTime {
		/// <summary>
		/// The zzz specifier appends the UTC offset with a colon, for example +09:00.
		/// </summary>
		public static readonly string	ISO8601FORMAT = "yyyy-MM-dd'T'HH:mm:sszzz";

		private DateTime	m_Time;
		private DateTime	m_UpdateTime;
		private DateTime	m_SyncTime;

		/// <summary>
		/// Takes the GameServer time only when the game manager, ParamManager and GameServer all
		/// exist; otherwise it uses local time. The sync mark starts at a fixed placeholder, so
		/// MinutesFromSync stays large until update(string) runs.
		/// </summary>
		public cTime() {
			cGameManager	gm_instance = cGameManager.GetInstance();
			if(gm_instance != null && gm_instance.ParamManager != null &&
					gm_instance.ParamManager.GameServer != null) {
				m_Time = gm_instance.ParamManager.GameServer.Time.Time;
			} else {
				m_Time = DateTime.Now;
			}
			m_UpdateTime = DateTime.Now;
			m_SyncTime = new DateTime(2000,1,1);
		}

		public cTime(int y,int m,int d,int h,int min,int sec) {
			m_Time = new DateTime(y,m,d,h,min,sec);
			m_UpdateTime = DateTime.Now;
			m_SyncTime = new DateTime(2000,1,1);
		}

		public cTime(string datetime) {
			try {
				// RoundtripKind keeps a trailing 'Z' as a UTC value instead of converting it to
				// local time. Only FormatException is caught; any other parse failure propagates
				// to the caller.
				m_Time = DateTime.Parse(datetime, null, DateTimeStyles.RoundtripKind);
			} catch(FormatException) {
				m_Time = new DateTime(0);
			}
			m_UpdateTime = DateTime.Now;
			m_SyncTime = new DateTime(2000,1,1);
		}

		public cTime(cTime t) {
			m_Time = t.m_Time;
			m_UpdateTime = t.m_UpdateTime;
			m_SyncTime = t.m_SyncTime;
		}

		public void	update(string param) {
			try {
				m_Time = DateTime.Parse(param, null, DateTimeStyles.RoundtripKind);
			} catch(FormatException) {
				m_Time = new DateTime(0);
			}
			// Both marks are set to now. Later update() calls measure elapsed time from this
			// moment, and MinutesFromSync counts from it.
			m_SyncTime = m_UpdateTime = DateTime.Now;
		}

		/// <summary>
		/// Adds the device time elapsed since the last update. For example, if update(string) set
		/// 12:00:00 and update() runs 90 s later, the time becomes 12:01:30. A copy made with the
		/// copy constructor keeps the same update mark, so it advances the same way.
		/// </summary>
		public void	update() {
			if(DateTime.Now != m_UpdateTime) {
				TimeSpan	add = DateTime.Now - m_UpdateTime;
				m_Time += add;
				m_UpdateTime = DateTime.Now;
			}
		}

		// 前回通信から現在までの経過分を返す.
		public int		MinutesFromSync { get { return (int)((DateTime.Now - m_SyncTime).TotalMinutes); } }

		public DateTime	Time		{ get { return m_Time; } }
		public int		Year		{ get { return m_Time.Year; } }
		public int		Month		{ get { return m_Time.Month; } }
		public int		Day			{ get { return m_Time.Day; } }
		public int		Hour		{ get { return m_Time.Hour; } }
		public int		Minute		{ get { return m_Time.Minute; } }
		public int		Second		{ get { return m_Time.Second; } }
		public DayOfWeek DayOfWeek	{ get { return m_Time.DayOfWeek; } }

		// 100 nsec 1万分の1ミリ秒 1e-7
		public long		Ticks		{ get { return m_Time.Ticks; } }

		//
		//  時間加算
		//
		public void		add(int Day,int Hour,int Minute,int Second) {
			TimeSpan	span = new TimeSpan(Day,Hour,Minute,Second);
			m_Time = m_Time.Add(span);
		}
			
		//
		//   時間比較、２つの時間の差を返す
		//
		public int		compare(cTime t) {
			if(m_Time < t.m_Time) return 1;
			else if(m_Time > t.m_Time) return -1;
			return 0;
		}
		/// <summary>
		/// Always returns a non-negative span. For example, 10:00 against 10:05 gives 5 minutes in
		/// either order.
		/// </summary>
		public TimeSpan	diff(cTime t) {
			if(compare(t) > 0)	{
				return (t.m_Time - m_Time);
			}
			return m_Time - t.m_Time;
		}
		/*****************************************
		*  表示情報の取得
		******************************************/
		public string	Text {
			get {
				// The format pattern is fetched from the text table under CommonDateTimeFormat, so
				// the output follows the localized layout.
				return m_Time.ToString(Samurai.App.Text.Get("CommonDateTimeFormat"));
			}
		}

		public string IsoString {
			get {
				return m_Time.ToString(ISO8601FORMAT);
			}
		}
	}
}
