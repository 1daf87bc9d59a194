/*
 * Loads the first-download UI prefab, runs a download through a component on that prefab while
 * reporting progress, and plays a sprite-streaming presentation until told to stop. Create must
 * run first: it waits for the asset bundle, instantiates its prefab onto this controller and loads
 * the BGM cue sheet, and Awake reads the two MonoBehaviour parts from the instantiated object.
 * Download waits for initialization, starts the component's download and polls its counters each
 * frame. Execute keeps only the neighbouring sprites loaded as the animation index changes, then
 * stops and releases the BGM and sets Finished once Finish is set.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] 初回DLC ダウンロード演出Prefabコントローラ
	/// </summary>
	public class cPrefabControllerTitleUIFirstDownload : aPrefabController
	{
		#region Field
		/// <summary>
		/// One cue sheet name is used for loading in Create, playback in PlayBGM and release at the
		/// end of Execute, so all three refer to the same sheet.
		/// </summary>
		private const string BgmName = "BGM_0066";

		private cMbFirstDLC			m_FirstDLC;			// MonoBehaviourパーツ
		private cMbFirstDLCAnimations	m_Animations;		// アニメーションデータ

		/// <summary>
		/// Set from outside through Finish; Execute's loop exits on it, and PlayBGM will not start
		/// music once it is true.
		/// </summary>
		private bool	m_Finish;			// 演出終了フラグ
		/// <summary>
		/// Set only at the very end of Execute, after the BGM has stopped and its cue sheet is
		/// released, so a caller can wait on it before tearing down.
		/// </summary>
		private bool	m_Finished;			// 演出終了確認
		#endregion

		#region プロパティメソッド
		/// <summary>
		/// 演出終了フラグの設定
		/// </summary>
		public bool Finish
		{
			get { return m_Finish; }
			set{ m_Finish = value; }
		}
		
		/// <summary>
		/// 演出終了を取得
		/// </summary>
		public bool Finished
		{
			get { return m_Finished; }
		}
		#endregion

		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ</param>
		public cPrefabControllerTitleUIFirstDownload(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		public IEnumerator Create()
		{
			// データ読み込み
			cAssetBundle ab = ResourceManager.Load("UI/Title/UIFirstDownload");
			// Polls once per frame; ab.Object is read only after loading ends.
			while(ab.IsLoading)
			{
				yield return null;
			}

			ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload();

			// サウンド
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName, false));
		}

		#endregion

		#region 分割DLC画像ダウンロード

		/// <summary>
		/// サウンドを鳴らす.
		/// </summary>
		public void PlayBGM()
		{
			if ( !SoundManager.IsPlayBGM && !m_Finish ) SoundManager.PlayBGM(BgmName);
		}

        /// <summary>
		/// 分割DL画像のダウンロード
		/// </summary>
		/// <returns>The download.</returns>
		/// <param name="downloadProgressCallback">ダウンロード済みコールバック</param>
		public IEnumerator Download(Action<long, long, string> downloadProgressCallback)
		{
			// Both waits are needed: m_FirstDLC is assigned in Awake and initialization ends in
			// Start, so starting the download earlier would use an unassigned component.
			while (!ResourceManager.IsInitialize)
			{
				yield return null;
			}

			while (!this.IsInitialize)
			{
				yield return null;
			}

			// Started without yielding on it, so this coroutine keeps running and can report
			// progress while the download proceeds.
			cGameManager.StartCoroutine(m_FirstDLC.Download(ResourceManager));

			while (!m_FirstDLC.IsDownloaded)
			{
				// The callback runs after each yield, including the frame in which IsDownloaded
				// turns true, so the last report carries the final counts; both counts are cast to
				// long and the message is empty.
				yield return null;
				
				if (downloadProgressCallback != null)
				{
					downloadProgressCallback((long)m_FirstDLC.DownloadCount, (long)m_FirstDLC.RequestCount, string.Empty);
				}
			}

			if (m_Animations != null)
			{
				m_Animations.SetWaitFlag(true);
			}
			
			yield return null;
		}
		
		/// <summary>
		/// 分割DL演出
		/// </summary>
		/// <returns>The execute.</returns>
		public IEnumerator Execute()
		{
			// -1 matches no index, so the first frame with an animation component performs a
			// sprite swap.
			int current = -1;

			while(m_Finish == false)
			{
				yield return null;

				if(m_Animations == null)
				{
					continue;
				}

				int no = m_Animations.CurrentIndex;
				
				// Work happens only when the animation index changes, so sprites are swapped once
				// per step rather than every frame.
				if(current != no)
				{
					// The previous sprite is unloaded and the next one loaded ahead, except when
					// either is the one now shown; the yield on LoadSprite holds this loop until
					// the next sprite is ready.
					if(m_Animations.Previous != m_Animations.Current)
					{
						m_FirstDLC.UnloadSprite(m_Animations.Previous);
					}

					if(m_Animations.Next != m_Animations.Current)
					{
						yield return cGameManager.StartCoroutine(m_FirstDLC.LoadSprite(m_Animations.Next));
					}

					current = no;

					// BGM
					if (current == m_Animations.LoopBackIndex)
					{
						PlayBGM();
					}
				}
			}

			SoundManager.StopBGM();
			while ( SoundManager.IsPlayLastBGM ) yield return null;
			SoundManager.ReleaseCueSheet(BgmName);
			
			m_Finished = true;
		}
		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 生成時に一度だけ呼ばれる処理
		/// </summary>
		public override void Awake()
		{
			// ポジション調整
			this.Object.transform.localPosition = Vector3.zero;
			
			// Both parts come from the same instantiated object; Download and Execute tolerate a
			// missing m_Animations but expect m_FirstDLC to be present.
			m_FirstDLC = this.Object.GetComponent<cMbFirstDLC>();
			m_Animations = this.Object.GetComponent<cMbFirstDLCAnimations>();
			this.ShowInit();
		}
		
		/// <summary>
		/// 初期状態で必要な処理
		/// 全てのインスタンス生成が終わち呼ばれる
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		public override void Update()
		{
			// 親クラスの更新処理		
			if(IsInitialize == false)
			{
				return;
			}

			if(IsPlaying == true)
			{
				return;
			}
		}
		#endregion
	}
}
