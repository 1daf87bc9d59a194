namespace Galnovo.Demo.ImageProcessing
{
	/// <summary>
	/// デモ用の画像処理
	/// ガチャデモが一つ持つ。今の演出はこのクラスの処理を使わない。
	/// </summary>
	public class GalnovoDemoImageProcessing
	{
		public GalnovoDemoImageProcessing()
		{
		}
	}
}
