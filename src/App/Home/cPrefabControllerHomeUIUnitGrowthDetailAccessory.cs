/*
 * Drives the accessory panel of the unit growth detail screen for one samurai. Create loads the
 * panel prefab, six accessory item controllers, the weapon thumbnail atlas and the unit-type icon.
 * After that, Apply fills the grade labels, slot gray states, weapon slot and button modes from
 * the current samurai. Callers mostly raise request flags (SetSamurai, ReqApply, ReqAccessory),
 * and Update consumes them once the panel is initialized and not playing. Accessory requests queue
 * a ReNewAtlas coroutine into m_LoadAtlasCoroutine, which Update pumps every frame and ExecOver
 * reports as finished. The scene polls checkButton to read at most one press per call. Create has
 * to finish before Apply runs, because Apply uses m_AccItem and m_TypeIcon without null checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;
using System;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailAccessory : aPrefabController
	{
		/// <summary>
		/// Number of accessory slots; ePress.Item1 through Item6 map to slot indices 0 through 5.
		/// </summary>
		private const int AccMax = 6;

		/// <summary>
		/// Null when the parent scene is not a cSceneControllerHomeUnitGrowthDetail; Apply then
		/// always hides the grade-up buttons.
		/// </summary>
		private cSceneControllerHomeUnitGrowthDetail m_GrowthDetailScene = null;
		private cSamurai m_Samurai = null;
		/// <summary>
		/// Baseline copy set by SetSamuraiOld and compared against m_Samurai in ShowStatusChange;
		/// null means no baseline.
		/// </summary>
		private cSamurai m_SamuraiOld = null;
		private cMbUIControlIndexer m_Indexer = null;
		/// <summary>
		/// Set by RequestExit; Update only clears it.
		/// </summary>
		private bool m_RqExit = false;
		private cMbUICommonSamuraiStatus m_mbSamuraiStatus = null;
		/*** AccessorySlots ***/
		private cMbUIFreeSlot m_AccessorySlots = null;
		/*** AccessorySlots ***/
		private UILabel[] m_GradeCur = new UILabel[2];
		private UILabel[] m_GradeNxt = new UILabel[2];
		private UILabel m_Money = null;

		// グレード・アップ演出時の表示コンテナ
		private GameObject m_GradeButtonContainer = null;

		private cMbUIControlButton m_BtGradeUp = null;
		private cMbUIControlButton m_BtPowUp = null;
		private cMbUIControlButton m_BtEvol = null;
		private cMbUIControlButton m_EquipAll = null;

		/// <summary>
		/// Items built from the samurai's equip id for each slot; rebuilt by Create, ReNewAtlas and
		/// setAccessoryParam and exposed through Accessory.
		/// </summary>
		private cItem[] m_itm = new cItem[AccMax];
		private cPrefabControllerHomeUIUnitAccessoryItem[] m_AccItem = new cPrefabControllerHomeUIUnitAccessoryItem[AccMax];
		/// <summary>
		/// Pending pooled coroutines (ReNewAtlas) that Update runs every frame; ReleaseAtlas waits
		/// for this list to empty before releasing anything.
		/// </summary>
		private ArrayList m_LoadAtlasCoroutine = new ArrayList();

		private cMbUICommonWeaponSlot	m_mbWeaponSlot;
		private cMbUILayoutController m_mbLayoutController;

		// プレビュー武器.
		private cWeapon m_Weapon = null;

		// 侍の兵種.
		private GameObject m_SamuraiTypeRoot = null;
		private cPrefabControllerCommonUISamuraiTypeIcon m_TypeIcon = null;

		/// <summary>
		/// Stays true until Apply gets all the way through, so an Apply that returns early is
		/// retried on the next frame.
		/// </summary>
		private bool m_RqApply = false;
		private bool m_RqAccessory = false;
		/// <summary>
		/// Filled through the out parameter of cSynthUtil.canEquipAll in UpdateAllEquipButton.
		/// </summary>
		private int m_NeedZeny = 0;
		/// <summary>
		/// True while ReNewAtlas is in progress, so Update does not queue a second one on top of
		/// it.
		/// </summary>
		private bool m_ReNew = false;

		/// <summary>
		/// Values returned by checkButton; Item1..Item6 are consecutive so that Item1 + i names
		/// slot i.
		/// </summary>
		public enum ePress
		{
			None = 0,
			Item1,
			Item2,
			Item3,
			Item4,
			Item5,
			Item6,
			GradeUp,
			Evol,
			PowerUp,
			Weapon,
			HoldWeapon,
			EquipAll,
			Max,
		}

		public cPrefabControllerHomeUIUnitGrowthDetailAccessory(aSceneController parentScene) : base( parentScene )
		{	
			m_GrowthDetailScene = ParentScene as cSceneControllerHomeUnitGrowthDetail;
		}

		public int NeedZeny{get{return m_NeedZeny;}}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_AccessorySlots = m_Indexer.getComponent<cMbUIFreeSlot>("AccessorySlot");
			m_mbSamuraiStatus = m_Indexer.getComponent<cMbUICommonSamuraiStatus>( "mbSamuraiStatus");
			m_GradeCur[0] = m_Indexer.getComponent<UILabel>("GradeValue1");
			m_GradeCur[1] = m_Indexer.getComponent<UILabel>("GradeValue2");
			m_GradeNxt[0] = m_Indexer.getComponent<UILabel>("GradeNextValue1");
			m_GradeNxt[1] = m_Indexer.getComponent<UILabel>("GradeNextValue2");
			m_BtEvol = m_Indexer.getComponent<cMbUIControlButton>("BtnEvolution");
			m_BtPowUp = m_Indexer.getComponent<cMbUIControlButton>("BtnPowerUp");
			m_BtGradeUp = m_Indexer.getComponent<cMbUIControlButton>("BtnGradeUp");
			m_EquipAll = m_Indexer.getComponent<cMbUIControlButton>("EquipAll");

			m_GradeButtonContainer = m_Indexer.getGameObject("GradeButtonContainer");

			m_AccessorySlots = m_Indexer.getComponent<cMbUIFreeSlot>("AccessorySlot");

			m_mbWeaponSlot =  m_Indexer.getComponent<cMbUICommonWeaponSlot>("mbWeaponSlot");

			m_mbLayoutController = m_Indexer.getComponent<cMbUILayoutController>( "mbLayoutController");

			m_SamuraiTypeRoot = m_Indexer.getGameObject("TypeRoot");

			// Starting modes only; Apply later switches Evol and PowerUp between Enable and
			// TapBuzzer, and EquipAll between Enable and Disable.
			m_BtGradeUp.Mode = eBtnInputMode.Enable;
			m_BtEvol.Mode = eBtnInputMode.TapBuzzer;
			m_BtPowUp.Mode = eBtnInputMode.TapBuzzer;
			m_EquipAll.Mode = eBtnInputMode.Enable;

			ShowInit();
		}

		/// <summary>
		/// 開始時処理.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム処理.
		/// </summary>
		public override void Update()
		{
			// Runs before the initialize and playing gates so that queued atlas loads keep moving
			// during intro or effect playback.
			if( m_LoadAtlasCoroutine.Count > 0 )
			{
				cCoroutine.Run(m_LoadAtlasCoroutine);
			}

			if( IsInitialize == false ) return;
			if( IsPlaying ) return;

            if(m_RqExit)
            {
                m_RqExit = false;
            }
            if(m_RqAccessory)
            {
                m_RqAccessory = false;
                // ReNewAtlas sets m_ReNew on its first step, which runs inside the Run call below,
                // so a request arriving while one is still running is not queued again.
                if (!m_ReNew)
                {
                    cCoroutine.Pool(ReNewAtlas(), m_LoadAtlasCoroutine);
                    cCoroutine.Run(m_LoadAtlasCoroutine);
                }

                // Any accessory request also forces a full Apply.
                m_RqApply = true;
            }
            if(m_RqApply)
            {
                Apply();
            }

		}
		/// <summary>
		/// Returns the first active input in a fixed priority: grade up, power up, evolution, equip
		/// all, slots 1 to 6, then the weapon slot. For example, a press on slot index 2 yields
		/// Item3 unless a button release is seen in the same frame.
		/// </summary>
		public ePress checkButton()
		{
			if( IsInitialize == false ) return ePress.None;
			
			if( m_BtGradeUp.State == eBtnState.Release ) return ePress.GradeUp;
			if( m_BtPowUp.State == eBtnState.Release ) return ePress.PowerUp;
			if( m_BtEvol.State == eBtnState.Release ) return ePress.Evol;
			if( m_EquipAll.State == eBtnState.Release ) return ePress.EquipAll;

			for( int i = 0 ; i < m_AccItem.Length ; i ++ )
			{
				if( m_AccItem[i] == null ) continue;
				if( m_AccItem[i].Press ) return ePress.Item1 + i;
			}
			if ( m_mbWeaponSlot.InputSelect )
			{
				return ePress.Weapon;
			}
			// A detail press on the weapon slot becomes HoldWeapon only when a weapon is set; with
			// no weapon it is treated like a normal select.
			if ( m_mbWeaponSlot.InputDetail )
			{
				if (m_Weapon != null)
				{
					return ePress.HoldWeapon; 
				}
				return ePress.Weapon;
			}
			return ePress.None;
		}

        /// <summary>
        /// 生成.
        /// </summary>
        public IEnumerator Create(cSamurai sam)
		{
			m_Samurai = sam;
			m_Weapon = m_Samurai.getWeapon();

			// The accessory controllers, the weapon atlas and the panel bundle are pooled here and
			// loaded together by the loop below.
			ArrayList corList = new ArrayList();

			for( int i = 0 ; i < AccMax ; i ++ )
			{
				eEquipItem eItem = m_Samurai.getEquipItem(i, false);
				m_itm[i] = new cItem(eItemCategory.Equip, (uint)eItem);
			}

			/*** Accessory ***/
			cCoroutine.Pool( cPrefabControllerHomeUIUnitAccessoryItem.CreateArray( ParentScene , m_AccItem , m_itm ) , corList );
			/*** Accessory ***/
			if (m_Weapon != null)
			{
				cCoroutine.Pool( m_Weapon.Data.loadThumbAtlas() , corList );
			}

			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle ab = null;

			ab = rm.Load( "UI/Home/UIUnitGrowthDetailAccessory" );
			cCoroutine.Pool( cCoroutine.IsLoading(ab) , corList );

			while( cCoroutine.Run(corList) ) yield return null;

			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI_Over , string.Empty );
			// The bundle is unloaded as soon as its prefab has been instantiated.
			ab.Unload();

			m_mbSamuraiStatus.SetSamurai(m_Samurai,null);

			/*** Accessory ***/
			if (m_AccItem != null)
			{
				//--
				//--アクセサリー装備欄
				//--
				for( int i = 0 ; i < AccMax ; i ++ )
				{
					// Each slot object is renamed to its index, "0" through "5".
					m_AccItem[i].Object.transform.name = i.ToString();
					m_AccItem[i].setToSlot(m_AccessorySlots);
					m_AccItem[i].SetSamurai( m_Samurai );
					AddChildPrefabController( m_AccItem[i] );
				}
			}
			/*** Accessory ***/
			if (m_Weapon != null)
			{
				if(m_mbWeaponSlot != null)
				{
					m_mbWeaponSlot.Atlas = m_Weapon.Data.getThumbAtlas();
				}
			}

			// 兵種アイコン設定.
			m_TypeIcon = new cPrefabControllerCommonUISamuraiTypeIcon(ParentScene);
			// The icon's Create coroutine is awaited first, and then its IsInitialize is polled,
			// before the panel asks for its first Apply.
			yield return cGameManager.StartCoroutine(m_TypeIcon.Create(m_SamuraiTypeRoot));
			while (!m_TypeIcon.IsInitialize)
			{
				yield return null;
			}

            // The first Apply happens on a later Update, after the child controllers have been
            // registered.
            m_RqApply = true;
		}

		/// <summary>
		/// Switches the panel to another samurai. Accessory atlases are released first, which
		/// includes waiting for pending loads. The old weapon atlas is released next. The slots and
		/// labels are then reapplied, and after that the new atlases are loaded in parallel.
		/// </summary>
		public IEnumerator SetupSamurai(cSamurai sam)
		{
			yield return cGameManager.StartCoroutine(ReleaseAccessoryAtlas());

            // Must come before m_Weapon is reassigned, because ReleaseWeapon releases the atlas of
            // whatever weapon m_Weapon still holds.
            ReleaseWeapon();

			m_Samurai = sam;
			m_Weapon = m_Samurai.getWeapon();

			setAccessoryParam();
			// Runs before the new atlases finish loading, so slot content is updated first and the
			// weapon slot atlas is set at the end.
			Apply();

			ArrayList corList = new ArrayList();
			if (m_Weapon != null)
			{
				cCoroutine.Pool(m_Weapon.Data.loadThumbAtlas(), corList);
			}
			cCoroutine.Pool(LoadAccessoryAtlas(), corList);

			while (cCoroutine.Run(corList)) yield return null;

			if (m_Weapon != null)
			{
				if(m_mbWeaponSlot != null)
				{
					m_mbWeaponSlot.Atlas = m_Weapon.Data.getThumbAtlas();
				}
			}
		}

		public void SetSimpleMode( bool isSimple )
		{
			// Layout type 1 is the simple layout and 0 the full one; equipment can be changed from
			// the weapon slot only in the full layout.
			m_mbLayoutController.Type = isSimple ? 1 : 0;
			m_mbWeaponSlot.CanChangeEquip = isSimple == false;
		}

		public IEnumerator ReleaseAtlas()
		{
			while( m_LoadAtlasCoroutine.Count > 0 )
			{
				yield return null;
			}

			if (m_AccItem != null)
			{
				ArrayList corList = new ArrayList();
				for( int i = 0 ; i < AccMax;i++)
				{
					if (m_AccItem[i] != null)
					{
						cCoroutine.Pool( m_AccItem[i].ReleaseAtlas(), corList);
					}
				}
				while (cCoroutine.Run(corList)) yield return null;
			}
		}
		/// <summary>
		/// Rebuilds m_itm from the samurai and hands each slot its item to set and load. With
		/// nowait true, each slot runs as its own coroutine, corList stays empty and this method
		/// ends at once. With nowait false, it waits for all slots to finish.
		/// </summary>
		public IEnumerator ReNewAtlas(bool nowait = true)
		{
			if( m_AccItem == null ) yield break;
			m_ReNew = true;
			if (m_Samurai == null) yield break;
			
			ArrayList corList = new ArrayList();

			for(int i = 0; i < AccMax; i++)
			{
				m_itm[i] = null;
				eEquipItem eItem = m_Samurai.getEquipItem(i, false);
				m_itm[i] = new cItem(eItemCategory.Equip, (uint)eItem);
			}
			for (int i = 0; i < AccMax;i++)
			{
				if (m_AccItem[i] == null) continue;
				if (nowait)
				{
					cGameManager.StartCoroutine(m_AccItem[i].SetItemAndLoadAtlas(m_itm[i]));
				}
				else
				{
					cCoroutine.Pool( m_AccItem[i].SetItemAndLoadAtlas(m_itm[i]), corList);
				}
			}

			while (cCoroutine.Run(corList)) yield return null;
			m_ReNew = false;
		}

		/// <summary>
		/// Rebuilds m_itm and pushes the samurai and item into each of the six slot controllers,
		/// without loading atlases.
		/// </summary>
		private void setAccessoryParam()
		{
			if (m_AccItem != null)
			{
				for( int i = 0 ; i < AccMax;i++)
				{
					eEquipItem eItem = m_Samurai.getEquipItem(i, false);
					m_itm[i] = new cItem(eItemCategory.Equip, (uint)eItem);	
					m_AccItem[i].SetSamurai( m_Samurai );
					m_AccItem[i].SetItem(m_itm[i]);
				}
			}
		}

		public void RequestApplyAccessoryItem()
		{
			foreach(cPrefabControllerHomeUIUnitAccessoryItem item in m_AccItem)
			{
                item.RequestApply();
			}
		}

		public IEnumerator LoadAccessoryAtlas()
		{
			ArrayList corList = new ArrayList();
			for( int i = 0 ; i < AccMax;i++ )
			{
				if( m_AccItem[i] == null ) continue;
				cCoroutine.Pool( m_AccItem[i].LoadAtlas(),corList);
			}

			while( cCoroutine.Run(corList) ) yield return null;
		}

		public IEnumerator ReleaseAccessoryAtlas()
		{
			yield return cGameManager.StartCoroutine(ReleaseAtlas());
		}

		/// <summary>
		/// Clears the slot's atlas before releasing the weapon thumbnail atlas it points to.
		/// </summary>
		private void ReleaseWeapon()
		{
            if (m_Weapon != null)
            {
				m_mbWeaponSlot.Atlas = null;
				m_Weapon.Data.releaseThumbAtlas();
            }
		}

        /// <summary>
        /// 削除.
        /// </summary>
        public override void OnDestroy()
		{
            ReleaseWeapon();
		}

		public void RequestExit()
		{
            m_RqExit = true;
		}

		/// <summary>
		/// Does not update m_Weapon, so Apply keeps using the weapon captured by Create or
		/// SetupSamurai.
		/// </summary>
		public void SetSamurai( cSamurai sam )
		{
			m_Samurai = sam;
			m_RqApply = true;
			m_RqAccessory = true;
		}
		public void SetSamuraiOld( cSamurai sam )
		{
			// Cleared first, so passing null removes any earlier baseline.
			m_SamuraiOld = null;
			if( sam == null ) return;

			// Stores a new cSamurai built from sam rather than keeping the reference.
			m_SamuraiOld = new cSamurai(sam,false);
		}
        public void ReqApply()
        {
            m_RqApply = true;
        }
        public void ReqAccessory()
		{
			m_RqAccessory = true;
		}
        public void Apply( bool show_diff = false )
        {
            if(m_Samurai == null)
            {
                return;
            }

			// Waits while the samurai has a weapon that has not yet been captured into m_Weapon;
			// m_RqApply stays set, so Update retries.
			if (m_Weapon == null && m_Samurai.getWeapon() != null)
			{
				return;
			}

            m_mbWeaponSlot.SetWeapon( m_Weapon , m_Samurai.WeaponType );

            m_mbSamuraiStatus.SetSamurai(m_Samurai,null);

			CSTransform.SetSafeActive(this.Object, true);

            // With EquipCompCount 3 and EquipCompCountMax 5, both current labels show "3" and both
            // next labels show "/5".
            int curLevel = m_Samurai.EquipCompCount;
            int nxtLevel = m_Samurai.EquipCompCountMax;

            m_GradeCur[0].text = curLevel.ToString();
            m_GradeCur[1].text = curLevel.ToString();
            m_GradeNxt[0].text = "/"+nxtLevel.ToString();
            m_GradeNxt[1].text = "/"+nxtLevel.ToString();

			/*** Accessory ***/
			{
				for( int i = 0 ; i < AccMax ; i ++ )
				{
					eEquipItem eItem = m_Samurai.getEquipItem( i, true );
					// A slot is grayed when getEquipItem with true returns None for it.
					bool gray = (eItem == eEquipItem.None);

					m_AccItem[i].setGray(gray);
					
					// Only slots already shown are refreshed, with a zero-length Show.
					if( m_AccItem[i].IsShow ) m_AccItem[i].Show(0.0f);
				}
			}
			/*** Accessory ***/

			// グレード・アップのボタンを表示させるかどうか.
			if (m_GrowthDetailScene != null && m_GrowthDetailScene.SynthUtil.canGradeUp(m_Samurai))
			{
				// 表示可能な状態なら表示する.
				CSTransform.SetSafeActive(m_GradeButtonContainer, true);
			}
			else
			{
				// 表示を消す.
				CSTransform.SetSafeActive(m_GradeButtonContainer, false);
			}

			// 武士の兵種をセット.
			m_TypeIcon.SetType(m_Samurai);
			m_TypeIcon.Show(0.0f);

			// Evolution is enabled only when the samurai data has a next id; otherwise the button
			// just buzzes on tap.
			bool is_evol = m_Samurai.Data.NextId != eSamurai.None;
			m_BtEvol.Mode = (is_evol)? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;

			// Power-up stays enabled until checkLimit reports that everything is at its maximum.
			bool is_pw_lim = checkLimit();
			m_BtPowUp.Mode = (!is_pw_lim)? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;

            m_RqApply = false;

            UpdateAllEquipButton();

            if(show_diff)
            {
                ShowStatusChange();
            }
        }

        public void UpdateAllEquipButton()
        {
            // canEquipAll receives per-slot accessors for both forms of getEquipItem; its out
            // value becomes NeedZeny, and a false result disables the button.
            bool canButton = cSynthUtil.canEquipAll((int slot) => m_Samurai.getEquipItem(slot, false),
                                                    (int slot) => m_Samurai.getEquipItem(slot, true) != eEquipItem.None,
                                                    out m_NeedZeny);

            m_EquipAll.Mode = canButton ? eBtnInputMode.Enable : eBtnInputMode.Disable;
        }

		public cItem[] Accessory { get { return m_itm; } }

		/// <summary>
		/// True only when the samurai is at max level, every command in indices 2 to 6 that exists
		/// with a non-None action is at max level, all Additive values are max and luck is max. A
		/// null samurai gives false.
		/// </summary>
		private bool checkLimit()
		{
			if( m_Samurai == null ) return false;

			//レベル確認
			if(!m_Samurai.isLevelMax) return false;

			//スキルチェック
			for( int i = 2 ; i < 7 ; i ++ )
			{
				var cmd = m_Samurai.getCommand( i );
				if( cmd == null ) continue;
				if( cmd.Action == eCommandAction.None ) continue;
				if( !cmd.isLevelMax ) return false;
			}

			if( !m_Samurai.Additive.checkAllMax() )
			{
				//５つの能力
				return false;
			}

			if(!m_Samurai.isSamurailuckMax())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True only when a samurai is set and isSamuraiPartsLevelMax reports true.
		/// </summary>
		private bool checkRankLimit()
		{
			if( m_Samurai == null ) return false;

			//武器アクの合計
			if( !m_Samurai.isSamuraiPartsLevelMax() ) return false;

			return true;
		}

		/// <summary>
		/// True once Update's pooled atlas coroutines have all finished.
		/// </summary>
		public bool ExecOver{ get { return m_LoadAtlasCoroutine.Count == 0; } }

		/// <summary>
		/// index is a slot index from 0 to AccMax - 1.
		/// </summary>
		public void PlayItemEffect(int index)
		{
			m_AccItem[index].PlayEffect();
		}

		/// <summary>
		/// Compares against m_SamuraiOld as set by SetSamuraiOld; ClearStatusChange hides the
		/// result again.
		/// </summary>
		public void ShowStatusChange()
		{
			m_mbSamuraiStatus.SetSamurai(m_Samurai, m_SamuraiOld);
			m_mbSamuraiStatus.ShowStatusChange();
		}

		public void ClearStatusChange()
		{
			m_mbSamuraiStatus.HideStatusChange();
		}
	}
}
