/*
 * Icon for a mobile item. Its thumbnail atlas is loaded, without waiting, when SetItemData is
 * called, and released in OnDestroy.
 */
namespace Samurai.App.Common
{
	using Samurai.UI;

	public class cPrefabControllerCommonUIItemIconMobileItem : aPrefabControllerCommonUIItemIcon
	{
		public cPrefabControllerCommonUIItemIconMobileItem(aSceneController parentScene) : base(parentScene) { }

		public override void Awake()
		{
			base.Awake();

			ShowInit();
		}

		public void SetItemData(cMobileItemData itemData)
		{
			cGameManager.StartCoroutine(loadThumbAtlas(itemData));
		}

		public override void OnDestroy()
		{
			releaseThumbAtlas();
		}
	}
}
