using System;
using System.IO;
using System.Text;

namespace Samurai
{
	/// <summary>
	/// DLC マニフェストの 1 件(アセットバンドル/CPK のファイル名, サイズ, 保存先, ダウンロードの種類).
	/// マニフェストは decodeDataSize バイトの固定長レコードの並び. 1 レコードは UTF-8 の文字列で,
	/// タブ区切りの name, fileName, baseDlcName, DlcVersion, fileSize, baseFileSize, cache, downloadType,
	/// dataType, ignoreCategory(列挙は数値), hash を '\0' で詰めたもの. 空のレコードは name が空になる.
	/// </summary>
	public class cDlcManifest
	{
		/// <summary> 1 レコードのバイト数 </summary>
		public const int decodeDataSize = 256;

		private string m_name = string.Empty;
		private string m_fileName = string.Empty;
		private string m_baseDlcName = string.Empty;
		private string m_DlcVersion = string.Empty;
		private string m_hash = string.Empty;
		private long m_fileSize = 0;
		private long m_baseFileSize = 0;
		private eCacheType m_cache = eCacheType.Cache;
		private eDownloadType m_downloadType = eDownloadType.None;
		private eDownloadDataType m_dataType;
		private eIgnoreCategories m_ignoreCategory = eIgnoreCategories.None;
		private bool m_isDirty = false;

		public cDlcManifest()
		{
		}

		/// <summary> 1 レコードを読む. </summary>
		public cDlcManifest(byte[] line)
		{
			if (line == null)
			{
				return;
			}
			string text = Encoding.UTF8.GetString(line).TrimEnd('\0').Trim();
			if (text.Length == 0)
			{
				return;
			}
			string[] f = text.Split('\t');
			m_name = Field(f, 0);
			m_fileName = Field(f, 1);
			m_baseDlcName = Field(f, 2);
			m_DlcVersion = Field(f, 3);
			long.TryParse(Field(f, 4), out m_fileSize);
			long.TryParse(Field(f, 5), out m_baseFileSize);
			m_cache = (eCacheType)ToInt(Field(f, 6));
			m_downloadType = (eDownloadType)ToInt(Field(f, 7));
			m_dataType = (eDownloadDataType)ToInt(Field(f, 8));
			m_ignoreCategory = (eIgnoreCategories)ToInt(Field(f, 9));
			m_hash = Field(f, 10);
		}

		/// <summary> 検索名(アセットバンドル/CPK のファイル名). </summary>
		public string name { get { return m_name; } }
		/// <summary> 保存するファイル名. </summary>
		public string fileName { get { return m_fileName; } }
		/// <summary> 元の DLC 名(パス). </summary>
		public string baseDlcName { get { return m_baseDlcName; } }
		/// <summary> DLC のバージョン(CDN 上のフォルダ). </summary>
		public string DlcVersion { get { return m_DlcVersion; } }
		/// <summary> 内容のハッシュ(アセットバンドル名の末尾 "_" + hash になる). </summary>
		public string hash { get { return m_hash; } }
		/// <summary> ファイルサイズ(バイト). </summary>
		public long fileSize { get { return m_fileSize; } }
		/// <summary> 展開前のサイズ(バイト). </summary>
		public long baseFileSize { get { return m_baseFileSize; } }
		/// <summary> 保存先. </summary>
		public eCacheType cache { get { return m_cache; } set { m_cache = value; } }
		/// <summary> ダウンロードの種類. </summary>
		public eDownloadType downloadType { get { return m_downloadType; } }
		/// <summary> データの種類. </summary>
		public eDownloadDataType dataType { get { return m_dataType; } }
		/// <summary> 除外カテゴリ. </summary>
		public eIgnoreCategories ignoreCategory { get { return m_ignoreCategory; } }
		/// <summary> 保存したファイルが無い, またはサイズが違うか(dirtyCheck で更新). </summary>
		public bool isDirty { get { return m_isDirty; } }

		/// <summary>
		/// 保存したファイルを確かめ, 無いかサイズが違えば isDirty を立てる.
		/// </summary>
		public bool dirtyCheck()
		{
			if (string.IsNullOrEmpty(m_fileName))
			{
				m_isDirty = false;
				return m_isDirty;
			}
			string dir = (m_cache == eCacheType.Documents) ? cAssetBundle.GetDocumentsPath() : cAssetBundle.GetCachePath();
			FileInfo info = new FileInfo(dir + m_fileName);
			m_isDirty = (info.Exists == false) || (m_fileSize > 0 && info.Length != m_fileSize);
			return m_isDirty;
		}

		private static string Field(string[] f, int index)
		{
			return (index < f.Length) ? f[index] : string.Empty;
		}

		private static int ToInt(string s)
		{
			int value;
			return int.TryParse(s, out value) ? value : 0;
		}
	}
}
