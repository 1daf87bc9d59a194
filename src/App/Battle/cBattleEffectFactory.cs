/*
 * SetRootObject asks the loader for one template per entry of Kinds, hides it under the root and
 * keys it by kind. Create clones the matching template, attaches a controller picked by kind,
 * writes the status name into its "Label" and shows it after the delay. Update counts each effect
 * down from delay plus DisplayTime and destroys it at zero. Destroy tears down the live effects
 * and the templates. Loader must be set before SetRootObject, or no templates are made.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// ステータスの変化 (能力の上下, 回復など) を画面に出す演出を作る. 種類 (kind) ごとの演出
	/// (cPrefabControllerBattleUIBattleEffect の派生, 部品名 "UIBattleEffect" + kind) の元を
	/// SetRootObject でプリセットから複製しておき, Create で位置と待ち時間を付けて出す.
	/// 出した演出は DisplayTime 秒で消える.
	/// </summary>
	public class cBattleEffectFactory
	{
		private const float DisplayTime = 1.5f;
		private const string InstantDeathKind = "Reset";
		private const string AssetPrefix = "UIBattleEffect";

		/// <summary>
		/// One shown effect and its remaining lifetime in seconds, counted down by Update.
		/// </summary>
		private class cEffect
		{
			public cPrefabControllerBattleUIBattleEffect Controller;
			public float Time;
		}

		private cPrefabControllerBattleUIDamage m_Damage;
		private aBattleUIBaseLoader m_Loader;
		private GameObject m_Root;
		/// <summary>
		/// Keyed by kind, with "" for the plain effect; a kind whose asset copy returned null has
		/// no entry.
		/// </summary>
		private Dictionary<string, GameObject> m_Template = new Dictionary<string, GameObject>();
		private List<cEffect> m_List = new List<cEffect>();

		public cPrefabControllerBattleUIDamage Damage
		{
			get { return m_Damage; }
			set { m_Damage = value; }
		}

		public aBattleUIBaseLoader Loader
		{
			get { return m_Loader; }
			set { m_Loader = value; }
		}

		/// <summary>
		/// Unlisted or null kinds get the base controller class.
		/// </summary>
		private static cPrefabControllerBattleUIBattleEffect createController( aSceneController scene, string kind )
		{
			switch ( kind )
			{
				case "Cure": return new cPrefabControllerBattleUIBattleEffectCure( scene );
				case "DOWN": return new cPrefabControllerBattleUIBattleEffectDOWN( scene );
				case "DOWN2": return new cPrefabControllerBattleUIBattleEffectDOWN2( scene );
				case "Regenerate": return new cPrefabControllerBattleUIBattleEffectRegenerate( scene );
				case "Reset": return new cPrefabControllerBattleUIBattleEffectReset( scene );
				case "TypeA": return new cPrefabControllerBattleUIBattleEffectTypeA( scene );
				case "TypeB": return new cPrefabControllerBattleUIBattleEffectTypeB( scene );
				case "TypeC": return new cPrefabControllerBattleUIBattleEffectTypeC( scene );
				case "TypeC2": return new cPrefabControllerBattleUIBattleEffectTypeC2( scene );
				case "UP": return new cPrefabControllerBattleUIBattleEffectUP( scene );
				case "UP2": return new cPrefabControllerBattleUIBattleEffectUP2( scene );
				case "UP3": return new cPrefabControllerBattleUIBattleEffectUP3( scene );
				default: return new cPrefabControllerBattleUIBattleEffect( scene );
			}
		}

		/// <summary>
		/// The leading "" gives the fallback template, whose asset name is just AssetPrefix; the
		/// other twelve match the switch cases above.
		/// </summary>
		private static readonly string[] Kinds = {
			"", "Cure", "DOWN", "DOWN2", "Regenerate", "Reset", "TypeA", "TypeB", "TypeC", "TypeC2", "UP", "UP2", "UP3",
		};

		/// <summary>
		/// 演出を置く親. ここで種類ごとの元をプリセットから複製して隠しておく.
		/// </summary>
		public void SetRootObject( GameObject root )
		{
			m_Root = root;
			if ( m_Loader == null )
			{
				return;
			}
			foreach ( string kind in Kinds )
			{
				// Example: kind "UP2" asks the loader for "UIBattleEffectUP2".
				GameObject template = m_Loader.copyObject( AssetPrefix + kind );
				if ( template == null )
				{
					continue;
				}
				CSTransform.SetParentNoChangeLocalTransform( template, root, true );
				// Templates stay inactive so they never show; Create activates each clone.
				template.SetActive( false );
				m_Template[kind] = template;
			}
		}

		/// <summary>
		/// 画面の (x, y) に status の kind の演出を delay 秒後に出す.
		/// </summary>
		public void Create( float x, float y, cBattleStatus status, string kind, bool isenemy, float delay, int additional_depth )
		{
			if ( m_Loader == null || m_Root == null )
			{
				return;
			}
			// An unlisted or null kind falls back to the "" template. If that template is also
			// missing, nothing is shown.
			string key = ( kind != null && m_Template.ContainsKey( kind ) ) ? kind : string.Empty;
			GameObject template;
			if ( !m_Template.TryGetValue( key, out template ) )
			{
				return;
			}
			GameObject obj = (GameObject)Object.Instantiate( template );
			// Keeps the template's name instead of Instantiate's "(Clone)" suffix.
			obj.name = template.name;
			CSTransform.SetParentNoChangeLocalTransform( obj, m_Root, true );
			// x and y are local to the root, and z is fixed at 0.
			obj.transform.localPosition = new Vector3( x, y, 0.0f );
			obj.SetActive( true );

			cPrefabControllerBattleUIBattleEffect ctrl = createController( m_Loader.ParentScene, kind );
			m_Loader.ParentScene.ResourceManager.AttachPrefabUI( obj, ctrl, eLayer.UI );
			// The label is filled only when a status is given; CreateInstantDeath passes none.
			UILabel label = ctrl.SearchComponent<UILabel>( "Label" );
			if ( label != null && status != null )
			{
				label.text = status.Name;
			}
			ctrl.Show( delay );

			cEffect effect = new cEffect();
			effect.Controller = ctrl;
			// Example: a delay of 0.5 gives a lifetime of 2.0 s, so the effect stays up 1.5 s
			// after it appears.
			effect.Time = delay + DisplayTime;
			m_List.Add( effect );
		}

		/// <summary>
		/// 一撃死の演出.
		/// </summary>
		public void CreateInstantDeath( float x, float y )
		{
			Create( x, y, null, InstantDeathKind, true, 0.0f, 0 );
		}

		public void Update()
		{
			// Backwards so that RemoveAt does not skip the next entry.
			for ( int i = m_List.Count - 1; i >= 0; i-- )
			{
				cEffect effect = m_List[i];
				effect.Time -= Time.deltaTime;
				if ( effect.Time <= 0.0f )
				{
					effect.Controller.Destroy( true );
					m_List.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// 演出を出している間は true.
		/// </summary>
		public bool isDisplayEffect()
		{
			// True from Create until Update removes the last effect, including any wait before an
			// effect appears.
			return m_List.Count > 0;
		}

		/// <summary>
		/// Afterwards Create finds no templates and shows nothing until SetRootObject runs again.
		/// </summary>
		public void Destroy()
		{
			foreach ( cEffect effect in m_List )
			{
				effect.Controller.Destroy( true );
			}
			m_List.Clear();
			foreach ( GameObject template in m_Template.Values )
			{
				if ( template != null )
				{
					Object.Destroy( template );
				}
			}
			m_Template.Clear();
		}
	}
}
