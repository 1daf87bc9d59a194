/*
 * Wraps a quest-menu prefab that has menu, back and kunoichi buttons and a slot for a stamina
 * gauge. Awake finds the buttons and the slot by name through the prefab's indexer, and Start
 * marks initialization done. Each Update then turns every button's Release state into a press
 * flag, which callers poll through the read-only properties.
 */
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUICharaQuestMenu : aPrefabController
	{
		private Samurai.UI.cMbUIControlButton m_MenuButton;

		private Samurai.UI.cMbUIControlButton m_BackButton;

		private Samurai.UI.cMbUIControlButton m_KunoichiButton;

		private bool m_MenuPress;

		private bool m_BackPress;

		private bool m_KunoichiPress;

		private UnityEngine.GameObject m_StaminaParent;

		public cPrefabControllerHomeUICharaQuestMenu(Samurai.App.aSceneController parentScene) : base(parentScene)
		{
		}
		public bool MenuPress
		{
			get
			{
				return this.m_MenuPress;
			}
		}

		public bool BackPress
		{
			get
			{
				return this.m_BackPress;
			}
		}

		public bool KunoichiPress
		{
			get
			{
				return this.m_KunoichiPress;
			}
		}

		/// <summary>
		/// Adopts the gauge as a child controller and moves its object under the slot at local
		/// origin. This needs Awake to have run first, because m_StaminaParent is assigned there.
		/// </summary>
		public void SetStaminaGaugeParent(Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge stamina_gauge)
		{
			this.AddChildPrefabController(stamina_gauge);
			stamina_gauge.Object.transform.parent = this.m_StaminaParent.transform;
			stamina_gauge.Object.transform.localPosition = UnityEngine.Vector3.zero;
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer component = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			this.m_MenuButton = component.getGameObject("Menu").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_BackButton = component.getGameObject("Back").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_KunoichiButton = component.getGameObject("Kunoichi").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_StaminaParent = component.getGameObject("StaminaParent");
			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (!base.IsInitialize)
			{
				return;
			}

			if (this.IsPlaying)
			{
				return;
			}

			// The flags are recomputed every frame, so each one is true only on frames where its
			// button reports Release. While the early returns skip this code, the flags keep their
			// last values.
			this.m_MenuPress = (this.m_MenuButton.State == Samurai.eBtnState.Release);
			this.m_BackPress = (this.m_BackButton.State == Samurai.eBtnState.Release);
			this.m_KunoichiPress = (this.m_KunoichiButton.State == Samurai.eBtnState.Release);
		}
	}
}
