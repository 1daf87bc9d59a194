/*
 * Spawns floating damage and status popups on the battle UI and removes them when they finish.
 * Awake collects one template per damage type from named children and deactivates them all. Play
 * clones the template for a type, adds a number for types that have a number anchor, shifts every
 * tween in the clone by the requested delay, and tracks the clone in a cNoticePlayer. Update
 * advances the tracked players and destroys finished ones, except while the controller is playing.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIDamage : aPrefabController
	{
		private cPrefabControllerBattleUINumber m_Number;
		private cResourceManager m_ResourceManager;
		/// <summary>
		/// Slots indexed by (int)eDamageType, 0 to 14. A slot whose child is missing stays null,
		/// and Play ignores that type.
		/// </summary>
		private GameObject[] m_Damage = new GameObject[15];
		/// <summary>
		/// Only slots 0, 1, 2, 3, 8, 11 and 12 are filled. Play adds a damage number only for those
		/// types.
		/// </summary>
		private GameObject[] m_Point = new GameObject[15];
		private System.Collections.ArrayList m_List = new System.Collections.ArrayList();

		public cPrefabControllerBattleUIDamage(aSceneController parentScene)
			:base(parentScene)
		{
			m_ResourceManager = parentScene.ResourceManager;
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Damage[0] = indexer.getGameObject("Normal");
			m_Damage[1] = indexer.getGameObject("Critical");
			m_Damage[2] = indexer.getGameObject("Weak");
			m_Damage[3] = indexer.getGameObject("Cure");
			m_Damage[4] = indexer.getGameObject("Miss");
			m_Damage[5] = indexer.getGameObject("Cancel");
			m_Damage[6] = indexer.getGameObject("Down");
			m_Damage[7] = indexer.getGameObject("Stun");
			m_Damage[8] = indexer.getGameObject("NoGuard");
			m_Damage[9] = indexer.getGameObject("DownCancel");
			m_Damage[10] = indexer.getGameObject("Invalid");	// 無効攻撃
			m_Damage[11] = indexer.getGameObject("Resist");		// レジスト
			m_Damage[12] = indexer.getGameObject("Break");		// ブレイク
			m_Damage[13] = indexer.getGameObject("Absorb");		// 吸収
			m_Damage[14] = indexer.getGameObject("Reflection");		// 反射
			m_Point[0] = indexer.getGameObject("Normal/Base/Number");
			m_Point[1] = indexer.getGameObject("Critical/Base/Number");
			m_Point[2] = indexer.getGameObject("Weak/Base/Number");
			m_Point[3] = indexer.getGameObject("Cure/Base/Number");
			m_Point[8] = indexer.getGameObject("NoGuard/Base/Number");
			m_Point[11] = indexer.getGameObject("Resist/Base/Number");// レジスト
			m_Point[12] = indexer.getGameObject("Break/Base/Number");// ブレイク

			// The templates are turned off so they are never seen themselves; only the clones made
			// in Play are activated.
			for (int i = 0; i < 15; i++)
			{
				if (m_Damage[i] == null)
				{
					continue;
				}
				CSTransform.SetSafeActive(m_Damage[i], false);
			}
			ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			if (IsPlaying == true)
			{
				return;
			}

			int cnt = m_List.Count;
			// The loop runs backwards so RemoveAt does not shift entries that have not been
			// visited yet.
			for (int i = cnt - 1; i >= 0; --i)
			{
				cNoticePlayer item = m_List[i] as cNoticePlayer;
				item.Update();
				if (item.Finished == true)
				{
					item.Destroy();
					m_List.RemoveAt(i);
				}
			}
		}

		public void Play(float x, float y, eDamageType type, int damage, float delay, float scale = 1f)
		{
			// A type value outside 0 to 14 throws IndexOutOfRangeException here.
			GameObject prefab = m_Damage[(int)type];
			if (prefab == null)
			{
				return;
			}
			GameObject gobj;
			gobj = m_ResourceManager.InstantiatePrefab(prefab, Vector3.zero, Quaternion.identity, eLayer.UI, "DamageDisp " + prefab.name, false);
			gobj.transform.localPosition = new Vector3(x, y, 0f);
			gobj.transform.localScale = new Vector3(scale, scale, 1f);

			// A number is added only when NumberObject has been assigned and the type has a number
			// anchor.
			if (m_Number != null)
			{
				if (m_Point[(int)type] != null)
				{
					m_Number.Align = cPrefabControllerCommonUINumber.eAlign.Center;
					m_Number.SetValue(damage, cPrefabControllerCommonUINumber.eOption.None, 1f);
					GameObject dmObject = m_ResourceManager.InstantiatePrefab(m_Number.Object, Vector3.zero, Quaternion.identity, eLayer.UI, "DamageNumber", false);
					// The number is parented under the first child of the clone's first child, not
					// at the m_Point object, which is only checked for null.
					dmObject.transform.parent = gobj.transform.GetChild(0).GetChild(0);
					dmObject.transform.localPosition = Vector3.zero;
					dmObject.transform.localScale = Vector3.one;
					CSTransform.SetSafeActive(dmObject, true);
				}
			}

			float delay_max = 0.0f;
			// Adds the delay to every UITweener in the clone's hierarchy and records the largest
			// resulting delay.
			CSTransform.GameObjectRecursiveProcessFromParent(gobj, delegate(GameObject gobj2)
			{
				UITweener[] tweens = gobj2.GetComponents<UITweener>();
				foreach (UITweener tw in tweens)
				{
					tw.delay += delay;
					// 最も大きいディレイを記録しておく
					if (delay_max < tw.delay)
					{
						delay_max = tw.delay;
					}
				}
			});

			CSTransform.SetSafeActive(gobj, true);
			// Example: with delay 0.2 and tweens whose delays were 0 and 0.5, they become 0.2 and
			// 0.7, so cNoticePlayer receives 0.7 + 0.3 = 1.0.
			m_List.Add(new cNoticePlayer(gobj, delay_max + 0.3f));
		}

		public void Clear()
		{
			// Destroys every popup at once without waiting for it to finish, so isDisplayDamage
			// returns false afterwards.
			foreach (cNoticePlayer gobj in m_List)
			{
				gobj.Destroy();
			}
			m_List.Clear();
		}

		public cPrefabControllerBattleUINumber NumberObject
		{
			get { return m_Number; }
			set { m_Number = value; }
		}

		public bool isDisplayDamage()
		{
			return (m_List.Count > 0);
		}
	}
}
