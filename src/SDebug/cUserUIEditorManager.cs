/*
 * An empty cUIEditorManager subclass listed under Samurai/Editor/UserUIManager, also running in
 * edit mode.
 */
using UnityEngine;

namespace Samurai.SDebug {
	/// <summary>
	/// User用UIエディタ用マネージャ
	/// </summary>
	[AddComponentMenu("Samurai/Editor/UserUIManager")]
	[ExecuteInEditMode]
	public class cUserUIEditorManager : cUIEditorManager {
		public cUserUIEditorManager() {
		}
	}
}
