/*
 * Runs a targeting button for one enemy that follows a world object on screen. On each Update
 * after initialization, and while not playing, Press is set from the "Frame" button's Release
 * state. The UI is then moved to Target's screen position, found through UIMain's WorldToScreen
 * and raised by Offset. enableSprite toggles the Marker object when one is set.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.UICommon;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle {
/// <summary>
/// 敵ターゲット指定用ボタン
/// </summary>
public class cPrefabControllerBattleUITargetOne : aPrefabController
{
// Member Field
	// UIオフセット
	private float m_Offset;

	/// <summary>
	/// The value is kept even while Marker is null, but assigning Marker later does not apply it.
	/// </summary>
	private bool m_EnableSprite = true;

	private cPrefabControllerBattleUIMain m_UIMain;
	private cMbUIControlButton m_Button;
	private GameObject m_Target;			// ターゲットの座標
	private GameObject m_Marker;			// マーカーの設定先
	private bool m_Press;					// ボタンが押されたか

// Initializer
	public cPrefabControllerBattleUITargetOne(aSceneController parentScene) : base(parentScene)
	{
	}

// Property
	public bool enableSprite {
		get { return m_EnableSprite; }
		set {
			m_EnableSprite = value;
			if ( m_Marker != null ) {
				CSTransform.SetSafeActive( m_Marker, value );
			}
		}
	}

// Method
	public override void Awake()
	{
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Button = indexer.getComponent<cMbUIControlButton>("Frame");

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

		// Press is true only on frames where the button state is Release, and false again on the
		// next update otherwise.
		m_Press = false;
		if ( m_Button.State == eBtnState.Release ) {
			m_Press = true;
		}
		this.UpdatePosition();
	}

	public void UpdatePosition()
	{
		if(m_UIMain != null && m_Target != null)
		{
			// ポジションの更新
			Vector3 newpos = m_UIMain.WorldToScreen(m_Target.transform.position);

			// NaNじゃない時だけ処理する。
			if( CSVector.isNaN( newpos ) == false ) {
				newpos.z = -1;
				newpos.y += m_Offset;
				this.Object.transform.localPosition = newpos;
			}
		}
	}

	// gettter/setter

	public cPrefabControllerBattleUIMain UIMain { 
		get{return m_UIMain; } set{m_UIMain = value;}
	}

	public GameObject Target { 
		get{return m_Target; } 
		set{m_Target = value;} 
	}

	public GameObject Marker { 
		get{return m_Marker; } 
		set{m_Marker = value;} 
	}

	public float Offset { 
		get{return m_Offset; } 
		set{m_Offset = value;} 
	}

	public bool Press { 
		get{return m_Press; } 
	}

	public void SetEnemy(bool flag)
	{
	}

	public void SetWeak(bool flag)
	{
	}
}

}
