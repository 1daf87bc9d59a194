/*
 * Deck panel for normal quests with up to four unit slots and one reserve slot. Awake finds the
 * Unit0 to Unit3 anchors and the ReservePosition anchor. setUnit and setReserveUnit then place the
 * given controllers under those anchors as children of this controller. SetDeckSamurai fills them
 * from the player's deck, so it needs setUnit to have run first, and setReserveUnit too when the
 * deck has a reserved samurai.
 */
using UnityEngine;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// Deck prefab controller
	/// </summary>
	public class cPrefabControllerFieldUIDeck : aPrefabControllerFieldUIDeck 
	{
		//------------------------------------------------------------
		/// <summary>
		/// 通常クエストのサムライの数.
		/// </summary>
		const int QuestSamuraiMax = 4;
		
		//------------------------------------------------------------
		/// <summary>
		/// デッキパラメータ.
		/// </summary>
		cPrefabControllerFieldUIUnit[] m_Unit;
		cPrefabControllerBattleUIReserve m_Reserve;
		
		GameObject[]						m_UnitRoot;
		GameObject						m_ReservePosition;
		//------------------------------------------------------------
		/// <summary>
		/// cPrefabControllerFieldUIDeck( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public cPrefabControllerFieldUIDeck( aSceneController parentScene ) : 
			base( parentScene )
		{	
		}
		//------------------------------------------------------------
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer ptr = this.Object.GetComponent<cMbUIControlIndexer>();
			// The anchors are named Unit0 to Unit3, one for each slot.
			m_UnitRoot = new GameObject[QuestSamuraiMax];
			for(int i = 0; i < QuestSamuraiMax; ++i){
				m_UnitRoot[i] = ptr.getGameObject("Unit" + i);
			}
			m_ReservePosition = ptr.getGameObject( "ReservePosition" );
			
			this.ShowInit();
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Start
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			if( this.IsInitialize == false ) {
				return;
			}
			if( this.IsPlaying == true ) {
				return;
			}
		}
		//------------------------------------------------------------
		/// <summary>
		///  Setterだとインデクサでミュータブルにならない之..
		/// </summary>
		public override void setUnit( cPrefabControllerFieldUIUnit[] unit ){
			m_Unit = unit;
			// The array must hold at least QuestSamuraiMax entries; a null entry leaves its slot
			// empty.
			for(int i = 0; i < QuestSamuraiMax; ++i){
				if(m_Unit[i] != null){
					m_Unit[i].setRootObject(m_UnitRoot[i], false);
					this.AddChildPrefabController(m_Unit[i]);
					// Zeroed after reparenting so the unit sits exactly on its anchor.
					m_Unit[i].Object.transform.localPosition = Vector3.zero;
				}
			}
		}
		
		public override void setReserveUnit(cPrefabControllerBattleUIReserve reserve){
			m_Reserve = reserve;
			// reserve is dereferenced at once, so it must not be null; it is placed on
			// ReservePosition the same way as the units.
			m_Reserve.setRootObject(m_ReservePosition,false);
			this.AddChildPrefabController(m_Reserve);
			m_Reserve.Object.transform.localPosition = Vector3.zero;
		}

		public override void updateUnit( bool force = false ){
			for(int i = 0; i < QuestSamuraiMax; ++i){
				if(m_Unit[i] != null){
					m_Unit[i].updateParam( force );
				}
			}
		}
		
		public override void SetDeckSamurai(){

			cPlayer player = this.GameManager.ParamManager.Player;
			
			//それぞれのデッキの情報をデッキ用サムライに設定
			for(int i = 0; i < this.Unit.Length; ++i){
				// Slot i is filled from getSamuraiOnReserve(i); a missing samurai or unit leaves
				// that slot unchanged.
				cSamurai deckSamurai = player.Deck.getSamuraiOnReserve( i );	//メインステータスのデッキ情報.
				if(deckSamurai == null || this.Unit[i] == null){
					continue;
				}
				this.Unit[i].SetSamurai(deckSamurai);
			}
			//リザーブ用武将.
			cSamurai reserveSamurai = player.Deck.getReservedSamurai();
			if(reserveSamurai != null){
				this.m_Reserve.SetSamurai(reserveSamurai);
				// The reserve slot is shown only while reserveIndex is negative, and it is hidden
				// when there is no reserved samurai.
				bool isShow = this.GameManager.ParamManager.Player.Deck.reserveIndex < 0;
				CSTransform.SetSafeActive( m_ReservePosition, isShow ); 
			}else{
				CSTransform.SetSafeActive( m_ReservePosition, false ); 
			}
		}
		
		public override cPrefabControllerFieldUIUnit[] Unit{
			get {
				return this.m_Unit;
			}
		}
	}
	
}
