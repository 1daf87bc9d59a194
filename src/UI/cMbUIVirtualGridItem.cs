using System.Collections;
using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// One reusable item of a cMbUIVirtualGrid. The grid tells it which parameter it shows through
/// OnChangeParam (a new parameter), OnRefresh (the same parameter again) and OnClear (none).
/// </summary>
public class cMbUIVirtualGridItem : MonoBehaviour
{
	public delegate void dChangeParam( ArrayList array, int index );
	public delegate void dClear();

	/// <summary>
	/// The item now shows array[index].
	/// </summary>
	public dChangeParam OnChangeParam;

	/// <summary>
	/// The item shows nothing.
	/// </summary>
	public dClear OnClear;

	/// <summary>
	/// The item's parameter may have changed in place.
	/// </summary>
	public dChangeParam OnRefresh;

	private int m_ParamIndex = -1;

	/// <summary>
	/// Index of the shown parameter, -1 when none.
	/// </summary>
	public int ParamIndex {
		get { return m_ParamIndex; }
		set { m_ParamIndex = value; }
	}

	/// <summary>
	/// The widget that bounds the item (for visibility in the scroll view).
	/// </summary>
	public UIWidget Widget { get; set; }

	/// <summary>
	/// Called by the grid.
	/// </summary>
	public void ApplyParam( ArrayList array, int index, bool refresh )
	{
		if( array == null || index < 0 || index >= array.Count ) {
			m_ParamIndex = -1;
			if( OnClear != null ) {
				OnClear();
			}
			return;
		}
		bool same = ( m_ParamIndex == index );
		m_ParamIndex = index;
		if( refresh || same ) {
			if( OnRefresh != null ) {
				OnRefresh( array, index );
				return;
			}
		}
		if( OnChangeParam != null ) {
			OnChangeParam( array, index );
		}
	}
}

}
