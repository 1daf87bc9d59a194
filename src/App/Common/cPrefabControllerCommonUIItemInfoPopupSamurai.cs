/*
 * Shows a samurai detail popup with a status panel, the weapon thumbnail and effect icon, three
 * skill icons, leader skill text, and five command icons that can open a detail sub-popup.
 * ExecSamuraiDetailPopUp drives the life cycle: create builds the sub-controllers and the window,
 * Start marks initialization done, and execute fills the data through openSamurai and updateParam
 * and then loops each frame. Update turns presses into shared fields that the execute loop reads
 * to open, switch or close the sub-popup, or to leave. The caller then destroys the popup.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Generic;
using System.Collections.Generic;

namespace Samurai.App.Common
{

	public class cPrefabControllerCommonUIItemInfoPopupSamurai : aPrefabController
	{
		/// <summary>
		/// ComMax matches the five command slots 2 to 6 read in SetActionCommand; SkillMax matches
		/// the three Skill1Parent to Skill3Parent anchors.
		/// </summary>
		private	const int ComMax	=	5;
		private	const int SkillMax = 3;
		/// <summary>
		/// Added to a skill index to form m_OpenCommandNum, so skill 0 gives 5 and skill 2 gives 7.
		/// </summary>
		private const int SKILL_ARROW_INDEX = 5;

		//--------------------------

		protected cSamuraiCommand[] m_SamuraiCommand;
		protected	cSamurai m_Samurai;	// 対象のサムライ

		//アクションコマンド
		protected cPrefabControllerCommonUICommandSkillPopUp 	m_UICommandSkillPopUp;
		/// <summary>
		/// Entry pressed in the latest Update, or -1 for none: command icon i gives i+2 and skill
		/// icon i gives i.
		/// </summary>
		protected int	m_OpenCommandDetail;
		protected int	m_OpenCommandNum;

        protected bool m_PressButton;
        cMbUICommonSamuraiCommandList m_mbCommandList;

        UILabel m_LeaderSkillName;
        UILabel m_LeaderSkillText;

        // 出撃ボタン
        cMbUIControlButton m_Button;

        // ステータスウィンドウ
        GameObject m_StatusWindow;


        //--------
		protected enum SendPopupStatus
		{
			Skill,
			Command
		}

		/// <summary>
		/// Records which kind of icon set m_OpenCommandDetail, which decides whether execute calls
		/// setSkill or set.
		/// </summary>
		protected	SendPopupStatus	m_sendMode;

		/// <summary>
		/// Skill popups take x from DialogOffset and y from DialogSkillOffset, giving (190, 102);
		/// command popups use (190, -29).
		/// </summary>
		protected  static readonly Vector2 DialogOffset = new Vector2(190, -29);
		protected  static readonly Vector2 DialogSkillOffset = new Vector2(190, 102);

    

        protected	cMbUIControlButton	m_PopUpCancelButton;
        protected	bool				m_PressPopUpCancel;


        //更新用フラグ
        bool m_UpdateState;

		//サムネイルデータ
		cMbUICommonSamuraiStatus	m_SamuraiStatus;
		protected	cPrefabControllerCommonItemThumb	m_WeaponThumb;
		
		//プレハブ
        GameObject						m_WeaponThumbPos;
		UISprite						m_WeaponEffectIcon;
		GameObject						m_WeaponObject;
		GameObject						m_NoWeaponObject;
        /// <summary>
        /// The icon arrays start empty and are filled by createArray in create.
        /// </summary>
        cPrefabControllerCommonUICommandSkillButton[]	m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton[SkillMax];
		protected cPrefabControllerCommonUICommandSkillButton[]	m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[ComMax];
		GameObject[]	m_SkillParent = new GameObject[SkillMax];

        bool m_isHome;
        bool m_isQuest;
        GameObject m_NoLeaderSkillObject;
        GameObject m_NoSkillObject;
        GameObject m_NoCommandObject;

        


		public cPrefabControllerCommonUIItemInfoPopupSamurai(aSceneController parentScene) : base(parentScene)
		{
			//各配列の初期化
			m_SamuraiCommand = new cSamuraiCommand[ComMax];
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public virtual IEnumerator create( bool is_home, bool is_quest, eLayer layer = eLayer.UI )
		{
            m_isHome = is_home;
            m_isQuest = is_quest;

			cResourceManager rm = this.ParentScene.ResourceManager;
            // The preloader starts before the icon buttons are built and is released only after
            // all pooled creations have finished.
            cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader(cCommandSkillButtonPreloader.eMode.All);
            preloader.StartLoad(rm);

            while (preloader.IsLoading)
            {
                yield return null;
            }


            System.Collections.ArrayList corList = new System.Collections.ArrayList();
            
            //アクションコマンドポップアップ生成
            m_UICommandSkillPopUp = new cPrefabControllerCommonUICommandSkillPopUp(ParentScene);
            // Creations are pooled into corList rather than awaited one by one; the loop below
            // yields each frame while cCoroutine.Run(corList) returns true.
            cCoroutine.Pool(m_UICommandSkillPopUp.create(), corList);
            
            //サムネイル
            m_WeaponThumb = new cPrefabControllerCommonItemThumb(ParentScene);
            cCoroutine.Pool(m_WeaponThumb.create(layer, 0.7f), corList);

            //サムライコマンド
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_CommandIcon, true, -1.0f, layer), corList);

            //スキル
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_SkillIcon, false, -1.0f, layer), corList);
            
            //終了まで待つ
            while (cCoroutine.Run(corList))
            {
                yield return null;
            }

            preloader.Release();

			//ウインドウ
			cAssetBundle ab = rm.Load("UI/Common/UIItemInfoPopupSamurai");

			while( ab.IsLoading )	{ yield return null; }
			// The window must exist before the block below, which uses m_WeaponThumbPos and
			// m_SkillParent that Awake fills from this window's indexer.
			rm.InstantiatePrefabUI(ab.Object, this, layer);
            ab.Unload(false);
            {

                //ルートゲームオブジェクトにUpdateControllerをセット
                m_UICommandSkillPopUp.setRootObject(this.Object, false);

                //サムネイル
                m_WeaponThumb.setButtonMode( eBtnInputMode.NoInput );
                // The thumbnail is moved under the weapon slot, placed at its origin, and
                // registered as a child controller of this popup.
                m_WeaponThumb.Object.transform.parent = m_WeaponThumbPos.gameObject.transform;
                m_WeaponThumb.Object.transform.localPosition = Vector3.zero;
                this.AddChildPrefabController(m_WeaponThumb);

                //スキルアイコン等の親ゲームオブジェクトにUpdateControllerをセットして、ポジションの調整
                for (int i = 0; i < m_SkillIcon.Length; i++)
                {
                    // Skill icon i goes under anchor Skill{i+1}Parent.
                    m_SkillIcon[i].setRootObject(m_SkillParent[i], false);
                    SetSkillIconPos(m_SkillIcon[i]);
                }
            }
		}
		/// <summary>
		/// 後始末
		/// </summary>
		public override void OnDestroy()
		{
			// The atlas release is started but not awaited, and the command icons are destroyed
			// right away; null entries are skipped.
			cGameManager.StartCoroutine( releaseAtlas () );
			for( int i = 0; i < m_CommandIcon.Length; i++ )
			{
				if( m_CommandIcon[i] != null )
					m_CommandIcon[i].Destroy(true);
			}
		}
		//スキルアイコンの座標調整
		void SetSkillIconPos(cPrefabControllerCommonUICommandSkillButton icon)
		{
			icon.Object.transform.localPosition = Vector3.zero;
			this.AddChildPrefabController (icon);
		}
        //------------

		/// <summary>
		/// 実行処理
		/// </summary>
		public IEnumerator execute(cSamurai samurai)
		{
			//初期化が終わるまで待つ
			while( !IsInitialize ){ yield return null; }

            // currentcommand holds the entry the sub-popup is showing, or -1 while it is closed.
            bool loop = true;
			int currentcommand = -1;

			yield return cGameManager.StartCoroutine( openSamurai(samurai) );
			yield return cGameManager.StartCoroutine(loadAtlas ());
			

			//表示
			m_OpenCommandDetail = currentcommand;
            this.Show(0);
            SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
            // One frame passes after the window opens before the command icons are shown.
            yield return null;
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				m_CommandIcon[i].Show (0f);
			}

			while (loop)
            {
                // Each pass yields one frame before it reads the flags that Update writes.
                yield return null;
                if (m_OpenCommandDetail >= 0)
                {
					// Selecting the entry already shown closes the sub-popup again.
					if ( currentcommand == m_OpenCommandDetail )
					{
						m_UICommandSkillPopUp.Hide(0.0f);
						CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
						m_PopUpCancelButton.Reset ();
                        SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
                        currentcommand = -1;
					}
					else
					{
						// Switching to another entry while the sub-popup is open only swaps its
						// content; the open sound and the cancel button are set only when it was
						// hidden.
						if (!m_UICommandSkillPopUp.IsShow)
						{
							m_UICommandSkillPopUp.Show (0f);
							CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, true);
                            SoundManager.PlaySE("se002");
                        }
						
						currentcommand = m_OpenCommandDetail;
						switch(m_sendMode)
						{
							case SendPopupStatus.Skill:
								Vector2 offset = DialogOffset;
								Vector2 offset2 = new Vector2(offset.x, DialogSkillOffset.y);
								//スキルポップアップ
								m_UICommandSkillPopUp.setSkill(m_Samurai, m_OpenCommandDetail, offset2);
								break;
							case SendPopupStatus.Command:
								//コマンドポップアップ
								m_UICommandSkillPopUp.set(m_Samurai, m_OpenCommandDetail, DialogOffset, true);
								break;
						}
					}
                }
                else if (m_PressButton || m_PressPopUpCancel || BackButton)
                {
                    if (m_UICommandSkillPopUp.IsShow)
                    {
                        m_UICommandSkillPopUp.Hide(0.0f);
						CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
						m_PopUpCancelButton.Reset ();
                        SoundManager.PlaySE(ePermanentlySE.se003_Cancel);

						currentcommand = -1;
                    }
                    else if (!m_PressPopUpCancel)
                    {
	                    loop = false;
	                    break;
	                }
				}
			}
		
			this.Hide(0.0f);
            SoundManager.PlaySE(ePermanentlySE.se003_Cancel);

			// Waits for the hide animation before clearing the debug callback that openSamurai
			// registered.
			while ( IsPlaying ){ yield return null; }

            this.GenericUI.ClearDebugTextCallback();
        }
		//--------

		/// <summary>
		/// 武装している対象のサムライ情報を更新
		/// </summary>
		public IEnumerator openSamurai(cSamurai samurai)
		{
			// ウェポンモデルがあったら先に解放する
			if (m_WeaponThumb.Weapon != null)
				yield return cGameManager.StartCoroutine( m_WeaponThumb.releaseAtlas() );

			m_Samurai = samurai;

            // leader is passed as true; the friend and guest arguments come from the samurai's
            // Guest and Friend flags.
            updateParam( true, ! m_Samurai.Guest, m_Samurai.Friend );

            yield return cGameManager.StartCoroutine (loadAtlas());

            this.GenericUI.ClearDebugTextCallback();
			this.GenericUI.SetDebugTextCallback( new cPrefabControllerGenericUIDebug.Callback(this.DebugCallback));
        }
		public IEnumerator loadAtlas()
		{
			yield return cGameManager.StartCoroutine( m_WeaponThumb.loadAtlas() );
		}
		public IEnumerator releaseAtlas()
		{
			yield return cGameManager.StartCoroutine (m_WeaponThumb.releaseAtlas ());
		}
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            m_childHideOff = true;

            cMbUIControlIndexer inx = this.Object.GetComponent<cMbUIControlIndexer>();

            for (int i = 0; i < SkillMax; i++)
            {
                // Anchors are named from 1, so index i looks up Skill{i+1}Parent.
                m_SkillParent[i] = inx.getGameObject(string.Format("Skill{0}Parent", i + 1));
            }

            m_LeaderSkillName = inx.getGameObject("LeaderSkill/Name").GetComponent<UILabel>();
            m_LeaderSkillText = inx.getGameObject("LeaderSkill/Text").GetComponent<UILabel>();

            m_PopUpCancelButton = inx.getComponent<cMbUIControlButton>("PopUpCancelButton");

            // 出撃ボタン
			m_Button		= inx.getGameObject("Front").GetComponent<cMbUIControlButton>();

			//サムライコマンドのリスト
			m_mbCommandList = inx.getComponent<cMbUICommonSamuraiCommandList>("mbCommandList");
			//ステータス用のパネル
			m_SamuraiStatus = inx.getComponent<cMbUICommonSamuraiStatus>("mbSamuraiStatus");
		   
            //武器
		    m_WeaponThumbPos = inx.getGameObject("IconParent_weapon");
		    m_WeaponEffectIcon = inx.getComponent<UISprite> ("WeaponEffectIcon");

			m_WeaponObject = inx.getGameObject ("WeaponObject");
			m_NoWeaponObject = inx.getGameObject ("NoWeaponObject");

            m_NoLeaderSkillObject = inx.getGameObject("NoLeaderSkill");
            m_NoSkillObject = inx.getGameObject("NoSkill");
            m_NoCommandObject = inx.getGameObject("NoCommand");


            this.ShowInit();
        }


        public void updateParam( bool leader, bool friend = false, bool guest = false )
        {
            // Does nothing until openSamurai has set m_Samurai.
            if (m_Samurai == null) { return; }

            cGameParamManager gpm = GameManager.ParamManager;

            // ウインドウ
            m_SamuraiStatus.SetSamurai( m_Samurai, null );

            //----

            // 武器
            cWeapon weapon = m_Samurai.getWeapon();
            // Exactly one of the weapon object and the no-weapon object is left active.
            if (weapon != null)
            {
                m_WeaponObject.SetActive(true);
                m_NoWeaponObject.SetActive(false);

                m_WeaponThumb.setWeapon(weapon, false, eItemThumbType.None);
                m_WeaponEffectIcon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(weapon.Effect);
            }
            else
            {
                m_WeaponObject.SetActive(false);
                m_NoWeaponObject.SetActive(true);
            }


            //-------

            // コマンドとスキルの表示
			int commandnum = 0;
			// commandnum counts skill slots whose skill isn't None, and NoSkill is shown only when
			// all three are None; every icon still gets SetSkillData.
			for( int i = 0; i < m_SkillIcon.Length; ++i )
			{
				eSamuraiSkill skill = m_Samurai.getSamuraiSkill(i, false);
				if (skill != eSamuraiSkill.None)
				{
					++commandnum;
				}
				m_SkillIcon[i].SetSkillData( m_Samurai, i );
			}
            CSTransform.SetSafeActive(m_NoSkillObject, commandnum == 0);


            // リーダースキル
            eLeaderSkill leaderskill = m_Samurai.getLeaderSkill();
            cLeaderSkillData dat = gpm.getLeaderSkillData(leaderskill);
            // Leader skill text needs both a skill and its data; without either, both labels are
            // emptied and NoLeaderSkill is shown.
            if (leaderskill != eLeaderSkill.None && dat != null)
            {
                // リーダーを担当しているか or (友達である AND ゲストでない)
                if (leader || (friend && guest != false))
                {
                    m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), dat.Name);
                    m_LeaderSkillText.text = dat.Flavor;
                }
                else
                {
                    if (guest)
                    {
                        m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormatNoEffect"), dat.Name);
                        m_LeaderSkillText.text = Text.Get("CommonSamuraiLeaderSkillFlavorNotFriend");
                    }
                    else
                    {
                        m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormatNoEffect"), dat.Name);
                        m_LeaderSkillText.text = Text.Get("CommonSamuraiLeaderSkillFlavorNotLeader");
                    }
                }

                CSTransform.SetSafeActive(m_NoLeaderSkillObject, false);
            }
            else
            {
                m_LeaderSkillName.text = string.Empty;
                m_LeaderSkillText.text = string.Empty;

                CSTransform.SetSafeActive(m_NoLeaderSkillObject, true);
            }

            // コマンドリスト
            SetActionCommand(m_Samurai);
        }
		public void SetActionCommand(cSamurai samurai)
		{
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				// Each command icon is handed to the list by position before SetParam fills them.
				m_mbCommandList.SetPrefabController(m_CommandIcon[i], i);
			}

            m_mbCommandList.ForHome = m_isHome;
            m_mbCommandList.ForQuest = m_isQuest;

			m_mbCommandList.SetParam(m_Samurai, false, true);
			int num = 0;
			// Slots 2 to 6 are the five command slots, matching the i+2 mapping in Update.
			for (int i = 2; i < 7; i++)
			{
				// num counts slots with a non-None action. When getCommandAction(i, false) returns
				// the same action, the command is also stored at position num, so a None slot
				// shifts later commands down. For example, actions only at slots 2 and 4 fill
				// positions 0 and 1 and leave num at 2.
				int index = num;

				eCommandAction action = m_Samurai.getCommandAction(i, true);
                if (action == eCommandAction.None)
                {
                    continue;
                }

				bool seted = (action == m_Samurai.getCommandAction(i, false));

                if (seted)
                {
                    m_SamuraiCommand[index] = m_Samurai.Command[i];
                    ++num;
                }
                else
                {
                    ++num;
                }
			}
            // NoCommand is shown only when all five slots have no action.
            CSTransform.SetSafeActive(m_NoCommandObject, num == 0);
		}
		//--------
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}
			//アニメーション中
			if (this.IsPlaying )
			{
				// While the popup is animating, the press flags keep their last values.
				return;
            }


			//コマンドスキルボタンのリリース状態
			m_OpenCommandDetail = -1;
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				// Command icons whose DetailIndex is -1 never open a detail.
				if (m_CommandIcon[i].Press && m_CommandIcon[i].DetailIndex != -1)
				{
					m_sendMode = SendPopupStatus.Command;
					m_OpenCommandDetail = i + 2;
					m_OpenCommandNum = m_CommandIcon[i].DetailIndex;
				}
			}
			for (int i = 0; i < m_SkillIcon.Length; i++)
			{
				if (m_SkillIcon[i].Press)
				{
					m_sendMode = SendPopupStatus.Skill;
					m_OpenCommandDetail = i;
					m_OpenCommandNum = SKILL_ARROW_INDEX + i;
				}
			}

            // 入るボタン
            m_PressButton = m_Button.State == eBtnState.Release;

            // ポップアップ閉じボタン
            m_PressPopUpCancel = m_PopUpCancelButton.State == eBtnState.Release | m_UICommandSkillPopUp.Cancel;

		}




        protected void DebugCallback(cPrefabControllerGenericUIDebug pc)
        {
            if (m_Samurai == null) { return; }
        }




        //+-------------------------

        /// <summary>
		/// PC表示処理
		/// </summary>
        public static IEnumerator
            ExecSamuraiDetailPopUp(cSamurai samurai,
                                   aSceneController parent,
                                   eLayer layer=eLayer.UI, 
                                   bool is_home = true,
                                   bool is_quest = false
            )
        {
            // A null samurai ends the coroutine without building anything.
            if (samurai == null) { yield break; }

            //サムライ詳細用のパラメータで死んでるサムライを、
            //出撃しないけど出撃扱いでステータスを更新しない　ホームモードのみ
		    //倒れているサムライを選択できないため修正はほぼ不要
            if (is_home) {
                samurai.updateMPAtQuestStart();
            }

            // UI
            parent.GenericUI.ShowLoading(true);
            cPrefabControllerCommonUIItemInfoPopupSamurai ui 
                = new cPrefabControllerCommonUIItemInfoPopupSamurai(parent);

            yield return cGameManager.StartCoroutine( ui.create( is_home, is_quest, layer ) );
            while (!ui.IsInitialize) { yield return null; }

            //------
            parent.GenericUI.ShowLoading(false);

            // ウインドウ処理
            yield return cGameManager.StartCoroutine( ui.execute( samurai ));

            // The popup is destroyed as soon as execute returns after the window closes.
            ui.Destroy(true);
            ui = null;

            yield break;
        }

	}
}
