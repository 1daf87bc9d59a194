/*
 * Marks the kunoichi's weapon as right-handed: it attaches to and starts shown on the right hand,
 * never the left.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// くノ一の武器 (右手).
	/// </summary>
	public class cMbActorControllerCommonWeaponKunoichi : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft() { return false; }
		public static bool isAttachableToRight() { return true; }
		public static bool isShowableLeftInit() { return false; }
		public static bool isShowableRightInit() { return true; }
	}
}
