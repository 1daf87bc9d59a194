/*
 * Loads and wraps one status-icon item prefab. Create streams the bundle, instantiates the prefab
 * with this controller as owner and unloads the bundle. Awake looks up the "Base" sprite through
 * the control indexer. SetStatus picks the icon sprite by number, and SetGrid attaches the item's
 * transform to a grid. SetStatus depends on m_Sprite, which is only assigned in Awake, so it
 * cannot be used before the prefab has been set up.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Common
{
	/// <summary>
	/// UIUnitStatusDetailItemパーツ.
	/// </summary>
	public class cPrefabControllerCommonUIUnitStatusDetailItem : aPrefabController
	{
		private UISprite	m_Sprite;
		Samurai.UI.cMbUIControlIndexer	m_Indexer;
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンの参照.</param>
		public cPrefabControllerCommonUIUnitStatusDetailItem(aSceneController parentScene ) : base( parentScene )
		{
		}
		/// <summary>
		/// 初回更新前に呼ばれます.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Sprite = m_Indexer.getComponent<UISprite>("Base");
			
			ShowInit();
		}
		/// <summary>
		/// 初回更新直後に呼ばれます.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		/// <summary>
		/// 更新関数.
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize) return;

			// プレイ中の場合は処理しない
			if (IsPlaying) return;
		}
		/// <summary>
		/// 作成.
		/// </summary>
		/// <returns>The create.</returns>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab	= null;

			ab = rm.Load( "UI/Common/UIUnitStatusDetailItem" , false );
			// Polls once per frame until the bundle has finished loading; only then is ab.Object
			// used to instantiate.
			while( ab.IsLoading ){ yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI,string.Empty);
			ab.Unload( false );
		}

		/// <summary>
		/// ステータスアイコン設定.
		/// </summary>
		public	void SetStatus( eBattleStatusIcon icn )
		{
			// The icon number is zero-padded to two digits; for example, (int)icn 5 gives
			// "st_icon05" and 12 gives "st_icon12", while values of 100 or more give three digits.
			m_Sprite.spriteName = string.Format( "st_icon{0:00}", (int)icn );
		}



		/// <summary>
		/// Both overloads add this item's transform to the grid; the GameObject form fetches the
		/// UIGrid component from the object first.
		/// </summary>
		public void SetGrid( UIGrid grid )
		{
			grid.AddChild(Object.transform);
		}
		public void SetGrid( GameObject gridobj )
		{
			gridobj.GetComponent<UIGrid>().AddChild(Object.transform);
		}



	}//	End of class: cPrefabControllerCommonUIUnitStatusDetailItem
}//	End of namespace: Samurai.App.Common
