/*
 * Serializable record of one battle: its ID, the result arrays sent at the end, and the experience
 * and rewards received. copy shares every array with the source instead of cloning it, so element
 * changes show in both records. clearResultList drops only the two result arrays and keeps
 * experience and rewards.
 */
using System;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 1回の戦闘の情報: サーバーの戦闘ID (UniqueID)、終了時に送るサムライと敵の結果、
	/// 終了時にサーバーから受けた経験値と報酬. 中断に備えてフィールドの保存データにも写す.
	/// </summary>
	[Serializable]
	public class cBattleInfomation
	{
		public uint		UniqueID;
		public uint[]	SamuraiResultList;
		public uint[]	EnemyResultList;
		public int		PlayerExp;
		public int		SamuraiExp;
		public cItem[]	Reward;
		public cItem[]	BonusReward;

		public cBattleInfomation()
		{
		}

		public void clearResultList()
		{
			SamuraiResultList	= null;
			EnemyResultList		= null;
		}

		public void copy( cBattleInfomation src )
		{
			// A null source leaves every field as it was.
			if ( src == null ) return;
			UniqueID			= src.UniqueID;
			SamuraiResultList	= src.SamuraiResultList;
			EnemyResultList		= src.EnemyResultList;
			PlayerExp			= src.PlayerExp;
			SamuraiExp			= src.SamuraiExp;
			Reward				= src.Reward;
			BonusReward			= src.BonusReward;
		}
	}
}
