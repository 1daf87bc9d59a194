/*
 * Drives the option menu's top screen. Create loads its prefab, and Awake binds one button per
 * Button enum entry plus a friend-request badge. Each frame, Update records the first released
 * button. Callers poll isPressed and PressedButton, then call resetButton (or reload, which also
 * refreshes the badge) before the next press can be told apart. The badge shows the number of
 * pending friend requests from the player's friend list.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIOptionTop : aPrefabController
	{
		/// <summary>
		/// Order matters: index i binds to the indexer object named Button plus i+1 in two digits,
		/// so Profile is Button01 and FetchDLC is Button20; Max is the array length, not a button.
		/// </summary>
		public enum Button
		{
			Profile = 0,
			Help,
			Friend,
			Catalog,
			Settings,
			Migration,
			PurchaseLogDlg,
			TermsOfUseDlg,
			PrivacyPolicyDlg,
			SCTLegalNoticeDlg,
			SOFLegalNoticeDlg,
			Copyright,
			Credits,
			Lisence,
			Achieves,
			LeaderBoard,
			Lobi,
			OfficialSite,
			FgGID,
			FetchDLC,
			Max
		};
		
		private cMbUIControlIndexer m_Indexer;
		
		private cMbUIControlButton[] m_Buttons = new cMbUIControlButton[(int)Button.Max];

		/// <summary>
		/// Latched true by Update and cleared only by resetButton, so a press stays visible until
		/// the caller acknowledges it.
		/// </summary>
		private bool m_isPressed;
		private Button m_PressedButton;

		private UISprite m_FriendBadge;
		private UILabel m_FriendCount;

		private FgGID fggid = FgGID.GetInstance();

		public cPrefabControllerHomeUIOptionTop(aSceneController parentScene)
			:base(parentScene)
		{
			
		}

		public bool isPressed
		{
			get { return m_isPressed;}
		}

		public Button PressedButton
		{
			get { return m_PressedButton;}
		}
		
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab   = rm.Load("UI/Home/UIOptionTop", false);
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);
        }

		/// <summary>
		/// プロフィール
		/// </summary>
		public bool PressDebug()
		{
			// Always reports no press.
			return false;
		}

		public void UpdateFriendCount() {
			int num = GameManager.ParamManager.Player.FriendList.RequestedCount;
			// Zero pending requests hides the badge; the count label is left as it was.
			if( num == 0 ) {
				CSTransform.SetSafeActive( m_FriendBadge.gameObject, false );
			} else {
				CSTransform.SetSafeActive( m_FriendBadge.gameObject, true );
				// Counts of one digit use st_badge02 and counts of ten or more use st_badge03;
				// MakePixelPerfect then resizes the sprite to the chosen image.
				m_FriendBadge.spriteName = ( num < 10 ) ? "st_badge02" : "st_badge03";
				m_FriendBadge.MakePixelPerfect();
				m_FriendCount.text = num.ToString();
			}
		}

        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			for(int i=0; i < (int)Button.Max; i++){
				m_Buttons[i] = m_Indexer.getComponent<cMbUIControlButton>(string.Format("Button{0:D2}",(i+1)));
			}
			
			m_FriendBadge = m_Indexer.getComponent<UISprite>("FriendBadge");
			m_FriendCount = m_Indexer.getComponent<UILabel>("FriendCount");


			//fgGID外部リンクへ
			CSTransform.SetSafeActive(m_Buttons[(int)Button.FgGID].transform.parent.gameObject, !(fggid.Status() == FgGIDStatus.Hide));
			
			// 引継ぎボタンは常に有効に.
			CSTransform.SetSafeActive(m_Buttons[(int)Button.Migration].transform.parent.gameObject, true);
			
			GameObject debugObject = m_Indexer.getGameObject("DebugObject");
			
			// デバッグ用ボタンが存在するなら削除.
			if ( debugObject != null ) GameObject.Destroy( debugObject );
            
			ShowInit();
			
			// The badge is filled once here; reload refreshes it later.
			UpdateFriendCount();
        }

	public void reload()
	{
		UpdateFriendCount();
		resetButton();
	}

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
			// 初期化前なら何もしない.
			if( !IsInitialize ) return;
			
			// 画面切り替えポップアップで何もしない.
			if( IsPlaying ) return;

			// Scans in enum order and stops at the first release, so if two buttons release in one
			// frame the lower index wins; entries that failed to bind are skipped.
			for(int i=0; i < (int)Button.Max; i++){
				if( m_Buttons[i] != null && m_Buttons[i].State == eBtnState.Release){
					m_isPressed = true;
					m_PressedButton = (Button)i;
					break;
				}
			}
        }

		public void resetButton()
		{
			m_isPressed = false;
		}
    }
}
