/*
 * Moves one particle from m_From to m_To. After m_delay seconds it asks main to create the
 * particle, then lerps its position over FlyTime seconds. On arrival it destroys the particle and
 * its own GameObject.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// チャクラが敵から味方の隊列 (m_index 番目) へ飛ぶ演出. m_delay 秒待ってからパーティクルを
	/// m_From から m_To へ FlyTime 秒で動かし、着いたら消えて自分も消える.
	/// </summary>
	public class cMbChakraParticleMonitor : aMb
	{
		public const float FlyTime = 0.5f;

		public Vector3	m_From;
		public Vector3	m_To;
		public float	m_delay;
		public int		m_index;
		public cPrefabControllerBattleUIMain main;
		public string	m_ParticleName = "UE_CKG01";

		private cMbParticleController m_Particle;
		private float m_Time;

		void Update()
		{
			m_Time += Time.deltaTime;
			if ( m_Time < m_delay )
			{
				return;
			}
			if ( m_Particle == null && main != null )
			{
				m_Particle = main.CreateUIParticleFromNGUI( m_ParticleName, m_From );
			}
			// Progress after the delay, clamped to 0..1; e.g. delay 0.2 at time 0.45 gives 0.5,
			// the midpoint.
			float rate = Mathf.Clamp01( ( m_Time - m_delay ) / FlyTime );
			if ( m_Particle != null )
			{
				m_Particle.transform.position = Vector3.Lerp( m_From, m_To, rate );
			}
			if ( rate >= 1.0f )
			{
				if ( main != null )
				{
					main.DestroyParticle( m_Particle );
				}
				Destroy( gameObject );
			}
		}
	}
}
