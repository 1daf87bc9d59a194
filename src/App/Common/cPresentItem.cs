	/*
	 * Wraps one server present as an item with its time, comment, GUID and two flags: Reserve
	 * marks it as chosen for receiving and Got marks it as already received. reserve checks this
	 * single item against the player's current totals, while cPresentBox.reserveAll does the same
	 * checks with running headroom for many items at once.
	 */
	namespace Samurai.App.Common
{

	[System.Serializable]
	// プレゼント
	public class cPresentItem : cItem
	{
		private cTime		m_Time;

		private string		m_Comment;

		private string		m_GUID;

		private bool		m_Reserve;

		private bool		m_Got;

		/// <summary>
		/// Got starts from the server's Received value; Reserve starts false.
		/// </summary>
		public cPresentItem( Samurai.Network.cPresentParam param ) : base( (eItemCategory)param.Item.Category, param.Item.ID, (int)param.Item.Count ) {
			
			this.m_Time		= new cTime( param.Time );

			this.m_Comment	= param.Comment;

			this.m_GUID		= param.Rid;

			this.m_Got		= param.Received;
		}

		// 取得日時
		public cTime Time {
			get {
				return( this.m_Time );
			}
		}

		// コメント
		public string Comment {
			get {
				return( this.m_Comment );
			}
		}

		// GUID
		public string GUID {
			get {
				return( this.m_GUID );
			}
		}

		public cItem convert()
		{
			return new cItem(this.Category, this.ID, this.Count);
		}
			
		// 予約
		public bool Reserve {
			get {
				return( this.m_Reserve );
			}
			set {
				this.m_Reserve = value;
			}
		}

		// 受け取り済みかの真偽値取得
		public bool Got {
			get {
				return( this.m_Got );
			}
			// Setting Got also sets Reserve to its opposite, so a received entry is never left
			// reserved and setting Got false marks the entry reserved.
			set {
				this.m_Got		= value;
				this.m_Reserve	= !value;
			}
		}

		/// <summary>
		/// Returns false for a received entry without touching Reserve. A capped resource passes
		/// when current plus Count stays within the cap, e.g. money 900 of max 1000 accepts 100 but
		/// not 101. Nothing is deducted, so several items checked this way may each pass on their
		/// own.
		/// </summary>
		public bool reserve()
		{
			if( this.Got ) {
				return( false );
			}

			cPlayer player = cGameManager.GetInstance().ParamManager.Player;

			switch( this.Category ) {
			case eItemCategory.Samurai:
				this.m_Reserve = this.IsMaterialSamurai || ( (int)player.FreeSamuraiSlotCount > 0 );
				break;

			case eItemCategory.Weapon:
				this.m_Reserve = ( (int)player.FreeWeaponSlotCount > 0 );
				break;
	
			case eItemCategory.Money:
				this.m_Reserve = ( (int)player.Money + this.Count <= cPlayer.MoneyMax );
				break;
		
			case eItemCategory.Point:
				this.m_Reserve = ( (int)player.GachaPoint + this.Count <= cPlayer.GachaPointMax );
				break;

			case eItemCategory.MultiContinue:
				this.m_Reserve = ( (int)player.MultiPlayContinueItem + this.Count <= cPlayer.MultiPlayContinueItemMax );
				break;

			case eItemCategory.Gem:
				this.m_Reserve = ( (int)player.FreeGem + this.Count <= cPlayer.GemMax );
				break;

			case eItemCategory.PlayerExp:
				this.m_Reserve = true;
				break;
			case eItemCategory.Medal:
				this.m_Reserve = ( (int)player.Medal + this.Count <= cPlayer.MedalMax );
				break;

			case eItemCategory.Mark:
			case eItemCategory.Kunoichi:
				this.m_Reserve = false;
				break;

			case eItemCategory.PlayerLife:
				this.m_Reserve = ( (int)player.Ap + this.Count <= cGameManager.GetInstance().ParamManager.ApLimit );
				break;

			case eItemCategory.Event:
				this.m_Reserve = player.EventItemList.checkAddition( this.Category, this.ID, this.Count );
				break;

			default:
				this.m_Reserve = player.ItemList.checkAddition( this.Category, this.ID, this.Count );
				break;
			}

			return( this.m_Reserve );
		}

		/// <summary>
		/// True when the item has samurai data whose FeedType is not NONE; such samurai need no
		/// free slot when reserved.
		/// </summary>
		public bool IsMaterialSamurai {
			get {
				cSamuraiData data = this.SamuraiData;
				if( data != null && data.FeedType != eFeedType.NONE ) {
					return( true );
				}
				return( false );
			}

		}

	}
}
