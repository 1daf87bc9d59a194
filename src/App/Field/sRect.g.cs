namespace Samurai.App.Field{
	// プロジェクト名 = Samurai

	public struct sRect {
		public int xMin;
		public int xMax;
		public int yMin;
		public int yMax;
	}
}
