/*
 * Runs the home screen on which the player picks a story. Load reads the story number and
 * difficulty passed through SceneManager, waits for the UI asset bundles, loads the kunoichi mark
 * atlas, and builds the kunoichi life UI and the story-select UI before releasing the bundle
 * binder. Exec plays the BGM, waits until both UI controllers report they are initialized, and
 * then runs the story selection once. Afterwards it frees the atlas and either hands the chosen
 * story to the quest-select scene or stops the BGM and moves to the scene the select UI reports.
 * Exec relies on m_Select and m_KunoichiLife, which only Load creates.
 */
namespace Samurai.App.Home
{
    /// <summary>
    /// ホーム-クエストセレクトのシーンコントローラです。
    /// </summary>
    public class cSceneControllerHomeScenarioSelect : aSceneController
    {
        #region Constant

        /// <summary>
        /// BGM名
        /// </summary>
        private const string BgmName = "BGM_0003";

        #endregion Constant

        #region Member (Prefab Controller)

        /// <summary>
        /// 物語選択UIのプレハブコントローラ
        /// </summary>
        private cPrefabControllerHomeUIScenarioSelect m_Select = null;

        #endregion Member (Prefab Controller)
        
        #region Member (UI)

        /// <summary>
        /// くのいち体力UIのプレハブコントローラ
        /// </summary>
        private cPrefabControllerHomeUIQuestKunoichi m_KunoichiLife = null;

        #endregion Member (UI)

        #region Member (Variable)

        /// <summary>
        /// 物語番号
        /// </summary>
        private int m_Story = 0;

        /// <summary>
        /// 難易度
        /// </summary>
        private Samurai.App.Common.eQuestDifficulty m_Difficulty;

        #endregion Member (Variable)
        
        /// <summary>
        /// 初回呼び出し関数
        /// </summary>
        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// 毎回呼び出し関数
        /// </summary>
        public override void Update()
        {
            // 準備完了していない場合は更新しない
            if (!this.ExecWait)
                return;

            // 基底クラスの更新
            base.Update();
        }

        /// <summary>
        /// 非同期ロード関数
        /// ロードを行うコルーチンです。
        /// </summary>
        /// <returns>コルーチン</returns>
        public override System.Collections.IEnumerator Load()
        {
            // The loading indicator stays up until both UI controllers are built and is hidden
            // again just before LoadEnd.
            GenericUI.ShowLoading(true);

            // 物語番号を取得
            this.m_Story = SceneManager.GetValueInt("Story", false);
            // The difficulty travels between scenes as an int and is cast back to the enum, then
            // passed to the select UI when it is created.
            this.m_Difficulty = (Samurai.App.Common.eQuestDifficulty)SceneManager.GetValueInt("Difficulty", false);

            // ロード待機していたら終了
            while (!this.LoadWait)
                yield return null;

            // アセットバンドルバインダをロード
            cAssetBundleBinder bindper = ResourceManager.LoadBinder(
                "UI/Home", new string[]
                {
                    "UIQuestKunoichi",
                    "UIQuestMarker",
                    "UIScenarioSelectItem",
                    "UIScenarioSelect",
                });

            // ロード完了待機
            while (bindper.IsLoading)
                yield return null;

            // The mark atlas is loaded before the kunoichi life UI is created, and it stays loaded
            // until release() runs at the end of Exec.
            yield return cGameManager.StartCoroutine(GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(false));

            // くのいち体力UIのプレハブコントローラを生成
            this.m_KunoichiLife = new cPrefabControllerHomeUIQuestKunoichi(this);
            // Each create coroutine is awaited in turn, so the life UI exists before the select UI
            // starts building.
            yield return cGameManager.StartCoroutine(this.m_KunoichiLife.create(eLayer.UI));

            // 物語選択UIのプレハブコントローラを生成
            this.m_Select = new cPrefabControllerHomeUIScenarioSelect(this);
            yield return cGameManager.StartCoroutine(this.m_Select.create(this.m_Difficulty));

            // アセットバンドルバインダを破棄
            bindper.Release();

            GenericUI.ShowLoading(false);

            // ロード完了
            this.LoadEnd();
        }

        /// <summary>
        /// 解放関数
        /// </summary>
        private void release()
        {
            // Frees the mark atlas that Load loaded; Exec calls this once, after the selection has
            // finished.
            GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();
        }

        /// <summary>
        /// 実行関数
        /// </summary>
        /// <returns>コルーチン</returns>
        public override System.Collections.IEnumerator Exec()
        {
            // プレイBGM
            yield return cGameManager.StartCoroutine(this.playBGM());

            // 準備完了待機
            while (!this.ExecWait)
                yield return null;

            // プレハブコントローラ処理待機
            while (!this.m_Select.IsInitialize)
                yield return null;

            // プレハブコントローラ処理待機
            while (!this.m_KunoichiLife.IsInitialize)
                yield return null;

            // くのいち情報を設定
            this.m_KunoichiLife.setKunoichi(GameManager.ParamManager.Player.Kunoichi);

            // 初回表示演出待機
            while (this.IsFirstShowWait())
            {
                // IsFirstShowWait returns false in this class, so this loop never yields here.
                yield return null;
            }

            // 物語番号がない場合は仮に1章にしておきます
            if (this.m_Story <= 0)
            {
                // A story number of zero or less is replaced with 1, so the select UI always
                // starts from a valid chapter. The loop below runs its body at most once because
                // it ends with break.
                this.m_Story = 1;
            }

            // シーンが破棄されるまで繰り返し
            while (!this.IsDestroy)
            {
                // くのいち体力情報を表示
                this.m_KunoichiLife.Show(0);

                // 物語番号を設定
                this.m_Select.Story = this.m_Story;
            
                // 物語選択の実行
                yield return cGameManager.StartCoroutine(this.m_Select.execute());
                

                // 遷移先を取得
                this.m_Story = this.m_Select.Story;

                // くのいち体力情報を非表示
                this.m_KunoichiLife.Hide(0);

                // ループを抜ける
                break;
            }
            
            // 終了演出待機
            while (this.IsLastHideWait())
            {
                yield return null;
            }

            // 解放
            this.release();

            // A positive story number after selection means a story was picked. For example, 3 is
            // handed to the quest-select controller and that scene is opened. Zero or less sends
            // the player to the select UI's own destination instead.
            if (this.m_Story > 0)
            {
                // 物語番号を設定
                Samurai.App.Home.cSceneControllerHomeQuestSelect.setStoryNo(this.m_Story);
                // The BGM is not stopped on this path, so it carries on into the quest-select
                // scene.
                SceneManager.NextScene("HomeQuestSelect?Argument=0");
            }
            else
            {

                // BGMの停止
                yield return cGameManager.StartCoroutine(this.stopBGM());

                // Resets the quest-select controller's static state before leaving by any route
                // other than a chosen story.
                cSceneControllerHomeQuestSelect.InitializeStaticComponent();

                SceneManager.NextScene(this.m_Select.NextScene);
            }
        }

        /// <summary>
        /// 演出完了待機
        /// 初回表示演出が終わるまでの待機を行います。
        /// </summary>
        /// <returns>待機するかどうか</returns>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

        /// <summary>
        /// 終了演出待機
        /// 最終の非表示演出が終わるまでの待機を行います。
        /// </summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }

        #region Local Function

        /// <summary>
        /// BGM再生
        /// </summary>
        /// <returns>コルーチン</returns>
        private System.Collections.IEnumerator playBGM()
        {
            // The cue sheet is loaded only when it is not already present, so coming back to this
            // screen does not load it twice.
            if (!SoundManager.HasCueSheet(BgmName))
                yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName, false));

            SoundManager.PlayBGM(BgmName, true, string.Empty, string.Empty);
        }

        /// <summary>
        /// BGM停止
        /// </summary>
        /// <returns>コルーチン</returns>
        private System.Collections.IEnumerator stopBGM()
        {
            SoundManager.StopBGMReserved();
            SoundManager.ReleaseCueSheet(BgmName);

            // The yield break makes this an iterator, so it can be started as a coroutine that
            // finishes at once.
            yield break;
        }

        #endregion Local Function
    }
}
