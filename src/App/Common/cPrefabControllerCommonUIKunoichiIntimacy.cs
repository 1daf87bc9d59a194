/*
 * Runs the intimacy screen for one kunoichi. It shows her standing figure and a scrolling grid of
 * samurai thumbnails, each marked with its intimacy, and opens a detail dialog when one is
 * pressed. create instantiates the prefab and starts building the dialog, and SetKunoichi loads
 * her atlases and lays out the figure. LoadSamuraiIcon needs the kunoichi set by SetKunoichi and
 * the atlas manager made in Start; it builds thumbnails in ascending unique-ID order into the
 * grid. execute, which needs those thumbnails, loops until back or a scene change, stores the
 * target in SceneName, then hides everything and finishes the atlas manager.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Home;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiIntimacy : aPrefabController
	{
		#region フィールド

		private UIScrollView m_ScrollView;
		private UIGrid m_ScrollGrid;
		private Collider m_ScrollCollider;

		private UISprite m_Figure;
		private UISprite m_FigureShadow;
		private UISprite m_KunoichiBG;

		private cMbUIControlButton m_BackButton;

		private cMbUIControlButton m_MenuButton;
		private cMbUIControlIndexer m_indexer;
		private cKunoichi m_Kunoichi;
		/// <summary>
		/// Samurai data kept in the same order as m_SamuraiThumb, so index i in execute pairs a
		/// pressed thumbnail with its samurai.
		/// </summary>
		private List<cSamuraiData> m_SamuraiDataList;
		private cThumbAtlasManager m_ThumbManager;
		private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;
		private cPrefabControllerCommonUIKunoichiIntimacyDialog m_Dialog;
		private cMbCommonUIKunoichiIntimacyEffect m_IntimacyEffect;
		private string m_SceneName;
		/// <summary>
		/// Figure positions indexed by kunoichi ID minus one; only x and y are used, and the figure
		/// keeps its own z.
		/// </summary>
		private static readonly Vector3[] Kunoichi2DPos = new [] {
			new Vector3(60f, -90f, 0f),	// かえで
			new Vector3(110f, -47f, 0f),	// 撫子
			new Vector3(72f, -110f, 0f),	// さくら
			new Vector3(94f, -93f, 0f) };	// 蛍
#endregion

		#region プロパティ

		public string SceneName
		{
			get { return m_SceneName; }
		}

		#endregion

		public cPrefabControllerCommonUIKunoichiIntimacy(aSceneController parentScene)
			: base(parentScene)
		{
		}

		#region プロテクトメソッド

		/// <summary>
		/// Start前に呼ばれます
		/// </summary>
		public override void Awake()
		{
			m_indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_ScrollView = m_indexer.getComponent<UIScrollView>("ScrollView");
			m_ScrollGrid = m_indexer.getComponent<UIGrid>("ScrollGrid");
			m_ScrollCollider = m_indexer.getGameObject("ScrollCollider").GetComponent<BoxCollider>();
			m_Figure = m_indexer.getComponent<UISprite>("Figure");
			m_FigureShadow = m_indexer.getComponent<UISprite>("FigureShadow");
			m_KunoichiBG = m_indexer.getComponent<UISprite>("KunoichiBG");

			m_IntimacyEffect = m_indexer.getComponent<cMbCommonUIKunoichiIntimacyEffect>("IntimacyEffect");
			m_MenuButton = m_indexer.getComponent<cMbUIControlButton>("MenuButton");
			m_BackButton = m_indexer.getComponent<cMbUIControlButton>("BackButton");
			
			m_SceneName = string.Empty;
			m_SamuraiDataList = new List<cSamuraiData>();

			ShowInit();
		}

		/// <summary>
		/// 最初のUpdate直前に呼ばれます
		/// </summary>
		public override void Start()
		{
			InitializeEnd();

			// サムネイルアトラスマネージャ作る。
			m_ThumbManager = new cThumbAtlasManager();
		}

		/// <summary>
		/// 毎フレーム呼ばれます
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}
		}
		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Common/UIKunoichiIntimacy");
			while (ab.IsLoading)
			{
				yield return ab;
			}

			// ロードしたアセットを元に生成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

			// アセットをアンロード
			ab.Unload();

			m_Dialog = new cPrefabControllerCommonUIKunoichiIntimacyDialog(ParentScene);
			// Not awaited: the dialog is built in the background and is first used only when a
			// thumbnail is pressed in execute.
			cGameManager.StartCoroutine(m_Dialog.create());
		}

		#endregion

		/// <summary>
		/// クノイチを登録する。
		/// 立ち絵を差し込んでDB取り寄せ
		/// </summary>
		/// <param name="kuno"></param>
		/// <returns></returns>
		public IEnumerator SetKunoichi(cKunoichi kuno)
		{
			m_Kunoichi = kuno;

			ArrayList coroutineList = new ArrayList();

			// The three atlas loads are pooled and stepped together by cCoroutine.Run until all
			// are done, rather than one after another.
			cCoroutine.Pool(kuno.loadAtlas(false), coroutineList);
			cCoroutine.Pool(kuno.loadMarkBlurAtlas(false), coroutineList);
			cCoroutine.Pool(kuno.loadMarkAtlas(false), coroutineList);

			// 配列にあるコルーチンを同時に実行
			while (cCoroutine.Run(coroutineList))
			{
				yield return null;
			}

			// 立ち絵の取得
			Vector2 size = kuno.getAtlasSize(m_Figure.spriteName);
			m_Figure.atlas = kuno.getAtlas();
			m_Figure.width = (int)size.x;
			m_Figure.height = (int)size.y;

			// 影の立ち絵の取得
			m_FigureShadow.atlas = m_Figure.atlas;
			m_FigureShadow.width = m_Figure.width;
			m_FigureShadow.height = m_Figure.height;

			// 立ち絵背景に各クノイチ色を反映する
			m_KunoichiBG.color = kuno.Data.Color1;

			// 立ち絵の座標取得
			var pos = m_Figure.gameObject.transform.localPosition;

			// 立ち絵座標をクノイチ毎に変更する
			int index = (int)kuno.ID - 1;
			// IDs beyond the table leave the prefab's figure position unchanged; ID 2 uses entry
			// 1, (110, -47).
			if (index < Kunoichi2DPos.Length)
			{
				pos = new Vector3(Kunoichi2DPos[index].x, Kunoichi2DPos[index].y, pos.z);
				m_Figure.gameObject.transform.localPosition = pos;
			}
		}

		/// <summary>
		/// 最初から順番になるべく早くサムネイルを生成して登録する。
		/// </summary>
		/// <returns></returns>
		public IEnumerator LoadSamuraiIcon()
		{
			// Sorted ascending so thumbnail i shows the i-th smallest unique ID.
			var uniqueIds = m_Kunoichi.GetIntimacyUniqueIds().OrderBy(x => x).ToArray();

			// サムネイル用意
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[uniqueIds.Length];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_SamuraiThumb, eLayer.UI, 0.9f));

			// データボードで割り当てたユニークIDのとおりにサムネイルにサムライデータをセットしていく
			for (int i = 0; i < uniqueIds.Length; i++)
			{
				cPrefabControllerCommonSamuraiThumb thumb = m_SamuraiThumb[i];
				int uniqueId = uniqueIds[i];

				cSamuraiData samuraiData = ParamManager.getSamuraiData((eSamurai)uniqueId);
				cSamurai viewSamurai = new cSamurai(samuraiData);
				thumb.setSamurai(viewSamurai, eSamuraiThumbType.None);

				// アタマのハートマークの設定
				thumb.setIntimacy(m_Kunoichi);

				// ★を表示しない
				thumb.SetStarDisp(false);
				m_SamuraiDataList.Add(samuraiData);
			}

			// サムネイルコントローラに Add する
			m_ThumbManager.@add(m_SamuraiThumb, m_ScrollCollider);

			// スクロールビュー関連
			for (int i = 0; i < m_SamuraiThumb.Length; i++)
			{
				// Each thumbnail is registered as a child controller and reparented under the
				// grid, and Reposition then lays them all out.
				cListPanelUtility.Initialize(m_ScrollView.gameObject, m_SamuraiThumb[i].Object);

				AddChildPrefabController(m_SamuraiThumb[i]);
				m_SamuraiThumb[i].Object.transform.parent = m_ScrollGrid.transform;
			}
			m_ScrollGrid.Reposition();
		}

		public IEnumerator execute()
		{
			if (!IsInitialize)
			{
				yield return null;
			}

			foreach (cPrefabControllerCommonSamuraiThumb thumb in m_SamuraiThumb)
			{
				if (!thumb.IsInitialize)
				{
					yield return null;
				}
			}

			m_IntimacyEffect.Initialize();

			Show();
			while (IsPlaying)
			{
				yield return null;
			}

			// サムネイルアトラスマネージャの実行
			cGameManager.StartCoroutine(m_ThumbManager.execute());

			// Checked in priority order each frame: menu button, back button, then a pending scene
			// change; only when none fires are thumbnail presses handled.
			while (true)
			{
				// ホームボタン対応
				if (m_MenuButton.State == eBtnState.Release)
				{
					GenericUI.ShowGenericMenu();
				}
				else if (m_BackButton.State == eBtnState.Release || this.BackButton)
				{
					// Back returns to the detail screen by name; the caller reads SceneName after
					// execute ends.
					m_SceneName = "CommonKunoichiDetail";
					break;
				}
				// 遷移
				else if (GenericUI.GetNextSceneName() != string.Empty)
				{
					m_SceneName = GenericUI.GetNextSceneName();  // どのシーンに飛ぶかを記憶しておくように
					cSceneControllerHomeMain.isShowKunoichiList = false;
					break;
				}
				else
				{
					for (int i = 0; i < m_SamuraiThumb.Length; i++)
					{
						cPrefabControllerCommonSamuraiThumb thumb = m_SamuraiThumb[i];
						cSamurai chara = new cSamurai(m_SamuraiDataList[i]);
						// The dialog coroutines are awaited, so the loop pauses until the dialog
						// closes before checking further thumbnails.
						if (thumb.Press)
						{
							// ダイアログを開いて実行する。
							yield return cGameManager.StartCoroutine(m_Dialog.Initialize(m_Kunoichi, chara));
							yield return cGameManager.StartCoroutine(m_Dialog.execute());
						}
					}
				}

				yield return null;
			}

			// Thumbnails are hidden along with the panel, and the atlas manager is finished only
			// after the hide animation ends.
			Hide();
			foreach (cPrefabControllerCommonSamuraiThumb thumb in m_SamuraiThumb)
			{
				thumb.Hide();
			}

			while (IsPlaying)
			{
				yield return null;
			}

			// サムネイルアトラスマネージャの終了
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}
	}
}
