using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// In/out animation by the clips of an Animation component: the in clip on show, the out clip
/// on hide. Playing lasts while the Animation plays.
/// </summary>
[AddComponentMenu("Samurai/InOutAnimation/Animation")]
public class cMbUIInOutAnimationAnimation : aMbUIInOutAnimation
{
	public AnimationClip m_InAnimation;
	public AnimationClip m_OutAnimation;

	private Animation m_Animation;

	public override void Awake()
	{
		base.Awake();
		m_Animation = GetComponent<Animation>();
		m_initialize = true;
	}

	/// <summary>
	/// Sets the clip played on hide.
	/// </summary>
	public void SetOutAnimation( AnimationClip clip )
	{
		m_OutAnimation = clip;
	}

	/// <summary>
	/// Sets the clip played on show.
	/// </summary>
	public void SetInAnimation( AnimationClip clip )
	{
		m_InAnimation = clip;
	}

	public override void StartShowAnim( float delay = 0.0f )
	{
		PlayClip( m_InAnimation );
	}

	public override void StartHideAnim( float delay = 0.0f )
	{
		PlayClip( m_OutAnimation );
	}

	private void PlayClip( AnimationClip clip )
	{
		if( m_Animation == null || clip == null ) {
			m_play = false;
			return;
		}
		m_Animation.Play( clip.name );
		m_play = true;
	}

	public void Update()
	{
		if( m_play && ( m_Animation == null || !m_Animation.isPlaying ) ) {
			TweenCallback();
		}
	}

	protected override void TweenCallback()
	{
		FinishAnim();
	}
}

}
