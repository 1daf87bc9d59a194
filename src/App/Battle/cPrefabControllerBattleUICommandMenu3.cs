/*
 * Drives a six-slot battle command menu whose hex icons hold samurai skills, kunoichi commands or
 * a multiplayer layout. Awake builds one cIcon per slot from the "IconN" root, a copy of the
 * "AdditionalSrc" template holding its button, and the loader's HexIcon[i]. Loader and UIMain must
 * be set first, since Awake reads HexIcon and SelectCommand(0) calls UIMain. The fill methods hide
 * the slots, pack non-empty commands into consecutive slots and store the count in m_CommandNum.
 * Update selects a pressed icon, and SelectCommand moves the cursor and shows samurai or kunoichi
 * info according to KunoichiMode.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 侍スキル/きのいちスキル/きのいちスキルMulti統合バージョン
	/// </summary>
	public class cPrefabControllerBattleUICommandMenu3 : aPrefabController
	{
		public cPrefabControllerBattleUICommandMenu3(aSceneController parentScene) : base(parentScene) { }

		/// <summary>アイコンの数</summary>
		private const int ICON_NUM = 6;

		/// <summary>カーソルの高さ(高)</summary>
		private const int CursorHeight_Tall = 126;

		/// <summary>カーソルの高さ(低)</summary>
		private const int CursorHeight_Short = 122;
		/// <summary>Indexer</summary>
		private cMbUIControlIndexer					m_Indexer = null;
		/// <summary>MPゲージ(ガワ)</summary>
		private cMbUIParallelogramSprite			m_MPGauge = null;
		/// <summary>MP数値</summary>
		private UILabel								m_MPNumber = null;
		/// <summary>タイトル</summary>
		private UILabel								m_Title = null;
		/// <summary>選択中コマンド</summary>
		private UISprite							m_Cursor = null;
		/// <summary>切り替えボタン(余りコマンドの効果確認)</summary>
		private UISprite							m_SwSprite = null;
		/// <summary>切り替えボタン(余りコマンドの効果確認)</summary>
		private cMbUIControlButton					m_SwButton = null;
		/// <summary>スキップモードのボタン(戻る・召喚する)</summary>
		private cMbUIControlButton					m_SkipButton = null;
		/// <summary>切り替えボタンのルート</summary>
		private GameObject 							m_SwitchRoot = null;
		/// <summary>スキップモードのボタンのルート</summary>
		private GameObject 							m_SkipRoot = null;
		/// <summary>アイコン</summary>
		private cIcon[]								m_Icon = new cIcon[ICON_NUM];
		/// <summary>ローダー</summary>
		private aBattleUIBaseLoader					m_Loader = null;
		/// <summary>きのいちモードかどうか</summary>
		private bool								m_kunoichiMode = false;
		/// <summary>スキップモードかどうか</summary>
		private bool								m_SkipMode = false;
		/// <summary>数</summary>
		private int									m_CommandNum = 0;
		/// <summary>選択中のインデックス</summary>
		private int 								m_SelectedIndex = 0;
		/// <summary>メインUI</summary>
		private cPrefabControllerBattleUIMain		m_UIMain = null;
		/// <summary>きのいち表示用</summary>
		private string 								m_KunoichiSpriteName = "co_switch00";

		/// <summary>
		/// Groups one slot's root, its cloned Additional object, the hex icon controller and the
		/// button taken from the clone; Show and Hide toggle the icon controller and the root
		/// together.
		/// </summary>
		private class cIcon
		{
			public GameObject					Root = null;		// ルート
			public GameObject					Additional = null;	// 影など
			public cPrefabControllerCommonUIHexIcon Icon = null;	// アイコン
			public cMbUIControlButton			Button = null;		// ボタン

			/// <summary>
			/// 非表示
			/// </summary>
			public void Hide()
			{
				Icon.Hide(0f);
				CSTransform.SetSafeActive(Root, false);
			}

			/// <summary>
			/// 表示
			/// </summary>
			public void Show()
			{
				Icon.Show(0f);
				CSTransform.SetSafeActive(Root, true);
			}
		}

		/// <summary>
		/// Reads the loader's array on every access; Awake stores HexIcon[i] as slot i's icon, so
		/// writes through HexIcon[i] reach slot i as long as the loader's array is unchanged.
		/// </summary>
		private cPrefabControllerCommonUIHexIcon[] HexIcon { get { return m_Loader.HexIcon; } }
		public aBattleUIBaseLoader Loader
		{
			get
			{
				return m_Loader;
			}
			set
			{
				m_Loader = value;
			}
		}

		/// <summary>
		/// きのいちモードか
		/// </summary>
		public bool KunoichiMode
		{
			get
			{
				return m_kunoichiMode;
			}
			// When true, the switch sprite is "co_switch00"; otherwise it is the name stored by
			// setKunoichi, and the title key switches as well. This setter uses m_SwSprite and
			// m_Title, so it needs Awake to have run.
			set
			{
				m_kunoichiMode = value;
				//きのいち切り替えアイコン
				m_SwSprite.spriteName = m_kunoichiMode ? "co_switch00" : m_KunoichiSpriteName;
				//タイトル切り替え
				m_Title.text = Text.Get(m_kunoichiMode ? "BattleCommandMenuTitleKunoichi" : "BattleCommandMenuTitleSamurai");
			}
		}

		/// <summary>
		/// スキップモードか
		/// </summary>
		public bool SkipMode
		{
			get
			{
				return m_SkipMode;
			}
			set
			{
				// Exactly one of the skip root and the switch root is active at a time.
				m_SkipMode = value;
				CSTransform.SetSafeActive(m_SkipRoot, value);
				CSTransform.SetSafeActive(m_SwitchRoot, !value);
			}
		}
		/// <summary>
		/// メインコントローラー
		/// </summary>
		public cPrefabControllerBattleUIMain UIMain
		{
			get
			{
				return m_UIMain;
			}
			set
			{
				m_UIMain = value;
			}
		}
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_MPGauge = m_Indexer.getComponent<cMbUIParallelogramSprite>("MPGauge");
			m_MPNumber = m_Indexer.getComponent<UILabel>("MPNumber");
			m_Title = m_Indexer.getComponent<UILabel>("Title");
			//切り替えボタン
			m_SwSprite = m_Indexer.getComponent<UISprite>("SwSprite");
			m_SwButton = m_Indexer.getComponent<cMbUIControlButton>("SwButton");
			m_SkipButton = m_Indexer.getComponent<cMbUIControlButton>("SkipButton");
			m_SwitchRoot = m_Indexer.getGameObject("SwitchRoot");
			m_SkipRoot = m_Indexer.getGameObject("SkipRoot");
			//スキップモードかどうか
			this.SkipMode = false;
			//追加部分のひなが
			GameObject additionalRes = m_Indexer.getGameObject("AdditionalSrc");
			//アイコン作成
			for (int i = 0; i < ICON_NUM; ++i)
			{
				cIcon icon = new cIcon();
				icon.Root = m_Indexer.getGameObject("Icon" + i);
				// Each slot gets its own instance of the template, parented without altering its
				// local transform and renamed "Additional"; the slot's button is looked up inside
				// that instance.
				icon.Additional = GameObject.Instantiate(additionalRes) as GameObject;
				CSTransform.SetParentNoChangeLocalTransform(icon.Additional, icon.Root);
				icon.Additional.name = "Additional";
				cMbUIControlIndexer additionalIndexer = icon.Additional.GetComponent<cMbUIControlIndexer>();
				icon.Button = additionalIndexer.getComponent<cMbUIControlButton>("Button");
				icon.Icon = HexIcon[i];
				CSTransform.SetParentNoChangeLocalTransform(icon.Icon.Object, icon.Root);
				icon.Hide();

				m_Icon[i] = icon;
			}
			// The template only serves as a source for copies, so it is destroyed once all six
			// slots have one.
			GameObject.Destroy(additionalRes);
			additionalRes = null;

			// The cursor must be found before the SelectCommand(0) call below, which places it on
			// slot 0 and shows that slot's info.
			m_Cursor = m_Indexer.getComponent<UISprite>("Cursor");

			//未選択
			this.SelectCommand(0);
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

			// Icon presses are read only while UIMain reports the commands as shown; the loop
			// stops at the first pressed slot, so the lowest index wins if several report a press.
			if (m_UIMain.isShowCommand())
			{
				for (int i = 0; i < ICON_NUM; ++i)
				{
					//有効なアイコンが押された
					if (m_Icon[i].Button.Pressed)
					{
						this.SelectCommand(i);
						break;
					}
				}
			}
		}
		public override void Show(float delay = 0)
		{
			base.Show(delay);
		}

		public override void Hide(float delay = 0)
		{
			base.Hide(delay);
		}
		/// <summary>
		/// きのいち設定
		/// </summary>
		public void setKunoichi(cKunoichi kunoichi)
		{
			// The kunoichi ID is formatted as two digits, e.g. ID 3 gives "co_switch03". The
			// sprite is updated here only if Awake has already found it, and the name is kept for
			// the KunoichiMode setter.
			m_KunoichiSpriteName = string.Format("co_switch{0:D2}", (int)kunoichi.ID);

			if (m_SwSprite != null)
			{
				m_SwSprite.spriteName = m_KunoichiSpriteName;
			}
		}

		/// <summary>
		/// きのいち切り替えボタン
		/// </summary>
		/// <returns>きのいち切り替えボタンと表示とスキルボタンを押しているか</returns>
		public bool isSwitchButtonPressed()
		{
			if (this.IsPlaying)
			{
				return false;
			}

			// A switch disabled through setSwitchEnable never reports a press, and no button does
			// while IsPlaying is true.
			if (!m_SwButton.enabled)
			{
				return false;
			}

			return m_SwButton.Pressed;
		}

		/// <summary>
		/// きのいち切り替えボタンのON/OFFor
		/// </summary>
		public void setSwitchEnable(bool enable)
		{
			// Disabling turns off the button component, its object and the sprite together.
			m_SwButton.enabled = enable;
			CSTransform.SetSafeActive(m_SwButton.gameObject, enable);
			m_SwSprite.enabled = enable;
		}

		/// <summary>
		/// スキップボタン
		/// </summary>
		/// <returns>スキップ切り替えボタンと表示とスキルボタンを押しているか</returns>
		public bool isSkipButtonPressed()
		{
			if (this.IsPlaying)
			{
				return false;
			}

			if (!m_SkipButton.enabled)
			{
				return false;
			}

			return m_SkipButton.Pressed;
		}
		/// <summary>
		/// どのアイコンでも押されたか
		/// </summary>
		public bool GetAnyCommandPressed()
		{
			// Unlike Update, this neither checks UIMain nor changes the selection; it only reports
			// whether any slot button is pressed.
			for (int i = 0; i < ICON_NUM; ++i)
			{
				//有効なアイコンが押された
				if (m_Icon[i].Button.Pressed)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// コマンドを選択
		/// </summary>
		/// <param name="index"></param>
		private void SelectCommand(int index)
		{
			m_SelectedIndex = index;
			// Any index outside 0 to 5, such as the -1 used by SetKunoichiCommand, is still
			// stored, but it hides the cursor and shows no info, so the getters below return null,
			// 0 or false.
			if (0 <= m_SelectedIndex && m_SelectedIndex < ICON_NUM)
			{
				CSTransform.SetSafeActive(m_Cursor.gameObject, true);
				// The cursor moves under the slot root while keeping its local offset; its height
				// is 126 when the icon shows a cost and 122 otherwise.
				CSTransform.SetParentNoChangeLocalTransform(m_Cursor.gameObject, m_Icon[index].Root);
				bool isShowCost = m_Icon[index].Icon.IsShowCost;
				m_Cursor.height = isShowCost ? CursorHeight_Tall : CursorHeight_Short;

				//インフォメーション
				if (KunoichiMode)
				{
					//きのいち
					UIMain.showKunoichiCommandInfo();
				}
				else
				{
					//侍
					UIMain.showSkillInfo();
				}
			}
			else
			{
				CSTransform.SetSafeActive(m_Cursor.gameObject, false);
			}
		}
		/// <summary>
		/// 選択状態の取得
		/// </summary>
		public int GetSelectedIndex()
		{
			return m_SelectedIndex;
		}
		/// <summary>
		/// 選択状態の上書き
		/// </summary>
		public void SetSelectedIndex(int index)
		{
			// Only stores the index: neither the cursor nor the info panel is updated.
			m_SelectedIndex = index;
		}

		/// <summary>
		/// 選択されたコマンドを取得
		/// </summary>
		public cCommandActionData GetActionCommand()
		{
			if (0 <= m_SelectedIndex && m_SelectedIndex < ICON_NUM)
			{
				return m_Icon[m_SelectedIndex].Icon.IconData;
			}
			return null;
		}

		/// <summary>
		/// きのいち選択されたコマンドを取得
		/// </summary>
		public cKunoichiCommandData GetKunoichiCommand()
		{
			if (0 <= m_SelectedIndex && m_SelectedIndex < ICON_NUM)
			{
				return m_Icon[m_SelectedIndex].Icon.IconDataKunoichi;
			}
			return null;
		}
		/// <summary>
		/// 選択している侍インデックスをゲット
		/// </summary>
		/// <returns></returns>
		public int GetSamuraiIndexDirect()
		{
			if (0 <= m_SelectedIndex && m_SelectedIndex < ICON_NUM)
			{
				// UserData holds the deck reserve index set by SetActionCommandMulti; the fallback
				// 0 is also a valid reserve index, so a return of 0 alone does not show that a
				// slot is selected.
				return m_Icon[m_SelectedIndex].Icon.UserData;
			}
			return 0;
		}
		/// <summary>
		/// 直接から使えるインデックス判定
		/// </summary>
		public bool isEnableActionCommandDirect()
		{
			// True only when the selection is in range and its icon reports isUseable.
			return 0 <= m_SelectedIndex && m_SelectedIndex < ICON_NUM && m_Icon[m_SelectedIndex].Icon.isUseable;
		}

		/// <summary>
		/// アクションコマンドを初期化
		/// </summary>
		public void ResetActionCommand()
		{
			foreach (cPrefabControllerCommonUIHexIcon icon in HexIcon)
			{
				// Every loaded icon is emptied, but the slots stay visible and the selection is
				// untouched.
				if (icon == null) continue;
				icon.setEmpty();
			}
		}

		/// <summary>
		/// ゲージ表示関連の制御
		/// </summary>
		/// <param name="targetIcon"></param>
		/// <param name="index"></param>
		private void SetGaugeDisp( cPrefabControllerCommonUIHexIcon targetIcon, int index )
		{
			// The gauge is decided by slot position: slots 2 and up show one and get SetMax with
			// their usable state, while slots 0 and 1 hide it.
			if (index >= 2)
			{
				targetIcon.GaugeDisp = true;
				targetIcon.SetMax(targetIcon.isUseable);
			}
			else
			{
				targetIcon.GaugeDisp = false;
			}
		}
		/// <summary>
		/// アクションコマンドを反映
		/// </summary>
		public void SetActionCommand(cSamurai samurai)
		{
			//コマンド数
			m_CommandNum = 0;
			//MP
			m_MPGauge.power = (samurai.MPMax == 0) ? 0 : (float)samurai.MP / (float)samurai.MPMax;
			// The gauge above gets MP over MPMax, e.g. 30 of 120 gives 0.25, and 0 when MPMax is
			// 0, so no division by zero happens.
			m_MPNumber.text = samurai.MP.ToString();
			//Icon
			for (int i = 0; i < ICON_NUM; ++i)
			{
				m_Icon[i].Hide();
			}
			//スキップモード解除
			this.SkipMode = false;

			//変更
			for (int i = 0; i < 7; ++i)
			{
				//最大コマンド数で制限
				int nowCommand = m_CommandNum;
				// Command indexes 0 to 6 are read, and each command other than Non goes into the
				// next free slot, so with command 2 set to Non, command 3 lands in slot 2. Filling
				// stops once six slots are used, and afterwards slot 1 is selected, which shows
				// its info through UIMain.
				if (nowCommand >= m_Icon.Length)
				{
					break;
				}

				cPrefabControllerCommonUIHexIcon targetIcon = m_Icon[nowCommand].Icon;
				//侍スキル
				cPrefabControllerCommonUIHexIcon icon = targetIcon;
                eCommandAction commandId = samurai.getCommandAction(i);
                cCommandActionData data = ParamManager.getCommandActionData(commandId);
				if (commandId != eCommandAction.Non)
				{
					icon.setIconData(data, samurai, true,true,false);
                    if (i == 1 && i == 0)
                    {
                        //必殺技必要の時有効にするか常に有効にする
                        icon.	isEnable = true;
                    }
                    else
                    {
                        // Usability is checked with the slot index nowCommand, and the gauge below
                        // is also set by that slot.
                        icon.isEnable = samurai.checkCommandActionUsable(nowCommand);
                    }
					SetGaugeDisp(icon, nowCommand);
					//状態異常関連
					icon.setBanStatus(samurai);
					//表示
					m_Icon[nowCommand].Show();
					//コマンド数
					++m_CommandNum;
				}

			}
			//侍が選ばれた状態にして初期化する
			this.SelectCommand(1);
		}

		/// <summary>
		/// きのいちコマンドを反映
		/// </summary>
		/// <param name="kunoichi"></param>
		public void SetKunoichiCommand(cKunoichi kunoichi, bool escape, bool aliveLeader)
		{
			//コマンド数
			m_CommandNum = 0;
			//MP
			m_MPGauge.power = (kunoichi.MPMax == 0) ? 0 : (float)kunoichi.MP / (float)kunoichi.MPMax;
			// Uses the same MP ratio as SetActionCommand, giving 0 when MPMax is 0.
			m_MPNumber.text = kunoichi.MP.ToString();
			//Icon
			for (int i = 0; i < ICON_NUM; ++i)
			{
				m_Icon[i].Hide();
			}
			// One kunoichi command is read per loader icon, and each goes into slot m_CommandNum,
			// so Non entries leave no gap.
			for (int i = 0; i < HexIcon.Length; i++)
			{
				//必要コマンド取得
				eKunoichiCommand commandId = kunoichi.getCommandFromBattle(i);
				cPrefabControllerCommonUIHexIcon targetIcon = m_Icon[m_CommandNum].Icon;
				if (commandId != eKunoichiCommand.Non)
				{
					cKunoichiCommandData data = null;
					// eKunoichiCommand.Max is not looked up in the table; an empty
					// cKunoichiCommandData built with null is given that ID and used instead.
					if (commandId != eKunoichiCommand.Max)
					{
						//データ取得
						data = ParamManager.getKunoichiCommandData(commandId);
					}
					else
					{
						//逃げるデータ
						data = new cKunoichiCommandData(null);
						data.ID = eKunoichiCommand.Max;
					}

					cPrefabControllerCommonUIHexIcon icon = targetIcon;
					icon.setIconData(data, kunoichi, true,true);
					// Commands read at positions 2 and up need enough MP and a living leader,
					// while positions 0 and 1 are always enabled with no gauge. SetGaugeDisp then
					// decides the gauge by packed slot, so such a command packed into slot 1 ends
					// up with no gauge.
					if (i >= 2)
					{
						icon.EnoughMP	= kunoichi.MP >= data.MP;
						icon.isEnable	= aliveLeader;
						icon.GaugeDisp	= true;

						SetGaugeDisp(icon, m_CommandNum);
					}
					else
					{
						icon.EnoughMP = true;
						icon.isEnable = true;
						icon.GaugeDisp  = false;
					}

					if (commandId == eKunoichiCommand.No001)
					{
						// No001 is enabled only when escape is true, overriding the rules above.
						icon.isEnable = escape;
					}
					//状態異常関連
					icon.setBanStatus((cSamurai)null);

					//表示
					m_Icon[m_CommandNum].Show();
					//コマンド数
					++m_CommandNum;
				}
			}
			// Leaves no command selected: the cursor is hidden and no info is shown until an icon
			// is pressed.
			this.SelectCommand(-1);
		}

		/// <summary>
		/// 侍の技からオンライン用のテーブルを取得する
		/// </summary>
		private cCommandActionData getCommandActionDataMulti(eCommandAction ca)
		{
            // Forwards to the plain command table; the multi layout uses it for both the fixed
            // entry and the deck entries.
            cCommandActionData ret = ParamManager.getCommandActionData(ca);
			return ret;
		}

		/// <summary>
		/// きのいちコマンドを反映(multi用)
		/// <param name="kunoichi">きのいち</param>
		/// <param name="escape">逃げれるか</param>
		/// <param name="show">現在のアイコンを無視して表示を変化させるか</param>
		/// </summary>
		public void SetActionCommandMulti(cKunoichi kunoichi, bool escape, bool show = true)
		{
			int targetIndex = 0;
			if (show)
			{
				//Icon
				for (int i = 0; i < ICON_NUM; ++i)
				{
					// With show false, the slots are not hidden first; every slot this method
					// fills is still shown, and slots it does not reach keep their previous state.
					m_Icon[i].Hide();
				}
			}

			// 補助
			bool IsAliveOrPerformer = false;
			bool BanAtk = false;
			bool BanAbl = false;

			// 自分が行動不能かを調べる
			if (kunoichi.BattleStatusMulti != null)
			{
				// Incapacitate, Confuse or Angry set the first flag, and Ban_Physical and
				// Ban_Magic set the other two. These flags go to setBanStatus for slot 1 and every
				// deck slot, while slot 0 always gets none.
				foreach (cBattleStatus status in kunoichi.BattleStatusMulti)
				{
					if (status != null)
					{
						if ((status.ID == eBattleStatus.Incapacitate) || 
							(status.ID == eBattleStatus.Confuse) || 
							(status.ID == eBattleStatus.Angry))
						{
							IsAliveOrPerformer = true;
						}
						else if (status.ID == eBattleStatus.Ban_Physical)
						{
							BanAtk = true;
						}
						else if (status.ID == eBattleStatus.Ban_Magic)
						{
							BanAbl = true;
						}
					}
				}
			}

			//なかったらボタンが反映されないため
			//スキップキノイチ
			HexIcon[targetIndex].setIconData(ParamManager.getKunoichiCommandData(eKunoichiCommand.No001), (cKunoichi)null, false, true);
			HexIcon[targetIndex].EnoughMP = true;
			HexIcon[targetIndex].isEnable = escape;
			HexIcon[targetIndex].GaugeDisp = false;
			HexIcon[targetIndex].setBanStatus(false, false, false);
			//表示
			m_Icon[targetIndex].Show();
			++targetIndex;

			//スキップ侍
			HexIcon[targetIndex].setIconData(getCommandActionDataMulti(eCommandAction.No666), (cSamurai)null, false, true, false);
			HexIcon[targetIndex].EnoughMP = true;
			HexIcon[targetIndex].isEnable = true;
			HexIcon[targetIndex].GaugeDisp = false;
			HexIcon[targetIndex].setBanStatus(IsAliveOrPerformer, BanAtk, BanAbl);
			//表示
			m_Icon[targetIndex].Show();
			++targetIndex;

			//デッキ
			for (int i = 0; i < 5; i++)
			{
				if (targetIndex >= ICON_NUM)
				{
					break;
				}
				//召喚中の侍
				cSamurai samurai = ParamManager.Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null)
				{
					continue;
				}
				//フレンド侍は無視
				if (i == ParamManager.Player.Deck.getFriendSamuraiIndex())
				{
					continue;
				}

				eCommandAction commandId;
				// This pass uses each samurai's multi menu index and the next pass uses its custom
				// index, so one samurai can fill two slots; the final slot count goes into
				// m_CommandNum.
				int menuIndex = samurai.getCommandActionMultiIndex();//マルチメニューからの実態をつける場合はここを変更する
				commandId = samurai.getCommandAction(menuIndex);
				cCommandActionData data = getCommandActionDataMulti(commandId);
				if (commandId != eCommandAction.Non)
				{
					//侍スキル
					HexIcon[targetIndex].setIconData(data, (cSamurai)null, false, true, false);
					// The enabled state mirrors the EnoughMP value that setIconData left on the
					// icon.
					HexIcon[targetIndex].isEnable = HexIcon[targetIndex].EnoughMP;

					HexIcon[targetIndex].GaugeDisp = true;
					SetGaugeDisp(HexIcon[targetIndex], targetIndex);

					//状態異常関連
					HexIcon[targetIndex].setBanStatus(IsAliveOrPerformer, BanAtk, BanAbl);
					HexIcon[targetIndex].dispLock(false);
					HexIcon[targetIndex].UserData = i;
					//表示
					m_Icon[targetIndex].Show();
					++targetIndex;
				}
			}
			//Multi用予備
			for(int i = 0;i < 5;i++){
				// Example: three reserve samurai, none of them the friend, fill slots 2 to 4 in
				// the first pass; here the first of them fills slot 5, and the loop then stops.
				if (targetIndex >= ICON_NUM)
				{
					break;
				}
				//召喚中の侍
				cSamurai samurai = ParamManager.Player.Deck.getSamuraiOnReserve(i);
				if(samurai == null){
					continue;
				}
				//フレンド侍は無視
				if(i == ParamManager.Player.Deck.getFriendSamuraiIndex() ){
					continue;
				}

				//カスタムモードは技の配列が違うので取り直し
				int menuIndex = samurai.getCommandActionMultiCustomIndex();//マルチメニューからの実態をつける場合はここを変更する
				
				eCommandAction commandId = samurai.getCommandAction(menuIndex);
				cCommandActionData data = getCommandActionDataMulti(commandId);
				if (commandId != eCommandAction.Non)
				{
					//侍スキル
					HexIcon[targetIndex].setIconData(data, (cSamurai)null, false, true, false);
					HexIcon[targetIndex].isEnable = HexIcon[targetIndex].EnoughMP;

					HexIcon[targetIndex].GaugeDisp = true;
					SetGaugeDisp(HexIcon[targetIndex], targetIndex);
					//状態異常関連
					HexIcon[targetIndex].setBanStatus(IsAliveOrPerformer, BanAtk, BanAbl);
					HexIcon[targetIndex].UserData = i;
					//表示
					m_Icon[targetIndex].Show();
					++targetIndex;
				}
			}
			//設定した区切りを入れる
			m_CommandNum = targetIndex;

		}
		/// <summary>
		/// マルチ待機時の操作UIアイコン関連
		/// </summary>
		public void setMultiStandbyObject(cPrefabControllerBattleUIMainMultiNext multi_standby)
		{
			// A null target is ignored.
			if(multi_standby == null){
				return;
			}
			foreach (cPrefabControllerCommonUIHexIcon icon in HexIcon)
			{
				if (icon == null)
				{
					continue;
				}

				if (icon.IconData == null)
				{
					continue;
				}

				// The first icon holding samurai command No666 becomes the standby parent and the
				// target is shown; if no icon matches, the target is detached and hidden.
				if (icon.IconData.ID == eCommandAction.No666)
				{
					multi_standby.setParentIcon(icon);
					multi_standby.Show(0);
					return;
				}
			}
			///うまくアイコンが見つからなかった
			multi_standby.setParentIcon(null);
			multi_standby.Hide(0);
		}
		/// <summary>
		///　マルチ_予備
		/// </summary>
		public void setMultiNextObject(cPrefabControllerBattleUIMainMultiNext multi_next)
		{
			// Reads HexIcon at the current selection directly, so the selection must lie inside
			// the array; a null icon leaves the target's parent unchanged.
			cPrefabControllerCommonUIHexIcon icon = HexIcon[m_SelectedIndex];
			if (icon != null)
			{
				multi_next.setParentIcon(icon);
			}
		}

	}
}
