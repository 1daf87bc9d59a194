/*
 * Plays a skill cut-in on the home screen that shows up to four kunoichi panels one after another.
 * Execute runs the whole sequence: Setup resets the shared counters and creates one item per ID
 * along with the container prefab, StartAnimation shows the container and waits until every item
 * has finished, and Finish destroys everything. Each item runs its own per-frame phase machine,
 * Sync then Wait then Play then Over. The items coordinate through static counters, so every item
 * waits until all have received data, then starts after its own staggered delay. Because the
 * counters are static, only one cut-in should run at a time.
 */
namespace Samurai.App.Home {
using System.Collections;
using UnityEngine;

public class cPrefabControllerHomeUIKunoichiSkillCutIn : aPrefabController
{
	/// <summary>
	/// Delay in Update frames between consecutive items: item i waits 15 * i, so the third item
	/// starts 30 frames after the first.
	/// </summary>
	private const	int	WaitTime		= 15;
	private			int	m_Count;

	private GameObject[]	m_Basepos;
	private ArrayList		m_Items;

	/// <summary>
	/// Set to make StartAnimation skip or leave its waits; Setup sets it for an empty list and
	/// Finish sets it before tearing down.
	/// </summary>
	private bool		m_ReserveForceEnd;
	private bool		m_AnimationPlaying;

	//----------------------------------------------------------------------------
	public cPrefabControllerHomeUIKunoichiSkillCutIn(aSceneController parentScene) : base(parentScene)
	{
		m_Items	= new ArrayList();
	}

	//----------------------------------------------------------------------------
	//! 初期化処理（grid子供作成）
	public override void Awake()
	{
		m_Basepos	= new GameObject[4];
		Samurai.UI.cMbUIControlIndexer ci = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Basepos[0] = ci.getGameObject("Pos1");
		m_Basepos[1] = ci.getGameObject("Pos2");
		m_Basepos[2] = ci.getGameObject("Pos3");
		m_Basepos[3] = ci.getGameObject("Pos4");

		ShowInit();
	}

	public override void Start()
	{
		InitializeEnd();
	}

	//! 更新処理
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
	}

	private IEnumerator Create(uint[] list, Samurai.App.Common.eKunoichiSkill skill)
	{
		m_Count	= list.Length;
		// m_Items is set to null by OnDestroy, so each resume after a yield checks it and stops if
		// the controller was destroyed during the load.
		if( m_Items == null ) yield break;
		m_Items.Clear();

		cResourceManager	rm = ParentScene.ResourceManager;
		// A single item bundle is shared by all items and unloaded once after every item has been
		// instantiated; passing it to item.Create keeps the items from unloading it themselves.
		cAssetBundle ab = rm.Load("UI/Home/UIKunoichiSkillCutInItem");
		for(int i=0;i<m_Count;i++)
		{
			cPrefabControllerHomeUIKunoichiSkillCutInItem	item = new cPrefabControllerHomeUIKunoichiSkillCutInItem(ParentScene);
			yield return cGameManager.StartCoroutine(item.Create(ab));
			if( m_Items == null ) yield break;
			m_Items.Add(item);
		}
		ab.Unload();

		ab	= rm.Load("UI/Home/UIKunoichiSkillCutIn");
		while (ab.IsLoading) {yield return null;}
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic);
		ab.Unload();

		if( m_Items == null ) yield break;
		foreach (aPrefabController item in m_Items)
		{
			while( !item.IsInitialize ) { yield return null; }
		}

		while (IsInitializeEnded) { yield return null; }

		for(int i=0;i<m_Count;i++)
		{
			if( m_Items == null ) yield break;

			cPrefabControllerHomeUIKunoichiSkillCutInItem	item = (cPrefabControllerHomeUIKunoichiSkillCutInItem)m_Items[i];
			// Item i is parented to slot "Pos(i+1)" and centred there, so the list length must not
			// exceed the four slots.
			item.Object.transform.parent		= m_Basepos[i].transform;
			item.Object.transform.localPosition	= Vector3.zero;
			yield return cGameManager.StartCoroutine(item.setData((Samurai.App.Common.eKunoichi)(int)list[i], skill, WaitTime * i));
		}
		yield return null;
	}
	
	public static IEnumerator Execute(aSceneController parent, uint[] kunoichiilist, Samurai.App.Common.eKunoichiSkill skill)
	{
		// A fresh controller is created for each run and destroyed by Finish.
		cPrefabControllerHomeUIKunoichiSkillCutIn			cutin = new cPrefabControllerHomeUIKunoichiSkillCutIn(parent);
		yield return cGameManager.StartCoroutine(cutin.Setup(parent, kunoichiilist, skill));
		yield return cGameManager.StartCoroutine(cutin.StartAnimation());
		yield return cGameManager.StartCoroutine(cutin.Finish());
	}

	//================================================================
	public override void OnDestroy()
	{
		if( m_Items != null )
		{
			foreach( aPrefabController item in m_Items )
				item.Destroy(true);
			m_Items = null;
		}
		base.OnDestroy();
	}

	//----------------------------------------------------------------------------
	public IEnumerator Setup(aSceneController parent, uint[] kunoichiilist, Samurai.App.Common.eKunoichiSkill skill)
	{
		m_ReserveForceEnd = false;
		m_AnimationPlaying = false;

		int len = kunoichiilist.Length;
		// An empty list skips loading entirely, so StartAnimation returns at once and Finish only
		// destroys the empty controller.
		if( len == 0 ) {
			m_ReserveForceEnd = true;
			yield break;
		}
		// Must run before Create because each setData increments the play counter that Init
		// resets.
		cPrefabControllerHomeUIKunoichiSkillCutInItem.Init(len);
		yield return cGameManager.StartCoroutine(Create(kunoichiilist, skill));
	}

	public IEnumerator StartAnimation()
	{
		if(m_ReserveForceEnd)
			yield break;

		SoundManager.PlaySE("se005");
		m_AnimationPlaying = true;
		base.Show();
		while(!m_ReserveForceEnd && !this.IsShow)
			yield return null;
		// Waits for every item to reach the end of its phase machine; each wait also ends early if
		// the force-end flag is set.
		while(!m_ReserveForceEnd && !cPrefabControllerHomeUIKunoichiSkillCutInItem.isOver )
			yield return null;
		base.Hide();
		while(!m_ReserveForceEnd && this.IsShow)
			yield return null;

		m_AnimationPlaying = false;
	}
		
	public IEnumerator Finish()
	{
		// Setting the flag first breaks any waits in StartAnimation, so the wait for
		// m_AnimationPlaying to clear cannot hang.
		m_ReserveForceEnd = true;
		while (m_AnimationPlaying) { yield return null; }		// みなしチェイン演出停止待ち

		base.Destroy(true);
	}
}

/// <summary>
/// One panel of the cut-in, holding a kunoichi thumbnail and the skill name. Its phase advances
/// once per Update after initialization.
/// </summary>
public class cPrefabControllerHomeUIKunoichiSkillCutInItem : aPrefabController
{
	/// <summary>
	/// Frames a panel stays visible, counted only while it is fully shown.
	/// </summary>
	private	const	int		PlayTime			= 60;

	private Samurai.App.Common.cKunoichi		m_Kuno;
	private Samurai.App.Common.cKunoichiSkillData	m_Skill;

	/// <summary>
	/// Shared by all items: the expected member count set by Init, the number of items given data,
	/// and the number that have finished.
	/// </summary>
	private static int		m_MemberCount		= 0;
	private static int		m_PlayCount			= 0;
	private static int		m_OverCount			= 0;

	private	int				m_Wait;
	private	int				m_Count;
	private ePhase			m_Phase;

	private UISprite	m_Base;
	private UISprite	m_Thumb;
	private UILabel		m_Name;

	//----------------------------------------------------------------------------
	public cPrefabControllerHomeUIKunoichiSkillCutInItem(aSceneController parentScene) : base(parentScene)
	{
	}

	//! 初期化処理（grid子供作成）
	public override void Awake()
	{
		Samurai.UI.cMbUIControlIndexer ci = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Base = ci.getComponent<UISprite>("Base");
		m_Thumb = ci.getComponent<UISprite>("Thumb");
		m_Name = ci.getComponent<UILabel>("Name");

		ShowInit();
	}

	public override void Start()
	{
		InitializeEnd();
	}

	//! 更新処理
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

		checkPhase();
	}

	//----------------------------------------------------------------------------
	private void checkPhase()
	{
		switch(m_Phase)
		{

		case ePhase.Sync:
			// Stays here until every member has received data, so none starts before the others
			// are ready.
			if( m_MemberCount == m_PlayCount )
			{
				m_Phase		= ePhase.Wait;
				m_Count		= m_Wait;
			}
			break;

		case ePhase.Wait:
			m_Count--;
			// The counter must drop below zero, so a wait of 0 shows on the first Wait frame and a
			// wait of 15 shows on the sixteenth.
			if( m_Count < 0 )
			{
				Show();
				m_Phase		= ePhase.Play;
				m_Count		= PlayTime;
			}
			break;

		case ePhase.Play:
			if(!IsShow)
				break;

			m_Count--;
			if(m_Count <= 0)
			{
				Hide();
				m_Phase		= ePhase.Over;
			}
			break;

		case ePhase.Over:
			if(!IsHide)
				break;

			// Moves to None so the finish is counted exactly once per item.
			if( IsHide )
			{
				m_Phase		= ePhase.None;
				m_OverCount++;
			}
			break;
		}
	}

	//----------------------------------------------------------------------------
	public IEnumerator Create(cAssetBundle ab0 = null, string name = null)
	{
		// With neither a bundle nor a name the item never leaves phase None, so it never reaches
		// Over and is not counted by isOver.
		if( name == null && ab0 == null ) yield break;

		cResourceManager	rm = ParentScene.ResourceManager;
		cAssetBundle	ab = ab0;
		if( ab0 == null ) ab = rm.Load(name);
		while (ab.IsLoading) {yield return null;}
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic);
		// Only a bundle this method loaded itself is unloaded here; a supplied bundle belongs to
		// the caller.
		if( ab0 == null ) ab.Unload();

		m_Phase		= ePhase.Sync;
	}

	public IEnumerator setData(Samurai.App.Common.eKunoichi id, Samurai.App.Common.eKunoichiSkill skill, int wait)
	{
		m_Kuno		= ParamManager.Player.findKunoichi(id);
		m_Skill		= ParamManager.getKunoichiSkillData(skill);
		m_Wait		= wait;

		if(m_Kuno		!= null)
			yield return cGameManager.StartCoroutine(m_Kuno.loadThumbAtlas(false));

		apply();

		// Counted even when the kunoichi or skill is not found, so the Sync phase still completes.
		m_PlayCount++;
	}

	private void apply()
	{
		if( m_Kuno != null )
		{
			m_Thumb.atlas		= m_Kuno.getThumbAtlas();
		}
		
		if( m_Skill != null )
		{
			m_Name.text	= m_Skill.Name;
		}
		Color32[] tbl = {
			new Color(1f,1f,1f),
			new Color(255/255f, 0 , 174/255f, 1.0f),
			new Color(255/255f, 245/255f, 86/255f, 1.0f),
			new Color(150/255f, 0, 1.0f, 1.0f),
			new Color(77/255f, 227/255f, 211/255f, 1.0f),
			new Color(1f,1f,1f),
			new Color(1f,1f,1f),
			new Color(1f,1f,1f)
		};
		if( m_Kuno != null )
		{
			// The base tint is chosen by the kunoichi ID value used as an index into the
			// eight-entry table.
			m_Base.color		= tbl[ (int)m_Kuno.ID ];
		}
	}
	
	//================================================================
	public override void OnDestroy()
	{
		if( m_Kuno != null )
		{
			m_Kuno.releaseThumbAtlas();
			m_Kuno = null;
		}

		base.OnDestroy();
	}

	//----------------------------------------------------------------------------
	public static bool isOver
	{
		// True once the number of finished items reaches the count given to Init; with a count of
		// zero it is already true.
		get { if( m_MemberCount <= m_OverCount ) return true; return false; }
	}
	
	public static void	Init(int count)
	{
		m_MemberCount	= count;
		m_PlayCount		= 0;
		m_OverCount		= 0;
	}
	
	//----------------------------------------------------------------------------
	private enum ePhase
	{
		None,
		Sync,
		Wait,
		Play,
		Over
	};
}

} // namespace Samurai.App.Home
