/*
 * Keeps the player's friend relations as three ID lists plus two counters, and runs friend
 * coroutines through the game server. setCount and setRequestedCount can set the counters
 * independently of the lists. The update methods replace a list wholesale and resync its counter.
 * request, accept and remove adjust the local state after an action. The server coroutines here
 * only forward the call and record nothing themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.Network;
using Samurai.App.Home;

namespace Samurai.App.Common {

/// <summary>
/// プレイヤのフレンド関係: フレンド、自分が申請中、自分への申請 の ID と、フレンド数・被申請数.
/// サーバとのやりとり(SearchFriend / RequestFriend / AcceptFriend / RemoveFriend)は cGameServer を通し、
/// その結果を Result / RequestFriendResult / GetSearchFriendResult に残す。
/// </summary>
public class cFriendList {

	private List<uint> m_List = new List<uint>();
	private List<uint> m_RequestList = new List<uint>();
	private List<uint> m_RequestedList = new List<uint>();

	/// <summary>
	/// Kept apart from m_List.Count because setCount may report a total without supplying the IDs.
	/// </summary>
	private int m_Count = 0;
	private int m_RequestedCount = 0;

	private bool m_Result = false;
	private eRequestFriendError m_RequestFriendResult = eRequestFriendError.OK;
	private eSearchFriendError m_SearchFriendResult = eSearchFriendError.OK;

	/// <summary>
	/// フレンド数.
	/// </summary>
	public int Count {
		get { return m_Count; }
	}

	/// <summary>
	/// 自分への申請の数.
	/// </summary>
	public int RequestedCount {
		get { return m_RequestedCount; }
	}

	/// <summary>
	/// 最後のサーバとのやりとりが成功したか.
	/// </summary>
	public bool Result {
		get { return m_Result; }
		set { m_Result = value; }
	}

	/// <summary>
	/// 最後の申請・承認の結果.
	/// </summary>
	public eRequestFriendError RequestFriendResult {
		get { return m_RequestFriendResult; }
		set { m_RequestFriendResult = value; }
	}

	/// <summary>
	/// 最後の検索の結果.
	/// </summary>
	public eSearchFriendError GetSearchFriendResult {
		get { return m_SearchFriendResult; }
	}

	public void setCount( int count ) {
		m_Count = count;
	}

	public void setRequestedCount( int count ) {
		m_RequestedCount = count;
	}

	public void updateList( cFriendParam[] friends ) {
		m_List = ToIDs( friends );
		// The counter follows the new list, overriding any value set earlier by setCount.
		m_Count = m_List.Count;
	}

	public void updateRequestList( cFriendParam[] friends ) {
		// Requests sent have no counter; only the list is kept.
		m_RequestList = ToIDs( friends );
	}

	public void updateRequestedList( cFriendParam[] friends ) {
		m_RequestedList = ToIDs( friends );
		m_RequestedCount = m_RequestedList.Count;
	}

	/// <summary>
	/// 申請した.
	/// </summary>
	public void request( uint id ) {
		// Duplicate requests are ignored, so the list holds each ID once.
		if( !m_RequestList.Contains( id ) ) {
			m_RequestList.Add( id );
		}
	}

	/// <summary>
	/// 申請を承認した(accept)・断った.
	/// </summary>
	public void accept( uint id, bool accept ) {
		// The counter drops by one when the ID was in the list or the counter is still positive,
		// and it never goes below zero. For example, a count of 3 and an unknown ID gives 2.
		if( m_RequestedList.Remove( id ) || m_RequestedCount > 0 ) {
			m_RequestedCount = System.Math.Max( 0, m_RequestedCount - 1 );
		}
		// Only an accepted request adds a friend, and only once.
		if( accept && !m_List.Contains( id ) ) {
			m_List.Add( id );
			m_Count++;
		}
	}

	/// <summary>
	/// フレンドから外した.
	/// </summary>
	public void remove( uint id ) {
		if( m_List.Remove( id ) || m_Count > 0 ) {
			m_Count = System.Math.Max( 0, m_Count - 1 );
		}
	}

	/// <summary>
	/// その人に申請できるか(自分、フレンド、申請中、被申請中でない).
	/// </summary>
	public bool checkRequestable( uint id ) {
		cGameManager gm = cGameManager.GetInstance();
		// Each link is null-checked so the method works before the player data is set; in that
		// case the own-ID test is skipped.
		if( gm != null && gm.ParamManager != null && gm.ParamManager.Player != null && gm.ParamManager.Player.ID == id ) {
			return false;
		}
		return !m_List.Contains( id ) && !m_RequestList.Contains( id ) && !m_RequestedList.Contains( id );
	}

	/// <summary>
	/// ID でプレイヤを探す. 見つかれば list に入り GetSearchFriendResult が OK.
	/// </summary>
	public IEnumerator SearchFriend( uint id, List<cFriend> list ) {
		list.Clear();
		cGameParamManager pm = cGameManager.GetInstance().ParamManager;
		// Unlike checkRequestable, this does not check the list of requests received, so such an
		// ID still goes to the server.
		if( pm.Player.ID == id ) {
			m_SearchFriendResult = eSearchFriendError.MyID;
			yield break;
		}
		if( m_List.Contains( id ) ) {
			m_SearchFriendResult = eSearchFriendError.AlreadyFriend;
			yield break;
		}
		if( m_RequestList.Contains( id ) ) {
			m_SearchFriendResult = eSearchFriendError.AlreadyRequest;
			yield break;
		}
		// getFriend fills the caller's list, and an empty list afterwards is reported as NotFound.
		yield return cGameManager.StartCoroutine( pm.GameServer.getFriend( id, list ) );
		m_SearchFriendResult = ( list.Count > 0 ) ? eSearchFriendError.OK : eSearchFriendError.NotFound;
	}

	/// <summary>
	/// フレンド申請.
	/// </summary>
	public IEnumerator RequestFriend( cFriend friend ) {
		yield return cGameManager.StartCoroutine( cGameManager.GetInstance().ParamManager.GameServer.requestFriend( friend ) );
	}

	/// <summary>
	/// 申請の承認・拒否.
	/// </summary>
	public IEnumerator AcceptFriend( cFriend friend, bool accept ) {
		yield return cGameManager.StartCoroutine( cGameManager.GetInstance().ParamManager.GameServer.acceptFriend( friend, accept ) );
	}

	/// <summary>
	/// フレンド解除.
	/// </summary>
	public IEnumerator RemoveFriend( cFriend friend ) {
		yield return cGameManager.StartCoroutine( cGameManager.GetInstance().ParamManager.GameServer.removeFriend( friend ) );
	}

	private static List<uint> ToIDs( cFriendParam[] friends ) {
		List<uint> list = new List<uint>();
		// A null array gives an empty list and null entries are skipped; order and duplicates are
		// kept.
		if( friends != null ) {
			foreach( cFriendParam f in friends ) {
				if( f != null ) {
					list.Add( f.ID );
				}
			}
		}
		return list;
	}
}

}
