/*
 * Serializable pairing of a kunoichi skill with its remaining uses; Set with null data empties it
 * to None and zero.
 */
using System;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// クエスト中のくノ一スキルの残り発動回数.
	/// </summary>
	[Serializable]
	public class cKunoichiSkillCount
	{
		public eKunoichiSkill	ID;
		public int				Count;

		/// <summary>
		/// スキルを設定し、回数をスキルの発動回数に戻す.
		/// </summary>
		public void Set( cKunoichiSkillData data )
		{
			if ( data == null ) {
				ID		= eKunoichiSkill.None;
				Count	= 0;
				return;
			}
			ID		= data.ID;
			Count	= data.Count;
		}
	}
}
