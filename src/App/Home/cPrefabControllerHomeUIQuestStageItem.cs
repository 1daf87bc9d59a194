/*
 * Drives one stage entry in a scrolling quest list, shrinking and shifting it when it sits outside
 * a central band of the scroll view. Entry places the item in a UIGrid and links its back object
 * to the UIScrollView, whose transform later gives the item's on-screen position. setQuest fills
 * the stage number and title, or hides the item when given null. Assigning FieldData then sets the
 * NEW badges, the life cost and the background sprite for that difficulty. Each Update after
 * initialisation samples the button for Press and, while the item is shown, recomputes the offset.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	/// <summary>
	/// プレファブのコントローラ: クエストのステージ項目
	/// </summary>
	public class cPrefabControllerHomeUIQuestStageItem : aPrefabController
	{
		/// <summary>
		/// The callback is checked only when an item scrolls back into the centre, so that the
		/// sound plays only once the initial scroll has ended.
		/// </summary>
		public cPrefabControllerHomeUIQuestStageItem(aSceneController parentScene, Func<bool> isInitScrollEnd) : base(parentScene)
		{
			this.m_IsInitScrollEnd = isInitScrollEnd;
		}

		public override void Awake()
		{
			// インデクサを取得.
			cMbUIControlIndexer Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			// 各種参照の取得.
			this.m_Back = Indexer.getGameObject("Back");
			this.m_Offset = Indexer.getGameObject("Offset");
            this.m_StageNum = Indexer.getGameObject("Stage/Num").GetComponent<UILabel>();
            this.m_LifeNum = Indexer.getGameObject("Life/Num").GetComponent<UILabel>();
			this.m_Title = Indexer.getGameObject("Title").GetComponent<UILabel>();
			// The button sits on the Back object, which Entry also links to the scroll view for
			// dragging.
			this.m_Button = this.m_Back.GetComponent<cMbUIControlButton>();
			this.m_BackSprite = Indexer.getComponent<UISprite>("BackSprite");
			this.m_New = Indexer.getGameObject("New");
			this.m_FadeNew = Indexer.getGameObject("FadeNew");

			// 初期化中に設定.
			this.ShowInit();
		}

		public override void Start()
		{
			// 初期化完了.
			this.InitializeEnd();
		}

		public override void Update()
		{
			// 初期化が完了していなければ抜ける.
			if (this.IsInitialize == false) return;

			// 再生中は抜ける.
			if (this.IsPlaying == true) return;

			// Sampled once per frame, only after initialisation and outside playback, so Press
			// reports a release seen in the last such frame.
			this.m_ButtonPress = this.m_Button.State == eBtnState.Release;

			if (this.IsShow) 
			{
				this.updateOffset();
			}
		}

		public void updateOffset()
		{
			// オフセットを更新
			float x;
			// Entry must run before the item is shown and updated, because only Entry sets
			// m_ViewParent. Example: view x -200 plus item x 300 gives 100, which is above 55, so
			// the item is drawn at scale 0.8 and moved 10 to the right; item x 180 gives -20,
			// inside the band, so it is drawn at full size.
			Vector3 vec = this.m_ViewParent.localPosition;
			x = vec.x + Object.transform.localPosition.x;
			// Caching the last x means the transforms are only rewritten when the position has
			// changed.
			if (this.m_X != x)
			{
				this.m_X = x;

				if (x < -cPrefabControllerHomeUIQuestStageItem.CenterWidth)
				{
					m_isSide = true;
					m_Offset.transform.localScale = new Vector3(cPrefabControllerHomeUIQuestStageItem.OffsetScale, cPrefabControllerHomeUIQuestStageItem.OffsetScale, 1);
					m_Offset.transform.localPosition = new Vector3(-cPrefabControllerHomeUIQuestStageItem.OffsetX, 0, 0);
				}
				else if (x > cPrefabControllerHomeUIQuestStageItem.CenterWidth)
				{
					m_isSide = true;
					m_Offset.transform.localScale = new Vector3(cPrefabControllerHomeUIQuestStageItem.OffsetScale, cPrefabControllerHomeUIQuestStageItem.OffsetScale, 1);
					m_Offset.transform.localPosition = new Vector3(cPrefabControllerHomeUIQuestStageItem.OffsetX, 0, 0);
				}
				else
				{
					// m_isSide is cleared whether or not the sound plays, so the sound plays at
					// most once each time the item returns to the centre.
					if (m_isSide == true)
					{
						if (m_IsInitScrollEnd())
						{
							SoundManager.PlaySE("se031"); 
						}
						m_isSide = false;
					}

					m_Offset.transform.localScale = Vector3.one;
					m_Offset.transform.localPosition = Vector3.zero;
				}
			}
		}

		public void Entry(UIScrollView view, UIGrid grid)
		{
			Object.transform.localPosition = Vector3.zero;
			// Resetting the position before AddChild stops a stale position from leaking into the
			// grid.
			grid.AddChild(Object.transform);
			m_Back.GetComponent<UIDragScrollView>().scrollView = view;
			m_ViewParent = view.gameObject.transform;
		}

		public void setQuest(cQuestInfomation Quest)
		{
			this.m_Quest = Quest;
			// Clearing the field data means that badges, life and background stay unchanged until
			// the caller sets FieldData for this quest.
			this.m_FieldData = null;

			if (Quest == null)
			{
				this.Hide(0.0f);
			}
			else
			{
				this.m_StageNum.text = this.m_Quest.Stage.ToString();
				this.m_Title.text = this.m_Quest.Title;
				CSTransform.SetSafeActive(m_New, false);
				CSTransform.SetSafeActive(m_FadeNew, false);
				this.Show(0.0f);
			}
		}

		public cQuestInfomation Quest
		{
			get { return this.m_Quest; }
		}

		public cFieldData FieldData
		{
			get { return this.m_FieldData; }
			// Setting the value also refreshes the visuals, so a caller only needs to assign it.
			set { this.m_FieldData = value; Apply(); }
		}

		public void Apply()
		{
			updateNew();
			updateLife();
			updateBack();
		}

		private void updateNew()
		{
			if (this.m_FieldData != null)
			{
				eQuestDifficulty d = this.m_FieldData.Difficulty;

				bool isNew = this.checkNew(d);
				CSTransform.SetSafeActive(m_New, isNew);
				CSTransform.SetSafeActive(m_FadeNew, isNew);
			}
		}

		public void updateLife()
		{
			if (this.m_FieldData != null)
			{
				int life = m_Quest.getAP(m_FieldData.Difficulty);
				m_LifeNum.text = life.ToString();
			}
		}

		private void updateBack()
		{
			if (this.m_FieldData != null)
			{
				// Normal, Hard and VeryHard each have their own sprite, and any other difficulty
				// falls through to the default case.
				string spriteName ="wi_cn_iteminfo5";
				switch(m_FieldData.Difficulty)
				{
				case eQuestDifficulty.Normal:
					spriteName = "wi_cn_iteminfo5";
					break;
				case eQuestDifficulty.Hard:
					spriteName = "wi_cn_iteminfo5_L2";
					break;
				case eQuestDifficulty.VeryHard:
					spriteName = "wi_cn_iteminfo5_L3";
					break;
				default:
					spriteName = "wi_cn_iteminfo5_L4";
					break;
				}

				m_BackSprite.spriteName = spriteName;
			}
		}

		public bool Press
		{
			get {return isEnabled && m_ButtonPress; }
		}

		public bool isEnabled
		{
			get
			{
				return this.m_Enabled;
			}
			set
			{
				this.m_Enabled = value;
				// When disabled, the button is set to drag-only and Press stays false, so the item
				// can still take drag input but cannot be chosen.
				this.m_Button.Mode = value ? eBtnInputMode.Input_Both : eBtnInputMode.Input_DragOnly;
			}
		}

        public bool checkPlayable(eQuestDifficulty d)
        {
            return this.m_Quest.checkPlayable(d, true);
        }

        public bool checkNew(eQuestDifficulty d)
        {
			// For a continuous quest that is not the last one, NEW means opened, playable and not
			// resumable; for every other quest, clearing the difficulty is what removes NEW.
			if(this.m_Quest.Continuous == true && this.m_Quest.isLast == false)
			{
				return this.m_Quest.isOpened && this.m_Quest.checkPlayable(d, true) && !this.m_Quest.checkResumable(d);
			}
			else
			{
				return this.m_Quest.isOpened && this.m_Quest.checkPlayable(d, true) && !this.m_Quest.checkQuestClear(d);
			}
        }

		/// <summary>
		/// Half-width of the central band, measured in the scroll view's local x units.
		/// </summary>
		private const int CenterWidth = 55;
		private const int OffsetX = 10;
		private const float OffsetScale = 0.8f;

		private Func<bool> m_IsInitScrollEnd;
		private cQuestInfomation m_Quest;
		private cFieldData m_FieldData = null;
        private Transform m_ViewParent;
		private cMbUIControlButton m_Button;
		private GameObject m_Offset;
		private GameObject m_Back;
		private GameObject m_New;
		private GameObject m_FadeNew;
        private UILabel m_StageNum;
        private UILabel m_LifeNum;
		private UILabel m_Title;
		private UISprite m_BackSprite;
		private bool m_ButtonPress = false;
		private bool m_isSide = false;
		private bool m_Enabled = false;
		private float m_X;
	}
}
