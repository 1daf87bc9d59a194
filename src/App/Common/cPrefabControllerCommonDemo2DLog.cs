/*
 * Runs a scrollable log window. Entry gives each log line controller the scroll view, grid and
 * view-area collider, registers it as a child and counts it. Reset lays out the grid again and
 * recomputes the scroll bounds. ResetScrollValue puts the scroll bar at 1 or 0 depending on
 * whether the entries fill the panel. Update hides the window when the close button is released.
 */
using System;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonDemo2DLog : aPrefabController
	{
		private cMbUIControlButton m_CloseButton;
		private UIPanel m_Panel;
		private UIScrollView m_View;
		private UIScrollBar m_Bar;
		private UIGrid m_Grid;
		/// <summary>
		/// Only Entry changes this, by adding one per log line.
		/// </summary>
		private int m_ChildCount;
		private Collider m_ViewArea;

        /* ================================================================== */
        /*! 
		 * @brief		コンストラクタ
		 */
        /* ================================================================== */

        public cPrefabControllerCommonDemo2DLog(aSceneController parentScene) : base(parentScene)
        {
		}

		/* ================================================================== */
		/*! 
		 * @brief		Awake
		 */
		/* ================================================================== */

		public override void Awake()
		{
			cMbUIControlIndexer ctrl = Object.GetComponent<cMbUIControlIndexer>();

			m_CloseButton = ctrl.getGameObject("CloseButton").GetComponent<cMbUIControlButton>();
			m_View = ctrl.getGameObject("ScrollView").GetComponent<UIScrollView>();
			// The scroll view and its clipping panel live on the same "ScrollView" object.
			m_Panel = ctrl.getGameObject("ScrollView").GetComponent<UIPanel>();
			m_Bar = ctrl.getGameObject("ScrollBar").GetComponent<UIScrollBar>();
			m_Grid = ctrl.getGameObject("Grid").GetComponent<UIGrid>();
			// The view area's BoxCollider is passed to each log line through Entry.
			m_ViewArea = ctrl.getGameObject("ViewArea").GetComponent<BoxCollider>();

			ShowInit();
		}

		/* ================================================================== */
		/*! 
		 * @brief		Start
		 */
		/* ================================================================== */
		
		public override void Start()
		{
			InitializeEnd();
		}

		/* ================================================================== */
		/*! 
		 * @brief		Update
		 */
		/* ================================================================== */

		public override void Update()
		{
			if(!IsInitialize)
			{
				return;
			}

			if(IsPlaying)
			{
				return;
			}

			if(m_CloseButton.State == eBtnState.Release)
			{
				Hide(0.0f);
			}
		}

		/* ================================================================== */
		/*! 
		 * @brief		リセット
		 */
		/* ================================================================== */
		
		public void Reset()
		{
			// The grid is repositioned first, so the scroll view resets against the new layout.
			m_Grid.Reposition ();
			m_View.ResetPosition();
			m_View.InitScrollBounds(false, true);
		}

		/* ================================================================== */
		/*! 
		 * @brief		ログの追加
		 */
		/* ================================================================== */
		
		public void Entry(cPrefabControllerCommonDemo2DLogOne child)
		{
			// The child receives the view, grid and view-area collider before it is registered,
			// then the count grows.
			child.Entry(m_View, m_Grid, m_ViewArea);

			AddChildPrefabController(child);
			m_ChildCount ++;
		}

		/* ================================================================== */
		/*! 
		 * @brief		スクロールバーの値を設定
		 */
		/* ================================================================== */
		
		public void ResetScrollValue()
		{
			// Number of rows the panel can show. A 600-high panel with 100-high cells gives 6, so
			// 6 or more entries set the bar to 1 and fewer set it to 0.
			float num = m_Panel.height / m_Grid.cellHeight;
			if(m_ChildCount >= num)
			{
				m_Bar.value = 1.0f;
			}
			else
			{
				m_Bar.value = 0.0f;
			}
		}
	}

}
