
/*
 * Pairs two byte coordinates, x then y, set together by one constructor.
 */
namespace Samurai.App.Field
{
	/// <summary>
	/// フィールド上の座標 (1マス単位, 0..255).
	/// </summary>
	public struct sPoint2
	{
		public byte x;
		public byte y;

		public sPoint2( byte x, byte y )
		{
			this.x = x;
			this.y = y;
		}
	}
}
