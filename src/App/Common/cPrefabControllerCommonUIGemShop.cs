/*
 * Runs a gem shop as a chain of full-screen dialogs driven by one state field. Run loads the
 * shared asset bundle, restores the saved bonus log, makes sure a payment instance exists and
 * reads the account's age, then loops, starting the coroutine that matches m_State until it
 * reaches Exit. Each screen builds its prefab into this controller, presets m_State to Exit,
 * writes the next state on input, then hides and destroys its object. A purchase goes Confirm,
 * then the birthday and age screens, then Note, which charges the item and routes to Completion or
 * Error; bonus items bought are logged locally and filtered out of later listings.
 */
using System.Collections;
using UnityEngine;
using Samurai.App;
using Samurai.UI;
using Samurai.Network;
using Samurai.App.Generic;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIGemShop : aPrefabController
	{
		/// <summary>
		/// Each value names one screen; the switch in Run maps it to its coroutine, and Exit or any
		/// unmatched value ends the loop.
		/// </summary>
		private enum eState
		{
			Top = 0,
			Confirm,
			Birth,
			BirthError,
			BirthConfirm,
			CautionUnder14,
			CautionUnder20,
			LimitOver,
			Parental,
			Parental2,
			Note,
			Error,
			Completion,
			LegalSOF,
			LegalSCT,
			Exit,
		}

		/// <summary>
		/// Set by executeNote before moving to Error; executeError builds its text keys from both
		/// the name and the numeric value. Values 1, 257 to 258 and 513 to 515 come from the
		/// missing-instance, platform-result and verify stages in that order.
		/// </summary>
		private enum eErrorCode
		{
			Unknown							= 0,
			NoPaymentInstance				= 1,

			PratformError					= 257,
			PratformDeferred				= 258,

			VerifyErroor					= 513,
			VerifyTimeout					= 514,
			VerifyNoRequest					= 515,
		}

		/// <summary>
		/// Filled only by calcAgeCategory; an unknown birthday is also filed as Under14.
		/// </summary>
		private enum eAgeCategory
		{
			Under14 = 0,
			Under20,
			Over20,
		}

		private const eLayer LAYER = eLayer.Generic;
		/// <summary>
		/// Item slots per page; also the number of item controllers executeTop builds and the
		/// divisor for the page count.
		/// </summary>
		private const int ITEM_NUM = 4;
		/// <summary>
		/// Shown as the target length in the Birth screen counter; it matches the year, month, day
		/// form zero-padded to 4, 2 and 2 digits.
		/// </summary>
		private const int BIRTHDAY_STR_LENGTH = 8;
		/// <summary>
		/// Horizontal gap, in local units, between neighbouring page icons in executeTop.
		/// </summary>
		private const float PAGE_ICON_SPAN_X = 23.0f;
		/// <summary>
		/// Seconds purchase waits for a verify response or error once the request is known to be
		/// sent.
		/// </summary>
		private const float TIMEOUT_VERIFY = 30.0f;
		/// <summary>
		/// Seconds purchase waits for the verify request to be sent after the platform reports
		/// success.
		/// </summary>
		private const float TIMEOUT_PAYMENT = 10.0f;
		/// <summary>
		/// This and the next constant are the two arguments given to cDataCache when the bonus log
		/// is saved and loaded.
		/// </summary>
		private const string PlayerPrefsKey_GemShopData = "39f45d703b5a7ab5b3c0ff1c60b5b19d";
		private const string UniqueSecretKeyName = "75eecd736d80ab48dfecbb6de7677c27";

		/// <summary>
		/// Shared by Run's loop and every screen: a screen writes the next state and Run reads it
		/// once the screen's coroutine ends.
		/// </summary>
		private eState								m_State = eState.Top;
		/// <summary>
		/// Reset to Unknown at the start of each purchase in executeNote and read only by
		/// executeError.
		/// </summary>
		private eErrorCode							m_ErrorCode = eErrorCode.Unknown;
		private cResourceManager					m_rm = null;
		private cAssetBundle						m_ab = null;
		/// <summary>
		/// Set true at the start of Run and false after the bundle is unloaded; read through
		/// isRunning.
		/// </summary>
		private bool								m_isRunning = false;

		/// <summary>
		/// Filled by parsing the Birth screen input, then shown on BirthConfirm and sent by
		/// sendAge.
		/// </summary>
		private System.DateTime						m_BirthDay = new System.DateTime();
		/// <summary>
		/// Copied from the payment account only when it reports a known birthday.
		/// </summary>
		private int									m_Age = 0;
		/// <summary>
		/// True when the payment account reports a birthday; it decides whether Confirm asks for
		/// one and, after sendAge, whether the shop goes on or exits.
		/// </summary>
		private bool								m_isInitBirthDay = false;
		private eAgeCategory						m_AgeCategory = eAgeCategory.Under14;

		/// <summary>
		/// Both set when a Top item is pressed and read by Confirm, checkLimitOver and purchase.
		/// </summary>
		private ePurchaseShopItem					m_Item;	// 選択アイテム
		private ePurchaseCategory					m_ItemPurchaseCategory;	// 選択アイテム
		/// <summary>
		/// Reset to 0 by Run, so each return to Top within one run reopens on the last page viewed.
		/// </summary>
		private int									m_Page = 0;
		/// <summary>
		/// Makes Top sync the item list with the server once per run; purchase clears it after a
		/// verify request so the next Top syncs again.
		/// </summary>
		private bool								m_IsSyncPurchaseShopItem = false;

		/// <summary>
		/// Set by loadSpecialBonusInfo; while false Top lists items without the bonus-log filter.
		/// </summary>
		private bool								m_isEnableSpecialbonusLog = false;
		private cSpecialBonusLog					m_SpecialBonusLog = new cSpecialBonusLog();

		/// <summary>
		/// One logged purchase: which item and the game-server time it was last bought.
		/// </summary>
		[System.Serializable]
		private class cSpecialBonusLogRecord {
			public ePurchaseShopItem	item;
			public cTime				time;

			public cSpecialBonusLogRecord(ePurchaseShopItem i)
			{
				item = i;
				// The time comes from the game server clock, not the device clock.
				time = cGameManager.GetInstance().ParamManager.GameServer.Time;
			}
		}

		/// <summary>
		/// スペシャルボーナスログ
		/// ローカルセーブに記録する
		/// </summary>
		[System.Serializable]
		private class cSpecialBonusLog {
			/// <summary>
			/// Holds at most one record per item, since Log refreshes an existing record instead of
			/// adding another.
			/// </summary>
			private System.Collections.ArrayList	m_Records = new System.Collections.ArrayList();

			public cSpecialBonusLog() {
			}

			/// <summary>
			/// Scans for a record of the same item and updates its time; only when none is found is
			/// a new record appended.
			/// </summary>
			public void Log(ePurchaseShopItem item) {
				for (int i=0;i<m_Records.Count;i++) {
					cSpecialBonusLogRecord record = m_Records[i] as cSpecialBonusLogRecord;
					if (record==null) continue;
					if (record.item == item) {
						record.time = cGameManager.GetInstance().ParamManager.GameServer.Time;
						return;
					}
				}
				m_Records.Add(new cSpecialBonusLogRecord(item));
			}

			/// <summary>
			/// For each record whose time, advanced by cTime.add(0,0,15,0), is now earlier than the
			/// server time, the matching entry in the list is handled. SpecialBonus items are
			/// removed from the list; any other item keeps its place but has BonusLimit set to 0 on
			/// the shared item data. The list is changed in place and also returned.
			/// </summary>
			public ArrayList removeFromSpecialBonusLog(ArrayList list) {
				cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;

				foreach (cSpecialBonusLogRecord record in m_Records) {
					if (record==null) continue;
					cTime log_time = new cTime(record.time);
					log_time.add(0,0,15,0);
					if (log_time.compare(time)<0) {
						for (int j=0;j<list.Count;j++) {
							// List entries hold the item enum as a boxed int, so it is unboxed to
							// int before the enum cast.
							ePurchaseShopItem item = (ePurchaseShopItem)((int)list[j]);
							if (item == record.item) {
								cManagementData mngData = cGameManager.GetInstance().ParamManager.ManagementData;
								cShopItemData itemdata = mngData.getPurchaseShopItemData(item);
								if (itemdata.PurchaseCategory == ePurchaseCategory.SpecialBonus)
									list.RemoveAt(j);
								else
									itemdata.BonusLimit = 0;
								// Only the first matching entry is handled for each record.
								break;
							}
						}
					}
				}

				return list;
			}
		}

		public cPrefabControllerCommonUIGemShop( aSceneController parentScene ) : base( parentScene )
		{
			m_isRunning = false;
		}

		/// <summary>
		/// True while Run is in progress.
		/// </summary>
		public bool isRunning {
			get {
				return m_isRunning;
			}
		}

		override public void Awake()
		{
			// Prepares this controller hidden before any screen prefab is built into it.
			ShowInit();
		}

		override public void Start()
		{
			InitializeEnd();
		}

		override public void Update()
		{
			if ( !IsInitialize )
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}
		}

		/// <summary>
		/// Shows only the SCT screen, outside Run's loop; m_rm and m_ab must already be set by
		/// create.
		/// </summary>
		public IEnumerator RunLegalSCT()
		{
			yield return cGameManager.StartCoroutine( executeLegalSCT() );
		}

		/// <summary>
		/// Same as RunLegalSCT but for the SOF screen; the state it sets afterwards is not read by
		/// any loop.
		/// </summary>
		public IEnumerator RunLegalSOF()
		{
			yield return cGameManager.StartCoroutine( executeLegalSOF() );
		}

		/// <summary>
		/// Order matters: assets first so screens can find their prefabs, then the saved log for
		/// Top's filter, then payment and account data so Confirm knows the age before the loop
		/// starts.
		/// </summary>
		public IEnumerator Run()
		{
			m_isRunning = true;

			// Each run opens Top on the first page.
			m_Page = 0;
			yield return cGameManager.StartCoroutine( create() );

			loadSpecialBonusInfo();

			// 決済サービスを作る
			cMbPayment payment = cMbPayment.getInstance();
			// Creates the payment service when missing; if it still cannot be found, Run stops
			// before showing any screen.
			if (payment==null) {
				yield return cGameManager.StartCoroutine( cMbPayment.CreateInstance() );
				payment = cMbPayment.getInstance();
				if (payment==null)
					yield break;
			}

			// Fills m_isInitBirthDay, m_Age and m_AgeCategory before the first screen.
			yield return cGameManager.StartCoroutine( getAccountInformationFromPayment() );

			bool loop = true;
			m_State = eState.Top;
			while ( loop )
			{
				switch ( m_State )
				{
				case eState.Top:
					yield return cGameManager.StartCoroutine( executeTop() );
					break;
				case eState.Confirm:
					yield return cGameManager.StartCoroutine( executeConfirm() );
					break;
				case eState.Birth:
					yield return cGameManager.StartCoroutine( executeBirth() );
					break;
				case eState.BirthError:
					yield return cGameManager.StartCoroutine( executeBirthError() );
					break;
				case eState.BirthConfirm:
					yield return cGameManager.StartCoroutine( executeBirthConfirm() );
					break;
				case eState.CautionUnder14:
					yield return cGameManager.StartCoroutine( executeCautionUnder14() );
					break;
				case eState.CautionUnder20:
					yield return cGameManager.StartCoroutine( executeCautionUnder20() );
					break;
				case eState.LimitOver:
					yield return cGameManager.StartCoroutine( executeLimitOver() );
					break;
				case eState.Parental:
					yield return cGameManager.StartCoroutine( executeParental() );
					break;
				case eState.Parental2:
					yield return cGameManager.StartCoroutine( executeParental2() );
					break;
				case eState.Note:
					yield return cGameManager.StartCoroutine( executeNote() );
					break;
				case eState.Error:
					yield return cGameManager.StartCoroutine( executeError() );
					break;
				case eState.Completion:
					yield return cGameManager.StartCoroutine( executeCompletion() );
					break;
				case eState.LegalSOF:
					yield return cGameManager.StartCoroutine( executeLegalSOF() );
					break;
				case eState.LegalSCT:
					yield return cGameManager.StartCoroutine( executeLegalSCT() );
					break;
				case eState.Exit:
				default:
					loop = false;
					break;
				}
			}
			// Unloads the bundle once Exit is reached; screens must not run after this.
			m_ab.Unload( false );

			m_isRunning = false;
		}

		/// <summary>
		/// Yields one frame, then loads the UI/Common bundle and waits, then loads every screen
		/// prefab by name asynchronously and waits for that too. Every execute coroutine looks
		/// prefabs up by these names, so it must finish first.
		/// </summary>
		public IEnumerator create()
		{
			yield return null;

			m_rm = ParentScene.ResourceManager;
			m_ab = m_rm.LoadDirectory( "UI/Common", false );
			while ( m_ab.IsLoading )
			{
				yield return null;
			}
			m_ab.LoadAssetAsync( new string[]{ 
				"UIGemShop", 
				"UIGemShopItem", 
				"UIGemShopConfirm", 
				"UIGemShopBirthConfirm", 
				"UIGemShopBirthError", 
				"UIGemShopBirth", 
				"UIGemShopCautionUnder14", 
				"UIGemShopCautionUnder20", 
				"UIGemShopLimitOver", 
				"UIGemShopParental", 
				"UIGemShopParental2", 
				"UIGemShopNote", 
				"UIGemShopError", 
				"UIGemShopCompletion", 
				"UIGemShopLegalSOF", 
				"UIGemShopLegalSCT", 
			} );
			while ( m_ab.IsLoadingAssets )
			{
				yield return null;
			}
		}

		// Top画面
		private IEnumerator executeTop()
		{
			// One controller per visible slot; they are reused for every page and destroyed when
			// Top closes.
			cPrefabControllerCommonUIGemShopItem[] item_prefab = new cPrefabControllerCommonUIGemShopItem[ ITEM_NUM ];

			cGameParamManager pm = cGameManager.GetInstance().ParamManager;

			// Builds the Top prefab into this controller; the indexer on it finds child controls
			// by name.
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShop" ), this, LAYER );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton close = indexer.getComponent<cMbUIControlButton>( "Btn_close" );
			cMbUIControlButton close2 = indexer.getComponent<cMbUIControlButton>( "BackFilterButton" );
			cMbUIControlButton SOF = indexer.getComponent<cMbUIControlButton>( "Btn_SOF" );
			cMbUIControlButton SCT = indexer.getComponent<cMbUIControlButton>( "Btn_SCT" );
			cMbUIControlButton left = indexer.getComponent<cMbUIControlButton>( "left" );
			cMbUIControlButton right = indexer.getComponent<cMbUIControlButton>( "right" );
			UILabel count = indexer.getComponent<UILabel>( "Count" );
			cMbUIControlSwipe swipe = indexer.getComponent<cMbUIControlSwipe>( "Swipe" );
			// The page icon template and both arrow parents stay hidden until the page count is
			// known.
			CSTransform.SetSafeActive( indexer.getGameObject( "PageIcon" ), false );
			CSTransform.SetSafeActive( CSTransform.GetParent( left.gameObject ), false );
			CSTransform.SetSafeActive( CSTransform.GetParent( right.gameObject ), false );
			// Each item controller is placed under ItemRoot1 to ItemRoot4, keeping its local
			// transform.
			for ( int i = 0 ; i < ITEM_NUM ; i++)
			{
				item_prefab[i] = new cPrefabControllerCommonUIGemShopItem( ParentScene );
				m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopItem" ), item_prefab[i], LAYER );
				CSTransform.SetParentNoChangeLocalTransform( item_prefab[i].Object, indexer.getGameObject( "ItemRoot" + ( i + 1 ).ToString() ) );
			}

			// アイテム情報の同期をする（最初に一回だけ）
			yield return null;
			// Skipped after the first sync in a run unless a purchase has cleared the flag since.
			if (!m_IsSyncPurchaseShopItem) {
				GenericUI.ShowLoading( true );
				cGameServer gmserver = GameManager.ParamManager.GameServer;
				yield return cGameManager.StartCoroutine( gmserver.syncPurchaseShopItem() );
				GenericUI.ShowLoading( false );
				m_IsSyncPurchaseShopItem = true;
			}

			cManagementData data = pm.ManagementData;
			// Entries are item ids stored as ints.
			ArrayList list = data.getPurchaseShopItemOpened();
			// Expired bonus purchases are filtered only when the log loaded without error.
			if (m_isEnableSpecialbonusLog) {
				list = m_SpecialBonusLog.removeFromSpecialBonusLog(list);
			}

			// プラットフォームごとの陳列の確認
			cMbPayment payment = cMbPayment.getInstance();
			// Walks backwards so RemoveAt does not skip the next entry; a negative product value
			// drops items the payment platform does not offer.
			for (int i = list.Count-1; i >= 0; i--) {
				cShopItemData itemdata = data.getPurchaseShopItemData((ePurchaseShopItem)((int)list[i]));
				if (payment.getProductValue( itemdata.ProductID ) < 0) {
					list.RemoveAt(i);
				}
			}

			// 現在のジェム残数
			long gem = pm.Player.Gem;
			count.text = gem.ToString();

			// ページ数を算出
			int item_num = list.Count;
			// Ceiling division: 9 items give (9 + 3) / 4 = 3 pages, 4 items give 1 page and 0
			// items give 0 pages.
			int page_num = (item_num + ITEM_NUM - 1) / ITEM_NUM;

			// ページ送りアイテム
			float page_icon_width = PAGE_ICON_SPAN_X * (page_num - 1);
			GameObject[] page_icon = new GameObject[ page_num ];
			for(int i = 0 ; i < page_num; i++)
			{
				// The first icon is the template itself; the others are clones under the same
				// parent.
				if ( i == 0 )
				{
					page_icon[i] = indexer.getGameObject( "PageIcon" );
				}
				else
				{
					page_icon[i] = (GameObject)GameObject.Instantiate( page_icon[0] );
					CSTransform.SetParentNoChangeLocalTransform( page_icon[i], CSTransform.GetParent( page_icon[0] ) );
				}
				UISprite sprite = page_icon[i].GetComponent<UISprite>();
				sprite.spriteName = (i != m_Page) ? "page_control01" : "page_control02";
				Vector3 pos = page_icon[0].transform.localPosition;
				pos.x = -page_icon_width / 2.0f + (float)(i * PAGE_ICON_SPAN_X);
				page_icon[i].transform.localPosition = pos;
				CSTransform.SetSafeActive( page_icon[i], true );
			}
			// Arrows appear only when there is more than one page.
			if ( 1 < page_num )
			{
				CSTransform.SetSafeActive( CSTransform.GetParent( left.gameObject ), true );
				CSTransform.SetSafeActive( CSTransform.GetParent( right.gameObject ), true );
			}

			// Forces the first pass of the loop to fill the slots and mark the current page icon.
			bool is_page_update = true;

			SoundManager.PlaySE( "se009" );

			Show( 0.0f );
			// All slots start hidden; the first page update shows the filled ones.
			foreach ( cPrefabControllerCommonUIGemShopItem item in item_prefab )
			{
				item.Hide( 0.0f );
			}
			// Presets Exit; each way out of the loop below sets its own state before breaking.
			m_State = eState.Exit;
			while ( true )
			{
				// ページ方向
				if ( 0 < page_num )
				{
					if ( left.Pressed )
					{
						// Wraps backwards: page 0 of 3 becomes (0 + 3 - 1) % 3 = 2.
						m_Page = ( ( m_Page + page_num ) - 1 ) % page_num;
						is_page_update = true;
					}
					else if ( right.Pressed )
					{
						m_Page = ( m_Page + 1 ) % page_num;
						is_page_update = true;
					}
					// Swipes are ignored while the generic menu is shown; a left swipe moves
					// forward, matching the right arrow.
					if (!GenericUI.IsGenericMenuShow) {
						if ( swipe.IsSwipe( eSwipeDirection.Left ) )
						{
							SoundManager.PlaySE( "se015" );
							m_Page = ( m_Page + 1 ) % page_num;
							is_page_update = true;
						}
						else if ( swipe.IsSwipe( eSwipeDirection.Right ) )
						{
							SoundManager.PlaySE( "se015" );
							m_Page = ( ( m_Page + page_num ) - 1 ) % page_num;
							is_page_update = true;
						}
					}
				}
				if ( is_page_update )
				{
					for ( int i = 0 ; i < ITEM_NUM ; i++)
					{
						// Slot index into the filtered list: page 2, slot 1 gives 2 * 4 + 1 = 9;
						// slots past the end are hidden.
						int item_idx = m_Page * ITEM_NUM + i;
						if (item_idx<list.Count)
						{
							item_prefab[i].setItem( (ePurchaseShopItem)list[item_idx] );
							item_prefab[i].Show( 0.0f );
						}
						else
						{
							item_prefab[i].Hide( 0.0f );
						}
					}
					for(int i = 0 ; i < page_num; i++)
					{
						UISprite sprite = page_icon[i].GetComponent<UISprite>();
						sprite.spriteName = (i != m_Page) ? "page_control01" : "page_control02";
					}
					is_page_update = false;
				}

				// CLOSE
				if ( close.State == eBtnState.Release || close2.State == eBtnState.Release || BackButton )
				{
					m_State = eState.Exit;
					break;
				}

				// SOF
				if ( SOF.Pressed )
				{
					m_State = eState.LegalSOF;
					break;
				}

				// SCT
				if ( SCT.Pressed )
				{
					m_State = eState.LegalSCT;
					break;
				}

				// アイテムが押された
				bool isBreak = false;
				// The first pressed slot wins; its item and category are kept for the purchase
				// flow.
				foreach ( cPrefabControllerCommonUIGemShopItem item in item_prefab )
				{
					if ( item.Pressed )
					{
						m_State = eState.Confirm;
						m_Item = item.Item;
						m_ItemPurchaseCategory = item.ItemPurchaseCategory;
						isBreak = true;
						break;
					}
				}
				if ( isBreak )
				{
					break;
				}

				yield return null;
			}

			Hide( 0.0f );

			SoundManager.PlaySE( "se003" );

			// Waits for the hide animation before destroying the item controllers and then the
			// screen object.
			while ( IsPlaying )
			{
				yield return null;
			}
			for ( int i = 0 ; i < ITEM_NUM ; i++)
			{
				item_prefab[i].Destroy( true );
				item_prefab[i] = null;
			}

			GameObject.Destroy( Object );
		}

		// 購入確認画面
		private IEnumerator executeConfirm()
		{
			// Every screen yields a frame after building its prefab before showing it and reading
			// its controls.
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopConfirm" ), this, LAYER );
			yield return null;

			SoundManager.PlaySE( "se009" );
			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton yes = indexer.getComponent<cMbUIControlButton>( "yes" );
			cMbUIControlButton no = indexer.getComponent<cMbUIControlButton>( "no" );
			UILabel msg = indexer.getComponent<UILabel>( "msg" );
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			cManagementData data = pm.ManagementData;
			cShopItemData itemdata = data.getPurchaseShopItemData( m_Item );
			// The message key holds the item ID as three digits: ID 7 gives
			// GemStoreItemConfirm007.
			msg.text = Text.Get( string.Format("GemStoreItemConfirm{0:D3}",itemdata.ID) );
			m_State = eState.Exit;
			while ( true )
			{
				if ( yes.Pressed )
				{
					// A known birthday skips the input screens; otherwise the user must enter one.
					if ( checkInputAge() )
					{
						m_State = eState.Note;
					}
					else
					{
						m_State = eState.Birth;
					}
					break;
				}
				else if ( no.Pressed || BackButton )
				{
					m_State = eState.Top;
					break;
				}
				yield return null;
			}
			// With a known birthday, Under14 and Under20 are sent to their caution screens, while
			// Over20 stays on Note.
			if ( m_State == eState.Note )
			{
				switch( getAgeCategory() )
				{
				case eAgeCategory.Under14:
					m_State = eState.CautionUnder14;
					break;
				case eAgeCategory.Under20:
					m_State = eState.CautionUnder20;
					break;
				case eAgeCategory.Over20:
					break;
				}
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 年齢入力画面
		private IEnumerator executeBirth()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopBirth" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton yes = indexer.getComponent<cMbUIControlButton>( "yes" );
			cMbUIControlButton no = indexer.getComponent<cMbUIControlButton>( "no" );
			UILabel count = indexer.getComponent<UILabel>( "count" );
			UIInput input = indexer.getComponent<UIInput>( "input" );
			// Prefills the input with the stored birthday as year, month, day zero-padded, so
			// month 3 is written as 03.
			if ( m_isInitBirthDay )
			{
				string str = string.Format("{0:D4}{1:D2}{2:D2}", m_BirthDay.Year, m_BirthDay.Month, m_BirthDay.Day);
				input.label.text = str;
				input.value = str;
			}

			m_State = eState.Exit;
			while ( true )
			{
				// Recomputed every frame so the counter follows typing, comparing the label's
				// length to 8.
				count.text = string.Format( Text.Get("GemStoreBirthCount"), input.label.text.Length, BIRTHDAY_STR_LENGTH );
				if ( yes.Pressed )
				{
					// Parses the label text into m_BirthDay; a failed parse goes to BirthError,
					// which then returns here.
					bool valid = cMbPayment.setDateTimeBirthDayFromString( input.label.text , ref m_BirthDay);
					if (valid)
					{
						m_State = eState.BirthConfirm;
					}
					else
					{
						m_State = eState.BirthError;
					}
					break;
				}
				else if ( no.Pressed || BackButton )
				{
					m_State = eState.Top;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 年齢エラー表示
		private IEnumerator executeBirthError()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopBirthError" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );

			// Any dismissal returns to the input screen.
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton )
				{
					m_State = eState.Birth;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 年齢確認画面
		private IEnumerator executeBirthConfirm()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopBirthConfirm" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton yes = indexer.getComponent<cMbUIControlButton>( "yes" );
			cMbUIControlButton no = indexer.getComponent<cMbUIControlButton>( "no" );
			UILabel msg = indexer.getComponent<UILabel>( "msg" );
			// Shows the parsed year, month and day so the user can check them before they are
			// sent.
			msg.text = string.Format( Text.Get("GemStoreBirthConfirmMsg"), m_BirthDay.Year, m_BirthDay.Month, m_BirthDay.Day );
			
			m_State = eState.Exit;
			while ( true )
			{
				if ( yes.Pressed )
				{
					// 年齢送信タスク中にボタンが押されないように
					yes.gameObject.GetComponent<Collider>().enabled = false;
					no.gameObject.GetComponent<Collider>().enabled = false;

					yield return cGameManager.StartCoroutine( sendAge() );
					// If the birthday is still unknown after sending, the shop closes instead of
					// going on.
					if (!m_isInitBirthDay)
					{
						m_State = eState.Exit;
						break;
					}
					// sendAge may have refreshed m_AgeCategory, so the route uses the updated
					// value.
					switch( getAgeCategory() )
					{
					case eAgeCategory.Under14:
						m_State = eState.CautionUnder14;
						break;
					case eAgeCategory.Under20:
						m_State = eState.CautionUnder20;
						break;
					case eAgeCategory.Over20:
						m_State = eState.Note;
						break;
					}
					break;
				}
				else if ( no.Pressed || BackButton )
				{
					m_State = eState.Birth;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// １４歳未満の年齢確認
		private IEnumerator executeCautionUnder14()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopCautionUnder14" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton yes = indexer.getComponent<cMbUIControlButton>( "yes" );
			cMbUIControlButton no = indexer.getComponent<cMbUIControlButton>( "no" );
			
			// Agreeing leads to the limit check and then to Note; declining leads to the parental
			// notice.
			m_State = eState.Exit;
			while ( true )
			{
				if ( yes.Pressed )
				{
					yes.gameObject.GetComponent<Collider>().enabled = false;
					no.gameObject.GetComponent<Collider>().enabled = false;
					// Over the purchase limit ends at LimitOver, which returns to Top.
					if ( checkLimitOver() )
					{
						m_State = eState.LimitOver;
					}
					else
					{
						m_State = eState.Note;
					}
					break;
				}
				else if ( no.Pressed || BackButton )
				{
					m_State = eState.Parental;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// ２０歳未満の年齢確認
		private IEnumerator executeCautionUnder20()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopCautionUnder20" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton yes = indexer.getComponent<cMbUIControlButton>( "yes" );
			cMbUIControlButton no = indexer.getComponent<cMbUIControlButton>( "no" );
			
			// Same as the Under14 screen but declining leads to Parental2.
			m_State = eState.Exit;
			while ( true )
			{
				if ( yes.Pressed )
				{
					yes.gameObject.GetComponent<Collider>().enabled = false;
					no.gameObject.GetComponent<Collider>().enabled = false;
					if ( checkLimitOver() )
					{
						m_State = eState.LimitOver;
					}
					else
					{
						m_State = eState.Note;
					}
					break;
				}
				else if ( no.Pressed || BackButton )
				{
					m_State = eState.Parental2;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 制限超え表示
		private IEnumerator executeLimitOver()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopLimitOver" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );

			// Dismissal always returns to Top.
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton )
				{
					m_State = eState.Top;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 保護者注意喚起
		private IEnumerator executeParental()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopParental" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );

			// Dismissal returns to Top without buying.
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton)
				{
					m_State = eState.Top;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 保護者注意喚起
		private IEnumerator executeParental2()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopParental2" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );

			// Same as Parental but built from the Parental2 prefab.
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton)
				{
					m_State = eState.Top;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 注意喚起
		private IEnumerator executeNote()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopNote" ), this, LAYER );
			yield return null;

			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );

			// Only the ok button leaves this screen; the back button is not checked here.
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed )
				{
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			// The screen is gone before the purchase starts, so the payment flow runs with no shop
			// dialog shown.
			GameObject.Destroy( Object );

			// 購入処理
			m_ErrorCode = eErrorCode.Unknown;
			cMbPayment payment = cMbPayment.getInstance();
			if (payment!=null) {
				yield return cGameManager.StartCoroutine( purchase() );
				// Results not listed here leave m_State at Exit, ending Run.
				switch (payment.PaymentResult) {
				case cMbPayment.ePaymentResult.OK:
					Debug.Log("** プラットフォーム決済 : 購入完了");
					// Order matters: a received response wins over an error flag, which wins over
					// a request that was sent but never answered.
					if (payment.AddedGemInfo.isGetResponse) {
						Debug.Log("*** Verify : レスポンス受信");
						m_State = eState.Completion;
					}
					else if (payment.AddedGemInfo.isGetError) {
						Debug.Log("*** Verify : エラー受信");
						m_ErrorCode = eErrorCode.VerifyErroor;
						m_State = eState.Error;
					}
					else if (payment.AddedGemInfo.isSendVerify) {
						Debug.Log("*** Verify : リクエストは送った");
						m_ErrorCode = eErrorCode.VerifyTimeout;
						m_State = eState.Error;
					}
					else {
						Debug.Log("*** Verify : プラットフォーム決済は終わってるけどVerifyがリクエストされていないというあり得ない状況");
						m_ErrorCode = eErrorCode.VerifyNoRequest;
						m_State = eState.Error;
					}
					break;
				case cMbPayment.ePaymentResult.Cancel:
					Debug.Log("** プラットフォーム決済 : キャンセル");
					m_State = eState.Top;
					break;
				case cMbPayment.ePaymentResult.PaymentError:
					Debug.Log("** プラットフォーム決済 : 購入エラー");
					m_ErrorCode = eErrorCode.PratformError;
					m_State = eState.Error;
					break;
				case cMbPayment.ePaymentResult.PaymentDeferred:
					Debug.Log("** プラットフォーム決済 : 決済承認中（iOS）");
					m_ErrorCode = eErrorCode.PratformDeferred;
					m_State = eState.Error;
					break;
				}
			}
			else {
				Debug.Log("* cMbPaymentが存在しないので購入処理が進められない（まずありえない）");
				m_ErrorCode = eErrorCode.NoPaymentInstance;
				m_State = eState.Error;
			}
		}

		// エラー表示
		private IEnumerator executeError()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopError" ), this, LAYER );
			yield return null;

			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );

			UILabel body = indexer.getComponent<UILabel>( "Body" );
			UILabel title = indexer.getComponent<UILabel>( "Title" );
			// Looks for a text key named after the code, e.g. GemStoreErrorMsgVerifyTimeout;
			// failing that, the generic message is formatted with the name and number,
			// VerifyTimeout and 514.
			string translateKey_body = string.Format("GemStoreErrorMsg{0}",m_ErrorCode.ToString());
			if (Text.Exists(translateKey_body)) {
				body.text = Text.Get(translateKey_body);
			} else {
				body.text = string.Format(Text.Get("GemStoreErrorMsg"),m_ErrorCode.ToString(),(int)m_ErrorCode);
			}
			string translateKey_title = string.Format("GemStoreErrorTitle{0}",m_ErrorCode.ToString());
			if (Text.Exists(translateKey_title)) {
				title.text = Text.Get(translateKey_title);
			} else {
				title.text = Text.Get("GemStoreErrorTitle");
			}
			
			Show( 0.0f );
			// Only the ok button closes this screen, and the shop then exits.
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed )
				{
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 購入完了
		private IEnumerator executeCompletion()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopCompletion" ), this, LAYER );
			yield return null;

			SoundManager.PlaySE( "se018" );
			SoundManager.PlayVoice( "npc_komainu_kakutei_0004_R" );
			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );
			UILabel before = indexer.getComponent<UILabel>( "before" );
			UILabel after = indexer.getComponent<UILabel>( "after" );

			// Shows the coin counts before and after from the verify result; without a payment
			// instance both read ***.
			cMbPayment payment = cMbPayment.getInstance ();
			if ( payment != null )
			{
				before.text = payment.AddedGemInfo.BeforeCoin.ToString();
				after.text = payment.AddedGemInfo.CurrentCoin.ToString();
			}
			else
			{
				before.text = "***";
				after.text = "***";
			}
			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton)
				{
					m_State = eState.Exit;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// 特定商取引に関する法律
		private IEnumerator executeLegalSOF()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopLegalSOF" ), this, LAYER );
			yield return null;

			SoundManager.PlaySE( "se009" );
			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );
			UILabel msg = indexer.getComponent<UILabel>( "msg" );
			UIScrollView scroll = indexer.getComponent<UIScrollView>( "ScrollView" );

			// The connecting indicator covers only the text download.
			GenericUI.ShowConnecting( true );
			cResourceManager rm = ParentScene.ResourceManager;
			// The address comes from the Text entry WebText1; on failure the prefab's own message
			// stays.
			cWebText webtxt = rm.LoadWebText( Text.Get("WebText1") );
			while ( webtxt.IsLoading )
			{
				yield return null;
			}
			GenericUI.ShowConnecting( false );
			if ( webtxt.Success )
			{
				msg.text = webtxt.text;
			
				// スクロールバーの再表示を強制的にする
				scroll.UpdateScrollbars();
			}
			// Released whether or not the download succeeded.
			webtxt.Release();

			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton)
				{
					// Returns to Top; when run through RunLegalSOF no loop reads this state.
					m_State = eState.Top;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		// キャラクター個別販売条件
		private IEnumerator executeLegalSCT()
		{
			m_rm.InstantiatePrefabUI( m_ab.GetObjectFromName( "UIGemShopLegalSCT" ), this, LAYER );
			yield return null;

			SoundManager.PlaySE( "se009" );
			Show( 0.0f );
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			cMbUIControlButton ok = indexer.getComponent<cMbUIControlButton>( "ok" );
			UILabel msg = indexer.getComponent<UILabel>( "msg" );
			UIScrollView scroll = indexer.getComponent<UIScrollView>( "ScrollView" );

			GenericUI.ShowConnecting( true );
			cResourceManager rm = ParentScene.ResourceManager;
			// Same flow as the SOF screen but using the address from WebText2.
			cWebText webtxt = rm.LoadWebText( Text.Get("WebText2") );
			while ( webtxt.IsLoading )
			{
				yield return null;
			}
			GenericUI.ShowConnecting( false );
			if ( webtxt.Success )
			{
				msg.text = webtxt.text;
			
				// スクロールバーの再表示を強制的にする
				scroll.UpdateScrollbars();
			}
			webtxt.Release();

			m_State = eState.Exit;
			while ( true )
			{
				if ( ok.Pressed || BackButton)
				{
					m_State = eState.Top;
					break;
				}
				yield return null;
			}

			Hide( 0.0f );

			while ( IsPlaying )
			{
				yield return null;
			}
			GameObject.Destroy( Object );
		}

		/// <summary>
		/// 決済サービスから持っている年齢情報を取得
		/// </summary>
		private IEnumerator getAccountInformationFromPayment() {
			cMbPayment payment = cMbPayment.getInstance();
			if (payment!=null) {
				yield return cGameManager.StartCoroutine( payment.updateAccountInfo() );
				m_isInitBirthDay = payment.enableBirthDay;
				if (m_isInitBirthDay) {
					m_Age = payment.Age;
				}
				calcAgeCategory();
			}
 		}

		/// <summary>
		/// 年齢情報から以下の情報を導く
		/// m_AgeCategory
		/// </summary>
		private void calcAgeCategory() {
			if (!m_isInitBirthDay) {
				m_AgeCategory = eAgeCategory.Under14;
			} else if (m_Age < 14) {
				m_AgeCategory = eAgeCategory.Under14;
			} else if (m_Age < 20) {
				m_AgeCategory = eAgeCategory.Under20;
			} else {
				m_AgeCategory = eAgeCategory.Over20;
			}
		}

		/// <summary>
		/// 年齢を知っているか否かを
		/// </summary>
		private bool checkInputAge() {
			return m_isInitBirthDay;
		}

		/// <summary>
		/// 年齢区分を返す
		/// </summary>
		private eAgeCategory getAgeCategory() {
			return m_AgeCategory;
		}

		/// <summary>
		/// 購入回数制限を超えたか否かを返す
		/// </summary>
		private bool checkLimitOver() {
			cMbPayment payment = cMbPayment.getInstance();
			if (payment!=null) {
				return !payment.isPossiblePurchase( m_Item );
			}
			return true;
		}

		/// <summary>
		/// 年齢を決済サービスに送る
		/// 戻ってきたら年齢情報取得
		/// したいのだが、送った時に入力した日付をそのまま使いたい場合がある。
		/// </summary>
		private IEnumerator sendAge() {
			cMbPayment payment = cMbPayment.getInstance();
			if (payment!=null) {
				Debug.Log("sendAge: send age");
				yield return cGameManager.StartCoroutine( payment.sendAge(m_BirthDay) );
				if (payment.fixedSetAge==false) yield break;
				Debug.Log("sendAge: get account information from payment");
				yield return null;
				yield return cGameManager.StartCoroutine( getAccountInformationFromPayment() );
			}
		}

		/// <summary>
		/// Logs the title and message, then yields one frame.
		/// </summary>
		private IEnumerator DebugLogDialog(string title, string msg, int no) {
			Debug.Log(title + ": " + msg);
			yield return null;
		}

		/// <summary>
		/// 購入処理はタスク化しない。
		/// </summary>
		private IEnumerator purchase()
		{
			Debug.Log("purchase A");
			cMbPayment payment = cMbPayment.getInstance();
			if (payment!=null) {
				yield return cGameManager.StartCoroutine( DebugLogDialog( "purchase", "purchase", 0 ) );
				yield return cGameManager.StartCoroutine( payment.purchase(m_Item) );
	
				yield return DebugLogDialog( "purchase", "payment.PaymentResult = " + payment.PaymentResult.ToString(), 0 );
				if (payment.PaymentResult == cMbPayment.ePaymentResult.OK)
				{
					cSceneControllerGenericMain sceneMain = cSceneControllerGenericMain.GetInstance();
					if ( sceneMain != null )
					{
						// The scene's connecting indicator covers both waits and is turned off at
						// the end even when no request was sent.
						sceneMain.ShowConnecting( true );
					}

					float wait_time = 0.0f;
					while (!payment.AddedGemInfo.isSendVerify && wait_time < TIMEOUT_PAYMENT) {
						yield return null;
						wait_time += Time.deltaTime;
					}

					yield return cGameManager.StartCoroutine( DebugLogDialog( "purchase", "payment.AddedGemInfo.isSendVerify = " + payment.AddedGemInfo.isSendVerify, 1 ) );
					if (payment.AddedGemInfo.isSendVerify) {
						wait_time = 0.0f;
						while (wait_time < TIMEOUT_VERIFY) {
							if (payment.AddedGemInfo.isGetResponse || payment.AddedGemInfo.isGetError) {
								break;
							}
							yield return null;
							wait_time += Time.deltaTime;
						}

						yield return cGameManager.StartCoroutine( DebugLogDialog( "purchase", "payment.AddedGemInfo.isGetResponse = " + payment.AddedGemInfo.isGetResponse + ", ¥npayment.AddedGemInfo.isGetError = " + payment.AddedGemInfo.isGetError, 2 ) );

						// Runs once the request is sent, whatever the verify outcome: SpecialBonus
						// items are always logged and saved; other items only when their
						// BonusLimit is above 0.
						if ( m_ItemPurchaseCategory == ePurchaseCategory.SpecialBonus ) {
							// SpecialBonus完了ログに登録
							m_SpecialBonusLog.Log(m_Item);
							saveSpecialBonusInfo();
						}
						else {
							// ボーナス制限があるアイテムも完了ログに登録
							cGameParamManager pm = cGameManager.GetInstance().ParamManager;
							cManagementData data = pm.ManagementData;
							cShopItemData itemdata = data.getPurchaseShopItemData( m_Item );
							if (itemdata.BonusLimit>0) {
								m_SpecialBonusLog.Log(m_Item);
								saveSpecialBonusInfo();
							}
						}

						// Makes the next Top sync the item list again so bonus limits and stock
						// reflect this purchase.
						m_IsSyncPurchaseShopItem = false;
					}
					if ( sceneMain != null )
					{
						sceneMain.ShowConnecting( false );
					}
				}
			}
		}


		private void saveSpecialBonusInfo()
		{
			// Writes the whole log each time, so it must stay serializable as a whole.
			cDataCache dc = new cDataCache(PlayerPrefsKey_GemShopData,UniqueSecretKeyName);
			dc.Serialize(m_SpecialBonusLog);    // セーブする
		}

		private void loadSpecialBonusInfo()
		{
			cDataCache dc = new cDataCache(PlayerPrefsKey_GemShopData,UniqueSecretKeyName);
			// With no saved data the filter is enabled with the empty log built at field init.
			if (dc.Exists()==false) {
				m_isEnableSpecialbonusLog = true;
				return;
			}

			try {
				object	log = dc.Deserialize<cPrefabControllerCommonUIGemShop.cSpecialBonusLog>();
				// A null result becomes a fresh empty log so the filter still works.
				m_SpecialBonusLog = (log==null)? new cPrefabControllerCommonUIGemShop.cSpecialBonusLog() : (cPrefabControllerCommonUIGemShop.cSpecialBonusLog)log;
				m_isEnableSpecialbonusLog = true;
			} catch ( System.Exception e) {
				// On any load error the filter is disabled for this run and the error is only
				// logged.
				m_isEnableSpecialbonusLog = false;
				Debug.Log(e.ToString());
			}
		}
	}
}
