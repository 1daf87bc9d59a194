/*
 * Drives one hexagonal command icon. It holds either a samurai action or a kunoichi action,
 * together with that action's owner, and derives the picture, cost label, usage count, lock, ban
 * overlay and gray fade from them. setIconData stores the data and owner, then runs updateCost and
 * updateCount, which set m_EnoughMPHP and m_UsageCountLimit. It then runs updateExtraIcon, whose
 * color step reads both flags through isUseable. Physical, Guard, Leave and Item take fixed
 * sprites from the background atlas; every other icon is loaded asynchronously by loadAtlas, and
 * IsLoading is true while that load runs. Awake must have bound the child widgets before any
 * setter is used.
 */
namespace Samurai.App.Common
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Samurai.UI;
    using Samurai.Sound;

    /// <summary>
    /// UIを制御するクラス
    /// </summary>
    public class cPrefabControllerCommonUIHexIcon : aPrefabControllerCommonUIActor2DIcon
    {
		// アイコン画像自体のインデックス
		private int m_IconIndex = -1;

		//! バックアイコン
		protected UISprite m_backSprite;

		//! アイコン
		protected UISprite m_iconSprite;

		//! 迷彩
		protected UISprite m_banSprite;

		//! ロック
		protected UISprite	m_lockSprite;

        //! MultiNext
        protected UISprite m_MultiNext;

		//! フェードスプライト
		protected UISprite m_FadeSprite;

		//! コストルート
		protected GameObject m_CostRoot;

		//! コストタイトルラベル
		protected UILabel m_CostTitleLabel;

		//! コストラベル
		protected UILabel m_CostLabel;

		//! コストBG1
		protected UISprite m_CostBG1;

		//! コストBG2
		protected UISprite m_CostBG2;

		//! カウントルート
		protected GameObject m_CountRoot;

		//! カウントラベル
		protected UILabel m_CountValue;

		//! カウントタイトルラベル
		protected UILabel m_CountTitle;

		//! カウントBG
		protected UISprite m_CountBG;

		//! macro3.0 add 武将アクション用
		private bool m_IsLoading = false;

		//! 現在の深度
		private int m_Depth = 0;

        // 現在選択しているアクション自身が武将インスタンスの現在値で使用可能かどうか
        protected bool	m_EnoughMPHP;

        // ゲージを表示するか
        private bool	m_GaugeDisp;

        // 現在セットしているアイコンデータ
		private cCommandActionData m_IconData;

		// 現在セットしているアイコンデータ(くのいち)
		private cKunoichiCommandData m_IconDataKunoichi;

        // 使用可能かどうか
        private bool m_isEnable = true;

		//! ユーザーデータ。届け先の武将別ドリンクなど、IconDataのインスタンスから参照しづらいときに使用する
		private int m_UserData;

		// 現在セットしている武将データ
		private cSamurai m_Samurai;

		// 現在セットしているくのいちデータ
		private cKunoichi m_Kunoichi;

		// クエスト中
		private bool m_isQuest;

		// コスト表示するか
		private bool m_ShowCost;

		//! アクションを使用可能数になったか
		protected bool	m_UsageCountLimit;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーン</param>
        public cPrefabControllerCommonUIHexIcon(aSceneController parentScene) : base(parentScene)
        {
        }

        //! ロード中か
        public bool IsLoading
        {
            get { return this.m_IsLoading; }
        }

        //! ゲージを表示するか
        public bool	GaugeDisp
        {
            get { return m_GaugeDisp; }
            set { m_GaugeDisp = value; }
        }

        /// <summary>
        /// アイコンデータ
        /// </summary>
        public cCommandActionData IconData
        {
            get { return this.m_IconData; }
        }

		/// <summary>
		/// アイコンデータ(くのいち)
		/// </summary>
		public cKunoichiCommandData IconDataKunoichi
		{
			get { return m_IconDataKunoichi; }
		}

        /// <summary>
        /// 使用可能かどうか
        /// </summary>
        public bool isEnable
        {
            get { return this.m_isEnable; }
            set
			{
				this.m_isEnable = value;
				// Each change re-runs the fade decision, so the gray overlay follows the flag at
				// once.
				updateExtraIconColor();
			}
        }

        /// <summary>
        /// 現在選択しているアクション自身が武将インスタンスの現在値で使用可能かどうか
        /// </summary>
        public bool isUseable
        {
            get 
			{ 
				// An action is usable only when it is enabled, its owner has enough MP or HP as
				// judged by updateCost, and updateCount has not flagged its usage count as used
				// up.
				return 
					isEnable && 
					m_EnoughMPHP && 
					!isUsageCountLimit;
			}
        }

		/// <summary>
		/// ユーザーデータ。届け先の武将別ドリンクなど、IconDataのインスタンスから参照しづらいときに使用する
		/// </summary>
		public int UserData
		{
			get { return this.m_UserData; }
			set { this.m_UserData = value; }
		}

		/// <summary>
		/// アクションを使用可能数になったか
		/// </summary>
		public bool isUsageCountLimit
		{
			get { return m_UsageCountLimit; }
			set
			{
				m_UsageCountLimit = value;
				updateExtraIconColor();
			}
		}

		/// <summary>
		/// 寿命
		/// </summary>
		public override void Awake()
		{
			// Without an indexer on the prefab this returns before any lookup, and every widget
			// reference stays null.
			cMbUIControlIndexer Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			if (Indexer == null) { return; }
	
			// The strings are child names registered in the prefab's indexer. m_MultiNext is not
			// looked up here; it arrives only through setMultiNext.
			m_backSprite	= Indexer.getComponent<UISprite>("Back");
			m_iconSprite	= Indexer.getComponent<UISprite>("Icon");
			m_banSprite		= Indexer.getComponent<UISprite>("Ban");
			m_lockSprite	= Indexer.getComponent<UISprite>("Lock");

			m_FadeSprite	= Indexer.getComponent<UISprite>("Fade");

			m_CostRoot		= Indexer.getGameObject("CostRoot");
			m_CostLabel		= Indexer.getComponent<UILabel>("CostValue");
            m_CostBG1       = Indexer.getComponent<UISprite>("CostBG1");
            m_CostBG2       = Indexer.getComponent<UISprite>("CostBG2");

			m_CostTitleLabel = Indexer.getComponent<UILabel>("CostTitle");

			m_CountRoot		= Indexer.getGameObject("CountRoot");
			m_CountValue	= Indexer.getComponent<UILabel>("CountValue");
			m_CountTitle    = Indexer.getComponent<UILabel>("CountTitle");
			m_CountBG       = Indexer.getComponent<UISprite>("CountBG");

			// The lock overlay starts hidden and is shown only through dispLock or
			// setIconDataFull.
			dispLock(false);
			
			ShowInit();
		}

        /// <summary>
        /// 開始
        /// </summary>
        public override void Start()
        {
			// 初期化終了
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void	Update()
		{
			if (IsInitialize == false) { return; }
	
			if (IsPlaying) { return; }
		}

		protected void	setDepth( UISprite sprite, int depth )
		{
			// Unity's bool conversion is false for a missing or destroyed component, so widgets
			// the prefab lacks are skipped.
			if (sprite)
			{
				sprite.depth = depth;
			}
		}

		protected void	setDepth( UILabel label, int depth )
		{
			if (label)
			{
				label.depth = depth;
			}
		}

		/// <summary>
		/// Example: depth 10 puts back at 10, icon 12, fade 13, cost BG1 14, cost BG2 and count BG
		/// 15, all labels 16, ban 17, lock 18 and MultiNext 19, so overlays always draw above the
		/// icon. The value is stored so setMultiNext can re-apply it.
		/// </summary>
		public virtual void	SetDepth( int depth )
		{
			// depth値
			// Generic + 0..3 / icon 
			// Generic + 4..6 / コスト
			// Generic + 7..9 / バン / ロック / MultiNext
			m_Depth = depth;
			setDepth( m_backSprite, depth );
			setDepth( m_iconSprite, depth + 2 );
			setDepth( m_FadeSprite, depth + 3 );
			setDepth( m_CostBG1, depth + 4 );
            setDepth( m_CostBG2, depth + 5 );
            setDepth(m_CountBG, depth + 5);
            setDepth(m_CostLabel, depth + 6);
            setDepth(m_CostTitleLabel, depth + 6);
            setDepth(m_CountValue, depth + 6);
            setDepth(m_CountTitle, depth + 6);
            setDepth(m_banSprite, depth + 7);
            setDepth(m_lockSprite, depth + 8);
            setDepth(m_MultiNext, depth + 9);
        }

        /// <summary>
        /// MPが足りているかどうかフラグ
        /// </summary>
        public bool EnoughMP
        {
            get { return this.m_EnoughMPHP; }
            set { this.m_EnoughMPHP = value; }
        }


        /// <summary>
        /// 技アイコン
        /// </summary>
        public eCommandActionIcon Icon
        {
            get 
			{
				// Samurai data wins whenever it is set; Item is returned when neither kind of data
				// is set, for example after setEmpty.
				if (m_IconData != null)
				{
					return m_IconData.Icon;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.Icon;
				}

				return eCommandActionIcon.Item;
			}
        }

        /// <summary>
        /// 追加表示アイコン
        /// </summary>
        public int ExtraIcon
        {
            get 
			{
				if (m_IconData != null)
				{
					return m_IconData.ExtraIcon;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.ExtraIcon;
				}

				return 11;
			}
        }

        /// <summary>
        /// 技名
        /// </summary>
        public string CommandName
        {
            get 
			{
				if(m_IconData != null)
				{
					return m_IconData.Name;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.Name;
				}

				return string.Empty;
			}
        }

		/// <summary>
		/// 解説
		/// </summary>
		/// <returns></returns>
		public string CommandFlavor
		{
			get
			{
				if (m_IconData != null)
				{
					return m_IconData.Flavor;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.Flavor;
				}

				return string.Empty;
			}
		}

        /// <summary>
        /// 攻撃範囲
        /// </summary>
        public eAttackRange CommandRange
        {
            get 
			{
				if (m_IconData != null)
				{
					return m_IconData.Range;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.Range;
				}

				return eAttackRange.None;
			}
        }

        /// <summary>
        /// 属性
        /// </summary>
        public eElement CommandElement
        {
            get 
			{
				if (m_IconData != null)
				{
					return m_IconData.Element;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.Element;
				}

				return eElement.None;
			}
        }

		/// <summary>
		/// 攻撃属性(強攻撃、普通攻撃 など)
		/// </summary>
		public eAttackType AttackType
		{
			get
			{
				if (m_IconData != null)
				{
					return m_IconData.AttackType;
				}
				// Kunoichi actions have no attack type here, so setBanStatus sends them to its
				// default branch, where only incapacitation bans them.
				if (m_IconDataKunoichi != null)
				{
					return eAttackType.None;
				}

				return eAttackType.None;
			}
		}

        /// <summary>
        /// コスト
        /// </summary>
        public int Cost
        {
            get 
			{
				// A samurai's own per-command MP from getCommandMp overrides the table cost, but
				// only when setIconData found the action in that samurai's list (index 0 or more).
				if (m_Samurai != null)
				{
					if (m_IconIndex >= 0)					
					{
						return m_Samurai.getCommandMp( m_IconIndex );
					}
				}
			
				if (m_IconData != null)
				{
					return m_IconData.MP;
				}
				if (m_IconDataKunoichi != null)
				{
					return m_IconDataKunoichi.MP;
				}

				return 0;
			}
        }

        /// <summary>
        /// HP技かどうか
        /// </summary>
        public bool FlagHPCommand
        {
            get 
			{
				if (m_IconData != null)
				{
					// Only samurai action data can be an HP command; kunoichi actions are always
					// costed in MP.
					return m_IconData.FlagHP;
				}

				return false;
			}
        }

		/// <summary>
		/// 現在の自キャラMP
		/// </summary>
		public int OwnerMP
		{
			get
			{
				if (m_Samurai != null)
				{
					return m_Samurai.MP;
				}
				if (m_Kunoichi != null)
				{
					return m_Kunoichi.MP;
				}

				return 0;
			}
		}


		/// <summary>
		/// 現在の自キャラHP
		/// </summary>
		public int OwnerHP
		{
			get
			{
				if (m_Samurai != null)
				{
					return m_Samurai.HP;
				}
				if (m_Kunoichi != null)
				{
					return m_Kunoichi.MP;
				}

				return 0;
			}
		}

		// アイコン色
		// 使用可能 白色
		// 使用不可 黄色(不足時カラー)
		// 使用不可 灰色(選択不可時のカラー) 初期状態で使用不可能な場合
		private void updateExtraIconColor()
		{
			// 表示要素決め
			eCommandActionIcon extraicon = (eCommandActionIcon)ExtraIcon;
			// Transparence means there is no separate extra icon, so the decision falls back to
			// the base icon. updateExtraIcon, updateCost, updateCount and loadAtlas apply the same
			// fallback.
			if (extraicon == eCommandActionIcon.Transparence)
			{
				extraicon = Icon;
			}

			switch (extraicon)
			{
				case eCommandActionIcon.Guard:
				case eCommandActionIcon.Physical:
				case eCommandActionIcon.Item:
					{
						// 常に使用可能
						CSTransform.SetSafeActive(m_FadeSprite.gameObject, false);
					}
					break;

				// Leave ignores cost and usage count: it turns gray only when isEnable is false.
				case eCommandActionIcon.Leave:
				{
					// 退却ボタンは選択不可の場合灰色に設定
					CSTransform.SetSafeActive(m_FadeSprite.gameObject, !m_isEnable);
				}
				break;

				// Every other action is gray whenever isUseable is false, that is when it is
				// disabled, short of MP or HP, or out of uses.
				default:
				{
					// 選択可能なら白色にする
					CSTransform.SetSafeActive(m_FadeSprite.gameObject, !isUseable);
				}
				break;
			}
		}

        /// <summary>
        /// 技用の追加アイコンを更新する
        /// </summary>
        private void updateExtraIcon()
        {
			// 表示要素決め
			eCommandActionIcon extraicon = (eCommandActionIcon)ExtraIcon;
			if (extraicon == eCommandActionIcon.Transparence)
			{
				extraicon = Icon;
			}

			string iconFile = null;

			// Only the four fixed commands get a sprite name here; every other value leaves
			// iconFile null and takes the separate-atlas path below.
			switch (extraicon)
			{
                default:
					{
						// 武将アクションは別アトラスから読む
					}
					break;

				case eCommandActionIcon.Physical:
					{
						// 合戦コマンド
						iconFile = "co_main_m01";
					}
					break;

				case eCommandActionIcon.Guard:
					{
						// 合戦コマンド
						iconFile = "co_main_m02";
					}
					break;
					
				case eCommandActionIcon.Leave:
				{
					// 退却
					iconFile = "command_icon_010";
				}
				break;

				case eCommandActionIcon.Item:
				{
					// 道具を使う
					iconFile = "command_icon_011";
				}
				break;
			}

			if (iconFile != null)
			{
				// Fixed command sprites live in the same atlas as the background, so no loading is
				// needed.
				m_iconSprite.atlas = m_backSprite.atlas;
				m_iconSprite.spriteName = iconFile;
			}
			else
			{
				// 別アトラス
				// 一旦非表示にしてから読む
				CSTransform.SetSafeActive(m_iconSprite.cachedGameObject, false); 
				// The coroutine is started but not awaited, so this method returns while the
				// sprite is still hidden; callers can poll IsLoading.
				cGameManager.StartCoroutine(loadAtlas());
			}

			// The color step runs last because it reads m_EnoughMPHP and m_UsageCountLimit, which
			// updateCost and updateCount have just set.
			updateExtraIconColor();
		}

		/// <summary>
		/// コスト表示中か
		/// </summary>
		public bool IsShowCost
		{
			// This reads the cost root's own active flag, so it reflects whatever the last
			// updateCost or setEmpty did.
			get { return m_CostRoot.activeSelf; }
		}

		/// <summary>
		/// コストを更新する
		/// </summary>
		private void updateCost()
		{
			// 表示要素決め
			eCommandActionIcon extraicon = (eCommandActionIcon)ExtraIcon;
			if (extraicon == eCommandActionIcon.Transparence)
			{
				extraicon = Icon;
			}

			// コスト不要なコマンドはここで弾く
			if ((m_Samurai == null)
				&& (m_Kunoichi == null))
			{
				// This is reached after setEmpty or for data set without an owner; m_EnoughMPHP is
				// left unchanged here.
				CSTransform.SetSafeActive(m_CostRoot, false);
				return;
			}

			// 非表示の場合、自キャラとの比較だけは行う
			if (m_ShowCost == false)
			{
				// Example: in a quest, a 12 MP action with an owner at 8 MP gives m_EnoughMPHP
				// false, so the icon grays out even though no cost is shown. Outside a quest the
				// comparison is skipped and the flag is true.
				int Value = FlagHPCommand ? OwnerHP : OwnerMP;
				m_EnoughMPHP = m_isQuest ? Cost <= Value : true;
				CSTransform.SetSafeActive(m_CostRoot, false);
				return;
			}

			// 表示対象の場合

			switch (extraicon)
			{
				// Fixed commands never show a cost and always count as affordable.
				case eCommandActionIcon.Leave:
				case eCommandActionIcon.Guard:
				case eCommandActionIcon.Item:
				case eCommandActionIcon.Physical:
				{
					CSTransform.SetSafeActive(m_CostRoot, false);
					// いらない場合は何もせずreturn
					m_EnoughMPHP = true;
					return;
				}
			}

			CSTransform.SetSafeActive(m_CostRoot, true);

			// MPコスト
			bool IsHpCommand = FlagHPCommand;
			int CostMP = Cost;
			if (IsHpCommand == false)
			{
				// An MP command is affordable when MP equals the cost; for example MP 5 against
				// cost 5 passes.
				m_EnoughMPHP = m_isQuest ? OwnerMP >= CostMP : true;

				if (m_EnoughMPHP)
				{
					// Costs below 10 use the _Space text variants, so a cost of 8 and a cost of 12
					// get different format strings from Text.Get.
					string format_identifier = CostMP < 10 ? "CommandMPCostFormat_Space" : "CommandMPCostFormat";
					m_CostLabel.text = string.Format(Text.Get(format_identifier), CostMP);
				}
				else
				{
					string format_identifier = CostMP < 10 ? "CommandMPCostFormatNotEnough_Space" : "CommandMPCostFormatNotEnough";
					m_CostLabel.text = string.Format(Text.Get(format_identifier), CostMP);
				}
			}
			else
			{
				// An HP command needs strictly more HP than its cost; for example HP 5 against
				// cost 5 fails, so spending the cost can never bring HP to zero.
				m_EnoughMPHP = m_isQuest ? OwnerHP > CostMP : true;
				if (m_EnoughMPHP)
				{
					string format_identifier = CostMP < 10 ? "CommandHPCostFormat_Space" : "CommandHPCostFormat";
					m_CostLabel.text = string.Format(Text.Get(format_identifier), CostMP);
				}
				else
				{
					string format_identifier = CostMP < 10 ? "CommandHPCostFormatNotEnough_Space" : "CommandHPCostFormatNotEnough";
					m_CostLabel.text = string.Format(Text.Get(format_identifier), CostMP);
				}
			}

			// The title label switches between the MP and HP captions to match the cost shown
			// above.
			m_CostTitleLabel.text = (IsHpCommand == false ) ? Text.Get("CommonMPTitle") : Text.Get("CommonHPTitle");
		}

		/// <summary>
		/// 使用回数
		/// </summary>
		private void updateCount()
		{
			// 表示要素決め
			eCommandActionIcon extraicon = (eCommandActionIcon)ExtraIcon;
			if (extraicon == eCommandActionIcon.Transparence)
			{
				extraicon = Icon;
			}

			// 使用回数不要なコマンドはここで弾く
			if ((m_Samurai == null)
				|| (m_isQuest == false))
			{
				// Usage counts are shown only for samurai actions during a quest; kunoichi data
				// always clears m_Samurai, so it never shows a count.
				CSTransform.SetSafeActive(m_CountRoot, false);
				return;
			}

			switch (extraicon)
			{
				case eCommandActionIcon.Leave:
				case eCommandActionIcon.Guard:
				case eCommandActionIcon.Item:
				case eCommandActionIcon.Physical:
				{
					CSTransform.SetSafeActive(m_CountRoot, false);
					// いらない場合は何もせずreturn
					return;
				}
			}

			// 表示対象の場合
			CSTransform.SetSafeActive(m_CountRoot, true);

			// Because m_Samurai is set here, m_IconData must also be set; getCommand looks the
			// action up by that data's ID.
			cSamuraiCommand SamuraiCommand = m_Samurai.getCommand(m_IconData.ID);

			// 使用回数
			int UsageCount = m_IconData.UsageCount;
			m_UsageCountLimit = false;

            // A table usage count of zero or less hides the counter and leaves the limit flag
            // false.
            if (UsageCount <= 0)
            {
				CSTransform.SetSafeActive(m_CountRoot, false);
			}
            else
            {
				CSTransform.SetSafeActive(m_CountRoot, true);

				int	CountValue = SamuraiCommand.getUsageCount();	// 武将データから必ず-1以上で獲得
				// Example: a remaining count of 0 sets the limit and uses the red text; 3 uses the
				// normal text. The field is written directly, not through the setter, so the fade
				// is refreshed only by the later updateExtraIcon color step.
				m_UsageCountLimit = CountValue <= 0;
				string	identifier = m_UsageCountLimit ? "CommandCountValue_Red" : "CommandCountValue";
				m_CountValue.text = string.Format( Text.Get( identifier ), CountValue );
			}
		}

		/// <summary>
		/// パスを得る
		/// </summary>
		protected override string	getIconPath( int icon )
		{
			// Icons are grouped by hundreds with three-digit padding; for example icon 1234 gives
			// folder command_icon_1200 and file command_icon_1234, and icon 57 gives
			// command_icon_000 and command_icon_057.
			return string.Format("Actor2D/CommandIcon/command_icon_{0:000}/command_icon_{1:000}", (icon/100)*100, icon );
		}

		private IEnumerator loadAtlas()
		{
			// IsLoading stays true until the base load has finished, whether or not an atlas was
			// obtained.
			m_IsLoading = true;

			// 表示要素決め
			int extraicon = ExtraIcon;
			if (extraicon == (int)eCommandActionIcon.Transparence)
			{
				extraicon = (int)Icon;
			}

			// The base class load fills m_AtlasAsset for the chosen icon number; the coroutine
			// yields until that load is done.
			yield return cGameManager.StartCoroutine(base.loadAtlas(extraicon));

			// If no atlas was obtained, the icon sprite stays hidden from updateExtraIcon.
			if (m_AtlasAsset != null)
			{
				m_iconSprite.atlas = m_AtlasAsset.UIAtlas;
				m_iconSprite.spriteName = "icon";
				CSTransform.SetSafeActive(m_iconSprite.cachedGameObject, true);
			}

			m_IsLoading = false;
		}

		/// <summary>
		/// アイコン作成
		/// </summary>
		public void setIconData(cCommandActionData iconData, cSamurai samurai = null, bool is_quest = false, bool show_cost = true, bool noUpdateIcon = false)
		{
			// 即時反映の時はすでに反映さされた物かをチェクする
			// バトル時などは変更は無いため、アイコン更新しない
			bool updateIcon = (iconData != m_IconData || m_Samurai != samurai) && !noUpdateIcon;

			// 表示
			CSTransform.SetSafeActive(m_iconSprite.gameObject, true);
			// updateIcon was computed before the fields below are overwritten, so it compares the
			// new data and samurai with the previous ones; passing noUpdateIcon keeps the existing
			// picture and fade.
			m_backSprite.spriteName = "command_icon_bg";

			m_IconData = iconData;
			m_Samurai = samurai;

			if (m_Samurai != null)
			{
				// With a samurai, iconData must be non-null. Without a samurai, m_IconIndex keeps
				// its earlier value, but Cost ignores it then.
				m_IconIndex = m_Samurai.getCommandActionIndex(m_IconData.ID);
			}

			m_isQuest = is_quest;
			m_ShowCost = show_cost;

			// 武将は、くのいちはここでリセットすること
			m_Kunoichi = null;
			m_IconDataKunoichi = null;

			// Cost runs before count, and both run before the icon, because the icon's color step
			// reads the flags these two set.
			updateCost();
			updateCount();

			// When the icon is not rebuilt, the gray fade is also not recomputed here.
			if (updateIcon)
			{
				updateExtraIcon();
			}
		}

		/// <summary>
		/// アイコン作成
		/// </summary>
		public void setIconData(cKunoichiCommandData iconData, cKunoichi kunoichi = null, bool is_quest = false, bool show_cost = true)
		{
			// 表示
			CSTransform.SetSafeActive(m_iconSprite.gameObject, true);
			m_backSprite.spriteName = "command_icon_bg";

			// 武将
			m_IconData = null;
			
			m_isQuest = is_quest;
			m_ShowCost = show_cost;

			// くのいちデータ
			m_IconDataKunoichi = iconData;
			m_Kunoichi = kunoichi;

			// 綺麗にするため回数だけnull
			m_Samurai = null;

			// m_Samurai was cleared above, so updateCount always hides the counter; the icon is
			// always rebuilt for kunoichi data.
			updateCost();
			updateCount();
			updateExtraIcon();
		}

        public void	setIconDataFull( cCommandActionData iconData, cSamurai samurai, bool isLock = false )
        {
            // This is a non-quest set with the cost shown that never skips the icon rebuild, so
            // the cost check always passes.
            setIconData( iconData, samurai, false, true, false );
            dispLock( isLock );
            // This also covers a null samurai, where updateCost returns without assigning the
            // flag; setGray(false) then clears the fade unless the action is disabled or used up.
            m_EnoughMPHP = true;
            setGray( false );
        }

		/// <summary>
		/// カラのアイコン作成
		/// </summary>
		public void	setEmpty()
		{
			// Clearing both data fields makes Icon, Cost and the ban logic fall back to their
			// empty-data results. m_Samurai is left as it was.
			m_IconData = null;
			m_IconDataKunoichi = null;

			CSTransform.SetSafeActive(m_iconSprite.gameObject, false);
			CSTransform.SetSafeActive(m_CostRoot, false);
			CSTransform.SetSafeActive(m_CountRoot, false);
			m_backSprite.spriteName = "sd_command_dodai";

			// An empty slot counts as affordable, so isUseable then depends only on isEnable and
			// the usage limit.
			m_EnoughMPHP = true;
		}

        /// <summary>
        /// ロック表示/非表示
        /// </summary>
        /// <param name="disp">true:表示 / false:非表示</param>
        public void	dispLock( bool disp )
        {
            CSTransform.SetSafeActive( m_lockSprite.gameObject, disp );
        }

        /// <summary>
        /// 迷彩表示/非表示
        /// </summary>
        /// <param name="disp">true:表示 / false:非表示</param>
        public void	dispBan( bool disp )
        {
            CSTransform.SetSafeActive( m_banSprite.gameObject, disp );
        }

		/// <summary>
		/// 武将情報を参照して迷彩状態にするか
		/// </summary>
		/// <param name="samurai"></param>
		public void setBanStatus(cSamurai samurai)
		{
			// 武将が不明な場合はしない
			if (null == samurai)
			{
				CSTransform.SetSafeActive(m_banSprite.gameObject, false);
				return;
			}
			// The three samurai status checks map directly to the incapacitate, ban physical and
			// ban magic parameters.
			setBanStatus(samurai.checkBattleStatusIncapacitate(), samurai.checkBattleStatusBanPhysical(), samurai.checkBattleStatusBanMagic());
		}

        /// <summary>
        /// 迷彩状態にする
        /// </summary>
        /// <param name="isIncapacitate">無効化アイコンを出すかどうか</param>
        /// <param name="isBanPhysical">通常攻撃を無効化するかどうか</param>
		/// <param name="isBanMagic">特技を無効化するかどうか</param>
        public void setBanStatus( bool isIncapacitate, bool isBanPhysical, bool isBanMagic )
		{
			// Without action data nothing can be banned, so the overlay is hidden and isEnable is
			// left as it is.
			if (null == m_IconData && null == m_IconDataKunoichi)
			{
				CSTransform.SetSafeActive(m_banSprite.gameObject, false);
				return;
			}

			// アイコン有効/無効
			bool is_use = false;

			// Example: a Physical action with isBanPhysical true shows the ban overlay and sets
			// isEnable false. Because the final step only ANDs, this method can disable an icon
			// but never re-enables it; that needs isEnable = true.
			switch (AttackType)
			{
				case eAttackType.Physical:
					{
						// 物理属性
						is_use = isBanPhysical || isIncapacitate;
						CSTransform.SetSafeActive(m_banSprite.gameObject, is_use);
					}
					break;
				case eAttackType.Magic:
					{
						// 魔法属性
						is_use = isBanMagic || isIncapacitate;
						CSTransform.SetSafeActive(m_banSprite.gameObject, is_use);
					}
					break;
				default:
					{
						// 上記以外全て禁止対象
						is_use = isIncapacitate;
						CSTransform.SetSafeActive(m_banSprite.gameObject, is_use);
					}
					break;
			}

			//選択不可フラグに反映
			isEnable = isEnable && !is_use;

			return;
		}

        public void setGray(bool gray)
        {
			// グレイアウト時の段ボール表示をやめるので、明示的なブール表示に置き換える
            if (gray)
            {
                CSTransform.SetSafeActive(m_FadeSprite.gameObject, true);
            }
            else
            {
                // Removing the forced gray falls back to isUseable alone, without the
                // fixed-command exceptions in updateExtraIconColor.
                CSTransform.SetSafeActive( m_FadeSprite.gameObject, !isUseable );
            }
        }

        public void setMultiNext(UISprite sprite)
        {
            m_MultiNext = sprite;

            // The new sprite gets its layer from the depth last given to SetDepth, which is 0 if
            // SetDepth was never called.
            this.SetDepth(m_Depth);
        }

        public void SetMax(bool isUseable)
        {
        }
    }
}
