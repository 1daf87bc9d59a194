/*
 * Builds and tears down the PvP battle UI on top of the shared battle UI loader. createPrefab,
 * after the base setup, attaches the PvP main UI, player and enemy samurai command cut-ins hidden
 * at once, four skill cut-ins per side copied from one template, four order items per side with a
 * status icon, and a start-banner container. Destroy releases these before base.Destroy. The
 * overrides report no command actions and no hex icons or icon anchors.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	// Pvp用バトル画面ローダー
	public class cBattleUIPvpLoader : aBattleUIBaseLoader
	{
		public override int CommandActionMax
		{ 
			get{ return 0; }
		}
		public cMbBattleUIPvpMain MbUIMain{ get; private set; }
		/// <summary>
		/// Supplied by the constructor and passed to every skill cut-in's Create.
		/// </summary>
		private readonly UnityEngine.Object m_UISkillIconBaseObject;
		private cPrefabControllerBattleUIPvpMain m_UIPvp;
		public cPrefabControllerBattleUIPvpMain UIPvp { get { return m_UIPvp; } }
		private cPrefabControllerBattleUIOrderItem[] m_SamuraiItemPlayer = new cPrefabControllerBattleUIOrderItem[ 4 ];
		public cPrefabControllerBattleUIOrderItem[] SamuraiItemPlayer{ get{ return m_SamuraiItemPlayer; } }
		private cPrefabControllerBattleUIOrderItem[] m_SamuraiItemEnemy = new cPrefabControllerBattleUIOrderItem[ 4 ];
		public cPrefabControllerBattleUIOrderItem[] SamuraiItemEnemy{ get{ return m_SamuraiItemEnemy; } }
		public cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInPlayer{ get; private set; }
		public cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInEnemy{ get; private set; }
		public cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInPlayer{ get; private set; }
		public cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInEnemy{ get; private set; }
		public cPrefabControllerEmpty UIStart{ get; private set; }

		public override cPrefabControllerCommonUIHexIcon[] HexIcon
		{
			get
			{
				return null;
			}
		}

		public override GameObject[] IconAnchor
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The skill cut-in arrays get four empty slots here and the order item arrays get theirs
		/// from field initializers; all are filled only by createPrefab, so a Destroy before it
		/// finds null entries and skips them.
		/// </summary>
		public cBattleUIPvpLoader(aSceneController parentScene, UnityEngine.Object obj , UnityEngine.Object UISkillIconBaseObject)
				: base( parentScene , obj )
		{
			m_UISkillIconBaseObject = UISkillIconBaseObject;
			SkillCutInPlayer = new cPrefabControllerBattleUIPvPBattleSkillCutIn[ 4 ];
			SkillCutInEnemy = new cPrefabControllerBattleUIPvPBattleSkillCutIn[ 4 ];
		}

		public override void createPrefab ( cPrefabControllerBattleUIMain UIMain )
		{
			// Base setup runs first; the templates used below, m_ObjHexIcon and m_ObjOrderItem,
			// are inherited members.
			base.createPrefab( UIMain );
			cResourceManager resourceMgr_ = m_ParentScene.ResourceManager;

			m_UIPvp = new cPrefabControllerBattleUIPvpMain(m_ParentScene);
			// The main UI gets a back reference to this loader before it is attached.
			m_UIPvp.Loader = this;
			resourceMgr_.AttachPrefabUI( getReplaceObject("UIPvpMain") , m_UIPvp, eLayer.UI );
			MbUIMain = m_UIPvp.Object.GetComponent<cMbBattleUIPvpMain>();

			CommandCutInPlayer = new cPrefabControllerBattleUIPvPBattleSamuraiCommand( m_ParentScene );
			resourceMgr_.AttachPrefabUI( getReplaceObject("UIPvPBattleSamuraiCommandPlayer") , CommandCutInPlayer, eLayer.UI );
			// The first Create argument is false for the player side and true for the enemy side;
			// each cut-in gets its own copy of the hex icon object.
			CommandCutInPlayer.Create( false , getCopyObject( m_ObjHexIcon.gameObject ) );
			// Kept hidden until a command cut-in is played.
			CSTransform.SetSafeActive( CommandCutInPlayer.Object , false );

			CommandCutInEnemy = new cPrefabControllerBattleUIPvPBattleSamuraiCommand( m_ParentScene );
			resourceMgr_.AttachPrefabUI( getReplaceObject("UIPvPBattleSamuraiCommandEnemy") , CommandCutInEnemy, eLayer.UI );
			CommandCutInEnemy.Create( true , getCopyObject( m_ObjHexIcon.gameObject ) );
			CSTransform.SetSafeActive( CommandCutInEnemy.Object , false );
			
			// The template is fetched once and copied per slot, so the four cut-ins are separate
			// instances.
			GameObject obj1 = getGameObject("UIPvPBattleSkillCutInPlayer");
			for( int i=0 ; i<4 ; i++ )
			{
				SkillCutInPlayer[i] = new cPrefabControllerBattleUIPvPBattleSkillCutIn( ParentScene );
				resourceMgr_.AttachPrefabUI( getCopyObject( obj1 ) , SkillCutInPlayer[i], eLayer.UI );
				SkillCutInPlayer[i].Create( false , m_UISkillIconBaseObject );
			}

			GameObject obj2 = getGameObject("UIPvPBattleSkillCutInEnemy");
			for( int i=0 ; i<4 ; i++ )
			{
				SkillCutInEnemy[i] = new cPrefabControllerBattleUIPvPBattleSkillCutIn( ParentScene );
				resourceMgr_.AttachPrefabUI( getCopyObject( obj2 ) , SkillCutInEnemy[i], eLayer.UI );
				SkillCutInEnemy[i].Create( true , m_UISkillIconBaseObject );
			}

			// Player and enemy each get four order items built the same way, each with its own
			// copy of the SamuraiStatus icon.
			for( uint i=0; i<4; i++ )
			{
				m_SamuraiItemPlayer[i] = new cPrefabControllerBattleUIOrderItem( m_ParentScene, false , false );
				resourceMgr_.AttachPrefabUI( getCopyObject( m_ObjOrderItem ) , m_SamuraiItemPlayer[i], eLayer.UI );
				m_SamuraiItemPlayer[i].attachBattleStatusIcon( getCopyObject( "SamuraiStatus" ) );
			}
			
			for( uint i=0; i<4; i++ )
			{
				m_SamuraiItemEnemy[i] = new cPrefabControllerBattleUIOrderItem( m_ParentScene, false , false );
				resourceMgr_.AttachPrefabUI( getCopyObject( m_ObjOrderItem ) , m_SamuraiItemEnemy[i], eLayer.UI );
				m_SamuraiItemEnemy[i].attachBattleStatusIcon( getCopyObject( "SamuraiStatus" ) );
			}
			
			UIStart	= new cPrefabControllerEmpty( ParentScene );
			resourceMgr_.AttachPrefabUI( getReplaceObject("UIPvPBattleBattleStart") , UIStart , eLayer.UI );
		}

		public override void Destroy ()
		{
			// The main PvP UI is released through Release rather than Destroy.
			if ( m_UIPvp != null )
			{
				m_UIPvp.Release ( );
			}
			// UIStart is destroyed by the battle UI main (as m_UIStart_Pvp) before this runs.
			if ( CommandCutInPlayer != null ) CommandCutInPlayer.Destroy( true );
			if ( CommandCutInEnemy != null ) CommandCutInEnemy.Destroy( true );
			// All four arrays share the loop because each holds four slots; null checks cover a
			// partly finished createPrefab.
			for( int i=0 ; i<4 ; i++ )
			{
				if ( SkillCutInPlayer[i] != null ) SkillCutInPlayer[i].Destroy( true );
				if ( SkillCutInEnemy[i] != null ) SkillCutInEnemy[i].Destroy( true );
				if ( m_SamuraiItemPlayer[i] != null ) m_SamuraiItemPlayer[i].Destroy( true );
				if ( m_SamuraiItemEnemy[i] != null ) m_SamuraiItemEnemy[i].Destroy( true );
			}
			// Base cleanup runs last, after every PvP-specific object is gone.
			base.Destroy();
		}

	}
}
