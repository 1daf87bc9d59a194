namespace Samurai.App.Field {
	// プロジェクト名 = Samurai

	public struct sFloorData {
		public byte obj1;
		public byte obj2;
		public byte rot1;
		public byte rot2;
		public float height;
		public bool noclip;
	}
}
