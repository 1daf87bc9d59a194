using UnityEngine;
using System;

namespace Samurai {
	namespace App {
		namespace Common {
			/// <summary>
			/// 選択の種類
			/// イベント用
			/// </summary>
			public enum eSelectTarget {
				None,		// なし
				Random,		// ランダム
				EnemyAll,	//全敵
				HighestHP,	//最高HP
				HighestHate,//最高憎しみ
				WeakEnemy,
				/// <summary>
				/// Max holds the count of kinds only while every new target is added above it.
				/// </summary>
				Max,
			}
		}
	}
}
