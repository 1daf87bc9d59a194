/*
 * Shows the profile of a material weapon: rarity, name, type and element icons, a fixed type
 * label, flavor text and how many copies the player owns. Create instantiates its prefab, and
 * Awake caches the named widgets that SetProfile fills.
 */
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Common
{
  public class cPrefabControllerCommonUIWeaponDetailMaterialProfile : aPrefabController
  {
    #region CLASS CONST
    /// <summary>
    /// Fixed local position used by SetCatalogPosition to place the window for catalog display.
    /// </summary>
    private const float CATALOG_POS_X = -235;
    private const float CATALOG_POS_Y = 248;
    #endregion
    private cWeapon m_Weapon;
    private cMbUIControlIndexer m_Indexer;
    private UILabel m_IntroInfo;
    private UILabel m_Name;
    private UILabel m_Possess;
    private UILabel m_Type;
    private UnityEngine.GameObject m_Window;
    private cMbUICommonRarity m_Rarity;
    private UISprite m_Element;
    private UISprite m_WeaponType;
    private bool m_IsEasy;
 
    public cPrefabControllerCommonUIWeaponDetailMaterialProfile(aSceneController parentScene)
      : base(parentScene)
    {
    }
  
    public System.Collections.IEnumerator Create()
    {
      var resourceManager = ParentScene.ResourceManager;
      cAssetBundle asset = null;
  
      asset = resourceManager.Load("UI/Common/UIWeaponDetailMaterialProfile", false);
      while (asset.IsLoading)
      {
        yield return null;
      }
      resourceManager.InstantiatePrefabUI(asset.Object, this);
      asset.Unload(false);
    }

    public void SetProfile(cWeapon weapon)
    {
      // The intro text is cleared before the null check, so a null weapon leaves an empty
      // description while the other labels keep their old values.
      m_Weapon = weapon;
   
      m_IntroInfo.text = string.Empty;
      if (m_Weapon == null)
      {
        return;
      }
   
      m_Rarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax());
      m_Name.text = m_Weapon.Data.Name;
      m_WeaponType.spriteName = Utility.getWeaponTypeIconName(m_Weapon.Type);
      m_Element.spriteName = Utility.getElementIconName(m_Weapon.Element);
      m_Type.text = Text.Get("CommonWeaponTypeLevelup");
   
      //同じ武具を持ってる数取得
      var weaponlist = this.ParamManager.Player.WeaponList;
      var intHasCount = 0;
      foreach (var weaponInfo in weaponlist) {
        if (weaponInfo.ID == m_Weapon.ID) {
          intHasCount++;
        }
      }
      m_Possess.text = intHasCount.ToString();
      m_IntroInfo.text = m_Weapon.Data.Flavor;
    }
    
    public void SetCatalogPosition()
    {
      m_Window.transform.localPosition = new UnityEngine.Vector3(CATALOG_POS_X, CATALOG_POS_Y);
    }

    public override void Awake()
    {
      m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
      m_IntroInfo = m_Indexer.getComponent<UILabel>("IntroInfo");
      m_Name = m_Indexer.getComponent<UILabel>("Name");
      m_Possess = m_Indexer.getComponent<UILabel>("Possess");
      m_Type = m_Indexer.getComponent<UILabel>("Type");
      m_Window = m_Indexer.getGameObject("Window");
      m_Rarity = m_Indexer.getComponent<cMbUICommonRarity>("Rarity");
      m_Element = m_Indexer.getComponent<UISprite>("Element");
      m_WeaponType = m_Indexer.getComponent<UISprite>("WeaponType");

      ShowInit();
    }

    public override void Start()
    {
      InitializeEnd();
    }

    public override void Update()
    {
      if (! IsInitialize)
      {
        return;
      }
      // The panel has no per-frame behaviour. It only keeps the standard initialised and playing
      // guards.
      if (IsPlaying)
      {
        return;
      }
    }
  }
}
