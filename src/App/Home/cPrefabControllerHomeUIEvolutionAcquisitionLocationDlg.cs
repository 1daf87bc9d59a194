/*
 * Shows a modal dialog listing where one samurai material can be obtained. Create loads and
 * instantiates the prefab, grows the dialog by one text line for each place name after the first
 * (up to a cap), and fills in the title and the list. Execute then shows the dialog, waits for the
 * close input that Update samples each frame, and hides it again. Create must finish before
 * Execute, because Execute relies on the widgets that Awake binds from the prefab.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
////////////////////////////////////////////////////////////////////////////////

/**
 * @class   cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg
 * @brief   入手場所ダイアログ コントローラ
 * @date    2014/08/20
 */
public class cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg : aPrefabController
{
	/// <summary>
	/// Upper bound for the computed dialog height; longer place lists are clipped to this height.
	/// </summary>
	private const int DialogMaxHeight = 600;

	//==========================================================================
	// ■メンバ変数

	UIWidget m_Widget;
	UILabel m_Title;
	UILabel m_Place;
	cMbUIControlButton		m_CancelButton;

	/// <summary>
	/// Written by Update only while the dialog is idle; Execute polls it to leave its wait loop.
	/// </summary>
	bool IsCancelButton = false;

	//==========================================================================
	// ■メソッド

	/**
	 * @brief	コンストラクタ
	 * @param	親Scene
	 */
	public cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg(aSceneController parentScene) : base(parentScene) {}



	/**
	 * @brief		生成
	 * @return	コルーチン
	 */
	public IEnumerator Create(eSamurai id, string[] placse)
	{
		cResourceManager objRM = ParentScene.ResourceManager;

		cAssetBundle ab = objRM.Load("UI/Home/UIEvolutionAcquisitionLocationDlg", false);
		while (ab.IsLoading)
		{
			yield return null;
		}

		objRM.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
		ab.Unload(false);

		// 1フレ待ち(Prefab化された遅延対策)
		yield return null;

		// レイアウト
		int height = m_Widget.height + ((placse.Length-1) * (m_Place.fontSize + m_Place.spacingY));
		// Worked example: base height 200, fontSize 24, spacingY 4 and 5 places gives 200 + 4 * 28
		// = 312. With 20 places it would be 732 and is clamped to 600. An empty array makes the
		// added term -28, so the dialog ends up shorter than its prefab height.
		if (height > DialogMaxHeight) {
			height = DialogMaxHeight;
		}
		m_Widget.height = height;
		m_Title.text = ParamManager.getSamuraiData(id).Name;
		m_Place.text = string.Join("\n", placse);
	}



	public IEnumerator Execute()
	{
		// Waiting for the show animation to end matters, since Update reads no input while
		// IsPlaying is true.
		Show(0f);
		while (IsPlaying)
		{
			yield return null;
		}

		SoundManager.PlaySE ("se009");

		// ダイアログをタッチされるまで待つ
		while (true)
		{
			if (IsCancelButton)	{ break; }

			yield return null;
		}

		Hide();
		while (IsPlaying)
		{
			yield return null;
		}

		yield break;
	}

	//==============================
	// ■オーバーライド

	/**
	 * @brief	Awake
	 */
	public override void Awake() {
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Widget 		= indexer.getComponent<UIWidget>("Widget");
		m_Title 		= indexer.getComponent<UILabel>("Title");
		m_Place = indexer.getComponent<UILabel>("Place");
		m_CancelButton = indexer.getComponent<cMbUIControlButton>("Cancel");
		ShowInit();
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
	public override void Update()
	{
		if (!IsInitialize) { return; }
		if (IsPlaying) { return; }

		// Either a released Cancel button or the back input closes the dialog; the flag is
		// overwritten every idle frame.
		IsCancelButton = (m_CancelButton.State == eBtnState.Release) || BackButton;
	}

}	// class cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg

////////////////////////////////////////////////////////////////////////////////
} // namespace Samurai.App.Home
