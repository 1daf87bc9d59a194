namespace Samurai {
	namespace App {
		namespace Common {
			/// <summary>
			/// 売却画面の種類
			/// </summary>
			public enum eSell {
				None,
				WeaponComposite,		//武器合成
                WeaponProgress,         //武器進化合成
				SamuraiComposite,		//侍合成
				SamuraiRarityComposite,	//侍レアリティアップ合成
				SamuraiEquip,			//侍装備
				CasinoDrumUp,			//賭博DrumUp
				CasinoSlotPlay,			//賭博ミニゲームハンデ
				Training,				//道場
				Spa,					//スパ
				Market,					//どんぐり市場
				Store,					//幻獣の腔
				/// <summary>
				/// Max is one past the last screen kind; new screens go above it so that it stays
				/// the count.
				/// </summary>
				Max,
			}
		}
	}
}
