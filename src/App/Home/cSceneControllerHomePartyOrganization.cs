/*
 * Runs the party organization screen. Load recovers the quest deck, preloads the UI bundles
 * through the nested cPreloader, builds the background and party UI, and then releases the
 * preload. Exec shows both panels and runs the party UI's initDisp and execute coroutines while
 * unit detail assets are preloaded. When the UI has chosen a scene to move to, Exec stops the
 * quest BGM and goes there. When the UI chose none, the next scene depends on nextQuestID and on
 * the previous scene.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App.Home 
{
	public class cSceneControllerHomePartyOrganization : aSceneController
	{
		#region cPreloader
		private class cPreloader : aAssetBundlePreloader
		{
			public cPreloader() : base(){}

			/// <summary>
			/// Starts a binder for the party UI prefabs and a load of the common background bundle.
			/// </summary>
			public override void StartLoad( cResourceManager rm )
			{
				StartLoadBinder( rm, "UI/Home", new string[] { "UIPartyOrganization", "UIPartyOrganizationBG", "UIPartyOrganizationDialog", "UIMobileItem" } );
				StartLoadAssetBundle( rm, "UI/Common/Background" );
			}
		}
		#endregion

		#region field

		private cPrefabControllerHomeUIPartyOrganization m_PartyOrganization;
		private cPrefabControllerCommonBackground m_UIBackground;
		/// <summary>
		/// Zero means no quest was chosen. A non-zero value set through nextQuestID makes Exec
		/// return to HomeQuest with this quest.
		/// </summary>
		private ushort m_nextQuestID = 0;
		private int m_nextStageQuestID = 0;
		
		// 次のシーン
		private string NextScene = "HomeMain";
		private const string HomeQuest = "HomeQuestSelect";
		private const string HomeMultiPlay = "HomeMultiPlay";
		private const string QuestBgmName = "BGM_0003";
		#endregion
		#region method

		public cSceneControllerHomePartyOrganization() : base () {}
		public override void Awake()
		{
			base.Awake();
		}
		public override void Update()
		{
			if( ! this.ExecWait ) return;
			base.Update();
		}
		
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			// インゲーム中にHPが満たんでいない一部ユニットが編成対象から外れ各クエスト編成を組むように変更
			GameManager.ParamManager.Player.RecoveryQuestDeck(); 

			while( ! this.LoadWait ) yield return 0;

			cPreloader preloader = new cPreloader();
			preloader.StartLoad( ResourceManager );
			while( preloader.IsLoading ) yield return 0;

			// Both create coroutines are pooled into one list and driven by cCoroutine.Run, which
			// the loop below calls each frame until it returns false.
			ArrayList coroutineList = new ArrayList();
			
			m_UIBackground = new cPrefabControllerCommonBackground( this );
			cCoroutine.Pool( m_UIBackground.create(), coroutineList );

			m_PartyOrganization = new cPrefabControllerHomeUIPartyOrganization(this);
			cCoroutine.Pool( m_PartyOrganization.Create(), coroutineList );

			while( cCoroutine.Run( coroutineList ) ) yield return 0;
			// The preload is released only after both panels have been built.
			preloader.Release();

			// NextSceneNameが取得できていなかったらローディング完了後取得
			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
			}

			GenericUI.ShowLoading(false);
			
			this.LoadEnd();
		}

		/// <summary>
		/// ゲッター・セッター　次のクエストID
		/// バトル処理中以外で使用時を想定
		/// </summary>
		public ushort nextQuestID
		{
			get	{ return m_nextQuestID; } 
			set	{ m_nextQuestID = value; }
		}

		public int nextStageQuestID
		{
			get { return m_nextStageQuestID;  }
			set { m_nextStageQuestID = value; }
		}

		public bool fromQuest
		{
			// True when the previous scene was the quest select screen.
			get { return (SceneManager.PreviousSceneName == HomeQuest); }
		}

		public override IEnumerator Exec()
		{
			// 実行処理準備が完了するのを待つ
			while( ! this.ExecWait ) yield return 0;
			while( ! m_PartyOrganization.IsInitialize ) yield return 0;
			while( ! m_UIBackground.IsInitialize ) yield return 0;

			//表示開始
			m_PartyOrganization.Show();
			m_UIBackground.Show();
			
			// 表示開始が完了するのを待つ
			while( this.IsFirstShowWait() ) yield return 0;

			// initDisp runs after the show wait, and the next line then waits until the party UI
			// reports its critical section free.
			yield return cGameManager.StartCoroutine( m_PartyOrganization.initDisp() );
			while( !m_PartyOrganization.isFreeCriticalSection() ) yield return 0;

			Debug.Log(eTTY.Home, "PartyOrganization:Exec(Scene)");

			// Unit detail assets are preloaded while the party UI runs and released once it ends.
			cUnitStatusDetailPreloader preloader = new cUnitStatusDetailPreloader();
			preloader.StartLoad( ResourceManager );

			//フェードイン開始
			GenericUI.FadeIn();
			
			yield return cGameManager.StartCoroutine( m_PartyOrganization.execute() );

			//フェードアウト開始
			GenericUI.FadeOut();
			preloader.Release();

			// The quest BGM is stopped and its cue sheet released only when that sheet is loaded
			// and the UI chose a scene to move to.
			bool quest_bgm = SoundManager.HasCueSheet( QuestBgmName );
			if( quest_bgm && (m_PartyOrganization.NextScene != string.Empty) ) yield return cGameManager.StartCoroutine( this.stopQuestBGM() );
			
			// フェードアウト開始が終了するのを待つ
			while( GenericUI.IsFadePlaying ) yield return 0;

			// 表示終了処理
			m_PartyOrganization.Hide();
			m_UIBackground.Show();
			
			// 表示終了処理が完了するのを待つ
			while( this.IsLastHideWait() ) yield return 0;
			
			// An empty NextScene from the UI means return. A set quest ID wins; otherwise the
			// screen goes back to HomeQuest or HomeMultiPlay if that was the previous scene, and
			// otherwise to HomeMain. For example, quest 5 with stage quest 12 passes "5", "12" and
			// "0", with this scene as the return name.
			if( m_PartyOrganization.NextScene == string.Empty )
			{
				// クエスト画面からの遷移の場合
				if (m_nextQuestID != 0)
				{
					SceneManager.NextScene(HomeQuest, cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.questID, string.Empty + m_nextQuestID ),
					                                  cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.stageQuestID, string.Empty + m_nextStageQuestID ),
					                                  cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.Argument,     string.Empty + 0 ),
					                                  cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.ReturnSceneName, "HomePartyOrganization"));
				}
				// パーティ編成からの遷移の場合
				else if (SceneManager.PreviousSceneName == HomeQuest)
				{
					SceneManager.NextScene(HomeQuest, cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.backFromHomePartyOrganization));
				}
				else if (SceneManager.PreviousSceneName == HomeMultiPlay)
				{
					SceneManager.NextScene(HomeMultiPlay, cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.backFromHomePartyOrganization));
				}
				// ホーム画面への遷移
				else
				{
					SceneManager.NextScene( NextScene );
				}
			}
			else
			{
				// 次のシーンを予約する
				SceneManager.NextScene( m_PartyOrganization.NextScene );
			}
		}

		private IEnumerator stopQuestBGM()
		{
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet( QuestBgmName );
			yield break;
		}

		/// <summary>
		/// The show and hide waits both last for as long as the party UI reports that it is
		/// playing.
		/// </summary>
		protected override bool IsFirstShowWait()
		{
			return m_PartyOrganization.IsPlaying;
		}
		
		protected override bool IsLastHideWait()
		{
			return m_PartyOrganization.IsPlaying;
		}
		#endregion
	}
}
