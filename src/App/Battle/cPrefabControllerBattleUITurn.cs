/*
 * Drives the battle turn display: Create2nd loads and instantiates the "UI/Battle/UITurn_2" prefab
 * for this controller, Awake caches the TurnLabel label, and SetNumber writes the turn count into
 * it. While initialized and not playing, Update counts m_Timer down each frame; getMoveEnd reports
 * when the display has reached its resting time, and Press turns true once the timer runs out or
 * TweenCallback is called.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle{
	public class cPrefabControllerBattleUITurn : aPrefabController {
		GameObject m_NumObj010			= null;
		GameObject m_NumObj001			= null;
		GameObject m_TurnObj			= null;
		UISprite m_Num100				= null;
		UISprite m_Num010				= null;
		UISprite m_Num001				= null;
		UILabel m_TurnLabel				= null;

		/// <summary>
		/// Starts at 2 seconds; with c_TimePeak at 1.2, getMoveEnd turns true after 0.8 seconds of
		/// counting and Press after 2.
		/// </summary>
		float m_Timer					= 2f;
		float c_TimePeak				= 1.2f;	// 表示位置に到達している時間.

		bool m_Press					= false;
		public bool Press{
			get{ return m_Press; }
		}
		bool m_Finished					= false;

		public cPrefabControllerBattleUITurn( aSceneController parentScene ) : base( parentScene ){
		}

		public IEnumerator Create2nd(){
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle loadAB = rm.Load( "UI/Battle/UITurn_2", false );
			while( loadAB.IsLoading ){
				yield return null;
			}
			rm.InstantiatePrefabUI( loadAB.Object, this, eLayer.Generic );
			loadAB.Unload( false );
		}

		public override void Awake(){
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_TurnObj = indexer.getGameObject("TurnLabel");
			m_TurnLabel = m_TurnObj.GetComponent<UILabel>();
			this.ShowInit();
		}
		
		public override void Start(){
			this.InitializeEnd();
		}
		
		public override void Update(){
			if( !IsInitialize ) return;
			if( IsPlaying ) return;

			// Cleared every frame but set again on every frame after m_Finished, which nothing
			// resets, so Press stays true from then on.
			m_Press = false;
			m_Timer -= Time.deltaTime;
			if( m_Timer < 0f ){
				m_Finished =true;
			}
			if(m_Finished == true)
			{
				m_Press = true;
			}
		}

		void TweenCallback(){
			m_Finished = true;
		}

		public void SetNumber( int num ){
            if (m_TurnLabel != null)
            {
                int num100 = num;
                // Clamped so D2 keeps two digits: 7 shows "07", 150 shows "99".
                if (num100 > 99) { num100 = 99; }
                m_TurnLabel.text = string.Format("{0:D2}", num100);
            }
        }

		// 移動の時間を過ぎたかどうか.
		public bool getMoveEnd(){
			return ((m_Timer < this.c_TimePeak) ? true : false );
		}
	}
}
