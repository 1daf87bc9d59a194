/*
 * App-wide names: string keys for evaluation lookups, and enums for actor setting contexts,
 * settings categories, the DLC manifest lookup mode, the scene load mode and the smith icon state.
 */
namespace Samurai.App
{
    using System;

    /// <summary>
    /// Each constant's value equals its own name, grouped by the EI_, SC_, SS_ and ST_ prefixes. As
    /// const strings they are copied into every assembly that uses them at build time, so a changed
    /// value needs those assemblies rebuilt.
    /// </summary>
    public static class cEvalDefine
    {
        public const string EI_cost = "EI_cost";
        public const string SC_CommandAttackTypeBonus = "SC_CommandAttackTypeBonus";
        public const string SC_CommandElementBonus = "SC_CommandElementBonus";
        public const string SC_ElementBonus = "SC_ElementBonus";
        public const string SC_IDBonus = "SC_IDBonus";
        public const string SC_WeaponBonus = "SC_WeaponBonus";
        public const string SS_AddCommandExpTotal = "SS_AddCommandExpTotal";
        public const string SS_AddExp = "SS_AddExp";
        public const string SS_CommandGrowth = "SS_CommandGrowth";
        public const string SS_EquipItemParam = "SS_EquipItemParam";
        public const string SS_GrowValue = "SS_GrowValue";
        public const string SS_Level = "SS_Level";
        public const string SS_Param = "SS_Param";
        public const string SS_PartsBonus = "SS_PartsBonus";
        public const string SS_TypeMag = "SS_TypeMag";
        public const string ST_BaseCost = "ST_BaseCost";
        public const string ST_BaseExp = "ST_BaseExp";
        public const string ST_CommandExp = "ST_CommandExp";
        public const string ST_Exp = "ST_Exp";
        public const string ST_RarityBonus = "ST_RarityBonus";
    }

    public enum eActorCommonSetting
    {
        Battle,
        Field,
        Home,
        /// <summary>
        /// Max is 3, the count of the contexts above; eCommonSettingsType below has no such end
        /// marker.
        /// </summary>
        Max
    }

    public enum eCommonSettingsType
    {
        Actor,
        Field,
        UI
    }

    public enum eDLCManifestGetMode
    {
        AssetBundleName,
        PrefabName,
        DirectoryName
    }

    public enum eSceneMode
    {
        Single,
        Additive,
        Recycle,
        Preload
    }

    public enum eSmithIconMode
    {
        StreBase,
        StreMaterial,
        EvolBase,
        Empty,
        other
    }
}
