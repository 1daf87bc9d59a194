/*
 * Fills one reward row: its label shows the item name with a count suffix, and it builds a
 * thumbnail under the icon parent. Create sets the name first and then waits for the thumbnail to
 * be created and its atlas to load. ShowThumb relies on m_itemThumb, so it can be called only
 * after Create has at least reached the thumbnail step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:pvpバトルハウスダイアログ.
	/// </summary>
	public class cMBPrefabControllerPVPUIPvPRewardDialogItem : cMbPrefabController
	{
		[SerializeField]
		private UILabel m_RewardName;
		[SerializeField]
		private GameObject m_IconParent;
		private cPrefabControllerCommonItemThumb m_itemThumb;

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="reward">報酬テーブル.</param>
		/// <param name="parentScene">親シーン.</param>
		public IEnumerator Create(cPvPData.sRewardData reward, aSceneController parentScene)
		{
			SetRewardName(reward);
			yield return StartCoroutine(CreateIconThumb(reward, parentScene));
		}

		public void ShowThumb()
		{
			m_itemThumb.Show(0.0f);
		}

		private void SetRewardName(cPvPData.sRewardData reward)
		{
			// The item object is built here only to read its name. The count is passed separately
			// for the suffix.
			cItem item = new cItem(reward.ItemCategory, reward.ItemID);
			string itemName = item.Name;
			m_RewardName.text = Utility.getItemNameWithCounterSuffix(reward.ItemCategory, itemName, reward.ItemID, (int)reward.ItemCount);
		}

		private IEnumerator CreateIconThumb(cPvPData.sRewardData reward, aSceneController parentScene)
		{
			m_itemThumb = new cPrefabControllerCommonItemThumb(parentScene);
			yield return StartCoroutine(m_itemThumb.create(eLayer.UI));

			cItem item = new cItem(reward.ItemCategory, reward.ItemID);
			// The count is copied from the reward so the thumbnail can show the reward quantity.
			item.Count = (int)reward.ItemCount;
			m_itemThumb.setItem(item, eItemThumbType.Simple);
			CSTransform.SetParentNoChangeLocalTransform(m_itemThumb.Object, m_IconParent);
			// Buttons are disabled, so the thumbnail only displays the item.
			m_itemThumb.enableButton(false, false);
			// The atlas load runs on cGameManager's coroutine runner rather than this component's,
			// and the row waits for it to finish.
			yield return cGameManager.StartCoroutine(m_itemThumb.loadAtlas());
		}
	}
}
