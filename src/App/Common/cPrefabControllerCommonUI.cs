/*
 * A list row that shows one named stat with a signed value, an increase or decrease marker, an
 * optional drill marker and an animated gain figure. Create loads the "UI/Common/UIParameterItem"
 * bundle and instantiates it bound to this controller. Awake then finds the child widgets by
 * indexer name and starts the row hidden, and Start ends initialization, which ShowItem waits for
 * before showing. SetParameter touches those widgets, so it must follow Awake, and ShowDiff acts
 * only once SetParameter has stored non-null data. ParameterItemData is the name and value pair
 * the row displays.
 */
using System.Collections;
using UnityEngine;
using Samurai.Sound;
using Samurai.App.Common;

using System;
using System.Collections.Generic;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIParameterItem : aPrefabController
	{
		private UISprite m_Increase;
		private UISprite m_Decrease;
		private UILabel m_Value;
		private UILabel m_Name;
		private UISprite m_Drill;

		private ParameterItemData m_Data;

		private UILabel m_DiffLabel;	// 増加差分
		private GameObject m_DiffObj;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerCommonUIParameterItem(aSceneController parentScene) : base(parentScene)
		{
		}

		public string Name
		{
			get
			{
				// Returns an empty string instead of null until SetParameter stores data.
				if (m_Data == null)
				{
					return string.Empty;
				}

				return m_Data.Name;
			}
		}

		/// <summary>
		/// プレハブ初期化
		/// </summary>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Increase = indexer.getComponent<UISprite>("Increase");
			m_Decrease = indexer.getComponent<UISprite>("Decrease");
			m_Value = indexer.getComponent<UILabel>("Value");
			m_Name = indexer.getComponent<UILabel>("Name");
			m_Drill = indexer.getComponent<UISprite>("Drill");
			m_DiffLabel = indexer.getComponent<UILabel>("Diff");
			m_DiffObj = indexer.getGameObject("Diff");

			// The row starts hidden; ShowItem shows it once Start has ended initialization.
			ShowInit();
		}

		public IEnumerator Create()
		{
			cResourceManager resourceMng = ParentScene.ResourceManager;
			string abName = "UI/Common/UIParameterItem";
			cAssetBundle ab = resourceMng.Load(abName, false);
			// Polls once per frame, so ab.Object is read only after loading has finished.
			while (ab.IsLoading)
			{
				yield return null;
			}

			resourceMng.InstantiatePrefabUI(ab.Object, this, eLayer.Generic, string.Empty);
			ab.Unload();
			yield break;
		}

		public IEnumerator ShowItem()
		{
			// Waits for Start to call InitializeEnd, so this may be started straight after Create.
			while (this.IsInitialize == false)
			{
				yield return null;
			}

			this.Show();
		}

		public void SetParameter(ParameterItemData data, bool isDrill = false)
		{
			m_Data = data;

			// The drill marker follows isDrill even when data is null.
			CSTransform.SetSafeActive(m_Drill.gameObject, isDrill);
			CSTransform.SetSafeActive(m_Name.gameObject, m_Data != null);
			CSTransform.SetSafeActive(m_Value.gameObject, m_Data != null);
			// With null data the name, the value and both markers are hidden, so at most the drill
			// marker remains visible.
			if (m_Data == null)
			{
				// ドリルありで通常装備では何もでない
				CSTransform.SetSafeActive(m_Increase.gameObject, false);
				CSTransform.SetSafeActive(m_Decrease.gameObject, false);
				return;
			}

			m_Name.text = m_Data.Name;
			// Zero is not positive: 0 shows "0" with the decrease marker, while 5 shows the
			// localized plus prefix then "5" with the increase marker.
			if (m_Data.Value > 0)
			{
				m_Value.text = Text.Get("HomeWeaponDetailPlus") + m_Data.Value.ToString();
				CSTransform.SetSafeActive(m_Increase.gameObject, true);
				CSTransform.SetSafeActive(m_Decrease.gameObject, false);
			}
			else
			{
				m_Value.text = m_Data.Value.ToString();
				CSTransform.SetSafeActive(m_Increase.gameObject, false);
				CSTransform.SetSafeActive(m_Decrease.gameObject, true);
			}
		}

		public void ShowDiff(int before, int after)
		{
			// 何もなければとりあえず何もしない
			if (m_Data == null)
			{
				return;
			}

			// 増加していなければとりあえず何もしない
			if (before >= after)
			{
				return;
			}

			// 増加差分表示
			m_DiffLabel.text = string.Format(Text.Get("HomeWeaponDetailDiff"), after - before);

			// アニメーション
			Utility.setupParamChangeObjAnimation(m_DiffObj);
		}

		/// <summary>
		/// 通常更新処理
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 通常更新処理
		/// </summary>
		public override void Update()
		{
			if (this.IsInitialize == false)
			{
				return;
			}

			if (this.IsPlaying == true)
			{
				return;
			}
		}
	}

	// 表示する奥義用のデータ
	public class ParameterItemData
	{
		private string m_Name;
		private int m_Value;

		public ParameterItemData(string name, int value)
		{
			this.Name = name;
			this.Value = value;
		}

		public string Name { get; private set; }	// ステータス名
		public int Value { get; private set; }		// 攻撃力加算値
	}
}
