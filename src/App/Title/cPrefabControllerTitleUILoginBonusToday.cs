/*
 * Displays one item thumbnail under a today or next label sprite. The owning controller calls
 * setLabel and setThumb once after creation, handing over a thumbnail it built; setThumb needs the
 * slot object that Awake finds. setItem then swaps the item by releasing the old atlas before
 * loading the new one.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// ログインボーナスのアイテム表示
	/// 「今日」または「次回」のラベルとアイテムのサムネイルを表示する
	/// </summary>
	public class cPrefabControllerTitleUILoginBonusToday : aPrefabController
	{
		#region Field
		private cPrefabControllerCommonItemThumb		m_Thumb;			// アイテムのサムネイル情報
		private GameObject					m_Obj;				// サムネイルを表示する位置の親情報
		private UISprite					m_Label;			// ラベル
		#endregion

		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ</param>
		public cPrefabControllerTitleUILoginBonusToday(aSceneController parentScene)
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
			// パーツの取得
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Obj = indexer.getGameObject("Obj");
			m_Label = indexer.getGameObject("Label").GetComponent<UISprite>();
			
			// 生成演出の初期化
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
			if(IsInitialize == false)
			{
				return;
			}

			// 演出実行中なら何もしない
			if(IsPlaying == true)
			{
				return;
			}
		}
		#endregion
		
		/// <summary>
		/// true selects the today sprite, false the next sprite.
		/// </summary>
		public void setLabel(bool today)
		{
			if(today)
			{
				m_Label.spriteName = "ti_loginbonus_icon_today";
			}
			else
			{
				m_Label.spriteName = "ti_loginbonus_icon_next";
			}
		}
		
		public void setThumb(cPrefabControllerCommonItemThumb thumb)
		{
			m_Thumb = thumb;
			// The handed-in thumbnail loses button input, becomes a child controller and is
			// reparented onto the slot with zero position and unit scale.
			m_Thumb.enableButton(false, false);
			this.AddChildPrefabController(m_Thumb);
			
			Transform t = m_Thumb.Object.transform;
			t.parent = m_Obj.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}

		public IEnumerator setItem(cItem item)
		{
			// The old atlas is released before the item changes and the new one loaded after, each
			// awaited, so the atlas held always matches the shown item.
			yield return cGameManager.StartCoroutine(m_Thumb.releaseAtlas());
			m_Thumb.setItem(item, eItemThumbType.None);
			yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());
		}
	}
}
