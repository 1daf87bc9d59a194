namespace Samurai.App.Home {
	// file = ホーム.md
	
	public enum eHomeSmithWeaponStatusMode {
		CompositeBase = 0,
		EvolutionBase = 1,
		TemporaryEvolResult = 2,
		Result = 3,
	}
}
