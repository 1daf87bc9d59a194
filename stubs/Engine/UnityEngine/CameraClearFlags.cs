// Stand-in for UnityEngine.CameraClearFlags (what a Camera clears before drawing, with Unity's values).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}
}
