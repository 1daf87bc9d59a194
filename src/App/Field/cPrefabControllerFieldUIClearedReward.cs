/*
 * Plays the popup that announces a cleared-quest reward item and waits for the player to dismiss
 * it. The static Got coroutine builds the item thumbnail and loads its atlas. It then loads and
 * instantiates the UIClearedReward prefab and calls Set to parent the thumbnail and write the
 * message. Finally it shows both, waits for the show animation and then for a button release,
 * hides the popup and destroys it. Awake caches the child objects that Set relies on, so Set must
 * run only after the prefab reports initialized. OnDestroy releases the thumbnail atlas that Got
 * loaded.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドUI:クリアリワード取得演出.
	/// </summary>
	public class cPrefabControllerFieldUIClearedReward : aPrefabController
	{
		/// <summary>
		/// Thumbnail owned by this popup, kept so its atlas can be released in OnDestroy.
		/// </summary>
		private cPrefabControllerCommonItemThumb m_Thumb = null;
		private UnityEngine.GameObject m_Attach = null;
		private UILabel m_Message = null;
		private cMbUIControlButton m_Button = null;
		private bool m_Press = false;

		public cPrefabControllerFieldUIClearedReward(aSceneController parentScene)
		: base(parentScene)
		{
		}

		/// <summary>
		///クリアリワード取得演出.
		/// </summary>
		public static IEnumerator Got(aSceneController parentScene, cItem item)
		{
			// サムネイル生成.
			cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(parentScene);
			yield return cGameManager.StartCoroutine(thumb.create(eLayer.UI, 1f));
			// setItem is deferred until the thumbnail has finished its own initialization.
			while (!thumb.IsInitialize)
			{
				yield return null;
			}

			thumb.setItem(item, eItemThumbType.None);
			thumb.setButtonMode(eBtnInputMode.NoInput);

			yield return cGameManager.StartCoroutine(thumb.loadAtlas()); // アトラスをロードします.

			// プレハブの生成
			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Field/UIClearedReward", false);
			// Polls once per frame until the asset bundle has finished loading.
			while (ab.IsLoading)
			{
				yield return null;
			}
			cPrefabControllerFieldUIClearedReward prefab = new cPrefabControllerFieldUIClearedReward(parentScene);
			rm.InstantiatePrefabUI(ab.Object, prefab, eLayer.UI, "");
			ab.Unload(false);
			// Set uses m_Attach and m_Message from Awake, so it waits for the prefab to report
			// initialized.
			while (!prefab.IsInitialize)
			{
				yield return null;
			}

			prefab.Set(thumb);

			// 初期化処理が終わったので演出開始.
			yield return null;

			// SE
			parentScene.SoundManager.PlaySE("se323", false);

			// 表示.
			thumb.Show(0.0f);
			prefab.Show(0.0f);
			// Only the popup's animation is awaited; the thumbnail is shown at the same moment.
			while (prefab.IsPlaying)
			{
				yield return null;
			}

			// タッチ待ち.
			while (!prefab.Press)
			{
				yield return null;
			}

			// 消えます
			prefab.Hide(0.0f);
			while (prefab.IsPlaying)
			{
				yield return null;
			}

			// 破棄する.
			prefab.Destroy();
		}

		/// <summary>
		/// ボタン押下フラグ.
		/// </summary>
		public bool Press { get { return m_Press; } }

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Set(cPrefabControllerCommonItemThumb thumb)
		{
			m_Thumb = thumb;

			// サムネイルを張り付けます.
			m_Thumb.Object.transform.parent = m_Attach.transform;
			m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
			m_Thumb.Object.transform.localScale = UnityEngine.Vector3.one;

			// メッセージを決定.
			cItem item = thumb.Item;
			int count = item.Count;
			// Items in a unique category always read as one; for example, a unique item with Count
			// 3 is shown with 1.
			if (cItem.checkUnique(item.Category) == true)
			{
				count = 1;
			}
			// The localized format receives the item name as {0} and the count as {1}.
			m_Message.text = string.Format(Text.Get("FieldCleardReward"), item.Name, count);
		}

		/// @name cPrefabController
		/// @{
		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Message = indexer.getGameObject("Message").GetComponent<UILabel>();
			m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
			m_Attach = indexer.getGameObject("Attach");

			ShowInit();
		}
		public override void Start()
		{
			// 初期化処理完了.
			InitializeEnd();
		}
		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			if (IsPlaying == true)
			{
				return;
			}

			// Recomputed every frame, so it is true only while the button state is Release.
			m_Press = m_Button.State == eBtnState.Release;
		}
		public override void OnDestroy()
		{
			// サムネイル解放.
			if (m_Thumb != null) cGameManager.StartCoroutine(m_Thumb.releaseAtlas());
		}
		/// @}
	}
}
