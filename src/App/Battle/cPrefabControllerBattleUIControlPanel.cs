/*
 * Drives the battle control panel: the turn counter, the fast-forward, auto and command toggle
 * buttons, the turn and menu buttons, and the auto-battle status message. Awake looks up every
 * widget through the prefab's cMbUIControlIndexer by child name, and Start marks initialisation
 * complete. Each Update counts down the turn-animation timer, then, unless the controller is
 * playing, toggles the auto, fast-forward and command modes on their button presses. The three
 * mode flags are held here and exposed read-only; each setter also swaps the matching sprite name.
 * The turn and menu buttons are only polled by callers through their is...Pressed methods.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIControlPanel : aPrefabController
	{
		/// <summary>
		/// Group id that playTurn passes to m_tween.Play.
		/// </summary>
		private const int ANIMATION_GROUP_TURN = 200;
		/// <summary>
		/// After playTurn, TurnCheck reports the turn change as running for this many seconds.
		/// </summary>
		private const float TURN_ANIM_TIME = 1f; // 1sec

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_TurnButton;
		private cMbUIControlButton m_FFButton;
		private cMbUIControlButton m_AutoButton;
		private cMbUIControlButton m_CommandButton;
		private cMbUIControlButton m_MenuButton;
		private UISprite m_TurnSprite;
		private UISprite m_FFSprite;
		private UISprite m_AutoSprite;
		private UISprite m_CommandSprite;
		private UISprite m_MenuSprite;
		private UILabel m_TurnNumber;
		private cMbUIInOutAnimationTween m_tween;

		/// <summary>
		/// Seconds left of the turn-change animation; playTurn sets it, Update lowers it and clamps
		/// it at 0, and TurnCheck is true while it is above 0.
		/// </summary>
		private float m_TurnAnimTime;
		private bool m_isFFMode;
		private bool m_isAutoMode;
		private bool m_isCommand;

		/// <summary>
		/// Root of the auto-battle message; AutoNow and AutoCancel are its two alternative
		/// children, and only one of them is active at a time.
		/// </summary>
		private GameObject m_AutoMsgBase;
		private GameObject m_AutoCancel;
		private GameObject m_AutoNow;
		private cMbUICommonLineMessage m_AutoCancelL;
		private cMbUICommonLineMessage m_AutoNowL;

		public cPrefabControllerBattleUIControlPanel(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// 倍速を取得
		/// </summary>
		public bool isFFMode
		{
			get { return m_isFFMode; }
		}

		/// <summary>
		/// 自動戦闘を取得
		/// </summary>
		public bool isAutoMode
		{
			get { return m_isAutoMode; }
		}

		/// <summary>
		/// コマンドモードを取得
		/// </summary>
		public bool isCommand
		{
			get { return m_isCommand; }
		}

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_TurnButton = m_Indexer.getComponent<cMbUIControlButton>("TurnButton");
			m_FFButton = m_Indexer.getComponent<cMbUIControlButton>("FFButton");
			m_AutoButton = m_Indexer.getComponent<cMbUIControlButton>("AutoButton");
			m_CommandButton = m_Indexer.getComponent<cMbUIControlButton>("CommandButton");
			m_MenuButton = m_Indexer.getComponent<cMbUIControlButton>("MenuButton");
			m_TurnSprite = m_Indexer.getComponent<UISprite>("Turn");
			m_FFSprite = m_Indexer.getComponent<UISprite>("FF");
			m_AutoSprite = m_Indexer.getComponent<UISprite>("Auto");
			m_CommandSprite = m_Indexer.getComponent<UISprite>("Command");
			m_MenuSprite = m_Indexer.getComponent<UISprite>("Menu");

			// 自動メッセージ関係
			this.m_AutoMsgBase = m_Indexer.getGameObject("AutoBase");
			this.m_AutoNow = m_Indexer.getGameObject("AutoNow");
			this.m_AutoCancel = m_Indexer.getGameObject("AutoCancel");
			this.m_AutoNowL = this.m_AutoNow.GetComponent<cMbUICommonLineMessage>();
			this.m_AutoCancelL = this.m_AutoCancel.GetComponent<cMbUICommonLineMessage>();

			m_TurnNumber = m_Indexer.getComponent<UILabel>("TurnNumber");
			m_tween = this.Object.GetComponent<cMbUIInOutAnimationTween>();

			// Hiding the message here means it stays hidden until the first setAutoMode call shows
			// one of its two variants.
			this.HideAutoMsg();
			ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			// ターンを変えるアニメーション中
			if (m_TurnAnimTime > 0)
			{
				m_TurnAnimTime -= Time.deltaTime;
				if (m_TurnAnimTime < 0)
				{
					m_TurnAnimTime = 0f;
				}
			}

			if (IsPlaying == true)
			{
				return;
			}

			// Auto is toggled before command, so if both are pressed in the same frame,
			// setCommandMode picks the command sprite from the new auto state.
			if (isAutoButtonPressed() == true)
			{
				setAutoMode(!m_isAutoMode);
			}

			if (isFFButtonPressed() == true)
			{
				setFFMode(!m_isFFMode);
			}

			if (isCommandButtonPressed() == true)
			{
				setCommandMode(!m_isCommand);
			}
		}

		public override void Show(float delay = 0f)
		{
			base.Show(delay);
		}

		public override void Hide(float delay = 0f)
		{
			base.Hide(delay);
		}

		/// <summary>
		/// ターンの表示
		/// </summary>
		/// <param name="turn">表示したいターン数</param>
		public void SetTurn(int turn)
		{
			// Values above 99 are clamped and the label always gets at least two digits: 5 shows
			// as "05", 120 shows as "99".
			if (turn > 99)
			{
				turn = 99;
			}
			m_TurnNumber.text = String.Format("{0:00}", turn);
		}

		/// <summary>
		/// ターン切り替えのアニメーション
		/// </summary>
		public void playTurn()
		{
			// While the panel is hidden nothing plays and the timer is not set, so TurnCheck stays
			// false.
			if (IsShow == true)
			{
				m_tween.Play(ANIMATION_GROUP_TURN, null, false, true);
				m_TurnAnimTime = TURN_ANIM_TIME;
			}
		}

		/// <summary>
		/// ターンを切り替えるアニメーション中かの確認
		/// </summary>
		public bool TurnCheck()
		{
			return m_TurnAnimTime > 0f;
		}

		/// <summary>
		/// 倍速ボタンが押されているかの確認
		/// </summary>
		public bool isFFButtonPressed()
		{
			// A disabled button reports false even while held; EnableAutoModeButton,
			// EnableTurnButton and EnableMenuButton are what set this flag.
			if (m_FFButton.enabled == false)
			{
				return false;
			}
			return m_FFButton.Pressed;
		}

		/// <summary>
		/// コマンドボタンが押されているかの確認
		/// </summary>
		public bool isCommandButtonPressed()
		{
			if (m_CommandButton.enabled == false)
			{
				return false;
			}
			return m_CommandButton.Pressed;
		}

		/// <summary>
		/// 自動ボタンが押されているかの確認
		/// </summary>
		public bool isAutoButtonPressed()
		{
			if (m_AutoButton.enabled == false)
			{
				return false;
			}
			return m_AutoButton.Pressed;
		}

		/// <summary>
		/// ターンボタンが押されているかの確認
		/// </summary>
		public bool isTurnButtonPressed()
		{
			if (m_TurnButton.enabled == false)
			{
				return false;
			}
			return m_TurnButton.Pressed;
		}

		/// <summary>
		/// メニューボタンが押されているかの確認
		/// </summary>
		public bool isMenuButtonPressed()
		{
			if (m_MenuButton.enabled == false)
			{
				return false;
			}
			return m_MenuButton.Pressed;
		}

		/// <summary>
		/// 倍速モードをセット
		/// </summary>
		/// <param name="enable">trueで倍速、falseで通常</param>
		public void setFFMode(bool enable)
		{
			m_isFFMode = enable;
			m_FFSprite.spriteName = (enable == false) ? "ibtn_bt_speedup" : "ibtn_bt_speedup2";
		}

		/// <summary>
		/// コマンドモードをセット
		/// </summary>
		/// <param name="enable">trueでコマンド展開、falseで折りたたみ</param>
		public void setCommandMode(bool enable)
		{
			m_isCommand = enable;
			// The expanded command sprite depends on auto mode: "command3" when manual, "command2"
			// when auto. setAutoMode applies the same mapping, so the two stay consistent
			// whichever is called last.
			if (enable == true)
			{
				m_CommandSprite.spriteName = (m_isAutoMode == false) ? "ibtn_bt_command3" : "ibtn_bt_command2";
			}
			else
			{
				m_CommandSprite.spriteName = "ibtn_bt_command";
			}
		}

		/// <summary>
		/// 自動モードをセット
		/// </summary>
		/// <param name="enable">trueで自動、falseで手動</param>
		public void setAutoMode(bool enable)
		{
			m_isAutoMode = enable;
			m_AutoSprite.spriteName = (enable == false) ? "ibtn_bt_auto" : "ibtn_bt_auto2";

			// コマンド展開中ならコマンドボタンの表示を更新する
			if (this.m_isCommand == true)
			{
				this.m_CommandSprite.spriteName = (enable == false) ? "ibtn_bt_command3" : "ibtn_bt_command2";
			}

			// 自動をキャンセルの表示の更新
			if (enable == true)
			{
				this.ShowAutoNow();
			}
			else
			{
				this.ShowAutoCancel();
			}
		}

		/// <summary>
		/// 自動戦闘ボタンを操作できるか
		/// </summary>
		public void EnableAutoModeButton(bool enable)
		{
			// Greys the sprite and disables the button in one step, so the is...Pressed check also
			// returns false while greyed.
			m_AutoSprite.color = (enable == false) ? Color.gray : Color.white;
			m_AutoButton.enabled = enable;
		}

		/// <summary>
		/// ターンボタンを操作できるか
		/// </summary>
		public void EnableTurnButton(bool enable)
		{
			m_TurnSprite.color = (enable == false) ? Color.gray : Color.white;
			m_TurnButton.enabled = enable;
		}

		/// <summary>
		/// メニューボタンを操作できるか
		/// </summary>
		public void EnableMenuButton(bool enable)
		{
			m_MenuSprite.color = (enable == false) ? Color.gray : Color.white;
			m_MenuButton.enabled = enable;
		}

		/// <summary>
		/// 自動メッセージを表示OFFにする
		/// </summary>
		public void HideAutoMsg()
		{
			// The null check guards against a prefab that has no "AutoBase" child.
			if (this.m_AutoMsgBase != null)
				CSTransform.SetSafeActive(this.m_AutoMsgBase, false);
		}

		/// <summary>
		/// 自動メッセージを表示ONにする
		/// </summary>
		public void ShowAutoMsg()
		{
			if (this.m_AutoMsgBase != null)
				CSTransform.SetSafeActive(this.m_AutoMsgBase, true);
		}

		/// <summary>
		/// 自動中 と表示する
		/// </summary>
		public void ShowAutoNow()
		{
			// The root is activated first because Awake hid it. Then exactly one child and its
			// line-message component are enabled, and the other pair is turned off.
			this.ShowAutoMsg();
			CSTransform.SetSafeActive(this.m_AutoNow, true);
			CSTransform.SetSafeActive(this.m_AutoCancel, false);

			this.m_AutoNowL.enabled = true;
			this.m_AutoCancelL.enabled = false;
		}

		/// <summary>
		/// 自動解除 と表示する
		/// </summary>
		public void ShowAutoCancel()
		{
			this.ShowAutoMsg();
			CSTransform.SetSafeActive(this.m_AutoNow, false);
			CSTransform.SetSafeActive(this.m_AutoCancel, true);

			this.m_AutoNowL.enabled = false;
			this.m_AutoCancelL.enabled = true;
		}
	}
}
