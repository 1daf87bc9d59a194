/*
 * Derives current AP from a base value and the server time of that base, both set by setAp or
 * update.
 */
using System;

using UnityEngine;

using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Common
{
	public partial class cPlayer {
		private cGameParamManager ParamManager {
			get {
				if(this.m_ParamManager == null) {
					this.m_ParamManager = cGameManager.GetInstance().ParamManager;
				}
				return this.m_ParamManager;
			}
		}

		/// <summary>
		/// 次に体力が回復するまでの秒数を返す
		/// </summary>
		/// <returns></returns>
		public int cure() {
			int sec = 0;
			if(Ap < ApMax) { // オーバーフロー対策
				cTime cur = ParamManager.GameServer.Time;
				TimeSpan diff = cur.diff(m_ApBaseTime);
				int diffSec = (int)diff.TotalSeconds;
				// Adds one AP for each full ApRecoverSec elapsed and returns the seconds until the
				// next point. With a base of 10 and a 300 s interval, 700 s later AP is 12 and the
				// return value is 200. At ApMax it returns 0.
				m_Ap = (int)(this.m_ApBase + (diffSec / ParamManager.ApRecoverSec));
				if(Ap < ApMax) {
					sec = ParamManager.ApRecoverSec - (diffSec % ParamManager.ApRecoverSec);
				} else {
					m_Ap = ApMax;
				}
			}
			return sec;
		}

		/// <summary>
		/// 体力を設定する
		/// </summary>
		/// <param name="Ap">体力</param>
		public void setAp(int Ap) { // ステータス情報から呼ばれる
			// Caps at ApLimit, not ApMax, and restarts the recovery clock at the current server
			// time.
			this.m_Ap = Ap <= ParamManager.ApLimit ? Ap : ParamManager.ApLimit;
			this.m_ApBase = this.m_Ap;
			this.m_ApBaseTime = new cTime(ParamManager.GameServer.Time); // 現在のサーバー時刻を設定にする
		}
		public void setAp(int Ap, string At) {
			this.m_Ap = Ap <= ParamManager.ApLimit ? Ap : ParamManager.ApLimit;
			this.m_ApBase = this.m_Ap;
			this.m_ApBaseTime = new cTime(At);
		}
	}
}
