/*
 * Fills the title area of a skill panel from either a samurai command or a kunoichi command. Awake
 * caches the name, flavor, range and element widgets. The two setCommandInformation overloads
 * apply the same steps to their own data type, and Update only holds the base guards.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 侍スキル・きのいちスキルのタイトル表示部分
	/// </summary>
	public class cPrefabControllerBattleUICommandInfo : aPrefabController
	{

		public cPrefabControllerBattleUICommandInfo(aSceneController parentScene) : base(parentScene) { }
		cMbUIControlIndexer m_Indexer = null;

		//スキル名
		UILabel m_LabelCommandName = null;
		//フレーバー
		UILabel m_LabelCommandFlavor = null;
		//スキル属性
		UISprite m_SpriteCommandElement = null;
		//スキル範囲
		UILabel m_LabelCommandRange = null;

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_LabelCommandName = m_Indexer.getComponent<UILabel>("CommandName");
			m_LabelCommandFlavor = m_Indexer.getComponent<UILabel>("CommandFlavor");
			m_SpriteCommandElement = m_Indexer.getComponent<UISprite>("CommandElement");
			m_LabelCommandRange = m_Indexer.getComponent<UILabel>("CommandRange");

			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}

			if (this.IsPlaying)
			{
				return;
			}
		}
		/// <summary>
		/// 情報を反映
		/// </summary>
		/// <param name="data"></param>
		public void setCommandInformation(cCommandActionData data)
		{
			//侍スキル
			m_LabelCommandName.text = data.Name;
			m_LabelCommandFlavor.text = data.Flavor;
			// When both name and flavor come out empty, the range and element are hidden, leaving
			// only the blank labels; otherwise both are activated again, since an earlier call may
			// have hidden them.
			if (m_LabelCommandName.text == string.Empty && m_LabelCommandFlavor.text == string.Empty)
			{
				CSTransform.SetSafeActive(m_LabelCommandRange.gameObject, false);
				CSTransform.SetSafeActive(m_SpriteCommandElement.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_LabelCommandRange.gameObject, true);
				// The range text key is "BattleMainAttackRange" with the Range value's text
				// appended, and the element sprite name comes from
				// cBattleUIUtility.GetChakraAnimation2.
				m_LabelCommandRange.text = Text.Get("BattleMainAttackRange" + data.Range);
				CSTransform.SetSafeActive(m_SpriteCommandElement.gameObject, true);
				m_SpriteCommandElement.spriteName = cBattleUIUtility.GetChakraAnimation2(data.Element);
			}

		}
		/// <summary>
		/// 情報を反映
		/// </summary>
		/// <param name="data"></param>
		public void setCommandInformation(cKunoichiCommandData data)
		{
			//きのいちスキル
			m_LabelCommandName.text = data.Name;
			m_LabelCommandFlavor.text = data.Flavor;
			// Same rule as the samurai overload: an empty name and flavor hide the range and
			// element.
			if (m_LabelCommandName.text == string.Empty && m_LabelCommandFlavor.text == string.Empty)
			{
				CSTransform.SetSafeActive(m_LabelCommandRange.gameObject, false);
				CSTransform.SetSafeActive(m_SpriteCommandElement.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_LabelCommandRange.gameObject, true);
				m_LabelCommandRange.text = Text.Get("BattleMainAttackRange" + data.Range);
				CSTransform.SetSafeActive(m_SpriteCommandElement.gameObject, true);
				m_SpriteCommandElement.spriteName = cBattleUIUtility.GetChakraAnimation2(data.Element);
			}

		}

	}
}
