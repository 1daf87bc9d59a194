/*
 * Builds the battle screen's parts from one instance of a preset prefab that is parked under the
 * UI layer root. A part used once is moved out of the preset by getGameObject, and a part used
 * many times is cloned by getCopyObject. The order-item and hex-icon templates live as inactive
 * children of the preset. createPrefab wraps the three common parts in controllers through the
 * scene's resource manager. clearObject destroys the preset with whatever is still inside it, so
 * every part has to be taken or copied before that call.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトル画面の部品をまとめたプリセット (UISoloMain など) から画面の部品を作るローダーの基底.
	/// プリセットは作成時に UI の層に1つ作る. 1つしか使わない部品は getGameObject
	/// (getReplaceObject) でプリセットから取り出し, 数を使う部品は getCopyObject で複製する.
	/// clearObject はプリセットの残り (取り出されなかった部品と複製の元) を消す.
	/// 共通の部品 (ダメージ表示, 数字, 全画面タッチ) は基底の createPrefab が作る.
	/// </summary>
	public abstract class aBattleUIBaseLoader
	{
		private const string UIMainName				= "UIMain";
		private const string DamageName				= "UIDamage";
		private const string NumberName				= "UINumber";
		private const string TouchFullscreenName	= "UITouchFullscreen";

		protected aSceneController	m_ParentScene;
		protected GameObject		m_Preset;
		protected GameObject		m_ObjOrderItem;
		protected GameObject		m_ObjHexIcon;

		private cPrefabControllerBattleUIDamage				m_Damage;
		private cPrefabControllerBattleUINumber				m_Number;
		private cPrefabControllerBattleUITouchFullscreen	m_TouchFullscreen;

		public aBattleUIBaseLoader( aSceneController parentScene, UnityEngine.Object obj )
		{
			m_ParentScene = parentScene;
			if ( obj != null )
			{
				// The clone's name is set back to the asset's name, so it does not carry Unity's
				// "(Clone)" suffix.
				m_Preset = (GameObject)UnityEngine.Object.Instantiate( obj );
				m_Preset.name = obj.name;
				CSTransform.SetParentNoChangeLocalTransform( m_Preset, cUtility.GetRoot( eLayer.UI ), true );
			}
		}

		#region Properties
		public aSceneController ParentScene { get { return m_ParentScene; } }

		/// <summary>
		/// コマンド (六角アイコン) の数.
		/// </summary>
		public abstract int CommandActionMax { get; }

		public abstract cPrefabControllerCommonUIHexIcon[] HexIcon { get; }

		public abstract GameObject[] IconAnchor { get; }

		public cPrefabControllerBattleUIDamage Damage { get { return m_Damage; } }
		public cPrefabControllerBattleUINumber Number { get { return m_Number; } }
		public cPrefabControllerBattleUITouchFullscreen TouchFullscreen { get { return m_TouchFullscreen; } }
		#endregion

		#region Preset
		/// <summary>
		/// プリセットの中の name の部品 (なければ null).
		/// </summary>
		private GameObject findObject( string name )
		{
			if ( m_Preset == null )
			{
				return null;
			}
			// transform.Find only matches a direct child or a slash path. Any part deeper in the
			// preset falls back to a name search from the preset root.
			Transform t = m_Preset.transform.Find( name );
			if ( t != null )
			{
				return t.gameObject;
			}
			return cUtility.SearchObjectFromName( name, m_Preset );
		}

		/// <summary>
		/// 部品 name をプリセットから取り出す (UI の層へ移す).
		/// </summary>
		protected GameObject getGameObject( string name )
		{
			GameObject obj = findObject( name );
			if ( obj != null )
			{
				// A part moved under the UI root no longer belongs to the preset, so destroying
				// the preset in clearObject leaves it alive.
				CSTransform.SetParentNoChangeLocalTransform( obj, cUtility.GetRoot( eLayer.UI ), true );
			}
			return obj;
		}

		/// <summary>
		/// 部品 name を取り出す (PvP が一人用の部品の代わりに使う).
		/// </summary>
		protected GameObject getReplaceObject( string name )
		{
			return getGameObject( name );
		}

		/// <summary>
		/// 部品 name の複製.
		/// </summary>
		protected GameObject getCopyObject( string name )
		{
			return getCopyObject( findObject( name ) );
		}

		/// <summary>
		/// original の複製 (UI の層に作る).
		/// </summary>
		protected GameObject getCopyObject( GameObject original )
		{
			if ( original == null )
			{
				return null;
			}
			GameObject obj = (GameObject)UnityEngine.Object.Instantiate( original );
			obj.name = original.name;
			// The copy is switched on whatever the state of its source, so the inactive templates
			// made by createTemplate come out visible.
			obj.SetActive( true );
			CSTransform.SetParentNoChangeLocalTransform( obj, cUtility.GetRoot( eLayer.UI ), true );
			return obj;
		}

		/// <summary>
		/// 部品 name の複製 (プリセットを消す前に, 外から部品の元を取るとき).
		/// </summary>
		public GameObject copyObject( string name )
		{
			return getCopyObject( name );
		}

		/// <summary>
		/// 隊列の項目の元 (複製して使う).
		/// </summary>
		public void createGameObjectUIOrderItem( UnityEngine.Object obj )
		{
			m_ObjOrderItem = createTemplate( obj );
		}

		/// <summary>
		/// 六角アイコンの元 (複製して使う).
		/// </summary>
		public void createGameObjectUIHexIcon( UnityEngine.Object obj )
		{
			m_ObjHexIcon = createTemplate( obj );
		}

		/// <summary>
		/// Template objects are kept inactive under the preset, so they never show and are
		/// destroyed together with it. When there is no preset, the template stays inactive at the
		/// scene root.
		/// </summary>
		private GameObject createTemplate( UnityEngine.Object obj )
		{
			if ( obj == null )
			{
				return null;
			}
			GameObject go = (GameObject)UnityEngine.Object.Instantiate( obj );
			go.name = obj.name;
			if ( m_Preset != null )
			{
				CSTransform.SetParentNoChangeLocalTransform( go, m_Preset, true );
			}
			// A template is switched off here after it has been placed under the preset.
			go.SetActive( false );
			return go;
		}

		/// <summary>
		/// バトル画面の本体.
		/// </summary>
		public GameObject getGameObjectUIMain()
		{
			return getGameObject( UIMainName );
		}
		#endregion

		/// <summary>
		/// 画面の部品を作る. 派生クラスは先に基底を呼ぶ.
		/// </summary>
		public virtual void createPrefab( cPrefabControllerBattleUIMain UIMain )
		{
			// createPrefab needs the parent scene passed to the constructor; with a null scene it
			// fails at this line.
			cResourceManager rm = m_ParentScene.ResourceManager;

			m_Damage = new cPrefabControllerBattleUIDamage( m_ParentScene );
			// When the preset lacks the named part, getGameObject returns null and that null is
			// what AttachPrefabUI receives.
			rm.AttachPrefabUI( getGameObject( DamageName ), m_Damage, eLayer.UI );

			m_Number = new cPrefabControllerBattleUINumber( m_ParentScene );
			rm.AttachPrefabUI( getGameObject( NumberName ), m_Number, eLayer.UI );

			m_TouchFullscreen = new cPrefabControllerBattleUITouchFullscreen( m_ParentScene );
			rm.AttachPrefabUI( getGameObject( TouchFullscreenName ), m_TouchFullscreen, eLayer.UI );
		}

		/// <summary>
		/// プリセットの残りを消す.
		/// </summary>
		public void clearObject()
		{
			if ( m_Preset != null )
			{
				UnityEngine.Object.Destroy( m_Preset );
				m_Preset = null;
			}
			// The templates lived under the preset that was just destroyed, so their references
			// are dropped as well.
			m_ObjOrderItem = null;
			m_ObjHexIcon = null;
		}

		/// <summary>
		/// 作った部品を消す. 派生クラスは自分の部品を消してから基底を呼ぶ.
		/// </summary>
		public virtual void Destroy()
		{
			// Each controller is destroyed and its field cleared, so calling Destroy a second time
			// skips it.
			if ( m_Damage != null )
			{
				m_Damage.Destroy( true );
				m_Damage = null;
			}
			if ( m_Number != null )
			{
				m_Number.Destroy( true );
				m_Number = null;
			}
			if ( m_TouchFullscreen != null )
			{
				m_TouchFullscreen.Destroy( true );
				m_TouchFullscreen = null;
			}
			clearObject();
		}
	}
}
