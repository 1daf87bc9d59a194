/*
 * Multiplayer variant of the deck panel with a single unit slot anchored at Unit0 and no reserve.
 * setReserveUnit and SetDeckSamurai do nothing, and updateUnit refreshes only the first unit.
 */
using System;
using UnityEngine;
using Samurai.App.Battle;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// Multiplay deck prefab controller
	/// </summary>
	public class cPrefabControllerFieldUIDeckMulti : aPrefabControllerFieldUIDeck 
	{
	//------------------------------------------------------------
		/// <summary>
		/// デッキパラメータ.
		/// </summary>
		cPrefabControllerFieldUIUnit[] m_Unit;
		
		GameObject[]						m_UnitRoot;
		//------------------------------------------------------------
		/// <summary>
		/// cPrefabControllerFieldUIDeckMulti( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public cPrefabControllerFieldUIDeckMulti( aSceneController parentScene ) : 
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
			m_UnitRoot = new GameObject[1];
			m_UnitRoot[0] = ptr.getGameObject("Unit0");
			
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
			// Only one anchor exists, so unit may hold at most one entry; a null entry is skipped.
			for(int i = 0; i < unit.Length; ++i){
				if(m_Unit[i] != null){
					m_Unit[i].setRootObject(m_UnitRoot[i], false);
					this.AddChildPrefabController(m_Unit[i]);
					m_Unit[i].Object.transform.localPosition = Vector3.zero;
				}
			}
		}
		
		public override void setReserveUnit(cPrefabControllerBattleUIReserve reserve){
			//Nothing..
		}
		
		public override void SetDeckSamurai(){
			//Nothing..
		}

		public override void updateUnit( bool force = false )
		{
			// Requires setUnit to have run first with a non-null first entry.
			this.m_Unit[0].updateParam( force );
		}
		
		public override cPrefabControllerFieldUIUnit[] Unit{
			get {
				return this.m_Unit;
			}
		}
	}
	
}
