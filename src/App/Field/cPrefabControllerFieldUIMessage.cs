/*
 * Shows a text message for a fixed time. Print sets the label, arms a three-second countdown,
 * shows the prefab and plays a sound; Update subtracts frame time and hides the message when the
 * countdown reaches zero.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールド情報：メッセージ描画処理
	/// </summary>
	public class cPrefabControllerFieldUIMessage : aPrefabController
	{
		// 何秒表示するか
		private const float DispCount = 3.0f;

		private UILabel m_Label;
		private float m_Count;

		public cPrefabControllerFieldUIMessage(aSceneController parentScene)
			: base(parentScene)
		{
		}


		public override void Awake()
		{
			m_Label = SearchObjectFromName("Text").GetComponent<UILabel>();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}

			// The countdown pauses while IsPlaying is true, because Update returns early. A new
			// Print restarts the countdown at three seconds.
			if (m_Count > 0.0f)
			{
				m_Count -= UnityEngine.Time.deltaTime;
				if (m_Count <= 0.0f)
				{
					Hide(0.0f);
				}
			}
		}

		public void Print(string text)
		{
			m_Label.text = text;
			m_Count = DispCount;
			Show(0.0f);
			SoundManager.PlaySE("se023", false, string.Empty, string.Empty);
		}
	}
}
