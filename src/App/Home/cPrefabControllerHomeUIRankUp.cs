/*
 * Plays the screen shown when a samurai's rank goes up: the old and new rank numbers, the
 * character figure with silhouette layers, and a voice line. ExecRankUp runs Create, which loads
 * the samurai atlas and then the prefab, plays a sound effect and then runs Execute. Execute shows
 * the screen and waits for a tap or the back button before hiding it. Destroy then triggers
 * OnDestroy, which releases the samurai atlas and the silhouette atlas.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.Sound;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// プレファブのコントローラ: HOMEシーンのサムライランク上昇演出UI.
	/// </summary>
	public class cPrefabControllerHomeUIRankUp : aPrefabController
	{
		public cPrefabControllerHomeUIRankUp(aSceneController parentScene) : base(parentScene)
		{
		}

		public override void Awake()
		{
			// インデクサを取得.
			cMbUIControlIndexer Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			// 各種参照の取得.
			this.m_Before = Indexer.getComponent<UISprite>("RankBefore");
			this.m_After = Indexer.getComponent<UISprite>("RankAfter");
			this.m_FigBlur = Indexer.getComponent<UISprite>("CharaBlur");
			this.m_Fig = Indexer.getComponent<UISprite>("Chara");
			this.m_FigBlack = Indexer.getComponent<UISprite>("CharaBlack");
			this.m_FigYellow = Indexer.getComponent<UISprite>("CharaYellow");

			// 初期化中に設定.
			this.ShowInit();
		}

		private void InitObj()
		{
			UIAtlas atlas = m_Samurai.getAtlas();
			if (atlas != null)
			{
				m_Fig.atlas = atlas;
				m_FigBlack.atlas = atlas;

				// A silhouette atlas is built from the samurai's atlas for the blur and yellow
				// layers; if the atlas is null, none is created and ReleaseObj skips it.
				m_EffShdAtlas = cUIAtlas.CreateSilhouette(m_Samurai.Data.AtlasAsset);

				m_FigBlur.atlas = m_EffShdAtlas.UIAtlas;
				m_FigYellow.atlas = m_EffShdAtlas.UIAtlas;
			}

			SetNumber();
		}

		private void SetNumber()
		{
			int after = m_Samurai.SamuraiPartsLevel;
			// Example: level 5 sets the after sprite to "no_pp5" and the before sprite to "no_p4";
			// MakePixelPerfect then resizes each sprite to its native size.
			int before = after - 1;

			m_After.spriteName = "no_pp" + after;
			m_Before.spriteName = "no_p" + before;

			m_After.MakePixelPerfect();
			m_Before.MakePixelPerfect();
		}

		public override void Start()
		{
			// 初期化完了.
			this.InitializeEnd();
		}

		public override void Update()
		{
			// 初期化が完了していなければ抜ける.
			if (this.IsInitialize == false) return;

			// 再生中は抜ける.
			if (this.IsPlaying == true) return;
		}

		public IEnumerator Create(cSamurai sam)
		{
			this.m_Destroy = false;

			// 侍のアトラスファイルが読み込まれるまでは待つ.
			yield return cGameManager.StartCoroutine(sam.loadAtlas(false));


			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIRankUp", false);
			while (ab.IsLoading == true) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);

			this.m_Samurai = sam;

			// If OnDestroy ran while Create was still loading, m_Samurai was null at that point
			// and its atlas could not be released, so it is released here instead.
			if (m_Destroy == true)
			{
				ReleaseObj();
			}

			yield break;
		}

		public IEnumerator Execute()
		{
			while (!IsInitialize) yield return null;

			string cuesheet = m_Samurai.Data.CueSheetName;
			// The cue sheet must be loaded before PlayVoice, and the tail of this method releases
			// it.
			yield return cGameManager.StartCoroutine(ParentScene.SoundManager.LoadCueSheet(cuesheet, false));

			InitObj();

			Show(0);
			while (!IsShow) yield return null;

			cMbCriAtomSource voice = ParentScene.SoundManager.PlayVoice(cuesheet, "samurai_kyara_0012"); 

			if (voice != null)
			{
				// Turning off auto-destroy keeps the voice source alive while the screen waits, so
				// StopFade can still reach it afterwards.
				voice.AutoDestroy = false;
			}

			cTapChecker TapChecker = new cTapChecker();
			// Waiting first for any held touch to be released stops a touch that began before the
			// screen appeared from closing it at once.
			while (true)
			{
				TapChecker.Update();
				if (TapChecker.Touch == false)
				{
					break;
				}
				yield return null;
			}

			while (true)
			{
				TapChecker.Update();
				if (TapChecker.Tap == true || this.BackButton)
				{
					break;
				}
				yield return null;
			}
			TapChecker = null;

			if (voice != null)
			{
				voice.StopFade();
				voice.AutoDestroy = true;
				voice = null;
			}

			//============== 演出終了 ==============
			Hide(0f);

			ParentScene.SoundManager.ReleaseCueSheetImmediate(cuesheet);
		}

		public override void OnDestroy()
		{
			m_Destroy = true;
			ReleaseObj();
		}

		private void ReleaseObj()
		{
			if (m_Samurai != null)
			{
				m_Samurai.releaseAtlas();
				m_Samurai = null;
			}

			if (m_EffShdAtlas != null)
			{
				m_EffShdAtlas.Release();
				m_EffShdAtlas = null;
			}
		}

		public static IEnumerator ExecRankUp(aSceneController parent, cSamurai sam)
		{
			cPrefabControllerHomeUIRankUp rankup = new cPrefabControllerHomeUIRankUp(parent); 
			yield return cGameManager.StartCoroutine(rankup.Create(sam));
			//演出スタート
			parent.SoundManager.PlaySE("se393"); 
			yield return cGameManager.StartCoroutine (rankup.Execute ());
			parent.SoundManager.PlaySE("se003"); 
			rankup.Destroy(true);
		}

		private cSamurai m_Samurai;
		private bool m_Destroy;

		private UISprite m_Before;
		private UISprite m_After;
		private UISprite m_FigBlur;
		private UISprite m_Fig;
		private UISprite m_FigBlack;
		private UISprite m_FigYellow;
		private cUIAtlas m_EffShdAtlas;
	}
}
