using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// 決済サービス(プラットフォームのストア)との窓口. GemShop が使い、タイトルで破棄される。
/// この環境のストアは支払いを受け付けない: purchase の結果は StoreAnswer(既定は PaymentError)で、
/// 石は増えず、Verify も送られない。StoreAnswer を変えるのはテスト自身の呼び出しだけ。
/// 価格はストアから取れないので getProductValue は 0 (ショップ側の価格を使う)。
/// 年齢はプレイヤーが sendAge で送った誕生日から求める(送るまでは未登録)。
/// </summary>
public class cMbPayment : MonoBehaviour {

	/// <summary>
	/// 決済の結果.
	/// </summary>
	public enum ePaymentResult {
		None,
		OK,
		Cancel,
		PaymentError,
		PaymentDeferred,
	}

	/// <summary>
	/// 購入後の石の付与(Verify)の状況.
	/// </summary>
	public class cAddedGemInfo {
		public bool isSendVerify = false;
		public bool isGetResponse = false;
		public bool isGetError = false;
		public long BeforeCoin = 0;
		public long CurrentCoin = 0;
	}

	private static cMbPayment g_instance = null;

	private ePaymentResult m_PaymentResult = ePaymentResult.None;
	private cAddedGemInfo m_AddedGemInfo = new cAddedGemInfo();
	private bool m_enableBirthDay = false;
	private DateTime m_BirthDay;
	private int m_Age = 0;
	private bool m_fixedSetAge = false;

	/// <summary>
	/// ストアの答え(購入の結果). 支払いを受け付けないので PaymentError.
	/// </summary>
	public ePaymentResult StoreAnswer = ePaymentResult.PaymentError;

	public static cMbPayment getInstance() {
		return g_instance;
	}

	/// <summary>
	/// 決済サービスを作る.
	/// </summary>
	public static IEnumerator CreateInstance() {
		if( g_instance == null ) {
			GameObject go = new GameObject( "Payment" );
			go.AddComponent<cMbPayment>();
		}
		yield return null;
	}

	void Awake() {
		g_instance = this;
	}

	void OnDestroy() {
		if( g_instance == this ) {
			g_instance = null;
		}
	}

	/// <summary>
	/// 最後の購入の結果.
	/// </summary>
	public ePaymentResult PaymentResult {
		get { return m_PaymentResult; }
	}

	/// <summary>
	/// 最後の購入の石の付与状況.
	/// </summary>
	public cAddedGemInfo AddedGemInfo {
		get { return m_AddedGemInfo; }
	}

	/// <summary>
	/// 誕生日(年齢)がストアに登録されているか.
	/// </summary>
	public bool enableBirthDay {
		get { return m_enableBirthDay; }
	}

	/// <summary>
	/// 登録されている年齢.
	/// </summary>
	public int Age {
		get { return m_Age; }
	}

	/// <summary>
	/// sendAge で年齢が確定したか.
	/// </summary>
	public bool fixedSetAge {
		get { return m_fixedSetAge; }
	}

	/// <summary>
	/// ストアのアカウント情報(年齢)を読み直す.
	/// </summary>
	public IEnumerator updateAccountInfo() {
		yield return null;
		if( m_enableBirthDay ) {
			DateTime today = DateTime.Today;
			m_Age = today.Year - m_BirthDay.Year;
			if( m_BirthDay.Date > today.AddYears( -m_Age ) ) {
				m_Age--;
			}
		}
	}

	/// <summary>
	/// 誕生日をストアに送る. ストアが受け付け、年齢が確定する(updateAccountInfo で読める).
	/// </summary>
	public IEnumerator sendAge( DateTime birthDay ) {
		m_fixedSetAge = false;
		yield return null;
		m_BirthDay = birthDay;
		m_enableBirthDay = true;
		m_fixedSetAge = true;
	}

	/// <summary>
	/// 商品の価格(ストアから取れなければ 0、このプラットフォームで売らない商品は負).
	/// </summary>
	public int getProductValue( string productID ) {
		return 0;
	}

	/// <summary>
	/// 商品の現地通貨での価格表示(取れなければ空).
	/// </summary>
	public string getProductLocalizedPrice( string productID ) {
		return string.Empty;
	}

	/// <summary>
	/// 購入回数の制限内か.
	/// </summary>
	public bool isPossiblePurchase( ePurchaseShopItem item ) {
		return true;
	}

	/// <summary>
	/// 購入. 結果は PaymentResult に入る.
	/// </summary>
	public IEnumerator purchase( ePurchaseShopItem item ) {
		m_AddedGemInfo = new cAddedGemInfo();
		m_PaymentResult = ePaymentResult.None;
		yield return null;
		m_PaymentResult = StoreAnswer;
	}

	/// <summary>
	/// "YYYYMMDD" を日付にする. 正しい日付でなければ false.
	/// </summary>
	public static bool setDateTimeBirthDayFromString( string text, ref DateTime birthDay ) {
		DateTime date;
		if( text == null || text.Length != 8 ) {
			return false;
		}
		if( !DateTime.TryParseExact( text, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date ) ) {
			return false;
		}
		if( date > DateTime.Now ) {
			return false;
		}
		birthDay = date;
		return true;
	}
}

}
