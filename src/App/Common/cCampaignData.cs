/*
 * Holds one campaign from master data and answers whether it should show now. load reads start and
 * end times, five parameters, link, type, flags, information ID and banner from a binary reader.
 * The properties then compare those times with the game server's clock, test bits of the flag word
 * and build localized text keys from the ID. LinkName turns the link into a scene name, sending
 * facility links to the home scene until the player's level reaches the facility's open level.
 */
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// キャンペーンデータ
	/// </summary>
	public class cCampaignData
	{
		/// <summary>
		/// Advance notice shows only while the start is less than this many whole days away.
		/// </summary>
		private const int AdvanceNoticeDays		= 3;
		public const int ParamMax				= 5;

		/// <summary>
		/// Bits of m_Flag: bit 0 is advance notice, bit 1 is service notice and bit 2 is open.
		/// </summary>
		public const int AdvanceNoticeFlag		= 1 << 0;
		public const int ServiceNoticeFlag		= 1 << 1;
		public const int OpenFlag				= 1 << 2;

        //ID
        private int m_ID = 0;
		//種類
		private eCampaignType m_Type = eCampaignType.None;
		//開始時刻
		private cTime m_StartTime = null;
		//終了時刻
		private cTime m_EndTime = null;
		//開始年
		private UInt16 m_StartYear = 0;
		//開始月
		private byte m_StartMonth = 0;
		//開始日
		private byte m_StartDay = 0;
		//開始時
		private byte m_StartHour = 0;
		//開始分
		private byte m_StartMinute = 0;
		//終了年
		private UInt16 m_EndYear = 0;
		//終了月
		private byte m_EndMonth = 0;
		//終了日
		private byte m_EndDay = 0;
		//終了時
		private byte m_EndHour = 0;
		//終了分
		private byte m_EndMinute = 0;
		//キャンペーン
		private short[] m_Param = null;
		//リンク
		private eLink m_Link = eLink.None;
		//フラグ
		private int m_Flag = 0;
		//情報ID
		private int m_InfomationID = 0;
		//バナー
		private string m_Banner = null;

        public cCampaignData()
        {
            // Sized to ParamMax entries; load fills all five.
            this.m_Param = new short[ cCampaignData.ParamMax ];
        }

		public string			Name
		{
			get
			{
				// ID 0 means no campaign text and gives null; otherwise the key carries the ID in
				// three digits, so ID 12 gives "HomeCampaignName012".
				return (this.m_ID != 0 ? Samurai.App.Text.Get( string.Format( "HomeCampaignName{0:000}", this.m_ID ) ) : null);
			}
		}

		public string			Text
		{
			get
			{
				return (this.m_ID != 0 ? Samurai.App.Text.Get( string.Format( "HomeCampaignText{0:000}", this.m_ID ) ) : null);
			}
		}

		public int				ID					{ get{ return this.m_ID; } }

		public eCampaignType	Type				{ get{ return this.m_Type; } }

		public cTime			StartTime			{ get{ return this.m_StartTime; } set{ this.m_StartTime = value; } }
		public cTime			EndTime				{ get{ return this.m_EndTime; } set{ this.m_EndTime = value; } }

		/// <summary>
		/// Valid indexes are 0 to ParamMax - 1; any other index throws IndexOutOfRangeException.
		/// </summary>
		public int				getParam( int index ){ return this.m_Param[ index ]; }

		public eLink			Link				{ get{ return this.m_Link; } }
		public string			LinkName
		{
			get
			{
				switch( this.Link )
				{
					// Information and unknown links give an empty string rather than a scene name.
					case eLink.Information:		return string.Empty;
					case eLink.Gift:			return "HomeGiftBox";
					case eLink.Gacha:			return "HomeGacha";
                    case eLink.Shop:			return "HomeMyPageStore";
					case eLink.StoryQuest:		return "HomeQuestSelect?Argument=0";
					case eLink.CharaQuest:		return "HomeQuestSelect?Argument=1";
					case eLink.EventQuest:		return "HomeQuestSelect?Argument=2";
					case eLink.MultiPlay:		return "HomeMultiPlay";
					case eLink.Pharmacy:		return this.getFacilityName( eFacility.Pharmacy, "HomePharmacy" );
					case eLink.Market:			return this.getFacilityName( eFacility.Market, "HomeMarket" );
					case eLink.Store:			return this.getFacilityName( eFacility.Store, "HomeStore" );
					case eLink.Training:		return this.getFacilityName( eFacility.Training, "HomeTraining" );
					case eLink.Spa:				return "HomeSpa";
					case eLink.Smith:			return this.getFacilityName( eFacility.Smith, "HomeSmith" );
					case eLink.Casino:			return this.getFacilityName( eFacility.Casino, "HomeCasino" );
					case eLink.Samurai:			return "HomeUnitGrowthDetail";
					case eLink.InfinityQuest:	return "TowerMain";
					case eLink.PVP:				return "PVPMain";
					default:					return string.Empty;
				}
			}
		}

		public int				InfomationID		{ get{ return this.m_InfomationID; } }


		private string getFacilityName( eFacility id, string jump )
		{
			var paramManager = cGameManager.GetInstance().ParamManager;
			var data = paramManager.getFacility(id);
			// Below the facility's open level the link goes to the home scene instead; for
			// example, open level 10 with player level 8 gives "HomeMain".
			if( paramManager.Player.Level >= data.OpenLevel )
			{
				return jump;
			}
			return "HomeMain";
		}

		public bool				InService
		{
			get
			{
				if (this.IsOpen)
				{
					// These three types count as in service whenever they are open, with no time
					// window check.
					if (
						(this.Type == eCampaignType.No007) ||
						(this.Type == eCampaignType.No015) ||
						(this.Type == eCampaignType.No016)
					)
					{
						return true;
					}

					var now = cGameManager.GetInstance().ParamManager.GameServer.Time;
					//現在時刻に対しての開始・終了比較を行う
					//0だったら同じ時間
					if ( now.compare( this.StartTime ) <= 0 && now.compare( this.EndTime ) > 0 )
					{
						// Inside the window (start inclusive and end exclusive, since compare
						// returns 0 for equal times), type No006 also needs
						// TutorialTable.checkNovice with parameter 1; every other type is in
						// service.
						return (this.m_Type != eCampaignType.No006) ||
							   cGameManager.GetInstance().ParamManager.TutorialTable.checkNovice( now, this.m_Param[ 1 ] );
					}

				}
				return false;
			}
		}

		public System.TimeSpan	RemainingTime
		{
			get
			{
				cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
				System.TimeSpan remainingTime = this.EndTime.diff( now );
				return remainingTime;
			}
		}

		public string Banner
		{
			get { return this.m_Banner; }
		}

		public bool IsOpen
		{
			// Reads and writes only bit 2, leaving the notice bits untouched.
			get{ return (this.m_Flag & cCampaignData.OpenFlag) != 0; }
			set
			{
				if( value == true )
				{
					this.m_Flag |= cCampaignData.OpenFlag;
				}
				else
				{
					this.m_Flag &= ~cCampaignData.OpenFlag;
				}
			}
		}

		public bool HasAdvanceNotice
		{
			get{ return (this.m_Flag & cCampaignData.AdvanceNoticeFlag ) != 0; }
		}
		
		public bool HasServiceNotice
		{
			get{ return (this.m_Flag & cCampaignData.ServiceNoticeFlag ) != 0; }
		}

		public string AdvanceNotice
		{
			get{ return (this.HasAdvanceNotice ? Samurai.App.Text.Get( string.Format( "HomeCampaignNoticeA{0:000}", this.m_ID ) ) : null); }
		}

		public string ServiceNotice
		{
			get{ return (this.HasServiceNotice ? Samurai.App.Text.Get( string.Format( "HomeCampaignNoticeB{0:000}", this.m_ID ) ) : null); }
		}

		public bool AdvanceNoticeEnable
		{
			get
			{
				if( this.HasAdvanceNotice )
				{
					cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
					// Checked only while StartTime.compare(now) is negative. Days is the whole-day
					// part, so 2 days 23 hours gives 2 and shows the notice, while exactly 3 days
					// does not.
					if( this.StartTime.compare( now ) < 0 )
					{
						return this.StartTime.diff( now ).Days < cCampaignData.AdvanceNoticeDays;
					}
				}
				return false;
			}
		}

		public bool ServiceNoticeEnable
		{
			get
			{
				// Needs both the service-notice bit and InService, so the three always-on types
				// show it whenever they are open.
				return this.HasServiceNotice && this.InService;
			}
		}

		/// <summary>
		/// キャンペーンデータの読み込み
		/// </summary>
		public void load( int id, cBinaryReader reader )
		{
			// キャンペーンＩＤ
			this.m_ID = id;

			//開始時間
			int StartYear = reader.getUShort();
			// Each time is read as a year (ushort), then month, day, hour and minute (bytes),
			// start before end, with seconds set to 0.
			int StartMonth = reader.getByte();
			int StartDay = reader.getByte();
			int StartHour = reader.getByte();
			int StartMinute = reader.getByte();
			//終了時間
			int EndYear = reader.getUShort();
			int EndMonth = reader.getByte();
			int EndDay = reader.getByte();
			int EndHour = reader.getByte();
			int EndMinute = reader.getByte();
			this.m_StartTime = new cTime(StartYear,StartMonth,StartDay,StartHour,StartMinute,0);
			this.m_EndTime = new cTime(EndYear,EndMonth,EndDay,EndHour,EndMinute,0);
			for( int idx = 0; idx < cCampaignData.ParamMax; idx++ )
			{
				// Then come five shorts of parameters, link and type as shorts, flags as a ushort,
				// an int information ID and the banner string, in this order.
				this.m_Param[ idx ] = reader.getShort();
			}
			//リンク
			this.m_Link = (eLink)reader.getShort();
			//タイプ
			this.m_Type = (eCampaignType)reader.getShort();
			//フラグ
			this.m_Flag = reader.getUShort();
			this.m_InfomationID = reader.getInt();
			this.m_Banner = reader.getString();
		}
	}
}
