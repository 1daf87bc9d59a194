using System;
using System.IO;
using System.Text;

using Samurai.App;

namespace Samurai
{
	/// <summary>
	/// マスターデータ読み込み.
	/// Reads the binary tables from the TextAssets that the resource layer loads.
	/// Byte order is little-endian (the System.IO.BinaryReader exposed by Reader).
	/// getString() reads a BinaryReader string (7-bit encoded byte count, then UTF-8 bytes);
	/// getString(n) reads a fixed field of n bytes, UTF-8, padded with NUL bytes.
	/// A failed load or open does not throw: the reader stays closed, IsOpen is false,
	/// IsEndOfFile is true and the getters return 0 or an empty string.
	/// </summary>
	public class cBinaryReader
	{
		protected cAssetBundle m_AssetBundle;
		protected BinaryReader m_Reader;
		private bool m_OpenAfterLoad;

		public cBinaryReader()
		{
		}

		/// <summary>
		/// 読み込み中.
		/// A reader loaded with loadAndOpen opens its TextAsset here, on the main thread, once the
		/// load has finished.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				if (m_AssetBundle != null && m_AssetBundle.IsLoading) return true;
				if (m_OpenAfterLoad)
				{
					m_OpenAfterLoad = false;
					openTextAsset(getLoadedTextAsset());
				}
				return false;
			}
		}

		public bool IsOpen
		{
			get { return m_Reader != null; }
		}

		public bool IsEndOfFile
		{
			get { return m_Reader == null || m_Reader.BaseStream.Position >= m_Reader.BaseStream.Length; }
		}

		public BinaryReader Reader
		{
			get { return m_Reader; }
		}

		/// <summary>
		/// ディレクトリ内のTextAssetを全て読み込む. 読み込み後 open(name) で選ぶ.
		/// </summary>
		public void loadAll(string dir)
		{
			m_AssetBundle = cResourceManager.GetInstance().LoadTextAssetAll(dir);
		}

		/// <summary>
		/// TextAssetを１つ読み込んで開く.
		/// </summary>
		public void loadAndOpen(string path)
		{
			m_AssetBundle = cResourceManager.GetInstance().LoadTextAsset(path);
			m_OpenAfterLoad = true;
		}

		/// <summary>
		/// loadAllで読み込んだTextAssetを名前で開く.
		/// </summary>
		public bool open(string name)
		{
			UnityEngine.TextAsset asset = null;
			if (m_AssetBundle != null)
			{
				asset = m_AssetBundle.GetTextAssetFromName(name);
			}
			return openTextAsset(asset);
		}

		public void close()
		{
			if (m_Reader != null)
			{
				m_Reader.Close();
				m_Reader = null;
			}
		}

		public void unload()
		{
			if (m_AssetBundle != null)
			{
				m_AssetBundle.Unload(false);
				m_AssetBundle = null;
			}
		}

		protected bool openBytes(byte[] bytes)
		{
			close();
			// An empty asset is the engine's blank stand-in for a file that isn't there: nothing to open.
			if (bytes == null || bytes.Length == 0) return false;
			m_Reader = new BinaryReader(new MemoryStream(bytes, false));
			return true;
		}

		private bool openTextAsset(UnityEngine.TextAsset asset)
		{
			if (asset == null)
			{
				close();
				return false;
			}
			return openBytes(asset.bytes);
		}

		private UnityEngine.TextAsset getLoadedTextAsset()
		{
			if (m_AssetBundle == null) return null;
			try
			{
				return m_AssetBundle.TextAsset;
			}
			catch (Exception)
			{
				// The load failed and left no TextAsset.
				return null;
			}
		}

		public byte getByte()
		{
			return (m_Reader != null) ? m_Reader.ReadByte() : (byte)0;
		}

		public short getShort()
		{
			return (m_Reader != null) ? m_Reader.ReadInt16() : (short)0;
		}

		public ushort getUShort()
		{
			return (m_Reader != null) ? m_Reader.ReadUInt16() : (ushort)0;
		}

		public int getInt()
		{
			return (m_Reader != null) ? m_Reader.ReadInt32() : 0;
		}

		public uint getUInt()
		{
			return (m_Reader != null) ? m_Reader.ReadUInt32() : 0u;
		}

		public string getString()
		{
			return (m_Reader != null) ? m_Reader.ReadString() : string.Empty;
		}

		public string getString(int length)
		{
			if (m_Reader == null) return string.Empty;
			byte[] bytes = m_Reader.ReadBytes(length);
			int end = Array.IndexOf(bytes, (byte)0);
			if (end < 0) end = bytes.Length;
			return Encoding.UTF8.GetString(bytes, 0, end);
		}
	}
}
