/*
 * Shows the PvP win or lose judgment. Create loads and instantiates the UI prefab, Awake finds the
 * animated Judgement object, and SetWinOrLose sets its animator parameters. Update plays the win
 * or lose sound once the animator reaches the matching state; after the in-animation ends, it
 * counts m_Time down from 3 seconds, and Press becomes true when that count reaches zero.
 */
using System.Collections;
using Samurai.Sound;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.PVP
{
	public class cPrefabControllerPVPUIPvPJudgment : aPrefabController
	{
		private bool m_WinFlag;
		private cMbUIControlButton m_Button;
		private GameObject m_SwitchObject;
    
		private bool m_PlayedSe;
		private int m_StateJudgment_Win;
		private int m_StateJudgment_Lose;
    
		/// <summary>
		/// At 60 fps the countdown takes about 180 frames once IsPlaying has gone false.
		/// </summary>
		private float m_Time = 3.0f;

		public cPrefabControllerPVPUIPvPJudgment(aSceneController parentScene) : base(parentScene) { }

		public bool Press { get { return m_Time <= 0.0f; } }

		public void SetWinOrLose(bool winFlag,bool timeOver) 
		{
			m_WinFlag = winFlag;
			SwitchWinOrLose(timeOver);
		}

		private void SwitchWinOrLose(bool timeOver)
		{
			// Does nothing if Awake has not yet found the Judgement object; PvPJudgment is set to
			// 0 for a win and 1 for a loss.
			if (m_SwitchObject == null) { return; }
			Animator anim = m_SwitchObject.GetComponent<Animator>();
			int hash = Animator.StringToHash("PvPJudgment");
			anim.SetInteger(hash, m_WinFlag ? 0 : 1);
			hash = Animator.StringToHash("timeOver");
			anim.SetBool(hash, timeOver);
		}

		private void PlaySe()
		{
			// m_PlayedSe makes the sound play only once; until the animator is in one of the two
			// judgment states, each call just checks again.
			if (m_PlayedSe == true) { return; }

			Animator anim = m_SwitchObject.GetComponent<Animator>();
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash == m_StateJudgment_Win)
			{
				cSoundManager.GetInstance().PlaySE("se1060");
				m_PlayedSe = true;
			}
			else if(state.fullPathHash == m_StateJudgment_Lose)
			{
				cSoundManager.GetInstance().PlaySE("se1061");
				m_PlayedSe = true;
			}
		}

		/// <summary>
		/// 非同期処理.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
        
			// ロード開始.
			cAssetBundle ab = rm.Load("UI/PVP/UIPvPJudgment");
			while (ab.IsLoading) {
				yield return null;
			}
        
			// プレハブから本体を生成.
			rm.InstantiatePrefabUI(ab.Object,this, eLayer.UI);
			// The bundle is unloaded right after the UI has been instantiated from its object.
			ab.Unload(false);
		}

		/// <summary>
		/// 同期処理.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_SwitchObject = indexer.getGameObject("Judgement");
			// Full-path hashes are computed once so that PlaySe can compare them with the current
			// state on every frame.
			m_StateJudgment_Win     = Animator.StringToHash("Base Layer.UIPvPJudgment_Win");
			m_StateJudgment_Lose    = Animator.StringToHash("Base Layer.UIPvPJudgment_Lose");
			ShowInit();
		}

		/// <summary>
		/// 非同期処理.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 同期処理.
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false) { return; }
			PlaySe();

			if (IsPlaying) {  return; }
			if (m_Time > 0.0f) { m_Time -= Time.deltaTime; }
		}
	}
}
