using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Root of a list item in a scroll view: while enabled, it shows its content object only when
/// its bounding widget lies inside the parent panel's view (vertically, or horizontally when
/// CheckHorizontal).
/// </summary>
[AddComponentMenu("Samurai/UI/List Item Root")]
public class cMbUIListItemRoot : MonoBehaviour
{
	/// <summary>
	/// The content shown or hidden (this object's first child when not set).
	/// </summary>
	public GameObject m_ListItemObject;

	/// <summary>
	/// The widget giving the item's size.
	/// </summary>
	public UIWidget m_ScrollControlWidget;

	public bool CheckHorizontal { get; set; }

	public UIPanel ParentPanel { get; set; }

	public GameObject GetListItemObject()
	{
		if( m_ListItemObject == null ) {
			m_ListItemObject = ( transform.childCount > 0 ) ? transform.GetChild( 0 ).gameObject : gameObject;
		}
		return m_ListItemObject;
	}

	public UIWidget GetScrollControlWidget()
	{
		if( m_ScrollControlWidget == null ) {
			m_ScrollControlWidget = GetComponent<UIWidget>();
		}
		return m_ScrollControlWidget;
	}

	void Update()
	{
		if( ParentPanel == null ) {
			return;
		}
		GameObject content = GetListItemObject();
		if( content == gameObject ) {
			return;
		}
		Vector2 size = ParentPanel.GetViewSize();
		Vector3 pos = ParentPanel.transform.InverseTransformPoint( transform.position.x, transform.position.y, transform.position.z );
		float half = CheckHorizontal ? size.x * 0.5f : size.y * 0.5f;
		float value = CheckHorizontal ? pos.x : pos.y;
		UIWidget w = GetScrollControlWidget();
		float margin = ( w != null ) ? ( CheckHorizontal ? w.width : w.height ) : 0.0f;
		CSTransform.SetSafeActive( content, Mathf.Abs( value ) <= half + margin );
	}
}

}
