/*
 * Builds a test battle scene by loading the field, six player samurai, three enemy samurai and a
 * kunoichi, then waits until the scene is destroyed before asking for the next scene. Load runs
 * first as a coroutine: it waits for the base class to allow loading, loads each asset bundle,
 * instantiates actors one at a time, waits for each actor's related resources, places it with the
 * position, rotation and scale tables below, and finally calls LoadEnd. Exec then waits on
 * ExecWait, the show and hide hooks and IsDestroy in turn. Update stays idle until ExecWait is
 * set.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトルテストシーンコントローラー
	/// </summary>
	public class cSceneControllerBattleTest : aSceneController
	{
		/// <summary>
		/// Player-side samurai, filled in index order by Load with one entry per slot of
		/// c_SamuraiPosition.
		/// </summary>
		cMbActorControllerCommonSamurai[]	m_Actor = new cMbActorControllerCommonSamurai[6];
		cMbActorControllerCommonKunoichi	m_Kunoichi = new cMbActorControllerCommonKunoichi();
		/// <summary>
		/// Enemy samurai, filled by Load from index 0 using c_EnemySamuraiPosition.
		/// </summary>
		cMbActorControllerCommonSamurai[]	m_EnemyActor = new cMbActorControllerCommonSamurai[4];
		
		/// <summary>
		/// Player positions, matched to m_Actor by index: three pairs mirrored across x = 0 and set
		/// at negative z, with the outer pair furthest back.
		/// </summary>
		Vector3[]	c_SamuraiPosition =
					{	new Vector3(-3.25f, 0.0f, -5.5f),
						new Vector3(-2.00f, 0.0f, -4.5f),
						new Vector3(-0.75f, 0.0f, -4.0f),
						new Vector3( 0.75f, 0.0f, -4.0f),
						new Vector3( 2.00f, 0.0f, -4.5f),
						new Vector3( 3.25f, 0.0f, -5.5f),
					};
		
		/// <summary>
		/// Kunoichi position, centred at x = 0 and further back (z -6.25) than every samurai.
		/// </summary>
		Vector3	c_KunoichiPosition = new Vector3(0.0f, 0.0f, -6.25f);
		
		Vector3	c_KunoichiSizeRate = new Vector3(0.9f, 0.9f, 0.9f);
		
		/// <summary>
		/// Enemy positions at positive z across from the player line: one in front at the centre
		/// and two behind it on either side.
		/// </summary>
		Vector3[]	c_EnemySamuraiPosition =
					{	new Vector3( 0.0f, 0.0f,  4.0f),
						new Vector3(-2.0f, 0.0f,  6.0f),
						new Vector3( 2.0f, 0.0f,  6.0f),
					};
		
		/// <summary>
		/// A 180° turn about the vertical axis, so that enemies placed at positive z face back
		/// toward the player side.
		/// </summary>
		Quaternion	c_EnemySamuraiRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		
		/// <summary>
		/// Enemy scale is 1.5 on each axis, against 1.0 for player samurai and 0.9 for the
		/// kunoichi.
		/// </summary>
		Vector3	c_EnemySideSizeRate = new Vector3(1.5f, 1.5f, 1.5f);
		
		public cSceneControllerBattleTest() : base()
		{
		}
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Update()
		{
			// Until the base class sets ExecWait, base.Update is skipped entirely.
			if (this.ExecWait == false) {
				return;
			}
			
			base.Update();
		}
		
		public override System.Collections.IEnumerator Load()
		{
			while (this.LoadWait == false) {
				yield return null;
			}
			
			// フィールド読み込み.
			{
				// The field bundle is released right after its object has been instantiated, so
				// nothing later in Load depends on it.
				cAssetBundle ab = ResourceManager.Load("Field/No001/F001_Battle", false);
				while (ab.IsLoading == true) {
					yield return null;
				}
				ResourceManager.InstantiateField(ab.Object, Vector3.zero, Quaternion.identity, eLayer.Action3D, string.Empty);
				ab.Unload(false);
			}
			
			// サムライ読み込み.
			cAssetBundle assetSamurai = ResourceManager.Load("Actor/Samurai/samurai_001/samurai_0001", false);
			{
				// Both loads are started before either wait, so the prefab and the animator
				// controller load side by side.
				cAssetBundle abAC = ResourceManager.Load("AnimatorController/Samurai/samurai_0001", false);
				while (assetSamurai.IsLoading == true) {
					yield return null;
				}
				while (abAC.IsLoading == true) {
					yield return null;
				}
				
				for (int i = 0; i < 6; i++) {
					// If the prefab did not load, no player samurai is created and m_Actor keeps
					// its default entries.
					if (assetSamurai.Object == null) {
						break;
					}
					cMbActorControllerCommonSamurai obj = ResourceManager.InstantiatePrefabActor(assetSamurai.Object, cResourceManager.eActorScene.Battle, abAC.Object, "Battle.cMbActorControllerCommonSamurai", this, eLayer.Action3D, "Samurai" + i, 1.0f) as cMbActorControllerCommonSamurai;
					// Each actor loads its own battle resources, and the loop waits for them
					// before it places the actor and moves on, so actors are completed one after
					// another.
					obj.LoadRelatedResource(eActorCommonSetting.Battle);
					while (obj.IsLoading == true) {
						yield return null;
					}
					// 配置.
					this.m_Actor[i] = obj;
					this.m_Actor[i].transform.localPosition = this.c_SamuraiPosition[i];
				}
				
				// The enemy loop reuses the same prefab and animator controller bundles, which is
				// why they are unloaded only after both loops finish.
				for (int i = 0; i < 3; i++) {
					if (assetSamurai.Object == null) {
						break;
					}
					cMbActorControllerCommonSamurai obj = ResourceManager.InstantiatePrefabActor(assetSamurai.Object, cResourceManager.eActorScene.Battle, abAC.Object, "Battle.cMbActorControllerCommonSamurai", this, eLayer.Action3D, "EnemySamurai" + i, 1.0f) as cMbActorControllerCommonSamurai;
					obj.LoadRelatedResource(eActorCommonSetting.Battle);
					while (obj.IsLoading == true) {
						yield return null;
					}
					// 配置.
					this.m_EnemyActor[i] = obj;
					this.m_EnemyActor[i].transform.localPosition = this.c_EnemySamuraiPosition[i];
					this.m_EnemyActor[i].transform.localRotation = this.c_EnemySamuraiRotation;
					this.m_EnemyActor[i].transform.localScale = this.c_EnemySideSizeRate;
				}
				
				assetSamurai.Unload(false);
				abAC.Unload(false);
			}

			{
				// The kunoichi prefab and its battle animator controller are also loaded side by
				// side before the waits.
				cAssetBundle abKunoichi = ResourceManager.Load("Actor/Kunoichi/kunoichi_001/kunoichi_001", false);
				cAssetBundle abAC = ResourceManager.Load("AnimatorController/Kunoichi/ac_kunoichi_battle_001", false);
				while (abKunoichi.IsLoading == true) {
					yield return null;
				}
				while (abAC.IsLoading == true) {
					yield return null;
				}
				
				// くノ一キャラ設定.
				{
					cMbActorControllerCommonKunoichi obj = ResourceManager.InstantiatePrefabActor(abKunoichi.Object, cResourceManager.eActorScene.Battle, abAC.Object, "Battle.cMbActorControllerCommonKunoichi", this, eLayer.Action3D, "Kunoichi", 1.0f) as cMbActorControllerCommonKunoichi;
					obj.LoadRelatedResource(eActorCommonSetting.Battle);
					while (obj.IsLoading == true) {
						yield return null;
					}
					// 配置.
					this.m_Kunoichi = obj;
				}
				// Placement happens after the wait above, so position and scale are applied to the
				// fully loaded actor.
				this.m_Kunoichi.transform.localPosition = this.c_KunoichiPosition;
				this.m_Kunoichi.transform.localScale = this.c_KunoichiSizeRate;
				
				abKunoichi.Unload(false);
				abAC.Unload(false);
			}

			
			// LoadEnd is called only after every bundle has been processed and every actor placed.
			this.LoadEnd();
		}
		
		public override System.Collections.IEnumerator Exec()
		{
			while (this.ExecWait == false) {
				yield return null;
			}
			
			// ロードを待つ.
			while (this.IsFirstShowWait() == true) {
				yield return null;
			}
			
			// This coroutine stays here for the life of the scene and moves on only once IsDestroy
			// becomes true.
			while (this.IsDestroy == false) {
				yield return null;
			}
			
			while (this.IsLastHideWait() == true) {
				yield return null;
			}
			
			// The next scene is requested with an empty name once the hide wait has also ended.
			SceneManager.NextScene(string.Empty);
		}
		
		/// <summary>
		/// 最初の表示完了を待つ必要があるか.
		/// </summary>
		protected override bool IsFirstShowWait()
		{
			return false;
		}

		/// <summary>
		/// 終了時に消去が完了するのを待つ必要があるか.
		/// </summary>
		protected override bool IsLastHideWait()
		{
			return false;
		}
	}
}
