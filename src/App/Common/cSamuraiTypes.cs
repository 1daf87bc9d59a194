/*
 * Tracks a samurai's additive stat bonuses and a command's level, experience and usage count, with
 * tables that `cGameManager.GetInstance().ParamManager` returns. `cSamuraiAdditiveParam` builds up
 * raw bonus totals from copies, sums, other samurai or a network snapshot, then reports them
 * clamped to per-stat caps taken from its `cSamuraiData`. `cSamuraiAtom` is a plain serializable
 * record of samurai fields. `cSamuraiCommand` reads its caps, start values and action data from
 * the param manager on every access, so that manager must exist before a command is built or
 * queried.
 */
using UnityEngine;
using System;

using Samurai.Network;

namespace Samurai.App.Common
{
	// サムライの加算パラメータクラス
	public class cSamuraiAdditiveParam
	{
		/// <summary>
		/// Source of every per-stat cap, so the clamped getters, overflow checks and `checkAllMax`
		/// all need it non-null.
		/// </summary>
		private cSamuraiData	m_Data;		// サムライ本体

		// 加算パラメータを一時的に保持しておくワーク（合成計算などで使用）
		private int m_aHP;
		private int m_aMP;
		private int m_aAtk;
		private int m_aDef;
		private int m_aMAtk;
		private int m_aMDef;

		private int m_aAgi;
		private int m_aLuck;
		private int m_aCare;
		private int m_aFaith;

		/// <summary>
		/// All raw totals start at zero, so every clamped getter returns 0 until bonuses are added.
		/// </summary>
		public cSamuraiAdditiveParam( cSamuraiData data )
		{
			m_Data = data;
			m_aHP = 0;
			m_aMP = 0;
			m_aAtk = 0;
			m_aDef = 0;
			m_aMAtk = 0;
			m_aMDef = 0;
			m_aAgi = 0;
			m_aLuck = 0;
			m_aCare = 0;
			m_aFaith = 0;
		}

		// コピーコンストラクタ
		public cSamuraiAdditiveParam( cSamuraiAdditiveParam data )
		{
			m_Data = data.Data;
			m_aHP = data.aHP_Raw;
			m_aMP = data.aMP_Raw;
			m_aAtk = data.aAtk_Raw;
			m_aDef = data.aDef_Raw;
			m_aMAtk = data.aMAtk_Raw;
			m_aMDef = data.aMDef_Raw;
			m_aAgi = data.aAgi_Raw;
			m_aLuck = data.aLuck_Raw;
			m_aCare = data.aCare_Raw;
			m_aFaith = data.aFaith_Raw;
		}

		public cSamuraiData Data
		{
			get { return m_Data; }
		}

		/// <summary>
		/// Adds the other object's raw totals, not its clamped ones, so amounts already past a cap
		/// carry over into this sum.
		/// </summary>
		public void add( cSamuraiAdditiveParam data )
		{
			m_aHP += data.aHP_Raw;
			m_aMP += data.aMP_Raw;
			m_aAtk += data.aAtk_Raw;
			m_aDef += data.aDef_Raw;
			m_aMAtk += data.aMAtk_Raw;
			m_aMDef += data.aMDef_Raw;
			m_aAgi += data.aAgi_Raw;
			m_aLuck += data.aLuck_Raw;
			m_aCare += data.aCare_Raw;
			m_aFaith += data.aFaith_Raw;
		}

		/// <summary>
		/// Does nothing unless the given samurai's `FeedType` is `PramUp`; otherwise it adds that
		/// samurai's full current stats (`HPMax`, `Atk` and so on) to the raw totals.
		/// </summary>
		public void feedSamurai( cSamurai samurai )
		{
			// 飼育タイプがパラ上昇タイプであることをチェック
			if( samurai.Data.FeedType == eFeedType.PramUp ){
				m_aHP += samurai.Data.HPMax;
				m_aMP += samurai.Data.MPMax;
				m_aAtk += samurai.Data.Atk;
				m_aDef += samurai.Data.Def;
				m_aMAtk += samurai.Data.MAtk;
				m_aMDef += samurai.Data.MDef;
				m_aAgi += samurai.Data.Agi;
				m_aLuck += samurai.Data.Luck;
				m_aCare += samurai.Data.Care;
				m_aFaith += samurai.Data.Faith;
			}
		}

		// すべての加算パラメータが規定値に達しているか
		public bool checkAllMax()
		{
			// Compares raw values and returns false at the first stat still below its cap; a value
			// equal to or above its cap counts as reached.
			if( m_aHP < m_Data.AdditiveHPMax ) return( false );
			if( m_aMP < m_Data.AdditiveMPMax ) return( false );

			if( m_aAtk < m_Data.AdditiveAtkMax ) return( false );
			if( m_aDef < m_Data.AdditiveDefMax ) return( false );

			if( m_aMAtk < m_Data.AdditiveMAtkMax ) return( false );
			if( m_aMDef < m_Data.AdditiveMDefMax ) return( false );

			if( m_aAgi < m_Data.AdditiveAgiMax ) return( false );
			if( m_aLuck < m_Data.AdditiveLuckMax ) return( false );
			if( m_aCare < m_Data.AdditiveCareMax ) return( false );
			if( m_aFaith < m_Data.AdditiveFaithMax ) return( false );

			return( true );
		}

		/// <summary>
		/// Overwrites the raw totals with the network snapshot, discarding anything gathered by
		/// `add` or `feedSamurai`.
		/// </summary>
		public void update( Samurai.Network.cSamuraiParam param )
		{
			m_aHP = param.aHP;
			m_aMP = param.aMP;
			m_aAtk = param.aAtk;
			m_aDef = param.aDef;
			m_aMAtk = param.aMAtk;
			m_aMDef = param.aMDef;

			m_aAgi = param.aAgi;
			m_aLuck = param.aLuck;
			m_aCare = param.aCare;
			m_aFaith = param.aFaith;
		}

		// 規定値でのトリムをかけるバージョン
		public int aHP{ get{ return( trim( m_aHP, aHPMax ) ); } }
		/// <summary>
		/// Each clamped getter limits the raw total to the range 0 to the stat's cap, e.g. raw 120
		/// with cap 100 reads 100.
		/// </summary>
		public int aMP{ get{ return( trim( m_aMP, aMPMax ) ); } }

		public int aAtk{ get{ return( trim( m_aAtk, aAtkMax ) ); } }
		public int aDef{ get{ return( trim( m_aDef, aDefMax ) ); } }

		public int aMAtk{ get{ return( trim( m_aMAtk, aMAtkMax ) ); } }
		public int aMDef{ get{ return( trim( m_aMDef, aMDefMax ) ); } }

		public int aAgi{ get{ return( trim( m_aAgi, aAgiMax ) ); } }
		public int aLuck{ get{ return( trim( m_aLuck, aLuckMax ) ); } }
		public int aFaith{ get{ return( trim( m_aFaith, aFaithMax ) ); } }
		public int aCare{ get{ return( trim( m_aCare, aCareMax ) ); } }

		/// <summary>
		/// Caps are read live from `m_Data` on each access, so they follow any change to that data.
		/// </summary>
		public int aHPMax{ get{ return( m_Data.AdditiveHPMax ); } }
		public int aMPMax{ get{ return( m_Data.AdditiveMPMax ); } }

		public int aAtkMax{ get{ return( m_Data.AdditiveAtkMax ); } }
		public int aDefMax{ get{ return( m_Data.AdditiveDefMax ); } }

		public int aMAtkMax{ get{ return( m_Data.AdditiveMAtkMax ); } }
		public int aMDefMax{ get{ return( m_Data.AdditiveMDefMax ); } }

		public int aAgiMax{ get{ return( m_Data.AdditiveAgiMax ); } }
		public int aLuckMax{ get{ return( m_Data.AdditiveLuckMax ); } }
		public int aFaithMax{ get{ return( m_Data.AdditiveFaithMax ); } }
		public int aCareMax{ get{ return( m_Data.AdditiveCareMax ); } }

		// パラメータが限界値を超えている
		public bool aHP_IsLimitOver{ get{ return( m_aHP > aHPMax ); } }
		/// <summary>
		/// The comparison is strict, so a raw value exactly at its cap is not over the limit.
		/// </summary>
		public bool aMP_IsLimitOver{ get{ return( m_aMP > aMPMax ); } }

		public bool aAtk_IsLimitOver{ get{ return( m_aAtk > aAtkMax ); } }
		public bool aDef_IsLimitOver{ get{ return( m_aDef > aDefMax ); } }

		public bool aMAtk_IsLimitOver{ get{ return( m_aMAtk > aMAtkMax ); } }
		public bool aMDef_IsLimitOver{ get{ return( m_aMDef > aMDefMax ); } }

		public bool aAgi_IsLimitOver{ get{ return( m_aAgi > aAgiMax ); } }
		public bool aLuck_IsLimitOver{ get{ return( m_aLuck > aLuckMax ); } }
		public bool aFaith_IsLimitOver{ get{ return( m_aFaith > aFaithMax ); } }
		public bool aCare_IsLimitOver{ get{ return( m_aCare > aCareMax ); } }

		// 規定値でのトリムをかけないバージョン
		public int aHP_Raw{ get{ return m_aHP; } }
		public int aMP_Raw{ get{ return m_aMP; } }
		public int aAtk_Raw{ get{ return m_aAtk; } }
		public int aDef_Raw{ get{ return m_aDef; } }
		public int aMAtk_Raw{ get{ return m_aMAtk; } }
		public int aMDef_Raw{ get{ return m_aMDef; } }
		public int aAgi_Raw{ get{ return m_aAgi; } }
		public int aLuck_Raw{ get{ return m_aLuck; } }
		public int aFaith_Raw{ get{ return m_aFaith; } }
		public int aCare_Raw{ get{ return m_aCare; } }

		// いずれかのパラメータが限界値を超えている
		public bool checkLimitOverAll()
		{
			// Returns true at the first stat found past its cap; false only when none exceed.
			if( aHP_IsLimitOver ) return( true );
			if( aMP_IsLimitOver ) return( true );

			if( aAtk_IsLimitOver ) return( true );
			if( aDef_IsLimitOver ) return( true );

			if( aMAtk_IsLimitOver ) return( true );
			if( aMDef_IsLimitOver ) return( true );

			if( aAgi_IsLimitOver ) return( true );
			if( aLuck_IsLimitOver ) return( true );
			if( aFaith_IsLimitOver ) return( true );
			if( aCare_IsLimitOver ) return( true );

			return( false );
		}

		// トリム処理
		private int trim( int value, int max )
		{
			// The upper bound is checked first, so for raw -5 with cap 100 the result is 0, and
			// for raw 130 it is 100.
			int min = 0;

			if( value > max ) return( max );
			if( value < min ) return( min );
			return( value );
		}
	}

	// ロード用構造体　　　※構造が変更された場合は削除して、読み込みが発生しないように注意点！
	[System.Serializable]
	public class cSamuraiAtom // シリアライズされるデータ群
	{
		public uint m_Serial;
		public eSamurai m_ID;

		public bool m_Friend;	// フレンドサムライかのフラグ
		public bool m_Guest;	// ゲストサムライかのフラグ

		public uint m_WeaponSerial;
		public eSamuraiType m_SamuraiType;

		public int m_Level;
		public int m_Exp;
		public int m_SamuraiPartsLevel;
		public int m_SamuraiPartsCount;

		/// <summary>
		/// Field initializers allocate fixed-size arrays, so a new instance always has 7 command
		/// slots and 6 equip flags.
		/// </summary>
		public int[] m_CommandLevel = new int[ 7 ];
		public int[] m_CommandExp = new int[ 7 ];

		public int m_Team;
		public int m_SamuraiLuck;

		public bool[] m_EquipItems = new bool[ 6 ];
		public byte m_EquipCompCount;

		public bool m_SpecialCommandEnable;
		public eCommandAction m_CustomCommand;
	}


	// サムライコマンドクラス
	public class cSamuraiCommand
	{
		/// <summary>
		/// Lowest level the `Level` setter allows and the level each new command starts at.
		/// </summary>
		private static readonly int LevelStart = 1;

		/// <summary>
		/// Stored as the usage count when the action data gives 0, paired with `m_UsageUnlimited`.
		/// </summary>
		private const int c_UsageUnlimited = -1; // 無制限

		private eCommandAction	m_Action;	// コマンド種別
		private int m_Level = LevelStart;   // コマンドレベル
		private int m_Exp;                  // コマンド経験値

		// XORマスクのパターン別では使用回数情報を隠すのは不可能と判断しました。
		private int m_UsageCount;			// 使用回数
		private bool m_UsageUnlimited;		// 無制限か

		// 保存用XOR
		public static int XorMask;

		/// <summary>
		/// XOR undoes itself, so masking on write and again on read gives back the level, e.g. mask
		/// 5 stores level 3 as 6 and reads 6^5 = 3; `XorMask` must not change between a write and a
		/// read.
		/// </summary>
		private int Xor( int count )
		{
			return count ^ XorMask;
		}

		public static int LevelMax{ get{ return( ExpTable.SamuraiCommandLevelMax ); } }
		private static int ExpMax{ get{ return( ExpTable.SamuraiCommandExpMax ); } }
		private static int ExpStart{ get{ return( ConstData.SamuraiCommandExpStart ); } }

		public eCommandAction Action{ get{ return( m_Action ); } }

		/// <summary>
		/// Clamps to `LevelStart`..`LevelMax` before masking, e.g. with a max of 10, setting 15
		/// stores 10 and setting 0 stores 1.
		/// </summary>
		public int Level
		{
			set{
				if( value > LevelMax ){
					value = LevelMax;
				}
				else if( value < LevelStart ){
					value = LevelStart;
				}
				m_Level = Xor( value );
			}
			get{ return( Xor( m_Level ) ); }
		}

		/// <summary>
		/// Only the upper bound is enforced here; a negative value is kept as given.
		/// </summary>
		public int Exp
		{
			set{
				m_Exp = value;
				if( m_Exp > ExpMax ){
					m_Exp = ExpMax;
				}
			}
			get{ return( m_Exp ); }
		}

		/// <summary>
		/// Fetched through the game manager on every access rather than cached.
		/// </summary>
		private static cExpTable ExpTable{ get{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			return manager.ExpTable;
		} }

		private static cConstantsSamuraiData ConstData
		{ get {
				cGameParamManager manager = cGameManager.GetInstance().ParamManager;
				return manager.ConstantsSamuraiData;
		} }

		public bool isLevelMax{ get{ return( Level == LevelMax ); } }

		/// <summary>
		/// At max level this is always 1; otherwise it is current over needed experience from the
		/// table, e.g. 30 of 120 gives 0.25, with 0 when the needed amount is 0.
		/// </summary>
		public float ExpRatio{ get{
			if( isLevelMax == false ){
				int max = ExpTable.getSamuraiCommandExpCurrentMax( Level );
				int current = ExpTable.getSamuraiCommandExpCurrent( this );

				if( max == 0 ){
					return( 0 );
				}

				return( (float)current / (float)max );
			}
			return( 1.0f );
		} }

		/// <summary>
		/// Looked up by `m_Action` on each access; it may be null, which `initializeUsage` checks
		/// for.
		/// </summary>
		public cCommandActionData Data{
			get{ return( cGameManager.GetInstance().ParamManager.getCommandActionData( m_Action ) ); }
		}

		/// <summary>
		/// Copies the masked level field as-is, so the copy reads back the same level while
		/// `XorMask` is unchanged.
		/// </summary>
		public cSamuraiCommand( cSamuraiCommand data ){
			m_Action = data.m_Action;
			m_Level = data.m_Level;
			m_Exp = data.m_Exp;
			m_UsageCount = data.m_UsageCount;
			m_UsageUnlimited = data.m_UsageUnlimited;
		}

		public cSamuraiCommand( eCommandAction commandAction ){
			m_Action = commandAction;
			// Goes through the property so the start level is stored masked; the experience is
			// written directly without the `ExpMax` clamp.
			this.Level = LevelStart;
			this.m_Exp = ExpStart;

			// Needs `Data` to resolve; if it is null the count stays 0 and not unlimited, so
			// `isUsage` returns false.
			initializeUsage();
		}

		// コマンドレベルと経験値を最大にする
		// ※パラメータの制限はかかりません
		public void setMax(){
			// Uses the property so the level stays masked.
			this.Level = LevelMax;
			m_Exp = ExpMax;
		}

		// コマンドの性能（攻撃力とか命中率とか）
		public int getParam(){
			// Passes the unmasked level to the action data to get its value for that level.
			int value = Data.getParam( this.Level );
			return( value );
		}

		// コマンド使用回数を減らす
		public void countUse()
		{
			// Unlimited commands never consume uses; a count at 0 stays at 0.
			if( m_UsageUnlimited == true ) return;

			if( m_UsageCount > 0 ){
				m_UsageCount--;
				if( m_UsageCount < 0 ) m_UsageCount = 0;
			}
		}

		// コマンド使用回数により、回数がまだ残っているか
		public bool isUsage()
		{
			if( m_UsageUnlimited == true ) return( true );
			// Only an exact 0 means exhausted when not unlimited.
			if( m_UsageCount == 0 ) return( false );
			return( true );
		}

		// 使用回数の初期化
		public void initializeUsage()
		{
			if( Data != null ){
				m_UsageCount = Data.UsageCount;
				// A table count of 0 becomes `c_UsageUnlimited` with the unlimited flag set.
				if( Data.UsageCount == 0 ){ // 0は無制限の意味
					m_UsageCount = c_UsageUnlimited;
					m_UsageUnlimited = true;
				}
			}
		}

		// 使用回数を返す
		public int getUsageCount()
		{
			return( m_UsageCount );
		}

		// 使用回数を設定
		public void setUsageCount( int count )
		{
			// Leaves `m_UsageUnlimited` untouched, so for an unlimited command this count has no
			// effect on `isUsage` or `countUse`.
			m_UsageCount = count;
		}

		// 使用回数の残量を返す（0.0～1.0）
		public float getUsageRate()
		{
			if( m_UsageUnlimited == true ) return( 1.0f );

			// Unlimited commands return earlier, so a table count of 0 is never divided by here;
			// e.g. 3 uses left of 5 gives 0.6.
			float rate = (float)m_UsageCount / (float)Data.UsageCount;
			return( rate );
		}
	}
}
