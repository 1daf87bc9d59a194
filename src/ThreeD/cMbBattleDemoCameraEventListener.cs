/*
 * Receives the events fired by a battle demo camera animation and turns each one into an action on
 * the battle scene. The actions cover cameras, actor animator parameters, messages to actors,
 * particles, sound, fades, lighting, time scale and child demos. callAnimationEvent matches an
 * event's function name to a private wrapper. The wrapper logs through CommonProcess, drops the
 * call when skipping is on and the event is skippable, and otherwise calls the matching _imp
 * method. OnApplyExecutorEvent_imp walks the entries of a cSoBattleDemoEventParam asset in order,
 * can first re-pick the executor node through SetExecutor, and dispatches each entry by type to
 * the same _imp methods. Many fields (executor, particle node, sound node, message name, animator
 * parameter name, fade color) are set by one event and read by later ones, so the order of events
 * in the animation decides the result; camera shake is started by one call and applied each frame
 * in LateUpdate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Samurai.App;
using Samurai.Sound;
using Samurai.App.Battle;
using Samurai.App.ActorSettings;

namespace Samurai.ThreeD
{
    /// <summary>
    /// ExecuteInEditMode makes Unity call this component's LateUpdate in the editor outside play
    /// mode as well, so the camera shake offset below is applied there too.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Samurai/3D/Battle Demo Camera Event Listner")]
    public class cMbBattleDemoCameraEventListener : aMbBattleDemoCameraAnimationListener
    {
        #region Serialize
        /// <summary>
        /// Not serialized; picks which entry of m_ParticleListPool ReservedParticleList returns,
        /// and when no pool's Label equals it the default m_ParticleList is used.
        /// </summary>
        private string m_ReservedParticleLabel = string.Empty;

        /// <summary>
        /// Named alternative particle lists; ReservedParticleList picks one of them by label, and
        /// addParticleListPool appends new ones.
        /// </summary>
        [SerializeField]
        private List<cParticleListPool> m_ParticleListPool = new List<cParticleListPool>();

        /// <summary>
        /// Default reserved particle list, used when no pool label matches, and the template that
        /// addParticleListPool builds each new pool from.
        /// </summary>
        [SerializeField]
        private List<cReservedParticle> m_ParticleList = new List<cReservedParticle>();

        /// <summary>
        /// Setting this switches which particle set every later particle-creation event searches,
        /// because ReservedParticleList is evaluated on each lookup.
        /// </summary>
        public string ReservedParticleLabel
        {
            get { return m_ReservedParticleLabel; }
            set { m_ReservedParticleLabel = value; }
        }

        #region ReservedParticlelist
        /// <summary>
        /// Linear search over the pools: the first pool whose Label equals m_ReservedParticleLabel
        /// is returned, so with duplicate labels only the earliest pool is reachable. Every
        /// reserved particle lookup in this class goes through this getter.
        /// </summary>
        public List<cReservedParticle> ReservedParticleList
        {
            get
            {
                // A null pool list is treated like a list with no match and falls through to the
                // default list.
                if (m_ParticleListPool != null && m_ParticleListPool != null)
                {
                    foreach (cParticleListPool pool in m_ParticleListPool)
                    {
                        if (pool.Label == m_ReservedParticleLabel)
                        {
                            return pool.ParticleList;
                        }
                    }
                }

                return m_ParticleList;
            }
        }

        /// <summary>
        /// Replacing the pool list changes what ReservedParticleList can return from the next
        /// lookup on.
        /// </summary>
        public List<cParticleListPool> ParticleListPool
        {
            get { return m_ParticleListPool; }
            set { m_ParticleListPool = value; }
        }

        /// <summary>
        /// Creates a pool seeded from the default list and appends it; the label is derived from
        /// the current pool count, not from the labels already present.
        /// </summary>
        public cParticleListPool addParticleListPool()
        {
            // The count is formatted with three digits: with two pools present the new label is
            // Pool002, with none it is Pool000.
            cParticleListPool new_pool = new cParticleListPool(string.Format("Pool{0:000}", m_ParticleListPool.Count));

            // Builds one new cReservedParticle per default entry, passing the source entry's Node
            // along, so the new pool starts with the same labels in the same order.
            foreach (var src in m_ParticleList)
            {
                cReservedParticle clone = new cReservedParticle(src, src.Node);
                new_pool.ParticleList.Add(clone);
            }

            // The pool is appended only after it is filled, and the caller gets the same instance
            // back to edit further.
            m_ParticleListPool.Add(new_pool);

            return new_pool;
        }
        #endregion ReservedParticlelist

        #endregion

        /// <summary>
        /// Name used by every SendMessage and Invoke handler below; it is set by
        /// OnSetExecutorMessageName_imp and kept across events until replaced.
        /// </summary>
        private string m_messageFunctionName;
        /// <summary>
        /// Animator parameter name hashed by the bool, int and float animator handlers; set by
        /// OnSetExecutorMechanimParamName_imp and kept until replaced.
        /// </summary>
        private string m_mechanimParamName;
        /// <summary>
        /// Color handed to FadeOut; OnSetFadeOutColor_imp, OnFadeOutWhite_imp, OnFadeOutBlack_imp
        /// and OnFadeInBlack_imp overwrite it, and it keeps its last value between events.
        /// </summary>
        private Color m_FadeColor = Color.white;
        /// <summary>
        /// Suffix table indexed by an entry's m_Int when building InstantiateElementParticle
        /// labels; a null array or null slot falls back to the entry's m_String.
        /// </summary>
        private string[] m_AddtiveString;

        /// <summary>
        /// Returns true when the caller must skip the entry, false when it may run on
        /// m_ExecutorNode. For Owner or Target with an index in range, the owner or target node is
        /// changed first and the executor is then re-resolved through OnSetExecutor_imp. Example:
        /// m_Executor Target, index 1, three target nodes: m_targetNode becomes list item 1,
        /// m_ExecutorNode is set from GetExecutor(Target), and false is returned. The change stays
        /// in effect for all later entries and events.
        /// </summary>
        private bool SetExecutor(cBattleDemoParam param)
        {
            // With no change requested the current executor is kept and the entry runs on it.
            if (!param.m_ChangeExecutor) return false;

            switch (param.m_Executor)
            {
                case eBattleDemoExecutor.Owner:
                    // Index must lie in [0, Count) of the owner node list; otherwise the entry is
                    // skipped and the owner is left unchanged.
                    if (0 <= param.m_ExecutorIndex && param.m_ExecutorIndex < m_ownerNodeList.Count)
                    {
                        // 今回鎖の位置をリセットしたためオーナーチェンジ直後におこなっている鎖の位置更新は不要
                        OnChangeOwner_imp(param.m_ExecutorIndex);

                        // オーナーに変更不可能な場合は、defaultのオーナーのままで
                        if (OwnerNode == null) return true;
                    }
                    else
                    {
                        // An out-of-range index skips the entry instead of letting it act on the
                        // previous executor.
                        return true;
                    }
                    break;
                case eBattleDemoExecutor.Target:
                    if (0 <= param.m_ExecutorIndex && param.m_ExecutorIndex < m_targetNodeList.Count)
                    {
                        // Same pattern on the target side: the target node changes first and a
                        // null TargetNode afterwards skips the entry.
                        OnChangeTarget_imp(param.m_ExecutorIndex);

                        // オーナーに変更不可能な場合は、defaultのオーナーのままで
                        if (TargetNode == null) return true;
                    }
                    else
                    {
                        return true;
                    }
                    break;
            }

            // Reached after a successful Owner or Target change, and for any other executor value
            // without an index check.
            OnSetExecutor_imp(param.m_Executor);

            return false;
        }

        /// <summary>
        /// Picks m_MovingTargetNode from the owner or target list for the MovingTarget handlers;
        /// true means skip the entry. An index out of range, or a null OwnerNode or TargetNode
        /// after the change on the matching side, returns true. Any other enum value returns false
        /// and leaves m_MovingTargetNode as it was.
        /// </summary>
        private bool SetMovingTargetNode(cBattleDemoParam param)
        {
            switch (param.m_MovingTargetNode)
            {
                case eBattleDemoExecutor.Owner:
                    if (0 <= param.m_MovingTargetNodeIndex && param.m_MovingTargetNodeIndex < m_ownerNodeList.Count)
                    {
                        OnChangeMovingTargetNodeFromOwner_imp(param.m_MovingTargetNodeIndex);

                        if (OwnerNode == null) return true;
                    }
                    else
                    {
                        return true;
                    }
                    break;
                case eBattleDemoExecutor.Target:
                    if (0 <= param.m_MovingTargetNodeIndex && param.m_MovingTargetNodeIndex < m_targetNodeList.Count)
                    {
                        OnChangeMovingTargetNodeFromTarget_imp(param.m_MovingTargetNodeIndex);

                        if(TargetNode == null) return true;
                    }
                    else
                    {
                        return true;
                    }
                    break;
            }

            // Returning false lets the caller run the move, using whatever moving target node is
            // current.
            return false;
        }

        /// <summary>
        /// Decides whether an event wrapper must drop its call: the result is true only when Skip
        /// is set and the wrapper marked itself skippable. Example: with Skip on, OnPlayVoice
        /// passes true and is dropped, while OnFadeIn passes false and still runs. The log line is
        /// written in both cases, so skipped events still appear in the time log.
        /// </summary>
        private bool CommonProcess(bool isSkip, string name)
        {
            // スキップ中なら処理を行わない
            bool skip = Skip && isSkip;

            // The log text is this component followed by the method name and any argument the
            // wrapper appended.
            lc.TimeLog(string.Format("{0}, {1}", this, name));

            return skip;
        }

        // 最適化のためメッセージ処理のマクロ化
        private void OnActorDisplay(int mode) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + mode + ")")) { return; } OnActorDisplay_imp((eBattleDemoDispMode)mode); }
        /// <summary>
        /// Each wrapper follows one pattern: build a log label from MethodBase.GetCurrentMethod (a
        /// reflection call made on every event), ask CommonProcess whether to drop, then call the
        /// _imp method. Int arguments are cast to the enums the _imp methods take, and the first
        /// argument to CommonProcess sets whether skipping can suppress the event.
        /// </summary>
        private void OnActorNegaPosiDisable(int mode) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + mode + ")")) { return; } OnActorNegaPosiDisable_imp((eBattleDemoDispMode)mode); }
        private void OnActorNegaPosiEnable(int mode) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + mode + ")")) { return; } OnActorNegaPosiEnable_imp((eBattleDemoDispMode)mode); }
        private void OnApplyCameraShake() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnApplyCameraShake_imp(); }
        /// <summary>
        /// The object argument may be null, so the log label uses its name only when it exists.
        /// </summary>
        private void OnApplyExecutorEvent(UnityEngine.Object so) {
            string name = so != null ? so.name : "(null)";
            if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + name + ")")) { return; } OnApplyExecutorEvent_imp(so); }
        /// <summary>
        /// The animator parameter wrappers pass true, so they are dropped while skipping, matching
        /// the entry types checkSkipOnApplyExecutorEvent filters.
        /// </summary>
        private void OnApplyExecutorMechanimBool(int value) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + value + ")")) { return; } OnApplyExecutorMechanimBool_imp((eBool)value); }
        private void OnApplyExecutorMechanimFloat(float value) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + value + ")")) { return; } OnApplyExecutorMechanimFloat_imp(value); }
        private void OnApplyExecutorMechanimInt(int value) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + value + ")")) { return; } OnApplyExecutorMechanimInt_imp(value); }
        private void OnApplyExecutorMechanimSpeed(float value) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + value + ")")) { return; } OnApplyExecutorMechanimSpeed_imp(value); }
        private void OnApplyExecutorShake() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnApplyExecutorShake_imp(); }
        private void OnCallActionFeedback() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnCallActionFeedback_imp(); }
        private void OnCallActionFeedbackAllAttack() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnCallActionFeedbackAllAttack_imp(); }
        private void OnCallActionFeedbackInterrupt() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnCallActionFeedbackInterrupt_imp(); }
        private void OnCallActionFeedbackKunoichiPursuit() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnCallActionFeedbackKunoichiPursuit_imp(); }
        private void OnCallStatusEffectActionFeedback() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnCallStatusEffectActionFeedback_imp(); }
        private void OnChangeBounds(int value) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + value + ")")) { return; } OnChangeBounds_imp(value); }
        private void OnChangeDemoCamera(string label) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnChangeDemoCamera_imp(label); }
        private void OnChangeEntireCamera(int index) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + index + ")")) { return; } OnChangeEntireCamera_imp(index); }
        private void OnChangeEntireLastCamera() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnChangeEntireLastCamera_imp(); }
        /// <summary>
        /// The color is left out of the log label; only the method name is recorded.
        /// </summary>
        private void OnChangeFieldTintColor(Color c) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnChangeFieldTintColor_imp(c); }
        private void OnChangeFieldTintColorBrightness(float c) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + c + ")")) { return; } OnChangeFieldTintColorBrightness_imp(c); }
        private void OnChangeFieldTintColorBrightnessForEffect() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnChangeFieldTintColorBrightnessForEffect_imp(); }
        private void OnChangeFixationCamera(string label) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnChangeFixationCamera_imp(label); }
        private void OnChangeFollowupCamera(string label) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnChangeFollowupCamera_imp(label); }
        private void OnChangeGlobalCamera() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnChangeGlobalCamera_imp(); }
        private void OnChangeGlobalCameraCurrentSetting() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnChangeGlobalCameraCurrentSetting_imp(); }
        private void OnChangeNextChildDemo() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnChangeNextChildDemo_imp(); }
        private void OnChangeOwner(int index) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + index + ")")) { return; } OnChangeOwner_imp(index); }
        private void OnChangeTarget(int index) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + index + ")")) { return; } OnChangeTarget_imp(index); }
        private void OnCreateExecutorCommonSettingParticle(string label) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnCreateExecutorCommonSettingParticle_imp(label); }
        /// <summary>
        /// Reserved particle creation is skippable; the common-setting particle wrapper above
        /// passes false and still runs during a skip.
        /// </summary>
        private void OnCreateReservedParticle(string label) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnCreateReservedParticle_imp(label); }
        private void OnCreateReservedParticlePoint(string label) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnCreateReservedParticlePoint_imp(label); }
        private void OnCreateReservedParticlePointActor(string label) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnCreateReservedParticlePointActor_imp(label); }
        /// <summary>
        /// The index is not added to the log label here, unlike most int wrappers.
        /// </summary>
        private void OnDestroyExtraActor(int index) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnDestroyExtraActor_imp(index); }
        private void OnDoNothing() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnDoNothing_imp(); }
        private void OnFadeIn(float duration) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + duration + ")")) { return; } OnFadeIn_imp(duration); }
        private void OnFadeInBlack(float duration) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + duration + ")")) { return; } OnFadeInBlack_imp(duration); }
        private void OnFadeOut(float duration) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + duration + ")")) { return; } OnFadeOut_imp(duration); }
        private void OnFadeOutBlack(float duration) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + duration + ")")) { return; } OnFadeOutBlack_imp(duration); }
        private void OnFadeOutWhite(float duration) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + duration + ")")) { return; } OnFadeOutWhite_imp(duration); }
        private void OnFieldDisable() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnFieldDisable_imp(); }
        private void OnFieldEnable() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnFieldEnable_imp(); }
        private void OnInterruptReturnDemo() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnInterruptReturnDemo_imp(); }
        private void OnMoveExecutorPosition(Vector3 position) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveExecutorPosition_imp(position); }
        private void OnMoveExecutorPositionAbs(Vector3 position) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveExecutorPositionAbs_imp(position); }
        private void OnMoveExecutorPositionMovingTarget(Vector3 position) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveExecutorPositionMovingTarget_imp(position); }
        private void OnMoveExecutorRotationEuler(Vector3 rotation) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveExecutorRotationEuler_imp(rotation); }
        private void OnMoveExecutorRotationEulerAbs(Vector3 rotation) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveExecutorRotationEulerAbs_imp(rotation); }
        private void OnMoveGlobalCameraLastEntire() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveGlobalCameraLastEntire_imp(); }
        private void OnMoveGlobalCameraNormalAttack() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveGlobalCameraNormalAttack_imp(); }
        private void OnMoveGlobalCameraNormalMagic() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveGlobalCameraNormalMagic_imp(); }
        private void OnMoveGlobalCameraNormalMagicTeam() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnMoveGlobalCameraNormalMagicTeam_imp(); }
        private void OnMoveGlobalCameraToEntire(int index) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + index + ")")) { return; } OnMoveGlobalCameraToEntire_imp(index); }
        private void OnPlayBattlePointCameraAnimation(string label) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + label + ")")) { return; } OnPlayBattlePointCameraAnimation_imp(label); }
        private void OnPlayExecutorMechanim(string state_name) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + state_name + ")")) { return; } OnPlayExecutorMechanim_imp(state_name); }
        private void OnPlayExecutorMechanimIdle() { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name)) { return; } OnPlayExecutorMechanimIdle_imp(); }
        private void OnPlayNextChildDemo() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnPlayNextChildDemo_imp(); }
        /// <summary>
        /// Skippable unless the cue name ends with "_stop": while skipping, a cue named like x_stop
        /// still plays and a plain cue x is dropped.
        /// </summary>
        private void OnPlaySE(string queName) { if (CommonProcess((!queName.EndsWith("_stop")), MethodBase.GetCurrentMethod().Name + "(" + queName + ")")) { return; } OnPlaySE_imp(queName); }
        private void OnPlayVoice(string queName) { if (CommonProcess(true, MethodBase.GetCurrentMethod().Name + "(" + queName + ")")) { return; } OnPlayVoice_imp(queName); }
        private void OnResetBattlePointCameraAnimation() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnResetBattlePointCameraAnimation_imp(); }
        private void OnResetBounds(int value) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + value + ")")) { return; } OnResetBounds_imp(value); }
        private void OnResetExecutorTransform() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnResetExecutorTransform_imp(); }
        private void OnResetExecutorTransformAll() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnResetExecutorTransformAll_imp(); }
        private void OnResetExecutorRotationDelay() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnResetExecutorRotationDelay_imp(); }
        private void OnResetFieldTintColor() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnResetFieldTintColor_imp(); }
        private void OnReserveHitEffect() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnReserveHitEffect_imp(); }
        private void OnSendExecutorMessage() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSendExecutorMessage_imp(); }
        private void OnSendExecutorMessageAll() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSendExecutorMessageAll_imp(); }
        private void OnSendExecutorMessageFloat(float param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageFloat_imp(param); }
        private void OnSendExecutorMessageAllFloat(float param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageAllFloat_imp(param); }
        private void OnSendExecutorMessageInt(int param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageInt_imp(param); }
        private void OnSendExecutorMessageAllInt(int param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageAllInt_imp(param); }
        private void OnSendExecutorMessageInvokeRandom(float random_max) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + random_max + ")")) { return; } OnSendExecutorMessageInvokeRandom_imp(random_max); }
        private void OnSendExecutorMessageString(string param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageString_imp(param); }
        private void OnSendExecutorMessageAllString(string param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageAllString_imp(param); }
        private void OnSendExecutorMessageAnimationCurve(AnimationCurve param) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + param + ")")) { return; } OnSendExecutorMessageAnimationCurve_imp(param); }
        /// <summary>
        /// The int is cast straight to eBattleDemoExecutor; OnSetExecutor_imp then replaces
        /// m_ExecutorNode with whatever GetExecutor returns for it.
        /// </summary>
        private void OnSetExecutor(int executor) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + executor + ")")) { return; } OnSetExecutor_imp((eBattleDemoExecutor)executor); }
        private void OnSetExecutorMechanimParamName(string mechanimParamName) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + mechanimParamName + ")")) { return; } OnSetExecutorMechanimParamName_imp(mechanimParamName); }
        private void OnSetExecutorMessageName(string messageFunctionName) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + messageFunctionName + ")")) { return; } OnSetExecutorMessageName_imp(messageFunctionName); }
        private void OnSetExecutorMovePosition(Vector3 position) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSetExecutorMovePosition_imp(position); }
        private void OnSetExecutorMovePositionMovingTarget(Vector3 position) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSetExecutorMovePositionMovingTarget_imp(position); }
        private void OnSetExecutorPositionHegiht(float height) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + height + ")")) { return; } OnSetExecutorPositionHegiht_imp(height); }
        private void OnSetFadeOutColor(int index) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + index + ")")) { return; } OnSetFadeOutColor_imp(index); }
        /// <summary>
        /// The int is cast to eBattleDemoParticlePosition; the node it selects is used by every
        /// particle event that follows.
        /// </summary>
        private void OnSetParticlePosition(int position) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + position + ")")) { return; } OnSetParticlePosition_imp((eBattleDemoParticlePosition)position); }
        private void OnSetParticleLayer(int layer_particle) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + layer_particle + ")")) { return; } OnSetParticleLayer_imp((cReservedParticle.eLayerParticle)layer_particle); }
        /// <summary>
        /// The sound index is not added to the log label.
        /// </summary>
        private void OnSetSound(int sound) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSetSound_imp((eBattleDemoSound)sound); }
        private void OnSetTimeScale(float time_scale) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + time_scale + ")")) { return; } OnSetTimeScale_imp(time_scale); }
        private void OnShowPursuanceUI() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnShowPursuanceUI_imp(); }
        /// <summary>
        /// Not skippable, so a skip range can always be opened.
        /// </summary>
        private void OnSkipBegin() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSkipBegin_imp(); }
        /// <summary>
        /// Not skippable, so the skip state is always closed; the object's name, or "null", goes
        /// into the log label.
        /// </summary>
        private void OnSkipEnd(UnityEngine.Object so) { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name + "(" + (so != null ? so.name : "null") + ")")) { return; } OnSkipEnd_imp(so); }
        private void OnSuperinposeFBXCameraOnExecutor() { if (CommonProcess(false, MethodBase.GetCurrentMethod().Name)) { return; } OnSuperinposeFBXCameraOnExecutor_imp(); }


        // メッセージ処理のメイン部分
        public void callAnimationEvent(AnimationEvent ev)
        {
            // Main entry for animation events: the event's function name is compared against a
            // fixed chain of names, grouped by argument kind, and the matching wrapper receives
            // the parameter of that kind (intParameter, floatParameter, stringParameter or
            // objectReferenceParameter). Only the first match runs. Names that are not in the
            // chain reach the error log at the end and do nothing else.
            string function_name = ev.functionName;

            // 最適化のためint引数のメッセージをおおく処理し、早くreturnする
            if (function_name == "OnActorDisplay") { OnActorDisplay(ev.intParameter); } 
            else if (function_name == "OnActorNegaPosiDisable") { OnActorNegaPosiDisable(ev.intParameter); } 
            else if (function_name == "OnActorNegaPosiEnable") { OnActorNegaPosiEnable(ev.intParameter); } 
            else if (function_name == "OnApplyExecutorMechanimBool") { OnApplyExecutorMechanimBool(ev.intParameter); } 
            else if (function_name == "OnApplyExecutorMechanimInt") { OnApplyExecutorMechanimInt(ev.intParameter); } 
            else if (function_name == "OnChangeBounds") { OnChangeBounds(ev.intParameter); } 
            else if (function_name == "OnChangeEntireCamera") { OnChangeEntireCamera(ev.intParameter); } 
            else if (function_name == "OnChangeOwner") { OnChangeOwner(ev.intParameter); } 
            else if (function_name == "OnChangeTarget") { OnChangeTarget(ev.intParameter); } 
            else if (function_name == "OnMoveGlobalCameraToEntire") { OnMoveGlobalCameraToEntire(ev.intParameter); } 
            else if (function_name == "OnResetBounds") { OnResetBounds(ev.intParameter); } 
            else if (function_name == "OnSendExecutorMessageInt") { OnSendExecutorMessageInt(ev.intParameter); } 
            else if (function_name == "OnSendExecutorMessageAllInt") { OnSendExecutorMessageAllInt(ev.intParameter); } 
            else if (function_name == "OnSetExecutor") { OnSetExecutor(ev.intParameter); } 
            else if (function_name == "OnSetFadeOutColor") { OnSetFadeOutColor(ev.intParameter); } 
            else if (function_name == "OnSetParticlePosition") { OnSetParticlePosition(ev.intParameter); } 
            else if (function_name == "OnSetParticleLayer") { OnSetParticleLayer(ev.intParameter); } 
            else if (function_name == "OnSetSound") { OnSetSound(ev.intParameter); } 

            // 引数のないメッセージ
            else if (function_name == "OnApplyCameraShake") { OnApplyCameraShake(); } 
            else if (function_name == "OnApplyExecutorShake") { OnApplyExecutorShake(); } 
            else if (function_name == "OnCallActionFeedback") { OnCallActionFeedback(); } 
            else if (function_name == "OnCallActionFeedbackAllAttack") { OnCallActionFeedbackAllAttack(); } 
            else if (function_name == "OnCallActionFeedbackKunoichiPursuit") { OnCallActionFeedbackKunoichiPursuit(); } 
            else if (function_name == "OnCallStatusEffectActionFeedback") { OnCallStatusEffectActionFeedback(); } 
            else if (function_name == "OnChangeEntireLastCamera") { OnChangeEntireLastCamera(); } 
            else if (function_name == "OnChangeFieldTintColorBrightnessForEffect") { OnChangeFieldTintColorBrightnessForEffect(); } 
            else if (function_name == "OnChangeGlobalCamera") { OnChangeGlobalCamera(); } 
            else if (function_name == "OnChangeGlobalCameraCurrentSetting") { OnChangeGlobalCameraCurrentSetting(); } 
            else if (function_name == "OnChangeNextChildDemo") { OnChangeNextChildDemo(); } 
            else if (function_name == "OnDoNothing") { OnDoNothing(); } 
            else if (function_name == "OnFieldDisable") { OnFieldDisable(); } 
            else if (function_name == "OnFieldEnable") { OnFieldEnable(); } 
            else if (function_name == "OnInterruptReturnDemo") { OnInterruptReturnDemo(); } 
            else if (function_name == "OnMoveGlobalCameraLastEntire") { OnMoveGlobalCameraLastEntire(); } 
            else if (function_name == "OnMoveGlobalCameraNormalAttack") { OnMoveGlobalCameraNormalAttack(); } 
            else if (function_name == "OnMoveGlobalCameraNormalMagic") { OnMoveGlobalCameraNormalMagic(); } 
            else if (function_name == "OnMoveGlobalCameraNormalMagicTeam") { OnMoveGlobalCameraNormalMagicTeam(); } 
            else if (function_name == "OnPlayNextChildDemo") { OnPlayNextChildDemo(); } 
            else if (function_name == "OnResetBattlePointCameraAnimation") { OnResetBattlePointCameraAnimation(); } 
            else if (function_name == "OnResetExecutorTransform") { OnResetExecutorTransform(); } 
            else if (function_name == "OnResetExecutorTransformAll") { OnResetExecutorTransformAll(); } 
            else if (function_name == "OnResetExecutorRotationDelay") { OnResetExecutorRotationDelay(); } 
            else if (function_name == "OnResetFieldTintColor") { OnResetFieldTintColor(); } 
            else if (function_name == "OnReserveHitEffect") { OnReserveHitEffect(); } 
            else if (function_name == "OnSendExecutorMessage") { OnSendExecutorMessage(); } 
            else if (function_name == "OnSendExecutorMessageAll") { OnSendExecutorMessageAll(); } 
            else if (function_name == "OnShowPursuanceUI") { OnShowPursuanceUI(); } 
            else if (function_name == "OnSkipBegin") { OnSkipBegin(); } 
            else if (function_name == "OnSuperinposeFBXCameraOnExecutor") { OnSuperinposeFBXCameraOnExecutor(); } 

            // 引数がObject
            else if (function_name == "OnApplyExecutorEvent") { OnApplyExecutorEvent(ev.objectReferenceParameter); } 
            else if (function_name == "OnSkipEnd") { OnSkipEnd(ev.objectReferenceParameter); } 

            // 引数がfloat
            else if (function_name == "OnApplyExecutorMechanimFloat") { OnApplyExecutorMechanimFloat(ev.floatParameter); } 
            else if (function_name == "OnApplyExecutorMechanimSpeed") { OnApplyExecutorMechanimSpeed(ev.floatParameter); } 
            else if (function_name == "OnChangeFieldTintColorBrightness") { OnChangeFieldTintColorBrightness(ev.floatParameter); } 
            else if (function_name == "OnFadeIn") { OnFadeIn(ev.floatParameter); } 
            else if (function_name == "OnFadeInBlack") { OnFadeInBlack(ev.floatParameter); } 
            else if (function_name == "OnFadeOut") { OnFadeOut(ev.floatParameter); } 
            else if (function_name == "OnFadeOutBlack") { OnFadeOutBlack(ev.floatParameter); } 
            else if (function_name == "OnFadeOutWhite") { OnFadeOutWhite(ev.floatParameter); } 
            else if (function_name == "OnSendExecutorMessageFloat") { OnSendExecutorMessageFloat(ev.floatParameter); } 
            else if (function_name == "OnSendExecutorMessageAllFloat") { OnSendExecutorMessageAllFloat(ev.floatParameter); } 
            else if (function_name == "OnSendExecutorMessageInvokeRandom") { OnSendExecutorMessageInvokeRandom(ev.floatParameter); } 
            else if (function_name == "OnSetExecutorPositionHegiht") { OnSetExecutorPositionHegiht(ev.floatParameter); } 
            else if (function_name == "OnSetTimeScale") { OnSetTimeScale(ev.floatParameter); } 

            // 引数がstring
            else if (function_name == "OnChangeDemoCamera") { OnChangeDemoCamera(ev.stringParameter); } 
            else if (function_name == "OnChangeFixationCamera") { OnChangeFixationCamera(ev.stringParameter); } 
            else if (function_name == "OnChangeFollowupCamera") { OnChangeFollowupCamera(ev.stringParameter); } 
            else if (function_name == "OnCreateExecutorCommonSettingParticle") { OnCreateExecutorCommonSettingParticle(ev.stringParameter); } 
            else if (function_name == "OnCreateReservedParticle") { OnCreateReservedParticle(ev.stringParameter); } 
            else if (function_name == "OnCreateReservedParticlePoint") { OnCreateReservedParticlePoint(ev.stringParameter); } 
            else if (function_name == "OnPlayBattlePointCameraAnimation") { OnPlayBattlePointCameraAnimation(ev.stringParameter); } 
            else if (function_name == "OnPlayExecutorMechanim") { OnPlayExecutorMechanim(ev.stringParameter); } 
            else if (function_name == "OnPlaySE") { OnPlaySE(ev.stringParameter); } 
            else if (function_name == "OnPlayVoice") { OnPlayVoice(ev.stringParameter); } 
            else if (function_name == "OnSendExecutorMessageString") { OnSendExecutorMessageString(ev.stringParameter); } 
            else if (function_name == "OnSendExecutorMessageAllString") { OnSendExecutorMessageAllString(ev.stringParameter); } 
            else if (function_name == "OnSetExecutorMechanimParamName") { OnSetExecutorMechanimParamName(ev.stringParameter); } 
            else if (function_name == "OnSetExecutorMessageName") { OnSetExecutorMessageName(ev.stringParameter); } 
            else
            {
                // Any function name not listed above, including one that differs only in case,
                // ends here; the event is logged as an error and has no other effect.
                Debug.LogError("[BattleDemo] Not match Message");
            }
        }


        #region message procecc

        #region CameraMessage

        /// <summary>
        /// True while LateUpdate is applying a shake; set by OnApplyCameraShake_imp and cleared
        /// once the elapsed time reaches m_CameraShakeTimeCountMax.
        /// </summary>
        private bool m_CameraShake = false;
        /// <summary>
        /// Per-axis phase accumulators in radians, fed to Mathf.Sin and advanced each frame by
        /// deltaTime times the axis speed.
        /// </summary>
        private float m_CameraShakeTimeCountX = 0.0f;
        private float m_CameraShakeTimeCountY = 0.0f;
        private float m_CameraShakeTimeCountZ = 0.0f;
        /// <summary>
        /// Seconds elapsed since the shake started, in scaled time; compared with
        /// m_CameraShakeTimeCountMax to get the fade-out progress.
        /// </summary>
        private float m_CameraShakeTimeCount = 0.0f;
        /// <summary>
        /// Peak offset per axis in the camera's local axes at the start of a shake; LateUpdate
        /// fades it linearly to zero over the shake's duration.
        /// </summary>
        [SerializeField] private float m_CameraShakePowerX = 0.2f;
        [SerializeField] private float m_CameraShakePowerY = 1.0f;
        [SerializeField] private float m_CameraShakePowerZ = 0.0f;
        /// <summary>
        /// Angular speed of each axis's sine in radians per second; a speed of 0 keeps that axis at
        /// sin(0) = 0, so with the defaults Z never moves.
        /// </summary>
        [SerializeField] private float m_CameraShakeSpeedX = 50.0f;
        [SerializeField] private float m_CameraShakeSpeedY = 80.0f;
        [SerializeField] private float m_CameraShakeSpeedZ = 0.0f;
        [SerializeField] private float m_CameraShakeDeceleration = 0.925f;
        /// <summary>
        /// Shake duration in seconds. With a value of 0 or less, LateUpdate ends the shake on its
        /// first frame without ever dividing by it.
        /// </summary>
        [SerializeField] private float m_CameraShakeTimeCountMax = 1.0f;

        /// <summary>
        /// Public accessors for the shake settings; SetApplyCameraShakeParam writes through them,
        /// and LateUpdate reads the fields each frame, so changes affect a shake already running.
        /// </summary>
        public float CameraShakePowerX { get { return m_CameraShakePowerX; } set { m_CameraShakePowerX = value; } }
        public float CameraShakePowerY { get { return m_CameraShakePowerY; } set { m_CameraShakePowerY = value; } }
        public float CameraShakePowerZ { get { return m_CameraShakePowerZ; } set { m_CameraShakePowerZ = value; } }
        public float CameraShakeSpeedX { get { return m_CameraShakeSpeedX; } set { m_CameraShakeSpeedX = value; } }
        public float CameraShakeSpeedY { get { return m_CameraShakeSpeedY; } set { m_CameraShakeSpeedY = value; } }
        public float CameraShakeSpeedZ { get { return m_CameraShakeSpeedZ; } set { m_CameraShakeSpeedZ = value; } }
        public float CameraShakeDeceleration { get { return m_CameraShakeDeceleration; } set { m_CameraShakeDeceleration = value; } }
        public float CameraShakeTimeCountMax { get { return m_CameraShakeTimeCountMax; } set { m_CameraShakeTimeCountMax = value; } }

        /// <summary>
        /// Spawns one reserved particle and returns its controller, or null when particles are
        /// disabled for the battle scene, no executor is set, or the executor has no actor. The
        /// executor actor's LayerParticle is passed along, so the current executor matters even
        /// when the particle is attached to another node. Callers add non-null results to
        /// ParticleControllerList.
        /// </summary>
        private cMbParticleController InstantiateReservedParticle(cReservedParticle p, GameObject obj = null)
        {
            if (!cSceneControllerBattleMain.EnableParticle) return null;

            // Both executor checks are needed because the layer is read from m_ExecutorNode.Actor
            // below.
            if (m_ExecutorNode == null) return null;

            if (m_ExecutorNode.Actor == null) return null;

            Transform node;
            cMbParticleController ctrl = null;

            if (obj == null)
            {
                // Without an explicit parent the particle goes on the current particle node, or on
                // this component's own GameObject when none is set.
                obj = m_ParticleNode != null ? m_ParticleNode.gameObject : this.gameObject;
            }

            // The same object is passed as both the first and the fourth argument; the node
            // returned through the out parameter is not used.
            p.InstantiateReservedParticle(obj, out node, out ctrl, obj, m_ExecutorNode.Actor.LayerParticle);

            ctrl.SetScale();

            return ctrl;
        }

        /// <summary>
        /// Overwrites every shake setting at once but does not start a shake; a following
        /// OnApplyCameraShake_imp uses the new values. Example: power (0.2, 1, 0), speed (50, 80,
        /// 0) and a duration of 1 restore the serialized defaults.
        /// </summary>
        private void SetApplyCameraShakeParam(Vector3 power, Vector3 speed, float deceleration, float timecountmax)
        {
            CameraShakePowerX = power.x;
            CameraShakePowerY = power.y;
            CameraShakePowerZ = power.z;
            CameraShakeSpeedX = speed.x;
            CameraShakeSpeedY = speed.y;
            CameraShakeSpeedZ = speed.z;
            CameraShakeDeceleration = deceleration;
            CameraShakeTimeCountMax = timecountmax;
        }


        /// <summary>
        /// Starts or restarts the camera shake. SetCameraTransform runs before the active-demo
        /// test, and the counters are reset only when the demo is active and a camera transform
        /// exists.
        /// </summary>
        void OnApplyCameraShake_imp()
        {
            SetCameraTransform();
            if (!IsActiveDemo()) return;

            // Without a camera transform nothing changes, and a shake already running keeps its
            // current counters.
            if (m_CameraTransform != null)
            {
                // Resetting every counter restarts a running shake from phase 0 at full amplitude
                // instead of adding a second shake.
                m_CameraShake = true;
                m_CameraShakeTimeCountX = 0.0f;
                m_CameraShakeTimeCountY = 0.0f;
                m_CameraShakeTimeCountZ = 0.0f;
                m_CameraShakeTimeCount = 0.0f;
            }
        }

        /// <summary>
        /// このライブラリの呼び出しでカメラの揺らしをかける
        /// </summary>
        public void OnApplyCameraShakePublic()
        {
            // Public entry with the same active-demo and camera checks as the event; it bypasses
            // CommonProcess, so it is neither logged nor suppressed by skipping.
            OnApplyCameraShake_imp();
        }

        /// <summary>
        /// Applies one frame of camera shake after base.LateUpdate, so the offset is added on top
        /// of the position the camera has after the base class's LateUpdate work.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            //揺らしかけるのはここが最適だと思います。
            if (m_CameraTransform != null && m_CameraShake == true)
            {
                // The offset is built in the camera's local axes and turned into world space
                // further down.
                Vector3 move = Vector3.zero;
                if (m_CameraShakeTimeCount < m_CameraShakeTimeCountMax)
                {
                    // Linear fade: with a duration of 1.0 and 0.25 s elapsed, progress is 0.25, so
                    // the X amplitude is Lerp(0.2, 0, 0.25) = 0.15 and the Y amplitude is Lerp(1,
                    // 0, 0.25) = 0.75; each is multiplied by the sine of that axis's phase.
                    float progress = m_CameraShakeTimeCount / m_CameraShakeTimeCountMax;

                    move.x += Mathf.Sin(m_CameraShakeTimeCountX) * Mathf.Lerp(m_CameraShakePowerX, 0.0f, progress);
                    move.y += Mathf.Sin(m_CameraShakeTimeCountY) * Mathf.Lerp(m_CameraShakePowerY, 0.0f, progress);
                    move.z += Mathf.Sin(m_CameraShakeTimeCountZ) * Mathf.Lerp(m_CameraShakePowerZ, 0.0f, progress);

                    // Rotating by the camera's rotation makes X move along the view's horizontal,
                    // Y along its vertical and Z along its forward axis.
                    move = m_CameraTransform.rotation * move;

                    // At 60 fps (deltaTime about 0.0167) a speed of 50 advances the X phase by
                    // about 0.83 radians per frame, and a speed of 80 advances Y by about 1.33.
                    m_CameraShakeTimeCountX += Time.deltaTime * m_CameraShakeSpeedX;
                    m_CameraShakeTimeCountY += Time.deltaTime * m_CameraShakeSpeedY;
                    m_CameraShakeTimeCountZ += Time.deltaTime * m_CameraShakeSpeedZ;

                    // The offset is added straight to the world position in this frame.
                    m_CameraTransform.position += move;
                }

                else
                {
                    // Once the elapsed time reaches the duration the shake stops, and this frame
                    // adds no offset.
                    m_CameraShake = false;
                }

                // Scaled deltaTime drives both the phases and the elapsed time, so a time scale
                // set by OnSetTimeScale_imp stretches or shortens the shake in real time, and a
                // time scale of 0 freezes it.
                m_CameraShakeTimeCount += Time.deltaTime;
            }
        }

        #endregion
        #region excutor demo message

        // OnApplyExecutorEventをprotectedに戻す
        protected override void ApplyExecutorEvent(UnityEngine.Object so)
        {
            // Calls from the base class go straight to the implementation, with no CommonProcess
            // log and no wrapper-level skip check; entries are still filtered one by one by the
            // Skip test inside.
            OnApplyExecutorEvent_imp(so);
        }

        private void printLogOnApplyExecutorEvent(cBattleDemoParam param, int count, bool skip)
        {
        }

        /// <summary>
        /// Lists the entry types dropped while Skip is set: particle spawns, sound effects, voices
        /// and animator changes. Every other type (cameras, fades, messages, transforms, lighting)
        /// still runs during a skip. PlaySE is always dropped here, unlike the event wrapper, which
        /// lets cues ending in "_stop" through.
        /// </summary>
        private bool checkSkipOnApplyExecutorEvent(eBattleDemoParamType type)
        {
            switch (type)
            {
                case eBattleDemoParamType.InstantiateParticle:
                case eBattleDemoParamType.InstantiateParticleAll:
                case eBattleDemoParamType.InstantiateCommonSettingParticle:
                case eBattleDemoParamType.InstantiateCommonSettingParticleAll:
                case eBattleDemoParamType.PlaySE:
                case eBattleDemoParamType.PlayVoice:

                case eBattleDemoParamType.MechanimBool:
                case eBattleDemoParamType.MechanimInt:
                case eBattleDemoParamType.MechanimFloat:
                case eBattleDemoParamType.MechanimPlay:
                case eBattleDemoParamType.InstantiateParticleNode:
                case eBattleDemoParamType.MechanimSpeed:
                case eBattleDemoParamType.MechanimPlayIdle:
                    return true;
                default:
                    return false;
            }
        }




        /// <summary>
        /// Set from outside this class; the array is only read by the InstantiateElementParticle
        /// case.
        /// </summary>
        public string[] AddtiveString
        {
            get { return m_AddtiveString; }
            set { m_AddtiveString = value; }
        }
        #endregion

        #region デモスクリプトメッセージ
        /// <summary>
        /// Runs every entry of a cSoBattleDemoEventParam asset in list order; any other object, or
        /// null, only logs a warning. Disabled entries are ignored, and skippable entries are
        /// ignored while Skip is on. Executor-based cases first call SetExecutor and do nothing
        /// when it returns true, and the executor they pick stays set for later entries and later
        /// events. Cases without that call act on the current executor or on scene-wide objects,
        /// whatever m_ChangeExecutor says, and types with no case do nothing.
        /// </summary>
        private void OnApplyExecutorEvent_imp(UnityEngine.Object so)
        {
            // The as-cast yields null for a wrong type, which sends the call to the warning
            // branch.
            cSoBattleDemoEventParam param = so as cSoBattleDemoEventParam;
            if (param != null)
            {
                int count = 0;
                // i walks every entry, while count only counts the entries that pass both filters
                // and is what the log helper receives.
                for (int i = 0; i < param.m_Data.Count; i++)
                {
                    cBattleDemoParam p = param.m_Data[i];
                    // Disabled entries are passed over before the skip test and are not counted.
                    if (!p.m_Enabled) continue;

                    // Skipped entries are handed to the log helper with the skip flag set and are
                    // not counted.
                    if (Skip && checkSkipOnApplyExecutorEvent(p.m_Type))
                    {
                        printLogOnApplyExecutorEvent(p, count, true);
                        continue;
                    }

                    printLogOnApplyExecutorEvent(p, count, false);
                    // count is incremented before dispatch, so the log helper sees the zero-based
                    // position of each executed entry.
                    count++;

                    switch (p.m_Type)
                    {
                        // コンボ対象が変更できないメッセージ
                        case eBattleDemoParamType.ChangeExecutor:
                            break;

                        // Sends the named message to the executor right away. When
                        // m_RandomInvokeTime is above 0 the same method is also scheduled through
                        // Invoke after a random delay, so the actor receives it twice.
                        case eBattleDemoParamType.Message:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessage_imp();
                            // A value of 0 or less means no delayed call.
                            if (p.m_RandomInvokeTime > 0f)
                            {
                                OnSendExecutorMessageInvokeRandom_imp(p.m_RandomInvokeTime);
                            }
                            break;

                        // The All variants set the name and then reach every node of the
                        // executor's team list, and only when the executor is the owner or target
                        // team node.
                        case eBattleDemoParamType.MessageAll:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageAll_imp();
                            break;
                        case eBattleDemoParamType.MessageFloat:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageFloat_imp(p.m_Float);
                            break;
                        case eBattleDemoParamType.MessageAllFloat:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageAllFloat_imp(p.m_Float);
                            break;
                        case eBattleDemoParamType.MessageInt:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageInt_imp(p.m_Int);
                            break;
                        case eBattleDemoParamType.MessageAllInt:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageAllInt_imp(p.m_Int);
                            break;
                        case eBattleDemoParamType.MessageString:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageString_imp(p.m_String);
                            break;
                        case eBattleDemoParamType.MessageAllString:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageAllString_imp(p.m_String);
                            break;
                        // The curve message goes to the executor alone; there is no All variant
                        // for it.
                        case eBattleDemoParamType.MessageAnimationCurve:
                            if (SetExecutor(p)) break;
                            OnSetExecutorMessageName_imp(p.m_Name);
                            OnSendExecutorMessageAnimationCurve_imp(p.m_AnimationCurve);
                            break;


                        // The parameter name is set before the value because the apply methods
                        // hash m_mechanimParamName; the name also stays set for later animator
                        // events.
                        case eBattleDemoParamType.MechanimBool:
                            if (SetExecutor(p)) break;
                            this.OnSetExecutorMechanimParamName_imp(p.m_Name);
                            OnApplyExecutorMechanimBool_imp(p.m_Bool ? eBool.True : eBool.False);
                            break;
                        case eBattleDemoParamType.MechanimFloat:
                            if (SetExecutor(p)) break;
                            this.OnSetExecutorMechanimParamName_imp(p.m_Name);
                            OnApplyExecutorMechanimFloat_imp(p.m_Float);
                            break;
                        case eBattleDemoParamType.MechanimInt:
                            if (SetExecutor(p)) break;
                            this.OnSetExecutorMechanimParamName_imp(p.m_Name);
                            OnApplyExecutorMechanimInt_imp(p.m_Int);
                            break;
                        // Speed needs no parameter name; it sets Animator.speed on the executor
                        // directly.
                        case eBattleDemoParamType.MechanimSpeed:
                            if (SetExecutor(p)) break;
                            OnApplyExecutorMechanimSpeed_imp(p.m_Float);
                            break;


                        // 変形を戻す
                        case eBattleDemoParamType.ResetTransform:
                            // The reset cases never call SetExecutor; they act on the current
                            // owner and target nodes, not on the executor.
                            OnResetExecutorTransform_imp();
                            break;
                        case eBattleDemoParamType.ResetTransformAll:
                            // Covers every cMbBattlePointNode under the battle point, not just
                            // owner and target.
                            OnResetExecutorTransformAll_imp();
                            break;
                        case eBattleDemoParamType.ResetRotationDelay:
                            OnResetExecutorRotationDelay_imp();
                            break;

                        // m_Int is the entire-camera index; the type and index are stored even
                        // when the demo is not active.
                        case eBattleDemoParamType.EntireCamera:
                            OnChangeEntireCamera_imp(p.m_Int);
                            break;
                        // Uses the index the battle point reports as its last entire camera.
                        case eBattleDemoParamType.EntireLastCamera:
                            OnChangeEntireLastCamera_imp();
                            break;
                        // Fixation, followup, demo and camera-animation cases may change the
                        // executor first because their handlers need m_ExecutorNode to pass
                        // NodeCheck.
                        case eBattleDemoParamType.FixationCamera:
                            if (SetExecutor(p)) break;
                            OnChangeFixationCamera_imp(p.m_Name);
                            break;
                        case eBattleDemoParamType.FollowupCamera:
                            if (SetExecutor(p)) break;
                            OnChangeFollowupCamera_imp(p.m_Name);
                            break;
                        case eBattleDemoParamType.BattlePointCameraAnimation:
                            if (SetExecutor(p)) break;
                            OnPlayBattlePointCameraAnimation_imp(p.m_Name);
                            break;
                        // ResetCamera resets the animation of the executor node itself.
                        case eBattleDemoParamType.ResetCamera:
                            if (SetExecutor(p)) break;
                            OnResetBattlePointCameraAnimation_imp();
                            break;
                        case eBattleDemoParamType.DemoCamera:
                            if (SetExecutor(p)) break;
                            OnChangeDemoCamera_imp(p.m_Name);
                            break;
                        case eBattleDemoParamType.GlobalCamera:
                            // The global camera cases do not depend on the executor.
                            OnChangeGlobalCamera_imp();
                            break;
                        case eBattleDemoParamType.GlobalCameraCurrentSetting:
                            OnChangeGlobalCameraCurrentSetting_imp();
                            break;
                        // Uses the shake settings current at this moment, so a CameraShakeParams
                        // entry must come earlier in the list, or in an earlier event, to affect
                        // it.
                        case eBattleDemoParamType.CameraShake:
                            OnApplyCameraShake_imp();
                            break;
                        case eBattleDemoParamType.CameraShakeParams:
                            // Field mapping: m_Vector3 is the per-axis power, m_Vector3_2 the
                            // per-axis speed, m_Float the deceleration and m_Float2 the duration
                            // in seconds.
                            this.SetApplyCameraShakeParam(p.m_Vector3, p.m_Vector3_2, p.m_Float, p.m_Float2);
                            break;
                        case eBattleDemoParamType.ExecutorShake:
                            if (SetExecutor(p)) break;
                            OnApplyExecutorShake_imp();
                            break;

                        // Background color goes to the battle point and is ignored when there is
                        // none.
                        case eBattleDemoParamType.ChangeBackgroundColor:
                            OnChangeBackgroundColor(p.m_color);
                            break;

                        // パーティクル
                        case eBattleDemoParamType.SetParticleLayer:
                            // The layer is stored on the executor actor, and
                            // InstantiateReservedParticle reads it when later particles are
                            // spawned.
                            if (SetExecutor(p)) break;
                            this.OnSetParticleLayer_imp((cReservedParticle.eLayerParticle)p.m_Int);
                            break;
                        // The particle position is set first and stays in effect for later
                        // particle entries.
                        case eBattleDemoParamType.InstantiateElementParticle:
                            OnSetParticlePosition_imp(p.m_ParticlePosition);
                            // The label is m_Name followed by a suffix: m_AddtiveString[m_Int]
                            // when the array and that slot are set, otherwise m_String. Example:
                            // name fx_ with slot 2 holding 01 gives fx_01. When the array is set,
                            // m_Int must be a valid index into it.
                            string label = p.m_Name + (this.m_AddtiveString == null || this.m_AddtiveString[p.m_Int] == null ? p.m_String : this.m_AddtiveString[p.m_Int]);
                            OnCreateReservedParticle_imp(label);
                            break;
                        // Attaches to the actor of the chosen particle node when it has one,
                        // otherwise to the node itself.
                        case eBattleDemoParamType.InstantiateParticle:
                            OnSetParticlePosition_imp(p.m_ParticlePosition);
                            OnCreateReservedParticle_imp(p.m_Name);
                            break;
                        // m_String names a child object under the actor to attach to; when it is
                        // not found, the actor's own object is used.
                        case eBattleDemoParamType.InstantiateParticleNode:
                            OnSetParticlePosition_imp(p.m_ParticlePosition);
                            OnCreateReservedParticle_imp(p.m_Name , p.m_String);
                            break;
                        // Spawns on every node of the owner or target list; other positions fall
                        // back to a single spawn.
                        case eBattleDemoParamType.InstantiateParticleAll:
                            OnCreateReservedParticleAll(p.m_ParticlePosition, p.m_Name);
                            break;

                        // Common-setting particles come from CommonSettings instead of the
                        // reserved lists and do not depend on ReservedParticleList.
                        case eBattleDemoParamType.InstantiateCommonSettingParticle:
                            OnSetParticlePosition_imp(p.m_ParticlePosition);
                            OnCreateExecutorCommonSettingParticle_imp(p.m_Name);
                            break;
                        // The All variant uses a fixed Follow layer instead of the executor
                        // actor's layer.
                        case eBattleDemoParamType.InstantiateCommonSettingParticleAll:
                            OnCreateExecutorCommonSettingParticleAll(p.m_ParticlePosition, p.m_Name);
                            break;

                        // Point particles attach to the particle node's own GameObject even when
                        // that node has an actor.
                        case eBattleDemoParamType.InstantiateParticlePoint:
                            OnSetParticlePosition_imp(p.m_ParticlePosition);
                            OnCreateReservedParticlePoint_imp(p.m_Name);
                            break;

                        // Same as Point but only when the executor has an actor; the particle
                        // still goes on the particle node, not on the executor.
                        case eBattleDemoParamType.InstantiateParticlePointActor:
                            if (SetExecutor(p)) break;
                            OnSetParticlePosition_imp(p.m_ParticlePosition);
                            OnCreateReservedParticlePointActor_imp(p.m_Name);
                            break;

                        // The sound node is picked first and stays in effect for later sound
                        // events, including those from callAnimationEvent.
                        case eBattleDemoParamType.PlaySE:
                            OnSetSound_imp(p.m_Sound);
                            OnPlaySE_imp(p.m_Name);
                            break;

                        case eBattleDemoParamType.PlayVoice:
                            OnSetSound_imp(p.m_Sound);
                            OnPlayVoice_imp(p.m_Name);
                            break;

                        case eBattleDemoParamType.FadeIn:
                            OnFadeIn_imp(p.m_Float);
                            break;

                        // The color is re-picked by index on every FadeOut entry, so earlier White
                        // or Black entries do not carry over to it.
                        case eBattleDemoParamType.FadeOut:
                            OnSetFadeOutColor_imp(p.m_Int);
                            OnFadeOut_imp(p.m_Float);
                            break;

                        // These store white or black in m_FadeColor, so a later OnFadeOut event
                        // from callAnimationEvent, which does not pick a color, fades to that
                        // color.
                        case eBattleDemoParamType.FadeOutWhite:
                            OnFadeOutWhite_imp(p.m_Float);
                            break;
                        case eBattleDemoParamType.FadeOutBlack:
                            OnFadeOutBlack_imp(p.m_Float);
                            break;

                        // m_DisplayMode picks which actors are shown; the rest are hidden, as laid
                        // out in BattleDemoDispModeExec.
                        case eBattleDemoParamType.ActorDisplay:
                            OnActorDisplay_imp(p.m_DisplayMode);
                            break;

                        ////////////////////////
                        // フィールド照明色
                        ////////////////////////
                        case eBattleDemoParamType.ChangeFieldColor:
                            // The plain field color cases switch over a fixed 0.01 with a linear
                            // curve.
                            OnChangeFieldTintColor_imp(p.m_color);
                            break;
                        case eBattleDemoParamType.ResetFieldColor:
                            OnResetFieldTintColor_imp();
                            break;
                        // The Ex cases use the entry's time and curve for the transition.
                        case eBattleDemoParamType.ChangeFieldColorEx:
                            OnChangeFieldTintColorEx(p.m_color, p.m_Float,p.m_AnimationCurve);
                            break;
                        case eBattleDemoParamType.ResetFieldColorEx:
                            this.OnResetFieldTintColorEx(p.m_Float, p.m_AnimationCurve);
                            break;


                        // m_Name is the animator state name; states outside layers 0 and 1 are
                        // treated as missing.
                        case eBattleDemoParamType.MechanimPlay:
                            if (SetExecutor(p)) break;
                            OnPlayExecutorMechanim_imp(p.m_Name);
                            break;

                        case eBattleDemoParamType.MechanimPlayIdle:
                            if (SetExecutor(p)) break;
                            OnPlayExecutorMechanimIdle_imp();
                            break;

                        // 子供のデモ再生を加える
                        case eBattleDemoParamType.AddToChildDemo:
                            // Hands the child demo, its label, owner and target indices and next
                            // label to the base class as given.
                            this.AddToChildDemo(p.m_childDemo, p.m_Name, p.m_childDemoOwnerIndex, p.m_childDemoTargetIndex, p.m_childDemoNextLabel);
                            break;

                        case eBattleDemoParamType.AddToChildDemoAllOut:
                            AddToChildDemoAllOut(p.m_childDemoAllOut);
                            break;

                        case eBattleDemoParamType.PlayNextChildDemo:
                            OnPlayNextChildDemo_imp();
                            break;
                        case eBattleDemoParamType.ChangeNextChildDemo:
                            OnChangeNextChildDemo_imp();
                            break;


                        ////////////////////////
                        // グローバル照明色
                        ////////////////////////
                        case eBattleDemoParamType.ChangeGlobalAmbient:
                            // Global ambient cases change the scene-wide ambient, separate from
                            // the field tint above.
                            this.OnChangeGlobalAmbient(p.m_color, p.m_Float, p.m_AnimationCurve);
                            break;
                        case eBattleDemoParamType.ResetGlobalAmbient:
                            this.OnResetGlobalAmbient(p.m_Float, p.m_AnimationCurve);
                            break;

                        ////////////////////////
                        //* モデルを移動する
                        ////////////////////////
                        case eBattleDemoParamType.MoveExecutorPosition:
                            // Adds m_Vector3 to the executor's local position; the Abs case below
                            // replaces it.
                            if (SetExecutor(p)) break;
                            OnMoveExecutorPosition_imp(p.m_Vector3);
                            break;

                        // Sets the executor's local position to m_Vector3 outright.
                        case eBattleDemoParamType.MoveExecutorPositionAbs:
                            if (SetExecutor(p)) break;
                            OnMoveExecutorPositionAbs_imp(p.m_Vector3);
                            break;


                        ////////////////////////
                        //* モデルを回転する
                        ////////////////////////
                        case eBattleDemoParamType.MoveExecutorRotationEuler:
                            // Rotation cases treat m_Vector3 as Euler angles in degrees, added
                            // here and assigned in the Abs case.
                            if (SetExecutor(p)) break;
                            OnMoveExecutorRotationEuler_imp(p.m_Vector3);
                            break;

                        case eBattleDemoParamType.MoveExecutorRotationEulerAbs:
                            if (SetExecutor(p)) break;
                            OnMoveExecutorRotationEulerAbs_imp(p.m_Vector3);
                            break;


                        ////////////////////////
                        // モデルの移動モードへ
                        ////////////////////////
                        case eBattleDemoParamType.SetExecutorMovePosition:
                            // Hands the position to the actor through the OnDemoSetMovePosition
                            // message instead of moving the transform.
                            if (SetExecutor(p)) break;
                            OnSetExecutorMovePosition_imp(p.m_Vector3);
                            break;

                        ////////////////////////
                        // グローバルカメラを中央に移動
                        ////////////////////////
                        case eBattleDemoParamType.MoveGlobalCameraLastEntire:
                            // The global camera move cases act on the battle point and ignore the
                            // executor.
                            OnMoveGlobalCameraLastEntire_imp();
                            break;

                        case eBattleDemoParamType.MoveGlobalCameraNormalAttack:
                            OnMoveGlobalCameraNormalAttack_imp();
                            break;

                        // V2 unpacks m_Vector3: x is the speed, y and z are the two second values,
                        // and m_AnimationCurve is the acceleration curve, passed in that order.
                        case eBattleDemoParamType.MoveGlobalCameraNormalAttackV2:
                            OnMoveGlobalCameraNormalAttack_imp(
                                    p.m_Vector3.x
                                , p.m_AnimationCurve
                                , p.m_Vector3.y
                                , p.m_Vector3.z
                                );
                            break;

                        case eBattleDemoParamType.MoveGlobalCameraNormalMagic:
                            OnMoveGlobalCameraNormalMagic_imp();
                            break;

                        case eBattleDemoParamType.MoveGlobalCameraNormalMagicV2:
                            OnMoveGlobalCameraNormalMagic_imp(
                                    p.m_Vector3.x
                                , p.m_AnimationCurve
                                , p.m_Vector3.y
                                , p.m_Vector3.z
                                );
                            break;

                        case eBattleDemoParamType.MoveGlobalCameraNormalMagicTeam:
                            OnMoveGlobalCameraNormalMagicTeam_imp();
                            break;


                        // m_Int is the entire-camera index handed to the battle point.
                        case eBattleDemoParamType.MoveGlobalCameraToEntire:
                            OnMoveGlobalCameraToEntire_imp(p.m_Int);
                            break;



                        ////////////////////////
                        // モーションブラー
                        ////////////////////////
                        case eBattleDemoParamType.MotionBlur:
                            // m_Float is the duration and m_AnimationCurve the shape of the blur.
                            OnMotionBlur(p.m_Float,p.m_AnimationCurve);
                            break;


                        ////////////////////////
                        // TimeScaleの変更
                        ////////////////////////
                        case eBattleDemoParamType.TimeScale:
                            // m_Float is the requested time scale before the FF factor.
                            OnSetTimeScale_imp(p.m_Float);
                            break;

                        ////////////////////////
                        // キャラクターの色を変更
                        ////////////////////////
                        case eBattleDemoParamType.ChangeCharacterColor:
                            // Color changes reach the actors the display mode selects; actors
                            // outside the selection keep their color.
                            OnChangeCharacterColor(p.m_DisplayMode, p.m_color,p.m_Float,p.m_AnimationCurve);
                            break;

                        case eBattleDemoParamType.ResetCharacterColor:
                            // Resetting is a change back to white with the entry's time and curve.
                            OnChangeCharacterColor(p.m_DisplayMode, Color.white, p.m_Float, p.m_AnimationCurve);
                            break;

                        ////////////////////////
                        // 追撃要請演出
                        ////////////////////////
                        case eBattleDemoParamType.ShowPursuanceUI:
                            OnShowPursuanceUI_imp();
                            break;

                        case eBattleDemoParamType.ChangeExecutorTexture:
                            // m_Name is the renderer name, m_Int the material index and m_String
                            // the texture label.
                            if (SetExecutor(p)) break;
                            OnChangeExecutorTexture(p.m_Name, p.m_Int, p.m_String);
                            break;

                        case eBattleDemoParamType.CreateWindResource:
                            // m_Int is cast to a wind preset and m_Float is the lifespan of the
                            // new wind source.
                            if (SetExecutor(p)) break;
                            CreateWindSource((cAutoBoneWindSource.ePreset)p.m_Int, p.m_Float);
                            break;


                        case eBattleDemoParamType.CreateWindResourcePrimitive:
                            if (SetExecutor(p)) break;
                            // Field mapping: m_Int type, m_Vector3 x, y and z as power, amp and
                            // freq, m_Float2 decay, m_Int2 direction, m_Float lifespan.
                            CreateWindSource((cAutoBoneWindSource.eType)p.m_Int, p.m_Vector3.x, p.m_Vector3.y, p.m_Vector3.z, p.m_Float2, (cAutoBoneWindSource.eDirection)p.m_Int2, p.m_Float);
                            break;

                        ////////////////////////
                        // デモのみで発生させるバトルポイントモーション
                        // プレビュー専用
                        ////////////////////////
                        case eBattleDemoParamType.PlayBattlePointMotion:
                            // Parents the executor actor under its animator node and, when m_Bool
                            // is set, sets the actor's local rotation to 90 degrees about X before
                            // the state named by m_String plays.
                            if (SetExecutor(p)) break;
                            CSTransform.SetParent(ExecutorNode.Actor.gameObject, ExecutorNode.AnimatorNode.gameObject, true);
                            if (p.m_Bool)
                            {
                                // The rotation is assigned after re-parenting, so it is relative
                                // to the animator node.
                                ExecutorNode.Actor.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
                            }
                            // The state is played on the node's animator node, not on the actor's
                            // own animator.
                            ExecutorNode.AnimatorNode.Play(p.m_String);
                            break;

                        // The 0 argument is not read by either bound handler.
                        case eBattleDemoParamType.ChangeBoundSizes:
                            OnChangeBounds_imp(0);
                            break;

                        case eBattleDemoParamType.ResetBoundSizes:
                            OnResetBounds_imp(0);
                            break;

                        // m_Float and m_Float2 are the owner-side and target-side distances;
                        // setBattlePointOneOnOnePosition may swap them.
                        case eBattleDemoParamType.SetBattlePointOneOnOnePosition:
                            setBattlePointOneOnOnePosition(p.m_Float, p.m_Float2);
                            break;

                        // Both the executor and the moving target must be set up; a true from
                        // either helper skips the move.
                        case eBattleDemoParamType.MoveExecutorPositionMovingTarget:
                            if (SetExecutor(p)) break;
                            if (SetMovingTargetNode(p)) break;
                            OnMoveExecutorPositionMovingTarget_imp(p.m_Vector3);
                            break;

                        case eBattleDemoParamType.SetExecutorMovePositionMovingTarget:
                            if (SetExecutor(p)) break;
                            if (SetMovingTargetNode(p)) break;
                            OnSetExecutorMovePositionMovingTarget_imp(p.m_Vector3);
                            break;
                        // m_Int selects the transform mode, m_Float is the speed, m_AnimationCurve
                        // the acceleration and m_Float2 the time.
                        case eBattleDemoParamType.CameraTransform:
                            OnSetCameraTransform_imp((eCameraTransform)p.m_Int, p.m_Float, p.m_AnimationCurve, p.m_Float2);
                            break;
                        case eBattleDemoParamType.MoveGlobalCameraToEntireSamuraiNode:
                            OnMoveGlobalCameraToEntireSamuraiNode_imp(p.m_Int,p.m_Float);
                            break;

                        // m_Float is the alpha and m_Float2 is divided by 100 for the second
                        // argument: 50 becomes 0.5.
                        case eBattleDemoParamType.ChangeAlpha:
                            if (SetExecutor(p)) break;
                            OnChangeCharacterAlpha(p.m_Float, (p.m_Float2 / 100f));
                            break;

                        // m_Int is the extra actor index, m_String the attach node name, m_Bool
                        // the joint flag and m_Float the scale.
                        case eBattleDemoParamType.InstantiateExtraActor:
                            if (SetExecutor(p)) break;
                            OnInstantiateExtraActor_imp(p.m_Int, p.m_String, p.m_Bool, p.m_Float);
                            break;

                        case eBattleDemoParamType.DestroyExtraActor:
                            OnDestroyExtraActor_imp(p.m_Int);
                            break;

                        // Only the plain feedback, which holds back when interrupt damage is
                        // present, is reachable from an entry.
                        case eBattleDemoParamType.CallActionFeedback:
                            OnCallActionFeedback_imp();
                            break;

                        case eBattleDemoParamType.SuperinposeFBXCameraOnExecutor:
                            if (SetExecutor(p)) break;
                            OnSuperinposeFBXCameraOnExecutor_imp();
                            break;

                        // Opens a skip range by setting Skipable; Skip itself is set outside this
                        // class.
                        case eBattleDemoParamType.SkipBegin:
                            OnSkipBegin_imp();
                            break;

                        // Passing null closes the skip state without replaying any entries.
                        case eBattleDemoParamType.SkipEnd:
                            OnSkipEnd_imp(null);
                            break;

                    }
                }
            }
            else
            {
                // Reached for a null object or any object that is not a cSoBattleDemoEventParam.
                Debug.LogWarning("Demo Event Paramater is not found!");
            }
        }

        /// <summary>
        /// Every executor-based handler after this acts on the node GetExecutor returns.
        /// </summary>
        private void OnSetExecutor_imp(eBattleDemoExecutor executor)
        {
            m_ExecutorNode = GetExecutor(executor);
        }

        private void OnSetExecutorMechanimParamName_imp(string mechanimParamName)
        {
            m_mechanimParamName = mechanimParamName;
        }
        /// <summary>
        /// The parameter is addressed by the hash of m_mechanimParamName, so the name must have
        /// been set beforehand. Update(0f) evaluates the animator once with no time step, so the
        /// new value takes effect now instead of at the next regular animator update.
        /// </summary>
        private void OnApplyExecutorMechanimBool_imp(eBool value)
        {
            if (!MechanimCheck()) return;
            int id = Animator.StringToHash(m_mechanimParamName);
            m_ExecutorNode.Actor.Anim.SetBool(id, (value == eBool.True));
            // The same zero-step update follows each animator write in these handlers, but not the
            // speed change further down.
            m_ExecutorNode.Actor.Anim.Update(0f);
        }
        private void OnApplyExecutorMechanimInt_imp(int value)
        {
            if (!MechanimCheck()) return;
            int id = Animator.StringToHash(m_mechanimParamName);
            m_ExecutorNode.Actor.Anim.SetInteger(id, value);
            m_ExecutorNode.Actor.Anim.Update(0f);
        }
        private void OnApplyExecutorMechanimFloat_imp(float value)
        {
            if (!MechanimCheck()) return;
            int id = Animator.StringToHash(m_mechanimParamName);
            m_ExecutorNode.Actor.Anim.SetFloat(id, value);
            m_ExecutorNode.Actor.Anim.Update(0f);
        }

        /// <summary>
        /// Plays a state by name only when it exists in animator layer 0 or 1; otherwise it logs at
        /// info level and leaves the animator alone. After Play, a zero-step update applies the new
        /// state at once.
        /// </summary>
        private void OnPlayExecutorMechanim_imp(string state_name)
        {
            if (!MechanimCheck()) return;
            Debug.Log(eTTY.Battle, "OnPlayExecutorMechanim : " + state_name);
            Animator animator = m_ExecutorNode.Actor.Anim;

            int id = Animator.StringToHash(state_name);                
            // Both layers are tested by hash; a name found in neither, such as a typo or a state
            // on layer 2, ends here.
            if (!animator.HasState(0, id) && !animator.HasState(1, id))
            {
                Debug.LogInfo(eTTY.Battle, "State could not be found : " + state_name);
                return;
            }

            // Play is given the name rather than the hash and does not say which layer.
            m_ExecutorNode.Actor.Anim.Play(state_name);
            m_ExecutorNode.Actor.Anim.Update(0f);
            return;
        }

        /// <summary>
        /// Picks Idle, or Down when a common-battle actor has a down or stun effect set, and plays
        /// it through the same existence check. Actors of other types always get Idle.
        /// </summary>
        private void OnPlayExecutorMechanimIdle_imp()
        {
            if (!MechanimCheck()) return;

            string stateName = "Idle";
            aMbActorControllerCommonBattle actor = m_ExecutorNode.Actor as aMbActorControllerCommonBattle;
            if (actor != null)
            {
                // Either effect alone is enough to choose Down.
                if (actor.isSetDownEffect() || actor.isSetStunEffect())
                {
                    stateName = "Down";
                }
            }

            OnPlayExecutorMechanim_imp(stateName);
        }




        /// <summary>
        /// Sets the executor animator's playback speed directly; it persists until changed again.
        /// </summary>
        private void OnApplyExecutorMechanimSpeed_imp(float value)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.Anim.speed = value;
        }

        /// <summary>
        /// Every message-send handler reads this name, so an event that sends must come after one
        /// that sets it; it persists across events until replaced.
        /// </summary>
        private void OnSetExecutorMessageName_imp(string messageFunctionName)
        {
            // unti_op_072までは、AnyMessageで判定されていたが、以降は中のパラメータで判定される。
            // なので、ここで、パラメータの登録を行う
            m_messageFunctionName = messageFunctionName;
        }

        /// <summary>
        /// Unity's SendMessage with no options reaches every MonoBehaviour on the actor's
        /// GameObject that has a method of that name and logs an error when none does.
        /// </summary>
        private void OnSendExecutorMessage_imp()
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.SendMessage(m_messageFunctionName);
        }


        /// <summary>
        /// Sends to a whole team, but only when the executor is the owner team node or the target
        /// team node. Example: with the executor equal to TargetTeamNode, every node in
        /// m_targetNodeList that passes MechanimCheck gets func. Any other executor sends nothing.
        /// </summary>
        private void sendMessageAllProcess(dFuncSendMessageAllProcess func)
        {
            List<cMbBattlePointNode> list = null;

            // If the owner and target team nodes are the same node, the owner list is used.
            if (OwnerTeamNode == m_ExecutorNode)
            {
                list = m_ownerNodeList;
            }
            else if (TargetTeamNode == m_ExecutorNode)
            {
                list = m_targetNodeList;
            }
            else
            {
                // An executor that is a single unit rather than a team node makes the All variants
                // do nothing.
                return;
            }

            foreach (cMbBattlePointNode node in list)
            {
                if (!MechanimCheck(node)) continue;
                func(node);
            }
        }
        /// <summary>
        /// The delegate reads m_messageFunctionName while the list is walked, which happens within
        /// this call.
        /// </summary>
        private void OnSendExecutorMessageAll_imp()
        {
            sendMessageAllProcess(delegate(cMbBattlePointNode node) {
                node.Actor.SendMessage(m_messageFunctionName);
            });
        }
        /// <summary>
        /// Int, float, string and curve sends go to the executor alone, with the value as the
        /// SendMessage argument.
        /// </summary>
        private void OnSendExecutorMessageInt_imp(int param)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.SendMessage(m_messageFunctionName, param);
        }
        /// <summary>
        /// Each node that passes MechanimCheck gets the same name and value.
        /// </summary>
        private void OnSendExecutorMessageAllInt_imp(int param)
        {
            sendMessageAllProcess(delegate(cMbBattlePointNode node)
            {
                node.Actor.SendMessage(m_messageFunctionName, param);
            });
        }

        private void OnSendExecutorMessageFloat_imp(float param)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.SendMessage(m_messageFunctionName, param);
        }
        private void OnSendExecutorMessageAllFloat_imp(float param)
        {
            sendMessageAllProcess(delegate(cMbBattlePointNode node)
            {
                node.Actor.SendMessage(m_messageFunctionName, param);
            });
        }

        private void OnSendExecutorMessageString_imp(string param)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.SendMessage(m_messageFunctionName, param);
        }

        private void OnSendExecutorMessageAllString_imp(string param)
        {
            sendMessageAllProcess(delegate(cMbBattlePointNode node)
            {
                node.Actor.SendMessage(m_messageFunctionName, param);
            });
        }

        /// <summary>
        /// The receiving method must take an AnimationCurve argument.
        /// </summary>
        private void OnSendExecutorMessageAnimationCurve_imp(AnimationCurve param)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.SendMessage(m_messageFunctionName, param);
        }

 

        /// <summary>
        /// Resets the owner and target nodes, not the executor, then resets the Kusari position of
        /// each node's actor when it is a common-battle actor.
        /// </summary>
        private void OnResetExecutorTransform_imp()
        {
            if(OwnerNode != null)
            {
                OwnerNode.ResetTransform();
                resetKusariPosition(OwnerNode.Actor as aMbActorControllerCommonBattle);
            }

            if (TargetNode != null)
            {
                TargetNode.ResetTransform();
                resetKusariPosition(TargetNode.Actor as aMbActorControllerCommonBattle);
            }
        }


        /// <summary>
        /// Null owner or target nodes are passed over one by one.
        /// </summary>
        private void OnResetExecutorRotationDelay_imp()
        {
            if (OwnerNode != null)
            {
                OwnerNode.ResetRotationDelay();
            }

            if (TargetNode != null)
            {
                TargetNode.ResetRotationDelay();
            }
        }


        /// <summary>
        /// Walks every object under the battle point and resets each cMbBattlePointNode found, plus
        /// the Kusari position of its actor.
        /// </summary>
        private void OnResetExecutorTransformAll_imp()
        {
            // トランスフォームを持つキャラのみ処理したい
            // 戦闘画面のもとのトランスフォーム位置へ戻す
            cUtility.GameObjectRecursiveProcessFromParent(
                BattlePoint.gameObject ,delegate(GameObject obj) {
                    cMbBattlePointNode node = obj.GetComponent<cMbBattlePointNode>();
                    if (node != null)
                    {
                        node.ResetTransform();
                        resetKusariPosition(node.Actor as aMbActorControllerCommonBattle);
                    }
                });
        }


        /// <summary>
        /// Calls OnDemoMoveOff on common-battle actors before each direct transform write below;
        /// other actor types are left alone. m_ExecutorNode must be set, which the callers ensure
        /// by running MechanimCheck first.
        /// </summary>
        private void StopMoveMode()
        {
            aMbActorControllerCommonBattle actor = m_ExecutorNode.Actor as aMbActorControllerCommonBattle;
            if(actor != null)
            {
                actor.OnDemoMoveOff();
            }
        }

        /// <summary>
        /// Replaces only the world Y: a node at (3, 0, 5) with height 2 ends at (3, 2, 5).
        /// </summary>
        private void OnSetExecutorPositionHegiht_imp(float height)
        {
            if (!MechanimCheck()) return;
            StopMoveMode();
            Vector3 pos = m_ExecutorNode.transform.position;
            pos.y = height;
            m_ExecutorNode.transform.position = pos;
            // 鎖の座標リセット
            resetKusariPosition(m_ExecutorNode.Actor as aMbActorControllerCommonBattle);
        }

        /// <summary>
        /// Relative move in local space: local (1, 0, 0) plus (0, 0, 2) gives (1, 0, 2).
        /// </summary>
        private void OnMoveExecutorPosition_imp(Vector3 position)
        {
            if (!MechanimCheck()) return;
            StopMoveMode();
            m_ExecutorNode.transform.localPosition += position;
            // 鎖の座標リセット
            resetKusariPosition(m_ExecutorNode.Actor as aMbActorControllerCommonBattle);
        }
        /// <summary>
        /// Rotation changes leave the position as it is and do not reset the Kusari position.
        /// </summary>
        private void OnMoveExecutorRotationEuler_imp(Vector3 rotation)
        {
            if (!MechanimCheck()) return;
            StopMoveMode();
            m_ExecutorNode.transform.localEulerAngles += rotation;

        }

        /// <summary>
        /// Absolute local position: the previous local position is discarded.
        /// </summary>
        private void OnMoveExecutorPositionAbs_imp(Vector3 position)
        {
            if (!MechanimCheck()) return;
            StopMoveMode();
            m_ExecutorNode.transform.localPosition = position;
            // 鎖の座標リセット
            resetKusariPosition(m_ExecutorNode.Actor as aMbActorControllerCommonBattle);
        }

        /// <summary>
        /// Resets the Kusari position only for a common-battle actor whose Kusari exists.
        /// </summary>
        private void resetKusariPosition(aMbActorControllerCommonBattle actor)
        {
            // The explicit bool conversion is tested in addition to the null check.
            if (actor != null && actor.Kusari != null && (bool)actor.Kusari)
            {
                actor.Kusari.resetPosition();
            }

        }

        /// <summary>
        /// Assigns local Euler angles in degrees, replacing the current rotation.
        /// </summary>
        private void OnMoveExecutorRotationEulerAbs_imp(Vector3 rotation)
        {
            if (!MechanimCheck()) return;
            StopMoveMode();
            m_ExecutorNode.transform.localEulerAngles = rotation;
        }

        /// <summary>
        /// Unlike the direct moves, this leaves demo move mode on and asks the actor to move
        /// through OnDemoSetMovePosition.
        /// </summary>
        private void OnSetExecutorMovePosition_imp(Vector3 position)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.SendMessage("OnDemoSetMovePosition", position);
        }

        /// <summary>
        /// Places the executor relative to the moving target chosen by SetMovingTargetNode; with
        /// none set it logs a warning and does nothing.
        /// </summary>
        private void OnMoveExecutorPositionMovingTarget_imp(Vector3 position)
        {
            if (!MechanimCheck()) return;

            if(m_MovingTargetNode == null)
            {
                Debug.LogWarning("MovingTargetNode is Null!");
                return;
            }

            StopMoveMode();
            // The moving target's local position plus the offset is written as the executor's
            // world position: local (1, 0, 2) with offset (0, 0, -1) gives (1, 0, 1).
            Vector3 addPos = m_MovingTargetNode.transform.localPosition + position;

            m_ExecutorNode.transform.position= addPos;

            // 鎖の座標リセット
            resetKusariPosition(m_ExecutorNode.Actor as aMbActorControllerCommonBattle);
        }


        /// <summary>
        /// Same target-relative position, but delivered through OnDemoSetMovePosition after move
        /// mode has been stopped.
        /// </summary>
        private void OnSetExecutorMovePositionMovingTarget_imp(Vector3 position)
        {
            if (!MechanimCheck()) return;

            if(m_MovingTargetNode == null)
            {
                Debug.LogWarning("MovingTargetNode is Null!");
                return;
            }

            StopMoveMode();
            Vector3 addPos = m_MovingTargetNode.transform.localPosition + position;

            m_ExecutorNode.Actor.SendMessage("OnDemoSetMovePosition", addPos);
        }

        /// <summary>
        /// Schedules the stored message name on the actor component with Invoke after a random
        /// delay between 0 and random_max seconds of scaled time; Invoke only finds methods on that
        /// component.
        /// </summary>
        private void OnSendExecutorMessageInvokeRandom_imp(float random_max)
        {
            if (!MechanimCheck()) return;
            m_ExecutorNode.Actor.Invoke(m_messageFunctionName, UnityEngine.Random.Range(0, random_max));
        }

        /// <summary>
        /// Forwards the arguments unchanged to the base-class helper.
        /// </summary>
        private void OnInstantiateExtraActor_imp(int index, string attach_node, bool joint, float scale)
        {
            instantiateExtraActor(index, attach_node, joint, scale);
        }


        /// <summary>
        /// Forwards the index unchanged to the base-class helper.
        /// </summary>
        private void OnDestroyExtraActor_imp(int index)
        {
            destroyExtraActor(index);
        }


        /// <summary>
        /// カメラへの切り替え
        /// </summary>
        private void OnChangeEntireCamera_imp(int index)
        {
            // The type and index are stored before the active-demo test, so an inactive demo keeps
            // the choice without switching cameras now.
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            // Marks entire mode; m_saveEntireCameraIndex is the index that mode uses.
            m_Type = eBattleDemoCamType.Entire;
            m_saveEntireCameraIndex = index;

            if (!IsActiveDemo()) return;

            SetActiveCamera();
        }

        /// <summary>
        /// Same as above but takes the index from BattlePoint.LastEntireCameraIndex.
        /// </summary>
        private void OnChangeEntireLastCamera_imp()
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            m_Type = eBattleDemoCamType.Entire;
            m_saveEntireCameraIndex = BattlePoint.LastEntireCameraIndex;

            if (!IsActiveDemo()) return;

            SetActiveCamera();
        }

        /// <summary>
        /// With a battle camera the move goes through moveGlobalCameraToEnemyEntireBase with the
        /// last entire index; without one, the battle point moves its global camera with 0.25 as
        /// the argument.
        /// </summary>
        private void OnMoveGlobalCameraLastEntire_imp()
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }
            // The battle camera path takes precedence whenever one exists.
            if (BattleCamera != null)
            {
                BattleCamera.moveGlobalCameraToEnemyEntireBase(BattlePoint.LastEntireCameraIndex, false, BattlePoint);
            }
            else
            {
                BattlePoint.moveGlobalCameraToLastEntire(0.25f);
            }
        }

        /// <summary>
        /// Aims at the current target node's position, so an earlier target change decides where
        /// the camera goes.
        /// </summary>
        private void OnMoveGlobalCameraNormalAttack_imp()
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }
            BattlePoint.moveGlobalCameraTransformToPositionForNormalAttack(m_targetNode.transform.position);
        }

        /// <summary>
        /// This overload passes the speed, curve and two time values through to the battle point's
        /// demo-event move.
        /// </summary>
        private void OnMoveGlobalCameraNormalAttack_imp(float tuSpeed, AnimationCurve tuAccel, float tuSecMax, float tbSecMax)
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            BattlePoint.moveGlobalCameraTransformForDemoEventNormalAttack(m_targetNode.transform.position, tuSpeed, tuAccel, tuSecMax, tbSecMax);
        }

        /// <summary>
        /// The magic moves use the same target position as the attack moves, with the battle
        /// point's magic variants.
        /// </summary>
        private void OnMoveGlobalCameraNormalMagic_imp()
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }
            BattlePoint.moveGlobalCameraTransformToPositionForNormalMagic(m_targetNode.transform.position);
        }

        private void OnMoveGlobalCameraNormalMagic_imp(float tuSpeed, AnimationCurve tuAccel, float tuSecMax, float tbSecMax)
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }
            BattlePoint.moveGlobalCameraTransformForDemoEventNormalMagic(m_targetNode.transform.position, tuSpeed, tuAccel, tuSecMax, tbSecMax);
        }

        /// <summary>
        /// Aims at the target team node instead of the single target node.
        /// </summary>
        private void OnMoveGlobalCameraNormalMagicTeam_imp()
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }
            BattlePoint.moveGlobalCameraTransformToPositionForNormalMagic(m_targetTeamNode.transform.position);
        }

        /// <summary>
        /// 0.5, 0.0 and false are passed unchanged along with the index.
        /// </summary>
        private void OnMoveGlobalCameraToEntire_imp(int index)
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            BattlePoint.moveGlobalCameraToEntire(index, 0.5f, 0.0f, false);
        }

        /// <summary>
        /// 固定カメラ変更
        /// </summary>
        /// <param name="label">固定カメララベル</param>
        private void OnChangeFixationCamera_imp(string label)
        {
            // Needs a valid executor node; the label is stored even when the demo is not active
            // and is applied by SetActiveCamera.
            if (!NodeCheck(m_ExecutorNode)) return;

            m_Type = eBattleDemoCamType.Fixation;
            m_saveCameraLabel = label;

            if (!IsActiveDemo()) return;

            SetActiveCamera();
        }

        /// <summary>
        /// 追従カメラ変更
        /// </summary>
        /// <param name="label">追従カメララベル</param>
        private void OnChangeFollowupCamera_imp(string label)
        {
            // Same flow as the fixation camera, with Followup as the stored type.
            if (!NodeCheck(m_ExecutorNode)) return;

            m_Type = eBattleDemoCamType.Followup;
            m_saveCameraLabel = label;

            if (!IsActiveDemo()) return;

            SetActiveCamera();
        }

        /// <summary>
        /// グローバルカメラへ
        /// </summary>
        private void OnChangeGlobalCamera_imp()
        {
            // Only needs a battle point; no executor is involved.
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            m_Type = eBattleDemoCamType.Global;

            if (!IsActiveDemo()) return;

            SetActiveCamera();
        }

        /// <summary>
        /// グローバルカメラ変更
        /// 現在の設定を再度読み込んでセットしなおします
        /// </summary>
        private void OnChangeGlobalCameraCurrentSetting_imp()
        {
            // Sets the type in any case, but copies the current settings to the global camera only
            // when the demo is active, and before SetActiveCamera.
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            m_Type = eBattleDemoCamType.Global;

            if (!IsActiveDemo()) return;

            // The copy must come before SetActiveCamera so the camera picks up the refreshed
            // settings.
            m_battlePoint.copyCurrentToGlobal();
            SetActiveCamera();
        }

        /// <summary>
        /// Starts a camera animation under the stored camera label: the fixation variant when the
        /// type is Fixation, the followup variant for any other type.
        /// </summary>
        private void OnPlayBattlePointCameraAnimation_imp(string label)
        {
            if (!IsActiveDemo()) return;

            // After OnChangeDemoCamera the type is Demo, so the followup start is used with the
            // demo label.
            if (m_Type == eBattleDemoCamType.Fixation)
            {
                BattlePoint.StartFixationCameraAnimation(m_saveCameraLabel, label);
            }
            else
            {
                BattlePoint.StartFollowupCameraAnimation(m_saveCameraLabel, label);
            }
        }

        /// <summary>
        /// Resets the executor node's animation only when the demo is active and the node passes
        /// NodeCheck.
        /// </summary>
        private void OnResetBattlePointCameraAnimation_imp()
        {
            if (!IsActiveDemo()) return;

            if (!NodeCheck(m_ExecutorNode)) return;

            m_ExecutorNode.ResetAnimation();
        }

        /// <summary>
        /// デモ専用カメラへ変更する
        /// </summary>
        private void OnChangeDemoCamera_imp(string label)
        {
            // Same flow as the fixation camera, storing the Demo type and label.
            if (!NodeCheck(m_ExecutorNode)) return;

            m_Type = eBattleDemoCamType.Demo;
            m_saveCameraLabel = label;

            if (!IsActiveDemo()) return;

            SetActiveCamera();
        }

        /// <summary>
        /// Adjusts the battle point's active camera; only Zoom is handled, and other modes log a
        /// warning.
        /// </summary>
        private void OnSetCameraTransform_imp(eCameraTransform mode, float speed, AnimationCurve accel, float time)
        {
            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            if (!IsActiveDemo()) return;

            cCamera cam = m_battlePoint.ActiveCamera;

            switch (mode)
            {
                // Zoom receives the speed, curve and time, with null as the last argument.
                case eCameraTransform.Zoom:
                    cam.cameraTransform.SetupZoom(speed, accel, time, null);
                    break;
                default:
                    Debug.LogWarning("not impremented! mode=" + mode);
                    break;
            }
        }

        /// <summary>
        /// Switches to the global camera and then asks the battle point to frame the executor by
        /// its GameObject name; a name the battle point does not accept logs a warning.
        /// </summary>
        private void OnMoveGlobalCameraToEntireSamuraiNode_imp(int type, float sec)
        {
            if (!NodeCheck(m_ExecutorNode)) return;

            if (BattlePoint == null)
            {
                Debug.LogWarning("error : Battle Point is not found!");
                return;
            }

            // The switch happens before the move, so the global type is set even when the move
            // fails.
            OnChangeGlobalCamera_imp();
            
            // The int is cast to the entire-camera type enum; sec is passed as given.
            if (!BattlePoint.moveGlobalCameraSamuraiNodeName(m_ExecutorNode.name, (eBattlePointSamuraiEntireCameraType)type, sec))
            {
                Debug.LogWarning("error: node name is not Samurai : " + m_ExecutorNode.name);
            }
            else
            {
                m_Type = eBattleDemoCamType.Global;
            }
        }

        /// <summary>
        /// Shakes the executor actor through its Settings; this is separate from the camera shake.
        /// </summary>
        private void OnApplyExecutorShake_imp()
        {
            if (!NodeCheck(m_ExecutorNode)) return;

            m_ExecutorNode.Actor.Settings.Shake();
        }

        /// <summary>
        /// モーションブラーをかける.
        /// </summary>
        private void OnMotionBlur(float time, AnimationCurve curve )
        {
            // Hands the duration and curve to Environment's motion blur.
            Environment.SetMotionBlurCurve( time , curve);
        }

        /// <summary>
        /// Does nothing without a battle point.
        /// </summary>
        void OnChangeBackgroundColor(Color color)
        {
            if(BattlePoint != null)
                this.BattlePoint.SetColorBackground(color);
        }
        /// <summary>
        /// Every particle event that follows uses the node chosen here until it is changed again.
        /// </summary>
        private void OnSetParticlePosition_imp(eBattleDemoParticlePosition position)
        {
            m_ParticleNode = GetParticlePosition(position);
        }

        /// <summary>
        /// m_ExecutorNode and its Actor must be set; the value is read when particles are spawned
        /// later.
        /// </summary>
        private void OnSetParticleLayer_imp(cReservedParticle.eLayerParticle layer_particle)
        {
            m_ExecutorNode.Actor.LayerParticle = layer_particle;
        }

        /// <summary>
        /// Spawns the first reserved particle whose label matches, on an attach object taken from
        /// the particle node. A node without an actor is used itself. An actor with no node name is
        /// used directly. A node name is searched under the actor and falls back to the actor when
        /// not found. Example: node name "hand" missing under the actor attaches to the actor. No
        /// particle node means nothing is spawned.
        /// </summary>
        private void OnCreateReservedParticle_imp(string label, string node_name = null)
        {
            GameObject node = null;

            // The actor test comes first, so a node name is ignored for nodes without an actor.
            if (m_ParticleNode != null)
            {
                if (m_ParticleNode.Actor == null)
                {
                    node = m_ParticleNode.gameObject;
                }
                else if (node_name == default(string))
                {
                    node = m_ParticleNode.Actor.gameObject;
                }
                else
                {
                    // The name is searched under the actor's hierarchy; a miss silently falls back
                    // to the actor.
                    GameObject node_temp = cUtility.SearchObjectFromNameFromPath(node_name, m_ParticleNode.Actor.gameObject, true);
                    if (node_temp != null)
                    {
                        node = node_temp;
                    }
                    else
                    {
                        node = m_ParticleNode.Actor.gameObject;
                    }
                }
            }


            // Reached only when no particle node is set.
            if (node == null) return;

            // Only the first entry with a matching label spawns; later duplicates are ignored.
            foreach (cReservedParticle p in ReservedParticleList)
            {
                if (p.Label == label)
                {
                    cMbParticleController ctrl = InstantiateReservedParticle(p, node);
                    if (ctrl != null) ParticleControllerList.Add(ctrl);
                    break;
                }
            }
        }

        /// <summary>
        /// Always attaches to the particle node's own object, even when it has an actor; without a
        /// particle node nothing happens.
        /// </summary>
        private void OnCreateReservedParticlePoint_imp(string label)
        {
            if (m_ParticleNode == null) return;

            GameObject node = m_ParticleNode.gameObject;

            foreach (cReservedParticle p in this.ReservedParticleList)
            {
                if (p.Label == label)
                {
                    cMbParticleController ctrl = InstantiateReservedParticle(p, node);
                    if (ctrl != null) ParticleControllerList.Add(ctrl);
                    break;
                }
            }
        }
        /// <summary>
        /// Requires an executor with an actor, but the particle still goes on the particle node.
        /// </summary>
        private void OnCreateReservedParticlePointActor_imp(string label)
        {
            if (m_ExecutorNode != null && m_ExecutorNode.Actor != null)
            {
                OnCreateReservedParticlePoint_imp(label);
            }
        }

        /// <summary>
        /// Spawns one particle per node of the owner or target list, on each node's actor when
        /// present, otherwise on the node.
        /// </summary>
        private void OnCreateReservedParticleAll(eBattleDemoParticlePosition position, string label)
        {
            cMbBattlePointNode[] nodes;

            switch (position)
            {
                case eBattleDemoParticlePosition.Owner:
                    nodes = m_ownerNodeList.ToArray();
                    break;
                case eBattleDemoParticlePosition.Target:
                    nodes = m_targetNodeList.ToArray();
                    break;
                // Other positions fall back to the single spawn on the current particle node.
                default:
                    OnCreateReservedParticle_imp(label);
                    return;
            }

            foreach (cMbBattlePointNode node in nodes)
            {
                foreach (cReservedParticle p in ReservedParticleList)
                {
                    if (p.Label == label)
                    {
                        // Each spawn still needs an executor actor, since
                        // InstantiateReservedParticle reads the layer from it.
                        cMbParticleController ctrl = InstantiateReservedParticle(p, node.Actor != null ? node.Actor.gameObject : node.gameObject);
                        if (ctrl != null) ParticleControllerList.Add(ctrl);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Spawns a common-setting particle on the particle node's actor or on the node, with the
        /// executor actor's layer; nothing happens without CommonSettings.
        /// </summary>
        private void OnCreateExecutorCommonSettingParticle_imp(string label)
        {
            if (!NodeCheck(m_ParticleNode)) return;

            // エレメントの場合の処理
            if (CommonSettings != null)
            {
                // The result is added to ParticleControllerList as returned.
                ParticleControllerList.Add(CommonSettings.InstantiateReservedParticle(label, m_ParticleNode.Actor != null ? m_ParticleNode.Actor.gameObject : m_ParticleNode.gameObject, m_ExecutorNode.Actor.LayerParticle));
            }
        }


        /// <summary>
        /// Same owner and target split as the reserved All variant, spawning on each node's actor
        /// or on the node.
        /// </summary>
        private void OnCreateExecutorCommonSettingParticleAll(eBattleDemoParticlePosition position, string label)
        {
            cMbBattlePointNode[] nodes;

            switch (position)
            {
                case eBattleDemoParticlePosition.Owner:
                    nodes = m_ownerNodeList.ToArray();
                    break;
                case eBattleDemoParticlePosition.Target:
                    nodes = m_targetNodeList.ToArray();
                    break;
                default:
                    OnCreateExecutorCommonSettingParticle_imp(label);
                    return;
            }

            // エレメントの場合の処理
            if (CommonSettings != null)
            {
                foreach (cMbBattlePointNode node in nodes)
                {
                    // Every spawn uses the Follow layer, whatever the executor's layer is.
                    ParticleControllerList.Add(CommonSettings.InstantiateReservedParticle(label, node.Actor != null ? node.Actor.gameObject : node.gameObject, cReservedParticle.eLayerParticle.Follow));
                }
            }
        }

 





        /// <summary>
        /// Callback type for sendMessageAllProcess; each All variant passes a delegate that sends
        /// to one node's actor.
        /// </summary>
        private delegate void dFuncSendMessageAllProcess(cMbBattlePointNode node);
        /// <summary>
        /// The node chosen here is used by every later SE and voice event.
        /// </summary>
        private void OnSetSound_imp(eBattleDemoSound sound)
        {
            m_SoundNode = GetSoundNode(sound);
        }

        /// <summary>
        /// Plays the cue on the sound node's actor, or through the global sound manager when no
        /// sound node is set.
        /// </summary>
        private void OnPlaySE_imp(string queName)
        {
            // A sound node that fails ActorCheck plays nothing, not even through the sound
            // manager.
            if (m_SoundNode != null && !ActorCheck(m_SoundNode)) return;

            // ユニットに紐付いていない音の処理
            if (m_SoundNode != null)
            {
                m_SoundNode.Actor.OnPlaySE(queName);
            }
            else
            {
                // ユニットがないとき
                cSoundManager.GetInstance().PlaySE(queName, false, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Same routing as sound effects, calling the voice methods instead.
        /// </summary>
        private void OnPlayVoice_imp(string queName)
        {
            if (m_SoundNode != null && !ActorCheck(m_SoundNode)) return;

            // ユニットに紐付いていない音の処理
            if (m_SoundNode != null)
            {
                m_SoundNode.Actor.OnPlayVoice(queName);
            }
            else
            {
                // ユニットがないとき
                cSoundManager.GetInstance().PlayVoice(queName, false, string.Empty, string.Empty);
            }
        }







        /// <summary>
        /// Callback type used to show, hide, color or invert one actor.
        /// </summary>
        private delegate void dModeProcess(aMbActorController actor);


        /// <summary>
        /// Picks a fade color by index, with white for an index outside the list: with three
        /// colors, indices 0 to 2 pick from the list and 3 or -1 give white.
        /// </summary>
        private void OnSetFadeOutColor_imp(int index)
        {
            if (0 <= index && index < FadeOutColor.Count)
            {
                m_FadeColor = FadeOutColor[index];
            }

            else
            {
                m_FadeColor = Color.white;
            }
        }

        /// <summary>
        /// Fades with whatever m_FadeColor holds at this point.
        /// </summary>
        private void OnFadeOut_imp(float duration)
        {
            FadeOut(duration, m_FadeColor);
        }

        /// <summary>
        /// Stores white before fading, so it also becomes the color of later plain fade-outs.
        /// </summary>
        private void OnFadeOutWhite_imp(float duration)
        {
            // 白
            m_FadeColor = Color.white;
            OnFadeOut_imp(duration);
        }

        private void OnFadeOutBlack_imp(float duration)
        {
            // 黒
            m_FadeColor = Color.black; 
            OnFadeOut_imp(duration);
        }

        /// <summary>
        /// The fade-in is not given a color.
        /// </summary>
        private void OnFadeIn_imp(float duration)
        {
            FadeIn(duration);
        }

        /// <summary>
        /// Stores black, but FadeIn is called without a color; the stored black affects later plain
        /// fade-outs.
        /// </summary>
        private void OnFadeInBlack_imp(float duration)
        {
            m_FadeColor = Color.black; 
            FadeIn(duration);
        }

        /// <summary>
        /// Applies enable to the Instance of each non-null extra actor; a null enable does nothing.
        /// </summary>
        private void dispExtraActor(dModeProcess enable)
        {
            m_ExtraActorInstance.ForEach(delegate(cExtraActorInstance x)
            {
                if (x != null)
                {
                    if (enable != null) enable(x.Instance);
                }
            });
        }


        // バトルポイント中の指定モードにマッチしたモーション状態に変更します
        private void BattleDemoDispModeExec(eBattleDemoDispMode mode, dModeProcess enable, dModeProcess disable)
        {
            // Walks every object under the battle point that has an aMbActorController. All
            // enables each one. Owner, Target and OwnerAndTarget enable actors that belong to a
            // node of the chosen list which passes ActorCheck, and disable the rest. Example:
            // Owner with show and hide shows the owners, hides everyone else and also shows extra
            // actors. Any other mode does nothing.
            switch (mode)
            {
                case eBattleDemoDispMode.All:
                    cUtility.GameObjectRecursiveProcessFromParent(
                    BattlePoint.gameObject, delegate(GameObject obj) {
                        aMbActorController actor = obj.GetComponent<aMbActorController>();
                        if (actor != null)
                        {
                            if (enable != null) enable(actor);
                        }
                    });

                    break;

                case eBattleDemoDispMode.Owner:
                    cUtility.GameObjectRecursiveProcessFromParent(
                    BattlePoint.gameObject, delegate(GameObject obj) {
                        aMbActorController actor = obj.GetComponent<aMbActorController>();
                        if (actor != null)
                        {
                            foreach (cMbBattlePointNode node in m_ownerNodeList)
                            {
                                if (ActorCheck(node))
                                {
                                    if (node.Actor == actor)
                                    {
                                        if (enable != null) enable(actor);
                                        // return leaves the callback for this object only; the
                                        // walk goes on with the next object.
                                        return;
                                    }
                                }
                            }

                            // A null disable leaves non-matching actors as they are.
                            if (disable != null) disable(actor);
                        }
                    });
                    // Execを追跡する者.
                    // これもオーナー扱いとする.
                    this.dispExtraActor(enable);
                    // Extra actors get enable but never disable.
                    break;

                case eBattleDemoDispMode.Target:
                    cUtility.GameObjectRecursiveProcessFromParent(
                    BattlePoint.gameObject, delegate(GameObject obj) {
                        aMbActorController actor = obj.GetComponent<aMbActorController>();
                        if (actor != null)
                        {
                            foreach (cMbBattlePointNode node in m_targetNodeList)
                            {
                                if (ActorCheck(node))
                                {
                                    if (node.Actor == actor)
                                    {
                                        if (enable != null) enable(actor);
                                        return;
                                    }
                                }
                            }

                            if (disable != null) disable(actor);
                        }
                    });

                    // Target mode does not touch extra actors.
                    break;

                // Owners are checked first, then targets; a match in either enables the actor.
                case eBattleDemoDispMode.OwnerAndTarget:
                    cUtility.GameObjectRecursiveProcessFromParent(
                    BattlePoint.gameObject, delegate(GameObject obj) {
                        aMbActorController actor = obj.GetComponent<aMbActorController>();
                        if (actor != null)
                        {
                            foreach (cMbBattlePointNode node in m_ownerNodeList)
                            {
                                if (ActorCheck(node))
                                {
                                    if (node.Actor == actor)
                                    {
                                        if (enable != null) enable(actor);
                                        return;
                                    }
                                }
                            }

                            foreach (cMbBattlePointNode node in m_targetNodeList)
                            {
                                if (ActorCheck(node))
                                {
                                    if (node.Actor == actor)
                                    {
                                        if (enable != null) enable(actor);
                                        return;
                                    }
                                }
                            }

                            if (disable != null) disable(actor);
                        }
                    });

                    // Extra actors are enabled here as in Owner mode.
                    this.dispExtraActor(enable);
                    break;
            }
        }

        /// <summary>
        /// Shows the selected actors and hides the others; in All mode nobody is hidden.
        /// </summary>
        private void OnActorDisplay_imp(eBattleDemoDispMode mode)
        {
            this.BattleDemoDispModeExec(mode, delegate(aMbActorController actor) {
                actor.Show();
            }, delegate(aMbActorController actor) {
                actor.Hide();
            });
        }

        /// <summary>
        /// Non-selected actors keep their current color because no disable callback is given.
        /// </summary>
        private void OnChangeCharacterColor(eBattleDemoDispMode mode, Color color, float time, AnimationCurve curve)
        {
            this.BattleDemoDispModeExec(mode, delegate(aMbActorController actor)
            {
                actor.startChangeColor(color, time, curve);
            },null);
        }


        /// <summary>
        /// Only the selected actors change; the others keep their current setting.
        /// </summary>
        private void OnActorNegaPosiEnable_imp(eBattleDemoDispMode mode)
        {
            this.BattleDemoDispModeExec(mode, delegate(aMbActorController actor)
            {
                actor.setNegaPosi(true);
            }, null);
        }

        /// <summary>
        /// Same selection as the enable variant, turning the setting off.
        /// </summary>
        private void OnActorNegaPosiDisable_imp(eBattleDemoDispMode mode)
        {
            this.BattleDemoDispModeExec(mode, delegate(aMbActorController actor)
            {
                actor.setNegaPosi(false);
            }, null);
        }


        /// <summary>
        /// 任意の実行者に任意のマテリアルに任意のテクスチャを貼り付けます
        /// </summary>
        /// <param name="RendererName">Rendererの名前。nullの場合、すべてのRendererが使われます</param>
        /// <param name="MaterialIndex">該当するRendererが持つマテリアルに手番</param>
        /// <param name="TextureName">任意の辞書型データのラベル名.原則として、その仕組み上、任意のリソースはResourcesの下に置くようにします。aSettings.priority_t.normalで登録されます</param>
        private void OnChangeExecutorTexture(string RendererName, int MaterialIndex, string TextureName)
        {
            // MechanimCheck gates the texture change like the other executor actions.
            if (!MechanimCheck()) return;

            m_ExecutorNode.Actor.changeTexture(RendererName, MaterialIndex, TextureName);
        }

        /// <summary>
        /// Gives each common-battle target the element of the owner node's actor; nothing happens
        /// when the owner actor is not a common-battle actor.
        /// </summary>
        private void OnReserveHitEffect_imp()
        {
            aMbActorControllerCommonBattle owner = m_ownerNode.Actor as aMbActorControllerCommonBattle;
            if (owner == null) return;

            foreach (cMbBattlePointNode node in m_targetNodeList)
            {
                aMbActorControllerCommonBattle target = node.Actor as aMbActorControllerCommonBattle;
                if (target != null)
                {
                    target.OnReserveHitEffect(owner.Element);
                }
            }
        }

        /// <summary>
        /// An index outside the owner list logs a warning and keeps the current owner; SetExecutor
        /// relies on this before checking OwnerNode.
        /// </summary>
        private void OnChangeOwner_imp(int index)
        {
            if (0 <= index && index < m_ownerNodeList.Count)
            {
                this.m_ownerNode = m_ownerNodeList[index];
            }
            else
            {
                Debug.LogWarning("error : owner not found! index=" + index);
            }
        }

        /// <summary>
        /// Same rule for the target list.
        /// </summary>
        private void OnChangeTarget_imp(int index)
        {
            if (0 <= index && index < m_targetNodeList.Count)
            {
                this.m_targetNode = m_targetNodeList[index];
            }
            else
            {
                Debug.LogWarning("error : target not found! index=" + index);
            }
        }

        /// <summary>
        /// Takes the moving target from the owner list; out of range keeps the previous node and
        /// logs.
        /// </summary>
        private void OnChangeMovingTargetNodeFromOwner_imp(int index)
        {
            if (0 <= index && index < m_ownerNodeList.Count)
            {
                this.m_MovingTargetNode = m_ownerNodeList[index];
            }
            else
            {
                Debug.LogWarning("error : owner not found! index=" + index);
            }
        }

        /// <summary>
        /// Takes the moving target from the target list; out of range keeps the previous node and
        /// logs.
        /// </summary>
        private void OnChangeMovingTargetNodeFromTarget_imp(int index)
        {
            if (0 <= index && index < m_targetNodeList.Count)
            {
                this.m_MovingTargetNode = m_targetNodeList[index];
            }
            else
            {
                Debug.LogWarning("error : target not found! index=" + index);
            }
        }

        /// <summary>
        /// Forwards to the base class with no checks of its own.
        /// </summary>
        private void OnPlayNextChildDemo_imp()
        {
            this.PlayNextChild();
        }

        /// <summary>
        /// Forwards to the base class with no checks of its own.
        /// </summary>
        private void OnChangeNextChildDemo_imp()
        {
            this.ChangeNextChild();
        }

        /// <summary>
        /// 明るさを変更する。低負荷版
        /// </summary>
        /// <param name="c">明るさ 引数の値は定数であること</param>
        private void OnChangeFieldTintColorBrightness_imp(float c)
        {
            // Builds a grey tint with c in all three channels over 0.01 with a linear curve: 0.5
            // gives (0.5, 0.5, 0.5).
            Environment.SetFieldAmbientColorCurve(new UnityEngine.Color(c, c, c), 0.01f, UnityEngine.AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }

        /// <summary>
        /// エフェクト用の明度
        /// </summary>
        private void OnChangeFieldTintColorBrightnessForEffect_imp()
        {
            // Fixed grey of 0.5 in each channel, switched over the same 0.01 with a linear curve.
            Environment.SetFieldAmbientColorCurve(new UnityEngine.Color(0.5f, 0.5f, 0.5f), 0.01f, UnityEngine.AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }

        /// <summary>
        /// 任意の色で着色する
        /// </summary>
        /// <param name="c">着色する色 引数の値は定数であること</param>
        private void OnChangeFieldTintColor_imp(Color c)
        {
            // Tints with the given color, switched over 0.01 with a linear curve.
            Environment.SetFieldAmbientColorCurve(c, 0.01f, UnityEngine.AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }

        /// <summary>
        /// 現在の地形設定のサブカラーで静止させます
        /// </summary>
        public void OnResetFieldTintColor_imp()
        {
            // Returns to the field default over 0.01 with a linear curve.
            Environment.SetFieldAmbientColorCurveDefault( 0.01f, UnityEngine.AnimationCurve.Linear(0f, 0f, 1f, 1f));            
        }


        /// <summary>
        /// 任意の色で任意の時間で切り替える
        /// </summary>
        /// <param name="color">着色する色 引数の値は定数であること</param>
        private void OnChangeFieldTintColorEx(Color color, float time, UnityEngine.AnimationCurve curve)
        {
            // Uses the caller's time and curve for the transition.
            Environment.SetFieldAmbientColorCurve(color, time, curve);
        }


        /// <summary>
        /// 現在の地形設定のサブカラーで静止させます
        /// </summary>
        public void OnResetFieldTintColorEx(float time, UnityEngine.AnimationCurve curve)
        {
            // Returns to the field default over the given time and curve.
            Environment.SetFieldAmbientColorCurveDefault(time, curve);
        }

        /// <summary>
        /// ゲームにアンビエント色を設定
        /// </summary>
        public void OnChangeGlobalAmbient(UnityEngine.Color ambient, float time, UnityEngine.AnimationCurve curve)
        {
            // Scene-wide ambient, over the given time and curve.
            Environment.SetGlobalAmbientColorCurve(ambient, time, curve);
        }

        /// <summary>
        /// ゲームのアンビエント色をデフォルトに戻す
        /// </summary>
        public void OnResetGlobalAmbient(float time, UnityEngine.AnimationCurve curve)
        {
            // Returns the scene-wide ambient to its default over the given time and curve.
            Environment.SetGlobalAmbientColorCurveDefault(time, curve);
        }

        /// <summary>
        /// フィールドを有効化
        /// </summary>
        public void OnFieldEnable_imp()
        {
            // Does nothing when there is no Field.
            if (this.Field != null)
            {
                this.Field.gameObject.SetSafeActive(true);
            }
        }
        /// <summary>
        /// フィールドを無効化
        /// </summary>
        public void OnFieldDisable_imp()
        {
            if (this.Field != null)
            {
                this.Field.gameObject.SetSafeActive(false);
            }
        }

        /// <summary>
        /// Only marks the demo as skippable; Skip itself is set outside this class.
        /// </summary>
        private void OnSkipBegin_imp()
        {
            Skipable = true;
        }

        /// <summary>
        /// When a skip is under way and an event asset is given, its entries run first while Skip
        /// is still true, so skippable entries in it are filtered and the others bring the scene to
        /// its end state.
        /// </summary>
        private void OnSkipEnd_imp(UnityEngine.Object so)
        {
            if (Skip && so != null)
            {
                this.OnApplyExecutorEvent_imp(so);
            }

            // Clearing the flags after the replay matters: clearing first would let the replayed
            // particle, sound and animator entries run.
            Skip = false;
            Skipable = false;
        }


        /// <summary>
        /// With FF set the requested scale is multiplied by cBattleUIUtility.TimeScaleFF: 0.5 with
        /// a factor of 2 gives 1.0; without FF it is used as given.
        /// </summary>
        private void OnSetTimeScale_imp(float time_scale)
        {
            // (タイムスケール * 2_4_8FFバトルスピード) * Fast (2倍)
            if (FF)
            {
              Time.timeScale = time_scale * cBattleUIUtility.TimeScaleFF;
            }
            else
            {
              Time.timeScale = time_scale;
            }
            // The applied value, factor included, is kept in m_TimeScale.
            m_TimeScale = Time.timeScale;
        }


        #region 演出共通

        /// <summary>
        /// 攻撃演出
        /// </summary>
        private void OnCallActionFeedback_imp()
        {
            // Calls actionFeedback unless BattleCalc is a cBattleCalc with interrupt damage above
            // 0; other BattleCalc types always get the call.
            if (BattleCalc != null)
            {
                var battleCalc = BattleCalc as cBattleCalc;
                if (battleCalc == null || battleCalc.InterruptDamage <= 0)
                {
                    BattleCalc.actionFeedback();
                }
            }
        }

        /// <summary>
        /// 割り込みダメージを用いる攻撃演出
        /// </summary>
        private void OnCallActionFeedbackInterrupt_imp()
        {
            // Calls actionFeedback whatever the interrupt damage is.
            if (BattleCalc != null)
            {
                BattleCalc.actionFeedback();
            }
        }

        /// <summary>
        /// 状態異常攻撃演出
        /// </summary>
        private void OnCallStatusEffectActionFeedback_imp()
        {
            // Does nothing without a BattleCalc.
            if (BattleCalc != null)
            {
                BattleCalc.statusEffectActionFeedback();
            }
        }

        /// <summary>
        /// おいかぜ攻撃演出
        /// </summary>
        private void OnCallActionFeedbackKunoichiPursuit_imp()
        {
            // A cBattleCalc gets its own pursuit feedback; any other BattleCalc gets the plain
            // actionFeedback.
            var battleCalc = BattleCalc as cBattleCalc;
            if (battleCalc != null)
            {
                battleCalc.actionFeedbackKunoichiPursuit();
            }
            else if (BattleCalc != null)
            {
                BattleCalc.actionFeedback();
            }
        }

        /// <summary>
        /// 全体攻撃演出
        /// </summary>
        private void OnCallActionFeedbackAllAttack_imp()
        {
            // A cBattleCalc gets its own all-attack feedback; any other BattleCalc gets the plain
            // actionFeedback.
            var battleCalc = BattleCalc as cBattleCalc;
            if (battleCalc != null)
            {
                battleCalc.actionFeedbackAllAttack();
            }
            else if (BattleCalc != null)
            {
                BattleCalc.actionFeedback();
            }
        }
        #endregion 演出共通

        #region 追撃要請演出
        /// <summary>
        /// Creates a new WindSource object from a preset, parents it under the executor node and
        /// binds it to every auto-bone manager under the battle point. m_ExecutorNode and
        /// BattlePoint must be set.
        /// </summary>
        private void CreateWindSource(cAutoBoneWindSource.ePreset preset, float lifespan)
        {
            GameObject wind_obj = new GameObject("WindSource");
            cAutoBoneWindSource wind_source = wind_obj.AddComponent<cAutoBoneWindSource>();
            wind_source.setPresetParameter(preset);

            wind_source.LifeSpan = lifespan;
            // Parenting keeps the new object's local transform unchanged.
            CSTransform.SetParentNoChangeLocalTransform(wind_obj, m_ExecutorNode.gameObject, true);

            BindWindSource(wind_source);
        }

        /// <summary>
        /// Same as the preset version, but every wind field is set from the arguments.
        /// </summary>
        private void CreateWindSource(cAutoBoneWindSource.eType type, float power, float amp, float freq, float decay, cAutoBoneWindSource.eDirection direction, float lifespan)
        {
            GameObject wind_obj = new GameObject("WindSource");
            cAutoBoneWindSource wind_source = wind_obj.AddComponent<cAutoBoneWindSource>();
            wind_source.Type = type;
            wind_source.Power = power;
            wind_source.Amp = amp;
            wind_source.Freq = freq;
            wind_source.Decay = decay;
            wind_source.Direction = direction;

            wind_source.LifeSpan = lifespan;
            CSTransform.SetParentNoChangeLocalTransform(wind_obj, m_ExecutorNode.gameObject, true);

            BindWindSource(wind_source);
        }

        /// <summary>
        /// Each cAutoBoneManager under the battle point gets this source, replacing any earlier
        /// one, so the most recently created wind source wins.
        /// </summary>
        private void BindWindSource(cAutoBoneWindSource wind_source)
        {
            cUtility.GameObjectRecursiveProcessFromParent(
                BattlePoint.gameObject,
                delegate(GameObject obj)
                {
                    cAutoBoneManager manager = obj.GetComponent<cAutoBoneManager>();
                    if (manager != null)
                    {
                        manager.WindSource = wind_source;
                    }
                });
        }

        /// <summary>
        /// 追撃要請ボイスと字幕を表示
        /// </summary>
        private void OnShowPursuanceUI_imp()
        {
            // Does nothing without a BattleCalc.
            if (BattleCalc != null)
            {
                BattleCalc.showPursuanceUI();
            }
        }
        #endregion 追撃要請演出

        /// <summary>
        /// Only common-battle executor actors receive the call; others are ignored.
        /// </summary>
        private void OnInterruptReturnDemo_imp()
        {
            aMbActorControllerCommonBattle pl = m_ExecutorNode.Actor as aMbActorControllerCommonBattle;
            if (pl == null) return;
            pl.OnInterruptReturnDemo();
        }

        /// <summary>
        /// Gives OnDoNothing events a match, so they end here instead of in the error log.
        /// </summary>
        private void OnDoNothing_imp()
        {
        }



        /// <summary>
        /// The argument is not read. Every non-null owner, target and extra actor gets bound sizes
        /// of 100 on each axis.
        /// </summary>
        private void OnChangeBounds_imp(int value)
        {
            foreach (var x in OwnerNodes)
            {
                if (x == null) continue;
                if (x.Actor == null) continue;
                x.Actor.ChangeBoundSizes(new Vector3(100, 100, 100));
            }

            foreach (var x in TargetNodes)
            {
                if (x == null) continue;
                if (x.Actor == null) continue;
                x.Actor.ChangeBoundSizes(new Vector3(100, 100, 100));
            }

            foreach (var x in m_ExtraActorInstance)
            {
                if (x == null) continue;
                if (x.Instance == null) continue;
                x.Instance.ChangeBoundSizes(new Vector3(100, 100, 100));
            }

        }

        /// <summary>
        /// The argument is not read; the same three groups get their bounds reset.
        /// </summary>
        private void OnResetBounds_imp(int value)
        {

            foreach (var x in OwnerNodes)
            {
                if (x == null) continue;
                if (x.Actor == null) continue;
                x.Actor.ResetBoundSizes();
            }

            foreach (var x in TargetNodes)
            {
                if (x == null) continue;
                if (x.Actor == null) continue;
                x.Actor.ResetBoundSizes();
            }

            foreach (var x in m_ExtraActorInstance)
            {
                if (x == null) continue;
                if (x.Instance == null) continue;
                x.Instance.ResetBoundSizes();
            }
        }

        /// <summary>
        /// Chooses which distance belongs to which side. When OwnerNode is one of the nodes the
        /// battle point resolves for Player/Samurai0 to Player/Samurai4, Player/Kunoichi or
        /// Player/Team, the distances are passed as given; otherwise they are swapped. Example: an
        /// owner outside that set with 3 and 5 leads to SetBattlePointOneOnOnePosition(5, 3).
        /// </summary>
        private void setBattlePointOneOnOnePosition(float distOwner, float distTarget)
        {
            // オーナーがサムライたちの場合しか該当ユニットは存在しないので、
            // オーナーがサムライ、クノイチ、チームの場合は、オーナーサイドへ、
            // それ以外の場合はターゲットサイドへ設定する。
            bool isOwner = false;
            int i;
            // i runs from 0 to 4 inclusive, so five node paths are checked.
            for (i = 0; i <= 4; i++)
            {
                if (BattlePoint.GetTargetNode("Player/Samurai" + i) == OwnerNode)
                {
                isOwner = true;
                break;
                }
            }
            // The later checks run only while no match has been found.
            if (!isOwner && BattlePoint.GetTargetNode("Player/Kunoichi") == OwnerNode)
            {
                isOwner = true;
            }
            if (!isOwner && BattlePoint.GetTargetNode("Player/Team") == OwnerNode)
            {
                isOwner = true;
            }

            // Each side's distance is chosen by the flag above.
            float ownerDist = isOwner ? distOwner : distTarget;
            float targetDist = isOwner ? distTarget : distOwner;
            BattlePoint.SetBattlePointOneOnOnePosition(ownerDist, targetDist);
        }

        /// <summary>
        /// Copies the executor node's world position and rotation, and its actor's local scale,
        /// onto the battle point's FBX camera.
        /// </summary>
        private void OnSuperinposeFBXCameraOnExecutor_imp()
        {
            if (!MechanimCheck()) return;
            BattlePoint.SetPositionFBXCamera(m_ExecutorNode.transform.position);
            BattlePoint.SetRotationFBXCamera(m_ExecutorNode.transform.rotation);
            BattlePoint.SetScaleFBXCamera(m_ExecutorNode.Actor.transform.localScale);
        }

        /// <summary>
        /// m_ExecutorNode and its Actor must be set; the arguments are passed through unchanged.
        /// </summary>
        private void OnChangeCharacterAlpha(float alpha, float time)
        {
            this.ExecutorNode.Actor.changeAlpha(alpha, time);
        }
        #endregion
        #endregion message procecc

        /// <summary>
        /// Serializable named list of reserved particles; ReservedParticleList picks one by
        /// matching its Label.
        /// </summary>
        [System.Serializable]
        public class cParticleListPool
        {
            [SerializeField]
            private string m_Label = string.Empty;

            [SerializeField]
            private List<cReservedParticle> m_ParticleList = new List<cReservedParticle>();

            /// <summary>
            /// Sets the label; the particle list starts empty.
            /// </summary>
            public cParticleListPool(string label)
            {
                m_Label = label;
            }

            public string Label
            {
                get { return m_Label; }
                set { m_Label = value; }
            }

            public List<cReservedParticle> ParticleList
            {
                get { return m_ParticleList; }
                set { m_ParticleList = value; }
            }
        }
    }

}
