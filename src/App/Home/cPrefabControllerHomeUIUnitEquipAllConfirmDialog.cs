/*
 * Drives a modal dialog that confirms equipping all units and shows how much zeny is needed
 * against how much the player has. Create loads the dialog prefab and places it on the UI_Over
 * layer, building that layer's root first if it is missing. Initialize then fills the two zeny
 * labels and chooses which controls are visible. Awake binds the widgets by indexer key and Start
 * marks initialization done; from then on Update copies each button's Release state into a public
 * flag every frame. Execute shows the dialog, waits until a flag or the back button is set, then
 * hides it, so callers read the Press properties afterwards to learn the choice.
 */
namespace Samurai.App.Home
{
	using Samurai.App.Common;
	using Samurai.UI;
	using System.Collections;
	using UnityEngine;
	
	public class cPrefabControllerHomeUIUnitEquipAllConfirmDialog : aPrefabController
	{
		/// <summary>
		/// These widget references are resolved in Awake, and Initialize and Update both use them,
		/// so neither may run before Awake has bound them.
		/// </summary>
		private UILabel m_NeedZeny;
		private UILabel m_PosZeny;
		private GameObject m_ZenyWarning;
		private cMbUIControlButton m_EquipAllButton;
		private GameObject m_EquipAllButtonObj;
		private cMbUIControlButton m_BuyZenyButton;
		private GameObject m_BuyZenyButtonObj;
		private cMbUIControlButton m_CloseButton;

		public cPrefabControllerHomeUIUnitEquipAllConfirmDialog( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		//! 装備ボタン.
		public bool PressEquipAll { get; private set; }
		
		//! Zenyを買いに行くボタン.
		public bool PressZenyBuy { get; private set; }
		
		//! 閉じるボタン.
		public bool PressClose { get; private set; }

		/// ------------------------------------------------------------- OVER_RIDE_FUNCTION
		/// 開始.
		public override void Awake()
		{
			// Each key below must match a name registered on the prefab's indexer component.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			
			this.m_NeedZeny = indexer.getComponent<UILabel>( "NeedZeny" );
			this.m_PosZeny = indexer.getComponent<UILabel>( "PosZeny" );
			
			this.m_ZenyWarning = indexer.getGameObject( "ZenyWarning" );
			this.m_EquipAllButton = indexer.getComponent<cMbUIControlButton>( "EquipAllButton" );
			this.m_EquipAllButtonObj = indexer.getGameObject( "EquipAllButtonObj" );
			this.m_BuyZenyButton = indexer.getComponent<cMbUIControlButton>( "BuyZenyButton" );
			this.m_BuyZenyButtonObj = indexer.getGameObject( "BuyZenyButtonObj" );
			this.m_CloseButton = indexer.getComponent<cMbUIControlButton>( "CloseButton" );
			
			// 一番最後に表示初期化.
			this.ShowInit();
		}
		
		/// 開始.
		public override void Start()
		{
			// ここで初期化完了.
			this.InitializeEnd();
		}
		
		/// ボタンなどの操作.
		public override void Update()
		{
			// 初期化中.
			if( !this.IsInitialize ) { return; }
			// プレイ中.
			if( this.IsPlaying ) { return; }
			
			// The flags are recomputed every frame rather than latched, so a press is visible only
			// in frames where the button reports Release; Execute polls them from its own
			// per-frame loop.
			this.PressEquipAll = ( this.m_EquipAllButton.State == eBtnState.Release );
			this.PressZenyBuy = ( this.m_BuyZenyButton.State == eBtnState.Release );
			this.PressClose = ( this.m_CloseButton.State == eBtnState.Release );
		}
		
		/// ------------------------------------------------------------- IENUMERATING_FUNCTION
		/// 画面生成.
		public IEnumerator Create()
		{
			// ダイアログ生成.
			cResourceManager rm = GameManager.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIUnitEquipAllConfirmDialog", false );
			while( ab.IsLoading ) { yield return null; }
			// The UI_Over root is created on demand so that the instantiation below has a root to
			// attach to on that layer.
			if( cUtility.GetRoot( eLayer.UI_Over ) == null )
			{
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}
		
		/// 実行.
		public IEnumerator Execute()
		{
			if( !this.IsInitialize )
			{
				yield return null;
			}
			
			this.Show( 0.0f );
			
			if( this.IsPlaying )
			{
				yield return null;
			}
			
			// ボタンの結果を選択するまで待機 */
			for( ; ; )
			{
				// Any of the four conditions ends the wait; the back button sets no Press flag, so
				// a caller that sees all three flags false after Execute can treat it as a close.
				if( this.PressEquipAll ||
					this.PressZenyBuy ||
					this.BackButton ||
					this.PressClose ) { break; }
				yield return null;
			}
			
			// 消す */
			this.Hide( 0.0f );
			
			if( this.IsPlaying )
			{
				yield return null;
			}
		}
		
		/// 初期設定.
		public void Initialize( int needZeny, int posZeny )
		{
			this.m_PosZeny.text = posZeny.ToString();
			this.m_NeedZeny.text = needZeny.ToString();
			
			// Example: need 500 and have 300 gives false, which shows the warning and the buy-zeny
			// button and hides the equip button; need 300 and have 300 counts as enough.
			bool IsEnough = ( needZeny <= posZeny );
			CSTransform.SetSafeActive( this.m_ZenyWarning, ( ! IsEnough ) );
			CSTransform.SetSafeActive( this.m_EquipAllButtonObj, IsEnough );
			CSTransform.SetSafeActive( this.m_BuyZenyButtonObj, ( ! IsEnough ) );
		}
	}
}
