/*
 * Icon for a material item. SetMaterial resolves the item's data by ID from the game parameter
 * manager and starts loading its thumbnail atlas without waiting for it; OnDestroy releases that
 * atlas.
 */
namespace Samurai.App.Common
{
	using Samurai.UI;

	public class cPrefabControllerCommonUIItemIconMaterialItem : aPrefabControllerCommonUIItemIcon
	{
		//! 素材データ
		private cMaterialItemData m_materilItemData;

		public cPrefabControllerCommonUIItemIconMaterialItem(aSceneController parentScene) : base(parentScene) { }

		public cMaterialItemData material
		{
			get { return m_materilItemData; }
		}

		public void SetMaterial(eMaterialItem itemID)
		{			
			cGameParamManager		pm = cGameManager.GetInstance().ParamManager;
			m_materilItemData = pm.getMaterialItemData(itemID);
			// The coroutine is not awaited, so the thumbnail appears some frames after this call
			// returns.
			cGameManager.StartCoroutine(loadThumbAtlas(m_materilItemData));
		}

		public override void Awake()
		{
			base.Awake();

			ShowInit();
		}

		public override void OnDestroy()
		{
			releaseThumbAtlas();
		}
	}
}
