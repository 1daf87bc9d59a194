/*
 * Loads the shared "UI/Generic" asset bundle once and builds the persistent UI every scene uses:
 * fades, dialogs, a line message, loading, tips and download indicators, connecting icons, a movie
 * player and the touch particle effects. Load instantiates the prefabs under roots kept across
 * scene changes, sets m_initialize and publishes the static instance. Exec waits until every
 * registered prefab except the two fades reports initialized, then updates touch particles and the
 * mission-clear popup each frame until the scene is destroyed. Other code calls the public
 * wrappers through GetInstance. The loading, tips, download and connecting wrappers do nothing
 * until Load has completed.
 */
namespace Samurai.App.Generic {
  using System;
  using UnityEngine;
  using System.IO;
  using System.Collections;
  using System.Collections.Generic;
  using Samurai.UI;

  public class cSceneControllerGenericMain  : aSceneController {
    //--------------------------------
    public override IEnumerator Load(){
      // for Asset
      while( !LoadWait ){
        yield return null;
      }

      // A later Load call after a completed one skips all instantiation and only signals
      // completion, so the persistent roots and prefabs are created once per process.
      if(this.m_initialize){
        LoadEnd();
        yield break;
      }

      cAssetBundle ab;

      // フォルダ単位でLoad
      ab = ResourceManager.LoadDirectory( "UI/Generic", false, false );
      // LoadDirectory returns before the bundle is ready, so assets are requested only after
      // IsLoading clears.
      while( ab.IsLoading ){
        yield return null;
      }

      // フォルダ以下のアセットを一括LoadAsync
      ab.LoadAssetAsync( new[] {
        "Generic Root",
        "GenericUIEffect3D Root",
        "Fade",
        "YesNoDialog",
        "TextDialog",
        "LineMessage",
        "TouchFullscreen",
        "Loading",
        "Tips",
        "Download",
        "Connecting",
        "Movie",

        "Generic001",
      } );

      // ロード終了を待つ
      while( ab.IsLoadingAssets ){
        yield return null;
      }

      GameObject grObj;
      //Generic Root作成
      grObj = GameObject.Instantiate( ab.GetObjectFromName( "Generic Root" ) ) as GameObject;
      grObj.name = "Generic Root";
      // Kept across scene loads; the reference is stored because ResetAppearance prunes this
      // root's children.
      GameObject.DontDestroyOnLoad( grObj );
      this.m_GenericRootObject = grObj;
      //GenericUIEffect3D Root作成
      grObj = GameObject.Instantiate( ab.GetObjectFromName( "GenericUIEffect3D Root" ) ) as GameObject;
      grObj.name = "GenericUIEffect3D Root";
      GameObject.DontDestroyOnLoad( grObj );

      //【通常】フェード用のプレファブ
      this.m_Fade = new cPrefabControllerGenericFade( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Fade" ), this.m_Fade, eLayer.Generic );
      // Every prefab object is recorded in m_GenericPrefabList so ResetAppearance can tell the
      // registered UI from stray children of the root.
      this.m_GenericPrefabList.Add( this.m_Fade.Object );

      //【前面】フェード用のプレファブ
      this.m_Flash = new cPrefabControllerGenericFade( this );
      // The same Fade asset is instantiated a second time, renamed "Flash" and deactivated; only
      // Flash() drives this copy.
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Fade" ), this.m_Flash, eLayer.Generic );
      this.m_Flash.Object.name = "Flash";
      this.m_Flash.SetSafeActive(false);
      this.m_GenericPrefabList.Add( this.m_Flash.Object );

      //共通ダイアログ
      this.m_CommonDialog = new cPrefabControllerGenericCommonDialog( this );
      // Built from the YesNoDialog asset but driven by the common-dialog controller, and renamed
      // so it is distinct from the real YesNoDialog instance below.
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "YesNoDialog" ), this.m_CommonDialog, eLayer.Generic );
      this.m_CommonDialog.Object.name = "CommonDialog";
      this.m_GenericPrefabList.Add( this.m_CommonDialog.Object );

      //通常ダイアログ
      this.m_YesNoDialog = new cPrefabControllerGenericYesNoDialog( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "YesNoDialog" ), this.m_YesNoDialog, eLayer.Generic );
      this.m_GenericPrefabList.Add( this.m_YesNoDialog.Object );

      //テキストダイアログ
      this.m_TextDialog = new cPrefabControllerGenericTextDialog( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "TextDialog" ), this.m_TextDialog, eLayer.Generic );
      this.m_GenericPrefabList.Add( this.m_TextDialog.Object );

      // １行メッセージ
      this.m_LineMessage = new cPrefabControllerGenericLineMessage( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "LineMessage" ), this.m_LineMessage, eLayer.Generic );
      this.m_GenericPrefabList.Add( this.m_LineMessage.Object );

      //フルスクリーンタップ用
      this.m_TouchFullscreen = new cPrefabControllerGenericTouchFullscreen( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "TouchFullscreen" ), this.m_TouchFullscreen, eLayer.Generic );
      // The full-screen touch catcher starts visible, while loading, tips, download and both
      // connecting icons start hidden.
      this.m_TouchFullscreen.Show( 0.0f );
      this.m_GenericPrefabList.Add( this.m_TouchFullscreen.Object );

      // Loadingプレファブ
      this.m_Loading = new cPrefabControllerGenericLoading( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Loading" ), this.m_Loading, eLayer.Generic );
      this.m_Loading.Hide( 0.0f );
      this.m_GenericPrefabList.Add( this.m_Loading.Object );

      // Tipsプレファブ
      this.m_Tips = new cPrefabControllerGenericTips( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Tips" ), this.m_Tips, eLayer.Generic );
      this.m_Tips.Hide( 0.0f );
      this.m_GenericPrefabList.Add( this.m_Tips.Object );

      // Download
      this.m_Download = new cPrefabControllerGenericDownload( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Download" ), this.m_Download, eLayer.Generic );
      this.m_Download.Hide( 0.0f );
      this.m_GenericPrefabList.Add( this.m_Download.Object );

      // 通信ロードアイコン用
      this.m_Connecting = new cPrefabControllerGenericConnecting( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Connecting" ), this.m_Connecting, eLayer.Generic );
      this.m_Connecting.Hide( 0.0f );
      this.m_GenericPrefabList.Add( this.m_Connecting.Object );

      // 通信ロードアイコン用（DLC用）
      this.m_ConnectingDLC = new cPrefabControllerGenericConnecting( this );
      // The Connecting asset is instantiated again with an extra name argument, giving an
      // independent icon that ShowConnecting can hide and restore.
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Connecting" ), this.m_ConnectingDLC, eLayer.Generic, "ConnectingDLC" );
      this.m_ConnectingDLC.Hide( 0.0f );
      this.m_GenericPrefabList.Add( this.m_ConnectingDLC.Object );

      // ムービー用
      this.m_Movie = new cPrefabControllerGenericMovie( this );
      ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "Movie" ), this.m_Movie, eLayer.Generic );
      this.m_GenericPrefabList.Add( this.m_Movie.Object );

      // パーティクル
      this.m_Particles = ab.GetObjectFromName( "Generic001" ) as cSoCommonSettings;
      yield return cResourceManager.GetLoader().StartCoroutine( this.m_Particles.Initialize() );

      // アセットバンドル破棄
      ab.Unload( false );

      // m_initialize and the static instance are set only after LoadEnd, so GetInstance returns
      // null until the first full load has finished.
      LoadEnd();

      this.m_initialize = true;
      g_instance = this;
    }

    /// <summary>
    /// Does nothing if a menu controller already exists. The field is assigned before Create
    /// finishes, so IsNotExistGenericMenu turns false at once while this coroutine still waits for
    /// IsInitialize.
    /// </summary>
    public IEnumerator LoadGenericMenu() {
      // 既に出ているなら何もしない
      if( this.m_GenericMenu != null ) {
        yield break;
      }

      // ジェネリックメニューの読み込み
      this.m_GenericMenu = new Samurai.App.HomeMain.cPrefabControllerHomeMainUIGenericMenu( this );
      yield return cGameManager.StartCoroutine( this.m_GenericMenu.Create() );

      while( !this.m_GenericMenu.IsInitialize ) {
        yield return null;
      }
    }

    public bool IsNotExistGenericMenu {
      get { return this.m_GenericMenu == null; }
    }

    public void UnloadGenericMenu() {
      if( this.m_GenericMenu != null ) {
        // Clearing the field afterwards lets LoadGenericMenu build a fresh menu next time.
        this.m_GenericMenu.Destroy( true /*直ちにアンロードする*/ );
        this.m_GenericMenu = null;
      }
    }

    //--------------------------------
    public override IEnumerator Exec(){
      // ロード完了まで待機
      while( !this.ExecWait ){
        // Blocks until the base class allows execution.
        yield return null;
      }

      // for prefab初期化待ち
      while( !this.m_localInitialize ){
        // Each pass assumes everything is ready and clears the flag if any registered prefab other
        // than the two fades is still initializing, then retries next frame.
        this.m_localInitialize = true;
        foreach( var p in this.m_arrPrefab ){
          // フェードの初期化は完了してるかどうか気にしない
          if( p == this.m_Fade ) continue;
          // フラッシュの初期化は完了してるかどうか気にしない
          if( p == this.m_Flash ) continue;

          if( !p.IsInitializeEnded ) this.m_localInitialize = false;
        }
        yield return null;
      }

      // Once all prefabs are ready, the loading indicator is hidden and the DLC connecting touch
      // guard released.
      this.ShowLoading( false );
      this.m_ConnectingDLC.SetActiveTouchGuard( false );

      while( !IsDestroy ) {        
        this.UpdateTouchParticle();

        // A finished mission-clear popup is destroyed and cleared, so the next EntryMissionClear
        // creates a new one.
        if (this.m_MissionClear != null && this.m_MissionClear.IsFinished) {
          this.m_MissionClear.Destroy(true);
          this.m_MissionClear = null;
        }

        yield return null;
      }

      // On scene destruction, a pending popup is first allowed to finish initializing before it is
      // destroyed.
      if( this.m_MissionClear != null ) {
        while( !this.m_MissionClear.IsInitialize ) {
          yield return null;
        }
        this.m_MissionClear.Destroy( true );
        this.m_MissionClear = null;
      }

      // 破棄
      this.m_Particles.Uninitialize();
    }

    //--------------------------------
    // 初回表示待ち継承(継承しない場合、falseを設定してください)
    protected override bool IsFirstShowWait(){
      return false;
    }

    // 最終非表示待ち継承(継承しない場合、falseを設定してください)
    protected override bool IsLastHideWait(){
      return false;
    }

    #region  Tap & Particle
    /// <summary>
    /// Maps changes of the input state to tap effects. Press replaces m_TouchParticle1 with
    /// "UE_Tap04"; Hold stores "UE_Tap02" in m_TouchParticle2; Release spawns a one-shot "UE_Tap03"
    /// and ends m_TouchParticle1. Any change to a valid state first ends m_TouchParticle2.
    /// </summary>
    private void UpdateTouchParticle() {
      Vector2 tDestPosU;
      cInput.eState tNewTouchState = cInput.GetStateAndScreenPosition( out tDestPosU );
      if( this.m_TouchState != tNewTouchState ) {
        this.m_TouchState = tNewTouchState;

        // A change to INVALID is only recorded; existing particles are left running.
        if( this.m_TouchState != cInput.eState.INVALID ) {
          this.DestroyParticle( this.m_TouchParticle2 );
          this.m_TouchParticle2 = null;

          if( tNewTouchState == cInput.eState.Press ) {
            //--タップした
            this.DestroyParticle( this.m_TouchParticle1 );
            this.m_TouchParticle1 = this.CreateParticle( "UE_Tap04", tDestPosU.x, tDestPosU.y );
          }else if( tNewTouchState == cInput.eState.Hold ) {
            this.m_TouchParticle2 = this.CreateParticle( "UE_Tap02", tDestPosU.x, tDestPosU.y );
          }else if( tNewTouchState == cInput.eState.Release ) {
            //--タップを離した
            this.CreateParticle( "UE_Tap03", tDestPosU.x, tDestPosU.y );

            this.DestroyParticle( this.m_TouchParticle1 );
            this.m_TouchParticle1 = null;
          }
        }
      }else{
        // Runs only while the state stays Move. Example: the countdown is reset to 0.1 s after
        // each spawn, so at 60 fps (deltaTime about 0.0167) a "UE_Tap01" trail spawns about every
        // 6 frames. The countdown is not reset when a new drag starts.
        if( this.m_TouchState == cInput.eState.Move ) {
          this.m_TouchMoveCount -= Time.deltaTime;
          if( this.m_TouchMoveCount <= 0.0f ) {
            this.m_TouchMoveCount = cSceneControllerGenericMain.TouchMoveCount;

            this.CreateParticle( "UE_Tap01", tDestPosU.x, tDestPosU.y );
          }

          // タッチ中のパーティクルのみ動きを追従する
          if( this.m_TouchParticle1 != null ){
            var cam = cUtility.GetRootCamera( eLayer.GenericUIEffect3D );
            // Converts the screen position onto the near clip plane of the effect camera and
            // flattens z to 0, so the press particle follows the finger.
            var tPos =cam.ScreenToWorldPoint( new Vector3( tDestPosU.x, tDestPosU.y, cam.nearClipPlane ) );
            tPos.z = 0.0f;
            this.m_TouchParticle1.gameObject.transform.position = tPos;
          }
        }
      }
    }

    public cInput.eState TouchState {
      get{ return this.m_TouchState; }
    }

    public bool Tap{
      // Stays true for as long as the last recorded state is Release, because m_TouchState only
      // changes when input reports a different state.
      get{return this.m_TouchState == cInput.eState.Release;}
    }

    private cMbParticleController CreateParticle( string name, float x, float y ) {
      Camera cam = cUtility.GetRootCamera( eLayer.GenericUIEffect3D );

      // Particles are positioned from screen coordinates through the GenericUIEffect3D camera.
      return this.m_Particles.InstantiateReservedParticleUI( name, x, y, cam, false );
    }

    private void DestroyParticle( cMbParticleController Particle ) {
      if( Particle != null ) {
        // Ends the particle by stopping its loops and zeroing its destroy countdown rather than
        // destroying it directly; null is ignored.
        Particle.StopLoopAll();
        Particle.SetDestroyTimeCount( 0.0f );
      }
    }
    #endregion

    // ジェネリックメニューの操作
    public void ShowGenericMenu() {
      if( this.m_GenericMenu != null ) {
        // Each ShowGenericMenu variant chooses a menu setup before showing it; the home-main
        // variant plays no sound.
        this.m_GenericMenu.SetUpForGlobalMenu();
        this.m_GenericMenu.Show( 0.0f );
        
        // メニュー開いたSE再生
        SoundManager.PlaySE( "PermanentlySE" , "se016" );
      }
    }

    public void ShowGenericMenu_HomeMain() {
      if( this.m_GenericMenu != null ) {
        this.m_GenericMenu.SetUpForHomeMain();
        this.m_GenericMenu.Show( 0.0f );
      }
    }

    public void ShowGenericMenu_OpenTownMenu() {
      if( this.m_GenericMenu != null ) {
          this.m_GenericMenu.SetUpForFacilityTopShortCut();
          this.m_GenericMenu.Show( 0.0f );

          // メニュー開いたSE再生
          SoundManager.PlaySE( "PermanentlySE" , "se016" );    
      }
    }

    public void ShowGenericMenu_OpenKunoichiList() {
      if( this.m_GenericMenu != null ) {
        // Opening is skipped while the kunoichi list is still playing its hide animation.
        if( this.m_GenericMenu.KunoichiListIsPlayingHideAnimation() == false) {
          this.m_GenericMenu.SetUpForKunoichiSelectShortCut();
          this.m_GenericMenu.Show( 0.0f );

          // メニュー開いたSE再生
          SoundManager.PlaySE( "PermanentlySE" , "se016" );
        }
      }
    }
    /// <summary>
    /// くのいち選択画面を出します
    /// </summary>
    public void RequestOpenKunoichiListForHomeMain() {
      if( this.m_GenericMenu != null ) {
          this.m_GenericMenu.RequestKunoichiListForHomeMain();
      }
    }
    
    public void HideGenericMenuSubMenu() {
        // Requires a loaded menu; unlike the other menu wrappers this one does not check
        // m_GenericMenu for null.
        this.m_GenericMenu.HideGenericMenuSubMenu( false );
    }
    
    public bool isSubMenuShow {
        get {
            return (this.m_GenericMenu != null) ? this.m_GenericMenu.isSubMenuShow : false;
        }
    }

    /// <summary>
    /// 押したものがくのいちメニューの場合はtrue
    /// </summary>
    public bool PressKunoichiButton {
        get {
            return (this.m_GenericMenu != null) ? this.m_GenericMenu.PressKunoichiButton : false;
        }
    }
    
    public void HideGenericMenu() {
      if( this.m_GenericMenu != null ) {
        this.m_GenericMenu.Hide( 0.0f );
      }
    }

    public string GetNextSceneName() {
      // Returns an empty string without a menu, which makes NextIsKunoichiDetail false.
      return (this.m_GenericMenu != null) ? this.m_GenericMenu.GetNextSceneName() : string.Empty;
    }

    public bool NextIsKunoichiDetail {
      get {
        return this.GetNextSceneName().StartsWith("CommonKunoichiDetail");
      }              
    }
    
    public bool IsGenericMenuShow {
      get {return ( this.m_GenericMenu != null ) ? this.m_GenericMenu.IsShow : false; }
    }

    public bool IsNotShowGenericMenu {
      get { return this.IsGenericMenuShow == false; }
    }

    public bool IsShowGenericMenuDialog {
      get { return ( this.m_GenericMenu != null ) ? ( this.m_GenericMenu.MissionExecution || this.m_GenericMenu.KunoichiListExecution ) : false; }
    }

    public bool IsShowGenericMenuKunoichiList {
      get { return ( this.m_GenericMenu != null ) ? this.m_GenericMenu.KunoichiListExecution : false; }
    }

    private cPrefabControllerGenericFade m_Fade = null;
    private cPrefabControllerGenericFade m_Flash = null;
    //--------------------------------
    public void FadeClear() {
      Color tColor = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
      // Transparent colours and zero duration make the hide immediate; defaults are restored
      // afterwards so later FadeIn/FadeOut calls use normal timing.
      this.m_Fade.SetFadeProperty( tColor, tColor, 0.0f );
      this.m_Fade.Hide( 0.0f );

      this.m_Fade.SetFadeDefautlProperty();
    }
    public void FadeBlackOut() {
      // Same pattern as FadeClear but shows an opaque black overlay at once.
      this.m_Fade.SetFadeProperty( Color.black, Color.black, 0.0f );
      this.m_Fade.Show( 0.0f );

      this.m_Fade.SetFadeDefautlProperty();
    }
    public bool IsFadeShow(){
      return this.m_Fade.IsShow;
    }
    public bool IsFadePlaying {
      get { return this.m_Fade.IsPlaying; }
    }
    public void SetFadeProperty( Color fromColor, Color toColor, float duration ) {
      this.m_Fade.SetFadeProperty( fromColor, toColor, duration );
    }
    public void SetFadeDuration( float duration ) {
      this.m_Fade.SetFadeDuration( duration );
    }
    public void SetFadeDefaultProperty() {
      this.m_Fade.SetFadeDefautlProperty();
    }

    public void FadeIn( float delay = 0.0f ){
      // Fading in hides the overlay to reveal the screen; FadeOut shows it.
      this.m_Fade.Hide( delay );
    }
    public void FadeOut( float delay = 0.0f ){
      this.m_Fade.Show( delay );
    }

    public bool IsNotCalledFadeIn {
      // True while the fade overlay is not hidden, i.e. FadeIn has not been requested since the
      // last FadeOut.
      get{return !this.m_Fade.IsHide;}
    }
    public bool IsNotCalledFadeOut {
      get { return this.m_Fade.IsHide; }
    }

    public void Flash(float wait = 0.0f, float delay = 0.0f) {
      // 設定をフラッシュ用に
      this.m_Flash.SetFadeProperty(new Color(1.0f, 1.0f, 1.0f, 0.5f), new Color(1.0f, 1.0f, 1.0f, 0.0f), cSceneControllerGenericMain.FLASH_LENGTH);

      this.m_Flash.ReserveShow(wait, delay);
    }

    private cPrefabControllerGenericCommonDialog m_CommonDialog = null;
    //--------------------------------
    private bool ShowCommonDialog_local( string title, string text, cPrefabControllerGenericCommonDialog.eType type ) {
      // Refuses to replace a dialog already on screen and returns false; otherwise returns whether
      // Show actually made it visible.
      if( this.m_CommonDialog.IsShow ) return false;

      this.m_CommonDialog.SetText( title, text );
      this.m_CommonDialog.SetButton( type );
      this.m_CommonDialog.Show( 0.0f );
      SoundManager.PlaySE( "se009", false );
      return this.m_CommonDialog.IsShow;
    }

    public bool ShowCommonDialog( string title, string text, cPrefabControllerGenericCommonDialog.eType type ,dCommonDialogSubmitProcess process ) {
      if( this.m_CommonDialog.IsShow ) return false;

      // Same flow as ShowCommonDialog_local but also registers the submit callback first.
      this.m_CommonDialog.SetSubmitProcess( process );
      this.m_CommonDialog.SetText( title, text );
      this.m_CommonDialog.SetButton( type );
      this.m_CommonDialog.Show( 0.0f );
      SoundManager.PlaySE( "se009", false );
      return this.m_CommonDialog.IsShow;
    }

    public bool ShowCommonDialog( string title, string text , int line = 3 ,bool button = false ) {
      // button true selects a Close button, otherwise Ok.
      return this.ShowCommonDialog_local( title, text, button ? cPrefabControllerGenericCommonDialog.eType.Close : cPrefabControllerGenericCommonDialog.eType.Ok );
    }

    public bool ShowCancelDialog( string title, string text ) {
      return this.ShowCommonDialog_local( title, text, cPrefabControllerGenericCommonDialog.eType.Cancel );
    }

    public bool ShowCloseDialog( string title, string text ) {
      return this.ShowCommonDialog_local( title, text, cPrefabControllerGenericCommonDialog.eType.Close );
    }

    public bool ShowRetryDialog( string title, string text ) {
      return this.ShowCommonDialog_local( title, text, cPrefabControllerGenericCommonDialog.eType.Retry );
    }

    public bool ShowReturnDialog( string title, string text ) {
      return this.ShowCommonDialog_local( title, text, cPrefabControllerGenericCommonDialog.eType.Return );
    }

    public bool ShowOkDialog( string title, string text ) {
      return this.ShowCommonDialog_local( title, text, cPrefabControllerGenericCommonDialog.eType.Ok );
    }

    public bool ShowDialogNoButton( string title, string text ) {
      return this.ShowCommonDialog_local( title, text, cPrefabControllerGenericCommonDialog.eType.NoButton );
    }

    private cPrefabControllerGenericYesNoDialog m_YesNoDialog = null;
    //--------------------------------
    private bool ShowYesNoDialog_local( string title, string text, dYesNoDialogSubmitProcess process, cPrefabControllerGenericYesNoDialog.eType type ) {
      // Only one yes/no dialog at a time; the callback is stored before the dialog appears so the
      // button press can reach it.
      if( this.m_YesNoDialog.IsShow ) return false;

      this.m_YesNoDialog.SetText( title, text );
      this.m_YesNoDialog.SetSubmitProcess( process );
      this.m_YesNoDialog.SetButton( type );

      SoundManager.PlaySE( "se009", false );
      this.m_YesNoDialog.Show( 0.0f );
      return this.m_YesNoDialog.IsShow;
    }

    public bool ShowYesNoDialog( string title, string text, dYesNoDialogSubmitProcess process, int line = 1 ) {
      return this.ShowYesNoDialog_local( title, text, process, cPrefabControllerGenericYesNoDialog.eType.YesNo );
    }

    public bool ShowOkCancelDialog( string title, string text, dYesNoDialogSubmitProcess process, int line = 1 ) {
      return this.ShowYesNoDialog_local( title, text, process, cPrefabControllerGenericYesNoDialog.eType.OkCancel );
    }

    public bool ShowRetryReturnDialog( string title, string text, dYesNoDialogSubmitProcess process, int line = 1 ) {
      return this.ShowYesNoDialog_local( title, text, process, cPrefabControllerGenericYesNoDialog.eType.RetryReturn );
    }

    public void CloseYesNoDialog() {
      if( this.m_YesNoDialog.IsShow ) {
        this.m_YesNoDialog.Hide( 0.0f );
      }
    }

    private cPrefabControllerGenericTextDialog m_TextDialog = null;
    //--------------------------------
    public bool ShowTextDialog( string title, string text, bool autodivide = true  ) {
      // Returns false if already showing; autodivide selects the text setter that splits the text
      // automatically.
      if( this.m_TextDialog.IsShow ) return false;

      if( autodivide ) {
        this.m_TextDialog.SetText_AutoDivide( title, text );
      }else {
        this.m_TextDialog.SetText( title, text );
      }
      this.m_TextDialog.Show( 0.0f );
      return this.m_TextDialog.IsShow;
    }

    public bool IsShowDialog {
      get {
        // True if any of the three dialogs is visible; the line message does not count.
        if ( this.m_CommonDialog.IsShow ) return true;
        if ( this.m_YesNoDialog.IsShow )  return true;
        if ( this.m_TextDialog.IsShow )   return true;
        return false;
      }
    }

    public void SetTextDialogLinkCallback( cMbOnClickListener.Callback func ) {
      this.m_TextDialog.SetLinkCallback( func );
    }

    private cPrefabControllerGenericLineMessage m_LineMessage = null;
    //--------------------------------
    public void ShowLineMessage( string text ) {
      this.m_LineMessage.Open( text );
    }

    public void HideLineMessage() {
      if( this.m_LineMessage.IsShow ) {
        this.m_LineMessage.Hide( 0.0f );
      }
    }

    private cPrefabControllerGenericLoading m_Loading = null;
    //--------------------------------
    public void ShowLoading( bool flag = true ) {
      // Before Load completes this does nothing. Loading is not shown over Tips: ShowLoading(true)
      // while Tips is visible falls into the else branch, hides Loading and re-enables sleep.
      if( !this.m_initialize ) return;

      if( flag && !this.m_Tips.IsShow ) {
        this.m_Loading.Show( 0.0f );
        cUtility.DisableSleep();
      }else {
        this.m_Loading.Hide( 0.0f );
        cUtility.EnableSleep();
      }
    }

    public bool IsLoadingShow() {
      if( !this.m_initialize ) return false;

      return this.m_Loading.IsShow;
    }

    private cPrefabControllerGenericTips m_Tips = null;
    //--------------------------------
    public void ShowTips( bool flag ) {
      if( !this.m_initialize ) return;

      if( flag ) {
        // Tips take the place of the loading indicator, so a visible one is hidden first.
        if( this.IsLoadingShow() ) {
          this.ShowLoading( false );
        }
        this.m_Tips.Show( 0.0f );
        cUtility.DisableSleep();
      }else {
        this.m_Tips.Hide( 0.0f );
        cUtility.EnableSleep();
      }
    }

    public bool IsTipsShow() {
      if( !this.m_initialize ) return false;

      return this.m_Tips.IsShow;
    }

    private cPrefabControllerGenericDownload m_Download = null;
    //--------------------------------
    public void ShowDownload( bool flag, float speed = 1.0f, bool reset = true, float target = 0.99f ) {
      if( !this.m_initialize ) return;

      // The speed rate is applied even when hiding.
      this.m_Download.IncreaseSpeedRate = speed;
      if( flag ) {
        if( reset ) {
          // With reset the bar is first set to 0 so it starts from empty before heading for target
          // (0.99 by default).
          this.m_Download.setProgressBarWidth( 0.0f );
        }
        this.m_Download.setProgressBarWidth( target );
        this.m_Download.Show( 0.0f );
        cUtility.DisableSleep();
      }else {
        // Hiding does not call Hide; it sets the bar to full (1.0) and re-enables sleep.
        this.m_Download.setProgressBarWidth( 1.0f );
        cUtility.EnableSleep();
      }
    }

    /// <summary>
    /// DL目標値をまとめて管理するやつ
    /// </summary>
    public void SetDownloadTargetRate( float rate ) {
      if ( this.IsDownloadShow() ) {
        this.m_Download.setProgressBarWidth( rate );
      }
    }
    public void SetDownloadTargetRateDirectRise(float rate) {
      if (this.IsDownloadShow()) {
        // Scales the current target: with TargetRate 0.99 and rate 0.5 the bar goes to 0.495.
        this.m_Download.setProgressBarWidthDirectRiseOnly(this.m_Download.TargetRate * rate);
      }
    }

    public bool IsDownloadShow() {
      if( !this.m_initialize ) return false;

      return this.m_Download.IsShow;
    }

    public void SetDownloadProgress( float rate ) {
      // Unlike SetDownloadTargetRate, this skips the visibility and initialization checks and only
      // guards against null.
      if (this.m_Download != null) {
        this.m_Download.setProgressBarWidth( rate );
      }
    }

    private cPrefabControllerGenericConnecting m_Connecting = null;
    private cPrefabControllerGenericConnecting m_ConnectingDLC = null;
    //--------------------------------
    public void ShowConnecting( bool flag ) {
      if( !this.m_initialize ) return;

      if( flag ) {
        this.m_Connecting.Show( 0.0f );
        // While the normal connecting icon is up, a DLC icon with a positive ShowCount is forcibly
        // hidden, and it is forcibly restored when the normal icon hides, so the two never show
        // together.
        if( this.m_ConnectingDLC.ShowCount > 0 ) {
          this.m_ConnectingDLC.HideForcibly( 0.0f );
        }
        cUtility.DisableSleep();
      }else {
        this.m_Connecting.Hide( 0.0f );
        if( this.m_ConnectingDLC.ShowCount > 0 ) {
          this.m_ConnectingDLC.ShowForcibly( 0.0f );
        }
        cUtility.EnableSleep();
      }
    }

    public void ShowConnectingDLC( bool flag ) {
      if( !this.m_initialize ) return;

      if( flag ) {
        this.m_ConnectingDLC.Show( 0.0f );
        cUtility.DisableSleep();
      } else {
        this.m_ConnectingDLC.Hide( 0.0f );
        cUtility.EnableSleep();
      }
    }

    public bool IsConnectingShow() {
      if( !this.m_initialize ) return false;

      // True if either connecting icon is visible.
      return this.m_Connecting.IsShow || this.m_ConnectingDLC.IsShow;
    }


    private cPrefabControllerGenericTouchFullscreen m_TouchFullscreen = null;
    //--------------------------------
    public void SetEnabledTouchFullscreen( bool flag ) {
      this.m_TouchFullscreen.SetSafeActive( flag );
      // Any press recorded before the toggle is cleared so IsTouchFullscreen starts fresh.
      this.m_TouchFullscreen.PressClear();
    }
    public bool IsTouchFullscreen {
      get { return this.m_TouchFullscreen.Press; }
    }

    private cSoCommonSettings m_Particles = null;
    public cSoCommonSettings Particles{
      get{ return this.m_Particles; }
    }

    private cPrefabControllerGenericMovie m_Movie = null;
    public IEnumerator MoviePlay( string path, bool loop = false, Func<bool> skipCallback = null ) {
      // Shows the overlay, loads the file, then plays with sleep disabled. The wait covers the
      // isWaiting phase and then playback, polling skipCallback once per frame and stopping on
      // true. Sleep, the loaded movie and the overlay are released afterwards.
      this.m_Movie.Show( 0.0f );

      yield return cGameManager.StartCoroutine( this.m_Movie.movie.Load( path ) );

      cUtility.DisableSleep();
      this.m_Movie.movie.loop = loop;
      this.m_Movie.movie.Play();

      while( this.m_Movie.movie.isWaiting ) {
        yield return null;
      }

      while( this.m_Movie.movie.isPlaying ) {
        if( ( skipCallback != null ) && skipCallback.Invoke() ) {
          this.m_Movie.movie.Stop();
          break;
        }
        yield return null;
      }

      cUtility.EnableSleep();
      this.m_Movie.movie.Unload();
      this.m_Movie.Hide( 0.0f ); 
      yield break;
    }


    public void ShowReset() {
      // Hides every indicator; the normal connecting icon is hidden after the DLC one, so the DLC
      // icon is not restored.
      this.ShowTips( false );
      this.ShowDownload( false );
      this.ShowLoading( false );
      this.ShowConnectingDLC( false );
      this.ShowConnecting( false );
    }
    /// <summary>
    /// Also unloads the menu, resets the indicators' appearance and destroys every child of Generic
    /// Root that is neither "Camera" nor a registered prefab.
    /// </summary>
    public void ResetAppearance() {
      this.ShowReset();

      // ジェネリックメニューの開放
      this.UnloadGenericMenu();
      
      //表示をリセットする
      this.m_Tips.ResetAppearance();
      this.m_Loading.ResetAppearance();
      this.m_Download.ResetAppearance();

      // アイテムが増殖した時対策
      // 登録済みのプレファブとカメラを除外して破棄
      List<GameObject> destroyObjectList = new List<GameObject>();
      foreach( Transform child in this.m_GenericRootObject.transform ) {
        if( child.name == "Camera" ){
          continue;
        }
        if( this.m_GenericPrefabList.Find( x => x == child.gameObject ) == null ) {
          destroyObjectList.Add( child.gameObject );
        }
      }

      // Children are collected first and destroyed after the enumeration.
      for( int i = 0; i < destroyObjectList.Count; i++ ) {
        GameObject.Destroy( destroyObjectList[ i ] );
      }
    }

    //---Generic-Debug------------
    private cPrefabControllerGenericUIDebug m_UIDebug = null;

    public void SetDebugTextCallback(cPrefabControllerGenericUIDebug.Callback cb) {
      // Does nothing while m_UIDebug is null.
      if (this.m_UIDebug != null) {
        this.m_UIDebug.SetCallback(cb);
      }
    }

    public void ClearDebugTextCallback() { 
      this.SetDebugTextCallback(null);
    }

    public void EnableDebugText(bool flag) {
      if (this.m_UIDebug != null) {
        if (flag) {
          this.m_UIDebug.Show(0.0f);
        }
        else {
          this.m_UIDebug.Hide(0.0f);
        }
      }
    }
    //---Generic-Debug----------
    private cPrefabControllerGenericUIMissionClear m_MissionClear = null;
    //--------------------------------
    public void EntryMissionClear( string text ) {
      // The first entry creates the popup and starts its Create coroutine without waiting; Entry
      // is called at once either way, and Exec destroys the popup once IsFinished.
      if( this.m_MissionClear == null ) {
        this.m_MissionClear = new cPrefabControllerGenericUIMissionClear( this );
        cGameManager.StartCoroutine( this.m_MissionClear.Create( eLayer.Generic ) );
      }
      this.m_MissionClear.Entry( text );
    }

    public void KickMissionClear() {
      if( this.m_MissionClear != null ) {
        this.m_MissionClear.Kick();
      }
    }

    /// <summary>
    /// クラス変数
    /// </summary>
    private const float TouchMoveCount = 0.1f;
    private const float FLASH_LENGTH = 0.5f;

    private static cSceneControllerGenericMain g_instance = null;
    public static cSceneControllerGenericMain GetInstance(){
      return g_instance;
    }

    /// <summary>
    /// True only after Load has finished and Exec has seen all prefabs initialized.
    /// </summary>
    public bool IsInitialize {
      get { return this.m_initialize && this.m_localInitialize; }
    }

    private bool m_initialize = false;
    private bool m_localInitialize = false;

    private GameObject m_GenericRootObject = null;
    private List<GameObject> m_GenericPrefabList = new List<GameObject>();

    /// <summary>
    /// タッチ
    /// </summary>

    private cMbParticleController m_TouchParticle1 = null;
    private cMbParticleController m_TouchParticle2 = null;
    /// <summary>
    /// INVALID makes the first valid input state count as a change.
    /// </summary>
    private cInput.eState m_TouchState = cInput.eState.INVALID;

    private float m_TouchMoveCount = 0.0f;

    /// <summary>
    /// ジェネリックメニュー
    /// </summary>
    private Samurai.App.HomeMain.cPrefabControllerHomeMainUIGenericMenu m_GenericMenu = null;
  }
}
