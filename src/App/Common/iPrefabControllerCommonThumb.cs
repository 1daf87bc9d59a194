/*
 * Base controller for a thumbnail that tracks its atlas lifecycle in a bitmask of state flags.
 * Collider enter and exit events, and the requestLoad and requestRelease calls, only set request
 * flags. Subclasses supply loadAtlas, releaseAtlas and the display hooks. An optional
 * cThumbAtlasManager caps how many load requests are issued. Assigning Atlas sets or clears the
 * Exist flag, and OnDestroy uses the Exist and Lock flags to decide whether a release still has to
 * run.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

/*=====================================================================*/
/*    アイテム、サムライの共通サムネイルコントロールインターフェイス  */
/*=====================================================================*/
namespace Samurai.App.Common
{
	public class iPrefabControllerCommonThumb : aPrefabController {
		public const int	State_Load				= (1 <<  0);
		public const int	State_Release			= (1 <<  1);
		public const int	State_Exist				= (1 <<  2);
		public const int	State_Lock				= (1 <<  3);
		public const int	State_RequestLoad		= (1 <<  4);
		public const int	State_RequestRelease	= (1 <<  5);
		public const int	State_RequestForceRelease=(1 <<  6);

		// 上のフラグの別名 (checkState/onState/offState に渡す)
		public static class eState {
			/// <summary>
			/// Aliases share bits. LoadRequest and PauseState are both State_RequestLoad, and
			/// ReleaseRequest and ReleaseWaitState are both State_RequestRelease, so setting one
			/// also sets the other.
			/// </summary>
			public const int	LoadRequest			= State_RequestLoad;
			public const int	ReleaseRequest		= State_RequestRelease;
			public const int	ExtraRelease		= State_RequestForceRelease;
			public const int	LoadAtlasState		= State_Lock;
			public const int	LoadedState			= State_Load;
			public const int	PauseState			= State_RequestLoad;
			public const int	ReleaseWaitState	= State_RequestRelease;
		}
		public static class eTState {
			/// <summary>
			/// thumb_ini, eState.LoadAtlasState and eAtlasFlag.LOADING all name State_Lock.
			/// </summary>
			public const int	thumb_ini			= State_Lock;
			public const int	thumb_init_done		= State_Load;
			public const int	thumb_ini_req		= State_RequestRelease;
			public const int	thumb_load_req		= State_RequestLoad;
		}
		public static class eAtlasFlag {
			public const int	LOADING				= State_Lock;
			public const int	UNLOAD				= State_Release;
		}

		protected bool				m_Unknown;
		private cMbUIViewColliderEvent	m_ViewEvent;
		private bool					m_Enabled = true;
		/// <summary>
		/// Bitmask of the State_ constants. Flags combine, so checkState(a | b) is true when either
		/// flag is set.
		/// </summary>
		private int						m_State;

		private UIAtlas					m_Atlas;

		public iPrefabControllerCommonThumb(aSceneController parentScene) : base(parentScene) {
		}

		public cThumbAtlasManager ThumbManager { get; set; }

		public UIAtlas Atlas {
			get { return m_Atlas; }
			set {
				m_Atlas = value;
				if(m_Atlas != null) onState(State_Exist);
				else				offState(State_Exist);
			}
		}
		public void onState(int flag) { m_State |= flag; }
		public void offState(int flag) { m_State &= ~flag; }
		public bool checkState(int flag) { return ((m_State & flag) != 0); }
		/// <summary>
		/// True when any flag is set. Every defined flag is a positive low bit, so this is the same
		/// as m_State != 0.
		/// </summary>
		public bool checkState() { return (m_State > 0); }

		public bool isEnabled { get { return m_Enabled;} }
		public virtual void enableButton(bool flag, bool fade = true) {
			m_Enabled = flag;
			if(fade) {
				// Only the fade path changes the color: disabled dims to gray and enabled restores
				// white.
				setFigureColor(flag ? Color.white : Color.gray);
			}
		}

		public virtual void setButtonMode(eBtnInputMode mode) {}
		public virtual void setFigureColor(Color color) { }
		public virtual void showFigure() {}
		public virtual void hideFigure() {}

		/*
		 *		イベント系
		 */
		public override void Awake() {
			// The GameObject must carry a cMbUIViewColliderEvent. Entering and leaving its
			// collider set the load and release request flags.
			m_ViewEvent = Object.GetComponent<cMbUIViewColliderEvent>();
			m_ViewEvent.onEnter	= onEnter;
			m_ViewEvent.onExit = onExit;

			ShowInit();
		}
		public override void Start() { }
		public override void Update() { }
		public override void OnDestroy() {
			// Either an assigned atlas or a load still in progress triggers the release coroutine.
			// The loop below polls every 10 ms until State_Lock is cleared.
			if( checkState(State_Exist | State_Lock)) {
				// 削除時、ロード中ならば、アンロードコルーチンをゲームマネージャに渡して、
				// 自分が破壊されても処理が継続されるようにする。
				cGameManager.StartCoroutine(releaseAtlas());
				while(checkState(State_Lock)) {
					// ロード中ならばアンロード完了まで待つ。
					System.Threading.Thread.Sleep(10);
				}
			}
		}

		/*
		 *    ユーザーインターフェイス系
		 */
		public bool Inside { get { return m_ViewEvent.isInCollider; } }

		public bool requestLoad(bool limit=false) {
			if(ThumbManager != null) {
				// With limit set, no request is made once LoadRequestCount reaches
				// LoadRequestLimit. Without it, the count is raised even past the limit. For
				// example, with a limit of 4 and 4 pending, requestLoad(true) returns false, while
				// requestLoad() goes ahead and makes the count 5.
				if(limit && ThumbManager.LoadRequestCount >= ThumbManager.LoadRequestLimit) {
					// 制限付きの時は、画像のロードリクエスト数が、上限数に達した時は、読まずに抜ける。
					return false;
				}
					
				ThumbManager.LoadRequestCount++;
				onEnter();
				return true;
			} else {
				onEnter();
				return true;
			}
		}

		/// <summary>
		/// Only sets a flag. The release itself is left to whatever code reads
		/// State_RequestForceRelease.
		/// </summary>
		public void requestForceRelease() { onState(State_RequestForceRelease); }
		public void requestRelease() { onExit(); }

		public void setCollider(Collider col) {
			m_ViewEvent.ViewCollider = col;
		}

		/*
		 *    内部処理
		 */
		private void onEnter() {
			// Requests are recorded only after Awake has bound the view event.
			if(m_ViewEvent != null) {
				onState(State_RequestLoad);
			}
		}

		private void onExit()	 {
			if(m_ViewEvent != null) {
				onState(State_RequestRelease);
			}
		}

		/// <summary>
		/// The default load and release end at once and do nothing; subclasses override them to
		/// manage the atlas.
		/// </summary>
		public virtual IEnumerator loadAtlas() {
			yield break;
		}
		public virtual IEnumerator releaseAtlas() {
			yield break;
		}

		public virtual void addTo(UIScrollView view, UIGrid grid) {}

		public void moveDepth(int offset) {
			moveDepth(Object.transform,offset);
		}
		
		/// <summary>
		/// Children are shifted first, then this object. Every UIWidget in the subtree gets the
		/// same offset, so depths 3 and 5 with offset 10 become 13 and 15 and keep their order.
		/// </summary>
		private void moveDepth(Transform parent,int offset) {
			for(int i = 0; i < parent.childCount; i++) {
				Transform t = parent.GetChild(i);
				if(t.gameObject != null) {
					moveDepth(t,offset);
				}
			}
			// 自分書き換え。	
			UIWidget w = parent.gameObject.GetComponent<UIWidget>();
			if(w != null) {
				w.depth += offset;
			}
		}

		public virtual void	check(int no) { }
		public virtual int	getCheckNo() { return 0; }
		public virtual void setNew(bool flag) { }
		public virtual void setThumbScale(float xy) { }

		public virtual void setUnknown(bool flag=false) { m_Unknown = flag; }
		
		public virtual bool Unknown { get { return m_Unknown; } }

		public virtual bool Press { get { return false; } }
		public virtual bool Hold { get { return false; } }
		public virtual void ResetHold(){}
	}
}
