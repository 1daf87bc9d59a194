/*
 * Collects the enemies a quest field can contain and marks their elements on every element display
 * row. SetFieldData first clears all rows. It then passes in each enemy of the random parties,
 * then each enemy of the fixed parties, and finally the wave boss party when the wave enemy count
 * is non-zero. The fixed parties are skipped when the quest is wave-only and the random parties
 * yielded at least one enemy with data. Each row decides from its own mode which markers an enemy
 * lights, so marks build up until the next clear.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	[AddComponentMenu("Samurai/UI/QuestSelectEnemyInfo")]
	public class cMbHomeUIQuestSelectEnemyInfo : aMb
	{
		// Custom Inspector
		[SerializeField] cMbHomeUIQuestSelectEnemyInfoElement[] m_ElementInfo;

		// Fields
		private Samurai.App.Field.cFieldData m_FieldData;

		/// <summary>
		/// Fdealdataから敵の属性情報を抽出し、情報を更新する。
		/// </summary>
		/// <param name="field">故意的に"field"にし[Field]との重複を防ぐ</param>
		public void SetFieldData(Samurai.App.Field.cFieldData field)
		{
			// Clearing happens first, so a null field leaves every marker dimmed.
			clearEnemyInfo();
			m_FieldData = field;

			if (m_FieldData == null)
			{
				return;
			}

			cQuestInfomation questInfo = cGameManager.GetInstance().ParamManager.QuestTable.get(m_FieldData.ID);
			bool waveOnly = (questInfo.getWaveOnly(m_FieldData.Difficulty));//timeoutによる条件がある場合、ランダム敵以外参照しない
			bool appendBoss = ((0 == (int)questInfo.getWaveEnemyCount(m_FieldData.Difficulty)) ? false : true);

			// ランダム敵の登場確率を計算し、代表敵の属性情報を取得する。
			int randomEnemyCount = m_FieldData.RandomEnemyCount;
			bool hasElement = false; // timeoutによるランダム敵のみの場合に、ランダム敵に属性情報があるか
			for (int i = 0; i < randomEnemyCount; ++i) {
				hasElement |= setEnemyParty(m_FieldData.getRandomEnemyParty(i));
			}

			// timeoutによるランダム敵のみの情報を表示する際に、ランダム敵に属性情報があればそれのみを表示し、それ以外は直接敵の属性情報を抽出する。
			bool checkNormalEnemy = !(waveOnly && hasElement);
			if (checkNormalEnemy == true){
				// 直接敵の属性情報を取得する
				int count = m_FieldData.EnemyCount;
				for (int i = 0; i < count; ++i) {
					setEnemyParty(m_FieldData.getEnemyParty(i));
				}
			}

			// WaveCountが0以上なら、BossのIDを取得して追加する
			if (appendBoss == true) {
				int id = questInfo.getWaveBoss(m_FieldData.Difficulty);
				setEnemyParty(m_FieldData.getEnemyPartyByID(id));
			}
		}

		/// <summary>
		/// Returns true when at least one enemy in the party had data and was passed to the rows.
		/// It returns false for a null party, or for a party where every lookup returned null.
		/// </summary>
		private bool setEnemyParty(cEnemyParty party)
		{
			if (party == null) return false;

			bool sw = false;
			int count = party.getEnemies().Length;
			for(int i = 0; i < count; ++i)
			{
				// 情報の参照
				eEnemy id = party.getEnemyID(i);
				cEnemyData enemyData = cGameManager.GetInstance().ParamManager.getEnemyData(id);

				if (enemyData == null) continue;

				// 情報のセット
				setEnemyInfo(enemyData);
				sw = true;
			}

			return sw;
		}

		// 情報のクリア
		private void clearEnemyInfo()
		{
			foreach (cMbHomeUIQuestSelectEnemyInfoElement element in m_ElementInfo)
			{
				if (element == null) continue;

				element.Clear();
			}
		}

		private void setEnemyInfo(cEnemyData enemyData)
		{
			foreach (cMbHomeUIQuestSelectEnemyInfoElement element in m_ElementInfo)
			{
				if (element == null) continue;

				element.SetEnemyOne(enemyData);
			}
			
		}
	}
}
