/*
 * Points every UIDragScrollView under a list row, inactive children included, at the UIScrollView
 * on the given view object, so dragging the row scrolls that view.
 */
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// リストの一行をスクロールビューにつなぐ: 行の中のドラッグ (UIDragScrollView) を
	/// すべてそのスクロールビューに向け, 行のドラッグでビューで動くようにする.
	/// </summary>
	public static class cListPanelUtility
	{
		public static void Initialize( GameObject scrollview, GameObject item )
		{
			if( scrollview == null || item == null ) {
				return;
			}
			UIScrollView view = scrollview.GetComponent<UIScrollView>();
			foreach( UIDragScrollView drag in item.GetComponentsInChildren<UIDragScrollView>( true ) ) {
				drag.scrollView = view;
			}
		}
	}
}
