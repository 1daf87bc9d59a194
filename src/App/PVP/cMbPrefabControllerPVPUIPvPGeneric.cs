/*
 * Drives the shared PvP header: menu and back buttons, the screen title sprite, and the BP stock
 * gauge with a countdown to the next recovery. Start and Update both call CheckBp. CheckBp adds
 * recovered BP from the time elapsed since m_BpAt, capped at MaxBP, and switches the per-slot
 * indicators. Update then either fades out the countdown when BP is full or shows the minutes and
 * seconds left. Button presses call every callback registered through AddOnButton, in the order
 * they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:ヘッダー共通UI.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPGeneric : cMbPrefabControllerPvPBase
	{
		[SerializeField]
		private GameObject m_Menu;
		[SerializeField]
		private GameObject m_Back;
		[SerializeField]
		private GameObject m_Bp;
		[SerializeField]
		private GameObject m_FullTouch;
		[SerializeField]
		private UISprite m_TitleSprite;
		[SerializeField]
		private GameObject[] m_BpDisable;
		[SerializeField]
		private GameObject[] m_BpEnable;
		[SerializeField]
		private UIWidget m_BpAtRecovery;
		[SerializeField]
		private	UILabel m_BpAtLabel;

		/// <summary>
		/// Time from which the next recovery is counted. CheckBp moves it forward by whole periods
		/// so that leftover seconds carry over.
		/// </summary>
		private cTime m_BpAt;

		/// <summary>
		/// Filled in pairs by AddOnButton, so index i in both lists comes from the same call.
		/// </summary>
		private List<Action> m_OnMenuList = new List<Action>();
		private List<Action> m_OnBackList = new List<Action>();

		/// <summary>
		/// Also the length that m_BpDisable and m_BpEnable must have, because CheckBp indexes both
		/// from 0 to MaxBP-1.
		/// </summary>
		private static readonly int MaxBP = 3;
		private static readonly float BpAtRecoveryFadeOutTime = 0.3f;

		/// <summary>
		/// Each value's ordinal indexes TitlePatternName, so the enum order and the array order
		/// must match.
		/// </summary>
		public enum TitlePattern
		{
			Top,	//トップ画面
			Ranking,//ランキング
			Title,	//報酬
			Result	//結果表示
		}

		private string[] TitlePatternName = new string[]{"pvp_title01","pvp_title02","pvp_title03","fdf_title03"};

		/// <summary>
		/// メニュー表示切替に利用するオブジェクトを返す.
		/// </summary>
		/// <value>メニュー表示切替に利用するオブジェクト.</value>
		public GameObject MenuObject
		{
			get { return m_Menu; }
		}

		/// <summary>
		/// 戻る表示切替に利用するオブジェクトを返す.
		/// </summary>
		/// <value>戻る表示切替に利用するオブジェクト.</value>
		public GameObject BackObject
		{
			get { return m_Back; }
		}

		/// <summary>
		/// bp残量再生成する
		/// </summary>
		/// <value>表示オブジェクト</value>
		public GameObject BpObject
		{
			get { return m_Bp; }
		}

		/// <summary>
		/// タイトル表示切替に利用するオブジェクトを返す.
		/// </summary>
		/// <value>タイトル表示切替に利用するオブジェクト.</value>
		public GameObject TitleObject
		{
			get { return m_TitleSprite.gameObject; }
		}

		/// <summary>
		/// ゲージ表示切替に利用するオブジェクトを返す.
		/// </summary>
		/// <value>メニュー表示切替に利用するオブジェクト.</value>
		public GameObject FullTouchObject
		{
			get { return m_FullTouch; }
		}

		/// <summary>
		/// Start.
		/// </summary>
		public override void Start()
		{
			// m_BpAt must be set before CheckBp, which measures elapsed time from it.
			m_BpAt = new cTime(ApiInfo.BpAt);
			CheckBp(ParamManager.GameServer.Time);
			base.Start();
		}
	

		/// <summary>
		///更新
		/// </summary>
		public void Update()
		{
			// Runs every frame, so the stock count and the countdown follow the server time.
			UpdateBpAt(ParamManager.GameServer.Time);
		}


		/// <summary>
		/// ボタンを押した時のイベントハンドラを追加.
		/// </summary>
		public void AddOnButton(Action actMenu, Action actBack)
		{
			m_OnMenuList.Add(actMenu);
			m_OnBackList.Add(actBack);
		}

		/// <summary>
		/// メニューボタンを押した時のイベント.
		/// </summary>
		public void OnMenuButton()
		{
			foreach (var act in m_OnMenuList)
			{
				act();
			}
		}

		/// <summary>
		/// 戻るボタンを押した時のイベント.
		/// </summary>
		public void OnBackButton()
		{
			foreach (var act in m_OnBackList)
			{
				act();
			}
		}

		/// <summary>
		/// 画面タイトルのspriteを切り替える
		/// 引数:ヘッターパターンindex
		/// </summary>
		public void ChangeTitleMain(TitlePattern pattern)
		{
			m_TitleSprite.spriteName = TitlePatternName[(int)pattern];
		}
		 
		/// <param name="serverTime">サーバータイムを受け取りゲージの状態確認と制御する</param>
		private void CheckBp (cTime serverTime)
		{
			//TimeSpan型に時間差(サーバー時間 ― BP回復時間)を格納
			var td = serverTime.diff(m_BpAt);
			//現在のBPを格納
			byte prevBP = ApiInfo.Bp;
			//回復時間ごとにBPのストック数が増えて行く
			ApiInfo.Bp = (byte)Mathf.Min(MaxBP, ApiInfo.Bp + (int)td.TotalSeconds / cPvPData.BP_RECOVERY_SECOND);
			//BPのストック数が変わったとき処理
			if (prevBP != ApiInfo.Bp)
			{
				// Example with period R: if Bp=0 and 1.5R has elapsed, Bp becomes 1 and m_BpAt
				// moves forward by R, so 0.5R counts toward the next recovery. If Bp=1 and 2.5R
				// has elapsed, Bp reaches 3, which is MaxBP, and m_BpAt resets to the current
				// time.
				if (ApiInfo.Bp == MaxBP)
				{
					//最大まで回復したらその時点の時間を格納
					m_BpAt = serverTime;
				}
				else
				{
					//前回のストック数と現在のストック数の差だけ時間を足す（はみ出しは残しておく）
					m_BpAt.add(0, 0, 0, (ApiInfo.Bp - prevBP) * cPvPData.BP_RECOVERY_SECOND);
				}
			}
			//オブジェクトを入れたリストをBPのストック数から表示状態を制御して行く
			for (int i = 0; i < MaxBP; i++)
			{
				// Slot i shows enabled when Bp > i and disabled otherwise. With Bp=2, slots 0 and
				// 1 are enabled and slot 2 is disabled.
				CSTransform.SetSafeActive(m_BpDisable[i], (ApiInfo.Bp <= i));
				CSTransform.SetSafeActive(m_BpEnable[i],  (ApiInfo.Bp >  i));
			}
		}

		/// <param name="serverTime">サーバータイムを受け取りゲージ回復時間の状態確認と制御する</param>
		private void UpdateBpAt (cTime serverTime)
		{
			//ここでもCheckBpを呼び出して状態を最新に保つ。
			CheckBp(serverTime);
			//ストック数がMAXかどうかで処理を振り分け
			if (ApiInfo.Bp == MaxBP)
			{
				//表示中のBP回復時間オブジェクトを徐々にフェードアウトさせる
				m_BpAtRecovery.alpha -= Time.deltaTime / BpAtRecoveryFadeOutTime;
				// Clamped because the per-frame subtraction can go below zero. Once it reaches 0,
				// the countdown stays hidden while BP is full.
				if (m_BpAtRecovery.alpha < 0)
				{
					m_BpAtRecovery.alpha = 0;
				}
				//Min,Secの時間を共に0表示にしておく
				m_BpAtLabel.text = string.Format(Text.Get("PvPCommonBpAtRecovery"), 0, 0);
			}
			else
			{
				//表示中のBP回復時間オブジェクトを表示させる
				m_BpAtRecovery.alpha = 1;
				//TimeSpan型に差分(サーバー時間 - BP回復時間)を格納
				var td = serverTime.diff(m_BpAt);
				//差分を回復時間から引いた分を格納
				int validSec = cPvPData.BP_RECOVERY_SECOND - (int)td.TotalSeconds % cPvPData.BP_RECOVERY_SECOND - 1;
				//残り秒数を分と秒に分ける
				int min = (validSec / 60) % 60;
				// For a period of 600 s with 130 s elapsed, validSec = 600-130-1 = 469, shown as 7
				// min 49 s. The modulo keeps the countdown within the current period, and the -1
				// makes it end at 0 rather than at the full period.
				int sec = validSec % 60;
				m_BpAtLabel.text = string.Format(Text.Get("PvPCommonBpAtRecovery"), min, sec);
			}
		}
	}

}
