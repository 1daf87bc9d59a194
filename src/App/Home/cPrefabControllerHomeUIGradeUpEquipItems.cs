/*
 * Runs the grade-up effect on a samurai actor and then starts the grade-up cut-in. Create keeps
 * the samurai and a second cSamurai built from it, loads particle settings, and instantiates the
 * prefab. Exec shows the screen, spawns two particle effects, and tweens the actor before hiding
 * it. StartCutIn queues cPrefabControllerHomeUIGradeUp.ExecGradeUp with both samurai objects, and
 * WaitEndCutIn steps that queue until it ends. OnDestroy frees the particle settings and their
 * asset.
 */
#define USE_DEBUG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIGradeUpEquipItems:aPrefabController
	{
		//パーティクルの表示位置
		private const int EFFECT_X = -54;
		private const int EFFECT_Y = -220;
		
		
		/// <summary>
		/// These values are applied only as the final local position of the front particle. Both
		/// particles are spawned at EFFECT_X/EFFECT_Y.
		/// </summary>
		private const int EFFECT_X2 = -54;
		private const int EFFECT_Y2 = -500;

		private cSoResource m_ParticlesAsset;
		private cSoCommonSettings m_Particles;
		
		private cSamurai m_Samurai_old;
		private cSamurai m_Samurai;

		/// <summary>
		/// This holds the cut-in coroutine that StartCutIn queues and WaitEndCutIn advances.
		/// </summary>
		ArrayList m_CutInCoroutine = new ArrayList();

		private cMbActorControllerCommonSamurai m_SamuraiActor;
		/// <summary>
		/// This must be set before Exec; otherwise executionGradeUpEffect does nothing.
		/// </summary>
		public cMbActorControllerCommonSamurai SamuraiActor {
			set{ m_SamuraiActor = value; }
			get{ return m_SamuraiActor; }
		}
		
		public cPrefabControllerHomeUIGradeUpEquipItems(aSceneController parentScene):base(parentScene)
		{
		}
		
		public IEnumerator Create(cSamurai samurai)
		{
			m_Samurai = samurai;
			// The second object is built from the given samurai and is passed to the cut-in as its
			// previous state.
			m_Samurai_old = new cSamurai(samurai, false);

			#region アセット取得
			cMbResourceAsyncLoader loader = ResourceManager.LoadSoAsync("UI/Home/Home001");
			
			while (loader.IsLoading)
				yield return null;
			
			m_ParticlesAsset = loader.SoResource;
			m_Particles = m_ParticlesAsset.So as cSoCommonSettings;
			// The particle settings are initialized before the loader is released. OnDestroy then
			// uninitializes the settings and releases the asset.
			yield return cGameManager.StartCoroutine(m_Particles.Initialize());
			
			loader.Release();

			#endregion

			#region プレハブ（タッチエフェクトUIエリアで実行不可なのでここに描く）

			cResourceManager resourceManager = this.ParentScene.ResourceManager;
			cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIGradeUpEquipItems");
			while(assetBundle.IsLoading)
			{
				yield return null;
			}
			// The prefab is instantiated last, after the particles are ready for Exec.
			resourceManager.InstantiatePrefabUI(assetBundle.Object,this,eLayer.UI_Over);
			assetBundle.Unload(false);
			#endregion
	}

		//唐草パーティクル準備
		private void createUIParticleFromPosition()
		{
			//カメラを設定
			UnityEngine.Camera targetCamera = cUtility.GetRootCamera(eLayer.UIEffect3D);
			//3DのUIParticleLayerを指定（カメラを指定しても相対位置は変わらない）
			cMbParticleController ui3DParticle = m_Particles.InstantiateReservedParticleUI("GradeUP",EFFECT_X,EFFECT_Y, targetCamera);
			// The position is set again after spawning, so the particle ends at EFFECT_X/EFFECT_Y
			// in local space.
			Vector3 vec3 = new Vector3(EFFECT_X,EFFECT_Y);
			ui3DParticle.transform.localPosition = vec3;
		}
		//グレードアップパーティクル準備
		private void createUIParticleFromPosition_front()
		{
			//カメラを設定
			UnityEngine.Camera targetCamera = cUtility.GetRootCamera(eLayer.UIEffect3D_Over);
			//3DのUIParticleLayerを指定（カメラを指定しても相対位置は変わらない）
			cMbParticleController ui3DParticle = m_Particles.InstantiateReservedParticleUI("GradeUP_front",EFFECT_X,EFFECT_Y, targetCamera);
			// The front particle is spawned on the over-layer camera, then moved to
			// EFFECT_X2/EFFECT_Y2.
			Vector3 vec3 = new Vector3(EFFECT_X2,EFFECT_Y2);
			ui3DParticle.transform.localPosition = vec3;
		}

		private IEnumerator executionGradeUpEffect()
		{
			if (m_SamuraiActor == null) {
				yield break;
			}
			
			// The curve eases from 0 to 1 over 0.15 seconds, which matches the tween durations
			// below.
			AnimationCurve curve = AnimationCurve.EaseInOut(0.0f, 0.0f, 0.15f, 1.0f);
			
			// 成長情報が反映されたらTweenアニメーション
			Samurai.UI.cMbUIInOutAnimationTween tweenItem = Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();
			
			// 成長前の“ゲームオブジェクト”のスケール、Position情報
			Vector3 defaultScale = m_SamuraiActor.gameObject.transform.localScale;
			Vector3 defaultPosition = m_SamuraiActor.gameObject.transform.localPosition;
			
			// 成長前の情報をアップさせるTweenScale
			TweenScale outTripScale = m_SamuraiActor.gameObject.AddComponent<TweenScale>();
			outTripScale.enabled = false;
			outTripScale.duration = 0.15f;
			outTripScale.animationCurve = curve;
			outTripScale.from = defaultScale;
			// Width grows 10% and the other axes grow 5%. For example, a scale of 1 becomes (1.1,
			// 1.05, 1.05).
			outTripScale.to = new Vector3(defaultScale.x * 1.1f, defaultScale.y * 1.05f, defaultScale.z * 1.05f);
			outTripScale.AddOnFinished(delegate(){
				outTripScale.ResetToBeginning();
				m_SamuraiActor.changeAlpha(0.6f, 1.0f);
			});
			
			TweenPosition outTripPosition = m_SamuraiActor.gameObject.AddComponent<TweenPosition>();
			outTripPosition.enabled = false;
			outTripPosition.duration = 0.15f;
			outTripPosition.animationCurve = curve;
			outTripPosition.from = defaultPosition;
			// The actor rises by 10% of the absolute value of its y. For example, a y of -200
			// moves to -180.
			outTripPosition.to = new Vector3(defaultPosition.x, defaultPosition.y + Mathf.Abs(defaultPosition.y * 0.1f), defaultPosition.z);
			outTripPosition.AddOnFinished(delegate(){
				outTripPosition.ResetToBeginning();
			});
			
			tweenItem.TimeOut = 1.0f;
			// When the show group fires, both tweens restart from the beginning and the actor goes
			// fully transparent. The scale tween's finish callback then sets the alpha with 0.6
			// and 1.0.
			yield return cGameManager.StartCoroutine(tweenItem.PlayShowGroupSync(delegate(){
				outTripScale.ResetToBeginning();
				outTripPosition.ResetToBeginning();
				
				outTripScale.PlayForward();
				outTripPosition.PlayForward();
				
				m_SamuraiActor.changeAlpha(0.0f, 0.0f);
			}, 0.0f));
			
			// This waits out the 0.15 s tweens before the actor is hidden.
			yield return new WaitForSeconds(0.15f);
			m_SamuraiActor.Hide();
		}

		// 表示をさせる
		public IEnumerator Exec()
		{
			while(!IsInitialize)
			{
				yield return null;
			}

			Show();
			createUIParticleFromPosition();
			createUIParticleFromPosition_front();
			
			yield return cGameManager.StartCoroutine(executionGradeUpEffect());

			Hide();
		}

		public void StartCutIn()
		{
			// cCoroutine.Pool adds the cut-in to m_CutInCoroutine instead of running it here.
			cCoroutine.Pool(cPrefabControllerHomeUIGradeUp.ExecGradeUp(ParentScene, m_Samurai, m_Samurai_old), m_CutInCoroutine);
		}

		public IEnumerator WaitEndCutIn()
		{
			// The queued cut-in is advanced once per frame until cCoroutine.Run reports that
			// nothing is left.
			while(cCoroutine.Run(m_CutInCoroutine))
				yield return null;
		}

		#region 削除
		// 削除
		public override void OnDestroy()
		{
			if (m_Particles != null)
			{
				m_Particles.Uninitialize();
				m_Particles = null;
			}
			if (m_ParticlesAsset != null)
			{
				m_ParticlesAsset.Release();
				m_ParticlesAsset = null;
			}
		}
		#endregion

		public override void Awake()
		{
			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		// 更新
		public override void Update()
		{
			if (!IsInitialize) {
				return;
			}
			
			if (!IsPlaying) {
				
			}
		}
	}
}
