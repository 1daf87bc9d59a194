/*
 * One row of the category summary: Awake binds the title and count labels, setText fills them from
 * a category and amount, and add parents the row under the dialog's grid.
 */
using UnityEngine;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			public class cPrefabControllerHomeUIGiftCategoryItem : aPrefabController
			{
				//プレハブに保持するリストの参照情報
				private UILabel m_Title;
				private UILabel m_Count;

				/**
				* コンストラクタ
				*/
				public cPrefabControllerHomeUIGiftCategoryItem(aSceneController parentScene) :
					 base(parentScene)
				{
				}
				
				//--------------------------------
				// MonoBehaviourメソッド
				//--------------------------------
				/**
				*/
				public override void Awake()
				{
					Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
					
					m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
					m_Count = indexer.getGameObject("Count").GetComponent<UILabel>();

					this.ShowInit();
				}
				
				/**
				*/
				public override void Start()
				{
					this.InitializeEnd();
				}
				
				/**
				*/
				public override void Update()
				{
					if (this.IsInitialize == false) return;
					if (this.IsPlaying == true) return;
				}


				public void setText( Samurai.App.Common.eItemCategory cate, int count)
				{
					// カテゴリとその後のチャラのサフィックスを調べる
					string suffix = Samurai.App.Common.Utility.getCounterSuffix(cate,count, count);
					m_Count.text = suffix;
					m_Title.text = Text.Get("CommonItmCate"+string.Format( "{0:00}", (int)cate ));
				}

				public void add( UIScrollView view, UIGrid grid)
				{
					grid.AddChild(this.Object.transform);
					// Scale is reset to one after reparenting under the grid.
					this.Object.transform.localScale = Vector3.one;
				}
			}
		}
	}
}
