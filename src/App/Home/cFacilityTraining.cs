/*
 * Holds the training facility's tables and sends samurai into and out of training through the game
 * server. load reads a capacity table (how many samurai each course takes at facility levels 1 to
 * 20) and per-course cost, exp, time and item data, which the getters read. enter and leave run
 * server calls as coroutines and report success through Result. The list of samurai in training is
 * cached in m_List: it is built lazily from the player's samurai, and enter drops it so the next
 * read rebuilds it.
 */
using System.Collections.Generic;
using System.Collections;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	public class cFacilityTraining : cFacilityBase
	{
	//---------------------------------------------------------------------------------------
	//  struct
	//---------------------------------------------------------------------------------------
		public struct sTrainingData
		{
			public int Cost;
			public int Exp;
			public int Time;
			public eRare Item;
			public int Count;
		}

	//---------------------------------------------------------------------------------------
	//  variable
	//---------------------------------------------------------------------------------------
		private byte[,] m_Capacity;
		/// <summary>
		/// Indexed by (int)eTraining; five entries, filled by load.
		/// </summary>
		private sTrainingData[] m_Data;
		private List<cSamurai> m_List;
		private bool m_Result;

		private cItem m_ItemBonus;

		/// <summary>
		/// Length of enter's success array, which has one slot per samurai passed in.
		/// </summary>
		private const int SELECT_MAX = 10;	// 同時選択可能数

	//---------------------------------------------------------------------------------------
	//  instance
	//---------------------------------------------------------------------------------------
		/**
			コンストラクタ
		 */
		public cFacilityTraining() : base( eFacility.Training )
		{
			m_Data = new sTrainingData[5];
		}

	//---------------------------------------------------------------------------------------
	//  method
	//---------------------------------------------------------------------------------------
		/**
			成功したかどうか
		 */
		public bool Result
		{
			get{ return m_Result; }
		}


		
	//---------------------------------------------------------------------------------------
	//  キャパ
	//---------------------------------------------------------------------------------------
		/**
			必要人数

			@param	id		eTraining	訓練所
		 */
		public int getCapacity( eTraining id )
		{
			// The row is the facility Level minus one, so Level must be 1 to 20; the column is the
			// course.
			return m_Capacity[Level-1,(int)id];
		}

		public int getCapacity( eTraining id, int level )
		{
			return m_Capacity[level-1,(int)id];
		}

		/**
			必要人数

			@param	id		eTraining	訓練所
		 */
		public int getMaxCapacity( eTraining id )
		{
			// Row 19 is level 20, the last row of the table.
			return m_Capacity[19,(int)id];
		}

	//---------------------------------------------------------------------------------------
	//  人数
	//---------------------------------------------------------------------------------------
		/**
			入った武将数を得る

			@param	id		eTraining	訓練所
		 */
		public int getSamuraiCount( eTraining id )
		{
			return SamuraiListFromCourse(id).Count;
		}

	//---------------------------------------------------------------------------------------
	//  最低レベル
	//---------------------------------------------------------------------------------------
		public int getUnLockLv( eTraining id )
		{
			// 100 is returned when the course has zero capacity at every level from 1 to 20.
			int result = 100;
			for ( int i = 0 ; i < 20 ; i++)
			{
				// Example: capacities 0, 0 and 2 at levels 1, 2 and 3 give 3.
				if ( this.getCapacity(id, i+1) > 0 )
				{ 
					result = i+1;
					break;
				}
			}
			return result;
		}

	//---------------------------------------------------------------------------------------
	//  次のレベルまで
	//---------------------------------------------------------------------------------------
		public void NextUnLockLvAndNum(eTraining id, int Lv, out int outLv, out int Num)
		{
			// At level 20 or above there is no next level, so this reports 20 and zero extra
			// seats.
			if(Lv >= 20)
			{
				outLv = 20;
				Num = 0;
				return;
			}
			int i;
			int Now = getCapacity(id, Lv);
			int Next = getCapacity(id, Lv);
			// Scans upward for the first level whose capacity is higher than the current one.
			// Example: capacity 2 at Lv 3, first rising to 3 at level 5, gives outLv 5 and Num 1.
			for ( i = Lv+1 ; i <= 20 ; i++ )
			{
				Next = getCapacity(id, i);
				if (Now < Next )
				{ 
					break;
				}
			}
			// If no higher capacity is found, the loop ends with i at 21, which is clamped to 20,
			// and Num is the level-20 capacity minus the current capacity.
			outLv = i > 20 ? 20 : i;
			Num = Next - Now;
		}

	//---------------------------------------------------------------------------------------
	//  コスト
	//---------------------------------------------------------------------------------------
		/**
			訓練所コスト基礎

			@param	id		eTraining	訓練所
		 */
		public int getBaseCost( eTraining id )
		{
			int cost = m_Data[(int)id].Cost;
			return cost;
		}

		/**
			一人のコスト

			@param	id		eTraining	訓練所
			@param	samurai	cSamurai	武将
		 */
		public int getCost( eTraining id, cSamurai samurai )
		{
			// Cost grows with the samurai's level: a base of 100 at level 12 costs 1200.
			int cost = m_Data[(int)id].Cost * samurai.Level;
			return cost;
		}

		/**
			総コスト

			@param	id		eTraining	訓練所
			@param	samurai	list		武将リスト
		 */
		public int getTotalCost( eTraining id, List<cSamurai> samurai )
		{
			int total = 0;
			for ( int i = 0 ; i < samurai.Count ; i++ )
			{
				total += getCost( id, samurai[i] );
			}
			return total;
		}

	//---------------------------------------------------------------------------------------
	//  時間
	//---------------------------------------------------------------------------------------
		/**
			時間を得る

			@param	id		eTraining	訓練所
		 */
		public int getTime( eTraining id )
		{
			// load stores Time in seconds; integer division drops any leftover part of an hour.
			int time = m_Data[(int)id].Time / 60 / 60;	// 秒 -> 時間
			return time;
		}

	//---------------------------------------------------------------------------------------
	//  訓練開始
	//---------------------------------------------------------------------------------------
		/**
			訓練所に入る

			@param	id		eTraining	訓練所
			@param	samurai	cSamurai	武将
		 */
		public IEnumerator enter( eTraining id, List<cSamurai> samurai )
		{
			bool[] result = new bool[SELECT_MAX];

			// Cleared first so that Result reads false while the calls run.
			m_Result = false;

			cGameParamManager GameParamManager = cGameManager.GetInstance().ParamManager;
			cGameServer GameServer = GameParamManager.GameServer;

			// One server call per samurai, each awaited before the next; a failed call does not
			// stop the ones after it.
			for( int i = 0; i < samurai.Count; ++i )
			{
				yield return cGameManager.StartCoroutine( GameServer.startTraining( this, samurai[i], id ) );

				// result.codeで成否判定を行う
				if( (int)GameServer.ResponseCode == (int)eApiResponseCode.OK )
					result[i] = true;
			}

			// 全て成功していればtrue
			var status = true;
			// With an empty list no slot is checked, so Result ends up true.
			for( int i = 0 ; i < samurai.Count ; i++ )
			{
				if( false == result[i] )
				{
					status = false;
					break;
				}
			}

			m_Result = status;
			// Dropping the cache makes the next SamuraiList read rebuild it with the new training
			// states.
			m_List = null;
		}

		/**
			訓練所から出る
			訓練が終わった武将を訓練所から出す

			@param	samurai	cSamurai	武将

		 */
		public IEnumerator leave( cSamurai samurai )
		{
			m_Result = false;

			// The bonus is cleared on every leave, including calls that return early.
			ItemBonus = null;

			eTraining id = samurai.Training;

			// A samurai that is not in training makes no server call and leaves Result false.
			if( id == eTraining.None )
			{
				yield break;
			}

			cGameParamManager GameParamManager = cGameManager.GetInstance().ParamManager;
			cGameServer GameServer = GameParamManager.GameServer;

			yield return cGameManager.StartCoroutine( GameServer.endTraining( samurai ) );
			yield return null;	// 1フレーム待つ

			// On a failed response the samurai keeps its training state and Result stays false.
			if( (int)GameServer.ResponseCode != (int)eApiResponseCode.OK )
			{
				yield break;
			}

			samurai.Training = eTraining.None;
			if( m_List != null )
			{
				// Updates the cached list directly, so no rebuild is needed.
				m_List.Remove(samurai);
			}
			m_Result = true;
		}

		public bool check( cSamurai samurai )
		{
			if( samurai.Training == eTraining.None )
			{
				return false;
			}
			cGameParamManager GameParamManager = cGameManager.GetInstance().ParamManager;
			cGameServer GameServer = GameParamManager.GameServer;
			cTime time = GameServer.Time;
			// cTime.compare is above 0 while the server time is before TrainingTime, so check() is
			// true once the training time has passed, that is, when the samurai can come back.
			if( time.compare(samurai.TrainingTime) > 0 )
			{
				return false;
			}
			return true;
		}

	//---------------------------------------------------------------------------------------
	//  List
	//---------------------------------------------------------------------------------------
		private void createList()
		{
			// Built once and then reused until enter sets m_List back to null.
			if( m_List != null ) return;

			cGameParamManager GameParamManager = cGameManager.GetInstance().ParamManager;
			cPlayer Player = GameParamManager.Player;

			m_List = new List<cSamurai>();

			int i = 0;
			// Walks the player's samurai by index from 0 until getSamurai returns null.
			while(true)
			{
				// 乗っている武将を検索
				cSamurai samurai = Player.getSamurai(i++);
				if( samurai == null ) break;
				if( samurai.Training != eTraining.None )
				{
					m_List.Add(samurai);
				}
			}
		}

		/**
			リストを得る
		 */
		public List<cSamurai> SamuraiList
		{
			get
			{
				createList();
				return m_List;
			}
		}

		/**
			指定した訓練所に入っている武将リストを得る
		 */
		public List<cSamurai> SamuraiListFromCourse( eTraining id )
		{
			List<cSamurai> getList = SamuraiList;
			// A new list is built on every call, so getSamuraiCount filters again each time it is
			// called.
			List<cSamurai> matchList = new List<cSamurai>();
			for( int i = 0 ; i < getList.Count ; i++ )
			{
				if( getList[i].Training == id )
				{
					matchList.Add( getList[i] );
				}
			}
			return matchList;
		}

	//---------------------------------------------------------------------------------------
	//  サーバーとの更新
	//---------------------------------------------------------------------------------------
		/**
			訓練所情報の更新
		 */
		public void update()
		{
			// Builds the list only if it is missing; an existing cache is not refreshed.
			createList();
		}

		/*
			訓練所情報の同期
		 */
		public void sync()
		{
		}

	//---------------------------------------------------------------------------------------
	//  load
	//---------------------------------------------------------------------------------------
		/**
			読み込み
		*/
		public override void load( cBinaryReader reader )
		{
			// 表を読む
			loadAmountTable( reader );

			// 必要人数表
			m_Capacity = new byte[20,5];
			// Reads in this order: the amount table, then 20 rows of four capacity bytes for
			// courses 1 to 4, then five course records. Column 0 is never read and stays zero.
			for ( int i = 0 ; i < 20 ; i++ )
			{
				m_Capacity[i,1] = reader.getByte();
				m_Capacity[i,2] = reader.getByte();
				m_Capacity[i,3] = reader.getByte();
				m_Capacity[i,4] = reader.getByte();
			}
			// 訓練所表
			for ( int i = 0 ; i < 5 ; i++ )
			{
				m_Data[i] = new sTrainingData();

				m_Data[i].Cost = reader.getInt();
				m_Data[i].Exp = reader.getInt();
				// The data stores hours; this converts them to seconds, and getTime converts them
				// back.
				m_Data[i].Time = reader.getShort() * 60 * 60;	// 時間 -> 秒
				m_Data[i].Item = (eRare)reader.getShort();
			}
		}

		/// <summary>
		/// Cleared at the start of leave; in this class, only the setter assigns it a value.
		/// </summary>
		public cItem ItemBonus
		{
			get{ return m_ItemBonus; }
			set{ m_ItemBonus = value; }
		}
	}
}
