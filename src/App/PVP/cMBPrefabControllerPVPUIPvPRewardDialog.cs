/*
 * Builds and runs a dialog that lists the rewards for one PvP title: its name, the rank point
 * range, and one scroll row per reward. Create must finish before Execute. Create looks up the
 * title and its rewards by id. It then fills the rows one at a time, waiting for each row's
 * thumbnail to load, and lays them out in the grid. Execute shows the dialog and every row's
 * thumbnail. It then polls each frame until the back button or OnClose asks it to close, hides the
 * dialog and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:pvpバトルハウスダイアログ.
	/// </summary>
	public class cMBPrefabControllerPVPUIPvPRewardDialog : cMbPrefabController
	{
		[SerializeField]
		private UILabel m_TitleName;
		[SerializeField]
		private UILabel m_StartRankPoint;
		[SerializeField]
		private UILabel m_EndRankPoint;
		[SerializeField]
		private UILabel m_PointRangeSymbol;
		[SerializeField]
		private UIGrid m_Grid;
		/// <summary>
		/// Template row in the prefab. The last reward uses it directly, and every earlier reward
		/// uses a clone of it.
		/// </summary>
		[SerializeField]
		private GameObject m_ScrollItem;
		/// <summary>
		/// Set by OnClose and polled once per frame by Execute.
		/// </summary>
		private bool m_IsClose = false;

		/// <summary>
		/// Filled by Create in reward order and read by Execute to show each row.
		/// </summary>
		private List<cMBPrefabControllerPVPUIPvPRewardDialogItem> m_ScrollItems =
			new List<cMBPrefabControllerPVPUIPvPRewardDialogItem>();

		/// <summary>
		/// Awake.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="id">報酬ID.</param>
		/// <param name="parentScene">親シーン.</param>
		public IEnumerator Create(int id, aSceneController parentScene)
		{
			// The title record and the reward list are both fetched with the same id, so the
			// labels and rows describe the same title.
			cPvPData.sTitleData title = cGameManager.GetInstance().ParamManager.PvPData.GetTitleDataId(id);
			List<cPvPData.sRewardData> rewards = cGameManager.GetInstance().ParamManager.PvPData.GetTitleRewardInfos(id);
			m_TitleName.text = title.Title;
			SetRankPtText(title);

			for (int i = 0; i < rewards.Count; i++)
			{
				cPvPData.sRewardData reward = rewards[i];
				// For three rewards, indexes 0 and 1 get clones and index 2 gets the template
				// itself. Each clone is therefore copied before the template has been filled in.
				bool isLastItem = i == (rewards.Count - 1);
				var scrollItem = CreateAndGetScrollItemComponent(title,
					reward,
					!isLastItem);
				// Each row's creation is awaited before the next starts, so rows are added to
				// m_ScrollItems in reward order.
				yield return StartCoroutine(scrollItem.Create(reward, parentScene));
				m_ScrollItems.Add(scrollItem);
			}

			// Runs once, after every row has been parented under the grid, so the layout covers
			// all rows.
			m_Grid.Reposition();
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute()
		{
			Show(0.0f);

			foreach (var item in m_ScrollItems)
			{
				item.Show(0.0f);
				item.ShowThumb();
			}

			while (true)
			{
				if (this.BackButton || m_IsClose)
				{
					// Hide plays out before Destroy, because the loop below waits while IsPlaying
					// is true.
					Hide(0.0f);
					while (this.IsPlaying)
					{
						yield return null;
					}

					Destroy(this.gameObject);
					yield break;
				}

				yield return null;
			}
		}

		public void OnClose()
		{
			m_IsClose = true;
		}

		private cMBPrefabControllerPVPUIPvPRewardDialogItem CreateAndGetScrollItemComponent(
			cPvPData.sTitleData title,
			cPvPData.sRewardData reward,
			bool clone)
		{
			GameObject itemObj = m_ScrollItem;
			if (clone)
			{
				itemObj = Instantiate(m_ScrollItem);
			}

			CSTransform.SetParentNoChangeLocalTransform(itemObj, m_Grid.gameObject);
			CSTransform.SetSafeActive(itemObj, true);
			cMBPrefabControllerPVPUIPvPRewardDialogItem component =
				itemObj.GetComponent<cMBPrefabControllerPVPUIPvPRewardDialogItem>();
			return component;
		}

		private void SetRankPtText(cPvPData.sTitleData title)
		{
			m_StartRankPoint.text = string.Format(Text.Get("PvPCommonPointSuffix"), title.StartPoint);
			m_EndRankPoint.text = string.Format(Text.Get("PvPCommonPointSuffix"), title.EndPoint);
			m_PointRangeSymbol.text = Text.Get("PvPRewardPointSymbol");
		}
	}
}
