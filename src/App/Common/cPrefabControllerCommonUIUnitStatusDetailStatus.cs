/*
 * Fills a unit status detail panel with one samurai's figures. Create loads the panel prefab and
 * instantiates it. Awake then looks up each label, sprite and object by name through the control
 * indexer. SetSamurai or ReqApply raises a pending flag, and Update runs Apply once per raised
 * flag, only after initialization and while no show/hide animation is playing. Apply writes the
 * text, the element icon, the rarity stars and the skill icons from the stored samurai.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common {
	public class cPrefabControllerCommonUIUnitStatusDetailStatus : aPrefabController {

		/// <summary>
		/// Number of star objects, looked up as Star1 to Star5 and toggled by applyRare.
		/// </summary>
		private const int StarMax	= 5;
		/// <summary>
		/// Number of samurai skill icon slots; Awake fills both entries by name and applySkill
		/// reads indices 0 and 1.
		/// </summary>
		private const int SSkillMax	= 2;

		private Samurai.UI.cMbUIControlIndexer	m_Indexer		= null;
		/// <summary>
		/// Samurai shown by Apply; it stays null until SetSamurai runs, and Apply does nothing
		/// while it is null.
		/// </summary>
		private cSamurai						m_Samurai;

		private UILabel	m_Name;
		private UILabel	m_HP;
		private UILabel	m_HPMax;
		private UILabel	m_Level;
		private UILabel	m_LevelMax;
		private UILabel	m_Rank;
		private UILabel	m_RankMax;
		private UILabel	m_Pow;
		private UILabel	m_Atk;
		private UILabel	m_CAtk;
		private UILabel	m_Def;
		private UILabel	m_CDef;
		private UILabel	m_MAtk;
		private UILabel	m_CMAtk;
		private UILabel	m_MDef;
		private UILabel	m_CMDef;
		private UILabel	m_Agi;
		private UILabel	m_Luck;
		private UILabel	m_Faith;
		private UILabel	m_Care;

		private UILabel		m_LSkillName;
		private UILabel		m_LSkillInfo;
		private UISprite	m_Element;
		private GameObject	m_ElmObj;
		private cGameParamManager	m_PM;

		private UISprite[]	m_SSkill	= new UISprite[SSkillMax];
		private GameObject[]	m_SSkillObj	= new GameObject[SSkillMax];
		private GameObject[]	m_Star		= new GameObject[StarMax];

		/// <summary>
		/// Starts true so the first eligible Update applies whatever samurai is set. Update clears
		/// it before calling Apply, so an Apply that returns early on a null samurai is not retried
		/// until SetSamurai or ReqApply raises it again.
		/// </summary>
		private	bool		m_RqApply	= true;

		public cPrefabControllerCommonUIUnitStatusDetailStatus( aSceneController parentScene ) : base( parentScene ) {
		}
		public override void Awake() {
			this.m_PM		= cGameManager.GetInstance().ParamManager;
			// Every lookup below goes through this indexer, so the instantiated prefab must carry
			// it and have children with these names.
			this.m_Indexer	= this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			this.m_Name	= this.m_Indexer.getComponent< UILabel >( "Name" );
			this.m_HP	= this.m_Indexer.getComponent< UILabel >( "HP" );
			this.m_HPMax	= this.m_Indexer.getComponent< UILabel >( "HPMax" );
			this.m_Level	= this.m_Indexer.getComponent< UILabel >( "Level" );
			this.m_LevelMax	= this.m_Indexer.getComponent< UILabel >( "LevelMax" );
			this.m_Rank	= this.m_Indexer.getComponent< UILabel >( "Rank" );
			this.m_RankMax	= this.m_Indexer.getComponent< UILabel >( "RankMax" );

			this.m_Pow	= this.m_Indexer.getComponent< UILabel >( "Power" );
			this.m_Atk	= this.m_Indexer.getComponent< UILabel >( "Atk" );
			this.m_Def	= this.m_Indexer.getComponent< UILabel >( "Def" );
			this.m_CAtk	= this.m_Indexer.getComponent< UILabel >( "CAtk" );
			this.m_CDef	= this.m_Indexer.getComponent< UILabel >( "CDef" );
			this.m_MAtk	= this.m_Indexer.getComponent< UILabel >( "MAtk" );
			this.m_MDef	= this.m_Indexer.getComponent< UILabel >( "MDef" );
			this.m_CMAtk	= this.m_Indexer.getComponent< UILabel >( "CMAtk" );
			this.m_CMDef	= this.m_Indexer.getComponent< UILabel >( "CMDef" );
			this.m_Agi	= this.m_Indexer.getComponent< UILabel >( "Agi" );
			this.m_Luck	= this.m_Indexer.getComponent< UILabel >( "Luck" );
			this.m_Faith	= this.m_Indexer.getComponent< UILabel >( "Faith" );
			this.m_Care	= this.m_Indexer.getComponent< UILabel >( "Care" );

			this.m_ElmObj	= this.m_Indexer.getGameObject( "Element" );
			this.m_Element	= this.m_Indexer.getComponent< UISprite >( "Element" );

			for( int i = 0; i < StarMax; i++ ) {
				this.m_Star[i] = this.m_Indexer.getGameObject( string.Format( "Star{0}", i+1 ) );
			}

			this.m_LSkillName	= this.m_Indexer.getComponent< UILabel >( "LSkillName" );
			this.m_LSkillInfo	= this.m_Indexer.getComponent< UILabel >( "LSkillInfo" );

			this.m_SSkill[0]	= this.m_Indexer.getComponent< UISprite >( "SSkill1" );
			this.m_SSkill[1]	= this.m_Indexer.getComponent< UISprite >( "SSkill2" );
			this.m_SSkillObj[0]	= this.m_Indexer.getGameObject( "SSkill1" );
			this.m_SSkillObj[1]	= this.m_Indexer.getGameObject( "SSkill2" );

			ShowInit();
		}
		public override void Start() {
			InitializeEnd();
		}
		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}
			// While a show or hide animation plays, the pending flag stays set and is handled on a
			// later frame.
			if( IsPlaying == true ) {
				return;
			}
			if( this.m_RqApply == true ) {
				this.m_RqApply = false;
				Apply();
			}
		}
		/// <summary>
		/// Loads the panel bundle, yields one frame at a time until loading ends, instantiates the
		/// prefab on the UI layer bound to this controller, then unloads the bundle with false.
		/// </summary>
		public IEnumerator Create() {
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle ab	= null;
			ab	= rm.Load( "UI/Common/UIUnitStatusDetailStatus", false );
			while( ab.IsLoading == true ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

			ab.Unload( false );
		}

		/// <summary>
		/// Only records the samurai and raises the flag; the labels change on a later Update, not
		/// during this coroutine.
		/// </summary>
		public IEnumerator SetSamurai( cSamurai sam ) {
			this.m_Samurai	= sam;
			this.m_RqApply	= true;
			yield return null;
		}
		/// <summary>
		/// The icon is shown only for a non-Null element, using the battle UI utility's sprite
		/// name; for Null the sprite name keeps its old value and only the object is hidden.
		/// </summary>
		private void applyElement( eElement elm ) {
			bool active = false;
			if( elm != eElement.Null ) {
				this.m_Element.spriteName	= Samurai.App.Battle.cBattleUIUtility.GetChakraAnimation2( elm );
				active	= true;
			}
			if( this.m_ElmObj != null ) {
				CSTransform.SetSafeActive( m_ElmObj, active );
			}
		}
		private void applyRare( eRare rare ) {
			for( int i = 0; i < StarMax; i++ ) {
				// The star at index i is shown when the rarity value is at least i, so a value of
				// 2 lights indices 0, 1 and 2 (three stars), and a value of 0 still lights one.
				bool active	= (int)rare >= i ;
				CSTransform.SetSafeActive( m_Star[i], active );
			}
		}
		private void applySkill() {
			eLeaderSkill lSkill	= this.m_Samurai.getLeaderSkill();
			// The leader skill data is fetched before the Null check but used only when a skill is
			// set; otherwise both labels are cleared.
			cLeaderSkillData lSkillParam	= this.m_PM.getLeaderSkillData( lSkill );
			if( lSkill != eLeaderSkill.Null ) {
				this.m_LSkillName.text	= lSkillParam.Name;
				this.m_LSkillInfo.text	= lSkillParam.Flavor;
			}
			else {
				this.m_LSkillName.text= null;
				this.m_LSkillInfo.text= null;
			}
			eSamuraiSkill sSkill1	= this.m_Samurai.getSamuraiSkill( 0 );
			eSamuraiSkill sSkill2	= this.m_Samurai.getSamuraiSkill( 1 );

			// Eight sprite names are indexed by the skill value modulo 8, so a value of 9 picks
			// index 1, S_com03, and values 8 apart share an icon.
			string[] spriteNames= new string[]{ "S_com02", "S_com03", "S_com04", "S_com05", "S_com06", "S_com07", "S_com08", "S_com12" };

			// Both icons are hidden first, so a slot whose skill became Null since the last Apply
			// does not keep its old icon.
			CSTransform.SetSafeActive( this.m_SSkillObj[0], false );
			CSTransform.SetSafeActive( this.m_SSkillObj[1], false );

			if( sSkill1 != eSamuraiSkill.Null ) {
				CSTransform.SetSafeActive( this.m_SSkillObj[0], true );
				this.m_SSkill[0].spriteName	= spriteNames[(int)sSkill1 % 8];
			}
			if( sSkill2 != eSamuraiSkill.Null ) {
				CSTransform.SetSafeActive( this.m_SSkillObj[1], true );
				this.m_SSkill[1].spriteName	= spriteNames[(int)sSkill2 % 8];
			}
		}
		public void ReqApply() {
			this.m_RqApply	= true;
		}
		private void Apply() {
			cSamurai sam	= this.m_Samurai;
			if( sam == null ) {
				return;
			}
			this.m_Name.text= sam.Name;

			// Three-digit zero padding: a level of 7 shows as 007 and a maximum of 99 as /099.
			this.m_Level.text		= string.Format( "{0:000}", sam.Level );
			this.m_LevelMax.text	= string.Format( "/{0:000}", sam.PrivateLevelMax );
			this.m_Rank.text		= string.Format( "{0}", sam.SamuraiPartsLevel );
			this.m_RankMax.text		= string.Format( "/{0}", sam.PrivateSamuraiPartsLevelMax );

			// #,0 adds group separators and no decimals; for example, 12345 shows as 12,345 under
			// a comma-grouping culture.
			this.m_HP.text		= string.Format( "{0:#,0}", sam.HP );
			this.m_HPMax.text	= string.Format( "/{0:#,0}", sam.HPMax );

			this.m_Pow.text		= string.Format( "{0:#,0}", sam.TotalPower );

			this.m_Atk.text		= string.Format( "{0:#,0}", sam.Atk );
			// The Sp_ values are shown divided by ten, unlike the base stats beside them.
			this.m_CAtk.text	= string.Format( "{0:#,0}", sam.Sp_Atk / 10 );
			this.m_Def.text		= string.Format( "{0:#,0}", sam.Def );
			this.m_CDef.text	= string.Format( "{0:#,0}", sam.Sp_Def / 10 );

			this.m_MAtk.text	= string.Format( "{0:#,0}", sam.MAtk );
			this.m_CMAtk.text	= string.Format( "{0:#,0}", sam.Sp_MAtk / 10 );
			this.m_MDef.text	= string.Format( "{0:#,0}", sam.MDef );
			this.m_CMDef.text	= string.Format( "{0:#,0}", sam.Sp_MDef / 10 );

			this.m_Agi.text		= string.Format( "{0:#,0}", sam.Agi );
			this.m_Luck.text	= string.Format( "{0:#,0}", sam.Luck );
			this.m_Faith.text	= string.Format( "{0:#,0}", sam.Faith );
			this.m_Care.text = string.Format( "{0:#,0}", sam.Care );

			this.applyElement( sam.Element );
			this.applyRare( sam.Rare );
			this.applySkill();
		}

	}
}
