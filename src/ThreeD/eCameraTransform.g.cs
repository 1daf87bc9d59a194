namespace Samurai.ThreeD {
public enum eCameraTransform {
		None,
		Zoom,
		Rotate,
		ZoomForTarget,
	}
}
