/*
 * Drives one button that shows either a command or a skill, built from one of two prefabs chosen
 * in Create. The Set methods fill the name, icon or child skill icon, cost and empty marker
 * through SetView and SetCost. They also record DetailIndex for whoever opens details after a
 * press. Update sets Press for one frame on each tap. IsLoading stays true until both this prefab
 * and any skill icon child are ready. createArray builds many buttons at once and can scale them
 * together.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Battle;

namespace Samurai.App.Common {

/// <summary>
/// コマンド(技)・スキルのボタン. Create(true) でコマンド用、Create(false) でスキル用の prefab から作る。
/// 押されると Press が立つ(その時の DetailIndex で詳細を開く)。ButtonMode で押せなくできる。
/// </summary>
public class cPrefabControllerCommonUICommandSkillButton : aPrefabController {

	public const string CommandPrefabPath = "UI/Common/UICommandButton";
	public const string SkillPrefabPath = "UI/Common/UISkillButton";

	private bool m_IsCommand;
	private bool m_IsLoading = false;

	private cMbUIControlIndexer m_Indexer;
	private cMbUIControlButton m_Button;
	private UISprite m_Icon;
	private UILabel m_Name;
	private UILabel m_Cost;
	private GameObject m_Empty;
	private GameObject m_IconRoot;
	private cPrefabControllerCommonUISkillIcon m_SkillIcon = null;

	private bool m_Press = false;
	private int m_DetailIndex = -1;

	public cPrefabControllerCommonUICommandSkillButton( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="isCommand">コマンド用なら true、スキル用なら false</param>
	public IEnumerator Create( bool isCommand, eLayer layer ) {
		m_IsCommand = isCommand;
		// Set before loading so IsLoading reports true from the moment Create starts.
		m_IsLoading = true;

		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( isCommand ? CommandPrefabPath : SkillPrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload( false );

		// Skill buttons get a child skill icon attached to the "SkillIcon" object and tracked as a
		// child controller. Command buttons use the plain Icon sprite instead.
		if( !isCommand ) {
			m_SkillIcon = new cPrefabControllerCommonUISkillIcon( this.ParentScene );
			rm.AttachPrefabUI( m_IconRoot, m_SkillIcon, layer );
			AddChildPrefabController( m_SkillIcon );
		}
		m_IsLoading = false;
	}

	/// <summary>
	/// まとめて生成(scale が負なら大きさはそのまま).
	/// </summary>
	public static IEnumerator createArray( aSceneController parentScene, cPrefabControllerCommonUICommandSkillButton[] array, bool isCommand, float scale, eLayer layer ) {
		ArrayList corList = new ArrayList();
		for( int i = 0; i < array.Length; i++ ) {
			array[ i ] = new cPrefabControllerCommonUICommandSkillButton( parentScene );
			// Each Create is added to corList rather than awaited in turn. The list is then
			// stepped by cCoroutine.Run each frame until it returns false.
			cCoroutine.Pool( array[ i ].Create( isCommand, layer ), corList );
		}
		while( cCoroutine.Run( corList ) ) {
			yield return null;
		}
		// Scale is applied only after all buttons exist. A negative scale keeps the prefab size,
		// and 0.8 gives a local scale of (0.8, 0.8, 1).
		if( scale >= 0.0f ) {
			for( int i = 0; i < array.Length; i++ ) {
				array[ i ].SetIconScale( scale );
			}
		}
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Button = this.Object.GetComponent<cMbUIControlButton>();
		m_Icon = m_Indexer.getComponent<UISprite>( "Icon" );
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Cost = m_Indexer.getComponent<UILabel>( "Cost" );
		m_Empty = m_Indexer.getGameObject( "Empty" );
		m_IconRoot = m_Indexer.getGameObject( "SkillIcon" );

		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		// Cleared at the start of each frame, so Press is true only in the frame of the tap. It
		// stays false while not ready and while showing or hiding.
		m_Press = false;
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
		if( m_Button != null && m_Button.SafeCheckTap() ) {
			m_Press = true;
		}
	}

	/// <summary>
	/// アイコンを読み込み中.
	/// </summary>
	public bool IsLoading {
		get { return m_IsLoading || ( m_SkillIcon != null && m_SkillIcon.IsLoading ); }
	}

	/// <summary>
	/// このフレームに押された.
	/// </summary>
	public bool Press {
		get { return m_Press; }
	}

	/// <summary>
	/// 詳細で開く番号(なければ -1).
	/// </summary>
	public int DetailIndex {
		get { return m_DetailIndex; }
	}

	/// <summary>
	/// ボタンの入力モード.
	/// </summary>
	public eBtnInputMode ButtonMode {
		get { return ( m_Button != null ) ? m_Button.Mode : eBtnInputMode.NoInput; }
		set {
			if( m_Button != null ) {
				m_Button.Mode = value;
			}
		}
	}

	/// <summary>
	/// 大きさ.
	/// </summary>
	public void SetIconScale( float scale ) {
		if( this.Object != null ) {
			this.Object.transform.localScale = new Vector3( scale, scale, 1.0f );
		}
	}

	/// <summary>
	/// 侍のコマンドを表示.
	/// </summary>
	public void SetCommandData( cSamurai samurai, cCommandActionData data, int commandIndex, int detailIndex, bool forHome = false, bool forQuest = false, bool showCost = true, bool noUpdateIcon = false ) {
		m_DetailIndex = detailIndex;
		if( data == null ) {
			SetCommandEmpty();
			return;
		}
		// With noUpdateIcon the icon sprite is passed as null and kept as it was, so only the name
		// and cost change.
		SetView( data.Name, noUpdateIcon ? null : cBattleUIUtility.GetCommandIcon( data.Icon ), noUpdateIcon );
		SetCost( showCost ? data.MP.ToString() : null );
	}

	/// <summary>
	/// くノ一のコマンドを表示.
	/// </summary>
	public void SetCommandData( cKunoichi kunoichi, int index, bool forHome = false, bool forQuest = false, bool showCost = false, bool noUpdateIcon = false ) {
		m_DetailIndex = index;
		// kunoichi must not be null; the command id comes from the kunoichi's data at index.
		cKunoichiCommandData data = cGameManager.GetInstance().ParamManager.getKunoichiCommandData( kunoichi.Data.getCommand( index ) );
		if( data == null ) {
			SetCommandEmpty();
			return;
		}
		SetView( data.Name, noUpdateIcon ? null : cBattleUIUtility.GetCommandIcon( data.Icon ), noUpdateIcon );
		SetCost( showCost ? data.MP.ToString() : null );
	}

	/// <summary>
	/// 空のコマンド.
	/// </summary>
	public void SetCommandEmpty() {
		m_DetailIndex = -1;
		SetView( string.Empty, string.Empty, false );
		SetCost( null );
		// Shown after SetView, which hides the empty marker, so this order matters.
		CSTransform.SetSafeActive( m_Empty, true );
	}

	/// <summary>
	/// 侍スキルを表示.
	/// </summary>
	public void SetSkillData( cSamuraiSkillData data ) {
		m_DetailIndex = -1;
		if( data == null ) {
			SetSkillEmpty();
			return;
		}
		SetView( data.Name, null, true );
		if( m_SkillIcon != null ) {
			m_SkillIcon.setIcon( data );
		}
	}

	/// <summary>
	/// 侍の index 番目のスキルを表示.
	/// </summary>
	public void SetSkillData( cSamurai samurai, int index ) {
		// The called overload sets DetailIndex to -1, so the index is stored after it.
		SetSkillData( cGameManager.GetInstance().ParamManager.getSamuraiSkillData( samurai.getSamuraiSkill( index ) ) );
		m_DetailIndex = index;
	}

	/// <summary>
	/// くノ一の index 番目のスキルを表示.
	/// </summary>
	public void SetSkillData( cKunoichi kunoichi, int index, bool forHome = false, bool forQuest = false ) {
		m_DetailIndex = index;
		cKunoichiSkillData data = cGameManager.GetInstance().ParamManager.getKunoichiSkillData( kunoichi.Data.getSkill( index ) );
		if( data == null ) {
			SetSkillEmpty();
			// SetSkillEmpty resets DetailIndex to -1, so the index is put back. This matches the
			// samurai overload, which also ends with the index.
			m_DetailIndex = index;
			return;
		}
		SetView( data.Name, null, true );
		if( m_SkillIcon != null ) {
			m_SkillIcon.setIconData( data );
		}
	}

	/// <summary>
	/// 空のスキル.
	/// </summary>
	public void SetSkillEmpty() {
		m_DetailIndex = -1;
		SetView( string.Empty, string.Empty, false );
		CSTransform.SetSafeActive( m_Empty, true );
		// Hides the skill icon after SetView, which turns it on for skill buttons.
		CSTransform.SetSafeActive( m_IconRoot, false );
	}

	private void SetView( string name, string iconSprite, bool keepIcon ) {
		CSTransform.SetSafeActive( m_Empty, false );
		// The skill icon root is on only for skill buttons, whatever the data.
		CSTransform.SetSafeActive( m_IconRoot, !m_IsCommand );
		if( m_Name != null ) {
			m_Name.text = name;
		}
		if( m_Icon != null && !keepIcon ) {
			// Null becomes an empty sprite name, which clears the icon.
			m_Icon.spriteName = iconSprite ?? string.Empty;
		}
	}

	private void SetCost( string cost ) {
		if( m_Cost == null ) {
			return;
		}
		// A null cost hides the cost label and leaves its text as it was.
		CSTransform.SetSafeActive( m_Cost.gameObject, cost != null );
		if( cost != null ) {
			m_Cost.text = cost;
		}
	}
}

}
