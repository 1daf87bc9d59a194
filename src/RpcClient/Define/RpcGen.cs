/*
 * Shared RPC client definitions: result codes for authentication, chat, item use and resume, the
 * chat channel and message kinds, and MethodId, which numbers each remote call or notification.
 */
namespace RpcClient.Define
{
    using RpcClient;

    public enum AuthResult
    {
        Failed,
        Succeed,
        ContinueRequest,
        /// <summary>
        /// Version mismatches start at 100, so OverAppVersion is 103, and reauth results start at
        /// 110 (ReauthCanceled is 111); the first three stay 0 to 2.
        /// </summary>
        UnderDlcVersion = 100,
        UnderAppVersion,
        OverDlcVersion,
        OverAppVersion,
        ReauthFailed = 110,
        ReauthCanceled
    }

    public enum ChatAuthResult
    {
        Failed,
        Succeed
    }

    public enum ChatTalkType
    {
        Text,
        Stamp
    }

    public enum ChatType
    {
        World,
        Area,
        Battle,
        Direct
    }

    public enum DjangoStatusCode
    {
        OK,
        Fail
    }

    public enum EnumSupport
    {
        /// <summary>
        /// There is no zero member, so default(EnumSupport) is 0 and matches no name.
        /// </summary>
        One = 1,
        Two = 2
    }

    public enum ItemUseStatusCode
    {
        OK,
        NoItem,
        LessItem,
        Fail
    }

    public enum MethodId
    {
        /// <summary>
        /// Numbering runs 1 to 39 without gaps or repeats, and there is no 0, so default(MethodId)
        /// is unnamed. Decimal and hex literals are mixed: for example, 20 is 0x14 and 30 is 0x1e.
        /// </summary>
        ChatAuth = 1,
        ChatDirectMessage = 2,
        ChatExitRoom = 3,
        ChatGetOrCreateRoom = 4,
        ChatJoinRoom = 5,
        ChatSendMessage = 6,
        DebugSendLog = 7,
        MultiplayAuth = 8,
        MultiplayBattleAssignTarget = 9,
        MultiplayBattleContinue = 10,
        MultiplayBattleEscape = 11,
        MultiplayBattleExecSamuraiCommandOverallForAlly = 12,
        MultiplayBattleExecSamuraiCommandOverallForEnemy = 13,
        MultiplayBattleExecSamuraiCommandSimpleForAlly = 14,
        MultiplayBattleExecSamuraiCommandSimpleForEnemy = 15,
        MultiplayBattleItemUse = 0x10,
        MultiplayBattleStart = 0x11,
        MultiplayFieldEncount = 0x12,
        MultiplayFieldItemUse = 0x13,
        MultiplayFieldPlayerMove = 20,
        MultiplayFieldRetire = 0x15,
        MultiplayFieldReturnFromBattle = 0x16,
        MultiplayResume = 0x17,
        MultiplaySuspended = 0x18,
        TypeTestClient = 0x19,
        ChatMaintenanceNotify = 0x1a,
        ChatNotifyMessage = 0x1b,
        CheckStat = 0x1c,
        MultiplayBattleAssign = 0x1d,
        MultiplayBattleExitBattle = 30,
        MultiplayBattleExitBattleEscape = 0x1f,
        MultiplayBattleExitBattleLose = 0x20,
        MultiplayBattleQueue = 0x21,
        MultiplayBattleShowContinue = 0x22,
        MultiplayFieldPlayerLoginRutine = 0x23,
        MultiplayFieldResult = 0x24,
        MultiplayFieldRutine = 0x25,
        NotifyMessage = 0x26,
        TypeTestServer = 0x27
    }

    public enum ResumeResult
    {
        /// <summary>
        /// Failed, Succeed and ContinueRequest share 0 to 2 with AuthResult; BattleWin, 3, exists
        /// only here.
        /// </summary>
        Failed,
        Succeed,
        ContinueRequest,
        BattleWin
    }
}
