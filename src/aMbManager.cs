/*
 * Adds a display mode (vertical by default), a part string and a minimum layer to aMb. The first
 * assignment to minLayer sets initMinLayer, which stays true afterwards.
 */
using UnityEngine;

namespace Samurai
{
	public abstract class aMbManager : aMb
	{
		public eDisplayMode		m_DisplayMode = eDisplayMode.VERTICAL;
		public string				m_Part = null;

		public string Part
		{
			get
			{
				return m_Part;
			}
			set
			{
				m_Part = value;
			}
		}
		public eDisplayMode DisplayMode
		{
			get
			{
				return m_DisplayMode;
			}
			set
			{
				m_DisplayMode = value;
			}
		}

		// This Script minimum Layer
		private eLayer m_minLayer;
		public eLayer minLayer
		{
			get { return m_minLayer; }
			set
			{
				m_minLayer = value;
				m_layerInit = true;
			}
		}

		private bool m_layerInit = false;
		public bool initMinLayer
		{ 
			get { return m_layerInit; }
		}

		/// <summary>
		/// The empty override does not call aMb.Awake, so useGUILayout keeps its default and
		/// transform is cached on first read instead.
		/// </summary>
		public override void Awake()
		{
		}
	}
}
