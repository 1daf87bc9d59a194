/*
 * Shows a samurai skill cut-in. Create loads the "UI/Battle" bundle and places two instances under
 * the given parent: the cut-in panel, owned by this controller, and a character-face object. It
 * then points the face sprites at the samurai's thumbnail atlas, fills in the labels and sets
 * IsShow_. Show restarts the animation and tween, resets the play timer and plays a sound; Update
 * then counts time until two seconds pass and clears IsShow_. The atlas and material copies made
 * in Create belong to this object and are destroyed in OnDestroy along with the face object.
 */
using System.Collections;
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {

/// <summary>
/// スキルの割り込み演出用ステータスアイコン
/// </summary>
public class cPrefabControllerBattleUISkillCutIn : aPrefabController
{
// Constant Field
	private const float PlayTime = 2.0f;
// Member Field
	private float                       m_PlayTime;
	/// <summary>
	/// Found under "Name" in Awake and rewritten by setName; Create writes the same label through
	/// its own lookup.
	/// </summary>
	private UILabel                     m_Name;
	private UISprite                    m_Figure;
	private UISprite                    m_Frame;
	private GameObject                  m_FigureObject;
	private bool                        m_NowLoading;
	private Common.cSamurai             m_samurai;
	private string                      m_text;
	private Transform                   m_parentTransform;
	/// <summary>
	/// Instantiated with no owning controller, so this class destroys it itself in OnDestroy.
	/// </summary>
	private GameObject                  m_samuraiFaceObj = null;
	private bool                        m_isShowing      = false;
	/// <summary>
	/// Private copies of the samurai's thumbnail atlas and its material, made only when that atlas
	/// exists; OnDestroy frees both.
	/// </summary>
	private UIAtlas                     m_atlasInstance;
	private Material                    m_materialInstance;
	// キャラアイコン
	private GameObject 					m_IconParent;

// Initializer
	public cPrefabControllerBattleUISkillCutIn(aSceneController parentScene, Common.cSamurai samurai, string text, Transform parentTransform) : base(parentScene)
	{
		// The samurai may be null at this point; Create then leaves the frame colour as it is.
		m_samurai = samurai;
		m_text = text;
		m_parentTransform = parentTransform;
		// Nothing in this class clears this flag, so OnDestroy logs the loading warning whenever a samurai is set.
		m_NowLoading = true;
	}

	public bool IsShow_ { get { return m_isShowing; } }

// Method
	public override void Awake()
	{
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		 m_Name = indexer.getGameObject("Name").GetComponent<UILabel>();
		const bool flag = false;
		// Left disabled here; Show enables the tween only around its Play call.
		this.Object.GetComponent<UIPlayTween>().enabled = flag;
		const bool flag2 = false;
		this.Object.GetComponent<BoxCollider>().enabled = flag2;

		// キャラアイコン
		m_IconParent = indexer.getGameObject( "IconParent" );

		// SetSkillIcon uses m_IconParent, so it can only work after this Awake has run.
		ShowInit();
	}

	public static string[] GetLoadAsset()
	{
		 // Create looks up both prefabs by these exact names, so the two must stay in step.
		 return new string[] { "UISkillCutIn","UISkillCutIn_chara" };
	}


	UISprite searchUISprite(UISprite[] sprites, string name)
	{
		// Linear search by GameObject name that returns the first match, or null when no sprite
		// has that name.
		foreach (UISprite sprite in sprites)
		{
			if (sprite.name == name)
				return sprite;
		}
		return null;
	}

	UILabel searchUILabel(UILabel[] labels, string name)
	{
		foreach (UILabel label in labels)
		{
			if (label.name == name)
				return label;
		}
		return null;
	}



	public IEnumerator Create()
	{
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.LoadDirectory("UI/Battle", false, false);
		// Polls one frame at a time: first until the directory bundle is loaded, then until the
		// named assets are loaded.
		while (ab.IsLoading) { yield return null; }

		ab.LoadAssetAsync(GetLoadAsset());
		while (ab.IsLoadingAssets) { yield return null;}
		GameObject obj = this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UISkillCutIn"), this, eLayer.UI, string.Empty);
		obj.transform.parent = m_parentTransform;
		obj.transform.localPosition = Vector3.zero;

		// Passing null as owner keeps the face object outside this controller, unlike the panel
		// above.
		m_samuraiFaceObj = this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UISkillCutIn_chara"), null, eLayer.UI, string.Empty);
		m_samuraiFaceObj.transform.parent = m_parentTransform;
		m_samuraiFaceObj.transform.localPosition = Vector3.zero;

		//実行時にスプライトの変更
		var sprites = m_samuraiFaceObj.GetComponentsInChildren<UISprite>(true);
		if(m_samurai != null)
		{
			//incrementalのシルエットの方は、サムライだったら画像差し替え
			m_Figure = searchUISprite(sprites, "Figure2");
			//モザイクの方は、画像取得成功したら差し替え
			UIAtlas atlas = m_samurai.getThumbAtlas();
			// Figure1 uses the shared atlas unchanged, while Figure2 gets a copied atlas whose
			// copied material uses an additive shader. Copying the material keeps the shader
			// change off the shared atlas. Both show the "thumbnail" sprite.
			UISprite figure = searchUISprite(sprites, "Figure1");
			// With no thumbnail atlas, both face sprites keep their prefab images and Figure1 is
			// not activated.
			if(atlas != null)
			{
				figure.atlas = atlas;
				figure.spriteName = "thumbnail";
				CSTransform.SetSafeActive(figure.gameObject, true);
				m_atlasInstance = GameObject.Instantiate(atlas) as UIAtlas;
				m_materialInstance = m_atlasInstance.spriteMaterial = UnityEngine.Object.Instantiate(m_atlasInstance.spriteMaterial) as Material; 
				m_materialInstance.shader = Shader.Find("Samurai/Unlit/Additive Colored and Alpha");
				m_Figure.atlas = m_atlasInstance;
				m_Figure.spriteName = "thumbnail";
			}
		}

		// Gathers sprites again from this controller's own object, because "Frame" is looked up
		// there rather than in the face object.
		sprites = Object.GetComponentsInChildren<UISprite>(true);

		var texts = Object.GetComponentsInChildren<UILabel>(true);
		// "Name" and "Label" must exist in the panel, or these lines throw on a null result.
		searchUILabel(texts, "Name").text = m_text;
		UILabel labelPop = searchUILabel(texts, "Label");
		labelPop.text = "サムライスキル";
		
		// The frame colour is only set when a samurai is present.
		if(m_samurai != null)
			searchUISprite(sprites, "Frame").color = cBattleUIUtility.GetElementColorBackground(m_samurai.Element);
		ab.Unload(false);

		// IsShow_ only becomes true once all of Create has run.
		m_isShowing = true;
	}

	public override void Start()
	{
		this.InitializeEnd();
	}

	public override void Update()
	{
		CSTransform.SetSafeActive( this.Object, true );
		if(!IsInitialize){	return;	}
		// The timer advances only on frames where IsPlaying is false. At 0.016 s per frame it
		// reaches 2.0 after 125 such frames, and IsShow_ then turns false. The timer keeps running
		// and the object stays active after that.
		if(this.IsPlaying){ return;	}
		m_PlayTime += Time.deltaTime;
		if( m_PlayTime >= cPrefabControllerBattleUISkillCutIn.PlayTime ) 
		{
			m_isShowing = false;
			//obj削除はフレームずれるので止める
			if (m_samuraiFaceObj)
			{
				// Only the sprite reference is dropped here; the face object itself is destroyed
				// in OnDestroy.
				m_Figure = null;
			}
		}
	}

	public override void Show(float delay = 0.0f)
	{
		Animation animation = this.Object.GetComponent<Animation>();
		// Rewinding first makes a repeated Show start the animation from its first frame.
		animation.Rewind();
		animation.Play();
		UIPlayTween playtween = this.Object.GetComponent<UIPlayTween>();
		playtween.enabled = true;
		playtween.Play(true);
		// Turned back off right after Play, the same state Awake leaves it in.
		playtween.enabled = false;

		base.Show(delay);
		// Reset on every Show, so each showing gets the full two seconds before IsShow_ drops.
		this.m_PlayTime = 0.0f;

		SoundManager.PlaySE(ePermanentlySE.se005_SkillCutIn,false);
	}

	public override void OnDestroy()
	{
		if(m_NowLoading && m_samurai != null)
		{
			Debug.LogWarning(eTTY.Field, "Loading thumbnail or no thumbnail :" + m_samurai.ID);
		}
		if(m_samuraiFaceObj)
			GameObject.Destroy(m_samuraiFaceObj);
		// The material copy and atlas component are destroyed immediately; the atlas's GameObject
		// goes through the normal deferred Destroy.
		GameObject.DestroyImmediate(m_materialInstance);
		m_materialInstance = null;
		if(m_atlasInstance)
		{
			GameObject tmp = m_atlasInstance.gameObject; 
			GameObject.DestroyImmediate(m_atlasInstance);
			GameObject.Destroy(tmp);
			m_atlasInstance = null;
		}

		m_samuraiFaceObj = null;
		m_materialInstance = null;
	}

	public void setName(string name)
	{
		m_Name.text = name;
	}

	public void SetSkillIcon( cPrefabControllerCommonUISkillIcon icon )
	{
		// Re-roots the icon under IconParent at its local origin and registers it as a child
		// controller of this one.
		icon.setRootObject( m_IconParent, false );
		icon.Object.transform.localPosition = Vector3.zero;

		AddChildPrefabController( icon );
	}
}

}
