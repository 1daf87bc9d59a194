/*
 * Shows a grade-up panel with the kunoichi's previous and new grade drawn as number sprites, and
 * reports when the player taps to dismiss it. Create loads the prefab onto the UI_Over layer and
 * creates the tap checker that Update polls, so it must finish before Update runs past its guards.
 * Initialize stores the kunoichi, rebuilds the digit sprites and clears OnTap.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiGradeUp : aPrefabController
	{
		#region フィールド

		private cKunoichi m_Kunoichi;
		private UISprite m_Before1R;
		private UISprite m_Before2L;
		private UISprite m_After1L;
		private UISprite m_After2R;
		private cTapChecker m_TapChecker;
		private bool m_OnTap;

		#endregion

		#region プロパティ

		public bool OnTap
		{
			get { return m_OnTap; }
		}

		#endregion

		public cPrefabControllerCommonUIKunoichiGradeUp(aSceneController parentScene)
			: base(parentScene)
		{
		}

		#region プロテクトメソッド
		/// <summary>
		/// Start前に呼ばれます
		/// </summary>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Before1R = indexer.getComponent<UISprite>("GradeBefore1R");
			m_Before2L = indexer.getComponent<UISprite>("GradeBefore2L");
			m_After1L = indexer.getComponent<UISprite>("GradeAfter1L");
			m_After2R = indexer.getComponent<UISprite>("GradeAfter2R");

			ShowInit();
		}

		/// <summary>
		/// 数字のスプライト
		/// </summary>
		void SetNumber()
		{
			int gradeAfter = m_Kunoichi.Grade;
			// The previous grade is taken as one below the current grade.
			int gradeBefore = gradeAfter - 1;


			// Grade 12 gives After1L "no_po1" and After2R "no_po2"; grade 7 gives After1L "no_po7"
			// and clears After2R. The before digits use the "no_p" set and the other sprite pair:
			// a before grade of 11 puts the tens in Before2L and the ones in Before1R.
			if (gradeAfter < 10)
			{
				m_After1L.spriteName = "no_po" + gradeAfter;
				m_After2R.spriteName = string.Empty;
			}
			else
			{
				m_After1L.spriteName = "no_po" + (gradeAfter / 10);
				m_After2R.spriteName = "no_po" + (gradeAfter % 10);
				m_After2R.MakePixelPerfect();
			}
			m_After1L.MakePixelPerfect();


			if (gradeBefore < 10)
			{
				m_Before1R.spriteName = "no_p" + gradeBefore;
				m_Before2L.spriteName = "";
			}
			else
			{
				m_Before2L.spriteName = "no_p" + (gradeBefore / 10);
				m_Before2L.MakePixelPerfect();
				m_Before1R.spriteName = "no_p" + (gradeBefore % 10);
			}
			
			m_Before1R.MakePixelPerfect();
		}

		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Common/UIKunoichiGradeUp");  // グレードアップ用プレハブのロード。
			while (ab.IsLoading)
			{
				yield return null;
			}

			// ロードしたアセットを元に生成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);

			// アセットをアンロード
			ab.Unload();

			m_TapChecker = new cTapChecker();
		}

		/// <summary>
		/// 各クノイチ状態の反映
		/// </summary>
		/// <param name="kuno"></param>
		public void Initialize(cKunoichi kuno)
		{
			m_Kunoichi = kuno;
			SetNumber();
			m_OnTap = false;
		}

		/// <summary>
		/// 最初のUpdate直前に呼ばれます
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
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

			m_TapChecker.Update();
			// OnTap is true for a frame when the tap checker reports a tap or the back button is
			// pressed.
			m_OnTap = m_TapChecker.Tap || BackButton;
		}

		#endregion
	}

}
