/*
 * Runs the dialog shown when the samurai or weapon holding space is full, and reports which of
 * three choices was made. execute waits for initialization, shows the matching message, and then
 * waits until Update records the first button release. For the list choice it builds the next
 * scene name, tagged with the calling scene's number, and then hides and destroys the dialog.
 * Reaction and NextScene stay readable after execute ends. The scene opened from the list turns
 * the number back into a scene name with GetCallerSceneName.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// 所持枠がいっぱいのときのダイアログ: 一覧へ (売却・整理のためユニット一覧か武器一覧へ),
	/// 枠を拡張 (ストアで購入), 閉じる. 一覧へのときは NextScene に行き先を入れ,
	/// 行き先のシーンは FromQapacityLimitDialog (呼んだシーンの番号) から GetCallerSceneName で戻り先を得る.
	/// </summary>
	public class cPrefabControllerCommonUICapacityLimitDlg : aPrefabController
	{
		public enum eReaction
		{
			Close,
			ToList,
			Extension,
		}

		/// <summary>
		/// 呼ぶシーン. 番号 (1 から) がシーンの引数 FromQapacityLimitDialog になる.
		/// </summary>
		private static readonly string[] CallerScenes = {
			string.Empty,
			"HomeGacha",
			"HomeQuestSelect",
			"HomeMultiPlay",
			"TowerMain",
			"PVPMain",
			"CommonKunoichiDetail",
		};

		private cMbUIControlButton	m_ListButton;
		private cMbUIControlButton	m_ExtensionButton;
		private cMbUIControlButton	m_CloseButton;
		private GameObject			m_SamuraiMessage;
		private GameObject			m_WeaponMessage;
		private eReaction			m_Reaction = eReaction.Close;
		private string				m_NextScene = string.Empty;
		private bool				m_Decided;

		public cPrefabControllerCommonUICapacityLimitDlg( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// FromQapacityLimitDialog の番号から呼んだシーン (無ければ null).
		/// </summary>
		public static string GetCallerSceneName( int caller ) {
			// Rejects 0 and out-of-range numbers: 7 or -1 give null, while 2 gives
			// "HomeQuestSelect".
			if( caller <= 0 || caller >= CallerScenes.Length ) {
				return null;
			}
			return CallerScenes[ caller ];
		}

		private static int GetCallerNo( string scene ) {
			// Starts at 1 because every name starts with the empty entry 0. Matching is by prefix
			// and the first entry in order wins, so "HomeMultiPlay" with any suffix gives 3. A
			// scene that matches no entry gives 0.
			for( int i = 1; i < CallerScenes.Length; i++ ) {
				if( !string.IsNullOrEmpty( scene ) && scene.StartsWith( CallerScenes[ i ] ) ) {
					return i;
				}
			}
			return 0;
		}

		public IEnumerator Create( eLayer layer = eLayer.UI_Over ) {
			if( cUtility.GetRoot( layer ) == null ) {
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
			}
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Common/UICapacityLimitDlg", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload( false );
		}

		/// <summary>
		/// is_samurai ならサムライ枠, でなければ武器枠がいっぱい. 押されるまで待ち, 閉じて消える.
		/// </summary>
		public IEnumerator execute( bool is_samurai ) {
			while( !IsInitialize ) {
				yield return null;
			}
			CSTransform.SetSafeActive( m_SamuraiMessage, is_samurai );
			CSTransform.SetSafeActive( m_WeaponMessage, !is_samurai );
			m_Decided = false;
			m_Reaction = eReaction.Close;
			m_NextScene = string.Empty;
			Show( 0.0f );
			while( !m_Decided ) {
				yield return null;
			}
			if( m_Reaction == eReaction.ToList ) {
				int caller = GetCallerNo( SceneManager.CurrentSceneName );
				string list = is_samurai ? "HomeUnitGrowthDetail" : "HomeWeaponList";
				// Example: from a scene starting with "PVPMain" with the weapon space full, caller
				// is 5, and the next scene is "HomeWeaponList?" followed by the
				// FromQapacityLimitDialog parameter with value "5". With no matching caller it is
				// the bare list scene.
				m_NextScene = ( caller > 0 ) ? list + "?" + cSceneParamaterKey.MakeParamater( "FromQapacityLimitDialog", caller.ToString() ) : list;
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
			Destroy( true );
		}

		public eReaction Reaction {
			get { return m_Reaction; }
		}

		/// <summary>一覧へのときの行き先 (ほかは空)</summary>
		public string NextScene {
			get { return m_NextScene; }
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_ListButton		= indexer.getUIController<cMbUIControlButton>( "ListButton" );
			m_ExtensionButton	= indexer.getUIController<cMbUIControlButton>( "ExtensionButton" );
			m_CloseButton		= indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			m_SamuraiMessage	= indexer.getGameObject( "SamuraiMessage" );
			m_WeaponMessage		= indexer.getGameObject( "WeaponMessage" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Ignores input until ready, during show or hide, and after a choice, so only the
			// first release counts.
			if( !IsInitialize || IsPlaying || m_Decided ) {
				return;
			}
			// Checked in this order, so if several buttons release in the same frame, list wins
			// over extension and extension wins over close. The back button counts as close.
			if( m_ListButton != null && m_ListButton.State == eBtnState.Release ) {
				m_Reaction = eReaction.ToList;
				m_Decided = true;
			} else if( m_ExtensionButton != null && m_ExtensionButton.State == eBtnState.Release ) {
				m_Reaction = eReaction.Extension;
				m_Decided = true;
			} else if( ( m_CloseButton != null && m_CloseButton.State == eBtnState.Release ) || BackButton ) {
				m_Reaction = eReaction.Close;
				m_Decided = true;
			}
		}
	}
}
