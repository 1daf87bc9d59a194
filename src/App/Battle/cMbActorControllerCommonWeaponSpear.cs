/*
 * Marks the spear as a right-hand weapon: it attaches to and starts shown on the right, never the
 * left.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 槍 (右手に持つ).
	/// </summary>
	public class cMbActorControllerCommonWeaponSpear : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft() { return false; }
		public static bool isAttachableToRight() { return true; }
		public static bool isShowableLeftInit() { return false; }
		public static bool isShowableRightInit() { return true; }
	}
}
