/*
 * Drives one 2D character portrait in a scripted scene. It loads the character's sprite atlas,
 * shows it on a sprite inside a clipped panel, and animates position, jump, shake, scale, alpha,
 * shading and an emotion icon. Calls such as Move, Fade or Shade only record start and end values
 * and set a bit in m_State. Update then advances every set bit each frame from Time.deltaTime and
 * clears the bit when its time is up. Entry runs as a coroutine and ends by starting a fade-in;
 * Remove fades out and calls Release, which frees the atlas. Awake must run before Init, Entry or
 * any animation, because it resolves every transform and widget by child name.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonDemo2DActor : aPrefabController
	{
		/// <summary>
		/// The animation flags combine in m_State as a bit mask. State_Stay is the empty mask and
		/// every other value is a distinct bit, so several animations can run at once.
		/// </summary>
		private const int State_Stay = 0;
		private const int State_Loading = 1;
		private const int State_Move = (1 << 1);
		private const int State_Shake = (1 << 2);
		private const int State_Shade = (1 << 3);
		private const int State_Fade = (1 << 4);
		private const int State_Jump = (1 << 5);
		private const int State_Scale = (1 << 6);
        private const int State_TalkShade = (1 << 7);
        private const int State_Emotion = (1 << 8);
        private const int State_Remove = (1 << 9);

        /// <summary>
        /// Number of emotion icon slots. PlayEmotion maps an eDemo2DEmotion value v to slot v - 1,
        /// so emotions 1 to 9 fill the array.
        /// </summary>
        private const int EmotionMax = 9;
        private const float FadeTime = 0.5f;
		private const float TalkShadeTime = 0.25f;
		/// <summary>
		/// TalkShade multiplies the colour by one of these values; dark 0.7 with a shade of 1.0
		/// gives RGB 0.7.
		/// </summary>
		private const float TalkShadeDark = 0.7f;
		private const float TalkShadeLight = 1.0f;

		/// <summary>
		/// Jump uses this both to set the launch speed and as the per-second loss of that speed.
		/// </summary>
		private const float Gravity = 20.0f;

		private const string SpriteName = "demo2D";

		private int m_State;

		private  eDemo2DCharacter m_Character;
		private int m_ID;
		private eDemo2DFace m_Face;

		public eDemo2DCharacter Character { get { return m_Character; } }
		public int ID { get { return m_ID; } }

		public int State { get { return m_State; } }

		private cSamurai m_Samurai;
		private cKunoichi m_Kunoichi;
		private cUIAtlas m_AtlasAsset;

		private UISprite m_Image;
		private GameObject[] m_Emotion;

		private UIPlayTween m_EmotionPlay;
		private UITweener m_EmotionTweener;

		/// <summary>
		/// Atlas the sprite had in Awake. Release puts it back, so the sprite stops pointing at the
		/// character atlas that is being freed.
		/// </summary>
		private UIAtlas m_BackupAtlas;

		private UIPanel m_ActorPanel;
		/// <summary>
		/// Panel depth read in Awake; the Depth property is an offset from it.
		/// </summary>
		private int m_Depth;

		private Transform m_Transform;
		private Transform m_ActorTransform;
		private Transform m_ModifyTransform;

		private float m_MoveX0;										// 移動開始地点
		private float m_MoveX1;										// 移動終点
		private float m_MoveTime;									// 移動を行っている時間
		private float m_MoveCount;                                  // 移動経過時間
		private float m_JumpSpeed;									// ジャンプ速度

		private float m_ShakeWidth;									// 揺れの幅
		private float m_ShakeCycle;									// 揺れの周期
		private float m_ShakeTime;									// 揺れを行っている時間
		private float m_ShakeCount;                                 // 揺れ経過時間

		private float m_FadeAlpha0;									// フェード開始時のアルファ値
		private float m_FadeAlpha1;									// フェード終了時のアルファ値
		private float m_FadeTime;									// フェードを行っている時間
		private float m_FadeCount;                                  // フェード経過時間

		private float m_ShadeAlpha0;								// シェード開始時のアルファ値
		private float m_ShadeAlpha1;								// シェード終了時のアルファ値
		private float m_ShadeTime;									// シェードを行っている時間
		private float m_ShadeCount;                                 // シェード経過時間
		
		private float m_TalkShade0;									// トーク用シェード開始時のアルファ値
		private float m_TalkShade1;									// トーク用シェード終了時のアルファ値
		private float m_TalkShadeCount;                             // トーク用シェード経過時間
		
		private float m_ScaleX0;                                    // サイズ変更開始地点
		private float m_ScaleX1;                                    // サイズ変更終点
		private float m_ScaleTime;                                  // サイズ変更を行っている時間
		private float m_ScaleCount;                                 // サイズ変更経過時間

		/// <summary>
		/// Update builds the sprite colour only from these three values: RGB is m_Shade *
		/// m_TalkShade and alpha is m_Alpha.
		/// </summary>
		private float m_Shade;										// 現在のシェード率
		private float m_TalkShade;									// 現在のトーク用シェード率
		private float m_Alpha;										// 現在の透明度

        private float m_EmotionTime;                                // エモーションの再生時間

        /* ================================================================== */
        /*! 
		 * @brief		コンストラクタ
		 */
        /* ================================================================== */

        public cPrefabControllerCommonDemo2DActor(aSceneController parentScene) : base(parentScene)
        {
			m_State = State_Stay;
			// Starts at full brightness and fully transparent, so nothing shows until a fade
			// raises the alpha.
			m_Shade = m_TalkShade = 1.0f;
			m_Alpha = 0.0f;
			m_Emotion = new GameObject[EmotionMax];	// ヘッダから参照してないので、コンストラクタでnewしなくてはならない
		}

        /* ================================================================== */
        /*! 
		 * @brief		初期化
		 */
        /* ================================================================== */

        public void Init()
		{
			// Resets all three transforms. It reads fields that Awake assigns, so it must not run
			// before Awake.
			m_Transform.localPosition = Vector3.zero;
			m_ActorTransform.localPosition = Vector3.zero;
			m_ActorTransform.localScale = Vector3.one;
			m_ModifyTransform.localPosition = Vector3.zero;
			m_ModifyTransform.localScale = Vector3.one;

			for(int i = 0; i < EmotionMax; i++)
			{
				CSTransform.SetSafeActive(m_Emotion[i], false);
			}
			m_EmotionPlay.enabled = false;
		}

		/* ================================================================== */
		/*! 
		 * @brief		ベースとなるキャラクターの取得
		 */
		/* ================================================================== */
		
		static public string getBaseCharaName(eDemo2DCharacter ch, int id)
		{
			// Path of the Normal-face atlas. For example, Mob with id 5 gives
			// "Actor2D/Demo2D/mob005/mob005".
			return getDir(ch) + getFilename(id, ch, eDemo2DFace.Normal);
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの読み込み
		 */
		/* ================================================================== */
		
		static public IEnumerator Load(string name, System.Action<cUIAtlas> callback)
		{
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;

			// Starts the async atlas load; the second argument is true only when no callback is
			// given.
			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(name, callback == null);
			// Polls once per frame until the loader finishes.
			while(sync.IsLoading)
			{
			    yield return (0);
			}
			if(callback != null)
			{
				// Entry treats a null atlas here as a failed load and tries its fallbacks.
				callback(sync.UIAtlas);
			}
			// The loader is released only after the callback has received its atlas.
			sync.Release();
        }

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの登場
		 */
		/* ================================================================== */
		
		public IEnumerator Entry(eDemo2DCharacter ch, int id, eDemo2DFace face, cPrefabControllerCommonDemo2DActor src = null)
		{
			// Frees the atlas of any previous character and clears the ID and state flags before
			// the actor is reused.
			Release();

			if(IsShow)
			{
				Hide(0.0f);
			}
			Init();

			// Copies another actor's transforms, depth and running animations, so they carry on
			// under the new character.
			if(src != null)
			{
				CopyState(src);
			}
			// While the atlas loads, the Loading bit keeps Animate true and CheckStay false.
			OnState(State_Loading);

			m_Character = ch;
			m_ID = id;
			m_Face = face;

			// These run after CopyState, so the copied shade, talk shade and alpha are replaced,
			// and the fade at the end starts from transparent.
			m_Shade = m_TalkShade = 1.0f;
			m_Alpha = 0.0f;

			m_Image.spriteName = SpriteName;
			m_Image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			// Only the local copy is reduced, for example 10023 becomes 23. getFilename applies
			// the same modulo to m_ID, and the reduced value feeds the Kunoichi and Samurai data
			// lookups below.
			id %= 10000;

			string name = getDir(ch) + getFilename(m_ID, m_Character, m_Face);

			// The delegate stores the result in m_AtlasAsset, which Release left null, so the
			// field stays null if nothing loaded.
			yield return cGameManager.StartCoroutine(Load(name, delegate(cUIAtlas atlas)
			{
				m_AtlasAsset = atlas;
			}));

			if(m_AtlasAsset != null)
			{
				m_Image.atlas = m_AtlasAsset.UIAtlas;

				// The sprite and the panel's clip region are both sized to the "demo2D" sprite in
				// the loaded atlas.
				Vector2 size = m_AtlasAsset.GetSize(SpriteName);
				m_Image.width = (int)size.x;
				m_Image.height = (int)size.y;

				m_ActorPanel.baseClipRegion = new Vector4(0.0f, 0.0f, size.x, size.y);
			}
			else if(ch == eDemo2DCharacter.Kunoichi && face == eDemo2DFace.Normal)
			{
				// Fallback when no face atlas loaded. For a Normal-face Kunoichi, the atlas owned
				// by the character data object is loaded instead, and the object is kept in
				// m_Kunoichi so Release can free it.
				cKunoichiData data = GameManager.ParamManager.getKunoichiData((eKunoichi)id);
				cKunoichi chr = new cKunoichi(data);

				yield return cGameManager.StartCoroutine(chr.loadAtlas(false));

				m_Kunoichi = chr;
				m_Image.atlas = chr.getAtlas();

				Vector2 size = m_Kunoichi.getAtlasSize(SpriteName);
				m_Image.width = (int)size.x;
				m_Image.height = (int)size.y;

				m_ActorPanel.baseClipRegion = new Vector4(0.0f, 0.0f, size.x, size.y);
			}
			else if(ch == eDemo2DCharacter.Samurai && face == eDemo2DFace.Normal)
			{
				// The same fallback for a Normal-face Samurai, kept in m_Samurai.
				cSamuraiData data = GameManager.ParamManager.getSamuraiData((eSamurai)id);
				cSamurai chr = new cSamurai(data, 0);

				yield return cGameManager.StartCoroutine(chr.loadAtlas(false));

				m_Samurai = chr;
				m_Image.atlas = chr.getAtlas();

				Vector2 size = m_Samurai.getAtlasSize(SpriteName);
				m_Image.width = (int)size.x;
				m_Image.height = (int)size.y;

				m_ActorPanel.baseClipRegion = new Vector4(0.0f, 0.0f, size.x, size.y);
			}

			if(m_Character == eDemo2DCharacter.Test)
			{
				Debug.LogWarning("TEST DATA:"+name);
			}

			// If no branch above produced an atlas, the sprite keeps the atlas that Release
			// restored.
			OffState(State_Loading);

			// Starts a 0.5 second fade from transparent to opaque, which Update completes.
			Fade(1.0f, FadeTime);
		}

		/* ================================================================== */
		/*! 
		 * @brief		ディレクトリの取得
		 */
		/* ================================================================== */
		
		private static string getDir(eDemo2DCharacter ch)
		{
			// Only the Test character reads from the test directory.
			return (ch != eDemo2DCharacter.Test) ? "Actor2D/Demo2D/" : "Actor2D/Test/";
		}

		/* ================================================================== */
		/*! 
		 * @brief		ファイル名の取得
		 */
		/* ================================================================== */
		
		static private string getFilename(int id, eDemo2DCharacter character, eDemo2DFace face)
		{
			string filename;

			// Reduces ids to four digits, so 10023 and 23 name the same file.
			id %= 10000;

			if (character == eDemo2DCharacter.Mob)
			{
				if (face == eDemo2DFace.Normal)
				{
					// Mob id 12 with the Normal face gives "mob012/mob012". Other faces append the
					// face's integer value, for example "mob012/mob012_2" for a value of 2.
					filename = string.Format("mob{0:000}/mob{0:000}", id);
				}
				else
				{
					filename = string.Format("mob{0:000}/mob{0:000}_{1:0}", id, (int)face);
				}
			}
			else if (character == eDemo2DCharacter.Kunoichi)
			{
				if (face == eDemo2DFace.Normal)
				{
					// Kunoichi paths put an underscore before the three-digit id, so id 7 gives
					// "kunoichi007/kunoichi_007".
					filename = string.Format("kunoichi{0:000}/kunoichi_{0:000}", id, (int)face);
				}
				else
				{
					filename = string.Format("kunoichi{0:000}/kunoichi_{0:000}_{1:0}", id, (int)face);
				}
			}
			else if (character == eDemo2DCharacter.Samurai)
			{
				if (face == eDemo2DFace.Normal)
				{
					// Samurai ids use four digits, so id 23 gives "samurai0023/samurai_0023".
					filename = string.Format("samurai{0:0000}/samurai_{0:0000}", id, (int)face);
				}
				else
				{
					filename = string.Format("samurai{0:0000}/samurai_{0:0000}_{1:0}", id, (int)face);
				}
			}
			else
			{
				// Any other character, Test included, uses the demo2dtest naming, for example
				// "demo2dtest003/demo2dtest003".
				string filenameBase = string.Format("demo2dtest{0:000}", id);
				if (face == eDemo2DFace.Normal)
				{
					filename = filenameBase + "/" + filenameBase;
				}
				else
				{
					filename = filenameBase + "/" + filenameBase + string.Format("_{0:0}", (int)face);
				}
			}

			return filename;
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの削除
		 */
		/* ================================================================== */
		
		public IEnumerator Remove()
		{
			// The Remove bit makes CheckMatch reject this actor while it fades out, and it keeps
			// Animate true.
			OnState(State_Remove);

			// Lets a running fade, such as the fade-in from Entry, finish first, so the fade-out
			// starts from its final alpha.
			while(CheckState(State_Fade))
			{
				yield return (0);
			}
			// An actor already at zero alpha skips the fade-out.
			if(m_Alpha > 0)
			{
				Fade(0.0f, FadeTime);

				while(CheckState(State_Fade))
				{
					yield return (0);
				}
			}

			// Release zeroes m_State and the ID, which frees the actor for a new Entry.
			Release();
			Hide(0.0f);

			OffState(State_Remove);

			if(m_State > 0)
			{
				Debug.Log("m_State:"+m_State);
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		解放
		 */
		/* ================================================================== */
		
		public void Release()
		{
			// Blanks the sprite and restores the Awake atlas before the character atlas is freed.
			if(m_Image != null)
			{
				m_Image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				m_Image.atlas = m_BackupAtlas;
			}
			// Entry sets at most one of these three owners: the loaded atlas asset or one of the
			// fallback character objects. They are checked in this order.
			if(m_AtlasAsset != null)
			{
				m_AtlasAsset.Release();
				m_AtlasAsset = null;
			}
			else if(m_Samurai != null)
			{
				m_Samurai.releaseAtlas();
				m_Samurai = null;
			}
			else if(m_Kunoichi != null)
			{
				m_Kunoichi.releaseAtlas();
				m_Kunoichi = null;
			}

			// A zero ID together with no flags is what Enabled reports as free.
			m_ID = 0;
			m_State = State_Stay;
        }

		/* ================================================================== */
		/*! 
		 * @brief		非表示にする
		 */
		/* ================================================================== */
		
		public override void Hide(float delay = 0.0f)
		{
			base.Hide(delay);
			// Hiding also switches off every emotion icon and clears the Emotion bit.
			EraseEmotion();
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの位置を取得、設定
		 */
		/* ================================================================== */
		
		public float X
		{
			get { return m_Transform.localPosition.x; }
			set { CSTransform.SetLocalX(m_Transform, value); }
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの描画優先度を取得、設定
		 */
		/* ================================================================== */
		
		public int Depth
		{
			// Depth is relative to the panel's base depth: with a base of 10, setting 3 makes the
			// panel 13 and reading it returns 3.
			get { return m_ActorPanel.depth - m_Depth; }
			set { m_ActorPanel.depth = m_Depth + value; }
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの移動
		 */
		/* ================================================================== */
		
		public void Move(float x, float time)
		{
			// A positive time animates from the current x with easing; zero or a negative time
			// jumps at once.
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
		 * @brief		キャラクターのジャンプ
		 */
		/* ================================================================== */
		
		public void Jump(float time)
		{
			if(time > 0)
			{
				OnState(State_Jump);

				// The launch speed is in units per frame. For time 0.5 it starts at 5, Update adds
				// it to y every frame and lowers it by 20 × deltaTime, and the jump ends when y
				// drops to 0.
				m_JumpSpeed = (Gravity * 0.5f) * time;
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの揺れ
		 */
		/* ================================================================== */
		
		public void Shake(float wid, float cycle, float time)
		{
			// A positive cycle is required because it is inverted below. The cycle is a period in
			// seconds, so 0.2 gives five swings per second.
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
		 * @brief		キャラクターのフェイド
		 */
		/* ================================================================== */
		
		public void Fade(float alpha, float time)
		{
			// There is no time check here. With time 0, the next Update completes the fade at
			// once. Show makes the object visible so a fade-in can be seen.
			OnState(State_Fade);

			m_FadeAlpha0 = m_Alpha;
			m_FadeAlpha1 = alpha;
			m_FadeTime = time;
			m_FadeCount = 0.0f;

			Show(0.0f);
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターのシェード処理
		 */
		/* ================================================================== */
		
		public void Shade(float value, float time)
		{
			// Like Fade, time 0 completes at the next Update; the current m_Shade is the starting
			// point.
			OnState(State_Shade);

			m_ShadeAlpha0 = m_Shade;
			m_ShadeAlpha1 = value;
			m_ShadeTime = time;
			m_ShadeCount = 0.0f;
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの暗くするか
		 */
		/* ================================================================== */
		
		public void TalkShade(bool flag)
		{
			if(flag)
			{
				// Starts from the current talk shade, so toggling halfway through continues
				// smoothly over the fixed 0.25 seconds.
				m_TalkShade0 = m_TalkShade;
				m_TalkShade1 = TalkShadeDark;
			}
			else
			{
				m_TalkShade0 = m_TalkShade;
				m_TalkShade1 = TalkShadeLight;
			}
			m_TalkShadeCount = 0.0f;
			OnState(State_TalkShade);
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターのスケール
		 */
		/* ================================================================== */
		
		public void Scale(float scale, float time)
		{
			if(time > 0)
			{
				OnState(State_Scale);

				// Only the x scale is read; the result is applied uniformly to all three axes.
				m_ScaleX0 = m_ActorTransform.localScale.x;
				m_ScaleX1 = scale;
				m_ScaleTime = time;
				m_ScaleCount = 0.0f;
			}
			else
			{
				m_ActorTransform.localScale = new Vector3(scale, scale, scale);
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		オブジェクトの削除イベント
		 */
		/* ================================================================== */
		
		public override void OnDestroy()
		{
			// Frees the loaded atlas when the object is destroyed.
			Release();
		}

		/* ================================================================== */
		/*! 
		 * @brief		設置状態か調べる
		 */
		/* ================================================================== */
		
		public bool CheckStay()
		{
			// Unlike Animate, any set bit counts here, including TalkShade.
			return m_State == State_Stay;
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターとIDが一致し、且つ削除中でないか調べる
		 */
		/* ================================================================== */
		
		public bool CheckMatch(eDemo2DCharacter ch, int id)
		{
			// An actor that is being removed no longer matches, so the same character can be
			// entered again at once.
			return m_Character == ch && m_ID == id && !CheckState(State_Remove);
		}

		/* ================================================================== */
		/*! 
		 * @brief		使用できる状態か調べる
		 */
		/* ================================================================== */
		
		public bool Enabled { get { return m_ID == 0 && m_State == State_Stay; } }

		/* ================================================================== */
		/*! 
		 * @brief		Awake
		 */
		/* ================================================================== */

		public override void Awake()
		{
			// Every part is looked up by child name through the indexer, so the prefab must
			// contain these names.
			cMbUIControlIndexer ctrl = Object.GetComponent<cMbUIControlIndexer>();

			m_Transform = Object.transform;
			m_ActorTransform = ctrl.getGameObject("Actor").transform;
			m_ModifyTransform = ctrl.getGameObject("Modify").transform;
			m_Image = ctrl.getGameObject("Image").GetComponent<UISprite>();
			m_Image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			// Remembered so that Release can restore it.
			m_BackupAtlas = m_Image.atlas;

			for(int i = 0; i < EmotionMax; i++)
			{
				// The slots are children named "No001" to "No009".
				m_Emotion[i] = ctrl.getGameObject("No00" + (i+1));
			}

			GameObject emotion = ctrl.getGameObject("Emotion");
			m_EmotionPlay = emotion.GetComponent<UIPlayTween>();
			m_EmotionPlay.enabled = false;

			m_EmotionTweener = emotion.GetComponent<UITweener>();
			m_EmotionTweener.enabled = false;

			m_ActorPanel = ctrl.getGameObject("Actor").GetComponent<UIPanel>();
			m_Depth = m_ActorPanel.depth;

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

			// While IsPlaying is true nothing advances and no counter grows, so animations resume
			// where they stopped.
			if(IsPlaying)
			{
				return;
			}

			// Set by the fade and shade steps, so the colour is written only when one of them ran
			// this frame.
			bool change = false;
			float delta = Time.deltaTime;

			if(CheckState(State_Move))
			{
				m_MoveCount += delta;
				if(m_MoveCount >= m_MoveTime)
				{
					CSTransform.SetLocalX (m_Transform, m_MoveX1);
					OffState(State_Move);
				}
				else
				{
					float t = m_MoveCount / m_MoveTime;			// 現在移動割合
					// Eased interpolation: moving from 0 to 100 over 1 second gives 0 + 100 ×
					// easeInOut(t) at t seconds.
					float x = (m_MoveX1 - m_MoveX0) * Utility.easeInOut(t) + m_MoveX0;
					CSTransform.SetLocalX(m_Transform, x);
				}
			}

			if(CheckState(State_Jump))
			{
				// The speed is added per frame without deltaTime, and is then reduced by Gravity ×
				// deltaTime.
				float y = m_Transform.localPosition.y + m_JumpSpeed;
				if(y <= 0)
				{
					y = 0;
					OffState(State_Jump);
				}
				CSTransform.SetLocalY (m_Transform, y);
				m_JumpSpeed -= Gravity * Time.deltaTime;
			}

			if(CheckState(State_Shake))
			{
				m_ShakeCount += delta;
				if(m_ShakeCount >= m_ShakeTime)
				{
					// Shake moves the Actor transform and Move moves the root, so the two effects
					// stack; shake always ends at x 0.
					CSTransform.SetLocalX(m_ActorTransform, 0.0f);
					OffState(State_Shake);
				}
				else
				{
					// Sine swing of the given width. For example, width 10 and a 0.2 second cycle
					// peak at 10 after 0.05 seconds.
					float x = m_ShakeWidth * Mathf.Sin (2.0f * Mathf.PI * m_ShakeCount * m_ShakeCycle);
					CSTransform.SetLocalX(m_ActorTransform, x);
				}
			}

			if(CheckState(State_Scale))
			{
				m_ScaleCount += delta;
				if(m_ScaleCount >= m_ScaleTime)
				{
					m_ActorTransform.localScale = new Vector3(m_ScaleX1, m_ScaleX1, m_ScaleX1);
					OffState(State_Scale);
				}
				else
				{
					float t = m_ScaleCount / m_ScaleTime;			// 現在移動割合
					float x = (m_ScaleX1 - m_ScaleX0) * Utility.easeInOut(t) + m_ScaleX0;
					m_ActorTransform.localScale = new Vector3(x, x, x);
				}
			}

			if(CheckState(State_Fade))
			{
				m_FadeCount += delta;
				if(m_FadeCount >= m_FadeTime)
				{
					m_Alpha = m_FadeAlpha1;
					OffState(State_Fade);

					// A fade that ends at or below zero alpha hides the object, which also clears
					// the emotion.
					if(m_Alpha <= 0)
					{
						Hide();
					}
				}
				else
				{
					float t = m_FadeCount / m_FadeTime;			// 現在フェード割合
					m_Alpha = CalcFade(m_FadeAlpha0, m_FadeAlpha1, t);
				}
				change = true;
			}

			if(CheckState(State_Shade))
			{
				m_ShadeCount += delta;
				if(m_ShadeCount >= m_ShadeTime)
				{
					m_Shade = m_ShadeAlpha1;
					OffState(State_Shade);
				}
				else
				{
					float t = m_ShadeCount / m_ShadeTime;			// 現在シェード割合
					m_Shade = CalcFade(m_ShadeAlpha0, m_ShadeAlpha1, t);
				}
				change = true;
			}

			if(CheckState(State_TalkShade))
			{
				m_TalkShadeCount += delta;
				if(m_TalkShadeCount >= TalkShadeTime)
				{
					m_TalkShade = m_TalkShade1;
					OffState(State_TalkShade);
				}
				else
				{
					float t = m_TalkShadeCount / TalkShadeTime;		// 現在シェード割合
					m_TalkShade = CalcFade(m_TalkShade0, m_TalkShade1, t);
				}
				change = true;
			}

			// When the timer runs out, only the bit is cleared; the icon stays active until
			// EraseEmotion runs from Hide, Init or the next PlayEmotion.
			if(CheckState(State_Emotion))
			{
				m_EmotionTime -= delta;
				if(m_EmotionTime <= 0)
				{
					OffState(State_Emotion);
				}
			}

			if(change)
			{
				// For example, shade 1.0 and a talk shade of 0.7 at alpha 1 give an RGBA colour of
				// (0.7, 0.7, 0.7, 1).
				float value = m_Shade * m_TalkShade;
				m_Image.color = new Color(value, value, value, m_Alpha);
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		割合より移動中の値を取得する
		 */
		/* ================================================================== */
		
		private float CalcFade(float from, float to, float t)
		{
			// 加速
			if(to > from)
			{
				// Rising values ease in with t³ and falling values ease out with 1 - (1 - t)³.
				// Halfway from 0 to 1 gives 0.125, and halfway from 1 to 0 also gives 0.125.
				t = t * t * t;
			}
			// 減速
			else
			{
				t = 1.0f - t;
				t = 1.0f - t * t * t;
			}

			return (to - from) * t + from;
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
			// Clears only the given bits, so OffState(State_Fade) leaves a running Move alone.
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
		 * @brief		アニメーション中か調べる
		 */
		/* ================================================================== */
		
		public bool Animate
		{
			get
			{
				// The TalkShade bit is masked out, so dimming a non-speaker doesn't count as
				// animating, while Loading, Remove and Emotion do.
				int state = m_State & ~State_TalkShade;
				return (state != State_Stay);
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		エモーションの再生
		 */
		/* ================================================================== */
		
		public void PlayEmotion(eDemo2DEmotion eid, float x, float y)
		{
			if (eid == eDemo2DEmotion.None)
			{
				return;
			}

			EraseEmotion();

			// None is 0 and returns early, so emotion values start at slot 0.
			int id = (int)eid - 1;

			CSTransform.SetSafeActive(m_Emotion [id], true);
			m_EmotionPlay.enabled = true;
			// UIPlayTween is enabled only around the Play call, and the emotion object's local
			// position is set to (x, y).
			m_EmotionPlay.Play(true);
			m_EmotionPlay.gameObject.transform.localPosition = new Vector3(x, y, 0.0f);
			m_EmotionPlay.enabled = false;
			// The emotion bit lasts as long as the tweener's duration.
			m_EmotionTime = m_EmotionTweener.duration;

			OnState(State_Emotion);
		}

		/* ================================================================== */
		/*! 
		 * @brief		エモーション消去
		 */
		/* ================================================================== */
		
		private void EraseEmotion()
		{
			for(int i = 0; i < EmotionMax; i++)
			{
				CSTransform.SetSafeActive(m_Emotion[i], false);
			}
			OffState(State_Emotion);
			m_EmotionTime = 0.0f;
		}

		/* ================================================================== */
		/*! 
		 * @brief		表示位置とスケールの調整
		 */
		/* ================================================================== */
		
		public void Adjust(float x, float y, float scale)
		{
			// The offset is a fraction of the sprite size: x 0.5 on a sprite 400 wide moves it
			// 200.
			m_ModifyTransform.localPosition = new Vector3(m_Image.width*x, m_Image.height*y, 0.0f);
			m_ModifyTransform.localScale = new Vector3(scale, scale, 1.0f);
		}

		/* ================================================================== */
		/*! 
		 * @brief		キャラクターの状態をコピーする
		 */
		/* ================================================================== */
		
		public void CopyState(cPrefabControllerCommonDemo2DActor src)
		{
			// Copies the flags and every animation counter, so each running animation continues
			// from the same point at the next Update. Character, ID, emotion and atlas are not
			// copied.
			m_State = src.m_State;							// 状態

			m_MoveX0 = src.m_MoveX0;						// 横移動開始地点
			m_MoveX1 = src.m_MoveX1;						// 横移動終点
			m_MoveTime = src.m_MoveTime;					// 移動を行っている時間
			m_MoveCount = src.m_MoveCount;					// 移動経過時間

			m_ScaleX0 = src.m_ScaleX0;						// スケーリング開始地点
			m_ScaleX1 = src.m_ScaleX1;						// スケーリング終点
			m_ScaleTime = src.m_ScaleTime;					// スケーリングを行っている時間
			m_ScaleCount = src.m_ScaleCount;				// スケーリング経過時間

			m_JumpSpeed = src.m_JumpSpeed;					// ジャンプ速度

			m_ShakeWidth = src.m_ShakeWidth;				// 横揺れの幅
			m_ShakeCycle = src.m_ShakeCycle;				// 横揺れの周期
			m_ShakeTime = src.m_ShakeTime;					// 横揺れを行っている時間
			m_ShakeCount = src.m_ShakeCount;				// 横揺れ経過時間

			m_FadeAlpha0 = src.m_FadeAlpha0;				// フェード開始アルファ
			m_FadeAlpha1 = src.m_FadeAlpha1;				// フェード終了アルファ
			m_FadeTime = src.m_FadeTime;					// フェードを行っている時間
			m_FadeCount = src.m_FadeCount;					// フェード経過時間

			m_ShadeAlpha0 = src.m_ShadeAlpha0;				// シェード開始アルファ
			m_ShadeAlpha1 = src.m_ShadeAlpha1;				// シェード終了アルファ
			m_ShadeTime = src.m_ShadeTime;					// シェードを行っている時間
			m_ShadeCount = src.m_ShadeCount;				// シェード経過時間
			m_Shade = src.m_Shade;							// シェードが適用されているアルファ

			m_TalkShade0 = src.m_TalkShade0;				// トークシェード開始アルファ
			m_TalkShade1 = src.m_TalkShade1;				// トークシェード終了アルファ
			m_TalkShadeCount = src.m_TalkShadeCount;		// トークシェード経過時間
			m_TalkShade = src.m_TalkShade;					// トークシェードが適用されているアルファ

			m_Alpha = src.m_Alpha;							// 現在の透明度

			m_Transform.localPosition = src.m_Transform.localPosition;
			m_ActorTransform.localPosition = src.m_ActorTransform.localPosition;
			m_ActorTransform.localScale = src.m_ActorTransform.localScale;
			m_ModifyTransform.localPosition = src.m_ModifyTransform.localPosition;
			m_ModifyTransform.localScale = src.m_ModifyTransform.localScale;
			// Goes through the Depth properties, so the offset above each actor's own base depth
			// is copied rather than the raw panel depth.
			Depth = src.Depth;
		}

	}

}
