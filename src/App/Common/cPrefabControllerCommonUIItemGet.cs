/*
 * Shows a dialog for a single obtained item. create loads and instantiates the dialog prefab and
 * builds a thumbnail child. SetItem parents that thumbnail under the icon base and assigns the
 * item, then execute loads the thumbnail atlas, plays the show animation and waits for a tap. The
 * m_IsNext flag is shared by execute and the input paths: the button's OnNext and the back-button
 * check in Update both set it.
 */
namespace Samurai.App.Common
{
	using System.Collections;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.Sound;

	public class cPrefabControllerCommonUIItemGet : aPrefabController
	{
		// UI
		cMbUIControlIndexer m_Indexer;
		UILabel m_ItemName;
		UISprite m_IconBase;

		cPrefabControllerCommonItemThumb m_Thumb;

		// 次へ
		bool m_IsNext;

		// 表示するアイテム
		cItem m_Item;

		public cPrefabControllerCommonUIItemGet(aSceneController parentScene) : base(parentScene) { }

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_ItemName = m_Indexer.getComponent<UILabel>("ItemNameText");
			m_IconBase = m_Indexer.getComponent<UISprite>("IconBase");

			UIButton OnNext = m_Indexer.getComponent<UIButton>("OnNextButton");
			// The button's click is wired to OnNext, which only raises the flag that execute
			// polls.
			OnNext.onClick.Add(new EventDelegate(this.OnNext));

			ShowInit();
		}

		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize == false) { return; }

			if (IsPlaying) { return; }

			// The back button counts as a tap once the controller is initialized and no show or
			// hide animation is playing.
			if (BackButton)
			{
				m_IsNext = true;
			}
		}

		public IEnumerator create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;

			// このプレハブセットアップの読み込み
			cAssetBundle ab = rm.Load( "UI/Common/UIItemGet" );
			// The bundle is polled once per frame until it has loaded.
			while( ab.IsLoading == true )	{ yield return null; }

			// セットアップから、自分をインスタンス化
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.Generic );
			// 自分の読み込みは完了したので、abはもう解放
			ab.Unload();

			// 子(アイテムサムネ)のセットアップ
			m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
			// The thumbnail lives on the UI layer, not on Generic like the dialog itself; SetItem
			// later reparents it under the icon base.
			yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI ) );
		}

		public void	SetItem(cItem item)
		{
			m_Item = item;

			// サムネ設定
			CSTransform.SetParent( m_Thumb.Object, m_IconBase.gameObject );
			// Local position and scale are reset after reparenting so the thumbnail sits exactly
			// on the icon base.
			m_Thumb.Object.transform.localPosition = Vector3.zero;
			m_Thumb.Object.transform.localScale = Vector3.one;
			m_Thumb.enableButton(false, false);
			m_Thumb.setItem(item, eItemThumbType.None);
			// The thumbnail stays hidden until InitDialog has loaded its atlas and calls Show on
			// it.
			m_Thumb.SetSafeActive( false );
		}

		public IEnumerator execute()
		{
			yield return cGameManager.StartCoroutine(InitDialog(m_Item));

			// 表示開始
			cSoundManager.GetInstance().PlaySE("se021", false, "", "");
			Show();

			while (IsPlaying) { yield return null; }


			// タップの検出
			m_IsNext = false;
			// The flag is cleared only after the show animation ends, so taps made during the
			// animation do not close the dialog.
			while (m_IsNext == false) { yield return null; }

			// 終了開始
			Hide();
			while (IsPlaying) { yield return null; }

			yield break;
		}

		public void	OnNext()
        {
            m_IsNext = true;
	    }

	    private IEnumerator	InitDialog(cItem item)
		{
			// 名前設定
			m_ItemName.text = item.Name;

			// サムネを生成    
			if (m_Thumb != null)
            {
				// Any atlas the thumbnail already holds is released before the new one is loaded,
				// and the icon base is cleared so it shows nothing of its own.
				yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
			}
			m_IconBase.atlas = null;
			m_IconBase.spriteName = string.Empty;

			// アイテムにサムネは破棄情報を持たないため、生成後にサムネ取得してから破棄する
			m_Thumb.setItem(item, eItemThumbType.None);
			// The item is assigned again before the atlas load, because loadAtlas works from the
			// thumbnail's current item.
			yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());

			// サムネを表示
			m_Thumb.Show();
		}
	}
}
