/*
 * Keeps catalog entries in three parallel lists (the data object, whether it is open, and its
 * variation list), so one index reads all three. Add grows all three together, and each
 * index-taking getter returns null or false for an index out of range.
 */
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Home.Catalog
{
	/// <summary>
	/// 図鑑の一覧: 項目 (マスターデータかクエスト) の並び, それぞれが開いているか (図鑑に載ったか)
	/// と, 項目ごとの変化 (cCatalogVariationList).
	/// </summary>
	public class cCatalogList
	{
		private eCatalogType m_Type;
		private List<object> m_Data = new List<object>();
		private List<bool> m_Open = new List<bool>();
		private List<cCatalogVariationList> m_Variation = new List<cCatalogVariationList>();

		public cCatalogList( eCatalogType type )
		{
			m_Type = type;
		}

		/// <summary>項目を足す (variation が null なら項目一つだけの変化)</summary>
		public void Add( object data, bool open, cCatalogVariationList variation = null )
		{
			if( variation == null ) {
				// Without a variation, a one-entry list holding the item itself is made, so a
				// valid index never yields a null variation.
				variation = new cCatalogVariationList( m_Type );
				variation.Add( data, open );
			}
			m_Data.Add( data );
			m_Open.Add( open );
			m_Variation.Add( variation );
		}

		public eCatalogType Type
		{
			get { return m_Type; }
		}

		/// <summary>項目の数 (開いていないものを含む)</summary>
		public int CountMaxList
		{
			get { return m_Data.Count; }
		}

		/// <summary>開いている項目の数</summary>
		public int CountOpen
		{
			get {
				int count = 0;
				foreach( bool open in m_Open ) {
					if( open ) {
						count++;
					}
				}
				return count;
			}
		}

		public bool IsOpen( int index )
		{
			// An out-of-range index returns false instead of throwing.
			return index >= 0 && index < m_Open.Count && m_Open[ index ];
		}

		/// <summary>index の項目. anyway でなければ開いていない項目は null</summary>
		public T get<T>( int index, bool anyway = false ) where T : class
		{
			if( index < 0 || index >= m_Data.Count ) {
				return null;
			}
			if( !anyway && !m_Open[ index ] ) {
				return null;
			}
			// The as T cast yields null when the stored object is not a T.
			return m_Data[ index ] as T;
		}

		public cCatalogVariationList getVariationList( int index )
		{
			return ( index >= 0 && index < m_Variation.Count ) ? m_Variation[ index ] : null;
		}
	}
}
