/*
 * Downloads and shows the split images of the first-time DLC screen. Download fetches the asset
 * for each entry of m_ImageNames in order through the given resource manager, releasing each
 * bundle as soon as it loads. It counts progress in RequestCount and DownloadCount and sets
 * IsDownloaded at the end. LoadSprite later loads one image, keeps its bundle in m_Bundles and
 * puts the sprite on the matching UI2DSprite. UnloadSprite clears that sprite and releases the
 * bundle, and OnDestroy does this for every image still loaded.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] 初回DLC 分割DL画像のダウンロードと読み込み（UIFirstDownloadのMonoBehaviourパーツ）
	/// 画像は m_Directory/m_ImageNames[i] のアセットで、m_Sprites[i] に表示する。
	/// </summary>
	public class cMbFirstDLC : MonoBehaviour
	{
		#region Field
		[SerializeField]
		private string			m_Directory = "UI/Title/FirstDLC";	// 分割DL画像のディレクトリ
		[SerializeField]
		private string[]		m_ImageNames = new string[0];		// 分割DL画像の名前
		[SerializeField]
		private UI2DSprite[]	m_Sprites = new UI2DSprite[0];		// 画像の表示先

		/// <summary>
		/// One slot per image name; a non-null entry is a bundle loaded or loading through
		/// LoadSprite that UnloadSprite has to release.
		/// </summary>
		private cAssetBundle[]	m_Bundles = new cAssetBundle[0];	// 読み込み済み画像
		private int				m_RequestCount;						// ダウンロード要求数
		private int				m_DownloadCount;					// ダウンロード済み数
		private bool			m_IsDownloaded;						// ダウンロード終了
		#endregion

		#region プロパティメソッド
		/// <summary>
		/// ダウンロード要求数
		/// </summary>
		public int RequestCount
		{
			get { return m_RequestCount; }
		}

		/// <summary>
		/// ダウンロード済み数
		/// </summary>
		public int DownloadCount
		{
			get { return m_DownloadCount; }
		}

		/// <summary>
		/// 全画像のダウンロード終了
		/// </summary>
		public bool IsDownloaded
		{
			get { return m_IsDownloaded; }
		}
		#endregion

		#region ダウンロード
		/// <summary>
		/// 分割DL画像を順にダウンロードする（読み込みはしない）
		/// </summary>
		/// <param name="resourceManager">リソースマネージャ</param>
		public IEnumerator Download(cResourceManager resourceManager)
		{
			m_IsDownloaded = false;
			m_DownloadCount = 0;
			m_RequestCount = m_ImageNames.Length;
			// The array is only reallocated when its length no longer matches the name list.
			if(m_Bundles.Length != m_ImageNames.Length)
			{
				m_Bundles = new cAssetBundle[m_ImageNames.Length];
			}

			for(int i = 0; i < m_ImageNames.Length; i++)
			{
				cAssetBundle ab = resourceManager.LoadDirectory(GetPath(i), true);
				while(ab.IsLoading)
				{
					yield return null;
				}
				// Released as soon as loading ends, so Download keeps nothing in m_Bundles;
				// LoadSprite loads the image again when it is shown.
				ab.Unload(false);
				m_DownloadCount++;
			}

			m_IsDownloaded = true;
		}
		#endregion

		#region 画像
		/// <summary>
		/// 指定番号の画像を読み込んで表示先に設定する
		/// </summary>
		/// <param name="index">画像番号</param>
		public IEnumerator LoadSprite(int index)
		{
			// An index outside the name list does nothing.
			if(index < 0 || index >= m_ImageNames.Length)
			{
				yield break;
			}
			if(m_Bundles.Length != m_ImageNames.Length)
			{
				m_Bundles = new cAssetBundle[m_ImageNames.Length];
			}
			// A slot already in use means the image is loaded or still loading, so a repeat call
			// returns without a second load.
			if(m_Bundles[index] != null)
			{
				yield break;
			}

			cAssetBundle ab = cResourceManager.GetInstance().Load(GetPath(index));
			// Stored before the wait, so another LoadSprite call for this index during the load
			// returns at the check above.
			m_Bundles[index] = ab;
			while(ab.IsLoading)
			{
				yield return null;
			}

			// m_Sprites may be shorter than m_ImageNames or hold empty entries; the bundle is
			// still kept but nothing is displayed.
			if(index < m_Sprites.Length && m_Sprites[index] != null)
			{
				// The as cast sets null if the loaded object is not a Sprite.
				m_Sprites[index].sprite2D = ab.Object as Sprite;
			}
		}

		/// <summary>
		/// 指定番号の画像を破棄する
		/// </summary>
		/// <param name="index">画像番号</param>
		public void UnloadSprite(int index)
		{
			// Checked against m_Bundles, so indexes never loaded, or already unloaded, return
			// without touching the sprite.
			if(index < 0 || index >= m_Bundles.Length || m_Bundles[index] == null)
			{
				return;
			}

			if(index < m_Sprites.Length && m_Sprites[index] != null)
			{
				m_Sprites[index].sprite2D = null;
			}
			m_Bundles[index].Unload(false);
			m_Bundles[index] = null;
		}
		#endregion

		/// <summary>
		/// 画像のパス
		/// </summary>
		private string GetPath(int index)
		{
			return m_Directory + "/" + m_ImageNames[index];
		}

		/// <summary>
		/// 破棄時に読み込み済みの画像を解放する
		/// </summary>
		void OnDestroy()
		{
			// Goes over every slot; empty ones are skipped by UnloadSprite's null check.
			for(int i = 0; i < m_Bundles.Length; i++)
			{
				UnloadSprite(i);
			}
		}
	}
}
