/*
 * Shows a short cut-in when a battle command is chosen. Create loads the "UI/Battle" directory
 * bundle, loads the "command_CutIn" asset, instantiates it on the UI layer and moves it under the
 * transform given to the constructor; Awake puts the constructor text into the first UILabel found
 * among its children. Update then counts elapsed time and hides the cut-in after PlayTime seconds.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle{
	// 戦闘シーン選択コマンド決定時表示.
	public class cPrefabControllerBattlecommand_CutIn : aPrefabController {
		const float PlayTime = 2.0f;

		string			m_text				= null;
		Transform		m_parentTransform	= null;
		float			m_playTime_s		= 0.0f;

		// コンストラクタ
		public cPrefabControllerBattlecommand_CutIn(
			aSceneController parentScene,
			string text,
			Transform	parentTransform
			) : base(parentScene) {
			m_text = text;
			m_parentTransform = parentTransform;
		}

		public override bool IsShow{
			// Derived from elapsed time rather than stored, so it turns false for good once 2
			// seconds have passed.
			get{ return m_playTime_s < PlayTime; }
		}
		
		public IEnumerator Create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;
			string				prefabName = "command_CutIn";
			cAssetBundle		ab = rm.LoadDirectory( "UI/Battle", false, false );
			while( ab.IsLoading ){
				yield return null;
			}
			ab.LoadAssetAsync( new string[]{ prefabName } );
			while( ab.IsLoadingAssets ){
				yield return null;
			}
			Object prefab = ab.GetObjectFromName( prefabName );
			if( prefab == null ){
				Debug.LogError("prefab is null.");
			}
			ParentScene.ResourceManager.InstantiatePrefabUI( prefab, this, eLayer.UI );
			ab.Unload( false );

			Object.transform.parent = m_parentTransform;
			Object.transform.localPosition = Vector3.zero;
		}

		public override void Awake(){
			UILabel label = Object.GetComponentInChildren<UILabel>();
			label.text = m_text;
			ShowInit();
		}
		
		public override void Start (){
			InitializeEnd();
			// Clears the hidden flag and activates the object so the cut-in is visible from the
			// first frame; Update re-activates it each frame while shown.
			m_Hide = false;
			CSTransform.SetSafeActive( Object, true );
		}
		
		public override void Update(){
			if(!IsInitialize) return;
			if(IsPlaying) return;
			if( !IsShow ) return;
			CSTransform.SetSafeActive( Object, true );

			m_playTime_s += Time.deltaTime;
			// Update checks > while IsShow checks <: at 1.98 plus a 0.03 frame the time reaches
			// 2.01, Hide(0) runs, and later frames stop at the IsShow check.
			if( m_playTime_s > PlayTime ){
				this.Hide( 0.0f );
			}
		}
	}
}
