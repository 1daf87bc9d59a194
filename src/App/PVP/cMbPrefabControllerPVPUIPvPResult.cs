/*
 * Shows the PvP battle result screen and plays its animations in a fixed sequence. Load fills the
 * labels from ApiInfo (through OtherLoad), builds one result-samurai view per deck slot, prepares
 * the rank-up and point reward item thumbs, and creates the friend-request dialog when a request
 * is allowed. Exec then runs, in order: the rank point gauge and counter, the title tween, the
 * reward dialogs, the ranking counter, the samurai experience animation, the friend dialog, and
 * finally a wait for back or skip to return to the PvP top state. The shared flag m_skip is raised
 * by the back button (Update) or onClickSkip and is cleared at the start of each phase, so one
 * press only shortens the phase that is running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Field;
using UnityEngine;
using Samurai.App.Home;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.PVP
{
    /// <summary>結果</summary>
    public class cMbPrefabControllerPVPUIPvPResult : cMbPrefabControllerPvPBase
    {
        [SerializeField]
        private UILabel playerName;             // プレイヤー名.
        [SerializeField]
        private UILabel rank;                   // 階級.
        [SerializeField]
        private UILabel ranking;                // 順位.
        [SerializeField]
        private UILabel record;                 // 戦績.
        [SerializeField]
        private UILabel rankPoint;              // 内部点.
        [SerializeField]
        private UILabel rankPointVariationVal;  // 内部点増減.
        [SerializeField]
        private UILabel rankPointExt;           // 次の階級まで.
        [SerializeField]
        private UILabel rankingVariationVal;    // 順位増減.

        /// <summary>
        /// Parents for the result-samurai views, indexed by the same slot index as the deck.
        /// </summary>
        [SerializeField]
        private GameObject[] samuraiList;       // 侍リスト.
        [SerializeField]
        private GameObject[] samuraiBlankList;  // さむらい空.

        /// <summary>
        /// Its tweeners are played forward in CountRankPoint even when the gauge itself is not
        /// animated.
        /// </summary>
        [SerializeField]
        private GameObject rankPointTween;      // ランク毎ポイントのTween.

        /// <summary>
        /// power takes the position inside the current title's point band, computed as (point -
        /// StartPoint) / (EndPoint - StartPoint).
        /// </summary>
        [SerializeField]
        private cMbUIParallelogramSprite pointGauge;    // 内部点ゲージ.

        /// <summary>
        /// Only one of win and lose is active, chosen by ApiInfo.IsWin in OtherLoad.
        /// </summary>
        [SerializeField]
        private GameObject win;                 // てーれってれー
        [SerializeField]
        private GameObject lose;                // ブッブー

        /// <summary>
        /// Created at the end of Load's samurai setup; UnitExpAnimation runs it once for each
        /// samurai whose LevelUpCount is above zero.
        /// </summary>
        private cPrefabControllerFieldUILevelUp m_lvup = null;  // レベルアップAPI.
        /// <summary>
        /// Each phase coroutine resets this to false when it starts, so a skip pressed during one
        /// phase does not carry into the next.
        /// </summary>
        private bool m_skip = false;        // スキップフラグ.
        /// <summary>
        /// Zero variation also counts as plus, so an unchanged ranking is shown in green with the
        /// "up" text.
        /// </summary>
        private bool m_plusRank = false;    // 順位増減フラグ.
        private bool m_unchangedRank = false;    // 順位変動なしフラグ.
        private bool m_plusRankPoint = false;   // ポイント増減フラグ.
        /// <summary>
        /// LabelCountRunner writes this each frame, and CountPlayerData reads it to play se490 only
        /// on frames where the displayed number changed.
        /// </summary>
        private bool m_isValueChanged = false;   // 数値変更フラグ.

        /// <summary>
        /// Object names looked up in the scene's asset bundle in Load; a dialog is fetched only
        /// when the API returned rewards of that kind.
        /// </summary>
        public static readonly string RankUpDialog = "UIPvPRankUpDialog";
        public static readonly string RankPointRewardDialog = "UIPvPRankRewardDialog";

        /// <summary>
        /// Title for the post-battle points; ChangeTitle compares it with the rank label, which
        /// still shows the pre-battle title.
        /// </summary>
        private string m_newTitle;
        /// <summary>
        /// RankingPoint minus AddPoint; when it is negative, OtherLoad and CountRankPoint show the
        /// current points with no gauge or counter animation.
        /// </summary>
        private long m_rankPointBefore = 0;
        /// <summary>
        /// StandardRankingBefore minus Rank, so a positive value means the ranking number got
        /// smaller.
        /// </summary>
        private long m_rankingVariationVal = 0;
        private GameObject m_rankUpDialog = null;
        private GameObject m_rankPointRewardDialog = null;
        /// <summary>
        /// Holds one list per rank-up title that has at least one reward item, in RankUpReward
        /// order.
        /// </summary>
        private List<List<cPrefabControllerCommonItemThumb>> m_rewardItems = null;
        private cPrefabControllerCommonItemThumb[] m_pointRewardItems = null;

        /// <summary>
        /// Filled in deck slot order; UnitExpAnimation relies on this order to pair each entry with
        /// its snapshot.
        /// </summary>
        private List<cPrefabControllerFieldUIResultSamurai> m_resultSamurai = new List<cPrefabControllerFieldUIResultSamurai>();

        private cFriend m_friendData = null;

        /// <summary>
        /// Stays null unless Load finds that a friend request is allowed; FriendDialog does nothing
        /// while it is null.
        /// </summary>
        private cPrefabControllerHomeUIFriendListConfirmDlg m_friendDialog = null;

        /// <summary>
        /// Length in seconds of both the gauge animation and the label count-up.
        /// </summary>
        readonly float CountAnimDuration = 1.5f;

        public override IEnumerator Load(cAssetBundle ab, aSceneController sc)
        {
            //初期値。
            OtherLoad();

            // 戦闘結果表示用サムライを生成し、一時的に表示.
            cDeck deck = GameManager.ParamManager.Player.PvPDeck;
            // Counts the non-friend samurai among the four deck slots; the loop below then reads
            // slots 0 to count-1 by that same index.
            int count = Enumerable.Range(0, 4).Count(i => deck.getSamurai(i) != null && !deck.getSamurai(i).Friend);
            cPrefabControllerCommonSamuraiThumb[] thumbArray = new cPrefabControllerCommonSamuraiThumb[count];
            // Every thumb is created before the loop, which hands thumbArray[i] to the result
            // samurai for slot i.
            yield return StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(sc, thumbArray, eLayer.UI, 1.0f));

            // Waits first for the directory bundle to load, then for the UIResultSamurai asset,
            // before any result samurai is created from it.
            cAssetBundle abf = ResourceManager.LoadDirectory("UI/Field", false, false);
            while (abf.IsLoading)
                yield return null;
            abf.LoadAssetAsync("UIResultSamurai");
            while (abf.IsLoadingAssets)
                yield return null;

            eLeaderSkill skill = deck.getLeaderSamurai().getLeaderSkill();
            int bonus = 0;
            // Only these three leader skills give a bonus; their Param is passed to every result
            // samurai, and all others leave it at 0.
            if (skill == eLeaderSkill.No048 || skill == eLeaderSkill.No049 || skill == eLeaderSkill.No073)
            {
                cLeaderSkillData data = GameManager.ParamManager.getLeaderSkillData(skill);
                bonus = data.Param;
            }

            // Applies the post-battle samurai data before the loop, which takes the gained
            // experience away from org_samurai.Exp to find the starting point.
            GameManager.ParamManager.Player.updateSamurais(ApiInfo.ResultSamuraiParam);

            for (int i = 0; i < thumbArray.Length; i++)
            {
                cSamurai org_samurai = deck.getSamurai(i);
                // A copy is animated so that the deck's samurai is not changed; the copy gets only
                // the experience it had before the battle.
                cSamurai samurai = new cSamurai(org_samurai, false);
                samurai.initializeParamRarityUp();

                // Example: Exp 1200 with 300 gained gives a starting value of 900; if the gain is
                // larger than Exp, the result is clamped to 0.
                int exp = org_samurai.Exp - ApiInfo.SamuraiExp[i];
                exp = exp >= 0 ? exp : 0;
                samurai.addExp(exp);

                // The gained amount ApiInfo.SamuraiExp[i] goes in here, so rs.up later animates
                // from the rebuilt starting value.
                m_resultSamurai.Add(new cPrefabControllerFieldUIResultSamurai(sc, samurai, bonus, ApiInfo.SamuraiExp[i], thumbArray[i]));
                cPrefabControllerFieldUIResultSamurai rs = m_resultSamurai.Last();
                yield return StartCoroutine(rs.create(abf, false));
                // Places the view at the origin of its slot container.
                rs.Object.transform.parent = samuraiList[i].transform;
                rs.Object.transform.localPosition = Vector3.zero;
            }

            // Released only after every result samurai has been created from it.
            abf.Unload(false);

            m_lvup = new cPrefabControllerFieldUILevelUp(sc);
            yield return StartCoroutine(m_lvup.create());

            //ランクアップ報酬ダイアログ.
            if (ApiInfo.RankUpReward.Length > 0)
            {
                m_rankUpDialog = ab.GetObjectFromName(RankUpDialog) as GameObject;
                // Created only when there are rank-up rewards; the loop below adds to it only for
                // titles whose Reward is not empty.
                m_rewardItems = new List<List<cPrefabControllerCommonItemThumb>>();
            }

            // Titles with no reward items get no list, so m_rewardItems can be shorter than
            // RankUpReward; ShowDialog skips those titles and keeps its own index.
            foreach (cPvpTitleReward ruReward in ApiInfo.RankUpReward)
            {
                if (ruReward.Reward.Length <= 0)
                    continue;

                m_rewardItems.Add(new List<cPrefabControllerCommonItemThumb>());

                cPrefabControllerCommonItemThumb[] rewardItems = new cPrefabControllerCommonItemThumb[ruReward.Reward.Length];
                // Creates all thumbs for one title at once, then the inner loop fills them with
                // items and turns their buttons off.
                yield return StartCoroutine(cPrefabControllerCommonItemThumb.createArray(sc, rewardItems, eLayer.UI_Over, 1.0f));

                for (int i = 0; i < rewardItems.Length; ++i)
                {
                    // Always the list added just above for the current title.
                    List<cPrefabControllerCommonItemThumb> rewardItemsList = m_rewardItems.Last();

                    Samurai.App.Common.cItem item = new Samurai.App.Common.cItem(ruReward.Reward[i]);
                    rewardItemsList.Add(rewardItems[i]);
                    rewardItemsList.Last().setItem(item, eItemThumbType.None);
                    rewardItemsList.Last().enableButton(false, false);
                }
            }

            //内部点達成報酬ダイアログ.
            if (ApiInfo.PointReward.Length > 0)
            {
                m_rankPointRewardDialog = ab.GetObjectFromName(RankPointRewardDialog) as GameObject;
                // One thumb per point reward, created together and then filled in index order.
                m_pointRewardItems = new cPrefabControllerCommonItemThumb[ApiInfo.PointReward.Length];
                    yield return StartCoroutine(cPrefabControllerCommonItemThumb.createArray(sc, m_pointRewardItems, eLayer.UI_Over, 1.0f));

                for (int i = 0; i < m_pointRewardItems.Length; ++i)
                {
                    Samurai.App.Common.cItem item = new Samurai.App.Common.cItem(ApiInfo.PointReward[i]);
                    m_pointRewardItems[i].setItem(item, eItemThumbType.None);
                    m_pointRewardItems[i].enableButton(false, false);
                }
            }

            // 侍解放ダイアログ.
            m_friendData = new cFriend(ApiInfo.FriendParam);
            cPlayer player = GameManager.ParamManager.Player;
            //早い者勝ちで出ないようにゲームサーバー側でも出す
            bool canRequest = m_friendData != null && ApiInfo.FriendParam.ID != 0
                && player.FriendList.Count < player.FriendSlotCount && player.FriendList.checkRequestable(m_friendData.ID);
            if (canRequest)
            {
                m_friendDialog = new cPrefabControllerHomeUIFriendListConfirmDlg(sc);
                yield return cGameManager.StartCoroutine(m_friendDialog.Create());
            }

        }

        //負けても勝っても表示するやつら
        private void OtherLoad()
        {
            // These labels are filled whether the battle was won or lost.
            record.text = string.Format(Text.Get("PvPResultRecord"), ApiInfo.WinCount, ApiInfo.LoseCount);
            CSTransform.SetSafeActive(win, ApiInfo.IsWin);
            CSTransform.SetSafeActive(lose, !ApiInfo.IsWin);

            //変建
            m_rankPointBefore = ApiInfo.RankingPoint - ApiInfo.AddPoint;
            rankPoint.text = string.Format(Text.Get("PvPPoint"), m_rankPointBefore);
            // An AddPoint of 0 counts as a drop and shows the red "down" text with 0.
            m_plusRankPoint = ApiInfo.AddPoint > 0;
            rankPointVariationVal.text = string.Format(Text.Get(m_plusRankPoint ? "PvPPointUp" : "PvPPointDown"), System.Math.Abs(ApiInfo.AddPoint));
            rankPointVariationVal.color = m_plusRankPoint ? Color.green : Color.red;
            //あと○○で昇級
            cPvPData data = GameManager.ParamManager.PvPData;
            // nextPoint is the first point above the current band; with EndPoint 1099 and
            // RankingPoint 1050, atPoint is 50.
            long nextPoint = data.GetTitleDataPoint(ApiInfo.RankingPoint).EndPoint + 1L;
            long atPoint = nextPoint - ApiInfo.RankingPoint;
            if (atPoint < 0) rankPointExt.text = string.Empty;  //上限なので非表示
            else
            {
                //昇級にこれだけポイントが足りませんよ。
                rankPointExt.text = string.Format(Text.Get("PvPPointAt"), atPoint);
            }

            uint point;
            // With a negative before value, the gauge starts at the final position and the label
            // uses the PvPRanking format with the current points.
            if (m_rankPointBefore < 0)
            {
                point = ApiInfo.RankingPoint;
                // Example: StartPoint 1000, EndPoint 1099 and 1050 points give a ratio of 50/99,
                // about 0.505.
                cPvPData.sTitleData title = data.GetTitleDataPoint(point); double ratio = (double)(ApiInfo.RankingPoint - title.StartPoint) / (double)(title.EndPoint - title.StartPoint);
                pointGauge.power = (float)ratio;
                rankPoint.text = string.Format(Text.Get("PvPRanking"), point);
            }
            else
            {
                point = (uint)m_rankPointBefore;
                cPvPData.sTitleData before_title = data.GetTitleDataPoint(point); double before_ratio = (double)(m_rankPointBefore - (long)before_title.StartPoint) / (double)(before_title.EndPoint - before_title.StartPoint);
                pointGauge.power = (float)before_ratio;
            }

            // Example: a ranking of 120 before and 100 after gives +20, shown in green as "up" 20.
            m_rankingVariationVal = (long)ApiInfo.StandardRankingBefore - (long)ApiInfo.Rank;
            m_plusRank = (m_rankingVariationVal) >= 0;
            m_unchangedRank = (m_rankingVariationVal) == 0;
            ranking.text = string.Format(Text.Get("PvPRanking"), ApiInfo.StandardRankingBefore);
            rankingVariationVal.text = string.Format(Text.Get(m_plusRank ? "PvPRankingUp" : "PvPRankingDown"), System.Math.Abs(m_rankingVariationVal));
            rankingVariationVal.color = m_plusRank ? Color.green : Color.red;
            // Kept invisible until CountPlayerData plays the label's tweeners.
            rankingVariationVal.alpha = 0;

            playerName.text = GameManager.ParamManager.Player.Name;
            // The label keeps the pre-battle title; m_newTitle is shown only when ChangeRankTitle
            // is called.
            rank.text = data.GetTitle((uint)m_rankPointBefore);
            m_newTitle = data.GetTitle(ApiInfo.RankingPoint);
        }

        /// <summary>開始</summary>
        protected override void Begin()
        {
            // Clears the cached PvP result data when this screen starts.
            cPvPResultData.DeleteCache();

            this.SetGenericActive(GenericItem.Menu, false);
            this.SetGenericActive(GenericItem.Back, false);

            // Turns off the menu and back items and turns on the BP display.
            this.SetGenericActive(GenericItem.Bp, true);    //結果だけBPを表示する。

            ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Result);

            this.SetBackGroundColor(Color.gray);
        }

        /// <summary>
        /// Pressing back on any frame raises the skip flag for the phase that is running.
        /// </summary>
        private void Update()
        {
            if(BackButton)
                m_skip = true;
        }

        /// <summary>実行</summary>
        protected override IEnumerator Exec()
        {
            //時間とかちゃんと設定。
            FirstShow();
            // The phases run strictly one after another, with a 0.2 s pause between them, and each
            // phase coroutine finishes before the next starts.
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(CountRankPoint());

            ChangeTitle();

            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(ShowDialog());

            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(CountPlayerData());
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(UnitExpAnimation());

            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(FriendDialog());
            
            // Clears any skip left from the last phase, so the screen only exits on a new back
            // press or skip.
            m_skip = false;
            while (IsExecute)
            {
                if (BackButton || m_skip)
                {
                    // Leaving this loop is the only way Exec ends; it sets the next state to the
                    // PvP top.
                    NextState = cSceneControllerPVPMain.State.Top;
                    IsExecute = false;
                }
                yield return null;
            }
        }

        private void FirstShow()
        {
            // Shows every result samurai at once, with zero delay.
            foreach (cPrefabControllerFieldUIResultSamurai rs in m_resultSamurai)
                rs.Show(0.0f);
        }

        /// <summary>ちゃんと数字計算させる</summary>
        private IEnumerator CountRankPoint()
        {
            m_skip = false;
            var colList = new System.Collections.ArrayList();
            //ゲージとか。
            if (m_rankPointBefore >= 0)
            {
                // The gauge and the label count run together; cCoroutine.Run is polled each frame
                // until both have finished.
                cCoroutine.Pool(RankpointGaugeRunner(), colList);
                cCoroutine.Pool(LabelCountRunner(CountAnimDuration, m_rankPointBefore, ApiInfo.RankingPoint, rankPoint, "PvPPoint"), colList);
            }
            foreach (UITweener tween in rankPointTween.GetComponents<UITweener>())
                tween.PlayForward();

            while (cCoroutine.Run(colList)) yield return null;
        }

        private IEnumerator RankpointGaugeRunner()
        {
            // se316 plays for the whole gauge animation and is stopped once GaugeRunner ends,
            // including after a skip.
            SoundManager.PlaySE("se316");
            var it = GaugeRunner(CountAnimDuration, m_rankPointBefore, ApiInfo.RankingPoint);
            while (it.MoveNext()) yield return it.Current;
                SoundManager.PlaySE("se316_stop");
        }

        /// <summary>増えた数値を取る</summary>
        private IEnumerator CountPlayerData()
        {
            m_skip = false;
            //早期リターン。
            if (m_unchangedRank)
                yield break;

            foreach (UITweener tween in rankingVariationVal.transform.GetComponents<UITweener>())
                tween.PlayForward();


            // Counts the ranking label from the old ranking to the new one.
            var it = LabelCountRunner(CountAnimDuration, ApiInfo.StandardRankingBefore, ApiInfo.Rank, ranking, "PvPRanking");
            while (it.MoveNext())
            {
                if (m_isValueChanged)
                    SoundManager.PlaySE("se490");
                yield return it.Current;
            }
            // Covers the final snap to the end value, which can change the number one last time
            // after a skip.
            if (m_isValueChanged)
                SoundManager.PlaySE("se490");
            yield return null;
            SoundManager.PlaySE("se490_stop");
        }

        /// <summary>
        /// Moves the gauge from start to end points, looking up the title band again each frame.
        /// </summary>
        private IEnumerator GaugeRunner(float duration, long start, long end)
        {
            cPvPData pData = GameManager.ParamManager.PvPData;
            long sub = end - start;
            // Equal points leave the gauge where OtherLoad put it.
            if (sub == 0) yield break;

            float time = Time.deltaTime;
            while (time < duration && !m_skip)
            {
                
                // Linear interpolation: start 1020, end 1050, time 0.75 of 1.5 s gives 1035.
                long v = start + (long)((double)sub * (time / duration));

                // Because the band is looked up per frame, crossing into a new title makes the
                // ratio drop back near 0 and fill again.
                cPvPData.sTitleData title = pData.GetTitleDataPoint((uint)v);
                double ratio = (double)(v - (long)title.StartPoint) / (double)(title.EndPoint - title.StartPoint);
                pointGauge.power = (float)ratio;

                time += Time.deltaTime;

                yield return null;
            }

            // Always ends at the ratio for the final points, even when the loop was cut short by
            // skip.
            cPvPData.sTitleData end_title = pData.GetTitleDataPoint((uint)end);
            double end_ratio = (double)(ApiInfo.RankingPoint - end_title.StartPoint) / (double)(end_title.EndPoint - end_title.StartPoint);
            pointGauge.power = (float)end_ratio;
        }

        /// <summary>
        /// Counts a label from start to end over duration, formatting each value with the Text
        /// entry named by ext.
        /// </summary>
        private IEnumerator LabelCountRunner(float duration, long start, long end, UILabel label, string ext)
        {
            long sub = end - start;
            if (sub == 0) yield break;

            float time = 0;
            long beforeValue = start;
            while (time < duration && !m_skip)
            {
                long value = start + (long)((double)sub * (time / duration));
                label.text = string.Format(Text.Get(ext), value);
                time += Time.deltaTime;
                // True only on frames where the shown value differs from the previous frame's.
                m_isValueChanged = !(beforeValue == value);
                beforeValue = value;

                yield return null;
            }
            // Writes the exact end value, since the interpolation can stop short of it or be
            // skipped.
            label.text = string.Format(Text.Get(ext), end);

            m_isValueChanged = !(beforeValue == end);
        }

        private void ChangeTitle()
        {
            // The rank label still holds the old title here, so the tweeners play only when the
            // title has changed.
            bool changed = (rank.text != m_newTitle);
            //変わってたら。
            if (changed)
            {
                foreach (UITweener tween in rank.GetComponents<UITweener>())
                    tween.PlayForward();
            }
        }

        /// <summary>
        /// Shows one rank-up dialog per rewarded title, in order and one at a time, then the point
        /// reward dialog if there is one.
        /// </summary>
        private IEnumerator ShowDialog()
        {
            if (m_rankUpDialog != null)
            {
                // Indexed separately from RankUpReward; see the note on the loop that builds
                // m_rewardItems.
                int itemIndex = 0;
                for (int i = 0; i < ApiInfo.RankUpReward.Length; ++i)
                {
                    if (ApiInfo.RankUpReward[i].Reward.Length <= 0)
                        continue;
                    int id = ApiInfo.RankUpReward[i].ID;
                    string title = GameManager.ParamManager.PvPData.GetTitle(id);
                    // itemIndex moves forward only for titles that have rewards, which keeps it in
                    // step with m_rewardItems.
                    yield return StartCoroutine(ShowRankUpDialog(title, m_rewardItems[itemIndex++].ToArray()));
                }
            }
            if (m_rankPointRewardDialog != null)
            {
                yield return StartCoroutine(ShowRankPointRewardDialog());
            }
        }

        private IEnumerator ShowRankUpDialog(string title, cPrefabControllerCommonItemThumb[] items)
        {
            GameObject obj = MonoBehaviour.Instantiate(m_rankUpDialog) as GameObject;
            cMbPrefabControllerPVPUIPvPRankUpDialog ruDialog = obj.GetComponent<cMbPrefabControllerPVPUIPvPRankUpDialog>();

            // Turns the full-screen touch blocker on or off; it is also given to the dialog so the
            // dialog can switch it while it runs.
            System.Action<bool> TouchBlock = (bool enable) => { SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.FullTouch, enable); };

            // Input is blocked from creation until the dialog's Execute returns, and unblocked
            // after.
            TouchBlock(true);
            yield return StartCoroutine(ruDialog.Create(cUtility.GetRoot(eLayer.UI_Over).transform));
            ruDialog.SetTxt(title);
            yield return StartCoroutine(ruDialog.SetItem(items));
            yield return StartCoroutine(ruDialog.Execute(TouchBlock));
            TouchBlock(false);
        }

        private IEnumerator ShowRankPointRewardDialog()
        {
            GameObject obj = MonoBehaviour.Instantiate(m_rankPointRewardDialog) as GameObject;
            cMbPrefabControllerPVPUIPvPRankRewardDialog rpDialog = obj.GetComponent<cMbPrefabControllerPVPUIPvPRankRewardDialog>();

            System.Action<bool> TouchBlock = (bool enable) => { SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.FullTouch, enable); };

            TouchBlock(true);
            yield return StartCoroutine(rpDialog.Create(cUtility.GetRoot(eLayer.UI_Over).transform));
            // Shows the dialog as a rank point reward for the points gained.
            rpDialog.SetType(cMbPrefabControllerPVPUIPvPRankRewardDialog.Type.RANKPOINT, ApiInfo.AddPoint);
            yield return StartCoroutine(rpDialog.SetItem(m_pointRewardItems));
            yield return StartCoroutine(rpDialog.Execute(TouchBlock));
            TouchBlock(false);
        }

        /// <summary>侍の経験値処理用アニメーション</summary>
        private IEnumerator UnitExpAnimation()
        {
            m_skip = false;

            // Snapshots are taken before up() starts, so level-up displays can compare the old and
            // new samurai.
            List<cSamurai> m_resultSamuraiOld = new List<cSamurai>();

            foreach (cPrefabControllerFieldUIResultSamurai obj in m_resultSamurai)
            {
                m_resultSamuraiOld.Add(new cSamurai(obj.Samurai, false));

                // All experience animations start together and are not awaited one by one.
                StartCoroutine(obj.up());
            }

            m_skip = false;
            while (true)
            {
                bool wait = false;
                foreach (cPrefabControllerFieldUIResultSamurai obj in m_resultSamurai)
                {
                    // Keeps looping while any samurai is still animating; a skip marks every one
                    // with Skip and stops the wait at once.
                    wait |= obj.Wait;
                    if (m_skip) obj.Skip = true;
                }

                if (m_skip || wait == false)
                    break;

                yield return null;
            }

            int index = 0;
            // Level-up displays run one after another, each paired with the snapshot at the same
            // index.
            foreach (cPrefabControllerFieldUIResultSamurai obj in m_resultSamurai)
            {
                if (obj.LevelUpCount > 0)
                {
                    yield return StartCoroutine(m_lvup.execute(obj.Samurai, m_resultSamuraiOld[index]));
                }
                index++;
            }
        }

        /// <summary>侍解放ダイアログ</summary>
        private IEnumerator FriendDialog()
        {
            if (m_friendDialog != null)
            {
                // The request is sent only if the player chooses yes in the confirm dialog.
                SoundManager.PlaySE("se009");
                yield return cGameManager.StartCoroutine(m_friendDialog.Exec(eHomeFriendListConfirmDlgMode.RequestConfirm, m_friendData));

                if (m_friendDialog != null && m_friendDialog.isSelectYes)
                {
                    cGameServer server = GameManager.ParamManager.GameServer;
                    yield return cGameManager.StartCoroutine(server.requestFriend(m_friendData));
                }
            }
        }

        /// <summary>自分の称号を表示する</summary>
        public void ChangeRankTitle()
        {
            // Swaps the rank label to the new title.
            rank.text = m_newTitle;
        }

        public void onClickSkip()
        {
            // Raises the same skip flag as the back button.
            m_skip = true;
        }
    }
}
