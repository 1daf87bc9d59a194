/*
 * Marks the bow as a left-hand weapon: it attaches to and starts shown on the left, never the
 * right.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 弓 (左手に持つ).
	/// </summary>
	public class cMbActorControllerCommonWeaponBow : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft() { return true; }
		public static bool isAttachableToRight() { return false; }
		public static bool isShowableLeftInit() { return true; }
		public static bool isShowableRightInit() { return false; }
	}
}
