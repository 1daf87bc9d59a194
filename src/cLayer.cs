namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Engine layer table: the camera depth of each layer's root camera, indexed by layer number
/// (eLayer values). Back to front: 3D action, under-UI, UI, UI effects, over-UI, generic.
/// </summary>
public static class cLayer
{
	public const int LAYER_MAX = 32;

	public static readonly float[] CAMERA_DEPTH = MakeCameraDepth();

	private static float[] MakeCameraDepth()
	{
		float[] depth = new float[LAYER_MAX];
		depth[(int)eLayer.Action3D]          = 10;
		depth[(int)eLayer.Action3D2nd]       = 11;
		depth[(int)eLayer.UI_Under]          = 20;
		depth[(int)eLayer.UI]                = 21;
		depth[(int)eLayer.UIEffect3D]        = 22;
		depth[(int)eLayer.UI_Over]           = 23;
		depth[(int)eLayer.Detail3D]          = 24;
		depth[(int)eLayer.UIEffect3D_Over]   = 25;
		depth[(int)eLayer.Generic]           = 30;
		depth[(int)eLayer.GenericUIEffect3D] = 31;
		return depth;
	}

	/// <summary>
	/// Whether the layer's root holds a 2D (NGUI) interface.
	/// </summary>
	public static bool IsUILayer( eLayer layer )
	{
		return layer == eLayer.UI || layer == eLayer.UI_Over || layer == eLayer.UI_Under || layer == eLayer.Generic;
	}
}

}
