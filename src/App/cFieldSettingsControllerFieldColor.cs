using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Moves the field's colour from one colour to another over a time, along a curve (0..1),
	/// one step each Update.
	/// </summary>
	public class cFieldSettingsControllerFieldColor
	{
		private cMbFieldSettings m_Owner;
		private Color m_To;
		private Color m_From;
		private float m_Time;
		private AnimationCurve m_Curve;
		private float m_Elapsed;

		public cFieldSettingsControllerFieldColor(cMbFieldSettings owner, Color to, Color from, float time, AnimationCurve curve)
		{
			m_Owner = owner;
			m_To = to;
			m_From = from;
			m_Time = time;
			m_Curve = curve;
			m_Elapsed = 0.0f;
		}

		public void Update()
		{
			m_Elapsed += Time.deltaTime;
			float t = (m_Time > 0.0f) ? Mathf.Clamp01(m_Elapsed / m_Time) : 1.0f;
			float rate = (m_Curve != null) ? m_Curve.Evaluate(t) : t;
			m_Owner.ChangeFieldColor(Color.Lerp(m_From, m_To, rate));
		}

		public bool isFinished()
		{
			return m_Elapsed >= m_Time;
		}
	}
}
