/*
 * Holds a coin purchase receipt made of a transaction id, currency and price. It is written as
 * JSON-style object text and read back from a dictionary under the same keys.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cCoinReceiptParam : aParam {
		private string m_transaction_id;
		private string m_currency;
		private long m_price;

		public cCoinReceiptParam() {
		}
		public string transaction_id { get{ return m_transaction_id; } set{ m_transaction_id = value; } }
		public string currency { get{ return m_currency; } set{ m_currency = value; } }
		public long price { get{ return m_price; } set{ m_price = value; } }

		public override string Serialize() {
			return "{\"transaction_id\":\"" + m_transaction_id + "\",\"currency\":\"" + m_currency + "\",\"price\":" + m_price + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_transaction_id = GetString( dict, "transaction_id" );
			m_currency = GetString( dict, "currency" );
			// Price is read as long to match the long field, so a value beyond int range still
			// fits.
			m_price = Cast<long>( dict, "price" );
		}
	}
}
