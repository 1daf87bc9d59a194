/*
 * Battle enums only, with no logic: which side an actor is on, how a hit resolved, the animation
 * state of each kind of actor, and how an interrupting demo plays. Several end in Max, one past
 * the last real member, which suits use as a count or loop bound.
 */
namespace Samurai.App.Battle
{
    public enum eActorSide
    {
        Player,
        Enemy,
        /// <summary>
        /// Max is 2. The aliases below reuse 0 and 1, so they add no sides and leave Max unchanged.
        /// </summary>
        Max,
        /// <summary>
        /// All five aliases equal Player (0) or Enemy (1), so a switch can't give two of them
        /// separate cases, and ToString on 0 may print any of Player's names.
        /// </summary>
        Actor = Player,
        Player1 = Player,
        Samurai = Player,
        ePLAYER_SIDE = Player,
        eENEMY_SIDE = Enemy
    }

    public enum eDamageType
    {
        Normal,
        Critical,
        Weak,
        Cure,
        Miss,
        Cancel,
        Down,
        Stun,
        NoGuard,
        DownCancel,
        Invalid,
        Resist,
        Break,
        Absorption,
        Reflex,
        Max
    }

    public enum eEnemyAnimationState
    {
        None,
        Attack,
        Swoon,
        Max
    }

    public enum eEnemyBossAnimationState
    {
        None,
        Attack_01,
        Attack_02,
        Swoon,
        Dead,
        Max
    }

    public enum eInterruptBattleDemoPlayMode
    {
        Normal,
        Reverse,
        ChangeOwnerKunoichi
    }

    public enum eKunoichiAnimationState
    {
        None,
        AttackInstruction,
        Attack,
        Max
    }

    public enum eSamuraiAnimationState
    {
        None,
        Attack,
        SkillHeal,
        SkillIntercept,
        SkillLargeAttack,
        Swoon,
        Max
    }
}
