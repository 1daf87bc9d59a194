/*
 * Wraps the login bonus message label so the parent controller can change the shown text through
 * the Text property. The label is found by name through the indexer in Awake, so Text can be read
 * or set only after Awake has run.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] ログインボーナステキスト生成Prefabコントローラ
	/// </summary>
	public class cPrefabControllerTitleUILoginBonusText : aPrefabController
	{
		#region Field
		private UILabel		m_Text;			// テキスト
		#endregion

		#region プロパティメソッド
		/// <summary>
		/// Both accessors pass straight through to the label found in Awake.
		/// </summary>
		public string Text
		{
		   	get { return m_Text.text; }
		   	set { m_Text.text = value; }
		}
		#endregion
		
		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ</param>
		public cPrefabControllerTitleUILoginBonusText(aSceneController parentScene)
			: base(parentScene)
		{
		}

		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 生成時に一度だけ呼ばれる処理
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			// The child named Text must carry a UILabel.
			m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
			this.ShowInit();
		}
		
		/// <summary>
		/// 初期状態で必要な処理
		/// 全てのインスタンス生成が終わち呼ばれる
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		public override void Update()
		{
			// 親クラスの更新処理
			if(IsInitialize == false) {
				return;
			}

			// 演出実行中なら何もしない
			if(IsPlaying == true) {
				return;
			}
		}
		#endregion
	}
}
