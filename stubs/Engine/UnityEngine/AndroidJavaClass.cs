// Stand-in for UnityEngine.AndroidJavaClass (a Java class on Android; there is no Java here, calls do nothing).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
