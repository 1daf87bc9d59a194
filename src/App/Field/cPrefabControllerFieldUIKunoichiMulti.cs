/*
 * Shows a multiplayer status screen for the deck's kunoichi: her computed stats, the leader skill,
 * one thumbnail per deck samurai, and a grid of command icons with level labels. create loads the
 * icon and thumbnail controllers, the two detail panels and the prefab, in that order, because
 * Awake fills those controllers while the prefab is being set up. execute then fills the stats and
 * runs a per-frame loop that opens, switches or closes the command and unit detail panels. The
 * loop reads the m_CommandIndex and m_Cancel values that Update writes each frame, and it ends on
 * encounter, cancel, back or requestClose.
 */
namespace Samurai.App.Field
{
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  using Samurai.App.Common;
  using Samurai.UI;
  using Samurai.App.Battle;

  public class cPrefabControllerFieldUIKunoichiMulti : aPrefabController
  {
    private const int FIELD_SKILL_MAX = 6;
    /// <summary>
    /// One entry per command icon slot, at the same index as m_UICommandIcon. Awake sets Samurai
    /// and CommandIndex only for slots that hold a command, and execute passes them to the command
    /// detail panel when that icon is pressed.
    /// </summary>
    public struct sCommand
    {
      public UILabel Level;
      public cSamurai Samurai;
      public int CommandIndex;
    }

    private cKunoichi m_Kunoichi;
    private cKunoichiParam m_KunoichiParam;
    private cStatusAilment m_StatusAilment;
    private sCommand[] m_Command;
    private GameObject[] m_SamuraiRoot;
    private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;
    private UIGrid m_Commands;
    /// <summary>
    /// Holds four grids. create puts icon i into grid i % 4, so icons i, i+4 and i+8 share one
    /// grid.
    /// </summary>
    private UIGrid[] m_CommandGrid;
    private cPrefabControllerCommonUICommandSkillButton[] m_UICommandIcon;
    private UILabel m_LeaderSkillName;
    private UILabel m_LeaderSkillText;
    private cMbUIControlButton m_Button;
    private cPrefabControllerFieldUIKunoichiDetail m_Detail;
    private cPrefabControllerFieldUICommandDetail m_CommandDetail;
    private cPrefabControllerBattleUIOrderItem m_KunoichiItem;

    /// <summary>
    /// Written by Update every frame: -1 when no icon is pressed, otherwise the index of the first
    /// pressed icon. The execute loop reads it on the next frame.
    /// </summary>
    private int m_CommandIndex = 0;
    private int m_SkillIndex = 0;
    /// <summary>
    /// Set by Update from the Front button and the two detail panels. It is not refreshed on a
    /// frame when an icon press makes Update return early.
    /// </summary>
    private bool m_Cancel = false;
    // 強制終了
    private bool m_CloaseRequest;

    /// <summary>
    /// Resolves each stat label from the prefab by child name once in Awake; execute writes the
    /// texts on every run.
    /// </summary>
    class cKunoichiParam
    {
      public readonly UILabel Name;
      public readonly UISprite Element;
      public readonly UILabel Hp;
      public readonly UILabel Atk;
      public readonly UILabel Def;
      public readonly UILabel Matk;
      public readonly UILabel Mdef;
      public readonly UILabel Agi;
      public readonly UILabel Luck;
      public readonly UILabel Faith;
      public readonly UILabel Care;
      public readonly UILabel AtkCrt;
      public readonly UILabel DefCrt;
      public readonly UILabel MatkCrt;
      public readonly UILabel MdefCrt;
      public readonly UILabel Pow;
      public cKunoichiParam(cMbUIControlIndexer indexer)
      {
        this.Name = indexer.getComponent<UILabel>("Name");
        this.Element = indexer.getComponent<UISprite>("Element");
        this.Hp = indexer.getComponent<UILabel>("Hp");
        this.Atk = indexer.getComponent<UILabel>("Atk");
        this.Def = indexer.getComponent<UILabel>("Def");
        this.Matk = indexer.getComponent<UILabel>("Matk");
        this.Mdef = indexer.getComponent<UILabel>("Mdef");
        this.Agi = indexer.getComponent<UILabel>("Agi");
        this.Luck = indexer.getComponent<UILabel>("Luck");
        this.Faith = indexer.getComponent<UILabel>("Faith");
        this.Care = indexer.getComponent<UILabel>("Care");
        this.AtkCrt = indexer.getComponent<UILabel>("AtkCrt");
        this.DefCrt = indexer.getComponent<UILabel>("DefCrt");
        this.MatkCrt = indexer.getComponent<UILabel>("MatkCrt");
        this.MdefCrt = indexer.getComponent<UILabel>("MdefCrt");
        this.Pow = indexer.getComponent<UILabel>("Pow");
      }
    }

    class cStatusAilment
    {
      public readonly GameObject[] StatusIcon;
      public cStatusAilment(cMbUIControlIndexer indexer)
      {
        // The array is indexed by enum value, so execute can walk the same Anti_Physical to Max
        // range to switch icons off.
        this.StatusIcon = new GameObject[(int)eBattleStatusIcon.Max];
        for (eBattleStatusIcon index = eBattleStatusIcon.Anti_Physical; index < eBattleStatusIcon.Max; ++index)
        {
          this.StatusIcon[(int)index] = indexer.getGameObject(cBattleUIUtility.GetStatusIcon2(index));
        }
      }
    }

    public cPrefabControllerFieldUIKunoichiMulti(aSceneController parentScene) : base(parentScene)
    {
      this.m_Kunoichi = GameManager.ParamManager.Player.Deck.Kunoichi;
      // Arrays sized here are filled in two stages: m_SamuraiThumb gets its controllers in create,
      // and the label and root entries in Awake.
      this.m_Command = new sCommand[this.CommandMax];
      this.m_CommandGrid = new UIGrid[4];
      this.m_SamuraiRoot = new GameObject[this.DeckSamuraiMax];
      this.m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[this.DeckSamuraiMax];
    }

    private int DeckSamuraiMax { get { return GameManager.ParamManager.DeckSamuraiMax; } }
    /// <summary>
    /// Awake writes slots i, i+4 and i+8 for deck slots 0 to 3, so this sum has to cover index 11.
    /// </summary>
    private int CommandMax { get { return cKunoichiData.MultiplayCommandMax + this.DeckSamuraiMax; } }

    public int depth { get { return (Object.GetComponent<UIPanel>().depth); } }

    public IEnumerator create()
    {
      cResourceManager rm = this.ParentScene.ResourceManager;

      // スキルボタンアイコンプレロード
      cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader(cCommandSkillButtonPreloader.eMode.All);
      preloader.StartLoad(rm);
      while (preloader.IsLoading) { yield return null; }

      ArrayList corList = new ArrayList();

      this.m_UICommandIcon = new cPrefabControllerCommonUICommandSkillButton[this.CommandMax];
      // Icon and thumbnail creation are only pooled here; they run together with the two detail
      // panels in the wait loop further down.
      cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(this.ParentScene, this.m_UICommandIcon, true, 0.56f, eLayer.UI), corList);
      cCoroutine.Pool(cPrefabControllerCommonSamuraiThumb.createArray(this.ParentScene, this.m_SamuraiThumb, eLayer.UI_Over, 1f), corList);

      // ロード
      cAssetBundle ab = rm.LoadDirectory("UI/Field", false, false);
      while (ab.IsLoading) { yield return null; }

      ab.LoadAssetAsync(new string[] { "UIKunoichiDetail", "UICommandDetail", "UIKunoichiMulti" });

      while (ab.IsLoadingAssets) { yield return null; }

      this.m_Detail = new cPrefabControllerFieldUIKunoichiDetail(this.ParentScene);
      cCoroutine.Pool(this.m_Detail.create(), corList);

      this.m_CommandDetail = new cPrefabControllerFieldUICommandDetail(this.ParentScene);
      cCoroutine.Pool(this.m_CommandDetail.create(eLayer.UI), corList);

      while (cCoroutine.Run(corList)) { yield return null; }

      // Awake reads m_UICommandIcon and m_SamuraiThumb, so every pooled create has finished before
      // the prefab is instantiated here.
      rm.InstantiatePrefabUI(ab.GetObjectFromName("UIKunoichiMulti"), this, eLayer.UI);
      ab.Unload(false);
      preloader.Release();

      //框を親に合わせる
      for (int i = 0; i < this.m_UICommandIcon.Length; i++)
      {
        var icon = this.m_UICommandIcon[i];
        // m_CommandGrid is filled in Awake, so this loop has to come after instantiation. With
        // four grids, icons 0, 4 and 8 all go to grid 0, which puts a samurai's three command
        // icons in one grid.
        var command = this.m_CommandGrid[i % this.m_CommandGrid.Length];
        this.AddChildPrefabController(icon);
        icon.Object.transform.parent = command.transform;
      }

      // Both detail panels are parented under this screen's root but stay separate controllers
      // that execute shows and hides.
      this.m_Detail.setRootObject(this.Object,false);
      this.m_CommandDetail.setRootObject(this.Object, false);
    }

    /// <summary>
    /// Runs in two passes over deck slots 0 to 3. The first pass assigns each thumbnail and pools
    /// an atlas load for every filled slot, and an empty slot gets a null samurai. The second pass
    /// runs only after all the loads have finished.
    /// </summary>
    private IEnumerator loadSamuraiThumb()
    {
      cGameParamManager pm = this.ParamManager;

      ArrayList colList = new ArrayList();

      {
        for (int index = 0; index < 4; index++)
        {
          cSamurai samurai = pm.Player.Deck.getSamurai(index);
          if (samurai != null)
          {
            this.m_SamuraiThumb[index].setSamurai(samurai, eSamuraiThumbType.None);
            cCoroutine.Pool(this.m_SamuraiThumb[index].loadAtlas(), colList);
          }
          else
          {
            this.m_SamuraiThumb[index].setSamurai(null, eSamuraiThumbType.None);
          }
          // Thumbnails here only display and take no input.
          this.m_SamuraiThumb[index].setButtonMode(eBtnInputMode.NoInput);
        }
      }

      // Filled slots are shown only once every atlas load has completed; empty slots are hidden.
      while (cCoroutine.Run(colList)) { yield return null;}

      {
        for (int index = 0; index < 4; index++)
        {
          var samurai = pm.Player.Deck.getSamurai(index);
          if (samurai != null)
          {
            this.m_SamuraiThumb[index].Show(0f);
          }
          else
          {
            this.m_SamuraiThumb[index].Hide(0f);
          }
        }
      }
    }

    /// <summary>
    /// Undoes loadSamuraiThumb at the end of execute. It skips null entries, hides each thumbnail
    /// and waits until all the atlas releases have finished.
    /// </summary>
    private IEnumerator releaseSamuraiThumb()
    {
      ArrayList colList = new ArrayList();

      for (var i = 0; i < this.m_SamuraiThumb.Length; i++)
      {
        if (this.m_SamuraiThumb[i] == null) continue;
        this.m_SamuraiThumb[i].Hide(0f);
        cCoroutine.Pool(this.m_SamuraiThumb[i].releaseAtlas(), colList);
      }

      while (cCoroutine.Run(colList)) { yield return null; }

    }

    /// <summary>
    /// Both arguments are optional. Without FieldController the encounter check is skipped, and
    /// without KunoichiItem its press is not treated as a cancel. m_CloaseRequest is cleared at the
    /// start and again at the end, so a stale close request cannot end a new run at once.
    /// </summary>
    public IEnumerator execute(aFieldController FieldController = null, cPrefabControllerBattleUIOrderItem KunoichiItem = null)
    {
      this.m_CloaseRequest = false;

      this.m_KunoichiItem = KunoichiItem;
      cPlayer player = cGameManager.GetInstance().ParamManager.Player;

      // 戦闘中の場合状態異常を送る(バフ、デバフ等)
      var battleMain = this.ParentScene as cSceneControllerBattleMain;
      // Outside battle the parent scene is not a battle scene, so null is passed and the stats are
      // computed without battle buffs or debuffs.
      ArrayList BattleStatus = battleMain == null? null: battleMain.getBattleStatusMyselfMulti();

      // ここで遅延計算
      player.calcPlayerStatus(BattleStatus);

      // 忍者パラメータ
      this.m_KunoichiParam.Name.text = this.m_Kunoichi.Name;

      string element = Utility.getElementIconName(this.m_Kunoichi.Element);
      this.m_KunoichiParam.Element.spriteName = element;
      this.m_KunoichiParam.Hp.text = player.HP.ToString();
      this.m_KunoichiParam.Atk.text = player.Atk.ToString();
      this.m_KunoichiParam.Def.text = player.Def.ToString();
      this.m_KunoichiParam.Matk.text = player.MAtk.ToString();
      this.m_KunoichiParam.Mdef.text = player.MDef.ToString();
      this.m_KunoichiParam.Agi.text = player.Agi.ToString();
      this.m_KunoichiParam.Luck.text = player.Luck.ToString();
      this.m_KunoichiParam.Faith.text = player.Faith.ToString();
      this.m_KunoichiParam.Care.text = player.Care.ToString();
      this.m_KunoichiParam.AtkCrt.text = player.Sp_Atk_Disp.ToString();
      this.m_KunoichiParam.DefCrt.text = player.Sp_Def_Disp.ToString();
      this.m_KunoichiParam.MatkCrt.text = player.Sp_MAtk_Disp.ToString();
      this.m_KunoichiParam.MdefCrt.text = player.Sp_MDef_Disp.ToString();
      this.m_KunoichiParam.Pow.text = player.Potential.ToString();

      // リーダースキル
      this.SetLeaderSkill(this.ParamManager.Player.Deck);

      // Index of the command whose detail panel is open, or -1 when none is open.
      int currentcommand = -1;

      // 状態異常アイコン
      for (eBattleStatusIcon id = eBattleStatusIcon.Anti_Physical; id < eBattleStatusIcon.Max; ++id)
      {
        // Each active ailment icon is switched off; nothing in this class switches one on.
        if (this.m_StatusAilment.StatusIcon[(int)id].activeSelf)
        {
          this.m_StatusAilment.StatusIcon[(int)id].SafeSetActive(false);
        }
      }


      this.Show(0f);

      yield return null;

      foreach (var icon in this.m_UICommandIcon)
      {
        icon.Show(0f);
      }

      // Thumbnails are loaded on every run and released again after the loop, so their atlases are
      // held only while the screen is open.
      yield return cGameManager.StartCoroutine(this.loadSamuraiThumb());

      // Cached for positioning the command detail panel next to the pressed icon's column.
      var CommandCellWidth = this.m_Commands.cellWidth;

      // 詳細表示
      while (true)
      {
        yield return null;

        //エンカウント終了
        if (FieldController != null && FieldController.checkEncount())
        {
          // Leaving on an encounter skips the cancel handling, so any open detail panel is left as
          // it is.
          break;
        }

        // One cancel closes one layer at a time: first the unit detail, then the command detail,
        // and only when neither is open does the loop end. A press on KunoichiItem or a
        // requestClose call counts the same as a cancel.
        if (this.m_Cancel || this.BackButton || this.m_CloaseRequest || (this.m_KunoichiItem != null && this.m_KunoichiItem.Press))
        {
          if (m_Detail.IsShow)
          {
            this.m_Detail.Hide(0f);
          }
          else if (m_CommandDetail.IsShow)
          {
            this.m_CommandDetail.Hide(0f);
            currentcommand = -1;
          }
          else
          {
            break;
          }
        }



        if (this.m_CommandIndex >= 0)
        {

          // Pressing the icon whose detail is already open closes that detail again, so each press
          // toggles it.
          if (currentcommand == this.m_CommandIndex)
          {
            this.m_CommandDetail.Hide(0f);
            currentcommand = -1;
          }
          else
          {
            // Only one detail panel is open at a time: the unit detail closes before the command
            // detail opens.
            if (this.m_Detail.IsShow)
            {
              this.m_Detail.Hide(0f);
            }

            currentcommand = this.m_CommandIndex;
            if (!this.m_CommandDetail.IsShow)
            {
              this.m_CommandDetail.Show(0f);
            }

            var pos = this.m_UICommandIcon[currentcommand].Object.transform.localPosition;
            // The column comes from the slot modulo DeckSamuraiMax. For example, if DeckSamuraiMax
            // is 4 and the cell width is 100, command 6 gives column 2 and an x offset of 200,
            // while y and z come from the icon.
            var posMarginX = ((currentcommand % this.DeckSamuraiMax) * CommandCellWidth);
            var posMargin = new Vector3(posMarginX, pos.y, pos.z);
            this.m_CommandDetail.setMulti(this.m_Command[currentcommand].Samurai, this.m_Command[currentcommand].CommandIndex,posMargin);
            if (!this.m_CommandDetail.IsShow)
            {
              this.m_CommandDetail.Show(0f);
            }
          }
        }
      }

      // Thumbnails are released before the hide so their atlases are freed on every exit path from
      // the loop.
      yield return cGameManager.StartCoroutine(this.releaseSamuraiThumb());

      this.Hide(0f);

      // Waits for the hide animation so the caller resumes only after the screen is gone.
      while (this.IsPlaying)
      {
        yield return null;
      }
      // A requestClose that arrives while the screen is closing is discarded here.
      this.m_CloaseRequest = false;
    }

    /// <summary>
    /// Deck slot 0 is treated as the leader. If it is empty, both labels keep whatever text they
    /// already had.
    /// </summary>
    private void SetLeaderSkill(cDeck deck)
    {
      cSamurai leader = deck.getSamurai(0);
      if (leader == null)
      {
        return;
      }
      eLeaderSkill LeaderSkill = leader.getLeaderSkill();

      if (LeaderSkill == eLeaderSkill.None)
      {
        // リーダースキルがない 名前は「リーダースキル：なし」
        this.m_LeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
        // リーダースキルがない 説明抜き
        this.m_LeaderSkillText.text = string.Empty;
        return;
      }

      cLeaderSkillData skilldata = GameManager.ParamManager.getLeaderSkillData(LeaderSkill);

      // The skill name is inserted into the localized format; the flavor text becomes the
      // description.
      this.m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), skilldata.Name);

      // 効果説明文を。
      this.m_LeaderSkillText.text = skilldata.Flavor;
    }

    public override void Awake()
    {
      this.m_childHideOff = true;

      cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

      cGameParamManager pm = this.ParamManager;

      this.m_KunoichiParam = new cKunoichiParam(indexer);

      this.m_LeaderSkillName = indexer.getComponent<UILabel>("LeaderSkillName");
      this.m_LeaderSkillText = indexer.getComponent<UILabel>("LeaderSkillText");
      this.m_StatusAilment = new cStatusAilment(indexer);

      GameObject obj = indexer.getGameObject("Front");
      this.m_Button = obj.GetComponent<cMbUIControlButton>();

      // Thumbnail roots are found by the names Samurai1 up to SamuraiN, one per deck slot.
      for (int i = 0; i < this.DeckSamuraiMax; i++)
      {
        string objName = "Samurai" + (i + 1);
        this.m_SamuraiRoot[i] = indexer.getGameObject(objName);
      }

      for (int i = 0; i < this.m_Command.Length; i++)
      {
        // Each command slot's level label is found under Com1, Com2 and so on, matching the icon
        // indices.
        string id = "Com" + (i + 1);
        this.m_Command[i].Level = indexer.getGameObject(id + "/Level").GetComponent<UILabel>();
      }
      // Localized format that the command level is inserted into for every level label below.
      var t = Text.Get("FieldLvNum");

      for (int i = 0; i < this.m_CommandGrid.Length; i++)
      {
        string id = "ComGrid" + (i + 1);
        this.m_CommandGrid[i] = indexer.getComponent<UIGrid>(id);
      }

      this.m_Commands = indexer.getComponent<UIGrid>("CommandGrid");

      // Each thumbnail controller is attached under its deck slot's root object.
      for (int i = 0; i < this.DeckSamuraiMax; i++)
      {
        this.m_SamuraiThumb[i].setRootObject(this.m_SamuraiRoot[i],false);
      }

      // Each deck slot i fills three icon slots: i for the normal multiplayer command, i+4 for the
      // custom command and i+8 for the third command.
      for (int i = 0; i < 4; i++)
      {
        var samurai = pm.Player.Deck.getSamurai(i);

        if (samurai != null)
        {
          // When the command is None, the icon still gets data, but its level label is hidden and
          // its sCommand entry keeps no samurai.
          var cm = samurai.getCommandActionMulti(false);
          var cm_index = samurai.getCommandActionMultiIndex();
          var cad = GameManager.ParamManager.getCommandActionData(cm);
          this.m_UICommandIcon[i].SetCommandData(samurai, cad, cm_index, -1, false, false, true, false); // コールバックなし　非表示Off
          if (cm != eCommandAction.None)
          {
            var command_level = samurai.Command[cm_index].Level;
            this.m_Command[i].Level.gameObject.SafeSetActive(true);
            this.m_Command[i].Level.text = string.Format(t, command_level);
            this.m_Command[i].Samurai = samurai;
            this.m_Command[i].CommandIndex = cm_index;
          }
          else
          {
            this.m_Command[i].Level.gameObject.SafeSetActive(false);
          }


          //カスタムスキルを配置
          var cm2_index = i + 5 - 1;
          // The custom multiplayer command fills slot i+4, with its own command index used to look
          // up the level.
          cm = samurai.getCommandActionMultiCustom(false);
          cm_index = samurai.getCommandActionMultiCustomIndex();
          cad = GameManager.ParamManager.getCommandActionData(cm);
          this.m_UICommandIcon[cm2_index].SetCommandData(samurai, cad, cm_index, -1, false, false, true, false); // コールバックなし　非表示Off
          if (cm != eCommandAction.None)
          {
            var command_level = samurai.Command[cm_index].Level;
            this.m_Command[cm2_index].Level.gameObject.SafeSetActive(true);
            this.m_Command[cm2_index].Level.text = string.Format(t, command_level);
            this.m_Command[cm2_index].Samurai = samurai;
            this.m_Command[cm2_index].CommandIndex = cm_index;
          }
          else
          {
            this.m_Command[cm2_index].Level.gameObject.SafeSetActive(false);
          }


          //輪唱スキルを配置
          var cm3_index = i + 8;
          cm_index = 5;
          var cm1 = samurai.getCommandActionMultiCustom(false);
          var cm2 = samurai.getCommandAction(4, false);

          // The third command is used only when the custom multiplayer command equals the
          // samurai's action at slot 4; it then takes the action at slot 5 with command index 5.
          // Otherwise it is None and its level label is hidden.
          cm = (cm1 != cm2) ? eCommandAction.None : samurai.getCommandAction(5, false);
          cad = GameManager.ParamManager.getCommandActionData(cm);
          this.m_UICommandIcon[cm3_index].SetCommandData(samurai, cad, cm_index, -1, false, false, true, false); // コールバックなし　非表示Off
          if (cm != eCommandAction.None)
          {
            var command_level = samurai.Command[cm_index].Level;
            this.m_Command[cm3_index].Level.gameObject.SafeSetActive(true);
            this.m_Command[cm3_index].Level.text = string.Format(t, command_level);
            this.m_Command[cm3_index].Samurai = samurai;
            this.m_Command[cm3_index].CommandIndex = cm_index;
          }
          else
          {
            this.m_Command[cm3_index].Level.gameObject.SafeSetActive(false);
          }


        }
        else
        {
          // For an empty deck slot, icons i and i+4 are cleared and all three level labels are
          // hidden.
          this.m_UICommandIcon[i].SetCommandData(null, null, -1, -1, false, false, true, false); // コールバックなし　非表示Off
          this.m_UICommandIcon[i + 5 - 1].SetCommandData(null, null, -1, -1, false, false, true, false); // コールバックなし　非表示Off
          this.m_Command[i].Level.gameObject.SafeSetActive(false);
          this.m_Command[i + 5 - 1].Level.gameObject.SafeSetActive(false);
          this.m_Command[i + 8].Level.gameObject.SafeSetActive(false);
        }
      }
      this.ShowInit();
    }

    public override void Start()
    {
      this.InitializeEnd();
    }

    /// <summary>
    /// Produces the per-frame input that execute reads; it does nothing before initialization or
    /// while a show or hide animation is playing.
    /// </summary>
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

      // ボタンチェック 一度にどれか一つ
      this.m_CommandIndex = -1;
      // Only one press is taken per frame: the lowest pressed index wins, and the early return
      // leaves m_Cancel as it was.
      for (int i = 0; i < this.m_Command.Length; i++)
      {
        if (this.m_UICommandIcon[i].Press)
        {
          this.m_CommandIndex = i;
          return;
        }
      }

      // The non-short-circuit OR checks every source, so a release of the Front button or a cancel
      // on either detail panel sets the flag.
      this.m_Cancel = (this.m_Button.State == eBtnState.Release) | this.m_Detail.Cancel | this.m_CommandDetail.Cancel;
    }

    /// <summary>
    /// Only sets a flag; the execute loop reads it on its next frame and closes one layer per
    /// cancel, as described above.
    /// </summary>
    public void requestClose()
    {
      this.m_CloaseRequest = true;
    }
  }
}
