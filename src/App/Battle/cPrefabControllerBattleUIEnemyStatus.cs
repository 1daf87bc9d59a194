/*
 * Shows one enemy's HP gauge, element, resistance markers and status icons above that enemy. Each
 * Update, once UIMain and Target are set, it projects the target's world position to the screen,
 * moves the panel there with a vertical offset, and dims it when UIMain says enemy status should
 * not be shown. SetHP moves the main gauge straight to the new HP ratio. The red gauge then eases
 * from its previous value toward that ratio in AnimateGauge, which Update calls every frame.
 * Marker setters just toggle their objects.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIEnemyStatus : aPrefabController
	{
		/// <summary>
		/// This is a fixed step per Update call, not per second: dropping from 1.0 to 0.4 takes 0.6
		/// / 0.04 = 15 frames.
		/// </summary>
		private const float GaugeSpeed = 0.04f;

		private cPrefabControllerBattleUIMain m_UIMain;
		private GameObject m_Target;
		/// <summary>
		/// Only the y component is read, through Offset, and it is added to the projected screen
		/// position.
		/// </summary>
		private Vector3 m_Offset = new Vector3(0f, 10F, 0f);
		private GameObject m_HPGauge;
		private GameObject m_HPGaugeRed;
		private GameObject m_HPLabel;
		private GameObject m_Name;
		private GameObject m_Level;
		private GameObject m_Weak;
		private GameObject m_Resist;
		private GameObject m_Invailed;
		private GameObject m_Absorb;
		private GameObject m_Reflection;
		/// <summary>
		/// The current HP fraction set by SetHP.
		/// </summary>
		private float m_HPRatio;
		/// <summary>
		/// The red gauge's displayed fraction. It starts at 1 (full) and AnimateGauge moves it
		/// toward m_HPRatio.
		/// </summary>
		private float m_HPAnimRatio;
		private UISprite m_Element;
		private cMbBlinkStatusIconList m_StatusIcon;

		public cPrefabControllerBattleUIEnemyStatus(aSceneController parentScene)
			: base(parentScene)
		{
			m_HPAnimRatio = 1f;
		}

		// HPの割合
		public float hpRatio
		{
			get { return m_HPRatio; }
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_HPGauge = indexer.getGameObject("HP/Gauge");
			m_HPGaugeRed = indexer.getGameObject("HP/GaugeR");
			m_HPLabel = indexer.getGameObject("HP/Point");
			m_Element = indexer.getComponent<UISprite>("Element");
			m_StatusIcon = indexer.getComponent<cMbBlinkStatusIconList>("EnemyStatus");
			m_Weak = indexer.getGameObject("Weak");
			m_Resist = indexer.getGameObject("Resist");
			m_Invailed = indexer.getGameObject("Invailed");
			m_Absorb = indexer.getGameObject("Absorb");
			m_Reflection = indexer.getGameObject("Reflection");
			CSTransform.SetSafeActive(m_Weak, false);
			CSTransform.SetSafeActive(m_Resist, false);
			CSTransform.SetSafeActive(m_Invailed, false);
			CSTransform.SetSafeActive(m_Absorb, false);
			CSTransform.SetSafeActive(m_Reflection, false);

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
			if (IsPlaying == true)
			{
				return;
			}

			// Without both a UI owner and a target, the panel stays where it is and only the gauge
			// animates.
			if (m_UIMain != null && m_Target != null)
			{
				Vector3 pos = m_UIMain.WorldToScreen(m_Target.transform.position);

				// 座標取得不能ならスキップ(ターゲットオブジェクト使用中にバトル進行で敵が消滅。のケア)
				if (CSVector.isNaN(pos) != true)
				{
					// The projected z is replaced by a fixed -1.
					pos.z = -1f;
					pos.y += m_Offset.y;

					this.Object.transform.localPosition = pos;
				}

				// UIPanelを操作して、見えなくすることで画面の表示・非表示に応じたUI操作を制御する
				UIPanel panel = this.Object.GetComponent<UIPanel>();
				if (panel != null)
				{
					// At 0.1 alpha the panel is nearly invisible rather than deactivated.
					panel.alpha = (m_UIMain.isDisplayableEnemyStatus() == false) ? 0.1f : 1f;
				}
			}
			AnimateGauge();
		}

		// UIの管理しているクラスへの参照
		public cPrefabControllerBattleUIMain UIMain
		{
			get { return m_UIMain; }
			set { m_UIMain = value; }
		}

		// ターゲットとなるGameObject
		public GameObject Target
		{
			get { return m_Target; }
			set { m_Target = value; }
		}

		// ターゲットからのオフセット
		public float Offset
		{
			get { return m_Offset.y; }
			set { m_Offset.y = value; }
		}

		// HPの設定
		public void SetHP(int hp, int hpmax)
		{
			// The main gauge jumps to the new ratio at once. The red gauge turned on below keeps
			// the old value and is what animates.
			float ratio = (float)hp / (float)hpmax;
			var pGauge = m_HPGauge.GetComponent<cMbUIParallelogramSprite>();
			pGauge.power = ratio;
			// 割合を更新する
			m_HPRatio = ratio;

			CSTransform.SetSafeActive(m_HPGaugeRed, true);

			// The label shows only the current HP, not the maximum.
			m_HPLabel.GetComponent<UILabel>().text = string.Empty + hp.ToString();
		}

		// 属性の設定
		public void SetElement(eElement elm)
		{
			string name = cBattleUIUtility.GetChakraAnimation2(elm);
			if (name != null)
			{
				m_Element.spriteName = name;
				CSTransform.SetSafeActive(m_Element.gameObject, true);
			}
			else
			{
				CSTransform.SetSafeActive(m_Element.gameObject, false);
			}
		}

		// 弱点の設定
		public void SetWeak(bool flag)
		{
			CSTransform.SetSafeActive(m_Weak, flag);
		}

		// 耐性の設定
		public void SetResist(bool flag)
		{
			CSTransform.SetSafeActive(m_Resist, flag);
		}

		// 無効の設定
		public void SetInvailed(bool flag)
		{
			CSTransform.SetSafeActive(m_Invailed, flag);
		}

		// 吸収の設定
		public void SetAbsorb(bool flag)
		{
			CSTransform.SetSafeActive(m_Absorb, flag);
		}

		// 反射の設定
		public void SetReflection(bool flag) 
		{
			CSTransform.SetSafeActive(m_Reflection, flag);
		}

		public void SetName(string name)
		{
		}

		public void SetLevel(int level)
		{
		}

		// ゲージのアニメーション
		public void AnimateGauge()
		{
			// ゲージ変化中
			if (m_HPRatio != m_HPAnimRatio)
			{
				if (m_HPRatio > m_HPAnimRatio)
				{
					m_HPAnimRatio += GaugeSpeed;
					if (m_HPRatio < m_HPAnimRatio)
					{
						m_HPAnimRatio = m_HPRatio;
					}
				}
				else
				{
					m_HPAnimRatio -= GaugeSpeed;
					if (m_HPRatio > m_HPAnimRatio)
					{
						m_HPAnimRatio = m_HPRatio;
					}
				}
				if (m_HPGaugeRed.activeSelf)
				{
					m_HPGaugeRed.GetComponent<cMbUIParallelogramSprite>().power = m_HPAnimRatio;
				}
			}
			// ゲージ終了時はHP赤ゲージはOFF
			else
			{
				if (m_HPGaugeRed.activeSelf)
				{
					CSTransform.SetSafeActive(m_HPGaugeRed, false);
				}
			}
		}

		// 敵選択カーソルのアタッチ
		public void attachTargetMark(cPrefabControllerBattleUIEnemyStatusTarget target)
		{
			// The target mark is re-parented under the element sprite, keeping its local
			// transform, so it moves with this panel.
			CSTransform.SetParentNoChangeLocalTransform(target.Object, m_Element.gameObject, true);
			target.Show(0f);
			CSTransform.SetSafeActive(target.Object, true);
		}

		/// <summary>
		/// 敵のバトル上のステータスをアサインする
		/// </summary>
		public void SetEnemyStatus(cEnemy enemy)
		{
			m_StatusIcon.Enemy = enemy;
		}

		/// <summary>
		/// バトル用ステータスが存在するか
		/// </summary>
		public bool ExistEnemyBattleStatus()
		{
			// Reads through m_StatusIcon.Enemy, so SetEnemyStatus must have been called first.
			return (m_StatusIcon.Enemy.BattleStatus.Count > 0);
		}

		/// <summary>
		/// バトル状態のステータス表示を非表示にする
		/// </summary>
		public void HideBattleStatusIcon()
		{
			m_StatusIcon.HideBattleStatusIcon();
		}
	}
}
