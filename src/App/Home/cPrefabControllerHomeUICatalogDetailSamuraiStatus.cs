/*
 * Detail panel for a samurai. Create loads the four command skill buttons and the panel prefab
 * together and waits until both are done. It then instantiates the panel, puts each button under
 * slots Command0 to Command3 as a non-input child controller, and fills the labels.
 * IsCommandIconLoading stays true while any slot is still null or loading.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {

/// <summary>
/// 図鑑詳細の侍ステータス(名前、レベル、各能力、コマンドのアイコン). "UI/Home/UICatalogDetailSamuraiStatus"。
/// コマンドのアイコンを読み込んでいる間 IsCommandIconLoading。
/// </summary>
public class cPrefabControllerHomeUICatalogDetailSamuraiStatus : aPrefabController {

	private const string PrefabPath = "UI/Home/UICatalogDetailSamuraiStatus";
	/// <summary>
	/// One icon per skill slot; slot i shows command number i + 2.
	/// </summary>
	private const int CommandMax = 4;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Name;
	private UILabel m_Level;
	private UILabel m_Hp;
	private UILabel m_Atk;
	private cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[ CommandMax ];

	public cPrefabControllerHomeUICatalogDetailSamuraiStatus( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// コマンドのアイコンを読み込み中.
	/// </summary>
	public bool IsCommandIconLoading {
		get {
			foreach( var icon in m_CommandIcon ) {
				// A null slot counts as loading, so the property is true until createArray has
				// filled every slot.
				if( icon == null || icon.IsLoading ) return true;
			}
			return false;
		}
	}

	public IEnumerator Create( cSamurai samurai ) {
		cResourceManager rm = this.ParentScene.ResourceManager;
		ArrayList corList = new ArrayList();
		// createArray and the bundle load are pooled into corList and stepped together by
		// cCoroutine.Run, so neither waits for the other to finish.
		cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_CommandIcon, true, -1.0f, eLayer.UI_Over ), corList );
		cAssetBundle ab = rm.Load( PrefabPath, false );
		cCoroutine.Pool( cCoroutine.IsLoading( ab, false ), corList );
		while( cCoroutine.Run( corList ) ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
		ab.Unload( false );

		for( int i = 0; i < m_CommandIcon.Length; i++ ) {
			// Each button is reparented into slot "Command" + i and centred on it. It is made
			// non-interactive and registered as a child controller, using m_Indexer set in Awake.
			m_CommandIcon[ i ].setRootObject( m_Indexer.getGameObject( "Command" + i ), false );
			m_CommandIcon[ i ].Object.transform.localPosition = Vector3.zero;
			m_CommandIcon[ i ].ButtonMode = eBtnInputMode.NoInput;
			AddChildPrefabController( m_CommandIcon[ i ] );
		}
		SetSamurai( samurai );
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Level = m_Indexer.getComponent<UILabel>( "Level" );
		m_Hp = m_Indexer.getComponent<UILabel>( "Hp" );
		m_Atk = m_Indexer.getComponent<UILabel>( "Atk" );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
	}

	/// <summary>
	/// 侍を出す.
	/// </summary>
	public void SetSamurai( cSamurai samurai ) {
		if( samurai == null ) return;
		if( m_Name != null ) m_Name.text = samurai.Name;
		if( m_Level != null ) m_Level.text = samurai.Level.ToString();
		if( m_Hp != null ) m_Hp.text = samurai.HPMax.ToString();
		if( m_Atk != null ) m_Atk.text = samurai.Atk.ToString();

		cGameParamManager pm = cGameManager.GetInstance().ParamManager;
		for( int i = 0; i < m_CommandIcon.Length; i++ ) {
			if( m_CommandIcon[ i ] == null ) continue;
			// コマンドの 2〜5 番が技
			eCommandAction id = samurai.getCommandAction( i + 2, true );
			// A None action shows an empty button, so no data from an earlier samurai is left in
			// that slot.
			if( id != eCommandAction.None ) {
				m_CommandIcon[ i ].SetCommandData( samurai, pm.getCommandActionData( id ), i + 2, -1 );
			}else {
				m_CommandIcon[ i ].SetCommandEmpty();
			}
		}
	}
}

}
