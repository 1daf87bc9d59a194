/*
 * Holds the ordered variation entries of one catalog type, each paired with an open flag. Add
 * appends to both lists together, so one index refers to the same entry in each.
 */
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Home.Catalog
{
	/// <summary>
	/// 図鑑の一項目の変化 (サムライ・武器なら進化した姿, キャラクエストならその章のステージ):
	/// 並びと, それぞれが図鑑で開いているか.
	/// </summary>
	public class cCatalogVariationList
	{
		private eCatalogType m_Type;
		private List<object> m_Data = new List<object>();
		private List<bool> m_Open = new List<bool>();

		public cCatalogVariationList( eCatalogType type )
		{
			m_Type = type;
		}

		public void Add( object data, bool open )
		{
			m_Data.Add( data );
			m_Open.Add( open );
		}

		public eCatalogType Type
		{
			get { return m_Type; }
		}

		public int Count
		{
			get { return m_Data.Count; }
		}

		public bool IsOpen( int index )
		{
			return index >= 0 && index < m_Open.Count && m_Open[ index ];
		}

		public T get<T>( int index ) where T : class
		{
			// An index out of range gives null, and so does an entry that is not a T. getFirst on
			// an empty list therefore returns null.
			return ( index >= 0 && index < m_Data.Count ) ? m_Data[ index ] as T : null;
		}

		public T getFirst<T>() where T : class
		{
			return get<T>( 0 );
		}
	}
}
