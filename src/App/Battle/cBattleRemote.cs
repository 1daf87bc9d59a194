/*
 * Defines the commands that drive a remote (multiplayer) battle and a reader that takes them off a
 * queue. cCommand is a loose record: each static create method sets m_Command and fills a
 * different subset of the generic int, float, object and list fields, so a consumer must read the
 * fields that match the command kind. cBattleRemote holds no queue of its own. DequeueCommand
 * reads the queue owned by the multiplayer battle controller singleton and returns null when that
 * controller is absent or the queue is empty, so callers poll it repeatedly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

namespace Samurai.App.Battle
{
	public class cBattleRemote
	{

		/// <summary>
		/// Kinds of battle command; None is what a new cCommand holds until a create method sets
		/// m_Command.
		/// </summary>
		public enum eCommand
		{
			None,
			
			SetupBattle ,
			PlayKunoichiAttack ,
			PlaySamuraiCommand ,
			PlayEnemyCommand ,
			
			AddKunoichi ,
			DeleteKunoichi ,
			ChangeTarget ,
			ShowContinue ,
			ExitBattle ,
			Idle ,
			
			SyncBattle,
		}

		public class cCommand
		{
			/// <summary>
			/// Being powers of two, these can be OR-ed into one bit mask, e.g. ENEMY1 | ENEMY3
			/// gives 5, and tested separately with &amp;.
			/// </summary>
			public const uint ENEMY1 = 1;
			public const uint ENEMY2 = 2;
			public const uint ENEMY3 = 4;

			public eCommand m_Command;

			/// <summary>
			/// Generic payload slots whose meaning depends on m_Command: PlaySamuraiCommand puts
			/// the action in m_Int, owner in m_Int2, target in m_Int3 and samurai, weapon and skill
			/// in m_Int4 to m_Int6, while ChangeTarget puts its target in m_Int and DeleteKunoichi
			/// its user id in m_Int2.
			/// </summary>
			public string m_String = string.Empty;
			public int m_Int;
			public int m_Int2;
			public int m_Int3;
			public int m_Int4;
			public int m_Int5;
			public int m_Int6;
			public float m_Float;
			public cRewardList m_RewardList;

			public List<int> m_IntList;
			
			public class cPlayerInfo
			{
				public eKunoichi m_KunoichiID;
				public int m_UserID;
				
				public string m_Name;
				
				public int m_HP;
				public int m_HPMax;
				public int m_TotalPower;
				public System.Collections.ArrayList m_BattleStatus = new System.Collections.ArrayList();
				
				public cPlayerInfo()
				{
				}
				/// <summary>
				/// An id with no parameter data, or whose data is not published, is replaced by
				/// eKunoichi.No001 before storing. The given status list replaces the empty list
				/// made by the field initializer.
				/// </summary>
				public cPlayerInfo( eKunoichi kunoichi , int user , string name , int hp , int maxhp , int tp , System.Collections.ArrayList battle_status )
				{
					cGameManager gm_ = cGameManager.GetInstance();
					cKunoichiData kunoichi_data_ = gm_.ParamManager.getKunoichiData( kunoichi );
					if ( kunoichi_data_ == null || kunoichi_data_.IsPublished == false )
					{
						kunoichi = eKunoichi.No001;
					}
					m_KunoichiID = kunoichi;
					m_UserID = user;
					m_Name = name;
					m_HP = hp;
					m_HPMax = maxhp;
					m_TotalPower = tp;
					m_BattleStatus = battle_status;
				}
			}
			public cPlayerInfo m_PlayerInfo;

			/// <summary>
			/// SetupBattle and SyncBattle carry the same cSetupInfo payload and differ only in the
			/// command kind.
			/// </summary>
			public static cCommand createSetupBattle( cSetupInfo setup )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.SetupBattle;
				command_.m_SetupInfo = setup;
				return command_;
			}

			public static cCommand createSyncBattle( cSetupInfo setup )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.SyncBattle;
				command_.m_SetupInfo = setup;
				return command_;
			}

			public class cEnemyInfo
			{
				public int m_point;
				public int m_Hp;
				public bool m_isDown;
				public System.Collections.ArrayList m_BattleStatus = new System.Collections.ArrayList();
				
				public cEnemyInfo( int point , int hp , bool isDown ,System.Collections.ArrayList battle_status )
				{
					m_point = point;
					m_Hp = hp;
					m_isDown = isDown;
					m_BattleStatus = battle_status;
				}
			}
			public class cSetupInfo
			{
				public uint m_ExistEnemy;
				public cPlayerInfo[] m_Players;
				public cEnemyInfo[] m_Enemys;
			}
			public cSetupInfo m_SetupInfo;

			public class cFeedback
			{
				public bool m_Counter;

				public bool[] m_Enable ;
				public bool[] m_Hit ;
				public bool[] m_ElementCritical ;
				public bool[] m_Critical ;
				public bool[] m_SupportHit ;
				public int[] m_Damage ;
				public int[] m_Target ;
				public eSamurai[] m_SkillSamurai ;
				public eSamuraiSkill[] m_SkillID ;
				public int m_AfterHPExecutor ;
				public bool m_Poison;

				public System.Collections.ArrayList m_BattleStatus;
				public System.Collections.ArrayList m_ExecutorBattleStatus;
				
				/// <summary>
				/// Each per-target array is sized five, so valid indexes are 0 to 4, and both
				/// status lists start empty rather than null.
				/// </summary>
				public cFeedback()
				{
					m_Enable = new bool[ 5 ];
					m_Hit = new bool[ 5 ];
					m_ElementCritical = new bool[ 5 ];
					m_Critical = new bool[ 5 ];
					m_Damage = new int[ 5 ];
					m_Target = new int[ 5 ];
					m_SkillSamurai = new eSamurai[ 5 ];
					m_SkillID = new eSamuraiSkill[ 5 ];
					m_BattleStatus = new System.Collections.ArrayList();
					m_ExecutorBattleStatus = new System.Collections.ArrayList();
				}
			}
			public cFeedback m_Feedback;

			/// <summary>
			/// m_Int stays 0 here; owner goes in m_Int2 and target in m_Int3, the same slots the
			/// samurai and enemy commands use.
			/// </summary>
			public static cCommand createPlayKunoichiAttack( int owner , int target , cFeedback feedback )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.PlayKunoichiAttack;
				command_.m_Int2 = owner;
				command_.m_Int3 = target;
				command_.m_Feedback = feedback;
				return command_;
			}

			public static cCommand createPlaySamuraiCommand( eCommandAction command , int owner , int target , eSamurai samurai , eWeapon weapon , eSamuraiSkill skill,
			                                         cFeedback feedback )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.PlaySamuraiCommand;
				command_.m_Int = (int)command;
				command_.m_Int2 = owner;
				command_.m_Int3 = target;
				command_.m_Int4 = (int)samurai;
				command_.m_Int5 = (int)weapon;
				command_.m_Int6 = (int)skill;
				command_.m_Feedback = feedback;
				return command_;
			}

			/// <summary>
			/// Same action, owner and target slots as the samurai command; m_Int4 to m_Int6 stay 0.
			/// </summary>
			public static cCommand createPlayEnemyCommand( eEnemyAction command , int owner , int target , cFeedback feedback )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.PlayEnemyCommand;
				command_.m_Int = (int)command;
				command_.m_Int2 = owner;
				command_.m_Int3 = target;
				command_.m_Feedback = feedback;
				return command_;
			}

			/// <summary>
			/// Builds the info through the parameterless constructor, so unlike the seven-argument
			/// constructor this path does not replace unknown or unpublished kunoichi with No001.
			/// </summary>
			public static cCommand createAddKunoichi( eKunoichi kunoichi ,int user_id , string name , int hp , int hpmax , int tp, System.Collections.ArrayList battle_status )
			{
				cPlayerInfo info_ = new cPlayerInfo();
				info_.m_KunoichiID = kunoichi;
				info_.m_UserID = user_id;
				info_.m_Name = name;
				info_.m_HP = hp;
				info_.m_HPMax = hpmax;
				info_.m_TotalPower = tp;
				info_.m_BattleStatus = battle_status;
				
				return createAddKunoichi( info_ );
			}

			public static cCommand createAddKunoichi( cPlayerInfo info )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.AddKunoichi;
				command_.m_PlayerInfo = info;
				return command_;
			}

			public static cCommand createDeleteKunoichi( int user_id )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.DeleteKunoichi;
				command_.m_Int2 = user_id;
				return command_;
			}

			public static cCommand createChangeTarget( int target )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.ChangeTarget;
				command_.m_Int = target;
				return command_;
			}

			public static cCommand createShowContinue()
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.ShowContinue;
				return command_;
			}

			/// <summary>
			/// The result is stored as an int in m_Int and must be cast back to eBattleResult by
			/// the reader.
			/// </summary>
			public static cCommand createExitBattle( eBattleResult result , cRewardList reward )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.ExitBattle;
				command_.m_Int = (int)result;
				command_.m_RewardList = reward;
				return command_;
			}

			/// <summary>
			/// The duration in seconds travels in m_Float.
			/// </summary>
			public static cCommand createIdle( float sec )
			{
				cCommand command_ = new cCommand();
				command_.m_Command = eCommand.Idle;
				command_.m_Float = sec;
				return command_;
			}
		}

		/// <summary>
		/// Looked up from the singleton on every access, so it returns null whenever no controller
		/// instance exists; the queue belongs to the controller, not to this class.
		/// </summary>
		public Queue<cCommand> CommandQueue
		{
			get
			{
				cMultiplayBattleController controller_ = cMultiplayBattleController.GetInstance();
				if ( controller_ != null )
				{
					return controller_.CommandQueue;
				}
				return null;
			}
		}
		/// <summary>
		/// Returns the oldest queued command. Null means both "no controller" and "nothing queued",
		/// so a null result is simply nothing to process this time.
		/// </summary>
		public cCommand DequeueCommand()
		{
			if ( CommandQueue == null )
			{
				return null;
			}
			if ( CommandQueue.Count > 0 )
			{
				return CommandQueue.Dequeue();
			}
			return null;
		}

	}


}
