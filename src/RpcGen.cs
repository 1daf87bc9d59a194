/*
 * Core enums for button input and state, asset download, loading and caching, display, render
 * layers, permanent sound effects, log channels and UI slide animations. Several enums give one
 * value many names, and Enum.ToString on such a value may return any of them, so a name read back
 * from a value may not be the one that was assigned.
 */
namespace Samurai
{
    using RpcClient;
    using System;

    public enum FgGIDStatus
    {
        Hide,
        Tie,
        Untie
    }

    /// <summary>
    /// False is 0, so default(eBool) is False.
    /// </summary>
    public enum eBool
    {
        False,
        True
    }

    public enum eBtnInputMode
    {
        None,
        Enable,
        Disable,
        TapDisable,
        HoldOnly,
        Grayout,
        NoInput,
        ButtonScaleOff,
        TapBuzzer,
        NoInput2,
        /// <summary>
        /// Twelve aliases, among them Normal, NORMAL, Hold and RELEASE, equal Enable (1). MOVE and
        /// OFF equal Disable (2), PRESS and two others equal TapDisable (3), five equal Grayout
        /// (5), two equal NoInput (6) and eTap equals TapBuzzer (8). Hold here is 1, unrelated to
        /// eBtnState.Hold, which is 2.
        /// </summary>
        Normal = Enable,
        Input = Enable,
        EnableInput = Enable,
        Input_Both = Enable,
        All = Enable,
        Active = Enable,
        OnlyModel = Enable,
        MoveFingerSlide = Enable,
        RELEASE = Enable,
        eUIButton = Enable,
        Hold = Enable,
        MOVE = Disable,
        NoneInput = NoInput,
        AllNoSensor = NoInput,
        Input_DragOnly = TapDisable,
        SCRATCH = TapDisable,
        PRESS = TapDisable,
        Gray = Grayout,
        Lock = Grayout,
        Block = Grayout,
        InputOff = Grayout,
        BlackOut = Grayout,
        eTap = TapBuzzer,
        NORMAL = Enable,
        OFF = Disable
    }

    public enum eBtnState
    {
        None,
        Press,
        Hold,
        HoldOn,
        Release,
        HoldRelease,
        /// <summary>
        /// All five aliases are 0, the same as None, which is also default(eBtnState).
        /// </summary>
        Normal = None,
        Default = None,
        Init = None,
        Wait = None,
        Passive = None
    }

    public enum eCacheType
    {
        UnityCache,
        Cache,
        Documents,
        OnMemory
    }

    public enum eDataType
    {
        AssetBundle,
        Cpk,
        Movie
    }

    public enum eDisplayMode
    {
        Portrait,
        Landscape,
        VERTICAL = Portrait
    }

    public enum eDownloadType
    {
        None,
        BeforeTutorial,
        AfterTutorial,
        OpMovie,
        IgnoreDownload,
        TutorialNow
    }

    public enum eIgnoreCategories
    {
        None,
        Voice,
        Movie
    }

    public enum eLayer
    {
        /// <summary>
        /// Values are explicit and listed out of order: UI_Over (9) comes after 12, and 1 to 4, 6
        /// and 7 have no name, so casting those numbers yields unnamed values.
        /// </summary>
        UI = 5,
        UIEffect3D = 8,
        Action3D = 10,
        Generic = 11,
        GenericUIEffect3D = 12,
        UI_Over = 9,
        Detail3D = 0xd,
        UIEffect3D_Over = 14,
        UI_Under = 15,
        Action3D2nd = 0x10,
        Default = 0,
        UI_Front = UI_Over,
        UI_Background = UI_Under
    }

    public enum eLoadDataType
    {
        None,
        NoneAssetBundle,
        NoneCompress,
        Objects,
        TextAssets,
        Text,
        Manifest
    }

    public enum eLoadType
    {
        DlcManifest,
        DlcManifestCommon,
        Manifest,
        SingleObject,
        SingleGameObject,
        TextAsset,
        MultiTextAsset,
        MultiObjectNoLoadAsset,
        Dependencies,
        Cpk,
        Movie
    }

    public enum ePermanentlySE
    {
        Invalid = -1,
        /// <summary>
        /// SE_NONE is -1 like Invalid, so the implicit None after it is -1 + 1 = 0. Each se value
        /// from 1 up equals the number in its name; for example, se016 is 0x10 = 16.
        /// </summary>
        SE_NONE = Invalid,
        None,
        se001_DefaultButton = 1,
        se003_Cancel = 3,
        se005_SkillCutIn = 5,
        se006_TapBuzzer = 6,
        se009_DialogOpen = 9,
        se013_TitleTap = 13,
        se014_TabButton = 14,
        se015_PageChange = 15,
        se016_GenericMenuButton = 0x10,
        se018_MoneyStoneBuy = 0x12,
        se019_MoneyStoneUse = 0x13,
        se020_ChatMessage = 20,
        se026_RockButton = 0x1a,
        se027_GoodButton = 0x1b,
        se030_SlideMenu_Move = 30,
        se031_SlideMenu_Fix = 0x1f
    }

    public enum eResourceChecker
    {
        SoResource,
        UIAtlas,
        Loader
    }

    public enum eSwipeDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum eSystemDataType
    {
        None,
        DlcManifest,
        AssetBundleManifest
    }

    public enum eTTY
    {
        System,
        Resource,
        Network,
        Sound,
        Battle,
        Field,
        Home,
        Common,
        Title,
        Demo2D,
        Demo,
        PvP,
        BattleDemo,
        UI,
        MemoryUsedCheck
    }

    public enum eUIInOutAnimType
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum eUIInOutGeneralMoveDelay
    {
        Single,
        Order1,
        Order2,
        Order3,
        Order4,
        Order5,
        Order6
    }

    public enum eUIInOutGeneralMoveOrigin
    {
        Top,
        Left,
        Right,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
