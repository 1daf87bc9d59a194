/*
 * Shows a samurai's profile panel in one of two layouts, chosen by the samurai's feed type. A
 * samurai with no feed type gets a personal profile, and a feed samurai gets a material card with
 * rarity, element, type and owned count. Create loads and instantiates the matching prefab and
 * queues an apply. Awake, which callers invoke explicitly, binds the labels. Update turns the
 * queued request flags into work once the base reports that initialization is done and nothing is
 * playing. Execute is a coroutine that runs until the phase reaches Exit, which RequestExit or,
 * outside easy mode, the parent scene's menu check sets.
 */
using System;
using System.Collections;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailProfile : aPrefabController
	{
		private Common.cSamurai m_Samurai = null;

		private UI.cMbUIControlIndexer m_Indexer = null;

		private UnityEngine.GameObject m_Window = null;

		/// <summary>
		/// Set by RequestExit and consumed by Update, which turns it into the Exit phase that ends
		/// Execute's loop.
		/// </summary>
		private bool m_RqExit = false;

		/// <summary>
		/// Set by Create and SetSamurai, and cleared by Apply, so several requests before one
		/// Update cause a single refresh.
		/// </summary>
		private bool m_RqApply = false;

		// 決まっているのはすべてtrueに移行
		// 初期化や実行を行う場合はPhaseを設定してfalse
		enum ePhase
		{
			None = 0,
			Init,

			// 終了時
			Exit,
		}
		/// <summary>
		/// Awake and Execute set Init, Execute holds None while it waits, and only Exit ends
		/// Execute's loop.
		/// </summary>
		private ePhase m_Phase = ePhase.None;

		private UILabel m_Sex;
		private UILabel m_Height;
		private UILabel m_Weight;
		private UILabel m_Birthday;
		private UILabel m_Favorite;
		private UILabel m_Dislike;
		private UILabel m_Hobby;
		private UILabel m_Motto;
		private UILabel m_IntroInfo;

		private UILabel m_Name;
		private UILabel m_Possess;
		private UILabel m_Type;

		private UICommon.cMbUICommonRarity m_Rarity;
		private UISprite m_Element;

        /// <summary>
        /// When true, Execute skips the parent scene's menu check, so only RequestExit ends it.
        /// </summary>
        private bool m_IsEasy;

		public cPrefabControllerHomeUIUnitGrowthDetailProfile(aSceneController parentScene,bool isEasy=false) : base(parentScene)
		{
			m_IsEasy = isEasy;
		}

		// Awakeは明示的に呼び出す。
		public override void Awake()
		{
			m_Phase = ePhase.Init;

			this.initObjects();

			ShowInit();
		}

		void initObjects()
		{
			// Each widget is looked up by name through the indexer on this object. Apply fills the
			// profile labels only for a samurai with no feed type, and fills rarity, name,
			// element, type and count only for a feed samurai.
			m_Indexer = this.Object.GetComponent<UI.cMbUIControlIndexer>();

			m_Window = m_Indexer.getGameObject("Window");

			m_Sex = m_Indexer.getComponent<UILabel>("Sex");
			m_Height = m_Indexer.getComponent<UILabel>("Height");
			m_Weight = m_Indexer.getComponent<UILabel>("Weight");
			m_Birthday = m_Indexer.getComponent<UILabel>("Birthday");
			m_Favorite = m_Indexer.getComponent<UILabel>("Favorite");
			m_Dislike = m_Indexer.getComponent<UILabel>("Dislike");
			m_Hobby = m_Indexer.getComponent<UILabel>("Hobby");
			m_Motto = m_Indexer.getComponent<UILabel>("Motto");
			m_IntroInfo = m_Indexer.getComponent<UILabel>("IntroInfo");

			m_Name = m_Indexer.getComponent<UILabel>("Name");
			m_Possess = m_Indexer.getComponent<UILabel>("Possess");
			m_Type = m_Indexer.getComponent<UILabel>("Type");

			m_Rarity = m_Indexer.getComponent<UICommon.cMbUICommonRarity>("Rarity");

			m_Element = m_Indexer.getComponent<UISprite>("Element");
			CSTransform.SetSafeActive(this.Object, true);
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

			if( m_RqExit ){
				m_RqExit = false;
				m_Phase = ePhase.Exit;
			}

			if( m_RqApply ){
				Apply();
			}
		}

		public IEnumerator Create(Common.cSamurai sam, eLayer itemlayer)
		{
			this.m_Samurai = sam;

			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle ab = null;

            // FeedType None picks the personal profile prefab and any other feed type picks the
            // material prefab; Apply branches on the same test to decide which labels it writes.
            if (m_Samurai.Data.FeedType == Common.eFeedType.None)
            {
                ab = rm.Load("UI/Home/UIUnitGrowthDetailProfile", false);
            }
            else
            {
                ab = rm.Load("UI/Common/UIUnitDetailMaterialProfile", false);
            }

			while( ab.IsLoading ) yield return null;

			rm.InstantiatePrefabUI(ab.Object, this, itemlayer, string.Empty);

			ab.Unload(false);
			// The apply is only queued here; Update performs it once initialization has ended.
			if (sam != null)
			{
				m_RqApply = true;
			}
		}

		/// <summary>
		/// Refreshes at once instead of waiting for Update, so Awake must already have bound the
		/// labels.
		/// </summary>
		public void SetupSamurai(Common.cSamurai sam)
		{
			m_Samurai = sam;

			Apply();
		}


		void ReleaseObject()
		{
		}

		public override void OnDestroy()
		{
			ReleaseObject();

		}




		public IEnumerator Execute()
		{

			// Clears any exit requested before this run, so a stale request does not end it early.
			m_RqExit = false;
			m_Phase = ePhase.Init;

			while( IsInitialize == false ) {
				yield return null;
			}

			// ドットメニューを閉じた際のOtherClose対応
			m_Phase = ePhase.None;
			// Outside easy mode, the loop also ends when the parent scene's CheckMenu returns
			// true. The cast requires the parent to be cSceneControllerHomeUnitGrowthDetail and
			// throws otherwise.
			while (m_Phase != ePhase.Exit)
			{
                if (m_IsEasy == false)
                {
                    var GrowthParent = (cSceneControllerHomeUnitGrowthDetail)ParentScene;
                    if (GrowthParent.CheckMenu())
                    {
                        m_Phase = ePhase.Exit;
                    }
                }
				yield return null;
			}

			yield return null;
		}

		public void RequestExit(){
			m_RqExit = true;
		}

		/// <summary>
		/// Defers the refresh to the next Update after initialization, unlike SetupSamurai.
		/// </summary>
		public void SetSamurai(Common.cSamurai sam){
			m_Samurai = sam;
			m_RqApply = true;
		}


		void Apply()
		{
			m_RqApply = false;

			Show();

			// Cleared before the null check, so a null samurai leaves no stale explanation on
			// screen.
			m_IntroInfo.text = null;
			if(m_Samurai == null)
			{
				return;
			}

			if(m_Samurai.Data.FeedType == Common.eFeedType.None)
			{
				m_Motto.text = null;
				m_Hobby.text = null;
				m_Dislike.text = null;
				m_Favorite.text = null;

				m_Sex.text = null;
				m_Height.text = null;
				m_Weight.text = null;
				m_Birthday.text = null;

				// Each profile text key is the field name plus the ID zero-padded to four digits.
				// For ID 12 the height key is SamuraiProfileHeight0012, and an ID of 12345 keeps
				// all five digits.
				UInt32 id = (UInt32)m_Samurai.ID;
				string h = Text.Get("SamuraiProfileHeight" + id.ToString("0000"));
				string w = Text.Get("SamuraiProfileWeight" + id.ToString("0000"));
				string bm = Text.Get("SamuraiProfileBirthMonth" + id.ToString("0000"));
				string bd = Text.Get("SamuraiProfileBirthDay" + id.ToString("0000"));

				m_Sex.text = Text.Get("SamuraiProfileSex" + id.ToString("0000"));
				m_Height.text = string.Format(Text.Get("HomeCatalogHeightFmt"), h);
				m_Weight.text = string.Format(Text.Get("HomeCatalogWeightFmt"), w);
				// The birthday format string takes the month and the day as its two arguments, in
				// that order.
				m_Birthday.text = string.Format(Text.Get("HomeCatalogBirthDayFmt"), bm, bd);
				m_Favorite.text = string.Format(Text.Get("SamuraiProfileFavorite" + id.ToString("0000")));
				m_Dislike.text = string.Format(Text.Get("SamuraiProfileDislike" + id.ToString("0000")));
				m_Hobby.text = string.Format(Text.Get("SamuraiProfileHobby" + id.ToString("0000")));
				m_Motto.text = string.Format(Text.Get("SamuraiProfileMotto" + id.ToString("0000")));

			}
			else
			{
				this.m_Rarity.SetRarity(m_Samurai.Rare, m_Samurai.getRareMax(), m_Samurai.SamuraiPartsLevel);

                m_Name.text = m_Samurai.Name;

				m_Element.spriteName = Common.Utility.getElementIconName(m_Samurai.Element);

				// Feed types outside these cases leave m_Type with its previous text.
				switch(m_Samurai.Data.FeedType)
				{
				case Common.eFeedType.PramUp:
					m_Type.text = Text.Get("CommonSamuraiTypeParamup");
					break;
				case Common.eFeedType.LevelupType1:
				case Common.eFeedType.LevelupType2:
				case Common.eFeedType.LevelupType3:
				case Common.eFeedType.LevelupType4:
				case Common.eFeedType.LevelupType5:
					m_Type.text = Text.Get("CommonSamuraiTypeLevelup");
					break;
				case Common.eFeedType.CommandLevelupType1:
				case Common.eFeedType.CommandLevelupType2:
				case Common.eFeedType.CommandLevelupType3:
				case Common.eFeedType.CommandLevelupType4:
				case Common.eFeedType.CommandLevelupType5:
					m_Type.text = Text.Get("CommonSamuraiTypeCommand");
					break;
				case Common.eFeedType.Progress:
					m_Type.text = Text.Get("CommonSamuraiTypeProgress");
					break;
				}

				// 素材表示のとき、同Idのサムライの数を合計して表示
				var SamuraiList = ParamManager.Player.SamuraiList;
				// The owned count sums Count over every player entry that shares this ID, so
				// entries holding 3 and 1 show 4.
				int Count = 0 ;
				foreach(Common.cSamurai sam in SamuraiList){
					if(sam.ID == m_Samurai.ID){
						Count += sam.Count;
					}
				}
				this.m_Possess.text = Count.ToString();
			}

			// Both layouts end with the explanation text, keyed the same way as the profile
			// fields.
			UInt32 Id = (UInt32)m_Samurai.ID;
			m_IntroInfo.text=string.Format(Text.Get("SamuraiProfileExplanation" + Id.ToString("0000")));
		}

		/// <summary>
		/// Passing true hides only the Window child; the root object stays active.
		/// </summary>
		public void HideKeepColider(bool sw)
		{
			CSTransform.SetSafeActive(m_Window, !sw);
		}
	}

}
