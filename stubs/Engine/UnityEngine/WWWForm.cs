// Stands in for UnityEngine.WWWForm: form fields for a POST (url-encoded, or multipart when binary data is added).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> m_Names = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary = "----SamuraiFormBoundary" + Guid.NewGuid().ToString("N");
		bool m_Multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			// A null value posts empty and a null encoding falls back to UTF-8, where Unity throws
			// on either; the part's type always names utf-8, unlike Unity, which names the charset
			// of e.
			Add(fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			Add(fieldName, contents ?? new byte[0], fileName ?? (fieldName + ".dat"), mimeType ?? "application/octet-stream");
		}

		void Add(string name, byte[] value, string fileName, string type)
		{
			m_Names.Add(name);
			m_Values.Add(value);
			m_FileNames.Add(fileName);
			m_Types.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!m_Multipart)
				{
					StringBuilder b = new StringBuilder();
					for (int i = 0; i < m_Names.Count; i++)
					{
						if (i > 0) b.Append('&');
						b.Append(WWW.EscapeURL(m_Names[i])).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i])));
					}
					return Encoding.ASCII.GetBytes(b.ToString());
				}
				for (int i = 0; i < m_Names.Count; i++)
				{
					StringBuilder b = new StringBuilder();
					b.Append("--").Append(m_Boundary).Append("\r\n");
					b.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
					b.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
					if (m_FileNames[i] != null) b.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
					b.Append("\r\n\r\n");
					byte[] head = Encoding.UTF8.GetBytes(b.ToString());
					ms.Write(head, 0, head.Length);
					ms.Write(m_Values[i], 0, m_Values[i].Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}
}
