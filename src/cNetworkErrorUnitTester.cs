using UnityEngine;
using Samurai.Network;

/// <summary>
/// curl疎通システム用ネットワークエラーユニットテスター
/// </summary>
///
/// <remarks>
/// モバイルネットワークが弱いと、レスポンスが遅い事が判明。\n
/// この状態で製品ビルド（AndroidのproductionApkBuild）状態で遊んでいると、Logが無いのと、GCにより、
/// 処理が落とされるので、なかなかバグの確保が出来ない。
/// このような事態は、事前/事後/事中の強制ネットワークエラーを作っておいて、バグが再現できる用にさせておく。
/// </remarks>
public class cNetworkErrorUnitTester : Samurai.aMb {
	/// <summary>
	/// Never assigned anywhere in this class.
	/// </summary>
	private	static	cNetworkErrorUnitTester	g_instance	= null;

	/// <summary>
	/// JSONデータ無いよ。
	/// </summary>
	/// <value>JSONデータ無いよ。</value>
	public	bool	m_ApiJsonMissing	= false;


	/// <summary>
	/// アクセストークンが無効な場合にはtrue
	/// </summary>
	/// <value>アクセストークンが無効な場合にはtrue</value>
	public	bool	m_ApiAccessTokenInvalid	= false;

	/// <summary>
	/// メンテナンスが始まっているかどうか
	/// </summary>
	/// <value>メンテナンスが始まっているかどうか</value>
	public	bool	m_ApiMaintenance	= false;

	/// <summary>
	/// アプリケーションのバージョンが無効な場合はtrue
	/// </summary>
	/// <value>アプリケーションのバージョンが無効な場合はtrue</value>
	public	bool	m_ApiAppVersionInvalid	= false;

	/// <summary>
	/// DLCのバージョンが無効な場合はtrue
	/// </summary>
	/// <value>DLCのバージョンが無効な場合はtrue</value>
	public	bool	m_ApiDlcVersionInvalid	= false;

	/// <summary>
	/// リトライキャンセルメッセージ
	/// </summary>
	/// <value>リトライキャンセルメッセージするかどうか</value>
	public	bool	m_ApiCancelMessage	= false;

	/// <summary>
	/// 500番台エラー発生。
	/// </summary>
	/// <value>500番台エラー発生。</value>
	public	bool	m_Api5xx	= false;

	/// <summary>
	/// 400番台エラー発生。
	/// </summary>
	/// <value>400番台エラー発生。</value>
	public	bool	m_Api4xx	= false;


	/// <summary>
	/// WWWクラスを使ったdownload時に、timeOutを強制発生させます。
	/// </summary>
	/// <value>WWWクラスを使ったdownload時に、timeOutを強制発生させます。</value>
	public	bool	m_WWW_TimeoutForcibly		= false;

	/// <summary>
	/// WWWResumeクラスを使ったdownload時に、timeOutとNOT ipを返します。
	/// </summary>
	/// <value>WWWResumeクラスを使ったdownload時に、timeOutとNOT ipを返します。</value>
	public	bool	m_WWWResume_TimeoutRundomizer	= false;

	/// <summary>
	/// WWWResumeクラスを使ったdownload時に、status code errorを返します。
	/// </summary>
	/// <value>WWWResumeクラスを使ったdownload時に、status code errorを返します。</value>
	public	bool	m_WWWResume_StatusCodeErrorRandomizer	= false;

	/// <summary>
	/// WWWResumeクラスを使ったdownload時に、S3が、途中のダウンロードを開始できなかったエラーが返ります。
	/// </summary>
	/// <value>WWWResumeクラスを使ったdownload時に、S3が、途中のダウンロードを開始できなかったエラーが返ります。</value>
	public	bool	m_WWWResume_NotSupportedResumeRundomizer	= false;

	/// <summary>
	/// WWWResumeクラスを使ったdownload時に、exceptionエラーを発生させます。
	/// </summary>
	/// <value>WWWResumeクラスを使ったdownload時に、exceptionエラーを発生させます。</value>
	public	bool	m_WWWResume_ExceptionRundomizer	= false;

	/// <summary>
	/// WWWResumeクラスを使ったdownload時に、IOErrorが起きます。
	/// </summary>
	/// <value>WWWResumeクラスを使ったdownload時に、IOErrorを起こします。</value>
	public	bool	m_WWWResume_IOExceptionRundomizer	= false;

	/// <summary>
	/// zip解凍時のIOErrorを起こすプロパティ
	/// </summary>
	/// <value>zip解凍時のIOErrorを起こすプロパティ</value>
	public	bool	m_ZipDecompress_IOExceptionRundomizer	= false;

	/// <summary>
	/// RequestWWWResumeRandomizer用、内部変数.
	/// </summary>
	private	bool	m_beforeWWWResume_TimeoutRundomizer;
	/// <summary>
	/// These fields hold earlier values of the randomizer switches for the request randomizer.
	/// </summary>
	private	bool	m_beforeWWWResume_StatusCodeErrorRandomizer;
	private	bool	m_beforeWWWResume_NotSupportedResumeRundomizer;
	private	bool	m_beforeWWWResume_ExceptionRundomizer;
	private	bool	m_beforeWWWResume_IOExceptionRundomizer;
	private	bool	m_beforeZipDecompress_IOExceptionRundomizer;

	/// <summary>
	/// Each public bool forces one failure kind and is set from the inspector during testing.
	/// </summary>
	public cNetworkErrorUnitTester( ) : base() {
	}

	#region MonoBehaviour Callback Method
	public override void Awake() {
	}

	public override void OnDestroy() {
	}

	void Update () {
	}
	#endregion

	/// <summary>
	/// request.SendGET()を呼ぶ前に、scratch()呼ぶと、この処理をTestができます。
	/// </summary>
	/// <param name="request">Request.</param>
	public void scratch (Samurai.Network.cNetworkRequest request)
	{
	}
}
