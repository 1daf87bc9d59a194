/*
 * Drives the single-player field status bar. Awake wires labels, buttons, the dying-frame
 * particles and the gauge from a cMbUIControlIndexer. Each polled Update then latches which button
 * was released and follows the character's life rate. Awake's initLife and every updateLife read
 * the field data and kunoichi captured by the constructor. A life change rescales a smoke effect
 * and retargets the particle alpha, which fades toward it over later frames. It also fires one-off
 * voice lines when the rate drops past 0.5 and 0.2, plus an announcement at zero life. Other code
 * pushes the counters and the clock in through the set methods.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field {
    public class cPrefabControllerFieldUIStatus : aPrefabControllerFieldUIStatus {
        private const float ChipSize = 20.0f;
        private cMbUIControlButton m_ItemButton;
        private cMbUIControlButton m_OptionButton;
        private cMbUIControlButton m_KunoichiButton;
        private cMbUIControlButton m_DebugButton;
        private UILabel m_MoneyCount;
        private UILabel m_RewardCount;
        private UILabel m_RareRewardCount;
        private bool m_EnableButton = true;
        /// <summary>
        /// Write-only; updateLife shows the zero-life announcement, and its voice line, only while
        /// this is true.
        /// </summary>
        public bool AnnouncePermitFlag {
            set {
                this.m_AnnouncePermitFlag = value;
            }
        }
        public override bool Item {
            get { return this.m_ItemRelease; }
        }
        public override bool Option {
            get { return this.m_OptionRelease; }
        }
        public override bool Kunoichi {
            get { return this.m_KunoichiRelease; }
        }
        public override bool Debug {
            get { return this.m_DebugRelease; }
        }
        /// <summary>
        /// Chat is always false in this single-player bar.
        /// </summary>
        public override bool Chat {
            get { return false; }
        }
        private bool m_ItemRelease = false;
        private bool m_OptionRelease = false;
        private bool m_KunoichiRelease = false;
        private bool m_DebugRelease = false;
        private GameObject m_TimeCountObject;
        private UILabel m_TimeCount;
        private int m_TimeValue;
        private GameObject m_LifeEffectObject;
        private GameObject m_LifeParticleObject;
        private ParticleSystem m_LifeParticle1;
        private ParticleSystem m_LifeParticle2;
        /// <summary>
        /// Current alpha of both dying-frame particle systems; updateLife moves it toward
        /// m_LifeParticleTargetAlpha at LifeParticleAlphaSpeed per second.
        /// </summary>
        private float m_LifeParticleAlpha;
        private float m_LifeParticleTargetAlpha;
        private cMbUIParallelogramSprite m_Gauge;
        /// <summary>
        /// Last life rate applied to the smoke scale; updateLife compares against it to detect a
        /// change and keeps it as the rate before a drop.
        /// </summary>
        private float m_LifeScale = -1.0f;
        private cPrefabControllerFieldUIMessage m_UIMessage;
        public cPrefabControllerFieldUIMessage UIMessage {
            get {
                return this.m_UIMessage;
            }
            set {
                this.m_UIMessage = value;
            }
        }
        public override bool EnableButton {
            get {
                return this.m_EnableButton;
            }
            set {
                this.m_EnableButton = value;
            }
        }
        private cFieldData m_Data;
        private cKunoichi m_Kunoichi;
        /// <summary>
        /// Each flag marks a voice line as already played, so it plays at most once while this
        /// controller lives: m_PlayVoice50 pairs with a 0.5 life rate, m_PlayVoice80 with 0.2 and
        /// m_PlayVoice100 with zero.
        /// </summary>
        private bool m_PlayVoice50 = false;
        private bool m_PlayVoice80 = false;
        private bool m_PlayVoice100 = false;
        private bool m_AnnouncePermitFlag = false;
        public cPrefabControllerFieldUIStatus(aSceneController parentScene): base (parentScene) {
            this.m_Data = GameManager.ParamManager.FieldData;
            this.m_Kunoichi = GameManager.ParamManager.Player.Kunoichi;
            // Pre-setting the flags for thresholds already passed means that, for example,
            // entering at a rate of 0.3 never plays the 0.5 line; only the 0.2 and zero lines
            // remain possible.
            float life = this.m_Kunoichi.LifeRate;
            if (life <= 0.5f) {
                this.m_PlayVoice50 = true;
            }
            if (life <= 0.2f) {
                this.m_PlayVoice80 = true;
            }
            if (life <= 0.0f) {
                this.m_PlayVoice100 = true;
            }
        }
        public override void Awake() {
            {
             GameObject obj;
             // Every lookup goes through the indexer on this object by hierarchy path, so renaming
             // a child in the prefab breaks the matching line here.
             cMbUIControlIndexer m_MB = this.gameObject.GetComponent<cMbUIControlIndexer>();

             obj = m_MB.getGameObject("Item");
             this.m_ItemButton = obj.GetSafeComponent<cMbUIControlButton>();

             obj = m_MB.getGameObject("Option");
             this.m_OptionButton = obj.GetSafeComponent<cMbUIControlButton>();

             obj = m_MB.getGameObject("Kunoichi");
             this.m_KunoichiButton = obj.GetSafeComponent<cMbUIControlButton>();

             obj = m_MB.getGameObject("Debug");
             this.m_DebugButton = obj.GetSafeComponent<cMbUIControlButton>();

             obj = m_MB.getGameObject("Money/Count");
             this.m_MoneyCount = obj.GetComponent<UILabel>();

             obj = m_MB.getGameObject("Reward1/Count");
             this.m_RewardCount = obj.GetComponent<UILabel>();

             obj = m_MB.getGameObject("Reward2/Count");
             this.m_RareRewardCount = obj.GetComponent<UILabel>();

                this.m_TimeCountObject = m_MB.getGameObject("TimeCount");
                obj = m_MB.getGameObject("TimeCount/Count");
                this.m_TimeCount = obj.GetComponent<UILabel>();

                this.m_LifeEffectObject = m_MB.getGameObject("eff_smoke_set");
                this.m_LifeParticleObject = m_MB.getGameObject("Eff_DyingFrame");
                this.m_LifeParticle1 = m_MB.getGameObject("DyingPlane01_Bottom").
                    GetComponent<ParticleSystem>();
                this.m_LifeParticle2 = m_MB.getGameObject("DyingPlane01_Top").
                    GetComponent<ParticleSystem>();

                UISprite sprite;
                // キャラクター
                sprite = m_MB.getGameObject("Mark/jewel").GetSafeComponent<UISprite>();
                sprite.color = this.m_Kunoichi.Data.Color1;
                sprite = m_MB.getGameObject("Mark/symbol").GetSafeComponent<UISprite>();
                sprite.atlas = this.m_Kunoichi.getMarkAtlas();
                sprite.spriteName = "mark";
                sprite.color = this.m_Kunoichi.Data.Color1;

                // 奥義ゲージ
                this.m_Gauge = m_MB.getGameObject("Gauge").GetComponent<cMbUIParallelogramSprite>();
                {
                    // Gauge fill is AllAttackCount over 8, capped at 1: 6 attacks give 0.75, and 8
                    // or more give a full gauge.
                    float rate = GameManager.ParamManager.Player.AllAttackCount / 8.0f; 
                    this.m_Gauge.power = (rate < 1.0f) ? rate : 1.0f;
                }
            }
            
            // initLife uses the particle and smoke objects found above, so it has to stay after
            // the lookups.
            this.initLife();
            this.ShowInit();
        }
        public override void Start() {
            this.InitializeEnd();
        }
        public override void Update() {
            // Nothing is polled before initialization is reported or while IsPlaying is true; in
            // those frames the release flags keep their last values.
            if (this.IsInitialize == false) {
                return;
            }
            if (this.IsPlaying) {
                return;
            }

            // Clearing first makes each flag a one-frame pulse; the else-if chain then records at
            // most one release per frame, with Item taking priority over Option, Kunoichi and
            // Debug.
            this.m_ItemRelease = this.m_OptionRelease = this.m_KunoichiRelease = this.m_DebugRelease = false;
            
            if (this.m_ItemButton.State == eBtnState.Release) {
                this.m_ItemRelease = true;
            } else if (this.m_OptionButton.State == eBtnState.Release) {
                this.m_OptionRelease = true;
            } else if (this.m_KunoichiButton.State == eBtnState.Release) {
                this.m_KunoichiRelease = true;
            } else if (this.m_DebugButton.State == eBtnState.Release) {
                this.m_DebugRelease = true;
            }

            this.updateLife();
        }
        
        /// <summary>
        /// Alpha change per second during fades: going from 0 to a target of 0.8 takes 1.6 seconds.
        /// </summary>
        private const float LifeParticleAlphaSpeed = 0.5f;
        /// <summary>
        /// Applies the current life rate with no fade. The smoke scales to 1 minus the rate on X
        /// and Y, so a rate of 0.25 gives 0.75. The particle alpha jumps straight to the target
        /// taken from ColorDyingFrame.
        /// </summary>
        private void initLife() {
            this.m_LifeScale = this.m_Kunoichi.LifeRate;
            float zoomOut = 1.0f - this.m_LifeScale;
            this.m_LifeEffectObject.transform.localScale =
                new Vector3(zoomOut, zoomOut, 1.0f);

            this.m_LifeParticleAlpha = this.m_LifeParticleTargetAlpha =
                this.m_Kunoichi.ColorDyingFrame.a;
            // The particle object is shown only when there is some alpha to display.
            CSTransform.SetSafeActive(
                this.m_LifeParticleObject, (this.m_LifeParticleAlpha > 0.0f));
            {
                ParticleSystem particle = this.m_LifeParticle1;
                Color color = new Color (1.0f, 1.0f, 1.0f, this.m_LifeParticleAlpha);
                this.m_LifeParticle2.startColor = color;
                particle.startColor = color;
            }
        }
        /// <summary>
        /// Plays a sound effect and, when a message controller was assigned through UIMessage,
        /// prints the text looked up for label; without one, only the sound plays.
        /// </summary>
        private void noticeLife(string label) {
            SoundManager.PlaySE(
                "se107", false,
                string.Empty, string.Empty);

            if (this.m_UIMessage != null) {
                this.m_UIMessage.Print(Text.Get(label));
            }
        }
        private void updateLife() {
            // KegareAnnounceFlag lives in the shared field data, so the zero-life announcement
            // happens once for that data rather than once per controller, and only after
            // AnnouncePermitFlag is set.
            if (this.m_Kunoichi.Life == 0 && this.m_Data.KegareAnnounceFlag == false &&
                this.m_AnnouncePermitFlag) {
                this.noticeLife("FieldDownParam7");

                if (this.m_PlayVoice100 == false) {
                     SoundManager.PlayVoice(
                         "kunoichi_kyara_0027", false,
                         string.Empty, string.Empty);
                    this.m_PlayVoice100 = true;
                }
                this.m_Data.KegareAnnounceFlag = true;
            }

            // Exact float comparison: any change in LifeRate, however small, re-applies the scale
            // and the target alpha.
            if (this.m_Kunoichi.LifeRate != this.m_LifeScale) {
                float before = this.m_LifeScale;

                this.m_LifeScale = this.m_Kunoichi.LifeRate;
                float zoomOut = 1.0f - this.m_LifeScale;
                this.m_LifeEffectObject.transform.localScale =
                    new Vector3(zoomOut, zoomOut, 1.0f);

                this.m_LifeParticleTargetAlpha =
                    this.m_Kunoichi.ColorDyingFrame.a;
                ParticleSystem particle = this.m_LifeParticle1;
                // The colour uses the current alpha, not the new target; the fade blocks below
                // move it toward the target from this frame on.
                Color color = new Color (1.0f, 1.0f, 1.0f, this.m_LifeParticleAlpha);
                this.m_LifeParticle2.startColor = color;
                particle.startColor = color;

                // Only downward crossings count, and only one branch runs. A drop from 0.6
                // straight to 0.1 plays just the 0.2 line and leaves m_PlayVoice50 unset, so a
                // later crossing of 0.5 could still play it.
                if (this.m_LifeScale < 0.2f && before >= 0.2f) {
                    if (this.m_PlayVoice80 == false) {
                        SoundManager.PlayVoice(
                            "kunoichi_kyara_0026", false,
                            string.Empty, string.Empty);
                        this.m_PlayVoice80 = true;
                    }
                } else if (this.m_LifeScale < 0.5f && before >= 0.5f) {
                    if (this.m_PlayVoice50 == false) {
                        SoundManager.PlayVoice(
                            "kunoichi_kyara_0025", false,
                            string.Empty, string.Empty);
                        this.m_PlayVoice50 = true;
                    }
                }
            }

            // The object is activated before fading in so a rise from zero is visible; each step
            // is clamped so the alpha never passes the target.
            if (this.m_LifeParticleTargetAlpha > this.m_LifeParticleAlpha) {
                if (this.m_LifeParticleObject.activeSelf == false) {
                    CSTransform.SetSafeActive(this.m_LifeParticleObject, true);
                }

                this.m_LifeParticleAlpha += LifeParticleAlphaSpeed * Time.deltaTime;
                if (this.m_LifeParticleAlpha > this.m_LifeParticleTargetAlpha) {
                    this.m_LifeParticleAlpha = this.m_LifeParticleTargetAlpha;
                }

                ParticleSystem particle = this.m_LifeParticle1;
                Color color = new Color (1.0f, 1.0f, 1.0f, this.m_LifeParticleAlpha);
                this.m_LifeParticle2.startColor = color;
                particle.startColor = color;
            } else if (this.m_LifeParticleTargetAlpha < this.m_LifeParticleAlpha) {
                this.m_LifeParticleAlpha -= LifeParticleAlphaSpeed * Time.deltaTime;
                if (this.m_LifeParticleAlpha < this.m_LifeParticleTargetAlpha) {
                    this.m_LifeParticleAlpha = this.m_LifeParticleTargetAlpha;
                }

                ParticleSystem particle = this.m_LifeParticle1;
                Color color = new Color (1.0f, 1.0f, 1.0f, this.m_LifeParticleAlpha);
                this.m_LifeParticle2.startColor = color;
                particle.startColor = color;
                // Once a fade-out reaches zero the object is hidden, matching initLife's rule of
                // showing it only for a positive alpha.
                if (this.m_LifeParticleAlpha <= 0.0f) {
                    CSTransform.SetSafeActive(this.m_LifeParticleObject, false);
                }
            }
        }

        public override void setRewardCount(int count) {
            this.m_RewardCount.text = count.ToString();
        }

        public override void setRareRewardCount(int count) {
            this.m_RareRewardCount.text = count.ToString();
        }

		public override void setMoneyCount(int count)
		{
			this.m_MoneyCount.text = count.ToString();
		}

        public override void DisplayTimeCount(bool flag) {
            CSTransform.SetSafeActive(this.m_TimeCountObject, flag);
        }

        public override void SetTimeCount(int sec) {
            // Text is rebuilt only when the second count changes. 125 becomes 02:05, and minutes
            // are not wrapped at 60, so 3600 shows 60:00.
            if (this.m_TimeValue != sec) {
                this.m_TimeValue = sec;

                int min = sec / 60;
                sec = sec % 60;

                this.m_TimeCount.text = string.Format("{0:00}:{1:00}", min, sec);
            }
        }
    }
}
