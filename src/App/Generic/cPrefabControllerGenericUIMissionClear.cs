/*
 * Queues banner texts with Entry and, after Kick, shows them one at a time, each for ShowTime
 * unscaled seconds, hiding the banner between texts. Create loads the prefab and instantiates it
 * on the given layer. When the queue is empty and no banner is showing, IsFinished turns true and
 * Update stops doing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// ミッション達成バナー.
/// Entry で文言を溜め、Kick で溜めた分を1つずつ出す。全部出し終わると IsFinished が立つ。
/// </summary>
public class cPrefabControllerGenericUIMissionClear : aPrefabController {

	/// <summary>
	/// 1つのバナーの表示時間(秒).
	/// </summary>
	private const float ShowTime = 2.0f;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Text;

	private Queue<string> m_Entries = new Queue<string>();
	private bool m_Kicked = false;
	private bool m_Showing = false;
	private bool m_Finished = false;
	private float m_Count = 0.0f;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericUIMissionClear( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 全部出し終わった.
	/// </summary>
	public bool IsFinished {
		get { return m_Finished; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public IEnumerator Create( eLayer layer ) {
		var resMng = this.ParentScene.ResourceManager;
		var asset = resMng.Load( "UI/Generic/UIMissionClear", false );
		while( asset.IsLoading ) yield return null;
		resMng.InstantiatePrefabUI( asset.Object, this, layer );
		asset.Unload( false );
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
		// Nothing is shown before Kick, and texts entered after finishing are never shown.
		if( !m_Kicked || m_Finished ) {
			return;
		}

		if( m_Showing ) {
			m_Count -= UnityEngine.Time.unscaledDeltaTime;
			// Example: with 0.5 s frames the count goes 1.5, 1.0, 0.5, 0, so the banner hides on
			// the fourth frame.
			if( m_Count > 0.0f ) {
				return;
			}
			m_Showing = false;
			this.Hide( 0.0f );
			return;
		}

		if( m_Entries.Count > 0 ) {
			if( m_Text != null ) {
				m_Text.text = m_Entries.Dequeue();
			}else {
				// The text is dequeued even without a label, so the queue still drains and
				// IsFinished is reached.
				m_Entries.Dequeue();
			}
			m_Showing = true;
			m_Count = ShowTime;
			this.Show( 0.0f );
		}else {
			// This is reached once the last banner has been hidden, or at once if Kick came with
			// nothing queued.
			m_Finished = true;
		}
	}

	/// <summary>
	/// 出す文言を溜める.
	/// </summary>
	public void Entry( string text ) {
		m_Entries.Enqueue( text );
	}

	/// <summary>
	/// 溜めた文言を出し始める.
	/// </summary>
	public void Kick() {
		m_Kicked = true;
	}
}

}
