using UnityEngine;
using Samurai.App;

namespace Samurai
{
	/// <summary>
	/// Controls one particle effect object: its particle systems, its scale (by the actor it came
	/// from, or by the screen's aspect for UI effects) and its destruction after a time.
	/// </summary>
	public class cMbParticleController : aMb
	{
		private const float BaseAspect = 16.0f / 9.0f;

		private bool m_ParentAttachRotation = true;
		private aMbActorController m_ParentActor;
		private Vector3 m_BaseScale = Vector3.one;
		private bool m_BaseScaleSaved;
		private float m_DestroyTime = -1.0f;

		/// <summary>
		/// True when the particle hangs under its node and turns with it; false when the actor
		/// moves it to the node's position every frame.
		/// </summary>
		public bool ParentAttachRotation
		{
			get { return m_ParentAttachRotation; }
			set { m_ParentAttachRotation = value; }
		}

		public aMbActorController ParentActor
		{
			get { return m_ParentActor; }
		}

		public void SetParentActor( aMbActorController actor )
		{
			m_ParentActor = actor;
		}

		private void saveBaseScale()
		{
			if ( !m_BaseScaleSaved )
			{
				m_BaseScaleSaved = true;
				m_BaseScale = transform.localScale;
			}
		}

		/// <summary>
		/// Scales the effect by the parent actor's scale (the prefab's own scale when detached).
		/// </summary>
		public void SetScale()
		{
			saveBaseScale();
			float scale = 1.0f;
			if ( m_ParentActor != null && !m_ParentAttachRotation )
			{
				scale = m_ParentActor.transform.lossyScale.x;
			}
			transform.localScale = m_BaseScale * scale;
		}

		/// <summary>
		/// Scales a UI effect so that it keeps its size on screens narrower than 16:9.
		/// </summary>
		public void SetScaleForScreenAspect()
		{
			saveBaseScale();
			float aspect = ( Screen.height > 0 ) ? (float)Screen.width / (float)Screen.height : BaseAspect;
			float rate = Mathf.Min( 1.0f, aspect / BaseAspect );
			transform.localScale = m_BaseScale * rate;
		}

		/// <summary>
		/// Destroys the effect after time seconds (0: on the next frame).
		/// </summary>
		public void SetDestroyTimeCount( float time )
		{
			m_DestroyTime = Mathf.Max( 0.0f, time );
		}

		/// <summary>
		/// Stops every looping particle system (the running particles fade out on their own).
		/// </summary>
		public void StopLoopAll()
		{
			foreach ( ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>( true ) )
			{
				if ( ps.loop )
				{
					ps.Stop();
				}
			}
		}

		/// <summary>
		/// Whether any particle system still plays.
		/// </summary>
		public bool IsAlive
		{
			get
			{
				foreach ( ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>( true ) )
				{
					if ( ps.isPlaying )
					{
						return true;
					}
				}
				return false;
			}
		}

		void Update()
		{
			if ( m_DestroyTime < 0.0f )
			{
				return;
			}
			m_DestroyTime -= Time.deltaTime;
			if ( m_DestroyTime <= 0.0f )
			{
				m_DestroyTime = -1.0f;
				Destroy( gameObject );
			}
		}
	}
}
