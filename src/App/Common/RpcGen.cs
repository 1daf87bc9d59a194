/*
 * Common enums shared across screens, plus one interface for a background that is built step by
 * step and then shown or hidden. Most enums start at None = 0 and end in Max, so default(T) is
 * None and Max equals the count of members declared before it. Where members are numbered by
 * position, inserting one renumbers every later member. The same names, such as Poison or Fear,
 * hold different numbers in eAntiStatus and eBattleStatus.
 */
namespace Samurai.App.Common
{
    /// <summary>
    /// Implementers build themselves through create, which returns an IEnumerator to be stepped
    /// rather than a finished result. The interface doesn't tie IsInitialize to that enumerator
    /// finishing, so each implementer decides when it turns true.
    /// </summary>
    public interface IBackground
    {
        System.Collections.IEnumerator create();
        /// <summary>
        /// The 0f defaults come from the interface at each call site that goes through IBackground,
        /// so a different default declared in an implementing class is ignored there.
        /// </summary>
        void Hide(float delay = 0f);
        void Show(float delay = 0f);

        bool IsInitialize { get; }
    }

    public enum eAntiStatus
    {
        Incapacitate,
        Confuse,
        Ban_Physical,
        Ban_Magic,
        Poison,
        HeavyPoison,
        Fear,
        Debility,
        Age,
        Angry,
        Down,
        /// <summary>
        /// Reserve02 to Reserve05 fill 11 to 14, which puts Max at 15. Incapacitate here is 0 but
        /// is 49 in eBattleStatus, so casting the number from one enum to the other lands on a
        /// different status.
        /// </summary>
        Reserve02,
        Reserve03,
        Reserve04,
        Reserve05,
        Max
    }

    public enum eAttackRange
    {
        None,
        EnemySingle,
        EnemyAll,
        PartySingle,
        PartyAll,
        Myself,
        Max
    }

    public enum eAttackType
    {
        None,
        Physical,
        Magic,
        Max
    }

    public enum eBattleCure
    {
        None,
        No001,
        No002,
        No003,
        No004,
        No005,
        No006,
        No007,
        No008,
        No009,
        No010,
        No011,
        No012,
        No013,
        No014,
        No015,
        No016,
        No017,
        No018,
        No019,
        No020,
        /// <summary>
        /// Max is 21: None plus the twenty numbered entries.
        /// </summary>
        Max
    }

    public enum eBattleParameter
    {
        None,
        Hp,
        Mp,
        Atk,
        Def,
        MAtk,
        MDef,
        Agi,
        Luck,
        Faith,
        Care,
        Sp_Atk,
        Sp_Def,
        Sp_MAtk,
        Sp_MDef,
        Max
    }

    public enum eBattleStatus
    {
        None,
        Atk_Up,
        Atk_Down,
        Def_Up,
        Def_Down,
        MAtk_Up,
        MAtk_Down,
        MDef_Up,
        MDef_Down,
        Agi_Up,
        Agi_Down,
        Luck_Up,
        Luck_Down,
        Faith_Up,
        Faith_Down,
        Care_Up,
        Care_Down,
        SpAtk_Up,
        SpAtk_Down,
        SpDef_Up,
        SpDef_Down,
        SpMAtk_Up,
        SpMAtk_Down,
        SpMDef_Up,
        SpMDef_Down,
        PhysicalDamage_Up,
        PhysicalDamage_Down,
        MagicDamage_Up,
        MagicDamage_Down,
        Fire_Up,
        Water_Up,
        Thunder_Up,
        Wind_Up,
        Light_Up,
        Dark_Up,
        Fire_Down,
        Water_Down,
        Thunder_Down,
        Wind_Down,
        Light_Down,
        Dark_Down,
        Fire_Reduce,
        Water_Reduce,
        Thunder_Reduce,
        Wind_Reduce,
        Light_Reduce,
        Dark_Reduce,
        Anti_Physical,
        Anti_Magic,
        Incapacitate,
        Confuse,
        Ban_Physical,
        Ban_Magic,
        Poison,
        HeavyPoison,
        DirectHit,
        Critical,
        DirectHitNegativeStatus,
        AvoidPhysical,
        AvoidMagic,
        AvoidNegativeStatus,
        UnderPhysicalDamage_Down,
        UnderMagicDamage_Down,
        BoostHeal,
        BoostSamuraiSkillRate,
        Guard,
        HpRegenerate,
        AllParam_Up,
        AllParam_Down,
        ClearNegativeParameter,
        ClearNegativeStatus,
        ClearNegativeAll,
        ClearPositiveParameter,
        ClearPositiveStatus,
        ClearPositiveAll,
        GainHate,
        RecoveryDown,
        Damage_Up,
        AvoidDown,
        InvalidDamage,
        InvalidPhysical,
        InvalidMagic,
        Fear,
        Debility,
        Age,
        Angry,
        UnderDamage_Down,
        ReduceCP,
        /// <summary>
        /// Reserve88 to Reserve99 take the values 88 to 99 that their names show, which puts Max at
        /// 100.
        /// </summary>
        Reserve88,
        Reserve89,
        Reserve90,
        Reserve91,
        Reserve92,
        Reserve93,
        Reserve94,
        Reserve95,
        Reserve96,
        Reserve97,
        Reserve98,
        Reserve99,
        Max,
        No_0000 = None,
        // 除去要求(Clear系)の範囲
        Up_Attack = ClearNegativeParameter,
        Down_Magic = ClearPositiveAll
    }

    public enum eBattleStatusIcon
    {
        None,
        Anti_Physical,
        Anti_Magic,
        Confuse,
        Ban_Physical,
        Ban_Magic,
        Poison,
        DeadlyPoison,
        Incapacitate,
        Element_Up,
        Element_Down,
        Param_Up,
        Param_Down,
        Invalid_Physical,
        Invalid_Magic,
        Invalid_Damage,
        Fear,
        Debility,
        Age,
        Angry,
        Max
    }

    public enum eBattleStatusType
    {
        None,
        Parameter,
        Status,
        All,
        Max
    }

    public enum eBoostItem
    {
        None,
        No001,
        No002,
        No003,
        No004,
        No005,
        No006,
        No007,
        No008,
        No009,
        No010,
        No011,
        No012,
        No013,
        No014,
        No015,
        No016,
        No017,
        No018,
        No019,
        No020,
        No021,
        No022,
        No023,
        No024,
        No025,
        No026,
        No027,
        No028,
        No029,
        No030,
        Max,
        /// <summary>
        /// NON is another name for None, 0; Max is 31.
        /// </summary>
        NON = None
    }

    public enum eBoostItemEffect
    {
        None,
        No001,
        No002,
        No003,
        Max
    }

    public enum eBossEnemy
    {
        None,
        Boss,
        Max
    }

    public enum eCampaignType
    {
        None,
        /// <summary>
        /// Each explicit value matches the position the member would get anyway, so Max = 23 is
        /// still the count, but these values stay fixed if lines are reordered.
        /// </summary>
        No001 = 1,
        No002 = 2,
        No003 = 3,
        No004 = 4,
        No005 = 5,
        No006 = 6,
        No007 = 7,
        No008 = 8,
        No009 = 9,
        No010 = 10,
        No011 = 11,
        No012 = 12,
        No013 = 13,
        No014 = 14,
        No015 = 15,
        No016 = 16,
        No017 = 17,
        No018 = 18,
        No019 = 19,
        No020 = 20,
        No021 = 21,
        No022 = 22,
        Max = 23
    }

    public enum eCasinoItem
    {
        None,
        Miss,
        Up,
        Max
    }

    public enum eCharacterType
    {
        None,
        No001,
        No002,
        Max
    }
}
