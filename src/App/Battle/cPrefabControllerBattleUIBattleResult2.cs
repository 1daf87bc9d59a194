/*
 * Shows a battle result panel with up to five treasure boxes and waits for it to be closed. Awake
 * caches the box objects, their centering parent and the OK button from the indexer. Start then
 * hides every box and marker, so only the boxes later passed to ShowTreasure appear. ShowTreasure
 * turns on one box with a cure, rare, normal or money marker and recenters the row. Execute is a
 * coroutine that opens the panel and polls each frame until Update reports a press or 1.2 seconds
 * pass, then closes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using eAppEvent = Samurai.App.eAppEvent;
using System;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	// 戦闘終了(触るだけでは終わらないバージョン)
	// 報酬を見るまでボタンは押せない
	public class cPrefabControllerBattleUIBattleResult2 : aPrefabController
	{
		public cPrefabControllerBattleUIBattleResult2(aSceneController parentScene) : base(parentScene) { }
		cMbUIControlIndexer m_Indexer = null;
		GameObject[] m_Treasure = new GameObject[5];// 宝箱
		GameObject m_TreasureParent = null;
		cMbUIControlButton m_ControlButton = null;
		bool m_ClosePress = false;
		public bool ClosePress
		{
			get
			{
				return m_ClosePress;
			}
		}
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			//宝箱
			for (int i = 0; i < 5; ++i)
			{
				m_Treasure[i] = m_Indexer.getGameObject(string.Format("Treasure{0}", i));
			}
			m_TreasureParent = m_Indexer.getGameObject("TreasureOffset");

			m_ControlButton = m_Indexer.getComponent<cMbUIControlButton>("Btn_ok");
			this.ShowInit();
		}

		//全宝箱
		public void ClearAllTreasure()
		{
			// For each of the five slots, the box and all four marker variants (N, R, M, C) are
			// deactivated, skipping any object the indexer does not return.
			GameObject obj;
			for (int i = 0; i < 5; ++i)
			{
				obj = m_Treasure[i];
				if (obj != null)
				{
					CSTransform.SetSafeActive(obj, false);
				}
				obj = m_Indexer.getGameObject(string.Format("Treasure_N_{0}", i));
				if (obj != null)
				{
					CSTransform.SetSafeActive(obj, false);
				}
				obj = m_Indexer.getGameObject(string.Format("Treasure_R_{0}", i));
				if (obj != null)
				{
					CSTransform.SetSafeActive(obj, false);
				}
				obj = m_Indexer.getGameObject(string.Format("Treasure_M_{0}", i));
				if (obj != null)
				{
					CSTransform.SetSafeActive(obj, false);
				}
				obj = m_Indexer.getGameObject(string.Format("Treasure_C_{0}", i));
				if (obj != null)
				{
					CSTransform.SetSafeActive(obj, false);
				}
			}
		}

		public override void Start()
		{
			this.ClearAllTreasure();
			this.InitializeEnd();
		}
		/// <summary>
		/// 宝箱を表示(指定した場所)
		/// </summary>
		public void ShowTreasure(int IndexReward, bool isRare, int Money, bool isCure)
		{
			// Indexes of 5 or more are ignored because only five boxes exist.
			if (IndexReward >= 5)
			{
				return;
			}
			int Num = 0;
			int Sum = 0;
			GameObject treasure = m_Treasure[IndexReward];
			CSTransform.SetSafeActive(treasure, true);
			// A positive Money picks the money marker and writes the amount into its label;
			// otherwise isCure picks the cure marker, and failing that isRare picks R over N.
			if (Money <= 0)
			{
				if (isCure)
				{
					GameObject treasureName = m_Indexer.getGameObject(string.Format("Treasure_C_{0}", IndexReward));
					CSTransform.SetSafeActive(treasureName, true);
				}
				else
				{
					string format = isRare ? "Treasure_R_{0}" : "Treasure_N_{0}";
					GameObject treasureName = m_Indexer.getGameObject(string.Format(format, IndexReward));
					CSTransform.SetSafeActive(treasureName, true);
					++Num;
				}
			}
			else
			{
				GameObject treasureName = m_Indexer.getGameObject(string.Format("Treasure_M_{0}", IndexReward));
				UILabel moneyLbl = m_Indexer.getComponent<UILabel>(string.Format("Treasure_M_Label{0}", IndexReward));
				CSTransform.SetSafeActive(treasureName, true);
				moneyLbl.text = string.Format("{0}", Money);
				Sum += Money;
			}
			this.reposition();
			return;
		}
		/// <summary>
		/// 中央寄せ
		/// </summary>
		private void reposition()
		{
			// The row is centered by the highest active box, not by how many boxes are active:
			// with boxes 0 and 1 active, the scan stops at index 1 and gives num 2.
			int size = m_Treasure.Length;
			int num = 0;
			for (int i = 0; i < size; ++i)
			{
				GameObject obj = m_Treasure[(size - 1) - i];
				if (obj.activeSelf)
				{
					num = size - i;
					break;
				}
			}
			int intervalH = 116;
			int intervalV = 90;
			int x = 0;
			int y = 0;

			// Example: num 1 gives (116, -45), num 2 gives (58, -45) and num 3 gives (0, -45);
			// four, five or no active boxes leave the parent at the origin.
			switch (num)
			{
				case 1:
					x = intervalH;
					y = -intervalV / 2;
					break;
				case 2:
					x = intervalH / 2;
					y = -intervalV / 2;
					break;
				case 3:
					x = 0;
					y = -intervalV / 2;
					break;
				default:
					x = 0;
					y = 0;
					break;
			}
			m_TreasureParent.transform.localPosition = new Vector3(x, y, 0);
		}
		public IEnumerator Execute(bool waitHide)
		{
			this.Show(0);
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);

			yield return new WaitForSeconds(0.15f);

			float auto_close_time = 1.2f;
			// The flag is cleared before waiting because Update leaves it untouched while
			// IsPlaying is true, so a press from an earlier run would otherwise end the loop at
			// once.
			m_ClosePress = false;
			while (true)
			{
				yield return null;

				// Frame time counts down the 1.2 second limit, so the panel closes by itself even
				// with no press.
				auto_close_time -= Time.deltaTime;

				if (this.ClosePress || auto_close_time <= 0f)
				{
					break;
				}
			}
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
			this.Hide(0.0f);

			// With waitHide, the caller is held one more frame if the hide is still playing, then
			// for a further 0.15 seconds.
			if (waitHide)
			{
				if (this.IsPlaying)
				{
					yield return null;
				}

				yield return new WaitForSeconds(0.15f);
			}
		}
		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}

			// Once initialized and not playing, the flag is rewritten every frame from the OK
			// button's release states or the back button, so it is true only on frames with such
			// input.
			if (this.IsPlaying)
			{
				return;
			}

			//アクションするまでおしてはいけない
			m_ClosePress = m_ControlButton.State == eBtnState.Release || m_ControlButton.State == eBtnState.HoldRelease || BackButton;
		}
	}
}
