/*
 * Holds PvP master data read from a binary stream: rank titles with inclusive point ranges,
 * rewards grouped by title ID, and point-range rewards. Lookups by point or ID fall back to the
 * last title when nothing matches, so they need at least one loaded title. It also carries the
 * current match's source, destination and API info objects. It saves and restores the player's
 * selected PvP deck number as text in a cache entry.
 */
using System;

using System.Collections.Generic;


using Samurai.Security;
using Samurai.Network;
using Samurai.App.Pvp;
using Samurai.App.PVP;

using UnityEngine;

namespace Samurai.App.Common
{
	public class cPvPData
	{
		public struct sRewardData
		{
			public eItemCategory	ItemCategory;
			public uint			ItemID;
			public uint			ItemCount;
		}

		public struct sPointRewardData
		{
			public uint	StartPoint;
			public uint	EndPoint;

			public sRewardData	RewardData;
		}

		public struct sTitleData
 		{
			public string	Title;
			public int		ID;
			public int		Rank;
			public uint	StartPoint;
			public uint	EndPoint;
		}

		private List<sTitleData> m_Data;
		
		private Dictionary<int, List<sRewardData>>	m_TitleRewardData;
		private List<sPointRewardData>				m_PointRewardData;

		public static int BP_RECOVERY_SECOND = 3600;

		private cPvpSrcInfo m_SrcInfo = new cPvpSrcInfo();
		private cPvpDstInfo m_DstInfo = new cPvpDstInfo();
		
		public cPvPData()
		{
			this.m_Data = new List<sTitleData>();
			this.m_TitleRewardData = new Dictionary<int, List<sRewardData>>();
			this.m_PointRewardData = new List<sPointRewardData>();
		}

		public List<sTitleData> TitleInfos { get { return this.m_Data; } }

		public cPvpSrcInfo SrcInfo
		{
			get
			{
				return this.m_SrcInfo;
			}
			set
			{
				this.m_SrcInfo = value;
			}
		}

		public cPvpDstInfo DstInfo
		{
			get
			{
				return this.m_DstInfo;
			}
			set
			{
				this.m_DstInfo = value;
			}
		}

		public cPvPGenericInfo ApiInfo { get; set; }

		/// <summary>
		/// Reads three sections in fixed order, each a uint count followed by records: titles,
		/// title rewards, then point rewards. Field widths must match the writer exactly, since one
		/// misread shifts every later value. Finishes by restoring the saved deck number.
		/// </summary>
		public void load( cBinaryReader reader )
		{
			uint count = reader.getUInt();
			for( int i = 0; (long)i < (long)((ulong)count); i++ ) {
				sTitleData data;
				data.Title = reader.getString();
				data.ID = (int)reader.getUShort();
				data.Rank = (int)reader.getUShort();
				data.StartPoint = reader.getUInt();
				data.EndPoint = reader.getUInt();

				this.m_Data.Add( data );
			}

			count = reader.getUInt();
			for( int i = 0; (long)i < (long)((ulong)count); i++ ) {
				sRewardData data;

				int TitleID = (int)reader.getUShort();

				data.ItemCategory = (eItemCategory)reader.getUShort();
				data.ItemID = (uint)reader.getUShort();
				data.ItemCount = reader.getUInt();

				// Several rewards may share a title ID, so they are collected in one list per ID.
				if( ! this.m_TitleRewardData.ContainsKey( TitleID ) ) {
					this.m_TitleRewardData[TitleID] = new List<sRewardData>();
				}

				this.m_TitleRewardData[TitleID].Add( data );
			}

			count = reader.getUInt();
			for( int i = 0; (long)i < (long)((ulong)count); i++ ) {
				sPointRewardData data;
				// Point reward ranges are stored as ushorts, unlike the uint title ranges.
				data.StartPoint = (uint)reader.getUShort();
				data.EndPoint = (uint)reader.getUShort();

				sRewardData rwd = new sRewardData();

				data.RewardData = rwd;
				data.RewardData.ItemCategory = (eItemCategory)reader.getUShort();
				data.RewardData.ItemID = (uint)reader.getUShort();
				data.RewardData.ItemCount = reader.getUInt();

				this.m_PointRewardData.Add( data );
			}

			LoadPvPDeckNo();
		}

		/// <summary>
		/// Returns the first title whose range contains the point, with both ends inclusive. For
		/// example, with ranges 0–99 and 100–199, a point of 250 falls back to the last title.
		/// </summary>
		public string GetTitle( uint point )
		{
			foreach( var d in this.m_Data ) {
				if( d.StartPoint <= point && point <= d.EndPoint ) {
					return d.Title;
				}
			}
			return this.m_Data[this.m_Data.Count - 1].Title;
		}

		public string GetTitle( int id )
		{
			foreach( var d in this.m_Data ) {
				if( d.ID == id )
					return d.Title;
			}
			return this.m_Data[this.m_Data.Count - 1].Title;
		}

		public sTitleData GetTitleDataPoint( uint point )
		{
			foreach( var d in this.m_Data ) {
				if( d.StartPoint <= point && point <= d.EndPoint ) {
					return d;
				}
			}
			return this.m_Data[this.m_Data.Count - 1];
		}

		public sTitleData GetTitleDataId( int id )
		{
			foreach( var d in this.m_Data ) {
				if( d.ID == id )
					return d;
			}
			return this.m_Data[this.m_Data.Count - 1];
		}

		public List<sRewardData> GetTitleRewardInfos( int id )
		{
			if( ! this.m_TitleRewardData.ContainsKey( id ) ) {
				return null;
			}

			return this.m_TitleRewardData[id];
		}

		/// <summary>
		/// The -1 sentinel cannot clash with a real ID, since IDs are read as ushort. Returns null
		/// when the matched title has no rewards.
		/// </summary>
		public List<sRewardData> GetTitleRewardInfosPoint( int point )
		{
			int id = -1;
			foreach( var d in this.m_Data ) {
				if( d.StartPoint <= point && point <= d.EndPoint ) {
					id = d.ID;
					break;
				}
			}
			if( id == -1 ) {
				id = this.m_Data[this.m_Data.Count - 1].ID;
			}

			if( !this.m_TitleRewardData.ContainsKey( id ) ) {
				return null;
			}

			return this.m_TitleRewardData[id];
		}

		/// <summary>
		/// Unlike the title lookups, the end point is exclusive here and every matching range
		/// contributes, so the result may hold several rewards or be empty.
		/// </summary>
		public List<sRewardData> GetRewardInfos( int point )
		{
			List<sRewardData>	output = new List<sRewardData>();

			foreach( var d in this.m_PointRewardData ) {
				if( d.StartPoint <= point && point < d.EndPoint ) {
					output.Add( d.RewardData );
				}
			}

			return output;
		}

		const string PVP_DECK_NO_KEY = "PVP_DECK_NO";
		public void SavePvPDeckNo()
		{

			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			int value = param.Player.PvPCurrentDeckNo;

			// A failed write logs the exception and deletes the entry.
			var saveCache = new cDataCache(PVP_DECK_NO_KEY);
			try
			{
				saveCache.SaveText(value.ToString());
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				saveCache.Delete();
			}
		}

		/// <summary>
		/// A missing or unparsable value leaves 0, and out-of-range numbers are reset to 0; e.g.
		/// with DeckMax 5, a saved 7 becomes deck 0. On any exception the entry is deleted, so the
		/// next load does not read it again.
		/// </summary>
		public void LoadPvPDeckNo()
		{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			var value = 0;
			var loadCache = new cDataCache(PVP_DECK_NO_KEY);
			try
			{
				int.TryParse(loadCache.LoadText(), out value);
				if( value < 0 || value >= param.DeckMax ) {
					value = 0;
				}

				param.Player.setPvPCurrentDeck( value );
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				loadCache.Delete();
			}
		}
	}
}
