using UnityEngine;

namespace Samurai.UI {
	// file = ページをスクロールさせる.md

	/// <summary>
	/// スクロールの向き
	/// </summary>
	[AddComponentMenu("Samurai/UI/PageScroll")]
	public enum ePageScrollDirection {
		TopToBottom = 0,
		LeftToRight = 1,
	}
}
