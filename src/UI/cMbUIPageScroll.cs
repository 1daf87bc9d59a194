using System.Collections.Generic;
using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Pages laid side by side (or one below the other) and shown one at a time: a swipe on the
/// control (CheckInputAndAction) or ChangePage moves to another page. Each page has a title
/// (a Text key) shown in the "Title" label when it is current.
/// </summary>
[AddComponentMenu("Samurai/UI/PageScroll")]
public class cMbUIPageScroll : MonoBehaviour
{
	private class cPage
	{
		public GameObject obj;
		public string title;
	}

	public ePageScrollDirection m_Direction = ePageScrollDirection.LeftToRight;
	public float m_PageSize = 640.0f;
	public float m_MoveTime = 0.2f;
	public UILabel m_TitleLabel;
	public cMbUIControlSwipe m_Swipe;

	private List<cPage> m_Pages = new List<cPage>();
	private int m_CurrentIndex = 0;
	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Timer = -1.0f;

	public int CurrentIndex { get { return m_CurrentIndex; } }

	public int PageCount { get { return m_Pages.Count; } }

	//----------------------------------------------------------------------------
	public void AddPage( GameObject page, string titleKey )
	{
		if( page == null ) {
			return;
		}
		RemovePage( page );
		CSTransform.SetParentNoChangeLocalTransform( page, gameObject, true );
		m_Pages.Add( new cPage { obj = page, title = titleKey } );
	}

	public void RemovePage( GameObject page )
	{
		m_Pages.RemoveAll( p => p.obj == page );
		if( m_CurrentIndex >= m_Pages.Count ) {
			m_CurrentIndex = Mathf.Max( 0, m_Pages.Count - 1 );
		}
	}

	/// <summary>
	/// Lays the pages out in order and snaps to the current one.
	/// </summary>
	public void Reposition()
	{
		for( int i = 0; i < m_Pages.Count; ++i ) {
			if( m_Pages[i].obj != null ) {
				m_Pages[i].obj.transform.localPosition = PagePosition( i );
			}
		}
		ChangePage( m_CurrentIndex, false );
	}

	/// <summary>
	/// Shows the page, moving to it when animate.
	/// </summary>
	public void ChangePage( int index, bool animate )
	{
		if( m_Pages.Count == 0 ) {
			m_CurrentIndex = 0;
			return;
		}
		m_CurrentIndex = Mathf.Clamp( index, 0, m_Pages.Count - 1 );
		Vector3 target = -PagePosition( m_CurrentIndex );
		if( animate && m_MoveTime > 0.0f ) {
			m_From = transform.localPosition;
			m_To = target;
			m_Timer = 0.0f;
		} else {
			transform.localPosition = target;
			m_Timer = -1.0f;
		}
		UILabel label = TitleLabel;
		if( label != null ) {
			label.text = Text.Get( m_Pages[m_CurrentIndex].title );
		}
	}

	/// <summary>
	/// Turns the page on a swipe.
	/// </summary>
	public void CheckInputAndAction()
	{
		cMbUIControlSwipe swipe = Swipe;
		if( swipe == null ) {
			return;
		}
		bool horizontal = ( m_Direction == ePageScrollDirection.LeftToRight );
		if( swipe.IsSwipe( horizontal ? eSwipeDirection.Left : eSwipeDirection.Up ) ) {
			if( m_CurrentIndex < m_Pages.Count - 1 ) {
				ChangePage( m_CurrentIndex + 1, true );
			}
		} else if( swipe.IsSwipe( horizontal ? eSwipeDirection.Right : eSwipeDirection.Down ) ) {
			if( m_CurrentIndex > 0 ) {
				ChangePage( m_CurrentIndex - 1, true );
			}
		}
	}

	void Update()
	{
		if( m_Timer < 0.0f ) {
			return;
		}
		m_Timer += UnityEngine.Time.unscaledDeltaTime;
		float t = Mathf.Clamp01( m_Timer / m_MoveTime );
		transform.localPosition = Vector3.Lerp( m_From, m_To, t );
		if( t >= 1.0f ) {
			m_Timer = -1.0f;
		}
	}

	//----------------------------------------------------------------------------
	private Vector3 PagePosition( int index )
	{
		return ( m_Direction == ePageScrollDirection.LeftToRight )
			? new Vector3( index * m_PageSize, 0.0f, 0.0f )
			: new Vector3( 0.0f, -index * m_PageSize, 0.0f );
	}

	private UILabel TitleLabel {
		get {
			if( m_TitleLabel == null ) {
				GameObject obj = CSTransform.SearchObjectFromName( gameObject, "Title" );
				if( obj != null ) {
					m_TitleLabel = obj.GetComponent<UILabel>();
				}
			}
			return m_TitleLabel;
		}
	}

	private cMbUIControlSwipe Swipe {
		get {
			if( m_Swipe == null ) {
				m_Swipe = GetComponent<cMbUIControlSwipe>();
			}
			return m_Swipe;
		}
	}
}

}
