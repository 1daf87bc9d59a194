namespace Samurai.App.Common {
	/// <summary>
	/// 行動ID. Record i of Param/CommandAction is value i, so NoNNN is NNN.
	/// </summary>
	public enum eCommandAction {
		None = 0,
		NONE = None,
		Non = None,
		No228 = 228,	// 術
		No229 = 229,	// 魔
		No230 = 230,	// 忍法
		No231 = 231,	// 魔法
		No232 = 232,	// 霊
		No233 = 233,	// 導
		No360 = 360,	// 火攻撃力増強
		No363 = 363,	// 水攻撃力増強
		No366 = 366,	// 雷攻撃力増強
		No369 = 369,	// 風攻撃力増強
		No372 = 372,	// 光攻撃力増強
		No375 = 375,	// 闇攻撃力増強
		No378 = 378,	// 回転率上昇
		No396 = 396,	// 生命力回復
		No414 = 414,	// 特攻上昇
		No432 = 432,	// 特魔上昇
		No450 = 450,	// 確定上昇
		No468 = 468,	// 回避率上昇
		No486 = 486,
		No487 = 487,
		No488 = 488,
		No489 = 489,
		No490 = 490,
		No491 = 491,
		No570 = 570,
		No571 = 571,
		No572 = 572,
		No573 = 573,
		No574 = 574,
		No575 = 575,	// 瀕死攻撃
		No666 = 666,
		No735 = 735,
		No752 = 752,
		No753 = 753,
		No760 = 760,
		No761 = 761,
		No1820 = 1820,
		KunoichiAttack,	// くノ一の攻撃 (multiplay queue); not a table record
	}
}
