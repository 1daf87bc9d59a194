/*
 * Builds and runs the weapon detail screen. Create loads the main prefab, then the owner-samurai
 * thumbnail, the status, profile and material-profile panels, and an optional background. Setup
 * fills the panels for m_Weapon. Update turns button and swipe input into per-frame flags and
 * pages the grid between panels. The static Execute* coroutines chain fade-out of the calling
 * screen, Create, Setup, waiting for close, Finish and Destroy. The looper variant reuses one
 * instance and steps through a weapon list on horizontal swipes. The 2D weapon figure loads late
 * through m_LoadCoroutine, which Update pumps and releaseResource waits to drain.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Generic;
using Samurai.App.Home;

namespace Samurai.App.Common
{
  public partial class cPrefabControllerCommonUIWeaponDetail : aPrefabController
  {
    /// <summary>
    /// Horizontal swipe result latched by Update. Update sets it only while it is NONE, and it
    /// stays set until InitSwipeState clears it. OFF is an alias with the same value as NONE.
    /// </summary>
    public enum SwipeState
    {
      NONE  ,
      LEFT  , // 左
      RIGHT , // 右
      OFF = NONE,
    }
    private UICenterOnChild     m_Center;
    private UI.cMbUIControlButton m_EvoluButton;
    private bool m_PressEvolu;
    private UI.cMbUIControlButton m_UpgreadButton;
    private bool m_PressUpgread;
    private UI.cMbUIControlButton m_MenuButton;
    private bool m_PressMenu;
    private UI.cMbUIControlButton m_ReturnButton;
    private bool m_PressReturn;
    private UI.cMbUIControlButton m_PageUpButton;
    private UI.cMbUIControlButton m_PageDownButton;
    /// <summary>
    /// Vertical swipe area. An up swipe pages to the profile panel and a down swipe pages back to
    /// the status panel.
    /// </summary>
    private UI.cMbUIControlSwipe  m_Swipe;
    /// <summary>
    /// Horizontal swipe area. It stays null unless SetSwipe2(false) has fetched it, so left and
    /// right swipes are ignored outside the looper.
    /// </summary>
    private UI.cMbUIControlSwipe  m_Swipe2;

    private UI.cMbUIControlIndexer            m_Indexer;
    private UISprite m_Figure2D;
    private UITweener m_Figure2DTween;
    private UnityEngine.GameObject m_Menu;

    private cWeapon m_Weapon;
    private cSamurai m_Samurai;

    /// <summary>
    /// True when the player level has reached the smith open level. setupSmithButton hides the
    /// evolve and upgrade buttons while it is false.
    /// </summary>
    private bool m_SmithOpen = false;

    /// <summary>
    /// Cleared by Setup so that the next Show centers the grid on the first visible panel once.
    /// </summary>
    private bool m_FirstShowEnd = false;

    private cPrefabControllerHomeUIWeaponDetailStatus m_DetailStatus;
    private cPrefabControllerHomeUIWeaponDetailProfile m_DetailProfile;
    private cPrefabControllerCommonUIWeaponDetailMaterialProfile m_DetailMaterialProfile;
    private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;
    /// <summary>
    /// Pending coroutines pooled by Setup. Update advances them each frame, and releaseResource
    /// waits until the list is empty before freeing atlases.
    /// </summary>
    private ArrayList m_LoadCoroutine = new ArrayList();

    public cPrefabControllerCommonUIWeaponDetail(aSceneController parentScene, bool withBG = false)
    : base(parentScene)
    {
      // The background exists only when requested, so Background is null otherwise and every
      // caller checks it before use.
      if (withBG)
      {
        m_UIBackground = new cPrefabControllerCommonBackground(ParentScene);
      }
      cGameParamManager gpm = cGameManager.GetInstance().ParamManager;
      // Evaluated once at construction, so a level-up while this instance lives does not change
      // smith button visibility.
      m_SmithOpen = gpm.Smith.OpenLevel <= gpm.Player.Level;
    }
    public SwipeState swipeState { get; private set; }
    
    private cPrefabControllerCommonBackground m_UIBackground = null;
    public aPrefabController Background { get { return m_UIBackground; } }

    public bool PressReturn { get { return m_PressReturn; } }
    public bool PressEvolu { get { return m_PressEvolu; } }
    public bool PressMenu { get { return m_PressMenu; } }
    public bool PressUpgread { get { return m_PressUpgread; } }
    /// <summary>
    /// Reads m_SamuraiThumb, which is only assigned in Create, so this property must not be read
    /// before Create has run.
    /// </summary>
    public bool PressOrHoldEquip { get { return m_SamuraiThumb.Press || m_SamuraiThumb.Hold; } }
    public bool PressFavo { get { return m_DetailStatus.PressFavo; } }

    //==========================================================================
    //----
    public cSamurai GetEquipSamurai()
    {
      return m_Samurai;
    }
    //----
    public cWeapon GetSelectWeapon()
    {
      return m_Weapon;
    }
    //----
    public bool IsSwipeHorizontal { get; private set; }
    //----
    public bool IsEndDetail { get { return IsSwipeHorizontal || PressReturn; } }
    //----
    public IEnumerator Create(cWeapon weapon = null)
    {
      if(weapon != null) {
        m_Weapon = weapon;
      }
      cResourceManager resourceManager = ParentScene.ResourceManager;
      cAssetBundle loadAb = resourceManager.Load("UI/Common/UIWeaponDetail", false);
      while (loadAb.IsLoading)
      {
        yield return null;
      }
      resourceManager.InstantiatePrefabUI(loadAb.Object, this);
      loadAb.Unload(false);

      //--------------------------------
      // 主人
      var equip = m_Indexer.getGameObject("Equip");
      m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(ParentScene);
      yield return cGameManager.StartCoroutine( m_SamuraiThumb.create( eLayer.UI, 1f));
      // The thumbnail is reparented under the Equip anchor and its local position and scale are
      // reset, so it takes the anchor's placement.
      CSTransform.SetParent(m_SamuraiThumb.Object, equip);
      m_SamuraiThumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
      m_SamuraiThumb.Object.transform.localScale    = UnityEngine.Vector3.one;

      //--------------------------------
      // ステータス表示の親
      var grid = m_Indexer.getGameObject("Grid");

      // ステータス表示
      loadAb = resourceManager.Load("UI/Home/UIWeaponDetailStatus", false);
      while (loadAb.IsLoading)
      {
        yield return null;
      }
      m_DetailStatus = new cPrefabControllerHomeUIWeaponDetailStatus(ParentScene);
      yield return cGameManager.StartCoroutine(m_DetailStatus.Create(false, cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Other));
      CSTransform.SetParentAndResetTransform(m_DetailStatus.Object, grid);
      loadAb.Unload(false);
      

      //--------------------------------
      // プロフィール
      loadAb = resourceManager.Load("UI/Home/UIWeaponDetailProfile", false);
      while (loadAb.IsLoading)
      {
        yield return null;
      }
      m_DetailProfile = new cPrefabControllerHomeUIWeaponDetailProfile(ParentScene);
      yield return cGameManager.StartCoroutine(m_DetailProfile.Create());
      CSTransform.SetParentAndResetTransform(m_DetailProfile.Object, grid);
      loadAb.Unload(false);

      //--------------------------------
      // 素材プロフィール
      loadAb = resourceManager.Load("UI/Common/UIWeaponDetailMaterialProfile", false);
      while (loadAb.IsLoading)
      {
        yield return null;
      }
      m_DetailMaterialProfile = new cPrefabControllerCommonUIWeaponDetailMaterialProfile(ParentScene);
      yield return cGameManager.StartCoroutine(m_DetailMaterialProfile.Create());
      CSTransform.SetParentAndResetTransform(m_DetailMaterialProfile.Object, grid);
      loadAb.Unload(false);

      if (m_UIBackground != null) {
        yield return cGameManager.StartCoroutine(m_UIBackground.create());
      }
      // Stacks the freshly created panels before anything has been shown. Setup changes panel
      // visibility, so centerOnFirst repositions again later.
      reposition();
    }

    public override void Show(float delay = 0)
    {
      base.Show(delay);

      // 初回表示時のみ
      if (!m_FirstShowEnd)
      {
        centerOnFirst();
        m_FirstShowEnd = true;
      }
    }

    public override void Awake()
    {
      // Caches every named widget from the prefab's indexer. Create, Update and Setup all depend
      // on these fields being filled here.
      m_Indexer            = Object.GetComponent<UI.cMbUIControlIndexer>();
      m_Menu               = m_Indexer.getGameObject("Menu");
      m_Center             = m_Indexer.getComponent<UICenterOnChild>("Grid");
      
      m_ReturnButton = m_Indexer.getComponent<UI.cMbUIControlButton>("BackButton");
      m_MenuButton   = m_Indexer.getComponent<UI.cMbUIControlButton>("MenuButton");
      m_EvoluButton  = m_Indexer.getComponent<UI.cMbUIControlButton>("EvoluButton");
      m_UpgreadButton = m_Indexer.getComponent<UI.cMbUIControlButton>("UpgreadButton");
      m_PageUpButton = m_Indexer.getComponent<UI.cMbUIControlButton>("BtnUp");
      m_PageDownButton = m_Indexer.getComponent<UI.cMbUIControlButton>("BtnDown");
      m_Swipe      = m_Indexer.getComponent<UI.cMbUIControlSwipe>("Swipe");
      m_Figure2D = m_Indexer.getComponent<UISprite>("Figure2D");
      m_Figure2DTween = m_Indexer.getComponent<UITweener>("Figure2D");

      ShowInit();
    }

    public override void Start()
    {
      InitializeEnd();
    }

    public override void Update()
    {
      // Nothing runs until Start has called InitializeEnd. After that the pooled figure load is
      // pumped even while an animation plays, and input is read only when not playing.
      if ( ! IsInitialize) {
        return;
      }
      if(m_LoadCoroutine != null) {
        cCoroutine.Run(m_LoadCoroutine);
      }
      if (IsPlaying) {
        return;
      }
      // Each flag is recomputed every frame and is true only on the frame the button reports
      // Release. A caller that polls less often can miss a press.
      m_PressReturn   = ( m_ReturnButton.State == eBtnState.Release) ? true : false;
      m_PressMenu     = ( m_MenuButton.State   == eBtnState.Release) ? true : false;
      m_PressUpgread  = ( m_UpgreadButton.State == eBtnState.Release) ? true : false;
      m_PressEvolu    = ( m_EvoluButton.State  == eBtnState.Release) ? true : false;

      // 右、左スワイプ
      if(IsShow)
      {
        // A horizontal swipe is accepted only once: while swipeState is NONE and no generic menu
        // or dialog is open. It then plays the page-change sound and latches both swipeState and
        // IsSwipeHorizontal.
        if(m_Swipe2 != null && swipeState == SwipeState.NONE && isSwipeEnable())
        {
          if(m_Swipe2.IsSwipe(eSwipeDirection.Left))
          {
            SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
            swipeState = SwipeState.LEFT;
            IsSwipeHorizontal = true;
          }
          else if(m_Swipe2.IsSwipe(eSwipeDirection.Right))
          {
            SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
            swipeState = SwipeState.RIGHT;
            IsSwipeHorizontal = true;
          }
        }

        // 横以外のスワイプ時は上下入れ替え
        if ( ! IsSwipeHorizontal)
        {
          // 次の画面へ
          if(m_PageDownButton.gameObject.activeInHierarchy)
          {
            if ((m_PageDownButton.State == eBtnState.Release)
                || (m_Swipe.IsSwipe( eSwipeDirection.Up ) && isSwipeEnable()))
            {
              setCenterWindow(m_DetailProfile.Object);
              // Leaving the status page asks the status panel to close its effect popup.
              m_DetailStatus.CloseRequestEffectPopup = true;
              CSTransform.SetSafeActive(m_PageDownButton.transform.parent.gameObject, false);
              CSTransform.SetSafeActive( m_PageUpButton.transform.parent.gameObject, true);
              // Reset clears the Release state so the same press is not handled again on the next
              // frame.
              m_PageDownButton.Reset();
            }
          }

          // 前の画面へ
          if (m_PageUpButton.gameObject.activeInHierarchy)
          {
            if ((m_PageUpButton.State == eBtnState.Release)
                || (m_Swipe.IsSwipe( eSwipeDirection.Down ) && isSwipeEnable()))
            {
              setCenterWindow(m_DetailStatus.Object);
              CSTransform.SetSafeActive( m_PageUpButton.transform.parent.gameObject, false );
              CSTransform.SetSafeActive( m_PageDownButton.transform.parent.gameObject, true );
              // Reset clears the Release state so the same press is not handled again.
              m_PageUpButton.Reset();
            }
          }
        }
      }
    }

    //--------------------------------------------------------------------------
    public void SetSwipe2(bool isEnd)
    {
      // Passing false looks up the "Swipe2" widget and enables left and right swipes. Passing true
      // disables them. Both cases clear the latched swipe state, so the looper reads swipeState
      // before calling this with true.
      if(!isEnd)
      {
        m_Swipe2 = Object.GetComponent<UI.cMbUIControlIndexer>().getComponent<UI.cMbUIControlSwipe>("Swipe2");
      }
      else
      {
        m_Swipe2 = null;
      }
      InitSwipeState();
    }

    //--------------------------------------------------------------------------
    public void InitSwipeState()
    {
      swipeState = SwipeState.NONE;
      IsSwipeHorizontal = false;
    }

    //--------------------------------------------------------------------------
    public override void OnDestroy()
    {

    }

    //--------------------------------------------------------------------------
    //
    private void reposition()
    {
      UIGrid     grid;
      grid = m_Indexer.getComponent<UIGrid>("Grid");

      float cellHeight = grid.cellHeight;

      var windows = getWindowPrefabArray();

      int count = 0;
      
      for(int i = 0; i < windows.Length; ++i) {
        var window = windows[i];
        if(window == null) {
          continue;
        }
        if(window.IsHide) {
          // 非表示中
          CSTransform.SetLocalY(window.Object.transform, 0f);
        }
        else {
          // 表示中
          float posy = -cellHeight * count;
          CSTransform.SetLocalY(window.Object.transform, posy);
          ++count;
        }
      }
    }

    //--------------------------------------------------------------------------
    public void SetWeapon(cWeapon weapon)
    {
      m_Weapon = weapon;
    }
    //--------------------------------------------------------------------------
    public IEnumerator Setup(bool simple_mode = false, bool isHideFavo = false)
    {
      while (!IsInitialize) {
        yield return null;
      }
      if (m_UIBackground != null) {
        while ( ! m_UIBackground.IsInitialize) {
          yield return null;
        }
      }
      yield return cGameManager.StartCoroutine(releaseResource());
      // With no weapon set, the panels keep their previous contents and the figure load is not
      // queued.
      if(m_Weapon == null) yield break;
      if(m_Weapon.Data.IsMaterial){
        m_DetailMaterialProfile.SetProfile(m_Weapon);
        m_DetailMaterialProfile.Show(0f);
        simple_mode = true;
        m_DetailStatus.Hide(0f);
        m_DetailProfile.Hide(0f);
      }
      else{
        m_DetailStatus.SetStatus(m_Weapon, isHideFavo);
        m_DetailStatus.Show(0f);
        m_DetailProfile.SetProfile(m_Weapon);
        m_DetailProfile.Show(0f);
        m_DetailMaterialProfile.Hide(0f);
      }

      // ページ切替ボタン
      if(m_Weapon.Data.IsMaterial){
        CSTransform.SetSafeActive( m_PageUpButton.transform.parent.gameObject, false );
        CSTransform.SetSafeActive(m_PageDownButton.transform.parent.gameObject, false);
      }else{
        CSTransform.SetSafeActive( m_PageUpButton.transform.parent.gameObject, false );
        CSTransform.SetSafeActive(m_PageDownButton.transform.parent.gameObject, true);
      }

      // 鍛冶ボタン
      setupSmithButton(simple_mode);

      // 装備中の侍
      var hrp = m_Indexer.getGameObject("EquipBace");
      CSTransform.SetSafeActive(hrp, false);
      m_Samurai = null;
      if(m_Weapon.Equip) {
        m_Samurai = findWeaponOwnerSamurai(m_Weapon);
      }
      if(m_Samurai != null) {
        m_SamuraiThumb.setSamurai(m_Samurai, eSamuraiThumbType.None);
        yield return cGameManager.StartCoroutine(m_SamuraiThumb.loadAtlas());
        CSTransform.SetSafeActive(hrp, true);
        m_SamuraiThumb.Show();
      }

      m_FirstShowEnd = false;

      // 先にステータスを読み込ませたいので、ここのみStart->pool
      cCoroutine.Pool(loadWeaponFigure2D(), m_LoadCoroutine);
    }

    /// <summary>
    /// 先頭ウィンドウをセンター配置
    /// </summary>
    private void centerOnFirst()
    {
      var windows = getWindowPrefabArray();
      reposition();

      // 表示中のウィンドウをセンターに
      foreach(var window in windows) {
        if(window == null) continue;
        if(window.IsHide) continue;
        setCenterWindow(window.Object, false);
        break;
      }
    }

    /// <summary>
    /// 表示対象のウィンドウ
    /// </summary>
    public aPrefabController[] getWindowPrefabArray()
    {
      aPrefabController[] windows = new aPrefabController[] { m_DetailStatus , m_DetailProfile, m_DetailMaterialProfile };
      return windows;
    }

    //--------------------------------------------------------------------------
    // 閉じるまでまつ
    public IEnumerator Execute()
    {
      Show();
      GenericUI.FadeIn();
      while (true)
      {
        if(m_PressReturn) {
          break;
        }
        yield return null;
      }

      GenericUI.FadeOut();
      while (GenericUI.IsFadePlaying) {
        yield return null;
      }

      Hide();
    }

    //-------------------------------------------------------------------------
    private bool isSwipeEnable()
    {
      // Swipes are disabled while a generic menu or any dialog is up, so gestures on those
      // overlays do not page or switch weapons.
      if(GenericUI.IsGenericMenuShow) return false;
      if(GenericUI.IsShowDialog) return false;

      return true;
    }


    //--------------------------------------------------------------------------
    // 武器の持ち主を見つける
    private cSamurai findWeaponOwnerSamurai(cWeapon weapon)
    {
      cGameManager gm = cGameManager.GetInstance();
      // Matches by Serial rather than by reference, so a different cWeapon instance describing the
      // same item still finds its owner. The first matching samurai in list order wins.
      foreach(cSamurai samurai in gm.ParamManager.Player.SamuraiList)
      {
        cWeapon w = samurai.getWeapon();
        if(w == null)continue;
        if(w.Serial == weapon.Serial){
          return samurai;
        }
      }
      return null;
    }

    //--------------------------------------------------------------------------
    // メニューボタン表示可
    private void ShowMenuButton(bool flag = true)
    {
      CSTransform.SetSafeActive(m_Menu, flag);
    }

    //--------------------------------------------------------------------------
    // メニューボタン表示不可
    private void HideMenuButton()
    {
      ShowMenuButton(false);
    }

    //--------------------------------------------------------------------------
    // 指定のウィンドウをセンターにもってくる
    private void setCenterWindow(UnityEngine.GameObject windowobj, bool force = false)
    {
      if(windowobj == null) return;
      
      // A forced switch raises the spring strength to 1000 for this one CenterOn call and then
      // restores the old value, so the grid snaps instead of gliding. Every caller in this class
      // passes false or the default, so it currently always glides.
      if(force) {
        // 強制的に切替
        float springStrength = m_Center.springStrength;
        m_Center.springStrength = 1000f;
        m_Center.CenterOn(windowobj.transform);
        m_Center.springStrength = springStrength;
      }
      else
      {
        m_Center.CenterOn( windowobj.transform);
      }
    }

    //--------------------------------------------------------------------------
    public IEnumerator ChangeFavo()
    {
      // Removing a favorite needs Yes on a confirmation dialog, while adding one does not. The
      // server call receives 0 when the weapon was a favorite and 1 otherwise. The status panel is
      // then refreshed from m_Weapon.Favo as read after that call.
      bool old = m_Weapon.Favo;
      bool is_pressYes = false;

      // 現在お気に入りなら確認
      if(old) {
        GenericUI.ShowYesNoDialog(
          Text.Get("HomeCommonCancelFavoConfirmDlgTitle"),
          Text.Get("HomeCommonCancelFavoConfirmDlgMes"),
          (bool yes)=>
          {
            is_pressYes = yes;
          });
        // The dialog callback sets is_pressYes, and this loop waits until the dialog is closed
        // before reading it.
        while (GenericUI.IsShowDialog) {
          yield return null;
        }
      }

      // 確認はOK -> サーバーへ保存
      if (!old || is_pressYes)
      {
        var server = cGameManager.GetInstance().ParamManager.GameServer;
        yield return cGameManager.StartCoroutine(server.changeWeaponTeam(m_Weapon, (old == true) ? 0 : 1));

        // サウンド
        SoundManager.PlaySE("se026");

        // ステータスのお気に入り表示を切り替え反映
        m_DetailStatus.UpdateFavorites(m_Weapon.Favo);
      }
    }

    //--------------------------------------------------------------------------
    // 鍛冶ボタン設定
    private void setupSmithButton(bool simple_mode)
    {
      // 進化、強化
      bool evol = isPossibleEvol();
      bool upgr = isPossibleUpgread();

      // Buttons stay in the layout but are locked when the action is impossible. They are only
      // shown or hidden as a whole by simple_mode and m_SmithOpen.
      m_EvoluButton.Mode  = (evol) ? eBtnInputMode.Normal : eBtnInputMode.Lock;
      m_UpgreadButton.Mode= (upgr) ? eBtnInputMode.Normal : eBtnInputMode.Lock;

      bool show = (!simple_mode && m_SmithOpen);
      CSTransform.SetSafeActive(CSTransform.GetParent(m_EvoluButton.gameObject), show);
      CSTransform.SetSafeActive(CSTransform.GetParent(m_UpgreadButton.gameObject), show);
    }
    //--------------------------------------------------------------------------
    private bool isPossibleUpgread()
    {
      // A broken weapon can never be upgraded. Any other weapon can, regardless of level or
      // materials.
      if(m_Weapon.Break) return false;

      return true;
    }

    //--------------------------------------------------------------------------
    private bool isPossibleEvol()
    {
      if(m_Weapon.Break) return false;

      // 素材
      if(m_Weapon.Data.ProgressWeapon == eWeapon.None) {
        return false;
      }
      return true;
    }

    //--------------------------------------------------------------------------
    private IEnumerator releaseResource()
    {
      // ロード待ち
      while (m_LoadCoroutine.Count > 0) {
        yield return null;
      }

      if(m_Weapon != null) {
        // The sprite's atlas reference is cleared before the weapon's atlas is released, so the
        // sprite does not keep drawing from freed data.
        m_Figure2D.atlas = null;
        m_Weapon.Data.releaseAtlas();
      }
      if(m_Samurai != null) {
        yield return cGameManager.StartCoroutine(m_SamuraiThumb.releaseAtlas());
      }
    }

    //--------------------------------------------------------------------------
    public IEnumerator Finish()
    {
      yield return cGameManager.StartCoroutine(releaseResource());
    }

    //--------------------------------------------------------------------------
    //
    private IEnumerator loadWeaponFigure2D()
    {
      if(m_Weapon == null) yield break;

      yield return cGameManager.StartCoroutine(m_Weapon.Data.loadAtlas(false));

      CSTransform.SetSafeActive(m_Figure2D.gameObject, false);

      var atlas = m_Weapon.Data.getAtlas();
      if(atlas != null) {
        m_Figure2D.atlas = atlas;
        var size = m_Weapon.Data.getAtlasSize(m_Figure2D.spriteName);
        m_Figure2D.width = (int)size.x;
        m_Figure2D.height = (int)size.y;
        m_Figure2DTween.ResetToBeginning();
        m_Figure2DTween.enabled = true;
        CSTransform.SetSafeActive(m_Figure2D.gameObject, true);
      }
    }






  //
  //////////////////////////////////////////////////
  // Static Function
  //////////////////////////////////////////////////
  public static IEnumerator ExecuteUnitStatusDetail(cWeapon weapon, aSceneController scene, aPrefabController org = null, bool BG = true)
  {
    // 背景暗転
    if (org != null) {
      org.GenericUI.FadeOut(0f);
      while (org.GenericUI.IsFadePlaying) {
        yield return null;
      }
      org.Hide();
    }

    cPrefabControllerCommonUIWeaponDetail detail = new cPrefabControllerCommonUIWeaponDetail(scene, BG);

    yield return cGameManager.StartCoroutine(detail.Create(weapon));
    while ( ! detail.IsInitialize) {
      yield return null;
    }

    if( detail.Background != null) {
      while ( ! detail.Background.IsInitialize) {
        yield return null;
      }
    }

    detail.SetWeapon(weapon);

    // メニューボタン
    yield return cGameManager.StartCoroutine(detail.Setup(true, true));

    detail.HideMenuButton();
    if (detail.Background != null) {
      detail.Background.Show();
    }
    yield return cGameManager.StartCoroutine(detail.Execute());

    yield return cGameManager.StartCoroutine(detail.Finish());

    // 背景
    if (detail.Background != null) {
      detail.Background.Hide();
    }
    detail.Destroy();

    // 背景明転
    if (org != null) {
      org.Show();
      org.GenericUI.FadeIn(0f);
    }
  }

  /// <summary>
  /// Finds target's position in weapons by reference and hands off to the index-based looper. If
  /// target is not in the list, the index stays 0 and the loop starts at the first weapon. A null
  /// or empty list falls back to the single-weapon screen.
  /// </summary>
  public static IEnumerator ExecuteUnitStatusDetailLooper(
    List<cWeapon> weapons, cWeapon target,
    aSceneController scene, aPrefabController org = null, bool BG = true)
  {
    if(target == null) yield break;
    if(weapons == null || weapons.Count <= 0){
      yield return cGameManager.StartCoroutine(ExecuteUnitStatusDetail(target, scene, org, BG));
      yield break;
    }
    int index=0;
    for(int i=0; i<weapons.Count; ++i){
      if(weapons[i] == target){
        index=i;
        break;
      }
    }
    yield return cGameManager.StartCoroutine(ExecuteUnitStatusDetailLooper(weapons, index, scene, org, BG));
  }

  /// <summary>
  /// 指定index->targetへ戻る際に使用
  /// </summary>
  public static IEnumerator ExecuteUnitStatusDetailLooper(
    List<cWeapon> weapons, int index,
    aSceneController scene, aPrefabController org = null, bool BG = true)
  {
    cSceneControllerGenericMain genericUI = scene.GameManager.GenericUI;
    cPrefabControllerCommonUIWeaponDetail detail = null;

    // 背景暗転
    bool fade = false;
    if (org != null) {
      // If a fade is already shown, this does not fade out again, so entering from another fading
      // screen avoids a double fade.
      fade = genericUI.IsFadeShow();
      if( ! fade) {
        genericUI.FadeOut(0f);
        while (genericUI.IsFadePlaying) {
          yield return null;
        }
      }
      org.Hide();
    }

    if(index < 0) {
      yield break;
    }

    for(;;)
    {
      cWeapon weapon = weapons[index];

      // The instance is created and fully set up only on the first pass. Later passes reuse it
      // with SetWeapon and Setup, which releases the previous weapon's atlases first.
      if (detail == null)
      {
        detail = new cPrefabControllerCommonUIWeaponDetail(scene, BG);
        yield return cGameManager.StartCoroutine(detail.Create(weapon));

        yield return cGameManager.StartCoroutine(detail.Setup(true, true));
        while (!detail.IsInitialize)
        {
          yield return null;
        }
        
        if (detail.Background != null)
        {
          while (!detail.Background.IsInitialize)
          {
            yield return null;
          }
        }
      }
      else
      {
        detail.SetWeapon(weapon);
        yield return cGameManager.StartCoroutine(detail.Setup(true, true));
      }

      detail.HideMenuButton();
      if (detail.Background != null)
      {
        detail.Background.Show(0f);
      }
      // Enables the horizontal swipe area and clears any previous swipe before showing, so each
      // weapon starts with swipeState NONE.
      detail.SetSwipe2(false);
      detail.Show();
      genericUI.FadeIn(0f);

      // 左右スワイプor閉じるまで待つ
      while(!detail.IsEndDetail)
      {
        if(detail.BackButton) {
          break;
        }
        yield return null;
      }
      genericUI.FadeOut(0f);
      while (genericUI.IsFadePlaying) {
        yield return null;
      }
      yield return cGameManager.StartCoroutine(detail.Finish());

      // ループ続行か
      SwipeState state = detail.swipeState;
      detail.SetSwipe2(true);
      if (state == SwipeState.NONE)
        break;

      for(;;)
      {
        if(state == SwipeState.RIGHT) {
          index = (index + weapons.Count - 1) % weapons.Count;
        }
        else if(state == SwipeState.LEFT) {
          index = (++index) % weapons.Count;
        }

        if(weapons[index] != null){ // ＮＵＬＬだったら次を探す
          break;
        }
      }
    }

    // 背景
    if (detail.Background != null)
    {
      detail.Background.Hide();
    }
    detail.Destroy();

    // 背景明転
    if (org != null) {
      org.Show();
      org.GenericUI.FadeIn(0f);
    }
  }
  }
}
