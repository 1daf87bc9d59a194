/*
 * Base class for the PvP sub-screens: it holds their state, the shared header items and a fixed
 * lifecycle that subclasses fill in through virtual hooks. Execute runs ShowInit and sets
 * IsExecute, then calls Begin, Reload, the in-animation, Exec, the out-animation and Close in that
 * order, so subclasses can count on Begin running before Reload. IsExecute stays true from Begin
 * until Exec returns, and a subclass ends Exec by clearing it. SetParam and SetGenericObject must
 * be called before Execute, because Begin in the versus screen uses ApiInfo and the header
 * delegates.
 */
using System.Collections;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.PVP
{
	public class cMbPrefabControllerPvPBase : cMbPrefabController
	{
		private GameObject[] m_GenericItem;

		private System.Action<cMbPrefabControllerPVPUIPvPGeneric.TitlePattern> m_ChangeTitleAction;
		private System.Action<Color> m_SetBackGroundColorAction;
		
		// メソッド

		/// <summary>
		/// 同期処理.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			
			// The default fade is 0.35 s with no delay; an empty NextScene makes
			// UpdateOutAnimation wait for the hide animation.
			this.FadeOutTime      = 0.35f;
			this.FadeOutDelayTime = 0.0f;

			this.NextScene        = string.Empty;
			
			ShowInit();
		}
		
		/// <summary>
		/// 非同期処理.
		/// </summary>
		public virtual void Start()
		{
			InitializeEnd();
		}

		public void SetParam(cSceneControllerPVPMain.State state, cPvPGenericInfo apiInfo)
		{
			this.State   = state;
			this.ApiInfo = apiInfo;
		}

		public void SetGenericObject(
			GameObject[] genericItem,
			System.Action<cMbPrefabControllerPVPUIPvPGeneric.TitlePattern> changeTitleAction,
			System.Action<Color> setBackGroundColorAction)
		{
			// ChangeTitle, SetBackGroundColor and SetGenericActive all go through these
			// references, so they work only after this call.
			m_GenericItem = genericItem;
			m_ChangeTitleAction = changeTitleAction;
			m_SetBackGroundColorAction = setBackGroundColorAction;
		}
		
		public void SetBackState(cSceneControllerPVPMain.State state)
		{
			this.BackState = state;
		}

		public void SetBackGroundColor(Color color)
		{
			m_SetBackGroundColorAction(color);
		}

		/// <summary>
		/// 非同期処理.
		/// </summary>
		public virtual IEnumerator Load(cAssetBundle ab, aSceneController sc)
		{
			yield break;
		}
		
		protected virtual IEnumerator Reload()
		{
			yield break;
		}
		
		protected virtual IEnumerator UpdateInAnimation()
		{
			// Waits until the in-animation has stopped playing.
			while (IsPlaying == true) { 
				yield return null;	
			}
		}
		
		protected virtual void Begin()
		{}
		
		protected virtual IEnumerator UpdateOutAnimation()
		{
			// The hide animation is awaited only when NextScene is empty; when the screen is
			// leaving for another scene, this coroutine returns right away.
			Hide(0f);
			if (string.IsNullOrEmpty(NextScene) == true) {
				while (IsPlaying == true) {
					yield return null;
				}
			}
		}
		
		protected virtual IEnumerator Close()
		{
			yield break;
		}
		
		protected virtual IEnumerator Exec()
		{
			// In the default loop, Back sends the screen to BackState and ends Exec.
			while (IsExecute) {

				if (BackButton) {
					NextState = BackState;
					IsExecute = false;
				}

				yield return null;
			}
		}

		public string NextScene
		{
			get;
			protected set;
		}

		public cSceneControllerPVPMain.State State
		{
			get;
			private set;
		}
		
		public cSceneControllerPVPMain.State NextState
		{
			get;
			protected set;
		}
		
		public cSceneControllerPVPMain.State BackState
		{
			get;
			private set;
		}

		protected bool IsExecute
		{
			get;
			set;
		}
		
		protected cPvPGenericInfo ApiInfo
		{
			get;
			private set;
		}
		
		public float FadeOutTime { get; protected set; }
		public float FadeOutDelayTime { get; protected set; }

		public IEnumerator Execute()
		{
			this.ShowInit();
			
			// If initialization has not finished yet, a single frame is yielded before continuing.
			if (!IsInitialize) { yield return null; }

			IsExecute = true;

			Begin();
			
			SetSafeActive(true);
			yield return this.StartCoroutine(Reload());
			
			Show(0f);
			yield return this.StartCoroutine(UpdateInAnimation());
			
			yield return this.StartCoroutine(Exec());
			// IsExecute is cleared before the out-animation, so input handlers ignore taps made
			// during it.
			IsExecute = false;
			
			yield return this.StartCoroutine(UpdateOutAnimation());

			// Close runs on cGameManager rather than on this object.
			yield return cGameManager.StartCoroutine(Close());
		}
		
		public virtual void OnBack() {}
		
		public virtual void OnMenu() {}

		// 汎用オブジェクトを表示.汎用画面で何を表示させるかはここで制御する.
		protected void SetGenericActive(GenericItem item, bool enable)
		{
			// m_GenericItem is indexed by the enum ordinal, so its order must match GenericItem,
			// from Menu at 0 to FullTouch at 6. The Bp item is toggled through its in/out
			// animation, and only when its shown state differs from the request; the other items
			// are simply set active or inactive.
			if (item == GenericItem.Bp)
			{
				aMbUIInOutAnimation inOutAnimationObject = m_GenericItem[(int)item].GetComponentInChildren<aMbUIInOutAnimation>();
				
				// BPは表示をtransform.IsActiveで制御せず、表示アニメーションのインスタンスの状態から制御する.
				if (enable && ! inOutAnimationObject.IsShow)
				{
					inOutAnimationObject.Show(0);
				}
				else if (! enable && inOutAnimationObject.IsShow)
				{
					inOutAnimationObject.Hide(0);	
				}
			}
			else
			{
				CSTransform.SetSafeActive(m_GenericItem[(int)item], enable);
			}
		}

		protected void ChangeTitle(
			cMbPrefabControllerPVPUIPvPGeneric.TitlePattern pattern)
		{
			m_ChangeTitleAction(pattern);
		}
		
		protected IEnumerator GenericMenu()
		{
			GenericUI.ShowGenericMenu();
			// While the generic menu is open, the chosen scene name is polled every frame; a
			// non-empty name ends Exec and stays in NextScene.
			while(GenericUI.IsGenericMenuShow) {
				NextScene = GenericUI.GetNextSceneName();
				if (!string.IsNullOrEmpty(this.NextScene)) {
					this.IsExecute = false;
					break;
				}

				yield return null;
			}
		}

		protected enum GenericItem
		{
			/// <summary>汎用メニュー.</summary>
			Menu,
			
			/// <summary>戻る.</summary>
			Back,
			
			/// <summary>BP.</summary>
			Bp,
			
			/// <summary>タイトル.</summary>
			Title,
			
			/// <summary>通常のキャラのbg.</summary>
			NormalBackGround,
			
			/// <summary>サムライ選択時のキャラのbg.</summary>
			SelectSamuraiBackGround,

			/// <summary>全面タッチParent.</summary>
			FullTouch,
		}
	}
}
