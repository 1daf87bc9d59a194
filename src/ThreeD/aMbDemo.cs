using System.Collections.Generic;
using UnityEngine;

namespace Samurai.ThreeD
{
	/// <summary>
	/// Base of the 3D demo players (battle cut-ins). currentDemo is the demo instantiated last;
	/// the particles a demo makes are kept in ParticleControllerList while it plays.
	/// </summary>
	public abstract class aMbDemo : MonoBehaviour
	{
		public static aMbDemo currentDemo;

		private List<cMbParticleController> m_ParticleControllerList = new List<cMbParticleController>();

		public List<cMbParticleController> ParticleControllerList
		{
			get { return m_ParticleControllerList; }
		}

		/// <summary>
		/// The demo is playing.
		/// </summary>
		public virtual bool IsPlaying
		{
			get { return false; }
		}
	}
}
