/*
 * Plays a one-shot cut-in with a samurai's status image. Create keeps the samurai and loads its
 * atlas before instantiating the prefab, and Awake applies that atlas to the "chara" sprite at the
 * atlas image's own size. After Show, Update starts the in/out tween once and sets IsFinished when
 * the tween stops. OnDestroy detaches the sprite's atlas and releases the samurai's atlas.
 */
using UnityEngine;

namespace Samurai.App.Common {

	/// <summary>
	/// スペシャル演出用カットイン.
	/// </summary>
	public class cPrefabControllerCommonUISpecialCutInBack : aPrefabController {

		/// <summary>
		/// 侍.
		/// </summary>
		private cSamurai m_Samurai;

		/// <summary>
		/// 終了.
		/// </summary>
		private bool m_Finished = false;
		/// <summary>
		/// キャライメージ.
		/// </summary>
		private UISprite	m_Figure;
		/// <summary>
		/// 表示直後.
		/// </summary>
		private bool m_Started = false;

		/// <summary>
		/// Makes sure the tween's Play call happens only once; Show does not reset it.
		/// </summary>
		private bool m_play = false;

		/// <summary>
		/// トゥイーン制御.
		/// </summary>
		Samurai.UI.cMbUIInOutAnimationTween	m_tweener;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerCommonUISpecialCutInBack( aSceneController parentScene ) : base( parentScene ) {}

		public System.Collections.IEnumerator Create(cSamurai chr) {
			if (chr != null) {
				m_Samurai = chr;
				// The atlas is loaded before the prefab is instantiated because Awake reads
				// m_Samurai to apply it.
				yield return cGameManager.StartCoroutine (chr.loadAtlas (false));
			} 
			cResourceManager resManager = this.ParentScene.ResourceManager;
			var parent = resManager.Load ("UI/Common/UICutIn_back", false);
			while (parent.IsLoading) 
				yield return null;
			resManager.InstantiatePrefabUI (parent.Object, this, eLayer.UI);
			parent.Unload(false);

			if (chr != null)
				Debug.Log ("Create:samurai:" + chr.Data.Name);
		}

		public override void OnDestroy ()
		{
			if (m_Samurai != null) {
				// アトラス解放.
				m_Figure.atlas = null;
				// The sprite's atlas reference is cleared first so that it no longer points at the
				// atlas being released. Nothing is released when Create was given null.
				m_Samurai.releaseAtlas ();
				m_Samurai = null;
			}
		}

		/// <summary>
		/// 表示.
		/// </summary>
		/// <param name="delay">遅延時間</param>
		public override void Show(float delay=0.0f) {
			base.Show (delay);
			this.m_Finished = false;
			this.m_Started = true;
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public override void Awake() {
			// UIインデクス取得.
			Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Figure = indexer.getComponent<UISprite>("chara");

			// アトラスを適用.
			string atlasName = "status";
			if (m_Samurai != null) {
				Vector2 size= m_Samurai.getAtlasSize (atlasName);
				m_Figure.atlas = m_Samurai.getAtlas ();
				m_Figure.spriteName = atlasName;
				// Free aspect lets both width and height follow the image size from getAtlasSize,
				// instead of one following the other.
				m_Figure.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				m_Figure.width = (int)size.x;
				m_Figure.height = (int)size.y;
			}

			// キャラ右カットイン.
			m_tweener = this.Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();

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

			// 初期化チェック.
			if( this.IsInitialize == false ) {
				return;
			}

			// 演出中かチェック.
			if( this.IsPlaying == true ) {
				return;
			}

			// エラー対策.
			if (!this.m_Started) {
				return;
			}

			// 消去チェック.
			if( this.m_Finished == true ) {
				return;
			}

			// 表示を始めていない場合.
			if (this.IsShow == true && this.m_play == false) {

				this.m_tweener.Play( 0, null, false, false );
				this.m_play = true;

				// Returns right after Play, so the finish check starts on the next frame once the
				// tween reports IsPlaying.
				return;
			}

			// トゥイーン終了チェック.
			if( this.m_tweener.IsPlaying == false ) {
				// Once the tween stops, m_Finished stays true and the early return above ends all
				// later work until Show is called again.
				this.m_Finished = true;
			}
		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <value><c>true</c> if this instance is finished; otherwise, <c>false</c>.</value>
		public bool IsFinished {
			get { return this.m_Finished; }
		}
	}
}
