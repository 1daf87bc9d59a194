/*
 * Registers an empty aMbManager subclass under Samurai/Editor/UIManager that also runs in edit
 * mode.
 */
using UnityEngine;

namespace Samurai.SDebug {
	/// <summary>
	/// UIエディタ用マネージャ
	/// </summary>
	[AddComponentMenu("Samurai/Editor/UIManager")]
	[ExecuteInEditMode]
	public class cUIEditorManager : aMbManager {
		public cUIEditorManager() {
		}
	}
}
