/*
 * Level-up popup for intimacy showing the kunoichi's artwork, the level before and after, the
 * effect text for the new level and the samurai's thumbnail. Load builds the thumbnail and parents
 * it under the IconParent object found in Awake, so the prefab must already be instantiated.
 * Initialize fills the content and loads the thumbnail's atlas, and execute shows the dialog,
 * waits for a background tap or the back button, and hides it.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog : aPrefabController
	{
		// クノイチ大画像（12:クノイチ番号)
		private readonly string m_KunoichiSpriteName = "friendshipup_kunoichi_00";

		private UISprite m_KunoichiSprite;
		private GameObject m_IconParent;		// サムネイルを入れてください
		private UILabel m_LevelBefore;
		private UILabel m_LevelAfter;

		private UILabel m_IntimacyEffect;

		private cMbUIControlButton m_BGButton;

		private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;

		public cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_KunoichiSprite = indexer.getComponent<UISprite>("Kunoichi");
			m_IconParent = indexer.getGameObject("IconParent");
			m_LevelBefore = indexer.getComponent<UILabel>("LevelBefore");
			m_LevelAfter = indexer.getComponent<UILabel>("LevelAfter");
			m_IntimacyEffect = indexer.getComponent<UILabel>("IntimacyEffect");
			m_BGButton = indexer.getComponent<cMbUIControlButton>("BGButton");
			
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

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
		public IEnumerator Load()
		{
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_SamuraiThumb.create(eLayer.UI_Over));

			m_SamuraiThumb.setRootObject(m_IconParent);
			// NoInput keeps the thumbnail inert, so the dialog closes only through its background
			// button or back.
			m_SamuraiThumb.setButtonMode(eBtnInputMode.NoInput);
		}

		/// <summary>
		/// ダイアログを表示し、閉じられるまで待つ
		/// </summary>
		public IEnumerator execute()
		{
			if (!IsInitialize)
			{
				yield return null;
			}
			
			ShowInit();
			m_SamuraiThumb.Show();
			Show();

			while (IsPlaying)
			{
				yield return null;
			}

			while (true)
			{
				// Checked only after the show animation ends, so a tap during that animation does
				// not close the dialog.
				if (m_BGButton.State == eBtnState.Release || this.BackButton)
				{
					break;
				}

				yield return null;
			}

			Hide();

			while (IsPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Frees the previous samurai's atlas, then sets both level labels, the effect text keyed
		/// by "KunoichiIntimacyEffect" plus the new level (level 3 reads
		/// "KunoichiIntimacyEffect3"), the artwork named by the prefix plus the kunoichi ID (ID 2
		/// gives "friendshipup_kunoichi_002"), and the samurai thumbnail.
		/// </summary>
		public IEnumerator Initialize(int levelBefore, int levelAfter, cKunoichi kunoichi, cSamurai samurai)
		{
			// 前の状態にあるサムライを開放しておく
			if (m_SamuraiThumb != null)
			{
				yield return cGameManager.StartCoroutine(m_SamuraiThumb.releaseAtlas());
			}


			// 親密度レベル反映
			m_LevelBefore.text = levelBefore.ToString();
			m_LevelAfter.text = levelAfter.ToString();

			// 親密度効果の説明
			m_IntimacyEffect.text = Text.Get("KunoichiIntimacyEffect" + levelAfter);

			// クノイチ画像反映
			m_KunoichiSprite.spriteName = m_KunoichiSpriteName + (int)kunoichi.ID;

			// 親密度の高いサムライを選択した形で渡してください
			m_SamuraiThumb.setSamurai(samurai, eSamuraiThumbType.Simple);

			// このサムライの★を表示しないように
			m_SamuraiThumb.SetStarDisp(false);

			// データベースから立ち絵アトラスをつくる
			yield return cGameManager.StartCoroutine(m_SamuraiThumb.loadAtlas());
		}
	}
}
