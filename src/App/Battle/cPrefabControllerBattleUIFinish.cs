/*
 * Shows the battle result screen, with either the Win or the Lose child active as chosen at
 * construction. Create loads and instantiates the prefab. Awake then looks up the tap button and
 * the particle anchor position. Each Update sets Press-related state from whether the tap button
 * was released this frame. While not playing, it also counts down a 3-second timer, so Press
 * becomes true without a tap once that time has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	///  勝利画面
	/// </summary>
	public class cPrefabControllerBattleUIFinish : aPrefabController
	{
		private bool m_WinFlag;
		private GameObject m_Win;
		private GameObject m_Lose;
		private cMbUIControlButton m_Button;
		private bool m_Press;
		private float m_Time;
		private Vector3 m_ParticlePosition;
	
		public cPrefabControllerBattleUIFinish(aSceneController parentScene, bool win)
			:base(parentScene)
		{
			m_WinFlag = win;
			// 敗北した場合のみ停止させている為、時間も設定しておく
			m_Time = 3f;
		}

		public bool Press
		{
			// True on a frame with a tap release, or once the timer has reached 0 or below.
			get { return (m_Press == true || m_Time <= 0)?(true):(false); }
		}

		public Vector3 ParticlePosition
		{
			get
			{
				// A zero vector is taken to mean "not read yet", so the anchor's world position is
				// looked up again on demand.
				if (m_ParticlePosition == Vector3.zero)
				{
					cMbUIControlIndexer indexer = this.Object.GetComponent< cMbUIControlIndexer >();
					m_ParticlePosition = indexer.getGameObject("ParticlePosition").transform.position;
				}
				return m_ParticlePosition;
			}
		}

		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle	ab	= rm.Load("UI/Battle/UIFinish", false);
			while (ab.IsLoading == true)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Win = indexer.getGameObject("Win");
			m_Lose = indexer.getGameObject("Lose");
			CSTransform.SetSafeActive(m_Win, m_WinFlag);
			CSTransform.SetSafeActive(m_Lose, !m_WinFlag);
			m_Button = indexer.getComponent<cMbUIControlButton>("Tap");
			m_ParticlePosition = indexer.getGameObject("ParticlePosition").transform.position;
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}
			if (m_Button == null)
			{
				return;
			}
			// While playing, a tap counts only when the Lose view is active, and the timer does
			// not run down.
			if (IsPlaying == true)
			{
				m_Press = false;
				if (m_Lose.activeSelf == true)
				{
					if( m_Button.State == eBtnState.Release )
					{
						m_Press = true;
					}
				}
				return;
			}
			// Cleared every frame so that Press reflects only this frame's release, not an earlier
			// one.
			m_Press = false;
			if (m_Button.State == eBtnState.Release)
			{
				m_Press = true;
			}

			// 押下するまでの時間を減算（敗北した場合のみ有効）
			if (m_Time > 0)
			{
				m_Time -= Time.deltaTime;
			}
		}
	}
}
