/*
 * Runs the tower floor screen. Awake looks up UI parts by name, and Create builds the map and the
 * item and enemy thumbnails, then fills the panel for the enterable floor. Execute then loops
 * through Top, Entry and SamuraiEdit states until NextScene is set. Update only latches button
 * presses into flags, which the action coroutines poll and clear. SetData fills the reward,
 * challenge count, enemies, cost and floor text for one floor, and Release frees the thumbnail
 * atlases. Create must finish before Execute, because Show_, Hide_ and the actions read
 * m_CreateParam.
 */
namespace Samurai.App.Tower {
	using System;
	using System.Collections;
	using System.Linq;
	using System.Collections.Generic;
	using UnityEngine;

	public class cPrefabControllerTowerUITowerMain : aPrefabController {

		/// <summary>
		/// マップ生成用パラメータ
		/// </summary>
		public class CreateParam {
			public Tower.cPrefabControllerTowerUITowerMap							map;
			public Samurai.App.Home.cPrefabControllerHomeUICommonQuestMenu			menu;
			public Tower.cPrefabControllerTowerUIEntryBg							entryBg;
			public Samurai.App.Common.cPrefabControllerCommonBackground				background;
			public Samurai.App.Home.cPrefabControllerHomeUIQuestEntry				entry;
			public Tower.cPrefabControllerTowerUISelectSamurai						selectSamuraiButton;
			public Samurai.App.Home.cPrefabControllerHomeUIPartyOrganizationDialog	selectSamurai;
			/// <summary>
			/// Called with true when the Top view is shown and false for the Entry view.
			/// </summary>
			public Action<bool>														setCamera;
			/// <summary>
			/// Checked after the common menu closes; when it returns true, changeKunoichiFunc(true)
			/// is run and awaited.
			/// </summary>
			public Func<bool>														checkChangeKunoichiFunc;
			public Func<bool, IEnumerator>											changeKunoichiFunc;
			/// <summary>
			/// Passed to map.Create when the map is built.
			/// </summary>
			public UnityEngine.Object												mapItem;
		}

		/// <summary>
		/// メニュー状態
		/// </summary>
		private enum State {
			Top,
			Entry,
			SamuraiEdit,
		}

		//--------------------------------------------------
		//UI配置情報

		/// <summary>
		/// スピリット最大
		/// </summary>
		private const int	SpiritMax		= 3;

		List<cMbTowerSpirit>	m_Spirits		= new List<cMbTowerSpirit>();		//浮かぶアイテム


		GameObject	m_RewordIcon;			//報酬アイテムアイコン
		UILabel		m_RewordDetail;			//報酬アイテム詳細
		UILabel		m_RewordCount;			//報酬アイテム数
		UILabel		m_ChallengeValueText;	//挑戦回数
		UILabel		m_ChallengeLevelDownValueText;	//挑戦回数手加減による状態
		UILabel		m_ConsumptionPowerValueText;	//消費精力量
		Samurai.UI.cMbUIControlButton	m_ChallengeButton;		//挑戦する	
		UILabel		m_FloorText;			//～階数
		/// <summary>
		/// The five slots pair by index with m_EnemyThumbs, and SetData always walks exactly five
		/// party entries.
		/// </summary>
		GameObject[]	m_EnemyIconBase	= new GameObject[5];			//敵キャラアイコン
		GameObject	m_Clear;				//クリア表示
		GameObject	m_RewordGet;			//報酬取得状態画像
		GameObject	m_ChallengeBase;		//挑戦用粗
		cPrefabControllerTowerUITowerMain.CreateParam	m_CreateParam;
		Samurai.App.Common.cPrefabControllerCommonItemThumb	m_ItemThumb = null;
		Samurai.App.Common.cPrefabControllerCommonEnemyThumb[]	m_EnemyThumbs	= new Samurai.App.Common.cPrefabControllerCommonEnemyThumb[5];

		UISprite	m_ChallengeButtonSprite;
		UILabel		m_ChallengeButtonPowerText;
		UILabel		m_ChallengeButtonPowerValueText;


		
		/// <summary>
		/// 次に呼ぶシーン名
		/// </summary>
		public string NextScene			{ get; private set; }
		
		/// <summary>
		/// 最後のステートがトップならtrue
		/// </summary>
		public bool LastStateIsTop		{ get { return m_State == State.Top; } }
		
		//--------------------------------------------------
		//メニューイベント	

		bool		m_IsChallengeButton;
		bool		m_IsMenuButton;
		bool		m_IsBackButton;

		/// <summary>
		/// Set by EntryAction when leaving Entry for battle, party editing or another scene. Hide_
		/// then waits for the entry animations and skips the fade-out.
		/// </summary>
		bool		m_IsNoHide;

		/// <summary>
		/// Starts at -1, so the first SetData call with a real floor index never matches and fills
		/// the panel.
		/// </summary>
		int			m_LastIndex		= -1;

		State		m_State			= State.Top;		//状態
		/// <summary>
		/// Actions write the next state here, and Execute copies it into m_State at the top of each
		/// pass. Hide_ also reads it to tell whether SamuraiEdit comes next.
		/// </summary>
		State		m_StateNext		= State.Top;		//次の状態
		


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerTowerUITowerMain( aSceneController parentScene ) : base( parentScene ) {
			// Execute keeps looping while this stays empty, so any non-empty value ends the
			// screen.
			this.NextScene		= string.Empty;
		}

		/// <summary>
		/// 生成時に呼び毎フレーム呼ばれ、初期化が完了したら
		/// 終了。
		/// </summary>
		public override void Awake() {

			// The lookups below assume every named child exists in the prefab's indexer.
			UI.cMbUIControlIndexer indexer = this.Object.GetComponent<UI.cMbUIControlIndexer>();

			//報酬アイテムアイコン
			m_RewordIcon	= indexer.getGameObject( "RewordIcon" );

			//報酬アイテム詳細
			m_RewordDetail	= indexer.getComponent<UILabel>( "RewordDetailText" );

			//報酬アイテム数
			m_RewordCount	= indexer.getComponent<UILabel>( "RewordCountText" );

			//挑戦回数
			m_ChallengeValueText	= indexer.getComponent<UILabel>( "ChallengeValueText" );


			//挑戦回数手加減による状態
			m_ChallengeLevelDownValueText	= indexer.getComponent<UILabel>( "ChallengeLevelDownValueText" );

			//消費精力量
			m_ConsumptionPowerValueText		= indexer.getComponent<UILabel>( "ConsumptionPowerValueText" );
			
			//挑戦する
			m_ChallengeButton	= indexer.getComponent<UI.cMbUIControlButton>( "ChallengeButton" );
			
			//～階数
			m_FloorText		= indexer.getComponent<UILabel>( "FloorText" );
			
			//クリア表示
			m_Clear			= indexer.getGameObject( "Clear" );

			//報酬取得状態画像
			m_RewordGet		= indexer.getGameObject( "RewordGet" );

			//挑戦用粗
			m_ChallengeBase	= indexer.getGameObject( "ChallengeBase" );
			


			// These three are greyed or restored by CheckChallengeButtonEnable.
			m_ChallengeButtonSprite	= indexer.getComponent<UISprite>( "ChallengeButtonSprite" );
			m_ChallengeButtonPowerText	= indexer.getComponent<UILabel>( "ChallengeButtonPowerText" );
			m_ChallengeButtonPowerValueText	= indexer.getComponent<UILabel>( "ChallengeButtonPowerValueText" );




			//浮遊アライメント
			for( int i = 0; i < cPrefabControllerTowerUITowerMain.SpiritMax; ++i ) {

				//オブジェクト取得
				GameObject	go0	= indexer.getGameObject( string.Format( "spirit{0}", i ) );
				
				//リストにぶっこみ
				m_Spirits.Add( go0.GetComponent<cMbTowerSpirit>() );
			}


			//敵アイコン
			for( int i = 0; i < m_EnemyIconBase.Length; ++i ) {
				// Child names are 1-based: slot 0 is "EnemyIcon1" and slot 4 is "EnemyIcon5".
				m_EnemyIconBase[i]	= indexer.getGameObject( string.Format( "EnemyIcon{0}", i + 1 ) );
			}


			//表示初期化
			this.ShowInit();
		}

		/// <summary>
		/// Awake()完了後に呼ばれる
		/// </summary>
		public override void Start() {
			this.InitializeEnd();
		}


		/// <summary>
		/// 毎フレーム呼ばれるアップデート、Awakeで初期化完了が
		/// 確認できたら有効に。
		/// フレームレート独立での動作となります。
		/// </summary>
		public override void Update() {

			//初期化完了していない
			if( ! this.IsInitialize ) {
				return;
			}
			
			//表示中は更新しない
			if( this.IsPlaying ) {
				return;
			}

			//メニューイベント
			if( m_CreateParam != null ) {
				if( ! m_IsChallengeButton ) {
					// Counts as pressed when the button reports Release.
					m_IsChallengeButton	= m_ChallengeButton.State == eBtnState.Release;
				}
				if( ! m_IsMenuButton ) {
					m_IsMenuButton		= m_CreateParam.menu.MenuPress;
				}
				if( ! m_IsBackButton ) {
					m_IsBackButton		= m_CreateParam.menu.BackPress;
				}
			}
			
		}

		/// <summary>
		/// 破棄時に一度だけ呼ばれます
		/// </summary>
		public override void OnDestroy() {

			//アトラス解放
			cGameManager.StartCoroutine( Release() );
			// OnDestroy cannot wait, so Release runs as a separate coroutine.
			base.OnDestroy();
		}

		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create( cPrefabControllerTowerUITowerMain.CreateParam param ) {

			m_CreateParam	= param;

			//マップ生成
			var corList	= new ArrayList();
			// The map, the item thumbnail and the five enemy thumbnails are created in parallel.
			// The loop below yields until all three coroutines finish.
			cCoroutine.Pool( param.map.Create( param.mapItem ), corList );
			m_ItemThumb	= new Samurai.App.Common.cPrefabControllerCommonItemThumb( this.ParentScene );
			cCoroutine.Pool( m_ItemThumb.create( eLayer.UI, 1f ), corList );
			cCoroutine.Pool( Samurai.App.Common.cPrefabControllerCommonEnemyThumb.createArray( this.ParentScene, m_EnemyThumbs, eLayer.UI, 0.8f ), corList );
			while( cCoroutine.Run( corList ) ) { yield return null; }
			// The thumbnail keeps its own local transform and becomes a child of the reward icon.
			CSTransform.SetParentNoChangeLocalTransform( m_ItemThumb.Object, m_RewordIcon, true );
			m_ItemThumb.enableButton( false, false );

			//敵アイコン
			for( int i = 0; i < m_EnemyThumbs.Length; ++i ) {
				
				//登録
				var	thumb	= m_EnemyThumbs[i];
				// This relies on createArray having filled all five entries.
				CSTransform.SetParentNoChangeLocalTransform( thumb.Object, m_EnemyIconBase[i], true );
				thumb.enableButton( false, false );
				thumb.setUnknown( false );
				thumb.setNew( false );
				thumb.Show( 0.0f );
			}


			//データ更新
			yield return cGameManager.StartCoroutine( SetData( ParamManager.Tower.EnterableFloor ) );
		}

		/// <summary>
		/// 実行
		/// </summary>
		public IEnumerator Execute( bool entry ) {

			//引数で開始ステートを決める
			m_StateNext	= entry ? State.Entry : State.Top;

			//画面遷移するまでループ
			while( string.IsNullOrEmpty( this.NextScene ) ) {
				m_State	= m_StateNext;

				//各状態での表示、各アクション
				switch( m_State ) {

				//トップの表示、各アクション
				case State.Top	:

					//表示
					yield return cGameManager.StartCoroutine( this.Show_() );

					// The tutorial step runs after the Top view is shown and before input is
					// handled.
					yield return cGameManager.StartCoroutine( Common.cPrefabControllerCommonUITutorial.execute( this.ParentScene, Common.ePartTutorial.No014 ) );
						
						
					//アクション
					yield return cGameManager.StartCoroutine( this.TopAction() );

					//非表示
					yield return cGameManager.StartCoroutine( this.Hide_() );

					//同じ画面が呼ばれるなら挑戦ステートに
					if( string.IsNullOrEmpty( this.NextScene ) ) {
						// TopAction returns without a scene only when the challenge button was
						// pressed, so the challenge view follows.
						m_StateNext	= State.Entry;
					}
					break;


				//挑戦の表示、各アクション
				case State.Entry:

					//表示
					yield return cGameManager.StartCoroutine( this.Show_() );

					//アクション
					yield return cGameManager.StartCoroutine( this.EntryAction() );
						
					//非表示
					yield return cGameManager.StartCoroutine( this.Hide_() );
					// The next state is whatever EntryAction set. When none of its result branches
					// matched, it stays Entry.
					break;


				//武士道編成
				case State.SamuraiEdit:

					//武士道編成アクション
					yield return cGameManager.StartCoroutine( this.SamuraiEditAction() );

					//同じ画面が呼ばれるなら挑戦ステートに
					m_StateNext	= State.Entry;
					// If SamuraiEditAction set NextScene, the loop ends here despite this state
					// change.
					break;
				}
			}

			//アトラス解放
			yield return cGameManager.StartCoroutine( this.Release() );
		}
		
		//--------------------------------------------------
		#region	セットデータ

		/// <summary>
		/// データ取得
		/// </summary>
		IEnumerator SetData( int index ) {

			//前回と一緒なら更新しない
			if( m_LastIndex == index ) {
				// m_LastIndex is only stored at the end, so an early exit on missing data leaves
				// it unchanged and a later call retries.
				yield break;
			}


			//階データ取得
			Samurai.App.Common.cTowerData	tower_data	= ParamManager.TowerData;
			if( tower_data == null ) { yield break; }

			Samurai.App.Common.cTowerData.cFloor	floor_data	= tower_data.getFloorInfo( index );
			if( floor_data == null ) { yield break; }


			

			//アトラス解放
			yield return cGameManager.StartCoroutine( this.Release() );

			
			//挑戦済み
			bool		isChallenged	= index <= ParamManager.Tower.CleardFloor;
			// A floor with category None hides the reward icon, name and count.
			bool		rewardEnable	= floor_data.RewardCategory != Common.eItemCategory.None;


			//アクティブ状態
			CSTransform.SetSafeActive( m_RewordIcon,			rewardEnable );
			CSTransform.SetSafeActive( m_RewordDetail.gameObject,	rewardEnable );
			CSTransform.SetSafeActive( m_RewordCount.gameObject,		rewardEnable );


			//報酬アイテム
			if( rewardEnable ) {

				//アイテム作成
				m_ItemThumb.SetSafeActive( false );
				Common.cItem			item	= new Common.cItem( floor_data.RewardCategory, (uint)floor_data.RewardID );
				int						count	= floor_data.RewardNum;

				m_RewordDetail.text	= item.Name;					//アイテム名
				m_RewordCount.text	= string.Format( "x{0}", count );	//個数

				m_ItemThumb.setItem( item, Common.eItemThumbType.None );
				yield return cGameManager.StartCoroutine( m_ItemThumb.loadAtlas() );
				m_ItemThumb.setVerySimple();
				m_ItemThumb.Show( 0.0f );

				m_ItemThumb.SetSafeActive( true );
			}


			//クリア表示
			CSTransform.SetSafeActive( m_RewordGet,	rewardEnable ? isChallenged : false );



			//挑戦回数
			int		number			= index != ParamManager.Tower.EnterableFloor ? 0 : ParamManager.Tower.Count;
			int		limitCount		= ParamManager.TowerHandiLimit;
			int		handiChalllengeCount	= Mathf.Min( limitCount, number );
			m_ChallengeValueText.text	= number.ToString();

			//TowerMainLevelDownValue
			m_ChallengeLevelDownValueText.text	= string.Format( Text.Get( "TowerMainLevelDownValue" ), handiChalllengeCount / ParamManager.TowerHandiInterval, limitCount / ParamManager.TowerHandiInterval );


			CSTransform.SetSafeActive( m_ChallengeBase,	! isChallenged );
			CSTransform.SetSafeActive( m_Clear,		isChallenged );


			//敵キャラデータ
			if( floor_data.EnemyParty.Length == 0 ) {

				//アクティブセット
				foreach( GameObject go in m_EnemyIconBase ) {
					CSTransform.SetSafeActive( go, false );
				}
			}
			else {
				var corList	= new ArrayList();

				// Only the last party in the floor's list is displayed.
				var party = floor_data.getEnemyParty( floor_data.EnemyParty.Length - 1 );

				for( int i = 0; i < 5; ++i ) {

					Common.eEnemy	id		= party.Enemy[i];
					ushort			level	= party.Level[i];
					// Slots whose enemy is None are hidden.
					CSTransform.SetSafeActive( m_EnemyIconBase[ i ].gameObject, id != Common.eEnemy.None );

					if( id != Common.eEnemy.None ) {

						//敵キャラ作成
						var data	= ParamManager.getEnemyData( id );
						var enemy	= new Common.cEnemy( data, level, 1.0f );
						m_EnemyThumbs[ i ].setEnemyDetail( enemy );
						// Atlases load in parallel, and the thumbnails are shown only after all of
						// them finish.
						cCoroutine.Pool( m_EnemyThumbs[ i ].loadAtlas(), corList );
					}
				}
				while( cCoroutine.Run( corList ) ) { yield return null; }

				for( int i = 0; i < 5; ++i ) {

					if( party.Enemy[i] != Common.eEnemy.None ) {
						m_EnemyThumbs[ i ].Show( 0.0f );
					}
				}
			}


			//消費精力量
			m_ConsumptionPowerValueText.text	= floor_data.Life.ToString();



			//～階数
			m_FloorText.text	= string.Format( Text.Get( "TowerMainFloor" ), floor_data.No );


			//最後に設定したインデックスとして保存
			m_LastIndex	= index;
		}


		/// <summary>
		/// アトラス解放
		/// </summary>
		IEnumerator Release() {


			//敵アイコン
			var corList	= new ArrayList();
			// Null checks let Release run before Create has made any thumbnails, for example from
			// OnDestroy.
			foreach( var thumb in m_EnemyThumbs ) {
				if( thumb != null ) {
					cCoroutine.Pool( thumb.releaseAtlas(), corList );
				}
			}
			if( m_ItemThumb != null ) {
				cCoroutine.Pool( m_ItemThumb.releaseAtlas(), corList );
			}
			while( cCoroutine.Run( corList ) ) { yield return null; }
		}

		#endregion

		//--------------------------------------------------
		/// <summary>
		/// 挑戦ボタンのイネーブル
		/// </summary>
		void CheckChallengeButtonEnable() {

			// Enabled only while the map's selected floor is the enterable one and the map reports
			// IsInfoUpdate.
			bool	enable	= m_CreateParam.map.SelectIndex == ParamManager.Tower.EnterableFloor && m_CreateParam.map.IsInfoUpdate;
			// The cache means the collider and colours change only when the state flips. Because
			// it starts false, a first result of false changes nothing and the prefab's own look
			// remains.
			if( m_challengeEnableBack == enable ) { return; }
			m_challengeEnableBack	= enable;

			//コリジョンの有効状態
			m_ChallengeButton.GetComponent<BoxCollider>().enabled	= enable;

			m_ChallengeButtonSprite.color	= ! enable ? Color.gray : Color.white;
			m_ChallengeButtonPowerText.color	= ! enable ? Color.gray : Color.white;
			// Dividing yellow by 2 halves its alpha too, so adding 1 to alpha keeps the dimmed
			// text opaque.
			m_ChallengeButtonPowerValueText.color	= ! enable ? Color.yellow / 2.0f + new Color( 0.0f, 0.0f, 0.0f, 1.0f ) : Color.yellow;
		}
		/// <summary>
		/// キャッシュ
		/// </summary>
		bool	m_challengeEnableBack	= false;

		#region 表示機能

		/// <summary>
		/// 表示
		/// </summary>
		IEnumerator Show_() {

			//背景を出す
			m_CreateParam.menu.Show( 0.0f );

			//ステートによって色々分岐
			switch( m_State ) {

			//トップ画面なら
			case State.Top	:
				Show( 0.0f );
				m_CreateParam.map.Show( 0.0f );

				// The map view uses the camera setting for true, and the challenge view below uses
				// false.
				m_CreateParam.setCamera( true );
				m_CreateParam.menu.showTitle( false );

				m_CreateParam.menu.showKunoichiButtonAndField( false );
				break;

			//挑戦画面
			case State.Entry	:
				m_CreateParam.background.Show( 0.0f );
				m_CreateParam.entry.Life.Show( 0.0f );
				m_CreateParam.entryBg.Show( 0.0f );
				m_CreateParam.entry.ActorKunoichi.Show(); 

				m_CreateParam.setCamera( false );
				m_CreateParam.menu.showTitle( true );
				// The title shows the map's selected floor, not the index last passed to SetData.
				m_CreateParam.menu.setTitle( string.Format( Text.Get( "TowerMainFloorDetail" ), m_CreateParam.map.SelectIndex ) );

				m_CreateParam.menu.showKunoichiButtonAndField( true );
				break;
			}

			//フェード
			GenericUI.SetFadeDefaultProperty();
			// Waits until the fade-in finishes before the state's action starts.
			GenericUI.FadeIn( 0.0f );

			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		IEnumerator Hide_() {

			yield return null;

			//背景を出す
			m_CreateParam.menu.Hide( 0.0f );

			//ステートによって色々分岐
			switch( m_State ) {

			//トップ画面なら
			case State.Top	:
				Hide( 0.0f );
				m_CreateParam.map.Hide( 0.0f );
				break;

			//挑戦画面
			case State.Entry	:
				//武士道編成時に挑戦側のスプライトも非表示になってしまうのを
				//免れるための条件分岐
				if( m_StateNext != State.SamuraiEdit ) {
					m_CreateParam.background.Hide( 0.0f );
				}
				else {
					m_CreateParam.entry.ActorKunoichi.Hide();
				}
				m_CreateParam.entry.Life.Hide( 0.0f );
				m_CreateParam.entryBg.Hide( 0.0f );
	
				if( m_IsNoHide ) {
					//アニメ終了までまで待つが
					//フェードはしない
					while( m_CreateParam.background.IsPlaying ) { yield return null; }
					while( m_CreateParam.entry.IsPlaying ) { yield return null; }
					while( m_CreateParam.entryBg.IsPlaying ) { yield return null; }
					yield break;
				}

				break;
			}

			//フェード
			GenericUI.SetFadeDefaultProperty();
			// This is reached for Top, or for Entry when m_IsNoHide is false.
			GenericUI.FadeOut( 0.0f );

			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
		}

		#endregion
	
		//--------------------------------------------------
		#region アクション
		/// <summary>
		/// スタートアクション
		/// </summary>
		IEnumerator TopAction() {

			// Presses latched during earlier states are cleared, so they do not act at once.
			m_IsChallengeButton	= false;
			m_IsMenuButton		= false;
			m_IsBackButton		= false;


			while( string.IsNullOrEmpty( this.NextScene ) ) {

				//挑戦する

				if( m_IsChallengeButton ) {
					m_IsChallengeButton					= false;
					// The challenge press is checked before back and menu, and it returns with
					// NextScene still empty.
					yield break;
				}
					
				//戻るボタン押下されたらタウンへ
				if( m_IsBackButton ) {
					// Setting NextScene ends this loop, and in turn Execute's loop.
					this.NextScene	= "HomeMain";
				}
				//メニューボタン押下でメニューを出す
				else if( m_IsMenuButton ) {
					yield return cGameManager.StartCoroutine( GenericMenu() );
					// Presses made while the menu was open are discarded.
					m_IsChallengeButton	= false;
					m_IsMenuButton		= false;
					m_IsBackButton		= false;
				}
				//タッチイベントでデータ更新
				else if( m_CreateParam.map.IsInfoUpdate ) {
					// A touch on the map refreshes the panel; SetData returns at once if the floor
					// is unchanged.
					yield return cGameManager.StartCoroutine( SetData( m_CreateParam.map.SelectIndex ) );
				}


				//挑戦ボタン判定
				CheckChallengeButtonEnable();
					
				yield return null;
			}
		}

		/// <summary>
		/// 挑戦アクション
		/// </summary>
		IEnumerator EntryAction() {

			//データ取得
			Samurai.App.Common.cTowerData	tower_data	= ParamManager.TowerData;
			if( tower_data == null ) { yield break; }

			Samurai.App.Common.cTowerData.cFloor	floor	= tower_data.getFloorInfo( m_CreateParam.map.SelectIndex );
			// On missing data nothing is changed, so Execute repeats the Entry state.
			if( floor == null ) { yield break; }


			//クエスト挑戦
			yield return cGameManager.StartCoroutine( m_CreateParam.entry.execute( floor ) );
			
			//結果取得
			Home.eQuestCommonResult	result	= m_CreateParam.entry.Result;

			//上層へ
			if( result == Home.eQuestCommonResult.Prev ) {		
				// Going back up returns to the Top view.
				m_StateNext	= State.Top;
			}
			//決定
			else if( result == Home.eQuestCommonResult.Next ) {
				// Starts the battle scene in tower mode; m_IsNoHide skips the fade in Hide_.
				this.NextScene		= "BattleMain?Tower=true";
				m_IsNoHide			= true;
			}
			//編成へ遷移
			else if( result == Home.eQuestCommonResult.Party ) {

				//武士道編成へ
				m_StateNext	= State.SamuraiEdit;

				//決定エフェクト非表示
				m_IsNoHide	= true;
			}
			else if( result == Home.eQuestCommonResult.SafeSceneChange ) {

				// Both scene-change results take the scene chosen in the common menu.
				this.NextScene		= m_CreateParam.menu.NextScene;
				m_IsNoHide		= true;
			}
			else if(result == Home.eQuestCommonResult.Exit)
			{
				this.NextScene		= m_CreateParam.menu.NextScene;
				m_IsNoHide		= true;
			}
		}

		/// <summary>
		/// 共通メニューボタンの押下
		/// 他シーンでも同様な功名用メニューに飛ぶ用
		/// </summary>
		IEnumerator GenericMenu() {

			//共通メニュー表示
			GenericUI.ShowGenericMenu();

			while( GenericUI.IsGenericMenuShow ) {
				// Read every frame while the menu is open, so NextScene holds the value from the
				// last open frame.
				this.NextScene	= GenericUI.GetNextSceneName();
				yield return null;
			}

			//くノ一の再生成が必要か
			if( m_CreateParam.checkChangeKunoichiFunc() == true ) {
				yield return cGameManager.StartCoroutine( m_CreateParam.changeKunoichiFunc( true ) );
			}
		}

		/// <summary>
		/// 武士道編成
		/// </summary>
		IEnumerator SamuraiEditAction() {

			m_CreateParam.selectSamuraiButton.Show( 0.0f );
			// Fills the party dialog from the player's current deck before running it.
			yield return cGameManager.StartCoroutine( m_CreateParam.selectSamurai.CreateDialogSamuraiAll( GameManager.ParamManager.Player.DeckNo, true ) );
			yield return cGameManager.StartCoroutine( m_CreateParam.selectSamurai.execute() );
			m_CreateParam.selectSamuraiButton.Hide( 0.0f );

			Samurai.App.Common.cDeck	deck	= GameManager.ParamManager.Player.Deck;
			// Slots 0 to 3 are checked. A deck is sent to the server only if some slot holds a
			// non-friend samurai with a non-zero serial. A deck with only a friend in slot 0 sends
			// nothing.
			bool						isUpdate	= Enumerable.Range( 0, 4 ).Any( v => deck.getSamurai( v ) != null && ! deck.getSamurai( v ).Friend && deck.getSamurai( v ).Serial != 0 );
			if( isUpdate ) {
				yield return cGameManager.StartCoroutine( GameManager.ParamManager.GameServer.setDeck( GameManager.ParamManager.Player.DeckNo ) );
			}

			NextScene		= m_CreateParam.selectSamurai.NextScene;
			// A scene chosen from the dialog fades out here, and Execute's loop then ends.
			if( ! string.IsNullOrEmpty( NextScene ) ) {
				//フェード
				GenericUI.SetFadeDefaultProperty();
				GenericUI.FadeOut( 0.0f );

				while( GenericUI.IsFadePlaying ) {
					yield return null;
				}
			}
		}

		#endregion
	}
}
