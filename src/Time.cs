using UnityEngine;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// The game's clock, over the engine's. Update runs once a frame (cGameManager.Update).
/// timeScale is forwarded to the engine when it is above 0; 0 (set by the supervisor at start)
/// means "not scaled" and leaves the engine's scale as it is. Pause stops deltaTime.
/// </summary>
public class Time
{
	/// <summary>
	/// Frames a second the game is designed for (deltaFrame is counted in these).
	/// </summary>
	public const float FRAME_RATE = 30.0f;

	private static Time g_instance = null;
	private static float g_timeScale = 1.0f;
	private static bool g_pause = false;
	private static int g_frame = 0;

	//----------------------------------------------------------------------------
	public static Time GetInstance()
	{
		if( g_instance == null ) {
			g_instance = new Time();
		}
		return g_instance;
	}

	public static void DeleteInstance()
	{
		g_instance = null;
		g_pause = false;
		g_frame = 0;
	}

	/// <summary>
	/// Per frame.
	/// </summary>
	public void Update()
	{
		++g_frame;
	}

	//----------------------------------------------------------------------------
	public static float timeScale {
		get { return g_timeScale; }
		set {
			g_timeScale = value;
			if( value > 0.0f ) {
				UnityEngine.Time.timeScale = value;
			}
		}
	}

	/// <summary>
	/// Seconds of the last frame (0 while paused).
	/// </summary>
	public static float deltaTime {
		get { return g_pause ? 0.0f : UnityEngine.Time.deltaTime; }
	}

	public static float unscaledDeltaTime {
		get { return UnityEngine.Time.unscaledDeltaTime; }
	}

	/// <summary>
	/// The last frame counted in 1/30 s frames (1 at 30 fps).
	/// </summary>
	public static float deltaFrame {
		get { return deltaTime * FRAME_RATE; }
	}

	/// <summary>
	/// Frames counted by Update.
	/// </summary>
	public static int frame {
		get { return g_frame; }
	}

	public static int frameCount {
		get { return UnityEngine.Time.frameCount; }
	}

	public static float time {
		get { return UnityEngine.Time.time; }
	}

	public static bool Pause {
		get { return g_pause; }
		set { g_pause = value; }
	}
}

}
