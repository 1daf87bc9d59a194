/*
 * Drives the battle screen's 2D interface for solo, multiplayer and PVP battles. Create is a
 * coroutine that loads the bundles and builds one of two loaders: the solo loader, which
 * multiplayer also uses, or the PVP loader. Most public members then forward to the panels that
 * loader holds, so the solo-panel members need a solo loader and the PVP members need the PVP
 * loader. Cut-ins, the finish and game-over screens, item use and the detail views follow one
 * pattern: a Preload coroutine creates a controller and waits for it, a play coroutine shows it
 * and polls until it ends, and then the field is destroyed and set to null. Thumbnail atlases are
 * cached per slot and released together in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Constants = Samurai.App.Common.Constants;

using Samurai.App.Common;
using Samurai.Sound;

namespace Samurai.App.Battle
{
    public class cPrefabControllerBattleUIMain : aPrefabController
    {
        /// <summary>
        /// Tween group IDs for the main buttons. Awake plays the hide group so the buttons start
        /// hidden.
        /// </summary>
        private const int TWEEN_GROUP_MAINBUTTON_SHOW = 200;
        private const int TWEEN_GROUP_MAINBUTTON_HIDE = 201;

        /// <summary>
        /// These asset names appear both in CreateUIBinder's list and in Create's LoadAssetAsync
        /// calls, so a rename must change both places.
        /// </summary>
        private const string AllAttackCutInFadeName = "seni";
        private const string TechniqueCutInName = "technique_CutIn";

        /// <summary>
        /// Gates GetTargetAll. The two TargetAll overloads and the showTargetAll methods set it,
        /// and hideTargetAll and OnDestroy clear it. While it is false, presses on the all-target
        /// buttons are ignored.
        /// </summary>
        private bool m_isShowTargetAll = false;
        
        // エフェクト生成.
        private cBattleEffectFactory m_BattleEffectFactory = new cBattleEffectFactory();

        // スキルカットイン.
        private cPrefabControllerBattleUISkillCutIn[] m_CutIn4 = new cPrefabControllerBattleUISkillCutIn[Constants.TEAM_MAX];
        /// <summary>
        /// Per-slot count of SamuraiCutIn coroutines still running. A slot's cut-in is destroyed
        /// only when its count drops back to zero.
        /// </summary>
        private int[] m_CutIn4Ref = new int[Constants.TEAM_MAX];
        /// <summary>
        /// Skill-icon prefab loaded at the start of Create. It is passed to the PVP loader, and
        /// PreloadSamuraiCutIn instantiates a fresh icon from it for each cut-in slot.
        /// </summary>
        private Object m_UISkillIconBaseObject;
        /// <summary>
        /// Create points m_Loader at whichever concrete loader it built. Exactly one of
        /// m_SoloLoader and m_PvpLoader is then non-null, and code that needs one mode checks that
        /// field.
        /// </summary>
        private aBattleUIBaseLoader m_Loader = null;
        private cBattleUISoloLoader m_SoloLoader = null;
        private cBattleUIPvpLoader m_PvpLoader = null;

        /// <summary>
        /// Icons created by PreloadSamuraiCutIn at the same index as m_CutIn4 and handed to that
        /// cut-in by SamuraiCutIn.
        /// </summary>
        private cPrefabControllerCommonUISkillIcon[] m_SkillIcon = new cPrefabControllerCommonUISkillIcon[Constants.TEAM_MAX];

        // コマンドカットイン.
        private cPrefabControllerBattlecommand_CutIn[] m_CutIn5 = new cPrefabControllerBattlecommand_CutIn[Constants.TEAM_MAX];

        // 新しいメンバーカットイン.
        private cPrefabControllerBattleUINewCommer[] m_NewCommer = new cPrefabControllerBattleUINewCommer[Constants.TEAM_MAX];

        // 時忍スキルカットイン.
        private GameObject m_SpecialInstructionCutInSrc;
        /// <summary>
        /// The Src objects are inactive clones made in Create and used as templates. Each preload
        /// builds a fresh controller from its template, and the play coroutines destroy that
        /// controller afterwards.
        /// </summary>
        private cPrefabControllerBattleUISpecialInstructionCutIn m_SpecialInstructionCutIn;
        private GameObject m_AllAttackCutInFadeSrc;
        /// <summary>
        /// Non-null from PreloadAllAttackCutIn or PreloadSamuraiSpecialCutIn until the matching
        /// play or DestroyAllAttackCutIn ends.
        /// </summary>
        private cPrefabControllerBattleUIAllAttackCutInFade m_AllAttackCutInFade;

        // 技発動.
        private GameObject m_TechniqueCutInSrc;
        /// <summary>
        /// Built only by PreloadSamuraiSpecialCutIn, with the samurai and text passed to it.
        /// </summary>
        private cPrefabControllerBattleUITechniqueCutIn m_TechniqueCutIn;

        // 控えカットイン.
        private cPrefabControllerBattleUIReserve m_Reserve;
        /// <summary>
        /// Created in Create for every mode and destroyed in OnDestroy. ShowOneMore plays its
        /// player or enemy variant.
        /// </summary>
        private cPrefabControllerBattleUIOnemore m_Onemore;

        // マルチ対戦で使う忍法ターゲット(持久型).
        private cPrefabControllerBattleUIEnemyStatusTarget m_EnemyStatusTarget;

        // マルチ対戦で使う、次の予定表示.
        private cPrefabControllerBattleUIMainMultiNext m_MultiNext;

        // マルチ対戦で使う、待機用.
        private cPrefabControllerBattleUIMainMultiNext m_MultiStandby;

        // 終了演出.
        private cPrefabControllerBattleUIFinish m_Finish;

        // ゲームオーバー表示.
        private Field.cPrefabControllerFieldUIQuestFailure m_GameOver;
        
        // 追撃カットイン.
        private cPrefabControllerBattleUIPursuance m_Pursuance;

        // 時忍演出用の背景.
        private cPrefabControllerCommonUISpecialCutInBack m_CutInBack;

        // ターン画面を使用するかのフラグ.
        private bool m_YesNoFlag = false;

        // Turnロゴ.
        private cPrefabControllerBattleUITurn m_Turn;

        // 携帯アイテム使用.
        private cPrefabControllerCommonUIUseMobileItem m_UseMobileItem;

        // 全体攻撃カットイン.
        private cPrefabControllerBattleUIAllAttackCutIn m_AllAttackCutIn;
        
        // PVPのUIスタート
        private cPrefabControllerEmpty m_UIStart_Pvp;

        /// <summary>
        /// Number of SamuraiSkillCutInPvp coroutines running. isPlayingSamuraiSkillCutInPvp reports
        /// true while it is above zero.
        /// </summary>
        private int m_SkillCutInCounterPvp = 0;

        /// <summary>使用中のカットイン用アセットバンドラー</summary>
        private cAssetBundleBinder m_cutinBinder = null;

        /// <summary>
        /// Non-null only while showKunoichiStatusDetail runs, which lets that method refuse a
        /// second call and lets requestCloseKunoichiDetailMulti reach it.
        /// </summary>
        private Field.cPrefabControllerFieldUIKunoichiMulti m_KunoichiDetailMulti = null;

        // PVPの勝敗表示.
        private PVP.cPrefabControllerPVPUIPvPJudgment m_PvpJudgement = null;

        /// <summary>
        /// Taken from the parent scene in the constructor. It serves the line messages and dialogs
        /// below, and the dialog helpers treat null as "no dialog".
        /// </summary>
        private Generic.cSceneControllerGenericMain m_Generic;

        /// <summary>
        /// Copied from Create's is_pvp argument. It picks between the PVP and solo start effects
        /// and decides whether m_UIStart_Pvp is filled.
        /// </summary>
        private bool m_isPvp = false;

        // サムネイルのタッチを許可するか.
        private bool m_EnableSamuraiStatus = false;

        /// <summary>
        /// Last index given to SetOrderCursor. showTurnMenu uses it to open the order menu at the
        /// current actor.
        /// </summary>
        private int m_OrderIndex = 0;
        /// <summary>
        /// Last turn number shown. Turn returns early when it is asked for the same number again,
        /// and InitTurn resets it to 0.
        /// </summary>
        private int m_TurnNumber = 0;

        /// <summary>
        /// Particle settings asset from Create. ReleaseParticleResource uninitializes it, and every
        /// CreateUIParticle method uses it.
        /// </summary>
        private cSoCommonSettings m_UIParticles;
        private UI.cMbUIInOutAnimationTween m_tween;
        /// <summary>
        /// Cameras captured by SamuraiSpecialCutInBack so SamuraiSpecialCutIn can reset their clear
        /// flags afterwards.
        /// </summary>
        private Camera[] m_CameraArray;

        /// <summary>
        /// Cached result of checkTutorialExist. Tutorial clears it back to None once the tutorial
        /// has run.
        /// </summary>
        private eFirstTutorial m_TutorialID;
        
		/// <summary>
		/// Takes the generic UI from the parent scene at construction, so the message, dialog and
		/// fade helpers work before Create has finished.
		/// </summary>
		public cPrefabControllerBattleUIMain(aSceneController parentScene) : base(parentScene) {
            // 先入れしておく.
            this.m_Generic = parentScene.GenericUI;
		}

        /// <summary>
        /// 数字系のキャッシュ
        /// </summary>
        private cPrefabControllerBattleUINumber Number { get { return this.m_Loader.Number; } }

        /// <summary>
        /// ダメージ
        /// </summary>
        private cPrefabControllerBattleUIDamage UIDamage { get { return this.m_Loader.Damage; } }

        /// <summary>
        /// Number, UIDamage and this property come from the shared loader and work in every mode.
        /// The solo-panel properties below read m_SoloLoader (only some of them check for null),
        /// and UIPvp reads m_PvpLoader, so each is usable only in the matching mode once Create has
        /// built that loader.
        /// </summary>
        private cPrefabControllerBattleUITouchFullscreen TouchFullscreen { get { return this.m_Loader.TouchFullscreen; } }

        /// <summary>
        /// 攻撃順
        /// </summary>
        private cPrefabControllerBattleUITeamOrder TeamOrder { get { return this.m_SoloLoader.TeamOrder; } }

        /// <summary>
        /// 戦闘中の敵頭上に表示するステータス
        /// </summary>
        private cPrefabControllerBattleUIEnemyStatus[] EnemyStatus { get { return this.m_SoloLoader.EnemyStatus; } }

        
        // One用のオブジェクト.
        private cPrefabControllerBattleUITargetOne[] UITargetOne { get { return this.m_SoloLoader.TargetOne; } }


        // 味方のUIアイテム.
        private cPrefabControllerBattleUIOrderItem[] SamuraiItem{ get { return this.m_SoloLoader.SamuraiItem; } }

        // 敵スキル発動
        private cPrefabControllerBattleUIEnemySkillActivate EnemySkillActivate{get{return this.m_SoloLoader.EnemySkillActivate;}}

        // 戦闘コマンド情報.
        private cPrefabControllerBattleUICommandInfo CommandInfo { get { return this.m_SoloLoader.CommandInfo; } }

        /// <summary>
        /// 戦闘中のコマンドメニュー
        /// </summary>
        private cPrefabControllerBattleUICommandMenu3 Command3 { get { return this.m_SoloLoader.Command3; } }

        /// <summary>
        /// 敵全体ターゲット
        /// </summary>
        private cPrefabControllerBattleUITargetAllEnemy TargetAllEnemy { get { return this.m_SoloLoader.TargetAllEnemy; } }

        /// <summary>
        /// 戦闘開始演出
        /// </summary>
        private cPrefabControllerBattleUIStart UIStart { get { return this.m_SoloLoader == null ? null : this.m_SoloLoader.UIStart; } }

        /// <summary>
        /// 行動順で表示されている行動キャラクター頭上に出るカーソル
        /// </summary>
        private cPrefabControllerBattleUIOrderCursor OrderCursor { get { return this.m_SoloLoader == null ? null : this.m_SoloLoader.OrderCursor; } }

        /// <summary>
        /// 行動順表示用メニュー
        /// </summary>
        private cPrefabControllerBattleUIMainOrderMenu OrderMenu { get { return this.m_SoloLoader == null ? null : this.m_SoloLoader.OrderMenu; } }

        /// <summary>
        /// 状態操作メニュー
        /// </summary>
        private cPrefabControllerBattleUIControlPanel ControlPanel { get { return this.m_SoloLoader == null ? null : this.m_SoloLoader.ControlPanel; } }

        /// <summary>
        /// 残りウェーブ
        /// </summary>
        private cPrefabControllerBattleUIWave WaveAnnounce { get { return this.m_SoloLoader == null ? null : this.m_SoloLoader.WaveAnnounce; } }

        /// <summary>
        /// PVP用UI
        /// </summary>
        private cPrefabControllerBattleUIPvpMain UIPvp { get { return this.m_PvpLoader.UIPvp; } }

        /// <summary>
        /// Set only by Create in multiplayer mode. In solo and PVP it stays null.
        /// </summary>
        private Common.cChatManager m_ChatManager;
        /// <summary>
        /// Exposes the chat manager created for multiplayer, or null in the other modes.
        /// </summary>
        public Common.cChatManager ChatManager{
            get { return this.m_ChatManager; }
        }

#region UIDeckInner内で使う変数

        // 使用ユニットのキャッシュを保持しておく
        private cKunoichiData[] m_thumbKunoichiData = new cKunoichiData[cKunoichiData.Count];
        /// <summary>
        /// Cache of samurai data whose thumbnail atlas has been loaded, one entry per player team
        /// slot. The load methods skip a slot that already has data, and releaseThumbAtlas empties
        /// the cache.
        /// </summary>
        private cSamuraiData[] m_thumbSamuraiData = new cSamuraiData[Constants.TEAM_MAX];
        /// <summary>
        /// Same per-slot cache, for the rival PVP deck.
        /// </summary>
        private cSamuraiData[] m_thumbRivalSamuraiData = new cSamuraiData[Constants.TEAM_MAX];
        /// <summary>
        /// Per-slot enemy cache. Unlike the samurai caches, loadEnemyThumbAtlas replaces a slot
        /// when different data arrives.
        /// </summary>
        private cEnemyData[] m_thumbEnemyData = new cEnemyData[Constants.TEAM_MAX];

#endregion


        /// <summary>
        /// Battle UI filter created in Create. Create polls its IsLoading before continuing, and
        /// OnDestroy releases it.
        /// </summary>
        public cPrefabControllerBattleUIFilter uiFilter { get; private set; }


#region debugコードは
		/// <summary>
		/// Each Debug property below returns false, so any caller that branches on one of them
		/// takes its normal, non-debug path.
		/// </summary>
		public bool DebugPursuit {
			get {
                return false;
			}
		}

		public bool DebugAllAttack {
			get {
                return false;
			}
		}

		public bool DebugCostFree {
			get {
                return false;
			}
		}

		public bool DebugInfinitySamurai {
			get {
                return false;
			}
		}

		public bool DebugInfinityEnemy {
			get {
                return false;
			}
		}
		
		public bool DebugSkill5 {
			get {
                return false;
			}
		}

		public bool DebugMortalSamurai {
			get {
                return false;
			}
		}

		public bool DebugMortalEnemy {
			get {
                return false;
			}
		}

		public bool DebugIntimacyMax {
			get {
                return false;
			}
		}

		public bool DebugReserveSamurai {
			get {
                return false;
			}
		}
#endregion

        // ウェーブフラグ
        private bool m_Wave;
        /// <summary>
        /// When true, ShowCommand and ShowCommandOnlyEtc also show or hide the wave announcement
        /// together with the control panel.
        /// </summary>
        public bool Wave {
            get {
                return this.m_Wave;
            }

            set {
                this.m_Wave = true;
            }
        }

        // 詳細ステータス表示中か.
        private bool m_isShowingSamuraiStatusDetail = false;
        /// <summary>
        /// True while showSamuraiStatusDetail or showKunoichiStatusDetail runs.
        /// isShowableSamuraiThumbnail uses it to stop a second detail view from opening.
        /// </summary>
        public bool isShowingSamuraiStatusDetail {
            get { return this.m_isShowingSamuraiStatusDetail; }
        }

        // くノ一コマンドが有効か.
        private bool m_KunoichiCommandEnable = true;
        /// <summary>
        /// Controls whether the command menu may switch to kunoichi commands (ShowCommand passes it
        /// to setSwitchEnable) and whether the kunoichi's active mark can appear.
        /// changeMultiplayMode sets it to false.
        /// </summary>
        public bool KunoichiCommandEnable {
            get { return this.m_KunoichiCommandEnable; }
            set { this.m_KunoichiCommandEnable = value; }
        }

        // 敵側をターゲットしているか.
        private bool m_isTargetEnemySide = false;
        /// <summary>
        /// When true, IncTargetIndex and DecTargetIndex step through targets in the enemy-side
        /// order instead of by plain index.
        /// </summary>
        public bool isTargetEnemySide {
            get { return this.m_isTargetEnemySide; }
            set { this.m_isTargetEnemySide = value; }
        }

        // マルチ対戦でのターゲット敵.
        private int m_TargetEnemyIndex = 0;
        /// <summary>
        /// Enemy slot that carries the multiplayer target marker. It starts at 0 and changes only
        /// through changeIndexTargetMark and changeIndexTargetMarkReserve, which ignore indexes out
        /// of range.
        /// </summary>
        public int TargetEnemyIndex {
            get { return this.m_TargetEnemyIndex; }
        }

        /// <summary>
        /// Item picked during the last UseMobileItemMulti. It is reset to null at the start of each
        /// run, so callers read null when nothing was chosen.
        /// </summary>
        public cItem ItemMulti {
            get { return this.m_ItemMulti; }
        }

        // 選択中のターゲット.
        private int m_TargetIndex = 0;
        /// <summary>
        /// Slot whose single-target sprite is highlighted. TargetOne compares against it, and
        /// UpdateTargetOne, IncTargetIndex and DecTargetIndex move it.
        /// </summary>
        public int TargetIndex {
            get { return this.m_TargetIndex; }
            set { this.m_TargetIndex = value; }
        }

        // 全体攻撃の先読み中か.
        private bool m_isPreloadAllAttackCutIn = false;
        /// <summary>
        /// True from the moment PreloadAllAttackCutIn passes its guards until it finishes loading.
        /// DestroyAllAttackCutIn waits on it so it does not tear down half-built controllers.
        /// </summary>
        public bool isPreloadAllAttackCutIn {
            get { return this.m_isPreloadAllAttackCutIn; }
        }

        /// <summary>
        /// Grabs the in/out tween from this object, clears the yes/no answer and plays the hide
        /// group, so the main buttons start hidden.
        /// </summary>
        public override void Awake() {
            this.m_tween = this.Object.GetComponent<UI.cMbUIInOutAnimationTween>();
            this.m_YesNoFlag = false;
            this.ShowInit();
            this.m_tween.Play(TWEEN_GROUP_MAINBUTTON_HIDE);
        }

        /// <summary>
        /// Tears down everything this controller owns: particles, thumbnail atlases, the reserve,
        /// one-more and multiplayer pieces, the loader, the effect factory, the cut-in binder, the
        /// filter and the game-over screen. Each optional part is checked for null, so this works
        /// for any mode and after a partial Create.
        /// </summary>
        public override void OnDestroy() {
            this.ReleaseParticleResource();
            this.releaseThumbAtlas();
            if (this.m_Reserve != null) {
                this.m_Reserve.Destroy(true);
                this.m_Reserve = null;
            }
            if (this.m_Onemore != null) {
                this.m_Onemore.Destroy(true);
                this.m_Onemore = null;
            }
            this.m_isShowTargetAll = false;            
            if (this.m_MultiNext != null) {
                this.m_MultiNext.Destroy(true);
                this.m_MultiNext = null;
            }
            if (this.m_MultiStandby != null) {
                this.m_MultiStandby.Destroy(true);
                this.m_MultiStandby = null;
            }
            if (this.m_EnemyStatusTarget != null) {
                this.m_EnemyStatusTarget.Destroy(true);
                this.m_EnemyStatusTarget = null;
            }
            if (this.m_UIStart_Pvp != null) {
                this.m_UIStart_Pvp.Destroy(true);
                this.m_UIStart_Pvp = null;
            }
            if(m_Loader != null) {
                m_Loader.Destroy();
                m_Loader = null;
            }

            // The factory is created with the field and never set to null, so no null check is
            // needed here.
            m_BattleEffectFactory.Destroy();
            
            // The cut-in binder is marked Permanently in PreloadSamuraiCutIn, so it has to be
            // released explicitly here.
            if (m_cutinBinder != null) {
                m_cutinBinder.Release();
                m_cutinBinder = null;
            }
            if (this.uiFilter != null) {
                this.uiFilter.Release ();
                this.uiFilter = null;
            }
            this.ReleaseGameOverResource();
        }

		/// <summary>
		/// Marks the controller initialized. Update does nothing until this has happened.
		/// </summary>
		public override void Start() {
			this.InitializeEnd();
		}

		/// <summary>
		/// Ticks the effect factory each frame once initialization has finished. Before that it
		/// returns immediately.
		/// </summary>
		public override void Update() {
			if (this.IsInitialize == false) {
				return;
			}

            // エフェクトファクトリの更新.
            if (this.m_BattleEffectFactory != null) {
                this.m_BattleEffectFactory.Update();
            }

			if (this.IsPlaying) {
				return;
			}
		}

        /// <summary>
        /// Builds the cut-in asset name from the player's kunoichi ID, padded to three digits: ID 7
        /// gives "pre_ougi_007". It is read both when the binder is built and when Create loads the
        /// asset, so the kunoichi must not change between those two reads.
        /// </summary>
        private static string PreOugiCutInName {
            get { return string.Format("pre_ougi_{0:000}", (int)cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID); }
        }

        /// <summary>UIに必要なアセット群のアセットバンドラーを生成する</summary>
        public static cAssetBundleBinder CreateUIBinder(bool is_multi, bool is_pvp) {
            // The asset list depends on the mode, and is_multi wins when both flags are set.
            // Multiplayer adds the enemy target and next-turn assets, PVP adds its main UI, and
            // solo adds the solo main, reserve and one-more assets. The order items, particles,
            // cut-ins and filter are added in every mode.
            List<string> list = new List<string>();
            if (is_multi) {
                list.Add("UIEnemyStatusTarget");
                list.Add("UIMainMultiNext");
            } else if (is_pvp) {
                list.Add("UIPvpMain");
            } else {
                list.Add("UISoloMain");
                list.Add("UIReserve");
                list.Add("UIOnemore");
            }
            list.Add("UIOrderItem");
            list.Add("Battle001");
            list.Add(PreOugiCutInName);
            list.Add(AllAttackCutInFadeName);
            list.Add(TechniqueCutInName);
            list.Add("UIFilter");
            
            // Everything is loaded from the "UI/Battle" directory. The caller must keep the
            // returned binder until the assets have been used and then release it, as Create does.
            var rm = cResourceManager.GetInstance();
            return rm.LoadBinder("UI/Battle", list.ToArray());
        }

		/// <summary>
		/// Builds the whole battle UI. The order is load, then instantiate, then parent everything
		/// to this.Object, then configure. Each asset is awaited before use. is_multi takes
		/// priority over is_pvp when choosing the main UI. Start's InitializeEnd is separate from
		/// this coroutine, so Update can run before Create has finished.
		/// </summary>
		public IEnumerator Create(bool is_multi,bool is_pvp=false) {
            // Timing checkpoints only. They do not affect what gets built.
            var lc = new Samurai.SDebug.cLoadCheck(Samurai.eTTY.Battle);
            lc.TimeLog("ui create start");

            // Stored first because later steps and other methods branch on m_isPvp.
            this.m_isPvp = is_pvp;

            cResourceManager rm = this.ParentScene.ResourceManager;

            // 追撃用のスキルアイコンを作ります.
            cAssetBundle ab = rm.Load("UI/Common/UISkillIcon", false);
            while (ab.IsLoading) {
                yield return null;
            }
            // The prefab reference is kept in a field before the bundle is unloaded. The PVP
            // loader and PreloadSamuraiCutIn use it later.
            this.m_UISkillIconBaseObject = ab.Object;
            ab.Unload(false);

            // The binder stays open for the rest of Create while assets are read from the
            // directory bundle. It is released only at the very end.
            var binder = cPrefabControllerBattleUIMain.CreateUIBinder(is_multi, is_pvp);
            while (binder.IsLoading) {
                yield return null;
            }
            lc.TimeLog("ui load binder");

            // バンドルの読み込み.
            ab = rm.LoadDirectory("UI/Battle", false, false);
            while (ab.IsLoading) {
                yield return null;
            }

            // メインUIの読み込み.
            if (is_multi) {
                // Multiplayer reuses the solo main UI and the solo loader, so the solo-panel
                // properties also work in multiplayer.
                ab.LoadAssetAsync("UISoloMain");
                while (ab.IsLoadingAssets) {
                    yield return null;
                }
                this.m_SoloLoader = new cBattleUISoloLoader(this.ParentScene, ab.GetObjectFromName("UISoloMain"));
                this.m_Loader = this.m_SoloLoader;
            } else if (is_pvp) {
                ab.LoadAssetAsync("UIPvpMain");
                while (ab.IsLoadingAssets) {
                    yield return null;
                }
                // Only the PVP loader receives the skill-icon prefab loaded earlier.
                this.m_PvpLoader = new cBattleUIPvpLoader(this.ParentScene, ab.GetObjectFromName("UIPvpMain"), this.m_UISkillIconBaseObject);
                this.m_Loader = this.m_PvpLoader;
            } else {
                ab.LoadAssetAsync("UISoloMain");
                while (ab.IsLoadingAssets) {
                    yield return null;
                }
                this.m_SoloLoader = new cBattleUISoloLoader(this.ParentScene, ab.GetObjectFromName("UISoloMain"));
                this.m_Loader = this.m_SoloLoader;
            }

            ab.LoadAssetAsync("UIOrderItem");
            while (ab.IsLoadingAssets) {
                yield return null;
            }
            // Templates are handed to the loader before createPrefab, which runs further down.
            this.m_Loader.createGameObjectUIOrderItem(ab.GetObjectFromName("UIOrderItem"));
            
            // 控えの作成
            ab.LoadAssetAsync("UIReserve");
            while (ab.IsLoadingAssets) {
                yield return null;
            }
            // The reserve display is built in every mode, but only solo mode later gives it a root
            // under the team order.
            this.m_Reserve = new cPrefabControllerBattleUIReserve(this.ParentScene);
            rm.InstantiatePrefabUI(ab.GetObjectFromName("UIReserve"), this.m_Reserve, eLayer.UI, string.Empty);
            this.m_Reserve.Show(0.0f);

            // 六角形の読み込み.
            cAssetBundle ab_hex = rm.Load("UI/Common/UIHexIcon", false);
            while (ab_hex.IsLoading) {
                yield return null;
            }
            // The hex-icon template is handed over before createPrefab, and the source bundle is
            // then unloaded.
            this.m_Loader.createGameObjectUIHexIcon(ab_hex.Object);
            ab_hex.Unload(false);

            // Runs after the order-item and hex-icon templates have been handed to the loader.
            this.m_Loader.createPrefab(this);

            // 1ターンMore
            ab.LoadAssetAsync("UIOnemore");
            while (ab.IsLoadingAssets) {
                yield return null;
            }
            // Built and shown with zero duration in every mode. In solo its root is later set to
            // this.Object.
            this.m_Onemore = new cPrefabControllerBattleUIOnemore(this.ParentScene);
            rm.InstantiatePrefabUI(ab.GetObjectFromName("UIOnemore"), this.m_Onemore, eLayer.UI, string.Empty);
            this.m_Onemore.Show(0.0f);

            // Multiplayer only: the enemy target marker, plus two copies of the next-turn panel.
            if (is_multi) {
                // 忍法ターゲット(持久型)
                if (is_multi) {
                    ab.LoadAssetAsync("UIEnemyStatusTarget");
                    while (ab.IsLoadingAssets) {
                        yield return null;
                    }
                    this.m_EnemyStatusTarget = new cPrefabControllerBattleUIEnemyStatusTarget(this.ParentScene);
                    rm.InstantiatePrefabUI(ab.GetObjectFromName("UIEnemyStatusTarget"), this.m_EnemyStatusTarget, eLayer.UI, string.Empty);
                }

                cAssetBundle ab_multi = rm.Load("UI/Battle/UIMainMultiNext", false);
                while (ab_multi.IsLoading) {
                    yield return null;
                }
                // Starts hidden. showMultiNext links it to the command menu and shows it.
                this.m_MultiNext = new cPrefabControllerBattleUIMainMultiNext(this.ParentScene);
                rm.InstantiatePrefabUI(ab_multi.Object, this.m_MultiNext, eLayer.UI, string.Empty);
                this.m_MultiNext.Hide(0.0f);

                // 待機用の人.
                this.m_MultiStandby = new cPrefabControllerBattleUIMainMultiNext(this.ParentScene);
                // The same prefab is instantiated a second time and switched to its standby look.
                // SetKunoichiCommandMulti hands this copy to the command menu.
                rm.InstantiatePrefabUI(ab_multi.Object, this.m_MultiStandby, eLayer.UI, string.Empty);
                this.m_MultiStandby.changeToStandby();
                this.m_MultiStandby.Hide(0.0f);
                ab_multi.Unload(false);
            }

			// The PVP start effect comes from the PVP loader. ShowBattleStart shows it in place of
			// UIStart.
			if (this.m_isPvp) {
				this.m_UIStart_Pvp =this.m_PvpLoader.UIStart;
			}

            // Every later step that parents to this.Object runs after this attach.
            rm.AttachPrefabUI(this.m_Loader.getGameObjectUIMain(), this, eLayer.UI);
            // The filter loads by itself. Create waits until IsLoading is false before continuing.
            this.uiFilter = new cPrefabControllerBattleUIFilter();
            while (this.uiFilter.IsLoading) {
                yield return null;
            }

			// 時忍スキルのカットイン.
			ab.LoadAssetAsync(cPrefabControllerBattleUIMain.PreOugiCutInName);
			while (ab.IsLoadingAssets) {
				yield return null;
			}
			// Instantiated from the bundle, kept under this object, and left inactive as a
			// template for PreloadSamuraiSpecialCutIn and PreloadAllAttackCutIn.
			this.m_SpecialInstructionCutInSrc = UnityEngine.Object.Instantiate(ab.GetObjectFromName(cPrefabControllerBattleUIMain.PreOugiCutInName)) as GameObject;
            CSTransform.SetParentNoChangeLocalTransform(this.m_SpecialInstructionCutInSrc, this.Object, true);
            this.m_SpecialInstructionCutInSrc.SetActive(false);

			ab.LoadAssetAsync(AllAttackCutInFadeName);
			while (ab.IsLoadingAssets) {
				yield return null;
			}
			// Template for the fade that ends both the special and the all-attack cut-ins.
			this.m_AllAttackCutInFadeSrc = UnityEngine.Object.Instantiate(ab.GetObjectFromName(AllAttackCutInFadeName)) as GameObject;
            CSTransform.SetParentNoChangeLocalTransform(this.m_AllAttackCutInFadeSrc, this.Object, true);
            this.m_AllAttackCutInFadeSrc.SetActive(false);
			
			ab.LoadAssetAsync(TechniqueCutInName);
			while (ab.IsLoadingAssets) {
				yield return null;
			}
			// Template for the technique cut-in that only the special cut-in uses.
			this.m_TechniqueCutInSrc = UnityEngine.Object.Instantiate(ab.GetObjectFromName(TechniqueCutInName)) as GameObject;
            CSTransform.SetParentNoChangeLocalTransform(this.m_TechniqueCutInSrc, this.Object, true);
			this.m_TechniqueCutInSrc.SetActive(false);
            
            lc.TimeLog("ui main");

            // パーティクル.
            ab.LoadAssetAsync("Battle001");
            while (ab.IsLoadingAssets) {
                yield return null;
            }
            // The particle settings are initialized on the resource loader's coroutine runner
            // before the directory bundle is unloaded.
            this.m_UIParticles = ab.GetObjectFromName("Battle001") as cSoCommonSettings;
            yield return cResourceManager.GetLoader().StartCoroutine(this.m_UIParticles.Initialize());

            // パーティクルはマネージャで読み込んだままにするので、バンドルはアンロードしておく.
            ab.Unload(false);
            lc.TimeLog("ui particle");

            // The effect factory gets the damage display and the loader before any root objects
            // are assigned below.
            this.m_BattleEffectFactory.Damage = this.UIDamage;
            this.m_BattleEffectFactory.Loader = this.m_Loader;

            // タッチパネル.
            this.TouchFullscreen.Show(0.0f);
            // The full-screen touch panel is shown once so it exists, then disabled right away,
            // with its pressed state cleared.
            this.SetEnabledTouchFullscreen(false);

            // 数字.
            this.Number.setRootObject(this.Object);

            // ダメージ.
            this.UIDamage.setRootObject(this.Object);
            // Damage numbers are drawn through the shared Number cache.
            this.UIDamage.NumberObject = this.Number;

            this.m_BattleEffectFactory.SetRootObject(this.Object);
            this.TouchFullscreen.setRootObject(this.Object);

            // PVPの場合
            if (is_pvp) {
				// PVPの場合
				if (this.m_isPvp) {
					// m_isPvp was set from is_pvp at the start, so this inner check is always true
					// inside this branch.
					yield return cGameManager.StartCoroutine(
						this.UIPvp.Create(eLayer.UI_Over)
					);
					this.UIPvp.StartPreload();
				}
                // 相手のプレイヤー画像のためにやっておく
                this.UIPvp.setRootObject(this.Object);
                // The PVP start effect is parented to this.Object, the same way the other PVP
                // pieces are.
                this.m_UIStart_Pvp.setRootObject(this.Object);
            }
            // レイド用.
            else {
                // 敵スキル発動の表示.
                this.EnemySkillActivate.Hide(0.0f);
                // 敵ステータス.
                for (int i = 0 ; i < Constants.TEAM_MAX ; i++) {
                    // Enemy status frames, target buttons and panels are parented to this.Object.
                    // This branch runs for solo and multiplayer.
                    this.EnemyStatus[i].setRootObject(this.Object);
                }
                
                // 味方アイテム.
                for (int i = 0 ; i < Constants.TEAM_MAX ; i++) {
                    // Player order items go under the team-order root and take the local position
                    // of the matching order slot, so their placement follows the prefab layout.
                    this.SamuraiItem[i].setRootObject(this.TeamOrder.Root);

                    // Itemに設置した座標を反映するように変更
                    var _transform = this.TeamOrder.GetOrderPosition(i).transform;
                    this.SamuraiItem[i].SetPosition(_transform.localPosition);
                }

                // 忍カーソル.
                this.OrderCursor.SetSafeActive(false);
                // The cursor starts on slot 0. It is switched off around the reparent and then
                // switched back on.
                this.OrderCursor.setRootObject(this.SamuraiItem[0].Object);
                this.OrderCursor.SetSafeActive(true);

                // ターゲット.
                for (int i = 0 ; i < Constants.TEAM_MAX ; i++) {
                    this.UITargetOne[i].setRootObject(this.Object);
                }
                this.UIStart.setRootObject(this.Object);
                this.EnemySkillActivate.setRootObject(this.Object);
                this.ControlPanel.setRootObject(this.Object);
                this.CommandInfo.setRootObject(this.Object);
                this.WaveAnnounce.setRootObject(this.Object);
                this.Command3.setRootObject(this.Object);
                this.TargetAllEnemy.setRootObject(this.Object);

                // The order menu is built from the solo loader and the enemy frames before it gets
                // its root.
                this.OrderMenu.Create(this.m_SoloLoader, this.EnemyStatus);
                this.OrderMenu.setRootObject(this.Object);

                // Only solo gets the kunoichi in the command menu and sets roots for the reserve
                // and one-more displays. In multiplayer those two keep their default parent.
                if (!is_multi) {
                    this.Command3.setKunoichi(this.ParamManager.Player.Kunoichi);
                    this.Command3.KunoichiMode = false;

                    this.m_Reserve.setRootObject(this.TeamOrder.GetReservePosition());
                    this.m_Onemore.setRootObject(this.Object);
                }
            }

            if (is_multi) {
                // Runs after the enemy frames have their roots, because it attaches the marker to
                // EnemyStatus[m_TargetEnemyIndex].
                this.changeMultiplayMode();
                
                // The chat manager exists only in multiplayer. Create waits for its SetUp to
                // finish.
                this.m_ChatManager = new Common.cChatManager();
                yield return cGameManager.StartCoroutine(this.m_ChatManager.SetUp(this.ParentScene, true));
            }

            // The binder is released only after every asset has been pulled from the directory
            // bundle. The loader's leftover preset objects are cleared afterwards.
            binder.Release();
            binder = null;

            // ロードが完全に終わったので、UIPresetから使われたオブジェクトは削除しておく
            this.m_Loader.clearObject();

            lc.TimeLog("ui create end");
		}

        /// <summary>
        /// フィールド
        /// </summary>
        public cMbFieldSettings Field {
            // Must be set before SamuraiSpecialCutInBack, which hides this field object, and
            // before SamuraiSpecialCutIn, which shows it again.
            set { this.m_Field = value; }
        }
        private cMbFieldSettings m_Field;

        /// <summary>
        /// 時忍演出用の背景が待っているか
        /// </summary>
        public bool waitSamuraiSpecialCutInBack {
            // True from the start of SamuraiSpecialCutInBack until its background has started
            // playing, so callers can wait before starting SamuraiSpecialCutIn.
            get { return this.m_waitSamuraiSpecialCutInBack; }
        }
        private bool m_waitSamuraiSpecialCutInBack = false;

        /// <summary>
        /// 3Dの描画を監視しているビューポート
        /// </summary>
        public Samurai.ThreeD.cMbBattlePoint BattlePoint {
            // Must be set before any WorldToScreen or particle-placement call, since those read
            // its active camera.
            get { return this.m_BattlePoint; }
            set { this.m_BattlePoint = value; }
        }
        private Samurai.ThreeD.cMbBattlePoint m_BattlePoint;

        /// <summary>
        /// Projects a world point through the battle camera, then maps it to a 1136 by 640 space
        /// centred on the screen. For example, a point at the screen centre becomes x=0, y=0, and
        /// one at the right edge becomes x=568. z stays the camera depth, which Damage uses to
        /// scale its numbers.
        /// </summary>
        public Vector3 WorldToScreen(Vector3 pos) {
            //カメラ設定
            Camera cam2d = this.BattlePoint.ActiveCamera.camera;
            
			// ワールド座標をスクリーン座標に変換.
			Vector3 screenPos = cam2d.WorldToScreenPoint(pos);
			
			// NGUIのワールド座標に変換.
			screenPos.x = 1136.0f * ((screenPos.x / Screen.width) - 0.5f);
			// On a 1280 by 720 screen, pixel y=540 gives 640 × (0.75 − 0.5) = 160.
			screenPos.y = 640.0f * ((screenPos.y / Screen.height) - 0.5f);

            return screenPos;
        }

        /// <summary>
        /// Returns raw screen pixels plus depth, without the centred remapping that WorldToScreen
        /// applies.
        /// </summary>
        public Vector3 WorldToScreen2(Vector3 pos) {
            //カメラ設定
            Camera cam2d = this.BattlePoint.ActiveCamera.camera;
			
			// スクリーン座標に変換.
			Vector3 screenPos = cam2d.WorldToScreenPoint(pos);
            
            return screenPos;
        }

        /// <summary>
        /// Puts the command menu into the given samurai's command set.
        /// </summary>
        public void SetActionCommand(cSamurai samurai) {
            this.Command3.SetActionCommand(samurai);
        }

        /// <summary>
        /// The kunoichi's commands are active only while the deck leader is alive. escape is passed
        /// through unchanged.
        /// </summary>
        public void SetActionCommand(cKunoichi kunoichi, bool escape) {
            cSamurai _leader = this.ParamManager.Player.Deck.getLeaderSamurai();
            bool _active = _leader.IsDead == false;
            this.Command3.SetKunoichiCommand(kunoichi, escape, _active);
        }
        
        /// <summary>
        /// Same as SetActionCommand(kunoichi, escape).
        /// </summary>
        public void SetKunoichiCommand(cKunoichi kunoichi, bool escape) {
            this.SetActionCommand(kunoichi, escape);
        }

        /// <summary>
        /// Always passes true for the kunoichi flag, and links the standby copy built in Create so
        /// the menu can show it.
        /// </summary>
        public void SetKunoichiCommandMulti(cKunoichi kunoichi, bool isReset = true) {
            this.Command3.SetActionCommandMulti(kunoichi, true, isReset);
            this.Command3.setMultiStandbyObject(this.m_MultiStandby);
        }

        /// <summary>
        /// Returns the command currently chosen in the command menu.
        /// </summary>
        public cCommandActionData GetActionCommand(cSamurai samurai) {
            return this.Command3.GetActionCommand();
        }

        public cCommandActionData GetActionCommandDirect() {
            return this.Command3.GetActionCommand();
        }

        /// <summary>
        /// Index selected in the command menu. SetCommand3SelectedIndex sets it.
        /// </summary>
        public int GetSelectedIndex() {
            return this.Command3.GetSelectedIndex();
        }

        public void SetCommand3SelectedIndex(int index) {
            this.Command3.SetSelectedIndex(index);
        }

        public int GetSamuraiIndexDirect() {
            return this.Command3.GetSamuraiIndexDirect();
        }

        public bool isEnableActionCommandDirect() {
            return this.Command3.isEnableActionCommandDirect();
        }

        public cKunoichiCommandData GetKunoichiCommand() {
            return this.Command3.GetKunoichiCommand();
        }

        public bool GetKunoichiCommandEnable() {
            return this.Command3.isEnableActionCommandDirect();
        }

        /// <summary>
        /// True only when the command check passes and some command button has been pressed in the
        /// same frame.
        /// </summary>
        public bool GetCommandCenterPressed() {
            return (this.GetKunoichiCommandEnable() && this.Command3.GetAnyCommandPressed());
        }

		/// <summary>
        /// 指定した敵フレームを取得.
        /// </summary>
        /// <param name="index">Index.</param>
        public cPrefabControllerBattleUIEnemyStatus GetEnemyStatus(int index) {
          	// Returns null in PVP, where there is no solo loader, and for any index outside 0 to
          	// TEAM_MAX−1.
          	if(this.m_SoloLoader == null){
          	    return null;
          	}

            if (0 <= index && index < Constants.TEAM_MAX) {
                return this.EnemyStatus[index];
            }
            return null;
        }

        /// <summary>
        /// Reads from the control panel, which exists only with the solo loader.
        /// </summary>
        public bool AutoButtonPress {
            get { return this.ControlPanel.isAutoButtonPressed(); }
        }

        public bool isAutoMode {
            get { return this.ControlPanel.isAutoMode; }
        }

        public bool isCommandMode {
            get { return this.ControlPanel.isCommand; }
        }

        /// <summary>
        /// Enables or disables the menu and turn buttons together. ShowButtons does the same.
        /// </summary>
        public void ShowAutoButton(bool flag) {
            this.ControlPanel.EnableMenuButton(flag);
			this.ControlPanel.EnableTurnButton( flag );
        }
        /// <summary>
        /// Changes only the auto-mode button, not the menu or turn buttons.
        /// </summary>
        public void ShowAutoButtonOnly(bool flag) {
            this.ControlPanel.EnableAutoModeButton(flag);
        }

        /// <summary>
        /// Shows or hides the whole control panel at once, with no tween time.
        /// </summary>
        public void ShowControlPanel(bool flag) {
            if (flag) {
                this.ControlPanel.Show(0.0f);
            } else {
                this.ControlPanel.Hide(0.0f);
            }
        }

        public void ShowButtons(bool flag) {
            this.ControlPanel.EnableMenuButton(flag);
			this.ControlPanel.EnableTurnButton( flag );
        }

        public bool MenuButtonPress {
            get { return this.ControlPanel.isMenuButtonPressed(); }
        }

		public bool TurnButtonPress {
			get { return this.ControlPanel.isTurnButtonPressed(); }
		}

        public bool FFButtonPress {
            get { return this.ControlPanel.isFFButtonPressed(); }
        }

        public bool ChangeButtonPress {
            get { return this.Command3.isSwitchButtonPressed(); }
        }

        /// <summary>
        /// Line messages go through the generic UI taken from the parent scene.
        /// </summary>
        public void ShowMessage(string text) {
            this.m_Generic.ShowLineMessage(text);
        }

        public void HideMessage() {
            this.m_Generic.HideLineMessage();
        }

        /// <summary>
        /// Keeps calling ShowCommonDialog until the generic UI accepts the request, which covers
        /// the case where another dialog is still open, and then waits until the dialog closes.
        /// </summary>
        public IEnumerator ShowCommonDialog(string title, string text, int lines = 1) {
            while (this.m_Generic.ShowCommonDialog(title, text, lines, false) == false) {
                yield return null;
            }
            while (this.m_Generic.IsShowDialog) {
                yield return null;
            }
        }

        /// <summary>
        /// Works like ShowCommonDialog, but passes SetYesNoFlag as the answer callback. Call
        /// CheckYesNoFlag after this coroutine ends to read the choice.
        /// </summary>
        public IEnumerator ShowYesNoDialog(string title, string text, int lines = 1) {
            while (this.m_Generic.ShowYesNoDialog(title, text, this.SetYesNoFlag, lines) == false) {
                yield return null;
            }
            while (this.m_Generic.IsShowDialog) {
                yield return null;
            }
        }

        /// <summary>
        /// Reports no dialog when the generic UI is missing.
        /// </summary>
        public bool IsShowDialog() {
            if (this.m_Generic == null) {
                return false;
            }

            return this.m_Generic.IsShowDialog;
        }

        /// <summary>
        /// Asks the generic UI to close the yes/no dialog, then waits until it is gone. Does
        /// nothing when there is no generic UI.
        /// </summary>
        public IEnumerator CloseDialog() {
            if (this.m_Generic == null) {
                yield break;
            }

            this.m_Generic.CloseYesNoDialog();
            while (this.m_Generic.IsShowDialog) {
                yield return null;
            }
        }

        /// <summary>
        /// Callback for the yes/no dialog. The value stays until the next answer arrives. Only
        /// Awake resets it, to false.
        /// </summary>
        public void SetYesNoFlag(bool flag) {
            this.m_YesNoFlag = flag;
        }

        public bool CheckYesNoFlag() {
            return this.m_YesNoFlag;
        }

        // One用のオブジェクト.

        public void TargetOne(int index, GameObject node, GameObject mark, bool enemy, bool weak) {
            // Indexes outside 0 to TEAM_MAX−1 are ignored. The marker is bound to the node and
            // mark, given its enemy and weak flags, moved into place and shown. Its sprite is lit
            // only when this slot is the current TargetIndex.
            if (0 <= index && index < Constants.TEAM_MAX) {
                cPrefabControllerBattleUITargetOne target_one = this.UITargetOne[index];
                target_one.Target = node;
                target_one.Marker = mark;
                target_one.SetEnemy(enemy);
                target_one.SetWeak(weak);
                target_one.UpdatePosition();
                target_one.Show(0.0f);

                // 選択中だったら、Spriteを有効にする
                target_one.enableSprite = (index == this.TargetIndex);
            }
        }

        // 選ばれているIndexを取得.
        public int GetTargetOne() {
            // Returns the first shown target button that is pressed, or −1 when none is pressed.
            for (int i = 0 ; i < Constants.TEAM_MAX ; i++) {
                if (this.UITargetOne[i].IsShow && this.UITargetOne[i].Press) {
                    return i;
                }
            }
            return -1;
        }

        // Spriteアクティブ情報を更新する
        public void UpdateTargetOne() {
            // 選ばれているIndexを調べる
            int _presserIdx = -1;
            int _idx1 = -1;
            int _enableIdx = -1;
            // One pass finds the first pressed visible marker (and stops there), the lowest
            // visible slot, and a lit visible slot. The lit slot is only recorded for slots before
            // the first pressed one.
            for (int i = 0 ; i < Constants.TEAM_MAX ; i++) {
                if(this.UITargetOne[i].IsShow){
                
                    if(this.UITargetOne[i].Press){
                        _presserIdx = i;
                        break;
                    }else if(_idx1 == -1){
                        _idx1 = i;
                    }

                    if( this.UITargetOne[i].enableSprite ){
                        _enableIdx = i;
                    }
                }
            }

            // Example: slots 1 and 3 are visible, none is pressed and none is lit. Then slot 1
            // gets lit and becomes TargetIndex. If slot 3 is pressed, only slot 3 ends up lit, and
            // TargetIndex is left unchanged.
            if(_presserIdx == -1)
            {
                // 誰も押されていなかったので、
                // 最小IdのターゲットにSpriteを合わせる
                if( _idx1 != -1 && _enableIdx == -1 ){
                    this.UITargetOne[_idx1].enableSprite = true;
                    m_TargetIndex = _idx1;
                }
            }else{
                //選ばれているIndexにのみSpriteを有効にする
                for (int targetIdx = 0 ; targetIdx < Constants.TEAM_MAX ; targetIdx++) {
                    this.UITargetOne[targetIdx].enableSprite = (targetIdx == _presserIdx );
                }
            }
        }

        //--------------------------------------------------------------------
        // ターゲットインクリメント・デクリメント処理

        private int TransTarget2OneIndex(int targetIndex)
        {
            // On the player side the target index and the stepping order are the same. On the
            // enemy side the stepping order visits targets 3, 1, 0, 2, 4.
            if (isTargetEnemySide == false) {
                return targetIndex;
            }

            // [0,1,2,3,4] ⇔ [3,1,0,2,4]
            int[] inversed = { 3, 1, 0, 2, 4 };

            // Reverse lookup: target 2 is at position 3 of the order, so 3 is returned. A value
            // missing from the table is returned unchanged.
            for (int i = 0; i < inversed.Length; ++i)
            {
                if (inversed[i] == targetIndex) {
                    return i;
                }
            }
            return targetIndex;
        }

        private int TransOneIndex2Target(int oneIndex)
        {
            if (isTargetEnemySide == false) {
                return oneIndex;
            }

            // [0,1,2,3,4] ⇔ [3,1,0,2,4]
            int[] inversed = { 3, 1, 0, 2, 4 };

            // Position 0 maps to target 3 and position 4 to target 4. oneIndex must be 0 to 4
            // here, or the array access throws.
            return inversed[oneIndex];
        }
        // ターゲットインデックスをインクリメントする
        public void IncTargetIndex()
        {
            // Example on the enemy side: TargetIndex 1 sits at position 1. Stepping forward tries
            // target 0 and then target 2, and stops at the first shown one. When no later target
            // is shown, nothing changes.
            int oneIndex = TransTarget2OneIndex(m_TargetIndex);

            // The loop stops at TEAM_MAX, so the last position never wraps around to the first.
            for (int i = oneIndex + 1; i < Constants.TEAM_MAX; ++i)
            {
                int targetIndex = TransOneIndex2Target(i);

                // 生存しているターゲットを見つけた時点で候補・処理中断
                if (this.UITargetOne[targetIndex].IsShow)
                {
                    // The old slot's sprite is switched off before the new one is lit, so only one
                    // stays lit.
                    this.UITargetOne[m_TargetIndex].enableSprite = false;
                    this.UITargetOne[targetIndex].enableSprite = true;

                    m_TargetIndex = targetIndex;
                    break;
                }
            }
        }

        // ターゲットインデックスをデクリメントする
        public void DecTargetIndex()
        {
            // Mirrors IncTargetIndex but steps backward. Example on the enemy side: from target 2,
            // at position 3, it tries target 0 and then targets 1 and 3, stopping at the first
            // shown one. From position 0 nothing changes.
            int oneIndex = TransTarget2OneIndex(m_TargetIndex);

            for (int i = oneIndex - 1; i >= 0; --i)
            {
                int targetIndex = TransOneIndex2Target(i);
                
                // 生存しているターゲットを見つけた時点で候補・処理中断
                if (this.UITargetOne[targetIndex].IsShow)
                {
                    this.UITargetOne[m_TargetIndex].enableSprite = false;
                    this.UITargetOne[targetIndex].enableSprite = true;

                    m_TargetIndex = targetIndex;
                    break;
                }
            }
        }

        /// <summary>
        /// Shows every player target mark when enemy is false, or every enemy mark when it is true,
        /// and hides the other side. Actors or marks that are null are skipped. x and y do not
        /// affect the result.
        /// </summary>
        public void TargetAll(int x, int y, bool enemy, cBattleDemo battleDemo) {
            this.m_isShowTargetAll = true;

            foreach (cMbActorControllerCommonSamurai samurai in battleDemo.Samurai) {
                if (samurai == null) {
                    continue;
                }

                GameObject targetMark = samurai.getTargetMark();
                if (targetMark == null) {
                    continue;
                }

                CSTransform.SetSafeActive(targetMark, !enemy);
            }

            foreach (cMbActorControllerCommonEnemy enemys in battleDemo.Enemy) {
                if (enemys == null) {
                    continue;
                }

                GameObject targetMark = enemys.getTargetMark();
                if (targetMark == null) {
                    continue;
                }
                
                CSTransform.SetSafeActive(targetMark, enemy);
            }
        }

        /// <summary>
        /// Sets each actor's mark from the matching array entry. Both arrays must hold at least
        /// TEAM_MAX entries, since they are indexed up to TEAM_MAX−1.
        /// </summary>
        public void TargetAll(cBattleDemo battleDemo, bool[] activeTargetSamurai, bool[] activeTargetEnemy) {
            this.m_isShowTargetAll = true;

            for(int i=0; i<Constants.TEAM_MAX; i++){
                cMbActorControllerCommonSamurai samurai = battleDemo.Samurai[i];
                if (samurai == null) {
                    continue;
                }

                GameObject targetMark = samurai.getTargetMark();
                if (targetMark == null) {
                    continue;
                }

                CSTransform.SetSafeActive(targetMark, activeTargetSamurai[i]);
            }
            
            for(int i=0; i<Constants.TEAM_MAX; i++){
                cMbActorControllerCommonEnemy enemy = battleDemo.Enemy[i];
                if (enemy == null) {
                    continue;
                }
                
                GameObject targetMark = enemy.getTargetMark();
                if (targetMark == null) {
                    continue;
                }
                
                CSTransform.SetSafeActive(targetMark, activeTargetEnemy[i]);
            }
        }

        /// <summary>
        /// Shows the enemy all-target panel, hides the player one, and resets both buttons so a
        /// press left over from earlier does not count.
        /// </summary>
        public void showTargetAllEnemy()
        {
            m_isShowTargetAll = true;

            TargetAllEnemy.Show(0.0f);
            TeamOrder.hideTargetAll();
			
            TargetAllEnemy.ResetButtonStatus();
            TeamOrder.ResetTargetAllButtonStatus();
        }
        /// <summary>
        /// The reverse of showTargetAllEnemy: the player team's all-target button is shown and the
        /// enemy panel is hidden.
        /// </summary>
        public void showTargetAllPlayer()
        {
            m_isShowTargetAll = true;

            TargetAllEnemy.Hide(0.0f);
            TeamOrder.showTargetAll();
			
            TargetAllEnemy.ResetButtonStatus();
            TeamOrder.ResetTargetAllButtonStatus();
        }
        /// <summary>
        /// Hides both all-target controls and clears m_isShowTargetAll, so GetTargetAll returns
        /// false until one is shown again.
        /// </summary>
        public void hideTargetAll()
        {
            m_isShowTargetAll = false;

            TargetAllEnemy.Hide(0.0f);
            TeamOrder.hideTargetAll();

            TargetAllEnemy.ResetButtonStatus();
            TeamOrder.ResetTargetAllButtonStatus();
        }

        /// <summary>
        /// A press counts only while an all-target view is marked as shown. Either the team-order
        /// button or the enemy panel counts.
        /// </summary>
        public bool GetTargetAll()
        {
            if (!m_isShowTargetAll)
            {
                return false;
            }

            return (TeamOrder.isTargetAllPressed() ||
                    TargetAllEnemy.isPressed());
        }

        /// <summary>
        /// Hides every single-target marker that is shown. Slots that are null are skipped.
        /// </summary>
        public void disableTarget() {
            for (int j = 0; j < Constants.TEAM_MAX; ++j) {

                if (this.UITargetOne[j] == null) {
                    continue;
                }
                if (this.UITargetOne[j].IsShow) {
                    this.UITargetOne[j].Hide(0.0f);
                }
            }
        }

        /// <summary>
        /// Clears every kind of targeting: single markers, both all-target controls, and the world
        /// target mark on each actor.
        /// </summary>
        public void HideTarget(cBattleDemo battleDemo) {
            this.disableTarget();
			this.TargetAllEnemy.Hide( 0.0f );
            this.TeamOrder.hideTargetAll();
           
            foreach (cMbActorControllerCommonSamurai samurai in battleDemo.Samurai) {
                if (samurai == null) {
                    continue;
                }

                GameObject targetMark = samurai.getTargetMark();
                if (targetMark == null) {
                    continue;
                }

                CSTransform.SetSafeActive(targetMark, false);
            }

            foreach (cMbActorControllerCommonEnemy enemys in battleDemo.Enemy) {
                if (enemys == null) {
                    continue;
                }

                GameObject targetMark = enemys.getTargetMark();
                if (targetMark == null) {
                    continue;
                }

                CSTransform.SetSafeActive(targetMark, false);
            }
        }

        // 敵の距離からダメージ表示スケールを求める
        public float getDamageScale(float d) {
            // The scale is 10.8 divided by depth, clamped to 0.6 to 1.0. Examples: depth 10.8
            // gives 1.0, depth 18 gives 0.6, and depth 5 gives 2.16, which is clamped to 1.0. A
            // depth of 0 keeps 1.0 and avoids dividing by zero.
            float scale = 1.0f;
            if (d != 0) {
                scale = Mathf.Clamp(1.0f / d * 10.8f, 0.6f, 1.0f);
            }
            return scale;
        }

        public void Damage(GameObject node, eDamageType type, int damage = 0) {
            // A null node falls back to the origin. The position is then passed through
            // FixScreenPosition before use.
            Vector3 pos = node != null ? this.WorldToScreen(node.transform.position) : Vector3.zero;
            pos = cBattleUIUtility.FixScreenPosition(pos);

            // pos.z still holds the camera depth from WorldToScreen, so nearer targets get larger
            // numbers.
            this.UIDamage.Play(pos.x, pos.y, type, damage, 0.0f, this.getDamageScale(pos.z));
        }
        
        // カスタムエフェクト.
        public void BattleEffect(GameObject node, cBattleStatus status, string kind, bool isenemy, float delay, int additional_depth) {
            // Places the effect the same way Damage places its numbers, then hands it to the
            // effect factory with the given delay and depth offset.
            Vector3 pos = node != null ? this.WorldToScreen(node.transform.position) : Vector3.zero;
            pos = cBattleUIUtility.FixScreenPosition(pos);
            this.m_BattleEffectFactory.Create(pos.x, pos.y, status, kind, isenemy, delay, additional_depth);
        }
        
        // 一撃死表示エフェクト.
        public void BattleEffectInstantDeath(GameObject node) {
            // Same placement rule as Damage, for the instant-death effect.
            Vector3 pos = node != null ? this.WorldToScreen(node.transform.position) : Vector3.zero;
            pos = cBattleUIUtility.FixScreenPosition(pos);
            this.m_BattleEffectFactory.CreateInstantDeath(pos.x, pos.y);
        }

        /// <summary>
        /// Builds the finish screen ahead of time so Finish(win) can skip its own creation step.
        /// </summary>
        public IEnumerator Finish_PreCreate(bool win) {
            this.m_Finish = new cPrefabControllerBattleUIFinish(this.ParentScene, win);
            yield return cGameManager.StartCoroutine(this.m_Finish.Create());
            while (this.m_Finish.IsInitialize == false) {
                yield return null;
            }
        }
        /// <summary>
        /// Shows the finish screen and waits until it is pressed. When Finish_PreCreate was not
        /// called, the screen is created here, which adds loading time.
        /// </summary>
        public IEnumerator Finish(bool win) {
            // チーム一覧を隠す.
            if (win == false) {
                // On a loss the team order is hidden before the finish screen appears.
                this.TeamOrder.Hide(0.0f);
            }

            // The win flag from Finish_PreCreate is kept when the screen already exists. The win
            // passed here only chooses the sounds and the particle.
            if (this.m_Finish == null) {
                this.m_Finish = new cPrefabControllerBattleUIFinish(this.ParentScene, win);
                yield return cGameManager.StartCoroutine(this.m_Finish.Create());
                while (this.m_Finish.IsInitialize == false) {
                    yield return null;
                }
            }

            if (win) {
                // ファンファーレ.
                this.ParentScene.SoundManager.PlaySE("JIN_0015");
            } else {
                this.ParentScene.SoundManager.PlaySE("PermanentlySE", "dim_bgm_on");
                this.ParentScene.SoundManager.PlaySE("JIN_0016");
            }

            // 文字が出たタイミングでパーティクル(NGUIのポジションと揃える).
            if (win) {
                // The win particle is placed at the finish screen's particle point with z forced
                // to 0, in NGUI coordinates.
                Vector3 pos = this.m_Finish.ParticlePosition;
                pos.z = 0.0f; // 念のため.
                this.CreateUIParticleFromNGUI("UE_Win", pos);
            }

            this.m_Finish.Show(0.0f);
            // Returns only after the player presses the finish screen. ReleaseFinishResource then
            // destroys it.
            while (this.m_Finish.Press == false) {
                yield return null;
            }
        }

        /// <summary>
        /// ゲームオーバー演出の準備を行います.
        /// </summary>
        public IEnumerator PreloadGameOver() {
            // Does nothing if the game-over screen already exists, so calling it more than once is
            // allowed.
            if (this.m_GameOver != null) {
                yield break;
            }

            this.m_GameOver = new Field.cPrefabControllerFieldUIQuestFailure(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_GameOver.create());
            while (this.m_GameOver.IsInitialize == false) {
                yield return null;
            }
        }

        /// <summary>
        /// ゲームオーバー演出を行い、Finishedが true になるまで返ってきません.
        /// </summary>
        public IEnumerator ShowGameOver() {
            // Loads the screen on demand if it was not preloaded, then waits for initialization.
            if (this.m_GameOver == null) {
                yield return cGameManager.StartCoroutine(this.PreloadGameOver());
            }

            while (this.m_GameOver.IsInitialize == false) {
                yield return null;
            }
            this.m_GameOver.Show(0.0f);

            Animation anim = this.m_GameOver.Object.GetComponent<Animation>();
            // The animation is stopped before it is played, so it always starts from the
            // beginning.
            anim.Stop();
            anim.Play("UIQuestFailure_battle");
            
			// The jingle is kept with AutoDestroy off, so ReleaseFinishResource can fade it out
			// later.
			this.m_Jingle = this.ParentScene.SoundManager.PlaySE( "JIN_0027" );
            if ( this.m_Jingle != null )
            {
                this.m_Jingle.AutoDestroy = false;
            }
            this.ParentScene.SoundManager.PlaySE( "PermanentlySE", "dim_bgm_off" );
            
            // Returns once the game-over screen reports that it has finished.
            while (this.m_GameOver.Finished == false) {
                yield return null;
            }
        }

        /// <summary>
        /// ゲームオーバーリソースを解放します.
        /// </summary>
        public void ReleaseGameOverResource() {
            // DestroyReserved is used instead of Destroy. OnDestroy also calls this method.
            if (this.m_GameOver == null) {
                return;
            }
            this.m_GameOver.DestroyReserved(true);
            this.m_GameOver = null;
        }

        //ゲームオーバーのジングルをとっておく
        private cMbCriAtomSource m_Jingle = null;

        /// <summary>
        /// Removes the finish screen. The jingle kept by ShowGameOver is faded and handed back to
        /// auto-destroy here, inside the same check on m_Finish.
        /// </summary>
        public void ReleaseFinishResource() {
            // 戦闘終了演出を消す.
            if (this.m_Finish != null) {

                if ( this.m_Jingle != null )
                {
                    if ( this.m_Jingle.IsPlaying )
                    {
                        this.m_Jingle.StopFade();
                    }
                    // With AutoDestroy back on, the sound source cleans itself up once it stops.
                    this.m_Jingle.AutoDestroy = true;
                    this.m_Jingle = null;
                }
                
                this.m_Finish.Hide(0.0f);
                this.m_Finish.Destroy(true);
                this.m_Finish = null;
            }
        }
      
        // 演出に使われているパーティクルリソースを解放する.
        public void ReleaseParticleResource() {
            // After this call the CreateUIParticle methods have no settings to work with.
            if (this.m_UIParticles != null) {
                this.m_UIParticles.Uninitialize();
                this.m_UIParticles = null;
            }
        }

        /// <summary>
        /// Removes the finish screen, fades the screen to black over 0.3 seconds, waits for the
        /// fade, then puts the default fade settings back.
        /// </summary>
        public IEnumerator Finish() {
            // 戦闘終了演出を消す.
            this.ReleaseFinishResource();
            
            // 画面を暗くして消す.
            this.GenericUI.SetFadeProperty(new Color(0, 0, 0, 0), Color.black, 0.3f);
            // The duration argument is 0 here, so the 0.3 seconds set just above sets the length
            // of the fade.
            this.GenericUI.FadeOut(0.0f);
            while (this.GenericUI.IsFadePlaying) {
                yield return null;
            }
            this.GenericUI.SetFadeDefaultProperty();
        }

        /// <summary>
        /// Resetting the stored number to 0 lets a later Turn(1) go through. The control panel and
        /// order menu are set to turn 1 directly.
        /// </summary>
        public void InitTurn() {
            this.m_TurnNumber = 0;
			
            if (this.m_SoloLoader != null && this.m_SoloLoader.ControlPanel != null) {
                this.m_SoloLoader.ControlPanel.SetTurn(1);
            }

            // ターン表示用メニューを初期化.
            if (this.OrderMenu != null) {
                this.OrderMenu.SetTurn(1);
            }
        }

        /// <summary>
        /// Repeating a number does nothing. From turn 2 on, each new number also plays the turn
        /// effect, a sound and, when kunoichi is true, a voice line.
        /// </summary>
        public void Turn(int number, bool kunoichi = true) {
            if (this.m_TurnNumber == number) {
                return;
            }

            this.m_TurnNumber = number;

            // ターン表示用メニューを切り替える.
            if (this.OrderMenu != null) {
                this.OrderMenu.SetTurn(number);
            }

            this.ControlPanel.SetTurn(number);

            // Turn 1 only updates the displays, without the effect, sound or voice.
            if (2 <= number) {
                this.ControlPanel.playTurn();
                this.SoundManager.PlaySE("se164");

                cSceneControllerBattleMain BattleMain = this.ParentScene as cSceneControllerBattleMain;
                if ( BattleMain != null ){
                    // The voice index is the turn, capped at 10, plus 8. Turn 2 gives
                    // "kunoichi_battle_0010", and turns 10 and above give "kunoichi_battle_0018".
                    int turn_num = number < 10 ? number : 10 ;
                    if(kunoichi){
                        string _SE = string.Format("kunoichi_battle_{0:D4}", turn_num + 8);
                        BattleMain.playKunoichiVoice(_SE, eKunoichi.None);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Reads the control panel's TurnCheck result.
        /// </summary>
        public bool TurnCheck {
            get {
                return this.ControlPanel.TurnCheck();
            }
        }

        /// <summary>
        /// Looks up a tutorial only while none is cached, and only when field data exists. Once a
        /// tutorial is found, later calls return true without looking again.
        /// </summary>
        public bool checkTutorialExist(bool isWave, int WaveCount) {
            if (this.m_TutorialID == eFirstTutorial.None) {
                Field.cFieldData data = cGameManager.GetInstance().ParamManager.FieldData;
                if (data != null) {
                    // The lookup uses the field ID, whether this is a wave and the wave count.
                    this.m_TutorialID = GameManager.ParamManager.TutorialTable.checkFirstTutorlaOfBattle(data.ID, isWave, WaveCount);
                }
            }
            return (this.m_TutorialID != eFirstTutorial.None);
        }

        /// <summary>
        /// Runs the cached tutorial once and then clears it, so TutorialCheck reports false
        /// afterwards.
        /// </summary>
        public IEnumerator Tutorial() {
            if (this.m_TutorialID != eFirstTutorial.None) {
                yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this.ParentScene, this.m_TutorialID));
                this.m_TutorialID = eFirstTutorial.None;
            }
        }

        public bool TutorialCheck {
            get {
                return (this.m_TutorialID != eFirstTutorial.None);
            }
        }

        /// <summary>
        /// A self-contained coroutine: it creates the weapon-break popup, shows it, waits for a
        /// press, hides it, waits for the hide to finish, releases its atlas and destroys it. A
        /// null samurai ends it at once.
        /// </summary>
        public static IEnumerator WeaponBreakStatic(cSamurai samurai, aSceneController ParentScene, eLayer layer = eLayer.UI) {
            // いるかどうかの保障ができないので.
            if (samurai == null) {
                yield break;
            }

            // A new controller is created on every call. Nothing is kept in this class.
            cPrefabControllerBattleUIWeaponBreak WeaponBreak = new cPrefabControllerBattleUIWeaponBreak(ParentScene);
            yield return cGameManager.StartCoroutine(WeaponBreak.Create(samurai, layer));
            while (WeaponBreak.IsInitialize == false) {
                yield return null;
            }

            WeaponBreak.Show(0.0f);

            // 演出に直接関わる音声はStaticで鳴らさないと演出中に消えた時に音を制御できないため、static化
            Samurai.Sound.cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen, false);
            
            // 確認して閉じたら.
            while (WeaponBreak.Press == false) {
                yield return null;
            }
            WeaponBreak.Hide(0.0f);

            // 消すのを待つ.
            while (WeaponBreak.IsPlaying) {
                yield return null;
            }

            // 演出で使われているアトラスを解放.
            yield return cGameManager.StartCoroutine(WeaponBreak.ReleaseAtlas());

            // Destroy runs only after the atlas has been released.
            WeaponBreak.Destroy(true);
            WeaponBreak = null;
        }

        // カットインのロードを済ませておく関数
        public IEnumerator PreloadSamuraiCutIn(int index, cSamurai samurai, cSamuraiSkillData data, Transform parentTransform) {

            // The shared cut-in binder is created once, on the first preload, and kept until
            // OnDestroy.
            if (m_cutinBinder == null) {
                this.m_cutinBinder = this.ResourceManager.LoadBinder(
                    "UI/Battle", cPrefabControllerBattleUISkillCutIn.GetLoadAsset()
                );
                // Permanently is set on the binder, which is why OnDestroy releases it explicitly.
                this.m_cutinBinder.Permanently = true;
                while (this.m_cutinBinder.IsLoading) {
                    yield return null;
                }
            }

            // Overwrites whatever controller sat in this slot. index must be 0 to TEAM_MAX−1.
            this.m_CutIn4[index] = new cPrefabControllerBattleUISkillCutIn(this.ParentScene, samurai, data.Name, parentTransform);
            yield return cGameManager.StartCoroutine(this.m_CutIn4[index].Create());
            while (this.m_CutIn4[index].IsInitialize == false) {//コントローラー初期化完了待ち
                yield return null;
            }

            // スキルのアイコン.
            cResourceManager rm = this.ParentScene.ResourceManager;
            // Each preload instantiates a new icon from the prefab loaded in Create.
            this.m_SkillIcon[index] = new cPrefabControllerCommonUISkillIcon(this.ParentScene);
            rm.InstantiatePrefabUI(this.m_UISkillIconBaseObject, this.m_SkillIcon[index], eLayer.UI, string.Empty);
        }

        /// <summary>
        /// Plays the skill cut-in for a slot, preloading it when needed. A per-slot reference count
        /// lets overlapping calls share one controller. Example: two calls for slot 1 raise the
        /// count to 2. When the first finishes the count drops to 1 and the controller stays; the
        /// second brings it to 0 and destroys it.
        /// </summary>
        public IEnumerator SamuraiCutIn(int index, cSamurai samurai, cSamuraiSkillData data, Transform parentTransform) {
            // The count goes up before any yield, so a parallel call sees this one as active.
            this.m_CutIn4Ref[index]++;

            // The preload runs only when the slot is empty, which logs the skill name and then
            // loads.
            if (this.m_CutIn4[index] == null)
            {
                Debug.Log(string.Format("カットインの先読み index={0} data.Name={1}",index,data.Name));
                yield return cGameManager.StartCoroutine(
                    this.PreloadSamuraiCutIn(index, samurai, data, parentTransform));
            }

            // Waits one frame after preloading before the cut-in is set up.
            yield return null;

            // Attaches the icon before it is filled in and the cut-in is shown.
            this.m_CutIn4[index].SetSkillIcon(this.m_SkillIcon[index]);

            // チーム一覧を表示する.
            ShowTeamOrder(true);

            // スキルのアイコン.
            this.m_SkillIcon[index].setIcon(data);
            // Fixed depth so the icon sits above the team order while the cut-in plays.
            this.m_SkillIcon[index].SetDepth(150);
            
            this.m_CutIn4[index].setName(data.Name);
            
            this.m_CutIn4[index].Show(0.0f);
            
            while (this.m_CutIn4[index].IsShow_ == true) {
                yield return null;
            }

            // The controller is destroyed only when no other call for this slot is still waiting
            // on it.
            this.m_CutIn4Ref[index]--;
            if (this.m_CutIn4Ref[index] <= 0) {
                this.m_CutIn4[index].Destroy(true);
                this.m_CutIn4[index] = null;
            }
        }

        // 忍スキルカットイン演出が動いているか
        public bool isShowCutIn4( int index ){

            // False for an empty slot. index must be within the array, or the access throws.
            if (this.m_CutIn4[index] == null) {
                return false;
            }
            return this.m_CutIn4[index].IsShow;
        }

        /// <summary>
        /// True when every cut-in that exists has finished, including when every slot is empty.
        /// </summary>
        private bool checkFinishSamuraiCutIn() {
            for (int index = 0; index < this.m_CutIn4.Length; ++index) {

                if (this.m_CutIn4[index] == null) {
                    continue;
                }
                // Uses IsShow_, the same state SamuraiCutIn waits on.
                if (this.m_CutIn4[index].IsShow_ != false) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates, shows and destroys a command cut-in within one call, with no preload and no
        /// reference count. A second call for the same index replaces the slot.
        /// </summary>
        public IEnumerator SamuraiCommandCutIn(int index, string text, Transform parentTransform) {
            this.m_CutIn5[index] = new cPrefabControllerBattlecommand_CutIn(this.ParentScene, text, parentTransform);
            yield return cGameManager.StartCoroutine(this.m_CutIn5[index].Create());
            
            this.m_CutIn5[index].Show(0.0f);
            
            // The controller is kept in the slot while it is shown, so IsCutIn reports true during
            // that time.
            while (this.m_CutIn5[index].IsShow == true) {
                yield return null;
            }

            this.m_CutIn5[index].Destroy(true);
            this.m_CutIn5[index] = null;
        }

        /// <summary>
        /// Builds the member cut-in for a slot so AddKunoichiCutIn can play it without a loading
        /// delay.
        /// </summary>
        public IEnumerator PreloadAddKunoichiCutIn(int index, cKunoichi kunoichi, Transform parentTransform) {
            this.m_NewCommer[index] = new cPrefabControllerBattleUINewCommer(this.ParentScene, kunoichi, parentTransform);
            yield return cGameManager.StartCoroutine(this.m_NewCommer[index].Create());
            while (this.m_NewCommer[index].IsInitialize == false) {
                yield return null;
            }
        }

        /// <summary>
        /// True while a member cut-in is preloaded or playing in this slot.
        /// </summary>
        public bool isExistKunoichiCutIn(int index) {
            return !(this.m_NewCommer[index] == null);
        }

        /// <summary>
        /// Plays the member cut-in, preloading it when the slot is empty, and destroys it after it
        /// ends. A null kunoichi plays a different sound and then empties the order item.
        /// </summary>
        public IEnumerator AddKunoichiCutIn(int index, cKunoichi kunoichi, Transform parentTransform) {
            if (this.m_NewCommer[index] == null) {
                yield return cGameManager.StartCoroutine(this.PreloadAddKunoichiCutIn(index, kunoichi, parentTransform));
            }
            this.m_NewCommer[index].Show(0.0f);

            // A null kunoichi is treated as a member leaving. A non-null one is treated as a
            // member joining.
            if (kunoichi == null) {
                this.SoundManager.PlaySE("Battle", "se435");                
            } else {
                this.SoundManager.PlaySE("Battle", "se434");                
            }

            while (this.m_NewCommer[index].IsShow_ == true) {
                yield return null;
            }
            this.m_NewCommer[index].Destroy(true);
            this.m_NewCommer[index] = null;

            // くノ一去り際の場合の処理.
            if (kunoichi == null) {
                // After a departure the slot's item is marked empty and hidden, so ShowOrderItem
                // and isInitializedOrderItem skip it from then on.
                this.SamuraiItem[index].empty = true;
                this.SamuraiItem[index].SetSafeActive(false);
            }
        }

        private bool checkFinishAddKunoichiCutIn() {
            for (int index = 0; index < this.m_NewCommer.Length; ++index) {

                if (this.m_NewCommer[index] == null) {
                    continue;
                }
                if (this.m_NewCommer[index].IsPlaying != false) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Polls until checkFinishSamuraiCutIn reports that every cut-in has finished.
        /// </summary>
        public IEnumerator WaitFinishSamuraiCutIn() {
            while (this.checkFinishSamuraiCutIn() == false) {
                yield return null;
            }
        }

        // 時忍のスキル発動の演出.
        public IEnumerator SamuraiSpecialCutInBack(cSamurai samurai) {
            // Set first so that callers polling waitSamuraiSpecialCutInBack hold off until the
            // background has started.
            this.m_waitSamuraiSpecialCutInBack = true;

            if (this.TeamOrder.IsShow) {
                this.TeamOrder.Hide(0.0f);
            }

            this.m_CutInBack = new cPrefabControllerCommonUISpecialCutInBack(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_CutInBack.Create(samurai));
            while (this.m_CutInBack.IsInitialize == false) {
                yield return null;
            }

            // The background goes under the UI_Under root, which is created here if it does not
            // exist. SamuraiSpecialCutIn destroys that root afterwards.
            eLayer layer = eLayer.UI_Under;
            if (cUtility.GetRoot(layer) == null) {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
            }

            // フィールドを隠す.
            CSTransform.SetSafeActive(this.m_Field.gameObject, false);
            
            // カメラの設定.
            this.m_CameraArray = cUtility.GetCameraAll();
            // Saves the camera list so SamuraiSpecialCutIn can reset its clear flags once the
            // effect ends.
            cUtility.InitFixedCameraClearFlags(this.m_CameraArray);
            
            // 演出再生.
			GameObject root = cUtility.GetRoot( layer );
            // The background is reparented only after the field has been hidden and the cameras
            // prepared.
            CSTransform.SetParentNoChangeLocalTransform( this.m_CutInBack.Object, root, true );

            // ここから演出開始.
            this.m_CutInBack.Show(0.0f);

            // この後、SamuraiSpecialCutInが動きます.
            this.m_waitSamuraiSpecialCutInBack = false;
        }

        // 先にプリロードしておかないと、戦闘にラグが発生する.
        public IEnumerator PreloadSamuraiSpecialCutIn(cSamurai samurai, string text, bool typical) {

            // アセット読み込み.
            this.m_SpecialInstructionCutIn = new cPrefabControllerBattleUISpecialInstructionCutIn(this.ParentScene);
            // Builds the three controllers from the inactive templates made in Create. Only the
            // technique cut-in gets the samurai and text.
            this.m_SpecialInstructionCutIn.CreateFromObject(this.m_SpecialInstructionCutInSrc);
            this.m_TechniqueCutIn = new cPrefabControllerBattleUITechniqueCutIn(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_TechniqueCutIn.CreateFromObject(this.m_TechniqueCutInSrc, samurai, text));
            this.m_AllAttackCutInFade = new cPrefabControllerBattleUIAllAttackCutInFade(this.ParentScene); 
            this.m_AllAttackCutInFade.CreateFromObject(this.m_AllAttackCutInFadeSrc);

            // Waits for all three controllers. SamuraiSpecialCutIn assumes all of them exist and
            // are ready.
            while (this.m_SpecialInstructionCutIn.IsInitialize == false) {
                yield return null;
            }
            while (this.m_TechniqueCutIn.IsInitialize == false) {
                yield return null;
            }
            while (this.m_AllAttackCutInFade.IsInitialize == false) {
                yield return null;
            }
        }

        /// <summary>
        /// 時忍による特殊カットイン表示を行い, Finished 状態になるまで返りません.
        /// 事前に PreloadSamuraiSpecialCutIn() で読み込みを済ませておくこと.
        /// </summary>
        public IEnumerator SamuraiSpecialCutIn(cSamurai samurai, string text, bool typical) {

            // 負担軽減のためにチーム一覧を隠す.
            this.TeamOrder.Hide(0.0f);
            
            // 演出開始.
            this.m_SpecialInstructionCutIn.Show(0.0f);
            
            // １つ目の演出が終了するのを待つ.
            while (this.m_SpecialInstructionCutIn.IsFinished == false) {
                yield return null;
            }
            
            // ２つ目の演出開始.
            this.m_TechniqueCutIn.Show(0.0f);

            // ２つ目の演出が終了するのを待つ.
            while (this.m_TechniqueCutIn.IsFinished == false) {
                // The three parts play strictly one after another: the second starts only when the
                // first reports Finished, and the third only when the second does.
                yield return null;
            }

            // 3つめの演出開始.
            this.m_AllAttackCutInFade.Show(0.0f);
            
            // ３つ目の演出が終了するのを待つ.
            while (this.m_AllAttackCutInFade.IsFinished == false) {
                // After the fade, the background cleanup below runs only when
                // SamuraiSpecialCutInBack created a background.
                yield return null;
            }
            // ４つ目の演出.
            if (this.m_CutInBack != null) {
                // 背景演出の終了を待つ.
                while (this.m_CutInBack.IsFinished == false) {
                    // Waits for the background, destroys it and its UI_Under root, resets the
                    // camera flags and shows the field again. This reverses what
                    // SamuraiSpecialCutInBack did.
                    yield return null;
                }
                this.m_CutInBack.Hide(0.0f);
                this.m_CutInBack.Destroy(true);
                this.m_CutInBack = null;

                // 演出に使っていたUIルートを削除.
                GameObject obj = cUtility.GetRoot(eLayer.UI_Under);
                if (obj != null) {
                    // The root is removed at once, so a later SamuraiSpecialCutInBack has to
                    // create it again.
                    GameObject.DestroyImmediate(obj);
                }

                // カメラの設定を戻す.
                if (this.m_CameraArray != null) {
                    // The captured array is cleared after use, so the next background captures the
                    // cameras fresh.
                    cUtility.InitFixedCameraClearFlags(this.m_CameraArray);
                    this.m_CameraArray = null;
                }

                CSTransform.SetSafeActive(this.m_Field.gameObject, true);
            }

            // A zero-length fade-out, with a wait until it reports done, runs before the
            // controllers are destroyed.
            this.GenericUI.SetFadeDuration(0.0f);
            this.GenericUI.FadeOut(0.0f);
            while (this.GenericUI.IsFadePlaying) {
                yield return null;
            }

            // All three controllers are destroyed and set to null, so the next special cut-in
            // needs a new preload.
            this.m_SpecialInstructionCutIn.Hide(0.0f);
            this.m_SpecialInstructionCutIn.Destroy(true);
            this.m_SpecialInstructionCutIn = null;

            this.m_TechniqueCutIn.Hide(0.0f);
            this.m_TechniqueCutIn.Destroy(true);
            this.m_TechniqueCutIn = null;

            this.m_AllAttackCutInFade.Hide(0.0f);
            this.m_AllAttackCutInFade.Destroy(true);
            this.m_AllAttackCutInFade = null;
        }

        /// <summary>
        /// 全体攻撃演出のリソースを先に読み込んでおく
        /// </summary>
        public IEnumerator PrePreloadAllAttackCutIn(ArrayList array, cMbActorControllerCommonSamurai actor) {
            
            // 再生中リソース二重読み込みを避けるため.
            if (this.m_AllAttackCutIn != null) {
                // Does nothing while an all-attack cut-in already exists, so its resources are not
                // loaded twice.
                yield break;
            }
            
            if (array == null) {
                yield break;
            }
            // An all-attack needs at least two entries in the list. A null list or one with fewer
            // than two entries loads nothing.
            if (array.Count <= 1) {
                yield break;
            }
                        
            // とりあえず再生しないけど、リソースの読み込みしておく.
            this.m_AllAttackCutIn = new cPrefabControllerBattleUIAllAttackCutIn(this.ParentScene);
            // Only the all-attack controller is created here. PreloadAllAttackCutIn later reuses
            // it and adds the other two controllers.
            yield return cGameManager.StartCoroutine(this.m_AllAttackCutIn.Create(array, actor));
        }

        /// <summary>
        /// 全体攻撃の演出を読み込む.
        /// </summary>
        public IEnumerator PreloadAllAttackCutIn(cKunoichi kunoichi, ArrayList array, cMbActorControllerCommonSamurai actor) {
            // 再生中リソース二重読み込みを避けるため.
            if (this.m_SpecialInstructionCutIn != null) {
                // Returns when a special-instruction cut-in already exists, whether from this
                // method or from PreloadSamuraiSpecialCutIn.
                yield break;
            }

            if (kunoichi == null) {
                yield break;
            }
            if (array == null) {
                yield break;
            }
            if (array.Count <= 1) {
                yield break;
            }
            
            // とりあえず再生しないけど、リソースの読み込みしておく.
            this.m_isPreloadAllAttackCutIn = true;
            // The flag is raised only after every guard has passed, so DestroyAllAttackCutIn waits
            // on it only during a real load.
            this.m_SpecialInstructionCutIn = new cPrefabControllerBattleUISpecialInstructionCutIn(this.ParentScene);
            this.m_SpecialInstructionCutIn.CreateFromObject(this.m_SpecialInstructionCutInSrc);
            //もし、先に読み込みが終わっていたらそのまま次へ
            if( this.m_AllAttackCutIn == null ){
                // Reuses the controller from PrePreloadAllAttackCutIn when it exists, so only its
                // atlas still has to be loaded.
                this.m_AllAttackCutIn = new cPrefabControllerBattleUIAllAttackCutIn(this.ParentScene);
                yield return cGameManager.StartCoroutine(this.m_AllAttackCutIn.Create(array, actor));
            }    
            
            
            // The atlas is loaded even when the controller came from the earlier pre-preload.
            yield return cGameManager.StartCoroutine(this.m_AllAttackCutIn.loadAtlas());
            this.m_AllAttackCutInFade = new cPrefabControllerBattleUIAllAttackCutInFade(this.ParentScene); 
            this.m_AllAttackCutInFade.CreateFromObject(this.m_AllAttackCutInFadeSrc);
            
            while (this.m_SpecialInstructionCutIn.IsInitialize == false) {
                yield return null;
            }
            
            while (this.m_AllAttackCutIn.IsInitialize == false) {
                yield return null;
            }
            
            while (this.m_AllAttackCutInFade.IsInitialize == false) {
                yield return null;
            }

            // Cleared only after all three controllers report initialized, which releases
            // DestroyAllAttackCutIn.
            this.m_isPreloadAllAttackCutIn = false;
        }

        /// <summary>
        /// ・ダイアログ表示開始から呼び出し、終了を待って、
        /// ・その後の getResultAllAttackConfirmDialog() の結果を使うべし．
        /// </summary>
        public IEnumerator AllAttackConfirmDialog() {
            // Does nothing when no all-attack cut-in has been loaded. Otherwise it waits for the
            // dialog opened by that controller.
            if (this.m_AllAttackCutIn == null) {
                yield break;
            }
            yield return cGameManager.StartCoroutine(this.m_AllAttackCutIn.openDialog());
        }

        /// <summary>
        /// AllAttackConfirmDialog() 終了時にいずれかボタンが押せる状態になっているので，
        /// そのボタンの答え。
        /// </summary>
        public bool getResultAllAttackConfirmDialog() {
            // With no controller the answer is false, which callers can treat as declined.
            if (this.m_AllAttackCutIn == null) {
                return false;
            }
            return this.m_AllAttackCutIn.DialogResult;
        }

        /// <summary>
        /// AllAttackConfirmDialog() の結果を設定する
        /// </summary>
        public void setResultAllAttackConfirmDialog(bool result) {
            // Lets the caller set the answer directly. Ignored when no controller exists.
            if (this.m_AllAttackCutIn == null) {
                return;
            }
            this.m_AllAttackCutIn.DialogResult = result;
        }

        /// <summary>
        /// 全体攻撃の演出を出す.
        /// </summary>
        public IEnumerator AllAttackCutIn(cKunoichi kunoichi, ArrayList array, cMbActorControllerCommonSamurai actor) {

            // Preloads when needed. Playback relies on that preload having built all three
            // controllers, and the preload returns without building them when kunoichi is null or
            // the list has fewer than two entries.
            if (this.m_SpecialInstructionCutIn == null) {
                yield return cGameManager.StartCoroutine(this.PreloadAllAttackCutIn(kunoichi, array, actor));
            }

            // The parts run in sequence: intro, then the all-attack cut-in, then the fade, each
            // waiting for the previous one to report Finished.
            this.m_SpecialInstructionCutIn.Show(0.0f);
            
            //１つ目の演出が終了するのを待つ.
            while (!this.m_SpecialInstructionCutIn.IsFinished) {
                yield return null;
            }
            
            //２つ目の演出開始.
            this.m_AllAttackCutIn.playCutIn();
            
            //２つ目の演出が終了するのを待つ.
            while (!this.m_AllAttackCutIn.IsFinished) {
                yield return null;
            }

            // ３つ目の演出開始.
            this.m_AllAttackCutInFade.Show(0.0f);
            
            // ３つ目の演出が終了するのを待つ.
            while (this.m_AllAttackCutInFade.IsFinished == false) {
                yield return null;
            }
            
            // A zero-length fade-out, with a wait until it reports done, runs before the teardown.
            this.GenericUI.SetFadeDuration(0.0f);
            this.GenericUI.FadeOut(0.0f);
            while (this.GenericUI.IsFadePlaying) {
                yield return null;
            }

            //全て終了するの待つ.
            yield return cGameManager.StartCoroutine(this.DestroyAllAttackCutIn());
        }

        /// <summary>
        /// 追撃の演出を行うのに必要なリソースを読み込んでおく
        /// </summary>
        public IEnumerator PreloadPursuance() {
            // Builds the pursuit cut-in for the player's current kunoichi. Pursuance and the
            // confirm dialog need it to exist.
            this.m_Pursuance = new cPrefabControllerBattleUIPursuance(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_Pursuance.Create(ParamManager.Player.Kunoichi));
            while (this.m_Pursuance.IsInitialize == false) {
                yield return null;
            }
        }

        /// <summary>
        /// 全体攻撃を強制終了します.
        /// </summary>
        public IEnumerator DestroyAllAttackCutIn() {

            // アトラスの読み込み中は待つ.
            while (this.m_AllAttackCutIn != null && this.m_AllAttackCutIn.LoadingAtlas) {
                // Waits out any atlas load and any running PreloadAllAttackCutIn before
                // destroying, so no load finishes on a controller that has already been destroyed.
                yield return null;
            }

            // 全体攻撃の先読みが走っているときも.
            while (this.m_isPreloadAllAttackCutIn) {
                yield return null;
            }

            //消去.
            if (this.m_AllAttackCutIn != null) {
                // Each of the three controllers is hidden, destroyed and cleared on its own, so
                // this works whichever of them exist.
                this.m_AllAttackCutIn.Hide(0.0f);
                this.m_AllAttackCutIn.Destroy(true);
                this.m_AllAttackCutIn = null;
            }
            if (this.m_SpecialInstructionCutIn != null) {
                this.m_SpecialInstructionCutIn.Hide(0.0f);
                this.m_SpecialInstructionCutIn.Destroy(true);
                this.m_SpecialInstructionCutIn = null;
            }
            if (this.m_AllAttackCutInFade != null) {
                this.m_AllAttackCutInFade.Hide(0.0f);
                this.m_AllAttackCutInFade.Destroy(true);
                this.m_AllAttackCutInFade = null;
            }
        
        }

        public IEnumerator KunoichiPursuitConfirmDialog(cMbActorControllerCommonKunoichi actor) {

            // Does nothing when PreloadPursuance has not run.
            if (this.m_Pursuance == null) {
                yield break;
            }

            yield return cGameManager.StartCoroutine(
                this.m_Pursuance.openDialog(actor)
            );
        }

        /// <summary>
        /// KunoichiPursuitConfirmDialog() のダイアログの結果
        /// </summary>
        public bool getResultKunoichiPursuitConfirmDialog() {

            // False when no pursuit controller exists.
            if (this.m_Pursuance == null) {
                return false;
            }
            return this.m_Pursuance.DialogResult;
        }

        public void setResultKunoichiPursuitConfirmDialog(bool result) {

            // Ignored when no pursuit controller exists.
            if (this.m_Pursuance == null) {
                return;
            }
            this.m_Pursuance.DialogResult = result;
        }

        /// <summary>
        /// 追撃演出を行う.
        /// </summary>
        public IEnumerator Pursuance() {
            
            // Needs PreloadPursuance to have run first. The controller is destroyed at the end, so
            // every play needs a new preload.
            this.m_Pursuance.playCutIn();
            
            //終了するの待つ.
            while (!this.m_Pursuance.IsFinished) {
                yield return null;
            }

            this.DestroyKunoichiPursuitCutIn();
        }

        public void DestroyKunoichiPursuitCutIn() {
            // Assumes m_Pursuance exists. Pursuance calls this after playback, and other callers
            // must check first.
            this.m_Pursuance.Hide(0.0f);
            this.m_Pursuance.Destroy(true);
            this.m_Pursuance = null;
        }

        // カットイン中か.
        public bool IsCutIn {
            // True while a special, skill or command cut-in controller exists. Member, all-attack
            // and pursuit cut-ins are not counted.
            get {
                if (this.m_SpecialInstructionCutIn != null) {
                    return true;
                }
                for (int i = 0 ; i < this.m_CutIn4.Length; ++i) {
                    if (this.m_CutIn4[i] != null) {
                        return true;
                    }
                }
                for (int i = 0 ; i < this.m_CutIn5.Length; ++i) {
                    if (this.m_CutIn5[i] != null) {
                        return true;
                    }
                }
                return false;
            }
        }

        // 携帯アイテム使用.
        private bool m_UseMobileItemFlag = false;

        public IEnumerator UseMobileItem() {
            // Only one item-use screen at a time. A second call while one is open returns at once.
            if (this.m_UseMobileItem != null) {
                yield break;
            }

            this.SoundManager.PlaySE(ePermanentlySE.se001_DefaultButton);

            // Every order item is raised to depth 650 above the item screen, and later restored to
            // item 0's old depth. This assumes all the items started at the same depth.
            int pre_depth = this.SamuraiItem[0].depth;
            for (int i = 0; i < this.SamuraiItem.Length; ++i) {
                if (this.SamuraiItem[i] == null) {
                    continue;
                }
                this.SamuraiItem[i].setDepth(650);
            }

            // The false flag marks the single-player version. UseMobileItemMulti passes true.
            this.m_UseMobileItem = new cPrefabControllerCommonUIUseMobileItem(this.ParentScene, false);

            this.m_UseMobileItem.SetSituationBattle();

            yield return cGameManager.StartCoroutine(this.m_UseMobileItem.Create());
            while (this.m_UseMobileItem.IsInitialize == false) {
                yield return null;
            }

            // カーソルを非表示にしておく.
            this.OrderCursor.SetSafeActive(false);

            this.m_UseMobileItem.Show(0.0f);
            // Polls each frame until the item screen reports IsEnd. An item picked and not yet
            // consumed is used once, and Consumed is set so the same pick is not sent again.
            while (this.m_UseMobileItem.IsEnd == false) {

                if (this.m_UseMobileItem.Item != null && this.m_UseMobileItem.Consumed == false) {
                    cItem item = this.m_UseMobileItem.Item;
                    if (item != null) {
                        Network.cGameServer server = this.GameManager.ParamManager.GameServer;
                        // The item use goes to the game server before any local state changes.
                        yield return cGameManager.StartCoroutine(server.useItem(item));
                        
                        // フィールドを使っていない場合はnull.
                        Field.cFieldData fdata = cGameManager.GetInstance().ParamManager.FieldData;
                        // Field data is absent outside a field, and then the UseItem mark is
                        // skipped.
                        if (fdata != null) {
                            fdata.UseItem = true;
                        }
                        
                        // Marked consumed, then one frame passes before the sound plays and the
                        // unit parameters are refreshed.
                        this.m_UseMobileItem.Consumed = true;
                        yield return null;

                        this.SoundManager.PlaySE("PermanentlySE", "se032");
                        
                        this.UpdateUnitParam();
                    }

                    cSceneControllerBattleMain BattleMain = this.ParentScene as cSceneControllerBattleMain;
                    if ( BattleMain != null ){
                        BattleMain.playKunoichiVoice(Constants.KUNOICHI_VOICE_USEITEM, eKunoichi.None);
                    }
                }

                // Copied every frame, so the value left after the loop is the screen's final Used
                // state. GetUseMobileItemFlag reads it once.
                this.m_UseMobileItemFlag = this.m_UseMobileItem.Used;
                yield return null;
            }

            // 再描画が落ちているので一応.
            if (this.m_UseMobileItemFlag) {
                // After an item has been used, the command menu is forced back out of kunoichi
                // mode.
                this.SetKunoichiMode(false);
            }

            for (int i = 0; i < this.SamuraiItem.Length; ++i) {
                if (this.SamuraiItem[i] == null) {
                    continue;
                }
                this.SamuraiItem[i].setDepth(pre_depth);
            }

            this.m_UseMobileItem.Hide(0.0f);
            while (this.m_UseMobileItem.IsPlaying) {
                yield return null;
            }

            // The screen's atlas is released after the hide finishes and before the controller is
            // destroyed.
            yield return cGameManager.StartCoroutine(this.m_UseMobileItem.releasAtlas());

            // The cursor hidden before the screen opened is shown again.
            this.OrderCursor.SetSafeActive(true);

            this.m_UseMobileItem.Destroy(true);
            this.m_UseMobileItem = null;

            yield return null;
        }

        private cItem m_ItemMulti = null;

        /// <summary>
        /// The multiplayer version. It hides the commands while open, does not call the server, and
        /// records the picked item in m_ItemMulti for the caller to send.
        /// </summary>
        public IEnumerator UseMobileItemMulti() {
            if (this.m_UseMobileItem != null) {
                yield break;
            }

            this.ShowCommand(false, true);

            int pre_depth = this.SamuraiItem[0].depth;
            for (int i = 0; i < this.SamuraiItem.Length; ++i) {
                this.SamuraiItem[i].setDepth(650);
            }

            // Cleared up front, so ItemMulti is null unless an item is picked in this run.
            this.m_ItemMulti = null;

            this.m_UseMobileItem = new cPrefabControllerCommonUIUseMobileItem(this.ParentScene, true);

            this.m_UseMobileItem.SetSituationBattle();

            yield return cGameManager.StartCoroutine(this.m_UseMobileItem.Create());
            while (this.m_UseMobileItem.IsInitialize == false) {
                yield return null;
            }

            // The item screen is laid out against the player order items.
            this.m_UseMobileItem.SetUIPosition(this.SamuraiItem);

            this.m_UseMobileItem.Show(0.0f);
            while (this.m_UseMobileItem.IsEnd == false) {

                if (this.m_UseMobileItem.Item != null && this.m_UseMobileItem.Consumed == false) {
                    // Only the latest pick is kept, and it is marked consumed so it is recorded
                    // once.
                    this.m_ItemMulti = this.m_UseMobileItem.Item;
                    if (this.m_ItemMulti != null) {
                        this.m_UseMobileItem.Consumed = true;
                        yield return null;
                        this.SoundManager.PlaySE("PermanentlySE", "se032");

                        this.UpdateUnitParam();
                    }
                }

                this.m_UseMobileItemFlag = this.m_UseMobileItem.Used;
                yield return null;
            }

            for (int i = 0; i < this.SamuraiItem.Length; ++i) {
                this.SamuraiItem[i].setDepth(pre_depth);
            }

            this.m_UseMobileItem.Hide(0.0f);
            while (this.m_UseMobileItem.IsPlaying) {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(this.m_UseMobileItem.releasAtlas());

            // Commands and the turn panel come back only after the screen has been hidden and its
            // atlas released.
            this.ShowCommand(true, true);

            this.m_UseMobileItem.Destroy(true);
            this.m_UseMobileItem = null;

            yield return null;
        }

        /// <summary>
        /// True from the start of either item coroutine until its controller is destroyed.
        /// </summary>
        public bool IsUseMobileItem() {
            return (this.m_UseMobileItem != null);
        }

        /// <summary>
        /// Read-and-clear: returns true once after an item has been used, then false until the next
        /// use.
        /// </summary>
        public bool GetUseMobileItemFlag() {
            if (this.m_UseMobileItemFlag) {
                this.m_UseMobileItemFlag = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// In the scene's battle demo, lights only the active mark of the samurai whose index
        /// equals the battle calculation's ActorIndex, and only outside kunoichi mode. The
        /// kunoichi's mark is lit only in kunoichi mode, and only while kunoichi commands are
        /// enabled. Does nothing when the parent is not the battle main scene.
        /// </summary>
        public void ShowActiveMark(bool disp) {
            cSceneControllerBattleMain BattleMain = this.ParentScene as cSceneControllerBattleMain;
            if (BattleMain != null) {
                for (int i = 0 ; i < BattleMain.BattleDemo.Samurai.Length ; ++i) {
                    aMbActorControllerCommonBattle actor1 = BattleMain.BattleDemo.Samurai[i];
                    if (actor1 == null) {
                        continue;
                    }
                    GameObject mark = actor1.getActiveMark();
                    if (mark == null) {
                        continue;
                    }
                    CSTransform.SetSafeActive(mark, disp && !this.Command3.KunoichiMode && i == BattleMain.BattleCalc.ActorIndex );
                }

                aMbActorControllerCommonBattle actor2 = BattleMain.BattleDemo.Kunoichi;
                //くノ一がActiveのときのみ表示に切り替える処理を挿入
                if (actor2 != null && this.KunoichiCommandEnable == true) {
                    GameObject mark = actor2.getActiveMark();
                    if (mark != null) {
                        CSTransform.SetSafeActive(mark, disp && this.Command3.KunoichiMode );
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a solo loader, as in PVP. disp controls the command menu, the skill
        /// info and the team order; dispTurn controls the control panel and, when the wave flag is
        /// set, the wave announcement.
        /// </summary>
        public void ShowCommand(bool disp, bool dispTurn = true) {
            if (this.m_SoloLoader == null) {
                return;
            }

            this.ShowActiveMark(disp);

            if (disp) {
                // コマンドの種類(くノ一コマンドor忍コマンド)で状態を切り替えられるか判定　※くノ一がActiveのときはtrue,Deathのときはfalse
                this.Command3.setSwitchEnable(this.m_KunoichiCommandEnable);
                
                // コマンドメニュー.
                if (this.Command3.IsShow == false) {
                    // Each part is shown or hidden only when it is not already in that state, so
                    // repeated calls do not restart tweens.
                    this.Command3.Show(0.0f);
                }

                // The skill info follows the command that is currently selected.
                this.showSkillInfo();
                
                this.ControlPanel.HideAutoMsg();
                
                // 攻撃順.
                if (this.TeamOrder.IsShow == false) {
                    this.TeamOrder.Show(0.0f);
                }
            } else {
                // コマンドメニュー.
                if (this.Command3.IsHide == false) {
                    this.Command3.Hide(0.0f);
                }
                this.hideSkillInfo();
            }

            if (dispTurn) {
                // スピード.
                if (this.ControlPanel.IsShow == false) {
                    this.ControlPanel.Show(0.0f);
                }
                
                if (this.m_Wave) {
                    this.ShowWave();
                }
                
            } else {
                // スピード.
                if (this.ControlPanel.IsHide == false) {
                    this.ControlPanel.Hide(0.0f);
                }
                
                if (this.m_Wave) {
                    this.HideWave();
                }
            }
        }

        /// <summary>
        /// Like ShowCommand, but it always hides the active marks and never shows the command menu:
        /// disp true only shows the team order, and false only hides the menu.
        /// </summary>
        public void ShowCommandOnlyEtc(bool disp, bool dispTurn = true) {
            if (this.m_SoloLoader == null) {
                return;
            }

            this.ShowActiveMark( false );

            if (disp) {
                // 攻撃順.
                if (this.TeamOrder.IsShow == false) {
                    this.TeamOrder.Show(0.0f);
                }
            } else {
                // コマンドメニュー.
                if (this.Command3.IsHide == false) {
                    this.Command3.Hide(0.0f);
                }
            }

            if (dispTurn) {
                // スピード.
                if (this.ControlPanel.IsShow == false) {
                    this.ControlPanel.Show(0.0f);
                }

                if (this.m_Wave) {
                    this.ShowWave();
                }

            } else {
                // スピード.
                if (this.ControlPanel.IsHide == false) {
                    this.ControlPanel.Hide(0.0f);
                }

                if (this.m_Wave) {
                    this.HideWave();
                }
            }
        }

        // チーム順表示を切り替える.
        public void ShowTeamOrder(bool flag = true) {
            // Shows or hides the team order, doing nothing when it is already in the requested
            // state.
            if (flag) {
                if (this.TeamOrder.IsShow == false) {
                    this.TeamOrder.Show(0.0f);
                }
            } else {
                if (this.TeamOrder.IsShow) {
                    this.TeamOrder.Hide(0.0f);
                }
            }
        }

        /// <summary>
        /// Calls setAutoMode only when the state actually changes. Does nothing without a control
        /// panel.
        /// </summary>
        public void SetAutoMode(bool disp) {
            if (this.ControlPanel == null) {
                return;
            }
            if (this.ControlPanel.isAutoMode != disp) {
                this.ControlPanel.setAutoMode(disp);
            }
        }

        /// <summary>
        /// Unlike SetAutoMode, this passes the value on even when it is unchanged.
        /// </summary>
        public void SetCommandMode(bool disp) {
            if (this.ControlPanel == null) {
                return;
            }
            this.ControlPanel.setCommandMode(disp);
        }

        public void SetFFMode(bool disp) {
            if (this.ControlPanel == null) {
                return;
            }            
            this.ControlPanel.setFFMode(disp);
        }

        public void SetTimeLimit() {
        }

		public bool isFFMode {
			get {
                return this.ControlPanel.isFFMode;
			}
		}

        // 行動順の.
        public cPrefabControllerBattleUIOrderItem GetEnemyOrder(int index) {
            // The order menu keeps player entries first and enemy entries after them, so enemy
            // index 0 is entry TEAM_MAX. Returns null out of range or without a menu.
            if (this.OrderMenu == null) {
                return null;
            }

            if (0 <= index && index < Constants.TEAM_MAX) {
                return this.OrderMenu.OrderItem[index + Constants.TEAM_MAX];
            }
            return null;
        }

        public cPrefabControllerBattleUIStatusItem GetEnemyStatusItem(int index) {
            if (this.OrderMenu == null) {
                return null;
            }

            if (0 <= index && index < Constants.TEAM_MAX) {
                return this.OrderMenu.StatusItem[index + Constants.TEAM_MAX];
            }
            return null;
        }

        // 自分.
        public cPrefabControllerBattleUIOrderItem GetSamuraiTeamOrder(int index) {
            // Returns the small team-order item beside the player list, as opposed to
            // GetSamuraiOrder, which returns the order-menu entry.
            if (this.m_SoloLoader == null) {
                return null;
            }

            if (0 <= index && index < Constants.TEAM_MAX) {
                return this.SamuraiItem[index];
            }

            return null;
        }
        /// <summary>
        /// The player half of the order menu uses indexes 0 to TEAM_MAX−1.
        /// </summary>
        public cPrefabControllerBattleUIOrderItem GetSamuraiOrder(int index) {
            if (this.OrderMenu == null) {
                return null;
            }

            if (0 <= index && index < Constants.TEAM_MAX) {
                return this.OrderMenu.OrderItem[index];
            }
            return null;
        }
        /// <summary>
        /// Index 0 to PVP_TEAM_MAX−1 selects a player item. From PVP_TEAM_MAX up to TEAM_MAX*2−1 it
        /// selects the enemy item at index minus PVP_TEAM_MAX, so index PVP_TEAM_MAX gives enemy
        /// item 0. Null without a PVP loader or when negative.
        /// </summary>
        public cPrefabControllerBattleUIOrderItem GetSamuraiOrderPvp(int index) {
            if (this.m_PvpLoader == null) {
                return null;
            }
            if( index < 0){
                return null;
            }

            if (index < Constants.PVP_TEAM_MAX) {
                return this.UIPvp.SamuraiItemPlayer[index];
            }
            if (index < Constants.TEAM_MAX*2) {
                return this.UIPvp.SamuraiItemEnemy[index - Constants.PVP_TEAM_MAX];
            }
            return null;
        }
        /// <summary>
        /// Player status items for indexes 0 to TEAM_MAX−1.
        /// </summary>
        public cPrefabControllerBattleUIStatusItem GetSamuraiStatusItem(int index) {
            if (this.OrderMenu == null) {
                return null;
            }

            if (0 <= index && index < Constants.TEAM_MAX) {
                return this.OrderMenu.StatusItem[index];
            }

            return null;
        }

        /// <summary>
        /// Updates the order-menu entry for any index from 0 to TEAM_MAX*2−1. For player indexes it
        /// also updates the team-order item. When the menu entry is missing, nothing changes.
        /// </summary>
        public void SetActorOrder(int index, int order, bool down = false) {
            // 行動順表示のアップデート.
            cPrefabControllerBattleUIOrderItem item = this.GetActorOrder(index);
            if (item == null) {
                return;
            }
            item.Order = order;
            item.Down = down;
            
            // 味方のチーム表示も更新.
            item = this.GetSamuraiTeamOrder(index);
            // For enemy indexes GetSamuraiTeamOrder returns null, so only the menu entry changes.
            if (item != null) {
                item.Order = order;
                item.Down = down;
            }
        }

        /// <summary>
        /// Sets every player and enemy entry to order −1 and not down.
        /// </summary>
        public void ResetActorOrder() {
            for (int i = 0 ; i < Constants.TEAM_MAX * 2 ; ++i) {
                this.SetActorOrder(i, -1);
            }
        }

        /// <summary>
        /// Refreshes the chakra display of each player team-order item. Null slots are skipped.
        /// </summary>
        public void UpdateMPHP() {
            for (int i = 0 ; i < Constants.TEAM_MAX ; ++i) {
                cPrefabControllerBattleUIOrderItem item = this.GetSamuraiTeamOrder( i );

                if( item != null ){
                    item.updateChakra();
                }
            }
        }

        /// <summary>
        /// Covers both halves of the order menu: player entries first, then enemy entries.
        /// </summary>
        public cPrefabControllerBattleUIOrderItem GetActorOrder(int index) {
            if (this.OrderMenu == null) {
                return null;
            }

            if (0 <= index && index < Constants.TEAM_MAX * 2) {
                return this.OrderMenu.OrderItem[index];
            }
            return null;
        }
        
		/// <summary>
		/// Moves the cursor to the first living player item whose Order equals index. Then it
		/// shades every living item, in the team list and the order menu, whose Order is lower than
		/// index. An item still at −1 from ResetActorOrder counts as lower too.
		/// </summary>
		public void SetOrderCursor(int index) {
			this.m_OrderIndex = index;
            
            for (int i = 0 ; i < Constants.TEAM_MAX ; ++i) {
                int order_index = this.SamuraiItem[i].Order;                
                // When no living item has this order, the cursor stays where it was.
                if( order_index == index && !this.SamuraiItem[i].Dead ){
                    this.OrderCursor.SetSafeActive(false);
                    this.OrderCursor.setRootObject(this.SamuraiItem[i].Object);
                    this.OrderCursor.SetSafeActive(true);
                    break;
                }
            }

            // 行動順で今やられているより前の人のUIを暗くしておく.
            for (int i = 0 ; i < Constants.TEAM_MAX ; ++i) {
				// Shading is only ever added here. ResetOrderCursor removes it.
				if( this.SamuraiItem[i].Order < index && !this.SamuraiItem[i].Dead ){
					this.SamuraiItem[i].Shade = true;
				}
			}
            if (this.OrderMenu != null) {
                for (int i = 0 ; i < Constants.TEAM_MAX*2 ; ++i) {
					if( this.OrderMenu.OrderItem[i].Order < index && !this.OrderMenu.OrderItem[i].Dead ){
						this.OrderMenu.OrderItem[i].Shade = true;
					}
				}
			}
		}

		/// <summary>
		/// Puts the cursor back on the given player slot and unshades every living item. Dead items
		/// keep their shade.
		/// </summary>
		public void ResetOrderCursor(int first_samurai=0) {
            this.OrderCursor.SetSafeActive(false);
			this.OrderCursor.setRootObject(this.SamuraiItem[first_samurai].Object);
			this.OrderCursor.SetSafeActive(true);

            // 暗くしていたUIを元に戻す.
            for (int i = 0 ; i < Constants.TEAM_MAX ; ++i) {
                if( ! this.SamuraiItem[i].Dead ){
                    this.SamuraiItem[i].Shade = false;
                }
            }
            if (this.OrderMenu != null) {
                for (int i = 0 ; i < Constants.TEAM_MAX*2 ; ++i) {
                    if( !this.OrderMenu.OrderItem[i].Dead ){
                        this.OrderMenu.OrderItem[i].Shade = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the cursor, with no tween time.
        /// </summary>
        public void ShowOrderCursor(bool disp) {
            if (disp) {
                this.OrderCursor.Show(0.0f);
                return;
            }

            this.OrderCursor.Hide(0.0f);
        }

        /// <summary>
        /// Empty and null slots are ignored, so a team with departed members can still report
        /// ready.
        /// </summary>
        public bool isInitializedOrderItem() {
            foreach (cPrefabControllerBattleUIOrderItem item in this.SamuraiItem) {
                if (item == null) {
                    continue;
                }
                if (item.empty) {
                    continue;
                }
                if (item.IsInitialize == false) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Empty slots stay hidden even when disp is true.
        /// </summary>
        public void ShowOrderItem(bool disp) {
            foreach (cPrefabControllerBattleUIOrderItem item in this.SamuraiItem) {
                if (item == null) {
                    continue;
                }
                item.SetSafeActive(disp && !item.empty);
            }
        }
        
        public void SetBtnModeOrderItem(bool enable){
            if (this.SamuraiItem == null) {
                return;
            }
            
            for(int i = 0 ; i < this.SamuraiItem.Length ; ++i) {
                if (this.SamuraiItem[i] == null) {
                    continue;
                }
                // Enabled items take finger-slide input, and disabled ones take no input at all.
                // An item already in the target mode is left untouched.
                eBtnInputMode mode = enable ? eBtnInputMode.MoveFingerSlide : eBtnInputMode.AllNoSensor;
                if (this.SamuraiItem[i].ButtonInputMode == mode) {
                    continue;
                }
                this.SamuraiItem[i].ButtonInputMode = mode;
            }
        }

        // 指定したパーティクルを出す.
        public cMbParticleController CreateUIParticleFromPosition(string name, float x, float y) {
            // Spawns the named particle at x and y through the UIEffect3D root camera. The
            // particle settings from Create must still be loaded.
            Camera camera = cUtility.GetRootCamera(eLayer.UIEffect3D);
            return this.m_UIParticles.InstantiateReservedParticleUI(name, x, y, camera, false);
        }

        // 指定したワールド座標にパーティクルを出す.
        public cMbParticleController CreateUIParticleFromWorld(string name, Vector3 worldPosition) {
            // The world point is projected into centred UI space, and z is fixed at −1 in place of
            // the depth.
            Vector3 pos = this.WorldToScreen(worldPosition);
            pos.z = -1;
            
            // The particle is created at the origin, then moved by setting its local position.
            cMbParticleController controller = this.CreateUIParticleFromPosition(name, 0, 0);
            controller.transform.localPosition = pos;
            return controller;
        }
        
        // 指定したNGUI座標にパーティクルを出す.
        public cMbParticleController CreateUIParticleFromNGUI(string name, Vector3 position) {
            // Unlike the world variant, this sets the world-space position directly, for callers
            // that already have NGUI coordinates.
            cMbParticleController controller = this.CreateUIParticleFromPosition(name, 0, 0);
            controller.transform.position = position;
            return controller;
        }

        // 指定したパーティクルを破棄する.
        public void DestroyParticle(cMbParticleController Particle) {
            // Stops looping parts and schedules destruction with no delay. A null argument is
            // ignored.
            if (Particle != null) {
                Particle.StopLoopAll();
                Particle.SetDestroyTimeCount(0.0f);
            }
        }

        // マルチ対戦モードへの切り替え.
        public void changeMultiplayMode() {
            // Multiplayer turns off kunoichi commands. It then attaches the target marker to the
            // enemy at m_TargetEnemyIndex, which is 0 unless it has been changed, and plays the
            // decide animation.
            this.m_KunoichiCommandEnable = false;

            // 対戦時のターゲットマーカーを出す.
            if (this.m_EnemyStatusTarget != null) {
                this.EnemyStatus[this.m_TargetEnemyIndex].attachTargetMark(this.m_EnemyStatusTarget);
                // 対戦用マーカーの再生.
                this.m_EnemyStatusTarget.playChangeTargetDecide();
            }
        }

        // ターゲットの変更.
        private void changeIndexTargetMarkCommon(int index) {
            // Indexes outside the enemy-frame array are ignored and the target stays the same.
            if (0 <= index && index < this.EnemyStatus.Length) {
                this.m_TargetEnemyIndex = index;

                if (this.m_EnemyStatusTarget != null) {
                    this.EnemyStatus[this.m_TargetEnemyIndex].attachTargetMark(this.m_EnemyStatusTarget);
                }
            }
        }
        /// <summary>
        /// The decide animation plays even when the index was rejected. The marker must exist, so
        /// this is for multiplayer only.
        /// </summary>
        public void changeIndexTargetMark(int index) {
            // 共通部分.
            this.changeIndexTargetMarkCommon(index);
            // 対戦用マーカーの再生.
            this.m_EnemyStatusTarget.playChangeTargetDecide();
        }
        /// <summary>
        /// Same as changeIndexTargetMark, but plays the reserve animation.
        /// </summary>
        public void changeIndexTargetMarkReserve(int index) {
            // 共通部分.
            this.changeIndexTargetMarkCommon(index);
            // 対戦用マーカーの再生.
            this.m_EnemyStatusTarget.playChangeTargetReserve();
        }

        // 戦闘演出.
        public void ShowBattleStart() {
			// PVP shows its own start effect. Solo and multiplayer show the solo loader's UIStart.
			if (this.m_isPvp) {
				this.m_UIStart_Pvp.Show(0.0f);
			} else {
				this.UIStart.Show(0.0f);
			}
        }

		/// <summary>
		/// 現在表示可能なサムライサムネイルか
		/// </summary>
		public bool isShowableSamuraiThumbnail(){
			//詳細表示が多重に呼ばれないように.
			if (this.m_isShowingSamuraiStatusDetail) {
				// A thumbnail may open a detail view only when no detail view is open and
				// setSamuraiItemTouchEnable has allowed touches.
				return false;
			}
			//表示許可オブジェクトしか触れないように.
			if (!this.m_EnableSamuraiStatus) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// サムネイルのどれかが押されているか
		/// </summary>
        public int checkTouchSamuraiThumbnail() {
            // Returns the first pressed player item, or −1 when none is pressed or no solo loader
            // exists.
            if(this.SamuraiItem == null) {
                return -1;
            }
            for (int i = 0; i < this.SamuraiItem.Length; ++i) {
                if(this.SamuraiItem[i] != null && this.SamuraiItem[i].Press) {
                    return i;
                }
            }
            return -1;
        }

		// 詳細ステータス 自分用.
		public IEnumerator showSamuraiStatusDetail(int index) {
			// Marks a detail view as open before loading, so isShowableSamuraiThumbnail refuses a
			// second one even while this one loads.
			this.m_isShowingSamuraiStatusDetail = true;
			cPrefabControllerBattleUISamuraiStatus UiStatus = new cPrefabControllerBattleUISamuraiStatus (this.ParentScene);
			yield return cGameManager.StartCoroutine( UiStatus.create(false, true, eLayer.UI) );

			while (!UiStatus.IsInitialize) {
				yield return null;
			}

            // サムネイル表示を大きくしたときの色変えをしたくないので深度+明るさを保持しておく
            bool[] preShade = new bool[this.SamuraiItem.Length];
            // Each item's depth and shade are saved so the detail view can lift and brighten the
            // list without changing it for good.
            int[] preDepth = new int[this.SamuraiItem.Length];
            for(int i=0; i<this.SamuraiItem.Length; ++i) {
                if (this.SamuraiItem[i] == null) {
                    continue;
                }
                preDepth[i] = this.SamuraiItem[i].depth;
                preShade[i] = this.SamuraiItem[i].Shade;
                // The chosen item gets one depth value and the others another, both taken from the
                // status view, and shading is turned off.
                this.SamuraiItem[i].setDepth( cPrefabControllerBattleUISamuraiStatus.getDepthEnableChecked( (i == index) ) );
                this.SamuraiItem[i].Shade = false;
            }

            // The detail view runs on the live item list and returns when it closes.
            yield return cGameManager.StartCoroutine( UiStatus.execute( this.SamuraiItem, index ) );

			UiStatus.Destroy (true);
            UiStatus = null;
			// The flag is cleared, and then the saved depths and shades are written back.
			this.m_isShowingSamuraiStatusDetail = false;

            for(int i=0; i<this.SamuraiItem.Length; ++i) {
                if (this.SamuraiItem[i] == null) {
                    continue;
                }
                this.SamuraiItem[i].setDepth(preDepth[i]);
                this.SamuraiItem[i].Shade = preShade[i];
            }
		}
		
		/// <summary>
		/// くノ一詳細を表示する
		/// </summary>
		public IEnumerator showKunoichiStatusDetail(int index){
            // 二重読み込み防止
            if (this.m_KunoichiDetailMulti != null) {
                // Refuses a second call while one is running.
                yield break;
            }

			this.m_isShowingSamuraiStatusDetail = true;
			this.m_KunoichiDetailMulti = new Field.cPrefabControllerFieldUIKunoichiMulti (this.ParentScene);
            yield return cGameManager.StartCoroutine( m_KunoichiDetailMulti.create() );
			while (!m_KunoichiDetailMulti.IsInitialize) {
				yield return null;
			}

			// UI全般を隠す.
			base.Hide(0.0f);
        
			// くノ一サムネイルを一番上に持ってきておく.
            int pre_depth = this.SamuraiItem[0].depth;
			// The whole UI is hidden through the base class, except item 0, which is raised to
			// depth 650 and handed to the detail view.
			this.SamuraiItem[0].setDepth(650);
			
			yield return cGameManager.StartCoroutine(
                m_KunoichiDetailMulti.execute( null, this.SamuraiItem[0] ) );

            // Item 0's depth is restored before the UI is shown again, and then the controller is
            // destroyed.
            this.SamuraiItem[0].setDepth(pre_depth);
			//UI全体を戻す.
			base.Show(0.0f);

			m_KunoichiDetailMulti.Destroy (true);
			m_KunoichiDetailMulti = null;

			this.m_isShowingSamuraiStatusDetail = false;
			yield break;
		}

        public void showEnemySkillActivate(string skillName)
        {
            // An empty name or a missing activation panel (as in PVP) shows nothing.
            if (skillName == string.Empty)
            {
                return;
            }

           if (EnemySkillActivate == null) {
                return;
            }

            EnemySkillActivate.play(skillName);
        }

        public void showEnemySkillActivateMulti(string skillName)
        {
            // Forwards to showEnemySkillActivate unchanged.
            showEnemySkillActivate(skillName);
        }

        public void UpdateUnitParam() {
            // Only occupied slots are refreshed. Null items and items without a samurai are
            // skipped.
            for (int i = 0; i < this.SamuraiItem.Length; ++ i) {
                if (this.SamuraiItem[i] != null && this.SamuraiItem[i].Samurai != null) {
					this.SamuraiItem[i].UpdateParam(false,false);
                }
            }
        }

        public bool isKunoichiMode() {
            // Reads and writes the command menu's kunoichi mode. ShowActiveMark decides which
            // marks to light from this value.
            return this.Command3.KunoichiMode;
        }

        public void SetKunoichiMode(bool iskunoichi) {
            this.Command3.KunoichiMode = iskunoichi;
        }

        // くノ一skipモードのステータスを切り替える関数
        public void SetKunoichiCommandSkipMode(bool isSkipMode)
        {
            // Switches the command menu's kunoichi skip mode. isKunoichiCommandSkipButtonPressed
            // reads the skip button.
            this.Command3.SkipMode = isSkipMode;
        }

        public bool isKunoichiCommandSkipButtonPressed()
        {
            return this.Command3.isSkipButtonPressed();
        }

        public void showSkillInfo()
        {
            // Shows the info panel for the selected command. A null command or one with an empty
            // name hides the panel.
            cCommandActionData _data = this.GetActionCommandDirect();
            if (_data == null || _data.Name == string.Empty)
            {
                if (this.CommandInfo.IsHide == false) {
                    this.CommandInfo.Hide(0.0f);
                }
            }
            else
            {
                this.CommandInfo.setCommandInformation(_data);
                if(this.CommandInfo.IsShow == false)
                {
                    this.CommandInfo.Show(0.0f);
                }
            }
        }

        // くノ一.
        public void showKunoichiCommandInfo()
        {
            // Same as showSkillInfo, but for the kunoichi command, and item commands also hide the
            // panel.
            cKunoichiCommandData _data = this.GetKunoichiCommand();
            // アイテムを選択していた場合は説明を出さない。
            if (_data == null || _data.Name == string.Empty || _data.Icon == eCommandActionIcon.Item)
            {
                if (this.CommandInfo.IsHide == false) {
                    this.CommandInfo.Hide(0.0f);
                }
            }
            else
            {
                this.CommandInfo.setCommandInformation(_data);
                if(this.CommandInfo.IsShow == false)
                {
                    this.CommandInfo.Show(0.0f);
                }
            }
        }

        public void hideSkillInfo()
        {
            if (this.CommandInfo.IsHide == false) {
                this.CommandInfo.Hide(0.0f);
            }
        }

      /// <summary>
      /// 切り替えの有効無効切り替え
      /// </summary>
      public void ShowChangeButton( bool disp ){
            // Only enables or disables the command switch. Nothing is shown or hidden.
            this.Command3.setSwitchEnable( disp );
        }
        
        /// <summary>
        /// ウェーブ数を更新
        /// </summary>
        public void UpdateWave( int num1, int num2 )
        {
            // The start effect takes only the first number. The wave panel takes both.
            if (this.UIStart != null) {
                this.UIStart.SetWave( num1 );
            }
            if (this.WaveAnnounce != null) {
                this.WaveAnnounce.SetWave( num1, num2 );
            }
        }

        /// <summary>
        /// ウェーブを表示
        /// </summary>
        public void ShowWave() {
            // Needs the solo loader. ShowCommand calls this when the wave flag is set.
            this.WaveAnnounce.Show(0.0f);
        }
        
       /// <summary>
        /// ウェーブを非表示
        /// </summary>
        public void HideWave() {
            this.WaveAnnounce.Hide(0.0f);
        }

        /// <summary>
        /// 先制攻撃を表示(Start用)
        /// </summary>
        public void SetAdvantage( cEnemyParty.eAdvantage advantage )
		{
            // Does nothing when there is no start effect, as in PVP.
            if (this.UIStart != null) {
                this.UIStart.SetAdvantage( advantage );
            }
		}

        public IEnumerator showTurnMenu() {
            // Opens the order menu at the last index given to SetOrderCursor and waits for its
            // Exec. Does nothing without an order menu.
            if (this.OrderMenu != null) {
                this.OrderMenu.Show(0.0f);
                this.OrderMenu.Setup(this.m_OrderIndex);
                yield return cGameManager.StartCoroutine(this.OrderMenu.Exec());
            }
        }

        // マルチ対戦時に、next表示を出す.
        public void showMultiNext() {
            // Links the next-turn panel to the command menu before showing it. Multiplayer only,
            // since the panel is built only then.
            this.Command3.setMultiNextObject( this.m_MultiNext );
            this.m_MultiNext.Show(0.0f);
        }
        public void hideMultiNext() {
            this.m_MultiNext.Hide(0.0f);
        }

        public void setSamuraiItemTouchEnable(bool flag = true) {
            // Together with m_isShowingSamuraiStatusDetail, this decides
            // isShowableSamuraiThumbnail.
            this.m_EnableSamuraiStatus = flag;
        }
   
        public void requestCloseKunoichiDetailMulti() {
            // Asks the multiplayer kunoichi detail view to close, if one is open.
            // showKunoichiStatusDetail then finishes and clears it.
            if (this.isExistKunoichiDetailMulti()) {
                this.m_KunoichiDetailMulti.requestClose();
            }
        }

        public bool isExistKunoichiDetailMulti() {
            return !(this.m_KunoichiDetailMulti == null);
        }

		public void SetEnabledTouchFullscreen( bool flag ){
            if (this.TouchFullscreen != null) {
                this.TouchFullscreen.SetSafeActive(flag);
                // The pressed state is cleared on every toggle, so an old touch does not count
                // once the panel is enabled again.
                this.TouchFullscreen.PressClear();
            }
		}

		public bool IsTouchFullscreen{
			get {
                // False when the touch panel is missing.
                return (this.TouchFullscreen != null) && this.TouchFullscreen.Press;
			}
		}

		public void ShowPVP() {
            // Shows the PVP UI once. Items for both sides are shown when they hold a samurai and
            // hidden otherwise.
            if (this.UIPvp.IsShow) {
                return;
            }
            
            this.UIPvp.Show(0.0f);
            
            // Loops over PVP_TEAM_MAX*2 indexes. GetSamuraiOrderPvp maps them to the player or
            // enemy items.
            for(int i=0 ; i<Constants.PVP_TEAM_MAX*2; i++) {
                cPrefabControllerBattleUIOrderItem item = null;
                item = this.GetSamuraiOrderPvp(i);
                if (item != null) {
                    if (item.Samurai != null) {
                        item.Show(0.0f);
                    } else {
                        item.Hide(0.0f);
                    }
                }
            }
        }
        
        public void HidePVP() {
            // Already hidden means no call.
            if (this.UIPvp.IsHide) {
                return;
            }
            this.UIPvp.Hide(0.0f);
        }
        
        public IEnumerator SamuraiCommandCutInPvp(cCommandActionData data, bool is_enemy){
            // Forwards to the PVP UI and waits for it to finish.
            yield return cGameManager.StartCoroutine(this.UIPvp.SamuraiCommandCutIn(data, is_enemy));
        }
        
        /// <summary>
        /// カットインを追加
        /// </summary>
        public IEnumerator SamuraiSkillCutInPvp(int index, cSamuraiSkillData data, bool is_enemy, eElement element) {
			// The counter goes up before the cut-in and down after it, so overlapping calls keep
			// isPlayingSamuraiSkillCutInPvp true until all of them end.
			this.m_SkillCutInCounterPvp++;
			yield return cGameManager.StartCoroutine(this.UIPvp.SamuraiSkillCutIn(index, data, is_enemy, element));
			this.m_SkillCutInCounterPvp--;
        }
        
        public bool isPlayingSamuraiSkillCutInPvp() {
			return this.m_SkillCutInCounterPvp > 0;
        }
        
        /// <summary>
        /// 想定されるデッキの交換後に行われる情報反映
        /// </summary>
        public void resetOrderItem(int i) {
            // After a reserve swap, the samurai now in slot i is written into both the team-order
            // item and the order-menu item, marked alive and unshaded. Then its status list is
            // reloaded.
            cSamurai samurai = this.ParamManager.Player.Deck.getSamuraiOnReserve(i);
            cPrefabControllerBattleUIOrderItem[] items = new cPrefabControllerBattleUIOrderItem[] { this.GetSamuraiTeamOrder(i), this.GetSamuraiOrder(i) };
            // どちらの場合も、同じ結果になるので、別メソッドに分けず、フラグをつけておく.
            bool isReserve = (samurai == this.ParamManager.Player.Deck.getReservedSamurai());
            // Both items must exist, which means a solo loader and an order menu. A null entry
            // here throws.
            foreach (cPrefabControllerBattleUIOrderItem item in items) {
                item.SetSamurai(samurai);
                // The reserved samurai gets role −1, and any other samurai gets its slot index.
                item.SetRole( isReserve ? -1: i, samurai );
                item.Dead = false;
                item.Shade = false;
                item.DisplayBattleStatus();
            }
            
            // The status item is updated from the same samurai's battle status.
            cPrefabControllerBattleUIStatusItem statusItem = this.GetSamuraiStatusItem(i);
            statusItem.SetBattleStatusList(samurai.BattleStatus);
        }
        
        /// <summary>
        /// PVP用UIの更新
        /// </summary>
        public void updateOrderItemPvp() {
            // Refreshes every occupied PVP item and marks it dead when its samurai is dead.
            for(int i=0 ; i<Constants.PVP_TEAM_MAX*2; i++) {
                cPrefabControllerBattleUIOrderItem item = null;
                item = this.GetSamuraiOrderPvp(i);
                if(item != null && item.Samurai != null) {
                    item.UpdateParam(false,false);
                    item.Dead = item.Samurai.IsDead;
                }
            }
        }
        
        /// <summary>
        /// PVP用UIの暗転
        /// </summary>
        public void ShadeOrderItemPvp(int index) {
            // Shades one PVP item, but only when it holds a living samurai.
            cPrefabControllerBattleUIOrderItem item = null;
            item = this.GetSamuraiOrderPvp(index);
            if (item != null && item.Samurai != null && item.Samurai.IsDead == false ) {
                item.Shade = true;
            }
        }

        /// <summary>
        /// PVP用UIの暗転解除
        /// </summary>
        public void ClearShadeOrderItemPvp() {
            // Unshades every occupied PVP item, dead ones included.
            for(int i=0 ; i<Constants.PVP_TEAM_MAX*2; i++) {
                cPrefabControllerBattleUIOrderItem item = null;
                item = this.GetSamuraiOrderPvp(i);
                if(item != null && item.Samurai != null) {
                    item.Shade = false;
                }
            }
        }

		public bool FastForwardModePvp(){
			// False when there is no PVP UI.
			return (this.UIPvp != null)&&(this.UIPvp.FastForwardMode);
		}

		/// <summary>
		/// Creates the PVP result screen, shows win or lose, waits for a press and then destroys
		/// it. A timeout also plays an extra sound.
		/// </summary>
		public IEnumerator ShowPVPJudgement(bool winFlag, bool timeOver) {
			this.m_PvpJudgement = new PVP.cPrefabControllerPVPUIPvPJudgment(this.ParentScene);

			yield return cGameManager.StartCoroutine( this.m_PvpJudgement.Create() );

			while(!this.m_PvpJudgement.IsInitialize) {
				yield return null;
			}

			this.m_PvpJudgement.Show(0.0f);
			// Shown first, then given the result.
			this.m_PvpJudgement.SetWinOrLose(winFlag,timeOver);

			if(timeOver){
                Samurai.Sound.cSoundManager.GetInstance().PlaySE("se1059");
			}

			// Returns only after the screen is pressed. IsPlayingPvpJudgement is true during the
			// whole coroutine.
			while (!this.m_PvpJudgement.Press) {
				yield return null;
			}

			this.m_PvpJudgement.Hide(0.0f);

			this.m_PvpJudgement.Destroy( true );
			this.m_PvpJudgement = null;
		}

		public bool IsPlayingPvpJudgement() {
			// True from creation until the screen is destroyed at the end of ShowPVPJudgement.
			if( this.m_PvpJudgement != null ){
				return true;
			}

			return false;
		}

		public void ProgressTurn(int turn, int turn_max) {
			// Always passes true as the third argument.
			this.UIPvp.ProgressTurn( turn, turn_max, true );
		}

		public bool IsCommandIdle() {
			// Forwards the command menu's IsPlaying value.
			return this.Command3.IsPlaying;
		}

#region キャッシュ寿命制御系

        /// <summary>
        /// Cached by kunoichi ID, so each kunoichi's atlas is loaded at most once until
        /// releaseKunoichiThumbAtlas. The ID must be below cKunoichiData.Count.
        /// </summary>
        public IEnumerator loadKunoichiThumbAtlas(cKunoichiData data){
            if (this.m_thumbKunoichiData[(int)data.ID] == null) {
                this.m_thumbKunoichiData[(int)data.ID] = data;
                yield return cGameManager.StartCoroutine(data.loadThumbAtlas(false));
            }

            yield break;
        }

        public void releaseKunoichiThumbAtlas() {
            // Releases every cached atlas and empties the slot, so the next load request fetches
            // again.
            for (int i = 0; i < this.m_thumbKunoichiData.Length; ++ i){
                if (this.m_thumbKunoichiData[i] != null) {
                    this.m_thumbKunoichiData[i].releaseThumbAtlas();
                    this.m_thumbKunoichiData[i] = null;
                }
            }
        }

    	/// <summary>
    	/// Loads atlases for the deck's occupied slots one after another. Empty slots are skipped.
    	/// </summary>
    	public IEnumerator loadDeckSamuraiThumbAtlas (cDeck deck) {
			for (int i = 0; i < Constants.TEAM_MAX; ++i) {
				cSamurai samurai = deck.getSamurai(i);
				if (samurai == null) {
					continue;
				}

				yield return cGameManager.StartCoroutine(
					this.loadSamuraiThumbAtlas(samurai.Data, i)
				);
			}

			yield break;
		}
		
		/// <summary>
		/// Same as the solo deck version, for a PVP deck. The atlases go into the player cache.
		/// </summary>
		public IEnumerator loadPVPDeckSamuraiThumbAtlas(cPvpDeck deck){
			for (int i = 0; i < Constants.TEAM_MAX; ++i) {
				cSamurai samurai = deck.getSamurai(i);
				if (samurai == null) {
					continue;
				}
				
				yield return cGameManager.StartCoroutine(
					this.loadSamuraiThumbAtlas(samurai.Data, i)
				);
			}
			
			yield break;			
		}
		
		private IEnumerator loadSamuraiThumbAtlas(cSamuraiData data, int index){
            // A slot already holding data is skipped even when different data arrives. Only
            // releaseSamuraiThumbAtlas frees it.
            if (this.m_thumbSamuraiData[index] == null) {
                this.m_thumbSamuraiData[index] = data;
                yield return cGameManager.StartCoroutine(data.loadThumbAtlas(false));
            }

            yield break;
        }

		/// <summary>
		/// Empties the player cache. releaseThumbAtlas and OnDestroy call this.
		/// </summary>
		public void releaseSamuraiThumbAtlas(){
            for (int i = 0; i < this.m_thumbSamuraiData.Length; ++ i){
                if (this.m_thumbSamuraiData[i] != null) {
                    this.m_thumbSamuraiData[i].releaseThumbAtlas();
                    this.m_thumbSamuraiData[i] = null;
                }
            }
        }
        
        /// <summary>
        /// Fills the rival cache from the opponent's PVP deck.
        /// </summary>
        public IEnumerator loadRivalDeckSamuraiThumbAtlas (cPvpDeck deck) {
			for (int i = 0; i < Constants.TEAM_MAX; ++i) {
				cSamurai samurai = deck.getSamurai(i);
				if (samurai == null) {
					continue;
				}

				yield return cGameManager.StartCoroutine(
					this.loadRivalSamuraiThumbAtlas(samurai.Data, i)
				);
			}

			yield break;
		}
		
		/// <summary>
		/// Same rule as the player cache: the first data in a slot stays until it is released.
		/// </summary>
		private IEnumerator loadRivalSamuraiThumbAtlas(cSamuraiData data, int index){
            if (this.m_thumbRivalSamuraiData[index] == null) {
                this.m_thumbRivalSamuraiData[index] = data;
                yield return cGameManager.StartCoroutine(data.loadThumbAtlas(false));
            }

            yield break;
        }

		/// <summary>
		/// Empties the rival cache.
		/// </summary>
		public void releaseRivalSamuraiThumbAtlas(){
            for (int i = 0; i < this.m_thumbRivalSamuraiData.Length; ++ i){
                if (this.m_thumbRivalSamuraiData[i] != null) {
                    this.m_thumbRivalSamuraiData[i].releaseThumbAtlas();
                    this.m_thumbRivalSamuraiData[i] = null;
                }
            }
        }

        /// <summary>
        /// Loads atlases for each non-null enemy in list order. The list must not be longer than
        /// TEAM_MAX, since it shares indexes with the cache.
        /// </summary>
        public IEnumerator loadEnemyListThumbAtlas(cEnemy[] list) {
            for (int i = 0; i < list.Length; ++i) {
                cEnemy enemy = list[i];
                if (enemy == null) {
                    continue;
                }

                yield return cGameManager.StartCoroutine(
                    this.loadEnemyThumbAtlas(enemy.Data, i)
                );
            }
            
            yield break;
        }
        
        private IEnumerator loadEnemyThumbAtlas(cEnemyData data, int index){
            // A slot is reloaded when it is empty or holds different data, so new waves replace
            // old enemies. The same data again causes no reload.
            if (this.m_thumbEnemyData[index] == null || 
                this.m_thumbEnemyData[index] != data) {

                // The old enemy's atlas is released before the new one is stored and loaded.
                if (this.m_thumbEnemyData[index] != null) {
                    this.m_thumbEnemyData[index].releaseThumbAtlas();
                }

                this.m_thumbEnemyData[index] = data;
                yield return cGameManager.StartCoroutine(data.loadThumbAtlas());

            }

            yield break;
        }

		/// <summary>
		/// Empties the enemy cache.
		/// </summary>
		public void releaseEnemyThumbAtlas(){
            for (int i = 0; i < this.m_thumbEnemyData.Length; ++ i){
                if (this.m_thumbEnemyData[i] != null) {
                    this.m_thumbEnemyData[i].releaseThumbAtlas();
                    this.m_thumbEnemyData[i] = null;
                }
            }
        }

		/// <summary>
		/// Releases all four thumbnail caches. OnDestroy calls this.
		/// </summary>
		private void releaseThumbAtlas(){
            this.releaseKunoichiThumbAtlas();
            this.releaseSamuraiThumbAtlas();
            this.releaseRivalSamuraiThumbAtlas();
            this.releaseEnemyThumbAtlas();
        }
#endregion



        /// <summary>
        /// Resets the command menu's action command.
        /// </summary>
        public void ResetActionCommand() {
            this.Command3.ResetActionCommand();
        }

        public void HideAutoMsg() {
            // Does nothing when there is no control panel.
            if (this.ControlPanel != null) {
                this.ControlPanel.HideAutoMsg();
            }
        }

        /// <summary>
        /// Both checks treat a missing command menu as neither shown nor hidden.
        /// </summary>
        public bool isShowCommand() {
            return (this.Command3 != null && this.Command3.IsShow);
        }

        public bool isHideCommand() {
            return (this.Command3 != null && this.Command3.IsHide);
        }

        // 控え忍.
        public void SetReserveSamurai(cSamurai samurai) {
            // The reserve display exists in every mode once Create has run.
            this.m_Reserve.SetSamurai(samurai);
        }

        // 控え表示.
        public void ShowReserveSamurai() {
            // Shows the reserve display, with no tween time.
            this.m_Reserve.Show(0.0f);
        }

        // 控え非表示.
        public void HideReserveSamurai() {
            // Hides the reserve display, with no tween time.
            this.m_Reserve.Hide(0.0f);
        }

        // 控え参戦。
        public void ParticipateReserveSamurai(int i) {
            // 控えの参戦演出.
            this.m_Reserve.PlayTweenParticipateReserve();
            
            // 演出用の複製を作成.
            cPrefabControllerBattleUIOrderItem orderObj = this.GetSamuraiTeamOrder(i);
            // A clone of the slot's current item is made before resetOrderItem, so it still shows
            // the outgoing samurai while the original takes the incoming one.
            GameObject cloneObj = GameObject.Instantiate(orderObj.Object) as GameObject;
            CSTransform.SetParentNoChangeLocalTransform(
                cloneObj, 
                CSTransform.GetParent(orderObj.Object),
                true
            );

            // Must come after the clone and before the tween, which animates the updated item
            // together with the clone.
            this.resetOrderItem(i);
            
            // The order item receives the clone and plays the join tween with it.
            orderObj.PlayTweenParticipateReserve(cloneObj);

        }

        // もう一回演出.
        public void ShowOneMore(eActorSide side) {
            // Any side other than Player plays the enemy variant.
            if (side == eActorSide.Player) {
                this.m_Onemore.PlayOneMorePlayer();
            } else {
                this.m_Onemore.PlayOneMoreEnemy();
            }
        }

        // 先読みしてあるサムライのデータを返す.
        public cSamurai[] getPreloadSamurai() {
            // Returns an empty array when no all-attack cut-in is loaded, so callers never get
            // null.
            if (this.m_AllAttackCutIn == null) {
                return new cSamurai[]{};
            }
            return this.m_AllAttackCutIn.getPreloadSamurai();
        }

        // 敵ステータスを表示して良いか.
        public bool isDisplayableEnemyStatus() {
            // ダメージ表示中か.
            if (this.UIDamage.isDisplayDamage()) {
                // Damage numbers on screen allow the enemy status even while an effect is playing.
                // Otherwise a playing effect blocks it, and with neither showing it is allowed.
                return true;
            }
            // 演出表示中か.
            if (this.m_BattleEffectFactory.isDisplayEffect()) {
                return false;
            }
            return true;
        }

    }
}
