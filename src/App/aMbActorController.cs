/*
 * Abstract base for actor components: Awake caches the actor's cMbActorSettings, and that settings
 * object drives reserved particles, renderer settings, sound cue sheets and related resource
 * loading. Particles spawned through the settings are tracked in a list that Update walks each
 * frame to keep them at their anchor's position. Game, scene and param managers come from
 * ParentScene's GameManager, while the resource and sound managers fall back to singletons when no
 * scene is set. Many virtual On* methods are thin entry points that forward to appearance, neck
 * lookat, UV atlas, layer and bounds helpers. OnDestroy releases materials and the pooled
 * references registered through the regist methods.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Samurai.Sound;
using Samurai.ThreeD;
using Samurai.SDebug;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App {
	// アクタ用の基本Controller
	public abstract class aMbActorController : aMb {

		protected const string LABEL_SHADOW_OBJECT = "ActorShadow";
		protected const string LABEL_SHADOW_ROOT_OBJECT = "ShadowRoot";
		protected const string LABEL_STUN_ROOT_OBJECT = "StunRoot";
		protected const string LABEL_HIT_ROOT_OBJECT = "HitRoot";

		/// <summary>
		/// Uniform local scale given to a newly created shadow root in createShadow.
		/// </summary>
		protected const float c_ShadowSizeRate = 1.4f;

		private GameObject m_StunRoot = null;
		private GameObject m_HitRoot = null;

		private List<cParticleContainer> m_ReservedParticleInstances = new List<cParticleContainer>();

		/// <summary>
		/// Resolved in three steps: the cached field, then a child found by name, then a new empty
		/// child parented with its local transform kept; the result is cached, so later reads skip
		/// the search.
		/// </summary>
		public GameObject StunRoot {
			get {
				if (m_StunRoot != null) {
					return m_StunRoot;
				}
				m_StunRoot = SearchObjectFromName(LABEL_STUN_ROOT_OBJECT);
				if (m_StunRoot != null) {
					return m_StunRoot;
				}

				// Create new GameObject
				m_StunRoot = new UnityEngine.GameObject(LABEL_STUN_ROOT_OBJECT);
				CSTransform.SetParentNoChangeLocalTransform(m_StunRoot, this.gameObject);
				m_StunRoot.name = LABEL_STUN_ROOT_OBJECT;

				return m_StunRoot;
			}
		}

		/// <summary>
		/// Same cache, search, create order as StunRoot, under the hit-root name.
		/// </summary>
		public GameObject HitRoot {
			get {
				if (m_HitRoot != null) {
					return m_HitRoot;
				}
				m_HitRoot = SearchObjectFromName(LABEL_HIT_ROOT_OBJECT);
				if (m_HitRoot != null) {
					return m_HitRoot;
				}

				// Create new GameObject
				m_HitRoot = new UnityEngine.GameObject(LABEL_HIT_ROOT_OBJECT);
				CSTransform.SetParentNoChangeLocalTransform(m_HitRoot, this.gameObject);
				m_HitRoot.name = LABEL_HIT_ROOT_OBJECT;

				return m_HitRoot;
			}
		}
		//パーティクルのレイヤーを決めるターゲットスクリプト
		ActorSettings.cReservedParticle.eLayerParticle m_LayerParticle;
		public ActorSettings.cReservedParticle.eLayerParticle LayerParticle {
			get { return m_LayerParticle; }
			set { m_LayerParticle = value; }
		}

		private Samurai.ThreeD.aMbDemo m_Demo;
		public Samurai.ThreeD.aMbDemo Demo { 
			get { return m_Demo; }
			set { m_Demo = value; }
		}

		private cMbActorSettings m_settings = null;
		public cMbActorSettings Settings {
			get { return m_settings; }
		}

		/// <summary>
		/// Forwards to the settings object, so Settings must already be set by Awake or IsLoading.
		/// </summary>
		public cMbParticleController CommonSettings_InstantiateReservedParticle( string label, GameObject gameObject ) {
			return Settings.CommonSettings_InstantiateReservedParticle( label, gameObject );
		}

		// Object管理用
		private GameObject m_object = null;
		public GameObject Object
		{
			get { return m_object; }
			set { m_object = value; }
		}

		// 親シーンのGameObjectを管理命令用
		private aSceneController m_parentScene = null;
		public aSceneController ParentScene
		{
			get { return m_parentScene; }
			set { m_parentScene = value; }
		}

		private Animator m_animator;
		public Animator Anim
		{
			get { return m_animator; }
			set { m_animator = value; }
		}

		/// <summary>
		/// Needs ParentScene to be set, since it dereferences it with no fallback; SceneManager,
		/// ParamManager and GenericUI below follow the same rule.
		/// </summary>
		public cGameManager GameManager
		{
			get { return ParentScene.GameManager; }
		}
		private cResourceManager m_ResourceManager;
		/// <summary>
		/// Resolved lazily on first read: the singleton when ParentScene is null, otherwise the
		/// scene's GameManager instance; after that the cached value is kept even if ParentScene
		/// changes.
		/// </summary>
		public cResourceManager ResourceManager
		{
			get
			{
				if (m_ResourceManager == null)
				{
					m_ResourceManager = (ParentScene == null) ? cResourceManager.GetInstance() : ParentScene.GameManager.ResourceManager;
				}
				return m_ResourceManager;
			}
		}

		public cSceneManager SceneManager
		{
			get { return ParentScene.GameManager.SceneManager; }
		}

		public cGameParamManager ParamManager
		{
			get { return ParentScene.GameManager.ParamManager; }
		}

		private Samurai.Sound.cSoundManager m_SoundManager = null;
		/// <summary>
		/// Same lazy choice as ResourceManager; the setter overrides it, and assigning null makes
		/// the next read resolve again.
		/// </summary>
		public Samurai.Sound.cSoundManager SoundManager
		{
			get
			{
				if (m_SoundManager == null)
				{
					m_SoundManager = (ParentScene == null) ?
						Samurai.Sound.cSoundManager.GetInstance() : ParentScene.GameManager.SoundManager;
				}
				return m_SoundManager;
			}
			set { m_SoundManager = value; }
		}

		public cSceneControllerGenericMain GenericUI
		{
			get { return ParentScene.GameManager.GenericUI; }
		}

		public bool IsLoading
		{
			get
			{
				// Re-reads the settings component on every call, which also refreshes the cached
				// Settings; false when the component is absent.
				m_settings = GetComponent<cMbActorSettings>();
				return
					(m_settings != null && m_settings.IsLoading)
					;
			}
		}

		/// <summary>
		/// Element of the texture atlas offset manager that the UV loop speed setters target;
		/// chosen by OnSetUVAnimElementIndex and 0 until then.
		/// </summary>
		private int m_UVAnimElementIndex = 0;

		/// <summary>
		/// Set while a blink coroutine runs; stopBlinkColor clears it to end the loop and the
		/// coroutine uses it to refuse a second concurrent blink.
		/// </summary>
		bool m_isRunningBlinkColor = false;

		// メモリ解放などに使用。
		private cMemoryUsedChecker m_memChecker = null;

		/// <summary>
		/// The reference added here is released once in OnDestroy.
		/// </summary>
		public void registMemChecker(cMemoryUsedChecker checker)
		{
			m_memChecker = checker;
			m_memChecker.AddReference();
		}

		private cAssetPoolItem m_ModelPoolItem = null;
		private cAssetPoolItem m_AniconPoolItem = null;

		/// <summary>
		/// Ownership of the pooled model item passes to this actor, which releases it in OnDestroy;
		/// registAniConPoolItem below does the same for the animator controller item.
		/// </summary>
		public void registModelPoolItem(cAssetPoolItem item)
		{
			m_ModelPoolItem = item;
		}

		public void registAniConPoolItem(cAssetPoolItem item)
		{
			m_AniconPoolItem = item;
		}
		//==============================================================	
		// Unity Event
		//==============================================================	
		public override void Awake()
		{
			m_settings = GetComponent<cMbActorSettings>();
		}

		public virtual void Start()
		{
			// Relies on Awake having filled m_settings; only reserved particles flagged OnAwake
			// are spawned here, the rest wait for a label request.
			if (m_settings != null)
			{
				foreach (var p in m_settings.ReservedParticleList)
				{
					if (p.OnAwake)
					{
						InstantiateReservedParticle( p );
					}
				}
			}
		}

		public void LoadRelatedResource(eActorCommonSetting mode)
		{
			Settings.LoadRelatedResource(mode, ParentScene);
		}

		public virtual void Update()
		{
			// Reserved particles not attached by rotation are moved to their anchor transform's
			// position every frame, so they follow position only and keep their own rotation. A
			// container whose controller has been destroyed without RemoveReservedParticle is
			// dropped from this list here.
			m_ReservedParticleInstances.RemoveAll( x => x.Controller == null );
			foreach( var iter in m_ReservedParticleInstances )
			{
				var controller = iter.Controller;
				Transform transform = iter.transform;
				if (controller.ParentAttachRotation)
				{
				}
				else
				{
					controller.transform.position = transform.position;
				}
			}

			// A destroyed demo still holds a reference, but its implicit bool conversion reports
			// false, so the field is cleared to a real null for later checks.
			if( this.Demo != null )
			{
				if( this.Demo == false )
				{
					this.Demo = null;
				}
			}
		}

		public virtual void FixedUpdate()
		{
		}

		/// <summary>
		/// Applies to every SphereCollider on this object and all its descendants, several per
		/// object included.
		/// </summary>
		public void SetSphereColliderEnabledAll(bool enabled)
		{
			cUtility.GameObjectRecursiveProcessFromParent(gameObject,
				delegate(GameObject obj) {
					SphereCollider[] Components = obj.GetComponents<SphereCollider>();

					foreach (SphereCollider component in Components)
					{
						component.enabled = enabled;
					}
				}
			);
		}
		/// <summary>
		/// Puts every Rigidbody in the hierarchy to sleep; SetRigidbodyWakeUpAll is the
		/// counterpart.
		/// </summary>
		public void SetRigidbodySleepAll()
		{
			cUtility.GameObjectRecursiveProcessFromParent(gameObject,
				delegate(GameObject obj) {
					Rigidbody[] Components = obj.GetComponents<Rigidbody>();

					foreach (Rigidbody component in Components)
					{
						component.Sleep();
					}
				}
			);
		}
		/// <summary>
		/// Virtual hook that spawns a particle from the common settings by label, attached to this
		/// actor's object.
		/// </summary>
		public virtual void OnInstantiateCommonSettingParticle( string label )
		{
			CommonSettings_InstantiateReservedParticle( label, gameObject );
		}

		public virtual void OnInstantiateReservedParticle(string label)
		{
			InstantiateReservedParticle( label );
		}
		public void SetRigidbodyWakeUpAll()
		{
			cUtility.GameObjectRecursiveProcessFromParent(gameObject,
				delegate(GameObject obj) {
					Rigidbody[] Components = obj.GetComponents<Rigidbody>();

					foreach (Rigidbody component in Components)
					{
						component.WakeUp();
					}
				}
			);
		}

		/// <summary>
		/// CommonSettingMode is used as an index into SoundQueSheetNames, and the first sheet in
		/// that list containing the cue is played; for example with mode 1 and sheets "a", "b"
		/// where only "b" has the cue, FindIndex returns 1 and "b" plays. Nothing plays when no
		/// sheet has the cue.
		/// </summary>
		public virtual void OnPlaySE(string queName)
		{
			if (m_settings != null)
			{
				var commonSettingsIndex = (int)m_settings.CommonSettingMode;
				var soundIndex = m_settings.SoundQueSheetNames[commonSettingsIndex].List.FindIndex(x => SoundManager.HasCue(x, queName));
				if (soundIndex >= 0)
				{
					var soundFileName = m_settings.SoundQueSheetNames[commonSettingsIndex].List[soundIndex];
					SoundManager.PlaySE(soundFileName, queName, false, string.Empty, string.Empty);
				}
			}
		}

		/// <summary>
		/// Same sheet lookup as OnPlaySE, but plays through the voice channel and calls acrossScene
		/// on the returned source.
		/// </summary>
		public virtual void OnPlayVoice(string queName)
		{
			if (m_settings != null)
			{
				var commonSettingsIndex = (int)m_settings.CommonSettingMode;
				var voiceIndex = m_settings.SoundQueSheetNames[commonSettingsIndex].List.FindIndex(x => SoundManager.HasCue(x, queName));
				if (voiceIndex >= 0)
				{
					var voiceFileName = m_settings.SoundQueSheetNames[commonSettingsIndex].List[voiceIndex];
					var atomSource = SoundManager.PlayVoice(voiceFileName, queName, false, string.Empty, string.Empty);
					atomSource.acrossScene(650L);
				}
			}
		}

		public virtual void Show() { }
		public virtual void Hide() { }

		/// <summary>
		/// Pairs the anchor transform returned by the settings with the particle controller it
		/// belongs to, so Update can copy the anchor's position onto the particle.
		/// </summary>
		class cParticleContainer
		{
			private Transform m_Transform = null;
			private cMbParticleController m_Controller = null;

			public cParticleContainer(Transform transform, cMbParticleController controller)
			{
				m_Transform = transform;
				m_Controller = controller;
			}


			public Transform transform { get { return m_Transform; } }
			public cMbParticleController Controller { get { return m_Controller; } }
		}

		/// <summary>
		/// Spawns via the settings entry, binds the controller to this actor, and registers it for
		/// per-frame following before scaling; the registration is what makes Update move it.
		/// </summary>
		private cMbParticleController InstantiateReservedParticle(ActorSettings.cReservedParticle p)
		{
			Transform transform;
			cMbParticleController controller;
			p.InstantiateReservedParticle( gameObject, out transform, out controller, gameObject, m_LayerParticle );
			controller.SetParentActor( this );
			m_ReservedParticleInstances.Add( new cParticleContainer( transform, controller ) );
			controller.SetScale();
			return controller;
		}

		/// <summary>
		/// Picks the first reserved entry whose label matches; returns null when settings are
		/// missing or no label matches.
		/// </summary>
		public cMbParticleController InstantiateReservedParticle(string label)
		{
			if (m_settings != null)
			{
				foreach (var p in m_settings.ReservedParticleList)
				{
					if (p.Label == label)
					{
						return InstantiateReservedParticle(p);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Unlike the label-only overload, the instance is placed at a fixed position and rotation
		/// on this object's layer and is neither bound to the actor nor added to the tracked list,
		/// so Update never moves it.
		/// </summary>
		public cMbParticleController InstantiateReservedParticle(string label, Vector3 position, Quaternion rotation) {
			if( m_settings != null ) {
				foreach( var p in m_settings.ReservedParticleList ) {
					if( p.Label == label ) {
						// インスタンス化する
						var instance = ResourceManager.InstantiateParticle(
							p.ParticlePrefab,
							position, rotation,
							(eLayer)gameObject.layer
						);
						return instance;
					}
				}
			}
			return null;
		}
		//使いたいパーティクルが、操作中のモーションから途中で行方不明になるときに使用する。
		public void RemoveReservedParticle(cMbParticleController controller) {
			// Only the first container holding this controller is removed; the particle itself is
			// left as is and merely stops following its anchor.
			cParticleContainer findContainer = null;
			foreach( var container in m_ReservedParticleInstances ) {
				if( container.Controller == controller ) {
					findContainer = container;
					break;
				}
			}
			if( findContainer != null ) {
				m_ReservedParticleInstances.Remove( findContainer );
			}
		}

		/// <summary>
		/// Returns the first renderer setting with a matching label, or null when none matches or
		/// settings are missing.
		/// </summary>
		public ActorSettings.cRenderer GetRendererSetting(string Label)
		{
			if (m_settings != null)
			{
				foreach (ActorSettings.cRenderer r in m_settings.RendererList)
				{
					if (r.Label == Label)
					{
						return r;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Materials are released first, then unused assets are unloaded, then the counted and
		/// pooled references are released; each field is cleared after release so a repeated call
		/// does not release it twice.
		/// </summary>
		public override void OnDestroy()
		{
			//Material　解放
			if (m_settings != null)
			{
				foreach (ActorSettings.cRenderer r in m_settings.RendererList)
				{
					r.ReleaseMaterials();
				}
			}

			// アセットバンドル配下の破棄はアセットバンドルの解放のときに行う。
			// アセットバンドルの解放はUnUsedアセットの整理で行う。
			cGameManager.UnloadUnusedAssets();

			// unuse(解放)
			if (m_memChecker != null)
			{
				m_memChecker.Release();
				m_memChecker = null;
			}

			if (m_AniconPoolItem != null)
			{
				m_AniconPoolItem.Release();
				m_AniconPoolItem = null;
			}

			if (m_ModelPoolItem != null)
			{
				m_ModelPoolItem.Release();
				m_ModelPoolItem = null;
			}
		}

		/// <summary>
		/// Adds the appearance component only if absent; the colour, alpha, texture and shader
		/// parameter helpers below silently do nothing without it.
		/// </summary>
		public void AttachAppearanceComponent()
		{
			cMbControlActorAppearance appearance = GetComponent<cMbControlActorAppearance>();
			if (appearance == null)
			{
				gameObject.AddComponent<cMbControlActorAppearance>();
			}
		}

		public void startChangeColor(Color color, float time, AnimationCurve curve)
		{
			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (appearance != null)
			{
				appearance.startChangeColor(color, time, curve);
			}
		}
		/// <summary>
		/// Each half cycle lasts time seconds; with the defaults the colour swings toward white
		/// times 0.5 over 0.375 s, then back, and repeats until stopped.
		/// </summary>
		public void startBlinkColor(bool stopByIdleMotion = false, float time = 0.375f, float blinkAlpha = 0.5f)
		{
			StartCoroutine(blinkColorCoroutine(stopByIdleMotion, time, blinkAlpha));
		}

		public void stopBlinkColor()
		{
			m_isRunningBlinkColor = false;
		}

		private IEnumerator blinkColorCoroutine(bool stopByIdleMotion, float time, float blinkAlpha)
		{
			bool f = true;
			// A blink already running makes this coroutine exit immediately instead of starting a
			// second loop.
			if (m_isRunningBlinkColor)
			{
				yield break;
			}
			m_isRunningBlinkColor = true;

			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (appearance == null)
			{
				yield break;
			}

			// The first pass uses the falling curve (1 to 0); after each wait the flag is flipped,
			// so the curves alternate.
			var isIncAlpha = false;
			var curve = AnimationCurve.EaseInOut(0.0f, 0.0f, time, 1.0f);
			var curveReverse = AnimationCurve.EaseInOut(0.0f, 1.0f, time, 0.0f);

			while (m_isRunningBlinkColor)
			{
				appearance.startChangeColor(Color.white * blinkAlpha, time, (isIncAlpha == false) ? curveReverse : curve);
				yield return new WaitForSeconds(time);

				isIncAlpha ^= f;		//排他的論理和

				// When asked, the loop also ends once animator layer 0 is in a state named Idle,
				// checked after each half cycle.
				if (stopByIdleMotion && (Anim != null))
				{
					if (Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
					{
						break;
					}
				}
			}

			// 脱出ブロック以下の脱出時にも同じ処理が入るため、一旦こっち用に同じ処理を入れる.
			appearance.startChangeColor(Color.white, 1.0f, curve);
			// Cleared here too so the Idle exit path leaves the flag in the same state as
			// stopBlinkColor.
			m_isRunningBlinkColor = false;
		}

		public virtual void OnChangeAlpha(float alpha)
		{
			changeAlpha(alpha);
		}

		/// <summary>
		/// A speed of 0 is passed straight to the appearance component, which decides how it
		/// applies the alpha.
		/// </summary>
		public void changeAlpha(float alpha, float speed = 0.0f)
		{
			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if( appearance != null)
			{
				appearance.startChangeAlpha( alpha, speed);
			}
		}

		public void setNegaPosi(bool enable)
		{
			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (appearance != null)
			{
				appearance.setNegaPosi(enable);
			}
		}

		public void changeTexture(string RendererName, int MaterialIndex, string TextureName)
		{
			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (appearance != null)
			{
				appearance.changeTexture(RendererName, MaterialIndex, TextureName);
			}
		}

		/// <summary>
		/// Event hooks that swap the Body renderer's material at the given index to one of the
		/// _BackupTex1 to _BackupTex5 textures.
		/// </summary>
		public virtual void OnChangeTextureBody_Tex1(int material_index)
		{
			changeTexture("Body", material_index, "_BackupTex1");
		}
		public virtual void OnChangeTextureBody_Tex2(int material_index)
		{
			changeTexture("Body", material_index, "_BackupTex2");
		}
		public virtual void OnChangeTextureBody_Tex3(int material_index)
		{
			changeTexture("Body", material_index, "_BackupTex3");
		}
		public virtual void OnChangeTextureBody_Tex4(int material_index)
		{
			changeTexture("Body", material_index, "_BackupTex4");
		}
		public virtual void OnChangeTextureBody_Tex5(int material_index)
		{
			changeTexture("Body", material_index, "_BackupTex5");
		}

		/// <summary>
		/// No effect when the object has no cMbNeckLookat component.
		/// </summary>
		public void setEnableNeckLookat(bool enable)
		{
			cMbNeckLookat neckLookat = gameObject.GetComponent<cMbNeckLookat>();
			if( neckLookat != null)
			{
				neckLookat.EnabledLookat = enable;
			}
		}

		public virtual void OnEnableNeckLookat()
		{
			setEnableNeckLookat(true);
		}

		public virtual void OnDisableNeckLookat()
		{
			setEnableNeckLookat(false);
		}

		/// <summary>
		/// Must be called before the loop speed setters so they act on the intended atlas element.
		/// </summary>
		public virtual void OnSetUVAnimElementIndex(int index)
		{
			m_UVAnimElementIndex = index;
		}

		public void setUVAnimLoopSpeedX(float value)
		{
			cMbTexAtlasOffsetManager offsetManager = gameObject.GetComponent<cMbTexAtlasOffsetManager>();
			if( offsetManager != null) {
				offsetManager.setLoopSpeedX(m_UVAnimElementIndex, value);
			}
		}

		public virtual void OnSetUVAnimLoopSpeedX(float value)
		{
			setUVAnimLoopSpeedX(value);
		}

		public void setUVAnimLoopSpeedY(float value)
		{
			cMbTexAtlasOffsetManager offsetManager = gameObject.GetComponent<cMbTexAtlasOffsetManager>();
			if( offsetManager != null) {
				offsetManager.setLoopSpeedY(m_UVAnimElementIndex, value);
			}
		}

		public virtual void OnSetUVAnimLoopSpeedY(float value)
		{
			setUVAnimLoopSpeedY(value);
		}

		public virtual void setRimLightParam(Color color, float power)
		{
			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (appearance != null)
			{
				appearance.setShaderParamRimLight(color, power);
			}
		}

		public virtual void setOutlineParam(Color color, float power)
		{
			cMbControlActorAppearance appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (appearance != null)
			{
				appearance.setShaderParamOutline(color, power);
			}
		}

		/// <summary>
		/// Enables or disables every cAutoBoneManager found in this object's hierarchy.
		/// </summary>
		public virtual void enableAutoBone(bool enable)
		{
			cUtility.GameObjectRecursiveProcessFromParent( gameObject, delegate(GameObject obj) {
				var component = obj.GetComponent<cAutoBoneManager>();
				if( component != null) {
					component.enabled = enable;
				}
			});
		}

		/// <summary>
		/// Moves this object and all its descendants to the Action3D layer; the 2nd variant below
		/// uses Action3D2nd.
		/// </summary>
		public virtual void OnChangeLayerAction3D()
		{
			cUtility.GameObjectRecursiveProcessFromParent( gameObject, delegate(GameObject obj){
				obj.layer = (int)eLayer.Action3D;
			});
		}
		public virtual void OnChangeLayerAction3D2nd()
		{
			cUtility.GameObjectRecursiveProcessFromParent( gameObject, delegate(GameObject obj){
				obj.layer = (int)eLayer.Action3D2nd;
			});
		}

		public virtual void OnChangeBoundSizes(Vector3 size)
		{
			ChangeBoundSizes(size);
		}
		public virtual void OnResetBoundSizes()
		{
			ResetBoundSizes();
		}

		/// <summary>
		/// Original local bound sizes saved by ChangeBoundSizes, indexed in the same renderer order
		/// that ResetBoundSizes reads back.
		/// </summary>
		private Vector3[] m_boundSizes = null;

		/// <summary>
		/// Works on the hierarchy under the Object property, inactive renderers included, so Object
		/// must be assigned. localBounds is a struct copy, so the changed size only takes effect
		/// when assigned back.
		/// </summary>
		public virtual void ChangeBoundSizes(Vector3 size)
		{
			SkinnedMeshRenderer[] renderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			m_boundSizes = new Vector3[renderers.Length];
			for (int i = 0; i < renderers.Length; ++i)
			{
				Bounds localBounds = renderers[i].localBounds;
				m_boundSizes[i] = localBounds.size;
				localBounds.size = size;
				renderers[i].localBounds = localBounds;
			}
		}
		public virtual void ResetBoundSizes()
		{
			// Nothing to restore before ChangeBoundSizes has run.
			if (m_boundSizes == null)
			{
				return;
			}
			SkinnedMeshRenderer[] renderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for (int i = 0; i < renderers.Length; ++i)
			{
				Bounds localBounds = renderers[i].localBounds;
				// If renderers were added since the sizes were saved, the extra ones keep their
				// current size and a warning is logged.
				if (i < m_boundSizes.Length)
				{
					localBounds.size = m_boundSizes[i];
				}
				else
				{
					Debug.LogWarning(string.Format("out of range [i({0}) >= m_boundSizes.Length({1})]", i, m_boundSizes.Length));
				}
				renderers[i].localBounds = localBounds;
			}
		}
		/// <summary>
		/// Uses the same inactive-inclusive renderer order as the bounds methods; an out-of-range
		/// index is ignored.
		/// </summary>
		public void EnableRenderer(int index, bool flag)
		{
			SkinnedMeshRenderer[] renderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			if (index >= 0 && index < renderers.Length)
			{
				renderers[index].enabled = flag;
			}
		}

		/// <summary>
		/// 影生成メソッド
		/// </summary>
		public virtual GameObject createShadow(cAssetBundle shadow_ab)
		{
			// An existing shadow root is reused with its current scale; only a newly created one
			// gets the size rate. Each call adds another cMbActorShadow and another shadow
			// instance under the root.
			GameObject shadowRoot = SearchObjectFromName(LABEL_SHADOW_ROOT_OBJECT);
			if (shadowRoot == null)
			{
				// Create new GameObject
				shadowRoot = new UnityEngine.GameObject(LABEL_SHADOW_ROOT_OBJECT);
				CSTransform.SetParentNoChangeLocalTransform(shadowRoot, this.gameObject);

				shadowRoot.transform.localScale = Vector3.one * c_ShadowSizeRate;
			}


			cMbActorShadow actorShadow = shadowRoot.AddComponent<cMbActorShadow>();
			actorShadow.Actor = this.gameObject;

			GameObject shadow = UnityEngine.Object.Instantiate(shadow_ab.Object) as GameObject;
			shadow.name = LABEL_SHADOW_OBJECT;
			CSTransform.SetParentNoChangeLocalTransform(shadow, shadowRoot);

			return shadowRoot;
		}
		
		/// <summary>
		/// 状態に応じたキュー名を取得する
		/// </summary>
		public virtual string getQueNameBattleStatus(eBattleStatus status)
		{
			return string.Empty;
		}		
		
		/// <summary>
		/// Plays through the sound singleton, not the SoundManager property, and skips the call
		/// when the voice sheet or cue name is null or empty.
		/// </summary>
		public void PlayVoice(string queName)
		{
			string strSheetName = Settings.VoiceSoundQueSheetName;

			if(strSheetName != null && strSheetName != string.Empty && queName != null && queName != string.Empty)
			{
				Samurai.Sound.cSoundManager.GetInstance().PlayVoice(
					strSheetName, queName, false, string.Empty, string.Empty);
			}
		}
		
		/// <summary>
		/// 表示/非表示
		/// </summary>
		public void DisplayRendererWithPrefix(string prefix, bool flag)
		{
			// Only active renderers are found here, since the inactive-including flag is not
			// passed; a name like "Wpn_Sword" matches the prefix "Wpn".
			MeshRenderer[] meshRenderers = this.Object.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer renderer in meshRenderers)
			{
				if (renderer.gameObject.name.StartsWith(prefix))
				{
					renderer.enabled = flag;
				}
			}

			SkinnedMeshRenderer[] skinnedRenderers = this.Object.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer renderer in skinnedRenderers)
			{
				if (renderer.gameObject.name.StartsWith(prefix))
				{
					renderer.enabled = flag;
				}
			}
		}
 
		/// <summary>
		/// Base versions of these demo and weapon visibility hooks only log the request; subclasses
		/// supply the behaviour.
		/// </summary>
		public virtual void OnShowWeaponHiddenItemAll(bool flag)
		{
			Debug.LogInfo("OnShowWeaponHiddenItemAll: " + flag);
		}

		public virtual void OnDemoShowRendererLabel(string label)
		{
			Debug.LogInfo("OnDemoShowRendererLabel: " + label);
		}

		public virtual void OnDemoHideRendererLabel(string label)
		{
			Debug.LogInfo("OnDemoHideRendererLabel: " + label);
		}

		public virtual void OnDemoShowWeaponRendererLabel(string label)
		{
			Debug.LogInfo("OnDemoShowWeaponRendererLabel: " + label);
		}

		public virtual void OnDemoHideWeaponRendererLabel(string label)
		{
			Debug.LogInfo("OnDemoHideWeaponRendererLabel: " + label);
		}
	}
}
