/*
 * Plays the weapon-gacha result demo. For every prize in the shared data pool, Draw picks display
 * variants from the weight tables for that prize's rarity. A chain of animator cuts then plays,
 * and their animation events call the public handlers here. Those handlers read the fields Draw
 * filled, so each prize must be drawn before its cuts play. PlayCut polls the animator every frame
 * and ends a cut on a StateEnd event, when the animator leaves the state, or when the state
 * reaches its end. A Stop event freezes the cut until a tap arrives through the UI fall-through at
 * OnClick.
 */
using System.Collections;
using UnityEngine;
using Galnovo.Demo.SceneWeaponGacha;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
	/// <summary>
	/// 武器ガチャのデモシーン（ルート）
	/// GalnovoDemoDataPool.weaponGacha_* の景品ごとに、レア度の偏り（cBiasEffects）から開始石の色・行程の期待度・
	/// チャンスアップ後の石の色・鬼娘の出現度を抽選し（cDebug で指定があればそれを使う）、カットを順に再生する。
	/// 最初の景品は Cut1 → Cut2 → Cut3、２つ目からは Cut2_N → Cut3。
	/// カットはアニメーターでカット名のステートを再生し、StateEnd（アニメーションイベント）か、
	/// そのステートが最後まで進むと次へ移る。Stop（アニメーションイベント）で止まり、タップで再開する。
	/// カットのアニメーションイベントは cCutAnimation から、ここの各処理に渡される。
	/// </summary>
	public class cMbDemoSceneWeaponGachaCutMain : aMbDemoScene
	{
		#region Field
		[SerializeField]
		[TooltipAttribute("カット")]
		private cCut[] m_CutList = new cCut[0];

		[SerializeField]
		[TooltipAttribute("レア度ごとの演出の偏り")]
		private cBiasEffects[] m_BiasEffects = new cBiasEffects[0];

		[SerializeField]
		[TooltipAttribute("デバッグ指定")]
		private cDebug m_Debug;

		[SerializeField]
		[TooltipAttribute("武器回転のSE")]
		private string m_RotateWeaponSE = string.Empty;

		/// <summary>
		/// The current prize's picks. Each one is an index into the variant arrays that the Cut
		/// event handlers receive.
		/// </summary>
		private int		m_Rare;				// レア度（0始まり）
		private int		m_StoneStart;		// 開始石の色
		private int		m_Process;			// 行程の期待度
		private int		m_StoneChanceUp;	// チャンスアップ後の石の色
		private int		m_Onimusume;		// 鬼娘の出現度（0 は出ない）
		private bool	m_IsNew;			// 新規の武器

		/// <summary>
		/// Set by PlayCut and shared with the Stop, StateEnd and OnClick handlers, which change the
		/// playback of the current cut.
		/// </summary>
		private Animator	m_Animator;		// 再生中のカットのアニメーター
		private string		m_StateName;	// 再生中のステート名
		private bool		m_StateEnd;		// カット終了
		private bool		m_Stop;			// タップ待ちで停止中
		#endregion

		#region デモの流れ
		public override IEnumerator Load(aSceneController sceneController)
		{
			sceneController.GenericUI.FadeBlackOut();

			// Every cut starts hidden, so later only the cut chosen by PlayCut is visible.
			foreach (cCut cut in m_CutList)
			{
				if (cut != null)
				{
					cut.SetActive(false);
				}
			}
			yield return null;
		}

		public override IEnumerator Exec(aSceneController sceneController)
		{
			sceneController.GenericUI.FadeIn(0f);
			while (sceneController.GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			int count = GetPrizeCount();
			bool first = true;
			for (int i = 0; i < count; i++)
			{
				// Prizes with an id of 0 or less are skipped without clearing first, so the first
				// real prize still gets Cut1 and Cut2. With no pool data nothing is skipped.
				if (GalnovoDemoDataPool.weaponGacha_ItemId != null && GalnovoDemoDataPool.weaponGacha_ItemId[i] <= 0)
				{
					continue;
				}

				// Draw has to run before the cuts because their animation events read the fields
				// it sets.
				Draw(i);

				if (first)
				{
					yield return cGameManager.StartCoroutine(PlayCut(cCut.eCutName.Cut1));
					yield return cGameManager.StartCoroutine(PlayCut(cCut.eCutName.Cut2));
				}
				else
				{
					yield return cGameManager.StartCoroutine(PlayCut(cCut.eCutName.Cut2_N));
				}
				yield return cGameManager.StartCoroutine(PlayCut(cCut.eCutName.Cut3));
				first = false;
			}
		}

		public override IEnumerator End(aSceneController sceneController)
		{
			StopAllVoiceAndSE();

			foreach (cCut cut in m_CutList)
			{
				if (cut != null)
				{
					cut.SetActive(false);
				}
			}

			sceneController.GenericUI.FadeBlackOut();
			yield return null;
		}
		#endregion

		#region 抽選
		/// <summary>
		/// 景品の数（データが無ければデバッグ指定の連数）
		/// </summary>
		private int GetPrizeCount()
		{
			if (GalnovoDemoDataPool.weaponGacha_ItemId != null)
			{
				return GalnovoDemoDataPool.weaponGacha_ItemId.Length;
			}
			// With no pool data, the numeric value of a debug GachaType other than None is the
			// prize count. With neither, one prize is shown.
			if (m_Debug != null && m_Debug.GachaType != cDebug.eGachaType.None)
			{
				return (int)m_Debug.GachaType;
			}
			return 1;
		}

		/// <summary>
		/// index 番の景品の演出を抽選する
		/// </summary>
		private void Draw(int index)
		{
			// Rarity and NEW are reset so the previous prize's values don't carry over. With no
			// pool data they stay 0 and false unless a debug setting overrides them.
			m_Rare = 0;
			m_IsNew = false;
			if (GalnovoDemoDataPool.weaponGacha_ItemId != null)
			{
				cWeaponData data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)GalnovoDemoDataPool.weaponGacha_ItemId[index]);
				if (data != null)
				{
					m_Rare = (int)data.Rare;
				}
				// The NEW array may be shorter than the id array, and prizes past its end stay not
				// new.
				if (GalnovoDemoDataPool.weaponGacha_IsNew != null && index < GalnovoDemoDataPool.weaponGacha_IsNew.Length)
				{
					m_IsNew = GalnovoDemoDataPool.weaponGacha_IsNew[index];
				}
			}

			// The weight table is chosen from the data rarity before any debug rarity override. A
			// debug ItemRare changes the Cut1 variant but not the weights. With no table for the
			// rarity, all four picks are 0.
			cBiasEffects bias = GetBias(m_Rare);
			m_StoneStart = Lottery(bias != null ? bias.StorneStart : null);
			m_Process = Lottery(bias != null ? bias.Process : null);
			m_StoneChanceUp = Lottery(bias != null ? bias.StoneChanceUP : null);
			m_Onimusume = Lottery(bias != null ? bias.Onimusume : null);

			// デバッグ指定
			if (m_Debug != null)
			{
				if (m_Debug.ItemRare != cDebug.eRare.None) m_Rare = (int)m_Debug.ItemRare;
				if (m_Debug.StoneStart != cDebug.eStone.None) m_StoneStart = (int)m_Debug.StoneStart;
				if (m_Debug.Expection != cDebug.eExpection.None) m_Process = (int)m_Debug.Expection;
				if (m_Debug.StoneChanceUp != cDebug.eStone.None) m_StoneChanceUp = (int)m_Debug.StoneChanceUp;
				if (m_Debug.Onimusume != cDebug.eOniMusume.None) m_Onimusume = (int)m_Debug.Onimusume;
				if (m_Debug.IsNew != cDebug.eIsNew.None) m_IsNew = (m_Debug.IsNew == cDebug.eIsNew.On);
			}
		}

		/// <summary>
		/// レア度の偏り（無ければ null）
		/// </summary>
		private cBiasEffects GetBias(int rare)
		{
			// The first entry whose Index equals the rarity wins, and later duplicates are
			// ignored.
			foreach (cBiasEffects bias in m_BiasEffects)
			{
				if (bias != null && bias.Index == rare)
				{
					return bias;
				}
			}
			return null;
		}

		/// <summary>
		/// 重みに従って添字を抽選する（重みが無ければ 0）
		/// </summary>
		private static int Lottery(int[] rates)
		{
			if (rates == null)
			{
				return 0;
			}
			// Example with weights {1, 3, 0, 6}: the total is 10 and n falls in 0..9 because the
			// integer Random.Range excludes its maximum. n=0 picks 0, n=1..3 pick 1, and n=4..9
			// pick 3. A zero weight is never picked, and a table that sums to 0 picks 0.
			int total = 0;
			foreach (int rate in rates)
			{
				total += rate;
			}
			if (total <= 0)
			{
				return 0;
			}
			int n = Random.Range(0, total);
			for (int i = 0; i < rates.Length; i++)
			{
				n -= rates[i];
				if (n < 0)
				{
					return i;
				}
			}
			return rates.Length - 1;
		}
		#endregion

		#region カット
		/// <summary>
		/// カットを再生して終わるまで待つ（カットが無ければ何もしない）
		/// </summary>
		private IEnumerator PlayCut(cCut.eCutName name)
		{
			cCut target = null;
			// Every cut other than the target is hidden. If two cuts share the name, the last one
			// found is played.
			foreach (cCut cut in m_CutList)
			{
				if (cut == null)
				{
					continue;
				}
				if (cut.CutName == name)
				{
					target = cut;
				}
				else
				{
					cut.SetActive(false);
				}
			}
			if (target == null)
			{
				yield break;
			}

			target.SetActive(true);
			m_StateEnd = false;
			m_Stop = false;
			// The animator state has to be named exactly like the enum member, for example Cut2_N.
			m_StateName = name.ToString();
			m_Animator = target.GetComponent<Animator>();
			if (m_Animator == null)
			{
				yield break;
			}
			// Speed is reset because a cut that ended through StateEnd while stopped leaves the
			// animator at speed 0.
			m_Animator.speed = 1.0f;
			m_Animator.Play(m_StateName, 0, 0.0f);
			// Waiting one frame lets Play take effect before the state info is read. Without it,
			// the info could still show the previous state and end the cut at once.
			yield return null;

			while (!m_StateEnd)
			{
				// While stopped, the state checks are skipped, so only a StateEnd event can end
				// the cut until a tap resumes it. A normalizedTime of 1 or more means one full
				// pass has finished.
				if (!m_Stop)
				{
					AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
					if (!info.IsName(m_StateName) || info.normalizedTime >= 1.0f)
					{
						break;
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// 表示差分のうち index 番だけを表示する
		/// </summary>
		private static void ShowOnly(GameObject[] list, int index)
		{
			if (list == null)
			{
				return;
			}
			// Every entry except index is hidden. An out-of-range index, such as a rarity beyond
			// the list, hides them all.
			for (int i = 0; i < list.Length; i++)
			{
				CSTransform.SetSafeActive(list[i], i == index);
			}
		}

		/// <summary>
		/// 名前の一覧の index 番（無ければ空）
		/// </summary>
		private static string GetName(string[] list, int index)
		{
			// Out-of-range picks give an empty name, and the sound handlers then play nothing.
			if (list == null || index < 0 || index >= list.Length)
			{
				return string.Empty;
			}
			return list[index];
		}
		#endregion

		#region アニメーションイベント（cCutAnimation から）
		/// <summary>
		/// SEの再生（キューを持つ最初のキューシートで鳴らす）
		/// </summary>
		public void PlaySoundEffect(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			// Cue sheets are searched in inspector order, and only the first that has the cue
			// plays it. If no sheet has the cue, nothing plays.
			foreach (string sheet in SoundCueSheet)
			{
				if (SoundManager.HasCue(sheet, name))
				{
					PlaySE(sheet, name, false);
					break;
				}
			}
		}

		/// <summary>
		/// ボイスの再生（キューを持つ最初のキューシートで鳴らす）
		/// </summary>
		public void PlaySoundVoice(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			foreach (string sheet in SoundCueSheet)
			{
				if (SoundManager.HasCue(sheet, name))
				{
					PlayVoice(sheet, name, false);
					break;
				}
			}
		}

		/// <summary>
		/// カットの終了
		/// </summary>
		public void StateEnd()
		{
			m_StateEnd = true;
		}

		/// <summary>
		/// タップまで停止
		/// </summary>
		public void Stop()
		{
			// Freezing through speed keeps the current frame. PlayCut's loop then waits until
			// OnClick or StateEnd.
			m_Stop = true;
			if (m_Animator != null)
			{
				m_Animator.speed = 0.0f;
			}
		}

		/// <summary>
		/// Cut1：レア度の差分
		/// </summary>
		public void Cut1SwitchAnimationByReality(GameObject[] list)
		{
			ShowOnly(list, m_Rare);
		}

		/// <summary>
		/// Cut2：開始石の色の差分
		/// </summary>
		public void Cut2SwitchAnimationByReality(GameObject[] list)
		{
			ShowOnly(list, m_StoneStart);
		}

		/// <summary>
		/// Cut2：行程の期待度の差分
		/// </summary>
		public void Cut2SwitchProcessExpectant(GameObject[] list)
		{
			ShowOnly(list, m_Process);
		}

		/// <summary>
		/// Cut2：行程の期待度のSE
		/// </summary>
		public void Cut2SwitchSEProcessExpextant(string[] list)
		{
			// The SE is picked with the same index as the Cut2 process variant, so the sound
			// matches the variant shown.
			PlaySoundEffect(GetName(list, m_Process));
		}

		/// <summary>
		/// Cut2：チャンスアップ後の石の色の差分
		/// </summary>
		public void Cut2SwitcAnimationByChanceUp(GameObject[] list)
		{
			ShowOnly(list, m_StoneChanceUp);
		}

		/// <summary>
		/// Cut2：チャンスアップのSE
		/// </summary>
		public void Cut2SwitchSEChanceUp(string[] list)
		{
			PlaySoundEffect(GetName(list, m_StoneChanceUp));
		}

		/// <summary>
		/// Cut2：鬼娘の出現度の差分
		/// </summary>
		public void Cut2SwitchOnimusume(GameObject[] list)
		{
			ShowOnly(list, m_Onimusume);
		}

		/// <summary>
		/// Cut2：鬼娘の出現度のボイス
		/// </summary>
		public void Cut2SwitchOnimusumeVoice(string[] list)
		{
			PlaySoundVoice(GetName(list, m_Onimusume));
		}

		/// <summary>
		/// Cut3：新規の武器に「NEW」を付ける
		/// </summary>
		public void Cut3TurnBrandnew(GameObject symbol)
		{
			// The symbol is hidden for prizes that are not new, so a symbol shown for an earlier
			// prize doesn't stay visible.
			CSTransform.SetSafeActive(symbol, m_IsNew);
		}

		/// <summary>
		/// Cut3：武器の回転SE
		/// </summary>
		public void Cut3RotateWeapon()
		{
			PlaySoundEffect(m_RotateWeaponSE);
		}
		#endregion

		#region 入力
		/// <summary>
		/// Taps that hit no widget are sent to this object, which is how OnClick receives them.
		/// </summary>
		void OnEnable()
		{
			// どのウィジェットにも当たらないタップをここで受ける
			UICamera.fallThrough = this.gameObject;
		}

		void OnDisable()
		{
			// Clears the fall-through even if another object set it after this one was enabled.
			UICamera.fallThrough = null;
		}

		/// <summary>
		/// タップで停止から再開
		/// </summary>
		void OnClick()
		{
			// Taps outside a Stop are ignored. A tap after a Stop restores the speed PlayCut
			// expects.
			if (m_Stop)
			{
				m_Stop = false;
				if (m_Animator != null)
				{
					m_Animator.speed = 1.0f;
				}
			}
		}
		#endregion
	}
}
