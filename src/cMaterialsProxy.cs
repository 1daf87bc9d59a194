/*
 * Lets a Renderer's materials be edited as per-renderer copies and then put back. The constructor
 * stores sharedMaterials as the backup. Modify fetches Renderer.materials, which gives the
 * renderer its own instances. Restore assigns the backup to the renderer again, and Release
 * destroys the copies. Until Modify has run, Get() returns null and Get(n) has nothing to index.
 */
using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// マテリアル仲介クラス
	/// </summary>
	/// <remarks>
	/// UnityではRenderer.material経由で複数マテリアルの個別の設定を行い、
	/// 同時に元のRenderer.sharedMaterials経由のマテリアル情報を破壊してしまうことがある。
	/// これだと複数の経路の合わせた情報で最終的なマテリアル情報を計算しているShaderの場合に
	/// Shader内で未定義のマテリアルパラメーターが参照されてしまい、予想と異なるレンダリングが行われてしまう。
	/// 本クラスでは、一時的に個別の編集を行った後にsharedMaterialsを介した元のマテリアル情報に戻すことで
	/// 当該マテリアルを利用する他キャラクター等に影響を与えないようにする。
	/// </remarks>
	public class cMaterialsProxy
	{
		/// <summary>
		/// マテリアル情報保持用参照
		/// </summary>
		private UnityEngine.Renderer m_Renderer;

		/// <summary>
		/// 編集する複数マテリアルの仲介
		/// </summary>
		private Material[] m_Materials;

		/// <summary>
		/// 編集前のマテリアルのバックアップ(Rendererからsharedで取得しただけの状態)
		/// </summary>
		private Material[] m_BackupMaterials;

		/// <summary>
		/// 最初からマテリアルを編集する状態か否か
		/// </summary>
		/// <remarks>
		/// 編集する状態の場合、最初から新規のマテリアルでスタートする。
		/// 新規マテリアルの場合には、旧マテリアルと比較して最大で2倍のインスタンス数を保持する可能性がでてくるので注意すること。
		/// </remarks>
		private bool m_Modify;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="renderer">マテリアルを取得するRendererインスタンス</param>
		public cMaterialsProxy(UnityEngine.Renderer renderer)
		{
			m_Renderer = renderer;
			m_Materials = null;							// 直後に初期化する予定のマテリアルインスタンスなのでnull
			// The backup is taken now, so it reflects the materials at construction, before any
			// Modify.
			m_BackupMaterials = m_Renderer.sharedMaterials;
			m_Modify = false;

		}

		public int Count
		{
			get
			{
				// Counts the backup, so Get(n) checks n against the original material count.
				return	m_BackupMaterials.Length;
			}
		}

		/// <summary>
		/// 編集する状態にする（マテリアル独立化）
		/// </summary>
		public void Modify()
		{
			// Repeat calls keep the existing copies rather than fetching new ones.
			if (m_Modify)
			{
				return;
			}

			m_Modify = true;
			m_Materials = m_Renderer.materials;
		}

		public Material[] Get()
		{
			return m_Materials;
		}

		public Material Get(int n)
		{
			if (0 <= n && n < Count)
			{
				return m_Materials[n];
			}
			return null;
		}

		public Material GetShared(int n)
		{
			if (0 <= n && n < Count)
			{
				return m_BackupMaterials[n];
			}
			return null;
		}

		/// <summary>
		/// 可能性があれば編集前状態に戻す
		/// </summary>
		public void Restore()
		{
			if (!m_Modify)
			{
				return;
			}
			// Reassigning the backup before Release keeps the renderer from pointing at the copies
			// that are about to be destroyed.
			m_Renderer.materials = m_BackupMaterials;
			Release();
		}

		/// <summary>
		/// 必要となわなくなったマテリアルの削除
		/// </summary>
		public void Release()
		{
			m_Modify = false;
			if (m_Materials != null)
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Object.DestroyObject(m_Materials[i]);
				}
				m_Materials = null;
			}
		}
	}

}
