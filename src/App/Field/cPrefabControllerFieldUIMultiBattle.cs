/*
 * Keeps a battle or full marker over an enemy's head on screen. Set picks the enemy and which of
 * the two sprites to show, hiding everything when there is no enemy or no encounter. Update
 * projects the head through the Action3D root camera every frame and hides the marker while the
 * head is behind the camera or the enemy is not displayed.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールド情報：バトルエネミー描画処理
	/// </summary>
	public class cPrefabControllerFieldUIMultiBattle : aPrefabController {
		private aMbFieldActorEnemy m_Enemy;
		private Camera m_Camera;

		private UISprite m_Battle;
		private UISprite m_Full;

		cMbUIControlIndexer m_indexer;

		bool m_battleEncount = false;
		bool m_isFull = false;

		public cPrefabControllerFieldUIMultiBattle (aSceneController parentScene)
			: base (parentScene)
		{
		}

		public override void Awake()
		{
			// Starts inactive; Update activates the object only after it has been positioned
			// during an encounter.
			CSTransform.SetSafeActive (Object, false);

			m_indexer = CSTransform.GetSafeComponent<cMbUIControlIndexer> (Object);
			m_Battle = m_indexer.getComponent<UISprite> ("Battle");
			m_Full = m_indexer.getComponent<UISprite> ("Full");

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}

			if (m_Enemy != null)
			{
				if (m_Enemy.isDisplay () && m_Camera != null)
				{
					GameObject head = m_Enemy.Head;
					Vector3 pt = m_Camera.WorldToScreenPoint(head.transform.position);
					// A z of zero or less means the head is behind the camera, so the projected
					// point cannot be used.
					if (pt.z > 0.0f)
					{
						// Maps screen pixels to a 1136 by 640 UI space centred on the origin: the
						// screen centre gives (0, 0), and the right edge gives x = 568.
						pt.x = (1136.0f * ((pt.x / Screen.width) - 0.5f));
						pt.y = (640.0f * ((pt.y / Screen.height) - 0.5f));
						pt.z = 0.0f;

						Object.transform.localPosition = pt;
						// Re-activates only while an encounter is set, so a hidden marker does not
						// return after Set cleared the encounter.
						if(Object.activeSelf == false && m_battleEncount){
							CSTransform.SetSafeActive (Object, true); 	
						}
					}
					else
					{
						if (Object.activeSelf)
						{
							CSTransform.SetSafeActive(Object, false);
						}
					}
				}
				else
				{
					if (Object.activeSelf)
					{
						CSTransform.SetSafeActive(Object, false);
					}
				}
			}
		}

		public void SetCamera(Camera cam)
		{
			m_Camera = cam;
		}

		public aMbFieldActorEnemy enemy{
			get{ return m_Enemy; }
		}

		public void Set(aMbFieldActorEnemy enemy,bool battleEncount, bool full)
		{
			// Calls with unchanged arguments do nothing, so Set can be called every frame.
			if (m_battleEncount == battleEncount && m_Enemy == enemy && m_isFull == full) {
				return;
			}

			m_Enemy = enemy;	
			m_isFull = full;

			if (m_Enemy == null || battleEncount == false) {
				Hide (0.0f);
				m_battleEncount = false;
			} else {
				Camera cam = cUtility.GetRootCamera(eLayer.Action3D);
				SetCamera(cam);

				// Exactly one of the two sprites is active: Full when the enemy is marked full,
				// otherwise Battle.
				CSTransform.SetSafeActive (m_Full.gameObject, m_isFull);
				CSTransform.SetSafeActive (m_Battle.gameObject, !m_isFull);
				Show (0.0f);
				m_battleEncount = true;

			}
		}
	

		public override void Hide(float delay = 0.0f)
		{
			base.Hide (delay);
		}
	}
}
