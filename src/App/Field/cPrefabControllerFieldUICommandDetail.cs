/*
 * Popup that describes one command or skill of a cSamurai. create builds two icon buttons, a skill
 * icon and a command icon, and instantiates the UICommandDetail prefab into this controller. It
 * then hangs both icons under SkillParent. set fills in command details: name, flavor, element,
 * cost worded as CP or HP, usage count, level and experience gauge. setSkill fills in skill
 * details and hides the cost row. setMulti uses the separate multi arrow and places the popup from
 * a given icon position. Each setter hides the other icon and shows its own. Update exposes the
 * cancel button as Cancel.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドUI:コマンド情報のポップアップ.
	/// </summary>
	public class cPrefabControllerFieldUICommandDetail : aPrefabController
	{
		/// <summary>
		/// Arrows are named Arrow1 to Arrow7, so arrow_index 0 to 6 picks one; any other value
		/// hides them all.
		/// </summary>
		private const int ArrowMax = 7;

		private UnityEngine.GameObject[] m_Arrow = null;
		private UnityEngine.GameObject m_Arrow_Multi = null;
		private UILabel m_Name = null;
		private UILabel m_Text = null;
		private UISprite m_Element = null;
		private UnityEngine.GameObject m_Offset = null;
		private cMbUIControlButton m_CancelButton = null;
		private bool m_Cancel = false;
		/// <summary>
		/// Constants that set the name label's vertical position for commands and for skills.
		/// </summary>
		private const int ICON_DEPTH = 300;
		private const float COMMAND_NAME_POS = 63.0f;
		private const float SKILL_NAME_POS = 46.0f;
		private cPrefabControllerCommonUICommandSkillButton m_SkillIcon = null;
		private cPrefabControllerCommonUICommandSkillButton m_CommandIcon = null;

		private UnityEngine.GameObject m_SkillParent = null;

		/// <summary>コストルート.</summary>
		private UnityEngine.GameObject m_CostRoot = null;
		/// <summary>コストタイトル.</summary>
		private UILabel m_CostTitle = null;
		/// <summary>コスト.</summary>
		private UILabel m_Cost = null;
		/// <summary>使用回数制限ルート.</summary>
		private UnityEngine.GameObject m_LimitRoot = null;
		/// <summary>使用回数制限.</summary>
		private UILabel m_Limit = null;
		/// <summary>レベルルート.</summary>
		private UnityEngine.GameObject m_LevelRoot = null;
		/// <summary>レベルゲージ.</summary>
		private cMbUIParallelogramSprite m_LevelGauge = null;
		/// <summary>レベルMAX.</summary>
		private UILabel m_LevelMax = null;
		/// <summary>レベル.</summary>
		private UILabel m_Level = null;


		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerFieldUICommandDetail(aSceneController parentScene)
		: base(parentScene)
		{
			// The array is allocated here so that Awake can fill its slots by name.
			m_Arrow = new UnityEngine.GameObject[ArrowMax];
		}

		/// <summary>キャンセルしたかどうか.</summary>
		public bool Cancel { get { return m_Cancel; } }

		/// <summary>
		/// コマンド情報画面生成.
		/// </summary>
		public IEnumerator create(eLayer layer)
		{
			// スキルアイコン生成.
			m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton(ParentScene);
			// The skill icon is created with false and the command icon with true; both exist
			// before this prefab is instantiated.
			yield return cGameManager.StartCoroutine(m_SkillIcon.Create(false, layer));

			// コマンドアイコン.
			m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton(ParentScene);
			yield return cGameManager.StartCoroutine(m_CommandIcon.Create(true, layer));


			// 自身の生成.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Field/UICommandDetail", false);
			while (ab.IsLoading)
			{
				yield return null;
			}

			rm.InstantiatePrefabUI(ab.Object, this, layer, "");
			ab.Unload(false);

			// SetSkillIconPos parents the icons under m_SkillParent, which is assigned in Awake,
			// so it runs only after instantiation.
			SetSkillIconPos(m_SkillIcon);
			SetSkillIconPos(m_CommandIcon);

			yield break;
		}

		/// <summary>アイコンのセット.</summary>
		private void SetSkillIconPos(cPrefabControllerCommonUICommandSkillButton icon)
		{
			// フィールド管理に生成したプレハブを追加.
			icon.setRootObject(m_SkillParent);

			// プレハブの位置調整.
			icon.Object.transform.localPosition = UnityEngine.Vector3.zero;

			// Registers the icon as a child prefab controller of this popup.
			AddChildPrefabController(icon);
		}

		/// @name cPrefabController
		/// @{
		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			for (int i = 0; i < ArrowMax; i++)
			{
				// Index i maps to the object named i + 1; for example, i = 0 looks up Arrow1.
				m_Arrow[i] = indexer.getGameObject("Arrow" + (i + 1));
			}
			m_Offset = indexer.getGameObject("Offset");

			m_Level = indexer.getGameObject("Level").GetComponent<UILabel>();
			m_Name = indexer.getGameObject("Name").GetComponent<UILabel>();
			m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
			m_Element = indexer.getGameObject("Element").GetComponent<UISprite>();
			m_Arrow_Multi = indexer.getGameObject("Arrow_Multi");

			m_CancelButton = indexer.getComponent<cMbUIControlButton>("Cancel");

			m_SkillParent = indexer.getGameObject("SkillParent");

			m_CostRoot = indexer.getGameObject("CostRoot");
			m_CostTitle = indexer.getComponent<UILabel>("CostTitle");
			m_Cost = indexer.getComponent<UILabel>("Cost");

			m_LimitRoot = indexer.getGameObject("LimitRoot");
			m_Limit = indexer.getComponent<UILabel>("Limit");

			m_LevelRoot = indexer.getGameObject("LevelRoot");
			m_LevelGauge = indexer.getComponent<cMbUIParallelogramSprite>("LevelGauge");
			m_LevelMax = indexer.getComponent<UILabel>("LevelMax");
			m_Level = indexer.getComponent<UILabel>("Level");

			ShowInit();
		}

		/// <summary>コマンドの設定.</summary>
		public void set(cSamurai samurai, int index, UnityEngine.Vector2 offset, int arrow_index = 0)
		{
			m_SkillIcon.Hide(0.0f);
			// Shows the cost root; ActiveCommandInfos hides the limit and level roots in either
			// mode, whatever their texts.
			ActiveCommandInfos(true);

			// 矢印を表示するかどうか決める.
			for (int i = 0; i < ArrowMax; i++)
			{
				CSTransform.SetSafeActive(m_Arrow[i], arrow_index == i);
			}
			CSTransform.SetSafeActive(m_Arrow_Multi, false);

			// コマンド情報が存在するか見る.
			eCommandAction command = samurai.getCommandAction(index);
			cSamuraiCommand s_command = samurai.getCommand(index);
			// With no command at this index the method returns after the arrows are updated,
			// leaving the previous name and text in place.
			if (command == eCommandAction.None || s_command == null)
			{
				return;
			}

			cCommandActionData data = GameManager.ParamManager.getCommandActionData(command);

			// 各UIを表示させる.
			m_Name.text = data.Name;
			m_Text.text = data.Flavor;
			CSTransform.SetSafeActive(m_Element.gameObject, true);
			m_Element.spriteName = Utility.getElementIconName(data.Element);
			// コストラベルの変更.
			bool DispFlagHP = data.FlagHP;

			// FlagHP switches both the title and the value wording from CP to HP; the number shown
			// is data.MP in either case.
			m_CostTitle.text = DispFlagHP == false ? Text.Get("CommandPopUpCostTitle_CP") : Text.Get("CommandPopUpCostTitle_HP");
			string CostType = DispFlagHP == false ? Text.Get("CommandPopUpCost_CP") : Text.Get("CommandPopUpCost_HP");
			m_Cost.text = string.Format(CostType, data.MP);

			m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), data.UsageCount);

			m_Level.text = string.Format(Text.Get("CommandPopUpCommandLv"), s_command.Level);
			// The maximum level uses the same format as the current level, filled with
			// cSamuraiCommand.LevelMax.
			m_LevelMax.text = string.Format(Text.Get("CommandPopUpCommandLv"), cSamuraiCommand.LevelMax);
			// The gauge fill takes the command's experience ratio directly.
			m_LevelGauge.power = s_command.ExpRatio;

			m_CommandIcon.SetCommandData(samurai, data, index, -1, false, false, true, false);
			m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

			// UI位置の調整.
			m_Offset.transform.localPosition = new UnityEngine.Vector3(offset.x, offset.y);

			// 表示.
			m_CommandIcon.Show(0.0f);
		}

		/// <summary>スキルの設定.</summary>
		public void setSkill(cSamurai samurai, int index, UnityEngine.Vector2 offset, int arrow_index = 0)
		{
			m_CommandIcon.Hide(0.0f);
			// Switches to skill layout: the cost root is hidden and the name moves to the skill
			// height.
			ActiveCommandInfos(false);

			cGameParamManager PM = GameManager.ParamManager;

			// 矢印を表示するかどうか決める.
			for (int i = 0; i < ArrowMax; i++)
			{
				CSTransform.SetSafeActive(m_Arrow[i], arrow_index == i);
			}
			CSTransform.SetSafeActive(m_Arrow_Multi, false);

			// スキル情報が存在するか見る.
			eSamuraiSkill skill = samurai.getSamuraiSkill(index);
			// Unlike set, only the skill enum is checked before its data is looked up.
			if (skill == eSamuraiSkill.None)
			{
				return;
			}

			cSamuraiSkillData data = PM.getSamuraiSkillData(skill);

			// 各UIを表示させる.
			m_Name.text = data.Name;
			m_Text.text = data.Flavor;
			// Skills show no element icon.
			CSTransform.SetSafeActive(m_Element.gameObject, false);

			m_SkillIcon.SetSkillData(samurai, index);
			m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;

			// UI位置の調整.
			m_Offset.transform.localPosition = new UnityEngine.Vector3(offset.x, offset.y);

			// 表示.
			m_SkillIcon.Show(0.0f);
		}

		/// <summary>マルチの設定.</summary>
		public void setMulti(cSamurai samurai, int index, UnityEngine.Vector3 icon_pos)
		{
			// setMulti does not call ActiveCommandInfos, so the cost root and name height stay as
			// the previous set or setSkill left them.
			m_SkillIcon.Hide(0.0f);

			// 矢印を表示するかどうか決める.
			for (int i = 0; i < ArrowMax; i++)
			{
				CSTransform.SetSafeActive(m_Arrow[i], false);
			}
			CSTransform.SetSafeActive(m_Arrow_Multi, true);
			// 矢印の位置を移動
			m_Arrow_Multi.transform.localPosition = new UnityEngine.Vector3(cOffsetMulti.ARROW_X + icon_pos.x, cOffsetMulti.ARROW_Y);

			// コマンド情報が存在するか見る.
			eCommandAction command = samurai.getCommandAction(index);
			if (command == eCommandAction.None)
			{
				return;
			}

			cCommandActionData data = GameManager.ParamManager.getCommandActionData(command);

			// 各UIを表示させる.
			m_Name.text = data.Name;
			m_Text.text = data.Flavor;
			// The level is read from samurai.Command[index] and formatted with FieldLvNum.
			m_Level.text = string.Format(Text.Get("FieldLvNum"), samurai.Command[index].Level);
			CSTransform.SetSafeActive(m_Element.gameObject, true);

			m_Element.spriteName = Utility.getElementIconName(data.Element);

			// UI位置の調整.
			m_Offset.transform.localPosition = new UnityEngine.Vector3(cOffsetMulti.X, cOffsetMulti.Y + icon_pos.y);

			// アイコン.
			m_CommandIcon.SetCommandData(samurai, data, index, -1, false, false, true, false);
			m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

			// 表示.
			m_CommandIcon.Show(0.0f);
		}

		/// <summary>コマンド表示状態切り替え.</summary>
		private  void ActiveCommandInfos(bool is_active)
		{
			CSTransform.SetSafeActive(m_CostRoot ,   is_active);
			CSTransform.SetSafeActive(m_LimitRoot ,  false);
			CSTransform.SetSafeActive(m_LevelRoot ,  false);

			float name_x = m_Name.gameObject.transform.localPosition.x;
			// Keeps the name's x and sets its y to 63 for commands or 46 for skills.
			m_Name.gameObject.transform.localPosition = !is_active ? new UnityEngine.Vector3(name_x, SKILL_NAME_POS) : new UnityEngine.Vector3(name_x, COMMAND_NAME_POS);
		}

		public override void Start()
		{
			// 初期化処理完了.
			InitializeEnd();
		}
		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			if (IsPlaying == true)
			{
				return;
			}

			// True only on frames where the cancel button reads Release.
			m_Cancel = m_CancelButton.State == eBtnState.Release;
		}
		/// @}

		/// <summary>横表示時のオフセット位置.</summary>
		public static class cOffsetMulti
		{
			/// <summary>X.</summary>
			public const float X = 160.0f;
			/// <summary>Y.</summary>
			public const float Y = 130.0f;
			/// <summary>ARROW_X.</summary>
			public const float ARROW_X = -141.0f;
			/// <summary>ARROW_Y.</summary>
			public const float ARROW_Y = -101.0f;
		}
	}
}
