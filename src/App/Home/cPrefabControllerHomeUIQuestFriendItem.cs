/*
 * One row in the helper-selection list. The owner calls addTo to place it in a grid and link
 * dragging to the scroll view, setSamuraiThumb to attach or omit a thumbnail, and setFriend (or
 * Friend) to fill the labels. Update clears Press and SamuraiPress at the start of every frame and
 * sets them from the row button's release and the thumbnail's own Press, so each flag holds for
 * one frame and must be polled in that frame. change switches between the comment label and the
 * last-login label, and setFriend reapplies the current mode.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 助っ人選択の一行: フレンドの名前, レベル, 最終ログイン (またはコメント) と助っ人サムライのサムネイル.
	/// 行を押すと Press, サムネイルを押すと SamuraiPress. サムネイルの無い行は「助っ人なし」.
	/// </summary>
	public class cPrefabControllerHomeUIQuestFriendItem : aPrefabController
	{
		private cMbUIControlIndexer					m_Indexer;
		private cMbUIControlButton					m_Button;
		private GameObject							m_ThumbPos;
		private GameObject							m_FriendRoot;
		private GameObject							m_NoGuestRoot;
		private GameObject							m_GuestMark;
		private UILabel								m_Name;
		private UILabel								m_Level;
		private UILabel								m_Login;
		private UILabel								m_Comment;
		private cPrefabControllerCommonSamuraiThumb	m_Thumb;
		private cFriend								m_Friend;
		private bool								m_CommentMode;
		private bool								m_Press;
		private bool								m_SamuraiPress;

		public cPrefabControllerHomeUIQuestFriendItem( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>この行のサムネイル (null なら助っ人なしの行)</summary>
		public void setSamuraiThumb( cPrefabControllerCommonSamuraiThumb thumb ) {
			m_Thumb = thumb;
			// A null thumbnail turns the row into the no-helper variant: the friend details are
			// hidden and the no-guest root is shown.
			CSTransform.SetSafeActive( m_FriendRoot, thumb != null );
			CSTransform.SetSafeActive( m_NoGuestRoot, thumb == null );
			if( thumb != null && m_ThumbPos != null ) {
				// The thumbnail is reparented under the ThumbPos anchor, and a zero local position
				// puts it exactly on that anchor.
				thumb.Object.transform.parent = m_ThumbPos.transform;
				thumb.Object.transform.localPosition = Vector3.zero;
			}
		}

		public void addTo( UIScrollView view, UIGrid grid ) {
			// AddChild places the row in the grid, and setting the drag's scrollView lets dragging
			// a row scroll the list.
			grid.AddChild( this.Object.transform );
			UIDragScrollView drag = this.Object.GetComponent<UIDragScrollView>();
			if( drag != null ) {
				drag.scrollView = view;
			}
		}

		public void setFriend( cFriend friend ) {
			m_Friend = friend;
			// A null friend is stored, but the labels, guest mark and label mode keep their
			// previous state.
			if( friend == null ) {
				return;
			}
			if( m_Name != null ) {
				m_Name.text = friend.Name;
			}
			if( m_Level != null ) {
				m_Level.text = friend.Level.ToString();
			}
			if( m_Comment != null ) {
				m_Comment.text = friend.Comment;
			}
			if( m_Login != null ) {
				// フレンド一覧の行と同じ書き方 (3 日以上は「3 日以上」).
				if( friend.LoginTime == null ) {
					// A friend with no login time is shown the same as one absent for three days
					// or more.
					m_Login.text = string.Format( Text.Get( "FriendListLastPlay4" ), 3 );
				} else {
					// The span comes from the server clock's diff against LoginTime, and the
					// checks go coarsest first. For example, 2 days 5 hours shows
					// FriendListLastPlay3 with 2, 4 hours 10 minutes shows FriendListLastPlay2
					// with 4, and 40 minutes shows FriendListLastPlay1 with 40.
					System.TimeSpan span = GameManager.ParamManager.GameServer.Time.diff( friend.LoginTime );
					if( span.Days >= 3 )		m_Login.text = string.Format( Text.Get( "FriendListLastPlay4" ), 3 );
					else if( span.Days > 0 )	m_Login.text = string.Format( Text.Get( "FriendListLastPlay3" ), span.Days );
					else if( span.Hours > 0 )	m_Login.text = string.Format( Text.Get( "FriendListLastPlay2" ), span.Hours );
					else						m_Login.text = string.Format( Text.Get( "FriendListLastPlay1" ), span.Minutes );
				}
			}
			CSTransform.SetSafeActive( m_GuestMark, friend.Guest );
			// Reapplies the current mode so a newly set friend follows the existing toggle.
			change( m_CommentMode );
		}

		/// <summary>コメント表示と最終ログイン表示を切り替える</summary>
		public void change( bool commentMode ) {
			m_CommentMode = commentMode;
			CSTransform.SetSafeActive( m_Comment, commentMode );
			CSTransform.SetSafeActive( m_Login, !commentMode );
		}

		public cFriend Friend {
			get { return m_Friend; }
			// The setter goes through setFriend, so assigning a friend also refreshes the labels.
			set { setFriend( value ); }
		}

		public cSamurai Samurai {
			// Returns the friend's helper samurai, or null when no friend is set.
			get { return ( m_Friend != null ) ? m_Friend.Samurai : null; }
		}

		public bool Press {
			get { return m_Press; }
		}

		public bool SamuraiPress {
			get { return m_SamuraiPress; }
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button		= m_Indexer.getUIController<cMbUIControlButton>( "Button" );
			m_ThumbPos		= m_Indexer.getGameObject( "ThumbPos" );
			m_FriendRoot	= m_Indexer.getGameObject( "Friend" );
			m_NoGuestRoot	= m_Indexer.getGameObject( "NoGuest" );
			m_GuestMark		= m_Indexer.getGameObject( "Guest" );
			m_Name			= m_Indexer.getComponent<UILabel>( "Name" );
			m_Level			= m_Indexer.getComponent<UILabel>( "Level" );
			m_Login			= m_Indexer.getComponent<UILabel>( "Login" );
			m_Comment		= m_Indexer.getComponent<UILabel>( "Comment" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			m_Press = false;
			m_SamuraiPress = false;
			// No presses are reported before initialization, during animation, or while the row is
			// hidden.
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			m_Press = m_Button != null && m_Button.State == eBtnState.Release;
			// Thumbnail taps are reported apart from the row button. A row without a thumbnail
			// never sets this flag.
			m_SamuraiPress = m_Thumb != null && m_Thumb.Press;
		}
	}
}
