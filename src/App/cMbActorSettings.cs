using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.ActorSettings;

namespace Samurai.App
{
	/// <summary>
	/// Settings on an actor model: its labelled renderers, reserved particles, sound cue sheets
	/// per setting mode (battle, field, home), the animator controllers of each scene and the
	/// voice cue sheet. LoadRelatedResource loads the common settings of a mode
	/// ("Actor/CommonSettings/&lt;mode&gt;", a cSoCommonSettings) used to instantiate the common
	/// particles.
	/// </summary>
	[AddComponentMenu("Samurai/Actor/Actor Settings")]
	public class cMbActorSettings : MonoBehaviour
	{
		/// <summary>
		/// The cue sheets of one setting mode.
		/// </summary>
		[Serializable]
		public class cSoundQueSheetNames
		{
			public List<string> List = new List<string>();
		}

		public const string COMMON_SETTINGS_PATH = "Actor/CommonSettings/";

		// 揺れ (Shake): 幅, 周期(秒), 時間(秒)
		private const float ShakeWidth = 0.05f;
		private const float ShakeCycle = 0.1f;
		private const float ShakeTime = 0.5f;

		[SerializeField] private List<cRenderer> m_RendererList = new List<cRenderer>();
		[SerializeField] private List<cReservedParticle> m_ReservedParticleList = new List<cReservedParticle>();
		[SerializeField] private cSoundQueSheetNames[] m_SoundQueSheetNames = MakeSoundQueSheetNames();
		[SerializeField] private RuntimeAnimatorController m_AniCon;
		[SerializeField] private RuntimeAnimatorController m_AniConField;
		[SerializeField] private RuntimeAnimatorController m_AniConHome;
		[SerializeField] private string m_VoiceSoundQueSheetName = string.Empty;

		private List<cRenderer> m_RendererListRuntime = new List<cRenderer>();
		private eActorCommonSetting m_CommonSettingMode = eActorCommonSetting.Battle;
		private cSoCommonSettings m_CommonSettings;
		private cAssetBundle m_CommonSettingsBundle;
		private bool m_IsLoading;
		private bool m_Shaking;
		private float m_ShakeCount;
		private float m_ShakeOffset;

		private static cSoundQueSheetNames[] MakeSoundQueSheetNames()
		{
			cSoundQueSheetNames[] names = new cSoundQueSheetNames[(int)eActorCommonSetting.Max];
			for (int i = 0; i < names.Length; ++i)
			{
				names[i] = new cSoundQueSheetNames();
			}
			return names;
		}

		//----------------------------------------------------------------------
		public List<cRenderer> RendererList { get { return m_RendererList; } }

		/// <summary>
		/// Renderers added while playing (e.g. an equipped weapon's).
		/// </summary>
		public List<cRenderer> RendererListRuntime { get { return m_RendererListRuntime; } }

		public List<cReservedParticle> ReservedParticleList { get { return m_ReservedParticleList; } }

		public cSoundQueSheetNames[] SoundQueSheetNames { get { return m_SoundQueSheetNames; } }

		public RuntimeAnimatorController AniCon { get { return m_AniCon; } set { m_AniCon = value; } }

		public RuntimeAnimatorController AniConField { get { return m_AniConField; } set { m_AniConField = value; } }

		public RuntimeAnimatorController AniConHome { get { return m_AniConHome; } set { m_AniConHome = value; } }

		public string VoiceSoundQueSheetName { get { return m_VoiceSoundQueSheetName; } }

		public eActorCommonSetting CommonSettingMode { get { return m_CommonSettingMode; } }

		/// <summary>
		/// The common settings of the mode are being loaded.
		/// </summary>
		public bool IsLoading { get { return m_IsLoading; } }

		//----------------------------------------------------------------------
		/// <summary>
		/// The renderer of the first renderer setting with the label (fixed ones, then runtime ones).
		/// </summary>
		public Renderer GetRenderer(string label)
		{
			foreach (cRenderer r in m_RendererList)
			{
				if (r != null && r.Label == label)
				{
					return r.renderer;
				}
			}
			foreach (cRenderer r in m_RendererListRuntime)
			{
				if (r != null && r.Label == label)
				{
					return r.renderer;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs the process on every renderer whose label is the label (fixed and runtime ones).
		/// </summary>
		public void FuncRendererProcess(string label, Action<Renderer, string> process)
		{
			foreach (cRenderer r in m_RendererList)
			{
				if (r != null && r.Label == label)
				{
					process(r.renderer, r.Label);
				}
			}
			foreach (cRenderer r in m_RendererListRuntime.ToArray())
			{
				if (r != null && r.Label == label)
				{
					process(r.renderer, r.Label);
				}
			}
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Sets the mode and loads its common settings.
		/// </summary>
		public void LoadRelatedResource(eActorCommonSetting mode, aSceneController scene)
		{
			m_CommonSettingMode = mode;
			if (m_CommonSettingsBundle != null)
			{
				m_CommonSettingsBundle.Unload(false);
				m_CommonSettingsBundle = null;
			}
			m_CommonSettings = null;
			cResourceManager rm = (scene != null) ? scene.ResourceManager : cResourceManager.GetInstance();
			if (rm == null)
			{
				return;
			}
			m_IsLoading = true;
			cGameManager.StartCoroutine(LoadCommonSettings(rm, mode));
		}

		private IEnumerator LoadCommonSettings(cResourceManager rm, eActorCommonSetting mode)
		{
			cAssetBundle ab = rm.Load(COMMON_SETTINGS_PATH + mode.ToString(), false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			m_CommonSettingsBundle = ab;
			m_CommonSettings = ab.Object as cSoCommonSettings;
			if (m_CommonSettings != null)
			{
				yield return cGameManager.StartCoroutine(m_CommonSettings.Initialize());
			}
			m_IsLoading = false;
		}

		/// <summary>
		/// Instantiates a particle of the common settings at the object (null when the settings
		/// are not loaded or have no such particle).
		/// </summary>
		public cMbParticleController CommonSettings_InstantiateReservedParticle(string label, GameObject obj)
		{
			if (m_CommonSettings == null || obj == null)
			{
				return null;
			}
			cMbParticleController particle = m_CommonSettings.InstantiateReservedParticleUI(label, 0.0f, 0.0f, null, true);
			if (particle != null)
			{
				CSTransform.SetParentAndResetTransform(particle.gameObject, obj);
			}
			return particle;
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Shakes the actor sideways (its local X) for ShakeTime seconds, then puts it back.
		/// A shake started during another starts over.
		/// </summary>
		public void Shake()
		{
			m_Shaking = true;
			m_ShakeCount = 0.0f;
		}

		void Update()
		{
			if (!m_Shaking)
			{
				return;
			}
			m_ShakeCount += Time.deltaTime;
			float x = 0.0f;
			if (m_ShakeCount >= ShakeTime)
			{
				m_Shaking = false;
			}
			else
			{
				x = ShakeWidth * Mathf.Sin(2.0f * Mathf.PI * m_ShakeCount / ShakeCycle);
			}
			// Only the offset's change is applied, so moves made by others meanwhile stay.
			Vector3 pos = transform.localPosition;
			pos.x += x - m_ShakeOffset;
			transform.localPosition = pos;
			m_ShakeOffset = x;
		}

		void OnDestroy()
		{
			if (m_CommonSettings != null)
			{
				m_CommonSettings.Uninitialize();
				m_CommonSettings = null;
			}
			if (m_CommonSettingsBundle != null)
			{
				m_CommonSettingsBundle.Unload(false);
				m_CommonSettingsBundle = null;
			}
		}
	}
}
