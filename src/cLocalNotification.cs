/*
 * Schedules local notifications through an Android Java class and keeps a record of each scheduled
 * one as a JSON string in a cDataCache under LocalNotificationCacheName. Each send adds a record
 * after pruning expired ones, getArray returns the pruned list, and presentLocalNotificationNow
 * cancels every recorded tag on the Java side. Campaign notices are scheduled by sendAll from the
 * management data, once per campaign and kind, guarded by PlayerPrefs flag keys that clearAll
 * removes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using MiniJSON;
namespace Samurai
{
	//バックグラウンド状態でのメッセージを送信する処理を扱うイベントクラス.
	public static class cLocalNotification
	{
		#region constant definition
// キャッシュ保存名
		public const string LocalNotificationCacheName		= "d92c5482e943a6710e1e3e0f67862a29";

		/// <summary>
		/// Tag bases for campaign notices: campaign i uses 100000+i for its advance notice and
		/// 110000+i for its service notice, above the 1 to 10001 range of random tags from send.
		/// </summary>
		const	int CampainAdvanceTagStart		= 100000;
		const	int CampainNorticeTagStart		= 110000;
		#endregion end region

		
		#region properties
		public static bool DebugLocalNotiricationEnabled	= false;
		#region [private static properties]
		/// <summary>
		/// Created on first use in send or presentLocalNotificationNow, then reused.
		/// </summary>
		static AndroidJavaClass		g_LocalNotification			= null;
		static AndroidJavaClass		g_LocalNotificationReceiver	= null;

		/// <summary>
		/// The notification class is the nested Java class reached by appending
		/// "$LocalNotification" to this name.
		/// </summary>
		static readonly string JavaNameSpace			= "jp.co.obnetra.samuraiunityplayeractivity.SamuraiUnityPlayerActivity";
		#endregion end region
		#endregion end region


		public static bool IsEnabled(int id, bool enabled)
		{
			// Index 0 is never enabled, so campaign 0 gets no notices from sendCampaign.
			if(id==0) {
				return false;
			}
			return enabled;
		}
		//格納されているイベントの返し
		public static cLocalNotificationParam[] getArray()
		{
			//最新化する
			update();
				
			// update has already run, so expired records are not returned; no stored list gives an
			// empty array, and any failure gives null.
			try {
				cDataCache localNotificationCache = new cDataCache(LocalNotificationCacheName);
				string[] list	= localNotificationCache.LoadTextList();
				ArrayList array = new ArrayList();
				if(list!=null) {
					foreach(string json in list) {
						cLocalNotificationParam param = new cLocalNotificationParam();
						Dictionary<string, object> hashtable = (Dictionary<string, object>)Json.Deserialize(json);
						param.Deserialize(hashtable);
						array.Add(param);
					}
				}
				cLocalNotificationParam[] retParam = (cLocalNotificationParam[])array.ToArray(typeof(cLocalNotificationParam));
				return retParam;
			}
			catch(Exception exception) {
				Debug.LogException(exception);
				return null;
			}
		}
		//格納されているイベントから時間の過ぎたものを取り除く
		public static void update(cTime now=null)
		{
			try {
				// Without an argument, game server time is the cutoff; records whose time is at or
				// after it are kept.
				if(now==null) {
					now = cGameManager.GetInstance().ParamManager.GameServer.Time;
				}
				cDataCache localNotificationCache = new cDataCache(LocalNotificationCacheName);
				string[] list	= localNotificationCache.LoadTextList();
				ArrayList array = new ArrayList();
				if(list!=null) {
					foreach(string json in list) {
						cLocalNotificationParam param = new cLocalNotificationParam();
						Dictionary<string, object> hashtable = (Dictionary<string, object>)Json.Deserialize(json);
						param.Deserialize(hashtable);
						cTime paramTime = new cTime(param.time);
						if(paramTime.Time.Ticks >= now.Ticks) {
							array.Add(param);
						}
					}
				}
				// If nothing is left, the cache entry is deleted instead of saving an empty list.
				if(array.Count <= 0) {
					localNotificationCache.Delete();
					localNotificationCache = null;
				}
				else {
					List<string> newList = new List<string> ();
					foreach(cLocalNotificationParam param in array) {
						string json = param.Serialize();
						newList.Add(json);
					}
					localNotificationCache.SaveTextList(newList.ToArray());
					localNotificationCache = null;
				}
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
		}
		
		//予約イベントを記憶する
		static void add(cLocalNotificationParam param)
		{
			// Reads all records, appends the new one and rewrites the whole list; nothing checks
			// for an existing record with the same tag.
			try {
				cDataCache localNotificationCache = new cDataCache(LocalNotificationCacheName);
				string[] list	= localNotificationCache.LoadTextList();
				ArrayList array = new ArrayList();
				if(list!=null) {
					foreach(string json in list) {
						cLocalNotificationParam oldParam = new cLocalNotificationParam();
						Dictionary<string, object> hashtable = (Dictionary<string, object>)Json.Deserialize(json);
						oldParam.Deserialize(hashtable);
						array.Add(oldParam);
					}
				}
				array.Add(param);
				List<string> newList = new List<string> ();
				foreach(cLocalNotificationParam i in array) {
					try {
						string json = i.Serialize();
						
						newList.Add(json);
					}
					catch(Exception exception) {
						throw exception;
					}
				}
				
				localNotificationCache.SaveTextList(newList.ToArray());
				localNotificationCache = null;
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
		}

		//予約イベントを送信する
		public static void send(cLocalNotificationParam[] param)
		{
			// Each record is rescheduled with tag 0, so it gets a new random tag; only records
			// still ahead of the device clock are sent, and each send also stores a new record.
			foreach(cLocalNotificationParam i in param) {
				cTime t = new cTime(i.time);
				System.TimeSpan delayTime = t.Time - System.DateTime.Now;
				if(delayTime.Ticks >= 0) {
					send(i.title, i.content, delayTime, 0);
				}
			}
		}

		//予約時間はアプリケーションが表示されていない時に送信する。
		public static void send(string title, string content, System.TimeSpan when, int tag=0)
		{
			// Random tag from 1 to 10001, since Random.value lies in 0..1 inclusive.
			if(tag == 0) {
				tag = (int)(UnityEngine.Random.value*10000)+1;
			}
			cTime t					= cGameManager.GetInstance().ParamManager.GameServer.Time;
			// The stored time is game server time plus the delay, while the Java call gets only
			// the delay in whole seconds; e.g. 90.9 seconds is passed as 90.
			System.DateTime now		= new System.DateTime(t.Ticks);
			System.DateTime date	= now + when;
			
			try {
				if((object) g_LocalNotification == null) {
					g_LocalNotification = new AndroidJavaClass(JavaNameSpace + "$LocalNotification");
				}
				g_LocalNotification.CallStatic("sendNotification", title, content, content, (int) (when.Ticks / System.TimeSpan.TicksPerSecond), tag);
			}
			catch (System.Exception e) {
				Debug.LogException(e);
			}
			
			// Expired records are pruned before the new one is added; the record is added even
			// when the Java call failed.
			update(t);
			
			cLocalNotificationParam localNotificationParam = new cLocalNotificationParam();
			localNotificationParam.title = title;
			localNotificationParam.content = content;
			localNotificationParam.time = date.ToString(cTime.ISO8601FORMAT);
			localNotificationParam.tag = tag;
			add(localNotificationParam);
			
		}
		//送信待ちの通知をすべて解除する
		public static void presentLocalNotificationNow()
		{
			// Calls cancelSendLocalNotification for each recorded tag; the records themselves stay
			// in the cache.
			try {
				if((object) g_LocalNotification == null) {
					g_LocalNotification = new AndroidJavaClass(JavaNameSpace + "$LocalNotification");
				}
				try {
					cDataCache localNotificationCache = new cDataCache(LocalNotificationCacheName);
					string[] list	= localNotificationCache.LoadTextList();
					ArrayList array = new ArrayList();
					if(list!=null) {
						foreach(string json in list) {
							cLocalNotificationParam param = new cLocalNotificationParam();
							Dictionary<string, object> hashtable = (Dictionary<string, object>)Json.Deserialize(json);
							param.Deserialize(hashtable);
							//送信待ちの通知を解除
							g_LocalNotification.CallStatic("cancelSendLocalNotification", param.tag);
						}
					}
					localNotificationCache			= null;
				}
				catch(Exception exception) {
					Debug.LogException(exception);
				}
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
		}
		//全プッシュ通知を設定
		public static void sendAll()
		{
			Debug.LogInfo(eTTY.System, "local Notification sendAll()" );
			cGameManager gameManager				= cGameManager.GetInstance();
			
			// Campaign notices are scheduled only while the Push1 option flag is set.
			if(gameManager.ParamManager.Option.GetFlag(ePlayerOptionFlag.Push1)) {
				Debug.LogInfo(eTTY.System, "local Notification sendCampain()" );
				sendCampaign();
			}
		}
		//登録されている通知をすべてクリアする
		public static void clearAll()
		{
			clearCampaign();
		}
		//キャンペーン情報の登録
		private static void sendCampaign()
		{
			cGameManager gameManager				= cGameManager.GetInstance();
			cGameParamManager gameParam				= gameManager.ParamManager;
			
			cTime t									= cGameManager.GetInstance().ParamManager.GameServer.Time;
			System.DateTime now						= new System.DateTime(t.Ticks);
			
			cManagementData mng						= gameParam.ManagementData;
			for(int i=0;i<mng.CampaignMax;i++)
			{
				
				// Missing campaign data skips that index.
				cCampaignData data = mng.getCampaignData(i);
				if(data==null)	continue;
				{
					//告知は翌日の12時に通知する
					string keyAdvance = tag_advance(i);
					bool enable = IsEnabled(i, data.AdvanceNoticeEnable);
					if(enable) {
						Debug.LogInfo(eTTY.System, "local Notification advance : " + data.HasAdvanceNotice + ":" + data.HasAdvanceNotice + ":" + !PlayerPrefs.HasKey(keyAdvance) );
					}
					// The flag key is set before sending, so each advance notice is scheduled only
					// once until clearCampaign removes it. The target is 12:00 on the day after
					// the server date; e.g. at 21:30 the delay is 14 hours 30 minutes.
					if(enable && !PlayerPrefs.HasKey(keyAdvance) && data.AdvanceNotice != null) {
						PlayerPrefs.SetString(keyAdvance,"true");
						
						
						System.DateTime testType = now + System.TimeSpan.FromDays(1);
						System.DateTime target = new System.DateTime(testType.Year, testType.Month, testType.Day, 12, 0, 0);
						System.TimeSpan delayTime = target - now;
						
						Debug.LogInfo(eTTY.System, "local Notification reserved : " + data.AdvanceNotice + " : " + target.ToString() );
						send(data.AdvanceNotice,data.AdvanceNotice,delayTime, CampainAdvanceTagStart+i);
					}
				}
				
				{
					string keyService = tag_service(i);
					bool enable = IsEnabled(i, data.ServiceNoticeEnable);
					if(enable) {
						Debug.LogInfo(eTTY.System, "local Notification service : " + data.HasServiceNotice + ":" + data.ServiceNoticeEnable + ":" + !PlayerPrefs.HasKey(keyService));
					}
					// Service notices use their own flag key and are scheduled only when StartTime
					// is at or before the server time, targeting StartTime cut to whole seconds.
					if(enable && !PlayerPrefs.HasKey(keyService) && data.AdvanceNotice != null) {
						PlayerPrefs.SetString(keyService,"true");
						
						
						cTime end = data.StartTime;
						if(end.Ticks <= now.Ticks) {
							System.DateTime target = new System.DateTime(end.Year, end.Month, end.Day,end.Hour, end.Minute, end.Second);
							System.TimeSpan delayTime = target - now;
							
							
							Debug.LogInfo(eTTY.System, "local Notification reserved : " + data.ServiceNotice + " : " + target.ToString() );
							
							send(data.ServiceNotice,data.ServiceNotice,delayTime, CampainNorticeTagStart+i);
						}
					}
				}
			}
		}
		
		private static void clearCampaign()
		{
			cGameManager gameManager				= cGameManager.GetInstance();
			cGameParamManager gameParam				= gameManager.ParamManager;
			cManagementData mng						= gameParam.ManagementData;
			// Deletes both flag keys for every campaign index below CampaignMax, so the next
			// sendAll can schedule them again; pending Java notifications are not cancelled here.
			for(int i=0;i<mng.CampaignMax;i++)
			{
				{
					string keyAdvance = tag_advance(i);
					string keyService = tag_service(i);
					PlayerPrefs.DeleteKey(keyAdvance);
					PlayerPrefs.DeleteKey(keyService);
				}
			}
		}
		
		private static string tag_advance(int id)
		{
			// The index is zero-padded to three digits, e.g. 7 gives "eCampaign.No007_advance";
			// tag_service builds the matching "_service" key.
			return string.Format("eCampaign.No{0:000}_advance",id);
		}
		private static string tag_service(int id)
		{
			return string.Format("eCampaign.No{0:000}_service",id);
		}
	}
}// namespace
