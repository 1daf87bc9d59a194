/*
 * Runs the samurai upgrade (fusion) screen. Load reads the target and previous samurai from
 * cSceneControllerHomeUnitGrowthDetail.Prop into the shared cFusionUpgradeCalc, preloads the base
 * UI bundles and builds the base UI. Exec then alternates between a material-select panel and a
 * change-base list until fusion is chosen, the panel exits, or a menu scene is set. Exec must run
 * after Load, because it waits for m_Base and the demo setup uses the m_SynthUtil that Load
 * creates. m_NextScene, filled through CheckMenu, together with Calc.Error and the fusion flag,
 * decides the next scene. When fusion is chosen, the before and after samurai, kunoichi skill data
 * and up to ten material IDs go into GalnovoDemoDataPool before the demo scene starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    public class cSceneControllerHomeFusionUpgrade : aSceneController
    {
		//-----------------------------------------------------
		// プリローダー
		//-----------------------------------------------------
		private class cPreloaderBase : aAssetBundlePreloader
		{
			/// <summary>
			/// Load polls IsLoading until these binders finish, and only then creates m_Base.
			/// </summary>
			public override void StartLoad( cResourceManager rm )
			{
				StartLoadBinder( rm, "UI/Home",		"UIFusionUpgradeBase",	"UIFusionItem", "UIFusionMaterialSelect"	);
			}
		}
		/// <summary>
		/// Created with the controller, then released and set to null at the end of Exec.
		/// </summary>
		cPreloaderBase	m_PreloaderBase = new cPreloaderBase();

		/// <summary>
		/// Built lazily in Exec, so it stays null until Exec first runs, and it is released at the
		/// end of Exec along with m_PreloaderBase.
		/// </summary>
		private class cPreloaderList : aAssetBundlePreloader
		{
			public override void StartLoad( cResourceManager rm )
			{
				StartLoadBinder( rm, "UI/Home",		"UIFusionMaterialSelect" );
				StartLoadBinder( rm, "UI/Common", "UISortDialog", "UISortDialogItem" );
			}
		}
		cPreloaderList m_PreloaderList;

        private cPrefabControllerHomeUIFusionBase	m_Base;

		public cFusionUpgradeCalc					Calc { get { return m_UpgradeCalc; } set { m_UpgradeCalc = value; } }
		/// <summary>
		/// Starts with no base samurai; Load assigns BaseSamurai and a base change in Exec replaces
		/// it.
		/// </summary>
		cFusionUpgradeCalc							m_UpgradeCalc = new cFusionUpgradeCalc( null );

		//--------------------------------
		// ボタンフラグ
		public bool BtnExit			{ get { return m_Base.BtnExit; } }
        public bool BtnMenu			{ get { return m_Base.BtnMenu; } }

        /// <summary>
        /// Previous state of the target samurai, taken from the growth-detail Prop in Load.
        /// </summary>
        public cSamurai m_OldSam;
        /// <summary>
        /// Created once in Load from ParamManager; setupNextSceneFusionUpgradeDemo calls it to test
        /// the upgrade limit, so Load must have run first.
        /// </summary>
        cSynthUtil      m_SynthUtil;

        public override void Awake()
        {
            // カルク開放
            Calc.ClearMaterials();
            base.Awake();
        }
		//---------------------------------------------------------------------
		// 更新
		//---------------------------------------------------------------------
		public override void Update()
		{
			// Nothing is polled until ExecWait is true, so menu presses before then have no
			// effect.
			if( !ExecWait ) return;
			if( BtnMenu ){
				GenericUI.ShowGenericMenu();
			}

            base.Update();
		}

        //---------------------------------------------------------------------
        // ロード
        //---------------------------------------------------------------------
        public override IEnumerator Load()
        {
            GenericUI.ShowLoading( true );

			// The target and old samurai come from the growth-detail scene's Prop, which this
			// scene also writes back when the base changes and before the demo.
			Calc.BaseSamurai	= cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
			m_OldSam			= cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai;

			m_PreloaderBase.StartLoad( ResourceManager );

			//--------------------------------
            while( m_PreloaderBase.IsLoading ) yield return null;
			
            // The loading wait, the base UI creation and, if absent, the generic menu are pooled
            // and driven together; the loop below yields each frame while cCoroutine.Run reports
            // work left.
            ArrayList corList = new ArrayList();

			cCoroutine.Pool( cCoroutine.IsLoadWait( this ), corList );

			m_Base = new cPrefabControllerHomeUIFusionBase( this );
			cCoroutine.Pool( m_Base.Create( cPrefabControllerHomeUIFusionBase.eMode.Upgrade ), corList );

			if (GenericUI.IsNotExistGenericMenu)
			{
				cCoroutine.Pool(GenericUI.LoadGenericMenu(), corList);
			}

			while( cCoroutine.Run( corList ) ) yield return null;
			//-----------------------------------------
            if (m_SynthUtil == null)
            {
                // Built only if null, so another Load on this instance keeps the same helper.
                m_SynthUtil = new cSynthUtil(ParamManager);
            }
            
            GenericUI.ShowLoading( false );

            //-----------------------------------------

			LoadEnd();
        }

        //---------------------------------------------------------------------
        // フェーズ列挙
        //---------------------------------------------------------------------
        private enum eUpgradePhase
        {
            MaterialSelect = 0,         // 素材選択
            ChangeBase,                 // ベース侍変更

            Exit,                       // 終了
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            // Phase machine: MaterialSelect moves to ChangeBase or Exit, and ChangeBase always
            // returns to MaterialSelect.
            eUpgradePhase phase = eUpgradePhase.MaterialSelect;

			//-------------------------------
			// Mem ロードされるまで待つ
			while( m_Base == null ) yield return null;
			while( !ExecWait ) yield return null;

			while( !m_Base.IsInitialize ) yield return null;
			m_Base.Show();

            bool doFusion = false;      // 合成へ

			// m_PreloaderList starts null, so this branch builds and starts it on the first run.
			if( m_PreloaderList == null )
			{
				m_PreloaderList = new cPreloaderList();
				m_PreloaderList.StartLoad( ResourceManager );
			}

			if( m_PreloaderList.IsLoading ) yield return null;		// ロードが終わるまで待つ
			
			if( m_PreloaderList == null )
			{
				m_PreloaderList = new cPreloaderList();
				m_PreloaderList.StartLoad( ResourceManager );
			}

			if( m_PreloaderList.IsLoading ) yield return null;		// ロードが終わるまで待つ
			//-------------------------------

            List<cSamurai> singleSamurais = ParamManager.Player.GetMaterialSubdivisionSamuraiList();


			//-------------------------------------
            while( phase != eUpgradePhase.Exit )
            {
                switch( phase )
                {
                    /*-------------------------------------------------------
                     * 素材選択フェーズ
                     * ---------------------------------------------------*/
                    case eUpgradePhase.MaterialSelect:
                        cPrefabControllerHomeUIFusionMaterialSelect materialSelect =
                            new cPrefabControllerHomeUIFusionMaterialSelect( this,Calc );
                        // The single-material samurai list is fetched once before the loop and
                        // handed to every new select panel.
                        yield return cGameManager.StartCoroutine( materialSelect.Create( Calc.BaseSamurai,singleSamurais ) );
						while( !materialSelect.IsInitialize ) yield return null;
                        yield return cGameManager.StartCoroutine( materialSelect.Execute() );

						doFusion = materialSelect.DoFusion;

						// A change-base request is ignored when fusion was also requested; e.g.
						// DoFusion true and DoChangeBase true leads to Exit with doFusion set.
						bool doChangeBase = materialSelect.DoChangeBase && !doFusion;

						phase	= doChangeBase ? eUpgradePhase.ChangeBase : eUpgradePhase.Exit;

                        // The panel is destroyed on every pass, and a fresh one is created the
                        // next time this phase comes round.
                        materialSelect.Destroy();
                        materialSelect = null;
                        break;

                    /*-------------------------------------------------------
                     * ベース侍変更フェーズ
                     * ---------------------------------------------------*/
                    case eUpgradePhase.ChangeBase:

                        cPrefabControllerHomeUIFusionUpgradeChangeBaseList changeBaseList = new cPrefabControllerHomeUIFusionUpgradeChangeBaseList( this );
                        yield return cGameManager.StartCoroutine( changeBaseList.Execute() );

						// A null selection leaves the current base and calc as they were.
						if( changeBaseList.SelectSamurai != null )
						{
							cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai	= changeBaseList.SelectSamurai;
							Calc.BaseSamurai										= cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
							// OldSamurai is rebuilt from the new base so later before/after
							// comparisons start from it; the material list is then rechecked and
							// growth recalculated against the new base.
							cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai	= new cSamurai( Calc.BaseSamurai );
							Calc.CheckMaterialList();
							Calc.CalcGrowth();
						}

                        phase = eUpgradePhase.MaterialSelect;

                        changeBaseList.Destroy();
                        changeBaseList = null;

                        break;
                }

				// Checked after either phase; once a menu scene name is set the loop ends, even if
				// ChangeBase would have returned to MaterialSelect.
				if( m_NextScene != string.Empty ){
					phase = eUpgradePhase.Exit;
					break;					
				}
            }

			//-------------------------------
			if( m_PreloaderBase != null )
			{
				m_PreloaderBase.Release(); m_PreloaderBase = null;
			}
			
			if( m_PreloaderList != null )
			{
				m_PreloaderList.Release(); m_PreloaderList = null;
			}
			//-------------------------------

			m_Base.Hide();
			m_Base.Destroy();

			//---------------------------------------------
			// エラー
			if( Calc.Error )
			{
				// On a calc error the scene reloads itself and skips the fusion and menu
				// transitions, even when doFusion is set.
				SceneManager.NextScene( "HomeFusionUpgrade" );			
				yield break;
			}

			//---------------------------------------------
			// 合成
			if( doFusion )
			{
				// Priority: fusion demo first, then a menu-chosen scene, otherwise back to the
				// growth-detail scene.
				setupNextSceneFusionUpgradeDemo();
			}else if( m_NextScene != string.Empty )
			{
				SceneManager.NextScene( m_NextScene );
			}
			else
			{
				SceneManager.NextScene( "HomeUnitGrowthDetail" );
			}
        }
	
		//--------------------------------
		// メニュー文字列格納、確認
		private string	m_NextScene = string.Empty;
		/// <summary>
		/// Keeps the first non-empty name from GenericUI.GetNextSceneName; it is never cleared
		/// here, so later calls return true without asking again.
		/// </summary>
		public bool CheckMenu()
		{
			if( m_NextScene != string.Empty ) return true;

			m_NextScene = GenericUI.GetNextSceneName();
			if( m_NextScene != string.Empty ) return true;

			return false;
		}

		//-------------------------------------------------------------------
		// 合成、強化デモシーンセットアップ
		private void setupNextSceneFusionUpgradeDemo()
		{
            cFusionUpgradeCalc calc = m_UpgradeCalc;

            #region くノ一スキルあるかどうか
            bool hasKunoichi = false;
            uint kunoIndex = 0;
            uint[] kuno = ParamManager.GameServer.KunoichiSkill;

            // A skill counts as present only when the array is non-null, non-empty and its first
            // entry is not zero; e.g. {0, 5} gives false and {3} gives true.
            if (kuno != null && kuno.Length > 0)
            {
                hasKunoichi = (kuno[0] != kunoIndex);
            }

            if (hasKunoichi)
            {
                // With a skill present the whole array is passed on and the skill ID is fixed to
                // No003; otherwise both fields are reset to null and None.
                GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = kuno;
                GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.No003;
            }
            else
            {
                GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = null;
                GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.None;
            }

            #endregion くノ一スキルあるかどうか

            GalnovoDemoDataPool.SamuraiPowerup_GreatSuccess = false;
            // SamuraiOld is shown as the before state and BaseSamurai as the after state.
            GalnovoDemoDataPool.SamuraiPowerup_PreParam = calc.SamuraiOld;
            GalnovoDemoDataPool.SamuraiPowerup_NewParam = calc.BaseSamurai;
            GalnovoDemoDataPool.SamuraiPowerup_IsLevelMax = m_SynthUtil.checkUpgradeLimit(calc.BaseSamurai);

            #region Feeding数

            int intFeedingNum = 0;
            for (int intI = 0; intI < calc.FeedData.Count; intI++)
            {
                if (calc.FeedData[intI] != null)
                {
                    if (calc.FeedData[intI].ID != eSamurai.None)
                    {
                        intFeedingNum++;
                    }
                }
            }
            #endregion Feeding数

            #region マテリアル
            // Material slots are fixed at 10, so FeedData entries past the tenth are dropped and
            // missing or null entries become None; e.g. 3 feed entries fill slots 0 to 2 and leave
            // slots 3 to 9 as None.
            int DATA_MAX = 10;
            GalnovoDemoDataPool.SamuraiPowerup_Materials = new eSamurai[DATA_MAX];
            for (int intI = 0; intI < DATA_MAX; intI++)
            {
                if (intI < calc.FeedData.Count && calc.FeedData[intI] != null)
                {
                    GalnovoDemoDataPool.SamuraiPowerup_Materials[intI] = calc.FeedData[intI].ID;
                }
                else
                {
                    GalnovoDemoDataPool.SamuraiPowerup_Materials[intI] = eSamurai.None;
                }
            }
            #endregion

            // The demo scene, the scene preloaded for it, and the scene to open after the demo.
            string cur_scene = "Compose_unit";
            string preloadScene = "Compose_unit01";
            string next	= "HomeUnitGrowthDetail";

            // The growth-detail scene is asked to open in Detail when the base is null or at its
            // growth limit, and in Upgrade otherwise.
            if (calc.BaseSamurai != null)
            {
                //-------------------------------------
                // 限界チェック

                if (calc.BaseSamurai.checkGrowthLimit())
                {
                    // 限界
                    cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest	= cSceneControllerHomeUnitGrowthDetail.ePhase.Detail;
                }
				else
				{
					// まだ、行ける
					cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest	= cSceneControllerHomeUnitGrowthDetail.ePhase.Upgrade;
					// Only in the Upgrade case is OldSamurai replaced by a samurai built from the
					// upgraded base, so the next upgrade compares against this result.
					cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai	= new cSamurai( calc.BaseSamurai );
				}
                //--------------------------------------
            }
            else
            {
                cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest	= cSceneControllerHomeUnitGrowthDetail.ePhase.Detail;
            }

			SceneManager.NextDemoScene( cur_scene, preloadScene, next );
        }
    }
}
