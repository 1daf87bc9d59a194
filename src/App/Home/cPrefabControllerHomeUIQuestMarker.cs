/*
 * Kunoichi mark placed at a world position. create loads the prefab onto the UI layer and then
 * runs change. change loads the new kunoichi's mark atlas, releases the previous kunoichi's atlas,
 * and points the sprite at the new one. m_Kunoichi is the kunoichi whose atlas this marker holds:
 * each successful change loads once, and the next change or OnDestroy releases it once.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// [Home] クエストのくのいちマーカーPrefabコントローラ
	/// くのいちのマークアトラスの参照を自分で持ち、change で差し替え、破棄で解放する。
	/// </summary>
	public class cPrefabControllerHomeUIQuestMarker : aPrefabController
	{
		#region Field
		private UISprite		m_Mark;				// マーク
		private cKunoichiData	m_Kunoichi;			// 表示中のくのいち
		#endregion

		#region プロパティメソッド
		/// <summary>
		/// マーカーのワールド座標
		/// </summary>
		public Vector3 Position
		{
			// This is world-space transform.position, so callers can copy another object's world
			// position in directly.
			get { return this.Object.transform.position; }
			set { this.Object.transform.position = value; }
		}
		#endregion

		#region 初期化
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ</param>
		public cPrefabControllerHomeUIQuestMarker(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// マーカーの生成
		/// </summary>
		/// <param name="kunoichi">表示するくのいち</param>
		public IEnumerator create(eKunoichi kunoichi)
		{
			cAssetBundle ab = ResourceManager.Load("UI/Home/UIQuestMarker");
			while(ab.IsLoading)
			{
				yield return null;
			}

			ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);

			yield return cGameManager.StartCoroutine(change(kunoichi));
		}

		/// <summary>
		/// 表示するくのいちの変更
		/// </summary>
		/// <param name="kunoichi">表示するくのいち</param>
		public IEnumerator change(eKunoichi kunoichi)
		{
			// An unknown kunoichi changes nothing: the previous atlas and sprite stay in place.
			cKunoichiData data = ParamManager.getKunoichiData(kunoichi);
			if(data == null)
			{
				yield break;
			}

			// The new atlas is loaded before the old one is released, so switching to the same
			// kunoichi never drops its atlas in between.
			yield return cGameManager.StartCoroutine(data.loadMarkAtlas());

			// 前のくのいちのアトラスを解放
			if(m_Kunoichi != null)
			{
				m_Kunoichi.releaseMarkAtlas();
			}
			m_Kunoichi = data;

			if(m_Mark != null)
			{
				m_Mark.atlas = data.getMarkAtlas();
				// Every kunoichi's mark atlas is expected to contain a sprite named "mark".
				m_Mark.spriteName = "mark";
			}
		}
		#endregion

		#region System.IDisposable
		/// <summary>
		/// 解放
		/// </summary>
		public override void OnDestroy()
		{
			if(m_Kunoichi != null)
			{
				m_Kunoichi.releaseMarkAtlas();
				// Cleared so that a second call cannot release the same atlas again.
				m_Kunoichi = null;
			}
		}
		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 生成時に一度だけ呼ばれる処理
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Mark = indexer.getComponent<UISprite>("Mark");
			this.ShowInit();
		}

		/// <summary>
		/// 初期状態で必要な処理
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		public override void Update()
		{
			if(IsInitialize == false)
			{
				return;
			}

			if(IsPlaying == true)
			{
				return;
			}
		}
		#endregion
	}
}
