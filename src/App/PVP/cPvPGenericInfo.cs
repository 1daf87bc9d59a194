using System;
using System.Linq;
using Samurai;
using Samurai.App;
using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
		/// <summary>
		/// PvPの情報と共通処理の管理クラス
		/// </summary>
		public class cPvPGenericInfo
		{
				/// <summary>
				/// コンストラクタ
				/// </summary>
				public cPvPGenericInfo ()
				{
				}

				/// <summary>
				/// キャンセルフラグ
				/// </summary>
				/// <value><c>true</c> if this instance is cancel; otherwise, <c>false</c>.</value>
				public bool IsCancel {
						get;
						set;
				}

				/// <summary>
				/// 遷移より結果が返ってくるか
				/// </summary>
				/// <value><c>true</c> if this instance is result return; otherwise, <c>false</c>.</value>
				public bool IsResultReturn {
						get;
						set;
				}

				/// <summary>
				/// BP
				/// </summary>
				/// <value>The battle point.</value>
				public byte Bp {
						get;
						set;
				}

				/// <summary>
				/// BP情報更新日時
				/// </summary>
				/// <value>The battle point at.</value>
				public String BpAt {
						get;
						private set;
				}

				/// <summary>
				/// デッキ番号
				/// </summary>
				/// <value>The index of the deck.</value>
				public int DeckIndex {
						get;
						set;
				}
		
				/// <summary>
				/// ポイントランキング
				/// </summary>
				/// <value>The point rankings.</value>
				public cPvpRankingParam[] StandardRankings {
						get;
						private set;
				}

				/// <summary>
				/// 対戦者情報
				/// </summary>
				/// <value>The opponent players.</value>
				public cPvpPlayerListParam[] OpponentPlayers {
						get;
						private set;
				}

				/// <summary>
				/// レート情報
				/// </summary>
				/// <value>The rate.</value>
				public String Rate {
						get;
						private set;
				}

				/// <summary>
				/// ポイント
				/// </summary>
				/// <value>The point.</value>
				public uint StandardPoint {
						get;
						private set;
				}
		
				/// <summary>
				/// リーグでのPvP勝利数最高値
				/// </summary>
				/// <value>The standard point max.</value>
				public uint StandardPointMax {
						get;
						private set;
				}
		
				/// <summary>
				/// 現シーズンのPvP勝利数
				/// </summary>
				/// <value>The standard win count.</value>
				public uint StandardWinCount {
						get;
						private set;
				}
		
				/// <summary>
				/// 連勝数の最大値
				/// </summary>
				/// <value>The standard max winning streak count.</value>
				public uint StandardMaxWinningStreakCount {
						get;
						private set;
				}
		
				/// <summary>
				/// 敗北数
				/// </summary>
				/// <value>The standard lose count.</value>
				public uint StandardLoseCount {
						get;
						private set;
				}
		
				/// <summary>
				/// 結果画面前の順位
				/// </summary>
				/// <value>The standard ranking before.</value>
				public uint StandardRankingBefore {
						get;
						set;
				}

				/// <summary>
				/// 結果画面後の順位
				/// </summary>
				/// <value>The standard ranking after.</value>
				public uint StandardRankingAfter {
						get;
						private set;
				}

				/// <summary>
				/// PvPリザルト：勝敗
				/// </summary>
				/// <value><c>true</c> if this instance is win; otherwise, <c>false</c>.</value>
				public bool IsWin {
						get;
						private set;
				}
		
				/// <summary>
				/// PvPリザルト：獲得したポイント
				/// </summary>
				/// <value>The add point.</value>
				public int AddPoint {
						get;
						private set;
				}
		
				/// <summary>
				/// PvPリザルト：侍個別の獲得経験値
				/// </summary>
				/// <value>The samurai exp.</value>
				public int[] SamuraiExp {
						get;
						private set;
				}
		
				/// <summary>
				/// リーグランクアップ報酬
				/// </summary>
				/// <value>The rank up reward.</value>
				public cPvpTitleReward[] RankUpReward { 
						get; 
						private set; 
				}
		
				/// <summary>
				/// リーグポイント報酬
				/// </summary>
				/// <value>The point reward.</value>
				public cItemParam[] PointReward {
						get;
						private set;
				}

				/// <summary>
				/// フレンドのパラメータ
				/// </summary>
				/// <value>The friend param.</value>
				public cFriendParam FriendParam {
						get;
						private set;
				}
		
				/// <summary>
				/// 使用した侍パラメータ
				/// </summary>
				/// <value>The result samurai param.</value>
				public Samurai.Network.cSamuraiParam[] ResultSamuraiParam {
						get;
						private set;
				}

				/// <summary>
				/// 結果画面後の順位
				/// </summary>
				/// <value>The rank.</value>
				public uint Rank {
						get{ return StandardRankingAfter; }
				}
		
				/// <summary>
				/// プレイヤーのリーグポイント（現在のリーグでPvPに勝利した数を表示する）
				/// </summary>
				/// <value>The ranking point.</value>
				public uint RankingPoint {
						get{ return StandardPoint; }
				}
		
				/// <summary>
				/// 結果画面前のリーグポイント
				/// </summary>
				/// <value>The ranking point before.</value>
				public uint RankingPointBefore {
						get;
						set;
				}

				/// <summary>
				/// 結果画面後のリーグポイント
				/// </summary>
				/// <value>The ranking point after.</value>
				public uint RankingPointAfter {
						get { return RankingPoint; }
				}
		
				/// <summary>
				/// 現在リーグでのリーグポイントマックス値
				/// </summary>
				/// <value>The ranking point max.</value>
				public uint RankingPointMax {
						get{ return StandardPointMax; }
				}
		
				/// <summary>
				/// 現在リーグでの勝利数
				/// </summary>
				/// <value>The win count.</value>
				public uint WinCount {
						get{ return StandardWinCount; }
				}
		
				/// <summary>
				/// 現在リーグでの敗北数
				/// </summary>
				/// <value>The lose count.</value>
				public uint LoseCount {
						get{ return StandardLoseCount; }
				}

				/// <summary>
				/// 結果データ読込
				/// </summary>
				/// <remarks>
				/// 
				/// 以下の項目は未取得
				/// RankingPointMax
				/// WinCount
				/// LoseCount
				/// 
				/// </remarks>
				public void LoadResultData ()
				{
						//ポイントリーグの結果画面に必要な情報を結果データからロードする
						cPvPResultData data = new cPvPResultData ();
						// The saved result is read back so the result screen can show the before
						// and after state of the last battle.
						data.Load ();
						// The before values come only from the saved data; the API conversions
						// never set RankingPointBefore, and StandardRankingBefore only if a caller
						// sets it.
						RankingPointBefore = data.StandardPointBefore;
						// StandardPoint is overwritten here, but a later Convert call replaces it
						// with the server value.
						StandardPoint = data.StandardPointAfter;
						StandardRankingBefore = data.StandardRankingBefore;
						StandardRankingAfter = data.StandardRankingAfter;
						IsWin = data.IsWin;
						AddPoint = data.AddPoint;
						SamuraiExp = data.SamuraiExp;
						RankUpReward = data.RankUpReward;
						PointReward = data.PointReward;
						FriendParam = data.FriendParam;
				}
		
				/// <summary>
				/// 結果データ保存
				/// </summary>
				public void SaveResultData ()
				{
						//結果画面から結果データに必要な情報を保存します
						cPvPResultData data = new cPvPResultData ();
						// The whole instance is handed to the saved data, so values set afterwards
						// are not stored.
						data.Save (this);
				}

				/// <summary>
				/// api getParameter変換
				/// </summary>
				public void Convert (cApiPvpGetParameterResponse res)
				{
						// A fresh API response always clears the return flag, whatever the caller
						// set before the call.
						IsResultReturn = false;
						Bp = res.Bp;
						BpAt = res.BpAt;
						DeckIndex = res.DeckIndex;
						StandardRankings = res.StandardRankings;
						OpponentPlayers = res.OpponentPlayers;
						Rate = res.Rate;
						StandardPoint = res.StandardPoint;
						StandardPointMax = res.StandardPointMax;
						StandardWinCount = res.StandardWinCount;
						StandardMaxWinningStreakCount = res.StandardMaxWinningStreakCount;
						StandardLoseCount = res.StandardLoseCount;
						// The server ranking goes into the after slot; Rank reads from it.
						StandardRankingAfter = res.StandardRanking;
						// getParameter carries no battle, so any samurai list from an earlier
						// battle is dropped.
						ResultSamuraiParam = null;
				}

				/// <summary>
				/// api battle変換
				/// </summary>
				public void Convert (cApiPvpBattleResponse res)
				{
						IsResultReturn = false;
						Bp = res.Bp;
						BpAt = res.BpAt;
						DeckIndex = res.DeckIndex;
						StandardRankings = res.StandardRankings;
						OpponentPlayers = res.OpponentPlayers;
						Rate = res.Rate;
						StandardPoint = res.StandardPoint;
						StandardPointMax = res.StandardPointMax;
						StandardWinCount = res.StandardWinCount;
						StandardMaxWinningStreakCount = res.StandardMaxWinningStreakCount;
						StandardLoseCount = res.StandardLoseCount;
						StandardRankingAfter = res.StandardRanking;
						IsWin = res.IsWin;
						AddPoint = res.AddPoint;
						SamuraiExp = res.SamuraiExp;
						RankUpReward = res.RankUpReward;
						PointReward = res.PointReward;
					
						//プレゼントボックスのプレゼント数加算
						cPlayer player = cGameManager.GetInstance ().ParamManager.Player;
						// Each rank-up reward can hold several items, and each item counts as one
						// present. Example: two rank-ups with 3 and 1 items plus 2 point rewards
						// add 6.
						foreach (cPvpTitleReward rankUpReward in RankUpReward) {
								// Count() is the LINQ extension, so Reward may be any sequence.
								player.PresentCount += rankUpReward.Reward.Count ();
						}
						// This line and the loop above both expect non-null arrays; a null reward
						// array from the server throws here.
						player.PresentCount += PointReward.Count ();

						FriendParam = res.FriendParam;
						ResultSamuraiParam = res.Samurais;
				}
		}
}
