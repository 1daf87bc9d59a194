/*
 * Casino facility screen. Create loads and instantiates its prefab, and Awake binds the Wall
 * tween. PlayWall plays that tween in one of two directions, and IsPlayWall lets a caller wait
 * until it finishes. Update does nothing past its guards.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
////////////////////////////////////////////////////////////////////////////////

/**
 * @class   cPrefabControllerHomeUIFacilityCasino
 * @brief   ホーム画面 施設画面：カジノ
 * @date    2014/05/16
 */
public class cPrefabControllerHomeUIFacilityCasino : aPrefabController
{
	//==========================================================================
	// ■メンバ変数

	private cMbUIControlIndexer m_Indexer = null;
	/// <summary>
	/// Bound in Awake, so PlayWall and IsPlayWall need the prefab created first.
	/// </summary>
	private cMbUIInOutAnimationTween m_WallAnim = null;

	//==========================================================================
	// ■メソッド

	/**
	 * @brief	コンストラクタ
	 * @param	親Scene
	 */
	public cPrefabControllerHomeUIFacilityCasino(aSceneController parentScene) : base(parentScene) {}

	//==========================================================================
	// ■メソッド

	/**
	 * @brief		生成
	 * @return	コルーチン
	 */
	public IEnumerator Create ()
	{
		cResourceManager objRM = ParentScene.ResourceManager;

		// 施設プレハブアセット読み込み
		cAssetBundle ab = objRM.Load("UI/Home/UIFacilityCasino", false);
		while (ab.IsLoading)
		{
			yield return null;
		}

		objRM.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
		ab.Unload(false);
	}


	public void PlayWall (bool forward)
	{
		if (forward == true) {
			// forward selects tween entry 0 and otherwise entry 1; the remaining arguments are
			// identical in both calls.
			m_WallAnim.Play (0, null, false, true);
		} else {
			m_WallAnim.Play (1, null, false, true);
		}
	}

	/// <summary>
	/// Reports the Wall tween's own playing state, which is separate from the controller's
	/// IsPlaying.
	/// </summary>
	public bool IsPlayWall {
		get { return m_WallAnim.IsPlaying; }
	}


	//==============================
	// ■オーバーライド
	
	/**
	 * @brief	Awake
	 */
	public override void Awake() {
		m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
		m_WallAnim = m_Indexer.getComponent<cMbUIInOutAnimationTween>("Wall");

		this.ShowInit();
	}
	
	/**
	 * @brief	Start
	 */
	public override void Start() {
		InitializeEnd();
	}
	
	/**
	 * @brief	Update
	 */
	public override void Update() {
		if (!IsInitialize) {return;}
		if (IsPlaying) { return; }
	}
	
}	// class cPrefabControllerHomeUIFacilityCasino
} // namespace Samurai.App.Home
