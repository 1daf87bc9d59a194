/*
 * Controls one playing cue. m_Volume holds the volume that was set, separately from the source's
 * live volume, so that Mute, a fade and StopRevert can all change what is heard without losing
 * that value. Update moves the fade forward with unscaled time, counts down the minimum
 * across-scene time and notices when playback ends. Every stop path (StopImmediate, the end of a
 * fade, natural end) goes through Finish. Finish marks the across-scene end and, with AutoDestroy,
 * unregisters from cSoundManager and destroys the object once.
 */
using UnityEngine;
using CriMw.CriAtomExtension;

namespace Samurai.Sound {

	/// <summary>
	/// 再生中の1音(cSoundManager.Play が作る "sound : キュー名" のオブジェクトに付く).
	/// 再生が終わると AutoDestroy なら自分を cSoundManager から外して消える。
	/// StopFade は音量を下げてから止め、Mute/MuteOff は音量だけを切り替える。
	/// acrossScene はシーンを跨いで鳴らし続ける印で、鳴り終わると isAcrossSceneEnd が立つ。
	/// </summary>
	public class cMbCriAtomSource : MonoBehaviour {

		/// <summary>
		/// StopFade のフェード時間(秒).
		/// </summary>
		private const float FadeTime = 0.5f;

		/// <summary>
		/// キューシート.
		/// </summary>
		public CriAtomCueSheet cueSheet = null;

		private CriAtomSourceExtra m_Source = null;
		private bool m_AutoDestroy = true;
		private eSoundSourceSceneChangeBehaviour m_SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;

		/// <summary>
		/// A value of -1 means no volume has been stored yet, so the Volume getter reads the
		/// source's own volume instead.
		/// </summary>
		private float m_Volume = -1.0f;
		private bool m_Mute = false;

		private bool m_Fading = false;
		private float m_FadeCount = 0.0f;

		private bool m_Stopped = false;
		private bool m_Destroyed = false;

		private bool m_AcrossScene = false;
		private bool m_AcrossSceneEnd = false;
		private float m_AcrossSceneTime = 0.0f;

		/// <summary>
		/// 音源.
		/// </summary>
		public CriAtomSourceExtra source {
			get {
				if( m_Source == null ) {
					m_Source = GetComponent<CriAtomSourceExtra>();
				}
				return m_Source;
			}
		}

		/// <summary>
		/// 再生が終わったら(止めたら)自動で消すか.
		/// </summary>
		public bool AutoDestroy {
			get { return m_AutoDestroy; }
			set { m_AutoDestroy = value; }
		}

		/// <summary>
		/// シーンを跨ぐときの挙動.
		/// </summary>
		public eSoundSourceSceneChangeBehaviour SceneChangeBehaviour {
			get { return m_SceneChangeBehaviour; }
			set { m_SceneChangeBehaviour = value; }
		}

		/// <summary>
		/// 音量(ミュート中も設定値を保持する).
		/// </summary>
		public float Volume {
			// Example: m_Volume is -1 and the source volume is 0.8, so this returns 0.8.
			get { return ( m_Volume < 0.0f && source != null ) ? source.volume : m_Volume; }
			set {
				m_Volume = value;
				// While muted or fading, only the stored value changes. MuteOff or StopRevert
				// apply it later.
				if( !m_Mute && !m_Fading && source != null ) {
					source.volume = value;
				}
			}
		}

		/// <summary>
		/// 鳴っているか.
		/// </summary>
		public bool IsPlaying {
			get {
				if( m_Stopped || source == null ) return false;
				// A looping source counts as playing whatever its status is. Update therefore
				// never ends it until StopLoop clears loop.
				if( source.loop ) return true;
				return source.status != CriAtomSource.Status.PlayEnd && source.status != CriAtomSource.Status.Stop && source.status != CriAtomSource.Status.Error;
			}
		}

		/// <summary>
		/// シーンを跨いで鳴らしている.
		/// </summary>
		public bool isAcrossScene {
			get { return m_AcrossScene; }
		}

		/// <summary>
		/// シーンを跨いだ再生が終わった.
		/// </summary>
		public bool isAcrossSceneEnd {
			get { return m_AcrossSceneEnd; }
		}

		/// <summary>
		/// シーンを跨いで鳴らす(time: 跨いだ後に鳴らし続ける最短の時間、ミリ秒).
		/// </summary>
		public void acrossScene( float time ) {
			m_AcrossScene = true;
			m_AcrossSceneEnd = false;
			// Milliseconds become seconds, so 1500 gives 1.5. Finish only sets the across-scene
			// end once this has counted down to zero.
			m_AcrossSceneTime = time / 1000.0f;
		}

		/// <summary>
		/// シーンを跨いだ再生を打ち切る.
		/// </summary>
		public void acrossSceneAbort() {
			if( m_AcrossScene ) {
				m_AutoDestroy = true;
				// AutoDestroy is forced on so that the Finish inside StopImmediate removes the
				// object.
				this.StopImmediate();
			}
		}

		/// <summary>
		/// BGM を次のシーンへ持ち越す(次の BGM として残す).
		/// </summary>
		public void acrossSceneBgm() {
			m_AcrossScene = true;
			m_AcrossSceneEnd = false;
		}

		/// <summary>
		/// BGM の持ち越しをやめて、そのまま鳴らす.
		/// </summary>
		public void cancelAcrossSceneBgm() {
			m_AcrossScene = false;
			m_AcrossSceneEnd = false;
			this.StopRevert();
		}

		/// <summary>
		/// ループを止める(今の1回を鳴らし終えたら終わる).
		/// </summary>
		public void StopLoop() {
			if( source != null ) {
				source.loop = false;
			}
		}

		/// <summary>
		/// ミュート.
		/// </summary>
		public void Mute() {
			// The volume is read before anything is muted. If m_Volume is still -1, the getter
			// would otherwise read the source after it is set to 0.
			float volume = this.Volume;
			m_Mute = true;
			m_Volume = volume;
			if( source != null ) {
				source.volume = 0.0f;
			}
		}

		/// <summary>
		/// ミュート解除.
		/// </summary>
		public void MuteOff() {
			m_Mute = false;
			if( !m_Fading && source != null && m_Volume >= 0.0f ) {
				source.volume = m_Volume;
			}
		}

		/// <summary>
		/// フェードアウトして止める.
		/// </summary>
		public void StopFade() {
			if( m_Stopped ) {
				this.Finish();
				return;
			}
			// Calling this again during a fade does not restart the countdown.
			if( !m_Fading ) {
				float volume = this.Volume;
				m_Volume = volume;
				m_Fading = true;
				m_FadeCount = FadeTime;
			}
		}

		/// <summary>
		/// すぐ止める.
		/// </summary>
		public void StopImmediate() {
			m_Fading = false;
			if( source != null ) {
				source.Stop();
			}
			m_Stopped = true;
			this.Finish();
		}

		/// <summary>
		/// 止める途中(フェード中)なら元に戻して鳴らし続ける.
		/// </summary>
		public void StopRevert() {
			m_Fading = false;
			if( source == null ) {
				return;
			}
			if( m_Stopped ) {
				m_Stopped = false;
				source.Play();
			}
			if( !m_Mute && m_Volume >= 0.0f ) {
				source.volume = m_Volume;
			}
		}

		void Update() {
			if( m_Destroyed || source == null ) {
				return;
			}

			if( m_Fading ) {
				// Example: with FadeTime 0.5, after 0.2 s the count is 0.3 and the rate is 0.6, so
				// a stored volume of 1.0 plays at 0.6.
				m_FadeCount -= UnityEngine.Time.unscaledDeltaTime;
				float rate = Mathf.Clamp01( m_FadeCount / FadeTime );
				if( !m_Mute ) {
					source.volume = m_Volume * rate;
				}
				if( m_FadeCount <= 0.0f ) {
					m_Fading = false;
					source.Stop();
					m_Stopped = true;
					this.Finish();
				}
				// Returning here skips the end-of-play check while fading.
				return;
			}

			if( m_AcrossScene && m_AcrossSceneTime > 0.0f ) {
				m_AcrossSceneTime -= UnityEngine.Time.unscaledDeltaTime;
			}

			// A paused source is not treated as finished.
			if( !m_Stopped && !this.IsPlaying && !source.IsPaused() ) {
				// 鳴り終わった
				m_Stopped = true;
				this.Finish();
			}
		}

		/// <summary>
		/// 止まった後の処理: 跨ぎ再生の終わりを立て、AutoDestroy なら消える.
		/// </summary>
		private void Finish() {
			if( m_AcrossScene && m_AcrossSceneTime <= 0.0f ) {
				m_AcrossSceneEnd = true;
			}
			// m_Destroyed stops a second DestroyActiveSound or Destroy call when Finish runs
			// again.
			if( !m_AutoDestroy || m_Destroyed ) {
				return;
			}
			m_Destroyed = true;
			m_AcrossSceneEnd = true;
			if( cSoundManager.GetInstance() != null ) {
				cSoundManager.GetInstance().DestroyActiveSound( this );
			}
			Destroy( gameObject );
		}
	}
}
