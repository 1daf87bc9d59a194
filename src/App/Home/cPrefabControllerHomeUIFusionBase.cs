/*
 * Shared background for the upgrade and evolve screens: a mode-specific title plus exit and menu
 * buttons. Create stores the mode before instantiating the prefab, so that Awake can show the
 * matching title child. BtnExit and BtnMenu are polled by the screens and are false before
 * initialization and during animations.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 合成 (強化・進化) の土台: 背景, 見出し (モードの子を出す), 終了とメニューのボタン.
	/// </summary>
	public class cPrefabControllerHomeUIFusionBase : aPrefabController
	{
		public enum eMode
		{
			Upgrade,
			Evolve,
		}

		private cMbUIControlButton m_ExitButton;
		private cMbUIControlButton m_MenuButton;
		private eMode m_Mode;

		public cPrefabControllerHomeUIFusionBase( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create( eMode mode ) {
			// Assigned before the prefab is instantiated, because Awake reads m_Mode to pick the
			// title.
			m_Mode = mode;
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFusionBase", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		public eMode Mode {
			get { return m_Mode; }
		}

		/// <summary>終了 (端末の戻るを含む)</summary>
		public bool BtnExit {
			// The device back key counts as exit along with the exit button.
			get { return IsInitialize && !IsPlaying && ( ( m_ExitButton != null && m_ExitButton.State == eBtnState.Release ) || BackButton ); }
		}

		public bool BtnMenu {
			get { return IsInitialize && !IsPlaying && m_MenuButton != null && m_MenuButton.State == eBtnState.Release; }
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_ExitButton = indexer.getUIController<cMbUIControlButton>( "ExitButton" );
			m_MenuButton = indexer.getUIController<cMbUIControlButton>( "MenuButton" );
			// Only the title for the current mode stays active, and the other one is turned off.
			CSTransform.SetSafeActive( indexer.getGameObject( "TitleUpgrade" ), m_Mode == eMode.Upgrade );
			CSTransform.SetSafeActive( indexer.getGameObject( "TitleEvolve" ), m_Mode == eMode.Evolve );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
