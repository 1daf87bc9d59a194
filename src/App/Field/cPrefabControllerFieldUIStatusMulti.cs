/*
 * Drives the multiplayer field status bar. Awake wires the option and debug buttons, three counter
 * labels, four digit sprites for the clock and the gauge. Update latches button releases once
 * initialization is reported. Only Option and Debug are polled, and Kunoichi always reports false.
 * The clock is drawn by swapping each digit sprite's name rather than setting label text.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field {
    public class cPrefabControllerFieldUIStatusMulti : aPrefabControllerFieldUIStatus {
        private const float ChipSize = 20.0f;
        private const float LifeParticleAlphaSpeed = 1.0f / 30.0f;
        private cMbUIControlButton m_OptionButton;
        private cMbUIControlButton m_DebugButton;
        private UILabel m_MoneyCount;
        private UILabel m_RewardCount;
        private UILabel m_RareRewardCount;
        private UISprite m_TimeCountMinutesHigh;
        private UISprite m_TimeCountMinutesLow;
        private UISprite m_TimeCountSecondsHigh;
        private UISprite m_TimeCountSecondsLow;
        private cMbUIParallelogramSprite m_Gauge;

        private bool m_ItemRelease = false;
        private bool m_OptionRelease = false;
        private bool m_ChatRelease = false;
        private bool m_DebugRelease = false;
        private int m_TimeValue;
        
        public cPrefabControllerFieldUIStatusMulti(aSceneController parentScene)
            : base(parentScene) {
        }
        
        public override bool Item {
            get { return this.m_ItemRelease; }
        }

        public override bool Option {
            get { return this.m_OptionRelease; }
        }

        public override bool Kunoichi {
            get { return false; }
        }

        public override bool Debug {
            get { return this.m_DebugRelease; }
        }

        public override bool Chat {
            get { return this.m_ChatRelease; }
        }
        private bool m_EnableButton = true;
        public override bool EnableButton {
            get {
                return this.m_EnableButton;
            }
            set {
                this.m_EnableButton = value;
            }
        }
        public override void Awake() {
            {
             GameObject obj;
             cMbUIControlIndexer m_MB = this.gameObject.GetComponent<cMbUIControlIndexer>();

             // Lookups use hierarchy paths under the indexer, so they must match the multiplayer
             // prefab's children.
             obj = m_MB.getGameObject("Option");
             this.m_OptionButton = obj.GetSafeComponent<cMbUIControlButton>();

             obj = m_MB.getGameObject("Debug");
             this.m_DebugButton = obj.GetSafeComponent<cMbUIControlButton>();

             obj = m_MB.getGameObject("Money/Count");
             this.m_MoneyCount = obj.GetComponent<UILabel>();

             obj = m_MB.getGameObject("Reward1/Count");
             this.m_RewardCount = obj.GetComponent<UILabel>();

             obj = m_MB.getGameObject("Reward2/Count");
             this.m_RareRewardCount = obj.GetComponent<UILabel>();

                obj = m_MB.getGameObject("TimeCount/Minutes/High");
                this.m_TimeCountMinutesHigh = obj.GetComponent<UISprite>();
                obj = m_MB.getGameObject("TimeCount/Minutes/Low");
                this.m_TimeCountMinutesLow = obj.GetComponent<UISprite>();
                obj = m_MB.getGameObject("TimeCount/Seconds/High");
                this.m_TimeCountSecondsHigh = obj.GetComponent<UISprite>();
                obj = m_MB.getGameObject("TimeCount/Seconds/Low");
                this.m_TimeCountSecondsLow = obj.GetComponent<UISprite>();

                // 奥義ゲージ
                this.m_Gauge = m_MB.getGameObject("Gauge").GetComponent<cMbUIParallelogramSprite>();
                {
                    // Same gauge rule as the single-player bar: AllAttackCount over 8, capped at
                    // 1, so 4 attacks fill half the gauge.
                    float rate =
                        GameManager.ParamManager.Player.AllAttackCount / 8.0f; 
                    this.m_Gauge.power = (rate < 1.0f) ? rate : 1.0f;
                }
            }
            
            this.ShowInit();
        }
        public override void Start() {
            this.InitializeEnd();
        }
        public override void Update() {
            // Before initialization is reported, or while IsPlaying is true, the release flags
            // keep their previous values.
            if (this.IsInitialize == false) {
                return;
            }
            if (this.IsPlaying) {
                return;
            }
            
            // All four flags are cleared on every polled frame, so a release reads true for one
            // frame only; Option wins over Debug if both are released together.
            this.m_ItemRelease = this.m_OptionRelease =
                this.m_ChatRelease = this.m_DebugRelease = false;

            if (this.m_OptionButton.State == eBtnState.Release) {
                this.m_OptionRelease = true;
            } else if (this.m_DebugButton.State == eBtnState.Release) {
                this.m_DebugRelease = true;
            }
        }

        public override void setRewardCount(int count) {
            this.m_RewardCount.text = count.ToString();
        }

        public override void setRareRewardCount(int count) {
            this.m_RareRewardCount.text = count.ToString();
        }

        public override void setMoneyCount(int count) {
            this.m_MoneyCount.text = count.ToString();
        }

        public override void DisplayTimeCount(bool flag) {
        }

        public override void SetTimeCount(int sec) {
            // Sprites are renamed only when the value changes.
            if (this.m_TimeValue != sec) {
                this.m_TimeValue = sec;

                int min = sec / 60;
                sec = sec % 60;

                {
                    // Each sprite shows one decimal digit named no_mp_ plus the digit: 125 seconds
                    // gives minute digits 0 and 2 and second digits 0 and 5. Minutes are not
                    // wrapped at 60, and the two minute sprites cover values up to 99.
                    int high1 = min / 10;
                    int low1 = min % 10;
                    this.m_TimeCountMinutesHigh.spriteName =
                        string.Format("no_mp_{0:0}", high1);
                    this.m_TimeCountMinutesLow.spriteName =
                        string.Format("no_mp_{0:0}", low1);

                    int high2 = sec / 10;
                    int low2 = sec % 10;
                    this.m_TimeCountSecondsHigh.spriteName =
                        string.Format("no_mp_{0:0}", high2);
                    this.m_TimeCountSecondsLow.spriteName =
                        string.Format("no_mp_{0:0}", low2);
                }
            }
        }
    }
}
