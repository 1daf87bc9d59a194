/*
 * Shows the enemy special-skill banner with the skill's name for a fixed three seconds. The create
 * coroutine loads the prefab from an asset bundle, instantiates it bound to this controller and
 * then calls SetupOnCreate, which finds the label and background. Both play and the execute
 * coroutine set the name and start the timer. Update counts the timer down and keeps the object
 * active only while time is left. execute waits until that countdown ends, and play returns at
 * once.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	///  敵の必殺時に出てくるアレです。
	/// </summary>
	public class cPrefabControllerBattleUIEnemySkillActivate : aPrefabController
	{
		private const float PLAYTIME_S = 3f;

		private UILabel m_skillName;
		private UISprite m_skillBG;
		private float m_playTime_s;

		public cPrefabControllerBattleUIEnemySkillActivate(aSceneController parentScene)
			: base(parentScene)
		{

		}

		// =========================================================
		// public/protected
		// =========================================================
		/// <summary>
		/// BattleScene.Start()の最後でオブジェクトを作ります
		/// </summary>
		public override void Awake()
		{
			this.ShowInit();
			m_Hide = false;
		}

		/// <summary>
		/// このオブジェクトを生成します（インスタンスには入りません）
		/// </summary>
		public IEnumerator create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			string prefabName	= "UIEnemySkillActivate";
			// Each stage of the load is awaited one frame at a time: first the directory, then the
			// asset by name. The asset is instantiated only after both are done.
			cAssetBundle ab = rm.LoadDirectory("UI/Battle", false, false);
			while (ab.IsLoading)
				yield return null;
			ab.LoadAssetAsync(new string[]{prefabName});
			while (ab.IsLoadingAssets)
				yield return null;
			this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName(prefabName), this, eLayer.UI, string.Empty);
			this.SetupOnCreate();
			// The bundle is released only after the instance and its widgets have been set up.
			ab.Unload(false);
		}

		/// <summary>
		/// Prefabを生成したときにやっておきたい初期化を行う
		/// </summary>
		public void SetupOnCreate()
		{
			// Label取得
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			this.m_skillName = indexer.getGameObject("SkillName").GetComponent<UILabel>();
			this.m_skillBG = indexer.getComponent<UISprite>("SkillBG");
		}

		/// <summary>
		/// Start
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			// 初期化完了していない、もしくはアニメーション中ならupdate中止
			if (IsInitialize == false)
			{
				return;
			}
			if (this.IsPlaying == true)
			{
				return;
			}

			// 時間経過処理
			if (m_playTime_s > 0f)
			{
				m_playTime_s -= Time.deltaTime;
				CSTransform.SetSafeActive(this.Object, (m_playTime_s > 0f));
			}
		}

		/// <summary>
		/// 演出開始（コルーチンで処理する）
		/// </summary>
		public IEnumerator execute(string skillName)
		{
			this.SetSkillName(skillName);
			m_playTime_s = PLAYTIME_S;
			// The loop ends only when Update lowers the timer, so execute waits longer while
			// IsPlaying is true or initialisation is unfinished. Unlike play, it does not call
			// Show.
			while (m_playTime_s > 0f)
				yield return null;
		}

		/// <summary>
		/// 演出開始（一瞬で処理する）
		/// </summary>
		public void play(string skillName)
		{
			this.SetSkillName(skillName);
			this.Show();
			m_playTime_s = PLAYTIME_S;
		}

		/// <summary>
		/// 表示
		/// </summary>
		public override void Show(float delay = 0f)
		{
			base.Show(delay);
		}

		/// <summary>
		/// 削除
		/// </summary>
		public override void OnDestroy()
		{
		}

		/// <summary>
		/// スキル名のセット
		/// </summary>
		public void SetSkillName(string skillName)
		{
			// Before SetupOnCreate has run, the label is null and the name is ignored.
			if (this.m_skillName == null)
			{
				return;
			}

			this.m_skillName.text = skillName;
			// The background's anchors are refreshed after the text changes.
			this.m_skillBG.UpdateAnchors();
		}
	}
}
