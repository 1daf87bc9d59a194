/*
 * Controls an enemy target cursor that has two looks, a reserve marker and a decide marker, as two
 * child objects. Each play method activates the cursor itself and exactly one of the two children.
 * Awake starts it in the decide state.
 */
using System;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIEnemyStatusTarget : aPrefabController
	{
		private const int TWEEN_GROUP_TARGET_RESERVE = 200;
		private const int TWEEN_GROUP_TARGET_DECIDE = 201;

		private GameObject m_ObjectReserve;
		private GameObject m_ObjectDecide;

		public cPrefabControllerBattleUIEnemyStatusTarget(aSceneController parentScene)
			:base(parentScene)
		{

		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_ObjectDecide = indexer.getGameObject("TargetDecide");
			m_ObjectReserve = indexer.getGameObject("TargetReserve");

			// Setting a state here means the cursor never starts with both markers visible or both
			// hidden.
			playChangeTargetDecide();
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
		}

		public void playChangeTargetReserve()
		{
			// The root is also activated, so this works on a cursor that was switched off.
			CSTransform.SetSafeActive(this.Object, true);
			CSTransform.SetSafeActive(m_ObjectDecide, false);
			CSTransform.SetSafeActive(m_ObjectReserve, true);
		}

		public void playChangeTargetDecide()
		{
			CSTransform.SetSafeActive(this.Object, true);
			CSTransform.SetSafeActive(m_ObjectDecide, true);
			CSTransform.SetSafeActive(m_ObjectReserve, false);
		}
	}
}
