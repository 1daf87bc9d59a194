// Stand-in for UnityEngine.RuntimeAnimatorController (an Animator's controller asset; holds its clips).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		protected AnimationClip[] m_AnimationClips = new AnimationClip[0];

		protected internal RuntimeAnimatorController() { }

		public virtual AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } }
	}
}
