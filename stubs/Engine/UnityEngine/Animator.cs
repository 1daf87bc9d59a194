// Stand-in for UnityEngine.Animator. No controller graph is available, so it keeps a plain state per layer:
// - every layer starts in its default state ("Idle", which loops);
// - Play/CrossFade enter the named state; SetTrigger(name) enters the state of that name (a trigger fires the
//   transition to its motion); setting an int or bool parameter away from its default while the layer is in
//   the default state enters the state "<parameter><value>";
// - normalizedTime advances with the scaled frame clock (times speed) over the state's length (the controller's
//   clip of that name, or one second); a state other than the default ends at 1 and returns to the default
//   state (or to what nextStateAfter answers), so code that waits on a state always gets past it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private struct Param
		{
			public string name;
			public AnimatorControllerParameterType type;
			public float number;
			public bool flag;
		}

		private class LayerState
		{
			public string state;
			public float baseNormalized;
			public float baseTime;
		}

		/// <summary>Stand-in only: the state every layer starts in and returns to.</summary>
		public static string defaultStateName = "Idle";

		/// <summary>Stand-in only: given the animator, layer and a state that has just finished, the next state (null = the default state).</summary>
		public static Func<Animator, int, string, string> nextStateAfter;

		private static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();
		private static uint[] s_CrcTable;

		private RuntimeAnimatorController m_Controller;
		private Avatar m_Avatar;
		private float m_Speed = 1f;
		private bool m_ApplyRootMotion;
		private List<Param> m_Params = new List<Param>();
		private List<LayerState> m_Layers = new List<LayerState>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get
			{
				// The animator of a prefab carries its controller: on a placeholder that is a blank one (no clips).
				if (m_Controller == null && gameObject.isPlaceholder) m_Controller = new RuntimeAnimatorController();
				return m_Controller;
			}
			set { m_Controller = value; }
		}
		public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return m_Controller != null; } }
		public int layerCount { get { return Math.Max(1, m_Layers.Count); } }

		public float speed
		{
			get { return m_Speed; }
			set
			{
				for (int i = 0; i < m_Layers.Count; i++) Rebase(i);
				m_Speed = value;
			}
		}

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				AnimatorControllerParameter[] result = new AnimatorControllerParameter[m_Params.Count];
				for (int i = 0; i < m_Params.Count; i++)
				{
					result[i] = new AnimatorControllerParameter { name = m_Params[i].name, type = m_Params[i].type };
				}
				return result;
			}
		}

		public int parameterCount { get { return m_Params.Count; } }

		// ---- hashes ----

		/// <summary>CRC-32 of the UTF-8 name; the name is remembered so that a hash can be played by name.</summary>
		public static int StringToHash(string name)
		{
			if (name == null) name = "";
			if (s_CrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				s_CrcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			int hash = (int)(crc ^ 0xFFFFFFFFu);
			s_HashNames[hash] = name;
			return hash;
		}

		private static string HashToName(int hash)
		{
			string name;
			if (!s_HashNames.TryGetValue(hash, out name)) return hash.ToString();
			int dot = name.LastIndexOf('.');
			return dot >= 0 ? name.Substring(dot + 1) : name;
		}

		private static string ShortName(string stateName)
		{
			if (stateName == null) return "";
			int dot = stateName.LastIndexOf('.');
			return dot >= 0 ? stateName.Substring(dot + 1) : stateName;
		}

		// ---- states ----

		private static string LayerName(int layer) { return layer == 0 ? "Base Layer" : "Layer " + layer; }

		public string GetLayerName(int layerIndex) { return LayerName(layerIndex); }

		private LayerState Layer(int layer)
		{
			if (layer < 0) layer = 0;
			while (m_Layers.Count <= layer)
			{
				m_Layers.Add(new LayerState { state = defaultStateName, baseNormalized = 0f, baseTime = Time.time });
			}
			return m_Layers[layer];
		}

		private float StateLength(string state)
		{
			if (m_Controller != null)
			{
				foreach (AnimationClip clip in m_Controller.animationClips)
				{
					if (clip != null && clip.name == state && clip.length > 0f) return clip.length;
				}
			}
			return 1f;
		}

		private float RawNormalized(LayerState ls)
		{
			return ls.baseNormalized + (Time.time - ls.baseTime) * m_Speed / StateLength(ls.state);
		}

		private void Rebase(int layer)
		{
			LayerState ls = Layer(layer);
			ls.baseNormalized = RawNormalized(ls);
			ls.baseTime = Time.time;
		}

		/// <summary>Moves finished states on to the next state.</summary>
		private LayerState Current(int layer)
		{
			LayerState ls = Layer(layer);
			int guard = 0;
			while (ls.state != defaultStateName && RawNormalized(ls) >= 1f && guard++ < 8)
			{
				float length = StateLength(ls.state);
				float endTime = ls.baseTime + (m_Speed != 0f ? (1f - ls.baseNormalized) * length / m_Speed : 0f);
				Func<Animator, int, string, string> rule = nextStateAfter;
				string next = rule != null ? rule(this, layer, ls.state) : null;
				ls.state = next ?? defaultStateName;
				ls.baseNormalized = 0f;
				ls.baseTime = Math.Min(endTime, Time.time);
			}
			return ls;
		}

		private void Enter(string stateName, int layer, float normalizedTime)
		{
			LayerState ls = Layer(layer < 0 ? 0 : layer);
			ls.state = ShortName(stateName);
			ls.baseNormalized = float.IsNegativeInfinity(normalizedTime) || normalizedTime < 0f ? 0f : normalizedTime;
			ls.baseTime = Time.time;
		}

		public void Play(string stateName) { Enter(stateName, 0, 0f); }
		public void Play(string stateName, int layer) { Enter(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName, layer, normalizedTime); }
		public void Play(int stateNameHash) { Enter(HashToName(stateNameHash), 0, 0f); }
		public void Play(int stateNameHash, int layer) { Enter(HashToName(stateNameHash), layer, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(HashToName(stateNameHash), layer, normalizedTime); }

		public void CrossFade(string stateName, float transitionDuration) { Enter(stateName, 0, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Enter(stateName, layer, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Enter(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Enter(HashToName(stateNameHash), 0, 0f); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Enter(HashToName(stateNameHash), layer, 0f); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Enter(HashToName(stateNameHash), layer, normalizedTime); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState ls = Current(layerIndex);
			bool loop = ls.state == defaultStateName;
			return new AnimatorStateInfo(LayerName(layerIndex), ls.state, RawNormalized(ls), StateLength(ls.state), m_Speed, loop);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public bool IsInTransition(int layerIndex) { return false; }

		/// <summary>Any state can be entered: the controller's graph is not known.</summary>
		public bool HasState(int layerIndex, int stateID) { return true; }

		/// <summary>Advances every layer by deltaTime (times speed), as a manual update does.</summary>
		public void Update(float deltaTime)
		{
			for (int i = 0; i < m_Layers.Count; i++)
			{
				LayerState ls = Current(i);
				ls.baseNormalized += deltaTime * m_Speed / StateLength(ls.state);
				Current(i);
			}
		}

		/// <summary>Back to the default state with parameters at their defaults.</summary>
		public void Rebind()
		{
			m_Params.Clear();
			m_Layers.Clear();
		}

		// ---- parameters ----

		private int FindParam(string name)
		{
			for (int i = 0; i < m_Params.Count; i++) if (m_Params[i].name == name) return i;
			return -1;
		}

		private Param GetParam(string name, AnimatorControllerParameterType type)
		{
			int i = FindParam(name);
			if (i >= 0) return m_Params[i];
			return new Param { name = name, type = type };
		}

		private void SetParam(Param p, bool leavesDefault, string valueText)
		{
			int i = FindParam(p.name);
			if (i >= 0) m_Params[i] = p;
			else m_Params.Add(p);
			if (!leavesDefault) return;
			for (int layer = 0; layer < layerCount; layer++)
			{
				if (Current(layer).state == defaultStateName) Enter(p.name + valueText, layer, 0f);
			}
		}

		public void SetTrigger(string name)
		{
			// the trigger is used up at once by entering its state
			SetParam(GetParam(name, AnimatorControllerParameterType.Trigger), false, "");
			Enter(name, 0, 0f);
		}

		public void SetTrigger(int id) { SetTrigger(HashToName(id)); }
		public void ResetTrigger(string name) { }
		public void ResetTrigger(int id) { }

		public void SetBool(string name, bool value)
		{
			Param p = GetParam(name, AnimatorControllerParameterType.Bool);
			bool changed = p.flag != value;
			p.flag = value;
			SetParam(p, changed && value, "True");
		}

		public void SetBool(int id, bool value) { SetBool(HashToName(id), value); }
		public bool GetBool(string name) { return GetParam(name, AnimatorControllerParameterType.Bool).flag; }
		public bool GetBool(int id) { return GetBool(HashToName(id)); }

		public void SetInteger(string name, int value)
		{
			Param p = GetParam(name, AnimatorControllerParameterType.Int);
			bool changed = (int)p.number != value;
			p.number = value;
			SetParam(p, changed && value != 0, value.ToString());
		}

		public void SetInteger(int id, int value) { SetInteger(HashToName(id), value); }
		public int GetInteger(string name) { return (int)GetParam(name, AnimatorControllerParameterType.Int).number; }
		public int GetInteger(int id) { return GetInteger(HashToName(id)); }

		public void SetFloat(string name, float value)
		{
			Param p = GetParam(name, AnimatorControllerParameterType.Float);
			p.number = value;
			SetParam(p, false, "");
		}

		public void SetFloat(int id, float value) { SetFloat(HashToName(id), value); }
		public float GetFloat(string name) { return GetParam(name, AnimatorControllerParameterType.Float).number; }
		public float GetFloat(int id) { return GetFloat(HashToName(id)); }
	}
}
