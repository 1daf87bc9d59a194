/*
 * Loads a spa UI panel that shows a friend's name and an experience line, and each frame keeps it
 * positioned beside a bone of a target object while tracking its back button. The create coroutine
 * waits for the asset bundle, instantiates the prefab and unloads the bundle. SetUp fills the two
 * labels. Update does nothing until initialization ends or while an animation plays. It latches
 * the button state and repositions the panel only once both SceneSpa and Target have been
 * assigned.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaFriendName : aPrefabController
	{
		private const int OFFSET = 30;

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_Button;
		private bool m_press = false;
		private cMbUIInOutAnimationTween m_Anim;

		private cSceneControllerHomeSpa m_SceneSpa = null;
		private GameObject m_Target = null;

		public cPrefabControllerHomeUISpaFriendName( aSceneController parentScene ) : base(parentScene)
		{
		}

		public System.Collections.IEnumerator create()
		{
			cAssetBundle ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaFriendName" );
			while (ab.IsLoading)
			{
				yield return 0;
			}

			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload();
		}

		//プロパティ
		public cSceneControllerHomeSpa SceneSpa{
			set{ m_SceneSpa = value; }
			get{ return m_SceneSpa; }
		}
		public GameObject Target{
			set{ m_Target = value; }
			get{ return m_Target; }
		}

		public void SetUp( string friend_name, int level ){
			// The experience value comes from the player spa experience table for the given level
			// and is formatted into the localized "HomeSpaFriendTapEffect" text.
			int exp = GameManager.ParamManager.ExpTable.getPlayerSpaExp( level );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "Name" , delegate(UILabel text) {
				text.text = friend_name;
			});
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "Exp" , delegate(UILabel text) {
				text.text = string.Format(Text.Get("HomeSpaFriendTapEffect"),exp);
			});
		}

		public void PlayAnim(){
			m_Anim.Play( 10, null, false, true );
		}

		public bool isPress{
			get{ return m_press; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Button = m_Indexer.getUIController<cMbUIControlButton>( "Back" );
			m_Anim = Object.GetComponent<cMbUIInOutAnimationTween>();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			//初期化待ち
			if( !IsInitialize ){
				return;
			}
			
			//集中
			if( IsPlaying ){
				return;
			}

			//ボタン押下
			if( m_Button.State == eBtnState.Release ){
				// m_press latches true when the button reaches Release and stays true until the
				// button returns to Wait, so callers can read it on later frames in between.
				m_press = true;
			}

			if( m_Button.State == eBtnState.Wait ){
				m_press = false;
			}

			// Tracks the "Bip001 HeadNub" bone each frame (a descendant of the actor, as the other
			// bone look-ups find theirs); both the scene and the target must be set first.
			if( m_SceneSpa != null && m_Target != null ){
				GameObject target = CSTransform.SearchObjectFromName( m_Target, "Bip001 HeadNub" );
				Vector3 pos = m_SceneSpa.WorldToScreen( target.transform.position );
				// NaN screen positions are skipped, so the panel keeps its last position instead
				// of jumping.
				if( !CSVector.isNaN(pos) ){
					// Example: a screen point of (400, 300) becomes a local position of (430,
					// 270).
					pos.y -= OFFSET;
					pos.x += OFFSET;
					Object.transform.localPosition = pos;
				}
			}
		}
	}
}
