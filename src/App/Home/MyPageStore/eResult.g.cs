using UnityEngine;

namespace Samurai.App.Home.MyPageStore {
	public enum eResult {
		None = 0,
		OK = 1,
		Cancel = 2,
		Shotage = 3,
	}
}
