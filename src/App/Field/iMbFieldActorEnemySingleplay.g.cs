using UnityEngine;

namespace Samurai.App.Field {
	/// <summary>
	/// シングルプレイで動作するエネミー専用のインターフェース
	/// </summary>
	public interface iMbFieldActorEnemySingleplay {
		void move();
	}
}
