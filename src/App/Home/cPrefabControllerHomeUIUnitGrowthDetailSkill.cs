/*
 * Shows a samurai's leader skill, three skill slots and five command slots, and opens a detail
 * popup when an icon is pressed. Create preloads the shared button assets, then builds the command
 * icons, the skill icons and this panel's prefab as pooled coroutines that run together, and
 * queues an apply. Each frame, Update refreshes on request and records which icon is pressed. The
 * Execute coroutine consumes those indices, creates each popup on first use, keeps the two popups
 * from opening together, and closes an open popup after a later tap. RequestStart uses m_IsExec so
 * that two Execute loops never run at once.
 */
using System.Collections;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailSkill : aPrefabController
	{
		/// <summary>
		/// Command data has seven slots but the UI shows five, and SetActionCommand fills the five
		/// UI slots from data slots 2 to 6.
		/// </summary>
		const int COM_MAX = 7;
		const int COM_MAX_UI = 5;
		/// <summary>
		/// Count of the skill icons, name labels, buttons and parents; Awake binds them with
		/// 1-based name suffixes.
		/// </summary>
		const int SKILL_MAX = 3;
		const int NORMAL_ATACK = 1;

		/// <summary>
		/// Commands for the visible slots, indexed like m_CommandIcon; Execute passes the entry for
		/// the pressed slot to the command popup.
		/// </summary>
		private Common.cSamuraiCommand[] m_SamuraiCommand = null;

		private cGameParamManager m_PM = null;

		private Samurai.App.Common.cSamurai m_Samurai = null;

		private UI.cMbUIControlIndexer m_Indexer = null;

		private bool m_RqExit = false;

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
		private ePhase m_Phase = ePhase.None;

		private UILabel m_LSName;
		private UILabel m_LSInfo;

		private Common.cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = new Common.cPrefabControllerCommonUICommandSkillButton[COM_MAX_UI];
		private Common.cPrefabControllerCommonUICommandSkillButton[] m_SkillIcon = new Common.cPrefabControllerCommonUICommandSkillButton[SKILL_MAX];
		private UnityEngine.GameObject[] m_SkillIconParent = new UnityEngine.GameObject[SKILL_MAX];
		private UI.cMbUIControlButton[] m_BtSS = new UI.cMbUIControlButton[SKILL_MAX];

		private eLayer m_Layer;

		/// <summary>
		/// checkButton sets these each frame to the pressed slot or to -1, and Execute reads them
		/// and resets them to -1.
		/// </summary>
		private int m_CommandIndex;
		private int m_SkillIndex;

		private cTapChecker m_TapChecker;

		private UILabel[] m_SSName = new UILabel[SKILL_MAX];

		/// <summary>
		/// A tap sets this when no press or close happens in that pass, and any icon press clears
		/// it. While a popup is open, the next pass closes that popup.
		/// </summary>
		private bool m_CloseRequest;

		/// <summary>
		/// Both popups are created on first use and are destroyed in ReleaseObject.
		/// </summary>
		private cPrefabControllerHomeUIUnitCommandDetailPopup m_CommandPopup;
		private cPrefabControllerHomeUIUnitSkillDetailPopup m_SkillPopup;
		private UICommon.cMbUICommonSamuraiCommandList m_mbCommandList = null;

        private bool m_IsEasy;

        private bool m_IsExec = false; // 実行中フラグ

		/// <summary>
		/// Local offset of the skill popup under this object; the command popup sits at the origin
		/// instead.
		/// </summary>
		const int SKlPopUpPos_X = 12;
		const int SKlPopUpPos_Y = -130;

		public cPrefabControllerHomeUIUnitGrowthDetailSkill(aSceneController parentScene,bool isEasy = false) : base(parentScene)
		{
			m_SamuraiCommand = new Common.cSamuraiCommand[COM_MAX_UI];
			m_IsEasy = isEasy;
            m_TapChecker = new cTapChecker();
        }

		// Awakeは明示的に呼び出す。
		public override void Awake()
		{
			m_PM = cGameManager.GetInstance().ParamManager;

			m_Indexer = this.Object.GetComponent<UI.cMbUIControlIndexer>();

			m_LSName = m_Indexer.getComponent<UILabel>("LSkillName");
			m_LSInfo = m_Indexer.getComponent<UILabel>("LSkillInfo");

			//スキル
			for(int i=0; i<SKILL_MAX ; ++i){
				// Names use i+1, so index 0 binds SSkillName1, BtnSkill1 and Skill1Parent.
				m_SSName[i] = m_Indexer.getComponent<UILabel>(string.Format("SSkillName{0}", i+1));
				m_BtSS[i] = m_Indexer.getComponent<UI.cMbUIControlButton>(string.Format("BtnSkill{0}", i+1));
				m_SkillIconParent[i] = m_Indexer.getGameObject(string.Format("Skill{0}Parent", i+1));
				}

			this.m_Phase = ePhase.Init;

			this.m_mbCommandList = m_Indexer.getComponent<UICommon.cMbUICommonSamuraiCommandList>("mbCommandList");

			ShowInit();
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
			if( m_RqApply )
			{
				m_RqApply = false;
				Apply();
			}
			// Runs every frame after the request checks, so the press indices always reflect the
			// current frame.
			checkButton();
		}

		void checkButton()
		{
			// -1なら押されていない
			m_CommandIndex = m_SkillIndex = -1;
			// コマンドのチェック
			for( int i=0; i<m_CommandIcon.Length;i++){
				// The first command icon that is pressed and has a detail index other than -1
				// returns at once, so a command press beats any skill press in the same frame.
				if(m_CommandIcon[i].Press && m_CommandIcon[i].DetailIndex != -1)
				{
					m_CommandIndex = i;
					return;
				}
			}
			// スキルのチェック
			for( int i=0; i<m_SkillIcon.Length;i++){
				// A skill counts as pressed when its button reports Release or its icon reports
				// Press.
				if(m_BtSS[i].State == eBtnState.Release || m_SkillIcon[i].Press)
				{
					m_SkillIndex = i;
					return;
				}
			}
			return;
		}

		public IEnumerator Create(Common.cSamurai sam, eLayer itemlayer)
		{
			this.m_Samurai = sam;
			this.m_Layer = itemlayer;

			cResourceManager rm = ParentScene.ResourceManager;

			// コマンドスキルプリローダー作成
			Common.cCommandSkillButtonPreloader preloader = new Common.cCommandSkillButtonPreloader(Common.cCommandSkillButtonPreloader.eMode.All);

			preloader.StartLoad(rm);

			// ボタンがロードしきるまで待つ
			while(preloader.IsLoading)
				yield return null;

			// 制御配列
			System.Collections.ArrayList corList = new System.Collections.ArrayList();

			// コマンドスキルの生成開始

			cCoroutine.Pool(Common.cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_CommandIcon, true, -1, eLayer.UI), corList);

			// Together with the command icon array above, the skill icons and the bundle load go
			// into corList, and the loop below advances them side by side until all of them
			// finish.
			cCoroutine.Pool(Common.cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_SkillIcon, false, -1, eLayer.UI), corList);

			cAssetBundle ab = null;

			ab = rm.Load("UI/Home/UIUnitGrowthDetailSkill", false);
			cCoroutine.Pool(cCoroutine.IsLoading(ab,false) , corList);


			while( cCoroutine.Run(corList) ) yield return null;


			// インスタンス生成
			rm.InstantiatePrefabUI(ab.Object, this, itemlayer, string.Empty);
			ab.Unload(false);

			// インスタンス生成の親へ登録
			for(int i=0 ; i < m_SkillIcon.Length ; ++i){
				// Each skill icon is zeroed in position and registered as a child controller, then
				// attached under its matching SkillNParent object.
				this.SetSkillIconPos(m_SkillIcon[i]);
				m_SkillIcon[i].setRootObject(m_SkillIconParent[i], false);
			}
			preloader.Release();

			// The apply waits for Update, which runs it only after initialization ends.
			m_RqApply = true;
		}


		/// <summary>
		/// Like SetSamurai, this only queues the refresh.
		/// </summary>
		public void SetupSamurai(Common.cSamurai sam)
		{
			m_Samurai = sam;
			m_RqApply = true;
		}



		void SetSkillIconPos(Common.cPrefabControllerCommonUICommandSkillButton icon)
		{
			icon.Object.transform.localPosition = UnityEngine.Vector3.zero;
			AddChildPrefabController(icon);
		}

		void ReleaseObject()
		{
			// A popup exists only after it has first been opened, hence the null checks.
			if( m_CommandPopup != null ){
				m_CommandPopup.Destroy();
			}
			if( m_SkillPopup != null ){
				m_SkillPopup.Destroy();
			}
			for( int i=0; i < m_CommandIcon.Length ; i++){
				if(m_CommandIcon[i] != null){
					m_CommandIcon[i].Destroy();
					}
				}
		}

		public override void OnDestroy()
		{
			ReleaseObject();
		}

		public IEnumerator Execute()
		{

            // 実行中フラグON
            m_IsExec = true;

			m_RqExit = false;
			m_Phase = ePhase.Init;


			while( IsInitialize == false ) {
				yield return null;
			}

			bool openCommand = false;
			bool openSkill = false;

			// ドットメニューを閉じた際のOtherClose対応
			m_Phase = ePhase.None;
			for(int i=0;i<m_CommandIcon.Length;i++){
				m_CommandIcon[i].Show();
			}
			Show();
			while (m_Phase != ePhase.Exit)
			{
                if (m_IsEasy == false)
                {
				    // The as cast makes the menu check do nothing under any other parent scene.
				    var GrowthParent = ParentScene as cSceneControllerHomeUnitGrowthDetail;
				    if (GrowthParent != null && GrowthParent.CheckMenu())
				    {
				    	m_Phase = ePhase.Exit;
				    }
                }
                // The tap checker updates before the branches, so a tap this frame can become a
                // close request.
                m_TapChecker.Update();
				// The branches act in priority order, and only one acts per pass: command press,
				// skill press, closing an open command popup, closing an open skill popup, then a
				// fresh tap.
				if( this.m_CommandIndex >= 0 ){
					// ポップアップを開く
					int index = m_CommandIndex;
					m_CommandIndex = -1;
					m_CloseRequest = false;

					// On the first press the loop waits here until the popup has finished
					// initializing.
					if (m_CommandPopup == null)
					{
						// ポップアップ作成
						yield return cGameManager.StartCoroutine(CreateCommandPopup());
					}

					// When the popup cannot open for this slot and a command popup is already
					// open, the press closes that popup instead.
					if(m_CommandPopup.checkEnableOpen(index) == true){
						SoundManager.PlaySE("se002");
						openSkill = false;
						CloseSkillPopup();
						// The same slot index picks the stored command from m_SamuraiCommand and
						// the detail index from the icon.
						m_CommandPopup.SetCommandUnit(m_Samurai, m_SamuraiCommand[index], m_CommandIcon[index].DetailIndex, index, m_mbCommandList.Grid);
						// The tap checker is cleared right after opening, so a close needs a tap
						// detected after this point.
						m_TapChecker.Clear();
						openCommand = true;
					}else if( openCommand == true ){
						openCommand = false;
						CloseCommandPopup();
					}
				}else if( m_SkillIndex >= 0 ){
					int index = m_SkillIndex;
					m_SkillIndex = -1;
					m_CloseRequest = false;

					if (m_SkillPopup == null)
					{
						// ポップアップ作成
						yield return cGameManager.StartCoroutine(CreateSkillPopup());
					}

					// Opening a skill popup first closes the command popup, and opening a command
					// popup closes the skill popup, so this loop never shows both at once.
					if(m_SkillPopup.checkEnableOpen(index) == true){
						SoundManager.PlaySE("se002");
						openCommand = false;
						CloseCommandPopup();

						m_SkillPopup.SetSkill(m_PM.getSamuraiSkillData(m_Samurai.getSamuraiSkill(index)), index);
						m_TapChecker.Clear();
						openSkill = true;
					}else if( openSkill == true ){
						openSkill = false;
						CloseSkillPopup();
					}
				}else if( openCommand == true && m_CloseRequest == true ){
					m_CloseRequest = false;
					openCommand = false;
					SoundManager.PlaySE("se003");
					CloseCommandPopup();
					// Together with the yield at the end of the loop, a close spends two frames
					// before the next check.
					yield return null;
				}else if( openSkill == true && m_CloseRequest == true ){
					m_CloseRequest = false;
					openSkill = false;
					SoundManager.PlaySE("se003");
					CloseSkillPopup();
					yield return null;
				} else if( m_TapChecker.Tap ){
					// タップを検知したらサムライ素材へ切り替わるのを防ぐ
					m_CloseRequest = true;
				}


				yield return null;
			}

            // 実行中フラグOFF
            m_IsExec = false;
		}

		/// <summary>
		/// コマンドポップアップを閉じる
		/// </summary>
		private void CloseCommandPopup()
		{
			// Close is called only on a popup that exists and is showing, so repeated calls do
			// nothing further.
			if( m_CommandPopup != null && m_CommandPopup.IsShow )
			{
				m_CommandPopup.Close();
			}
		}

		/// <summary>
		/// スキルポップアップを閉じる
		/// </summary>
		private void CloseSkillPopup()
		{
			if( m_SkillPopup != null && m_SkillPopup.IsShow )
			{
				m_SkillPopup.Close();
			}
		}

		/// <summary>
		/// 全てのポップアップを閉じる
		/// </summary>
		public void ClosePopup()
		{
			CloseCommandPopup();
			CloseSkillPopup();
		}

		public void RequestExit(){
			m_RqExit = true;
		}

		public void SetSamurai(Common.cSamurai sam){
			m_Samurai = sam;
			m_RqApply = true;
		}


		void Apply()
		{
			// With no samurai set, no label changes.
			if(m_Samurai == null){
				return;
			}
			// The leader skill labels are cleared first, so a leader skill whose data lookup
			// returns null leaves both labels empty.
			this.m_LSName.text = null;
			this.m_LSInfo.text = null;

			// リーダースキル
			Common.eLeaderSkill ls = m_Samurai.getLeaderSkill();
			if(ls != Common.eLeaderSkill.None)
			{
				// 習得済み
				Common.cLeaderSkillData data = m_PM.getLeaderSkillData(ls);

				if(data != null)
				{
					this.m_LSName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), data.Name);
					this.m_LSInfo.text = data.Flavor;
				}
			}
			else{
				this.m_LSName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
				this.m_LSInfo.text = string.Empty;
			}

			// スキル

			for(int i=0 ; i < m_SkillIcon.Length ; ++i){
				// The name and icon are shown only when the skill is the same with the flag false
				// and true; when they differ, the slot shows the empty icon instead of either
				// skill.
				Common.eSamuraiSkill ss = m_Samurai.getSamuraiSkill(i, false);
				// 上昇予定のスキルのレベルと、素のレベルが同じ(次の上昇がまだ先で未上昇)
				if( ss == m_Samurai.getSamuraiSkill(i, true) )
				{
					Common.cSamuraiSkillData data = m_PM.getSamuraiSkillData(ss);

					//スキル名のテキスト表示
					m_SkillIcon[i].SetSkillData(data);

					Common.eSamuraiSkill Level = m_Samurai.getSamuraiSkill( i, false );
					var data2 = m_PM.getSamuraiSkillData(Level);
					// The name is cleared first and stays empty when the skill is None.
					this.m_SSName[i].text = null;
					if(Level != Common.eSamuraiSkill.None)
					{
						this.m_SSName[i].text = data2.Name;
					}
				}
				else
				{
					// ない場合はブランクアイコンを表示する
					m_SkillIcon[i].SetSkillEmpty();
				}
			}

			// コマンド
			SetActionCommand(m_Samurai);
		}

		/// <summary>
		/// コマンドボタンをセットします。
		/// </summary>
		public void SetActionCommand(Common.cSamurai samurai)
		{
			{
				// コマンドはデータ上0-6とARを含め７領域となっている が UIは例外 5スロット分
				int count = 0;

				// The five UI command icons are bound to list slots 0 to 4 before the list reads
				// the samurai.
				for(; count < COM_MAX_UI ; count++)
				{
					m_mbCommandList.SetPrefabController(m_CommandIcon[count], count);
				}
			}
			// Both the list and the loop below read the field m_Samurai.
			m_mbCommandList.SetParam(m_Samurai, false, true);

			int index = 0;

			// デバイクのパラメータ設定(ARは除く)
			for( int i = 2; i < COM_MAX ; i++ )
			 {
				int a = index;
				var ActData = this.m_Samurai.getCommandAction(i, true);
				if(ActData != Common.eCommandAction.None)
				{
					bool same = (ActData == this.m_Samurai.getCommandAction(i,false) );
					if( same == true )
					{
						m_SamuraiCommand[a] = m_Samurai.Command[i];
						index++;
					}else{
						// 次は無しのアイコンを配置
						index++;
					}
				}
			}

		}

		IEnumerator CreateCommandPopup()
		{
			if (m_CommandPopup != null)
				yield break;

			// The popup goes into the field only after it has finished initializing, so Execute's
			// null check and the early exit above see it only when it is ready.
			var commandPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(ParentScene);
			cGameManager.StartCoroutine(commandPopup.Create(m_Layer));
			while (commandPopup.IsInitialize == false)
			{
				yield return null;
			}
			m_CommandPopup = commandPopup;
			m_CommandPopup.Object.transform.parent = this.Object.transform;
			m_CommandPopup.Object.transform.localPosition = UnityEngine.Vector3.zero;
		}

		IEnumerator CreateSkillPopup()
		{
			if (m_SkillPopup != null)
				yield break;

			var skillPopup = new cPrefabControllerHomeUIUnitSkillDetailPopup(ParentScene);
			cGameManager.StartCoroutine(skillPopup.Create(m_Layer));
			while (skillPopup.IsInitialize == false)
			{
				yield return null;
			}
			m_SkillPopup = skillPopup;
			m_SkillPopup.Object.transform.parent = this.Object.transform;
			m_SkillPopup.Object.transform.localPosition = new UnityEngine.Vector3(SKlPopUpPos_X,SKlPopUpPos_Y);
		}

    /// <summary>
    /// Starts Execute only when no run is active; Execute sets m_IsExec when it begins and clears
    /// it when its loop ends.
    /// </summary>
    public void RequestStart()
    {
        // 実行中でないなら実行する
        if (!m_IsExec)
        {
            cGameManager.StartCoroutine(Execute());    
        }        
    }
	}
}
