/*
 * A cSamuraiParam whose stored integers are multipliers in hundredths; each mag getter divides the
 * matching base stat by 100 to get a float factor, e.g. Atk 150 gives magAtk 1.5. Every
 * constructor hands its arguments straight to the matching base constructor, including one that
 * takes another cSamuraiParam.
 */
namespace Samurai.App.Common
{
    /// <summary>
    /// パラメータの倍表記を扱うインスタンス
    /// </summary>
	public class cSamuraiMagParam: cSamuraiParam
	{
		/// <summary>
		/// A float divisor keeps the division from truncating, so 125 becomes 1.25 rather than 1.
		/// </summary>
		private const float DENOMINATOR = 100.0f;	// データはここで割られて表示される

		public cSamuraiMagParam(cSamuraiParam param)
            :base(param)
        {
		}

        public cSamuraiMagParam(int _hp, int _mp, int _atk, int _def, int _matk, int _mdef, int _agi, int _luck, int _faith, int _care, int _sp_atk, int _sp_def, int _sp_matk, int _sp_mdef)
            :base(_hp, _mp, _atk, _def, _matk, _mdef, _agi, _luck, _faith, _care, _sp_atk, _sp_def, _sp_matk, _sp_mdef)
        {
		}

        /// <summary>
        /// Adds nothing of its own; the stat values are whatever the base parameterless constructor
        /// leaves.
        /// </summary>
        public cSamuraiMagParam()
        {
		}

		//初期HP × 精霊石HP補正 × 精霊石レベル
		public float magHP
		{
			get
			{
				return HP / DENOMINATOR;
			}
		}

		//初期MP × 精霊石MP補正 × 精霊石レベル
		public float magMP
		{
			get
			{
				return MP / DENOMINATOR;
			}
		}

		//初期攻撃力 × 精霊石攻撃補正 × 精霊石レベル
		public float magAtk
		{
			get
			{
				return Atk / DENOMINATOR;
			}
		}

		//初期防御力 × 精霊石防御補正 × 精霊石レベル
		public float magDef
		{
			get
			{
				return Def / DENOMINATOR;
			}
		}

		//初期魔攻×精霊石魔攻補正 × 精霊石レベル
		public float magMAtk
		{
			get
			{
				return MAtk / DENOMINATOR;
			}
		}

		//初期魔防×精霊石魔防補正 × 精霊石レベル
		public float magMDef
		{
			get
			{
				return MDef / DENOMINATOR;
			}
		}

		//初期素早さ×精霊石素早さ補正 × 精霊石レベル
		public float magAgi
		{
			get
			{
				return Agi / DENOMINATOR;
			}
		}

		//初期運×精霊石運補正 × 精霊石レベル
		public float magLuck
		{
			get
			{
				return Luck / DENOMINATOR;
			}
		}

		//初期信心×精霊石信心補正 × 精霊石レベル
		public float magFaith
		{
			get
			{
				return Faith / DENOMINATOR;
			}
		}

		//初期気配り×精霊石気配り補正 × 精霊石レベル
		public float magCare
		{
			get
			{
				return Care / DENOMINATOR;
			}
		}

		//	Spパラメータ
		public float magSp_Atk
		{
			get
			{
				return Sp_Atk / DENOMINATOR;
			}
		}

		public float magSp_Def
		{
			get
			{
				return Sp_Def / DENOMINATOR;
			}
		}

		public float magSp_MAtk
		{
			get
			{
				return Sp_MAtk / DENOMINATOR;
			}
		}

		public float magSp_MDef
		{
			get
			{
				return Sp_MDef / DENOMINATOR;
			}
		}

	}
}
