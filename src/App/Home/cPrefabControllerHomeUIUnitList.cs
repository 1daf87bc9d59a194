using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ユニット一覧 UI : 所持サムライをサムネイルで並べ、押されたサムライ (Samurai) を返す。
	/// 戻る / RequestExit では Samurai は null のまま終わる。
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIUnitList : aPrefabController {
		/// <summary>一覧で選ぶ対象</summary>
		public enum eSelectType {
			Samurai,
		}

		private cMbUIControlIndexer						m_Indexer		= null;
		private cMbUIControlButton						m_ReturnButton	= null;
		private UIScrollView							m_ScrollView	= null;
		private UIGrid									m_Grid			= null;
		private cPrefabControllerCommonSamuraiThumb[]	m_Thumbs		= null;
		private cSamurai								m_Samurai		= null;
		private bool									m_RequestExit	= false;
		private bool									m_DialogPhase	= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIUnitList(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>生成から選択まで: 一覧を出し、サムライが押されるか閉じられるまで待つ</summary>
		public IEnumerator	Execute() {
			m_Samurai = null;
			m_RequestExit = false;

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIUnitList", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			while (!this.IsInitialize) {
				yield return null;
			}

			List<cSamurai> list = ParamManager.Player.SamuraiList;
			m_Thumbs = new cPrefabControllerCommonSamuraiThumb[list.Count];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_Thumbs, eLayer.UI));
			for (int i = 0; i < m_Thumbs.Length; i++) {
				while (!m_Thumbs[i].AwakeEnd) {
					yield return null;
				}
				this.AddChildPrefabController(m_Thumbs[i]);
				m_Thumbs[i].addTo(m_ScrollView, m_Grid);
				m_Thumbs[i].setSamurai(list[i], eSamuraiThumbType.None);
				m_Thumbs[i].Show(0.0f);
				cGameManager.StartCoroutine(m_Thumbs[i].loadAtlas());
			}
			if (m_Grid != null) {
				m_Grid.Reposition();
			}

			this.Show(0.0f);
			while (this.IsPlaying) {
				yield return null;
			}

			while (!m_RequestExit) {
				yield return null;
				if (PressReturn) {
					break;
				}
				cSamurai pressed = null;
				foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumbs) {
					if (thumb.Press) {
						pressed = thumb.Samurai;
						break;
					}
				}
				if (pressed != null) {
					m_Samurai = pressed;
					break;
				}
			}

			this.Hide(0.0f);
			while (this.IsPlaying) {
				yield return null;
			}
			foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumbs) {
				yield return cGameManager.StartCoroutine(thumb.releaseAtlas());
			}
		}
		/// <summary>一覧を閉じさせる (選択なし)</summary>
		public void	RequestExit() {
			m_RequestExit = true;
		}
		/// <summary>一覧の上にダイアログが出ている間 true</summary>
		public bool	IsDialogPhase() {
			return m_DialogPhase;
		}
		/// <summary>選ばれたサムライ (閉じられたら null)</summary>
		public cSamurai	Samurai {
			get { return m_Samurai; }
		}
		private bool	PressReturn {
			get {
				if (m_ReturnButton != null && m_ReturnButton.State == eBtnState.Release) {
					return true;
				}
				return this.BackButton;
			}
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_ReturnButton	= m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
			m_ScrollView	= m_Indexer.getComponent<UIScrollView>("ScrollView");
			m_Grid			= m_Indexer.getComponent<UIGrid>("Grid");
			this.ShowInit();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>開始時</summary>
		public override void	Start() {
			this.InitializeEnd();
		}
	}
}
