// Stand-in for UnityEngine.AnimationEvent (a call that an animation clip makes at a time, with its parameters).
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public AnimationEvent() { }

		public string functionName { get; set; } = "";
		public string stringParameter { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public float time { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}
}
