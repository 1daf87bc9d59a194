/*
 * Drives one thumbnail in the home kunoichi list: Create instantiates the prefab, Awake caches its
 * parts and hides the root, and SetKunoichi must follow to fill the grade, life gauge, spa board
 * and figure. The figure atlas loads in a coroutine that shows the root and sets Loaded when done,
 * so callers should poll Loaded before animating. Update latches the thumbnail and detail button
 * states into flags read by Press and PressDetail. The scale animations are stepped once per call
 * by the owner and reported through their return values and IsPlaying properties, and OnDestroy
 * releases both atlases.
 */
namespace Samurai.App.Home {
using System;
using System.Collections;
using UnityEngine;

public class cPrefabControllerHomeUIKunoichiListThumbnail : aPrefabController
{
	/// <summary>
	/// Scale change applied per call of the stepping animations; 0.15 takes a thumbnail from 0 to
	/// full width in seven FadeInAnim calls.
	/// </summary>
	private const float		AnimSpeed = 0.15f;			// 移行速度

	private Samurai.UI.cMbUIControlButton	m_Button;
	private Samurai.UI.cMbUIControlButton	m_Detail;

	private bool					m_Press;
	private bool					m_PressDetail;
	/// <summary>
	/// Set only by the constructor and read in Awake to enable or disable the thumbnail button's
	/// collider.
	/// </summary>
	private bool					m_isButtonSelect;

	private Samurai.App.Common.cKunoichi	m_Kunoichi;
	private cUIAtlas				m_Atlas;
	/// <summary>
	/// True while a mark atlas load has been started, so releaseMarkAtlas releases it at most once.
	/// </summary>
	private bool					m_MarkAtlasFlag;

	private Samurai.UI.cMbUIControlIndexer	m_Indexer;
	private GameObject		m_Selected;

	private GameObject		m_Root;
	private GameObject		m_Kegare;

	private UILabel			m_Grade;
	private UISprite		m_Figure;
	
	private Samurai.App.UICommon.cMbUICommonKunoichiLife	m_KunoichiLife;
	/// <summary>
	/// False from Awake until loadAtlas finishes and shows the root.
	/// </summary>
	private bool m_loaded = false;
	
	
	
	//----------------------------------------------------------------------------
	public cPrefabControllerHomeUIKunoichiListThumbnail(aSceneController parentScene, bool isButtonSelect) : base(parentScene)
	{
		m_isButtonSelect = isButtonSelect;
	}

	public bool Loaded{
		get{ return m_loaded;}
	}
	
	//----------------------------------------------------------------------------

	public IEnumerator Create(eLayer layer = eLayer.UI_Over)
	{
		cResourceManager rm = ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load("UI/Home/UIKunoichiListThumbnail");
		while (ab.IsLoading) {yield return null;}
		rm.InstantiatePrefabUI(ab.Object, this, layer);
		ab.Unload();
	}

	/// <summary>
	/// Needs Awake to have run, since it writes to the cached grade label and life component.
	/// </summary>
	public void SetKunoichi(Samurai.App.Common.cKunoichi kunoichi)
	{
		m_Kunoichi		= kunoichi;
		m_Grade.text	= m_Kunoichi.Grade.ToString();

		SetThumbnail();
		m_KunoichiLife.Kunoichi	= m_Kunoichi;
	}

	public void SetThumbnail()
	{
		// Both loads run as independent coroutines and are not awaited, so the figure may appear
		// after this returns.
		cGameManager.StartCoroutine(loadAtlas());
		cGameManager.StartCoroutine( m_Kunoichi.loadMarkAtlas(false) );
		m_MarkAtlasFlag	= true;
		SetSpa();
	}

	/// <summary>
	/// Shows the spa board only when the kunoichi is in a spa; its sprite is "kd_spa_board"
	/// followed by the enum value plus one, and any value outside No1 to No3 clears the sprite.
	/// </summary>
	public void SetSpa()
	{
		string			spriteName = "kd_spa_board";
		GameObject		spaRoot = m_Indexer.getGameObject("Spa");
		UISprite		board = m_Indexer.getComponent<UISprite>("SpaBoard");

		if( m_Kunoichi.Spa != Samurai.App.Common.eSpa.None )
		{
			CSTransform.SetSafeActive(spaRoot, true);
			switch( m_Kunoichi.Spa )
			{
			case Samurai.App.Common.eSpa.No1:
				board.spriteName = spriteName + ((int)m_Kunoichi.Spa + 1).ToString("0");
				break;
			case Samurai.App.Common.eSpa.No2:
				board.spriteName = spriteName + ((int)m_Kunoichi.Spa + 1).ToString("0");
				break;
			case Samurai.App.Common.eSpa.No3:
				board.spriteName = spriteName + ((int)m_Kunoichi.Spa + 1).ToString("0");
				break;
			default:
				board.spriteName = string.Empty;
				break;
			}
			UpdateSpaTime();
		}
		else
		{
			CSTransform.SetSafeActive(spaRoot, false);
		}
	}

	public void UpdateSpaTime()
	{
		// The label is left untouched when not in a spa, because SetSpa hides the whole spa group
		// in that case.
		if( m_Kunoichi.Spa != Samurai.App.Common.eSpa.None )
		{
			Samurai.App.Common.cTime nowTime = new Samurai.App.Common.cTime();

			int		hours = 0;
			int		minutes = 0;
			int		seconds = 0;
			TimeSpan	time = m_Kunoichi.SpaTime.diff(nowTime);

			// Hours, minutes and seconds stay zero unless SpaTime compares below now; TotalHours
			// is truncated rather than wrapped, so a difference of 26h 5m 3s shows 26, 5 and 3.
			if( m_Kunoichi.SpaTime.compare(nowTime) < 0 )	// 温泉終わっていた
			{
				hours = (int)time.TotalHours;
				minutes = time.Minutes;
				seconds = time.Seconds;
			}
			
			// 終了時間表示
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "time", delegate(UILabel text)
				{
					text.text = string.Format(Text.Get("HomeKunoichiListSpaTime"),
							hours, minutes, seconds);
				});
		}
	}

	public void UpdateLifeFire()
	{
		m_Kunoichi.cure();
		// Hides the impurity sprite right after curing so the thumbnail matches the new state
		// without a reload.
		CSTransform.SetSafeActive(m_Kegare, false);
	}

	public void releaseMarkAtlas()
	{
		if( m_MarkAtlasFlag )
		{
			m_Kunoichi.releaseMarkAtlas();
			m_MarkAtlasFlag	= false;
		}
	}

	public IEnumerator loadAtlas()
	{
		// The atlas is loaded once and cached; later calls only pick the sprite again, for example
		// after the spa state changes.
		if( m_Atlas == null )
		{
			cResourceManager	rm = cGameManager.GetInstance().ResourceManager;
			// Four kunoichi share one atlas: ID 4 gives (3/4)+1 = 1, "KunoichiListPanel001", and
			// ID 5 gives (4/4)+1 = 2, "KunoichiListPanel002".
			int atlasNum = ((int)m_Kunoichi.ID-1) / 4;			// 1atlas4人使用の為、4で割ってラップした値を求めgetする
			atlasNum++;
			string name = "KunoichiListPanel" + string.Format("{0:000}", atlasNum);

			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/KunoichiDetail/" + name + "/" + name);
			while(sync.IsLoading) {yield return null;}
			m_Atlas = sync.UIAtlas;
			sync.Release();
		}

		UIAtlas	k_atlas = getAtlas();
		if( k_atlas != null )
		{
			string sprName	= null;
			// The spa variant uses prefix "mnk_ky", otherwise "mnk_k", then the ID padded to three
			// digits, so ID 7 outside a spa becomes "mnk_k007".
			if( m_Kunoichi.Spa != Samurai.App.Common.eSpa.None ) // 温泉判定
			{
				sprName = "mnk_ky";
			}
			else
			{
				sprName = "mnk_k";
			}
			sprName += string.Format("{0:000}", (int)m_Kunoichi.ID);

			m_Figure.atlas			= k_atlas;
			m_Figure.spriteName		= sprName;
		}

		// The root is shown and Loaded set even when no atlas was obtained, so the owner's wait
		// always ends.
		CSTransform.SetSafeActive(m_Root, true);
		m_loaded	= true;
	}

	public void releaseAtlas()
	{
		if( m_Atlas != null )
		{
			m_Atlas.Release();
			m_Atlas = null;
		}
	}

	public UIAtlas getAtlas()
			{ return m_Atlas != null ? m_Atlas.UIAtlas : null; }

	
	public bool Press()
	{
		return m_Press;
	}
	public bool PressDetail()
	{
		return m_PressDetail;
	}
	
	
	//----------------------------------------------------------------------------
	// 基底クラスから呼ばれるコールバック
	//----------------------------------------------------------------------------
	public override void Awake()
	{
		m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Button = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("Btn_Thumbnail");
		m_Detail = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("Btn_Detail");
		m_Selected	= m_Indexer.getGameObject("Selected");

		m_Root		= m_Indexer.getGameObject("Root");
		m_KunoichiLife	= m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonKunoichiLife>("KunoichiLife");
		m_Grade = m_Indexer.getComponent<UILabel>("Grade");
		m_Kegare = m_Indexer.getGameObject("Sprite_Kegare");
		m_Figure		= m_Indexer.getComponent<UISprite>("KunoichiThumbnail");

		BoxCollider col	= m_Button.GetComponent<BoxCollider>();
		if( col != null )
		{
			col.enabled = m_isButtonSelect;
		}

		CSTransform.SetSafeActive(m_Selected, true);
		CSTransform.SetSafeActive(m_Root, false);
		m_loaded	= false;
		
		ShowInit();
	}

	public override void Start()
	{
		InitializeEnd();
	}

	public override void Update()
	{
		if (!IsInitialize)
		{
			return;
		}
		
		if (IsPlaying)
		{
			return;
		}

		// The flags latch: Release sets them, Normal clears them, and any other state keeps the
		// previous value.
		if(m_Button.State == eBtnState.Release)
		{
			m_Press = true;
		}
		else if(m_Button.State == eBtnState.Normal)
		{
			m_Press = false;
		}

		if(m_Detail.State == eBtnState.Release)
		{
			m_PressDetail = true;
		}
		else if(m_Detail.State == eBtnState.Normal)
		{
			m_PressDetail = false;
		}
	}

	//----------------------------------------------------------------------------
	// 演出系
	//----------------------------------------------------------------------------
	public void SetActiveSelect(bool active)
	{
		CSTransform.SetSafeActive(m_Selected, active);
	}
	
	/// <summary>
	/// Returns false while still growing and true once finished, snapping x to exactly 1 so float
	/// steps cannot overshoot.
	/// </summary>
	public bool FadeInAnim()
	{
		Vector3		scale = m_Root.transform.localScale;
		
		if(scale.x + AnimSpeed < 1.0f)
		{
			m_Root.transform.localScale = new Vector3(m_Root.transform.localScale.x + AnimSpeed, 1.0f, 1.0f);
			return false;
		}
		
		InitScale(1.0f);
		return true;
	}

	/// <summary>
	/// Opposite return convention to FadeInAnim: true while still shrinking, false when done. From
	/// 1 it takes six shrinking calls (down to 0.10), then snaps to 0.
	/// </summary>
	public bool NotSelectOutAnim()
	{
		Vector3		scale = m_Root.transform.localScale;
		
		if(scale.x - AnimSpeed > 0.0f)
		{
			m_Root.transform.localScale = new Vector3(m_Root.transform.localScale.x - AnimSpeed, 1.0f, 1.0f);
			return true;
		}
		
		InitScale(0.0f);
		return false;
	}

	public bool IsPlayingNotSelectOutAnim
	{
		get
		{
			// Mirrors NotSelectOutAnim's step test and also reports false when the object is
			// inactive, so a hidden thumbnail never holds up the caller.
			return m_Root.transform.localScale.x - AnimSpeed > 0.0f && Object.activeInHierarchy;
		}
	}

	/// <summary>
	/// Grows x and y together until x reaches 4.7, without snapping; from scale 1 that takes 25
	/// steps and ends at 4.75.
	/// </summary>
	public bool SelectOutAnim()
	{
		Vector3		scale = m_Root.transform.localScale;
		
		if(scale.x < 4.7f)
		{
			m_Root.transform.localScale = new Vector3(m_Root.transform.localScale.x + AnimSpeed, m_Root.transform.localScale.y + AnimSpeed, 1.0f);
			return true;
		}
		
		return false;
	}

	public bool IsPlayingSelectOutAnim
	{
		get
		{
			return m_Root.transform.localScale.x < 4.70f && Object.activeInHierarchy;
		}
	}
	
	public void InitScale(float scaleX = 0.0f)
	{
		m_Root.transform.localScale = new Vector3(scaleX, 1.0f, 1.0f);
	}

	//----------------------------------------------------------------------------
	public override void OnDestroy()
	{
		// Releases both atlases taken by loadAtlas and SetThumbnail; each release checks its own
		// flag or field, so calling it twice is harmless.
		releaseAtlas();
		releaseMarkAtlas();
	}
}

} // namespace Samurai.App.Home
