/*
 * Plays the grade-up cut-in after a samurai has been upgraded. It shows the old and new grade
 * counts as digit sprites, a character figure with silhouette layers, and a voice line, then shows
 * a dialog for each skill gained. ExecGradeUp creates the controller, runs Create, then Execute,
 * then destroys it. Create loads the samurai atlas and instantiates the prefab. Execute waits for
 * initialization, loads sounds, builds the view, and then waits for the animation, any skill
 * dialogs and a fresh tap. Atlases taken in Create and InitObj are freed by ReleaseObj, which is
 * reached either from OnDestroy or from Create itself if destruction came during loading.
 */
#define USE_DEBUG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.Sound;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIGradeUp:aPrefabController
	{
		// 表示のため
		private cSamurai m_Samurai;
		/// <summary>
		/// Execute only reads this to compare skills with m_Samurai; ReleaseObj never releases its
		/// atlas.
		/// </summary>
		private cSamurai m_Samurai_old;
		// 生成待ち時に強制削除される場合のため
		private bool m_Destroy;

		// 前の★
		private UISprite m_Before1R;
		/// <summary>
		/// The old count uses Before1R for the ones digit and Before2L for the tens digit.
		/// </summary>
		private UISprite m_Before2L;
		// 後の★
		private UISprite m_After1L;
		/// <summary>
		/// The new count uses After1L for single digits or the tens digit, and After2R only for the
		/// ones digit of two-digit values.
		/// </summary>
		private UISprite m_After2R;
		// キャラ
		private UISprite m_FigBlur;
		private UISprite m_Fig;
		private UISprite m_FigBlack;
		private UISprite m_FigYellow;

		//Effect:「コロン」の取得
		private cUIAtlas m_EffShdAtlas;

		/// <summary>
		/// PlayTween drives this in/out tween component, which is fetched in Awake.
		/// </summary>
		private Samurai.UI.cMbUIInOutAnimationTween m_AnimTween;
		
		public cPrefabControllerHomeUIGradeUp(aSceneController parentScene):base(parentScene)
		{
		}
		
		public override void Awake()
		{
			// Awake runs when the prefab is instantiated in Create, before m_Samurai is assigned,
			// so it only binds sprites here.
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			m_Before1R = indexer.getComponent<UISprite>("GradeBefore1R");
			m_Before2L = indexer.getComponent<UISprite>("GradeBefore2L");
			m_After1L = indexer.getComponent<UISprite>("GradeAfter1L");
			m_After2R = indexer.getComponent<UISprite>("GradeAfter2R");
			m_FigBlur = indexer.getComponent<UISprite>("CharaBlur");
			m_Fig = indexer.getComponent<UISprite>("Chara");
			m_FigBlack = indexer.getComponent<UISprite>("CharaBlack");
			m_FigYellow = indexer.getComponent<UISprite>("CharaYellow");
			
			m_AnimTween = Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();

			ShowInit();


		}

		#region Init

		// ビュー側初期化
		private void InitObj()
		{
			// If getAtlas returns null, the figure sprites keep their prefab atlases, no
			// silhouette atlas is created, and the numbers are still set.
			UIAtlas targetAtlas = m_Samurai.getAtlas ();
			
			if (targetAtlas != null) {
				m_Fig.atlas = targetAtlas;
				m_FigBlack.atlas = targetAtlas;
				
				//衣装画像の「コロン」を取得
				m_EffShdAtlas = cUIAtlas.CreateSilhouette (m_Samurai.Data.AtlasAsset);
				
				// The blur and yellow layers share one silhouette atlas. It is held in
				// m_EffShdAtlas so that ReleaseObj can free it.
				m_FigBlur.atlas = m_EffShdAtlas.UIAtlas;
				m_FigYellow.atlas = m_EffShdAtlas.UIAtlas;
			}

			SetNumber ();
		}

		// 数値をセットする
		private void SetNumber()
		{
			// 今の値
			int compCounNow = m_Samurai.EquipCompCount;
			// The previous count is taken to be one less than the current count. For example, a
			// current count of 10 gives 9, so the before side shows a single digit while the after
			// side shows two.
			int compCountBefore = compCounNow - 1;
	
			// 10以上かで表示場所変更
			if(compCounNow < 10)
			{
				// 10以下ならここだけ
				m_After1L.spriteName = "no_po" + compCounNow;

				// An empty name blanks the unused tens slot when the value is a single digit.
				m_After2R.spriteName = "";
			}
			else
			{
				// 10以上ならここも
				m_After1L.spriteName = "no_po" + (compCounNow / 10);
				
				// For 12, the tens digit is 12 / 10 = 1 in After1L and the ones digit is 12 % 10 =
				// 2 in After2R. The "no_po" prefix is used for new values and "no_p" for old
				// values.
				m_After2R.spriteName = "no_po" + (compCounNow % 10);
				m_After2R.MakePixelPerfect();
			}
			// 両方やるのでここでメイクピクセルパーフェクト
			m_After1L.MakePixelPerfect();


			// 以下前の値
			if(compCountBefore < 10)
			{

				m_Before1R.spriteName = "no_p" + compCountBefore;

				m_Before2L.spriteName = "";
			}
			else
			{

				// For a previous count of 11, Before2L shows 1 and Before1R shows 1.
				m_Before2L.spriteName = "no_p" + (compCountBefore / 10);
				m_Before2L.MakePixelPerfect();
				m_Before1R.spriteName = "no_p" + (compCountBefore % 10);
			}
			// ここも上と同じに
			m_Before1R.MakePixelPerfect();
		}

		#endregion



		public override void Start()
		{
			// InitializeEnd sets IsInitialize, which is the flag Execute polls before it starts.
			InitializeEnd();
		}

		// 更新
		public override void Update()
		{
			if (!IsInitialize) {
				return;
			}

			if (!IsPlaying) {

			}
		}

		public IEnumerator Create(cSamurai sam, cSamurai sam_old)
		{
			// OnDestroy can set this flag during the yields below, so it is cleared first and
			// checked again after loading.
			m_Destroy = false;

			yield return cGameManager.StartCoroutine(sam.loadAtlas());

			cResourceManager resourceManager = this.ParentScene.ResourceManager;
			cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIGradeUp");
			
			while(assetBundle.IsLoading)
			{
				yield return null;
			}

			resourceManager.InstantiatePrefabUI(assetBundle.Object,this,eLayer.UI_Over);
			// Unload(false) keeps the instantiated prefab while it drops the bundle.
			assetBundle.Unload(false);

			// データ
			m_Samurai = sam;
			m_Samurai_old = sam_old;

			// ストップがかかっていたらそのまま消す
			if(m_Destroy)
			{
				// If the controller was destroyed while loading, this frees the atlas loaded
				// above, because OnDestroy ran before m_Samurai was set.
				ReleaseObj();
			}
		}

		// 表示をさせる
		public IEnumerator Execute()
		{
			while(!IsInitialize)
			{
				yield return null;
			}

			cSoundManager.GetInstance().PlaySE("Home", "se390");

			// 演出途中で止まられると嫌ぁぁぁなので音はシート単位
			string cuesheet = m_Samurai.Data.CueSheetName;
			// The whole cue sheet is loaded before the voice plays, and it is released only at the
			// end.
			yield return cGameManager.StartCoroutine(ParentScene.SoundManager.LoadCueSheet(cuesheet));

			// オブジェクト生やす
			InitObj();

			// カットイン用の先行ボイス
			cMbCriAtomSource voice = ParentScene.SoundManager.PlayVoice(cuesheet, "samurai_battle_0017");
			if(voice != null)
			{
				// Turning off AutoDestroy keeps the voice handle valid until it is faded out after
				// Hide.
				voice.AutoDestroy = false;
			}

			Show();

			#region 演出待ち

			// 演出待ち
			while(IsPlaying)
			{
				yield return null;
			}

			// スキルを覚えたら
			if (m_Samurai.getLeaderSkill() != m_Samurai_old.getLeaderSkill()) {
				eLeaderSkill skill = m_Samurai.getLeaderSkill();
				cLeaderSkillData skillData = GameManager.ParamManager.getLeaderSkillData(skill);
				string leaderskill_name = skillData.Name;
				string message = "";
				if (m_Samurai_old.getLeaderSkill() == eLeaderSkill.NoneSkill) {
					message = String.Format(Text.Get("GrowthLearnLeaderSkill"), leaderskill_name);
				} else {
					message = String.Format(Text.Get("GrowthChangeLeaderSkill"), leaderskill_name);
				}

				SoundManager.PlaySE("se389");
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), message);

				while(GenericUI.IsShowDialog) yield return null;
			}
		
			// Only skill slot 1 is checked, and a dialog is shown only when that slot goes from
			// none to a skill.
			if (m_Samurai.getSamuraiSkill(1) != eSamuraiSkill.NoneSkill && m_Samurai_old.getSamuraiSkill(1) == eSamuraiSkill.NoneSkill) {
				eSamuraiSkill skill = m_Samurai.getSamuraiSkill(1);
				cSamuraiSkillData skillData = GameManager.ParamManager.getSamuraiSkillData(skill);
				string leaderskill_name = skillData.Name;

				SoundManager.PlaySE("se389");
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), String.Format(Text.Get("GrowthLearnSamuraiSkill"), leaderskill_name));
				
				while(GenericUI.IsShowDialog) yield return null;
			}

			// 離されるまで反応無し
			cTapChecker u_checker = new cTapChecker();
			// This waits until any touch still held from earlier is released, so that touch cannot
			// dismiss the screen.
			while(true)
			{
				u_checker.Update();
				
				if(!u_checker.Touch)
				{
					break;
				}
				
				yield return null;
			}
			// その間ウェイト
			while(true)
			{
				// Then a new tap or the back button closes the screen.
				u_checker.Update();
				
				if(u_checker.Tap || BackButton)
				{
					break;
				}
				
				yield return null;
			}
			u_checker = null;

			#endregion
			
			Hide();
			
			// 待機
			while (IsPlaying)
			{
				yield return null;
			}

			// The voice is faded, then handed back to automatic cleanup.
			if(voice != null)
			{
				voice.StopFade();
				voice.AutoDestroy = true;
				voice = null;
			}
			ParentScene.SoundManager.ReleaseCueSheetImmediate(cuesheet);
		}

		// 削除
		public override void OnDestroy()
		{
			m_Destroy = true;
			ReleaseObj();
		}

		private void ReleaseObj()
		{
			// The null checks let OnDestroy and Create both call this without freeing anything
			// twice.
			if(m_Samurai != null)
			{
				m_Samurai.releaseAtlas();
				m_Samurai = null;
			}
			if(m_EffShdAtlas != null)
			{
				m_EffShdAtlas.Release();
				m_EffShdAtlas = null;
			}
		}




		static public IEnumerator ExecGradeUp(aSceneController parent, cSamurai sam, cSamurai sam_old)
		{
			cPrefabControllerHomeUIGradeUp gradeup = new cPrefabControllerHomeUIGradeUp(parent);
			yield return cGameManager.StartCoroutine(gradeup.Create(sam, sam_old));

			// 表示待機
			yield return cGameManager.StartCoroutine(gradeup.Execute());
			
			// Destroy runs only after Execute finishes, and that triggers OnDestroy and
			// ReleaseObj.
			gradeup.Destroy(true);
			
			
		}
		
		/// <summary>
		/// イン、アウトのTweenアニメーション再生
		/// </summary>
		public void PlayTween(bool isIn)
		{
			// isIn selects one tween group, and any other value selects the other.
			if (isIn) {
				m_AnimTween.Play(100, null, false, true);
			} else {
				m_AnimTween.Play(101, null, false, true);
			}
		}

	}
	
}
