/*
 * Runs the evolution fusion screen for a samurai taken from the unit growth detail scene. Load
 * runs the load wait, the fusion base UI in Evolve mode and, when absent, the generic menu as
 * pooled coroutines stepped together. Exec drives a phase loop. Standby builds and runs a standby
 * UI, then either moves to FusionConfirm or ends; FusionConfirm shows a confirm dialog, calls
 * execFusion on Yes, and returns to Standby if no new samurai comes back. After the loop, a
 * remaining m_OldSam starts the evolution demo through RequestDemo; otherwise the scene moves on.
 */
using Samurai.App.Common;
using Samurai.App.Generic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
	// 進化合成シーン
	public class cSceneControllerHomeFusionEvolve : aSceneController
	{
		// 合成フェーズ
		private enum ePhase : int
		{
			None = 0,
			Init,
			Standby,
			FusionConfirm,
			Exit
		}
		
		// ユーティリティクラス
		private cSynthUtil m_SynthUtil;
		
		// フェーズ
		private ePhase m_Phase = ePhase.None;
		
		// 各種コントローラ
		private cPrefabControllerHomeUIFusionBase m_Base;
		private cPrefabControllerHomeUIFusionEvolveStandby m_Standby;
		private cPrefabControllerHomeUIFusionEvolveConfirmDlg m_Confirm;
		
		// 進化元サムライ.
		public cSamurai m_OldSam = null;
		// 進化済みサムライ.
		public cSamurai m_NewSam = null;
		// 進化対象.
		public cSamurai m_Target = null;
		// 進化コスト
		public int m_Cost = 0;
		// 使用した素材.
		public uint[] m_Materials = null;
		
		// 遷移先.
		private string m_next_scene = string.Empty;
		
		public cSceneControllerHomeFusionEvolve()
		{
		}

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{

			if( ExecWait == false ) return;                                     // ※
			// Once ExecWait is true, the generic menu opens whenever the base UI reports its menu
			// button.
			if (this.BtnMenu) {
				GenericUI.ShowGenericMenu();
			}
			
			base.Update();

		}

		public override IEnumerator Load()
		{
			
			GenericUI.ShowLoading(true);
			
			// 対象のサムライを取得.
			m_Target = cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
			m_OldSam = cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai;
			
			// 必要なすべてを読込.
			ArrayList corList = new ArrayList();
			
			// [*] 読込待ち.
			cCoroutine.Pool(this.IsLoadWait(), corList);
			
			// コントローラを初期化.
			m_Base = new cPrefabControllerHomeUIFusionBase(this);
			cCoroutine.Pool(m_Base.Create(cPrefabControllerHomeUIFusionBase.eMode.Evolve), corList);
			
			// 共通メニュー	
			if (GenericUI.IsNotExistGenericMenu) {
				cCoroutine.Pool (GenericUI.LoadGenericMenu (), corList);
			}
			
			// The pooled coroutines are stepped together each frame until cCoroutine.Run returns
			// false.
			while (cCoroutine.Run(corList)) {
				yield return null;
			}
			
			GenericUI.ShowLoading(false);
			
			// 読込終了.
			LoadEnd();
			
		}
		
		
		public override IEnumerator Exec()
		{
			// データ修正
			m_Materials = null;
			
			// マネージャー生成して初期化
			m_SynthUtil = new cSynthUtil (ParamManager);
			
			// ベースUIが生成されるまで待つ.
			m_Phase = ePhase.Standby;

			
			while( m_Base == null ) yield return null;
			while( ExecWait == false ) yield return null;                       // ※
			while( m_Base.IsInitialize != true ) yield return null;				// [*]1/4	コントローラ初期化終わってるかどうか
			
			// ベースUIを表示.
			m_Base.Show();
			
			// m_Phase starts at Standby. Only Standby and FusionConfirm have cases, and Exit ends
			// the loop.
			while (m_Phase != ePhase.Exit)
			{
				switch (m_Phase)
				{
				case ePhase.Standby:					// 合成待機状態
					// The standby UI is loaded from its prefab and instantiated fresh on each
					// entry to Standby, then destroyed when its Execute returns.
					if (m_Standby == null)
					{
						m_Standby = new cPrefabControllerHomeUIFusionEvolveStandby(this);
						
						var rm = ResourceManager;
						var ab = rm.Load("UI/Home/UIFusionEvolveStandby", false);
						while (ab.IsLoading) yield return null;
						rm.InstantiatePrefabUI(ab.Object, m_Standby, eLayer.UI);
						ab.Unload(false);
					
						// 待機状態UI開始
						yield return cGameManager.StartCoroutine(m_Standby.Execute());
						
						// 合成する場合は遷移
						if (m_Standby.DoFusion) {
							m_Phase = ePhase.FusionConfirm;
						} else {
							m_Phase = ePhase.Exit;
							
							// Clearing m_OldSam marks that no evolution took place, which selects
							// the plain scene change after the loop instead of the demo.
							this.m_OldSam = null;
						}
						
						// 待機状態削除
						m_Standby.Destroy(true);
						m_Standby = null;
					}
					
					break;
					
				case ePhase.FusionConfirm:				// 合成確認
					m_Confirm = new cPrefabControllerHomeUIFusionEvolveConfirmDlg(this);
					yield return cGameManager.StartCoroutine(m_Confirm.Create());
					while( m_Confirm.IsInitialize != true ) yield return null;			// [*]1/2
					
					// 確認ダイアログ セットアップ
					yield return cGameManager.StartCoroutine(m_Confirm.SetUp(m_Target));
					
					SoundManager.PlaySE ("se009", false, string.Empty, string.Empty);
					
					// 確認ダイアログ 表示
					m_Confirm.Show();
					m_Confirm.RepositionItem();
					GenericUI.FadeIn ();
					
					// YES or NO 押されたら進行
					{
						bool chkYes = false;

						// chkYes is assigned before PressNo is read, so it holds which of the two
						// buttons ended the wait.
						while (!(chkYes = m_Confirm.PressYes) && !m_Confirm.PressNo)
						{
							yield return null;													// [*]1/5	確認待ち	
						}
						
						// サムライのThumb参照を解放する.
						yield return cGameManager.StartCoroutine(m_Confirm.ReleaseThumb());
						
						// フェードアウト
						GenericUI.FadeOut ();
						
						// YESの場合は合成
						if (chkYes == true)
						{
							// 通信して合成
							yield return cGameManager.StartCoroutine(execFusion ());
							
							// A null m_NewSam means execFusion produced no samurai, and the
							// standby screen is shown again.
							if (m_NewSam == null)
							{
								m_Phase = ePhase.Standby;
							}
							else
							{
								// 正常に合成できた
								m_Phase = ePhase.Exit;
							}
						}
						else
						{
							m_Phase = ePhase.Standby;
						}
						
						// 削除
						m_Confirm.Destroy(true);
						m_Confirm = null;
					}
					
					break;
				}
				
				// 終了チェック
				if (BtnExit && !GenericUI.IsGenericMenuShow )
				{
					break;		
				}
				
				yield return null;
			}
			
			// アウトロ開始
			
			// ベースを非表示.
			m_Base.Hide();
			m_Base.Destroy( true );
			
			// 成長詳細から.
			if (this.m_OldSam == null)
			{
				//指定あれば戻る.
				if (cSceneControllerHomeUnitGrowthDetail.Prop!=null)
				{
					// 遷移はしない.
				}
			}
			else
			{
				// Reached whenever m_OldSam is still set; the demo scene change replaces the
				// normal transition below.
				RequestDemo();
				yield break;
			}
			

			
			// 画面遷移
			
			if ( m_next_scene != string.Empty )
			{
				SceneManager.NextScene(m_next_scene);			// 次掲示
			}		
			else
			{
				SceneManager.NextScene("HomeUnitGrowthDetail");			// ※
			}

		}

		protected override bool IsFirstShowWait()
		{
			return false;
		}
		
		protected override bool IsLastHideWait()
		{
			return false;
		}
		
		// 終了ボタン
		public bool BtnExit
		{
			get { return m_Base.BtnExit; }
		}
		
		public bool BtnMenu
		{
			get { return m_Base.BtnMenu; }
		}
		
		public cSynthUtil SynthUtil
		{
		    get{ return m_SynthUtil; }
		}
		
		/// <summary>
		/// Nothing in this class assigns m_Materials except the clearing in Exec, so it must hold
		/// serials before this runs. Each serial is mapped to its samurai ID, with 0 kept as
		/// eSamurai.None, before the synthesis call; m_NewSam becomes its resulting samurai.
		/// </summary>
		private IEnumerator execFusion()
		{
			m_NewSam = null;
			m_MatSamIDs = new eSamurai[m_Materials.Length];
			
			for (int i = 0; i < m_Materials.Length; i++)
			{
				m_MatSamIDs[i] = eSamurai.None;
				
				uint serial = m_Materials[i];
				if (serial == 0)
				{
					continue;
				}
				
				cSamurai sam = ParamManager.Player.findSamurai(serial);
				
				m_MatSamIDs[i] = sam.ID;
			}
			
			yield return cGameManager.StartCoroutine(m_SynthUtil.synthEvolution(m_Target, m_Materials, m_Cost));
			
			m_NewSam = m_SynthUtil.getSynthSamurai();
		}
		
		// メニュー押下でシーンチェンジするかどうか
		public bool CheckMenu()
		{
            // Latches the first non-empty destination from the generic menu; once set, later calls
            // return true without asking again.
            if (m_next_scene != string.Empty)
			{
				return true;
			}
			
			m_next_scene = GenericUI.GetNextSceneName();
			if( m_next_scene != string.Empty )
			{
				return true;
			}
			
			return false;
		}

		private eSamurai[] m_MatSamIDs;  //!< 素材にされたサムライのサムライID
        
        
        private void RequestDemo()
        {
          	GalnovoDemoDataPool.SamuraiRarityup_PreParam = m_OldSam;
			GalnovoDemoDataPool.SamuraiRarityup_NewParam = m_NewSam;

			// matCount counts the non-None IDs, and the first matCount entries are then copied by
			// position. For IDs [A, B, None], matCount is 2 and the demo receives [A, B].
			int matCount = 0;
			for (int i = 0; i < m_MatSamIDs.Length; i++)
			{
				if (m_MatSamIDs[i] != eSamurai.None && m_MatSamIDs[i] != eSamurai.None)
				{
					matCount++;
				}
			}
			
			GalnovoDemoDataPool.SamuraiRarityup_Materials = new eSamurai[matCount];
			for (int i = 0; i < matCount; i++)
			{
				if( m_MatSamIDs[i] != eSamurai.None )
				{
					GalnovoDemoDataPool.SamuraiRarityup_Materials[i] = m_MatSamIDs[i];
				}
				else
				{
					GalnovoDemoDataPool.SamuraiRarityup_Materials[i] = eSamurai.None;
				}
			}

			SceneManager.NextDemoScene("Evolution_unit", "Evolution_unit", "HomeUnitGrowthDetail", new string[0]);
			
            
        }

	}
}
