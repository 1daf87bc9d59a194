/*
 * Turns each battle call into a dictionary of named arguments and sends it, under a method name,
 * over the connection that the supplied function returns at the moment of sending. The name sent
 * is the matching MethodId member's name, except for ChatList, which sends a fixed string. A call
 * is dropped when no connection is returned. The four samurai command senders share one argument
 * layout built by Command. The On... fields are public for other code to set and invoke; this
 * class never calls them.
 */
namespace Battle.BattleRpc
{
    using RpcClient;
    using RpcClient.Define;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The battle server's methods as BattleRpcClient.Rpc offers them: the senders, and the
    /// On... callbacks that the server's pushes are handed to.
    /// </summary>
    public class BattleRpcMethods
    {
        /// <summary>
        /// Called again on every send rather than kept as a connection, so a connection replaced
        /// after a reconnect is picked up without rebuilding this object.
        /// </summary>
        private readonly Func<RpcConnection> m_Connection;

        public Action<MultiplayBattlePlayerLogin[], int[]> OnMultiplayBattleAssign;
        public Action<MultiplayBattleRewardList> OnMultiplayBattleExitBattle;
        public Action<int> OnMultiplayBattleExitBattleEscape;
        public Action<int> OnMultiplayBattleExitBattleLose;
        public Action<MultiplayBattleQueue[]> OnMultiplayBattleQueue;
        public Action<int> OnMultiplayBattleShowContinue;

        public BattleRpcMethods(Func<RpcConnection> connection)
        {
            this.m_Connection = connection;
        }

        private void Send(string method, Dictionary<string, object> args)
        {
            RpcConnection connection = this.m_Connection();
            // A null connection drops the call silently: nothing is queued, retried or reported.
            if (connection != null)
            {
                connection.Send(method, args);
            }
        }

        private static Dictionary<string, object> Args()
        {
            return new Dictionary<string, object>();
        }

        public void MultiplayBattleAssignTarget(byte target)
        {
            Dictionary<string, object> args = Args();
            // Here the target is boxed as a byte, unlike the command senders, where Command widens
            // it to an int.
            args["target"] = target;
            // The enum member's name is the wire name, so renaming a MethodId member changes what
            // the server receives.
            this.Send(MethodId.MultiplayBattleAssignTarget.ToString(), args);
        }

        public void MultiplayContinue(bool isContinue)
        {
            Dictionary<string, object> args = Args();
            args["isContinue"] = isContinue;
            this.Send(MethodId.MultiplayBattleContinue.ToString(), args);
        }

        public void MultiplayBattleEscape()
        {
            this.Send(MethodId.MultiplayBattleEscape.ToString(), Args());
        }

        public void MultiplayBattleExecSamuraiCommandOverallForAlly(ushort command, MultiplayBattleActionInfo actionInfo)
        {
            // An overall command has no single target, so it passes -1 as the target.
            this.Send(MethodId.MultiplayBattleExecSamuraiCommandOverallForAlly.ToString(), Command(command, -1, actionInfo));
        }

        public void MultiplayBattleExecSamuraiCommandOverallForEnemy(ushort command, MultiplayBattleActionInfo actionInfo)
        {
            this.Send(MethodId.MultiplayBattleExecSamuraiCommandOverallForEnemy.ToString(), Command(command, -1, actionInfo));
        }

        public void MultiplayBattleExecSamuraiCommandSimpleForAlly(ushort command, int target, MultiplayBattleActionInfo actionInfo)
        {
            this.Send(MethodId.MultiplayBattleExecSamuraiCommandSimpleForAlly.ToString(), Command(command, target, actionInfo));
        }

        public void MultiplayBattleExecSamuraiCommandSimpleForEnemy(ushort command, byte target, MultiplayBattleActionInfo actionInfo)
        {
            // The byte target widens to int in Command, so a target of 3 is sent as the int 3, the
            // same type the ally variant sends.
            this.Send(MethodId.MultiplayBattleExecSamuraiCommandSimpleForEnemy.ToString(), Command(command, target, actionInfo));
        }

        public void MultiplayBattleItemUse(int category, uint id)
        {
            Dictionary<string, object> args = Args();
            args["category"] = category;
            args["id"] = id;
            this.Send(MethodId.MultiplayBattleItemUse.ToString(), args);
        }

        /// <summary>
        /// Asks for the room's chat history from index on; it comes back to the client's Chat.
        /// </summary>
        public void ChatList(long index)
        {
            Dictionary<string, object> args = Args();
            args["index"] = index;
            this.Send("ChatList", args);
        }

        /// <summary>
        /// An overall command has no single target: target is -1.
        /// </summary>
        private static Dictionary<string, object> Command(ushort command, int target, MultiplayBattleActionInfo actionInfo)
        {
            Dictionary<string, object> args = Args();
            args["command"] = command;
            // Both overall variants store -1 here.
            args["target"] = target;
            args["info"] = actionInfo;
            return args;
        }
    }
}
