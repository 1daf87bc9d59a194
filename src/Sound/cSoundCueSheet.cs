/*
 * Tracks one loaded cue sheet. AddReleaseCounter and DecReleaseCounter keep a pending release
 * count that never drops below zero, setMemChecker swaps the memory record, preloadCueNameList
 * rebuilds the cue names, and Dispose drops the binder, the memory record and the names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Sound {

	/// <summary>
	/// 読み込んだキューシート1つの管理(cSoundManager.m_CueSheets の要素).
	/// 参照数で共有し、ReleaseCueSheet で溜めた解放数(ReleaseCounter)を ClearCueSheetNowait がまとめて解放する。
	/// cueNameList はキューシートにあるキュー名の一覧(preloadCueNameList で作る)。
	/// </summary>
	public class cSoundCueSheet : aReferenceObject {

		/// <summary>
		/// DLC の CPK を束ねたバインダ(なければ null).
		/// </summary>
		public CriFsBinder binder = null;

		/// <summary>
		/// キュー名の一覧.
		/// </summary>
		public List<string> cueNameList = new List<string>();

		private int m_ReleaseCounter = 0;
		private SDebug.cMemoryUsedChecker m_MemChecker = null;

		/// <summary>
		/// 溜まっている解放数.
		/// </summary>
		public int ReleaseCounter {
			get { return m_ReleaseCounter; }
		}

		public void AddReleaseCounter() {
			m_ReleaseCounter++;
		}

		public void DecReleaseCounter() {
			if( m_ReleaseCounter > 0 ) {
				m_ReleaseCounter--;
			}
		}

		/// <summary>
		/// メモリ使用量の記録を付ける.
		/// </summary>
		public void setMemChecker( uint size, string name ) {
			// The earlier record is released first, so each call keeps only the newest record.
			if( m_MemChecker != null ) {
				m_MemChecker.Release();
			}
			m_MemChecker = new SDebug.cMemoryUsedChecker( size, name );
			m_MemChecker.AddReference();
		}

		/// <summary>
		/// キューシートのキュー名の一覧を作る.
		/// </summary>
		public void preloadCueNameList( string name, CriAtomCueSheet cuesheet ) {
			// Built in a new list and assigned at the end; a null cue sheet, or one without acb,
			// gives an empty list.
			List<string> list = new List<string>();
			if( cuesheet != null && cuesheet.acb != null ) {
				foreach( CriAtomEx.CueInfo info in cuesheet.acb.GetCueInfoList() ) {
					list.Add( info.name );
				}
			}
			cueNameList = list;
		}

		/// <summary>
		/// 破棄(バインダとメモリ記録を外す).
		/// </summary>
		public void Dispose() {
			if( binder != null ) {
				binder.Dispose();
				binder = null;
			}
			// Set to null after release, so a second Dispose does not release it again.
			if( m_MemChecker != null ) {
				m_MemChecker.Release();
				m_MemChecker = null;
			}
			cueNameList.Clear();
		}
	}
}
