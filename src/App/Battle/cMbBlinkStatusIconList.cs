/*
 * Each frame, rebuilds the list of status icon sprites for whichever actor is set and shows them
 * one at a time, moving to the next every BlinkTime seconds. The actor lookup checks the samurai
 * first, then the enemy, then the kunoichi. For the kunoichi, statuses come from the separately
 * supplied KunoichiStatus list. The GameObject's name decides which statuses are listed: exactly
 * "Positive" lists positive ones, and any other name lists negative ones. HideBattleStatusIcon
 * stops all updates until one of the three actor setters runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// サムライ, 敵, くノ一のステータスのうち, この物体の名前の種類 (Positive / Negative) のものの
	/// アイコンを1つずつ順に出す (BlinkTime 秒ごとに切り替え).
	/// </summary>
	public class cMbBlinkStatusIconList : aMb
	{
		public const float BlinkTime = 1.0f;

		[SerializeField]
		private UISprite m_Icon;

		private cSamurai	m_Samurai;
		private cEnemy		m_Enemy;
		private cKunoichi	m_Kunoichi;
		private ArrayList	m_KunoichiStatus;
		private List<string> m_Sprites = new List<string>();
		private int			m_Index;
		private float		m_Time;
		private bool		m_Hide;

		/// <summary>
		/// Setting an actor clears the hide flag, so a hidden list shows again. Other actors are
		/// not cleared, so a set samurai still wins over a newly set enemy.
		/// </summary>
		public cSamurai Samurai { get { return m_Samurai; } set { m_Samurai = value; m_Hide = false; } }
		public cEnemy Enemy { get { return m_Enemy; } set { m_Enemy = value; m_Hide = false; } }
		public cKunoichi Kunoichi { get { return m_Kunoichi; } set { m_Kunoichi = value; m_Hide = false; } }
		public ArrayList KunoichiStatus { get { return m_KunoichiStatus; } set { m_KunoichiStatus = value; } }

		private bool Positive
		{
			get { return gameObject.name == "Positive"; }
		}

		private ArrayList Statuses
		{
			get
			{
				if ( m_Samurai != null ) return m_Samurai.BattleStatus;
				if ( m_Enemy != null ) return m_Enemy.BattleStatus;
				// A set kunoichi only selects this branch; the list read is KunoichiStatus, so
				// when that list is null nothing is shown.
				if ( m_Kunoichi != null ) return m_KunoichiStatus;
				return null;
			}
		}

		/// <summary>
		/// アイコンを消す (次にアクターが入るまで).
		/// </summary>
		public void HideBattleStatusIcon()
		{
			m_Hide = true;
			if ( m_Icon != null )
			{
				m_Icon.enabled = false;
			}
		}

		void Update()
		{
			if ( m_Hide || m_Icon == null )
			{
				return;
			}
			// Rebuilt every frame, so added or expired statuses appear without any notification.
			m_Sprites.Clear();
			ArrayList statuses = Statuses;
			if ( statuses != null )
			{
				foreach ( object o in statuses )
				{
					cBattleStatus status = o as cBattleStatus;
					if ( status == null || status.Data == null )
					{
						continue;
					}
					bool match = Positive ? status.checkPositiveStatus() : status.checkNegativeStatus();
					string sprite = cBattleUIUtility.GetStatusIcon2( status.Data.Icon );
					if ( match && sprite != null )
					{
						m_Sprites.Add( sprite );
					}
				}
			}
			if ( m_Sprites.Count == 0 )
			{
				m_Icon.enabled = false;
				return;
			}
			m_Time += Time.deltaTime;
			if ( m_Time >= BlinkTime )
			{
				m_Time = 0.0f;
				m_Index++;
			}
			// Wrapping after the increment also covers a shrinking list, e.g. index 3 with 2
			// sprites becomes 1.
			m_Index %= m_Sprites.Count;
			m_Icon.enabled = true;
			m_Icon.spriteName = m_Sprites[m_Index];
		}
	}
}
