/*
 * Creates a bare monitor GameObject whose Exec plays a heal HP effect at level HealEffectLevel on
 * each non-null samurai actor of the battle demo. Create sets the loaded flag immediately, so
 * IsLoaded is true as soon as the monitor exists.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// コンティニューで生き返ったサムライに回復の演出を出す.
	/// </summary>
	public class cMbSamuraiContinueEffectMonitor : aMb
	{
		private const int HealEffectLevel = 4;

		private cPrefabControllerBattleUIMain m_UIMain;
		private bool m_Loaded;

		/// <summary>
		/// 演出の監視を作る (UI の親の下).
		/// </summary>
		public static cMbSamuraiContinueEffectMonitor Create( cResourceManager rm, cPrefabControllerBattleUIMain uiMain )
		{
			GameObject obj = new GameObject( "SamuraiContinueEffectMonitor" );
			cMbSamuraiContinueEffectMonitor monitor = obj.AddComponent<cMbSamuraiContinueEffectMonitor>();
			monitor.m_UIMain = uiMain;
			monitor.m_Loaded = true;
			return monitor;
		}

		public bool IsLoaded { get { return m_Loaded; } }

		/// <summary>
		/// 生きているサムライ全員に回復の演出を出す.
		/// </summary>
		public void Exec( cBattleCalc bc )
		{
			// Any missing link in the chain (calc, demo, samurai list) makes the call do nothing.
			if ( bc == null || bc.BattleDemo == null || bc.BattleDemo.Samurai == null )
			{
				return;
			}
			foreach ( cMbActorControllerCommonSamurai actor in bc.BattleDemo.Samurai )
			{
				if ( actor != null )
				{
					actor.DisplayHealHPEffect( HealEffectLevel );
				}
			}
		}
	}
}
