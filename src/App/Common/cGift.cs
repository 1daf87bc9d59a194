namespace Samurai.App.Common
{
	/// <summary>
	/// プレゼント.
	/// </summary>
	public class cGift
	{
		/// <summary>
		/// タイトル.
		/// </summary>
		private string m_Title;
		/// <summary>
		/// メッセージ.
		/// </summary>
		private string m_Text;
		/// <summary>
		/// 配信日付.
		/// </summary>
		private cTime m_Time;
		/// <summary>
		/// アイテム情報.
		/// </summary>
		private cItem m_Item;



		public string Title
		{
			get
			{
				return m_Title;
			}
			set
			{
				m_Title = value;
			}
		}
		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}
		public cTime Time
		{
			get
			{
				return m_Time;
			}
			set
			{
				m_Time = value;
			}
		}
		public cItem Item
		{
			get
			{
				return m_Item;
			}
			set
			{
				m_Item = value;
			}
		}
	}
}
