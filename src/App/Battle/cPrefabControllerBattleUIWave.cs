/*
 * Shows the wave counter in battle: Awake looks up the "Label" label through the indexer, and
 * SetWave fills it by formatting the localized "BattleMainWaveRoundFmt" text with its two numbers.
 * Update only runs the common guards.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle{
	public class cPrefabControllerBattleUIWave : aPrefabController {
		cMbUIControlIndexer m_Indexer = null;
		UILabel m_Label	= null;

		public cPrefabControllerBattleUIWave( aSceneController parentScene ) : base( parentScene ){
		}

		public override void Awake(){
			m_Indexer	= Object.GetComponent<cMbUIControlIndexer>();
			m_Label	= m_Indexer.getComponent<UILabel>("Label");
			this.ShowInit();
		}
		
		public override void Start(){
			this.InitializeEnd();
		}
		
		public override void Update(){
			if( !IsInitialize ) return;
			if( IsPlaying ) return;
		}

		public void SetWave( int num1, int num2 ){
			m_Label.text = string.Format( Text.Get( "BattleMainWaveRoundFmt" ), num1, num2 );
		}
	}
}
