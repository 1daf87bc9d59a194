/*
 * Builds and plays the reward reveal of the quest result screen and decides which scene comes
 * next. create copies the reward results, sorts them by ID, and regroups them by category into
 * m_ItemList. It collects chest and quest rewards into m_SubItemList, marks rare entries, makes
 * thumbnails and New lists, creates the link panel, and clones one grid cell per item. execute
 * attaches the thumbnails one by one with a skippable delay and waits for a tap. It then clears
 * New flags, runs the link panel and maps its Result to NextScene. Update turns a release of the
 * full-screen button into m_Skip, which both waits read.
 */
using System.Collections;
using System.Collections.Generic;


using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIResultReward : aPrefabController
	{
	
		public cPrefabControllerFieldUIResultReward( aSceneController parentScene, cFieldData data )
		: base( parentScene )
		{
			m_FieldData = data;
			m_ItemList = new List<cItem> ();
			m_SubItemList = new List<cItem> ();
			m_Player = GameManager.ParamManager.Player;
		}

		public string NextScene{
			get{ return m_NextScene; }
		}

		/// <summary>
		/// Starts empty so its Length is 0 before create fills it.
		/// </summary>
		UnityEngine.GameObject[] m_Icons = new UnityEngine.GameObject[0];

		cMbUIControlButton	m_TouchScreen;
		bool m_Skip;

		cFieldData		m_FieldData;

		List<cItem> m_ItemList;
		List<cItem> m_SubItemList;

		cPrefabControllerCommonItemThumb[]	m_Thumbs;
		bool[]	m_Rarity;

		// UI
		UnityEngine.GameObject m_TapToNext;
		UIScrollView m_ScrollView;
		UIGrid m_Grid;
		UnityEngine.GameObject m_ItemBase;
		SpringPanel m_SpringPanel;

		cPlayer m_Player;

		/// <summary>
		/// With more icons than this, execute enables drag scrolling on every grid cell.
		/// </summary>
		const int MaxRewardWidth = 9;
		const int RewardMax = 40;
		/// <summary>
		/// Seconds of delay between revealing two thumbnails.
		/// </summary>
		private const float WaitTime = 0.3f;

		/// <summary>
		/// Moves the items of one category from src to dst in order, nulling each moved slot so
		/// later passes and the catch-all pass skip it. A Samurai item moves only if the player
		/// owns that samurai and its feed type equals feed. A samurai the player does not own stays
		/// in src for the catch-all pass. For other categories, feed is ignored.
		/// </summary>
		void addItemList(List<cItem> dst, List<cItem> src, eItemCategory category, eFeedType feed = eFeedType.None)
		{
			cPlayer player = m_Player;
			for( int index = src.Count, i = 0; i < index; i++ )
			{
				cItem item = src[i];
				if( item != null && item.Category == category )
				{
					if (item.Category == eItemCategory.Samurai) {
						cSamurai samurai = player.findSamurai(item.ID);
						if (samurai != null && samurai.Data.FeedType == feed) {
							dst.Add (item);
							src [i] = null;
						}
					} else {
						dst.Add (item);
						src [i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Catch-all pass: moves every remaining item except Money, so Money rewards never get an
		/// icon.
		/// </summary>
		void addItemList(List<cItem> dst, List<cItem> src)
		{
			for( int index = src.Count, i = 0; i < index; i++ )
			{
				cItem item = src[i];
				if( item != null && item.Category != eItemCategory.Money)
				{
					dst.Add( item );
					src[i] = null;
				}
			}
		}

		public IEnumerator create( cAssetBundle ab )
		{
			List<cItem> list = new List<cItem> ();

			foreach (cItem item in m_FieldData.RewardResult) {
				list.Add (item);
			}

			// Sorting by ascending ID first means items inside each category group below keep ID
			// order.
			list.Sort ((cItem a, cItem b) => {
				return (int)(a.ID - b.ID);
			});

			// The order of these calls sets the display order: Parts, Samurai by feed type,
			// Weapon, WeaponProgress, Mobile, Equip, Material, then the rest.
			addItemList( m_ItemList, list, eItemCategory.Parts, eFeedType.None );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.None );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.Progress );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.LevelupType1 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.LevelupType2 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.LevelupType3 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.LevelupType4 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.LevelupType5 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.CommandLevelupType1 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.CommandLevelupType2 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.CommandLevelupType3 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.CommandLevelupType4 );
			addItemList( m_ItemList, list, eItemCategory.Samurai, eFeedType.CommandLevelupType5 );
			addItemList( m_ItemList, list, eItemCategory.Weapon, eFeedType.None );
			addItemList (m_ItemList, list, eItemCategory.WeaponProgress, eFeedType.None);
			addItemList( m_ItemList, list, eItemCategory.Mobile, eFeedType.None );
			addItemList( m_ItemList, list, eItemCategory.Equip, eFeedType.None );
			addItemList( m_ItemList, list, eItemCategory.Material, eFeedType.None );
			addItemList( m_ItemList, list );
			list = null;

			// 宝箱報酬を別扱いに登録.
			if (m_FieldData.MissionRewardResult != null) {
				foreach (cItem item in m_FieldData.MissionRewardResult) {
					m_SubItemList.Add (item);
				}
			}

			// A quest reward counts only if it has a category other than None and a nonzero ID.
			if (m_FieldData.QuestRewardResult != null &&
				m_FieldData.QuestRewardResult.Category != eItemCategory.None &&
				m_FieldData.QuestRewardResult.ID != 0) {
				m_SubItemList.Add (m_FieldData.QuestRewardResult);
			}

			// レアリティを探す.
			if (m_ItemList.Count > 0) {
				// rarecount caps how many items get the rare frame. E.g. with rarecount 1 and two
				// items on the rare list, only the first in display order is marked.
				int rarecount = m_FieldData.RareItemChestCount + m_FieldData.RareTrophyCount;
				List<cItem> rares = new List<cItem>();
				yield return cGameManager.StartCoroutine(
					cFieldUtility.getRareItemList(m_FieldData.Difficulty, m_FieldData.ID, rares));
				// m_Rarity and m_Thumbs are only allocated when there are items; otherwise they
				// stay null.
				m_Rarity = new bool[m_ItemList.Count];

				// サムライ、武器はNew表示する.
				m_Thumbs = new cPrefabControllerCommonItemThumb[m_ItemList.Count];
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( ParentScene, m_Thumbs, eLayer.UI, 1f ) );
				int i = 0;

				// The New lists must be gathered here, before the loop below sets IsNew false,
				// because CorrectSamurai and CorrectWeapon only collect items whose IsNew is still
				// true.
				this.m_NewList = new List<cItem> ();
				CorrectSamurai (this.m_NewList, this.m_ItemList);
				CorrectSamurai (this.m_NewList, this.m_SubItemList);

				this.m_NewWeaponList = new List<cItem> ();
				CorrectWeapon (this.m_NewWeaponList, this.m_ItemList);
				CorrectWeapon (this.m_NewWeaponList, this.m_SubItemList);

				foreach (cItem item in m_ItemList) {
					m_Thumbs [i].setItem (item, eItemThumbType.None);
					m_Thumbs [i].setNew (true);

					// サムライなら "New" をクリアする
					// （装備した場合を考慮して、ここでクリアする）
					if (item.Category == eItemCategory.Samurai) {
						Samurai.App.Common.cSamuraiData data = GameManager.ParamManager.getSamuraiData((Samurai.App.Common.eSamurai)item.ID);
						data.IsNew = false;
					} else if (item.Category == eItemCategory.Weapon) {
						Samurai.App.Common.cWeaponData data = GameManager.ParamManager.getWeaponData((Samurai.App.Common.eWeapon)item.ID);
						data.IsNew = false;
					}
					
					m_Thumbs[i].setButtonMode( eBtnInputMode.NoInput );
					m_Rarity[i] = rarecount > 0 && CheckRarity( rares, item );
					if( m_Rarity[ i ] )
					{
						rarecount--;
					}
					i++;
				}
			}

			// The link panel's prefab is loaded and built before this panel's own prefab.
			m_Link = new cPrefabControllerFieldUIResultLink(ParentScene);
			yield return cGameManager.StartCoroutine(m_Link.create(ab));

			ab.LoadAssetAsync( new string[] { "UIResultReward" } );
			while( ab.IsLoadingAssets ) {
				yield return null;
			}

			cResourceManager rm = ParentScene.ResourceManager;
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIResultReward" ), this, eLayer.UI ,string.Empty );

			//アイテム準備
			m_Icons = new UnityEngine.GameObject[ m_ItemList.Count ];
			for( int i=0; i<m_Icons.Length; i++ )
			{
				// Clones the ItemBase template for each item; drag stays disabled until execute
				// decides the row needs scrolling.
				UnityEngine.GameObject obj = UnityEngine.Object.Instantiate( m_ItemBase ) as UnityEngine.GameObject;
				UIDragScrollView drag = obj.GetComponent<UIDragScrollView>();
				drag.scrollView = m_ScrollView;
				drag.enabled = false;
				m_Grid.AddChild( obj.transform );
				obj.transform.localPosition = new UnityEngine.Vector3( obj.transform.localPosition.x, obj.transform.localPosition.y, 0.0f );
				obj.transform.localScale = UnityEngine.Vector3.one;
				// Stores the clone's grandchild as the thumbnail anchor. Its parent holds the
				// frame sprite chosen by rarity, and execute climbs two parents to reach the
				// clone's drag component.
				m_Icons[ i ] = obj.transform.GetChild(0).GetChild(0).gameObject;
				var box = m_Icons[ i ].transform.parent.gameObject;
				box.GetComponent<UISprite>().spriteName = ! m_Rarity[ i ] ? "co_k_normal2" : "co_k_rare2";
			}

			// The template is hidden after cloning so it does not show as an extra cell.
			m_ItemBase.SetActive( false );

			
		}

		/// <summary>
		/// 報酬を1つずつ表示し、タップ後にリンク(スパ・リトライ・次へ)の選択で次のシーンを決める.
		/// </summary>
		public IEnumerator execute(bool isMultiplay)
		{
			// Default target, kept if the link Result is None, since the switch has no case for
			// it.
			m_NextScene = "HomeMain";

			Show(0);
			while( IsPlaying ) {
				yield return null;
			}

			// 報酬アイテム. タップで待ちを飛ばす.
			m_Skip = false;
			for( int i = 0; i < m_ItemList.Count; i++ )
			{
				cPrefabControllerCommonItemThumb thumb = m_Thumbs[ i ];
				// Each thumbnail's atlas is loaded only when that item is revealed.
				yield return cGameManager.StartCoroutine( thumb.loadAtlas() );
				thumb.Object.transform.parent = m_Icons[ i ].transform;
				thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
				thumb.Object.transform.localScale = UnityEngine.Vector3.one;

				// Waits up to WaitTime per item; once m_Skip is set, all remaining delays are
				// skipped but atlases are still loaded.
				for( float t = 0f; t < WaitTime && !m_Skip; ) {
					t += Time.deltaTime;
					yield return null;
				}
			}

			// 1行に収まらない時はスクロールできるようにする
			if( m_Icons.Length > MaxRewardWidth ) {
				foreach( UnityEngine.GameObject icon in m_Icons ) {
					icon.transform.parent.parent.GetComponent<UIDragScrollView>().enabled = true;
				}
			}

			// タップ待ち.
			CSTransform.SetSafeActive( m_TapToNext, true );
			// Reset so the tap that skipped the reveal does not also pass this wait.
			m_Skip = false;
			while( !m_Skip ) {
				yield return null;
			}
			CSTransform.SetSafeActive( m_TapToNext, false );

			newSamuraiFlagOff();
			newWeaponFlagOff();

			// リンク.
			m_Link.Show(0);
			while( m_Link.IsPlaying ) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine( m_Link.execute() );

			switch( m_Link.Result )
			{
			case cPrefabControllerFieldUIResultLink.eResult.Spa:
				m_NextScene = "HomeSpa";
				break;
			case cPrefabControllerFieldUIResultLink.eResult.Retry:
				// 遊んだクエストのステージからエントリーへ直接.
				m_NextScene = isMultiplay ? "HomeMultiPlay" : QuestSelectScene( ParamManager.QuestTable.get( m_FieldData.ID ) ) + "&Retry=1";
				break;
			case cPrefabControllerFieldUIResultLink.eResult.Next:
				if( isMultiplay ) {
					m_NextScene = "HomeMultiPlay";
				} else if( Samurai.App.Home.cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail() ) {
					m_NextScene = "HomeUnitGrowthDetail";
				} else {
					// 続くクエスト (同じジャンルに無ければ今のクエスト) のステージ選択へ.
					cQuestTable table = ParamManager.QuestTable;
					// The follow-up quest is taken as ID + 1. If it is missing or of another
					// genre, the current quest is used.
					cQuestInfomation quest = table.get( m_FieldData.ID ), next = table.get( quest.ID + 1 );
					if( next == null || next.Genre != quest.Genre ) next = quest;
					m_NextScene = QuestSelectScene( next );
				}
				break;
			}
		}

		/// <summary>
		/// クエスト選択のそのクエストのステージへ. クエスト選択は出発時に選択を消しているので全て引数で渡す.
		/// Argument はクエスト選択のジャンル: 0 ストーリー, 1 キャラ, 2 それ以外 (イベント).
		/// </summary>
		private string QuestSelectScene( cQuestInfomation quest )
		{
			// Argument is Genre minus 1, capped at 2; e.g. genre values 1, 2 and 5 give 0, 1 and
			// 2. questID is the ID of the quest's first stage quest from getStage1.
			return string.Format( "HomeQuestSelect?Argument={0}&questID={1}&stageQuestID={2}&stageDifficulty={3}",
				System.Math.Min( (int)quest.Genre - 1, 2 ), ParamManager.QuestTable.getStage1( quest.ID ).ID, quest.ID, (int)m_FieldData.Difficulty );
		}

		/// <summary>
		/// An item counts as rare only when both its category and its ID match an entry of the rare
		/// list.
		/// </summary>
		private bool CheckRarity(List<cItem> rares, cItem item)
		{
			foreach (cItem rare in rares)
			{
				if (rare.Category == item.Category &&
					rare.ID == item.ID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Counts normal and rare frames from m_Rarity; both are 0 when there were no items.
		/// </summary>
		public void CalcTreasureCount(out int outNormal, out int outRare)
		{
			int outNormal_ = 0;
			int outRare_ = 0;
			if (m_Rarity != null)
			{
				foreach (bool rarity in m_Rarity)
				{
					if (rarity)
					{
						outRare_++;
					}
					else
					{
						outNormal_++;
					}
				}
			}
			outNormal = outNormal_;
			outRare = outRare_;
		}
		private string m_NextScene;

		public override void OnDestroy()
		{
			// Destroys one thumbnail per item, then clears the list.
			for( int i = 0; i < m_ItemList.Count; i++ ) {
				m_Thumbs[ i ].Destroy( true );
			}
			m_ItemList.Clear();

			// The link panel is destroyed together with this panel.
			m_Link.Destroy(true);
			m_Link = null;
		}

		public void newSamuraiFlagOff() {
			if (this.m_NewList == null) {
				return;
			}

			if (this.m_NewList.Count == 0) {
				return;
			}
			
			foreach (cItem item in this.m_NewList) {
				Samurai.App.Common.cSamuraiData data = GameManager.ParamManager.getSamuraiData((Samurai.App.Common.eSamurai)item.ID);
				data.IsNew = false;
			}
		}

		public void newWeaponFlagOff() {
			if (this.m_NewWeaponList == null) {
				return;
			}

			if (this.m_NewWeaponList.Count == 0) {
				return;
			}
			
			foreach (cItem item in this.m_NewWeaponList) {
				Samurai.App.Common.cWeaponData data = GameManager.ParamManager.getWeaponData((Samurai.App.Common.eWeapon)item.ID);
				data.IsNew = false;
			}
		}

		/// <summary>
		/// Adds each Samurai item whose data is still flagged new, skipping IDs already in dst so
		/// sub-list duplicates are added once.
		/// </summary>
		public static void CorrectSamurai(List<cItem> dst, List<cItem> src) {
			foreach (cItem item in src) {
				if (item.Category == eItemCategory.Samurai) {
					Samurai.App.Common.cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData((Samurai.App.Common.eSamurai)item.ID);
					if (data.IsNew && dst.Find (x => x.ID == item.ID) == null) dst.Add (item);
				}
			}
		}

		public static void CorrectWeapon(List<cItem> dst, List<cItem> src) {
			foreach (cItem item in src) {
				if (item.Category == eItemCategory.Weapon) {
					Samurai.App.Common.cWeaponData data = cGameManager.GetInstance().ParamManager.getWeaponData((Samurai.App.Common.eWeapon)item.ID);
					if (data.IsNew && dst.Find (x => x.ID == item.ID) == null) dst.Add (item);
				}
			}
		}

		// New表示判定用のアイテムリスト.
		private List<cItem> m_NewList;

		// 武器New表示判定用のアイテムリスト.
		private List<cItem> m_NewWeaponList;

		private cPrefabControllerFieldUIResultLink m_Link;

		public override void Awake ()
		{
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_TouchScreen = CSTransform.GetSafeComponent<cMbUIControlButton>( Object );

			m_TapToNext = indexer.getGameObject("TapToNext");

			m_ScrollView = indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Grid = indexer.getComponent<UIGrid>( "Grid" );
			m_ItemBase = indexer.getGameObject( "ItemBase" );

			m_SpringPanel = indexer.getComponent<SpringPanel>("ScrollView");

			ShowInit();
		}

		public override void Start ()
		{
			InitializeEnd();
		}

		public override void Update ()
		{
			if( ! IsInitialize )
				return;
			if( IsPlaying )
				return;

			// Taps while the panel is animating are ignored by the checks above.
			if( m_TouchScreen.State == eBtnState.Release ) {
				m_Skip = true;
			}
		}

		public void addApPrefab(aPrefabController prefab)
		{
			// m_Link exists only after create has run.
			m_Link.addApPrefab(prefab);
		}
	}
}
