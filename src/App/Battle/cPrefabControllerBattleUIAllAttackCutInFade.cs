/*
 * Times a short fade step after the all-party attack. CreateFromObject clones a given object under
 * the UI root and attaches it to this controller. Show arms the timer, and Update advances it only
 * while the controller is initialized, started and not playing; after TIME_MAX it sets IsFinished.
 */
namespace Samurai.App.Battle
{
	using Samurai.UI;
	using GameObject = UnityEngine.GameObject;

	///////////////////////////////////////////////////////////////////////////////
	/** 
	 * 必殺コマンドのフェードアウト
	 */
	public class cPrefabControllerBattleUIAllAttackCutInFade : aPrefabController
	{
		public cPrefabControllerBattleUIAllAttackCutInFade(aSceneController parentScene) : base(parentScene)
		{
		}

		private float m_Timer;
		private bool m_Started;
		private bool m_Finished;

		private const float TIME_MAX   = 0.5f;

		public void CreateFromObject(GameObject src)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			GameObject obj = GameObject.Instantiate(src) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(obj, cUtility.GetRoot(eLayer.UI), true);
            rm.AttachPrefabUI(obj, this, eLayer.UI);
		}

		public override void Show(float delay = 0.0f)
		{
			base.Show(delay);
			m_Started = true;
			m_Finished = false;
		}

		public override void Awake()
		{
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if(IsInitialize == false)
				return;

			if( IsPlaying == true )
				return;

			if( m_Started == false )
				return;

			if( m_Finished == false )
			{
				// The check runs before the increment, so IsFinished turns true one frame after
				// the timer reaches TIME_MAX.
				if( m_Timer >= TIME_MAX )
					m_Finished = true;

				m_Timer += UnityEngine.Time.deltaTime;
			}
		}

		public bool IsFinished { get { return m_Finished; } }
	}
}
