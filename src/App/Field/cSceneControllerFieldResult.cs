/*
 * Shows the result screen after a field quest or a tower run. Load reads tower mode from the
 * scene's Tower value and syncs quest flags for non-tower runs. It then loads sounds, the mark
 * atlas, the background, the stamina gauge and the UI/Field bundle in pooled batches before
 * building the result and reward controllers. Exec waits for those controllers, runs
 * executeResult, releases what Load took and moves to the scene executeResult chose, unless the
 * quest sequence takes over. Tower runs have no field data, reward controller or stamina gauge, so
 * each step that touches them checks m_IsTower.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Field {
	public class cSceneControllerFieldResult : aSceneController {
		private const string BgmName = "BGM_0048";
		private const string SoundField = "Field";
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
		private Common.cPrefabControllerCommonBackground m_BG;
		private Common.cPrefabControllerCommonUIStaminaGauge m_Stamina;
		private cPrefabControllerFieldUIResult m_Main;
		private cPrefabControllerFieldUIResultReward m_Reward;
		private cFieldData m_FieldData;
		private string m_KunoichiVoice;
		/// <summary>
		/// Set by executeResult and read by Exec afterwards.
		/// </summary>
		private string m_NextScene;

		private bool m_IsTower;
		
		public cSceneControllerFieldResult() {
		}
		
		public override void Awake() {
			base.Awake();
		}

		public override void Update() {
			if(!ExecWait) {
				return;
			}
			base.Update();
		}
		
		public override IEnumerator Load() {
			while(!LoadWait) {
				yield return null;
			}


			// Any Tower value above zero selects tower mode.
			m_IsTower = SceneManager.GetValueInt("Tower") > 0;
			if( !GenericUI.IsLoadingShow() )
			{
				GenericUI.ShowLoading(true);
			}


			// クエストデータがない時はタワー
			m_FieldData = !m_IsTower ? ParamManager.FieldData : null;

			// 最新の討伐回数を受け取る
			if( m_FieldData != null )
			{
				cQuestInfomation info = ParamManager.QuestTable.@get( m_FieldData.ID );
				yield return cGameManager.StartCoroutine( ParamManager.QuestTable.syncQuestFlag(info.Genre) );
			}

			var corList = new System.Collections.ArrayList();
			if(cUtility.GetRoot(eLayer.UI_Over) == null) {
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList);
			}

			cKunoichi kunoichi = GameManager.ParamManager.Player.Kunoichi;
			m_KunoichiVoice = string.Format(SoundKunoichi, (int)kunoichi.ID);
			cCoroutine.Pool(SoundManager.LoadCueSheet(SoundField), corList);
			cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice), corList);
			cCoroutine.Pool(kunoichi.loadMarkAtlas(false), corList);
			
			// Each batch runs to completion before the next starts, so the background and gauge
			// are built only after the sound and atlas loads end.
			while(cCoroutine.Run(corList)) {
				yield return null;
			}

			corList.Clear();
			
			m_BG = new cPrefabControllerCommonBackground(this);
			cCoroutine.Pool(m_BG.create(), corList);
			
			if( !m_IsTower )
			{
				m_Stamina = new Common.cPrefabControllerCommonUIStaminaGauge(this);
				cCoroutine.Pool(m_Stamina.Create(false, true), corList);
			}
			
			while(cCoroutine.Run(corList)) {
				yield return null;
			}
			corList.Clear();
			
			// The bundle is handed to the result and reward controllers and is unloaded with false
			// only after their creation finishes.
			cAssetBundle ab = ResourceManager.LoadDirectory("UI/Field", false, false);
			while(ab.IsLoading) {
				yield return null;
			}
			
			m_Main = new cPrefabControllerFieldUIResult(this, m_FieldData);
			if( m_IsTower )
			{
				cCoroutine.Pool(m_Main.Create(ab), corList);
			}
			else
			{
				cCoroutine.Pool(m_Main.Create(ab, m_FieldData), corList);
				m_Reward = new cPrefabControllerFieldUIResultReward(this, m_FieldData);
				cCoroutine.Pool(m_Reward.create(ab), corList);
			}
			
			while(cCoroutine.Run(corList)) {
				yield return null;
			}
			corList.Clear();

			int normalCount, rareCount;
			// Tower runs have no reward controller, so both treasure counts are zero.
			if(m_Reward != null) {
				m_Reward.CalcTreasureCount(out normalCount, out rareCount);
			} else {
				rareCount = normalCount = 0;
			}
			m_Main.SetTreasureCount(normalCount, rareCount);

			ab.Unload(false);

			GenericUI.ShowLoading(false);

			LoadEnd();
		}
		
		public override IEnumerator Exec() {
			while(!ExecWait) {
				yield return null;
			}

			if( m_IsTower )
			{
				while(!m_BG.IsInitialize || !m_Main.IsInitialize) {
					yield return null;
				}
			}
			else
			{
				// Non-tower runs wait for all four controllers before linking the AP prefab to the
				// stamina gauge.
				while(!m_BG.IsInitialize || !m_Main.IsInitialize || !m_Reward.IsInitialize || !m_Stamina.IsInitialize) {
					yield return null;
				}

				m_Reward.addApPrefab(m_Stamina);
			}
			
			// Both show and hide waits return false in this scene, so these loops pass at once.
			while(IsFirstShowWait()) {
				yield return null;
			}

			yield return cGameManager.StartCoroutine(executeResult());
			
			while(IsLastHideWait()) {
				yield return null;
			}

			SoundManager.ReleaseCueSheet(m_KunoichiVoice);
			SoundManager.ReleaseCueSheet(SoundField);
			GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();

			// The next scene is requested only when changeQuestSequence returns false.
			if(!ParamManager.changeQuestSequence()) {
				SceneManager.NextScene(m_NextScene);
			}
		}

		protected override bool IsFirstShowWait() {
			return false;
		}

		protected override bool IsLastHideWait() {
			return false;
		}

		protected IEnumerator executeResult() {

			// HomeMain is the fallback. Tower runs go to TowerMain and other runs to whatever
			// scene the reward controller names.
			m_NextScene = "HomeMain";
			bool isMultiplay = ParamManager.MultiplayFieldData != null;

			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName));
			SoundManager.PlayBGM(BgmName);

			m_BG.Show(0);

			if( m_IsTower )
			{
				yield return cGameManager.StartCoroutine(m_Main.executeOfTower());
				m_NextScene = "TowerMain";
			}
			else
			{
				yield return cGameManager.StartCoroutine(m_Main.execute(isMultiplay));
				yield return cGameManager.StartCoroutine(m_Reward.execute(isMultiplay));
				m_NextScene = m_Reward.NextScene;
			}
			
			// Pending notices run before the background is hidden.
			if( GameManager.Notice.Check() )
			{
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}

			m_BG.Hide(0);

			SoundManager.StopBGM();
			// The BGM cue sheet is released only after the last BGM stops playing.
			while(SoundManager.IsPlayLastBGM) {
				yield return null;
			}

			SoundManager.ReleaseCueSheet(BgmName);
			// The friend samurai and quest friend are cleared at the end of every result.
			ParamManager.Player.Deck.clearFriendSamurai();
			ParamManager.Player.QuestFriend = null;
		}
	}
}
