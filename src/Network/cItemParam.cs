/*
 * Represents an item as a category, id and count that can be converted to JSON-style text and
 * back. It can also be built from MultiplayItemParam, either one at a time or as a whole array.
 */
using System.Collections.Generic;
using RpcClient.Define;

namespace Samurai.Network {
	public class cItemParam : aParam {
		private int m_Category;
		private uint m_ID;
		private uint m_Count;

		public cItemParam() {
		}
		public cItemParam( MultiplayItemParam param ) {
			Category = param.Category;
			Count = param.Count;
			ID = param.ID;
		}
		public int Category { get{ return m_Category; } set{ m_Category = value; } }
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint Count { get{ return m_Count; } set{ m_Count = value; } }

		public override string Serialize() {
			return "{\"Category\":" + m_Category + ",\"ID\":" + m_ID + ",\"Count\":" + m_Count + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_Category = Cast<int>( dict, "Category" );
			m_ID = Cast<uint>( dict, "ID" );
			m_Count = Cast<uint>( dict, "Count" );
		}

		/// <summary>
		/// Builds an array of the same length and order, with one new cItemParam per source entry.
		/// For example, three bases give three items in the same order. An empty input gives an
		/// empty array, and a null array throws when its Length is read.
		/// </summary>
		public static cItemParam[] BroadcastToArray( MultiplayItemParam[] bases ) {
			cItemParam[] results = new cItemParam[ bases.Length ];
			for ( int i = 0; i < results.Length; ++i ) {
				MultiplayItemParam param = bases[ i ];
				results[ i ] = new cItemParam( param );
			}
			return results;
		}
	}
}
