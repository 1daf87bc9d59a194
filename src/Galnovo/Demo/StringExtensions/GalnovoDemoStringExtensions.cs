namespace Galnovo.Demo.StringExtensions
{
	/// <summary>
	/// デモ用ログの装飾（Unityのリッチテキストのタグで囲む）
	/// 拡張メソッドとしても static メソッドとしても使える。
	/// </summary>
	public static class GalnovoDemoStringExtensions
	{
		/// <summary>
		/// 太字
		/// </summary>
		public static string Bold(this string str)
		{
			return "<b>" + str + "</b>";
		}

		/// <summary>
		/// 緑
		/// </summary>
		public static string Green(this string str)
		{
			return Coloring(str, "green");
		}

		/// <summary>
		/// 水色
		/// </summary>
		public static string LightBlue(this string str)
		{
			return Coloring(str, "lightblue");
		}

		/// <summary>
		/// 黄緑
		/// </summary>
		public static string LimeGreen(this string str)
		{
			return Coloring(str, "#32cd32");
		}

		/// <summary>
		/// 黄
		/// </summary>
		public static string Yellow(this string str)
		{
			return Coloring(str, "yellow");
		}

		/// <summary>
		/// 指定色
		/// </summary>
		private static string Coloring(string str, string color)
		{
			return "<color=" + color + ">" + str + "</color>";
		}
	}
}
