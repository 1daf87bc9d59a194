/*
 * Plays the battle's camera demos (the scripted scenes for each action) for solo, multiplayer and
 * PvP battles, and drives the actors those demos show. The current action in the shared
 * cBattleCalc, or one passed in, is turned into a demo name. CreateDemo builds an instance from
 * that name and the m_Demo prefab table and wires it to named battle-point nodes. The caller then
 * registers the instance with the cBattleDemoParallel tracker and plays it, and callers poll
 * battleDemoIsEnd or allAttackBattleDemoIsEnd to learn when demos finish. Outside code fills the
 * actor arrays through the exposed properties, and this class then drives their down, stun, idle,
 * effect, visibility and position states. BattlePoint and Demo must be assigned before any demo is
 * created, and Update must run each frame so the battle-start and escape sequences advance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    //================================================================================
    // 演出管理クラス
    //================================================================================
    public class cBattleDemo
    {
        /// <summary>
        /// Seconds that checkBattleEnd must count up, by adding Time.deltaTime, after every enemy
        /// slot has become null and before it reports the battle as over.
        /// </summary>
        private const float WAIT_BATTLE_END_TIME = 0.5f; //!< 全滅からの待機時間

        /// <summary>
        /// Owning scene controller. Its Mode chooses the node mapping in getSamuraiNodeIndex and
        /// the log level for missing demos. IsDestroy ends the kunoichi instruction coroutine,
        /// GameManager.GenericUI is used for the instant fades, and fieldData feeds the skip
        /// tracking message.
        /// </summary>
        private cSceneControllerBattleMain m_Parent = null; //!< 親クラス
        cResourceManager m_ResourceManager = null;      //!< リソースマネージャ

        /// <summary>
        /// Default calculation state, used wherever a method's battle_calc argument is null.
        /// ActorSide, ActorIndex, TargetIndex and the action data read from it choose both the demo
        /// name and the nodes, so it must describe the current action before any decision method
        /// runs.
        /// </summary>
        private cBattleCalc m_BattleCalc = null;
        /// <summary>
        /// Battle-start sequence. It is created by battleDemoBattleStartInstantiate, ticked by
        /// Update, and dropped there once IsEnd reports true. battleStartDemo and continueDemo
        /// start it only while it is non-null.
        /// </summary>
        private cBattleDemoBattleStart m_BattleDemoBattleStart = null;
        /// <summary>
        /// Escape sequence, created on demand by the escape demo methods and ticked by Update while
        /// non-null. Update never drops it; only battleDemoBattleEscapeEnd clears it.
        /// </summary>
        private cBattleDemoBattleEscape m_BattleDemoBattleEscape = null;
        /// <summary>
        /// Lookup for named nodes such as "Player/Samurai2", "Enemy0/Samurai0", "Player/Kunoichi",
        /// "Player/Team" and "Enemy0/Team". Almost every demo method dereferences it without a null
        /// check, so it has to be set before any of them is called.
        /// </summary>
        private Samurai.ThreeD.cMbBattlePoint m_BattlePoint = null;
        private cBattleCamera m_BattleCamera = null;
        /// <summary>
        /// True from the start of ExecuteKunoichiAttackInstruction until
        /// KunoichiAttackInstructionEnd runs. Outside code can also set it directly through the
        /// property.
        /// </summary>
        private bool m_KunoichiAttackInstruction = false;
        /// <summary>
        /// Player samurai controllers, five slots indexed by deck position: the same index that
        /// getSamuraiOnReserve takes, not the node index. Every loop in this class skips null
        /// slots. The single-actor methods index this array directly with ActorIndex.
        /// </summary>
        private cMbActorControllerCommonSamurai[] m_Samurai = new cMbActorControllerCommonSamurai[5];	//侍
        /// <summary>
        /// Enemy controllers, indexed like m_BattleCalc.Enemy. A null slot means nobody stands
        /// there: the all-target demos add no node for it, and checkBattleEnd treats all-null as
        /// the enemy side being gone.
        /// </summary>
        private cMbActorControllerCommonEnemy[] m_EnemyActor = new cMbActorControllerCommonEnemy[5];	//敵
        /// <summary>
        /// PvP opponents, four slots indexed like RivalDeck.getSamurai. They are placed on
        /// "Enemy0/Samurai" nodes through getPvpSamuraiNodeIndex.
        /// </summary>
        private cMbActorControllerCommonSamurai[] m_RivalSamurai = new cMbActorControllerCommonSamurai[4];	//対人侍
        /// <summary>
        /// Player kunoichi, set through the Kunoichi property. It is optional for most methods, but
        /// InitializeWaveStart and KunoichiAttackInstructionEnd dereference it directly.
        /// </summary>
        private cMbActorControllerCommonKunoichi m_Kunoichi = null;
        /// <summary>
        /// Opposing kunoichi. This class reads it only for visibility toggles and position resets,
        /// and skips it when null.
        /// </summary>
        private cMbActorControllerCommonKunoichi m_EnemyKunoichi = null;
        private cMbFieldSettings m_Field = null;
        private cMbBattleEnvironment m_BattleEnvironment = null;

        /// <summary>
        /// Five listener slots that allAttackBattleDemoIsEnd and ReleaseAllAttack walk. A null slot
        /// counts as finished and is skipped on release.
        /// </summary>
        private cMbBattleDemoCameraEventListener[] m_AllAttackDemoInstance = new cMbBattleDemoCameraEventListener[5];
        /// <summary>
        /// Demo prefabs keyed by demo name. CreateDemo instantiates from this table. A missing key
        /// only logs and yields null, so every demo method then returns without playing anything.
        /// </summary>
        private Dictionary<String, UnityEngine.Object> m_Demo = new Dictionary<string, UnityEngine.Object>();
        /// <summary>
        /// Tracker for every instance passed to registDemoInstance. It answers the end checks,
        /// gives the current and last instance, and skips or releases them as a group.
        /// </summary>
        private cBattleDemoParallel m_DemoParralell = null;
        /// <summary>
        /// Fast-forward flag. CreateDemo copies it into each new instance, so changing it does not
        /// reach instances that already exist.
        /// </summary>
        private bool m_FF = false;

        // 撃破時の待ち
        private float m_WaitBattleEndCounter = 0.0f;    //!< 割合経過時間

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cBattleDemo(cResourceManager rm, cSceneControllerBattleMain parent, cBattleCalc calc)
        {
            // Only the three dependencies are taken here. BattlePoint, Demo, BattleCamera, Field
            // and the actor slots stay null until outside code assigns them.
            this.m_ResourceManager = rm;
            this.m_Parent = parent;
            this.m_BattleCalc = calc;

            // Makes every all-attack slot null, so allAttackBattleDemoIsEnd starts out counting
            // all of them as finished.
            for (int i = 0; i < m_AllAttackDemoInstance.Length; i++)
            {
                m_AllAttackDemoInstance[i] = null;
            }
            // The tracker is built at construction so that the end checks, skipAllDemo and Release
            // can be called before any demo has played.
            this.m_DemoParralell = new cBattleDemoParallel();

			// 2DObject用のレイヤーがセットされていなければセットする
            if (cUtility.GetRoot(eLayer.Action3D2nd) == null)
            {
                // CreateRoot runs as a coroutine, so the root may appear only after the
                // constructor has returned. The null check keeps a second construction from
                // starting another creation when the root already exists.
                cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.Action3D2nd));
            }
        }

        /// <summary>
        /// リソースマネージャ
        /// </summary>
        public cResourceManager ResourceManager
        {
            get
            {
                return this.m_ResourceManager;
            }
        }

        /// <summary>
        /// くノ一の攻撃指示演出中
        /// </summary>
        public bool KunoichiAttackInstruction
        {
            get
            {
                return this.m_KunoichiAttackInstruction;
            }
            set
            {
                this.m_KunoichiAttackInstruction = value;
            }
        }

        /// <summary>
        /// バトルポイント
        /// </summary>
        public Samurai.ThreeD.cMbBattlePoint BattlePoint
        {
            get
            {
                return this.m_BattlePoint;
            }
            set
            {
                this.m_BattlePoint = value;
            }
        }

        /// <summary>
        /// CreateDemo copies this camera into every new instance. A camera assigned later does not
        /// reach instances already created.
        /// </summary>
        public cBattleCamera BattleCamera
        {
            get
            {
                return this.m_BattleCamera;
            }
            set
            {
                m_BattleCamera = value;
            }
        }

        /// <summary>
        /// くノ一
        /// </summary>
        public cMbActorControllerCommonKunoichi Kunoichi
        {
            get
            {
                return this.m_Kunoichi;
            }
            set
            {
                this.m_Kunoichi = value;
            }
        }

        /// <summary>
        /// 演出配列
        /// </summary>
        public Dictionary<String, UnityEngine.Object> Demo
        {
            // Replacing the whole dictionary swaps the prefab table that every later CreateDemo
            // lookup uses.
            get
            {
                return this.m_Demo;
            }
            set
            {
                this.m_Demo = value;
            }
        }

        /// <summary>
        /// 戦闘開始デモ
        /// </summary>
        public cBattleDemoBattleStart BattleStart
        {
            get
            {
                return this.m_BattleDemoBattleStart;
            }
        }

        /// <summary>
        /// 戦闘逃亡デモ
        /// </summary>
        public cBattleDemoBattleEscape BattleEscape
        {
            get
            {
                return this.m_BattleDemoBattleEscape;
            }
        }

        /// <summary>
        /// 侍
        /// </summary>
        public cMbActorControllerCommonSamurai[] Samurai
        {
            get
            {
                return this.m_Samurai;
            }
        }

        /// <summary>
        /// 敵
        /// </summary>
        public cMbActorControllerCommonEnemy[] Enemy
        {
            get
            {
                return this.m_EnemyActor;
            }
        }

        /// <summary>
        /// 対人侍
        /// </summary>
        public cMbActorControllerCommonSamurai[] RivalSamurai
        {
            get
            {
                return this.m_RivalSamurai;
            }
        }

        /// <summary>
        /// フィールド設定
        /// </summary>
        public cMbFieldSettings Field
        {
            get
            {
                return this.m_Field;
            }
            set
            {
                this.m_Field = value;
            }
        }

        /// <summary>
        /// 高速モード
        /// </summary>
        public bool FF
        {
            get
            {
                return this.m_FF;
            }
            set
            {
                this.m_FF = value;
            }
        }

        /// <summary>
        /// set計算
        /// </summary>
        public cBattleCalc BattleCalc
        {
            // Write-only. The new calc becomes the fallback for every method called afterwards
            // with a null battle_calc.
            set
            {
                this.m_BattleCalc = value;
            }
        }

        /// <summary>
        /// 戦闘開始デモのインスタンス作成
        /// </summary>
        public void battleDemoBattleStartInstantiate( bool bossflag )
        {
            // Any previous start sequence is replaced. The new one receives this object and
            // bossflag, and Update releases it once IsEnd reports true.
            this.m_BattleDemoBattleStart = new cBattleDemoBattleStart( this, bossflag );
        }

        /// <summary>
        /// 戦闘開始デモの終了
        /// </summary>
        public void battleDemoBattleStartEnd()
        {
            this.m_BattleDemoBattleStart = null;
        }

        /// <summary>
        /// 戦闘逃亡デモのインスタンス作成
        /// </summary>
        public void battleDemoBattleEscapeInstantiate()
        {
            // Each call builds a fresh escape sequence and replaces the previous one. The escape
            // demo methods call this before CreateDemo, so the sequence exists even when the demo
            // prefab is missing.
            this.m_BattleDemoBattleEscape = new cBattleDemoBattleEscape( this );
        }

        /// <summary>
        /// 戦闘逃亡デモの終了
        /// </summary>
        public void battleDemoBattleEscapeEnd()
        {
            this.m_BattleDemoBattleEscape = null;
        }

        /// <summary>
        /// 表現
        /// </summary>
        public void battleDemoDecision()
        {
			// Two-level dispatch. ActorSide picks the samurai path or the enemy path, and SlipDown
			// picks the slip-down variant. For example, an enemy action with SlipDown set and
			// Range EnemySingle plays "EnemyAttack_SlipDown" against the targeted samurai.
			if (this.m_BattleCalc.ActorSide == cBattleCalc.DemoSide.Player)
			{
				if (m_BattleCalc.SlipDown )
				{
					battleDemoDecisionSlipdownSamurai();
				}
				else
				{
					battleDemoDecisionSamurai();
				}
			}
			else
			{
				if ( m_BattleCalc.SlipDown )
				{
					battleDemoDecisionSlipdownEnemy();
				}
				else
				{
					battleDemoDecisionEnemy();
				}
			}
            
            // A zero-duration fade-in runs after the dispatch whichever branch was taken, even
            // when no demo was created because the name was empty or the prefab was missing.
            m_Parent.GameManager.GenericUI.SetFadeDuration(0.0f);
            m_Parent.GameManager.GenericUI.FadeIn(0.0f);
        }

        /// <summary>
        /// 表現 侍攻撃
        /// </summary>
        private void battleDemoDecisionSamurai()
        {
            //センチネル
			cSamurai samurai = cGameManager.GetInstance().ParamManager.Player.Deck.getSamuraiOnReserve(m_BattleCalc.ActorIndex);
            // The demo name comes from the acting reserve samurai for the command ID. An empty
            // string means this command has no demo, and nothing is created.
            String name = samurai.getCommandDemoNameSolo(m_BattleCalc.CommandActionData.ID);
            if (name == string.Empty)
            {
                return;
            }

			// Range sets the node layout. PartySingle and Myself share the single-ally layout, in
			// which TargetIndex picks the ally node. A range not listed here plays nothing.
			switch (m_BattleCalc.CommandActionData.Range)
			{
			case eAttackRange.EnemySingle:
				SamuraiActionForEnemy(name);
				break;
			case eAttackRange.EnemyAll:
				SamuraiActionForEnemyAll(name);
				break;
			case eAttackRange.PartySingle:
			case eAttackRange.Myself:
				SamuraiActionForParty(name);
				break;
			case eAttackRange.PartyAll:
				SamuraiActionForPartyAll(name);
				break;
			}
        }

        /// <summary>
        /// 表現 敵攻撃
        /// </summary>
        private void battleDemoDecisionEnemy()
        {
            cEnemy enemy = m_BattleCalc.Enemy[m_BattleCalc.ActorIndex];
            // Builds a four-digit key, so ID 12 becomes "EnemyAction0012". The text table turns
            // that key into the demo name.
            String labelKey = "EnemyAction" + String.Format("{0:0000}", (int)m_BattleCalc.EnemyActionData.ID);
            String name = Text.Get(labelKey);
            {
                // This block always runs. It replaces the name only when the lookup returned
                // "EnemyAttackConfuse", and then uses the acting enemy's figure and weapon.
                name = exchangeBattleDemoConfuseActionName(name, enemy.Figure, enemy.WeaponType, false);
            }
            
            Debug.Log( eTTY.Battle, "label:" + labelKey + " name:" + name );
            if (name == string.Empty)
            {
                return;
            }

			switch (m_BattleCalc.EnemyActionData.Range)
			{
			case eAttackRange.EnemySingle:
				EnemyActionForSamurai(name);
				break;
			case eAttackRange.EnemyAll:
				EnemyActionForSamuraiAll(name);
				break;
			case eAttackRange.PartySingle:
			case eAttackRange.Myself:
				EnemyActionForEnemy(name);
				break;
			case eAttackRange.PartyAll:
				EnemyActionForEnemyAll(name);
				break;
			}
        }

        /// <summary>
        /// 表現 侍攻撃・スリップダウン
        /// </summary>
        private void battleDemoDecisionSlipdownSamurai()
        {
			// Only single-enemy attacks get the fixed slip-down demo. Every other range falls back
			// to the normal samurai path, which does not check SlipDown again, so this call cannot
			// loop back here.
			switch( m_BattleCalc.CommandActionData.Range )
			{
			case eAttackRange.EnemySingle:
				SamuraiActionForEnemy( "SamuraiAttack_SlipDown" );
				break;
			case eAttackRange.EnemyAll:
			case eAttackRange.PartySingle:
			case eAttackRange.PartyAll:
			case eAttackRange.Myself:
				battleDemoDecisionSamurai();
				break;
			}
        }

        /// <summary>
        /// 表現 敵攻撃・スリップダウン
        /// </summary>
        private void battleDemoDecisionSlipdownEnemy()
        {
            
			// Mirrors the samurai version. A single-target enemy attack plays
			// "EnemyAttack_SlipDown", and the other ranges fall back to battleDemoDecisionEnemy,
			// which never checks SlipDown.
			switch( m_BattleCalc.EnemyActionData.Range )
			{
			case eAttackRange.EnemySingle:
				EnemyActionForSamurai( "EnemyAttack_SlipDown" );
				break;
			case eAttackRange.EnemyAll:
			case eAttackRange.PartySingle:
			case eAttackRange.PartyAll:
			case eAttackRange.Myself:
				battleDemoDecisionEnemy();
				break;
			}
        }

        /// <summary>
        /// マルチ対応名称取得
        /// </summary>
        public String getBattleDemoDecisionNameMultiPlayer(eCommandAction ID)
        {
            // Multiplayer command demos use keys with an "MCommandAction" prefix and four digits,
            // so ID 7 gives "MCommandAction0007". Whatever the text table returns is used as the
            // demo name, including an empty string.
            String labelKey = "MCommandAction" + String.Format("{0:0000}", (int)ID);
            String name = Text.Get(labelKey);
            
            Debug.Log( eTTY.Battle, "label:" + labelKey + " name:" + name );

            return name;
        }

        /// <summary>
        /// マルチ対応 表現
        /// </summary>
        public void battleDemoDecisionMultiPlayer(eCommandAction ID, cBattleCalc battle_calc)
        {
            String name = getBattleDemoDecisionNameMultiPlayer(ID);
            if (name == string.Empty)
            {
                return;
            }


            // The name is resolved before this fallback, so the calc chosen here affects only the
            // Range switch and the actor and target nodes.
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }
            
			switch( battle_calc.CommandActionData.Range )
			{
			case eAttackRange.EnemySingle:
				SamuraiActionForEnemy( name, battle_calc );
				break;
			case eAttackRange.EnemyAll:
				SamuraiActionForEnemyAll( name, battle_calc );
				break;
			case eAttackRange.PartySingle:
			case eAttackRange.Myself:
				SamuraiActionForParty( name, battle_calc );
				break;
			case eAttackRange.PartyAll:
				SamuraiActionForPartyAll( name, battle_calc );
				break;
			}
        }

        /// <summary>
        /// 表現
        /// </summary>
        public void battleDemoDecisionPvp( cBattlePvpMain pvpMain )
        {
			// In PvP both sides are samurai, so both branches read CommandActionData. The player
			// side takes its actor from PlayerDeck and the rival side from RivalDeck. The rival
			// branch uses the Enemy*Pvp layouts, which place rival indices on "Enemy0" nodes.
			if (this.m_BattleCalc.ActorSide == cBattleCalc.DemoSide.Player)
			{
				cSamurai samurai = pvpMain.PlayerDeck.getSamurai(m_BattleCalc.ActorIndex);
                String name = samurai.getCommandDemoNamePvpPlayer(m_BattleCalc.CommandActionData.ID);
				if (name != string.Empty)
				{
					switch (m_BattleCalc.CommandActionData.Range)
					{
					case eAttackRange.EnemySingle:
						SamuraiActionForEnemyPvp(name, pvpMain);
						break;
					case eAttackRange.EnemyAll:
						SamuraiActionForEnemyAllPvp(name, pvpMain);
						break;
					case eAttackRange.PartySingle:
					case eAttackRange.Myself:
						SamuraiActionForPartyPvp(name, pvpMain);
						break;
					case eAttackRange.PartyAll:
						SamuraiActionForPartyAllPvp(name, pvpMain);
						break;
					default:
						break;
					}
				}
			}
			else
			{
				cSamurai samurai = pvpMain.RivalDeck.getSamurai(m_BattleCalc.ActorIndex);
                String name = samurai.getCommandDemoNamePvpRival(m_BattleCalc.CommandActionData.ID);
				if (name != string.Empty)
				{
					switch (m_BattleCalc.CommandActionData.Range)
					{
					case eAttackRange.EnemySingle:
						EnemyActionForSamuraiPvp(name, pvpMain);
						break;
					case eAttackRange.EnemyAll:
						EnemyActionForSamuraiAllPvp(name, pvpMain);
						break;
					case eAttackRange.PartySingle:
					case eAttackRange.Myself:
						EnemyActionForEnemyPvp(name, pvpMain);
						break;
					case eAttackRange.PartyAll:
						EnemyActionForEnemyAllPvp(name, pvpMain);
						break;
					default:
						break;
					}
				}
			}
            
        }

        /// <summary>
        /// 表現
        /// </summary>
        public void battleDemoDecisionSlipdownPvp(cBattlePvpMain pvpMain)
        {
            // Both sides use the same slip-down demo name. For non-single ranges the player side
            // falls back to battleDemoDecisionSamurai, which uses the reserve deck and the solo
            // layouts. The rival side instead re-enters battleDemoDecisionPvp.
            String name = "SamuraiAttack_SlipDown";
			if (this.m_BattleCalc.ActorSide == cBattleCalc.DemoSide.Player)
			{
				switch (m_BattleCalc.CommandActionData.Range)
				{
				case eAttackRange.EnemySingle:
					SamuraiActionForEnemyPvp(name, pvpMain);
					break;
				case eAttackRange.EnemyAll:
				case eAttackRange.PartySingle:
				case eAttackRange.PartyAll:
				case eAttackRange.Myself:
					battleDemoDecisionSamurai();
					break;
				default:
					break;
				}
			}
			else
			{
				switch (m_BattleCalc.CommandActionData.Range)
				{
				case eAttackRange.EnemySingle:
					EnemyActionForSamuraiPvp(name, pvpMain);
					break;
				case eAttackRange.EnemyAll:
				case eAttackRange.PartySingle:
				case eAttackRange.PartyAll:
				case eAttackRange.Myself:
					battleDemoDecisionPvp(pvpMain);
					break;
				default:
					break;
				}
			}
        }

        /// <summary>
        /// Only the marker name "EnemyAttackConfuse" is rewritten; any other input is returned
        /// unchanged. A non-zero figure builds a three-digit key, so figure 5 gives
        /// "EnemyConfuseAction005" ("MEnemyConfuseAction005" when isMulti is true), and the text
        /// table resolves it. A zero figure falls back to the weapon.
        /// </summary>
        public static String exchangeBattleDemoConfuseActionName(String src, eEnemyFigure figure, eWeaponType weapon, bool isMulti = false)
        {
            if (src == "EnemyAttackConfuse")
            {
                //--- 幻惑対応
                String labelKey;
                String name;
                if (figure != 0)
                {
                    labelKey = String.Format("EnemyConfuseAction{0:000}", (int)figure);
                    if (isMulti)
                    {
                        labelKey = "M" + labelKey;
                    }
                    name = Text.Get(labelKey);
                }
                else
                {
                    labelKey = "--- weapon = " + weapon.ToString();
                    // Weapon values 1 to 11 become the demo name directly, without a text lookup;
                    // weapon 3 gives "EnemySamuraiAttackConfuse003". Any other weapon value gives
                    // an empty string, which every caller treats as no demo.
                    if (0 < (int)weapon && (int)weapon < 12)
                    {
                        name = String.Format("EnemySamuraiAttackConfuse{0:000}", (int)weapon);
                    }
                    else
                    {
                        name = String.Empty;
                    }
                }
                return name;
            }
            return src;
        }
        
        /// <summary>
        /// マルチ対応名称取得
        /// </summary>
        public String getBattleDemoDecisionNameMultiEnemy(eEnemyAction ID, eEnemyFigure figure, eWeaponType weapon)
        {
            // Same lookup as the solo enemy path, but the key has an "M" prefix, so ID 12 becomes
            // "MEnemyAction0012". The confuse rewrite is asked for its multiplayer key form.
            String labelKey = "MEnemyAction" + String.Format("{0:0000}", (int)ID);
            String name = Text.Get(labelKey);
            {
                name = exchangeBattleDemoConfuseActionName(name, figure, weapon, true);
            }

            Debug.Log( eTTY.Battle, "label:" + labelKey + " name:" + name );
            return name;
        }

        /// <summary>
        /// マルチ対応 表現
        /// </summary>
        public void battleDemoDecisionMultiEnemy(eEnemyAction ID, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // When the acting enemy slot is empty, figure and weapon keep their None defaults, and
            // those go into the confuse rewrite.
            cEnemy enemy = (battle_calc == null) ? null : battle_calc.Enemy[battle_calc.ActorIndex];
            eEnemyFigure figure = eEnemyFigure.None;
            eWeaponType weapon = eWeaponType.None;
            if (enemy != null)
            {
                figure = enemy.Figure;
                weapon = enemy.WeaponType;
            }
            String name = getBattleDemoDecisionNameMultiEnemy(ID, figure, weapon);
            if (name == string.Empty)
            {
                return;
            }

			switch (battle_calc.EnemyActionData.Range)
			{
			case eAttackRange.EnemySingle:
				EnemyActionForSamurai(name, battle_calc);
				break;
			case eAttackRange.EnemyAll:
				EnemyActionForSamuraiAll(name, battle_calc);
				break;
			case eAttackRange.PartySingle:
			case eAttackRange.Myself:
				EnemyActionForEnemy(name, battle_calc);
				break;
			case eAttackRange.PartyAll:
				EnemyActionForEnemyAll(name, battle_calc);
				break;
			}
        }

        /// <summary>
        /// くノ一のデモ表現
        /// </summary>
        public void KunoichiCommandDemoDecision()
        {
            // Commands aimed at the enemy side always play KunoichiCommand002. For the other
            // ranges the command effect decides: None plays nothing, the two chakra-gain effects
            // play 002, and any other effect plays 001. All of these use the default calc.
            cKunoichiCommandData kunoichiCommandData = m_BattleCalc.KunoichiCommandData;

            switch (kunoichiCommandData.Range)
			{
			case eAttackRange.EnemySingle:
			case eAttackRange.EnemyAll:
				this.KunoichiCommand002();
				break;
			default:

				switch (kunoichiCommandData.KunoichiCommandEffect)
				{
				case eKunoichiCommandEffect.None:
					break;
				case eKunoichiCommandEffect.GetElementChakra:
				case eKunoichiCommandEffect.GetRandomChakra:
					this.KunoichiCommand002();
					break;
				default:
					this.KunoichiCommand001();
					break;
				}

                break;
			}
        }

        /// <summary>
        /// くノ一のデモ表現終了
        /// </summary>
        public void KunoichiCommandDemoEnd()
        {
            // Plays the "KunoichiCommandEnd" demo with the default calc and the fixed
            // "Enemy0/Samurai0" target.
            this.KunoichiCommandEnd();
        }

        /// <summary>
        /// 侍を介入前に戻す
        /// </summary>
        public void resetSamuraiInterrupt(int index)
        {
            // No range check here: index must be 0 to 4. The order matters: the actor returns to
            // idle, interception is cleared, and then its other display parts are shown again.
            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].OnDemoPlayIdle();
                this.m_Samurai[index].Intercept = false;
                this.m_Samurai[index].OnDemoShowEtc();
            }
        }

        /// <summary>
        /// 侍を介入させる
        /// </summary>
        public void setSamuraiInterrupt(int index)
        {
            // Only raises the Intercept flag. No pose or blink changes, unlike
            // backToSamuraiInterrupt.
            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].Intercept = true;
            }
        }

        /// <summary>
        /// 侍を介入前に戻す
        /// </summary>
        public void backToSamuraiInterrupt()
        {
            // Re-poses each living reserve samurai that holds an Interrupt into Guard, marks it
            // intercepting and starts its blink. Slots with no controller, no deck samurai, or a
            // dead samurai are skipped, so fallen samurai are not posed again.
            for (int i = 0; i < m_Samurai.Length; i++)
            {
                if (m_Samurai[i] == null)
                {
                    continue;
                }

                cSamurai samurai = cGameManager.GetInstance().ParamManager.Player.Deck.getSamuraiOnReserve(i);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }

                if (samurai.Interrupt != null)
                {
                    m_Samurai[i].OnDemoPlay("Guard");
                    m_Samurai[i].Intercept = true;

                    // The blink arguments are passed to startBlinkColor exactly as the rival
                    // version at the same step passes them.
                    m_Samurai[i].startBlinkColor( true, 0.375f, 0.5f );
                }
            }
        }

        /// <summary>
        /// 侍の防御状態にする
        /// </summary>
        public void backToSamuraiGuard()
        {
            // Same filtering as backToSamuraiInterrupt, but only samurai with IsGuard set play
            // Guard. Intercept and blink are left alone.
            for (int i = 0; i < m_Samurai.Length; i++)
            {
                if (m_Samurai[i] == null)
                {
                    continue;
                }

                cSamurai samurai = cGameManager.GetInstance().ParamManager.Player.Deck.getSamuraiOnReserve(i);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }

                if (samurai.IsGuard)
                {
                    m_Samurai[i].OnDemoPlay("Guard");
                }
            }
        }

        public void DownSamurai(int index)
        {
            // Out-of-range indices return quietly, so callers may pass -1 or an index past the
            // five slots.
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // Down and stun share the "Down" animation and differ only in which effect flag is
                // on. Each call turns the other flag off, so at most one of the two effects shows.
                this.m_Samurai[index].OnDemoPlay("Down");
                this.m_Samurai[index].SetDownEffect(true);
                this.m_Samurai[index].SetStunEffect(false);
            }
        }

        public void resetDownSamurai(int index)
        {
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // Recovery from down: both effects are cleared, the animator state is reset, and
                // the other display parts are shown again.
                this.m_Samurai[index].SetDownEffect(false);
                this.m_Samurai[index].SetStunEffect(false);
                this.m_Samurai[index].OnDemoMechanimStateReset();
                this.m_Samurai[index].OnDemoShowEtc();
            }
        }

        public void StunSamurai(int index)
        {
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].OnDemoPlay("Down");
                this.m_Samurai[index].SetDownEffect(false);
                this.m_Samurai[index].SetStunEffect(true);
            }
        }

        public void resetStunSamurai(int index)
        {
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].SetDownEffect(false);
                // Same recovery steps as resetDownSamurai, so either reset undoes either state.
                this.m_Samurai[index].SetStunEffect(false);
                this.m_Samurai[index].OnDemoMechanimStateReset();
                this.m_Samurai[index].OnDemoShowEtc();
            }
        }

        public void resetToIdle(int index)
        {
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // Puts the samurai back into idle and shows its other display parts, without
                // touching the down or stun effects.
                this.m_Samurai[index].OnDemoPlayIdle();
                this.m_Samurai[index].OnDemoShowEtc();
            }
        }

        /// <summary>
        /// 敵:待機に戻す
        /// </summary>
        public void resetToIdleEnemy(int index)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                // Enemy counterpart of resetToIdle, with the same bounds check.
                this.m_EnemyActor[index].OnDemoPlayIdle();
                this.m_EnemyActor[index].OnDemoShowEtc();
            }
        }

        public void DownEnemy(int index)
        {
			if( index < 0 || index >= m_EnemyActor.Length )
			{
				return;
			}
            
            if (this.m_EnemyActor[index] != null)
            {
                // The enemy versions also need m_BattleCalc.Enemy to hold data at this index. A
                // controller with no calc data is left unchanged. m_BattleCalc.Enemy must have at
                // least index+1 entries.
                cEnemy enemy = m_BattleCalc.Enemy[index];
                if (enemy == null)
                {
                    return;
                }

                this.m_EnemyActor[index].OnDemoPlay("Down");
                this.m_EnemyActor[index].SetDownEffect(true);
                this.m_EnemyActor[index].SetStunEffect(false);
            }
        }

        /// <summary>
        /// 敵:スリップダウン状態から立ち上がる
        /// </summary>
        /// <param name="index"></param>
        public void resetDownEnemy(int index)
        {
			if( index < 0 || index >= m_EnemyActor.Length )
			{
				return;
			}
            
            if (this.m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                if (enemy == null)
                {
                    return;
                }

                // For enemies the animator state is reset before the effects are cleared, the
                // reverse of the samurai order.
                this.m_EnemyActor[index].OnDemoMechanimStateReset();
                this.m_EnemyActor[index].SetDownEffect(false);
                this.m_EnemyActor[index].SetStunEffect(false);
                this.m_EnemyActor[index].OnDemoShowEtc();
            }
        }

        /// <summary>
        /// 敵:スタン状態にする
        /// </summary>
        public void StunEnemy(int index)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                if (enemy == null)
                {
                    return;
                }

                // The stun flag is set before the down flag is cleared. The end state matches
                // StunSamurai: only the stun effect is on.
                this.m_EnemyActor[index].OnDemoPlay("Down");
                this.m_EnemyActor[index].SetStunEffect(true);
                this.m_EnemyActor[index].SetDownEffect(false);
            }
        }

        /// <summary>
        /// 敵:スタン状態から立ち上がる
        /// </summary>
        /// <param name="index"></param>
        public void resetStunEnemy(int index)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                if (enemy == null)
                {
                    return;
                }

                this.m_EnemyActor[index].OnDemoMechanimStateReset();
                this.m_EnemyActor[index].SetStunEffect(false);
                this.m_EnemyActor[index].SetDownEffect(false);
                this.m_EnemyActor[index].OnDemoShowEtc();
            }
        }

        #region 対人用
        /// <summary>
        /// 侍を介入前に戻す
        /// </summary>
        public void resetRivalSamuraiInterrupt(int index)
        {
            // PvP counterparts of the samurai methods, working on the four rival slots. These two
            // interrupt methods have no bounds check, so index must be 0 to 3.
            if (this.m_RivalSamurai[index] != null)
            {
                this.m_RivalSamurai[index].OnDemoPlayIdle();
                this.m_RivalSamurai[index].Intercept = false;
                this.m_RivalSamurai[index].OnDemoShowEtc();
            }
        }

        /// <summary>
        /// 侍を介入させる
        /// </summary>
        public void setRivalSamuraiInterrupt(int index)
        {
            if (this.m_RivalSamurai[index] != null)
            {
                this.m_RivalSamurai[index].Intercept = true;
            }
        }

        /// <summary>
        /// 侍を介入前に戻す
        /// </summary>
        public void backToRivalSamuraiInterrupt(cPvpDeck pvpDeck)
        {
            // Same filtering as backToSamuraiInterrupt, but the rival state comes from the given
            // PvP deck, indexed like m_RivalSamurai, instead of the player's reserve deck.
            for (int i = 0; i < m_RivalSamurai.Length; i++)
            {
                if (m_RivalSamurai[i] == null)
                {
                    continue;
                }

                cSamurai samurai = pvpDeck.getSamurai(i);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }

                if (samurai.Interrupt != null)
                {
                    m_RivalSamurai[i].OnDemoPlay("Guard");
                    m_RivalSamurai[i].Intercept = true;

					m_RivalSamurai[i].startBlinkColor( true, 0.375f, 0.5f );
                }
            }
        }

        public void DownRivalSamurai(int index)
        {
            if (index < 0 || index >= m_RivalSamurai.Length)
            {
                return;
            }

            if (this.m_RivalSamurai[index] != null)
            {
                // Same down handling as DownSamurai, bounded by the four rival slots.
                this.m_RivalSamurai[index].OnDemoPlay("Down");
                this.m_RivalSamurai[index].SetDownEffect(true);
                this.m_RivalSamurai[index].SetStunEffect(false);
            }
        }

        public void resetDownRivalSamurai(int index)
        {
            if (index < 0 || index >= m_RivalSamurai.Length)
            {
                return;
            }

            if (this.m_RivalSamurai[index] != null)
            {
                // Clears both effects and the animator state for a rival, matching
                // resetDownSamurai.
                this.m_RivalSamurai[index].SetDownEffect(false);
                this.m_RivalSamurai[index].SetStunEffect(false);
                this.m_RivalSamurai[index].OnDemoMechanimStateReset();
                this.m_RivalSamurai[index].OnDemoShowEtc();
            }
        }

        public void StunRivalSamurai(int index)
        {
            if (index < 0 || index >= m_RivalSamurai.Length)
            {
                return;
            }

            if (this.m_RivalSamurai[index] != null)
            {
                // Stun for a rival shares the "Down" animation and leaves only the stun effect on.
                this.m_RivalSamurai[index].OnDemoPlay("Down");
                this.m_RivalSamurai[index].SetDownEffect(false);
                this.m_RivalSamurai[index].SetStunEffect(true);
            }
        }

        public void resetStunRivalSamurai(int index)
        {
            if (index < 0 || index >= m_RivalSamurai.Length)
            {
                return;
            }

            if (this.m_RivalSamurai[index] != null)
            {
                this.m_RivalSamurai[index].SetDownEffect(false);
                this.m_RivalSamurai[index].SetStunEffect(false);
                this.m_RivalSamurai[index].OnDemoMechanimStateReset();
                this.m_RivalSamurai[index].OnDemoShowEtc();
            }
        }

        public void resetRivalToIdle(int index)
        {
            if (index < 0 || index >= m_RivalSamurai.Length)
            {
                return;
            }

            if (this.m_RivalSamurai[index] != null)
            {
                // Returns a rival to idle without touching its effect flags.
                this.m_RivalSamurai[index].OnDemoPlayIdle();
                this.m_RivalSamurai[index].OnDemoShowEtc();
            }
        }
        #endregion

        public void BurstSamurai(int index)
        {
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // Burst is a separate effect flag, independent of down and stun, so it can stay on
                // through either state.
                this.m_Samurai[index].SetBurstEffect(true);
            }
        }

        public void resetBurstSamurai(int index)
        {
            if (index < 0 || index >= m_Samurai.Length)
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].SetBurstEffect(false);
            }
        }

        /// <summary>
        /// 侍の状態異常「幻惑」のエフェクト表示
        /// </summary>
        public void ConfusionEffectForSamurai(int index)
        {
            if ((index < 0) || (index >= this.m_Samurai.Length))
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // The status-effect methods below are index-checked forwards to the controller.
                // They do nothing for out-of-range indices or empty slots.
                this.m_Samurai[index].DisplayConfusionEffect();
            }
        }

        /// <summary>
        /// 侍の状態異常「狂化」のエフェクト表示
        /// </summary>
        public void FuryEffectForSamurai(int index)
        {
            if ((index < 0) || (index >= this.m_Samurai.Length))
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].DisplayFuryEffect();
            }
        }

        /// <summary>
        /// 敵の状態異常「幻惑」のエフェクト表示
        /// </summary>
        public void ConfusionEffectForEnemy(int index)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                this.m_EnemyActor[index].DisplayConfusionEffect();
            }
        }

        /// <summary>
        /// 敵の状態異常「狂化」のエフェクト表示
        /// </summary>
        public void FuryEffectForEnemy(int index)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                this.m_EnemyActor[index].DisplayFuryEffect();
            }
        }

        /// <summary>
        /// 侍への回復エフェクト
        /// </summary>
        public void HealHPEffectForSamurai(int index, int level)
        {
            if ((index < 0) || (index >= this.m_Samurai.Length))
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // level is passed through unchanged. This class does not clamp or interpret it.
                this.m_Samurai[index].DisplayHealHPEffect(level);
            }
        }

        /// <summary>
        /// 敵からの属性奥義エフェクト
        /// </summary>
        public void ChakraOutEffectFromEnemy(int index, eElement element)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                // Shows the element effect on the enemy at the given index. An out-of-range index
                // or empty slot is skipped.
                this.m_EnemyActor[index].DisplayChakraOutEffect(element);
            }
        }

        /// <summary>
        /// 侍からの属性奥義エフェクト
        /// </summary>
        public void ChakraOutEffectFromSamurai(int index, eElement element)
        {
            if ((index < 0) || (index >= this.m_Samurai.Length))
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].DisplayChakraOutEffect(element);
            }
        }

        /// <summary>
        /// 忍力増加エフェクト
        /// </summary>
        public void ChakraGetEffect(eElement element)
        {
            if (this.m_Kunoichi != null)
            {
                // The single-element overload reaches only the kunoichi. No samurai receives it.
                this.m_Kunoichi.DisplayChakraGetEffect(element);
            }
        }

        /// <summary>
        /// 忍力増加エフェクト
        /// </summary>
        public void ChakraGetEffect(ArrayList elements)
        {
            // The list overload sends the same element list to the kunoichi and to every non-null
            // samurai slot, whether or not that samurai is alive.
            if (this.m_Kunoichi != null)
            {
                this.m_Kunoichi.DisplayChakraGetEffect(elements);
            }
            for (int i = 0; i < this.m_Samurai.Length; i++)
            {
                if (this.m_Samurai[i] != null)
                {
                    this.m_Samurai[i].DisplayChakraGetEffect(elements);
                }
            }
        }

        /// <summary>
        /// 侍の忍力増加アフターエフェクト
        /// </summary>
        public void ChakraGetEffectForSamurai(int index, eElement element)
        {
            if ((index < 0) || (index >= this.m_Samurai.Length))
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                // Per-samurai after-effect, separate from the group display in ChakraGetEffect.
                this.m_Samurai[index].DisplayChakraGetAfterEffect(element);
            }
        }

        /// <summary>
        /// 敵への状態異常回復エフェクト
        /// </summary>
        public void CureNegativeStatusEffectForEnemy(int index)
        {
            if ((index < 0) || (index >= this.m_EnemyActor.Length))
            {
                return;
            }

            if (this.m_EnemyActor[index] != null)
            {
                // Shows the status-cure effect on one enemy; the samurai version below works the
                // same way.
                this.m_EnemyActor[index].DisplayCureNegativeStatusEffect();
            }
        }

        /// <summary>
        /// 侍への状態異常回復エフェクト
        /// </summary>
        public void CureNegativeStatusEffectForSamurai(int index)
        {
            if ((index < 0) || (index >= this.m_Samurai.Length))
            {
                return;
            }

            if (this.m_Samurai[index] != null)
            {
                this.m_Samurai[index].DisplayCureNegativeStatusEffect();
            }
        }

        /// <summary>
        /// デモ演出インスタンスが終了しているか
        /// </summary>
        public bool battleDemoIsEnd(cMbBattleDemoCameraEventListener demoInstance)
        {
            // A null instance counts as finished. A non-null one is finished once IsPlaying is
            // false. So an empty slot and a stopped demo both return true, and only a playing
            // instance returns false.
            if (demoInstance != null)
            {
                if (demoInstance.IsPlaying == false)
                    return true;
            }
            else
                return true;

            return false;
        }

        /// <summary>
        ///  デモ演出インスタンスが終了しているか
        /// </summary>
        public bool battleDemoIsEnd()
        {
            // Asks the tracker, which covers every instance passed to registDemoInstance,
            // including those started outside playDemo.
            return m_DemoParralell.battleDemoIsEndAll();
        }

        /// <summary>
        /// 忍法・奥義デモがすべて終了しているか
        /// </summary>
        public bool allAttackBattleDemoIsEnd()
        {
            // False as soon as any all-attack slot or any tracked demo is still playing. True only
            // when all of them have stopped or are empty.
            for (int i = 0; i < m_AllAttackDemoInstance.Length; i++)
            {
                if (battleDemoIsEnd(m_AllAttackDemoInstance[i]) == false)
                    return false;
            }

            if (battleDemoIsEnd() == false)
                return false;

            return true;
        }

        /// <summary>
        /// 演出の作成
        /// </summary>
        private cMbBattleDemoCameraEventListener CreateDemo(string demoName, cBattleCalc battle_calc, 
            cMbBattlePointNode ownerNode, cMbBattlePointNode ownerTeamNode, cMbBattlePointNode targetNode, cMbBattlePointNode targetTeamNode)
        {
            // Builds the instance but does not register or play it. Every caller does that itself,
            // normally registering before Play. When battle_calc is null the default calc is put
            // on the instance.
            cMbBattleDemoCameraEventListener demoInstance = null;
            cBattleCalc bc = (battle_calc != null) ? battle_calc : m_BattleCalc;

            UnityEngine.Object obj = null;
            if (m_Demo.TryGetValue(demoName, out obj))
            {
                demoInstance = ResourceManager.InstantiateBattleDemo(obj, eLayer.Action3D);
                demoInstance.BattlePoint = m_BattlePoint;
                demoInstance.BattleCamera = m_BattleCamera;
                // Owner and target nodes are written only when non-null, so a null argument leaves
                // whatever the instance already holds. The team nodes are written even when null.
                if (ownerNode != null)
                {
                    demoInstance.OwnerNode = ownerNode;
                }
                demoInstance.OwnerTeamNode = ownerTeamNode;
                if (targetNode != null)
                {
                    demoInstance.TargetNode = targetNode;
                }
                demoInstance.TargetTeamNode = targetTeamNode;

                // These values are copied into the instance once, here. Later changes to Field,
                // the environment or FF do not reach instances already built.
                demoInstance.GenericUI = cGameManager.GetInstance().GenericUI;
                demoInstance.Field = m_Field;
                demoInstance.Environment = m_BattleEnvironment;
                demoInstance.BattleCalc = bc;
                demoInstance.FF = m_FF;
            }
            else
            {
                // A missing demo is logged only as info in Multi mode and as a warning in every
                // other mode. Either way null is returned.
                if (m_Parent.Mode == cSceneControllerBattleMain.eMode.Multi)
                {
                    Debug.LogInfo("(Multi) Demo is not found! name = " + demoName);
                }
                else
                {
                    Debug.LogWarning("Demo is not found! name = " + demoName);
                }
            }
            return demoInstance;
        }

        private void setParticleLabelForSamuraiCommand(eCommandAction command, cMbBattleDemoCameraEventListener instance)
        {
            if (instance == null)
            {
                return;
            }

            // The key uses four digits, so command 21 gives "BattleDemoEffectSamurai0021". When
            // the key is absent the instance's ReservedParticleLabel is left unchanged.
            String labelKey = "BattleDemoEffectSamurai" + String.Format("{0:0000}", (int)command);
            if (!Text.Exists(labelKey))
            {
                return;
            }

            instance.ReservedParticleLabel = Text.Get(labelKey);
        }

        /// <summary>
        /// 演出再生
        /// </summary>
        private void playDemo(cMbBattleDemoCameraEventListener DemoInstance)
        {
            if (DemoInstance == null)
            {
                return;
            }

            // The active light is read before the demo starts. The order is register, Play, then
            // copy the light onto the active camera, which happens only when a light exists. Demos
            // started with Play directly skip that light copy.
            Light activeLight = m_BattlePoint.getActiveLight();

            m_DemoParralell.registDemoInstance(DemoInstance);
            DemoInstance.Play();

            if (activeLight != null)
            {
                DemoInstance.createLightOnActiveCamera(activeLight);
            }
        }

        public void KunoichiAttackInstructionEnd()
        {
            // くのいちの立ちモーションに戻す
            int hash = UnityEngine.Animator.StringToHash("State");
            this.Kunoichi.Anim.SetInteger(hash, 0);
            m_KunoichiAttackInstruction = false;
        }

        public IEnumerator ExecuteKunoichiAttackInstruction(aMbActorControllerCommonBattle kunoichi)
        {
            // Sets State to 1 and then watches base layer 0 once per frame. The loop ends only
            // after the animator has entered AttackInstruction and then come back to Idle. For
            // example, frame 1 still in Idle, frame 2 in AttackInstruction sets instruction_now,
            // and a later Idle frame breaks.
            m_KunoichiAttackInstruction = true;

            int id = UnityEngine.Animator.StringToHash("State");
            kunoichi.Anim.SetInteger(id, 1);

            bool instruction_now = false;

            // A destroyed parent also ends the loop, and the flag and animator are still reset
            // below.
            while (m_Parent.IsDestroy == false)
            {
                // Waits one frame before each check, so the animator can react to the new State
                // value before its state is read.
                yield return null;

                UnityEngine.AnimatorStateInfo state = kunoichi.Anim.GetCurrentAnimatorStateInfo(0);
                bool inIdle = state.IsName("Base Layer.Idle");
                bool inAttackInstruction = state.IsName("Base Layer.AttackInstruction");

                if (inIdle == false)
                {
                    if (inAttackInstruction == true)
                    {
                        instruction_now = true;
                    }
                }

                // Idle counts as the end only once AttackInstruction has been seen. Without that,
                // the Idle state still showing before the transition would end the coroutine at
                // once.
                if (inIdle == true && inAttackInstruction == false)
                {
                    if (instruction_now == true)
					{
						break;
					}
                }
            }

            KunoichiAttackInstructionEnd();
        }

        public void ResetActorPosition()
        {
            // Only the current actor is reset; a negative ActorIndex means there is none. Position
            // and rotation go on the parent transform, and the actor's local offset is then reset
            // separately.
            int index = m_BattleCalc.ActorIndex;
            if (index < 0)
            {
                return;
            }

            if (m_BattleCalc.ActorSide == cBattleCalc.DemoSide.Player)
            {
                cMbActorControllerCommonSamurai samurai = m_Samurai[index];
                if (samurai != null)
                {
                    samurai.OnDemoShowReset();
                    samurai.transform.parent.position = samurai.StartPosition;
                    samurai.transform.parent.rotation = samurai.StartRotation;
                    samurai.ResetLocalPosition();
                }
            }
            else
            {
                cMbActorControllerCommonEnemy enemy = m_EnemyActor[index];
                if (enemy != null)
                {
                    enemy.OnDemoShowReset();
                    enemy.transform.parent.position = enemy.StartPosition;
                    enemy.transform.parent.rotation = enemy.StartRotation;
                    enemy.ResetLocalPosition();
                }
            }
        }

        public void ResetKunoichiPosition()
        {
            // The kunoichi gets a show reset and a Mechanim reset, but only her position is
            // restored. Her rotation is left as it is, unlike in ResetActorPositionAll.
            if (this.m_Kunoichi != null)
            {
                this.m_Kunoichi.OnDemoShowReset();
                this.m_Kunoichi.OnDemoMechanimReset();
                this.m_Kunoichi.transform.parent.position = this.m_Kunoichi.StartPosition;
                this.m_Kunoichi.ResetLocalPosition();
            }
        }

        /// <summary>
        /// くの一のMechanimモーションの状態をリセットする
        /// </summary>
        public void ResetKunoichiState()
        {
            if (this.m_Kunoichi != null)
            {
                // Forces the kunoichi's Mechanim state back, with no position change.
                this.m_Kunoichi.OnDemoMechanimForceReset();
            }
        }

        /// <summary>
        /// With showReset false, the player samurai, the rivals and the player kunoichi keep their
        /// current show state. The enemies and the enemy kunoichi always get OnDemoShowReset.
        /// </summary>
        public void ResetActorPositionAll(bool showReset = true)
        {
            foreach (cMbActorControllerCommonSamurai samurai in m_Samurai)
            {
                if (samurai != null)
                {
                    if (showReset)
                    {
                        samurai.OnDemoShowReset();
                    }
                    samurai.transform.parent.position = samurai.StartPosition;
                    samurai.transform.parent.rotation = samurai.StartRotation;
                    samurai.ResetLocalPosition();
                }
            }

            foreach (cMbActorControllerCommonSamurai rivalSamurai in m_RivalSamurai)
            {
                if (rivalSamurai != null)
                {
                    if (showReset)
                    {
                        rivalSamurai.OnDemoShowReset();
                    }
                    rivalSamurai.transform.parent.position = rivalSamurai.StartPosition;
                    rivalSamurai.transform.parent.rotation = rivalSamurai.StartRotation;
                    rivalSamurai.ResetLocalPosition();
                }
            }

            foreach (cMbActorControllerCommonEnemy enemy in m_EnemyActor)
            {
                if (enemy != null)
                {
                    enemy.OnDemoShowReset();
                    enemy.transform.parent.position = enemy.StartPosition;
                    enemy.transform.parent.rotation = enemy.StartRotation;
                    enemy.ResetLocalPosition();
                }
            }

            if (m_Kunoichi != null)
            {
                if (showReset)
                {
                    m_Kunoichi.OnDemoShowReset();
                }
                m_Kunoichi.transform.parent.position = m_Kunoichi.StartPosition;
                m_Kunoichi.transform.parent.rotation = m_Kunoichi.StartRotation;
                m_Kunoichi.ResetLocalPosition();
            }

            if (m_EnemyKunoichi != null)
            {
                m_EnemyKunoichi.OnDemoShowReset();
                m_EnemyKunoichi.transform.parent.position = m_EnemyKunoichi.StartPosition;
                m_EnemyKunoichi.transform.parent.rotation = m_EnemyKunoichi.StartRotation;
                m_EnemyKunoichi.ResetLocalPosition();
            }
        }

        /// <summary>
        /// プレイヤー側モデル表示切替
        /// </summary>
		/// <param name="flag">表示か非表示か</param>
		/// <param name="actor_index">表示切り替え制外侍のインデックス</param>
        public void ShowPlayerSideActor(bool flag, int actor_index)
        {
			// An actor_index outside 0 to 4, such as -1, excludes no samurai. The kunoichi is
			// toggled in every case. Only body visibility changes; effects are left alone.
			cMbActorControllerCommonSamurai excludeSamurai = null;
			if( actor_index >= 0 && actor_index < this.Samurai.Length )
			{
				excludeSamurai = this.Samurai[ actor_index ];
			}

			foreach (cMbActorControllerCommonSamurai samurai in m_Samurai)
            {
                if (samurai != null)
                {
					// The excluded samurai is matched with Equals against the controller in the
					// chosen slot. It is skipped, so it keeps whatever visibility it had.
					if( samurai.Equals( excludeSamurai ) ){
						continue;
					}
                        if (flag)
                            samurai.OnDemoShowBodyWithoutEffect();
                        else
                            samurai.OnDemoHideBodyWithoutEffect();
                }
            }

            if (m_Kunoichi != null)
            {
                if (flag)
                    m_Kunoichi.OnDemoShowBodyWithoutEffect();
                else
                    m_Kunoichi.OnDemoHideBodyWithoutEffect();
            }
        }

		/// <summary>
		/// Sets the same alpha on every player samurai except the one at actor_index. The kunoichi
		/// is not included.
		/// </summary>
		public void setAlphaPlayerSideActor(float alpha, int actor_index)
		{
			cMbActorControllerCommonSamurai excludeSamurai = null;
			if( actor_index >= 0 && actor_index < this.Samurai.Length )
			{
				excludeSamurai = this.Samurai[ actor_index ];
			}
			
			foreach (cMbActorControllerCommonSamurai samurai in m_Samurai)
			{
				if (samurai != null)
				{
					if( samurai.Equals( excludeSamurai ) ){
						continue;
					}
					samurai.changeAlpha(alpha,0);
				}
			}
		}
		
		/// <summary>
		/// Sets alpha on a single samurai. An out-of-range index or empty slot does nothing.
		/// </summary>
		public void setAlphaPlayerSideActorTarget(float alpha, int actor_index)
		{
			if( actor_index >= 0 &&actor_index < this.Samurai.Length )
			{
				cMbActorControllerCommonSamurai targetSamurai = this.Samurai[ actor_index ];
				if( targetSamurai != null )
					targetSamurai.changeAlpha(alpha,0);
			}
		}
		
		/// <summary>
        /// 敵側モデル表示切替
        /// </summary>
        public void ShowEnemySideActor(bool flag)
        {
            // Toggles body visibility for every enemy slot and the enemy kunoichi, without
            // exceptions.
            foreach (cMbActorControllerCommonEnemy enemy in m_EnemyActor)
            {
                if (enemy != null)
                {
                    if (flag)
                        enemy.OnDemoShowBodyWithoutEffect();
                    else
                        enemy.OnDemoHideBodyWithoutEffect();
                }
            }

            if (m_EnemyKunoichi != null)
            {
                if (flag)
                    m_EnemyKunoichi.OnDemoShowBodyWithoutEffect();
                else
                    m_EnemyKunoichi.OnDemoHideBodyWithoutEffect();
            }
        }

        /// <summary>
        /// Callback that attackAllOut installs with SetChildDemoNodeProcess. It gathers the
        /// occupied enemy slots and picks one at random as the target. For example, with slots 1
        /// and 3 occupied, list starts {1,3}, and Range(0,2) gives 0 or 1, so the target is
        /// "Enemy0/Samurai1" or "Enemy0/Samurai3".
        /// </summary>
        private void attackAllListProcess(String label, aMbBattleDemoCameraAnimationListener demo)
        {
            int[] list = new int[5];
            int num = 0;
            for (int i = 0; i < 5; i++)
            {
                if (m_EnemyActor[i] != null)
                {
                    list[num] = i;
                    ++num;
                }
            }

            int rand = 0;
            // Integer Random.Range excludes its maximum, so rand falls in 0 to num-1. With one or
            // no occupied slot, rand stays 0 and list[0] is used; list[0] is 0 when none is
            // occupied.
            if (num > 1)
            {
                rand = UnityEngine.Random.Range(0, num);
            }

            cMbBattlePointNode targetNode = m_BattlePoint.GetTargetNode("Enemy0/Samurai" + list[rand]);
            demo.TargetNode = targetNode;

            // The owner and target actors are both linked to this demo, and the owner's attack
            // position is taken from the chosen target node.
            if (demo.OwnerNode != null)
            {
                if (demo.OwnerNode.Actor != null)
                {
                    demo.OwnerNode.Actor.Demo = demo;
                }
            }

            if (demo.TargetNode != null)
            {
                if (demo.TargetNode.Actor != null)
                {
                    demo.TargetNode.Actor.Demo = demo;
                }
            }

            if (demo.OwnerNode != null)
            {
                aMbActorControllerCommonBattle actor = demo.OwnerNode.Actor as aMbActorControllerCommonBattle;
                if (actor != null)
                {
                    actor.AttackPosition = targetNode.transform.position;
                }
            }
        }

        /// <summary>
        /// プレイヤー側にくのいちをいれる演出の作成
        /// </summary>
        private void AddPlayerKunoichiNode(cMbBattleDemoCameraEventListener DemoInstance)
        {
			// Adds the kunoichi as an extra owner only when the node exists and the demo asks for
			// the kunoichi through withKunoichi.
			if( m_BattlePoint.HasTargetNode( "Player/Kunoichi" , null ) == true && DemoInstance.withKunoichi == true )
			{
				DemoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Kunoichi"));
			}
        }

        /// <summary>
        /// 相手側にくのいちをいれる演出の作成
        /// </summary>
        private void AddEnemyKunoichiNode(cMbBattleDemoCameraEventListener DemoInstance)
        {
			if( m_BattlePoint.HasTargetNode( "Enemy0/Kunoichi" , null ) == true && DemoInstance.withKunoichi == true )
			{
				DemoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Enemy0/Kunoichi"));
			}
        }

        /// <summary>
        /// 奥義
        /// </summary>
        private void attackAllOut(eKunoichi kunoichi, cBattleCalc battle_calc =null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // The name takes three digits of the kunoichi value, so 3 gives "AllOutAttack_003". No
            // owner node is passed, the kunoichi node goes in as the owner team, and the enemy
            // team is the target team.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                string.Format("AllOutAttack_{0:000}", (int)kunoichi),
                battle_calc,
                null,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            // All five enemy nodes are added in fixed order whether or not an enemy stands there.
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai0"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai1"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai2"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai3"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai4"));
			
			
			
            // One position, read from the instance's TargetNode, becomes the attack position for
            // every samurai and for the kunoichi.
            Vector3 targetPosition = demoInstance.TargetNode.transform.position;
			
			
			
            // 侍のドロってくる位置を決める

            // くのいちのドロってくる位置を決める
            foreach (cMbActorControllerCommonSamurai samurai in m_Samurai)
            {
                if (samurai == null)
                {
                    continue;
                }

                samurai.AttackPosition = targetPosition;
            }

            if (this.m_Kunoichi != null)
            {
                this.m_Kunoichi.AttackPosition = targetPosition;
            }

            // sidx maps node slot to deck index, with -1 for an empty slot. In solo with two
            // samurai the nodes are 2 and 3, so sidx becomes {-1,-1,0,1,-1}.
            int[] sidx = new int[5];
            for (int i = 0; i < 5; ++i)
            {
                sidx[i] = -1;
            }

            cPlayer player = cGameManager.GetInstance().ParamManager.Player;
            int sn = player.Deck.getNumberOfSamurai();
            for (int i = 0; i < sn; ++i)
            {
                sidx[this.getSamuraiNodeIndex(i)] = i;    // プレイヤーの侍の配置を特定する
            }

            // Owners are added in node order 0 to 4. A null is added for an empty node or for a
            // samurai whose enableAllAttack is false, so each owner keeps its node slot. The
            // kunoichi is added last, as the sixth entry.
            for (int i = 0; i < 5; ++i)
            {
                int s_i = sidx[i];
                if (s_i >= 0)
                {
                    cSamurai samurai = cGameManager.GetInstance().ParamManager.Player.Deck.getSamuraiOnReserve( s_i );
                    if (samurai != null && samurai.enableAllAttack() == true)
                    {
                        demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(this.getSamuraiNodeName(s_i)));
                    }
                    else
                    {
                        demoInstance.AddOwnerNode(null);
                    }
                }
                else
                {
                    demoInstance.AddOwnerNode(null);
                }
            }
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Kunoichi"));

            // Registered before the child-node callback is installed and before Play. This path
            // does not go through playDemo, so no light is copied.
            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.SetChildDemoNodeProcess(attackAllListProcess);

            demoInstance.Play();
        }

        /// <summary>
        /// 侍が相手を攻撃（単体）
        /// </summary>
        private void SamuraiActionForEnemy(string name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

			// When the command's finishing key exists and checkAttackFinish reports true, the
			// finishing demo from the text table replaces the name.
			String labelKey = cBattleDemoResource.getBattleAttackFinishDemoKey(name);
            if (Text.Exists(labelKey))
            {
                if (battle_calc.checkAttackFinish())
                {
                    name = Text.Get(labelKey);
                }
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddPlayerKunoichiNode(demoInstance);
            setParticleLabelForSamuraiCommand(battle_calc.CommandActionData.ID, demoInstance);
            // m_Samurai[ActorIndex] must be filled. Its attack position becomes the chosen enemy
            // node's position before the kunoichi is linked and the demo plays.
            m_Samurai[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;
            //演出にくのいちを含める

            setupKunoichiActor(demoInstance);
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 侍が相手全体を攻撃（全体）
        /// </summary>
        private void SamuraiActionForEnemyAll(string name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddPlayerKunoichiNode( demoInstance );
            setParticleLabelForSamuraiCommand(battle_calc.CommandActionData.ID, demoInstance);
            // Adds a node for each occupied enemy slot. Empty slots get no node.
            for (int i = 0; i < Enemy.Length;i++)
            {
                if (Enemy[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + i));
                }
            }

            // For an all-target attack the samurai aims at the enemy team node instead of one
            // enemy.
            m_Samurai[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;
            //演出にくのいちを含める

            setupKunoichiActor(demoInstance);
            m_DemoParralell.registDemoInstance(demoInstance);
            
            // Clears the fade at once before Play, in addition to the fade that battleDemoDecision
            // runs after dispatch.
            m_Parent.GameManager.GenericUI.SetFadeDuration(0.0f);
            m_Parent.GameManager.GenericUI.FadeIn(0.0f);
            demoInstance.Play();
        }
        /// <summary>
        /// 侍が味方を対象に行動（単体）
        /// </summary>
        private void SamuraiActionForParty(string name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
			{
				return;
			}

			if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.TargetIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddPlayerKunoichiNode(demoInstance);
            setParticleLabelForSamuraiCommand(battle_calc.CommandActionData.ID, demoInstance);
			m_Samurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;
			// The targeted ally is set fully opaque, since setAlphaPlayerSideActor may have faded
			// it.
			setAlphaPlayerSideActorTarget( 1.0f, battle_calc.TargetIndex );

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 侍が味方を対象に行動（全体）
        /// </summary>
        private void SamuraiActionForPartyAll(string name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                null,
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddPlayerKunoichiNode(demoInstance);
            setParticleLabelForSamuraiCommand(battle_calc.CommandActionData.ID, demoInstance);

            // Targets are the nodes of living reserve samurai only, so dead allies get no node.
            ArrayList list = this.getExistSamuraiNodeNameList();
            foreach (String node_name in list)
            {
                demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode(node_name));
            }
            m_Samurai[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        /// <summary>
        /// 敵が侍を対象に攻撃（単体）
        /// </summary>
        private void EnemyActionForSamurai(String name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            String node_name;
            // When CooperationD is set, the single attack goes to the player kunoichi node instead
            // of the targeted samurai.
            if( battle_calc.CooperationD == true )
            {
                node_name = "Player/Kunoichi";
            }
            else
            {
                node_name = getSamuraiNodeName( battle_calc.TargetIndex );
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.ActorIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                m_BattlePoint.GetTargetNode( node_name ),
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddEnemyKunoichiNode( demoInstance );

            // The attacking enemy's controller must exist at ActorIndex. It aims at the chosen
            // target node.
            m_EnemyActor[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 敵が侍を対象に攻撃（全体）
        /// </summary>
        private void EnemyActionForSamuraiAll(String name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.ActorIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                null,
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddEnemyKunoichiNode( demoInstance );

            ArrayList list = this.getExistSamuraiNodeNameList();
            foreach( String node_name in list )
            {
                demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode(node_name));
            }

            // If the instance has no target team node, the method returns before setting the aim,
            // so the demo is neither registered nor played.
            if (demoInstance.TargetTeamNode == null)
            {
                return;
            }
            m_EnemyActor[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 敵が味方を対象に行動（単体）
        /// </summary>
        private void EnemyActionForEnemy(String name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.ActorIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddEnemyKunoichiNode( demoInstance );

            m_EnemyActor[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 敵が味方を対象に行動（全体）
        /// </summary>
        private void EnemyActionForEnemyAll(String name, cBattleCalc battle_calc = null)
        {
            if (name == string.Empty)
            {
                return;
            }

            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.ActorIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddEnemyKunoichiNode( demoInstance );
            // Every occupied enemy slot becomes a target, including the actor's own slot.
            for (int i = 0; i < Enemy.Length; i++)
            {
                if (Enemy[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + i));
                }
            }
            m_EnemyActor[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }



        /// <summary>
        /// くノ一の追撃演出を生成して演出開始
        /// </summary>
        public void attackKunoichiPursuit(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // The name takes three digits of the kunoichi value, so 4 gives "KunoichiAttack004".
            // Pursuit.ForAll adds every occupied enemy slot. Otherwise only the slot at
            // Pursuit.Index is added, with no check that it is occupied.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                string.Format("KunoichiAttack{0:000}", (int)kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            if (battle_calc.Pursuit.ForAll)
            {
                for (int i = 0; i < Enemy.Length; i++)
                {
                    if (Enemy[i] != null)
                    {
                        demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + i));
                    }
                }
            }
            else
            {
                demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.Pursuit.Index));

            }

            // The kunoichi is linked and aimed before playDemo, which registers, plays and copies
            // the active light.
            setupKunoichiActor(demoInstance);

            playDemo(demoInstance);

        }

        /// <summary>
        /// くノ一攻撃演出のキー取得
        /// </summary>
        public String getAttackKunoichiNameMulti(eKunoichi kunoichi)
        {
            // D3 gives the same padding as 000, so kunoichi 7 gives "KunoichiNAttack007".
            String name = String.Format("KunoichiNAttack{0:D3}", (int)kunoichi);
            return name;
        }

        /// <summary>
        /// くノ一の追撃演出を生成して演出開始
        /// </summary>
        public void attackKunoichiMulti(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // In the multiplayer variant the acting samurai's node, not the kunoichi node, owns
            // the demo, and the enemy at TargetIndex is the target.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                    getAttackKunoichiNameMulti(kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"),
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }
			m_Samurai[battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;
            playDemo(demoInstance);
        }

        /// <summary>
        /// くノ一の奥義演出を生成して演出開始
        /// </summary>
        public void attackKunoichiPursuitHari(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Same target rules as attackKunoichiPursuit, using the "KunoichiHardAttack" demos.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                string.Format("KunoichiHardAttack{0:000}", (int)kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            if (battle_calc.Pursuit.ForAll)
            {
                for (int i = 0; i < Enemy.Length; i++)
                {
                    if (Enemy[i] != null)
                    {
                        demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + i));
                    }
                }
            }
            else
            {
                demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.Pursuit.Index));
            }

            setupKunoichiActor(demoInstance);

            playDemo(demoInstance);

        }

        /// <summary>
        /// くノ一攻撃演出のキー取得（奥義）
        /// </summary>
        public String getAttackHardKunoichiNameMulti(eKunoichi kunoichi)
        {
            String name = String.Format("KunoichiHardAttack{0:D3}", (int)kunoichi);
            return name;
        }
        /// <summary>
        /// くノ一の奥義演出を生成して演出開始
        /// </summary>
        public void attackHardKunoichiMulti(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Hard-attack variant of attackKunoichiMulti: the acting samurai owns the demo and
            // aims at the enemy at TargetIndex.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
            getAttackHardKunoichiNameMulti(kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"),
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }
			m_Samurai[battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;
            playDemo(demoInstance);
        }

        /// <summary>
        /// くノ一コマンド１の演出を作成して演出開始
        /// </summary>
        public void KunoichiCommand001(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // The kunoichi owns the demo and the enemy at TargetIndex is the target. It is
            // registered and played without the light copy that playDemo adds.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                "KunoichiCommand001",
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        /// <summary>
        /// くノ一コマンド2の演出を作成して演出開始
        /// </summary>
        public void KunoichiCommand002(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                "KunoichiCommand002",
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        /// <summary>
        /// くノ一コマンドのフェード演出を作成して演出開始
        /// </summary>
        public void KunoichiCommandFade(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // The fade and end demos below target the fixed "Enemy0/Samurai0" node whatever
            // TargetIndex holds.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                "KunoichiCommandFade",
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
				m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai0"),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        /// <summary>
        /// くノ一コマンドの終了演出を作成して演出開始
        /// </summary>
        public void KunoichiCommandEnd(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                "KunoichiCommandEnd",
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
				m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai0"),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        //================================================================================
        // 各演出
        //================================================================================

        /// <summary>
        /// 奥義演出開始
        /// </summary>
        public void attackAllOutStart(eKunoichi kunoichi)
        {
			// Always runs with the default calc; this start method has no battle_calc argument.
			attackAllOut(kunoichi);
        }

        /// <summary>
        /// くノ一の見せ場演出開始
        /// </summary>
        public void KunoichiSpecialInstructionDemoStart(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Special-instruction demo owned by the kunoichi and aimed at the enemy at
            // TargetIndex. It is played through playDemo, so the active light is copied.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                string.Format("KunoichiSpecialInstruction{0:000}", (int)kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            playDemo(demoInstance);
        }

        /// <summary>
        /// くノ一の見せ場演出開始
        /// </summary>
        public String getKunoichiSpecialInstructionDemoStartNameMulti(eKunoichi kunoichi)
        {
            // Same name pattern as the solo special-instruction demo, built with D3 padding.
            String name = String.Format("KunoichiSpecialInstruction{0:D3}", (int)kunoichi);
            return name;
        }

        /// <summary>
        /// くノ一の見せ場演出開始
        /// </summary>
        public void KunoichiSpecialInstructionDemoStartMulti(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Multiplayer form: the acting samurai's node owns the demo instead of the kunoichi
            // node.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                getKunoichiSpecialInstructionDemoStartNameMulti(kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            playDemo(demoInstance);
        }

        /// <summary>
        /// くノ一の攻撃指示演出開始
        /// </summary>
        public void KunoichiAllAttackInstructionDemoStart(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Uses the same "KunoichiSpecialInstruction" name and nodes as
            // KunoichiSpecialInstructionDemoStart.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                string.Format("KunoichiSpecialInstruction{0:000}", (int)kunoichi),
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_calc.TargetIndex),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            playDemo(demoInstance);
        }

        /// <summary>
        /// インタラプト演出の再生
        /// </summary>
        public void InterruptDemoPlay(string demoName, eInterruptBattleDemoPlayMode mode)
        {
            // Does nothing unless the tracker has a current demo. Otherwise that demo is stopped
            // and the new one reuses its nodes: Normal keeps them, Reverse swaps owner and target
            // together with their teams, and ChangeOwnerKunoichi moves ownership to the kunoichi.
            cMbBattleDemoCameraEventListener nowDemo = m_DemoParralell.getDemoInstance();
            if (nowDemo != null)
            {
                nowDemo.Stop();
                cMbBattleDemoCameraEventListener demo = null;
                switch (mode)
                {
                    case eInterruptBattleDemoPlayMode.Normal:
                        // If the stopped demo's BattleCalc is not a cBattleCalc, the cast gives
                        // null and CreateDemo falls back to the default calc.
                        demo = CreateDemo(demoName, nowDemo.BattleCalc as cBattleCalc, nowDemo.OwnerNode, nowDemo.OwnerTeamNode, nowDemo.TargetNode, nowDemo.TargetTeamNode);
                        break;
                    case eInterruptBattleDemoPlayMode.Reverse:
                        demo = CreateDemo(demoName, nowDemo.BattleCalc as cBattleCalc, nowDemo.TargetNode, nowDemo.TargetTeamNode, nowDemo.OwnerNode, nowDemo.OwnerTeamNode);
                        break;
                    case eInterruptBattleDemoPlayMode.ChangeOwnerKunoichi:
                        demo = CreateDemo(demoName, nowDemo.BattleCalc as cBattleCalc, m_BattlePoint.GetTargetNode("Player/Kunoichi"), nowDemo.OwnerTeamNode, nowDemo.TargetNode, nowDemo.TargetTeamNode);
                        break;
                }

                // A missing demo is warned about here in every mode, after CreateDemo has already
                // logged it. The stopped demo stays in the tracker.
                if (demo != null)
                {
                    m_DemoParralell.registDemoInstance(demo);
                    demo.Play();
                }
                else
                {
                    Debug.LogWarning("Demo is not found! name = " + demoName);
                }
            }
        }

        public String getBattleStartDemoName(int idx, bool isWave)
        {
            // Node indices 0 and 2 swap and the others stay the same, then 1 is added for the base
            // format. In solo with four samurai, idx 0 maps to node 0, then index 2, and the base
            // is formatted with 3.
            int index = this.getSamuraiNodeIndex(idx);
            if (index == 0)
            {
                index = 2;
            }
            else if (index == 2)
            {
                index = 0;
            }

            String baseName = cBattleDemoResource.getBattleStartDemoBase( isWave );
            String name = String.Format(baseName, index + 1);

            ArrayList nameList = new ArrayList();
            int i;
            String key;

            // Probes the keys name+"001", name+"002" and so on, and stops at the first missing
            // one, so keys after a gap are never considered.
            for (i = 1; i <= 999; i++)
            {
                key = name + String.Format("{0:000}", i);
                if (!Text.Exists(key))
                {
                    break;
                }
                nameList.Add(key);
            }

            // The fallback demo name is used only when not even the 001 key exists. Otherwise a
            // random key is picked and resolved through the text table.
            String result = "BattleStart001";
            if (nameList.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, nameList.Count);
                Debug.Log(eTTY.Battle, String.Format("base_name:{0}, keys.Count:{1}, rand:{2}", name, nameList.Count, rand));
                key = (String)nameList[rand];
                result = Text.Get(key);
            }

            Debug.LogInfo(eTTY.Battle, "idx:" + idx + " index:" + index + " demoName:" + result);
            return result;
        }

        /// <summary>
        /// 戦闘開始演出開始
        /// </summary>
        public void battleStartDemo(int idx, bool isWave = false)
        {
            String name = this.getBattleStartDemoName(idx, isWave);

            battleStartDemo(name, idx);
        }

        /// <summary>
        /// 戦闘開始演出開始
        /// </summary>
        public void battleStartDemo(String demoName, int idx, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                demoName,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(idx)),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + 0),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            //くノ一のOwnerNodeを一時的に追加
            //演出にくのいちを含める
			demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Kunoichi"));

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();

            if (this.m_BattleDemoBattleStart != null)
            {
                this.m_BattleDemoBattleStart.StartSequence();
            }

        }

        public void battlePickupDemo(int idx, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Pickup patterns are numbered from 1, so idx 0 asks for pattern 1. A pattern with no
            // key in the text table plays nothing.
            int ptnid = idx + 1;

            String baseKey = cBattleDemoResource.getBattlePickupDemo( ptnid );
            if( !Text.Exists( baseKey ) )
            {
                return;
            }

            String name = Text.Get( baseKey );

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(idx)),
                m_BattlePoint.GetTargetNode("Player/Team"),
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            // Every occupied enemy slot is added as a target, as in the samurai all-target attack.
            for (int i = 0; i < Enemy.Length; i++)
            {
                if (Enemy[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + i));
                }
            }

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }

        /// <summary>
        /// 戦闘開始演出開始
        /// </summary>
        public void battleStartDemoPvp()
        {
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                "BattleStartPvp001",
                m_BattleCalc,
                null,
                m_BattlePoint.GetTargetNode("Player/Team"), 
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            // The owners are added in the fixed node order 2, 0, 1, 3, and the enemy nodes 0 to 3
            // follow as targets, whatever the actual deck sizes.
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Samurai2"));            
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Samurai0"));
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Samurai1"));
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Samurai3"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai0"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai1"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai2"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai3"));

            {
                // バトル開始デモを分ける必要が出たので、個別に回しデモの側でやり取りできるようにした

                int index = 0;
                // Eight entries: player elements fill from index 0 in slot order and rival
                // elements from index 4. Each entry is "0" followed by the element value, so
                // element 3 gives "03". Entries with no actor stay null.
                String[] elems = new string[8];
                foreach( cMbActorControllerCommonSamurai samurai in m_Samurai )
                {
                    if (samurai != null)
                    {
                        elems[index] = "0"+((int)samurai.Element);
                        ++index;
                    }
                }

                index = 4;
                foreach( cMbActorControllerCommonSamurai riv in m_RivalSamurai )
                {
                    if (riv != null)
                    {
                        elems[index] = "0"+((int)riv.Element);
                        ++index;
                    }
                }

                demoInstance.AddtiveString = elems;
            }

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }

        /// <summary>
        /// 中断演舞演出開始
        /// </summary>
        public bool battleIntermissionDemo(eKunoichi kunoichi, int last_samurai, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // The base key is formatted with counts 1 to 99, stopping at the first missing key.
            // The resolved names, not the keys, are collected. Returns false when no key exists or
            // the demo is missing, and true once it plays.
            String baseKey = cBattleDemoResource.getBattleIntermissionDemoFormat( kunoichi );
            ArrayList list = new ArrayList();
            {
                int count;
                String key;
                for (count = 1; count <= 99; count++)
                {
                    key = String.Format(baseKey, count);
                    if (!Text.Exists(key))
                    {
                        break;
                    }
                    list.Add(Text.Get(key));
                }
            }
            if (list.Count <= 0)
            {
                return false;
            }

            String name = (String)list[UnityEngine.Random.Range(0, list.Count)];

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + 0),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return false;
            }

            // The given samurai joins as a second owner beside the kunoichi.
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(last_samurai)));

            playDemo(demoInstance);

            return true;
        }

        /// <summary>
        /// 戦闘終了演出開始
        /// </summary>
        public void battleEndDemo(bool win, eKunoichi kunoichi, int last_samurai, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Win or lose picks the name, with three digits of the kunoichi value. The last
            // samurai joins as an owner only on a win.
            String name = String.Format("Kunoichi_Win{0:000}", (int)kunoichi);
            if (win == false)
            {
                name = String.Format("Kunoichi_Lose{0:000}", (int)kunoichi);
            }
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + 0),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            if (win == true)
            {
                demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(last_samurai)));
            }

            playDemo(demoInstance);
        }

        /// <summary>
        /// マルチ用 戦闘終了演出開始キー取得
        /// </summary>
        public String getBattleEndDemoMulti(bool win, eKunoichi kunoichi)
        {
            // Returns the same Win or Lose name that battleEndDemo builds.
            if (win)
            {
                return String.Format("Kunoichi_Win{0:000}", (int)kunoichi);
            }
            else
            {
                return String.Format("Kunoichi_Lose{0:000}", (int)kunoichi);
            }
        }

        /// <summary>
        /// マルチ用 戦闘終了演出開始
        /// </summary>
        public void battleEndDemoMulti(bool win, eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            String name = getBattleEndDemoMulti(win, kunoichi);
            
            // The owner is the node for deck index 0; in Multi mode getSamuraiNodeIndex returns
            // idx unchanged, which makes it "Player/Samurai0".
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(0)),
                m_BattlePoint.GetTargetNode("Player/Team"),
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + 0),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            playDemo(demoInstance);
        }

        public void continueDemo( int nextMoveSamuraiNumber, cBattleCalc battle_calc = null )
        {
            // All actors are made visible before anything else, so they stay visible even when the
            // demo is missing and the method returns early.
            ShowPlayerSideActor( true, -1 );
            ShowEnemySideActor( true );

            if( battle_calc == null )
                battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance;

            // Numbered from 1, so a next mover at 0 gives "BattleContinue001".
            String name = String.Format( "BattleContinue{0:000}", nextMoveSamuraiNumber + 1 );

            demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode( getSamuraiNodeName( nextMoveSamuraiNumber ) ),
                m_BattlePoint.GetTargetNode( "Player/Team" ),
                m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + 0 ),
                m_BattlePoint.GetTargetNode( "Enemy0/Team" ) );

            if( demoInstance == null )
                return;

            playDemo( demoInstance );

            if( m_BattleDemoBattleStart != null )
                m_BattleDemoBattleStart.StartSequence();

            // Positions are reset only after Play and the start sequence, and are skipped when the
            // demo could not be created.
            ResetActorPositionAll();
        }

        public void battleEscapeDemo(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            cMbBattleDemoCameraEventListener demoInstance;

            // The escape sequence is created before the demo lookup, so it exists even if that
            // lookup fails.
            battleDemoBattleEscapeInstantiate();    // 必要な時だけインスタンスを生成する

            String name = String.Format("KunoichiRetreat{0:000}", (int)kunoichi);

            demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"),
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + 0),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));

            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();

            // Starts the sequence created above. It is not reached when the demo is missing.
            m_BattleDemoBattleEscape.StartSequence();  // 背景ズームを開始する
        }

        /// <summary>
        /// マルチ用　逃亡演出開始 キー取得
        /// </summary>
        public string getBattleEscapeDemoNameMulti(eKunoichi kunoichi)
        {
            String name = String.Format("KunoichiRetreat{0:000}", (int)kunoichi);
            return name;
        }

        /// <summary>
        /// マルチ用　逃亡演出開始
        /// </summary>
        public void battleEscapeDemoMulti(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null)
            {
                battle_calc = m_BattleCalc;
            }

            // Multiplayer escape: the same demo name, but the node for deck index 0 owns the demo
            // instead of the kunoichi.
            battleDemoBattleEscapeInstantiate();    // 必要な時だけインスタンスを生成する

            String name = getBattleEscapeDemoNameMulti(kunoichi);
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode(getSamuraiNodeName(0)),
                m_BattlePoint.GetTargetNode("Player/Team"),
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + 0),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();

            m_BattleDemoBattleEscape.StartSequence();  // 背景ズームを開始する
        }

        //================================================================================
        // 削除
        //================================================================================
        public void Release(cMbBattleDemoCameraEventListener demoInstance)
        {
            if (demoInstance != null)
            {
                // Destruction is delayed by 2.0 seconds instead of happening at once.
                UnityEngine.Object.Destroy(demoInstance.gameObject, 2.0f);
                demoInstance = null;
            }
        }

        public void ReleaseEnemyAll()
        {
            // Destroys every enemy GameObject and nulls all five slots. After this checkBattleEnd
            // finds no enemies and starts counting its wait.
            for (int i = 0; i < m_EnemyActor.Length; i++)
            {
                if (m_EnemyActor[i] != null)
                {
                    UnityEngine.Object.Destroy(m_EnemyActor[i].gameObject);
                }
                m_EnemyActor[i] = null;
            }
        }

        public void Release()
        {
            // Releases everything in the tracker, which covers every demo registered by the
            // methods in this class.
            m_DemoParralell.releaseDemoInstanceAll();
        }

        public void ReleaseAllAttack()
        {
            // The all-attack slots are released first, then everything in the tracker.
            for (int i = 0; i < m_AllAttackDemoInstance.Length; i++)
            {
                Release(m_AllAttackDemoInstance[i]);
            }

            Release();
        }

        public void bindEnvironment(cMbBattleEnvironment env)
        {
            // The environment receives the current m_BattlePoint, so BattlePoint should be set
            // before this call. CreateDemo copies the stored environment into every later
            // instance.
            m_BattleEnvironment = env;
            m_BattleEnvironment.BattlePoint = m_BattlePoint;
        }

		public void Update()
		{
			// The start sequence is dropped in the same frame IsEnd reports true. The escape
			// sequence is only ticked and remains until battleDemoBattleEscapeEnd.
			if( this.m_BattleDemoBattleStart != null )
			{
				this.m_BattleDemoBattleStart.Update();

				if( m_BattleDemoBattleStart.IsEnd() )
				{
					this.m_BattleDemoBattleStart = null;
				}
			}

            if (this.m_BattleDemoBattleEscape != null)
            {
                this.m_BattleDemoBattleEscape.Update();
            }
		}

        /// <summary>
        /// カメラ高さ取得->ノードの配置に反映
        /// </summary>
        public void SetBattlePointNodeCameraHeight()
        {
            if (m_BattlePoint == null)
            {
                return;
            }

            // For each filled slot, the node from getSamuraiNodeName receives that samurai's
            // camera height.
            for (int i = 0; i < m_Samurai.Length; i++)
            {
                cMbBattlePointNode node = m_BattlePoint.GetTargetNode(getSamuraiNodeName(i));
                cMbActorControllerCommonSamurai actor = m_Samurai[i];
                if (actor == null)
                {
                    continue;
                }
                float height = actor.GetCameraHeight();
                node.setCameraNodeHeight(height);
            }
        }
        
        /// <summary>
        /// カメラ高さ取得->ノードの配置に反映
        /// </summary>
        public void SetBattlePointNodeCameraHeightForBattleStart(int index)
        {
            if (m_BattlePoint == null)
            {
                return;
            }

            // Always writes to the "Player/Samurai2" node, using the height of the samurai at
            // index, which must be 0 to 4.
            cMbBattlePointNode node = m_BattlePoint.GetTargetNode("Player/Samurai2");
            cMbActorControllerCommonSamurai actor = m_Samurai[index];
            if (actor == null)
            {
                return;
            }
            float height = actor.GetCameraHeight();
            Debug.Log(eTTY.Battle, "height:" + height);
            node.setCameraNodeHeight(height);
        }
        
        /// <summary>
        /// カメラ高さ情報リセット
        /// </summary>
        public void ResetBattlePointNodeCameraHeight()
        {
            if (m_BattlePoint == null)
            {
                return;
            }

            // Resets the node for every slot index, whether or not a samurai stands there.
            for (int i = 0; i < m_Samurai.Length; i++)
            {
                cMbBattlePointNode node = m_BattlePoint.GetTargetNode(getSamuraiNodeName(i));
                node.resetCameraNodeHeight();
            }
        }

        /// <summary>
        /// 配置予定ノード名物取得する
        /// </summary>
        private int getSamuraiNodeIndex(int idx, int samurai_num)
        {
            // Maps a deck index to a node slot. Multi returns idx unchanged. Solo with 1 or 2
            // samurai uses {2,3}, so idx 1 gives node 3, and with 3 or 4 it keeps idx. PVPStandard
            // with 1 or 2 samurai shifts by one, so idx 0 gives node 1. Any other count, or any
            // other mode, gives 0.
            if (m_Parent.Mode == cSceneControllerBattleMain.eMode.Multi)
            {
                return idx;
            }

            int[] table_2 = new int[] { 2, 3 };
            int[] table_4 = new int[] { 0, 1, 2, 3 };
            int num = 0;

            int samurai_no = samurai_num;
            // Outside Multi, an index below 0 or at or past the samurai count logs an error and
            // returns node 0.
            if (idx < 0 || idx >= samurai_no)
            {
                Debug.LogError(string.Format("cBattleDemo.getSamuraiNodeIndex( {0} ) is Bad Request.", idx));
                return 0;
            }

            if (m_Parent.Mode == cSceneControllerBattleMain.eMode.Solo)
            {
                switch (samurai_no)
                {
                    case 1:
                    case 2:
                        if (idx < table_2.Length)
                        {
                            num = table_2[idx];
                        }
                        else
                        {
                            num = 0;
                        }
                        break;

                    case 3:
                    case 4:
                        if (idx < table_4.Length)
                        {
                            num = table_4[idx];
                        }
                        else
                        {
                            num = 0;
                        }
                        break;

                    default:
                        num = 0;
                        break;
                }
            }
            else if (m_Parent.Mode == cSceneControllerBattleMain.eMode.PVPStandard)
            {
                switch (samurai_no)
                {
                    case 1:
                    case 2:
                        num = idx + 1;
                        break;
                    default:
                        num = idx;
                        break;
                }
            }


            return num;
        }

        /// <summary>
        /// 配置予定ノード名物取得する
        /// </summary>
		public int getSamuraiNodeIndex(int idx)
        {
            // The count comes from the player's reserve deck, so this overload suits only the
            // player side.
            cPlayer player = cGameManager.GetInstance().ParamManager.Player;
            int samurai_no = player.Deck.getNumberOfSamurai();
            return getSamuraiNodeIndex(idx, samurai_no);
        }

        /// <summary>
        /// ノード名を返す
        /// </summary>
        public String getSamuraiNodeName(int idx)
        {
            int index = getSamuraiNodeIndex(idx);
            // Turns the node slot into the player node path, so slot 3 becomes "Player/Samurai3".
            String name = String.Format("Player/Samurai{0}", index);
            Debug.Log(eTTY.Battle, String.Format("getSamuraiNodeName({0}): name:{1}", idx, name));
            return name;
        }

        /// <summary>
        /// 配置予定ノード名物取得する
        /// </summary>
        public int getPvpSamuraiNodeIndex(cPvpDeck deck, int idx)
        {
            // Same mapping, with the count taken from the given PvP deck. Callers add the index to
            // "Enemy0/Samurai" for rival nodes.
            int samurai_num = deck.getNumberOfSamurai();
            return getSamuraiNodeIndex(idx, samurai_num);
        }

        /// <summary>
        /// ノード名を返す
        /// </summary>
        public String getPvpSamuraiNodeName(cPvpDeck deck, int idx)
        {
            int index = getPvpSamuraiNodeIndex(deck, idx);
            // Always builds a "Player/" path, so it is used only with PlayerDeck.
            String name = String.Format("Player/Samurai{0}", index);
            Debug.Log(eTTY.Battle, String.Format("getPvpSamuraiNodeName({0}): name:{1}", idx, name));
            return name;
        }

        /// <summary>
        /// 生存している侍のノード名リスト
        /// </summary>
        public ArrayList getExistSamuraiNodeNameList()
        {
            ArrayList list = new ArrayList();

            // Walks the five reserve slots and skips any that are missing or dead, so the list
            // order follows deck order rather than node order.
            for( int i=0; i<5; ++i )
            {
                // プレイヤーの侍の配置を特定する
                cSamurai samurai = cGameManager.GetInstance().ParamManager.Player.Deck.getSamuraiOnReserve( i );
                if( samurai == null )
                {
                    continue;
                }
                if( samurai.IsDead == true )
                {
                    continue;
                }

                String node_name = this.getSamuraiNodeName( i );
                list.Add( node_name );
            }

            return list;
        }

        /// <summary>
        /// 最後に再生したデモのカメラタイプを取得する
        /// </summary>
        public eBattleDemoCamType getCamTypeLastDemo()
        {
            // Returns the first camera type of the last tracked demo, or None when there is none.
            cMbBattleDemoCameraEventListener demoInstance = m_DemoParralell.getLastDemoInstance();
            if (demoInstance != null)
            {
                return demoInstance.FirstType;
            }
            return eBattleDemoCamType.None;
        }

        /// <summary>
        /// 戦闘終了判定
        /// </summary>
        public bool checkBattleEnd()
        {
            // Any remaining enemy controller returns false at once without counting. Once all
            // slots are null, each call adds deltaTime, so at 60 frames per second about 30 calls
            // pass before 0.5 seconds is reached.
            foreach (cMbActorControllerCommonEnemy enemy in Enemy)
            {
                if (enemy != null)
                {
                    return false;
                }
            }

            m_WaitBattleEndCounter += Time.deltaTime;

            if (m_WaitBattleEndCounter < WAIT_BATTLE_END_TIME)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 演出スキップを実行
        /// </summary>
        public void skipAllDemo()
        {
            if (m_DemoParralell != null)
            {
                // The tracking event is sent only when the tracker reports that something was
                // skipped and the parent has field data. The message reads "QuestID=…, EnemyID=…,
                // Turn=…".
                bool result = m_DemoParralell.skipAllDemo();

                // Parallelを元にした指標値は保存する（指標値の方法が変わったとき用）
                // 演出のスキップ条件が厳しくなったため、前の方法で指標値を取れなくなります
                if ( result == true && m_Parent.fieldData != null )
                {
                    String quest_id = "QuestID="+m_Parent.fieldData.ID;
                    String enemy_id = ", EnemyID="+m_Parent.fieldData.getEncountEnemyID();
                    String turn = ", Turn="+m_BattleCalc.Turn;
                    String msg = quest_id + enemy_id + turn;
                    cMetaps.TrackEventBattleSkip( msg );
                }
            }
        }

        public cEnemy getEnemy(int index)
        {
            // No bounds check: index must be valid for m_BattleCalc.Enemy.
            return m_BattleCalc.Enemy[index];
        }

        //================================================================================
        // 各演出
        //================================================================================
        /// <summary>
        /// 侍が相手を攻撃（単体）
        /// </summary>
        private void SamuraiActionForEnemyPvp( String name, cBattlePvpMain pvpMain )
        {
			if( name == string.Empty )
			{
				return;
			}

            // The PvP helpers always use the default calc. Rival indices are mapped through
            // RivalDeck, so in PVPStandard with a two-samurai rival deck, target 1 becomes
            // "Enemy0/Samurai2".
            cBattleCalc battle_calc = m_BattleCalc;

			String labelKey = cBattleDemoResource.getBattleAttackFinishDemoKey( name );
			if( Text.Exists(labelKey) )
			{
				if( battle_calc.checkAttackFinish() == true )
				{
					name = Text.Get(labelKey);
				}
			}

			cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
				battle_calc,
                m_BattlePoint.GetTargetNode( this.getPvpSamuraiNodeName( pvpMain.PlayerDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, battle_calc.TargetIndex) ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
			if( demoInstance == null )
			{
				return;
			}

			AddPlayerKunoichiNode( demoInstance );
			setParticleLabelForSamuraiCommand( battle_calc.CommandActionData.ID, demoInstance );

			m_Samurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);

            // The fade is cleared at once before Play, as in the solo all-target attack.
            m_Parent.GameManager.GenericUI.SetFadeDuration(0.0f);
            m_Parent.GameManager.GenericUI.FadeIn(0.0f);

			demoInstance.Play();
        }

        /// <summary>
        /// 侍が相手全体を攻撃（全体）
        /// </summary>
        private void SamuraiActionForEnemyAllPvp( String name, cBattlePvpMain pvpMain )
        {
			if( name == string.Empty )
			{
				return;
			}

            cBattleCalc battle_calc = m_BattleCalc;

			cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
				battle_calc,
                m_BattlePoint.GetTargetNode( this.getPvpSamuraiNodeName( pvpMain.PlayerDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"), 
				null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
			if( demoInstance == null )
			{
				return;
			}

			AddPlayerKunoichiNode( demoInstance );
			setParticleLabelForSamuraiCommand( battle_calc.CommandActionData.ID, demoInstance );

			// Adds a node for each occupied rival slot, mapped through the rival deck.
			for(int i = 0 ; i < m_RivalSamurai.Length ; ++i )
			{
				if( m_RivalSamurai[ i ] != null )
				{
					demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, i ) ) );
				}
			}

			m_Samurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetTeamNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);

            m_Parent.GameManager.GenericUI.SetFadeDuration(0.0f);
            m_Parent.GameManager.GenericUI.FadeIn(0.0f);

			demoInstance.Play();
        }
        /// <summary>
        /// 侍が味方を対象に行動（単体）
        /// </summary>
        private void SamuraiActionForPartyPvp( String name, cBattlePvpMain pvpMain )
        {
            if( name == string.Empty )
            {
				return;
            }

            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
				battle_calc,
                m_BattlePoint.GetTargetNode( this.getPvpSamuraiNodeName( pvpMain.PlayerDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                m_BattlePoint.GetTargetNode( this.getPvpSamuraiNodeName( pvpMain.PlayerDeck, battle_calc.TargetIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }
			
            AddPlayerKunoichiNode(demoInstance);
            setParticleLabelForSamuraiCommand(battle_calc.CommandActionData.ID, demoInstance);

			// Aims the acting samurai at the ally target and makes that ally fully opaque.
			m_Samurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;
			setAlphaPlayerSideActorTarget( 1.0f, battle_calc.TargetIndex );

			m_DemoParralell.registDemoInstance(demoInstance);
			demoInstance.Play();
        }
        /// <summary>
        /// 侍が味方を対象に行動（全体）
        /// </summary>
        private void SamuraiActionForPartyAllPvp( String name, cBattlePvpMain pvpMain )
        {
            if (name == string.Empty)
			{
				return;
			}

            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
				battle_calc,
                m_BattlePoint.GetTargetNode( this.getPvpSamuraiNodeName( pvpMain.PlayerDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"), 
                null,
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }
			AddPlayerKunoichiNode(demoInstance);
			setParticleLabelForSamuraiCommand(battle_calc.CommandActionData.ID, demoInstance);

			// The targets come from the player's reserve deck through getSamuraiNodeName, not from
			// pvpMain.PlayerDeck.
			ArrayList list = this.getExistSamuraiNodeNameList();
			foreach( String node_name in list  )
			{
				demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode(node_name));
			}
			m_Samurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetTeamNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        /// <summary>
        /// 敵が侍を対象に攻撃（単体）
        /// </summary>
        private void EnemyActionForSamuraiPvp( String name, cBattlePvpMain pvpMain)
        {
            if( name == string.Empty)
            {
				return;
            }

            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
				battle_calc,
                m_BattlePoint.GetTargetNode("Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                m_BattlePoint.GetTargetNode( this.getPvpSamuraiNodeName( pvpMain.PlayerDeck, battle_calc.TargetIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }
			AddEnemyKunoichiNode( demoInstance );

            // The aim goes on the rival controller at ActorIndex, indexed like RivalDeck.
            m_RivalSamurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 敵が侍を対象に攻撃（全体）
        /// </summary>
        private void EnemyActionForSamuraiAllPvp( String name, cBattlePvpMain pvpMain)
        {
            if( name == string.Empty)
			{
				return;
			}

            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
			    battle_calc,
                m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                null,
                m_BattlePoint.GetTargetNode("Player/Team"));
            if (demoInstance == null)
            {
                return;
            }

			AddEnemyKunoichiNode( demoInstance );

			// The player targets use the same reserve-deck list as the solo all-target path.
			ArrayList list = this.getExistSamuraiNodeNameList();
			foreach( String node_name in list )
			{
				demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode(node_name));
			}

            m_RivalSamurai[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 敵が味方を対象に行動（単体）
        /// </summary>
        private void EnemyActionForEnemyPvp( String name, cBattlePvpMain pvpMain)
        {
			if( name == string.Empty )
			{
				return;
			}

            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
			    battle_calc,
                m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
				m_BattlePoint.GetTargetNode("Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, battle_calc.TargetIndex ) ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }
			AddEnemyKunoichiNode( demoInstance );

            // The acting rival aims at the ally target node.
            m_RivalSamurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        /// <summary>
        /// 敵が味方を対象に行動（全体）
        /// </summary>
        private void EnemyActionForEnemyAllPvp( String name, cBattlePvpMain pvpMain)
        {
			if( name == string.Empty )
			{
				return;
			}

            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
				battle_calc,
                m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + this.getPvpSamuraiNodeIndex( pvpMain.RivalDeck, battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                null,
                m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            AddEnemyKunoichiNode( demoInstance );
			// Every occupied rival slot is mapped through RivalDeck and added as a target.
			for(int i = 0 ; i < m_RivalSamurai.Length ; ++i )
            {
                if (m_RivalSamurai[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai" + this.getPvpSamuraiNodeIndex(pvpMain.RivalDeck, i)));
                }
            }
            m_RivalSamurai[ battle_calc.ActorIndex ].AttackPosition = demoInstance.TargetTeamNode.transform.position;

			m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        /// <summary>
        /// Actorへのくノ一の参加の登録
        /// </summary>
        private void setupKunoichiActor(cMbBattleDemoCameraEventListener DemoInstance)
        {
            // Links the kunoichi to the demo and aims her at its TargetNode. Skipped entirely when
            // no kunoichi is set.
            if (m_Kunoichi != null)
            {
                m_Kunoichi.Demo = DemoInstance;
                m_Kunoichi.AttackPosition = DemoInstance.TargetNode.transform.position;
            }
        }

        /// <summary>
        /// 出撃デモ用初期化
        /// </summary>
        public void InitializeWaveStart()
        {
            // For each deck samurai, resets its node transform and shows only the living ones.
            // Kunoichi must be set, because its Idle call has no null check.
            int samurai_no = cGameManager.GetInstance().ParamManager.Player.Deck.getNumberOfSamurai();
            for (int i = 0; i < samurai_no; ++i)
            {
                // 1Wave目にHpが０の系が残ってくる場合があるので、その対処
				cMbBattlePointNode node = m_BattlePoint.GetTargetNode(getSamuraiNodeName(i));
				if( node != null )
				{
					node.ResetTransform();
				}

                cMbActorControllerCommonSamurai samurai = this.Samurai[i];
                if (samurai != null && samurai.IsDead == false)
                {
                    samurai.Show();
                }
            }

            Kunoichi.OnDemoPlay("Idle");
        }

        public void CooperationRushOver(eKunoichi kunoichi, int target)
        {
            // The kunoichi owns the demo and has no target nodes. The samurai given by target is
            // added as a second owner.
            String name = String.Format("KunoichiWakeSamurai{0:000}", (int)kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"),
                null,
                null);
            if (demoInstance == null)
            {
                return;
            }

            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(target)));

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }
        public void CooperationProtectSamurai(eKunoichi kunoichi, int target)
        {
            String name = String.Format("KunoichiProtectSamurai{0:000}", (int)kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                m_BattlePoint.GetTargetNode("Player/Team"),
                null,
                null);
            if (demoInstance == null)
            {
                return;
            }

            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(target)));

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }

        public void GetawayByFearSamurai()
        {
            // Fear demo for a fleeing player samurai, owned by the acting samurai's node and with
            // no target.
            String name = String.Format("SamuraiFear001");
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode( getSamuraiNodeName( battle_calc.ActorIndex ) ),
                m_BattlePoint.GetTargetNode("Player/Team"),
                null,
                null);
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }
        public void GetawayByFearEnemy()
        {
            // Enemy fear demo, owned by the acting enemy's node.
            String name = String.Format("EnemyFear001");
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + battle_calc.ActorIndex ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                null,
                null);
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }
        public void GetawayByFearEnemyTypeSamurai()
        {
            // Plays the samurai fear demo on an enemy node, for enemies that are samurai.
            String name = String.Format("SamuraiFear001");
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(
                name,
                battle_calc,
                m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + battle_calc.ActorIndex ),
                m_BattlePoint.GetTargetNode("Enemy0/Team"),
                null,
                null);
            if (demoInstance == null)
            {
                return;
            }

            m_DemoParralell.registDemoInstance(demoInstance);

            demoInstance.Play();
        }
    }
}
