/*
 * Shows one row of the command level-up list. Create loads and instantiates the row prefab and
 * keeps the thumbnail it was given, and Awake finds the labels and anchors by name. SetData fills
 * them from one diff entry, so it needs both Create and Awake to have run.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUICommandLevelUpListItem : Samurai.App.aPrefabController
	{
		private UILabel m_CommandName;

		private UILabel m_CommandLevel;

		private UnityEngine.GameObject m_IconParent;

		private UnityEngine.GameObject m_CommandLevelUp;

		private cPrefabControllerCommonUICommandSkillButton m_Thumb;

		public cPrefabControllerHomeUICommandLevelUpListItem(Samurai.App.aSceneController parentScene) : base(parentScene)
		{
		}

		public IEnumerator Create(Samurai.eLayer layer, cPrefabControllerCommonUICommandSkillButton thumb)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UICommandLevelUpListItem", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
			m_Thumb = thumb;
			ab.Unload(false);
		}

		public void SetData(cSamurai samurai, cCommandSkillDiffData diffData, bool dispCommandLevelUp)
		{
			cCommandActionData data = cGameManager.GetInstance().ParamManager.getCommandActionData(diffData.CommandID);
			// Looks up the command definition by ID. The thumbnail is configured with it and then
			// moved under this row's icon anchor.
			m_Thumb.SetCommandData(samurai, data, diffData.CommandIndex, -1, false, false, true, false);
			m_CommandName.text = data.Name;
			// The localized format text receives the before level as argument 0 and the after
			// level as argument 1.
			m_CommandLevel.text = string.Format(Text.Get("ComposeCommandLevelUp"), diffData.BeforeLevel, diffData.AfterLevel);
			m_Thumb.setRootObject(this.m_IconParent, false);
			// Shows or hides the level-up marker according to the flag passed by the caller.
			CSTransform.SetSafeActive(m_CommandLevelUp, dispCommandLevelUp);
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer component = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_CommandName = component.getComponent<UILabel>("CommandName");
			m_CommandLevel = component.getComponent<UILabel>("CommandLevel");
			m_IconParent = component.getGameObject("IconParent");
			m_CommandLevelUp = component.getGameObject("CommandLevelUp");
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
		}
	}
}
