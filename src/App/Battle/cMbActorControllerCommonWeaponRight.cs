using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 右手に持つ武器 (刀, 斧, 槍, 銃, 杖).
	/// </summary>
	public class cMbActorControllerCommonWeaponRight : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft() { return false; }
		public static bool isAttachableToRight() { return true; }
		public static bool isShowableLeftInit() { return false; }
		public static bool isShowableRightInit() { return true; }
	}
}
