/*
 * Shows the reward for a ranking placement or a rank point total and cycles through the reward
 * thumbnails. Create parents the dialog, SetType picks the sprite and texts, and SetItem takes the
 * thumbnails. Execute must come last. Execute blocks touch while the open animation plays, then
 * swaps the shown thumbnail every ANIM_TIME seconds. It loops until the back button, seen in
 * Update, or onClickClose sets m_isEnd, and then it hides the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:[UIパーツ]ランキング報酬ダイアログ.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPRankRewardDialog : cMbPrefabController
	{
		public enum Type
		{
			RANKING,
			RANKPOINT,
		}

		[SerializeField]
		private cMbUIInOutAnimationTween itemTweener;
		[SerializeField]
		private GameObject itemParent;
		[SerializeField]
		private UILabel rewardText;
		[SerializeField]
		private UILabel txtExtantion;
		[SerializeField]
		private GameObject sprRanking;
		[SerializeField]
		private GameObject sprRankPoint;

		/// <summary>
		/// Seconds between thumbnail swaps.
		/// </summary>
		private readonly float ANIM_TIME = 1.5f;
		private bool m_isEnd;
		private bool m_isAnimation;
		/// <summary>
		/// Index of the thumbnail now shown. It starts at 0 and wraps around.
		/// </summary>
		private int m_count;
		private List<cPrefabControllerCommonItemThumb> m_thumb = new List<cPrefabControllerCommonItemThumb>();

		/// <summary>
		/// Awake.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		private void Update()
		{
			// Checked every frame, alongside Execute, so the back button can end the dialog at any
			// point in its loop.
			if (this.BackButton)
			{
				m_isEnd = true;
			}
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="parent">The parent.</param>
		public IEnumerator Create(Transform parent)
		{
			Transform transform = this.transform;
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			yield break;
		}

		/// <summary>
		/// Sets the type of the rank point or Ranking.
		/// </summary>
		public void SetType(Type type, int num)
		{
			// Each type activates one sprite and deactivates the other, and puts num into the
			// matching text template.
			if (type == Type.RANKING)
			{
				CSTransform.SetSafeActive(sprRanking, true);
				CSTransform.SetSafeActive(sprRankPoint, false);
				txtExtantion.text = Text.Get("PvPRankingPop");
				rewardText.text = string.Format(Text.Get("PvPRanking"), num);
			}
			else if (type == Type.RANKPOINT)
			{
				CSTransform.SetSafeActive(sprRanking, false);
				CSTransform.SetSafeActive(sprRankPoint, true);
				rewardText.text = string.Format(Text.Get("PvPPoint"), num);
				txtExtantion.text = Text.Get("PvPPointPop");
			}
		}

		/// <summary>
		/// 報酬アイテムセット.
		/// </summary>
		/// <param name="thumb">Thumb.</param>
		public IEnumerator SetItem(cPrefabControllerCommonItemThumb[] thumb)
		{
			// The atlases load one after another, and the method finishes only once all have
			// loaded.
			foreach (var t in thumb)
			{
				t.Object.transform.parent = itemParent.transform;
				t.Object.transform.localPosition = Vector3.zero;
				t.Object.transform.localScale = Vector3.one;
				yield return StartCoroutine(t.loadAtlas());
			}

			// With no thumbnails, the stored list is emptied and no cycling happens.
			cPrefabControllerCommonItemThumb firstThumb = thumb.FirstOrDefault();
			if (firstThumb == null)
			{
				m_thumb.Clear();
				m_isAnimation = false;
				yield break;
			}
			CSTransform.SetSafeActive(firstThumb.Object, true);
			m_thumb = thumb.ToList();
			// The thumbnails cycle only when there are at least two.
			m_isAnimation = m_thumb.Count > 1;
		}

		/// <summary>
		/// 実効.
		/// </summary>
		/// <param name="TouchBlock">タッチ制御.</param>
		public IEnumerator Execute(System.Action<bool> TouchBlock)
		{
			// Touch stays blocked until the open animation has finished.
			TouchBlock(true);

			m_thumb.First().Show(0.0f);
			itemTweener.Show(0.0f);
			Show(0.0f);
			SoundManager.PlaySE("se489");
			while (this.IsPlaying)
			{
				yield return null;
			}
			TouchBlock(false);

			float timer = Time.deltaTime;
			// Limits the swaps to Count-1, so each thumbnail appears once and the last one stays
			// shown. With 3 thumbnails, the order is 0, then 1 after 1.5 s, then 2 after another
			// 1.5 s, and no more swaps.
			int count = m_thumb.Count - 1;

			while (!m_isEnd)
			{
				if (!m_isAnimation)
				{
					yield return null;
				}

				timer += Time.deltaTime;
				if (timer >= ANIM_TIME && count > 0)
				{
					itemTweener.Hide(0.0f);
					while (this.IsPlaying)
					{
						yield return null;
					}

					m_thumb[m_count].Hide(0.0f);
					// Advances to the next thumbnail, wrapping past the end back to 0.
					m_count = ++m_count < m_thumb.Count ? m_count : 0;
					m_thumb[m_count].Show(0.0f);

					itemTweener.Show(0.0f);
					while (this.IsPlaying)
					{
						yield return null;
					}

					count--;
					// The timer restarts after the swap animation, so the next interval is counted
					// from when the new item is visible.
					timer = Time.deltaTime;
				}
				yield return null;
			}
			// After the loop ends, the dialog hides and waits for the hide to finish. The object
			// itself is not destroyed here.
			Hide(0.0f);
			while (this.IsPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// クリックイベント.
		/// </summary>
		public void onClickClose()
		{
			m_isEnd = true;
		}
	}
}
