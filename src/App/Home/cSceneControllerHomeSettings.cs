/*
 * Runs the home settings screen. Load fetches the settings and common UI bundles, creates the
 * settings UI and the shared option-top UI, switches the shared UI to its settings view, and loads
 * the voice cue sheet for the current kunoichi; Reload repeats only the voice step. Exec shows
 * both UIs, releases the binders, and then checks once per frame for a resolution change, a menu
 * press or a return press. A resolution change is applied at once and reverted unless the player
 * confirms it within ten seconds. On leaving, Exec saves the options, hides the UIs behind a fade,
 * releases the cue sheet and starts the next scene.
 */
using System.Collections;
using Samurai.Sound;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App.Home
{
    /// <summary>
    /// ホーム-設定のシーンコントローラです。
    /// </summary>
    public class cSceneControllerHomeSettings : aSceneController
    {
        #region Member (Prefab Controller)

        /// <summary>
        /// Both controllers are created in Load and used by Exec and Reload, so neither may be
        /// accessed before Load has run.
        /// </summary>
        private cPrefabControllerHomeUISettings m_UISettings= null;
        private cPrefabControllerHomeUIOptionTopCommon m_UICommon= null;
        #endregion

        #region Member (CueSheet)
        /// <summary>
        /// Built from the kunoichi ID in Load and Reload, and released at the end of Exec.
        /// </summary>
        string m_CueSheetName;
        #endregion

        #region local member
        /// <summary>
        /// The binders are kept as fields so Exec can release them once the UIs are initialized;
        /// each is set to null after release so it is released only once.
        /// </summary>
        cAssetBundleBinder m_Binder = null;
        cAssetBundleBinder m_BinderCommon = null;
        #endregion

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
        public override IEnumerator Load()
        {
            // ロード待機していたら終了
            while (!this.LoadWait)
                yield return null;

            // アセットバンドルバインダをロード
            m_Binder = ResourceManager.LoadBinder("UI/Home", new string[]
			{
				"UIOptionTopCommon",
                "UISettings",
			});
            // Both binders are requested before either is awaited, so the two bundle groups load
            // side by side.
            m_BinderCommon = ResourceManager.LoadBinder("UI/Common", new string[]
			{
				"Background",
                "ToggleSwitch",
                "Slider",
			});

            // ロード完了待機
            while (m_Binder.IsLoading)
                yield return null;

            while (m_BinderCommon.IsLoading)
                yield return null;

            // プレハブ UI
            m_UISettings = new cPrefabControllerHomeUISettings(this);
            yield return cGameManager.StartCoroutine(m_UISettings.Create());

            // プレハブ UI
            m_UICommon = new cPrefabControllerHomeUIOptionTopCommon(this);
            yield return cGameManager.StartCoroutine(m_UICommon.Create());

            // The shared option-top UI is switched to its settings view before it is shown.
            m_UICommon.changeToSettings();


            // くのいちボイスの読み込み
            m_CueSheetName = string.Format( "VO_KUNOICHI_{0:D3}", ( int )ParamManager.Player.Kunoichi.ID );
            // The D3 format pads the ID to three digits; for example, ID 7 gives VO_KUNOICHI_007.
            yield return cGameManager.StartCoroutine( cSoundManager.GetInstance().LoadCueSheet( m_CueSheetName ) );
            m_UISettings.CueSheetName = m_CueSheetName;


            // ロード完了
            this.LoadEnd();
        }

        /// <summary>
        /// リロード関数
        /// コルーチンでリロードを行います。
        /// </summary>
        /// <returns>コルーチン</returns>
        public override System.Collections.IEnumerator Reload()
        {
            // くのいちボイスの再読み込み
            m_CueSheetName = string.Format( "VO_KUNOICHI_{0:D3}", ( int )ParamManager.Player.Kunoichi.ID );
            // The name is rebuilt from the current kunoichi ID, so a kunoichi changed elsewhere
            // gets her own voice sheet.
            yield return cGameManager.StartCoroutine( cSoundManager.GetInstance().LoadCueSheet( m_CueSheetName ) );
            m_UISettings.CueSheetName = m_CueSheetName;
        }

        /// <summary>
        /// 実行関数
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator Exec()
        {
            // 準備完了待機
            while (!this.ExecWait)
                yield return null;

            while (!m_UISettings.IsInitialize)
            {
                yield return null;
            }

            while (!m_UICommon.IsInitialize)
            {
                yield return null;
            }

            m_UISettings.Show();
            m_UICommon.Show();

            // Settings input is enabled only after both UIs are shown, and it is turned off while
            // a resolution change is in progress.
            m_UISettings.CanSetting = true;

            string NextScene = string.Empty;

            // プレハブのロードをアンロード
            if (m_Binder != null)
            {
                // The bundles can be released here because both prefab UIs have already finished
                // initializing.
                m_Binder.Release();
                m_Binder = null;
            }
            if (m_BinderCommon != null)
            {
                m_BinderCommon.Release();
                m_BinderCommon = null;
            }

            // 初回表示演出待機
            while (this.IsFirstShowWait())
            {
                yield return null;
            }

            GenericUI.FadeIn();

            // シーンが破棄されるまで繰り返し
            while (!this.IsDestroy)
            {
                // A pending resolution request is checked first, so menu and return presses are
                // ignored on a frame that handles one.
                if( m_UISettings.ChangeResolution != cPrefabControllerHomeUISettings.eChangeResolution.None )
                {
                    m_UISettings.CanSetting = false;
                    bool bNewHighResolution = ( m_UISettings.ChangeResolution == cPrefabControllerHomeUISettings.eChangeResolution.High ) ;
                    // The request is cleared before any waiting starts, so each request is handled
                    // only once.
                    m_UISettings.ChangeResolution = cPrefabControllerHomeUISettings.eChangeResolution.None;

                    GenericUI.FadeOut();
                    while (GenericUI.IsFadePlaying)
                    {
                        yield return null;
                    }
                    // The new resolution is applied behind a full fade-out, and one frame passes
                    // before fading back in.
                    ParamManager.Option.SetFlag( ePlayerOptionFlag.HighResolution, bNewHighResolution );
                    ParamManager.Option.Apply();
                    yield return null;
                    GenericUI.FadeIn();

                    bool bYes = false;
                    // Gives the player ten seconds to confirm; time is reduced by each frame's
                    // deltaTime while the dialog is open.
                    float fLimitTime = 10.0f;
                    // The text key depends on the new setting; the revert message below uses the
                    // two keys the other way round.
                    string reso = !bNewHighResolution ? Text.Get( "OptionSettingsResolution3" ) : Text.Get( "OptionSettingsResolution2" );
                    string strMessage = string.Format( Text.Get( "OptionSettingsResolution4" ), reso );
                    // The callback records the answer. If the dialog is closed by the timeout,
                    // bYes stays false and the change is reverted.
                    GenericUI.ShowYesNoDialog(Text.Get( "OptionSettingsResolution1"), strMessage, delegate( bool yes ){ bYes = yes; }, 1 );
                    while( GenericUI.IsShowDialog )
                    {
                        yield return null;
                        fLimitTime -= UnityEngine.Time.deltaTime;
                        if( fLimitTime <= 0.0f )
                        {
                            // Once the time runs out, this close call is repeated every frame
                            // until the dialog reports that it is closed.
                            GenericUI.CloseYesNoDialog();
                        }
                    }
                    if( !bYes )
                    {
                        GenericUI.FadeOut();
                        while (GenericUI.IsFadePlaying)
                        {
                            yield return null;
                        }
                        // Declining or timing out restores the opposite flag, which is the
                        // previous resolution, again behind a fade.
                        ParamManager.Option.SetFlag( ePlayerOptionFlag.HighResolution, !bNewHighResolution );
                        ParamManager.Option.Apply();
                        yield return null;
                        // Brings the settings UI's resolution control back in line with the
                        // restored option.
                        m_UISettings.ResetResolution();
                        GenericUI.FadeIn();

                        reso = !bNewHighResolution ? Text.Get( "OptionSettingsResolution2" ) : Text.Get( "OptionSettingsResolution3" );
                        strMessage = string.Format( Text.Get( "OptionSettingsResolution5" ), reso );
                        GenericUI.ShowCommonDialog(Text.Get( "OptionSettingsResolution1"), strMessage, 3 );
                        while( GenericUI.IsShowDialog )
                        {
                            yield return null;
                        }
                    }
                    // Settings input is turned back on whether the change was kept or reverted.
                    m_UISettings.CanSetting = true;
                }
                else if (m_UICommon.PressMenu())
                {
                    yield return cGameManager.StartCoroutine(m_UICommon.executeMenu());

                    // An empty NextScene means the menu closed without choosing a scene, so the
                    // loop keeps running.
                    if (m_UICommon.NextScene != string.Empty)
                    {
                        NextScene = m_UICommon.NextScene;
                        break;
                    }
                }
                else if (m_UICommon.PressReturn())
                {
                    // Returning to the option top is the only exit that uses the additive load
                    // below.
                    NextScene = "HomeOptionTop";
                    break;
                }
                // Waits one frame between checks.
                yield return null;
            }

            // 設定を保存
            ParamManager.Option.Save();

            // UIを非表示
            GenericUI.FadeOut();
            // Options are saved before the fade, and the UIs are hidden only after the screen is
            // fully faded out.
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }
            m_UISettings.Hide();
            m_UICommon.Hide();

            // くのいちボイスのキューシートを破棄
            cSoundManager.GetInstance().ReleaseCueSheet( m_CueSheetName );

            // 終了演出待機
            while (this.IsLastHideWait())
            {
                yield return null;
            }

            // The option top is loaded additively; every other destination uses the default scene
            // mode.
            if (NextScene == "HomeOptionTop")
            {
                SceneManager.NextScene(NextScene, eSceneMode.Additive);
            }
            else
            {
                SceneManager.NextScene(NextScene);
            }
        }

        /// <summary>
        /// 演出完了待機
        /// 初回表示演出が終わるまでの待機を行います。
        /// </summary>
        /// <returns>待機するかどうか</returns>
        protected override bool IsFirstShowWait()
        {
            // Returns false, so Exec's first-show and last-hide waits never yield.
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
    }
}
