/*
 * Evolution standby screen, whose prefab the scene provides. Execute waits for initialization,
 * then uses SetUp to find a material samurai for each slot of the target's RarityUpFeedId and to
 * show the cost. SetUp also stores the chosen serials and the cost in the scene's m_Materials and
 * m_Cost. Execute then fades in and loops until a menu scene is chosen, exit is pressed, or the
 * enabled fusion button is released. Only the last of these sets DoFusion. After the loop it fades
 * out and hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 進化の待機画面 (プレハブはシーンが出す): 進化するサムライと, 進化に要る素材サムライ
	/// (データの RarityUpFeedId) を所持サムライから探して並べ, 費用を出す. 素材がそろい, 費用が払えて,
	/// 進化先があれば進化ボタンが押せる (DoFusion). 決まった素材と費用はシーンの m_Materials / m_Cost に入れる.
	/// 戻る・終了で DoFusion は false.
	/// </summary>
	public class cPrefabControllerHomeUIFusionEvolveStandby : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_FusionButton;
		private bool m_DoFusion;

		public cPrefabControllerHomeUIFusionEvolveStandby( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>進化ボタンが押された</summary>
		public bool DoFusion {
			get { return m_DoFusion; }
		}

		public IEnumerator Execute() {
			while( !IsInitialize ) {
				yield return null;
			}
			cSceneControllerHomeFusionEvolve scene = (cSceneControllerHomeFusionEvolve)ParentScene;
			// The target comes from the unit growth detail scene's static Prop, not from a
			// parameter.
			cSamurai target = cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
			bool enable = SetUp( scene, target );
			if( m_FusionButton != null ) {
				// When evolution is not possible, the button is set to TapBuzzer. The loop below
				// also checks enable, so that press never sets DoFusion.
				m_FusionButton.Mode = enable ? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;
			}
			m_DoFusion = false;
			Show( 0.0f );
			GenericUI.FadeIn();
			while( true ) {
				yield return null;
				if( IsPlaying ) {
					continue;
				}
				// A scene chosen from the menu and the exit button both end the loop with DoFusion
				// still false.
				if( scene.CheckMenu() || scene.BtnExit ) {
					break;
				}
				if( scene.BtnMenu ) {
					GenericUI.ShowGenericMenu();
					continue;
				}
				if( enable && m_FusionButton != null && m_FusionButton.State == eBtnState.Release ) {
					m_DoFusion = true;
					break;
				}
			}
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			Hide( 0.0f );
		}

		/// <summary>素材を探して表示し, 進化できるかを返す</summary>
		private bool SetUp( cSceneControllerHomeFusionEvolve scene, cSamurai target ) {
			cPlayer player = GameManager.ParamManager.Player;
			eSamurai[] feed = target.Data.RarityUpFeedId;
			// One entry per feed slot. Entries for None slots and for slots with no match stay 0,
			// and the confirm dialog skips those.
			uint[] materials = new uint[ feed.Length ];
			List<cSamurai> used = new List<cSamurai>();
			bool found = true;
			for( int i = 0; i < feed.Length; i++ ) {
				// Child names are 1-based, so slot 0 uses "Material1", "Lack1" and
				// "MaterialName1".
				string n = ( i + 1 ).ToString();
				if( feed[ i ] == eSamurai.None ) {
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Material" + n ), false );
					continue;
				}
				cSamurai material = null;
				foreach( cSamurai s in player.SamuraiList ) {
					// The used list stops one samurai from filling two slots. For example, if the
					// feed needs the same ID twice and the player owns only one removable copy,
					// the second slot shows Lack.
					if( s != target && s.ID == feed[ i ] && s.Removable && !used.Contains( s ) ) {
						material = s;
						break;
					}
				}
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Material" + n ), true );
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Lack" + n ), material == null );
				// The required samurai's name is shown even when no owned match exists.
				cSamuraiData data = GameManager.ParamManager.getSamuraiData( feed[ i ] );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "MaterialName" + n, delegate( UILabel lbl ) {
					lbl.text = ( data != null ) ? data.Name : string.Empty;
				} );
				if( material == null ) {
					// The loop continues after a missing material so that every slot is still
					// drawn.
					found = false;
					continue;
				}
				used.Add( material );
				materials[ i ] = material.Serial;
			}
			int cost = scene.SynthUtil.getRareUpCost( target );
			int money = player.Money;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				lbl.text = cost.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", delegate( UILabel lbl ) {
				lbl.text = money.ToString();
			} );
			// Stored even when evolution is not possible, so the scene always holds this target's
			// latest lookup.
			scene.m_Materials = materials;
			scene.m_Cost = cost;
			// Evolution needs all materials found, enough money, and checkEvolveLimit to be false
			// for the target.
			return found && money >= cost && !scene.SynthUtil.checkEvolveLimit( target );
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_FusionButton = m_Indexer.getUIController<cMbUIControlButton>( "FusionButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
