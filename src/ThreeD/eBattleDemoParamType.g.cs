namespace Samurai.ThreeD {
	// file = バトルデモパラメータ種類定義

	/// <summary>
	/// デモパラメータの種類
	/// </summary>
	public enum eBattleDemoParamType {
		ChangeExecutor = 0,
		Message = 1,
		MessageString,
		MessageInt,
		MessageFloat,
		MechanimBool,
		MechanimInt,
		MechanimFloat,
		ResetTransform,
		ResetTransformAll,
		EntireCamera,
		FixationCamera,
		FollowupCamera,
		BattlePointCameraAnimation,
		ResetCamera,
		DemoCamera,
		CameraShake,
		ExecutorShake,
		InstantiateParticle,
		InstantiateParticleAll,
		InstantiateCommonSettingParticle,
		InstantiateCommonSettingParticleAll,
		PlaySE,
		PlayVoice,
		FadeIn,
		FadeOut,
		FadeOutWhite,
		FadeOutBlack,
		ActorDisplay,
		ChangeFieldColor,
		ResetFieldColor,
		MechanimPlay,
		AddToChildDemo,
		PlayNextChildDemo,
		ChangeNextChildDemo,
		ChangeGlobalAmbient,
		ResetGlobalAmbient,
		ChangeFieldColorEx,
		ResetFieldColorEx,
		MoveExecutorPosition,
		MoveExecutorRotationEuler,
		InstantiateParticleNode,
		EntireLastCamera,
		MoveGlobalCameraNormalAttack, //!< ExecutorV2の登場により、廃止
		MoveGlobalCameraLastEntire,
		MoveGlobalCameraNormalMagic, //!< ExecutorV2の登場により、廃止
		GlobalCamera,
		GlobalCameraCurrentSetting,
		MoveGlobalCameraToEntire,
		MotionBlur,
		CameraShakeParams,
		TimeScale,
		ChangeCharacterColor,
		ResetCharacterColor,
		ShowPursuanceUI,
		MoveExecutorPositionAbs,
		MoveExecutorRotationEulerAbs,
		ChangeBackgroundColor,
		AddToChildDemoAllOut,
		SetExecutorMovePosition,
		ChangeExecutorTexture,
		CreateWindResource,
		CreateWindResourcePrimitive,
		PlayBattlePointMotion,
		MessageAllString,
		MessageAll,
		MessageAllInt,
		MessageAllFloat,
		ResetRotationDelay,
		ChangeBoundSizes,
		ResetBoundSizes,
		MoveGlobalCameraNormalMagicTeam,
		MechanimSpeed,
		SetParticleLayer,
		SetBattlePointOneOnOnePosition,
		InstantiateParticlePoint,
		InstantiateParticlePointActor,
		InstantiateElementParticle,
		MoveExecutorPositionMovingTarget, //!< A->S->Aの移動ポジションに移動先をキャラが動いた後の移動ポジションを指定
		SetExecutorMovePositionMovingTarget,
		CameraTransform, // カメラ挙動
		MoveGlobalCameraToEntireSamuraiNode,
		MoveGlobalCameraNormalAttackV2,
		MoveGlobalCameraNormalMagicV2,
		MessageAnimationCurve, //ExecutorV2に伝播
		ChangeAlpha,
		InstantiateExtraActor, //<! エキストラアクター生成
		DestroyExtraActor, //<! エキストラアクター廃棄
		MechanimPlayIdle, // 通常操作
		CallActionFeedback, // ExecutorV2に伝播
		SuperinposeFBXCameraOnExecutor, // FBXカメラの重畳
		
		// 以下は、テフコード向けの処理をスキップするための命令特化
		SkipBegin,
		SkipEnd,
	}
}
