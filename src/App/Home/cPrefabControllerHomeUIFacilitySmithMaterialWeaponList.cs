/*
 * Runs the smithy screen where the player picks up to ten weapons to feed into a base weapon for
 * strengthening. Create loads the prefab, the base thumbnail, the effect popup and the stat rows,
 * and Awake looks up the widgets. CreateItem turns every other weapon of type No002 into a grid
 * param and binds a small pool of recycled thumbnails to a virtual grid. Each frame, Update polls
 * the buttons and TapItem toggles a weapon in m_MaterialList, where each param's Check holds its
 * 1-based pick order. UpdateShow then recomputes the gained exp, the cost, the button modes and
 * the projected weapon from the smith's level-up calculation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// 施設/鍛冶屋/強化素材選択のUI
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithMaterialWeaponList : aPrefabController
	{
		/// <summary>
		/// Number of stat rows built in Create. UpdateParamItem fills rows only up to this count,
		/// so if more than eight stats are nonzero, the ones later in its list are not shown.
		/// </summary>
		private readonly static int ParameterDispMax = 8;
		/// <summary>
		/// Cap on picked materials. TapItem stops adding at this count, and UpdateShow hides
		/// MaterialSelect and disables every unpicked thumbnail once it is reached.
		/// </summary>
		private const int SELECT_MAX = 10;
		private const float THUMB_SCALE = 0.9f;

		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton m_SortButton = null;
		/// <summary>
		/// Each m_Press* flag is rewritten at the end of every Update from the button's Release
		/// state and forced to false while m_TapLock is set.
		/// </summary>
		private bool m_PressSort = false;
		private cMbUIControlButton m_DecideButton = null;
		private bool m_PressDecide = false;
		private cMbUIControlButton m_ClearButton = null;
		private bool m_PressClear = false;
		private cThumbAtlasManager m_ThumbManager = null;
		private cFacilitySmith m_Smith = null;

		/// <summary>
		/// Weapon being strengthened. It is kept out of the grid params and the material list.
		/// </summary>
		private cWeapon m_BaseWeapon = null;
		public cWeapon BaseWeapon { get { return m_BaseWeapon; } }
		/// <summary>
		/// Projected result of strengthening, written by UpdateBaseWeaponInfo and read by
		/// UpdateParamItem.
		/// </summary>
		private cWeapon m_AfterWeapon = null;

		/// <summary>選択可能な素材リスト</summary>
		/// <remarks>武器リスト</remarks>
		private List<cWeapon> m_List = new List<cWeapon>();
		/// <summary>素材の武器リスト</summary>
		private List<cWeapon> m_MaterialList = new List<cWeapon>();
		/// <summary>
		/// Returns the same list instance the screen edits, so changes made through it change the
		/// selection itself.
		/// </summary>
		public List<cWeapon> GetMaterialList { get { return m_MaterialList; } }

		/// <summary>サムネイルのリスト</summary>
		private cPrefabControllerCommonItemThumb[] m_ThumbList = null;
		private cWeaponSortManager m_SortManager = null;

		private cMbUICommonScrollViewController m_ScrollController = null;
		private cMbUIVirtualGrid m_VGrid = null;
		/// <summary>
		/// One cWeaponThumbGridItemParam per candidate weapon. Recycled thumbnails point into this
		/// list by ParamIndex. A Check of 0 means unpicked, and n means nth in m_MaterialList.
		/// </summary>
		private ArrayList m_ThumbListParam = new ArrayList();
		private cPlayer m_Player = null;
		/// <summary>
		/// Passed to GetStrengtheningCost each time the price is recomputed.
		/// </summary>
		private bool m_CampaignCostDown = false;
		
		/// <summary>
		/// While true, Update ignores taps and clears all press flags.
		/// </summary>
		private bool m_TapLock = false;
		public bool TapLock { set { m_TapLock = value; } }
		private cPrefabControllerCommonUISortDialog m_SortDialog = null;
		private GameObject m_ThumbParent = null;
		private UISprite m_WeaponTypeIcon = null;
		private UISprite m_AddEffectIcon = null;
		private cMbUIControlButton m_AddEffectButton = null;
		private bool m_PressAddEffect = false;
		private cMbUIControlButton m_BaseChangeButton = null;
		private bool m_PressBaseChange = false;
		public bool PressBaseChange { get { return m_PressBaseChange; } }
		private UILabel m_Attack = null;
		private UILabel m_MAttack = null;
		private UILabel m_Remain = null;
		private UILabel m_Lv = null;
		private UILabel m_LvMax = null;
		private cMbUIParallelogramSprite m_LvGauge = null;
		private UIGrid m_ParamGrid = null;
		private UILabel m_EquipLimit = null;
		private GameObject m_Caution = null;
		private GameObject m_MaterialSelect = null;

		private cPrefabControllerCommonItemThumb m_BaseThumb = null;
		private cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup = null;
		private cPrefabControllerCommonUIParameterItem[] m_ParameterItems = null;
		
		public cPrefabControllerHomeUIFacilitySmithMaterialWeaponList( aSceneController parentScene, bool costdown)
			: base(parentScene)
		{
			m_CampaignCostDown = costdown;
		}

		public override void OnDestroy()
		{
			DestroySortDialog();
			if( m_EffectPopup != null )
			{
				m_EffectPopup.Destroy( true );
				m_EffectPopup = null;
			}
		}
		
		private void DestroySortDialog()
		{
			if( m_SortDialog != null )
			{
				// 親をDestroyするので、nullにしない（HomeSceneの再生成時のNull対策）
				m_SortDialog.Destroy( true );
			}
		}
		
		/// <summary>
		/// Order matters here. m_ThumbParent and the other widgets are only assigned in Awake, so
		/// the base thumbnail is parented at the end, after the prefab has been instantiated.
		/// </summary>
		public IEnumerator Create()
		{
			m_BaseThumb = new cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_BaseThumb.create(eLayer.UI, 1E+00f));
			
			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup( ParentScene );
			yield return cGameManager.StartCoroutine( m_EffectPopup.Create( eLayer.UI ) );
			
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithMaterialWeaponList", false );
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
			
			// ステータスの表示（固定長）
			m_ParameterItems = new cPrefabControllerCommonUIParameterItem[ParameterDispMax];
			// Each stat row's Create coroutine is pooled into col and stepped together. The loop
			// yields until all of them have finished.
			ArrayList col = new ArrayList();
			for( int i = 0; i < m_ParameterItems.Length; ++i )
			{
				m_ParameterItems[i] = new cPrefabControllerCommonUIParameterItem( ParentScene );
				cCoroutine.Pool( m_ParameterItems[i].Create(), col );
			}
			while( cCoroutine.Run( col ) ) { yield return null; }
			
			m_BaseThumb.setRootObject( m_ThumbParent, false );
			m_BaseThumb.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController(m_BaseThumb);
			CSTransform.SetParent( m_EffectPopup.Object, Object, true );
		}

		/// <summary>
		/// セーブ時に再実行するやつ
		/// </summary>
		public void reload()
		{
			m_MaterialList.Clear();
			for (int i = 0; i < m_ThumbListParam.Count; ++i)
			{
				var param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				param.Check = 0;
			}
		}

		/// <summary>
		/// 強化中に素材をタップされて、ベースが変わったときに再実行するやつ
		/// </summary>
		public IEnumerator ChangeBaseWeapon(cWeapon baseWpn)
		{		
			// The old base's atlas is released before SetUpBaseWeaponInfo loads the new one.
			yield return cGameManager.StartCoroutine(m_BaseThumb.releaseAtlas());

			m_VGrid.Clear();

			//ベースを交換
			var oldBaseWpn = m_BaseWeapon;
			m_BaseWeapon = baseWpn;
			// The new base is dropped from the picks and from the grid params (first match only),
			// and the old base is appended as a fresh param. Example: with params [A,B,C] and base
			// X, choosing B gives params [A,C,X] with B as base.
			RemoveMaterial(m_BaseWeapon);

			for (int i = 0; i < m_ThumbListParam.Count; ++i)
			{
				var param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				if (param.Weapon == m_BaseWeapon)
				{
					m_ThumbListParam.RemoveAt(i);
					break;
				}
			}
			m_ThumbListParam.Add(new cWeaponThumbGridItemParam(oldBaseWpn));

			m_VGrid.SetParam(m_ThumbListParam);

			

			yield return cGameManager.StartCoroutine(SetUpBaseWeaponInfo());

			//効果を持っているかのアイコン
			m_EffectPopup.SetIconButton(m_BaseWeapon.Effect, m_AddEffectButton);
		}

		public IEnumerator CreateItem( cWeapon baseWpn)
		{
			// Candidates are all of the player's weapons whose data has CharacterType No002,
			// including the current base.
			m_List = m_Player.WeaponList.Where(x=>x.Data.CharacterType == eCharacterType.No002).ToList();
			m_ThumbListParam.Clear();

			// Destroys any earlier thumbnails and also empties m_ThumbListParam and
			// m_MaterialList, so a rebuild always starts with no picks.
			ClearCellItem();

			// The atlas is released only when the base thumbnail currently shows a weapon.
			if (m_BaseThumb.Weapon != null)
			{
				yield return cGameManager.StartCoroutine(m_BaseThumb.releaseAtlas());
			}

			//ベースを決める
			m_BaseWeapon = baseWpn;
			yield return cGameManager.StartCoroutine(SetUpBaseWeaponInfo());

			//効果を持っているかのアイコン
			m_EffectPopup.SetIconButton(m_BaseWeapon.Effect, m_AddEffectButton);

			//ベースを除いて全部捜査
			for (int i = 0; i < m_List.Count; ++i)
			{
				var wp = m_List[i];
				if (wp == m_BaseWeapon) continue;
				//表示するやつを作る
				m_ThumbListParam.Add(new cWeaponThumbGridItemParam(wp));
			}

			// Thumbnail count is min(GridItemMax, candidates). Example: a grid of 24 with 10
			// candidates builds 10 thumbnails, while 50 candidates build 24 that the virtual grid
			// recycles while scrolling.
			int thumbCreateNum = m_VGrid.GridItemMax;

			if (m_ThumbListParam.Count < thumbCreateNum)
			{
				thumbCreateNum = m_ThumbListParam.Count;
			}

			m_ThumbList = new cPrefabControllerCommonItemThumb[thumbCreateNum];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList, eLayer.UI, THUMB_SCALE));
			for (int i = 0; i < m_ThumbList.Length; ++i)
			{
				var thumb = m_ThumbList[i];
				thumb.setNew(true, true);
				AddChildPrefabController(thumb);
				var item = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb(thumb);
				m_VGrid.AddItem(item);
			}

			// サムネイル用のアトラス管理クラス
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add(m_ThumbList, null);

			// The sort manager and dialog are built only on the first CreateItem. Later rebuilds
			// reuse them, so the chosen sort order carries over.
			if (m_SortManager == null)
			{
				m_SortManager = new cWeaponSortManager(true);
				m_SortDialog = new cPrefabControllerCommonUISortDialog(ParentScene);
				yield return cGameManager.StartCoroutine(m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI));
				while (!m_SortDialog.IsInitialize) { yield return null; }
			}

			// Binds the params only after every thumbnail has been added as a grid item.
			m_VGrid.SetParam(m_ThumbListParam);
		}

		public void SetUp()
		{
			// The count shown is m_List.Count, which includes the base, against the slot count.
			// Example: 30 weapons with 30 slots uses CommonNumeratorOver. ListNothing is shown
			// when there is at most one weapon, which is the base alone.
			var bunbo = m_Player.WeaponSlotCount;
			var bunsi = m_List.Count;
			m_Indexer.searchIndexAndSetupComponent<UILabel>("ItemCount", (label) =>
			{
				string format = (bunsi < bunbo) ? "CommonNumerator" : "CommonNumeratorOver";
				label.text = string.Format(Text.Get(format), bunsi);
			});
			m_Indexer.searchIndexAndSetupComponent<UILabel>("ItemCountMax", (label) =>
			{
				label.text = string.Format(Text.Get("CommonDenominator"), bunbo);
			});

			bool isEmpty = bunsi <= 1;
			CSTransform.SetSafeActive(m_Indexer.getGameObject("ListNothing"), isEmpty);

			m_Indexer.searchIndexAndSetupComponent<UILabel>("Money", (label) =>
			{
				label.text = m_Player.Money.ToString();
			});
		}

		/// <summary>
		/// Each thumbnail is detached from the atlas manager, the child list and the grid before it
		/// is destroyed. m_ThumbManager is always set together with m_ThumbList in CreateItem.
		/// </summary>
		public void ClearCellItem()
		{
			if (m_ThumbList == null) return;
			for (int i = 0; i < m_ThumbList.Length; ++i)
			{
				var thumb = m_ThumbList[i];
				if (thumb != null)
				{
					m_ThumbManager.remove(thumb);
					RemoveChildPrefabController(thumb);
					m_VGrid.RemoveItem(thumb.Object);
					thumb.Destroy();
				}
			}
			m_ThumbManager = null;
			m_ThumbList = null;
			m_ThumbListParam.Clear();
			m_MaterialList.Clear();
			m_VGrid.Clear();
		}

		/// <summary>
		/// ソート実行
		/// </summary>
		public void RepositionItem(bool resetScroll=false)
		{
			// The grid is cleared before the params are reordered and refreshed afterwards, so
			// thumbnails rebind to the new order. Picks survive sorting because Check lives on
			// each param.
			m_VGrid.Clear();
			
			//並び替え
			applySort();

			//virtualGridを更新させる
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();

			//雰囲気すこし上に戻す
			if (resetScroll)
			{
				m_ScrollController.ResetScroll(true);
			}
			else
			{
				m_ScrollController.UpdateScroll();
			}
		}
		/// <summary>
		/// 表示を更新
		/// </summary>
		public void UpdateShow()
		{
			SetSelectCount();
			SetExp();
			SetPrice();
			SetEnableClearBtnAndDecideBtn();

			CSTransform.SetSafeActive(m_MaterialSelect, m_MaterialList.Count != SELECT_MAX);

			// Picking stays possible only while fewer than SELECT_MAX weapons are chosen.
			bool isEnableSelect = true;
			if (m_MaterialList.Count < SELECT_MAX)
			{
				isEnableSelect = true;
			}
			else
			{
				isEnableSelect = false;
			}

			// Awake calls this before CreateItem, so the method stops here then, without
			// refreshing the grid or the base info.
			if (m_ThumbList == null) return;
			for (int i = 0; i < m_ThumbListParam.Count; ++i)
			{
				var param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				// A weapon can be picked if it is not the base, not a favorite, not equipped, and
				// either the base is below max level or the weapon carries an effect. Picked
				// weapons that qualify show Grayout and unpicked ones Enable. Otherwise picked
				// weapons show Enable and unpicked ones TapDisable.
				if (isEnableSelect
					&& param.Weapon != m_BaseWeapon && !param.Weapon.Favo && !param.Weapon.Equip
					&& (m_BaseWeapon.CheckLevelMax()==false || param.Weapon.Effect!=eWeaponEffect.None))
				{
					if (param.Check > 0)
					{
						param.ButtonMode = eBtnInputMode.Grayout;
					}
					else
					{
						param.ButtonMode = eBtnInputMode.Enable;
					}
				}
				else
				{	if (param.Check > 0)
					{
						param.ButtonMode = eBtnInputMode.Enable;
					}
					else
					{
						param.ButtonMode = eBtnInputMode.TapDisable;
					}
				}
			}
			
			m_VGrid.Refresh();
			UpdateBaseWeaponInfo();
		}

		public void ReloadThumb()
		{
			m_VGrid.Clear();
			m_VGrid.Refresh();
		}
		
		/// <summary>
		/// 選択数の表示を更新
		/// </summary>
		public void SetSelectCount()
		{
			m_Indexer.searchIndexAndSetupComponent<UILabel>("SelectCount", (label) =>
			{
				label.text = string.Format(Text.Get("CommonNumerator"), m_MaterialList.Count);
			});
			m_Indexer.searchIndexAndSetupComponent<UILabel>("SelectCountMax", (label) =>
			{
				label.text = string.Format(Text.Get("CommonDenominator"), SELECT_MAX);
			});
		}

		/// <summary>
		/// 獲得経験値の表示を更新
		/// </summary>
		public void SetExp()
		{
			// Gained exp is the projected weapon's Exp minus the base's current Exp.
			if (m_BaseWeapon == null) return;

			cWeapon after;
			m_Smith.calcWeaponLevelup(m_BaseWeapon, m_MaterialList, out after);
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Exp", (label) =>
			{
				label.text = (after.Exp - m_BaseWeapon.Exp).ToString();
			});
		}

		/// <summary>
		/// 価格表示を更新
		/// </summary>
		public void SetPrice()
		{
			// When the cost exceeds the player's money, for example cost 5000 with money 3000, it
			// is shown with the SmithTextPink format instead of as a plain number.
			int cost = m_Smith.GetStrengtheningCost(m_BaseWeapon, m_MaterialList, m_CampaignCostDown);
			int money = m_Player.Money;
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Cost", (text) =>
			{
				if (cost > money)
				{
					text.text = string.Format(Text.Get("SmithTextPink"), cost);
				}
				else
				{
					text.text = cost.ToString();
				}
			});
		}

		public void SetEnableClearBtnAndDecideBtn()
		{
			bool isEnable = true;
			// With no materials picked, Clear and Decide both switch to TapBuzzer.
			if (m_MaterialList.Count <= 0)
			{
				isEnable = false;
			}
			if (isEnable)
			{
				m_ClearButton.Mode = eBtnInputMode.Enable;
				m_DecideButton.Mode = eBtnInputMode.Enable;
			}
			else
			{
				m_ClearButton.Mode = eBtnInputMode.TapBuzzer;
				m_DecideButton.Mode = eBtnInputMode.TapBuzzer;
			}
		}

		public void applySort()
		{
			if (m_SortManager == null) return;
			m_Indexer.searchIndexAndSetupComponent<UILabel>("SortText", (label) =>
			{
				label.text = m_SortManager.SortText;
			});

			// Each thumbnail gets the sort type before the params are reordered in place by the
			// manager's comparer.
			for (int i = 0; i < m_ThumbList.Length; ++i)
			{
				m_ThumbList[i].SortType = m_SortManager.SortType;
			}
			m_ThumbListParam.Sort(new cWeaponThumbGridItemParam.cComparer(m_SortManager));
		}

		/// <summary>
		/// Shows the sort dialog and waits frame by frame until it closes, then stores the chosen
		/// type. The list itself is only reordered by applySort, which RepositionItem calls.
		/// </summary>
		public IEnumerator ChangeSort()
		{
			m_SortButton.Reset( );
			m_PressSort = false;
			m_SortDialog.UpdateFocus(m_SortManager.SortType);
			m_SortDialog.Show( 0.0f );
			while( true )
			{
				yield return null;
				if( m_SortDialog.ClosePress )
				{
					break;
				}
			}
			m_SortManager.ChangeSort( m_SortDialog.SortWeaponType );
			m_SortDialog.Hide( 0.0f );
		}

		public bool PressSort()
		{
			return m_PressSort;
		}

		public bool PressDecide
		{
			get { return m_PressDecide; }
		}

		public bool PressClear
		{ 
			get { return m_PressClear; }
		}

		public void TapItem()
		{
			if (m_ThumbList == null) return;

			// The thumbnail's array slot is not its data index because thumbnails are recycled.
			// The index comes from the grid item's ParamIndex.
			int thumbIndex = -1;//サムネイルのindex
			//何枚目のサムネイルを押したか
			for (int i = 0; i < m_ThumbList.Length; ++i)
			{
				if (m_ThumbList[i] == null) continue;
				if (m_ThumbList[i].Press)
				{
					cMbUIVirtualGridItem gridItem = m_ThumbList[i].Object.GetComponent<cMbUIVirtualGridItem>();
					if (gridItem == null)
					{
						continue;
					}

					thumbIndex = gridItem.ParamIndex;
					break;
				}
			}
			if (thumbIndex != -1)
			{
				var param = (cWeaponThumbGridItemParam)m_ThumbListParam[thumbIndex];

				bool isCheck = param.Check == 0;//チェックされていないかどうか

				//選択状態の更新
				if (isCheck)
				{
					if (m_MaterialList.Count < SELECT_MAX)
					{
						m_MaterialList.Add(param.Weapon);
						param.Check = m_MaterialList.Count;//チェックに付け加える
					}
				}
				else
				{
					// Removing a weapon renumbers the rest. Example: with picks A(1), B(2), C(3),
					// untapping B leaves [A,C], and SetSelectNumAll gives C a Check of 2.
					m_MaterialList.Remove(param.Weapon);
					param.Check = 0;//ノーチェックに戻す

					SetSelectNumAll();
				}

				//表示の更新
				UpdateShow();
			}
		}

		//真ん中に持ってきたサムネイルの武器を見分ける
		public cWeapon HoldItem()
		{
			if (m_ThumbList == null) return null;

			cWeapon holdWpn = null;

			//全部のサムネイルから真ん中にあるものを探す
			//見つけたものの枚数が、ボタンを押したサムネイルの枚数
			for (int i = 0; i < m_ThumbList.Length; ++i)
			{
				if (m_ThumbList[i] == null) continue;
				if (m_ThumbList[i].Hold)
				{
					m_ThumbList[i].ResetHold();
					holdWpn = m_ThumbList[i].Weapon;
					break;
				}
			}

			return holdWpn;
		}

		//全サムネのチェック状態を調べてm_MaterialListと合わせる
		public void SetSelectNumAll()
		{
			if (m_ThumbListParam == null) return;
			//それ以外を捜査して、接続状態を調べる
			for (int i = 0; i < m_ThumbListParam.Count; ++i)
			{
				var param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				if (param.Check > 0)
				{
					for (int j = 0; j < m_MaterialList.Count; j++)
					{
						if (param.Weapon == m_MaterialList[j])
						{
							param.Check = j + 1;
							break;
						}
					}
				}
			}
		}

		//素材に選択した武器のリストから指定の武器を除外する
		public void RemoveMaterial(cWeapon remove_wep)
		{
			for (int i = 0; i < m_MaterialList.Count; ++i)
			{
				if (m_MaterialList[i].Serial == remove_wep.Serial)
				{
					m_MaterialList.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// サムネイルのアトラス用非同期メソッドを実行
		/// </summary>
		public void StartThumbManager()
		{
			cGameManager.StartCoroutine(m_ThumbManager.execute());
		}
		public System.Collections.IEnumerator FinishThumbManager()
		{
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}
		//ベースサムネのアトラスを解放する
		public IEnumerator ReleaseBaseThumbAtlas()
		{
			// Clearing the weapon afterwards makes later calls skip the release.
			if (m_BaseThumb.Weapon != null)
			{
				yield return cGameManager.StartCoroutine(m_BaseThumb.releaseAtlas());
				m_BaseThumb.setWeapon( null, false, eItemThumbType.None );
			}
		}

		public void ResetButtons()
		{
			m_DecideButton.Reset( );
			m_PressDecide = false;
		}

		/// <summary>
		/// Shows the base weapon and its limits, then fills the stats. It does nothing when there
		/// is no base. The atlas is loaded before the icons and labels are set.
		/// </summary>
		public IEnumerator SetUpBaseWeaponInfo()
		{
			if (m_BaseWeapon == null)
			{
				yield break;
			}

			m_BaseThumb.setWeapon(m_BaseWeapon, false, eItemThumbType.Simple);
			m_BaseThumb.setButtonMode(eBtnInputMode.NoInput);
			yield return cGameManager.StartCoroutine(m_BaseThumb.loadAtlas());

			//武器種成アイコン
			m_WeaponTypeIcon.spriteName = Utility.getWeaponTypeIconName(m_BaseWeapon.Type);
			//追加効果アイコン
			m_AddEffectIcon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(m_BaseWeapon.Effect);

			//装備制限テキスト
			if (m_BaseWeapon.Data.IsPersonal)
			{
				// Uses the first entry in PersonalSamurai that is not None. If none is found,
				// EquipLimit is neither shown nor hidden.
				cSamuraiData personal_samurai = null;//専用侍
				for (int index = 0; index < m_BaseWeapon.Data.PersonalSamurai.Length; ++index)
				{
					if (m_BaseWeapon.Data.PersonalSamurai[index] != eSamurai.None)
					{
						personal_samurai = GameManager.ParamManager.getSamuraiData(m_BaseWeapon.Data.PersonalSamurai[index]);
						break;
					}
				}
				if (personal_samurai != null)
				{
					CSTransform.SetSafeActive(m_EquipLimit.gameObject, true);
					m_EquipLimit.text = personal_samurai.Name;
				}				
			}
			else
			{
				// A weapon that is not personal shows a male or female limit, and EquipLimit is
				// hidden for any other Sex.
				switch (m_BaseWeapon.Sex)
				{
				case eSex.Male:
					CSTransform.SetSafeActive(m_EquipLimit.gameObject, true);
					m_EquipLimit.text = string.Format( Text.Get( "CommonWeaponDetails_MaleSamurai" ) );
					break;
				case eSex.Female:
					CSTransform.SetSafeActive(m_EquipLimit.gameObject, true);
					m_EquipLimit.text = string.Format( Text.Get( "CommonWeaponDetails_FemaleSamurai" ) );
					break;
				default:
					CSTransform.SetSafeActive(m_EquipLimit.gameObject, false);
					break;
				}
			}
			
			UpdateBaseWeaponInfo();
		}

		public void UpdateBaseWeaponInfo()
		{
			// The projection is recomputed on every call. Each label picks the Up, Down or Default
			// format by comparing the projection with the base. Example: Atk going from 100 to 120
			// uses CommonParamUpFormat.
			m_Smith.calcWeaponLevelup(m_BaseWeapon, m_MaterialList, out m_AfterWeapon);

			string form = "CommonParamDefaultFormat";

			//攻撃力
			if (m_AfterWeapon.Atk > m_BaseWeapon.Atk) form = "CommonParamUpFormat";
			else if (m_AfterWeapon.Atk < m_BaseWeapon.Atk) form = "CommonParamDownFormat";
			else form = "CommonParamDefaultFormat";

			m_Attack.text = string.Format(Text.Get(form), m_AfterWeapon.Atk);

			//魔法攻撃力
			if (m_AfterWeapon.MAtk > m_BaseWeapon.MAtk) form = "CommonParamUpFormat";
			else if (m_AfterWeapon.MAtk < m_BaseWeapon.MAtk) form = "CommonParamDownFormat";
			else form = "CommonParamDefaultFormat";

			m_MAttack.text = string.Format(Text.Get(form), m_AfterWeapon.MAtk);

			//経験値
			int nowlv_exp = 0;//現在のレベルの経験値
			int next_exp = 0;//次のレベルの経験値
			int remain_exp = 0;//（現在の経験値-現在のレベルの経験値）
			float remain_per = 1;//（現在の経験値-現在のレベルの経験値）/（次のレベルの経験値-現在のレベルの経験値）//パーセンテージ゜
			m_Smith.getNowlevelExp(m_AfterWeapon, out nowlv_exp, out next_exp);
			if (next_exp > 0)
			{
				// Example: outputs of 30 and 120 give remain_exp 90 and a gauge of 0.25. When
				// next_exp is 0 or less, the label shows 0 and the gauge is full.
				remain_exp = next_exp - nowlv_exp;
				remain_per = (float)nowlv_exp / (float)next_exp;
			}

			m_Remain.text = string.Format(Text.Get("SmithWeaponExp"), remain_exp);
			m_LvGauge.power = remain_per;

			//レベル
			if (m_AfterWeapon.Level < m_BaseWeapon.Level) form = "CommonParamDownFormat";
			else if (m_AfterWeapon.Level > m_BaseWeapon.Level) form = "CommonParamUpFormat";
			else form = "CommonParamDefaultFormat";
			m_Lv.text = string.Format(Text.Get(form), m_AfterWeapon.Level);

			//最大レベル
			m_LvMax.text = string.Format(Text.Get("CommonDenominator"), m_AfterWeapon.Data.LevelMax);

			//効果を持っている武器を使っているかどうか
			bool isUseEffectWeapon = false;
			for (int i = 0; i < m_MaterialList.Count; ++i)
			{
				if (m_MaterialList[i].Effect != eWeaponEffect.None)
				{
					isUseEffectWeapon = true;
					break;
				}
			}
			CSTransform.SetSafeActive(m_Caution, isUseEffectWeapon);

			//パラメータ詳細
			UpdateParamItem();
		}

		private void UpdateParamItem()
		{
			// Prefers the projected weapon and falls back to the base. Zero-valued stats are
			// dropped, and the remaining ones fill the rows in list order.
			cWeapon w = m_AfterWeapon != null ? m_AfterWeapon : m_BaseWeapon;
			var vals = new List<ParameterItemData>
			{
				new ParameterItemData( Text.Get( "HomeCommonStatusPSAtk" ), w.Sp_Atk_Disp ),
				new ParameterItemData( Text.Get( "HomeCommonStatusHP" ), w.HP ),
				new ParameterItemData( Text.Get( "HomeCommonStatusCP" ), w.MP ),
				new ParameterItemData( Text.Get( "HomeCommonStatusDef" ), w.Def ),
				new ParameterItemData( Text.Get( "HomeCommonStatusPSDef" ), w.Sp_Def_Disp ),
				new ParameterItemData( Text.Get( "HomeCommonStatusMSAtk" ), w.Sp_MAtk_Disp ),
				new ParameterItemData( Text.Get( "HomeCommonStatusMDef" ), w.MDef ),
				new ParameterItemData( Text.Get( "HomeCommonStatusMSDef" ), w.Sp_MDef_Disp ),
				new ParameterItemData( Text.Get( "HomeCommonStatusAgi" ), w.Agi ),
				new ParameterItemData( Text.Get( "HomeCommonStatusLuk" ), w.Luck ),
				new ParameterItemData( Text.Get( "HomeCommonStatusFaith" ), w.Faith ),
				new ParameterItemData( Text.Get( "HomeCommonStatusHeal" ), w.Care ),
			}.Where( x => x.Value != 0 ).ToList();
			for( int i = 0; i < ParameterDispMax; ++i )
			{
				cPrefabControllerCommonUIParameterItem item = m_ParameterItems[i];
				item.setRootObject( m_ParamGrid.gameObject, false);
				cGameManager.StartCoroutine(item.ShowItem());
				// Rows beyond the nonzero stats are given a null parameter. Every row is
				// re-parented and its ShowItem started on each call.
				if( i >= vals.Count )
				{
					item.SetParameter( null, false );
				}
				else
				{
					ParameterItemData val = vals[i];
					CSTransform.SetSafeActive( item.Object, true);
					item.SetParameter( val, false );
				}
			}
			m_ParamGrid.repositionNow = true;
		}

		public override void Awake()
		{
			// Looks up every widget by its index name, so these names must exist in the prefab. It
			// then shows the empty selection state.
			m_childHideOff = true;
			cGameParamManager parammgr = GameManager.ParamManager;
			m_Smith = parammgr.Smith;

			m_Player = parammgr.Player;
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_SortButton = m_Indexer.getUIController<cMbUIControlButton>("SortButton");
			m_DecideButton = m_Indexer.getUIController<cMbUIControlButton>("DecideButton");
			m_ClearButton = m_Indexer.getUIController<cMbUIControlButton>("ClearButton");

			m_ScrollController = m_Indexer.getComponent<cMbUICommonScrollViewController>("ScrollView");
			m_VGrid = m_Indexer.getComponent<cMbUIVirtualGrid>("Grid");
			m_ThumbParent = m_Indexer.getGameObject("ThumbParent");

			m_WeaponTypeIcon = m_Indexer.getComponent<UISprite>("WeaponTypeIcon");
			m_AddEffectIcon = m_Indexer.getComponent<UISprite>("AddEffectIcon");
			m_AddEffectButton = m_Indexer.getUIController<cMbUIControlButton>("AddEffectBtn");
			m_Attack = m_Indexer.getComponent<UILabel>("Attack");
			m_MAttack = m_Indexer.getComponent<UILabel>("MAttack");
			m_Remain = m_Indexer.getComponent<UILabel>("Remain");
			m_Lv = m_Indexer.getComponent<UILabel>("Lv");
			m_LvMax = m_Indexer.getComponent<UILabel>("LvMax");
			m_LvGauge = m_Indexer.getComponent<cMbUIParallelogramSprite>("Lv_Gauge");
			m_ParamGrid = m_Indexer.getComponent<UIGrid>("ParamGrid");
			m_BaseChangeButton = m_Indexer.getUIController<cMbUIControlButton>("BaseChangeButton");
			m_EquipLimit = m_Indexer.getComponent<UILabel>("EquipLimit");
			m_Caution = m_Indexer.getGameObject("Caution");
			m_MaterialSelect = m_Indexer.getGameObject("MaterialSelect");

			this.UpdateShow();

			ShowInit();
		}

		public override void Start()
		{			
			this.InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			if( IsPlaying )
			{
				return;
			}

			// Press flags are rewritten at the end of Update, so this popup check and the Clear
			// handling below act on the button state read in the previous frame.
			if (m_PressAddEffect && ! m_EffectPopup.IsShow)
			{
				m_EffectPopup.Object.transform.position = Vector3.zero;
				m_EffectPopup.SetEffect(this.m_BaseWeapon);
			}

			if (m_TapLock)
			{
				m_PressSort = false;
				m_PressDecide = false;
				m_PressClear = false;
				m_PressAddEffect = false;
				m_PressBaseChange = false;
			}
			else
			{
				TapItem();

				// Clear empties the picks and resets every param's Check before redrawing.
				if (this.PressClear)
				{
					//クリアされた
					m_MaterialList.Clear();
					for (int i = 0; i < m_ThumbListParam.Count; ++i)
					{
						var param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
						param.Check = 0;
					}
					UpdateShow();
				}

				//ボタン系統
				m_PressSort = m_SortButton.State == eBtnState.Release;
				m_PressDecide = m_DecideButton.State == eBtnState.Release;
				m_PressClear = m_ClearButton.State == eBtnState.Release;
				m_PressAddEffect = m_AddEffectButton.State == eBtnState.Release;
				m_PressBaseChange = m_BaseChangeButton.State == eBtnState.Release;
			}
		}
	}
}
