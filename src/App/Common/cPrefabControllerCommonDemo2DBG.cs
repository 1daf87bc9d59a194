/*
 * Controls a background image for the same 2D scenes. Entry loads a numbered background atlas onto
 * a sprite at a given alpha. Set, Change and Wipe build on Entry to show the background at once,
 * fade it in, or slide it in. Move, Shake and Fade store start and end values and set a bit in
 * m_State, and Update advances each set bit from Time.deltaTime. Release hides the object,
 * restores the sprite's original atlas and frees the loaded one.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonDemo2DBG : aPrefabController
	{
		/// <summary>
		/// The animation flags combine in m_State as a bit mask, and State_Stay is the empty mask.
		/// </summary>
		private const int State_Stay = 0;
		private const int State_Loading = 1;
		private const int State_Move = (1 << 1);
		private const int State_Shake = (1 << 2);
		private const int State_Fade = (1 << 3);

		private int m_ID;
		private cUIAtlas m_AtlasAsset;

		private Transform m_Transform;
		/// <summary>
		/// Transform of the Image child. Shake moves it while Move moves the root, so the two
		/// effects can run together.
		/// </summary>
		private Transform m_LocalTransform;

		private UISprite m_Image;
		private UIAtlas m_BackupAtlas;

		private UIPanel m_Panel;
		/// <summary>
		/// Panel depth read in Awake; the Depth property is an offset from it.
		/// </summary>
		private int m_Depth;

		private float m_Alpha;
		private int m_State;

		private float m_MoveX0;										// 移動開始地点
		private float m_MoveX1;										// 移動終点
		private float m_MoveTime;									// 移動を行っている時間
		private float m_MoveCount;                                  // 移動経過時間

		private float m_ShakeWidth;									// 揺れの幅
		private float m_ShakeCycle;									// 揺れの周期
		private float m_ShakeTime;									// 揺れを行っている時間
		private float m_ShakeCount;                                 // 揺れ経過時間

		private float m_FadeAlpha0;									// フェード開始時のアルファ値
		private float m_FadeAlpha1;									// フェード終了時のアルファ値
		private float m_FadeTime;									// フェードを行っている時間
		private float m_FadeCount;                                  // フェード経過時間

        /* ================================================================== */
        /*! 
		 * @brief		コンストラクタ
		 */
        /* ================================================================== */

        public cPrefabControllerCommonDemo2DBG(aSceneController parentScene) : base(parentScene)
        {
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の位置を取得、設定
		 */
		/* ================================================================== */
		
		public float X
		{
			get { return m_Transform.localPosition.x; }
			set { CSTransform.SetLocalX(m_Transform, value); }
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の描画優先度を取得、設定
		 */
		/* ================================================================== */
		
		public int Depth
		{
			// With a base of 5, setting Depth to 2 makes the panel depth 7.
			get { return m_Panel.depth - m_Depth; }
			set { m_Panel.depth = m_Depth + value; }
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の移動
		 */
		/* ================================================================== */
		
		public void Move(float x, float time)
		{
			// A positive time eases from the current x; otherwise the background moves at once.
			if(time > 0.0f)
			{
				OnState(State_Move);

				m_MoveX0 = m_Transform.localPosition.x;
				m_MoveX1 = x;
				m_MoveTime = time;
				m_MoveCount = 0.0f;
			}
			else
			{
				CSTransform.SetLocalX(m_Transform, x);
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の揺れ
		 */
		/* ================================================================== */
		
		public void Shake(float wid, float cycle, float time)
		{
			// The cycle must be positive because it is inverted; it is the swing period in
			// seconds.
			if(time > 0.0f && cycle > 0.0f)
			{
				OnState(State_Shake);

				m_ShakeWidth = wid;
				m_ShakeCycle = 1.0f / cycle;
				m_ShakeTime = time;
				m_ShakeCount = 0.0f;
			}
		}
		
		/* ================================================================== */
		/*! 
		 * @brief		背景のフェイド
		 */
		/* ================================================================== */
		
		public void Fade(float alpha, float time)
		{
			// With time 0, the next Update completes the fade at once.
			OnState(State_Fade);

			m_FadeAlpha0 = m_Alpha;
			m_FadeAlpha1 = alpha;
			m_FadeTime = time;
			m_FadeCount = 0.0f;

			Show(0.0f);
		}

		/* ================================================================== */
		/*! 
		 * @brief		Awake
		 */
		/* ================================================================== */

		public override void Awake()
		{
			cMbUIControlIndexer ctrl = Object.GetComponent<cMbUIControlIndexer>();

			m_Transform = Object.transform;
			GameObject gameObjectImage = ctrl.getGameObject("Image");
			m_LocalTransform = gameObjectImage.transform;
			m_Image = gameObjectImage.GetComponent<UISprite>();
			m_Image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			// Kept so that Release can put it back.
			m_BackupAtlas = m_Image.atlas;
			m_Panel = Object.GetComponent<UIPanel>();
			m_Depth = m_Panel.depth;

			// Update does nothing until Start has called InitializeEnd.
			ShowInit();
		}

		/* ================================================================== */
		/*! 
		 * @brief		Start
		 */
		/* ================================================================== */
		
		public override void Start()
		{
			InitializeEnd();
		}

		/* ================================================================== */
		/*! 
		 * @brief		Update
		 */
		/* ================================================================== */

		public override void Update()
		{
			if(!IsInitialize)
			{
				return;
			}

			// While IsPlaying is true, no counter advances.
			if(IsPlaying)
			{
				return;
			}

			float delta = Time.deltaTime;
			if(CheckState(State_Move))
			{
				m_MoveCount += delta;
				if(m_MoveCount >= m_MoveTime)
				{
					CSTransform.SetLocalX(m_Transform, m_MoveX1);
					OffState(State_Move);
				}
				else
				{
					float t = m_MoveCount / m_MoveTime;			// 現在移動割合
					// Eased from the start x to the end x by the elapsed fraction.
					float x = (m_MoveX1 - m_MoveX0) * Utility.easeInOut(t) + m_MoveX0;
					CSTransform.SetLocalX(m_Transform, x);
				}
			}

			if(CheckState(State_Shake))
			{
				m_ShakeCount += delta;
				if(m_ShakeCount >= m_ShakeTime)
				{
					CSTransform.SetLocalX(m_LocalTransform, 0.0f);
					OffState(State_Shake);
				}
				else
				{
					// Sine swing of the Image child; it is reset to x 0 when the time is up.
					float x = m_ShakeWidth * Mathf.Sin(2.0f * Mathf.PI * m_ShakeCount * m_ShakeCycle);
					CSTransform.SetLocalX(m_LocalTransform, x);
				}
			}

			if(CheckState(State_Fade))
			{
				m_FadeCount += delta;
				if(m_FadeCount >= m_FadeTime)
				{
					m_Alpha = m_FadeAlpha1;
					m_Image.color = new Color(1.0f, 1.0f, 1.0f, m_Alpha);
					OffState(State_Fade);

					// A fade that ends at or below zero alpha hides the background.
					if(m_Alpha <= 0)
					{
						Hide();
					}
				}
				else
				{
					 float t = m_FadeCount / m_FadeTime;			// 現在フェード割合
					// Unlike the actor, which uses CalcFade, this alpha follows Utility.easeInOut
					// in both directions and is written straight into the colour.
					m_Alpha = (m_FadeAlpha1 - m_FadeAlpha0) * Utility.easeInOut(t) + m_FadeAlpha0;
					m_Image.color = new Color(1.0f, 1.0f, 1.0f, m_Alpha);
				}
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		オブジェクトの削除イベント
		 */
		/* ================================================================== */
		
		public override void OnDestroy()
		{
			Release();
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の読み込み
		 */
		/* ================================================================== */
		
		public static IEnumerator Load(int id, System.Action<cUIAtlas> callback)
		{
			// For example, id 7 gives "bg007/bg007", which is loaded from
			// "Actor2D/Demo2D/bg007/bg007".
			string name = string.Format("bg{0:000}/bg{0:000}", id);

			cResourceManager rm = cGameManager.GetInstance().ResourceManager;

			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/Demo2D/"+name, callback == null);
			// Polls once per frame until the loader finishes, then hands over the atlas and
			// releases the loader.
			while(sync.IsLoading)
			{
				yield return (0);
			}
			if(callback != null)
			{
				callback(sync.UIAtlas);
			}
			sync.Release();
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の登場
		 */
		/* ================================================================== */
		
		public IEnumerator Entry(int id, float alpha)
		{
			// Release has hidden the object and set m_AtlasAsset to null, so the load branch below
			// runs on every call.
			Release();

			m_ID = id;

			if(m_AtlasAsset == null)
			{
				OnState(State_Loading);

				yield return cGameManager.StartCoroutine(Load(id, delegate(cUIAtlas atlas) {
					m_AtlasAsset = atlas;
				}));

				OffState(State_Loading);
			}
			// Uses the atlas that the Load callback stored.
			m_Image.atlas = m_AtlasAsset.UIAtlas;

			// The alpha is applied at once and the object is shown; no fade runs here.
			m_Alpha = alpha;
			m_Image.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			Show(0.0f);
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の設定
		 */
		/* ================================================================== */
		
		public IEnumerator Set(int id)
		{
			// Shows the background fully opaque with no transition.
			yield return cGameManager.StartCoroutine(Entry(id, 1.0f));
		}

		/* ================================================================== */
		/*! 
		 * @brief		背景の変更
		 */
		/* ================================================================== */
		
		public IEnumerator Change(int id, float time)
		{
			// Enters the background transparent, then fades it to opaque over time and returns
			// when the fade is done.
			yield return cGameManager.StartCoroutine(Entry(id, 0.0f));
			Fade(1.0f, time);
			while(CheckState(State_Fade))
			{
				yield return (0);
			}
		}
		
		/* ================================================================== */
		/*! 
		 * @brief		ワイプ表示
		 */
		/* ================================================================== */
		
		public IEnumerator Wipe(int id, float time, float from, float to)
		{
			// Entry doesn't touch the position, so setting X first makes the background appear at
			// from before it moves to to.
			X = from;

			yield return cGameManager.StartCoroutine(Entry(id, 1.0f));
			Move(to, time);

			while(CheckState(State_Move))
			{
				yield return (0);
			}
		}

		/* ================================================================== */
        /*! 
		 * @brief		解放
		 */
		/* ================================================================== */
		
		public void Release()
		{
			// Hides first, so the sprite isn't visible while its atlas is swapped.
			if(IsShow)
			{
				Hide(0.0f);
			}

			if(m_Image != null)
			{
				m_Image.atlas = m_BackupAtlas;
			}

			if(m_AtlasAsset != null)
			{
				m_AtlasAsset.Release();
				m_AtlasAsset = null;
			}

			// Only the ID is reset here. The state bits clear as their animations end, and Enabled
			// needs both.
			m_ID = 0;
		}

		/* ================================================================== */
		/*! 
		 * @brief		アニメーションステートを有効にする
		 */
		/* ================================================================== */
		
		private void OnState(int state)
		{
			m_State |= state;
		}

		/* ================================================================== */
		/*! 
		 * @brief		アニメーションステートを無効にする
		 */
		/* ================================================================== */
		
		private void OffState(int state)
		{
			m_State &= ~state;
		}

		/* ================================================================== */
		/*! 
		 * @brief		アニメーションステートを調べる
		 */
		/* ================================================================== */
		
		private bool CheckState(int state)
		{
			return (m_State & state) != 0;
		}

		/* ================================================================== */
		/*! 
		 * @brief		使用できる状態か調べる
		 */
		/* ================================================================== */
		
		public bool Enabled { get { return m_ID == 0 && m_State == State_Stay; } }
	}

}
