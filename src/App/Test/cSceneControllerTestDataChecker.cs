/*
 * Runs an unattended data check over the kunoichi, samurai and weapon parameter tables: each
 * usable entry's atlases and actor prefabs are loaded, shown briefly, then released before the
 * next entry. Exec drives the whole pass: it loads a battle point and binds on-screen sprites for
 * each atlas kind, and for every entry it pools load coroutines into a list that is polled each
 * frame until done. LoadActorCommon instantiates one actor into a slot of the inherited actor
 * array, attaches it to a battle point node and records the memory growth. LogCallBackHandler
 * counts warnings, errors and exceptions and quits on errors or exceptions.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.Sound;
using UnityEngine;

namespace Samurai.App.Test
{
    /// <summary>
    /// Derives from the weapon test controller, whose actor slot array, battle point instance and
    /// memory log fields are used here without being declared in this class.
    /// </summary>
    public class cSceneControllerTestDataChecker : cSceneControllerTestWeaponTest
    {
        public static bool ConsoleMode;
        
        /// <summary>
        /// Sprites found under UI Root in Exec; each is pointed at the current entry's atlas so
        /// that every atlas kind gets drawn once per entry.
        /// </summary>
        private UISprite m_mainAtlasSprite;
        private UISprite m_thumbAtlasSprite;
        private UISprite m_markAtlasSprite;
        private UISprite m_markAddAtlasSprite;
        private UISprite m_markBlurAtlasSprite;
        private UISprite m_spaAtlasSprite;
        /// <summary>
        /// Only its position is used, as the spot where the kunoichi quest marker is placed.
        /// </summary>
        private UIWidget m_miniKunoichiPoint;
        private cPrefabControllerHomeUIQuestMarker m_KunoichiMarker;
        /// <summary>
        /// Incremented by LogCallBackHandler; the error and exception totals are logged when Exec
        /// finishes.
        /// </summary>
        private int m_warningCount;
        private int m_errorCount;
        private int m_exceptionCount;
        
        /// <summary>
        /// Only waits for the base class to allow loading; all real loading happens per entry
        /// inside Exec.
        /// </summary>
        public override IEnumerator Load()
        {
            while (LoadWait == false)
                yield return null;

            LoadEnd();
        }

        /// <summary>
        /// Loads one actor prefab into slot index and records how much used memory the load added.
        /// The path comes from string.Format(fmt, param); callers pass an actor path as fmt with no
        /// arguments, so the path is used as is unless it contains braces. For the Battle scene the
        /// Battle common setting is loaded, for any other scene the Field setting.
        /// </summary>
        public IEnumerator LoadActorCommon(int index, string controller_name, cResourceManager.eActorScene actorScene, string fmt, params object[] param)
        {
            // Collecting garbage and letting ten frames pass before the baseline sample keeps
            // leftovers from the previous entry out of this actor's measured cost.
            cGameManager.GCCollect(true);
            
            {
                int count = 0;
                while (count < 10)
                {
                    yield return null;
                    count++;
                }
            }
            
            uint preTotalMemSize = Debug.getUsedMemorySize();
            
            cAssetBundle ab = ResourceManager.Load(string.Format(fmt, param));
            
            while (ab.IsLoading)
                yield return null;

            // A bundle without an object is unloaded and the coroutine ends; nothing is
            // instantiated, attached or measured for this slot.
            if (ab.Object == null)
            {
                ab.Unload();
                yield break;
            }
            
            // The controller name string selects the actor controller; this scene is passed as
            // owner and the actor goes on the 3D action layer.
            m_ActorController[index] = ResourceManager.InstantiatePrefabActor(ab.Object, actorScene, null, controller_name, this, eLayer.Action3D, string.Empty);
            m_ActorController[index].LoadRelatedResource(actorScene == cResourceManager.eActorScene.Battle ? eActorCommonSetting.Battle : eActorCommonSetting.Field);

            // Related resources must finish loading before the actor is attached to its node.
            while (m_ActorController[index].IsLoading)
                yield return null;

            // Slot index picks the node, so slot 2 attaches to Player/Samurai2; Exec loads the
            // battle point before any call here, so the node lookup has a target.
            Samurai.ThreeD.cMbBattlePointNode node = m_BattlePointInstance.GetTargetNode("Player/Samurai" + index);
            node.AttachActor(m_ActorController[index]);
            
            // The bundle is unloaded only after the actor instance exists and is attached.
            ab.Unload();
            ab = null;

            // A second collect and ten-frame wait let garbage from the load itself be freed before
            // the after sample.
            cGameManager.GCCollect(true);

            {
                int count = 0;
                while (count < 10)
                {
                    yield return null;
                    count++;
                }
            }
            
            Debug.Log(string.Format("now, before, sabun = {0}, {1}, {2}", Debug.getUsedMemorySize(), preTotalMemSize, Debug.getUsedMemorySize() - preTotalMemSize));
            
            // Growth is clamped to zero: with 120 before and 100 after, the long difference is -20
            // so size becomes 0, while the unchecked int cast on the next line passes -20.
            uint size = (long)Debug.getUsedMemorySize() - preTotalMemSize <= 0 ? 0 : Debug.getUsedMemorySize() - preTotalMemSize;
            
            m_memLog = Samurai.SDebug.cMemoryUsedChecker.Dump(size, (int)(Debug.getUsedMemorySize() - preTotalMemSize));
        }

        /// <summary>
        /// Runs the full check once and then quits the application; no other scene is entered from
        /// here.
        /// </summary>
        public override IEnumerator Exec()
        {
            while (ExecWait == false)
                yield return null;

            while (IsFirstShowWait())
                yield return null;

            GenericUI.FadeIn(0);
            
            // Register initialisation finishes before any parameter data is read below.
            yield return cGameManager.StartCoroutine(cGameManager.GetInstance().initializeRegister());

            m_KunoichiMarker = new cPrefabControllerHomeUIQuestMarker(this);

            // Subscribed before any asset loads, so failures anywhere in the pass reach the
            // counters.
            Application.logMessageReceived += LogCallBackHandler;
            {
                // Battle point 0 supplies the Player/Samurai nodes that LoadActorCommon attaches
                // actors to.
                cAssetBundle ab = ResourceManager.Load("BattlePoint/BattlePoint" + (int)0);
                
                while (ab.IsLoading)
                    yield return null;
                
                m_BattlePointInstance = ResourceManager.InstantiateBattlePoint(ab.Object, Vector3.zero, Quaternion.identity, eLayer.Action3D, string.Empty);
                
                ab.Unload();
            }
            
            // GameObject.Find returns null for a missing path, so each of these objects has to
            // exist under UI Root or the GetComponent call throws.
            m_mainAtlasSprite = GameObject.Find("UI Root/MainAtlas").GetComponent<UISprite>();
            m_thumbAtlasSprite = GameObject.Find("UI Root/ThumbAtlas").GetComponent<UISprite>();
            m_markAtlasSprite = GameObject.Find("UI Root/MarkAtlas").GetComponent<UISprite>();
            m_markAddAtlasSprite = GameObject.Find("UI Root/MarkAddAtlas").GetComponent<UISprite>();
            m_markBlurAtlasSprite = GameObject.Find("UI Root/MarkBlurAtlas").GetComponent<UISprite>();
            m_spaAtlasSprite = GameObject.Find("UI Root/SpaAtlas").GetComponent<UISprite>();
            m_miniKunoichiPoint = GameObject.Find("UI Root/MiniKunoichi").GetComponent<UIWidget>();

            cAssetBundle.DlcErrorFromResourceRoad = true;
            // The marker is created once, for the first kunoichi, and placed at the mini kunoichi
            // widget; the loop below only changes it per entry.
            yield return cGameManager.StartCoroutine(m_KunoichiMarker.create(eKunoichi.No001));
            m_KunoichiMarker.Position = m_miniKunoichiPoint.transform.position;
            
            yield return null;
            
            m_KunoichiMarker.Show(0);
            
            // The body runs at most once because of the break at its end, and is skipped entirely
            // if the scene is already being destroyed.
            while (IsDestroy == false)
            {
                // Kunoichi IDs 0 to 9 are tried; missing and unpublished entries are skipped.
                for (int i = 0; i < 10; ++i)
                {
                    cKunoichiData kunoichi = ParamManager.getKunoichiData((eKunoichi)i);
                    
                    if (kunoichi == null)
                        continue;

                    if (kunoichi.IsPublished == false)
                        continue;

                    // The six atlas loads and the marker change are pooled into one list and
                    // advanced together; cCoroutine.Run is polled once per frame until it returns
                    // false.
                    ArrayList arrList = new ArrayList();
                    cCoroutine.Pool(kunoichi.loadAtlas(), arrList);
                    cCoroutine.Pool(kunoichi.loadThumbAtlas(), arrList);
                    cCoroutine.Pool(kunoichi.loadMarkAddAtlas(), arrList);
                    cCoroutine.Pool(kunoichi.loadMarkAtlas(), arrList);
                    cCoroutine.Pool(kunoichi.loadMarkBlurAtlas(), arrList);
                    cCoroutine.Pool(kunoichi.loadSpaAtlas(), arrList);
                    cCoroutine.Pool(m_KunoichiMarker.change((eKunoichi)i), arrList);
                    
                    while (cCoroutine.Run(arrList))
                    {
                        yield return null;
                    }

                    // One extra frame passes before the changed marker is repositioned and shown.
                    yield return null;
                    
                    m_KunoichiMarker.Object.transform.position = m_miniKunoichiPoint.transform.position;
                    m_KunoichiMarker.Show(0);
                    
                    // Each sprite is pointed at the newly loaded atlas with a fixed sprite name;
                    // the thumbnail, mark and spa sprites are resized to the size the data reports
                    // for that name.
                    m_mainAtlasSprite.atlas = kunoichi.getAtlas();
                    m_mainAtlasSprite.spriteName = "all";
                    
                    m_thumbAtlasSprite.atlas = kunoichi.getThumbAtlas();
                    m_thumbAtlasSprite.spriteName = "thumbnail";
                    Vector2 size = kunoichi.getThumbAtlasSize("thumbnail");
                    m_thumbAtlasSprite.width = (int)size.x;
                    m_thumbAtlasSprite.height = (int)size.y;
                    
                    m_markAtlasSprite.atlas = kunoichi.getMarkAtlas();
                    m_markAtlasSprite.spriteName = "mark";
                    size = kunoichi.getMarkAtlasSize("mark");
                    m_markAtlasSprite.width = (int)size.x;
                    m_markAtlasSprite.height = (int)size.y;

                    // The add and blur mark sprites reuse the size read for the plain mark sprite.
                    m_markAddAtlasSprite.atlas = kunoichi.getMarkAddAtlas();
                    m_markAddAtlasSprite.spriteName = "mark";
                    m_markAddAtlasSprite.width = (int)size.x;
                    m_markAddAtlasSprite.height = (int)size.y;

                    m_markBlurAtlasSprite.atlas = kunoichi.getMarkBlurAtlas();
                    m_markBlurAtlasSprite.spriteName = "mark_blur";
                    m_markBlurAtlasSprite.width = (int)size.x;
                    m_markBlurAtlasSprite.height = (int)size.y;
                    
                    m_spaAtlasSprite.atlas = kunoichi.getSpaAtlas();
                    // The spa sprite name carries the kunoichi index in three digits, so index 3
                    // gives tw_tegata_003.
                    m_spaAtlasSprite.spriteName = string.Format("tw_tegata_{0:000}", i);
                    size  = kunoichi.getSpaAtlasSize(m_spaAtlasSprite.spriteName);
                    m_spaAtlasSprite.width = (int)size.x;
                    m_spaAtlasSprite.height = (int)size.y;
                    
                    // The same list is reused to pool four actor loads in slots 0 to 3: battle,
                    // field and home actors from the actor path, and a home-scene actor from the
                    // spa actor path.
                    cCoroutine.Pool(LoadActorCommon(0, "Battle.cMbActorControllerCommonKunoichi", cResourceManager.eActorScene.Battle, kunoichi.ActorPath), arrList);
                    cCoroutine.Pool(LoadActorCommon(1, "Field.cMbFieldActor", cResourceManager.eActorScene.Field, kunoichi.ActorPath), arrList);
                    cCoroutine.Pool(LoadActorCommon(2, "Home.cMbActorControllerHomeKunoichi", cResourceManager.eActorScene.Home, kunoichi.ActorPath), arrList);
                    cCoroutine.Pool(LoadActorCommon(3, "Home.cMbActorControllerOnsenKunoichi", cResourceManager.eActorScene.Home, kunoichi.ActorSpaPath), arrList);
                    
                    while (cCoroutine.Run(arrList))
                    {
                        yield return null;
                    }
                    
                    // A voice plays and the actors stay on screen for three seconds before
                    // teardown.
                    cSoundManager.GetInstance().PlayVoice("kunoichi_kyara_0003", false, "EventVoice", "default");
                    
                    yield return new WaitForSeconds(3);
                    
                    // Destroy
                    {
                        // Teardown destroys all four actors immediately and releases every atlas
                        // loaded for this entry, so the next kunoichi starts from the same
                        // baseline.
                        UnityEngine.Object.DestroyImmediate(m_ActorController[0].gameObject);
                        UnityEngine.Object.DestroyImmediate(m_ActorController[1].gameObject);
                        UnityEngine.Object.DestroyImmediate(m_ActorController[2].gameObject);
                        UnityEngine.Object.DestroyImmediate(m_ActorController[3].gameObject);
                        kunoichi.releaseAtlas();
                        kunoichi.releaseThumbAtlas();
                        kunoichi.releaseMarkAddAtlas();
                        kunoichi.releaseMarkAtlas();
                        kunoichi.releaseMarkBlurAtlas();
                        kunoichi.releaseSpaAtlas();
                    }
                    
                    cMbMemoryWarningReciever.UnusedUnloadMemory();
                    
                    Debug.Log("eKunoichi." + kunoichi.ID + " OK!");
                }
                
                // After the kunoichi pass the marker and the mark and spa sprite components are
                // destroyed; only the main and thumbnail sprites are used by the samurai and
                // weapon passes. Destroy on a component removes that component, not its
                // GameObject.
                m_KunoichiMarker.Destroy(true);
                m_KunoichiMarker = null;
                GameObject.Destroy(m_markAtlasSprite);
                m_markAtlasSprite = null;
                GameObject.Destroy(m_markAddAtlasSprite);
                m_markAddAtlasSprite = null;
                GameObject.Destroy(m_markBlurAtlasSprite);
                m_markBlurAtlasSprite = null;
                GameObject.Destroy(m_spaAtlasSprite);
                m_spaAtlasSprite = null;
                
                // Samurai IDs 0 to 999 are tried; missing entries and entries with SortNo 0 are
                // skipped.
                for (int i = 0; i < 1000; ++i)
                {
                    cSamuraiData samurai = ParamManager.getSamuraiData((eSamurai)i);
                    
                    if (samurai == null)
                        continue;
                    
                    if (samurai.SortNo == 0)
                        continue;
                    
                    ArrayList arrList = new ArrayList();
                    cCoroutine.Pool(samurai.loadAtlas(), arrList);
                    cCoroutine.Pool(samurai.loadThumbAtlas(), arrList);
                    
                    while (cCoroutine.Run(arrList))
                    {
                        yield return null;
                    }
                    
                    m_mainAtlasSprite.atlas = samurai.getAtlas();
                    m_mainAtlasSprite.spriteName = "all";
                    
                    m_thumbAtlasSprite.atlas = samurai.getThumbAtlas();
                    m_thumbAtlasSprite.spriteName = "thumbnail";
                    
                    // Only IDs up to 900 load actors, with the battle actor in slot 0 and the home
                    // town actor in slot 1; higher IDs only show their atlases for 0.1 seconds.
                    if (i <= 900)
                    {
                        arrList = new ArrayList();
                        cCoroutine.Pool(LoadActorCommon(0, "Battle.cMbActorControllerCommonSamurai", cResourceManager.eActorScene.Battle, samurai.ActorPath), arrList);
                        cCoroutine.Pool(LoadActorCommon(1, "Home.cMbActorControllerHomeTown", cResourceManager.eActorScene.Home, samurai.ActorPath), arrList);
                        
                        while (cCoroutine.Run(arrList))
                        {
                            yield return null;
                        }
                        
                        cSoundManager.GetInstance().PlayVoice(string.Empty, false, string.Empty, string.Empty);
                        
                        yield return new WaitForSeconds(0.1f);
                        
                        UnityEngine.Object.DestroyImmediate(m_ActorController[0].gameObject);
                        UnityEngine.Object.DestroyImmediate(m_ActorController[1].gameObject);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }

                    samurai.releaseAtlas();
                    samurai.releaseThumbAtlas();
                    
                    // Collect, wait for finalizers, then collect again so objects released by
                    // finalizers are reclaimed too; Unity is then asked to unload assets no longer
                    // referenced before the next entry loads.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();
                    
                    Debug.Log("eSamurai." + samurai.ID + " OK!");
                }

                // Weapon IDs 0 to 2000 inclusive are tried, with the same skip rules as the
                // samurai pass.
                for (int i = 0; i < 2001; ++i)
                {
                    cWeaponData weapon = ParamManager.getWeaponData((eWeapon)i);

                    if (weapon == null)
                        continue;

                    if (weapon.SortNo == 0)
                        continue;
                    
                    ArrayList arrList = new ArrayList();
                    cCoroutine.Pool(weapon.loadAtlas(), arrList);
                    cCoroutine.Pool(weapon.loadThumbAtlas(), arrList);
                    
                    while (cCoroutine.Run(arrList))
                    {
                        yield return null;
                    }
                    
                    m_mainAtlasSprite.atlas = weapon.getAtlas();
                    m_mainAtlasSprite.spriteName = "all";
                    
                    m_thumbAtlasSprite.atlas = weapon.getThumbAtlas();
                    m_thumbAtlasSprite.spriteName = "thumbnail";

                    string controller_name = null;
                    // The weapon type selects the battle controller; Sword and any type not listed
                    // here use the sword controller.
                    switch (weapon.Type)
                    {
                        case eWeaponType.Sword:
                        default:
                            controller_name = "Battle.cMbActorControllerCommonWeaponSword";
                            break;
                        case eWeaponType.Axe:
                            controller_name = "Battle.cMbActorControllerCommonWeaponAxe";
                            break;
                        case eWeaponType.Spear:
                            controller_name = "Battle.cMbActorControllerCommonWeaponSpear";
                            break;
                        case eWeaponType.Bow:
                            controller_name = "Battle.cMbActorControllerCommonWeaponBow";
                            break;
                        case eWeaponType.Gun:
                            controller_name = "Battle.cMbActorControllerCommonWeaponGun";
                            break;
                        case eWeaponType.Staff:
                            controller_name = "Battle.cMbActorControllerCommonWeaponStaff";
                            break;
                    }

                    if (controller_name != null)
                    {
                        arrList = new ArrayList();
                        // Slot 0 receives the battle actor and slot 1 the field weapon actor, both
                        // built from the weapon's actor path; they are destroyed as soon as both
                        // loads end, with no display delay.
                        cCoroutine.Pool(LoadActorCommon(0, controller_name, cResourceManager.eActorScene.Battle, weapon.ActorPath), arrList);
                        cCoroutine.Pool(LoadActorCommon(1, "Field.cMbFieldActorWeapon", cResourceManager.eActorScene.Field, weapon.ActorPath), arrList);
                        
                        while (cCoroutine.Run(arrList))
                        {
                            yield return null;
                        }
                        
                        UnityEngine.Object.DestroyImmediate(m_ActorController[0].gameObject);
                        UnityEngine.Object.DestroyImmediate(m_ActorController[1].gameObject);
                    }
                    
                    weapon.releaseAtlas();
                    weapon.releaseThumbAtlas();
                    
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();
                    
                    // The log shows both the enum name and its numeric value.
                    Debug.Log("eWeapon." + weapon.ID + "(" + (int)(weapon.ID) + ") OK!");
                }
                
                yield return null;
                break;
            }

            // Reached after the single pass, or at once if the scene was being destroyed; memory
            // tracking is switched off and the totals are logged before quitting.
            Samurai.SDebug.cMemoryUsedChecker.MemoryCheckerEnabled = false;
            
            Debug.Log("DLC Data Test Complete");
            Debug.Log("error count : " + m_errorCount);
            Debug.Log("exception count : " + m_exceptionCount);

            Application.Quit();
        }

        /// <summary>
        /// Plain logs are ignored and warnings are only counted. Any error or exception is counted
        /// and calls Application.Quit, so one failure ends the check; in the Unity editor
        /// Application.Quit has no effect, and the check carries on.
        /// </summary>
        public void LogCallBackHandler( string condition, string stackTrace, LogType type )
		{
			if (type == LogType.Log)
				return;

			if (type == LogType.Warning)
			{
				++m_warningCount;
			}
			
			if (type == LogType.Error)
			{
				++m_errorCount;
                Application.Quit();
			}
			
			if (type == LogType.Exception)
			{
				++m_exceptionCount;
                Application.Quit();
			}
		}
    }
}
