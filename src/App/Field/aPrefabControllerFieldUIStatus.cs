/*
 * Defines, with no behavior of its own, what a field status panel must offer its scene: a set of
 * read-only flags, setters for reward, rare reward and money counts, a settable button-enable
 * state, and a time readout that subclasses draw.
 */
using UnityEngine;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドステータスのような機能を持つPrebab右ステータス画面.
	/// </summary>
	public abstract class aPrefabControllerFieldUIStatus : aPrefabController {
		
		/// <summary>
		/// Prefabを生成する.
		/// </summary>
		public aPrefabControllerFieldUIStatus( aSceneController parentScene ) : base( parentScene )
		{
		}
		public abstract bool Item{get;}
		public abstract bool Option{get;}
		public abstract bool Kunoichi{get;}
		public abstract bool Debug{get;}
		public abstract bool Chat{get;}

		public abstract void setRewardCount(int count);
		public abstract void         setRareRewardCount(int count);
		public abstract void         setMoneyCount(int count);
		
		public abstract bool EnableButton{get;set;}
		
		public abstract void DisplayTimeCount(bool flag);
		
		/// <summary>
		/// The time is passed as whole seconds; any formatting is left to the subclass.
		/// </summary>
		public abstract void SetTimeCount(int sec);
	}
}
