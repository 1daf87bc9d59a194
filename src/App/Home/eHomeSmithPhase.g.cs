namespace Samurai.App.Home {
	// file = ホーム.md
	
	public enum eHomeSmithPhase {
		// 工房トップ
		SmithTop = 0,
		
		// 投資画面
		Invest = 1,
		
		// 武器合成時の素材武器選択
		CompositeBaseSelect = 2,
		
		// 武器合成時の合成武器選択
		CompositeMaterialsSelect = 3,
		
		// 武器合成時の素材武器選択時に、詳細ボタンを押されたら
		CompositeBaseChange = 4,
		
		// 武器ステータス画面
		CompositeConfirmation = 5,
		
		// 武器合成時の演出画面
		CompositeDemo = 6,
		
		// 武器進化時の進化武器選択
		EvolutionBaseSelect = 7,
		
		// 進化セット開始画面
		EvolutionStandBy = 8,
		
		// 武器進化時に、素材武器選択時の詳細ボタンを押されたら
		EvolutionBaseChange = 9,
		
		// 武器進化時の演出画面
		EvolutionDemo = 10,
		
		// 武器ドリル開始画面
		DrillingStanby = 11,
		
		// ドリル素材選択画面
		DrillingMaterialSelect = 12,
		
		// ドリル演出の確認画面
		DrillingConfirmation = 13,
		
		// ドリル演出画面
		DrillingDemo = 14,
		
		// ホーム画面に戻る
		Return = 15,
		
		// ホーム画面に戻り、スミスを初期化して入り直す
		ReEntry = 16,
	}
}
