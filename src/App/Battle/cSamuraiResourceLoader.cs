/*
 * Loads one samurai character into the current scene as a coroutine, meant to be driven frame by
 * frame. Load picks a Battle, Field or Home setting from the scene name and, in high-spec mode,
 * first has the global bundle binder load the actor. It then takes the model bundle from the field
 * cache or the resource manager, instantiates and positions the actor, and waits for its related
 * resources. After that it loads and attaches a weapon. IsLoading brackets the run, and the
 * finished actor is kept for getLastLoadSamuraiActor.
 */
namespace Samurai.App.Battle
{

    // サムライやプレイヤーなどの読み込みを行うクラス
    public class cSamuraiResourceLoader
    {

        /// <summary>
        /// Passed to both the actor and its weapon when they are created.
        /// </summary>
        private eLayer m_layer; // 生成するレイヤー
        private aSceneController m_scene; // 生成するシーン資源

        // 各種資源
        private cAssetBundle m_samuraiCommonAnicon; // サムライ共通のアニメーション情報
        /// <summary>
        /// Set only after the actor has finished loading its related resources, so while a Load is
        /// in progress this still returns the previous actor, or null.
        /// </summary>
        private cMbActorControllerCommonSamurai m_lastLoadSamuraiActor; // 一番最後に読み込んだサムライキャラクター

        private UnityEngine.Vector3 m_Position;
        /// <summary>
        /// Read by InitPosition, so a value set after Load has positioned the actor does not move
        /// it.
        /// </summary>
        public UnityEngine.Vector3 Position // 生成する初期位置
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        /// <summary>
        /// Cleared only on Load's last line, so a Load that is not run to the end leaves it true.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scene">シーン情報</param>
        public cSamuraiResourceLoader(aSceneController scene, eLayer layer)
        {
            m_layer = layer;
            m_scene = scene;
        }

        /// <summary>
        /// リリース
        /// </summary>
        public void Release()
        {
            // Frees only the common animation bundle; the bundles used by Load are unloaded inside
            // Load itself.
            if ( m_samuraiCommonAnicon != null )
            {
                m_samuraiCommonAnicon.Release();
            }
        }

        /// <summary>
        /// 最後に読み込んだサムライキャラクターを返します
        /// </summary>
        /// <returns>最後に読み込んだサムライキャラクター</returns>
        public cMbActorControllerCommonSamurai getLastLoadSamuraiActor() { return m_lastLoadSamuraiActor; }

        /// <summary>
        /// ポジションの初期化
        /// </summary>
        /// <param name="actor">対象</param>
        private void InitPosition(cMbActorControllerCommonSamurai actor)
        {
            // A missing actor, object or transform is skipped silently instead of throwing.
            if (actor != null &&
                actor.gameObject != null &&
                actor.gameObject.transform != null)
            {
                actor.gameObject.transform.position = m_Position;
            }
        }

        /// <summary>
        /// 汎用的なサムライアクター読み込み
        /// </summary>
        /// <param name="samurai">サムライ情報</param>
        /// <param name="cache">FieldAssetCache</param>
        /// <param name="fix_scale">モデルサイズの補正値</param>
        /// <returns></returns>
        public System.Collections.IEnumerator Load(Samurai.App.Common.cSamurai samurai, int samurai_deck_id, Samurai.App.Field.cFieldAssetCache cache, float fix_scale = 1.0f)
        {
            IsLoading = true;

            cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
            cResourceManager ResourceManager = cResourceManager.GetInstance();

            cResourceManager.eActorScene actor_scene;
            // Exact string match; any scene name other than these two, including an unknown one,
            // is treated as Home.
            if (m_scene.SceneManager.CurrentSceneName == "BattleMain")
            {
                actor_scene = cResourceManager.eActorScene.Battle;
            }
            else if (m_scene.SceneManager.CurrentSceneName == "FieldMain")
            {
                actor_scene = cResourceManager.eActorScene.Field;
            }
            else
            {
                actor_scene = cResourceManager.eActorScene.Home;
            }

            Samurai.App.Common.eElement element = samurai.Element; // 属性
            // For example, a samurai scale of 1.2 with fix_scale 0.5 gives 0.6, which is passed to
            // the instantiated actor.
            float scale = samurai.Scale * fix_scale; // 大きさ

            // Gabが読み込まれていない場合は読み込みを行う
            if (gabb.HighSpecMode )
            {
                // Control passes to a nested coroutine and resumes only when that coroutine
                // completes.
                if (!gabb.hasSamuraiActor(samurai.Data))
                {
                    yield return cGameManager.StartCoroutine(gabb.loadSamuraiActor(samurai.Data));
                }
            }

            cAssetBundle ab = null; // 読み込むためのbundle

            if (cache != null && cache.Cached)
            {
                // Samurai cache slots are offset by 1 from the deck id, so deck 0 maps to 1 and
                // deck 2 maps to 3. The cast depends on the numeric layout of eCache.
                int samurai_cache_id = 1 + samurai_deck_id;
                Samurai.App.Field.cFieldAssetCache.eCache cacheId = (Samurai.App.Field.cFieldAssetCache.eCache)samurai_cache_id;
                ab = cache.getAssetBundle(cacheId);
            }
            else
            {
                // モデル読み込み
                ab = ResourceManager.Load(samurai.ActorPath, false);
                // Polls once per frame until the bundle is ready, because ab.Object is needed
                // right below.
                while (ab.IsLoading)
                {
                    yield return null;
                }
            }

            // サムライ本体
            // アクターの読み込み
            cMbActorControllerCommonSamurai actor = (cMbActorControllerCommonSamurai)ResourceManager.InstantiatePrefabActor(
                ab.Object,
                actor_scene,
                m_samuraiCommonAnicon == null ? null : m_samuraiCommonAnicon.Object, // サムライ共通アニメーション
                "Battle.cMbActorControllerCommonSamurai",
                m_scene,
                m_layer,
                "Samurai" + samurai_deck_id,
                scale);
            // The actor is positioned again after its related resources load, in case loading
            // moved it.
            InitPosition(actor);

            //アクターに関連するリソースの読み込み
            switch (actor_scene)
            {
                case cResourceManager.eActorScene.Battle: actor.LoadRelatedResource(eActorCommonSetting.Battle); break;
                case cResourceManager.eActorScene.Field: actor.LoadRelatedResource(eActorCommonSetting.Field); break;
                case cResourceManager.eActorScene.Home: actor.LoadRelatedResource(eActorCommonSetting.Home); break;
            }

            // Element, WeaponType and m_lastLoadSamuraiActor are set only after this wait
            // finishes.
            while (actor.IsLoading)
            {
                yield return null;
            }
            InitPosition(actor);
            actor.Element = element;
            actor.WeaponType = samurai.WeaponType;
            m_lastLoadSamuraiActor = actor;

            // 星4以上のサムライの場合は特殊エフェクトを発動させる
            if ( samurai.Rare >= Common.eRare.Star4 )
            {
                actor.DisplaySpecialEffectEffect();
            }

            // The model bundle is unloaded once the actor exists. Nulling ab lets the weapon step
            // reuse the variable.
            ab.Unload(false);
            ab = null;

            /////////////
            // サムライの武器メッシュの読み込み
            // 武器が装備されている場合のみ
            Samurai.App.Common.eWeapon equip_weapon = samurai.Weapon;

            // 空の武器種の場合は、武器種によって最初の武器を装備させる
            if (equip_weapon == Common.eWeapon.Empty)
            {
                // An Empty weapon falls back to the first weapon of its type. None or an unlisted
                // type stays Empty, so the whole weapon step below is skipped.
                switch (samurai.WeaponType)
                {
                    case Common.eWeaponType.Sword: equip_weapon = Common.eWeapon.Sword001; break;
                    case Common.eWeaponType.Axe: equip_weapon = Common.eWeapon.Axe001; break;
                    case Common.eWeaponType.Spear: equip_weapon = Common.eWeapon.Spear001; break;
                    case Common.eWeaponType.Bow: equip_weapon = Common.eWeapon.Bow001; break;
                    case Common.eWeaponType.Gun: equip_weapon = Common.eWeapon.Gun001; break;
                    case Common.eWeaponType.Staff: equip_weapon = Common.eWeapon.Staff001; break;
                    case Common.eWeaponType.None:
                    default:
                        break;
                }
            }

            if ( equip_weapon != Common.eWeapon.Empty )
            {
                Samurai.App.Common.cWeaponData weapon_data = m_scene.ParamManager.getWeaponData(equip_weapon);
                string model_resource = weapon_data.ActorPath;
                if (gabb.HighSpecMode )
                {
                    if (!gabb.hasWeaponActor(weapon_data))
                    {
                        yield return cGameManager.StartCoroutine(gabb.loadWeaponActor(weapon_data));
                    }
                }

                if (cache != null && cache.Cached)
                {
                    // Weapon cache slots are offset by 6, so deck 0 maps to 6 and deck 2 maps to
                    // 8.
                    int weapon_cache_id = 6 + samurai_deck_id;
                    Samurai.App.Field.cFieldAssetCache.eCache cacheId = (Samurai.App.Field.cFieldAssetCache.eCache)weapon_cache_id;
                    ab = cache.getAssetBundle(cacheId);
                }
                else
                {
                    ab = ResourceManager.Load(model_resource, false);
                    while (ab.IsLoading)
                    {
                        yield return null;
                    }
                }

                // The weapon is built from the bundle object before the bundle is unloaded on the
                // next line.
                actor.createWeapon(ab.Object, weapon_data, m_scene, m_layer);
                ab.Unload(false);
            }
            IsLoading = false;
        }

    }
}
