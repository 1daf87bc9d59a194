/*
 * Shows a samurai's status panel: a lock-state sprite, the fragment item count and button, and an
 * optional before-and-after stat change. Create loads and instantiates the prefab and applies at
 * once when a samurai is given. SetSamurai and ReqApply instead queue an apply that Update runs
 * after initialization. Easy mode comes from the constructor or from SetSimpleMode, and it hides
 * the lock button's parent, the soul notice and the fragment button. SetSamuraiOld keeps a copy of
 * a samurai, and ShowStatusChange uses that copy as the before state.
 */
using System.Collections;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailStatus : aPrefabController
	{
		private Common.cSamurai m_Samurai = null;
		private Common.cSamurai m_SamuraiOld = null;

		private Common.eWeaponType m_Weapon;

		private UI.cMbUIControlIndexer m_Indexer = null;

		private bool m_RqExit = false;

		private bool m_RqApply = false;
		/// <summary>
		/// Whether the next queued Apply also shows the change from m_SamuraiOld; Apply clears it
		/// after showing.
		/// </summary>
		private bool m_RqShowStatusChange = false;

        private bool m_IsEasy;



		UI.cMbUIControlButton m_BtFavo;
		UISprite m_BtFavoSprite;
		UILabel m_FragCount;
		cMbHomeGrowthDetailFragButton m_mbFragButton;

		UICommon.cMbUICommonSamuraiStatus m_mbSamuraiStatus = null;

		UnityEngine.GameObject m_Soul = null;	// 魂階位↑お知らせ


		public cMbHomeGrowthDetailFragButton FragButton { get { return this.m_mbFragButton; } }

		public cPrefabControllerHomeUIUnitGrowthDetailStatus(aSceneController parentScene,bool isEasy = false) : base(parentScene)
		{
			m_IsEasy = isEasy;
		}

		// Awakeは明示的に呼び出す。
		public override void Awake()
		{
			this.initObjects();

			ShowInit();
		}

		void initObjects()
		{
			m_Indexer = this.Object.GetComponent<UI.cMbUIControlIndexer>();

			m_BtFavo = m_Indexer.getComponent<UI.cMbUIControlButton>("Favo");
			m_BtFavoSprite = m_Indexer.getComponent<UISprite>("FavoSprite");
			m_FragCount = m_Indexer.getComponent<UILabel>("FragCount");

			m_mbFragButton = m_Indexer.getComponent<cMbHomeGrowthDetailFragButton>("mbFragButton");

			m_mbSamuraiStatus = m_Indexer.getComponent<UICommon.cMbUICommonSamuraiStatus>("mbSamuraiStatus");
			// The status component gets the parent scene only when the parent is
			// cSceneControllerHomeUnitGrowthDetail.
			if (ParentScene is cSceneControllerHomeUnitGrowthDetail)
			{
				m_mbSamuraiStatus.GrowthParent = (cSceneControllerHomeUnitGrowthDetail)ParentScene;
			}

			m_Soul = m_Indexer.getGameObject("Soul");
			if(m_Soul != null){
				CSTransform.SetSafeActive(m_Soul, !m_IsEasy);
			}
			CSTransform.SetSafeActive(this.Object, true);


			// Toggles the lock button's parent object rather than the button itself.
			CSTransform.SetSafeActive(CSTransform.GetParent(m_BtFavo.gameObject), !m_IsEasy);
		}

		public void SetSimpleMode(bool isSimple)
		{
			m_IsEasy = isSimple;
			CSTransform.SetSafeActive(CSTransform.GetParent(m_BtFavo.gameObject), !m_IsEasy);
			if(m_Soul != null){
				CSTransform.SetSafeActive(m_Soul, !m_IsEasy);
			}
		}


		// Startは原則的にはDirtyFlagを立てて、呼び出さないようにします。
		public override void Start()
		{
			InitializeEnd();
		}

		// Updateは原則的には行わず、必要なら継承先で定義します。
		public override void Update ()
		{
			if( IsInitialize == false ){
				return;
			}
			if( IsPlaying ){
				return;
			}

			// This class has no phase, so an exit request is only cleared.
			if( m_RqExit ){
				m_RqExit = false;
			}

			if( m_RqApply )
			{
				m_RqApply = false;
				Apply(m_RqShowStatusChange);
			}
		}

		public IEnumerator Create(Common.cSamurai sam, eLayer itemlayer)
		{

			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle ab = rm.Load("UI/Home/UIUnitGrowthDetailStatus", false);

			while( ab.IsLoading ) yield return null;

			rm.InstantiatePrefabUI(ab.Object, this, itemlayer, string.Empty);

			ab.Unload(false);

			m_Samurai = sam;

			if( m_Samurai != null){
				// Applies at once instead of queuing, using whatever diff flag was last requested.
				Apply(m_RqShowStatusChange);
			}
		}

		public void SetupSamurai(Common.cSamurai sam)
		{
			m_Samurai = sam;

			Apply(m_RqShowStatusChange);
		}

		void ReleaseObject()
		{

		}

		public override void OnDestroy()
		{
			ReleaseObject();
		}

		public void RequestExit(){
			m_RqExit = true;
		}

		public void SetSamurai(Common.cSamurai sam){
			m_Samurai = sam;
			m_RqApply = true;
		}

		// 見た目用情報のセット
		public void SetSamuraiOld(Common.cSamurai sam){

            if (sam == null)
            {
                m_SamuraiOld = null;
                return;
            }
			// セットしたサムライを改変されないようにコピーして持つ
			m_SamuraiOld = new Common.cSamurai(sam, false);
		}

		/// <summary>
		/// Both values take effect on the next Update, and a second call before then overrides
		/// show_diff.
		/// </summary>
		public void ReqApply(bool show_diff = false) {
			m_RqApply = true;
			m_RqShowStatusChange = show_diff;
		}

		public void Apply(bool show_diff = false)
		{
			Show(0);

			if(m_Samurai == null)
			{
				return;
			}

			if( m_Samurai.Favo )
			{
				this.m_BtFavoSprite.spriteName = "co_k_rock";
			}else{
				this.m_BtFavoSprite.spriteName = "co_k_unrock";
			}

			// The chosen sprite also becomes the button's normal sprite: co_k_rock when Favo is
			// set, co_k_unrock otherwise.
			this.m_BtFavo.button.normalSprite = this.m_BtFavoSprite.spriteName;

			// Sets the plain status with no before state; ShowStatusChange sets it again with
			// m_SamuraiOld when a diff is requested.
			m_mbSamuraiStatus.SetSamurai(m_Samurai, null);

			// 魂関連で非表示判定

			bool active = !m_IsEasy;
			CSTransform.SetSafeActive(m_mbFragButton.gameObject, active);

			var parentScene = ParentScene as cSceneControllerHomeUnitGrowthDetail;
			if( active == true && parentScene != null )
			{
				// The count falls back to 0 when the synth utility has no fragment item.
				int count = ( parentScene.SynthUtil.FragItem != null )? parentScene.SynthUtil.FragItem.Count : 0;
				this.m_FragCount.text = count.ToString();
			}
			// Runs only when the fragment button is visible and the parent is a growth detail
			// scene.
			if( active == true && parentScene != null )
			{
				this.m_mbFragButton.GrowthParent = parentScene;
				parentScene.SynthUtil.StartFragAdd(m_Samurai);
				this.m_mbFragButton.Apply();
			}
			if (show_diff)
			{
				// The flag is cleared after showing, so a later apply without a new request shows
				// no diff.
				ShowStatusChange();
				m_RqShowStatusChange = false;
			}
		}

        public void UpdateExpGauge(Common.cSamurai samurai)
        {
            m_mbSamuraiStatus.OverwriteExpGauge(samurai);
        }

        public void UpdateRankGauge(Common.cSamurai samurai)
        {
            m_mbSamuraiStatus.OverwriteRankGauge(samurai);
        }

        public void ShowStatusChange()
		{
			// m_SamuraiOld is null here if SetSamuraiOld was never called or was given null.
			m_mbSamuraiStatus.SetSamurai(m_Samurai, m_SamuraiOld);
            m_mbSamuraiStatus.ShowStatusChange();
		}

		public void ClearStatusChange()
		{
			m_mbSamuraiStatus.HideStatusChange();
		}

		// ランクアップ可能時に発生するパーティクルエフェクトのON/OFF
		public void SetRankupEffectEnable(bool enable)
		{
			m_mbFragButton.SetRankupEffectEnable(enable);
		}
	}
}
