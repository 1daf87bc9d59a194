/*
 * Tracks how much Unity memory grew between creating a checker and calling check on it, and keeps
 * a shared static registry of checkers that Dump turns into a sorted text report. A checker built
 * with no arguments records the used-memory total at construction, and check later stores the
 * growth since then, in bytes, together with a label. AddReference registers an instance in
 * MemoryCheckerList once, and only while MemoryCheckerEnabled is true. Release removes it when the
 * base class reference count drops to zero or below. Dump sums the registered sizes, adds a " *
 * other * " entry for unaccounted memory, sorts by size descending and formats one header line
 * plus one line per entry.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Samurai.SDebug {
	/// <summary>
	/// Unityメモリの使用量チェック
	/// </summary>
	[System.SerializableAttribute]
	public class cMemoryUsedChecker : aReferenceObject {
		/// <summary>
		/// Unityメモリの使用量チェックを有効にするかどうか
		/// </summary>
		/// <remarks>
		/// FPSが多少低下するので製品では有効にしない方が良いかも
		/// </remarks>
		public static bool	MemoryCheckerEnabled	= false;

		/// <summary>
		/// メモリチェッカーオブジェクトリスト
		/// </summary>
		public static System.Collections.ArrayList	MemoryCheckerList	= new System.Collections.ArrayList();

		/// <summary>
		/// 使用メモリの一覧を作成する
		/// </summary>
		/// <param name='totalSize'>
		/// 総合計使用メモリサイズ
		/// </param>
		/// <param name='error'>
		/// エラー値（ミリバイト）
		/// </param>
		/// <retval>使用量のリストを返す</retval>
		public static System.Collections.ArrayList Dump( uint totalSize , int error = 0 ) {
			// The returned list holds only strings: the header first, then one line per entry in
			// descending size.
			System.Collections.ArrayList	list	= new System.Collections.ArrayList();
			// メモリチェックと後ソート用のリストを作る
			System.Collections.ArrayList	sortList	= new System.Collections.ArrayList();
			uint	totalList	= 0;
			// 容量順にソート
			cMemoryUsedCheckerComparer	comparerCls	= new cMemoryUsedCheckerComparer();
			// Entries are copied into sortList so that sorting and the added other entry leave the
			// shared registry untouched.
			foreach( cMemoryUsedChecker checkerCls in MemoryCheckerList ) {
				sortList.Add( checkerCls );
				totalList	+= checkerCls.m_memSize;
			}
			// 未知の使用量があるなら、その他で表示しておく
			bool	isOtherExisted	= false;
			// Example: totalSize 10,000,000 with registered sizes summing to 7,000,000 adds an
			// other entry of 3,000,000. If the registered sizes meet or exceed totalSize,
			// totalSize is raised to their sum, no other entry is added, and the flag selects the
			// longer header.
			if( totalSize > totalList ) {
				// その他で表示
				sortList.Add( new cMemoryUsedChecker( totalSize - totalList , " * other * " ) );
			} else {
				// 差分が見れなくなるので、totalSizeを増やさない
				totalSize	= totalList;
				isOtherExisted	= true;
			}
			// Sorting happens after the other entry is added, so that entry takes its place by
			// size among the real ones.
			sortList.Sort( comparerCls );

			// リストを表示していく
			string		buff;
			if( !isOtherExisted ) {
				buff	= string.Format("{0:#,0}kB : total memory used" , totalSize / 1024 );
			} else {
				// With the flag set, the header also shows |error - totalSize| and |error|, each
				// integer-divided by 1024. Example: error 0 and totalSize 2,048,000 give "2,000kB
				// : total memory used (2,000kB:0kB)".
				buff	= string.Format("{0:#,0}kB : total memory used ({1:#,0}kB:{2:#,0}kB)" , totalSize / 1024 , Mathf.Abs( error - (int)totalSize ) / 1024 , Mathf.Abs( error ) / 1024 );
			}
			list.Add( buff );
			// リストを表示していく
			foreach( cMemoryUsedChecker checkerCls in sortList ) {
				// The shift by 10 equals dividing by 1024. Example: 512,000 of 2,048,000 bytes
				// gives "500kB(025.0%)", followed by the label and the base class ReferenceCount.
				buff	= string.Format("******** {0:#,0}kB({1:000.0}%) : memory used[{2}] ({3})" , 
					checkerCls.m_memSize >> 10 , (float)(checkerCls.m_memSize) / (float)totalSize * 100.0f , 
					checkerCls.m_text , checkerCls.ReferenceCount );
				list.Add( buff );
			}
			return	list;
		}

		/// <summary>
		/// Unityメモリの使用量チェッククラスを比較する
		/// </summary>
		public class cMemoryUsedCheckerComparer : System.Collections.IComparer {
			/// <summary>Unityメモリの使用量チェッククラスを比較します</summary>
			/// <param name='x'>左辺オブジェクト</param>
			/// <param name='y'>右辺オブジェクト</param>
			/// <retval>比較した結果</retval>
			int System.Collections.IComparer.Compare( object x , object y ) {
				cMemoryUsedChecker	valueX	= x as cMemoryUsedChecker;
				cMemoryUsedChecker	valueY	= y as cMemoryUsedChecker;
				// Subtracts x from y so that larger sizes sort first; both sizes are cast to int
				// before the subtraction.
				return (int)((int)valueY.m_memSize - (int)valueX.m_memSize);
			}
		}

		// ----- ----- ----- ----- ----- -----
		uint			pre_totalUsed;
		/// <summary>
		/// Bytes attributed to this entry; set by the two-argument constructor, by check, or
		/// through memSize.
		/// </summary>
		uint			m_memSize;
		string			m_text		= string.Empty;

		/// <summary>
		/// ファイルのメモリチェッカークラスを作りなおす
		/// </summary>
		public cMemoryUsedChecker( uint filesize , string filename ) :
			base() {
			// This constructor does not read the memory total, so pre_totalUsed stays 0 and
			// getSize on such an instance returns the whole used total.
			m_text		= filename;
			m_memSize	= filesize;
		}

		/// <summary>
		/// Unityメモリの使用量チェッククラスコンストラクター
		/// </summary>
		/// <remarks>
		/// Unityメモリの使用量チェッククラスのインスタンスを作成する際、
		/// コンストラクターの呼ばれた直近でのUnityメモリの使用量を取得しておく。\n
		/// cMemoryUsedChecker.check()でUnityメモリの使用量を取得する際は、この基準使用量を超えていたら、
		/// はみ出した容量を取得するようにしておく。
		/// </remarks>
		public cMemoryUsedChecker() :
			base() {
			// The baseline is taken once here, and every later check measures against it.
			pre_totalUsed	= Samurai.SDebug.Debug.getUsedMemorySize();
		}

		/// <summary>
		/// メモリ使用量に参加するオブジェクトを登録
		/// </summary>
		public override int AddReference() {
			// When disabled, the instance is not registered, but the reference count still changes
			// through the base class.
			if( MemoryCheckerEnabled ) {
				bool	blHit	= false;
				// リストに登録されているか？
				foreach( cMemoryUsedChecker checkerCls in MemoryCheckerList ) {
					// This is a reference comparison, so the same instance is listed at most once
					// however many references are added.
					if( checkerCls == this ) {
						blHit	= true;
						break;
					}
				}
				if( !blHit ) {
					MemoryCheckerList.Add( this );
				}
			}
			return base.AddReference();
		}

		/// <summary>
		/// メモリ使用量に参加しているオブジェクトから削除
		/// </summary>
		public override int Release() {
			// Removal runs whether or not checking is enabled; ArrayList.Remove does nothing when
			// the item is absent.
			int	res	= base.Release();
			if( res <= 0 ) {
				MemoryCheckerList.Remove( this );
			}
			return res;
		}

		/// <summary>
		/// 反応したメモリのサイズプロパティ
		/// </summary>
		public uint memSize {
			get {
				return	m_memSize;
			}
			set {
				m_memSize	= value;
			}
		}

		/// <summary>
		/// ファイルのメモリチェッカークラスで指定したファイルのサイズを取得する
		/// </summary>
		uint	getSize() {
			// 合計
			uint	result	= Samurai.SDebug.Debug.getUsedMemorySize();
			// Returns 0 when usage is at or below the baseline, so the unsigned subtraction never
			// goes negative.
			if( result <= pre_totalUsed ) return	0;
			return	result - pre_totalUsed;
		}

		/// <summary>
		/// Unityメモリの使用量チェック
		/// </summary>
		/// <param name='text'>表示する文字列のプレフィックス</param>
		public void check( string text , bool print = true ) {
			uint	total	= getSize();
			// 合計容量表示
			if( print && total >= 0 ) {
				Samurai.SDebug.Debug.Log(eTTY.MemoryUsedCheck, string.Format("******** memory used[{0}] : {1:#,0}kB" , text , total / 1024 ) );
			}
			// The label and size are overwritten on each call, so an entry reflects only its
			// latest check.
			m_text		= text;
			m_memSize	= total;
		}

		/// <summary>
		/// Unityメモリの使用量チェック
		/// </summary>
		public void check( string basename , string[] texts , bool print = true ) {
			uint	total	= getSize();
			string	text	= string.Empty;
			foreach( string s in texts ) {
				// Example: basename "ui" with texts {"a","b"} gives "ui/a,ui/b," including the
				// trailing comma; an empty array leaves the label empty.
				text	= text + basename + "/" + s + ",";
			}
			// 合計容量表示
			if( print && total >= 0 ) {
				Samurai.SDebug.Debug.Log(eTTY.MemoryUsedCheck, string.Format("******** memory used[{0}] : {1:#,0}kB" , text , total / 1024 ) );
			}
			m_text		= text;
			m_memSize	= total;
		}
	}
}
