/*
 * Keeps a name label over another player's character. Set assigns the player, the text and a color
 * (green for friends, white otherwise), and deactivates the object when the player is null. Update
 * projects the player's world position through the camera from SetCamera every frame.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// マルチプレイで他のプレイヤーの頭上に出す名前.
	/// </summary>
	public class cPrefabControllerFieldUIMultiName : aPrefabController
	{
		private cMbFieldActorMultiplay	m_Player;
		private Camera					m_Camera;
		private UILabel					m_Label;

		public cPrefabControllerFieldUIMultiName( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void Awake()
		{
			m_Label = SearchComponent<UILabel>( "Name" );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 表示するプレイヤーと名前. player が null なら空き.
		/// </summary>
		public void Set( cMbFieldActorMultiplay player, string name, bool friend )
		{
			m_Player = player;
			if ( m_Label != null ) {
				m_Label.text = name;
				m_Label.color = friend ? Color.green : Color.white;
			}
			if ( Object != null ) {
				Object.SetActive( player != null );
			}
		}

		public void SetCamera( Camera camera )
		{
			m_Camera = camera;
		}

		public override void Update()
		{
			if ( !IsInitialize || m_Player == null || m_Camera == null || Object == null ) return;
			Vector3 screen = m_Camera.WorldToScreenPoint( m_Player.transform.position );
			// Z is zeroed, so only the screen x and y from WorldToScreenPoint place the label.
			Object.transform.position = new Vector3( screen.x, screen.y, 0.0f );
		}

		public cMbFieldActorMultiplay player { get { return m_Player; } }
	}
}
