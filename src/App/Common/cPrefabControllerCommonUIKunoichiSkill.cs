/*
 * One kunoichi skill entry in a scroll list, switchable between a collapsed frame and an expanded
 * frame that shows the flavor text. Set fills the icon, name and text from skill data, and
 * SetScrollView attaches both frames to a parent's scroll view and reparents the entry. Height
 * reports the shown frame's height for laying out the list. Update raises Press for one frame when
 * either the open or the close button is released; the caller decides whether to call Change.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiSkill : aPrefabController
	{
		#region フィールド

		private GameObject m_Frame1;
		private GameObject m_Frame2;

		private GameObject m_Icon;
		private GameObject m_Name;
		private GameObject m_Text;
		
		private cMbUIControlButton m_OpenButton;   // アイコンタップ中
		private cMbUIControlButton m_CloseButton;  // テキストタップ中
		private bool m_Press;
		private bool m_Expand;

		#endregion

		public cPrefabControllerCommonUIKunoichiSkill(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		/// <summary>
		/// タップ
		/// </summary>
		public bool Press
		{
			get { return m_Press; }
		}

		#region プロテクトメソッド

		public override void Awake()
		{
			m_Frame1 = SearchObjectFromName("Frame1");
			m_Frame2 = SearchObjectFromName("Frame2");

			m_Icon = SearchObjectFromName("Icon");
			m_Name = SearchObjectFromName("Name");
			m_Text = SearchObjectFromName("Text");
			
			m_OpenButton = CSTransform.GetSafeComponent<cMbUIControlButton>(SearchObjectFromName("Open"));
			m_CloseButton = CSTransform.GetSafeComponent<cMbUIControlButton>(SearchObjectFromName("Close"));

			// Entries start collapsed.
			Expand(false);
			ShowInit();
		}

		/// <summary>
		/// 最初のUpdate直前に呼ばれます
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム呼ばれます
		/// </summary>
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

			// Reset every frame, so Press is true only in the frame a button reports Release.
			m_Press = false;
			if (m_OpenButton.State == eBtnState.Release || m_CloseButton.State == eBtnState.Release)
			{
				m_Press = true;
			}
		}
		
		/// <summary>
		/// 切替
		/// </summary>
		public void Change()
		{
			// Flips between collapsed and expanded; callers can read Height afterwards to lay the
			// list out again.
			Expand(!m_Expand);
		}
		
		/// <summary>
		/// 切替
		/// </summary>
		public void Expand(bool flag)
		{
			m_Expand = flag;
			CSTransform.SetSafeActive(m_Frame1, !m_Expand);
			CSTransform.SetSafeActive(m_Frame2,  m_Expand);
		}

		/// <summary>
		/// 高さ
		/// </summary>
		public int Height
		{
			// Height of whichever frame is shown: Frame1 when collapsed, Frame2 when expanded.
			get { return (!m_Expand) ? m_Frame1.GetComponent<UISprite>().height : m_Frame2.GetComponent<UISprite>().height; }
		}
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// セット
		/// </summary>
		/// <param name="data"></param>
		public void Set(cKunoichiSkillData data)
		{
			string iconName = string.Empty;
			switch (data.Type)
			{
				case eSkillType.Quest:
					iconName = "SkillIcon02";
					break;
				case eSkillType.Support:
					iconName = "SkillIcon03";
					break;
				default:
					iconName = "SkillIcon01";
					break;
			}
			m_Icon.GetComponent<UISprite>().spriteName = iconName;
			m_Name.GetComponent<UILabel>().text = data.Name;
			m_Text.GetComponent<UILabel>().text = data.Flavor;
		}

		/// <summary>
		/// ListPanelの取得
		/// </summary>
		/// <param name="parent">スクロールビューを持つ親オブジェクト</param>
		public void SetScrollView(GameObject parent)
		{
			UIScrollView scroll = parent.GetComponent<UIScrollView>();
			// Both frames forward drags to the same scroll view, so the list scrolls whichever
			// frame is shown.
			m_Frame1.GetComponent<UIDragScrollView>().scrollView = scroll;
			m_Frame2.GetComponent<UIDragScrollView>().scrollView = scroll;
			this.Object.transform.parent = parent.transform;
		}

		#endregion
	}
}
