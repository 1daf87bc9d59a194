/*
 * Runs the catalog screen in the home area. Load waits for LoadWait, switches to the home BGM when
 * needed, loads the catalog UI bundles, builds the background and catalog controllers, loads the
 * generic menu if it is absent, then calls LoadEnd. Exec sets up m_Util and waits for execution
 * and the background. It passes any pending quest and sub index from the static m_LocalData to the
 * catalog and runs it. It then releases the bundles and picks the next scene: a generic-menu
 * destination first, then the quest sequence when RequestQuest was called during the run,
 * otherwise HomeOptionTop.
 */
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Home.Catalog;
using Samurai.Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeCatalog : aSceneController
	{
		// 遷移情報
		private string m_NextsceneByCommonMenu = null;
	
		// コントローラ
		private Common.cPrefabControllerCommonBackground m_Background;
		private cPrefabControllerHomeUICatalog m_Catalog;
		private cCatalogUtil m_Util;
		
		// ローカルデータ
		private static cLocalData m_LocalData = null;

		// アセットバンドル
		private cAssetBundleBinder m_Binder;


		public cSceneControllerHomeCatalog()
		{
		}

		public override void Awake()
		{
			base.Awake();
			GenericUI.ShowTips (true);
			GenericUI.ShowDownload (true, 1.0f);
		}

		public override void Update()
		{
			
			// The base Update is skipped entirely until ExecWait turns true, so per-frame base
			// processing starts only once execution may begin.
			if( ExecWait == false ) return;                                     // ※

			base.Update();

		}




		public override IEnumerator Load()
		{
		
			GenericUI.ShowLoading(true);

			// 読込待ちまち
			while( LoadWait == false ) yield return null;                       // [*]1/4
				
			// ホームBGMに切り替え
			if (!SoundManager.IsPlayLastBGM)
			{
				yield return cGameManager.StartCoroutine(cSceneControllerHomeMain.PlayHomeBgm(true));
			}
		
			// アセットバンドル取得
			m_Binder = ResourceManager.LoadBinder
			(
				"UI/Home",
				new string[]
				{
					"UICatalog",
					"UICatalogListitem",
					"UICatalogListitemChapter",
					"UICatalogListitemChara",
					"UICatalogListitemMenu",
					"UICatalogItemTab",
				}
			);
			while( m_Binder.IsLoading ) yield return null;


			// 背景
			m_Background = new Common.cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_Background.create());
			
			// コントローラを初期化
			m_Catalog = new cPrefabControllerHomeUICatalog(this);
			yield return cGameManager.StartCoroutine(m_Catalog.Create());			

			// 共通メニュー	
			if (GenericUI.IsNotExistGenericMenu) {
				yield return cGameManager.StartCoroutine (GenericUI.LoadGenericMenu ());
			}

			GenericUI.ShowLoading(false);

			LoadEnd();

		}


		public override IEnumerator Exec()
		{

			// マネージャー生成して初期化			
			m_Util = new cCatalogUtil ();
			yield return cGameManager.StartCoroutine (m_Util.Init ());

			while( ExecWait == false ) yield return null;
			
			while( m_Background.IsInitialize != true ) yield return null;		

			// 背景表示
			m_Background.Show();
            
			// メニュー表示
			cQuestInfomation quest = null;
			int subidx = -1;

			// m_LocalData is static, so a request stored by RequestQuest outlives this instance.
			// It is read once here and cleared; with nothing pending, quest stays null and subidx
			// stays -1.
			if( m_LocalData != null )
			{
				quest = m_LocalData.m_Quest;
				subidx = m_LocalData.m_SubIndex;
				m_LocalData = null;
			}


	        GenericUI.ShowDownload (false, 1.0f);
			GenericUI.ShowTips(false);
	        

			yield return cGameManager.StartCoroutine(m_Catalog.Execute( quest, subidx ));


			// 背景	
			m_Background.Hide();
			
			// アセットバンドル	
			m_Binder.Release();
			m_Binder = null;
	
			// Because m_LocalData was cleared before Execute, a non-null value in the second
			// branch means RequestQuest was called during this run. A generic-menu destination
			// still takes priority over it.
			if (IsInterruptedByCommonMenu)
			{
				// 共通メニュー遷移
				SceneManager.NextScene( m_NextsceneByCommonMenu );
			}
			else if( m_LocalData != null )
			{
				// 次はクエストTOPに
				SoundManager.StopBGM();
				ParamManager.changeQuestSequence();
			}
			else
			{
				SceneManager.NextScene( "HomeOptionTop" );
			}

		}

		
		//!< fadein待ち
		protected override bool IsFirstShowWait()
		{
			return false;
		}
		
		//!< fadeout待ち
		protected override bool IsLastHideWait()
		{
			return false;
		}
		
		
		public IEnumerator ExecCommonMenu(  )
		{
			
			GenericUI.ShowGenericMenu();
			
			while( GenericUI.IsGenericMenuShow )
			{
			    CheckInterruptedByCommonMenu();		
			    yield return null;
			}
			
			
		}
		
		public  bool IsInterruptedByCommonMenu
		{
		    get{ return CheckInterruptedByCommonMenu(); }
		}


		/// <summary>
		/// Latches the first non-empty scene name from the generic menu. While the stored name is
		/// null or empty it is replaced by the current one, and once set it is kept. Returns true
		/// whenever the stored name is not the empty string.
		/// </summary>
		private bool CheckInterruptedByCommonMenu(  )
		{
			string NextsceneByCommonMenu = GenericUI.GetNextSceneName();


			if( m_NextsceneByCommonMenu == null )
			{
				m_NextsceneByCommonMenu = NextsceneByCommonMenu;
			}
			else if( m_NextsceneByCommonMenu == string.Empty )
			{
				m_NextsceneByCommonMenu = NextsceneByCommonMenu;
			}
			
			if( m_NextsceneByCommonMenu != string.Empty )
			{
				return true;
			}
			
			return false;
		}
		
		
		public cCatalogUtil Util
		{
			get{ return m_Util; }
		}

		/// <summary>
		/// Stores the quest and sub index in the static m_LocalData, where Exec checks for it after
		/// the catalog ends. The value is not cleared on the quest path, so the next Exec of this
		/// scene hands it to the catalog as its starting selection.
		/// </summary>
		public void RequestQuest( cQuestInfomation q, int subindex = -1  )
		{
			// クエスト導線用
			ParamManager.setQuestDemoSequence(q.ID);
			
			m_LocalData = new cLocalData();
			m_LocalData.m_Quest = q;
			m_LocalData.m_SubIndex = subindex;
		}
		
		// シーン間受け渡し用データクラス
		public class cLocalData
		{
			public cQuestInfomation	m_Quest;
			public int				m_SubIndex;
		}


	}
}
