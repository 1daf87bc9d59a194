// Stand-in for UnityEngine.AnimatorOverrideController (a controller that replaces some clips of another).
namespace UnityEngine
{
	/// <summary>
	/// Returns the base controller's clips as they are; Unity's override controller reports its
	/// override clips in their place.
	/// </summary>
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		private RuntimeAnimatorController m_Controller;

		public AnimatorOverrideController() { }

		public AnimatorOverrideController(RuntimeAnimatorController controller) { m_Controller = controller; }

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		public override AnimationClip[] animationClips
		{
			get { return m_Controller != null ? m_Controller.animationClips : base.animationClips; }
		}
	}
}
