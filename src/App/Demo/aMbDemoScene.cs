/*
 * Base for the root behaviour of a demo scene. Each subclass supplies the three flow coroutines,
 * and this class adds sound helpers that go through the sound manager singleton. The
 * inspector-listed cue sheets are loaded and released as one group. Samurai voice cue sheets are
 * recorded in m_SamuraiVoiceCueSheet, so each distinct sheet is loaded once and released only if
 * this instance loaded it. GetAnimator finds a child by name and returns its Animator, or null
 * when either the child or the component is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.Sound;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
	/// <summary>
	/// デモシーンの基底（デモシーンのルートに付くMonoBehaviour）
	/// デモシーンコントローラが Load → Exec → End の順に実行する。
	/// SoundCueSheet のキューシートは LoadSoundCueSheet で読み込み、ReleaseSoundCueSheet で解放する。
	/// 音の再生とサムライボイスの読み込み・解放、子のアニメーター取得の補助を持つ。
	/// </summary>
	public abstract class aMbDemoScene : aMb
	{
		/// <summary>
		/// デモで使うキューシート
		/// </summary>
		[SerializeField]
		[TooltipAttribute("デモで使うキューシート")]
		private string[] m_SoundCueSheet = new string[0];

		/// <summary>
		/// 読み込んだサムライボイスのキューシート
		/// </summary>
		private List<string> m_SamuraiVoiceCueSheet = new List<string>();

		/// <summary>
		/// デモで使うキューシート
		/// </summary>
		public string[] SoundCueSheet
		{
			get { return m_SoundCueSheet; }
		}

		#region デモの流れ
		/// <summary>
		/// 読み込み
		/// </summary>
		public abstract IEnumerator Load(aSceneController sceneController);

		/// <summary>
		/// 実行（終わるとデモ終了）
		/// </summary>
		public abstract IEnumerator Exec(aSceneController sceneController);

		/// <summary>
		/// 終了処理
		/// </summary>
		public abstract IEnumerator End(aSceneController sceneController);
		#endregion

		#region サウンド
		/// <summary>
		/// サウンドマネージャ
		/// </summary>
		protected cSoundManager SoundManager
		{
			get { return cSoundManager.GetInstance(); }
		}

		/// <summary>
		/// SoundCueSheet のキューシートを読み込む
		/// </summary>
		public IEnumerator LoadSoundCueSheet()
		{
			// Sheets load one after another, each load finishing before the next starts. A name
			// that appears twice in the array is passed to LoadCueSheet twice.
			foreach (string name in m_SoundCueSheet)
			{
				yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(name));
			}
		}

		/// <summary>
		/// SoundCueSheet のキューシートを解放する
		/// </summary>
		public void ReleaseSoundCueSheet()
		{
			// Every listed name is released with no record of what was loaded, so this pairs with
			// an earlier LoadSoundCueSheet.
			foreach (string name in m_SoundCueSheet)
			{
				SoundManager.ReleaseCueSheet(name);
			}
		}

		/// <summary>
		/// ボイスの再生
		/// </summary>
		protected void PlayVoice(string cueSheetName, string cueName, bool loop)
		{
			SoundManager.PlayVoiceForDemo(cueSheetName, cueName, loop);
		}

		/// <summary>
		/// SEの再生
		/// </summary>
		protected void PlaySE(string cueSheetName, string cueName, bool loop)
		{
			SoundManager.PlaySE(cueSheetName, cueName, loop);
		}

		/// <summary>
		/// ボイスとSEをすべて止める
		/// </summary>
		protected void StopAllVoiceAndSE()
		{
			SoundManager.StopAllVoiceAndSE();
		}

		/// <summary>
		/// BGMのミュート切り替え
		/// </summary>
		protected void MuteBGM(bool isMute)
		{
			if (isMute)
			{
				// Muting acts only on the BGM that is active now, and does nothing when none
				// plays. Unmuting always goes through MuteOffBGM.
				if (SoundManager.ActiveBGM != null)
				{
					SoundManager.ActiveBGM.Mute();
				}
			}
			else
			{
				SoundManager.MuteOffBGM();
			}
		}

		/// <summary>
		/// サムライボイスのキューシートを読み込む（ID 0 は飛ばす）
		/// </summary>
		protected IEnumerator LoadSamuraiVoice(eSamurai[] samuraiList)
		{
			if (samuraiList == null)
			{
				yield break;
			}

			// Names that come back empty are skipped, which covers eSamurai.None and samurai
			// without data. Names already recorded are skipped too, so a samurai listed twice, or
			// loaded by an earlier call, gets its sheet loaded only once.
			foreach (eSamurai id in samuraiList)
			{
				string name = GetSamuraiVoiceCueSheet(id);
				if (string.IsNullOrEmpty(name) || m_SamuraiVoiceCueSheet.Contains(name))
				{
					continue;
				}
				m_SamuraiVoiceCueSheet.Add(name);
				yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(name));
			}
		}

		/// <summary>
		/// サムライボイスのキューシートを解放する
		/// </summary>
		protected void ReleaseSamuraiVoice(eSamurai[] samuraiList)
		{
			if (samuraiList == null)
			{
				return;
			}

			// Only sheets that LoadSamuraiVoice recorded are released, and each is removed from
			// the record first. Releasing the same list twice therefore releases each sheet once.
			foreach (eSamurai id in samuraiList)
			{
				string name = GetSamuraiVoiceCueSheet(id);
				if (string.IsNullOrEmpty(name) || !m_SamuraiVoiceCueSheet.Contains(name))
				{
					continue;
				}
				m_SamuraiVoiceCueSheet.Remove(name);
				SoundManager.ReleaseCueSheet(name);
			}
		}

		/// <summary>
		/// サムライボイスの再生
		/// </summary>
		protected void PlaySamuraiVoice(eSamurai id, string cueName)
		{
			// An unknown samurai, or None, plays nothing and raises no error.
			string name = GetSamuraiVoiceCueSheet(id);
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			PlayVoice(name, cueName, false);
		}

		/// <summary>
		/// サムライボイスのキューシート名（データが無ければ null）
		/// </summary>
		private string GetSamuraiVoiceCueSheet(eSamurai id)
		{
			// None returns before the parameter lookup. Callers treat the null result the same as
			// a samurai without data.
			if (id == eSamurai.None)
			{
				return null;
			}
			cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData(id);
			return (data != null) ? data.CueSheetName : null;
		}
		#endregion

		/// <summary>
		/// 子オブジェクトのアニメーターを名前で取得する
		/// </summary>
		protected Animator GetAnimator(string name)
		{
			// Returns null both when no child has this name and when the child has no Animator.
			GameObject obj = SearchObjectFromName(name);
			return (obj != null) ? obj.GetComponent<Animator>() : null;
		}
	}
}
