/*
 * Builds, and later releases, every controller of the solo battle UI on top of
 * aBattleUIBaseLoader. createPrefab has to run first. It calls the base version, then creates each
 * controller with the parent scene and attaches it to a prefab object through the scene's resource
 * manager on the UI layer. The fields keep those controllers and the read-only properties hand
 * them out, so before createPrefab they yield null or arrays of nulls. Destroy walks the same
 * fields, calls Destroy(true) on each controller, nulls the field and calls the base Destroy last.
 */
using System;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    /// <summary>
    /// m_ParentScene, m_ObjOrderItem and m_ObjHexIcon are inherited from aBattleUIBaseLoader.
    /// HexIcon, IconAnchor and CommandActionMax override base members, so code that reaches them
    /// through the base type gets this class's six-slot command row.
    /// </summary>
    public class cBattleUISoloLoader : aBattleUIBaseLoader
    {
        /// <summary>
        /// COMMAD_ACTION_MAX sets the length of both m_HexIcon and m_IconAnchor and is the value
        /// CommandActionMax returns. Changing it changes how many hex icons createPrefab builds.
        /// </summary>
        private const int COMMAD_ACTION_MAX = 6;
        /// <summary>
        /// Passed to SetDepth on every hex icon right after that icon is attached.
        /// </summary>
        private const int COMMAND_ICON_DEPTH = 3;

        private cPrefabControllerBattleUIStart m_UIStart;
        private cPrefabControllerBattleUIOrderCursor m_OrderCursor;
        private cPrefabControllerBattleUIMainOrderMenu m_OrderMenu;

        private cPrefabControllerBattleUIOrderCursor m_TurnCursor;
        /// <summary>
        /// Ten slots here and in m_TurnOrderItem, paired by index. createPrefab and Destroy both
        /// loop over a literal 10 rather than the array length, so any change to the count has to
        /// be made in all four places by hand.
        /// </summary>
        private cPrefabControllerBattleUIStatusItem[] m_TurnStatusItem = new cPrefabControllerBattleUIStatusItem[10];
        private cPrefabControllerBattleUIOrderItem[] m_TurnOrderItem = new cPrefabControllerBattleUIOrderItem[10];

        private cPrefabControllerCommonUIHexIcon[] m_HexIcon = new cPrefabControllerCommonUIHexIcon[COMMAD_ACTION_MAX];
        private GameObject[] m_IconAnchor = new GameObject[COMMAD_ACTION_MAX];
        private cPrefabControllerBattleUITeamOrder m_TeamOrder;

        /// <summary>
        /// One panel per enemy slot. Each panel gets the UIMain passed to createPrefab, assigned
        /// after its prefab is attached.
        /// </summary>
        private cPrefabControllerBattleUIEnemyStatus[] m_EnemyStatus = new cPrefabControllerBattleUIEnemyStatus[cBattleUIUtility.EnemyMax];
        private cPrefabControllerBattleUITargetOne[] m_TargetOne = new cPrefabControllerBattleUITargetOne[cBattleUIUtility.EnemyMax];
        /// <summary>
        /// Filled together with m_TargetOne at the same index. The items use the same
        /// m_ObjOrderItem template as the turn items, but both constructor flags are false, and
        /// each item gets a copy of the SamuraiStatus object as its status icon.
        /// </summary>
        private cPrefabControllerBattleUIOrderItem[] m_SamuraiItem = new cPrefabControllerBattleUIOrderItem[cBattleUIUtility.SamuraiMax];

        private cPrefabControllerBattleUIEnemySkillActivate m_EnemySkillActivate;

        private cPrefabControllerBattleUICommandInfo m_CommandInfo;
        private cPrefabControllerBattleUICommandMenu3 m_Command3;
        private cPrefabControllerBattleUIControlPanel m_ControlPanel;

        private cPrefabControllerBattleUIWave m_WaveAnnounce;
        private cPrefabControllerBattleUITargetAllEnemy m_TargetAllEnemy;

        /// <summary>
        /// Only forwards to the base loader; no controller exists until createPrefab runs.
        /// </summary>
        public cBattleUISoloLoader(aSceneController parentScene, UnityEngine.Object obj)
            :
            base(parentScene, obj)
        {

        }

        #region Properties

        public cPrefabControllerBattleUIStart UIStart
        {
            get { return m_UIStart; }
        }

        public cPrefabControllerBattleUIOrderCursor OrderCursor
        {
            get { return m_OrderCursor; }
        }

        public cPrefabControllerBattleUIMainOrderMenu OrderMenu
        {
            get { return m_OrderMenu; }
        }

        public cPrefabControllerBattleUIOrderCursor TurnCursor
        {
            get { return m_TurnCursor; }
        }

        /// <summary>
        /// The arrays are returned as the loader's own instances, so writing an element through a
        /// property replaces that slot in the loader too.
        /// </summary>
        public cPrefabControllerBattleUIStatusItem[] TurnStatusItem
        {
            get { return m_TurnStatusItem; }
        }

        public cPrefabControllerBattleUIOrderItem[] TurnOrderItem
        {
            get { return m_TurnOrderItem; }
        }

        /// <summary>
        /// Returns 6, the same constant that sets the lengths of HexIcon and IconAnchor.
        /// </summary>
        public override int CommandActionMax
        {
            get { return COMMAD_ACTION_MAX; }
        }

        public override cPrefabControllerCommonUIHexIcon[] HexIcon
        {
            get { return m_HexIcon; }
        }

        public override GameObject[] IconAnchor
        {
            get { return m_IconAnchor; }
        }

        public cPrefabControllerBattleUITeamOrder TeamOrder
        {
            get { return m_TeamOrder; }
        }

        public cPrefabControllerBattleUIEnemyStatus[] EnemyStatus
        {
            get { return m_EnemyStatus; }
        }

        public cPrefabControllerBattleUITargetOne[] TargetOne
        {
            get { return m_TargetOne; }
        }

        public cPrefabControllerBattleUIOrderItem[] SamuraiItem
        {
            get { return m_SamuraiItem; }
        }



        public cPrefabControllerBattleUIEnemySkillActivate EnemySkillActivate
        {
            get { return m_EnemySkillActivate; }
        }

        public cPrefabControllerBattleUICommandInfo CommandInfo
        {
            get { return m_CommandInfo; }
        }

        public cPrefabControllerBattleUICommandMenu3 Command3
        {
            get { return m_Command3; }
        }

        public cPrefabControllerBattleUIControlPanel ControlPanel
        {
            get { return m_ControlPanel; }
        }


        public cPrefabControllerBattleUIWave WaveAnnounce
        {
            get { return m_WaveAnnounce; }
        }

        public cPrefabControllerBattleUITargetAllEnemy TargetAllEnemy
        {
            get { return m_TargetAllEnemy; }
        }

        #endregion

        /// <summary>
        /// base.createPrefab runs before anything here, and the resource manager is read once into
        /// rm. getCopyObject is called once per controller even when a name repeats, while
        /// getGameObject serves the controllers that are built only once.
        /// </summary>
        public override void createPrefab(cPrefabControllerBattleUIMain UIMain)
        {
            base.createPrefab(UIMain);

            cResourceManager rm = m_ParentScene.ResourceManager;

            //チームオーダー
            m_TeamOrder = new cPrefabControllerBattleUITeamOrder(m_ParentScene);
            // Every controller in this method is attached on eLayer.UI.
            rm.AttachPrefabUI(getCopyObject("UITeamOrder"), m_TeamOrder, eLayer.UI);

            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                //敵のステータス
                m_EnemyStatus[i] = new cPrefabControllerBattleUIEnemyStatus(m_ParentScene);
                rm.AttachPrefabUI(getCopyObject("UIEnemyStatus"), m_EnemyStatus[i], eLayer.UI);
                // UIMain is assigned only after the prefab is attached.
                m_EnemyStatus[i].UIMain = UIMain;
            }

            // Each pass builds a TargetOne and a SamuraiItem for the same slot index.
            for (int i = 0; i < cBattleUIUtility.SamuraiMax; i++)
            {
                //ターゲット項目
                m_TargetOne[i] = new cPrefabControllerBattleUITargetOne(m_ParentScene);
                rm.AttachPrefabUI(getCopyObject("UITargetOne"), m_TargetOne[i], eLayer.UI);
                m_TargetOne[i].UIMain = UIMain;

                //選択項目
                m_SamuraiItem[i] = new cPrefabControllerBattleUIOrderItem(m_ParentScene, false, false);
                rm.AttachPrefabUI(getCopyObject(m_ObjOrderItem), m_SamuraiItem[i], eLayer.UI);
                // The status icon is added only after the order item itself has been attached.
                m_SamuraiItem[i].attachBattleStatusIcon(getCopyObject("SamuraiStatus"));
            }

            //敵スキル発動演出
            m_EnemySkillActivate = new cPrefabControllerBattleUIEnemySkillActivate(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UIEnemySkillActivate"), m_EnemySkillActivate, eLayer.UI);
            // Setup is called through the EnemySkillActivate property, which returns the field
            // assigned just above, after the prefab is attached.
            EnemySkillActivate.SetupOnCreate();

            //アクションの順番ウィンドウ
            m_UIStart = new cPrefabControllerBattleUIStart(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UIStart"), m_UIStart, eLayer.UI);

            //説明を表示する三角
            m_OrderCursor = new cPrefabControllerBattleUIOrderCursor(m_ParentScene);
            rm.AttachPrefabUI(getCopyObject("UIOrderCursor"), m_OrderCursor, eLayer.UI);


            //ターン表示の三角
            m_TurnCursor = new cPrefabControllerBattleUIOrderCursor(m_ParentScene);
            // Uses the same template name as the order cursor above; the turn cursor is a second,
            // separate controller of the same type.
            rm.AttachPrefabUI(getCopyObject("UIOrderCursor"), m_TurnCursor, eLayer.UI);

            //ターン並び上部アイコン、下部ステータス
            for (int i = 0; i < 10; i++)
            {
                // Shares the m_ObjOrderItem template with the samurai items but passes true as the
                // third constructor argument where those pass false.
                m_TurnOrderItem[i] = new cPrefabControllerBattleUIOrderItem(m_ParentScene, false, true);
                rm.AttachPrefabUI(getCopyObject(m_ObjOrderItem), m_TurnOrderItem[i], eLayer.UI);

                m_TurnStatusItem[i] = new cPrefabControllerBattleUIStatusItem(m_ParentScene);
                rm.AttachPrefabUI(getCopyObject("UIStatusItem"), m_TurnStatusItem[i], eLayer.UI);
            }


            //選択項目
            m_OrderMenu = new cPrefabControllerBattleUIMainOrderMenu(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UIMainOrderMenu"), m_OrderMenu, eLayer.UI);

            for (int i = 0; i < m_HexIcon.Length; i++)
            {
                m_HexIcon[i] = new cPrefabControllerCommonUIHexIcon(m_ParentScene);
                rm.AttachPrefabUI(getCopyObject(m_ObjHexIcon), m_HexIcon[i], eLayer.UI);
                // SetDepth is applied after attaching each of the COMMAD_ACTION_MAX icons.
                m_HexIcon[i].SetDepth(COMMAND_ICON_DEPTH);
            }

            //コントロールパネル
            m_ControlPanel = new cPrefabControllerBattleUIControlPanel(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UIControlPanel"), m_ControlPanel, eLayer.UI);

            //コマンド概要
            m_CommandInfo = new cPrefabControllerBattleUICommandInfo(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UICommandInfo"), m_CommandInfo, eLayer.UI);



            //Wave・ターン
            m_WaveAnnounce = new cPrefabControllerBattleUIWave(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UIWave"), m_WaveAnnounce, eLayer.UI);

            //クナ全体攻撃ボタン
            m_TargetAllEnemy = new cPrefabControllerBattleUITargetAllEnemy(m_ParentScene);
            rm.AttachPrefabUI(getGameObject("UITargetAllEnemy"), m_TargetAllEnemy, eLayer.UI);


            //コマンド3ボタン
            m_Command3 = new cPrefabControllerBattleUICommandMenu3(m_ParentScene);
            // Unlike the enemy status panels, this controller receives Loader and UIMain before
            // AttachPrefabUI instead of after it.
            m_Command3.Loader = this;
            m_Command3.UIMain = UIMain;
            rm.AttachPrefabUI(getGameObject("UICommandMenu3"), m_Command3, eLayer.UI);
        }


        /// <summary>
        /// Each guarded field is destroyed with Destroy(true) and then set to null, and a field
        /// that is already null is skipped. The base Destroy runs only after every controller made
        /// here has been released.
        /// </summary>
        public override void Destroy()
        {
            if (m_UIStart != null)
            {
                m_UIStart.Destroy(true);
                m_UIStart = null;
            }

            if (m_OrderCursor != null)
            {
                m_OrderCursor.Destroy(true);
                m_OrderCursor = null;
            }

            if (m_TurnCursor != null)
            {
                m_TurnCursor.Destroy(true);
                m_TurnCursor = null;
            }

            if (m_EnemySkillActivate != null)
            {
                m_EnemySkillActivate.Destroy(true);
                m_EnemySkillActivate = null;
            }

            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                if (m_EnemyStatus[i] != null)
                {
                    m_EnemyStatus[i].Destroy(true);
                    m_EnemyStatus[i] = null;
                }
            }

            // There is no null check here, so this loop expects createPrefab to have filled all
            // ten turn order and turn status slots.
            for (int i = 0; i < 10; i++)
            {
                m_TurnOrderItem[i].Destroy(true);
                m_TurnOrderItem[i] = null;
                m_TurnStatusItem[i].Destroy(true);
                m_TurnStatusItem[i] = null;
            }

            // Releases the TargetOne and SamuraiItem pairs that createPrefab built together.
            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                if (m_TargetOne[i] != null)
                {
                    m_TargetOne[i].Destroy(true);
                    m_TargetOne[i] = null;
                }
                if (m_SamuraiItem[i] != null)
                {
                    m_SamuraiItem[i].Destroy(true);
                    m_SamuraiItem[i] = null;
                }
            }

            for (int i = 0; i < m_HexIcon.Length; i++)
            {
                if (m_HexIcon[i] != null)
                {
                    m_HexIcon[i].Destroy(true);
                    m_HexIcon[i] = null;
                }
            }

            if (m_OrderMenu != null)
            {
                m_OrderMenu.Destroy(true);
                m_OrderMenu = null;
            }

            if (m_TeamOrder != null)
            {
                m_TeamOrder.Destroy(true);
                m_TeamOrder = null;
            }

            if (m_ControlPanel != null)
            {
                m_ControlPanel.Destroy(true);
                m_ControlPanel = null;
            }

            if (m_CommandInfo != null)
            {
                m_CommandInfo.Destroy(true);
                m_CommandInfo = null;
            }

            if (m_Command3 != null)
            {
                m_Command3.Destroy(true);
                m_Command3 = null;
            }

            if (m_WaveAnnounce != null)
            {
                m_WaveAnnounce.Destroy(true);
                m_WaveAnnounce = null;
            }

            if (m_TargetAllEnemy != null)
            {
                m_TargetAllEnemy.Destroy(true);
                m_TargetAllEnemy = null;
            }

            // Called last, after this class has dropped all of its own controllers.
            base.Destroy();
        }

    }
}
