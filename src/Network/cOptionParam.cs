/*
 * Stores option settings, namely BGM, sound effect and voice volume and a push flag, each as one
 * byte, converted to and from JSON in the same pattern as the other aParam classes.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cOptionParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number
			BgmVol	Byte	0
			SeVol	Byte	1
			VoiceVol	Byte	2
			PushFlag	Byte	3
		*/
		private byte m_BgmVol;
		private byte m_SeVol;
		private byte m_VoiceVol;
		private byte m_PushFlag;

		public byte BgmVol { get { return m_BgmVol; } set { m_BgmVol = value; } }
		public byte SeVol { get { return m_SeVol; } set { m_SeVol = value; } }
		public byte VoiceVol { get { return m_VoiceVol; } set { m_VoiceVol = value; } }
		public byte PushFlag { get { return m_PushFlag; } set { m_PushFlag = value; } }

		// シリアライズ
		public override string Serialize()
		{
			string json = "";
			json += "{";
			// Each byte is written as a decimal number, so a volume of 200 appears as 200, and the
			// type limits every value to 0 through 255.
			json += "\"BgmVol\":" + m_BgmVol.ToString() + ",";
			json += "\"SeVol\":" + m_SeVol.ToString() + ",";
			json += "\"VoiceVol\":" + m_VoiceVol.ToString() + ",";
			json += "\"PushFlag\":" + m_PushFlag.ToString() + ",";
			json += "}";
			return json;
		}

		// デシリアライズ
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_BgmVol = Cast<byte>(dict, "BgmVol");
			m_SeVol = Cast<byte>(dict, "SeVol");
			m_VoiceVol = Cast<byte>(dict, "VoiceVol");
			// PushFlag is read as a byte like the volumes, so it holds a number rather than a JSON
			// boolean.
			m_PushFlag = Cast<byte>(dict, "PushFlag");
		}
	}
}
