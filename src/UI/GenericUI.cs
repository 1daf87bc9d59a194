using Samurai.App.Generic;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// The generic UI (cSceneControllerGenericMain) reached from anywhere, without a scene.
/// </summary>
public static class GenericUI
{
	public static cSceneControllerGenericMain Instance {
		get { return cSceneControllerGenericMain.GetInstance(); }
	}

	/// <summary>
	/// The generic (global) menu is shown.
	/// </summary>
	public static bool IsGenericMenuShow {
		get { return Instance != null && Instance.IsGenericMenuShow; }
	}

	public static void ShowGenericMenu()
	{
		if( Instance != null ) {
			Instance.ShowGenericMenu();
		}
	}
}

}
