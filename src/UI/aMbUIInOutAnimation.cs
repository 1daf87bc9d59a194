using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Base of the in/out (show/hide) animations of a UI part. A prefab controller collects them
/// (ShowInit), waits for IsInitialize, then drives them with Show/Hide and polls IsPlaying.
/// Subclasses start their tween in StartShowAnim/StartHideAnim, clear m_play and call
/// FinishAnim when it ends. The resting position is saved in m_backupPosition; IsInitialize
/// turns true once the anchor is settled (StartAnchor, from Start) or when a subclass sets
/// m_initialize itself.
/// </summary>
public abstract class aMbUIInOutAnimation : MonoBehaviour
{
	/// <summary>
	/// An animation is running.
	/// </summary>
	protected bool m_play;

	/// <summary>
	/// The resting local position.
	/// </summary>
	protected Vector3 m_backupPosition;

	/// <summary>
	/// Ready to play.
	/// </summary>
	protected bool m_initialize;

	private bool m_awakeEnd;
	private bool m_show;

	//----------------------------------------------------------------------------
	public virtual void Awake()
	{
		m_awakeEnd = true;
		m_backupPosition = transform.localPosition;
	}

	/// <summary>
	/// Saves the resting position before the anchors move it; false when the part cannot be
	/// animated.
	/// </summary>
	protected bool AwakeAnchor()
	{
		m_backupPosition = transform.localPosition;
		return true;
	}

	/// <summary>
	/// Takes the settled position (after the anchors ran) as the resting position.
	/// </summary>
	protected void StartAnchor()
	{
		m_backupPosition = transform.localPosition;
		m_initialize = true;
	}

	/// <summary>
	/// Base Awake has run.
	/// </summary>
	public bool AwakeEnd { get { return m_awakeEnd; } }

	public bool IsInitialize { get { return m_initialize; } }

	public bool IsPlaying { get { return m_play; } }

	/// <summary>
	/// The last request was a show.
	/// </summary>
	public bool IsShow { get { return m_show; } }

	//----------------------------------------------------------------------------
	/// <summary>
	/// Made ready for a new show (ShowInit of the prefab controller).
	/// </summary>
	public virtual void Initialize()
	{
		m_show = false;
	}

	public virtual void Show( float delay = 0.0f )
	{
		m_show = true;
		StartShowAnim( delay );
	}

	public virtual void Hide( float delay = 0.0f )
	{
		m_show = false;
		StartHideAnim( delay );
	}

	/// <summary>
	/// Shows this part alone (not through its prefab controller).
	/// </summary>
	public void ShowSelf()
	{
		CSTransform.SetSafeActive( gameObject, true );
		Show( 0.0f );
	}

	/// <summary>
	/// Hides this part alone.
	/// </summary>
	public void HideSelf()
	{
		Hide( 0.0f );
	}

	/// <summary>
	/// An animation has ended.
	/// </summary>
	protected void FinishAnim()
	{
		m_play = false;
	}

	public abstract void StartShowAnim( float delay = 0.0f );

	public abstract void StartHideAnim( float delay = 0.0f );

	/// <summary>
	/// The tween's finish callback.
	/// </summary>
	protected abstract void TweenCallback();
}

}
