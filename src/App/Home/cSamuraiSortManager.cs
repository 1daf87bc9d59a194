/*
 * Keeps the current samurai sort order and lets the UI step through it. The manager owns a
 * cSamuraiSortComparer for one sort scene and mirrors its SortType as an index into a fixed list
 * of sort kinds. It forwards comparisons, sort names and sort text to that comparer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home{
	public class cSamuraiSortManager{
		private cSamuraiSortComparer m_SamuraiSortComparer;
		private cSamuraiSortComparer.eSortScene m_SortScene;
		/// <summary>
		/// Index 0 (None) and the last entry (Max) act as bounds: stepping with ChangeSort(int)
		/// only lands on indices 1 to Length-2.
		/// </summary>
		private eSamuraiSort[] m_SamuraiSort = new eSamuraiSort[]{
			eSamuraiSort.None,
			eSamuraiSort.Rare,
			eSamuraiSort.Level,
			eSamuraiSort.Rank,
			eSamuraiSort.Grade,
			eSamuraiSort.Element,
			eSamuraiSort.SLuck,
			eSamuraiSort.Cost,
			eSamuraiSort.WeaponType,
			eSamuraiSort.HP,
			eSamuraiSort.Power,
			eSamuraiSort.Atk,
			eSamuraiSort.Def,
			eSamuraiSort.MAtk,
			eSamuraiSort.MDef,
			eSamuraiSort.Agi,
			eSamuraiSort.Luck,
			eSamuraiSort.Care,
			eSamuraiSort.Favorite,
			eSamuraiSort.Serial,
			eSamuraiSort.Material,
			eSamuraiSort.Type,
			eSamuraiSort.Count,
			eSamuraiSort.SamuraiType,
			eSamuraiSort.Max,
		};
		/// <summary>
		/// Stays -1 when the comparer's starting SortType is not in the list. A following
		/// ChangeSort(1) then gives 0 and wraps to Length-2 (SamuraiType).
		/// </summary>
		private int m_SamuraiSortIndex = -1;


		public cSamuraiSortManager(cSamuraiSortComparer.eSortScene sort_scene = cSamuraiSortComparer.eSortScene.SamuraiList){
			m_SortScene = sort_scene;
			m_SamuraiSortComparer = new cSamuraiSortComparer(true, m_SortScene);
			eSamuraiSort kind = m_SamuraiSortComparer.SortType;
			for(int i=0; i<m_SamuraiSort.Length; i++){
				if(kind == m_SamuraiSort[i]){
					m_SamuraiSortIndex = i;
					break;
				}
			}
		}
		
		public cSamuraiSortComparer.eSortScene SortScene{get{return m_SortScene;}}
		
		
		// ソート配列を取得
		public eSamuraiSort[] SortTypeList{
			get{
				return m_SamuraiSort;
			}
		}
		
		
		// 指定したソート名を取得
		public string GetSortName(eSamuraiSort sortType){
			return m_SamuraiSortComparer.ToSortText(sortType);
		}
		
		
		// 選択可能なソート一覧を取得
		private List<string> GetSortText(){
			List<string> ret = new List<string>();
			for(int i=0; i<m_SamuraiSort.Length; i++){
				eSamuraiSort sort = m_SamuraiSort[i];
				string sortName = m_SamuraiSortComparer.ToSortText(sort);
				ret.Add(sortName);
				Debug.Log(sortName);
			}
			return ret;
		}
		
		
		/// <summary>
		/// 現在のソートによるサムライの順番を比較する
		/// </summary>
		/// <returns>The compare.</returns>
		public int Compare(cSamurai x, cSamurai y){
			return m_SamuraiSortComparer.Compare(x, y);
		}
		
		
		// ソートの方法を変更していく
		public void ChangeSort(int dir = 1){
			m_SamuraiSortIndex+=dir;
			// Wraps in both directions over the 25 entries. From index 23, a step of +1 gives 24
			// and goes to 1; from 1, a step of -1 gives 0 and goes to 23. Larger steps are clamped
			// the same way, so dir 5 from 22 gives 27 and then 1.
			if(m_SamuraiSortIndex <= 0){
				m_SamuraiSortIndex = m_SamuraiSort.Length - 2;
			}
			if(m_SamuraiSortIndex >= (m_SamuraiSort.Length - 1)){
				m_SamuraiSortIndex = 1;
			}
			m_SamuraiSortComparer.SortType = m_SamuraiSort[m_SamuraiSortIndex];
		}

		/// <summary>
		/// sortTypeのソートに切り替える
		/// </summary>
		/// <param name="sortType">Sort type.</param>
		public void ChangeSort(eSamuraiSort sortType){
			// Does not move m_SamuraiSortIndex, so a later ChangeSort(int) steps from the last
			// index it set, not from this sort type.
			m_SamuraiSortComparer.SortType = sortType;
		}
		
		
		// ソートテキストを取得
		public string SortText{
			get{
				return m_SamuraiSortComparer.SortText;
			}
		}
		
		// ソート種類を取得
		public eSamuraiSort SortType{
			get{
				return m_SamuraiSortComparer.SortType;
			}
		}
	}
}
