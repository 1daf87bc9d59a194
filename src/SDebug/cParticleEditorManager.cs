/*
 * Registers an empty a3DEditorManager subclass under the Samurai/Editor/ParticleManager component
 * menu.
 */
using UnityEngine;

namespace Samurai.SDebug {
	/// <summary>
	/// パーティクルエディタ用マネージャ
	/// </summary>
	[AddComponentMenu("Samurai/Editor/ParticleManager")]
	public class cParticleEditorManager : a3DEditorManager {
		public cParticleEditorManager() {
		}
	}
}
