/*
 * Shows the after-quest panel where the player picks spa, retry or next, and reports the choice
 * through Result. The constructor captures the current quest and difficulty, create loads and
 * instantiates the prefab, and Awake binds the widgets and fills the AP and guide texts. Update
 * samples the three buttons every frame once initialization and the show animation are done. A
 * caller runs execute after showing the panel; it polls the flags Update sets and returns with
 * Result set, looping again after a refused retry.
 */
using System.Collections;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIResultLink : aPrefabController
	{
		public cPrefabControllerFieldUIResultLink (aSceneController parentScene)
		: base (parentScene)
		{
			// With no field data, m_Quest stays null, so the AP label keeps its prefab text and
			// checkRetry always allows a retry.
			if (ParamManager.FieldData != null) {
				int questId = ParamManager.FieldData.ID;
				m_Quest = ParamManager.QuestTable.get (questId);
				m_Difficulty = ParamManager.FieldData.Difficulty;
			}
		}

		public enum eResult
		{
			None,
			Spa,
			Retry,
			Next,
		}
		/// <summary>
		/// Stays None until execute leaves its loop; execute also resets it to None on entry.
		/// </summary>
		private eResult m_Result = eResult.None;
		private Common.cQuestInfomation m_Quest;
		private Common.eQuestDifficulty m_Difficulty;

		public eResult Result
		{
			get
			{
				return m_Result;
			}
		}

		UILabel m_Ap;
		UILabel m_NextGuide;
		UISprite m_Kunoichi;
		UnityEngine.GameObject m_ApDummy;

		Samurai.UI.cMbUIControlButton m_ButtonSpa;
		Samurai.UI.cMbUIControlButton m_ButtonRetry;
		Samurai.UI.cMbUIControlButton m_ButtonNext;
		Samurai.App.UICommon.cMbUICommonKunoichiLife	m_KunoichiLife;

		public bool PressSpa
		{
			get{ return m_PressSpa; }
		}
		public bool PressRetry
		{
			get{ return m_PressRetry; }
		}
		public bool PressNext
		{
			get{ return m_PressNext; }
		}

		bool m_PressSpa = false;
		bool m_PressRetry = false;
		bool m_PressNext = false;


		public IEnumerator create (cAssetBundle ab)
		{
			cResourceManager rm = ParentScene.ResourceManager;

			ab.LoadAssetAsync (new string[]{"UIResultLink"});
			// GetObjectFromName is read right after, so the asynchronous load must finish before
			// instantiation.
			while (ab.IsLoadingAssets) {
				yield return null;
			}

			rm.InstantiatePrefabUI (ab.GetObjectFromName ("UIResultLink"), this, eLayer.UI ,string.Empty);
		}
		public override void Awake ()
		{
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer> ();

			//UI参照初期設定
			m_Ap = indexer.getGameObject( "AP" ).GetComponent<UILabel>();
			m_Kunoichi = indexer.getGameObject( "Kunoichi" ).GetComponent<UISprite>();
			m_ApDummy = indexer.getGameObject("APDummy");
			m_ButtonSpa = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>( indexer.getGameObject( "ButtonSpa" ) );
			m_ButtonRetry = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>(indexer.getGameObject("ButtonRetry"));
			m_ButtonNext = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>(indexer.getGameObject("ButtonNext"));
			m_KunoichiLife = indexer.getGameObject("Life").GetComponent<Samurai.App.UICommon.cMbUICommonKunoichiLife>();
			m_NextGuide = indexer.getComponent<UILabel>("NextGuide");
		
			//くノ一アイコン
			Samurai.App.Common.cKunoichi player = ParamManager.Player.Kunoichi;
			m_KunoichiLife.Kunoichi = player;
			// The ID is padded to three digits, e.g. ID 7 gives the suffix "_007".
			m_Kunoichi.spriteName = string.Format ("fd_result_kunoichi_{0:000}", (int)player.ID);
	
			//AP設定
			if (m_Quest != null) {
				m_Ap.text = m_Quest.getAP(m_Difficulty).ToString();
			}

			//次シーン選択フラグがたっていたら読み替え
			if( Samurai.App.Home.cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail() )
			{
				m_NextGuide.text = Text.Get( "FieldResultNextSceneToGrowthDetail" );
			}
			else
			{
				m_NextGuide.text = Text.Get( "FieldResultNextScene" );
			}
			
			ShowInit();
		}
		public override void Start ()
		{
			InitializeEnd ();
		}
		public override void Update ()
		{
			// While not ready or still animating, the flags keep their last values, which start
			// false, so presses during the show animation are not seen.
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}

			// Reassigned every frame, so each flag is true only on a frame where its button
			// reports Release and works as a one-frame pulse for execute.
			m_PressSpa  = m_ButtonSpa.State == eBtnState.Release;
			m_PressRetry  = m_ButtonRetry.State == eBtnState.Release;
			m_PressNext  = m_ButtonNext.State == eBtnState.Release;

		
		}
		public IEnumerator execute()
		{
			Common.eQuestDifficulty difficulty = m_Difficulty;
			m_Result = eResult.None;
			// For a quest with an entry limit and a cached entry count of 0, the play count for
			// this one quest is requested from the game server before any input is accepted.
			if (m_Quest != null &&
				m_Quest.getEntryLimit (difficulty) > 0 &&
				m_Quest.getEntryCount (difficulty) == 0)
			{
				int[] idlist = new int[1];
				idlist [0] = m_Quest.ID;
				yield return cGameManager.StartCoroutine(ParamManager.GameServer.getQuestPlayCount2(idlist));
			}

			for (;;)
			{
				// Yielding first lets Update refresh the flags between checks; without it the loop
				// would spin forever within one frame.
				yield return null;
				
				// If several flags are set in the same frame, Spa wins over Retry, and Retry wins
				// over Next.
				if (PressSpa) 
				{
					m_Result = eResult.Spa;
					break;
				}
				
				else if (PressRetry) 
				{
					string message = checkRetry ();
					if (message == null) 
					{
						m_Result = eResult.Retry;
						break;
					}
					// After the dialog closes, the loop goes back to waiting for another choice.
					GenericUI.ShowCommonDialog (Text.Get ("FieldResultReplayErrorTitle"), message, 3, false);
					while (GenericUI.IsShowDialog)
					{
						yield return null;
					}
				} 
				
				else if (PressNext) 
				{
					m_Result = eResult.Next;
					break;
				}
			}
			
		}

		/// <summary>
		/// Returns null when a retry is allowed, otherwise the error message to show. A missing
		/// quest or a playable quest allows it. Otherwise an entry limit yields the count/limit
		/// message, e.g. count 3 and limit 3 passed as its two format arguments; if there is no
		/// limit, the message depends on RetryEnable.
		/// </summary>
		private string checkRetry()
		{
			if( m_Quest == null )
			{
				return null;
			}

			if( m_Quest.checkPlayable( m_Difficulty, true ) )
			{
				return null;
			}

			if( m_Quest.getEntryLimit( m_Difficulty ) > 0 )
			{
				return string.Format( Text.Get( "FieldResultReplayError1" ),
					m_Quest.getEntryCount( m_Difficulty ),
					m_Quest.getEntryLimit( m_Difficulty ) );
			}

			if( ! m_Quest.RetryEnable )
			{
				return Text.Get( "FieldResultReplayError2" );
			}
			else
			{
				return Text.Get( "FieldResultReplayError3" );
			}
		}
		

		/// <summary>
		/// Parents the AP prefab under the APDummy anchor at zero local offset and registers it as
		/// a child controller.
		/// </summary>
		public void addApPrefab(aPrefabController prefab)
		{
			prefab.Object.transform.parent = m_ApDummy.transform;
			prefab.Object.transform.localPosition = UnityEngine.Vector3.zero;
			AddChildPrefabController(prefab);
		}
		

	}
}
