using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// A grid that shows a long parameter list (SetParam) with a fixed number of reusable items
/// (at most GridItemMax). The first shown row follows the scroll of ParentPanel; each item is
/// placed in its cell and given its parameter index.
/// </summary>
[AddComponentMenu("Samurai/UI/Virtual Grid")]
public class cMbUIVirtualGrid : MonoBehaviour
{
	public int m_GridItemMax = 30;
	public int m_MaxPerLine = 1;
	public float m_CellWidth = 100.0f;
	public float m_CellHeight = 100.0f;
	public bool m_Horizontal = false;

	private List<cMbUIVirtualGridItem> m_Items = new List<cMbUIVirtualGridItem>();
	private ArrayList m_Param = new ArrayList();
	private int m_TopLine = 0;
	private bool m_CoroutineMode = false;
	private Vector3 m_PanelStart;
	private UIPanel m_ParentPanel;

	//----------------------------------------------------------------------------
	public int GridItemMax { get { return m_GridItemMax; } }

	public int GridItemCount { get { return m_Items.Count; } }

	public int ParamCount { get { return m_Param != null ? m_Param.Count : 0; } }

	public ArrayList Param { get { return m_Param; } }

	/// <summary>
	/// The scroll panel whose position decides the first shown line.
	/// </summary>
	public UIPanel ParentPanel {
		get { return m_ParentPanel; }
		set {
			m_ParentPanel = value;
			if( value != null ) {
				m_PanelStart = value.transform.localPosition;
			}
		}
	}

	//----------------------------------------------------------------------------
	// Items

	/// <summary>
	/// Adds a reusable item (made a child of the grid).
	/// </summary>
	public void AddItem( cMbUIVirtualGridItem item )
	{
		if( item == null || m_Items.Contains( item ) ) {
			return;
		}
		CSTransform.SetParentNoChangeLocalTransform( item.gameObject, gameObject );
		m_Items.Add( item );
		PlaceItem( m_Items.Count - 1 );
	}

	public void RemoveItem( GameObject obj )
	{
		m_Items.RemoveAll( x => x == null || x.gameObject == obj );
	}

	/// <summary>
	/// Makes GridItemMax items by copying the template child at templateIndex.
	/// </summary>
	public void CreateItems( int templateIndex )
	{
		Transform template = null;
		if( templateIndex >= 0 && templateIndex < transform.childCount ) {
			template = transform.GetChild( templateIndex );
		} else {
			template = transform.Find( "Item" );
		}
		GameObject source = ( template != null ) ? template.gameObject : new GameObject( "Item" );
		if( template == null ) {
			CSTransform.SetParentAndResetTransform( source, gameObject );
		}
		m_Items.Clear();
		AddItem( GetOrAddItem( source ) );
		while( m_Items.Count < m_GridItemMax ) {
			GameObject clone = (GameObject)Object.Instantiate( source );
			clone.name = source.name;
			AddItem( GetOrAddItem( clone ) );
		}
	}

	private static cMbUIVirtualGridItem GetOrAddItem( GameObject obj )
	{
		cMbUIVirtualGridItem item = obj.GetComponent<cMbUIVirtualGridItem>();
		if( item == null ) {
			item = obj.AddComponent<cMbUIVirtualGridItem>();
		}
		return item;
	}

	public GameObject GetGridItem( int index )
	{
		if( index < 0 || index >= m_Items.Count || m_Items[index] == null ) {
			return null;
		}
		return m_Items[index].gameObject;
	}

	//----------------------------------------------------------------------------
	// Parameters

	public void SetParam( ArrayList param )
	{
		m_Param = param ?? new ArrayList();
		Apply( false );
	}

	/// <summary>
	/// Every item is cleared; the parameters stay (the lists refill theirs in place and Refresh shows them again).
	/// </summary>
	public void Clear()
	{
		foreach( cMbUIVirtualGridItem item in m_Items ) {
			if( item != null ) {
				item.ApplyParam( null, -1, false );
			}
		}
	}

	/// <summary>
	/// Gives every item its parameter again.
	/// </summary>
	public void Refresh()
	{
		UpdateTopLine();
		Apply( false );
	}

	/// <summary>
	/// Refresh with every item told its parameter may have changed.
	/// </summary>
	public void ForceUpdate()
	{
		UpdateTopLine();
		Apply( true );
	}

	/// <summary>
	/// Back to the first line.
	/// </summary>
	public void ResetPosition()
	{
		if( m_ParentPanel != null ) {
			m_PanelStart = m_ParentPanel.transform.localPosition;
		}
		m_TopLine = 0;
		Apply( false );
	}

	/// <summary>
	/// Follows the scroll every frame until CoroutineModeEnd.
	/// </summary>
	public IEnumerator CoroutineMode()
	{
		m_CoroutineMode = true;
		while( m_CoroutineMode && this != null ) {
			if( UpdateTopLine() ) {
				Apply( false );
			}
			yield return null;
		}
	}

	public void CoroutineModeEnd()
	{
		m_CoroutineMode = false;
	}

	void Update()
	{
		if( m_CoroutineMode ) {
			return;
		}
		if( UpdateTopLine() ) {
			Apply( false );
		}
	}

	//----------------------------------------------------------------------------
	private bool UpdateTopLine()
	{
		if( m_ParentPanel == null ) {
			return false;
		}
		Vector3 move = m_ParentPanel.transform.localPosition - m_PanelStart;
		float scroll = m_Horizontal ? -move.x : move.y;
		float cell = m_Horizontal ? m_CellWidth : m_CellHeight;
		int line = ( cell > 0.0f ) ? Mathf.Max( 0, Mathf.FloorToInt( scroll / cell ) ) : 0;
		int perLine = Mathf.Max( 1, m_MaxPerLine );
		int lines = ( ParamCount + perLine - 1 ) / perLine;
		int shownLines = Mathf.Max( 1, m_Items.Count / perLine );
		line = Mathf.Min( line, Mathf.Max( 0, lines - shownLines ) );
		if( line == m_TopLine ) {
			return false;
		}
		m_TopLine = line;
		return true;
	}

	private void Apply( bool refresh )
	{
		int perLine = Mathf.Max( 1, m_MaxPerLine );
		int top = m_TopLine * perLine;
		for( int i = 0; i < m_Items.Count; ++i ) {
			cMbUIVirtualGridItem item = m_Items[i];
			if( item == null ) {
				continue;
			}
			int index = top + i;
			item.ApplyParam( m_Param, index, refresh );
			PlaceItemAt( item, index );
		}
	}

	private void PlaceItem( int i )
	{
		PlaceItemAt( m_Items[i], m_TopLine * Mathf.Max( 1, m_MaxPerLine ) + i );
	}

	private void PlaceItemAt( cMbUIVirtualGridItem item, int index )
	{
		int perLine = Mathf.Max( 1, m_MaxPerLine );
		int line = index / perLine;
		int col = index % perLine;
		Vector3 pos = m_Horizontal
			? new Vector3( line * m_CellWidth, -col * m_CellHeight, 0.0f )
			: new Vector3( col * m_CellWidth, -line * m_CellHeight, 0.0f );
		item.transform.localPosition = pos;
	}
}

}
