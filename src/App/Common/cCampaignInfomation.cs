/*
 * Mirrors a campaign entry received as cCampaignParam. The constructor and Update copy its fields,
 * building cTime values from the start and end times. The properties check the time window against
 * the game server clock or pull an information ID out of the scene string.
 */
using System;
using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// キャンペーン情報
	/// </summary>
	public class cCampaignInfomation
	{
		private int		m_ID;			//ID
		private cTime	m_Start;		//開始時刻
		private cTime	m_End;			//終了時刻
		private string	m_Scene;		//リンク
		private string	m_Banner;		//バナー
		private int		m_Priority;		//優先度
        
		public cCampaignInfomation( cCampaignParam param )
		{
			this.Update( param );
		}

		public void Update( cCampaignParam param )
		{
			this.m_ID		= param.ID;
			this.m_Start	= new cTime( param.StartTime );
			this.m_End		= new cTime( param.EndTime );
			this.m_Scene	= param.Scene;
			this.m_Banner	= param.Banner;
			this.m_Priority	= param.Priority;
		}

		public int ID
		{
			get { return this.m_ID; }
		}

		public cTime StartTime
		{
			get { return this.m_Start; }
		}
		
		public cTime EndTime
		{
			get { return this.m_End; }
		}

		public string Scene
		{
			// Scenes starting with "Info" give an empty string here; InfomationID reads those
			// scenes instead.
			get { return (this.m_Scene.IndexOf( "Info" ) != 0) ? this.m_Scene : string.Empty; }
		}

		public int Priority
		{
			get { return this.m_Priority; }
		}

		public bool InService
		{
			get
			{
				cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
				if( now.compare( this.StartTime ) <= 0 && now.compare( this.EndTime ) > 0 )
				{
					return true;
				}
				return false;
			}
		}

		public System.TimeSpan RemainingTime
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

		public int InfomationID
		{
			get
			{
				if( this.m_Scene.StartsWith( "Info" ) )
				{
					int index = this.m_Scene.IndexOf( "id=" );
					if( index > 0 )
					{
						index += 3;
						int len = this.m_Scene.Length - index;
						if( len > 0 )
						{
							string id = this.m_Scene.Substring( index, len );
							// Everything after "id=" is parsed. For example, "Info?id=12" finds
							// "id=" at 5, starts at 8, takes 2 characters and returns 12; with no
							// "id=" or nothing after it, the result is -1.
							return int.Parse( id );
						}
					}
				}

				return -1;
			}
		}
	}
}
