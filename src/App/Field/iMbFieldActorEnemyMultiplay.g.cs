using UnityEngine;

namespace Samurai.App.Field{
	/// <summary>
	/// マルチプレイで動作するエネミー専用のインターフェース
	/// </summary>
	public interface iMbFieldActorEnemyMultiplay{
		void move(int targetX, int targetY);
	}
}
