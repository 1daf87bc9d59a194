namespace Samurai.App.Common
{
	/// <summary>
	/// 定数: 武具 (鍛冶屋の強化・修理, 売却値).
	/// 並び: str(1024) CompositeDiscountEval, i32 CompositeDiscountMax, str(1024) RpairPriceEval,
	/// str(1024) CompositePriceEval, i32 CompositeExpBase, i32 CompositeExpSame, i32 CompositeExpType,
	/// i32 CompositeExpEffect, i32 CompositeExpElement, str(1024) CompositeExpEval,
	/// str(1024) SellLevelParamEval, i32 SellElementParamExist, i32 SellElementParamNone,
	/// i32 SellEffectParamExist, i32 SellEffectParamNone, i32 SellBrokenExist, i32 SellBrokenNone,
	/// str(1024) SellPriceEval.
	/// 式は文字列の置き換え (FacilityLevel, Price, SmithLevel, AddExp, CompositeParam, Exp, Level, LevelParam ...)
	/// のあと cMath.EvaluateInteger で計算する.
	/// </summary>
	public class cConstantsWeapon
	{
		private const int ExpressionLength = 1024;

		/// <summary>強化費の割引率 (%) の式 ("FacilityLevel")</summary>
		public string CompositeDiscountEval { get; private set; }
		/// <summary>強化費の割引率の上限 (%)</summary>
		public int CompositeDiscountMax { get; private set; }
		/// <summary>修理費の式 ("Price", "SmithLevel")</summary>
		public string RpairPriceEval { get; private set; }
		/// <summary>強化費の式 ("AddExp")</summary>
		public string CompositePriceEval { get; private set; }
		/// <summary>素材一本の基本の強化値</summary>
		public int CompositeExpBase { get; private set; }
		/// <summary>同じ武器を素材にしたときの加算</summary>
		public int CompositeExpSame { get; private set; }
		/// <summary>同じ種類の武器を素材にしたときの加算</summary>
		public int CompositeExpType { get; private set; }
		/// <summary>同じ効果の武器を素材にしたときの加算</summary>
		public int CompositeExpEffect { get; private set; }
		/// <summary>同じ属性の武器を素材にしたときの加算</summary>
		public int CompositeExpElement { get; private set; }
		/// <summary>素材一本の経験値の式 ("CompositeParam", "Exp", "PowerSum")</summary>
		public string CompositeExpEval { get; private set; }
		/// <summary>売却値のレベル補正の式 ("Level")</summary>
		public string SellLevelParamEval { get; private set; }
		public int SellElementParamExist { get; private set; }
		public int SellElementParamNone { get; private set; }
		public int SellEffectParamExist { get; private set; }
		public int SellEffectParamNone { get; private set; }
		public int SellBrokenExist { get; private set; }
		public int SellBrokenNone { get; private set; }
		/// <summary>売却値の式 ("Price", "LevelParam", "ElementParam", "EffectParam", "BrokenParam")</summary>
		public string SellPriceEval { get; private set; }

		public void load( cBinaryReader reader )
		{
			CompositeDiscountEval	= reader.getString( ExpressionLength );
			CompositeDiscountMax	= reader.getInt();
			RpairPriceEval			= reader.getString( ExpressionLength );
			CompositePriceEval		= reader.getString( ExpressionLength );
			CompositeExpBase		= reader.getInt();
			CompositeExpSame		= reader.getInt();
			CompositeExpType		= reader.getInt();
			CompositeExpEffect		= reader.getInt();
			CompositeExpElement		= reader.getInt();
			CompositeExpEval		= reader.getString( ExpressionLength );
			SellLevelParamEval		= reader.getString( ExpressionLength );
			SellElementParamExist	= reader.getInt();
			SellElementParamNone	= reader.getInt();
			SellEffectParamExist	= reader.getInt();
			SellEffectParamNone		= reader.getInt();
			SellBrokenExist			= reader.getInt();
			SellBrokenNone			= reader.getInt();
			SellPriceEval			= reader.getString( ExpressionLength );
		}
	}
}
