/*
 * Collects quest-unlock notices from server notice lists, keeping each type and ID pair only once,
 * and turns them into display entries. CheckNotice must run before Update. Each Update rebuilds
 * Infos from every stored notice and skips unknown types and IDs with no master data. Clear
 * empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.Network;

namespace Samurai.App.Common {

/// <summary>
/// 解放されたキャラクエストの一覧(サーバのお知らせから溜め、QuestOpenExec でダイアログに出す).
/// お知らせ: NoticeType = NOTICE_QUEST_OPEN, ValuesA = [種類(1:くノ一, 2:侍), ID]。
/// CheckNotice が溜め、Update が表示用の Infos を作り、Clear で空にする。
/// </summary>
public class cQuestOpenList {

	/// <summary>
	/// クエスト解放のお知らせの NoticeType.
	/// </summary>
	public const uint NOTICE_QUEST_OPEN = 4;

	/// <summary>
	/// 解放されたクエストの種類.
	/// </summary>
	public enum Type {
		None = 0,
		Kunoichi = 1,
		Samurai = 2,
	}

	/// <summary>
	/// 表示1件.
	/// </summary>
	public class cInfo {
		public Type type = Type.None;
		public string text1 = string.Empty;
		public string text2 = string.Empty;
		public eKunoichi kunoichi;
		public cSamurai samurai = null;
	}

	/// <summary>
	/// 溜まったお知らせ(種類, ID).
	/// </summary>
	private List<KeyValuePair<Type, int>> m_Notices = new List<KeyValuePair<Type, int>>();

	private List<cInfo> m_Infos = new List<cInfo>();

	/// <summary>
	/// 表示する内容(Update で作る).
	/// </summary>
	public List<cInfo> Infos {
		get { return m_Infos; }
	}

	/// <summary>
	/// 溜まっていない.
	/// </summary>
	public bool Empty {
		// This checks the stored notices, not Infos, so it can be false while Infos is still
		// empty, for example before Update or when every notice was skipped.
		get { return m_Notices.Count == 0; }
	}

	/// <summary>
	/// お知らせからクエスト解放を拾う.
	/// </summary>
	public void CheckNotice( cNoticeParam[] noticeParams ) {
		foreach( var n in noticeParams ) {
			if( n == null || n.NoticeType != NOTICE_QUEST_OPEN ) {
				continue;
			}
			if( n.ValuesA == null || n.ValuesA.Length < 2 ) {
				continue;
			}
			// The first value is cast without a check, so unknown types are stored here and only
			// dropped in Update.
			var item = new KeyValuePair<Type, int>( (Type)n.ValuesA[0], n.ValuesA[1] );
			// Pairs compare by both type and ID, so the same unlock arriving in several notice
			// batches is stored once.
			if( !m_Notices.Contains( item ) ) {
				m_Notices.Add( item );
			}
		}
	}

	/// <summary>
	/// 溜まったお知らせから表示する内容を作る.
	/// </summary>
	public void Update() {
		cGameParamManager pm = cGameManager.GetInstance().ParamManager;
		// Clearing first makes repeated calls rebuild the list rather than append to it.
		m_Infos.Clear();
		foreach( var n in m_Notices ) {
			cInfo info = new cInfo();
			info.type = n.Key;
			if( n.Key == Type.Kunoichi ) {
				cKunoichiData data = pm.getKunoichiData( (eKunoichi)n.Value );
				// Skipped notices stay in m_Notices, so each later Update checks them again.
				if( data == null ) continue;
				info.kunoichi = (eKunoichi)n.Value;
				info.text1 = data.Name;
				info.text2 = Text.Get( "QuestOpenKunoichi" );
			}else if( n.Key == Type.Samurai ) {
				cSamuraiData data = pm.getSamuraiData( (eSamurai)n.Value );
				if( data == null ) continue;
				// The display samurai gets a serial of MatrialSirialBase plus its ID, so ID 12
				// gives a serial 12 above the base.
				info.samurai = new cSamurai( data, cSamurai.MatrialSirialBase + (uint)data.ID );
				info.text1 = data.Name;
				info.text2 = Text.Get( "QuestOpenSamurai" );
			}else {
				continue;
			}
			m_Infos.Add( info );
		}
	}

	/// <summary>
	/// 空にする.
	/// </summary>
	public void Clear() {
		m_Notices.Clear();
		m_Infos.Clear();
	}
}

}
