/*
 * Weapon information popup that hosts one child window, chosen by whether the weapon's data is a
 * material. Create loads this popup's prefab onto a layer, builds the child window under
 * WindowParent and registers it as a child controller. Execute shows the popup and waits for the
 * close button, the backdrop, the back button or RequestExit, and ReleaseAtlas forwards to the
 * child's atlas release. ExecWeaponInfoPopup runs this whole sequence and then destroys the popup.
 */
namespace Samurai.App.Common
{
	using System.Collections;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.Sound;

	/// <summary>
	/// アイテム情報ポップアップ UI制御クラス
	/// </summary>
	public class cPrefabControllerCommonUIItemInfoPopup : aPrefabController
	{
		// UI
		private cMbUIControlButton m_CloseBtn;
		private cMbUIControlButton m_BackFilterBtn;

		/// <summary>
		/// The child window is reparented under this object in Create.
		/// </summary>
		private GameObject m_WindowParent;

		//! 子ウィンドウを保持しておく( 削除の時に使う )
		private aPrefabController m_WindowPrefab;

		// 初期化用のアーグメント
		private aSceneController m_ParentScene;

		// アーグメント( 武器データ )
		private cWeapon m_Weapon;

		// 終了リクエスト
		private bool m_RqExit;

		// まだデストロイされていない場合、削除必要
		bool m_Destroy;


		public cPrefabControllerCommonUIItemInfoPopup(aSceneController parentScene) : base(parentScene) { }

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_CloseBtn = Indexer.getComponent<cMbUIControlButton>("CloseBtn");
			m_BackFilterBtn = Indexer.getComponent<cMbUIControlButton>("BackFilterBtn");
			m_WindowParent = Indexer.getGameObject("WindowParent");

			ShowInit();
		}

		/// <summary>
		/// 開始
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false) { return; }

			if (IsPlaying) { return; }
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create(cWeapon wep, eLayer layer)
		{
			// Root用意
			GameObject rootObject = cUtility.GetRoot(layer);
			if (rootObject == null)
			{
				// The layer root is created first so the prefab below has a parent to attach to.
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
			}

			m_Weapon = wep;

			// 自分のプレハブのロード
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;

			ab = rm.Load("UI/Common/UIItemInfoPopup", false);

			while (ab.IsLoading == true) { yield return null; }

			// 指定レイヤーのUIにぶら下げる
			rm.InstantiatePrefabUI(ab.Object, this, layer);

			// 生成前に削除が呼ばれていたら強制削除して、子ウィンドウは作らない
			if (m_Destroy)
			{
				// m_Destroy is set by OnDestroy, so a destroy that arrives while the bundle is
				// loading stops the child window from being built.
				ReleaseObject();
			}
			// 武器ウィンドウのプレハブの生成
			else if (wep.Data.IsMaterial == true)
			{
				cPrefabControllerCommonUIItemInfoPopupMaterialWeapon win = new cPrefabControllerCommonUIItemInfoPopupMaterialWeapon(ParentScene);
				yield return cGameManager.StartCoroutine(win.Create(m_Weapon, layer));

				// One extra frame passes after the child is created and before it is reparented
				// and registered.
				yield return null;
                m_WindowPrefab = win;

                m_WindowPrefab.Object.transform.parent = m_WindowParent.transform;

                AddChildPrefabController(m_WindowPrefab);
			}
			else
			{
				cPrefabControllerCommonUIItemInfoPopupWeapon win = new cPrefabControllerCommonUIItemInfoPopupWeapon(ParentScene);
				yield return cGameManager.StartCoroutine(win.Create(m_Weapon, layer));

				yield return null;
                m_WindowPrefab = win;

                m_WindowPrefab.Object.transform.parent = m_WindowParent.transform;

                AddChildPrefabController(m_WindowPrefab);
			}

			// アセットバンドルを解放
			ab.Unload(false);
		}


		/// <summary>
		/// アンロード
		/// </summary>
		private void ReleaseObject()
		{
			if( m_WindowPrefab != null )
			{
				// 削除
				m_WindowPrefab.Destroy(true);
			}
		}

		public override void OnDestroy()
		{
			ReleaseObject();
			// The flag is set after the release, so a Create still in progress sees it and skips
			// building its child.
			m_Destroy = true;
		}

		public IEnumerator Execute()
		{
			// 表示
			Show();
			SoundManager.PlaySE("se009", false, "", "");		// 外観ダイアログ

			while (IsPlaying) { yield return null; }

			// タップ待ち
			while (m_RqExit != true)
			{
				// The loop yields before checking input, so a release that happens on the frame
				// the popup opens is not read until the next frame.
				yield return null;

				if (m_CloseBtn.State == eBtnState.Release || m_BackFilterBtn.State == eBtnState.Release || BackButton)
				{
					break;
				}
			}

			// 終了
			Hide();
			SoundManager.PlaySE("se003", false, "", "");		// 決定

			while (IsPlaying) { yield return null; }

			yield break;
		}

		public void RequestExit()
		{
			m_RqExit = true;
		}

		public IEnumerator ReleaseAtlas()
		{
			// The atlas release is dispatched to the concrete child type; with no child window,
			// nothing happens.
			if (m_WindowPrefab is cPrefabControllerCommonUIItemInfoPopupMaterialWeapon)
			{
				yield return cGameManager.StartCoroutine(((cPrefabControllerCommonUIItemInfoPopupMaterialWeapon)m_WindowPrefab).ReleaseAtlas());
			}
			else if (m_WindowPrefab is cPrefabControllerCommonUIItemInfoPopupWeapon)
			{
				yield return cGameManager.StartCoroutine(((cPrefabControllerCommonUIItemInfoPopupWeapon)m_WindowPrefab).ReleaseAtlas());
			}
		}

		/// <summary>
		/// 武器情報を参照するポップアップを開き、終了するまでウェイトする
		/// </summary>
		/// <param name="wp">武器インスタンス</param>
		/// <param name="layer">生成レイヤー</param>
		public static IEnumerator ExecWeaponInfoPopup(aSceneController parent_scene, cWeapon wp, eLayer layer = eLayer.UI_Over)
		{
			// A null weapon returns at once, before any prefab is loaded.
			if (null == wp)
			{
				// 必要な情報はない
				yield break;
			}

			// 生成( 武器は未取得の可能性も考慮して生成する )
			cPrefabControllerCommonUIItemInfoPopup prefab = new cPrefabControllerCommonUIItemInfoPopup(parent_scene);	// 次へのプレハブ
			yield return cGameManager.StartCoroutine(prefab.Create(wp, layer));

			yield return null;

			// 実行して、終了後に削除( 強制削除 )
			yield return cGameManager.StartCoroutine(prefab.Execute());
			// The child window's thumbnail atlas is released after closing, then the popup is
			// force-destroyed; OnDestroy also releases the child window.
			yield return cGameManager.StartCoroutine(prefab.ReleaseAtlas());
			// A forced destroy also triggers OnDestroy, which destroys the child window.
			prefab.Destroy(true);
			prefab = null;
		}
	}
}
