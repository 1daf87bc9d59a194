/*
 * Table that maps each scene name to a delegate building that scene's controller. The constructor
 * fills one fixed array of name and factory pairs, exposed through List. BOOT_SCENE_NAME names one
 * of those entries. Controllers are created only when a Factory delegate is invoked, never when
 * the table is built.
 */
using System.Collections.Generic;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.App.PVP;
using Samurai.App.Test;
using Samurai.App.Title;
using Samurai.App.Tower;

namespace Samurai.App
{
    public class cSceneFactory
    {
		/// <summary>
		/// Matches the "TitleEntryPoint" entry below; renaming either one requires changing the
		/// other so this name still matches a SceneName in the table.
		/// </summary>
		public static string BOOT_SCENE_NAME = "TitleEntryPoint";
        /// <summary>
        /// Returns the array built in the constructor, not a copy, so replacing an element through
        /// List changes this factory's table.
        /// </summary>
        public cContainer[] List
        {
            get { return m_sceneFactory; }
        }

        /// <summary>
        /// Filled once per cSceneFactory instance, so each instance holds its own array of
        /// containers.
        /// </summary>
        cContainer[] m_sceneFactory;
        /// <summary>
        /// Only delegates are created here. Each call to an entry's Factory constructs a new
        /// controller rather than returning a shared one.
        /// </summary>
        public cSceneFactory()
        {
            // The length 46 must equal the number of entries, or the array initializer fails to
            // compile; add or remove entries together with this count.
            m_sceneFactory = new cContainer[46] {
                new cContainer("BattleMain",new dFactoryMethod(() =>{
                    // Entries are in alphabetical order of scene name, and each lambda builds the
                    // controller class named "cSceneController" followed by that name, for example
                    // "BattleMain" to cSceneControllerBattleMain.
                    return new cSceneControllerBattleMain();
                })),
                new cContainer("CommonDemo2DMain",new dFactoryMethod(() =>{
                    return new cSceneControllerCommonDemo2DMain();
                })),
                new cContainer("CommonDemoMain",new dFactoryMethod(() =>{
                    return new cSceneControllerCommonDemoMain();
                })),
                new cContainer("CommonHelp",new dFactoryMethod(() =>{
                    return new cSceneControllerCommonHelp();
                })),
                new cContainer("CommonKunoichiDetail",new dFactoryMethod(() =>{
                    return new cSceneControllerCommonKunoichiDetail();
                })),
                new cContainer("CommonMovieMain", 	new dFactoryMethod(() => {
                    return new cSceneControllerCommonMovieMain();
                })),
       			new cContainer("CommonUIKunoichiIntimacy",new dFactoryMethod(() =>{
                    return new cSceneControllerCommonUIKunoichiIntimacy();
                })),
				new cContainer("FieldMain",new dFactoryMethod(() =>{
                    return new cSceneControllerFieldMain();
                })),
				new cContainer("FieldResult",new dFactoryMethod(() =>{
                    return new cSceneControllerFieldResult();
                })),
				new cContainer("FieldWaveMain",new dFactoryMethod(() =>{
                    return new cSceneControllerFieldWaveMain();
                })),
                new cContainer("HomeCasino",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeCasino();
                })),
                new cContainer("HomeCatalog",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeCatalog();
                })),
                new cContainer("HomeFriendList",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeFriendList();
                })),
                new cContainer("HomeFusionEvolve",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeFusionEvolve();
                })),
                new cContainer("HomeFusionUpgrade",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeFusionUpgrade();
                })),
                new cContainer("HomeGacha",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeGacha();
                })),
                new cContainer("HomeGiftBox",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeGiftBox();
                })),
                new cContainer("HomeInventry",new dFactoryMethod(() =>{
                    // The name is spelled "HomeInventry" both here and in the class it builds, so
                    // any other scene reference must use this exact string.
                    return new cSceneControllerHomeInventry();
                })),
                new cContainer("HomeMain",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeMain();
                })),
                new cContainer("HomeMarket",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeMarket();
                })),
                new cContainer("HomeMedalStore",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeMedalStore();
                })),
                new cContainer("HomeMigrate",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeMigrate();
                })),
                new cContainer("HomeMultiPlay",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeMultiPlay();
                })),
                new cContainer("HomeMyPageStore",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeMyPageStore();
                })),
                new cContainer("HomeOptionTop",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeOptionTop();
                })),
                new cContainer("HomePartyOrganization",new dFactoryMethod(() =>{
                    return new cSceneControllerHomePartyOrganization();
                })),
                new cContainer("HomePharmacy",new dFactoryMethod(() =>{
                    return new cSceneControllerHomePharmacy();
                })),
                new cContainer("HomePlayerProfile",new dFactoryMethod(() =>{
                    return new cSceneControllerHomePlayerProfile();
                })),
                new cContainer("HomeQuestSelect",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeQuestSelect();
                })),
                new cContainer("HomeScenarioSelect", new dFactoryMethod(() => {
                    return new cSceneControllerHomeScenarioSelect();
                })),
                new cContainer("HomeSettings",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeSettings();
                })),
                new cContainer("HomeSmith",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeSmith();
                })),
                new cContainer("HomeSpa",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeSpa();
                })),
                new cContainer("HomeStore",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeStore();
                })),
                new cContainer("HomeTraining",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeTraining();
                })),
                new cContainer("HomeUnitGrowthDetail",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeUnitGrowthDetail();
                })),
                new cContainer("HomeWeaponList",new dFactoryMethod(() =>{
                    return new cSceneControllerHomeWeaponList();
                })),
                new cContainer("PVPMain",new dFactoryMethod(() =>{
                    return new cSceneControllerPVPMain();
                })),
                new cContainer("TestDebug",new dFactoryMethod(() =>{
                    return new cSceneControllerTestDebug();
                })),
                new cContainer("TestDemoViewer",new dFactoryMethod(() =>{
                    return new cSceneControllerTestDemoViewer();
                })),
                new cContainer("TitleDataDownloadMain",new dFactoryMethod(() =>{
                    return new cSceneControllerTitleDataDownloadMain();
                })),
                new cContainer("TitleEntryPoint",new dFactoryMethod(() =>{
                    // This is the entry that BOOT_SCENE_NAME refers to.
                    return new cSceneControllerTitleEntryPoint();
                })),
                new cContainer("TitleLoginBonus",new dFactoryMethod(() =>{
                    return new cSceneControllerTitleLoginBonus();
                })),
                new cContainer("TitleMain",new dFactoryMethod(() =>{
                    return new cSceneControllerTitleMain();
                })),
                new cContainer("TitleTutorial",new dFactoryMethod(() =>{
                    return new cSceneControllerTitleTutorial();
                })),
                new cContainer("TowerMain",new dFactoryMethod(() =>{
                    return new cSceneControllerTowerMain();
                })),
            };
        }

        /// <summary>
        /// Pairs one scene name with its factory delegate. Both are set in the constructor and
        /// exposed read-only, so a container never changes after creation.
        /// </summary>
        public class cContainer
        {
            private string m_sceneName;
            private dFactoryMethod m_factory;
            /// <summary>
            /// Values are stored as given; null and duplicate names are not rejected here, so the
            /// table relies on the list above having one entry per name.
            /// </summary>
            public cContainer(string _sceneName, dFactoryMethod _factory)
            {
                m_sceneName = _sceneName;
                m_factory = _factory;
            }

            public string SceneName { get { return m_sceneName; } }
            public dFactoryMethod Factory { get { return m_factory; } }
        }

        /// <summary>
        /// Takes no arguments and returns the base aSceneController, so factories for every
        /// concrete scene controller fit in one array element type.
        /// </summary>
        public delegate aSceneController dFactoryMethod();
    }
}
