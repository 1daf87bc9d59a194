/*
 * Records the last button pushed on the hot-spring screen so that a polling controller can query
 * it. Each OnPush handler, wired as a UI event, stores one eButton value; the isPress methods
 * compare against that value, and resetButtonInfo sets it back to None. The value persists until
 * it is reset, so the caller must reset it after handling a press or the same press is seen again.
 * Selecting a spa also stores which place was chosen in PlaceNum.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	[AddComponentMenu("Samurai/UI/HomeSpaListener")]
	public class cMbHomeSpaListener : aMb
	{
		public enum eButton{
			None,
			Bathing,
			SelectSpa,
			Cancel,
			Return,
			DialogOK,
			DialogNG,
			Menu
		}

		private eButton m_Button;

		private eSpa m_PlaceNum;

		public eSpa PlaceNum{
			get { return m_PlaceNum;}
		}

		public bool isPressReturn()
		{
			return m_Button == eButton.Return;
		}

		public bool isPressBathing()
		{
			return m_Button == eButton.Bathing;
		}

		public bool isPressSelectSpa()
		{
			return m_Button == eButton.SelectSpa;
		}

		public bool isPressCancel()
		{
			return m_Button == eButton.Cancel;
		}

		public bool isPressDialogOK()
		{
			return m_Button == eButton.DialogOK;
		}

		public bool isPressDialogNG()
		{
			return m_Button == eButton.DialogNG;
		}

		public bool isPressMenu()
		{
			return m_Button == eButton.Menu;
		}

		public bool isPressNone()
		{
			return m_Button == eButton.None;
		}

		public void resetButtonInfo()
		{
			m_Button = eButton.None;
		}

		// Event methods.

		/// <summary>
		/// タブ切り替え
		/// </summary>
		public void OnPushReturn()
		{
			m_Button = eButton.Return;
		}

		/// <summary>
		/// 入浴開始
		/// </summary>
		public void OnPushBathing()
		{
			m_Button = eButton.Bathing;
		}

		/// <summary>
		/// スパ選択
		/// </summary>
		public  void OnPushSelectSpa()
		{
			m_Button = eButton.SelectSpa;
			// The pressed button's GameObject name must be a decimal integer. "0", "1" and "2" map
			// to the three spas, and any other number falls back to the first. A non-numeric name
			// makes int.Parse throw after m_Button has already been set to SelectSpa.
			int category = int.Parse( UIButton.current.name );
			switch( category ){
				case 0: m_PlaceNum = eSpa.No1; break;
				case 1: m_PlaceNum = eSpa.No2; break;
				case 2: m_PlaceNum = eSpa.No3; break;
				default: m_PlaceNum = eSpa.No1; break;
			}
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		public void OnPushCancel()
		{
			m_Button = eButton.Cancel;
		}

		/// <summary>
		///  確認ダイアログ　OK
		/// </summary>
		public  void OnPushDialogOK()
		{
			m_Button = eButton.DialogOK;
		}

		/// <summary>
		///  確認ダイアログ　ＮＧ
		/// </summary>
		public  void OnPushDialogNG()
		{
			m_Button = eButton.DialogNG;
		}

		/// <summary>
		///  Home画面のメニュー
		/// </summary>
		public  void OnPushMenu()
		{
			m_Button = eButton.Menu;
		}
	}
}
