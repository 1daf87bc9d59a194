/*
 * Plays a level-up screen for one samurai. It shows the old and new level as digit sprites, the
 * samurai's figure with silhouette layers, and a shared status panel that compares the two samurai
 * objects it is given. create builds the status panel and then the prefab. execute waits for
 * initialization, loads the voice cue sheet and the figure atlas, fills the sprites, plays the
 * animation, sound and voice, waits for a fresh tap or back, then fades out and releases
 * everything. Release nulls each resource after freeing it, so a later call from OnDestroy does
 * not free anything twice.
 */
namespace Samurai.App.Field
{
  using System.Collections;
  using UnityEngine;
  using Samurai.App.Common;
  using Samurai.App.Home;
  using Samurai.App.Battle;
  using Samurai.UI;
  using Samurai.Sound;

  public class cPrefabControllerFieldUILevelUp : aPrefabController
  {
    private cPrefabControllerHomeUIUnitGrowthDetailStatus m_Status;
    private cSamurai m_Samurai;
    private cSamurai m_OldSamurai;
    private bool m_Destroy;
    private UISprite m_Before01;
    private UISprite m_Before10;
    private UISprite m_After001;
    private UISprite m_After010;
    private UISprite m_After100;
    private UISprite m_FigBlur;
    private UISprite m_Fig;
    private UISprite m_FigBlack;
    private UISprite m_FigYellow;
    private cUIAtlas m_EffShdAtlas;
    private Animation m_Anim;
    private UIGrid m_GridAfter;
    private UIGrid m_GridBefore;
    private cMbCriAtomSource m_Voice;
    private GameObject m_StatusRoot;


    public cPrefabControllerFieldUILevelUp(aSceneController parentScene) : base(parentScene)
    {
    }

    public override void Awake()
    {
      cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
      // Prefab names differ from field names: Before1 holds the tens digit and Before2 the ones
      // digit.
      this.m_Before10 = indexer.getComponent<UISprite>("Before1");
      this.m_Before01 = indexer.getComponent<UISprite>("Before2");
      // After1 to After3 hold the hundreds, tens and ones digits of the new level.
      this.m_After100 = indexer.getComponent<UISprite>("After1");
      this.m_After010 = indexer.getComponent<UISprite>("After2");
      this.m_After001 = indexer.getComponent<UISprite>("After3");

      this.m_FigBlur = indexer.getComponent<UISprite>("main_fig_blur");
      this.m_Fig = indexer.getComponent<UISprite>("main_fig");
      this.m_FigBlack = indexer.getComponent<UISprite>("black_fig");
      this.m_FigYellow = indexer.getComponent<UISprite>("yellow_fig");

      this.m_GridAfter = indexer.getComponent<UIGrid>("After");
      this.m_GridBefore = indexer.getComponent<UIGrid>("Before");

      this.m_Anim = this.Object.GetComponent<Animation>();
      this.m_StatusRoot = indexer.getGameObject("StatusRoot");

      this.ShowInit();
    }

    public override void Start()
    {
      this.InitializeEnd();
    }

    public override void Update()
    {
      if (!this.IsInitialize)
      {
        return;
      }

      if (this.IsPlaying)
      {
        return;
      }
    }

    public IEnumerator create()
    {
      // デザイン共用のUIを構築
      this.m_Status = new cPrefabControllerHomeUIUnitGrowthDetailStatus(ParentScene, true);   //Statusの共通化
      // The status panel is built before the prefab exists and is attached to StatusRoot only
      // after Awake has found that object.
      yield return cGameManager.StartCoroutine(this.m_Status.Create(null, eLayer.UI_Over));

      cResourceManager rm = this.ParentScene.ResourceManager;
      cAssetBundle ab = rm.Load("UI/Field/UILevelUp", false);
      while (ab.IsLoading) yield return null;
      rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
      ab.Unload(false);

      this.m_Status.setRootObject(this.m_StatusRoot, false);
      this.m_Status.Object.transform.localPosition = new Vector3(264f,0f,0f);
    }

    public IEnumerator execute(cSamurai sam, cSamurai old)
    {

      // 初期化完了するまで待機
      while (!this.IsInitialize)
      {
        yield return null;
      }

      this.m_Samurai = sam;
      this.m_OldSamurai = old;

      // CueSheet読み込み
      if (this.m_Samurai.Data.FeedType == 0)
      {
        // The cue sheet is loaded only when FeedType is 0, the same condition that gates the voice
        // and the cue sheet release.
        yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(this.m_Samurai.Data.CueSheetName));
      }
      // Setup reads getAtlas, so the atlas load has to finish first.
      yield return cGameManager.StartCoroutine(sam.loadAtlas(false));
      this.Setup();

      this.m_Status.Show(0f);
      this.Show(0f);

      this.m_Status.ShowStatusChange();
      // Setup switches digit objects on and off, so both grids are laid out again after it runs.
      this.m_GridBefore.Reposition();
      this.m_GridAfter.Reposition();
      this.m_Anim.Play("UILevelUp");

      // SE再生
      SoundManager.PlaySE("se321");

      // Voice再生
      if (this.m_Samurai.Data.FeedType == 0)
      {
        this.m_Voice = SoundManager.PlayVoice(this.m_Samurai.Data.CueSheetName, "samurai_kyara_0011");
        // AutoDestroy stays off while m_Voice holds the source, so that StopFade can still be
        // called on it after the tap; it is switched back on when the voice is stopped.
        if (this.m_Voice != null) this.m_Voice.AutoDestroy = false;
      }

      while (!this.IsShow)
      {
        yield return null;
      }

      cTapChecker TapChecker = new cTapChecker();
      // まずタップが解除されるのを確認
      while (true)
      {
        // A touch that is still held when the screen opens has to be lifted first, so that touch
        // cannot end the screen straight away.
        TapChecker.Update();
        if (!TapChecker.Touch)
        {
          break;
        }

        yield return null;
      }

      // 次にタップを確認
      while (true)
      {
        TapChecker.Update();
        //タップ,もしくは戻るボタン
        if (TapChecker.Tap || this.BackButton)
        {
          // ここで内部状態をクリアしないと再使用不能になるのでクリアします
          this.m_Status.ClearStatusChange();
          break;
        }

        yield return null;
      }
      TapChecker = null;

      // SamuraiVoiceを停止
      if (this.m_Voice != null)
      {
        this.m_Voice.StopFade();
        this.m_Voice.AutoDestroy = true;
        this.m_Voice = null;
      }

      this.Hide(0f);
      this.m_Status.Hide(0f);

      // フェードアウトが終わるまで待機
      while (this.m_Status.IsPlaying)
      {
        yield return null;
      }

      // Freeing happens only after the status panel has faded out. Rewinding the animation
      // prepares it for the next execute.
      this.Release();
      this.m_Anim.Rewind("UILevelUp");

    }

    /// <summary>
    /// Release is safe to call again because it nulls the fields it frees; the status panel is
    /// destroyed only when it exists.
    /// </summary>
    public override void OnDestroy()
    {
      this.Release();
      if (this.m_Status != null)
      {
        this.m_Status.Destroy(true);
      }
    }

    private void Setup()
    {

      this.m_Status.SetSamurai(this.m_Samurai);
      this.m_Status.SetSamuraiOld(this.m_OldSamurai);

      UIAtlas atlas = this.m_Samurai.getAtlas();
      // When the atlas is null, all four figure sprites keep the atlas they had before and no
      // silhouette atlas is created.
      if (atlas != null)
      {
        // 立ち絵
        this.m_Fig.atlas = atlas;
        // 立ち絵をシルエット化
        this.m_FigBlack.atlas = atlas;
        // シルエットアトラス（名前が長いので省略したかった）
        this.m_EffShdAtlas = cUIAtlas.CreateSilhouette(this.m_Samurai.Data.AtlasAsset);
        // ぼかしシルエット
        this.m_FigBlur.atlas = this.m_EffShdAtlas.UIAtlas;
        // 黄色く塗りつぶし
        this.m_FigYellow.atlas = this.m_EffShdAtlas.UIAtlas;
      }

      int num = this.m_Samurai.Level;
      int oldnum = this.m_OldSamurai.Level;

      // The old level uses at most two digits. For example, 7 shows only no_p7 with the tens digit
      // hidden, and 23 shows no_p2 then no_p3.
      if (oldnum < 10)
      {
        this.m_Before01.spriteName = "no_p" + (oldnum % 10);

        this.m_Before01.MakePixelPerfect();
        this.m_Before10.gameObject.SafeSetActive(false);
      }
      else
      {
        this.m_Before01.spriteName = "no_p" + (oldnum % 10);
        this.m_Before10.spriteName = "no_p" + (oldnum / 10);
        this.m_Before10.gameObject.SafeSetActive(true);
      }

      // The new level uses the no_pr sprite set with up to three digits. For example, 45 sets the
      // ones digit to no_pr5 and the tens digit to no_pr4, and hides the hundreds digit.
      if(num < 10)
      {
        this.m_After001.spriteName = "no_pr" + num;
        this.m_After010.gameObject.SafeSetActive(false);
        this.m_After100.gameObject.SafeSetActive(false);
      }else if (num < 100)
      {
        this.m_After001.spriteName = "no_pr" + (num % 10);
        this.m_After010.spriteName = "no_pr" + (num / 10);
        this.m_After010.gameObject.SafeSetActive(true);
        this.m_After100.gameObject.SafeSetActive(false);
      }
      else
      {
        // From 100 upward, the ones and tens digits are both set to no_pr0, while the hundreds
        // digit keeps the sprite set on the prefab.
        this.m_After001.spriteName = this.m_After010.spriteName = "no_pr0";
        this.m_After010.gameObject.SafeSetActive(true);
        this.m_After100.gameObject.SafeSetActive(true);
      }

      // Each digit is resized to its new sprite, including digits that were just hidden.
      this.m_Before01.MakePixelPerfect();
      this.m_Before10.MakePixelPerfect();
      this.m_After001.MakePixelPerfect();
      this.m_After010.MakePixelPerfect();
      this.m_After100.MakePixelPerfect();

    }

    /// <summary>
    /// Frees the cue sheet (only when FeedType is 0), the samurai atlas and the silhouette atlas,
    /// and clears m_Samurai and m_EffShdAtlas.
    /// </summary>
    private void Release()
    {
      if (this.m_Samurai != null)
      {
        if (this.m_Samurai.Data.FeedType == 0)
        {
          SoundManager.ReleaseCueSheetImmediate(this.m_Samurai.Data.CueSheetName);
        }
        this.m_Samurai.releaseAtlas();
        this.m_Samurai = null;
      }

      if (this.m_EffShdAtlas != null)
      {
        this.m_EffShdAtlas.Release();
        this.m_EffShdAtlas = null;
      }
    }
  }
}
