/*
 * Works out and shows the end-of-battle rewards. Initialize totals experience from the non-null
 * enemies and clears a five-slot list of items picked up in battle; CalcBattleReward or
 * CalcBattleRewardMulti then fills that list and hands the counted items to field data as
 * trophies. Execute is a coroutine that first shows the treasure screen when items were counted
 * and it is not a wave, then the bonus screen, applies HP/MP cure from BattleCure bonus items to
 * the player's deck, and finally destroys both UIs and unloads the asset bundles. Each bundle can
 * be preloaded ahead and is released right after its UI is instantiated.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using System.Collections;

namespace Samurai.App.Battle
{
	public class cBattleResult
	{
		private aSceneController m_scene;
		private cBattleCalc m_battleCalc;
		private int m_Exp ;
		private cRewardList m_EnemyRewardList;
		private cRewardList m_BattleRewardList;
		private int m_BattleRewardCount;
		
		private cAssetBundle m_AssetBundle_result;
		private cAssetBundle m_AssetBundle_bonus;

		private cBattleInfomation m_BattleInfo;

		private cPrefabControllerBattleUIBattleResult2 m_uiBattleResult;
		private cPrefabControllerBattleUIBattleBonus m_uiBattleBonus;

		public cBattleResult(aSceneController scene, cBattleCalc battleCalc , cBattleInfomation info)
		{
			m_scene = scene;
			m_battleCalc = battleCalc;
			m_BattleInfo = info;
		}

		/// <summary>
		/// Lets the calc be replaced after construction; Initialize reads Enemy from whichever was
		/// set last.
		/// </summary>
		public cBattleCalc BattleCalc {
			set {
				m_battleCalc = value;
			}
		}
		
		/// <summary>
		/// Experience is summed over non-null enemies, e.g. enemies with Exp 10, null and 25 give
		/// 30. All five list entries get ID and Count reset and the count goes to 0, so nothing is
		/// handed over or shown until a Calc method runs.
		/// </summary>
		public void Initialize()
		{
			// 合計
			m_Exp = 0;
			for( int i = 0; i < m_battleCalc.Enemy.Length; i++ )
			{
				if( m_battleCalc.Enemy[i] != null )
				{
					m_Exp += m_battleCalc.Enemy[i].Exp;
				}
			}
			
			// バトル中に拾ったアイテム
			m_BattleRewardList = new cRewardList( 5 );
			for( int i=0; i<5; i++ )
			{
				sReward reward = m_BattleRewardList.Get( i );
				reward.ID = 0;
				reward.Count = 0;
				m_BattleRewardList.Set( i , reward );
			}
			m_BattleRewardCount = 0;
		}
		
		// エネミー達から得られる
		public void SetEnemyRewardList( cRewardList list )
		{
			// A null list is ignored, so any list set earlier is kept.
			if( list == null )
			{
				return;
			}
			m_EnemyRewardList = list;
		}
		
		// エネミー達から得られる
		public void SetEnemyRewardList( cEnemyParty party )
		{
			if( party == null )
			{
				return;
			}
			SetEnemyRewardList( party.RewardList );
		}
		
		// バトル中に得られる
		public void CalcBattleReward()
		{
			if( m_BattleInfo == null )
			{
				return;
			}
			// With no enemy reward list set, nothing is counted and no trophies are handed over.
			if( m_EnemyRewardList == null )
			{
				return;
			}
			// Items fill slots from 0 upward and null items take no slot, e.g. items A, null, B
			// land in slots 0 and 1 with count 2.
			int count = 0;
			if( m_BattleInfo.Reward != null )
			{
				foreach( cItem item in m_BattleInfo.Reward )
				{
					if( item == null )
					{
						continue;
					}
					sReward reward = new sReward();
					reward.Category = item.Category;
					reward.ID = item.ID;
					reward.Count = item.Count;
					reward.Rare = false;
					m_BattleRewardList.Set( count , reward );
					count++;
				}
			}
			// This count bounds both the trophy hand-over and the treasure display in Execute.
			m_BattleRewardCount = count;
			SetRewardForField();
		}
		
		// バトル中に得られるアイテムを計算する
		public void CalcBattleRewardMulti( cRewardList reward_list )
		{
			// The given list replaces the one from Initialize, but m_BattleRewardCount is not
			// changed here, so SetRewardForField hands over as many entries as the count left by
			// earlier calls.
			m_BattleRewardList = reward_list;
			SetRewardForField();
			cFieldData fd = cGameManager.GetInstance().ParamManager.FieldData;
			if( fd != null )
			{
				fd.SaveEncount( true , true , null );
			}
		}
		
		// リザルトのアイテムをフィールドに引き渡す
		private void SetRewardForField()
		{
			if( m_BattleRewardList == null )
			{
				return;
			}
			
			cFieldData field = cGameManager.GetInstance().ParamManager.FieldData;
			if( field == null )
			{
				return;
			}
			// Only the first m_BattleRewardCount entries are handed over, skipping null items.
			for( int i=0; i<m_BattleRewardCount; i++ )
			{
				cItem item = m_BattleRewardList.GetItem( i );
				if( item == null )
				{
					continue;
				}
				bool rare = m_BattleRewardList.GetRarity( i );
				field.addTrophy( item.Category , item.ID , item.Count , rare );

				// マルチプレイから取ったアイテムを足す
				cMultiplayFieldData multi = cGameManager.GetInstance().ParamManager.MultiplayFieldData;
				// The multiplayer field data receives only category and ID, without count or
				// rarity.
				if( multi != null )
				{
					multi.AddBattleReward( item.Category, item.ID );
				}
			}
		}

		/// <summary>
		/// Yields before the first poll, so a press in the frame the coroutine starts does not end
		/// it; it finishes on the first frame cInput reports Press.
		/// </summary>
		private System.Collections.IEnumerator TapWait()
		{
			while( true )
			{
				yield return null;
				
				Vector2 tap_position;
				
				if( cInput.GetStateAndScreenPosition( out tap_position ) == cInput.eState.Press )
				{
					break;
				}
			}
		}

		/// <summary>
		/// Preloads only the first dialog: the reward screen if rewards exist and this is not a
		/// wave, otherwise the bonus screen if any bonus exists. Execute starts the bonus preload
		/// later while the reward screen runs.
		/// </summary>
		public void StartPreloadFirstShowDialog( bool isWave )
		{
			// フィールドにドロップ一覧/バトルの報酬がある場合はそれをはじめに表示する
			if( CheckRewardExist() && !isWave )
			{
				StartPreloadReward();
			}
			else if( CheckBattleBonusExist() )
			{
				StartPreloadBattleBonus();
			}
		}

		public void StartPreloadReward()
		{
			// The load starts only once; repeat calls keep the bundle already in progress.
			if( m_AssetBundle_result == null )
			{
				// アセットの読み込み開始
				m_AssetBundle_result = m_scene.ResourceManager.Load("UI/Battle/UIBattleResult2", false );
			}
		}
		public void StartPreloadBattleBonus()
		{
			if( m_AssetBundle_bonus == null )
			{
				// アセットの読み込み開始
				m_AssetBundle_bonus = m_scene.ResourceManager.Load("UI/Battle/UIBattleBonus", false );
			}
		}

		public void ReleaseAssetBundle()
		{
			ReleaseRewardAssetBundle();
			ReleaseBattleBonusAssetBundle();
		}
		public void ReleaseRewardAssetBundle()
		{
			if( m_AssetBundle_result != null )
			{
				m_AssetBundle_result.Unload( false );
				// Clearing the field lets a later preload start a new load.
				m_AssetBundle_result = null;
			}
		}
		public void ReleaseBattleBonusAssetBundle()
		{
			if( m_AssetBundle_bonus != null )
			{
				m_AssetBundle_bonus.Unload( false );
				m_AssetBundle_bonus = null;
			}
		}

		/// <summary>
		/// Loads the bundle on demand if it was not preloaded, waits for it, instantiates the
		/// result UI, releases the bundle at once, then waits until the UI reports IsInitialize.
		/// </summary>
		public IEnumerator LoadReward()
		{
			if( m_AssetBundle_result == null )
			{
				StartPreloadReward();
			}
			
			// アセットバンドル読み込み待ち
			while( m_AssetBundle_result.IsLoading )
			{
				yield return null;	
			}
			
			m_uiBattleResult = new cPrefabControllerBattleUIBattleResult2(m_scene);
			m_scene.ResourceManager.InstantiatePrefabUI( m_AssetBundle_result.Object , m_uiBattleResult, eLayer.UI, string.Empty );
			ReleaseRewardAssetBundle();
			
			// その表示が終わるまで処理終了
			while( m_uiBattleResult.IsInitialize == false )
			{
				yield return null;
			}
		}
		/// <summary>
		/// Same sequence as LoadReward, for the bonus screen and its bundle.
		/// </summary>
		public IEnumerator LoadBattleBonus()
		{
			if( m_AssetBundle_bonus == null )
			{
				StartPreloadBattleBonus();
			}
			
			// アセットバンドル読み込み待ち
			while( m_AssetBundle_bonus.IsLoading )
			{
				yield return null;	
			}
			
			m_uiBattleBonus = new cPrefabControllerBattleUIBattleBonus(m_scene);
			m_scene.ResourceManager.InstantiatePrefabUI( m_AssetBundle_bonus.Object , m_uiBattleBonus, eLayer.UI, string.Empty );
			ReleaseBattleBonusAssetBundle();
			
			// その表示が終わるまで処理終了
			while( m_uiBattleBonus.IsInitialize == false )
			{
				yield return null;
			}
		}
		
		// 報酬があるかチェック
		public bool CheckRewardExist()
		{
			// Checks the battle info's Reward collection, not the counted list, and is true at the
			// first non-null item.
			if( m_BattleInfo.Reward != null )
			{
				foreach( cItem item in m_BattleInfo.Reward )
				{
					if( item != null )
					{
						return true;
					}
				}
			}
			return false;
		}
		public bool CheckBattleBonusExist()
		{
			if( m_BattleInfo.BonusReward != null )
			{
				foreach( cItem item in m_BattleInfo.BonusReward )
				{
					if( item != null )
					{

						return true;
					}
				}
			}
			return false;
		}
		
		// リザルト実行（資金、お宝）
		public IEnumerator Execute( bool calc , bool isWave)
		{
			// お宝の表示
			if( calc == true )
			{
				// With calc false, the list and count already held are shown as they are.
				CalcBattleReward(); // バトル終了のみ、お宝報酬を計算
			}

			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			// The treasure screen is skipped for waves or when nothing was counted.
			if ( m_BattleRewardCount > 0&&!isWave )
			{
				if( m_uiBattleResult == null )
				{
					yield return cGameManager.StartCoroutine ( LoadReward() );
				}
				for( int i=0; i<m_BattleRewardCount; i++ )
				{
					// Only Money-category items pass their Count as the money amount; other items
					// pass 0.
					int Money = 0;
					cItem item = m_BattleRewardList.GetItem( i );
					if ( item == null )
					{
						continue;
					}
					if( item.Category ==  eItemCategory.Money )
					{
						Money = item.Count;
					}
					bool isRare = m_BattleRewardList.GetRarity( i );
					m_uiBattleResult.ShowTreasure( i, isRare ,Money ,false );
				}

				// The bonus bundle starts loading here so it loads while the result screen runs;
				// waitHide is true only when no bonus screen follows.
				bool waitHide = true;
				if( CheckBattleBonusExist() )
				{
					// ここでボーナスをロード開始
					StartPreloadBattleBonus();
					waitHide = false;
				}
				
				// ホワイトインデックスオープン
				yield return cGameManager.StartCoroutine( m_uiBattleResult.Execute( waitHide ) );
			}

			bool existItem = false;
			int cureHP = 0;
			int cureMP = 0;

			// 回復アイテム
			if( m_BattleInfo.BonusReward != null )
			{
				if( m_uiBattleBonus == null )
				{
					yield return cGameManager.StartCoroutine ( LoadBattleBonus() );
				}
				cFieldData field = cGameManager.GetInstance().ParamManager.FieldData;

				int cnt = 0;
				m_uiBattleBonus.ClearAllTreasure();

				foreach( cItem item in m_BattleInfo.BonusReward )
				{
					if( item == null )
					{
						continue;
					}
					if( item.Category == eItemCategory.BattleCure )
					{
						// Cure values add up across BattleCure items, e.g. two items of HP 30 and
						// MP 10 give cureHP 60 and cureMP 20.
						cBattleCureItemData data = pm.getBattleCureItemData( (eBattleCure)item.ID );
						cureHP += data.HP;
						cureMP += data.MP;
					}
					int Money = (item.Category == eItemCategory.Money)? item.Count : 0;
					bool isCure = (item.Category == eItemCategory.BattleCure);

					// The slot index cnt advances only for non-null items, so shown slots have no
					// gaps.
					m_uiBattleBonus.ShowTreasure( cnt , false , Money , isCure );
					cnt++;
					existItem = true;

					// リザルトのアイテムをフィールドに引き渡す
					if ( field != null )
					{
						// Bonus items go to field data directly and always as non-rare, apart from
						// the SetRewardForField path used for battle rewards.
						field.addTrophy( item.Category , item.ID , item.Count , false );
					}
				}
				
				if( existItem == true )
				{
					m_uiBattleBonus.SetUpBattleBonusInfo( cureHP , cureMP );
					
					// ホワイトインデックスオープン
					yield return cGameManager.StartCoroutine( m_uiBattleBonus.Execute() );
				}
				// Healing is applied after the bonus screen has finished.
				if( cureHP > 0 || cureMP > 0 )
				{
					// プレイヤーに回復
					pm.Player.Deck.cureHPMP( cureHP , cureMP ); // ここは計算した最終値がだしにくいので直接当てる
				}
			}

			// Cleanup runs at the end whether or not either screen was shown; ReleaseAssetBundle
			// also unloads bundles that were preloaded but never instantiated.
			if( m_uiBattleResult != null )
			{
				m_uiBattleResult.Destroy( true );
				m_uiBattleResult = null;
			}
			if( m_uiBattleBonus != null )
			{
				m_uiBattleBonus.Destroy( true );
				m_uiBattleBonus = null;
			}

			ReleaseAssetBundle();
		}
		
	}


}
