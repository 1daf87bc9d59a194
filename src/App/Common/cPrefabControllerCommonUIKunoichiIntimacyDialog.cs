/*
 * Popup showing one samurai's intimacy with a kunoichi: a thumbnail, the name, the current and
 * maximum level, and a gauge for progress within the current level. create builds the thumbnail
 * before loading and instantiating the dialog prefab, because Awake parents that thumbnail under
 * the IconParent object. Initialize fills the labels and gauge for a kunoichi and samurai pair.
 * execute shows the dialog, waits for a background tap or the back button, and hides it with sound
 * effects.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiIntimacyDialog : aPrefabController
	{
		private cMbUIControlIndexer m_indexer;
		private GameObject m_IconParent;		// サムネイルを入れてください
		private UILabel m_Name;
		private UILabel m_Level;
		private UILabel m_LevelMax;
		private cMbUIParallelogramSprite m_Gauge;

		private cMbUIControlButton m_BGButton;

		private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;

		public cPrefabControllerCommonUIKunoichiIntimacyDialog(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		public override void Awake()
		{
			m_indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_IconParent = m_indexer.getGameObject("IconParent");
			m_Name = m_indexer.getComponent<UILabel>("Name");
			m_Level = m_indexer.getComponent<UILabel>("Level");
			m_LevelMax = m_indexer.getComponent<UILabel>("LevelMax");
			m_Gauge = m_indexer.getComponent<cMbUIParallelogramSprite>("Gauge");
			m_BGButton = m_indexer.getComponent<cMbUIControlButton>("BGButton");

			// Relies on create having built m_SamuraiThumb before instantiating this prefab.
			m_SamuraiThumb.setRootObject(m_IconParent);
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
		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_SamuraiThumb.create(eLayer.UI_Over));

			cAssetBundle ab = rm.Load("UI/Common/UIKunoichiIntimacyDialog");
			while (ab.IsLoading)
			{
				yield return ab;
			}

			// ロードしたアセットを元に生成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);

			// アセットをアンロード
			ab.Unload();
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
			
			// サムネイルの描画をONにしておく。
			m_SamuraiThumb.Show();

			ShowInit();
			Show();
			SoundManager.PlaySE("se009");

			while (IsPlaying)
			{
				yield return null;
			}

			while (true)
			{
				if (m_BGButton.State == eBtnState.Release || this.BackButton)
				{
					break;
				}

				yield return null;
			}

			Hide();

			SoundManager.PlaySE("se003");

			while (IsPlaying)
			{
				yield return null;
			}
		}

		public IEnumerator Initialize(cKunoichi kuno, cSamurai samurai)
		{
			// 前の状態にあるサムライを開放しておく
			if (m_SamuraiThumb != null)
			{
				// The previous samurai's atlas is released before the new samurai is set, so
				// repeated openings do not keep old atlases loaded.
				yield return cGameManager.StartCoroutine(m_SamuraiThumb.releaseAtlas());
			}

			int intimate = kuno.GetIntimacy(samurai.UniqueId);
			cIntimateData data = ParamManager.getIntimateDataFromNum((uint)intimate);

			// 親密度の高いサムライを選択した形で渡してください
			m_SamuraiThumb.setSamurai(samurai, eSamuraiThumbType.Simple);
			// NoInput keeps the thumbnail from reacting to taps inside the dialog.
			m_SamuraiThumb.setButtonMode(eBtnInputMode.NoInput);

			// このサムライの★を表示しないように
			m_SamuraiThumb.SetStarDisp(false);

			// 名前・現在のレベル・最大レベルのラベル設定
			m_Name.text = samurai.Name;
			m_Level.text = string.Format(Text.Get("KunoichiIntimacyLevel"), data.Level.ToString());
			m_LevelMax.text = string.Format(Text.Get("KunoichiIntimacyLevelMax"), ParamManager.KunoichiIntimacyLevelMax);

			// データベースから立ち絵アトラスをつくる
			yield return cGameManager.StartCoroutine(m_SamuraiThumb.loadAtlas());
			
			// ゲージの設定
			// "親密度無"の際にゲージを消す設定
			bool hasValue = (intimate > 0);
			// Intimacy 0 hides the gauge entirely.
			m_Gauge.gameObject.SetActive(hasValue);
			if (hasValue)
			{
				// The gauge shows progress within the current level's range, counted inclusively.
				// With min 100, max 199 and intimacy 150 it is (150-100)/(199-100+1) = 50/100 =
				// 0.5, and even at 199 it reads 0.99.
				int currentGaugePos = intimate - data.IntimateValueMin;
				int maxGaugePos = (data.IntimateValueMax - data.IntimateValueMin) + 1;
				m_Gauge.power = (float)currentGaugePos / (float)maxGaugePos; // 現在の親密度とレベル内の幅の比をゲージに入れる。
			}
		}
	}
}
