/*
 * Drives the PvP battle main UI. Every child controller is read through the loader, so Loader must
 * be set before Create, Update or the cut-in coroutines run. Create makes sure the layer root
 * exists and parents the four player and four enemy order items and skill cut-ins into slot
 * objects. It also positions the command cut-ins, turns off input on the order items and restores
 * the saved fast-forward flag. Update toggles fast-forward when the button is released, and
 * Release writes that flag back to the options. The cut-in coroutines wait for their target to
 * initialize and for this controller to stop playing before showing the cut-in.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{

    public class cPrefabControllerBattleUIPvpMain : aPrefabController
    {
        /// <summary>
        /// Local y offsets for the command cut-ins: the player's sits 246 below centre and the
        /// enemy's 246 above.
        /// </summary>
        private const float COMMAND_CUTIN_PLAYER_OFFSET = -246f;
        private const float COMMAND_CUTIN_ENEMY_OFFSET = 246f;
        /// <summary>
        /// Local x offset that moves each enemy skill cut-in 460 units left inside its slot.
        /// </summary>
        private const float SKILL_CUTIN_ENEMY_OFFSET = -460f;

        /// <summary>
        /// Source of the order items, cut-ins and the MbUIMain view. The properties below
        /// dereference it without null checks.
        /// </summary>
        cBattleUIPvpLoader m_Loader;

        /// <summary>
        /// Changed by the fast-forward button in Update and by the saved option in Create, and
        /// written back to options in Release.
        /// </summary>
        bool m_FastForwardMode = false;


        private cPreloader m_Preloader = new cPreloader();

        public cPrefabControllerBattleUIPvpMain(aSceneController parentScene) : base(parentScene)
        {
        }

        public cBattleUIPvpLoader Loader
        {
            get { return m_Loader; }
            set { m_Loader = value; }
        }

        cMbBattleUIPvpMain MbUIMain
        {
            get { return m_Loader.MbUIMain; }
        }

        public cPrefabControllerBattleUIOrderItem[] SamuraiItemPlayer
        {
            get { return m_Loader.SamuraiItemPlayer; }
        }

        public cPrefabControllerBattleUIOrderItem[] SamuraiItemEnemy
        {
            get { return m_Loader.SamuraiItemEnemy; }
        }

        private cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInPlayer
        {
            get { return m_Loader.SkillCutInPlayer; }

        }
        private cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInEnemy
        {
            get { return m_Loader.SkillCutInEnemy; }
        }

        private cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInPlayer
        {
            get { return m_Loader.CommandCutInPlayer; }
        }
        private cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInEnemy
        {
            get { return m_Loader.CommandCutInEnemy; }
        }

        public override void Awake()
        {
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public IEnumerator Create(eLayer layer)
        {
            var root = cUtility.GetRoot(layer);
            // A missing layer root is created and awaited before any reparenting.
            if (root == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
            }

            // Slot i of PlayerObj receives both player order item i and player skill cut-in i.
            // Each array needs at least four entries.
            for (var i = 0; i < 4; i++)
            {
                CSTransform.SetParentAndResetTransform(this.SamuraiItemPlayer[i].Object, MbUIMain.PlayerObj[i], true);
                CSTransform.SetParentAndResetTransform(this.SkillCutInPlayer[i].Object, MbUIMain.PlayerObj[i], true);
            }

            for (var i = 0; i < 4; i++)
            {
                CSTransform.SetParentAndResetTransform(this.SamuraiItemEnemy[i].Object, MbUIMain.EnemyObj[i], true);
                CSTransform.SetParentAndResetTransform(this.SkillCutInEnemy[i].Object, MbUIMain.EnemyObj[i], true);
                // Set after the reparent resets the transform, so the final local position is
                // (-460, 0, 0).
                this.SkillCutInEnemy[i].Object.transform.localPosition = new Vector3(SKILL_CUTIN_ENEMY_OFFSET, 0);
            }

            this.CommandCutInPlayer.Object.transform.localPosition = new Vector3(0, COMMAND_CUTIN_PLAYER_OFFSET);
            this.CommandCutInEnemy.Object.transform.localPosition = new Vector3(0, COMMAND_CUTIN_ENEMY_OFFSET);

            for (var i = 0; i < 4; i++)
            {
                // Order items here are display-only and ignore button input.
                SamuraiItemPlayer[i].ButtonInputMode = eBtnInputMode.NoInput;
                SamuraiItemEnemy[i].ButtonInputMode = eBtnInputMode.NoInput;
            }

            // The setter also updates the button sprite, so the button matches the restored flag.
            this.SetFastForwardMode = ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleDemoSpeedPVP);
        }

        public void StartPreload()
        {
            // アセットバンドルの事前ロードを開始.
            m_Preloader.StartLoad(this.ResourceManager);
        }

        public void Release()
        {
            m_Preloader.Release();

            // The current mode is saved, so the next Create restores it.
            ParamManager.Option.SetFlag(ePlayerOptionFlag.BattleDemoSpeedPVP, FastForwardMode);
            ParamManager.Option.Save();
        }

        public override void Update()
        {
            if (!IsInitialize) return;
            if (IsPlaying) return;

            // Each Update that sees the button in Release state flips the mode once. Update skips
            // this while the controller is initializing or playing.
            if (PressFastForward)
            {
                m_FastForwardMode = !m_FastForwardMode;
                MbUIMain.SetFastForwardSprite(m_FastForwardMode);
            }
        }

        public void ProgressTurn(int turn, int turn_max, bool animation = true)
        {
            MbUIMain.SetTurn(turn, turn_max, animation);
        }

        public bool PressFastForward
        {
            get { return (MbUIMain.FastForwardButton.State == eBtnState.Release); }
        }

        public bool FastForwardMode
        {
            get { return m_FastForwardMode; }

        }

        private bool SetFastForwardMode
        {
            set
            {
                m_FastForwardMode = value;
                MbUIMain.SetFastForwardSprite(m_FastForwardMode);
            }
        }

        /// <summary>
        /// Coroutine. An index outside 0 to 3, such as 4, ends it at once without showing anything.
        /// </summary>
        public IEnumerator SamuraiSkillCutIn(int index, cSamuraiSkillData data, bool is_enemy, eElement element)
        {
            if (index < 0 || index >= 4)
            {
                yield break;
            }
            var skill_cutin = is_enemy ? this.SkillCutInEnemy[index] : this.SkillCutInPlayer[index];

            // 初期化待ち
            while (!skill_cutin.IsInitialize)
            {
                yield return null;
            }

            // The data is applied before waiting on other cut-ins, so it is ready when this one's
            // turn comes.
            skill_cutin.SetData(data, element);

            //他カットインが再生中なら終了待ち.
            while (this.IsPlaying)
            {
                yield return null;
            }

            // If the animation is still running from an earlier call, it is rewound to restart
            // from the start.
            if (skill_cutin.IsPlayingAnim)
            {
                skill_cutin.RewindAnim();
            }

            skill_cutin.Show();
            skill_cutin.Play();

            while (skill_cutin.IsPlayingAnim)
            {
                yield return null;
            }

            // The cut-in is hidden once its animation reports it is no longer playing.
            skill_cutin.Hide();
        }

        /// <summary>
        /// Coroutine. SetData runs even when the cut-in is skipped, and the cut-in is hidden in
        /// both cases.
        /// </summary>
        public IEnumerator SamuraiCommandCutIn(cCommandActionData data, bool is_enemy)
        {
            var command_cutin = is_enemy ? CommandCutInEnemy : this.CommandCutInPlayer;

            // 初期化待ち
            while (!command_cutin.IsInitialize)
            {
                yield return null;
            }

            command_cutin.SetData(data);

            //他カットインが再生中なら終了待ち.
            while (this.IsPlaying)
            {
                yield return null;
            }

            //演出が設定されていないならカットイン演出は行わない
            if (!string.IsNullOrEmpty(data.Name))
            {
                command_cutin.Show();
                command_cutin.Play();
                // A fixed 1.4 second wait, not tied to the tween's real length.
                yield return new WaitForSeconds(1.4f);
            }

            command_cutin.Hide();
        }


        public class cPreloader : aAssetBundlePreloader
        {

            public cPreloader()
            {
            }

            public override void StartLoad(cResourceManager rm)
            {
                
            }
        }
    }
}
