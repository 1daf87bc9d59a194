using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// カジノの共通部: 戻るボタンと所持金表示.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityCasinoCommon : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_BackButton;
		private bool m_PressReturn;

		public cPrefabControllerHomeUIFacilityCasinoCommon( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityCasinoCommon", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		public bool PressReturn() {
			return m_PressReturn;
		}

		/// <summary>所持金の表示</summary>
		public void UpdateShowMoney() {
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money/num", delegate( UILabel text ) {
				text.text = GameManager.ParamManager.Player.Money.ToString();
			} );
		}

		private static bool isRelease( cMbUIControlButton button ) {
			return button != null && button.gameObject.activeInHierarchy && button.State == eBtnState.Release;
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton = m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			// The money label is filled once in Awake. Call UpdateShowMoney after any change to
			// Player.Money, or the label keeps the old value.
			this.UpdateShowMoney();
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Recomputed every frame. The device back key also counts as Return, but only while
			// the UI is initialized, idle and shown.
			m_PressReturn = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_BackButton ) || BackButton );
		}
	}
}
