using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 協力プレイの戦闘の窓口. 戦闘 (BattleMain) と, 他のプレイヤーから届いた命令を入れる
	/// cBattleRemote をつなぐ. 届いた命令は BattleRemote.CommandQueue に入り, 戦闘が順に実行する.
	/// チャットは戦闘画面のチャット (cChatManager) を使う.
	/// </summary>
	public class cMbMultiBattleController : aMb
	{
		private cBattleRemote m_BattleRemote;
		private cSceneControllerBattleMain m_BattleMain;
		private cChatManager m_ChatManager;

		public cBattleRemote BattleRemote
		{
			get { return m_BattleRemote; }
			set { m_BattleRemote = value; }
		}

		public cSceneControllerBattleMain BattleMain
		{
			get { return m_BattleMain; }
			set { m_BattleMain = value; }
		}

		/// <summary>
		/// 戦闘のチャット.
		/// </summary>
		public void GenerateChat( cChatManager chatManager )
		{
			m_ChatManager = chatManager;
		}

		public cChatManager ChatManager { get { return m_ChatManager; } }
	}
}
