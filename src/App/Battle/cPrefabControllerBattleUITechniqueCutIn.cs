/*
 * Shows a technique cut-in with the samurai's artwork. CreateFromObject stores the samurai, waits
 * for its atlas to load, then clones the source under the UI root and attaches it. Awake uses
 * m_Samurai, so the artwork is applied only if it was set before Awake runs. Awake builds two
 * atlas copies with additive materials, assigns sprites to the original or a copy by name prefix,
 * and tints element-coloured parts. Show plays "se419"; Update skips one shown frame, then runs a
 * 0.7-second timer that sets IsFinished. OnDestroy detaches the sprites, releases the samurai's
 * atlas and destroys the copies.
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
/// 秘伝発動カットイン
/// </summary>
public class cPrefabControllerBattleUITechniqueCutIn : aPrefabController
{
// Constant Field
	const string SPRITE_NAME = "status";
	const float TIME_MAX = 0.7f;
// Member Field
	private float			m_timer;
	private bool			m_Finished;
	
	private cSamurai		m_Samurai;
	private cMbUIControlIndexer	m_Indexer;
	private bool            m_Started;
	private bool            m_play;

	/// <summary>
	/// Atlas copy whose material draws the source's "_AlphaTex" texture with an additive shader.
	/// </summary>
	private UIAtlas         m_SilhoetteAddAtlas;

	private GameObject		m_SilhoetteAddAtlasObj;

	private UIAtlas         m_AddAtlas;

	private GameObject		m_AddAtlasObj;

	/// <summary>
	/// Sprites are grouped by the atlas they were given, so OnDestroy can clear each one's atlas
	/// reference.
	/// </summary>
	private ArrayList       m_Figure = new ArrayList();
	private ArrayList       m_FigureSilhoetteAdd = new ArrayList();
	private ArrayList       m_FigureAdd = new ArrayList();

// Initializer
	public cPrefabControllerBattleUITechniqueCutIn(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public IEnumerator CreateFromObject( GameObject src, cSamurai samurai, string text )
	{
		m_Samurai	= samurai;
		if(m_Samurai != null)
		{
			// The atlas must finish loading before the clone is attached, since Awake reads it
			// through getAtlas.
			yield return cGameManager.StartCoroutine(m_Samurai.loadAtlas(false));
		}

		cResourceManager rm = this.ParentScene.ResourceManager;

		GameObject cpy = GameObject.Instantiate( src ) as GameObject;
		CSTransform.SetParentNoChangeLocalTransform( cpy, cUtility.GetRoot( eLayer.UI ), true );
		rm.AttachPrefabUI( cpy, this, eLayer.UI );
	}

	public override void OnDestroy()
	{
		foreach(UISprite tmp in m_Figure)
		{
			if(tmp != null)
			{
				// Atlas references are cleared before the samurai's atlas is released and the
				// copies destroyed.
				tmp.atlas = null;
			}
		}
		foreach(UISprite tmp in m_FigureSilhoetteAdd)
		{
			if(tmp != null)
			{
				tmp.atlas = null;
			}
		}
		foreach(UISprite tmp in m_FigureAdd)
		{
			if(tmp != null)
			{
				tmp.atlas = null;
			}
		}

		if(m_Samurai != null)
		{
			m_Samurai.releaseAtlas();
			m_Samurai = null;
		}
		if(m_SilhoetteAddAtlasObj != null)
		{
			GameObject.Destroy(m_SilhoetteAddAtlasObj as Object);
		}
		if(m_AddAtlasObj != null)
		{
			GameObject.Destroy(m_AddAtlasObj as Object);
		}
	}

	public override void Show(float delay = 0.0f){
		base.Show(delay);
		m_Finished = false;
		m_Started	= true;

		this.ParentScene.SoundManager.PlaySE("se419",false,string.Empty,string.Empty);
	}

	private void changeAtlas(UISprite tgt, UIAtlas atlas, Vector2 size)
	{
		tgt.atlas = atlas;
		tgt.spriteName = SPRITE_NAME;
		tgt.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		// Both sizes come from getAtlasSize("status") and are truncated by the cast, e.g. 255.9
		// becomes 255. Free aspect lets width and height apply independently.
		tgt.width = (int)size.x;
		tgt.height = (int)size.y;
	}

	private void changeColorInIndexer(cMbUIControlIndexer indexer, Color color)
	{
		// A null indexer changes nothing; entries without a UISprite are skipped.
		if(indexer != null)
		{
			foreach(cMbUIControlIndexer.cIndex tmp in indexer.index)
			{
				UISprite sprite = tmp.gameObject.GetComponent<UISprite>();
				if(sprite != null)
				{
					sprite.color = color;
				}
			}
		}
	}

	public override void Awake()
	{
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		if(m_Samurai != null)
		{
			UIAtlas atlas 			= m_Samurai.getAtlas();
			Vector2 atlasSize 		= m_Samurai.getAtlasSize(SPRITE_NAME);
			Shader addColoredAlpha	= Shader.Find("Samurai/Unlit/Additive Colored and Alpha");
			Shader addAlpha = Shader.Find("Samurai/Unlit/Additive");

			//艶込シルエットUI

			m_SilhoetteAddAtlasObj = 
				GameObject.Instantiate(atlas.gameObject) as GameObject;
			m_SilhoetteAddAtlasObj.name = m_SilhoetteAddAtlasObj.name + "_SilhoetteAdd";
			m_SilhoetteAddAtlas = m_SilhoetteAddAtlasObj.GetComponent<UIAtlas>();
			m_SilhoetteAddAtlas.spriteMaterial = new Material(addAlpha);
			m_SilhoetteAddAtlas.spriteMaterial.mainTexture = atlas.spriteMaterial.GetTexture("_AlphaTex");

			//艶込みUI

			m_AddAtlasObj = 
				GameObject.Instantiate(atlas.gameObject) as GameObject;
			m_AddAtlasObj.name = m_AddAtlasObj.name + "_Add";
			m_AddAtlas = m_AddAtlasObj.GetComponent<UIAtlas>();
			// This copy keeps the original texture in a copied material that uses the additive
			// coloured shader.
			m_AddAtlas.spriteMaterial = new Material(atlas.spriteMaterial);
			m_AddAtlas.spriteMaterial.shader = addColoredAlpha;

			//アイコン

			for(int i = 0; i < m_Indexer.index.Length; ++i)
			{
				string name = m_Indexer.index[i].name;
				GameObject tmp = m_Indexer.index[i].gameObject;
				if(tmp == null)
				{
					continue;
				}
				UISprite sprite = tmp.GetComponent<UISprite>();
				if(sprite == null)
				{
					continue;
				}
				// Order matters: "chara_silhoette_add" and "chara_add" names also start with
				// "chara", so testing "chara" first would send them to the plain atlas.
				if(name.StartsWith("chara_silhoette_add"))
				{
					changeAtlas(sprite, m_SilhoetteAddAtlas, atlasSize);
					m_FigureSilhoetteAdd.Add(sprite);
				}
				else if(name.StartsWith("chara_add"))
				{
					changeAtlas(sprite, m_AddAtlas, atlasSize);
					m_FigureAdd.Add(sprite);
				}
				else if(name.StartsWith("chara"))
				{
					changeAtlas(sprite, atlas, atlasSize);
					m_Figure.Add(sprite);
				}
			}

			//属性に応じた色の変更
			Common.eElement element 	= m_Samurai.Element;
			Color colorBG 	= cBattleUIUtility.GetElementColorBackground(element);
			Color colorSilhoette = cBattleUIUtility.GetElementColorSilhouette(element);
			cMbUIControlIndexer silhIndexer = m_Indexer.getComponent<cMbUIControlIndexer>("ElementColorIndexSilhoette");
			cMbUIControlIndexer bgIndexer = m_Indexer.getComponent<cMbUIControlIndexer>("ElementColorIndexBG");
			this.changeColorInIndexer(silhIndexer, colorSilhoette);
			this.changeColorInIndexer(bgIndexer, colorBG);
		}

		ShowInit();
	}

	public override void Start()
	{
		this.InitializeEnd();
	}

	public override void Update()
	{
		if(!IsInitialize){	return;	}
		if(this.IsPlaying){ return;	}
		if( m_Started == false ) {	return; }
		// The first update while shown only sets m_play, so the timer starts on the following
		// frame.
		if(IsShow && !m_play){
			m_play = true;
			return;
		}
		if( !m_Finished ) {
			m_timer	+= Time.deltaTime;
			// At 0.25 s per frame the timer reads 0.25, 0.5 and 0.75, so the flag is set on the
			// third counted frame.
			if( m_timer >= TIME_MAX ) {
				m_Finished	= true;
			}
			return;
		}
	}

	public bool IsFinished{ get { return m_Finished; } }
}

}
