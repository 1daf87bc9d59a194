namespace Samurai.App.Common {
	public struct sItemDropQuest {
		public int ID;
		public eQuestDifficulty Difficulty;
	}
}
