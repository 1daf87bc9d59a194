/*
 * Abstract contract for the field deck panel. A concrete deck receives unit controllers through
 * setUnit and an optional reserve through setReserveUnit, fills them from the player's deck in
 * SetDeckSamurai, and refreshes them with updateUnit.
 */
using UnityEngine;
using Samurai.App.Battle;

namespace Samurai.App.Field
{
	/// <summary>
	/// Deck prefab controller base
	/// </summary>
	public abstract class aPrefabControllerFieldUIDeck : aPrefabController 
	{
		//------------------------------------------------------------
		/// <summary>
		/// アンカーのセット.
		/// </summary>
		public abstract void setUnit( cPrefabControllerFieldUIUnit[] unit );
		/// <summary>
		/// Implementations pass force on to each placed unit's updateParam.
		/// </summary>
		public abstract void updateUnit( bool force = false );
		public abstract cPrefabControllerFieldUIUnit[] Unit{ get; }
		public abstract void setReserveUnit(cPrefabControllerBattleUIReserve reserve );
		public abstract void SetDeckSamurai();
		//------------------------------------------------------------
		/// <summary>
		/// aPrefabControllerFieldUIDeck( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public aPrefabControllerFieldUIDeck( aSceneController parentScene ) : 
			base( parentScene ) 
		{
		}
	}
}
