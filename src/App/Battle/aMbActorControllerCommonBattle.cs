/*
 * Runs one battle actor. Each Update advances a timed move toward a computed engagement point,
 * then a repeating damage-motion loop, then a countdown whose expiry finishes a pending death.
 * FixedUpdate turns any Animator "State" value set since the last step back into a one-step pulse.
 * Demo events (the OnDemo* methods) set the parameters first: move distance, time, speed curve and
 * direction before OnDemoMoveOn starts a move, and damage span and swing before
 * OnDemoDamageContinuityStart. Visibility is layered: showBody pushes one flag to body, weapons,
 * shadow, effects and labelled renderers, each further gated by its own stored flag and by
 * per-label entries in m_RendererDisp.
 */
using System;
using UnityEngine;
using System.Collections;
using Samurai.App.ActorSettings;
using Samurai.App.Common;
using Samurai.Sound;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトルアクターコントローラ　基幹クラス
	/// </summary>
	public abstract class aMbActorControllerCommonBattle : aMbActorController
	{
		#region ラベル定義
		/// <summary>
		/// These strings are child object names, renderer labels and Animator state names used for
		/// lookups at runtime, so each must match the names in the actor assets exactly.
		/// </summary>
		protected const string LABEL_TARGET_OBJECT = "ActorTarget";
		protected const string LABEL_ACTIVEMARK_OBJECT = "ActorActiveMark";
		protected const string LABEL_HAND_L_OBJECT = "L_Hand_Dummy";
		protected const string LABEL_HAND_R_OBJECT = "R_Hand_Dummy";
		protected const string LABEL_BODY_RENDERER = "Body";
		protected const string LABEL_ETC_RENDERER = "Etc";
		protected const string LABEL_HIDDEN_RENDERER = "Hdn";
		protected const string LABEL_WEAPON_L_RENDERER = "Buki_L";
		protected const string LABEL_WEAPON_R_RENDERER = "Buki_R";
		protected const string LABEL_MOTION_DAMAGE = "Damage";
		protected const string LABEL_MOTION_DAMAGE2 = "Damage2";
		protected const string LABEL_MOTION_IDLE = "IdleAdditive";
		protected const string LABEL_AURA_OBJECT = "AuraEffect";
		protected const string LABEL_BURST_OBJECT = "BurstEffect";
		protected const string LABEL_STUN_OBJECT = "StunEffect";
		protected const string LABEL_SWOON_OBJECT = "SwoonEffect";
		#endregion

		/// <summary>
		/// Also used as the per-slot stagger in DisplayChakraOutEffect, where slot 4 starts 0.4 s
		/// after slot 0.
		/// </summary>
		protected const float VALUE_FLASH_WAIT = 0.1f;				///<	ステータス変化時のフラッシュ待機秒数

		#region メンバ変数
		/// <summary>
		/// 待機位置
		/// </summary>
		protected Vector3 m_StartPosition = new Vector3(0, 0, -4 );

		/// <summary>
		/// 攻撃側の間合い位置
		/// </summary>
		protected Vector3 m_AttackPosition = new Vector3(0, 0, 2);

		/// <summary>
		/// キャラクタが移動中の場合の現在値を格納
		/// </summary>
		protected Vector3 m_AttackDistance = new Vector3(0, 0, 0);

		/// <summary>
		/// 依存しているボーン自動制御コンポーネント
		/// </summary>
		protected cAutoBoneManager m_AutoBoneManager;

		/// <summary>
		/// Mechanimをコントロールするための ステート番号 (0:何もしない  1:リセット)
		/// </summary>
		protected int m_MechanimStateId = 0;

		/// <summary>
		/// 動作開始時の位置
		/// </summary>
		protected Vector3 m_ActionStartPosition;

		/// <summary>
		/// 動作での移動ベクトル
		/// </summary>
		protected Vector3 m_ActionMove;

		/// <summary>
		/// ローカルの高さ
		/// </summary>
		protected float m_LocalHeight = 0f;

		/// <summary>
		/// 回転初期値
		/// </summary>
		protected Quaternion m_StartRotation;

		/// <summary>
		/// 移動中フラグ
		/// </summary>
		protected float m_MoveF = 0f;

		/// <summary>
		/// 移動時間
		/// </summary>
		protected float m_MoveTime = 0f;

		/// <summary>
		/// 移動に使う時間
		/// </summary>
		protected float m_MoveTimeMax = 1f;			// 1 = 1秒 

		/// <summary>
		/// 移動中か
		/// </summary>
		protected bool m_Move = false;

		/// <summary>
		/// 移動速度補正曲線
		/// </summary>
		protected AnimationCurve m_MoveSpeedRate = null;

		/// <summary>
		/// ターン消化処理用
		/// </summary>
		protected int m_GetChakraEffectCount = 0;

		/// <summary>
		/// 回転フラグ
		/// </summary>
		protected bool m_MoveRotate = true;

		/// <summary>
		/// バックで移動するかどうか
		/// </summary>
		protected bool m_MoveReverse = false;

		#region ダメージフラグ
		/// <summary>
		/// デモエディタ用の初期化済みフラグ
		/// </summary>
		protected bool m_DemoEditorInitialize = true;

		/// <summary>
		/// ターン消化リスト
		/// </summary>
		protected ArrayList m_GetChakra = new ArrayList();

		/// <summary>
		/// Set by OnReserveHitEffect and cleared by the next OnDemoDamage_imp whether or not that
		/// hit lands. While set, the stored element replaces the calculated one and a hit effect is
		/// shown even when the demo has hit effects turned off.
		/// </summary>
		protected bool m_isReserveHitEffect = false;

		/// <summary>
		/// Also the element used when the demo has no BattleCalc, because OnDemoDamage_imp starts
		/// from this value.
		/// </summary>
		protected eElement m_ReserveHitEffectElement;
		#endregion

		#region メンバ変数　アクターの表示物のオン・オフ設定
		/// <summary>
		/// ボディの表示状態
		/// </summary>
		protected bool m_BodyDisp = true;
		/// <summary>
		/// その他の表示状態
		/// </summary>
		protected bool m_EtcDisp = true;
		/// <summary>
		/// 影の表示状態
		/// </summary>
		protected bool m_ShadowDisp = true;
		/// <summary>
		/// 各レンダラネームの表示状態
		/// </summary>
		protected Hashtable m_RendererDisp = new Hashtable();
		#endregion

		/// <summary>
		/// 武器セッティング設定
		/// </summary>
		public enum eAttachTo
		{
			LeftHand,
			RightHand,
		}

		#region ヒットエフェクト変数
		/// <summary>
		/// ヒットエフェクト属性
		/// </summary>
		protected eElement m_Element;
		#endregion

		/// <summary>
		/// 時間
		/// </summary>
		protected float m_Time;

		/// <summary>
		/// 左側装備武器
		/// </summary>
		protected aMbActorControllerCommonWeapon m_WeaponLeft = null;

		/// <summary>
		/// 右側装備武器
		/// </summary>
		protected aMbActorControllerCommonWeapon m_WeaponRight = null;

		/// <summary>
		/// 左側武器表示設定
		/// </summary>
		protected bool m_WeaponDispLeft;

		/// <summary>
		/// 右側武器表示設定
		/// </summary>
		protected bool m_WeaponDispRight;

		#region ダメージモーション
		/// <summary>
		/// Elapsed seconds of the continuous damage loop. A positive m_DamageTimeLimit means the
		/// loop is running, and m_DamageTimeNext is the elapsed time at which the next hit motion
		/// is due.
		/// </summary>
		private float m_DamageTime;
		private float m_DamageTimeLimit;
		private float m_DamageTimeNext;
		/// <summary>
		/// Hits are spaced m_DamageSpan plus a random extra in [0, m_DamageSpanSwing) seconds.
		/// </summary>
		private float m_DamageSpan;
		private float m_DamageSpanSwing;

		/// <summary>
		/// getDamageMotionName maps each value to an Animator state.
		/// </summary>
		private enum eDamageMotion
		{
			None,
			Forward,
			Back,
			Random,
		}
		/// <summary>
		/// Set by the OnDemoDamage variants and reset to None on a miss, so a running damage loop
		/// then plays only the idle state.
		/// </summary>
		private eDamageMotion m_DamageMotion;
		#endregion

		#region 遅延処理タイマー
		/// <summary>
		/// 遅延処理タイマー
		/// </summary>
		protected float m_DelayTimer;
		/// <summary>
		/// 遅延処理終了
		/// </summary>
		protected bool m_DelayTimerOver;
		#endregion

		#region 死亡フラグ
		/// <summary>
		/// 死亡フラグ
		/// </summary>
		protected bool m_Dead;
		/// <summary>
		/// 逃亡フラグ
		/// </summary>
		protected bool m_Getaway;
		#endregion

		/// <summary>
		/// スケール保存
		/// </summary>
		private float m_Scale;

		/// <summary>
		/// 敵複数体を判断するためのインデックス
		/// </summary>
		private int m_IndexBattleMain = 0;

		private cMbActorKusari m_Kusari = null;

		/// <summary>
		/// 全部で３種類のアクターのうちのくの一が文字を描く時の画面演出で使われるカメラアニメーション名
		/// </summary>
		private string m_ReturnDemoName = null;

		/// <summary>
		/// 鎖のジョイント
		/// </summary>
		private cMbActorKusariJoint m_KusariJoint = null;
		#endregion

		#region プロパティ
		/// <summary>
		/// アクターの属性
		/// </summary>
		public eElement Element
		{
			set { m_Element = value; }
			get { return m_Element; }
		}

		/// <summary>
		/// 死亡しているか
		/// </summary>
		public bool IsDead
		{
			get { return m_Dead; }
		}

		/// <summary>
		/// 逃亡中か
		/// </summary>
		public bool IsGetaway
		{
			get { return m_Getaway; }
		}

		/// <summary>
		/// スケール
		/// </summary>
		public float Scale
		{
			get { return m_Scale; }
			set { m_Scale = value; }
		}

		/// <summary>
		/// インデックス
		/// </summary>
		public int IndexBattleMain
		{
			get { return m_IndexBattleMain; }
			set { m_IndexBattleMain = value; }
		}
		/// <summary>
		/// 鎖
		/// </summary>
		public cMbActorKusari Kusari
		{
			get { return m_Kusari; }
			set { m_Kusari = value; }
		}

		/// <summary>
		/// Read-only. It stays null until searchKusariJoint has found a joint.
		/// </summary>
		public cMbActorKusariJoint KusariJoint
		{
			get { return m_KusariJoint; }
		}
		#endregion

		/// <summary>
		/// アクター初期処理
		/// </summary>
		public void DemoInit()
		{
			// ステート初期化
			int hashid = Animator.StringToHash("State");
			// Writes 0 straight to the Animator parameter and leaves m_MechanimStateId as it is.
			Anim.SetInteger(hashid, 0);
		}

		/// <summary>
		/// ステートの番号の控えを保存
		/// </summary>
		/// <param name="state_id"></param>
		public void DemoInitFromStateId(int state_id)
		{
			// Only records the number; the Animator is not touched. A value above 0 still makes
			// the next FixedUpdate write 0 to both the field and the Animator.
			m_MechanimStateId = state_id;
		}

		/// <summary>
		/// 待機位置
		/// </summary>
		public Vector3 StartPosition
		{
			get{ return m_StartPosition; }
			set
			{
				m_StartPosition = value;
				// デモで動かす際は、デモの初期位置から、という事で、対応
				ActionStartPosition = m_StartPosition;
			}
		}

		/// <summary>
		/// 回転初期値
		/// </summary>
		public Quaternion StartRotation
		{
			get{ return m_StartRotation; }
			set{ m_StartRotation = value; }
		}

		/// <summary>
		/// 攻撃側の間合い位置
		/// </summary>
		public Vector3 AttackPosition
		{
			get{ return m_AttackPosition; }
			set
			{
				m_AttackPosition = value;
				// Recomputes the move target two units short of the new position. SetMoveDistance
				// only changes m_AttackDistance when the demo is an
				// aMbBattleDemoCameraAnimationListener with a TargetNode.
				OnDemoSetMoveDistance(2f);
			}
		}

		/// <summary>
		/// 移動に使う時間
		/// </summary>
		public float MoveTimeMax
		{
			get{ return m_MoveTimeMax; }
			set{ m_MoveTimeMax = value; }
		}

		/// <summary>
		/// Write-only. Any assignment also zeroes m_ActionMove, because updateMove_imp builds the
		/// position as origin plus this accumulated offset.
		/// </summary>
		private Vector3 ActionStartPosition
		{
			set
			{
				m_ActionStartPosition = value;
				m_ActionMove = Vector3.zero;
			}
		}

		/// <summary>
		/// 必要なら、復帰デモの名前を設定出来る
		/// </summary>
		public string ReturnDemoName
		{
			get { return m_ReturnDemoName; }
			set { m_ReturnDemoName = value; }
		}

		/// <summary>
		/// スタート
		/// </summary>
		public override void Awake()
		{
			base.Awake ();
		}

		/// <summary>
		/// スタート
		/// </summary>
		public override void Start()
		{
			base.Start ();

			// Transform.Find matches this name among direct children only. If it is absent,
			// m_AutoBoneManager stays null, and the auto-bone toggles check for that.
			Transform target = Object.transform.Find("Dummy001");

			if(target != null)
			{
				m_AutoBoneManager = target.gameObject.GetComponent<cAutoBoneManager>();
			}

			// 他アクターも含めて、消えてしまっていたりすると
			// 当たり判定が正しくない時があるので、とりあえず広めに当たり判定を設置
			ChangeBoundSizes(new Vector3( 5.0f, 5.0f, 5.0f ));
		}

		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update ()
		{
			base.Update ();

			// Order per frame: move, the chakra hook (only while m_GetChakra has entries), the
			// damage loop, then the delay timer, whose expiry can call Dead.
			updateMove();

			// ターン消化処理
			if(m_GetChakra.Count > 0)
				updateGetChakra();

			updateDamageMotion();

			updateDelayTimer();
		}

		#region ダメージモーション

		/// <summary>
		/// ダメージモーション更新
		/// </summary>
		public void updateDamageMotion()
		{
			// A limit of zero or less means no damage loop is running.
			if( m_DamageTimeLimit <= 0f ){
				return;
			}

			// When a hit is due, a damage motion is started only if Animator layer 1 is in the
			// idle additive state; the next due time is advanced at the same moment. Otherwise
			// idle is played and the check repeats next frame, because m_DamageTimeNext has not
			// moved.
			if( m_DamageTimeNext <= m_DamageTime ){
				if( Anim.GetCurrentAnimatorStateInfo(1).IsName(LABEL_MOTION_IDLE) ){
					float swing = m_DamageSpanSwing * UnityEngine.Random.value;
					m_DamageTimeNext += m_DamageSpan + swing;
					Anim.Play( getDamageMotionName(m_DamageMotion) );
				}else{
					Anim.Play( LABEL_MOTION_IDLE );
				}
			}

			// The due-time check uses last frame's total, so a hit due exactly at the limit never
			// fires. With limit 2, span 0.5 and swing 0, hits come near 0.5, 1.0 and 1.5 s, and
			// the loop shuts off once the total reaches 2.
			m_DamageTime += Time.deltaTime;
			if( m_DamageTimeLimit <= m_DamageTime ){
				// Zeroing all three counters disables the loop until OnDemoDamageContinuityStart
				// is called again.
				m_DamageTimeLimit = 0f;
				m_DamageTime = 0f;
				m_DamageTimeNext = 0f;
			}
		}

		/// <summary>
		/// デモ：ダメージモーション：開始
		/// </summary>
		/// <param name="limit">継続時間</param>
		public void OnDemoDamageContinuityStart( float limit )
		{
			m_DamageTimeLimit = limit;
			m_DamageTime = 0f;
			float swing = m_DamageSpanSwing * UnityEngine.Random.value;
			// Span and swing are read here, so OnDemoDamageContinuitySpan and
			// OnDemoDamageContinuitySwing must come before this call. Example: span 0.5 and swing
			// 0.2 put the first hit between 0.5 and 0.7 s.
			m_DamageTimeNext = m_DamageSpan + swing;
		}

		/// <summary>
		/// デモ：ダメージモーション：間隔
		/// </summary>
		/// <param name="span">間隔</param>
		public void OnDemoDamageContinuitySpan( float span )
		{
			m_DamageSpan = span;
		}

		/// <summary>
		/// デモ：ダメージモーション：間隔の振れ
		/// </summary>
		/// <param name="swing">間隔の振れ</param>
		public void OnDemoDamageContinuitySwing( float swing )
		{
			m_DamageSpanSwing = swing;
		}
		#endregion

		/// <summary>
		/// Composited late private update, this function is called every fixed framerate frame, if the MonoBehaviour is enabled.
		/// </summary>
		public override void FixedUpdate()
		{
			base.FixedUpdate();

			//---------------------------
			// Mechanim のコントロール
			//---------------------------
			if( m_MechanimStateId > 0 )
			{
				// A state set by OnDemoMechanimStateReset stays in the Animator until this step
				// writes 0 to both the field and the Animator parameter.
				SetMechanimStateId(0);
			}

		}

		/// <summary>
		/// 自身を表示する
		/// </summary>
		public override void Show()
		{
			// A dead actor stays hidden. Otherwise OnDemoShowReset shows the body and everything
			// attached to it, and clears backward-move mode.
			if( m_Dead ){ return; }
			OnDemoShowReset();
		}

		/// <summary>
		/// 自身を非表示にする
		/// </summary>
		public override void Hide()
		{
			// Unlike Show, this does not check m_Dead, so hiding always goes through.
			showBody(false);
		}

		/// <summary>
		/// ローカル高さ設定
		/// </summary>
		/// <param name="height"></param>
		public void SetLocalHeight(float height)
		{
			m_LocalHeight = height;
			ResetLocalPosition();
		}

		/// <summary>
		/// ローカル位置を元に戻す
		/// </summary>
		public void ResetLocalPosition()
		{
			// Example: height 0.5 puts the actor at local y 0.5 and the shadow root at local y
			// -0.5, which keeps the shadow level with the parent's origin.
			transform.localPosition = new Vector3(0, m_LocalHeight, 0);
			
			// 影オブジェクトの取得
			var shadowRoot = this.gameObject.transform.FindChild(LABEL_SHADOW_ROOT_OBJECT);
			if(shadowRoot != null)
			{
				shadowRoot.localPosition = new Vector3(0, -m_LocalHeight, 0);
			}

			transform.localRotation = Quaternion.identity;

			// The action origin goes back to the stored start position, and the accumulated move
			// offset is cleared with it.
			ActionStartPosition = m_StartPosition;
		}

		/// <summary>
		/// ローカル位置を元に戻す。すぐには実行されない
		/// </summary>
		public void ResetLocalPositionDelay()
		{
		}

		/// <summary>
		/// 現在のサイズを取得する
		/// </summary>
		/// <returns></returns>
		public float GetScale()
		{
			var localScale = transform.localScale;

			// CSVector.arithmeticMean reduces the local scale vector to one number; setScale keeps
			// the three components equal.
			float currentScale = CSVector.arithmeticMean(localScale);
			return currentScale;
		}

		/// <summary>
		/// 現在のカメラのターゲットの高さを取得する
		/// </summary>
		/// <returns></returns>
		public float GetCameraHeight()
		{
			// Example: scale 1.5 and local height 0.2 give 0.5 + 0.2 = 0.7. An unscaled actor at
			// height 0 gives 0.
			var height = GetScale() - 1.0f;
			var localHeigh = m_LocalHeight;
			float cameraHeight = height + localHeigh;
			return cameraHeight;
		}
		#region エフェクト

		/// <summary>
		/// 付属するエフェクトの設定
		/// </summary>
		/// <param name="particleName">使用するエフェクトのラベル</param>
		/// <param name="objectName">設定するオブジェクト名</param>
		/// <param name="flag">生成するか</param>
		/// <param name="target">親にするオブジェクト</param>
		public cMbParticleController SetAccompanyEffect(string particleName, string objectName , bool flag, Transform target)
		{
			// Passing false is the removal path: the existing child with objectName is destroyed
			// and null is returned. Nothing is created either when particles are disabled for the
			// battle scene.
			if(flag && cSceneControllerBattleMain.EnableParticle)
			{
				var particle = CommonSettings_InstantiateReservedParticle(particleName, this.gameObject);

				if(particle != null)
				{
					// The particle goes under the actor first, then under target through
					// CSTransform.SetParentNoChangeLocalTransform. It is renamed to objectName so
					// the is*, show* and destroy lookups can find it later by name.
					particle.transform.parent = transform;
					if(target != null)
					{
						// 場所をくっつける
						CSTransform.SetParentNoChangeLocalTransform(particle.gameObject, target.gameObject, true);
					}
					particle.transform.name = objectName;
				}
				return particle;
			}
			else
			{
				// 消してしまう
				var obj = CSTransform.SearchObjectChildFromName(this.gameObject,objectName);
				if(obj != null)
				{
					Destroy(obj);
				}
				return null;
			}
		}

		/// <summary>
		/// The "down" effect uses LABEL_STUN_OBJECT, and the "stun" effect further below uses
		/// LABEL_SWOON_OBJECT.
		/// </summary>
		public bool isSetDownEffect()
		{
			return CSTransform.SearchObjectChildFromName(this.gameObject,LABEL_STUN_OBJECT) != null;
		}

		/// <summary>
		/// ダウン状態のエフェクト生成
		/// </summary>
		/// <param name="flag">状態を見る為の比較地</param>
		public void SetDownEffect(bool flag)
		{
			// Creation is skipped while the child already exists, which prevents duplicates. A
			// false flag always passes and removes it. Both this and SetStunEffect anchor to
			// StunRoot.
			if( flag == false || isSetDownEffect() == false){
				SetAccompanyEffect ("Stun", LABEL_STUN_OBJECT, flag, StunRoot.transform);
			}
		}

		public bool isSetStunEffect()
		{
			return CSTransform.SearchObjectChildFromName(this.gameObject,LABEL_SWOON_OBJECT) != null;
		}

		/// <summary>
		/// スタン状態のエフェクトの生成
		/// </summary>
		/// <param name="flag">状態を見る為の比較値</param>
		public void SetStunEffect(bool flag)
		{
			if( flag == false || isSetStunEffect() == false){
				SetAccompanyEffect("Swoon", LABEL_SWOON_OBJECT, flag, StunRoot.transform);
			}
		}

		/// <summary>
		/// バースト状態のエフェクトの生成
		/// </summary>
		/// <param name="flag">状態を見る為の比較値</param>
		public void SetBurstEffect(bool flag)
		{
			// There is no existence check here, so each true call spawns another burst child.
			SetAccompanyEffect("Burst",LABEL_BURST_OBJECT,flag,transform);
		}

		/// <summary>
		/// オーラ状態のエフェクト生成
		/// </summary>
		/// <param name="flag"></param>
		public void SetAuraEffect(bool flag)
		{
			var particle = SetAccompanyEffect("Aura",LABEL_AURA_OBJECT,flag,transform);
			if(particle != null)
			{
				// If the spine bone is found, the aura is moved under it so it follows the body's
				// animation instead of the actor root.
				var pos = CSTransform.SearchObjectFromName(this.gameObject, "Bip001 Spine1");
				if(pos != null)
				{
					CSTransform.SetParentNoChangeLocalTransform(particle.gameObject,pos,true);
				}
			}
		}

		/// <summary>
		/// オーラ状態のエフェクトを消去
		/// </summary>
		public virtual void destroyAuraEffect()
		{
			// Removes only the object found under LABEL_AURA_OBJECT.
			var obj = CSTransform.SearchObjectFromName(this.gameObject, LABEL_AURA_OBJECT);
			if(obj != null)
			{
				Destroy(obj);
			}
		}

		/// <summary>
		/// 単発エフェクトの表示
		/// </summary>
		/// <param name="particleName">エフェクトのラベル</param>
		/// <param name="target">親のオブジェクト</param>
		/// <param name="objectName">名前の変更</param>
		public cMbParticleController DisplayOneShotEffect(string particleName, Transform target = null , string objectName = "")
		{
			if(!cSceneControllerBattleMain.EnableParticle)
			{
				return null;
			}

			// Empty labels do nothing; a null label is not caught here.
			if(particleName == string.Empty){ return null; }// エフェクトラベルが空文字なら処理を終了
			
			if(objectName == string.Empty)
			{
				// Example: "Bind" with no name gives a child named "Bind_Effect".
				objectName = particleName + "_Effect";
			}

			var particle = CommonSettings_InstantiateReservedParticle(particleName, this.gameObject);

			if(particle != null)
			{
				particle.transform.parent = transform;
				if(target != null)
				{
					// 場所をくっつける
					CSTransform.SetParentNoChangeLocalTransform(particle.gameObject, target.gameObject,true);
				}
				particle.transform.name = objectName;
			}
			
			return particle;
		}
		
		/// <summary>
		/// Each of these wrappers plays one fixed effect label under the default child name.
		/// </summary>
		public void DisplayBuffEffect()
		{
			DisplayOneShotEffect("StatusUP");
		}
		
		public void DisplayBanActionEffect()
		{
			DisplayOneShotEffect("ATK_Anti");
		}

		public void DisplayAntiActionEffect()
		{
			DisplayOneShotEffect("ATK_Cancel");
		}
		
		public void DisplayBindEffect()
		{
			DisplayOneShotEffect("Bind");
		}
		
		public void DisplayPoisonEffect()
		{
			DisplayOneShotEffect("Poison1");
		}
		
		public void DisplayHeavyPoisonEffect()
		{
			DisplayOneShotEffect("Poison2");
		}
		
		public void DisplayCureNegativeStatusEffect()
		{
			DisplayOneShotEffect("NegaRecover");
		}
		
		public void DisplayErasePositiveStatusEffect()
		{
			DisplayOneShotEffect("PosiOff");
		}
		
		public void DisplayConfusionEffect()
		{
			DisplayOneShotEffect("Confusion");
		}
		
		public void DisplayFuryEffect()
		{
			DisplayOneShotEffect("Fury");
		}
		
		public void DisplayStatusDownEffect()
		{
			DisplayOneShotEffect("StatusDown");
		}
		
		public void DisplayAbsorptionEffect()
		{
			DisplayOneShotEffect("Absorb");
		}
		
		public void DisplayReflexEffect()
		{
			DisplayOneShotEffect("Reflect");
		}
		
		public void DisplayWeaknessEffect()
		{
			DisplayOneShotEffect("Weakness");
		}

		public void DisplayHealHPEffect(int level)
		{
			// Only levels 0 to 4 are accepted; other values do nothing.
			if (level < 0 || level > 4)
				return;

			// Example: level 2 becomes "HealLv03". The format pads to two digits, so the names run
			// from "HealLv01" to "HealLv05".
			DisplayOneShotEffect("HealLv" + string.Format("{0:00}", level + 1));
		}
		
		/// <summary>
		/// 祝詞発動時のエフェクト
		/// </summary>
		public virtual void DisplayAdventEffect()
		{
		}
		
		/// <summary>
		/// スキル発生時のエフェクト
		/// </summary>
		public virtual void DisplayWarpEffect()
		{
		}
		
		public virtual void DisplayWarpBackEffect()
		{
		}

		/// <summary>
		/// チャクラの余りを再分配した際の演出
		/// </summary>
		/// <param name="element">チャクラの色</param>
		public void DisplayChakraOutEffect(eElement element)
		{
			if (ParentScene != null)
			{
				// ParentScene is used as a cSceneControllerBattleMain without a check; any other
				// scene type would make scene null.
				var scene = ParentScene as cSceneControllerBattleMain;
				var uiMain = scene.UIMain;

				var neckobj = cUtility.SearchObjectFromName("Bip001 Pelvis", this.gameObject);

				// The UI particle starts at the world position of the bone named "Bip001 Pelvis"
				// on this actor.
				var effect = uiMain.CreateUIParticleFromWorld("UE_CKG01", neckobj.transform.position);

				// それぞれ出現時間を遅らせる
				for (int i = 0; i < 5; i++)
				{// 全員に対してのチャクラみせる
					// Checks five team slots; slots that are empty, have no samurai or hold a dead
					// one get no particle.
					var order = uiMain.GetSamuraiTeamOrder(i);
					if (order != null)
					{
						if (order.Samurai != null)
						{
							if (!order.Samurai.IsDead)
							{
								// Each monitor is a new root object that carries the path from the
								// burst to that team member's object.
								GameObject obj = new GameObject("ChakraParticleMonitor" + i);

								var chakraParticle = obj.AddComponent<cMbChakraParticleMonitor>();
								chakraParticle.m_From = effect.transform.position;
								chakraParticle.m_To = order.Object.transform.position;
								// Example: slot 3 starts after 0.3 s.
								chakraParticle.m_delay = VALUE_FLASH_WAIT * i;
								chakraParticle.main = uiMain;
								chakraParticle.m_index = i;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// チャクラを貰った時の演出
		/// </summary>
		/// <param name="element"></param>
		public void DisplayChakraGetEffect(eElement element, int num = 0)
		{
		}
		/// <summary>
		/// チャクラ貰う瞬間の光演出
		/// </summary>
		/// <param name="elements">複数のチャクラが集まっていたら複数演出</param>
		public void DisplayChakraGetEffect(ArrayList elements)
		{
		}
		/// <summary>
		/// チャクラを貰った後の残演出
		/// </summary>
		/// <param name="element"></param>
		public void DisplayChakraGetAfterEffect(eElement element)
		{
		}

		#endregion

		/// <summary>
		/// ターン消化演出中
		/// </summary>
		protected virtual void updateGetChakra()
		{
			// オーバーライドして使ってください
		}

		/// <summary>
		/// 待機
		/// </summary>
		/// <param name="sec">待機する秒数</param>
		/// <returns></returns>
		protected bool wait(float sec = 0.16666667f)
		{
			// All callers share the one m_Time counter. Returns true while still waiting, and
			// false once sec has passed; the counter resets to zero at that moment.
			m_Time += Time.deltaTime;
			if (m_Time >= sec)
			{
				m_Time = 0f;
				return false;
			}
			return true;
		}

		#region 遅延処理関数
		/// <summary>
		/// 遅延処理を開始する
		/// </summary>
		/// <param name="sec">遅延秒数</param>
		public void StartDelay(float sec)
		{
			m_DelayTimer = sec;
			m_DelayTimerOver = false;
			
			// A zero delay ends at once. A negative one ends on the next updateDelayTimer.
			if( m_DelayTimer == 0f ){
				m_DelayTimerOver = true;
			}

		}
		/// <summary>
		/// 遅延処理が終了しているかを返すためのもの
		/// </summary>
		/// <returns>遅延処理が終了しているか true:終了 false:終了していない</returns>
		public bool IsEndDelay()
		{
			return m_DelayTimerOver;
		}

		/// <summary>
		/// 遅延処理を回す為のメソッド
		/// </summary>
		public void updateDelayTimer()
		{
			// 遅延処理が終了していない場合、秒数を減らし続ける
			if( m_DelayTimerOver == false ){
				m_DelayTimer -= Time.deltaTime;
				// When the timer expires, m_DelayTimerOver stays true, so Dead(true) runs only
				// once per StartDelay for a dead actor.
				if( m_DelayTimer <= 0f ){
					m_DelayTimer = 0f;
					m_DelayTimerOver = true;
					if( m_Dead ){
						Dead(true);
					}
				}
			}
		}
		#endregion

		#region 死亡設定

		/// <summary>
		/// 死亡させる
		/// isGetaway が真なら逃亡フラグも立てる
		/// </summary>
		/// <param name="isGetaway"></param>
		public virtual void SetDead(bool isGetaway = false, float delay = 0.5f)
		{
	        // If the controller has a clip named "Dead", the state of that name is played and the
	        // clip length replaces the delay argument; otherwise the argument, 0.5 s by default,
	        // is used.
	        foreach( AnimationClip anim in Anim.runtimeAnimatorController.animationClips )
	        {
	            if( anim.name == "Dead" )
	            {
	            	Anim.Play("Dead");
	            	delay = anim.length;
	            	break;
	            }
	        }
			// 死んだ時のアニメーションが終わってから初期化
			StartDelay(delay);
			// Setting m_Dead also stops updateMove, blocks OnDemoMoveOn and keeps Show and
			// showBody(true) from showing the actor.
			m_Dead = true;
			if( isGetaway ){
				m_Getaway = true;
			}
		}

		public virtual void Dead( bool effect = true )
		{
			
		}

		public virtual void Escape()
		{
			
		}

		/// <summary>
		/// 死亡からの復活
		/// </summary>
		public virtual void Resurrection()
		{
			// Only the dead flag is cleared; m_Getaway stays set until BattleInit.
			m_Dead = false;
		}

		#endregion

		#region 位置調整関数
		
		/// <summary>
		/// 移動の終了設定
		/// </summary>
		private void updateMoveEnd(){
			if(!m_Move){
				// The speed curve lasts for one move only, so it must be set again before each
				// OnDemoMoveOn.
				m_ActionMove = Vector3.zero;
				m_MoveSpeedRate = null;
			}
		}

		/// <summary>
		/// 前に進める処理 internal
		/// </summary>
		private void updateMove_imp()
		{
			// 移動値

			float delt = m_MoveReverse ? ( m_MoveTimeMax - m_MoveTime ) : ( m_MoveTime );
			
			float next;

			if( m_MoveSpeedRate != null )
			{
				// The curve is sampled at the elapsed fraction from 0 to 1, and its output is
				// taken as the fraction of the distance covered.
				next = m_MoveSpeedRate.Evaluate( delt / m_MoveTimeMax );
			}
			else
			{
				next = (delt / m_MoveTimeMax);
			}

			// Each frame adds only the change in covered fraction since the last frame, so the
			// offset builds up step by step.
			delt = next - m_MoveF;
			
			m_MoveF = next;

			Vector3 amount = Vector3.zero;
			if(m_MoveTimeMax > 0.0f)
			{
				// Example: origin (0,0,-4), target (0,0,1), 1 s, no curve. At 0.25 s the fraction
				// is 0.25, 1.25 is added to z, and the position is z -2.75. A duration of zero or
				// less adds nothing.
				amount = (m_AttackDistance - m_ActionStartPosition) * delt;
			}
			
			// 間合いまでの移動ベクトルを加算
			m_ActionMove += amount;
			
			var pos = m_ActionStartPosition + m_ActionMove;
			
			// The parent is moved, not this object, so the actor needs a parent transform.
			transform.parent.position = pos;
		}

		/// <summary>
		/// 前に進める処理
		/// </summary>
		protected virtual void updateMove()
		{
			// 死亡の場合は移動しない
			if( m_Dead ){ return; }
			// 移動処理をする
			if( m_Move )
			{
				m_MoveTime += Time.deltaTime;
				if(m_MoveTime >= m_MoveTimeMax)
				{
					// The last frame is clamped to the full duration, so a linear move ends
					// exactly on the target.
					m_MoveTime = m_MoveTimeMax;
					m_Move = false;
				}
				updateMove_imp();
				updateMoveEnd();
			}
		}

		/// <summary>
		/// デモ：移動距離の設定：移動制限無効、大きさに関係なく移動させる
		/// </summary>
		/// <param name="distance">攻撃側の間合い位置設定</param>
		public virtual void OnDemoSetMoveDistanceNoScale(float distance)
		{
			SetMoveDistance(distance, false);
		}

		/// <summary>
		/// デモ：移動距離の設定
		/// </summary>
		/// <param name="distance">攻撃側の間合い位置設定</param>
		public virtual void OnDemoSetMoveDistance(float distance)
		{
			SetMoveDistance(distance);
		}

		/// <summary>
		/// デモ：移動先の位置を直接設定
		/// </summary>
		/// <param name="position">移動先の位置</param>
		public virtual void OnDemoSetMovePosition(Vector3 position)
		{
			// The target is a world position. The origin is the current world position, and the
			// accumulated offset is cleared.
			ActionStartPosition = this.gameObject.transform.position;
			m_AttackDistance = position;
		}

		/// <summary>
		/// 移動距離の設定
		/// </summary>
		/// <param name="distance">攻撃側の間合い位置設定</param>
		/// <param name="scaleFlag">大きさに関係なく移動</param>
		public virtual void SetMoveDistance(float distance, bool scaleFlag = true)
		{
			// The origin is the current world position. The target only changes when the demo is
			// an animation listener with a TargetNode.
			ActionStartPosition = this.gameObject.transform.position;

			var demo = this.Demo as aMbBattleDemoCameraAnimationListener;
			if(demo != null && demo.TargetNode != null)
			{
				if(demo.TargetNode.Actor == null)
				{
					// This only logs a warning; the target is still computed from
					// m_AttackPosition.
					UnityEngine.Debug.LogWarning("target actor is not found! : "+demo.TargetNode);
				}
				
				var currentScale = 1f;
				if(scaleFlag)
				{
					Vector3 localScale = transform.localScale;
					currentScale = CSVector.arithmeticMean(localScale);
				}

				var absolute = Vector3.Distance(m_ActionStartPosition, m_AttackPosition);
				if(absolute != 0.0f)
				{
					// Stops distance times scale short of the attack position. Example: origin z
					// -4, attack z 2, distance 2: at scale 1, t = (6-2)/6 ≈ 0.667, target z 0; at
					// scale 1.5, t = 0.5, target z -1.
					var delta = (absolute - distance*currentScale) / absolute;
					
					// Vector3.Lerp clamps t to [0,1]. A stop distance longer than the gap gives
					// the origin, and a negative one gives the attack position.
					m_AttackDistance = Vector3.Lerp(m_ActionStartPosition, m_AttackPosition, delta);
				}
				else
				{
					// When origin and attack position coincide, the attack position is used so
					// there is no division by zero.
					m_AttackDistance = m_AttackPosition;
				}
			}
		}

		/// <summary>
		/// デモ：移動時間の設定
		/// </summary>
		/// <param name="time"></param>
		public virtual void OnDemoSetMoveTime( float time )
		{
			m_MoveTimeMax = (float)time;
			// The elapsed time is rewound as well; OnDemoMoveOn rewinds it again when the move
			// starts.
			m_MoveTime = 0f;
		}

		/// <summary>
		/// デモ：移動速度の設定
		/// </summary>
		/// <param name="time"></param>
		public virtual void OnDemoSetMoveSpeedRate(AnimationCurve curve)
		{
			m_MoveF = 0f;
			// The covered fraction is rewound so the first step of the curve counts from zero.
			m_MoveSpeedRate = curve;
		}

		/// <summary>
		/// デモ：移動開始
		/// </summary>
		public virtual void OnDemoMoveOn()
		{
			if( m_Dead ){ return; }
			// 死後の場合は移動しない
			if( m_MoveRotate )
			{
				// With rotation allowed, the actor turns toward AttackPosition before moving.
				OnDemoLookTarget();
			}
			m_MoveTime = 0f;
			m_Move = true;
			m_MoveF = 0f;
		}
		
		/// <summary>
		/// デモ：移動終了
		/// </summary>
		public virtual void OnDemoMoveOff()
		{
			if(m_Move)
			{
				// Jumps to the end: the final step runs at full duration, so the actor lands on
				// the target before the move is stopped.
				m_MoveTime = m_MoveTimeMax;
				updateMove_imp();
				
				// 一時的に移動を制限する処理で挟む
				m_Move = false;
				updateMoveEnd();
			}
		}
		
		/// <summary>
		/// 移動モードの設定
		/// </summary>
		/// <param name="reverse"></param>
		/// true：バックで移動する
		/// false：通常で移動する
		public virtual void OnDemoMoveMode(int reverse)
		{
			// Any value above 0 selects backward movement.
			m_MoveReverse = (reverse <= 0) ? false : true;
		}
		
		/// <summary>
		/// デモ：移動時の回転可/不可設定
		/// </summary>
		/// <param name="isrot"></param>
		public virtual void OnDemoSetMoveRotationFlag(int isrot)
		{
			// Any value above 0 lets the actor turn toward the target when a move starts.
			m_MoveRotate = (isrot <= 0) ? false : true;
		}

		/// <summary>
		/// デモ：移動時にターゲットを見る
		/// </summary>
		public virtual void OnDemoLookTarget()
		{
			//スタンド単体再生時にdemoeditor用処理
			if( ParentScene == null && m_DemoEditorInitialize == false )
			{
				// Runs once when there is no parent scene. It captures the current pose as start
				// position and rotation, then takes AttackPosition from the demo's target node.
				// That setter also recomputes the move target.
				m_DemoEditorInitialize = true;
				StartPosition = this.gameObject.transform.position;
				StartRotation = this.gameObject.transform.rotation;
				var demo = this.Demo as aMbBattleDemoCameraAnimationListener;
				if(demo != null)
				{
					if(demo.TargetNode.Actor == null)
					{
						UnityEngine.Debug.LogWarning("target actor is not found! : "+demo.TargetNode);
					}
					AttackPosition = demo.TargetNode.transform.position;
				}
				else
				{
					UnityEngine.Debug.LogWarning("Demo is null");
				}
			}
			
			var lookrot = Quaternion.LookRotation(AttackPosition - this.gameObject.transform.position);
			// Clearing the x and z quaternion components leaves only y and w, a turn about the
			// vertical axis, so the actor faces the target without tilting.
			lookrot.x = 0;
			lookrot.z = 0;
			this.gameObject.transform.rotation = lookrot;
		}

		/// <summary>
		/// デモ：回転の初期化
		/// </summary>
		public virtual void OnDemoResetRotation()
		{
			this.gameObject.transform.rotation = StartRotation;
		}
		#endregion

		#region 右手武器表示　左手武器表示
		
		/// <summary>
		/// 関連武器表示制御 左 
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showWeaponL(bool flag)
		{
			// The main weapon renderer shows only if the call, this side's stored flag and the
			// body all say visible.
			bool disp = ( flag && m_WeaponDispLeft && m_BodyDisp );
			Renderer rend = Settings.GetRenderer(LABEL_WEAPON_L_RENDERER);
			if(rend != null)
			{
				rend.enabled = disp;
			}
			
			Settings.FuncRendererProcess(LABEL_WEAPON_L_RENDERER
				, ( Renderer r, string label )=> {
					if(r != null ){
						// Each renderer passed to the callback for this label also needs its
						// m_RendererDisp entry to be true; a missing entry counts as visible.
						bool parts = disp 
							&& ( m_RendererDisp.ContainsKey(label) == false || (bool)m_RendererDisp[label] == true );
						r.enabled = parts;
					}
			});
		}

		public virtual void OnDemoShowWeaponL()
		{
			// The flag is stored first, so later showBody calls keep this side's choice.
			m_WeaponDispLeft = true;
			showWeaponL(true);
		}
		
		public virtual void OnDemoHideWeaponL()
		{
			m_WeaponDispLeft = false;
			showWeaponL(false);
		}
		
		/// <summary>
		/// 関連物表示制御 右 
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showWeaponR(bool flag)
		{
			bool disp = ( flag && m_WeaponDispRight && m_BodyDisp );
			Renderer rend = Settings.GetRenderer(LABEL_WEAPON_R_RENDERER);
			if(rend != null)
			{
				rend.enabled = disp;
			}
			
			Settings.FuncRendererProcess(LABEL_WEAPON_R_RENDERER
			    , ( Renderer r, string label )=> {
				if(r != null ){
					bool parts = disp 
						&& ( m_RendererDisp.ContainsKey(label) == false || (bool)m_RendererDisp[label] == true );
					r.enabled = parts;
				}
			});
		}
		
		public virtual void OnDemoShowWeaponR()
		{
			m_WeaponDispRight = true;
			showWeaponR(true);
		}
		
		public virtual void OnDemoHideWeaponR()
		{
			m_WeaponDispRight = false;
			showWeaponR(false);
		}
		#endregion
		
		#region 影と特殊エフェクトとエトセトラで見える部分を消すモノ
		/// <summary>
		/// 影の表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showShadow(bool flag)
		{
			// Needs both the call flag and the stored shadow flag. Only the MeshRenderer is
			// switched; the object stays active.
			var disp = ( flag && m_ShadowDisp );
			var shadow = CSTransform.SearchObjectChildFromName(this.gameObject, LABEL_SHADOW_OBJECT);
			if(shadow != null)
			{
				var shadowRender = shadow.GetComponent<MeshRenderer>();
				shadowRender.enabled = disp;
			}
		}
		
		public virtual void OnDemoShowShadow()
		{
			m_ShadowDisp = true;
			showShadow(true);
		}
		
		public virtual void OnDemoHideShadow()
		{
			m_ShadowDisp = false;
			showShadow(false);
		}

		public virtual void OnDemoShadowModeNoAction()
		{
			changeShadowMode(cMbActorShadow.eMode.NoAction);
		}

		public virtual void OnDemoShadowModeComeWith()
		{
			changeShadowMode(cMbActorShadow.eMode.ComeWith);
		}
		
		private void changeShadowMode(cMbActorShadow.eMode mode)
		{
			// FindChild looks only among direct children for the shadow root.
			Transform root = this.gameObject.transform.FindChild(LABEL_SHADOW_ROOT_OBJECT);
			if(root != null)
			{
				var shadow = root.GetComponent<cMbActorShadow>();
				if(shadow != null)
				{
					shadow.Mode = mode;
				}
			}
		}


		/// <summary>
		/// 専用クラスでオーバーライドして使う事
		/// 本体の消えている間調整とかに使われます
		/// </summary>
		/// <param name="isshow"></param>
		public virtual void showSpecialEffect(bool isshow)
		{
		}

		/// <summary>
		/// 各エフェクトの表示制御
		/// </summary>
		/// <param name="obj">制御するオブジェクト</param>
		/// <param name="flag">状態の返依</param>
		protected virtual void showEffect(GameObject obj, bool flag)
		{
			if(obj != null ){
				// Effects are switched by active state, not by renderer, so any running particle
				// state goes with them.
				CSTransform.SetSafeActive(obj, flag);
			}
		}

		/// <summary>
		/// ダウンエフェクトの表示制御
		/// </summary>
		/// <param name="flag">状態の返依</param>
		protected virtual void showDownEffect(bool flag)
		{
			// A missing effect child is simply skipped.
			var downObj = CSTransform.SearchObjectChildFromName(this.gameObject,LABEL_STUN_OBJECT);
			if(downObj != null)
			{
				showEffect(downObj, flag);
			}
		}

		/// <summary>
		/// スタンエフェクトの表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showStunEffect(bool flag)
		{
			var stunObj = CSTransform.SearchObjectChildFromName(this.gameObject,LABEL_SWOON_OBJECT);
			if(stunObj != null)
			{
				showEffect(stunObj, flag);
			}
		}

		/// <summary>
		/// バーストエフェクトの表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showBurstEffect(bool flag)
		{
			var burstObj = CSTransform.SearchObjectChildFromName(this.gameObject, LABEL_BURST_OBJECT);
			if(burstObj != null)
			{
				showEffect(burstObj, flag);
			}
		}

		/// <summary>
		/// オーラエフェクトの表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showAuraEffect(bool flag)
		{
			var auraObj = CSTransform.SearchObjectChildFromName(this.gameObject, LABEL_AURA_OBJECT);
			if(auraObj != null)
			{
				showEffect(auraObj, flag);
			}
		}

		/// <summary>
		/// レア度のエフェクトの表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showParticleEffect(bool flag)
		{
			foreach(var rp in Settings.ReservedParticleList)
			{
				// Entries without a node are skipped.
				if(rp == null || rp.Node == null)
				{
					continue;
				}

				var objectList = this.gameObject.GetComponentsInChildren<Transform>(true);
				foreach(var obj in objectList)
				{
					// Matches descendants, inactive ones included, whose name equals the prefab
					// name, and switches every renderer beneath each match.
					if(obj.name != rp.ParticlePrefab.name)
					{
						continue;
					}

					var currentRendererObjectList = obj.GetComponentsInChildren<Renderer>(true);
					foreach(var currentRendererObject in currentRendererObjectList)
					{
						currentRendererObject.enabled = flag;
					}
				}
			}
		}

		/// <summary>
		/// エトセトラの表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showEtc(bool flag)
		{
			string label = LABEL_ETC_RENDERER;
			// Needs the call flag, the stored etc flag and the body all visible.
			bool disp = ( flag && m_EtcDisp && m_BodyDisp );
			Renderer rend = Settings.GetRenderer(label);
			if(rend != null)
			{
				rend.enabled = disp;
			}
			
			Settings.FuncRendererProcess(label
			      , ( Renderer r, string l )=> {
				if(r != null ){
					bool parts = disp 
						&& ( m_RendererDisp.ContainsKey(l) == false || (bool)m_RendererDisp[l] == true );
					r.enabled = parts;
				}
			});
		}
		
		public virtual void OnDemoShowEtc()
		{
			m_EtcDisp = true;
			showEtc(true);
		}
		
		public virtual void OnDemoHideEtc()
		{
			m_EtcDisp = false;
			showEtc(false);
		}
		#endregion

		#region 隠しオブジェクト表示・非表示
		/// <summary>
		/// 隠しオブジェクト表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showHiddenItem(bool flag)
		{
			string label = LABEL_HIDDEN_RENDERER;
			bool disp = ( flag && m_BodyDisp );
			// The first value seen for a label becomes its stored state in showRendererLabel. A
			// label first met while hidden therefore stays hidden on later shows until
			// OnDemoShowRendererLabel.
			showRendererLabel(disp, label);
			
			foreach(cRenderer ren in Settings.RendererListRuntime)
			{
				// Covers every runtime label that starts with "Hdn", as well as the bare label.
				if( ren.Label.StartsWith(label) == true )
				{
					showRendererLabel(disp, ren.Label);
				}
			}
		}

		public virtual void OnDemoHideHiddenItemAll()
		{
			string label = LABEL_HIDDEN_RENDERER;
			// The show branches below never run, so every label starting with "Hdn" is stored as
			// false and hidden.
			bool disp = false;
			if(disp)
			{
				OnDemoShowRendererLabel(label);
			}
			else
			{
				OnDemoHideRendererLabel(label);
			}
			
			foreach(cRenderer ren in Settings.RendererListRuntime)
			{
				if( ren.Label.StartsWith(label) == true )
				{
					if(disp)
					{
						OnDemoShowRendererLabel(ren.Label);
					}
					else
					{
						OnDemoHideRendererLabel(ren.Label);
					}
				}
			}
		}
		
		/// <summary>
		/// 武器非表示の隠しオブジェクトを非表示
		/// </summary>
		public override void OnShowWeaponHiddenItemAll( bool flag )
		{
			bool disp = flag;
			
			// Each "Buki_L_Hdn" and "Buki_R_Hdn" renderer is switched, and its label's stored
			// state is overwritten, so later weapon visibility passes keep to this choice.
			Settings.FuncRendererProcess("Buki_L_Hdn"
			                                     , ( Renderer r, string l )=> {
				if(r != null ){
					r.enabled = disp;
					m_RendererDisp[l] = disp;
				}
			});
			Settings.FuncRendererProcess("Buki_R_Hdn"
			                                     , ( Renderer r, string l )=> {
				if(r != null ){
					r.enabled = disp;
					m_RendererDisp[l] = disp;
				}
			});
		}
		
		/// <summary>
		/// 特定オブジェクトの表示制御
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="label"></param>
		protected virtual void showRendererLabel(bool flag, string label)
		{
			Renderer ren = Settings.GetRenderer(label);
			if(ren != null){
				// A label with no renderer is left out of the table. The first flag seen becomes
				// the stored state.
				if( m_RendererDisp.ContainsKey(label) == false ){
					m_RendererDisp.Add(label, flag);
				}
				// Visible only when both the call flag and the stored state are true.
				ren.enabled = ( flag && (bool)m_RendererDisp[label] );
			}
		}

		public override void OnDemoShowRendererLabel(string label)
		{
			if( m_RendererDisp.ContainsKey(label) == false ){
				m_RendererDisp.Add(label, true);
			}else{
				// Stores true, then shows the label whether or not the body is currently shown.
				m_RendererDisp[label] = true;
			}
			showRendererLabel(true, label);
		}

		public override void OnDemoHideRendererLabel(string label)
		{
			if( m_RendererDisp.ContainsKey(label) == false ){
				m_RendererDisp.Add(label, false);
			}else{
				// The stored false keeps this label hidden through later showBody(true) calls.
				m_RendererDisp[label] = false;
			}
			showRendererLabel(false, label);
		}

		public override void OnDemoShowWeaponRendererLabel(string label)
		{
			// Example: label "Hdn" gives "Buki_L_Hdn" and "Buki_R_Hdn".
			string wl = "Buki_L_"+label;
			string wr = "Buki_R_"+label;
			
			if( m_RendererDisp.ContainsKey(wl) == false ){
				m_RendererDisp.Add(wl, true);
			}else{
				m_RendererDisp[wl] = true;
			}
			if( m_RendererDisp.ContainsKey(wr) == false ){
				m_RendererDisp.Add(wr, true);
			}else{
				m_RendererDisp[wr] = true;
			}
			
			// Both labels are stored as true, but each shows only while the body and that weapon
			// side are visible.
			showRendererLabel(m_BodyDisp && m_WeaponDispLeft, wl);
			showRendererLabel(m_BodyDisp && m_WeaponDispRight, wr);
		}

		public override void OnDemoHideWeaponRendererLabel(string label)
		{
			OnDemoHideRendererLabel("Buki_L_"+label);
			OnDemoHideRendererLabel("Buki_R_"+label);
		}
		
		#endregion

		#region 表示状態の取得
		/// <summary>
		/// 本体が表示されているか
		/// </summary>
		public virtual bool IsShow()
		{
			// Reports only the main body renderer; a missing renderer counts as hidden.
			if(Settings.GetRenderer(LABEL_BODY_RENDERER) == null)
			{
				return false;
			}
			return Settings.GetRenderer(LABEL_BODY_RENDERER).enabled;
		}
		#endregion

		/// <summary>
		/// 自身の表示制御
		/// </summary>
		/// <param name="flag"></param>
		protected virtual void showBody(bool flag)
		{
			// Showing is refused for a dead actor and while the appearance component has faded
			// alpha to zero. Hiding always proceeds.
			if( flag && m_Dead ){
				return;
			}			
			var appearance = this.gameObject.GetComponent<cMbControlActorAppearance>();
			if(appearance != null)
			{
				if(appearance.Alpha <= 0f)
				{
					if(flag) { return; }
				}
			}
			
			string label = LABEL_BODY_RENDERER;
			bool disp = flag;
			Renderer rend = Settings.GetRenderer(label);
			if(rend != null)
			{
				rend.enabled = disp;
			}
			
			Settings.FuncRendererProcess(label
			     , ( Renderer r, string l )=> {
				if(r != null ){
					// Body parts follow the same per-label rule as weapons: a missing entry, or
					// one set to true, lets them show.
					bool parts = disp 
						&& ( m_RendererDisp.ContainsKey(l) == false || (bool)m_RendererDisp[l] == true );
					r.enabled = parts;
				}
			});
				
			// Must be set before the calls below, because the weapon, etc and hidden-item passes
			// read m_BodyDisp.
			m_BodyDisp = disp;

			// The same flag goes to every attached visual; each one then applies its own stored
			// flag.
			showShadow(flag);
			showWeaponL(flag);
			showWeaponR(flag);
			showDownEffect(flag);
			showStunEffect(flag);
			showBurstEffect(flag);
			showAuraEffect(flag);
			showSpecialEffect(flag);
			showEtc(flag);
			showParticleEffect(flag);
			showHiddenItem(flag);
		}
		
		public virtual void OnDemoShowBody()
		{
			showBody(true);
		}
		
		public virtual void OnDemoHideBody()
		{
			showBody(false);
		}

		public virtual void OnDemoShowBodyWithoutEffect()
		{
			// Same call as OnDemoShowBody, so attached effects are switched too.
			showBody(true);
		}
		
		public virtual void OnDemoHideBodyWithoutEffect()
		{
			// Same call as OnDemoHideBody, so effects are hidden as well.
			showBody(false);
		}
		
		public virtual void OnDemoShowReset()
		{
			showBody(true);
			// Backward-move mode is cleared on every show reset.
			m_MoveReverse = false;
		}

		#region ダメージモーション
		/// <summary>
		/// ダメージモーションの設定
		/// </summary>
		/// <param name="motion"></param>
		/// <returns></returns>
		private string getDamageMotionName( eDamageMotion motion )
		{
		    switch( motion )
		    {
		    case eDamageMotion.Forward:
		        return LABEL_MOTION_DAMAGE2;
		    case eDamageMotion.Back:
		        return LABEL_MOTION_DAMAGE;
		    case eDamageMotion.Random:
				float rand = UnityEngine.Random.value;
				// Random picks either damage state with even odds on each call.
				if( rand < 0.5f ){
					return LABEL_MOTION_DAMAGE;
				}else{
					return LABEL_MOTION_DAMAGE2;
				}
		    case eDamageMotion.None:
		        return LABEL_MOTION_IDLE;
		    default:
		        break;
		    }
		    return LABEL_MOTION_IDLE;
		}
		/// <summary>
		/// ダメージ制御の詳細処理
		/// </summary>
		/// <param name="Label"></param>
		private void OnDemoDamage_imp(string Label)
		{
			// this.Demo is used as a cMbBattleDemoCameraEventListener without a null check.
			cMbBattleDemoCameraEventListener Demo = this.Demo as cMbBattleDemoCameraEventListener;

			// Without a BattleCalc, a hit always lands, is never critical and uses the reserved
			// element.
			bool hit = true;
			bool critical = false;
			eElement element = m_ReserveHitEffectElement;

			if( Demo.BattleCalc != null )
			{
				// "Intercept" uses the target checks; the all-out labels always hit without a
				// critical; "Pursuit" uses the pursuit checks; every other label uses the normal
				// checks for this actor's IndexBattleMain.
				if( Label == "Intercept" ){
					hit = Demo.BattleCalc.isHitTarget();
					critical = Demo.BattleCalc.isCriticalTarget();
				}else if( Label == "AllOutAttack" || Label == "AllOutAttackLast" ){
					hit = true;
					critical = false;
				}else if( Label == "Pursuit" ){
					hit = Demo.BattleCalc.isPursuitHit( IndexBattleMain );
					critical = Demo.BattleCalc.isPursuitCritical( IndexBattleMain );
				}else{
					hit = Demo.BattleCalc.isHit( IndexBattleMain );
					critical = Demo.BattleCalc.isCritical( IndexBattleMain );
				}
				if( m_isReserveHitEffect ){
					element = m_ReserveHitEffectElement;
				}else{
					element = Demo.BattleCalc.getElement();
				}
			}

			if( hit )
			{
				// SE 再生
				cSoundManager.GetInstance().PlaySE("se136");

				#region カメラの振動設定
				var t_Demo = Demo as cMbBattleDemoCameraEventListener;
				if (t_Demo != null)
				{
					t_Demo.OnApplyCameraShakePublic();
				}
				#endregion

				// ダメージモーション
				Anim.Play( getDamageMotionName(m_DamageMotion) );

				// Effects show when the demo allows them or when an element has been reserved.
				if( Demo.EnableHitEffect || m_isReserveHitEffect )
				{
					DisplayHitEffect(element);
				}

				if( critical )
				{
					var t_Demo2 = Demo as cMbBattleDemoCameraEventListener;
					// A critical adds a 0.1 s flash and a second sound effect.
					t_Demo2.GenericUI.Flash(VALUE_FLASH_WAIT, 0.0f);
					cSoundManager.GetInstance().PlaySE("se180");
				}
			}
			else
			{
				// ダメージを受けない場合モーション再生しない
				m_DamageMotion = eDamageMotion.None;
			}
			// The reservation is used up here whether the hit landed or not.
			m_isReserveHitEffect = false;
		}

		/// <summary>
		/// デモ：大ダメージモーション制御
		/// </summary>
		/// <param name="Label"></param>
		public virtual void OnDemoDamage(string Label)
		{
			// Back maps to the "Damage" state, and Forward in OnDemoDamage2 maps to "Damage2".
			m_DamageMotion = eDamageMotion.Back;
			OnDemoDamage_imp( Label );
		}

        /// <summary>
        /// デモ：小ダメージモーション制御
        /// </summary>
        /// <param name="Label"></param>
        public virtual void OnDemoDamage2(string Label)
        {
			m_DamageMotion = eDamageMotion.Forward;
			OnDemoDamage_imp( Label );
		}

        /// <summary>
        /// デモ：ランダムダメージモーション制御
        /// </summary>
        /// <param name="Label"></param>
        public virtual void OnDemoDamageRandom(string Label)
        {
			m_DamageMotion = eDamageMotion.Random;
			OnDemoDamage_imp( Label );
		}
		/// <summary>
		/// デモ：必殺技で追加した属性エフェクトを発動
		/// </summary>
		/// <param name="element"></param>
		public void OnReserveHitEffect(eElement element)
		{
			// Reserves the element for the next OnDemoDamage* call only.
			m_isReserveHitEffect = true;
			m_ReserveHitEffectElement = element;
		}
		#endregion

        #region Mechanimの初期化設定

        /// <summary>
        /// デモ：すべてのアクターのローカル位置をリセット
        /// </summary>
        public virtual void OnDemoResetActorPositionAll()
        {
            if (ParentScene != null)
            {
                var scene = ParentScene as cSceneControllerBattleMain;
                // Resets every actor through the battle scene; without a parent scene nothing
                // happens.
                scene.ResetActorPositionAll(true);
            }
        }

        /// <summary>
        /// デモ：Mechanimの初期化 ステートクリア
        /// </summary>
        public virtual void OnDemoMechanimReset() { }

        /// <summary>
        /// デモ：Mechanimの初期化　ステートを走らせない
        /// (StateMachine Behaviour で呼び出す場合それ中に OnDemo*** を読んではならない)
        /// </summary>
        public virtual void OnDemoMechanimForceReset()
        {
            // 他の影響を受けない状態になる為
            Anim.Play("Idle");
        }

        /// <summary>
        /// デモ：Mechanimの初期化 次のフレームでステートリセットを行う
        /// </summary>
        public virtual void OnDemoMechanimStateReset()
        {
            // Sets State to 1 now. FixedUpdate sets it back to 0 on the next step, so the Animator
            // sees a short pulse.
            SetMechanimStateId(1);
        }

		/// <summary>
		/// ステートの番号の設定
		/// </summary>
		/// <param name="stateId"></param>
		protected virtual void SetMechanimStateId(int stateId)
		{
			m_MechanimStateId = stateId;
			int hashid = Animator.StringToHash("State");
			// The field and the Animator parameter are kept equal so FixedUpdate can tell whether
			// a reset is pending.
			Anim.SetInteger(hashid, m_MechanimStateId);
		}

		#endregion

		#region モーションの管理関数

		/// <summary>
		/// 指定モーションの再生 (モーション名指定)
		/// </summary>
		public virtual void OnDemoPlayIdle()
		{
			Anim.Play("Idle");
		}

		/// <summary>
		/// 指定モーションの再生 (モーション名指定)
		/// </summary>
		public virtual void OnDemoPlay(string name)
		{
			Anim.Play( name );
		}

		#endregion

		#region パーティクル

        /// <summary>
        /// パーティクルの生成(主にアニメーションイベントで生成してはいけないもの)
        /// </summary>
        /// <param name="label"></param>
        public override void OnInstantiateCommonSettingParticle(string label)
        {
            if (this.Demo != null)
            {
                // With a demo attached, the particle is only made while the demo plays and
                // particles are enabled, and it is added to the demo's list. Without a demo, the
                // base class handles it.
                if (this.Demo.IsPlaying && cSceneControllerBattleMain.EnableParticle)
                {
                    this.Demo.ParticleControllerList.Add(CommonSettings_InstantiateReservedParticle(label, this.gameObject));
                }
            }
            else
            {
                base.OnInstantiateCommonSettingParticle(label);
            }
        }

        /// <summary>
        /// パーティクルの生成
        /// </summary>
        /// <param name="label"></param>
        public override void OnInstantiateReservedParticle(string label)
        {
            if (this.Demo != null)
            {
                // Unlike the method above, this one does not check EnableParticle before creating.
                if (this.Demo.IsPlaying)
                {
                    this.Demo.ParticleControllerList.Add(InstantiateReservedParticle(label));
                }
            }
            else
            {
                base.OnInstantiateReservedParticle(label);
            }
        }
		#endregion

		#region ボーン取得、装備制御

		/// <summary>
		/// 左側のボーンを取得
		/// </summary>
		/// <returns></returns>
		public GameObject GetBukiNodeLeft()
		{
			// The hand dummy objects are found by name.
			var ret = SearchObjectFromName(LABEL_HAND_L_OBJECT);
			return ret;
		}

		/// <summary>
		/// 右側のボーンを取得
		/// </summary>
		/// <returns></returns>
		public GameObject GetBukiNodeRight()
		{
			var ret = SearchObjectFromName(LABEL_HAND_R_OBJECT);
			return ret;
		}

		/// <summary>
		/// 左側に武器をくっつける
		/// </summary>
		/// <param name="weapon"></param>
		public void BindBukiLeft(aMbActorControllerCommonWeapon weapon)
		{
			// Only keeps the reference; visibility is set separately through OnDemoShowWeaponL and
			// OnDemoHideWeaponL.
			m_WeaponLeft = weapon;
		}

		/// <summary>
		/// 右側に武器をくっつける
		/// </summary>
		/// <param name="weapon"></param>
		public void BindBukiRight(aMbActorControllerCommonWeapon weapon)
		{
			m_WeaponRight = weapon;
		}
		#endregion

		#region スケーリング
		/// <summary>
		/// スケールの設定
		/// </summary>
		/// <param name="scale"></param>
		public void setScale( float scale )
		{
			this.Scale = scale;
			// Uniform scale keeps GetScale, which reads the transform, equal to Scale.
			this.gameObject.transform.localScale = new Vector3(
				scale, scale, scale );
		}
		#endregion

		public void SetExecuterOneOnOnePosition()
		{
			// The cMbBattlePoint is expected on this object's great-grandparent.
			GameObject _containerSamurai = this.gameObject.transform.parent.parent.parent.gameObject;
			
			if(_containerSamurai == null) 
				return;
			
			cMbBattlePoint _cMbBattlePoint = _containerSamurai.GetComponent<cMbBattlePoint>();

			if(_cMbBattlePoint == null) 
				return;
			
			_cMbBattlePoint.SetExecuterOneOnOnePosition(this.GetScale());
			// The attack position becomes the world position of the node "Enemy0/Samurai0" in that
			// battle point.
			m_AttackPosition = _cMbBattlePoint.GetTargetNode("Enemy0/Samurai0").transform.position;
		}

		/// <summary>
		/// ターゲットオブジェクトを生成する
		/// </summary>
		/// <param name="target_ab">外部から読み込んだアセットバンドル</param>
		/// <returns>オブジェクトを参照する為の返値</returns>
		public GameObject createTarget(cAssetBundle target_ab)
		{
			var obj = Instantiate(target_ab.Object) as GameObject;

			// The fixed name lets getTargetMark find the object later. It is created inactive at
			// unit local scale.
			obj.name = LABEL_TARGET_OBJECT;
			CSTransform.SetParentNoChangeLocalTransform(obj, this.gameObject, true);
			obj.transform.localScale = Vector3.one;
			CSTransform.SetSafeActive(obj, false);

			return obj;
		}

		/// <summary>
		/// 生成したターゲットオブジェクトの情報を得る
		/// </summary>
		/// <returns></returns>
		public GameObject getTargetMark()
		{
			// FindChild looks only among direct children, so a mark moved deeper is not found.
			var obj = this.gameObject.transform.FindChild(LABEL_TARGET_OBJECT);

			if(obj == null)
			{
				return null;
			}

			return obj.gameObject;
		}

		/// <summary>
		/// 敵味方を判別するもの
		/// </summary>
		/// <param name="target_ab"></param>
		/// <returns></returns>
		public GameObject createActiveMark(cAssetBundle target_ab)
		{
			var obj = Instantiate(target_ab.Object) as GameObject;

			// Named so getActiveMark can find it among direct children; it also starts inactive.
			obj.name = LABEL_ACTIVEMARK_OBJECT;
			CSTransform.SetParentNoChangeLocalTransform(obj, this.gameObject, true);
			obj.transform.localScale = Vector3.one;
			CSTransform.SetSafeActive(obj, false);

			return obj;
		}

		/// <summary>
		/// 生成したターゲットオブジェクトの情報を得る
		/// </summary>
		/// <returns></returns>
		public GameObject getActiveMark()
		{
			var obj = this.gameObject.transform.FindChild(LABEL_ACTIVEMARK_OBJECT);

			if(obj == null)
			{
				return null;
			}

			return obj.gameObject;
		}

		/// <summary>
		/// ヒットエフェクト表示
		/// </summary>
		/// <param name="element"></param>
		protected void DisplayHitEffect(eElement element)
		{
			switch (element)
			{
			case eElement.Fire:
				// Each listed element gets its own hit label at HitRoot; any other element gets
				// the "BE_Hit00" default.
				DisplayOneShotEffect("BE_Hit01", HitRoot.transform);
				break;
			case eElement.Water:
				DisplayOneShotEffect("BE_Hit02", HitRoot.transform);
				break;
			case eElement.Thunder:
				DisplayOneShotEffect("BE_Hit04", HitRoot.transform);
				break;
			case eElement.Wind:
				DisplayOneShotEffect("BE_Hit03", HitRoot.transform);
				break;
			case eElement.Light:
				DisplayOneShotEffect("BE_Hit05", HitRoot.transform);
				break;
			case eElement.Dark:
				DisplayOneShotEffect("BE_Hit06", HitRoot.transform);
				break;
			default:
				DisplayOneShotEffect("BE_Hit00", HitRoot.transform);
				break;
			}
		}

		public cMbActorKusariJoint searchKusariJoint()
		{
			// A found joint is cached. A null result is not, so the search repeats on every call
			// until a joint exists.
			if(m_KusariJoint != null) return m_KusariJoint;

			cMbActorKusariJoint joint = null;
	
			cUtility.GameObjectRecursiveProcessFromParent( this.gameObject, ( GameObject obj ) => { 
				var p = obj.GetComponent<cMbActorKusariJoint>();
				if(p != null){
					// If several objects carry the component, the last one visited is kept.
					joint = p;
				}
			});

			m_KusariJoint = joint;

			return joint;
		}

		public void setupKusariJoint()
		{
			var joint = searchKusariJoint();

			if(joint != null) {
				// Every kusari collider in the actor's hierarchy is added to the joint's Collider
				// list.
				cUtility.GameObjectRecursiveProcessFromParent( this.gameObject, ( GameObject obj ) => { 
					var p = obj.GetComponent<cMbActorKusariCollider>();
					if(p != null){
						joint.Collider.Add(p);
					}
				});
			}

		}

		protected void OnInterruptDemo(string demoName, eInterruptBattleDemoPlayMode mode)
		{
			// ParentScene is used as a cSceneControllerBattleMain without a check.
			var scene = ParentScene as cSceneControllerBattleMain;
			scene.InterruptDemoPlay(demoName,mode);
		}

		/// <summary>
		/// 文字復帰演出開始
		/// </summary>
		public void OnInterruptReturnDemo()
		{
			if(m_ReturnDemoName == null || m_ReturnDemoName == string.Empty)
			{
				return;
			}

			// Plays the stored demo in Reverse mode; a null or empty name does nothing.
			OnInterruptDemo(m_ReturnDemoName, eInterruptBattleDemoPlayMode.Reverse);
		}

		/// <summary>
		/// 骨自動制御を制御可能にする
		/// </summary>
		public void OnEnableAutoBone()
		{
			if(m_AutoBoneManager != null)
			{
				// Has no effect when no cAutoBoneManager was found in Start.
				m_AutoBoneManager.Stop = false;
			}
		}

		/// <summary>
		/// 骨自動制御を制御不能にする
		/// </summary>
		public void OnDisableAutoBone()
		{
			if(m_AutoBoneManager != null)
			{
				m_AutoBoneManager.Stop = true;
			}
		}

		/// <summary>
		/// 全部で3種類のアクターのうちのくの一が文字描く時の画面演出で使われる　掛け声を終えた後のカメラアニメーションを探すためのもの
		/// </summary>
		/// <param name="cameraNumber"></param>
		/// <returns></returns>
		public Transform SearchKunoichiCutInCameraParameter(int cameraNumber)
		{
			// Example: camera number 2 searches for "KunoichiCutInCameraParameter2".
			// GetComponentsInChildren without true skips inactive objects, and the first match is
			// returned.
			string objectName = "KunoichiCutInCameraParameter" + cameraNumber.ToString();
			
			Transform[] cutInCameraParameterObject = this.GetComponentsInChildren<Transform>();
			
			foreach (Transform cutInCameraParameter in cutInCameraParameterObject)
			{
				if (cutInCameraParameter.name == objectName)
					return cutInCameraParameter;
			}
			
			return null;
		}

		public GameObject getCenterNode()
		{
			return this.gameObject;
		}

		public void BattleInit()
		{
			// Restores the local position, and passing false destroys the down and stun effects.
			// The getaway flag is cleared, but m_Dead is left unchanged.
			ResetLocalPosition();
			SetDownEffect(false);
			SetStunEffect(false);
			m_Getaway = false;
		}

		public void playReflectDamage(eElement element)
		{
			// Always plays the "Damage" state, the hit effect and the sound. There are no hit or
			// critical checks, and the damage loop is not touched.
			Anim.Play( getDamageMotionName(eDamageMotion.Back) );

            DisplayHitEffect(element);

 			// SE 再生
			cSoundManager.GetInstance().PlaySE("se136");
		}


		public void createWeapon(UnityEngine.Object ab_object,cWeaponData weapon_data, aSceneController scene, eLayer layer)
		{
			cResourceManager _manager = cResourceManager.GetInstance();
			
			// Both sides use the same object and controller name, so each side gets its own
			// separate instance.
			var controllerName = weapon_data.ActorController;
			
			if(weapon_data.isAttachableLeft())
			{
				aMbActorControllerCommonWeapon _weapon = (aMbActorControllerCommonWeapon)_manager.InstantiatePrefabActor(
					ab_object ,
					cResourceManager.eActorScene.Battle,
					null,
					controllerName,
					scene,//ここでNullにすると面倒な事になる
					layer,
					string.Empty,
					1.0f
				);
				
				_weapon.AttachToLeft(this);
				
				// The weapon's initial visibility goes through OnDemoShowWeaponL or
				// OnDemoHideWeaponL, so the stored side flag is set too.
				if(weapon_data.isShowableLeftInit())
				{
					this.OnDemoShowWeaponL();
				}
				else
				{
					this.OnDemoHideWeaponL();
				}
			}
			
			if(weapon_data.isAttachableRight())
			{
				aMbActorControllerCommonWeapon _weapon = (aMbActorControllerCommonWeapon)_manager.InstantiatePrefabActor(
					ab_object ,
					cResourceManager.eActorScene.Battle,
					null,
					controllerName,
					scene,//ここでNullにすると面倒な事になる
					layer,
					string.Empty,
					1.0f
				);
				
				_weapon.AttachToRight(this);
				
				if(weapon_data.isShowableRightInit())
				{
					this.OnDemoShowWeaponR();
				}
				else
				{
					this.OnDemoHideWeaponR();
				}
			}
			// 出るべきでない部品がいたら消す
			OnShowWeaponHiddenItemAll(false);
		}
	}
}
