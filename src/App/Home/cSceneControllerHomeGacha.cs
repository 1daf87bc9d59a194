/*
 * Runs the gacha screen. Load loads the tutorial voice cue sheets when needed, the gacha operation
 * data, the UI bundles, the UI and the background, then preloads through
 * cResourceLoader.GachaCMLoad while raising the download bar. Exec plays the BGM, runs the gacha
 * UI and chooses the next scene. Index, Result and ResultBonus live in a static cLocalData, so
 * they carry over from one instance of this scene to the next, such as across a demo that returns
 * to HomeGacha. Every exit except the demo one destroys the shared operation data, clears the
 * static data and releases the BGM cue sheet, and m_next_scene takes priority over all other
 * exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Samurai.Network;

namespace Samurai.App.Home
{
    public class cSceneControllerHomeGacha : aSceneController
    {
        /// <summary>
        /// These two sheets are loaded only during the first tutorial and released on that
        /// tutorial's exit path.
        /// </summary>
        private const string VoiceCueSheet = "VO_HOME";
        private const string TutorialCueSheet = "VO_TUTORIAL";
        /// <summary>
        /// Loaded in Exec if missing, and stopped and released on every exit except the demo path.
        /// </summary>
        private const string BgmName = "BGM_0069";
        
        private cPrefabControllerHomeUIGacha m_Contents;
        private Common.cGachaOperationData m_GachaOpData;
        private Common.IBackground m_Background;
        
        //---------------------------------------------
        // static共通パラメータ
        private class cLocalData
        {
            public int m_Index;
            public cItemParam[] m_Result;
            public cItemParam[] m_ResultBonus;
        };
        //ﾕｰｻﾞｰ情報をUnload時に消すので、staticに切り替え
        private  static cLocalData m_LocalData;

        /// <summary>
        /// Drops the shared data, so the properties return -1 and null until Load creates a new
        /// cLocalData.
        /// </summary>
        public static void InitializeStaticComponent()
        {
            m_LocalData = null;
        }

        //---------------------------------------------

		//--------------------------------
		//  メニュー文字列
		private string	m_next_scene = string.Empty;
		/// <summary>
		/// Keeps the first non-empty menu scene name; once set, later calls return true without
		/// asking GenericUI again.
		/// </summary>
		public bool CheckMenu()
		{
			if( m_next_scene != string.Empty ) return true;

			m_next_scene = GenericUI.GetNextSceneName();
			if( m_next_scene != string.Empty ) return true;

			return false;
		}
		/// <summary>
		/// Sets the destination directly; Exec checks it before any other exit.
		/// </summary>
		public string NextScene{ set{ m_next_scene = value;} }

        public override void Awake()
        {
            base.Awake();
        }
        //---------------------------------------------------------------------
        // 更新
        //---------------------------------------------------------------------
        public override void Update()
        {
            if (!ExecWait) return;

            base.Update();
        }

        //---------------------------------------------------------------------
        // ロード
        //---------------------------------------------------------------------
        public override IEnumerator Load()
        {
            while (!LoadWait) yield return null;
            GenericUI.ShowTips(true);
            // The download bar is shown at 0.1, and the preload step below raises it toward 0.99.
            GenericUI.ShowDownload(true, 0.1f, true, 0.99f);
            //--------------------------------------------------
            // ボイスキューシートをロード
            var tutorial = GameManager.ParamManager.TutorialTable;

            // Loaded only in the first tutorial and only if VO_HOME is not already present, in
            // which case the tutorial sheet is loaded alongside it.
            if (tutorial.IsPlayingFirstTutorial && !SoundManager.HasCueSheet(VoiceCueSheet))
            {
                yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet(VoiceCueSheet, false) );
                yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet(TutorialCueSheet, false) );
            }

            m_GachaOpData = Common.cGachaOperationData.create();
            yield return cGameManager.StartCoroutine(m_GachaOpData.load());

			cAssetBundleBinder Binder = ResourceManager.LoadBinder( "UI/Home", "UIGachaFront", "UIGachaBG", "UIGachaDialog", "UIGachaBannerItem", "UIGacha" );
			while( Binder.IsLoading ) yield return null;

			//ガチャ本体
            m_Contents = new cPrefabControllerHomeUIGacha( this );
            yield return cGameManager.StartCoroutine(m_Contents.Create());
			
			if( GenericUI.IsNotExistGenericMenu )
			{
				yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
			}

			// Released once the gacha UI and the generic menu exist.
			Binder.Release();

			//--------------------------------------------------
			//高スペック端末は背景演出ありのパターンに
			if( GameManager.HighSpecMode ){
				m_Background = new Common.cPrefabControllerCommonBackground( this );
			}else{
				// 低スペ端末ではガチャ結果がある場合のみ背景演出を入れる
				 m_Background = Result != null ? new Common.cPrefabControllerCommonBackground( this ) : Common.cPrefabControllerCommonBackground.Null;
			}
			
			yield return cGameManager.StartCoroutine( m_Background.create() );

			//--------------------------------------------------

            // プレロード
            if( m_LocalData == null ){
                // An existing instance is kept, so a result stored by an earlier visit stays
                // available.
                m_LocalData = new cLocalData();
            }

            // Progress starts at 0.1 and each callback adds 0.89/m; if it runs m times with the
            // same m the bar reaches 0.99, e.g. m = 4 gives 0.3225, 0.545, 0.7675, 0.99.
            float sum = 0.1f;
            cResourceLoader rl = new cResourceLoader();
            yield return cGameManager.StartCoroutine(rl.GachaCMLoad(m_GachaOpData, (m) => { sum += 0.89f / m; GenericUI.SetDownloadTargetRateDirectRise(sum); }));

            GenericUI.ShowDownload(false, 1, true, 0.99f);
            GenericUI.ShowTips(false);
            LoadEnd();
        }

        //---------------------------------------------------------------------
        // Update Data
        //---------------------------------------------------------------------
        public override IEnumerator Reload()
        {
            // Refetches the operation data and refreshes the existing UI without rebuilding it, so
            // m_Contents must already exist from Load.
            m_GachaOpData = Common.cGachaOperationData.create();
            yield return cGameManager.StartCoroutine(m_GachaOpData.load());
            yield return cGameManager.StartCoroutine( m_Contents.reload() );
            LoadEnd();
        }

        /// <summary>
        /// ガチャ開封用のデータ
        /// </summary>
        public Common.cGachaOperationData GachaOperationData
        {
            get { return m_GachaOpData; }
        }

        #region SharedParam

        /// <summary>
        /// ガチャ種類
        /// </summary>
        public int Index
        {
            // Returns -1 when no shared data exists, and the setter drops the value in that case.
            get { return m_LocalData == null ? -1 : m_LocalData.m_Index; }
            set { if ( m_LocalData != null ) m_LocalData.m_Index = value; }
        }

        /// <summary>
        /// ガチャ結果
        /// </summary>
        public cItemParam[] Result
        {
            // Null when no shared data exists or no result has been stored.
            get { return m_LocalData == null ? null : m_LocalData.m_Result; }
            set { if ( m_LocalData != null ) m_LocalData.m_Result = value; }
        }

        /// <summary>
        /// ガチャ結果（おまけ）
        /// </summary>
        public cItemParam[] ResultBonus
        {
            get { return m_LocalData == null ? null : m_LocalData.m_ResultBonus; }
            set { if ( m_LocalData != null ) m_LocalData.m_ResultBonus = value; }
        }

        #endregion SharedParam

        /// <summary>
        /// 同一シーンのリロードを許可しないシーンであるか
        /// （※シーン破棄時にガチャオペデータを破棄したくないがために作る特別ルートです）
        /// </summary>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

 		protected override bool IsLastHideWait()
        {
            return false;
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            #region Load

            if (!SoundManager.HasCueSheet(BgmName))
                yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName, false));

            SoundManager.PlayBGM( BgmName, true, "", "" );

            #endregion Load

            //----------------------------------
			Common.cTutorialTable tutorial = GameManager.ParamManager.TutorialTable;

            #region UI wait

            while (!ExecWait)
                yield return null;

            while (!m_Background.IsInitialize)
                yield return null;

            // The background is shown only after it reports initialized, and hidden once the gacha
            // UI finishes.
            m_Background.Show(0f);
            yield return cGameManager.StartCoroutine(m_Contents.Execute());
			m_Background.Hide(0f);

            #endregion UI wait

            #region Finalize

            //--　次シーンがある場合は別のシーンへ
            if (m_next_scene != string.Empty)
            {
                // Menu exit: full cleanup, then the chosen scene.
                Common.cGachaOperationData.destroy();
                m_LocalData = null;
                SoundManager.StopBGMReserved();
                SoundManager.ReleaseCueSheet(BgmName);
                SceneManager.NextScene(m_next_scene);
                yield break;
            }

            // UIデモやるデモ
            if ( m_Contents.DemoName != null && m_Contents.CutName != null )
            {
                // The demo path keeps the static data and the BGM so HomeGacha can pick them up
                // after the demo, and it destroys the operation data only on low-spec devices.
                if ( !GameManager.HighSpecMode ) {
                    Common.cGachaOperationData.destroy();
                }
                SceneManager.NextDemoScene( m_Contents.DemoName, m_Contents.CutName, "HomeGacha", true );
                yield break;
            }

            //--　終了
            Common.cGachaOperationData.destroy();
            m_LocalData = null;
            SoundManager.StopBGMReserved();
            SoundManager.ReleaseCueSheet(BgmName);

            // チュートリアルを終えていないので別のシーンへ
            if ( tutorial.IsPlayingFirstTutorial )
            {
                // During the first tutorial the voice sheets from Load are released and the quest
                // sequence is advanced instead of choosing a scene here.
                SoundManager.ReleaseCueSheet(TutorialCueSheet);
                SoundManager.ReleaseCueSheet(VoiceCueSheet);

                GameManager.ParamManager.changeQuestSequence();
                yield break;
            }

            //--　再入
            if ( m_Contents.ReEnter )
            {
                // Re-entry reloads HomeGacha with the static data already cleared above.
                SceneManager.NextScene( "HomeGacha" );
                yield break;
            }

            SceneManager.NextScene("HomeMain");

            #endregion Finalize
        }
    }
}
