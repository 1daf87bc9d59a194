/*
 * Holds the output of a PvP battle calculation: the victory flag, a list of log strings and a list
 * of cPvpActionQueue entries. AddQueue also writes a log line for each action. The action list is
 * first in, first out, since Dequeue removes entry 0.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Battle;

namespace Samurai.App.Pvp {
	public class cPvpDstInfo
	{
		private bool		m_Victory;
		private ArrayList	m_Log      = new ArrayList();
		private ArrayList	m_QueueList = new ArrayList();

		public bool Victory {
			get { return this.m_Victory; }
			set { this.m_Victory = value; }
		}
		
		public ArrayList Log {
			get { return m_Log; }
		}
		
		public ArrayList QueueList {
			get { return m_QueueList; }
		}

		public void Clear() {
			ClearLog();
			ClearQueue();
		}

		public void AddLog(string log) {
			// The list is recreated if it has become null, so adding never fails on a missing
			// list.
			if (m_Log == null) { m_Log = new ArrayList(); }
			
			Log.Add(log);
			Debug.Log(eTTY.Battle, log);
		}

		public string GetLog(int index) {
			if (m_Log == null) { return null; }
			if (m_Log.Count == 0) { return null; }
			// An index at or past the count returns null instead of throwing.
			if (m_Log.Count <= index) { return null; }
			
			return (string)m_Log[index];
		}
		
		public void ClearLog() {
			Log.Clear();
		}
		
		public void AddQueue(cPvpActionQueue queue) {
			if (m_QueueList == null) { m_QueueList = new ArrayList(); }
			
			m_QueueList.Add(queue);

			// The count is read after adding, so the third queued action is logged as
			// "PVP:AddQueue:3:" followed by the action text.
			string s = string.Format("PVP:AddQueue:{0}:{1}", m_QueueList.Count, queue.ToString());
			AddLog(s);
		}

		public cPvpActionQueue GetQueue(int index) {
			if (m_QueueList == null) { return null; }
			if (m_QueueList.Count == 0) { return null; }
			if (m_QueueList.Count <= index) { return null; }
			
			cPvpActionQueue queue = (cPvpActionQueue)m_QueueList[index];
			if (queue == null) { return null; }
			return queue;
		}
		
		public cPvpActionQueue Dequeue() {
			if (m_QueueList == null) { return null; }
			// An empty list returns null; otherwise the head entry is read and then removed.
			if (m_QueueList.Count == 0) { return null; }
			
			cPvpActionQueue queue = GetQueue(0);
			m_QueueList.RemoveAt(0);
			return queue;
		}
		
		public void ClearQueue() {
			m_QueueList.Clear();
		}
	}
}
