using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘のサムライ. 迎撃 (Intercept) するかとその演出名、装備する武器の種類を持つ.
	/// </summary>
	public class cMbActorControllerCommonSamurai : aMbActorControllerCommonBattle
	{
		private const string SpecialEffectLabel = "SpecialEffect";

		private bool		m_Intercept;
		private string		m_InterceptDemoName = string.Empty;
		private eWeaponType	m_WeaponType;

		/// <summary>
		/// 迎撃する (敵の攻撃に割り込む).
		/// </summary>
		public bool Intercept
		{
			get { return m_Intercept; }
			set { m_Intercept = value; }
		}

		/// <summary>
		/// 迎撃のときに再生する演出.
		/// </summary>
		public string InterceptDemoName
		{
			get { return m_InterceptDemoName; }
			set { m_InterceptDemoName = value; }
		}

		public eWeaponType WeaponType
		{
			get { return m_WeaponType; }
			set { m_WeaponType = value; }
		}

		/// <summary>
		/// 特殊効果 (武器の特効など) の常駐エフェクトを出す.
		/// </summary>
		public void DisplaySpecialEffectEffect()
		{
			InstantiateReservedParticle( SpecialEffectLabel );
		}

		/// <summary>
		/// 揺れ骨 (髪、布) を初期の姿勢からやり直す.
		/// </summary>
		public void ResetAutoBone()
		{
			enableAutoBone( false );
			enableAutoBone( true );
		}
	}
}
