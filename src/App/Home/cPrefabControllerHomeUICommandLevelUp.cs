/*
 * Builds a grid of command-skill level-up rows and shows or hides them as one unit. Create loads
 * and instantiates the list prefab, whose Awake finds the grid, and attaches it under the given
 * root. SetCommandDiff clears the grid and builds one skill thumbnail and one row per diff entry,
 * parenting each row to the grid. ShowCommandList and HideCommandList toggle this controller,
 * every row and every thumbnail together. They need SetCommandDiff to have run first, since they
 * iterate the list and array it fills.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUICommandLevelUp : aPrefabController
	{
		private UIGrid m_Grid;

		private List<cPrefabControllerHomeUICommandLevelUpListItem> m_CommanSkillItems;

		private cPrefabControllerCommonUICommandSkillButton[] m_Thumbs;

		public cPrefabControllerHomeUICommandLevelUp(Samurai.App.aSceneController parentScene) : base(parentScene)
		{
		}
		public IEnumerator Create(Samurai.eLayer layer, UnityEngine.GameObject rootObj)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UICommandLevelUp", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
			this.setRootObject(rootObj, false);
			ab.Unload(false);
		}

		public IEnumerator SetCommandDiff(eLayer layer, cSamurai samurai, cCommandSkillDiffData[] diffData, aSceneController parentScene)
		{
			// Destroys the rows left under the grid by an earlier call before building new ones.
			foreach (UnityEngine.Transform transform in this.m_Grid.gameObject.transform)
			{
				base.Destroy(transform.gameObject);
			}
			// The array gets one slot per diff entry, and createArray fills it. Thumbnail i is
			// then paired with diffData[i] in the loop below.
			this.m_Thumbs = new cPrefabControllerCommonUICommandSkillButton[diffData.Length];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUICommandSkillButton.createArray(this.ParentScene, this.m_Thumbs, true, 0.5f, layer));
			this.m_CommanSkillItems = new List<cPrefabControllerHomeUICommandLevelUpListItem>();
			for (int i = 0; i < diffData.Length; i++)
			{
				cCommandSkillDiffData data = diffData[i];
				cPrefabControllerCommonUICommandSkillButton thumb = this.m_Thumbs[i];
				cPrefabControllerHomeUICommandLevelUpListItem listItem = new cPrefabControllerHomeUICommandLevelUpListItem(parentScene);
				yield return cGameManager.StartCoroutine(listItem.Create(layer, thumb));
				listItem.setRootObject(this.m_Grid.gameObject, false);
				// Only the first row shows the level-up marker. For example, with three entries,
				// rows 1 and 2 have it hidden.
				bool dispCommandLevelUp = i == 0;
				listItem.SetData(samurai, data, dispCommandLevelUp);
				this.m_CommanSkillItems.Add(listItem);
			}
			// Lays out the rows once, after all of them have been parented to the grid.
			this.m_Grid.Reposition();
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer component = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			this.m_Grid = component.getComponent<UIGrid>("Grid");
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

		public void ShowCommandList(float delay = 0f)
		{
			base.Show(delay);
			foreach (cPrefabControllerHomeUICommandLevelUpListItem i in this.m_CommanSkillItems)
			{
				i.Show(0f);
			}
			cLinqExtention.ForEach<cPrefabControllerCommonUICommandSkillButton>(this.m_Thumbs, delegate(cPrefabControllerCommonUICommandSkillButton x)
			{
				x.Show(0f);
			});
		}

		public void HideCommandList(float delay = 0f)
		{
			base.Hide(delay);
			foreach (cPrefabControllerHomeUICommandLevelUpListItem i in this.m_CommanSkillItems)
			{
				i.Hide(0f);
			}
			cLinqExtention.ForEach<cPrefabControllerCommonUICommandSkillButton>(this.m_Thumbs, delegate(cPrefabControllerCommonUICommandSkillButton x)
			{
				x.Hide(0f);
			});
		}
	}
}
