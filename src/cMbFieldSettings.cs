/*
 * Field environment settings. Start spawns every reserved particle flagged OnAwake.
 * InstantiateReservedParticle spawns the first entry whose label matches. The MeshRenderers in the
 * hierarchy are gathered into RendererList once, on first use. Field colors are written to
 * material 0 of each gathered renderer, either immediately or through a
 * cFieldSettingsControllerFieldColor that Update advances until it finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.ActorSettings;

namespace Samurai
{
	namespace App
	{
		/// Fieldの環境設定

		[System.Serializable]
		[AddComponentMenu ("Samurai/Field/Settings") ]
		public class cMbFieldSettings : aMb
		{
			[SerializeField]
			List<cReservedParticle> m_ParticleList = new List<cReservedParticle>();
			public List<cReservedParticle> ReservedParticleList{ get{ return m_ParticleList; } set{ m_ParticleList = value; } }

			[SerializeField]
			List<cRenderer> m_RendererList = new List<cRenderer>();
			public List<cRenderer> RendererList { get { return m_RendererList; } set { m_RendererList = value; } }

			public Color m_DefaultFieldColor = new Color(1.0f, 1.0f, 1.0f);

			public void Start ()
			{
				foreach(var particle in ReservedParticleList)
				{
					if( particle.OnAwake == true )
					{
						Transform tf;
						cMbParticleController controller;
						particle.InstantiateReservedParticle(gameObject, out tf, out controller, gameObject, cReservedParticle.eLayerParticle.Follow);
						controller.SetScale();
					}
				}
			}

			bool m_initializeRenderer = false;
			public void SetUpRenderers()
			{
				if (m_initializeRenderer)
				{
					return;
				}
				// The flag is set before the walk, so the hierarchy is scanned at most once; found
				// renderers are appended to whatever the serialized list already holds.
				m_initializeRenderer = true;
				SetUpRenderers(this.gameObject.transform);
			}

			private void SetUpRenderers(Transform parent)
			{
				// Only MeshRenderer is collected, walking depth-first from this object through all
				// of its descendants.
				var renderer = parent.gameObject.GetComponent<MeshRenderer>();
				if( renderer != null )
				{
					RendererList.Add (new cRenderer(parent) );
				}
				
				foreach( Transform childTf in parent)
				{
					SetUpRenderers(childTf);
				}
			}
			
#region Setting.
			
			public cMbParticleController InstantiateReservedParticle(string label)
			{
				foreach(var particle in ReservedParticleList)
				{
					if( particle.Label == label )
					{
						Transform tf;
						cMbParticleController controller;
						particle.InstantiateReservedParticle(gameObject, out tf, out controller, gameObject, cReservedParticle.eLayerParticle.Follow);
						controller.SetScale();
						return controller;
					}
				}
				
				// Returns null when no entry has the label.
				return null;
			}
			
#region FieldColor.

			public void ChangeFieldColor(Color c)
			{
				SetUpRenderers();

				// すべてのRenderer.
				// シェーダー固有.
				foreach( var renderer in RendererList )
				{
					var mat = renderer.GetMaterial(0);
					mat.color = c;
				}// foreach.
			}
				
			cFieldSettingsControllerFieldColor m_color_controller = null;

			public void SetFieldColor(Color col)
			{
				SetUpRenderers();
				ChangeFieldColor(col);
				// Clears any running curve so Update does not overwrite the color that was just
				// set.
				m_color_controller = null;
			}

			public void ResetFieldColor()
			{
				SetFieldColor(m_DefaultFieldColor);
			}

			public void SetFieldColorCurve(Color color, float time, AnimationCurve curve)
			{
				SetUpRenderers();
				// The curve starts from the color of the first renderer's material 0, so at least
				// one renderer must have been gathered.
				m_color_controller = new cFieldSettingsControllerFieldColor(this, color, RendererList[0].GetMaterial(0).color, time,curve);
			}

			public void SetFieldColorCurveDefault(float time, AnimationCurve curve)
			{
				SetUpRenderers();
				m_color_controller = new cFieldSettingsControllerFieldColor(this, m_DefaultFieldColor, RendererList[0].GetMaterial(0).color, time, curve);
			}
#endregion FieldColor.
#endregion Setting.
			
			public void Update ()
			{
				if( m_color_controller != null )
				{
					m_color_controller.Update();
					// The controller is dropped once it reports finished, which stops per-frame
					// updates.
					if( m_color_controller.isFinished() == true )
					{
						m_color_controller = null;
					}
				}
			}
		}
	}
}
