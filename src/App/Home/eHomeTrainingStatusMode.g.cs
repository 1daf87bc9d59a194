namespace Samurai.App.Home {
	
	public enum eHomeTrainingStatusMode {
		Empty = 0,
		Contain = 1,
		Lock = 2,
	}
}
