// Stand-in for UnityEngine.Avatar (the humanoid rig of an Animator; the type is only held).
namespace UnityEngine
{
	public class Avatar : Object
	{
		private Avatar() { }

		public bool isValid { get { return true; } }
		public bool isHuman { get { return true; } }
	}
}
