using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	/// <summary>
	/// Notice record: a type code plus two integer lists whose meaning depends on NoticeType.
	/// </summary>
	public class cNoticeParam : aParam
	{
		/// <summary> NoticeType の値 </summary>
		public enum NOTICE : uint
		{
			/// <summary> ミッション達成. ValuesA = [ID, count, clear, acquisition, category] </summary>
			MISSION_CLEAR = 1,
			/// <summary> 親密度. ValuesA = [kunoichi, samurai, intimacy] </summary>
			INTIMATE = 2,
			/// <summary> キャンペーンフラグ更新. ValuesA[0] = ジェムキャンペーンのフラグ </summary>
			CAMPAIGN_FLAG_UPDATE = 3,
		}

		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			NoticeType	UInt32	0	
			ValuesA	Int32[]	1	
			ValuesB	Int32[]	2
		*/
		private uint m_NoticeType;
		/// <summary>
		/// Both lists start empty so that Serialize works on a freshly created object.
		/// </summary>
		private int[] m_ValuesA = new int[]{};
		private int[] m_ValuesB = new int[]{};

		public uint NoticeType { get { return m_NoticeType; } set { m_NoticeType = value; } }
		public int[] ValuesA { get { return m_ValuesA; } set { m_ValuesA = value; } }
		public int[] ValuesB { get { return m_ValuesB; } set { m_ValuesB = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"NoticeType\":" + m_NoticeType.ToString() + ",";
			json += "\"ValuesA\":" + Serialize_Arr(m_ValuesA, false, false) + ",";
			json += "\"ValuesB\":" + Serialize_Arr(m_ValuesB, false, false) + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_NoticeType = Cast<uint>(dict, "NoticeType");
			// ValuesA and ValuesB are read by key, so each one is filled independently of the
			// other.
			m_ValuesA = Deserialize_Arr<int>( GetList( dict, "ValuesA", false ) );
			m_ValuesB = Deserialize_Arr<int>( GetList( dict, "ValuesB", false ) );
		}
	}
}
