/*
 * Drives the all-party attack cut-in and its yes/no confirm dialog for a party of up to five
 * samurai. Create stores the party, loads the first samurai's atlas and instantiates the prefab
 * variant chosen by party size. Awake depends on the lists and the first samurai that Create sets:
 * it sorts the prefab's sprites into per-samurai lists by name and points the dialog portrait at
 * the first samurai's atlas. playCutIn starts the animation, and Update counts time until
 * IsFinished. openDialog switches to the dialog, retextures every listed sprite in the background
 * through loadAtlas, and waits for Yes or No to set DialogResult. OnDestroy detaches the atlases,
 * releases them and destroys the atlas copies made here.
 */
namespace Samurai.App.Battle {
	using Samurai.App.Common;
	using Samurai.UI;
	using System.Collections;
	using System.Collections.Generic;
	using GameObject = UnityEngine.GameObject;
	using Animation = UnityEngine.Animation;
	using Vector2 = UnityEngine.Vector2;
	using Material = UnityEngine.Material;
	using Shader = UnityEngine.Shader;

	///////////////////////////////////////////////////////////////////////////////
	/** 
	 * 必殺コマンドのカットイン
	 */
	public class cPrefabControllerBattleUIAllAttackCutIn : aPrefabController {
		/// <summary>
		/// Seconds that Update accumulates once the cut-in is playing and shown, before IsFinished
		/// turns true.
		/// </summary>
		private const float TIME_MAX			= 1.3f;
		/// <summary>
		/// Tween group played on m_tween when openDialog opens the dialog; the next constant is the
		/// group played when it closes.
		/// </summary>
		private const int	TWEEN_GROUP_DIALOGOPEN = 200;
		private const int	TWEEN_GROUP_DIALOGCLOSE = 201;
		/// <summary>
		/// Fixes the length of every per-samurai array. Create and the other loops index these
		/// arrays up to m_SamuraiMax.
		/// </summary>
		private const int	FigureMax = 5;
		/// <summary>
		/// Sprite name given to every retextured sprite, and the key used to read the samurai's
		/// atlas size.
		/// </summary>
		private const string SPRITE_NAME = "status";
		/// <summary>
		/// Replaced by the party count in Create. Awake, loadAtlas, OnDestroy and getPreloadSamurai
		/// all loop up to this value.
		/// </summary>
		private int m_SamuraiMax = FigureMax;

		/// <summary>
		/// Set per slot by Create. A slot stays null where the input list held null, and the whole
		/// array is nulled by OnDestroy.
		/// </summary>
		private Samurai.App.Common.cSamurai[] m_Samurai = new Samurai.App.Common.cSamurai[FigureMax];
		/// <summary>
		/// Sprites whose indexer name starts with "Chara{n}", filled by Awake. They are drawn with
		/// the samurai's own atlas.
		/// </summary>
		private System.Collections.ArrayList[] m_Figure = new System.Collections.ArrayList[FigureMax];

		/// <summary>
		/// Sprites named "Chara{n}White", drawn with the silhouette atlas copy. The next two lists
		/// hold the "Chara{n}Add" sprites (additive copy) and the "Chara{n}AddWhite" sprites
		/// (additive silhouette copy).
		/// </summary>
		private System.Collections.ArrayList[] m_White = new System.Collections.ArrayList[FigureMax];
		private System.Collections.ArrayList[] m_Add = new System.Collections.ArrayList[FigureMax];
		private System.Collections.ArrayList[] m_AddWhite = new System.Collections.ArrayList[FigureMax];

		/// <summary>
		/// Atlas copies created per slot by loadAtlas. This class owns them and destroys them in
		/// OnDestroy.
		/// </summary>
		private GameObject[] m_ObjWhite = new GameObject[FigureMax];
		private GameObject[] m_ObjAdd = new GameObject[FigureMax];
		private GameObject[] m_ObjAddWhite = new GameObject[FigureMax];

		/// <summary>
		/// Grows by Time.deltaTime in Update and is compared with TIME_MAX.
		/// </summary>
		private float		m_timer;
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlIndexer m_IndexerDialog;
		private bool m_Finished;
		private cMbUIControlButton m_Button;
		private UISprite				m_DlgFigure;
		private UISprite				m_DlgShadow;
		private GameObject m_DlgObjShadow;
		/// <summary>
		/// Set by playCutIn. Update does nothing until this is true.
		/// </summary>
		private bool m_Started;
		
		private Animation m_Animation;
		
		private GameObject m_CutInRoot;
		private GameObject m_DialogRoot;

		private cMbUIControlButton m_ButtonYes;
		private cMbUIControlButton m_ButtonNo;
		
		private cMbUIInOutAnimationTween m_tween;
		private cMbActorControllerCommonSamurai m_actor;

		private bool m_DialogResult = false;

		public cPrefabControllerBattleUIAllAttackCutIn(aSceneController parentScene) : base(parentScene) {
		}

		public bool DialogResult
		{
			get { return m_DialogResult; }
			set { m_DialogResult = value; }
		}

		/// <summary>
		/// True only while loadAtlas is running, from before its first yield until its loop
		/// completes.
		/// </summary>
		private bool m_LoadingAtlas = false;
		public bool LoadingAtlas
		{
			get { return m_LoadingAtlas; }
		}

		/// <summary>
		/// Must complete its loop before the prefab's Awake runs, because Awake adds to the lists
		/// allocated here and reads m_Samurai[0]. A list of three samurai loads "UI/Battle/issei3".
		/// </summary>
		public IEnumerator Create(ArrayList array,cMbActorControllerCommonSamurai actor )
		{
			m_SamuraiMax = array.Count;
			for( int i=0; i<m_SamuraiMax; i++ )
			{
				Samurai.App.Common.cSamurai samurai = (Samurai.App.Common.cSamurai)array[i];
				// A null entry leaves its slot empty. The sprite lists below are still allocated
				// for that slot.
				if( samurai != null)
				{
					m_Samurai[i] = samurai;
					Debug.Log(eTTY.Battle,string.Format("Create:samurai[{0}]:{1}",i,samurai.Data.Name) );
				}
				// All four lists are allocated for every slot, because Awake adds sprites to them
				// by index without a null check.
				m_Figure[i]			= new ArrayList();
				m_White[i]			= new ArrayList();
				m_Add[i]			= new ArrayList();
				m_AddWhite[i]		= new ArrayList();
			}
			// Only the first samurai's atlas is loaded here. Awake needs it for the dialog
			// portrait, and the other samurai are loaded later in loadAtlas.
			yield return cGameManager.StartCoroutine( m_Samurai[0].loadAtlas(false) );

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle	ab;

			ab = rm.Load(string.Format("UI/Battle/issei{0}",m_SamuraiMax), false);
			while( ab.IsLoading ) yield return null;            
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			m_actor = actor;
		}

		/// <summary>
		/// Set once loadAtlas completes, so later calls return at once. Together with
		/// m_LoadingAtlas it keeps the retexturing to a single run.
		/// </summary>
		private bool m_alreadyLoadAtlas = false;
		/// <summary>
		/// For each non-null samurai, loads the atlas if it is missing, then applies it to the
		/// sprites in the four lists. The Add, White and AddWhite lists each receive a new modified
		/// copy of the atlas. openDialog starts this coroutine without waiting for it.
		/// </summary>
		public IEnumerator loadAtlas()
		{
			if (m_LoadingAtlas)
			{
				yield break;
			}
			if (m_alreadyLoadAtlas)
			{
				yield break;
			}
			
			// Set before the first yield, so a second call made during loading exits at the first
			// check.
			m_LoadingAtlas = true;
			for (int i = 0; i < m_SamuraiMax; ++i)
			{
				Samurai.App.Common.cSamurai samurai = m_Samurai[i];
				if (samurai != null)
				{
					if (null == samurai.getAtlas())
					{
						yield return cGameManager.StartCoroutine(samurai.loadAtlas(false));
					}

					// Read once per samurai and applied to every sprite in that samurai's lists.
					Vector2 size = m_Samurai[i].getAtlasSize(SPRITE_NAME);
					UIAtlas atlas = m_Samurai[i].getAtlas();

					if (m_Figure[i] != null)
					{
						foreach (UISprite sprite in m_Figure[i])
						{
							changeAtlas(sprite, atlas, size);
						}
					}

					// Create allocates these lists, so for each non-null samurai a copy is built
					// even when its list holds no sprites. OnDestroy destroys every copy.
					if (m_Add[i] != null)
					{
						m_ObjAdd[i] = createAtlasAdd(atlas);
						foreach (UISprite sprite in m_Add[i])
						{
							changeAtlas(sprite, m_ObjAdd[i].GetComponent<UIAtlas>(), size);
						}
					}

					if (m_White[i] != null)
					{
						m_ObjWhite[i] = createAtlasSilhouette(atlas);
						foreach (UISprite sprite in m_White[i])
						{
							changeAtlas(sprite, m_ObjWhite[i].GetComponent<UIAtlas>(), size);
						}
					}

					if (m_AddWhite[i] != null)
					{
						m_ObjAddWhite[i] = createAtlasAddSilhouette(atlas);
						foreach (UISprite sprite in m_AddWhite[i])
						{
							changeAtlas(sprite, m_ObjAddWhite[i].GetComponent<UIAtlas>(), size);
						}
					}
				}
			}
			
			// Cleared only after every slot has been processed.
			m_LoadingAtlas = false;
			m_alreadyLoadAtlas = true;
		}


		// ArrayListにあるUISpriteのアトラスを解除する.
		private void resetAtlasInArrayList(ArrayList list)
		{
			// A null list is ignored, and null entries inside it are skipped.
			if (null == list)
			{
				return;
			}
			
			foreach (UISprite sprite in list)
			{
				if (null != sprite)
				{
					// Detaches the sprite so it no longer points at the samurai atlas by the time
					// OnDestroy calls releaseAtlas.
					sprite.atlas = null;
				}
			}
		}

		/// <summary>
		/// Clears the atlases on the dialog sprites and on every list, then releases each samurai's
		/// atlas and destroys all the atlas copies. m_Samurai is nulled at the end, so a repeated
		/// call returns at the first check.
		/// </summary>
		public override void OnDestroy()
		{
			//m_SamuraiがreleaseAtlas()されていなかったので、破棄する。
			if(m_Samurai == null){
				return;
			}
			
			if (null != m_DlgFigure) m_DlgFigure.atlas = null;
			if (null != m_DlgShadow) m_DlgShadow.atlas = null;
			// The atlas copies of a slot are destroyed even when its samurai is null, because the
			// copy checks sit outside the samurai check.
			for( int j=0; j<m_SamuraiMax; j++ )
			{
				if (null != m_Samurai[j])
				{
					resetAtlasInArrayList(m_Figure[j]);
					resetAtlasInArrayList(m_Add[j]);
					resetAtlasInArrayList(m_White[j]);
					resetAtlasInArrayList(m_AddWhite[j]);
					
					// Runs only after all four lists of this slot have been detached from the
					// atlas.
					m_Samurai[j].releaseAtlas();
					m_Samurai[j] = null;
				}
				
				if (null != m_ObjWhite[j])
				{
					GameObject.Destroy(m_ObjWhite[j]);
				}
				if (null != m_ObjAdd[j])
				{
					GameObject.Destroy(m_ObjAdd[j]);
				}
				if (null != m_ObjAddWhite[j])
				{
					GameObject.Destroy(m_ObjAddWhite[j]);
				}
			}
			
			// The shadow copy made in Awake for the dialog portrait.
			if (null != m_DlgObjShadow) GameObject.Destroy(m_DlgObjShadow);
			m_Samurai = null;
		}

		public override void Show(float delay = 0.0f)
		{
			base.Show(delay);
		}

		public override void Hide(float delay = 0.0f)
		{
 			base.Hide(delay);
		}

		/// <summary>
		/// Ignores a null target. Otherwise it sets the atlas, SPRITE_NAME and a free aspect ratio,
		/// so that width and height can be set separately. The size is cast to int, which truncates
		/// it: a width of 255.9 becomes 255.
		/// </summary>
		private void changeAtlas(UISprite tgt, UIAtlas atlas, Vector2 size)
		{
			if (null == tgt)
			{
				return;
			}
			
			tgt.atlas = atlas;
			tgt.spriteName = SPRITE_NAME;
			tgt.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			tgt.width = (int)size.x;
			tgt.height = (int)size.y;
		}

		// オリジナルからシルエット用に複製したUIAtlasをシーンに配置して、返す。
		// 破棄はこのクラスでやる
		private GameObject createAtlasSilhouette(UIAtlas atlas)
		{
			// Returns null when atlas is null.
			GameObject silhouette = null;
			UIAtlas silhouetteAtlas = null;
			
			if (null != atlas)
			{
				silhouette = GameObject.Instantiate(atlas.gameObject) as GameObject;
				silhouette.name = silhouette.name + "_white";
				silhouetteAtlas = silhouette.GetComponent<UIAtlas>();
				// Gives the copy its own material. Changing its main texture then leaves the
				// original atlas's material untouched.
				silhouetteAtlas.spriteMaterial = new Material(atlas.spriteMaterial);
				// Uses the material's "_AlphaTex" texture as the main texture, so the sprites draw
				// from the alpha texture.
				silhouetteAtlas.spriteMaterial.mainTexture = atlas.spriteMaterial.GetTexture("_AlphaTex");
			}
			
			return silhouette;
		}

		/// <summary>
		/// Clones the atlas object with an "_add" suffix and its own material, then swaps in the
		/// additive shader found by name. Returns null when atlas is null.
		/// </summary>
		private GameObject createAtlasAdd(UIAtlas atlas)
		{
			GameObject add = null;
			UIAtlas addAtlas = null;
			Shader addShader = Shader.Find("Samurai/Unlit/Additive Colored and Alpha");
			
			if (null != atlas)
			{
				add = GameObject.Instantiate(atlas.gameObject) as GameObject;
				add.name = add.name + "_add";
				addAtlas = add.GetComponent<UIAtlas>();
				addAtlas.spriteMaterial = new Material(atlas.spriteMaterial);
				addAtlas.spriteMaterial.shader = addShader;
			}
			
			return add;
		}

		/// <summary>
		/// Combines both changes: clones the atlas with an "_add_white" suffix, swaps in the named
		/// shader and uses "_AlphaTex" as the main texture. Returns null when atlas is null.
		/// </summary>
		private GameObject createAtlasAddSilhouette(UIAtlas atlas)
		{
			GameObject add = null;
			UIAtlas addAtlas = null;
			Shader addShader = Shader.Find("Samurai/Unlit/Transparent Colored and Alpha Add");
			
			if (null != atlas)
			{
				add = GameObject.Instantiate(atlas.gameObject) as GameObject;
				add.name = add.name + "_add_white";
				addAtlas = add.GetComponent<UIAtlas>();
				addAtlas.spriteMaterial = new Material(atlas.spriteMaterial);
				addAtlas.spriteMaterial.shader = addShader;
				addAtlas.spriteMaterial.mainTexture = atlas.spriteMaterial.GetTexture("_AlphaTex");
			}
			
			return add;
		}

		/// <summary>
		/// Sorts the indexed sprites into per-slot lists and wires up the dialog portrait, its
		/// shadow copy and the Yes and No buttons. It hides both roots and then calls ShowInit.
		/// </summary>
		public override void Awake()
		{
			m_Animation = Object.GetComponent<Animation>();
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			foreach( cMbUIControlIndexer.cIndex index in m_Indexer.index ){
                UISprite sprite = index.gameObject.GetComponent<UISprite>();
				if( sprite == null )
				{
					continue;
				}
				// The longer prefixes are tested first because "Chara2AddWhite" also starts with
				// "Chara2Add", "Chara2White" is checked before "Chara2", and so on. For example,
				// "Chara2White" fails every key for i=0, then matches the White key at i=1.
				for( int i=0; i<m_SamuraiMax; i++ )
				{
					string key_add_white = string.Format("Chara{0}AddWhite",i+1);
					string key_white = string.Format("Chara{0}White",i+1);
					string key_add = string.Format("Chara{0}Add",i+1);
					string key = string.Format("Chara{0}",i+1);
					if( index.name.StartsWith(key_add_white) ) {
						m_AddWhite[i].Add(sprite);
					}
					else if( index.name.StartsWith(key_white) ) {
						m_White[i].Add(sprite);
					}
					else if( index.name.StartsWith(key_add) ) {
						m_Add[i].Add(sprite);
					}
					else if( index.name.StartsWith(key) ) {
						m_Figure[i].Add(sprite);
					}else{
						// No key matched for this slot, so the next slot is tried. After a match,
						// break ends the loop, so a sprite joins exactly one list.
						continue;
					}
					break;
				}
			}

			m_CutInRoot = m_Indexer.getGameObject("CutIn");
			m_DialogRoot = m_Indexer.getGameObject("Dialog");
			m_tween = Object.GetComponent<cMbUIInOutAnimationTween>();

			m_IndexerDialog = m_Indexer.getComponent<cMbUIControlIndexer>("Dialog");
			m_DlgFigure = m_IndexerDialog.getComponent<UISprite>("chara");
			m_DlgShadow = m_IndexerDialog.getComponent<UISprite>("chara_shadow");

			// Uses the first samurai's atlas, which is the one already loaded in Create.
			Vector2 size = m_Samurai[0].getAtlasSize(SPRITE_NAME);
			UIAtlas atlas = m_Samurai[0].getAtlas();
			if (null != m_DlgFigure)
			{
				changeAtlas(m_DlgFigure, atlas, size);
			}
			
			if (null != m_DlgShadow)
			{
				// The shadow copy is kept so OnDestroy can destroy it.
				m_DlgObjShadow = createAtlasSilhouette(atlas);
				changeAtlas(m_DlgShadow, m_DlgObjShadow.GetComponent<UIAtlas>(), size);
			}
			
			m_ButtonYes = m_IndexerDialog.getComponent<cMbUIControlButton>("BtnYes");
			m_ButtonNo = m_IndexerDialog.getComponent<cMbUIControlButton>("BtnNo");
			
			// Both roots stay hidden until playCutIn or openDialog activates one of them.
			CSTransform.SetSafeActive(m_CutInRoot, false);
			CSTransform.SetSafeActive(m_DialogRoot, false);

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Does nothing until the controller is initialized and playCutIn has run. On the first
		/// frame that it is shown, it only sets m_play, so timing starts on the next frame. At 60
		/// fps, TIME_MAX of 1.3 takes about 78 frames.
		/// </summary>
		public override void Update()
		{
			if(IsInitialize == false)
				return;

			if( m_Started == false )
				return;

			if( IsShow == true && m_play == false )
			{
				m_play = true;
				return;
			}

			if( m_Finished == false )
			{
				m_timer += Time.deltaTime;
				if( m_timer >= TIME_MAX )
				{
					m_Finished = true;
				}
				return;
			}
		}

		public bool IsFinished { get { return m_Finished; } }
		
		/// <summary>
		/// Shows the controller, activates only the cut-in root, starts the animation and arms the
		/// timer that Update checks, then plays the sound effect.
		/// </summary>
		public void playCutIn()
		{
			Show(0);
			CSTransform.SetSafeActive(m_CutInRoot, true);
			CSTransform.SetSafeActive(m_DialogRoot, false);
			m_Animation.Play();
			m_Finished = false;
			m_Started = true;

			ParentScene.SoundManager.PlaySE( "se155",false,string.Empty,string.Empty );
		}

		private bool m_play = false;

		/// <summary>
		/// Coroutine: DialogResult holds the answer once it ends. The Yes button is checked before
		/// No, so if both read pressed in the same frame, Yes wins. The close tween is started, not
		/// waited for.
		/// </summary>
		public IEnumerator openDialog()
		{
			CSTransform.SetSafeActive(m_CutInRoot, false);
			CSTransform.SetSafeActive(m_DialogRoot, true);
			m_tween.Play(TWEEN_GROUP_DIALOGOPEN, null, false, true);
			// Waits one frame after the open tween starts, then shows the controller.
			yield return null;
			Show(0);

			ParentScene.SoundManager.PlaySE( "se504",false,string.Empty,string.Empty  );
			m_actor.OnPlayVoice(Constants.SAMURAI_VOICE_ALLATTACK_DIALOG);

			// Not awaited: the sprites are retextured while the dialog waits for a button.
			cGameManager.StartCoroutine(loadAtlas());

			bool ret = false;
			while (true)
			{
				if (m_ButtonYes.Pressed)
				{
					ret = true;
					m_actor.OnPlayVoice(Constants.SAMURAI_VOICE_ALLATTACK_GO);
					break;
				}
				else if (m_ButtonNo.Pressed)
				{
					ret = false;
					m_actor.OnPlayVoice(Constants.SAMURAI_VOICE_ALLATTACK_CANCEL);
					break;
				}
				// Polls the buttons once per frame until one is pressed.
				yield return null;
			}

			m_DialogResult = ret;
			
			m_tween.Play(TWEEN_GROUP_DIALOGCLOSE, null, false, true);
		}
		/// <summary>
		/// Returns a new array of length m_SamuraiMax holding the same samurai objects. Replacing
		/// its entries does not change m_Samurai.
		/// </summary>
		public cSamurai[] getPreloadSamurai(){
			cSamurai[] ret_samurai = new cSamurai[m_SamuraiMax];
			for( int i=0; i<m_SamuraiMax; i++ )
			{
				ret_samurai[i] = m_Samurai[i];
			}
			return ret_samurai;
		}
	}
}
