/*
 * Holds a party of five samurai slots, tracks which slot holds a friend, and applies party-wide
 * battle effects such as MP and HP changes, traps and checks. Most slot changes go through
 * setSamurai, which calls removeDeck on the old occupant and addDeck on the new one, then recounts
 * m_SamuraiNum. getReservedSamurai and getSamuraiOnReserve use that count to decide whether the
 * friend is held back as a reserve. When all five slots are filled, the friend is hidden from the
 * reserve-aware view unless reserveIndex points a slot at it. Quest start and continue setup clear
 * the trap status, relink the kunoichi and reset reserveIndex. The trap status is then created on
 * first read and handed to every filled slot.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Battle;

namespace Samurai.App.Common
{
	/// <summary>
	/// デッキ.
	/// </summary>
	public class cDeck
	{
		/// <summary>
		/// Fixed slot count that sizes the array and bounds most loops, while ToNetworkParam sends
		/// only the first four slots.
		/// </summary>
		public const int SamuraiMax = 5;

		/// <summary>
		/// Slots may be null and slot 0 is the leader; friend and reserve logic work by slot index,
		/// so the order of slots matters.
		/// </summary>
		private cSamurai[] m_Samurai = new cSamurai[SamuraiMax];

		// サムライ人数.
		private int m_SamuraiNum = 0;
		/// <summary>
		/// 予備サムライ.
		/// </summary>
		public int reserveIndex { 	get; set; }

		//フレンドサムライ.
		private int m_FriendIndex = -1;

		// トラップ
		private cTrapStatus m_TrapStatus = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cDeck()
		{
			// -1 means no slot is swapped for the reserve samurai; both parameter-initialization
			// methods restore this value.
			reserveIndex = -1;
		}

		/// <summary>
		/// サムライ配列.
		/// </summary>
		public cSamurai[] Samurai
		{
			// Returns the live array, so callers writing into it bypass setSamurai and leave
			// m_SamuraiNum and the removeDeck/addDeck calls out of step.
			get { return m_Samurai; }
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="cDeck"/> class.
		/// </summary>
		~cDeck()
		{
			// Empties every slot through setSamurai so each held samurai gets its removeDeck call
			// and the friend position returns to -1.
			clear();
		}

		/// <summary>
		/// パラメーター初期化.
		/// </summary>
		public void initializeParam( bool isAttachKunoichiGrade = true )
		{
			// When ParamManager has no tutorial table, cSamurai.HPMin keeps whatever value it
			// already had.
			cTutorialTable tutorialTable = cGameManager.GetInstance().ParamManager.TutorialTable;

			// HPMin is static and shared by every samurai, so setting it to 1 during the first
			// tutorial affects all decks, not just this one.
			if( tutorialTable != null )
			{
				// チュートリアルなら死ぬ要素を排除する
				cSamurai.HPMin = tutorialTable.IsPlayingFirstTutorial ?
					1 : 0;
			}

			// クノイチグレード補正を付与
			if( isAttachKunoichiGrade )
			{
				// Runs before the kunoichi and samurai are reinitialized, so each samurai already
				// refers to the kunoichi, or to none, when its initializeParam runs.
				attachKunoichiGrade();
			}
			else
			{
				// 一応はずしておく
				detachKunoichiGrade();
			}

			// InQuest survives reinitialization only when the grade is attached; with
			// isAttachKunoichiGrade false it ends up false.
			bool bInQuest = false;

			// Clearing both the field and each samurai's reference means the next TrapStatus read
			// builds a fresh trap status for this quest.
			m_TrapStatus = null;
			setTrapStatus( null );

			if( Kunoichi != null )
			{
				// Captured before Kunoichi.initializeParam and written back after it, so the flag
				// ends up as decided here whatever that call does to it.
				bInQuest = Kunoichi.InQuest && isAttachKunoichiGrade;
				Kunoichi.initializeParam();
				Kunoichi.InQuest = bInQuest;
			}

			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					// false picks the quest-start path, while initializeParamForContinue passes
					// true; MP is then set for the quest start.
					m_Samurai[i].initializeParam(false);
					m_Samurai[i].updateMPAtQuestStart();
				}
			}
			
			reserveIndex = -1;
		}

		/// <summary>
		/// クノイチグレード補正をデッキに付与
		/// </summary>
		public void attachKunoichiGrade()
		{
			// Every filled slot gets the player's current kunoichi, which is null if the player
			// has none.
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					m_Samurai[i].setKunoichi( Kunoichi );
				}
			}
		}

		/// <summary>
		/// クノイチグレード補正をデッキから切り離す
		/// </summary>
		public void detachKunoichiGrade()
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					m_Samurai[i].setKunoichi( null );
				}
			}
		}

		/// <summary>
		/// コンティニュー時のパラメータ初期化処理
		/// </summary>
		public void initializeParamForContinue()
		{
			// Same reset as initializeParam, except that the kunoichi InQuest flag is kept as it
			// is. Samurai get initializeParam(true), with no quest-start MP update and no change
			// to the kunoichi grade link.
			m_TrapStatus = null;
			setTrapStatus( null );

			if( Kunoichi != null )
			{
				bool bInQuest = Kunoichi.InQuest;
				Kunoichi.initializeParam();
				Kunoichi.InQuest = bInQuest;
			}

			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					m_Samurai[i].initializeParam( true );
				}
			}
			
			reserveIndex = -1;
		}

		/// <summary>
		/// クノイチ
		/// </summary>
		public cKunoichi Kunoichi {
			get {
				// Looked up from the player on every read rather than stored, so every deck,
				// clones included, follows the player's current kunoichi.
				cPlayer player = cGameManager.GetInstance().ParamManager.Player;
				return player.Kunoichi;
			}
		}

		/// <summary>
		/// バトルケース初期化.
		/// </summary>
		public void clear()
		{
			// Going through setSamurai gives each old occupant its removeDeck call and leaves
			// m_SamuraiNum at 0.
			for( int i = 0; i < SamuraiMax; i++ )
			{
				setSamurai( i, null );
			}

			m_FriendIndex = -1;
		}

		/// <summary>
		/// サムライ設定.
		/// </summary>
		public void setSamurai( int index, cSamurai samurai )
		{
			// An out-of-range index changes no slot but still recounts below.
			if( index >= 0 && index < SamuraiMax )
			{
				if( m_Samurai[index] != null )
				{
					// The old occupant is detached first, so putting a samurai back into its own
					// slot calls removeDeck and then addDeck on it.
					m_Samurai[index].removeDeck();
				}
				m_Samurai[index] = samurai;

				if( samurai != null ) samurai.addDeck();
			}

			// A full recount rather than an increment or decrement, so the count stays right on
			// fill, empty or replace. Example: A, null, B, C, null gives 3.
			m_SamuraiNum = 0;
			foreach( cSamurai s in m_Samurai )
			{
				if( s != null )
				{
					m_SamuraiNum++;
				}
			}
		}

		/// <summary>
		/// フレンドとしてサムライセット.
		/// </summary>
		public void setFriendSamurai( cSamurai samurai )
		{
			// An existing friend slot is reused even if it has been emptied since. Otherwise the
			// first empty slot is taken; for A, B, null, C, null that is slot 2.
			if( m_FriendIndex < 0 )
			{
				// フレンド設定がなかったら空いているところに入れちゃう.
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] == null )
					{
						m_FriendIndex = i;
						break;
					}
				}
			}

			// With no empty slot and no earlier friend slot, the friend is not placed at all.
			if( m_FriendIndex >= 0 )
			{
				setSamurai( m_FriendIndex, samurai );
			}
		}

		/// <summary>
		/// フレンド解除.
		/// </summary>
		public void clearFriendSamurai()
		{
			// Empties the slot through setSamurai so the friend gets removeDeck, then forgets the
			// position; later slots are not shifted forward, which is what packSamurai does.
			if( m_FriendIndex >= 0 )
			{
				setSamurai( m_FriendIndex, null );
				m_FriendIndex = -1;
			}
		}

		/// <summary>
		/// 空になったサムライを詰める.
		/// </summary>
		public void packSamurai()
		{
			// Moves samurai forward directly, with no removeDeck/addDeck calls; m_SamuraiNum stays
			// right because the number of samurai does not change. Example: A, null, B, null, C
			// becomes A, B, null, null, C and then A, B, C, null, null, and a friend in slot 4
			// ends in slot 2.
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null ) // 空だったら.
				{
					for( int j = i + 1; j < SamuraiMax; j++ )
					{
						if( m_Samurai[j] != null ) // 後ろに詰められるものがあったら
						{
							// 一個前に移動.
							m_Samurai[i] = m_Samurai[j];
							m_Samurai[j] = null;
							// Keeps m_FriendIndex on the friend after it moves; reserveIndex is
							// not adjusted.
							if( j == m_FriendIndex ) // フレンド居たら
							{
								m_FriendIndex = i;
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// サムライ取得.
		/// </summary>
		public cSamurai getSamurai( int index )
		{
			if( index >= 0 && index < SamuraiMax )
			{
				// Raw slot content, without the reserve rules that getSamuraiOnReserve applies.
				return m_Samurai[index];
			}

			return null;
		}

		/// <summary>
		/// 予備枠の加味されたサムライを取得する.
		/// </summary>
		public cSamurai getSamuraiOnReserve( int index )
		{
			// Reserve-aware view of one slot. Example: with five samurai and the friend in slot 4,
			// while reserveIndex is -1, slot 4 returns null so the friend waits in reserve. After
			// reserveIndex is set to 2, slot 2 returns the friend and slot 4 still returns null.
			// With fewer than five samurai the friend is returned from its own slot like anyone
			// else.
			if( index >= 0 && index < SamuraiMax )
			{
				if( reserveIndex == index )
				{
					// 替えの番です
					return getReservedSamurai();
				}
				else if( index == m_FriendIndex && m_SamuraiNum >= m_Samurai.Length )
				{
					// フレンドで替えのやつではない
					return null;
				}
				else
				{
					// 通常
					return m_Samurai[index];
				}
			}

			return null;
		}

		/// <summary>
		/// リーダーサムライ取得
		/// </summary>
		/// <returns>The leader samurai.</returns>
		public cSamurai getLeaderSamurai()
		{
			// Slot 0 as it is: null when empty, and the reserve rules are not applied.
			return m_Samurai[0];
		}

		/// <summary>
		/// リーダーサムライ.
		/// </summary>
		public cSamurai Leader
		{
			get { return getLeaderSamurai(); }
		}

		/// <summary>
		/// デッキのサムライが装備している武器のデータ (空きと武器なしを除く).
		/// </summary>
		public System.Collections.Generic.List<cWeaponData> AllWeaponData
		{
			get
			{
				// Skips empty slots and samurai without a weapon, so the list can be shorter than
				// five or empty.
				System.Collections.Generic.List<cWeaponData> list = new System.Collections.Generic.List<cWeaponData>();
				foreach ( cSamurai s in m_Samurai )
				{
					if ( s != null && s.getWeapon() != null )
					{
						list.Add( s.getWeapon().Data );
					}
				}
				return list;
			}
		}

		/// <summary>
		/// 予備枠に入っているサムライを取得する.
		/// </summary>
		public cSamurai getReservedSamurai()
		{
			// A reserve exists only when all five slots are filled; with four or fewer this
			// returns null and the friend, if any, fights from its own slot.
			if( m_SamuraiNum <= m_Samurai.Length - 1 )
			{
				// 予備枠は設けられていない.
				return null;
			}

			// フレンドが予備枠にいる.
			return getFriendSamurai();
		}

		/// <summary>
		/// フレンドサムライ取得
		/// </summary>
		public cSamurai getFriendSamurai()
		{
			if( m_FriendIndex >= 0 )
			{
				// Still null when the friend slot has been emptied since it was assigned.
				return getSamurai( m_FriendIndex );
			}

			return null;
		}

		/// <summary>
		/// フレンドサムライ取得(ゲストユーザーいない場合)
		/// </summary>
		public cSamurai getFriendSamuraiNoGuest()
		{
			cSamurai s = getFriendSamurai();

			// A friend flagged as Guest is reported as no friend at all.
			if( s != null && s.Guest == false )
			{
				return s;
			}

			return null;
		}

		/// <summary>
		/// フレンドサムライ位置取得.
		/// </summary>
		public int getFriendSamuraiIndex()
		{
			return m_FriendIndex;
		}

		/// <summary>
		/// リセット.
		/// </summary>
		public void reset()
		{
		}

		/// <summary>
		/// 全員のMP回復.
		/// </summary>
		public void addMp( int num )
		{
			// Hands every slot, empty ones included, to the overload that skips null and dead
			// samurai; raw slots are used, so a reserve friend gains MP too.
			for( int i = 0; i < SamuraiMax; i++ )
			{
				cSamurai samurai = m_Samurai[i];

				addMp( samurai, num );
			}
		}

		/// <summary>
		/// サムライの指定しながら回復.
		/// </summary>
		public void addMp( int index, int num )
		{
			// Resolves the index through the reserve view: a slot whose samurai waits in reserve
			// gives null and gains nothing, and the reserveIndex slot feeds the reserve samurai.
			cSamurai samurai = getSamuraiOnReserve( index );

			addMp( samurai, num );
		}

		/// <summary>
		/// サムライの指定しながら回復.
		/// </summary>
		public void addMp( cSamurai samurai, int num )
		{
			if( samurai == null )
			{
				return;
			}

			// 死んでいるやつには効かない。
			if( samurai.IsDead )
			{
				return;
			}

			// num is added as given, so a negative value lowers MP.
			samurai.MP += num;
		}

		/// <summary>
		/// 攻撃時増加の値に応じて各バトルキャラクターを増加.
		/// </summary>
		public void addMpByAction( int actorIndex, bool isWeak, bool isCritical )
		{
			// Only one amount is applied, with critical before weak before normal, so a critical
			// hit on a weakness uses the critical value.
			cBattleConstantsData bcData = cGameManager.GetInstance().ParamManager.BattleConstantsData;

			if( isCritical )
			{
				// クリティカル.
				addMp( actorIndex, bcData.MPRecoveryByAttackCritical );
			}
			else if( isWeak )
			{
				// 弱点.
				addMp( actorIndex, bcData.MPRecoveryByAttackWeak );
			}
			else
			{
				// ノーマル.
				addMp( actorIndex, bcData.MPRecoveryByAttackNormal );
			}
		}

		/// <summary>
		/// MPの割合回復.
		/// </summary>
		public void addMpRatio( int ratio )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
				{
					continue;
				}
				if( m_Samurai[i].IsDead )
				{
					continue;
				}
				// A percent of each samurai's own maximum with integer division: ratio 25 and
				// MPMax 120 add 30, while MPMax 30 adds 7 (750 / 100).
				m_Samurai[i].MP += ( ratio * m_Samurai[i].MPMax ) / 100;
			}
		}

		/// <summary>
		/// 属性指定でMPの割合回復.
		/// </summary>
		public void addMpRatio( int ratio, eElement elm )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
				{
					continue;
				}
				if( m_Samurai[i].IsDead )
				{
					continue;
				}
				// Only living samurai of the given element gain MP, by the same percentage rule as
				// the overload above.
				if( m_Samurai[i].Element == elm )
				{
					m_Samurai[i].MP += ( ratio * m_Samurai[i].MPMax ) / 100;
				}
			}
		}

		/// <summary>
		/// クノイチmp回復.
		/// </summary>
		public void addKunoichiMpRatio( int ratio )
		{
			if( Kunoichi != null )
			{
				// Same percentage rule for the kunoichi; nothing happens when the player has none.
				Kunoichi.MP += ( ratio * Kunoichi.MPMax ) / 100;
			}
		}

		/// <summary>
		/// コンティニューで加算される.
		/// </summary>
		public void addContinueMp()
		{
			if( Kunoichi != null )
			{
				// The kunoichi and every filled slot are updated, dead samurai included, since no
				// IsDead check is made here.
				Kunoichi.addContinueMp();
			}

			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					m_Samurai[i].addContinueMp();
				}
			}
		}

		/// <summary>
		/// トラップ状態を生成します。
		/// </summary>
		/// <para>トラップのデータはサムライ毎に所持せず、デッキあるいはバトルが所持する事とする。</para>
		public cTrapStatus TrapStatus {
			get {
				// Created on the first read after a reset and handed to every filled slot at that
				// moment, so all of them share one trap status object.
				if( m_TrapStatus == null )
				{
					m_TrapStatus = new cTrapStatus();
					setTrapStatus( m_TrapStatus );
				}
				return m_TrapStatus;
			}
		}

		/// <summary>
		/// トラップ状態をサムライに設定します。
		/// </summary>
		/// <param name="trap">Trap.</param>
		private void setTrapStatus( cTrapStatus trap )
		{
			// The reset paths also call this with null, which clears the reference in each filled
			// slot.
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					m_Samurai[i].setTrapStatus( trap );
				}
			}
		}

		/// <summary>
		/// トラップの効果として、パーティー全員のHPを減らすために使用します。
		/// </summary>
		/// <param name="percent">Percent.</param>
		public void addTrapDamage( int percent )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				// Dead samurai (HP 0) are skipped and the living never drop below 1. Example: HP
				// 30, HPMax 100 and percent 50 give 30 - 50 = -20, which is stored as 1.
				if( m_Samurai[i] != null && m_Samurai[i].HP > 0 )
				{
					int hp = m_Samurai[i].HP - ( m_Samurai[i].HPMax * percent ) / 100;
					m_Samurai[i].HP = ( hp <= 0 ) ? 1 : hp;
				}
			}
		}

		/// <summary>
		/// 経穴効果でクノイチのライフを回復し、回復量を返す.
		/// </summary>
		/// <returns>回復量.</returns>
		public int effectPowerSpotForKunoichi( int up )
		{
			// up is a percent of LifeMax, so LifeMax 200 and up 15 aim for +30. The value returned
			// is Life after minus Life before, not the computed amount.
			int lifePrevious = Kunoichi.Life;
			Kunoichi.Life += (Kunoichi.LifeMax * up) / 100;
			return Kunoichi.Life - lifePrevious;
		}

		/// <summary>
		/// 総コストを算出.
		/// </summary>
		public int Cost
		{
			get
			{
				int cost = 0;
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] != null )
					{
						// The friend slot adds nothing, so a friend never counts toward the deck
						// cost.
						if( m_FriendIndex != i ) // フレンドは除外.
						{
							cost += m_Samurai[i].Data.DeckCost;
						}
					}
				}

				return cost;
			}
		}

		/// <summary>
		/// 複製.
		/// </summary>
		public cDeck clone()
		{
			cDeck deck = new cDeck();
			// The clone holds the same cSamurai objects and calls addDeck on each; friend and
			// reserve positions are not copied and stay -1 in the new deck.
			deck.copy( this );

			return deck;
		}

		/// <summary>
		/// 複写.
		/// </summary>
		public void copy( cDeck src )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				// Each slot goes through setSamurai, so this deck's previous occupants get
				// removeDeck; reset has an empty body.
				setSamurai( i, src.getSamurai( i ) );
			}

			reset();
		}

		/// <summary>
		/// 通信用の構造体に変換.
		/// </summary>
		public global::Samurai.Network.cDeckParam ToNetworkParam()
		{
			// The message carries four serials, for slots 0 to 3 only; empty and friend slots keep
			// the array default of 0.
			global::Samurai.Network.cDeckParam send = new global::Samurai.Network.cDeckParam();

			// 人数.
			send.Samurai = new uint [ 4 ];

			// 基本ステータスのセット.
			for( int i = 0; i < 4 ; i++ )
			{
				if( m_Samurai[i] != null )
				{
					if( !m_Samurai[i].Friend )
					{
						send.Samurai [ i ] = m_Samurai[i].Serial;     // シリアルはフレンドなどで入り乱れる.
					}
				}
			}

			return send;
		}

		/// <summary>
		/// 属性がそろっているかどうかを調べる.
		/// </summary>
		public bool checkElementSet(eElement e)
		{
			// Empty slots are ignored, so an empty deck or one with a single samurai always
			// matches; the other check*Set methods follow the same rule.
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					if( m_Samurai[i].Element != e )
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// タイプが揃っているかどうかを調べる.
		/// </summary>
		public bool checkTypeSet(eSamuraiType t)
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					if( m_Samurai[i].SamuraiType != t )
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 性別が揃っているかどうかを調べる.
		/// </summary>
		public bool checkSexSet(eSex s)
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					if( m_Samurai[i].Sex != s )
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 武器タイプが揃っているかどうかを調べる.
		/// </summary>
		public bool checkWeaponTypeSet(eWeaponType t)
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					if( m_Samurai[i].WeaponType != t )
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// (スカウトとかで)更新.
		/// </summary>
		public bool updateSamurai(cSamurai samurai)
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
				{
					continue;
				}
				// Replaces the first slot whose Serial matches, writing straight into the array:
				// no removeDeck/addDeck calls, count unchanged. Returns false when nothing matches
				// or there is no game manager instance.
				if( m_Samurai[i].Serial == samurai.Serial )
				{
					cGameManager gm = cGameManager.GetInstance();
					if( gm != null )
					{
						m_Samurai[i] = samurai;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 総パワー.
		/// </summary>
		public int TotalPower
		{
			get
			{
				int w = 0;
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] != null )
					{
						// Sums raw slots, dead samurai and a reserve friend included; TotalAgility
						// below does the same.
						w += m_Samurai[i].TotalPower;
					}
				}
			
				return w;
			}
		}

		/// <summary>
		/// 総敏捷.
		/// </summary>
		public int TotalAgility
		{
			get
			{
				int w = 0;
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] != null )
					{
						w += m_Samurai[i].Agi;
					}
				}
			
				return w;
			}
		}

		/// <summary>
		/// 存在しているサムライの数を返す。(死んでいるのは除く！！予備枠は含む)
		/// </summary>
		public int getNumberOfExistSamurai()
		{
			// Counts through the reserve view, so a friend waiting in reserve is left out while a
			// friend swapped in through reserveIndex is counted.
			int alive = 0;

			for( int i = 0; i < m_Samurai.Length; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s == null )
				{
					// ぬるぽー
					continue;
				}

				if( s.IsDead == false )
				{
					alive++;
				}
			}

			return alive;
		}
		
		/// <summary>
		/// いるサムライの数を返す。(死んでいるのも含む、予備枠は含む)
		/// </summary>
		public int getNumberOfSamurai()
		{
			// Same reserve view as above, but dead samurai count too; with five filled slots the
			// result is 4, because one slot always shows null.
			int existing = 0;
			
			for( int i = 0; i < m_Samurai.Length; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s == null )
				{
					// ぬるぽー
					continue;
				}
				
				existing++;
			}
			
			return existing;
		}
		
		/// <summary>
		/// 生きているサムライのリスト取得.
		/// </summary>
		public System.Collections.ArrayList getExistSamuraiList()
		{
			// ArrayList of cSamurai in slot order, built from the reserve view without the dead;
			// it may be empty.
			System.Collections.ArrayList list = new System.Collections.ArrayList();

			for( int i = 0; i < m_Samurai.Length; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s == null )
				{
					// ぬるぽー
					continue;
				}
				if( s.IsDead )
				{
					continue;
				}
				
				list.Add( s );
			}

			return list;
		}
		
		/// <summary>
		/// いるかどうか.
		/// </summary>
		public bool checkSamuraiInclude( cSamurai sam )
		{
			foreach( cSamurai s in m_Samurai )
			{
				if( s == sam )
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// 1人でも減ってるやついる？
		/// </summary>
		public bool checkDamagedSamurai()
		{
			// 誰かのnullチェック必要.
			foreach( cSamurai s in m_Samurai )
			{
				if( s != null )
				{
					// Raw slots, so dead samurai (HP below max) and a reserve friend also count as
					// damaged.
					if( s.HP < s.HPMax )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// 1人でも減ってるやついる？(予備枠除く)
		/// </summary>
		public bool checkDamagedSamuraiWithoutReserve()
		{
			// 誰かのnullチェック必要.
			foreach( cSamurai s in m_Samurai )
			{
				if( s != null )
				{
					// Friends are skipped whenever reserveIndex is -1, whether or not the deck is
					// full enough to have a reserve.
					if( isReserveFriendSamurai( s ) == false )
					{
						if( s.HP < s.HPMax )
						{
							return true;
						}
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// 予備枠にいるフレンドのキャラ？
		/// </summary>
		public bool isReserveFriendSamurai( cSamurai s )
		{
			// Decided only by reserveIndex and the Friend flag, not by the slot or the number of
			// samurai.
			if( reserveIndex < 0 /* つまりフレンド */ )
			{
				if( s.Friend )
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// HPを割合で減らす.
		/// </summary>
		public void decreaseHP( int ratio )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					int hp = m_Samurai[i].HP;
					// Samurai at 1 HP or dead are left alone. Example: HP 80, HPMax 100 and ratio
					// 30 give (8000 - 3000) / 100 = 50; a result below 1 is stored as 1.
					if( hp > 1 )
					{
						hp = ( hp * 100 - ratio * m_Samurai[i].HPMax ) / 100;
						m_Samurai[i].HP = ( hp >= 1 ) ? hp :  1;
					}
				}
			}
		}

		/// <summary>
		/// HPが半分下のキャラがいるかどうか
		/// </summary>
		public bool checkExistUnderHalfHPSamurai()
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s != null )
				{
					if( s.IsDead == false )
					{
						// Each living samurai in the reserve view is tested on its own through
						// getHPRate.
						if( s.getHPRate() < 0.5f )
						{
							return true;
						}
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// HP割合が指定割合以下かを調べる
		/// </summary>
		public bool checkUnderHPRate( float rate )
		{
			int hpSum = 0;
			int hpMaxSum = 0;
			
			for( int i = 0; i < SamuraiMax; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s == null )
				{
					continue;
				}
				if( s.IsDead )
				{
					continue;
				}
				
				hpSum += s.HP;
				hpMaxSum += s.HPMax;
			}
			
			// Uses totals over the living in the reserve view, so 30/100 and 50/100 give 0.4. If
			// nobody is alive both totals are 0, the float division gives NaN and the comparison
			// returns false.
			float sum = (float)hpSum / (float)hpMaxSum;
			if( sum < rate )
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// 全体攻撃の指定を受けると先頭を捨ててしまうので
		/// その先頭を取得しておく.
		/// </summary>
		public System.Collections.ArrayList getSamuraiListEnableAllAttack( out int lead )
		{
			// lead stays 0 when nobody qualifies, the same value as a leader in slot 0, so check
			// list.Count before using it.
			lead = 0;

			System.Collections.ArrayList list = new System.Collections.ArrayList();
			
			for( int i = 0; i < SamuraiMax; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s == null )
				{
					continue;
				}
				if( s.IsDead )
				{
					continue;
				}

				if( s.enableAllAttack() == false )
				{
					// 全体攻撃指定不可.
					continue;
				}

				// lead is the slot index of the first samurai that qualified, for example 1 when
				// slot 0 is dead.
				if( list.Count <= 0 )
				{
					// 先頭がいまぁす.
					lead = i;
				}

				list.Add( s );
			}
			
			return list;
		}

		/// <summary>
		/// 全体攻撃指定が有効かどうか
		/// </summary>
		public bool enableAllAttack()
		{
			// どうでもいい.
			int lead;
			System.Collections.ArrayList list = getSamuraiListEnableAllAttack( out lead );
			
			if( list.Count > 1 )
			{
				// 1人:個人指定.
				// 2人以上:全体指定.
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// 予備枠見て、今指定の対象いる？
		/// </summary>
		public bool checkUniqueSamuraiOnReserve(eSamurai uniqueId)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				cSamurai s = getSamuraiOnReserve(i);
				if(s==null){
					continue;
				}
				if(s.IsDead){
					continue;
				}
				if(s.UniqueId==uniqueId){
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 予備枠見て、今指定の対象いる？int版
		/// </summary>
		public bool checkUniqueSamuraiOnReserve(int uniqueId)
		{
			// The int is cast straight to eSamurai and compared as in the enum overload.
			return checkUniqueSamuraiOnReserve((eSamurai)uniqueId);
		}

		/// <summary>
		/// 予備枠見て、今指定の属性いる？
		/// </summary>
		public bool checkElementSamuraiOnReserve(eElement element)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				cSamurai s = getSamuraiOnReserve(i);
				if(s==null){
					continue;
				}
				if(s.IsDead){
					continue;
				}
				if(s.Element!=element){
					continue;
				}
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// 予備枠見て、今指定の武器タイプいる？
		/// </summary>
		public bool checkWeaponTypeSamuraiOnReserve(eWeaponType weaponType)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				cSamurai s = getSamuraiOnReserve(i);
				if(s==null){
					continue;
				}
				if(s.IsDead){
					continue;
				}
				if(s.WeaponType!=weaponType){
					continue;
				}
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// ランダムでサムライ取得.
		/// </summary>
		public cSamurai getRandomSamurai()
		{
			cSamurai[] smr = new cSamurai [ SamuraiMax ];

			int smrnum=0;

			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
				{
					smr[smrnum]=m_Samurai[i];
					smrnum++;
				}
			}

			if( smrnum>0 )
			{
				// Random.Range with int arguments excludes the upper bound, so any of the gathered
				// samurai can be picked, dead ones and a reserve friend included.
				return smr[UnityEngine.Random.Range(0,smrnum)];
			}
			
			return null;
		}

		/// <summary>
		/// 予備枠を加味して、生きているサムライをランダムで取得.
		/// </summary>
		public cSamurai getRandomAliveSamuraiOnReserve()
		{
			ArrayList list = new ArrayList();

			for( int i = 0; i < SamuraiMax; i++ )
			{
				cSamurai s = getSamuraiOnReserve( i );
				if( s == null )
				{
					continue;
				}
				if( s.IsDead )
				{
					continue;
				}

				list.Add( s );
			}

			if( list.Count <= 0 )
			{
				return null;
			}

			// Unlike getRandomSamurai, uses the reserve view and skips the dead; returns null when
			// nobody qualifies.
			return (cSamurai)list[UnityEngine.Random.Range(0,list.Count)];
		}

		/// <summary>
		/// HPとMPを割合回復.
		/// </summary>
		public void cureHPMP( int cureHP, int cureMP )
		{
			// Percents of each samurai's maximum, so cureHP 50 with HPMax 120 adds 60. Raw slots
			// are used, so a living reserve friend is healed too, while the dead are skipped.
			foreach( cSamurai s in m_Samurai )
			{
				if( s == null )
				{
					continue;
				}
				if( s.IsDead )
				{
					continue;
				}
				
				// HP回復する.
				s.HP += ( s.HPMax * cureHP ) / 100;
				// MP回復する.
				s.MP += ( s.MPMax * cureMP ) / 100;
			}
		}

		/// <summary>
		/// 死んでるかどうか
		/// </summary>
		public bool checkDead()
		{
			// True as soon as any filled raw slot is dead, a reserve friend included.
			foreach( cSamurai s in m_Samurai )
			{
				if( s == null )
				{
					continue;
				}
				if( s.IsDead )
				{
					return true;
				}
			}

			return false;
		}

	}
}
