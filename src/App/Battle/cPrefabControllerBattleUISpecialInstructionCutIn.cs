/*
 * Plays a short special-instruction cut-in. CreateFromObject clones a source object under the UI
 * root and attaches it to this controller. Show plays sound "se418" and starts a timer. Update
 * then raises IsFinished once the timer reaches 0.4 seconds, and callers poll IsFinished to know
 * when it is done.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// スペシャル指示カットイン
/// </summary>
public class cPrefabControllerBattleUISpecialInstructionCutIn : aPrefabController
{
// Constant Field
	const float TIME_MAX = 0.4f;
// Member Field
	private float			m_Timer;
	private cKunoichi   	m_Kunoichi;
	private bool			m_Finished;
	private bool            m_Started;

// Initializer
	public cPrefabControllerBattleUISpecialInstructionCutIn(aSceneController parentScene) : base(parentScene)
	{
	}

// Method
	public void CreateFromObject( GameObject src ) 
	{
		cResourceManager rm = this.ParentScene.ResourceManager;

		GameObject cpy = GameObject.Instantiate( src ) as GameObject;
		// The clone is parented under the UI layer root with its local transform kept as it was in
		// the source.
		CSTransform.SetParentNoChangeLocalTransform( cpy, cUtility.GetRoot( eLayer.UI ), true );
		rm.AttachPrefabUI( cpy, this, eLayer.UI );
	}

	public override void OnDestroy()
	{
		if( m_Kunoichi != null ) {
			m_Kunoichi = null;
		}
	}


	public override void Show(float delay = 0.0f)
	{
		base.Show(delay);

		this.ParentScene.SoundManager.PlaySE("se418",false,string.Empty,string.Empty);
		m_Started = true;
	}

	public override void Awake()
	{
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
		if( !m_Finished ) {
			// The check runs before the add, so finishing lags one frame. At 0.1 s per frame the
			// flag is set on the fifth counted frame, when the timer already holds about 0.4.
			if( m_Timer >= TIME_MAX ) {
				m_Finished	= true;
			}
			m_Timer	+= Time.deltaTime;
		}
	}

	public bool IsFinished{ get { return m_Finished; } }
}

}
