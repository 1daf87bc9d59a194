/*
 * Holds a pair of identifiers, the kunoichi and the friend, and converts them to and from the
 * server's JSON.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// A friend's kunoichi bathing in the spa.
	/// </summary>
	public class cSpaFriendParam : aParam {
		private uint m_KunoichiId;
		private uint m_FriendId;

		public cSpaFriendParam() {
		}
		public uint KunoichiId { get{ return m_KunoichiId; } set{ m_KunoichiId = value; } }
		public uint FriendId { get{ return m_FriendId; } set{ m_FriendId = value; } }

		public override string Serialize() {
			// Both identifiers are written as bare numbers under the same keys Deserialize reads.
			return "{\"KunoichiId\":" + m_KunoichiId + ",\"FriendId\":" + m_FriendId + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_KunoichiId = Cast<uint>( dict, "KunoichiId" );
			m_FriendId = Cast<uint>( dict, "FriendId" );
		}
	}
}
