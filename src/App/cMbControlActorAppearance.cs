using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Controls how an actor looks through the materials of its renderers: colour changes along
	/// a curve, alpha fades, negative/positive inversion, texture swaps from a backup texture
	/// property, rim light and outline parameters.
	/// </summary>
	[AddComponentMenu("Samurai/Actor/Control Actor Appearance")]
	public class cMbControlActorAppearance : MonoBehaviour
	{
		public const string PROP_COLOR = "_Color";
		public const string PROP_MAIN_TEX = "_MainTex";
		public const string PROP_NEGA_POSI = "_NegaPosi";
		public const string PROP_RIM_COLOR = "_RimColor";
		public const string PROP_RIM_POWER = "_RimPower";
		public const string PROP_OUTLINE_COLOR = "_OutlineColor";
		public const string PROP_OUTLINE_WIDTH = "_Outline";

		private List<Material> m_Materials;

		// colour change
		private Color m_ColorFrom = Color.white;
		private Color m_ColorTo = Color.white;
		private Color m_Color = Color.white;
		private float m_ColorTime;
		private float m_ColorElapsed = -1.0f;
		private AnimationCurve m_ColorCurve;

		// alpha change
		private float m_Alpha = 1.0f;
		private float m_AlphaTarget = 1.0f;
		private float m_AlphaSpeed;

		/// <summary>
		/// The current alpha (0..1).
		/// </summary>
		public float Alpha { get { return m_Alpha; } }

		private List<Material> Materials
		{
			get
			{
				if (m_Materials == null)
				{
					m_Materials = new List<Material>();
					foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
					{
						m_Materials.AddRange(r.materials);
					}
				}
				return m_Materials;
			}
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Moves the colour to color over time, along the curve (0..1 of the way).
		/// </summary>
		public void startChangeColor(Color color, float time, AnimationCurve curve)
		{
			m_ColorFrom = m_Color;
			m_ColorTo = color;
			m_ColorTime = time;
			m_ColorCurve = curve;
			m_ColorElapsed = 0.0f;
			if (time <= 0.0f)
			{
				m_ColorElapsed = -1.0f;
				m_Color = color;
				ApplyColor();
			}
		}

		/// <summary>
		/// Fades the alpha to alpha at speed (alpha per second; 0 sets it at once).
		/// </summary>
		public void startChangeAlpha(float alpha, float speed)
		{
			m_AlphaTarget = Mathf.Clamp01(alpha);
			m_AlphaSpeed = speed;
			if (speed <= 0.0f)
			{
				m_Alpha = m_AlphaTarget;
				ApplyColor();
			}
		}

		public void setNegaPosi(bool enable)
		{
			foreach (Material m in Materials)
			{
				if (m != null)
				{
					m.SetFloat(PROP_NEGA_POSI, enable ? 1.0f : 0.0f);
				}
			}
		}

		/// <summary>
		/// Sets the main texture of a material of the named renderer from one of its texture
		/// properties (e.g. "_BackupTex1").
		/// </summary>
		public void changeTexture(string rendererName, int materialIndex, string textureName)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			{
				if (r.name != rendererName)
				{
					continue;
				}
				Material[] materials = r.materials;
				if (materialIndex < 0 || materialIndex >= materials.Length || materials[materialIndex] == null)
				{
					continue;
				}
				Texture tex = materials[materialIndex].GetTexture(textureName);
				if (tex != null)
				{
					materials[materialIndex].SetTexture(PROP_MAIN_TEX, tex);
				}
			}
		}

		public void setShaderParamRimLight(Color color, float power)
		{
			foreach (Material m in Materials)
			{
				if (m != null)
				{
					m.SetColor(PROP_RIM_COLOR, color);
					m.SetFloat(PROP_RIM_POWER, power);
				}
			}
		}

		public void setShaderParamOutline(Color color, float width)
		{
			foreach (Material m in Materials)
			{
				if (m != null)
				{
					m.SetColor(PROP_OUTLINE_COLOR, color);
					m.SetFloat(PROP_OUTLINE_WIDTH, width);
				}
			}
		}

		//----------------------------------------------------------------------
		void Update()
		{
			bool changed = false;
			if (m_ColorElapsed >= 0.0f)
			{
				m_ColorElapsed += Time.deltaTime;
				float t = (m_ColorTime > 0.0f) ? Mathf.Clamp01(m_ColorElapsed / m_ColorTime) : 1.0f;
				float rate = (m_ColorCurve != null) ? m_ColorCurve.Evaluate(m_ColorElapsed) : t;
				m_Color = Color.Lerp(m_ColorFrom, m_ColorTo, rate);
				if (t >= 1.0f)
				{
					m_ColorElapsed = -1.0f;
				}
				changed = true;
			}
			if (m_Alpha != m_AlphaTarget)
			{
				m_Alpha = Mathf.MoveTowards(m_Alpha, m_AlphaTarget, m_AlphaSpeed * Time.deltaTime);
				changed = true;
			}
			if (changed)
			{
				ApplyColor();
			}
		}

		private void ApplyColor()
		{
			Color c = m_Color;
			c.a *= m_Alpha;
			foreach (Material m in Materials)
			{
				if (m != null)
				{
					m.color = c;
				}
			}
		}
	}
}
