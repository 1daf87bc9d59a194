/*
 * Runs a character detail screen: it loads its UI prefabs and child controllers, builds the skill
 * buttons, and can show the character either as a 2D figure sprite or as a 3D actor on the
 * Detail3D layer. Create and CreateSkill build the objects, Awake caches indexed components and
 * starts the layer setup, SetKunoichi loads atlases and queues the next character, and Update
 * later swaps that character in once its atlas is available. Update polls button states every
 * frame and acts on at most one button per frame through an else-if chain. Longer flows such as
 * the craft tree, all-equip and grade-up run as coroutines while m_IsOpenDialog holds Update off.
 * The owning scene reads the result flags, such as PressReturn, PressSpa, PressIntimacy and
 * NextSceneName, through properties.
 */
using Samurai.ThreeD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Battle;
using Samurai.App.Home;
using Samurai.App.Home.MyPageStore;
using Samurai.App.UICommon;
using Samurai.Network;
using Samurai.Sound;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
    // くノ一詳細画面
    public class cPrefabControllerCommonUIKunoichiDetail : aPrefabController
    {
        /// <summary>
        /// Voice cue names selected by index in PlayVoice: SetInit plays entry 0 and opening the
        /// card plays entry 1.
        /// </summary>
        private static readonly string[] CueName = { "kunoichi_kyara_0001", "kunoichi_kyara_0002" };

        /// <summary>
        /// Sentinel returned by the Press*Skills methods when no button should open a popup, and
        /// the reset value for the two "previously touched" indices; it is separate from
        /// cKunoichiData.SkillMax.
        /// </summary>
        private const int SkillMax = 9;
        /// <summary>
        /// Compared in PressFieldSkills, PressBattleSkills and PressHomeSkills with the first
        /// pressed index, and reset to SkillMax by InitializeSkillButton and when a command-skill
        /// popup opens.
        /// </summary>
        private int m_FrontTouthSkills = SkillMax;
        /// <summary>
        /// Counterpart of m_FrontTouthSkills for the command buttons; it is cleared whenever a
        /// popup from one of the other three skill groups opens.
        /// </summary>
        private int m_FrontTouthCmdSkill = SkillMax;

        /// <summary>
        /// UpdateShowSpa writes the remaining spa time and the facility name into these labels
        /// every frame while the spa object is active.
        /// </summary>
        private UILabel m_SpaTimeLabel;
        private UILabel m_SpaTitleLabel;
        private cMbUIControlButton m_SpaNorenButton;
        private GameObject m_SpaObj;

        private GameObject m_SkillPopupPanel;

        /// <summary>
        /// True from the first frame the actor button is held in 3D mode until it is released,
        /// which lets SwipeAndPush tell a new press from a continuing drag.
        /// </summary>
        private bool m_Press;
        /// <summary>
        /// Set when the spa noren button is released and read through PressSpa; nothing in this
        /// class clears it again.
        /// </summary>
        private bool m_IsSpa;

        /// <summary>
        /// Built in SetKunoichi by appending the numeric ID to CueSheetName, so ID 3 gives
        /// "VO_KUNOICHI_003" and ID 12 gives "VO_KUNOICHI_0012".
        /// </summary>
        private string m_CueSheetName;

        /// <summary>
        /// Refreshed from m_Common every frame at the start of Update, then set to true when the
        /// back button is used while the dialog is hidden.
        /// </summary>
        private bool m_PressReturn;
        private bool m_PressIntimacy;

        /// <summary>
        /// Set by OpenCraftTreeDialog when a material quest is chosen and cleared in SetInit; a
        /// non-empty value makes SelectMaterialQuest true.
        /// </summary>
        private string m_NextSceneName;

        /// <summary>
        /// True during the 0.5 second panel transition in ChangeInfo, and any further ChangeInfo
        /// call returns at once while it is set.
        /// </summary>
        private bool m_StatusAnimLock;

        /// <summary>
        /// True while the status panel is the visible one and false while the skill panel is
        /// visible.
        /// </summary>
        private bool m_IsStatus;

        // 装備合計金額
        private int allEquipNeedZeny;

        /// <summary>
        /// Local positions for the 2D figure, indexed in Update by ID minus one, so ID 1 gets (20,
        /// -120); only IDs 1 to 4 have an entry.
        /// </summary>
        private static readonly Vector3[] Kunoichi2DPos =
		{
			new Vector3( 20f,-120f,0f),
			new Vector3( 90f, -50f,0f),
			new Vector3( 55f,-118f,0f),
			new Vector3( 65f,-105f,0f),
		};

		// 3D描画関連
		private const float KunoichiActRotationSpeed = -0.45f;
		/// <summary>
		/// Prefix for the per-character cue sheet name; see m_CueSheetName.
		/// </summary>
		private const string CueSheetName = "VO_KUNOICHI_00";

		/// <summary>
		/// The camera sits 5.4 units along +Z and is yawed 180 degrees in setupActorCamera, so it
		/// looks back toward the origin where the actor stands.
		/// </summary>
		private static readonly Vector3 ActorCameraPosition = new Vector3(0.0f, 1.15f, 5.4f);
		private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0.0f, 180.0f, 0.0f);

		/// <summary>
		/// Also stored as the aspect script's BaseFieldOfView, so any aspect correction starts from
		/// 15 degrees.
		/// </summary>
		private const float ActorCameraFieldOfView = 15f;
		private const float ActorCameraNearClip = 0.3f;
		private const float ActorCameraFarClip = 400f;

		/// <summary>
		/// Handle to the voice currently playing; PlayVoice sets its AutoDestroy to false while
		/// this field holds it, and PlayVoice and StopVoice set it back to true when letting it go.
		/// </summary>
		private cMbCriAtomSource m_Voice;

        /// <summary>
        /// Pose given to the actor when it is loaded and applied again each time the screen returns
        /// to 2D, which undoes any rotation made by dragging.
        /// </summary>
        private static readonly Vector3 ActorPosition = new Vector3(0.5f, 0.58f, 0.75f);
        private static readonly Vector3 ActorRotation = new Vector3(0f, -10f, 0f);

        private UISprite m_Figure;
        private UISprite m_FigureShadow;

		private UISprite m_KunoichiBG;
        private UISprite m_KunoichiNameBG;

        /// <summary>
        /// Only the sprite for the mode the button would switch to is active: M3D while in 2D and
        /// M2D while in 3D.
        /// </summary>
        private UISprite m_SwitchM2D;
        private UISprite m_SwitchM3D;

        /// <summary>
        /// m_Kunoichi is the character on screen; m_NextKunoichi holds a character prepared by
        /// SetKunoichi until Update finds its atlas and makes it current.
        /// </summary>
        private cKunoichi m_Kunoichi;
        private cKunoichi m_NextKunoichi;

        private cMbUIControlButton m_DetailButton;
        private cMbUIControlButton m_IntimacyButton;

        // インスゲーム用に２Ｄと３Ｄを切り替えるボタンの管理
        private cMbUIControlButton m_SwitchModeButton;

        enum eInformationMode
        {
            Status,
            Explantion
        }

        /// <summary>
        /// None is used only as the default argument of ToggleTo2dOr3d, meaning "toggle without
        /// forcing a mode".
        /// </summary>
        private enum eKunoichiMode
        {
            None,

            Kunoichi2D,
            Kunoichi3D
        }

        /// <summary>
        /// The screen starts with the 2D figure.
        /// </summary>
        private eKunoichiMode m_KunoichiMode = eKunoichiMode.Kunoichi2D;

        private cMbUIControlIndexer m_indexer;
		private cMbUICommonKunoichiLife m_KunoichiLife;
		private cMbUICommonWeaponSlot m_WeaponSlot;
		private cMbCommonUIKunoichiDetailAccessory m_Accessory;
        private cMbCommonUIKunoichiDetailGradeUpAnimation m_GradeUpAnimation;

		private cMbCommonUIKunoichiDetailStatus m_DetailStatus;
		private cMbCommonUIKunoichiDetailSkill m_DetailSkill;
        /// <summary>
        /// Created in CreateSkill with CommandMax, HomeSkillMax, BattleSkillMax and SearchSkillMax
        /// elements, and each button is parented under the matching slot object of m_DetailSkill.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton[] m_UICmdSkill;
		private cPrefabControllerCommonUICommandSkillButton[] m_UIBattleSkills;
        private cPrefabControllerCommonUICommandSkillButton[] m_UIHomeSkills;
        private cPrefabControllerCommonUICommandSkillButton[] m_UIFieldSkills;

        private cPrefabControllerHomeUIUnitEquipAllConfirmDialog m_EquipAllDialog;

		private cPrefabControllerHomeUIKunoichiDetailSkillPopup m_SkillPopup;
        private cPrefabControllerHomeUIKunoichiDetailDialog m_Dialog;
        private cPrefabControllerHomeUIKunoichiDetailCommon m_Common;

        private cPrefabControllerCommonBackground m_UIBackground;

        private cPrefabControllerCommonUIKunoichiCard m_Card;
        
        private cPrefabControllerHomeUIUnitCraftTreeDlg m_CraftTreeDialog;
        private cPrefabControllerCommonUIKunoichiGradeUp m_GradeUP;
        private cPrefabControllerCommonUIKunoichiAbilityGetDialog m_AbilityGetDialog;

		private GameObject m_InfoBG;

		private GameObject m_IntimacyObj;

        /// <summary>
        /// While true, Update returns immediately; it is set just before a dialog coroutine starts
        /// and cleared at that coroutine's end, which stops repeated presses from starting a second
        /// dialog.
        /// </summary>
        private bool m_IsOpenDialog;

        /// <summary>
        /// Mask atlas owned by this class; it is released before being replaced in SetKunoichiMask
        /// and when ReleaseFigure runs.
        /// </summary>
        private cUIAtlas m_MaskAtlas;

        //表示デモ用アクター
        private cMbActorControllerCommonKunoichi m_KunoichiActor;
		private Light m_Light;
		private Camera m_ActorDetailCamera;

        private cGameParamManager m_PM;
        private cSynthUtil m_SynthUtil;
        private cUIEnvironment m_Env;

		private cMbUIControlButton m_KunoichiActButton;

        private cMbUIControlButton m_InfoChangeButton;

		/// <summary>
		/// Touch positions in NGUI coordinates used by SwipeAndPush; m_PrevPos holds the last point
		/// applied to the rotation and m_CurrentPos the newest one.
		/// </summary>
		private Vector2 m_PrevPos = new Vector2();
		private Vector2 m_CurrentPos = new Vector2();

        public cPrefabControllerCommonUIKunoichiDetail(aSceneController parentScene) : base(parentScene) { }

		private IEnumerator InitializeLayer()
		{
			// Both roots are made ready before the 3D camera and light are configured.
			eLayer uiover = eLayer.UI_Over;
			eLayer layer = eLayer.Detail3D;

			var coroutineList = new ArrayList();

			// ルートの準備
			if (cUtility.GetRoot(layer) == null)
			{
				// Creation coroutines are pooled so that both missing roots are built in parallel,
				// and the loop below steps them each frame until every one has finished.
				cCoroutine.Pool(cUtility.CreateRoot(layer), coroutineList);
			}

			if (cUtility.GetRoot(uiover) == null)
			{
				cCoroutine.Pool(cUtility.CreateRoot(uiover), coroutineList);
			}

			while (cCoroutine.Run(coroutineList)) { yield return null; }

			// The root is fetched again because it may not have existed before the creation
			// coroutines ran.
			var root = cUtility.GetRoot(layer);

            {
                //カメラ取得
                var cam = cUtility.GetRootCamera(layer);

                m_ActorDetailCamera = cam;
                // setupActorCamera does its own null check, so it is safe to call before the
                // camera is enabled.
                setupActorCamera();

                if (cam != null)
                {
                    cam.enabled = true;
                }

                // The light is looked up by name on the shared root so that running this again
                // reuses the existing light instead of adding another one; in that case m_Light
                // stays null and setupActorCamera skips the light step.
                var lightTransform = root.transform.Find("light");

                if (lightTransform == null)
                {
                    var lightObj = new GameObject("light");
                    var light = lightObj.AddComponent<Light>();
                    lightObj.name = "light";
                    lightObj.SetParentNoChangeLocalTransform(root, true);

                    light.type = LightType.Directional;
                    // Culling is limited to the layer whose name matches eLayer.Detail3D, so this
                    // light affects only objects on the actor layer.
                    light.cullingMask = LayerMask.GetMask(new[] { layer.ToString() });

                    // 環境設定適用
                    m_Env.apply(light);

                    m_Light = light;
                }
            }

		}

		/// <summary>
		/// Places the detail camera, turns on its vertical aspect adjustment, and reapplies the
		/// environment lighting when a light exists.
		/// </summary>
		private void setupActorCamera()
		{
			if(m_ActorDetailCamera != null)
			{
				// アスペクト比調整スクリプト起動
				m_ActorDetailCamera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().enabled = true;
				{
					var cam = m_ActorDetailCamera;
					cam.transform.position = ActorCameraPosition;
					// The rotation is reset to identity before Rotate so that the 180 degree yaw
					// is absolute and does not add to an earlier orientation.
					cam.transform.rotation = Quaternion.identity;
					cam.transform.Rotate(ActorCameraEulerAngle);
					cam.fieldOfView = ActorCameraFieldOfView;
					cam.nearClipPlane = ActorCameraNearClip;
					cam.farClipPlane = ActorCameraFarClip;

                    //元となるFOVを保存しておく
                    cam.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
				}
			}

			if(m_Light != null)
			{
				// 環境設定適用
				m_Env.apply(m_Light);
			}
		}


        // くノ一グラフィック生成
        public IEnumerator LoadKunoichi(cKunoichi kunoichi)
        {
            //アクターの解体
            DeleteKunoichiActor();

            //モデル生成

            float scale = (kunoichi.Scale + 0.5f) * 0.5f;

            // The actor scale computed above maps kunoichi.Scale halfway toward 0.5 and then
            // halves it: Scale 1.0 gives 0.75 and Scale 1.5 gives 1.0.
            cAssetBundle ab = null;

            // The bundle load and then the actor's related resources are each polled one frame at
            // a time, so the actor is stored only after both have finished.
            ab = ResourceManager.Load(kunoichi.Data.ActorPathFromSkin, false);
            while (ab.IsLoading) 
            { 
                yield return null; 
            }

            var actor = (cMbActorControllerCommonKunoichi)ResourceManager.InstantiatePrefabActor(
				ab.Object,
				cResourceManager.eActorScene.Home,
				null,
				"Battle.cMbActorControllerCommonKunoichi",
				ParentScene,
				eLayer.Detail3D,
				"Kunoichi",
				scale);
				
            actor.LoadRelatedResource(eActorCommonSetting.Home);
            while (actor.IsLoading) 
            { 
                yield return null; 
            }

            // The bundle handle is unloaded only after the actor has been instantiated from
            // ab.Object.
            ab.Unload(false);
            m_KunoichiActor = actor;

            // ここで位置を移動
            m_KunoichiActor.gameObject.transform.position = ActorPosition;
            m_KunoichiActor.gameObject.transform.localRotation = Quaternion.Euler(ActorRotation);

			// リムライト・輪郭線
			m_KunoichiActor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
			m_KunoichiActor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

            // The actor is loaded hidden; UpdateKunoichiMode shows it only in 3D mode.
            m_KunoichiActor.Hide();

        }

		/// <summary>
		/// Destroys the current actor and nulls the field, so that the null checks in
		/// UpdateKunoichiMode and OnDestroy skip it afterwards.
		/// </summary>
		private void DeleteKunoichiActor()
		{
			if(m_KunoichiActor != null)
			{
				UnityEngine.GameObject.Destroy(m_KunoichiActor.gameObject);
				m_KunoichiActor = null;
			}
		}


        // デモ用硬直可否
        private void SwipeAndPush()
        {
			// Drag handling runs only in 3D mode; in 2D a release of this button opens the card in
			// Update instead.
			if (m_KunoichiMode == eKunoichiMode.Kunoichi3D)
            {
				// On the first held frame the start point is recorded and the remembered skill
				// indices are reset.
				if (!m_Press && m_KunoichiActButton.State == eBtnState.Press)
                {
					m_Press = true;
		            cCoordinates.GetTouchPointToNGUI(ref m_PrevPos);

                    InitializeSkillButton();
                }
				else if (m_KunoichiActButton.State == eBtnState.Press)
                {
					cCoordinates.GetPressPointToNGUI(ref m_CurrentPos);

                    Vector2 sub = m_CurrentPos - m_PrevPos;

                    if (m_PrevPos.x != m_CurrentPos.x)
                    {
                        // Horizontal movement rotates the actor about Y by -0.45 degrees per unit:
                        // dragging 20 units to the right turns it by -9 degrees, and the start
                        // point moves forward so that each frame applies only its own delta.
                        Vector3 angleY = new Vector3(0,  sub.x * KunoichiActRotationSpeed, 0);
                        m_KunoichiActor.gameObject.transform.Rotate(angleY);
                        m_PrevPos = m_CurrentPos;

                    }
                }
				else if (m_KunoichiActButton.State == eBtnState.Release)
                {
					// On release the release point is read into m_PrevPos and compared with the
					// last drag point: if the last drag point is x=100 and the release is at
					// x=104, the gap of 4 is under 10, so WinIdle plays.
					cCoordinates.GetPressPointToNGUI(ref m_PrevPos);

                    Vector2 sub = m_CurrentPos - m_PrevPos;

                    var swipeX = Mathf.Abs(sub.x);

					m_Press = false;

                    if (10 > swipeX)
					{
                        // 回転を止めたらWinIdle
                        m_KunoichiActor.OnDemoPlay("WinIdle");
		            }
                }
				else
                {
					// Any other button state ends the press, so the next hold starts again from a
					// fresh point.
					m_Press = false;
                }
            }
        }

        // --

        //  選択スキルを返しリセットする CommandSkill用
        public int PressCmdSkill()
        {
            // Returns the index of the first pressed command button, or SkillMax when none is
            // pressed; when that first pressed index equals the remembered one, the memory is
            // reset and SkillMax is returned without checking later buttons.
            for (var i = 0; i < m_UICmdSkill.Length; i++)
            {
                if (m_UICmdSkill[i].Press)
                {
                    // 前回押されていたら 何もしない
                    if (i == m_FrontTouthCmdSkill)
                    {
                        m_FrontTouthCmdSkill = SkillMax;    // リセット
                        break;
                    }

                    return i;
                }
            }

            // Update calls this twice in one frame, once to test and once to get the index, so
            // both calls must see the same button states.
            return SkillMax;
        }

        /// <summary>
        /// Same rule as PressCmdSkill for the field group, using the m_FrontTouthSkills memory that
        /// the home and battle groups also use.
        /// </summary>
        public int PressFieldSkills()
        {
            for (var i = 0; i < m_UIFieldSkills.Length; i++)
            {
                if (m_UIFieldSkills[i].Press)
                {
                    // 前回押されていたら 何もしない
                    if (i == m_FrontTouthSkills)
                    {
                        m_FrontTouthSkills = SkillMax;    // リセット
                        break;
                    }

                    return i;
                }
            }

            return SkillMax;
        }

        /// <summary>
        /// Same rule as PressFieldSkills for the battle buttons.
        /// </summary>
        public int PressBattleSkills()
        {
            for (var i = 0; i < m_UIBattleSkills.Length; i++)
            {
                if (m_UIBattleSkills[i].Press)
                {
                    // 前回押されていたら 何もしない
                    if (i == m_FrontTouthSkills)
                    {
                        m_FrontTouthSkills = SkillMax;    // リセット
                        break;
                    }

                    return i;
                }
            }

            return SkillMax;
        }

        /// <summary>
        /// Same rule as PressFieldSkills for the home buttons.
        /// </summary>
        public int PressHomeSkills()
        {
            for (var i = 0; i < m_UIHomeSkills.Length; i++)
            {
                if (m_UIHomeSkills[i].Press)
                {
                    // 前回押されていたら 何もしない
                    if (i == m_FrontTouthSkills)
                    {
                        m_FrontTouthSkills = SkillMax;    // リセット
                        break;
                    }

                    return i;
                }
            }

            return SkillMax;
        }

		/// <summary>
		/// True only when the weapon slot reports a selection and no dialog coroutine is running.
		/// </summary>
		public bool PressWeapon { get { return m_WeaponSlot.InputSelect == true && m_IsOpenDialog == false; } }

        public void CmdSkill(int index)
        {	
			// The popup position is the slot's local position plus its parent's local position in
			// x and y only: a slot at (10, 20) under a parent at (100, -50) gives (110, -30).
			var parent = m_DetailSkill.CommandParents[index];
			var point = parent.transform.localPosition;
			var parentParent = parent.GetParent().transform.localPosition;
			
			m_SkillPopup.SetCmdSkillPopPos(new Vector3(
				point.x + parentParent.x,
				point.y + parentParent.y ), eLayer.UI_Over);

            m_SkillPopup.SetUpCmd(m_Kunoichi, index);
        }

        public void HomeSkills(int index)
        {
            // SetSkillsPopPos内に位置計算処理有り
            m_SkillPopup.SetSkillsPopPos(eSkillType.Base, GetSkillVector3(index, eSkillType.Base), eLayer.UI_Over);
            m_SkillPopup.SetUpSkills(m_Kunoichi, ConvertSkillIndex(index, eSkillType.Base));
        }

        public void BattleSkills(int index)
        {
            // SetSkillsPopPos内に位置計算処理有り
			m_SkillPopup.SetSkillsPopPos(eSkillType.Battle, GetSkillVector3(index, eSkillType.Battle), eLayer.UI_Over);
			m_SkillPopup.SetUpSkills(m_Kunoichi, ConvertSkillIndex(index, eSkillType.Battle));
        }

        public void FieldSkills(int index)
        {
            // SetSkillsPopPos内に位置計算処理有り
			m_SkillPopup.SetSkillsPopPos(eSkillType.Quest, GetSkillVector3(index, eSkillType.Quest), eLayer.UI_Over);
			m_SkillPopup.SetUpSkills(m_Kunoichi, ConvertSkillIndex(index, eSkillType.Quest));
        }

		/// <summary>
		/// Uses the same two-level position sum as CmdSkill with the parent list of the given type;
		/// any type other than Base, Battle or Quest gives Vector3.zero.
		/// </summary>
		public Vector3 GetSkillVector3(int index, eSkillType type)
        {
			switch (type)
            {
				case eSkillType.Base:
				{
					var parent = m_DetailSkill.BaseParents[index];
					var point = parent.transform.localPosition;
					var parentParent = parent.GetParent().transform.localPosition;
					
					return new Vector3(
						point.x + parentParent.x,
						point.y + parentParent.y);
				} 
				case eSkillType.Battle:
				{
					var parent = m_DetailSkill.BattleParents[index];
					var point = parent.transform.localPosition;
					var parentParent = parent.GetParent().transform.localPosition;
					return new Vector3(
						point.x + parentParent.x,
						point.y + parentParent.y);
				}
				case eSkillType.Quest:
				{
					var parent = m_DetailSkill.FieldParents[index];
					var point = parent.transform.localPosition;
					var parentParent = parent.GetParent().transform.localPosition;
					return new Vector3(
						point.x + parentParent.x,
						point.y + parentParent.y);
				}
			}

			return Vector3.zero;
		}

        public IEnumerator Create()
        {
			// The prefabs are loaded one after another, and each child controller is created
			// before the wait on its bundle, so it exists when its prefab is instantiated.
			var rm = ParentScene.ResourceManager;

            // --

            var ab = rm.Load("UI/Home/UIKunoichiDetailCommon", false);

            m_Common = new cPrefabControllerHomeUIKunoichiDetailCommon(ParentScene);
            yield return cGameManager.StartCoroutine(m_Common.Create());

            ab.Unload(false);

            ab = rm.Load("UI/Common/UIKunoichiDetail", false);
            while (ab.IsLoading) yield return null;
            // The main detail prefab is instantiated with this controller as its owner.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);

			// ------------------

			ab = rm.Load("UI/Common/UIKunoichiCard", false);
			m_Card = new cPrefabControllerCommonUIKunoichiCard(ParentScene);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, m_Card, eLayer.UI, string.Empty);
			ab.Unload(false);
			
			// --

			m_SkillPopup = new cPrefabControllerHomeUIKunoichiDetailSkillPopup(ParentScene);
            yield return cGameManager.StartCoroutine(m_SkillPopup.Create(eLayer.UI));

            yield return null;

            // 生成後に親を再代入
            m_SkillPopup.setRootObject(m_SkillPopupPanel, false);
            m_SkillPopup.Object.transform.localPosition = Vector3.zero;

            yield return null;

            // ------------------

			// --

            ab = rm.Load("UI/Common/UIKunoichiDetailDialog", false);

            m_Dialog = new cPrefabControllerHomeUIKunoichiDetailDialog(ParentScene);

            while (ab.IsLoading) yield return null;

			// The detail dialog goes on UI_Over so that it draws above the main UI layer.
			rm.InstantiatePrefabUI(ab.Object, m_Dialog, eLayer.UI_Over, string.Empty);
            ab.Unload(false);

			// --

			ab = rm.Load("UI/Common/Background", false);

            m_UIBackground = new cPrefabControllerCommonBackground(ParentScene);

            yield return cGameManager.StartCoroutine(m_UIBackground.create());

            ab.Unload(false);
        }

        /// <summary>
        /// Destroys the actor and the child controllers made in Create, then releases the current
        /// character's atlases and the mask atlas through ReleaseFigure.
        /// </summary>
        public override void OnDestroy()
        {

			DeleteKunoichiActor();

            m_SkillPopup.Destroy();
            m_Dialog.Destroy();

			m_Card.Destroy();
            m_Common.Destroy();

            m_UIBackground.Destroy();

            ReleaseFigure();
        }


	    /// <summary>
	    /// Caches the indexed components by name and the environment entry whose rim, outline and
	    /// light settings later apply to the actor; the layer setup coroutine is started without
	    /// waiting for it.
	    /// </summary>
	    public override void Awake()
	    {
	        m_indexer = Object.GetComponent<cMbUIControlIndexer>();
	        m_PM = cGameManager.GetInstance().ParamManager;

            // m_Env must be set before InitializeLayer runs, because the light setup calls
            // m_Env.apply.
            m_Env = m_PM.UIEnvironmentTable.get(eUIEnvironment.P01_MyPage_HeroDetail);
            m_SynthUtil = new cSynthUtil(m_PM);

			m_DetailButton = m_indexer.getComponent<cMbUIControlButton>("DetailButton");
			m_IntimacyButton = m_indexer.getComponent<cMbUIControlButton>("IntimacyButton");

			m_SwitchModeButton = m_indexer.getComponent<cMbUIControlButton>("SwitchMode");

			m_KunoichiActButton = m_indexer.getComponent<cMbUIControlButton>("KunoActButton");
            m_InfoChangeButton = m_indexer.getComponent<cMbUIControlButton>("InfoChangeButton");

            m_SpaNorenButton = m_indexer.getComponent<cMbUIControlButton>("SpaNorenButton");
            m_SpaObj = m_indexer.getGameObject("SpaObj");

			m_KunoichiBG = m_indexer.getComponent<UISprite>("KunoichiBG");
            m_KunoichiNameBG = m_indexer.getComponent<UISprite>("KunoichiNameBG");

            m_Figure = m_indexer.getComponent<UISprite>("Figure");

            m_SwitchM2D = m_indexer.getComponent<UISprite>("SwitchM2D");
            m_SwitchM3D = m_indexer.getComponent<UISprite>("SwitchM3D");

            m_SpaTimeLabel = m_indexer.getComponent<UILabel>("SpaTimeLabel");
            m_SpaTitleLabel = m_indexer.getComponent<UILabel>("SpaTitleLabel");
			m_KunoichiLife = m_indexer.getComponent<cMbUICommonKunoichiLife>("KunoichiLife");
            m_WeaponSlot = m_indexer.getComponent<cMbUICommonWeaponSlot>("WeaponSlot");
            m_Accessory = m_indexer.getComponent<cMbCommonUIKunoichiDetailAccessory>("Accessory");
            m_GradeUpAnimation = m_indexer.getComponent<cMbCommonUIKunoichiDetailGradeUpAnimation>("GradeUpAnim");

			m_DetailStatus = m_indexer.getComponent<cMbCommonUIKunoichiDetailStatus>("DetailStatus");
			m_DetailSkill = m_indexer.getComponent<cMbCommonUIKunoichiDetailSkill>("DetailSkill");

			m_InfoBG = m_indexer.getGameObject("InfoBG");

            m_IntimacyObj = m_indexer.getGameObject("IntimacyObj");

            m_SkillPopupPanel = m_indexer.getGameObject("SkillPopupPanel");

            // 共通のオブジェクトなので念のため初期化
            cGameManager.StartCoroutine(InitializeLayer());

			// ------------- 

			ShowInit();

		}

	    /// <summary>
	    /// Only prepares data: the background colour, element icon, atlases, life display and
	    /// accessories; the figure swap itself happens in Update.
	    /// </summary>
	    public IEnumerator SetKunoichi(cKunoichi kuno)
        {
            //情報のみ受け取る 表示変化はUpdateで行う

            if (m_NextKunoichi != null) yield break;

            // くノ一の色に変更
            m_KunoichiBG.color = kuno.Data.Color1;

            var element = Utility.getElementIconName(kuno.Element);
            var elm = m_indexer.getComponent<UISprite>("Element");

            elm.spriteName = element;
                
            var coroutineList = new ArrayList();
            // The figure atlas and the mark atlas load in parallel, and the loop waits until both
            // are done.
            cCoroutine.Pool(kuno.loadAtlas(false), coroutineList);
            cCoroutine.Pool(kuno.loadMarkAtlas(false), coroutineList);
            while (cCoroutine.Run(coroutineList)) yield return null;
                
            m_KunoichiLife.Kunoichi = kuno;

            // 更新待機

            m_NextKunoichi = kuno;
            m_CueSheetName = CueSheetName + (int)kuno.ID;

			// -- 
            if (m_Accessory.IsInitialize == false)
            {
	            yield return cGameManager.StartCoroutine(m_Accessory.Initialize(ParentScene, m_SynthUtil));
            }

	        yield return cGameManager.StartCoroutine(m_Accessory.SetAccessorys(kuno, true));
            m_Accessory.SetGrade(kuno);
        }

		/// <summary>
		/// Called every frame from Update, so outside the Quest phase the character is cured again
		/// on each frame.
		/// </summary>
		private void UpdateKunoichiLife(cKunoichi kuno)
		{
			// クエスト中なら生命力回復しない
			if (GameManager.ParamManager.Player.GamePhase == ePlayerGamePhase.Quest)
			{
                return;
			}

			// なので常回復
			kuno.cure(); 
		}

        /// <summary>
        /// Sets the name sprite from the three-digit ID: ID 5 gives "kd_k005_n3"; nothing happens
        /// before a character is current.
        /// </summary>
        private void SetKunoichiMark()
        {
            if (m_Kunoichi == null) return;

            var lblNameJ = m_indexer.getComponent<UISprite>("KunoichiNameJ");

            lblNameJ.spriteName = string.Format("kd_k{0:000}_n3", (int)m_Kunoichi.ID);
        }

        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// In 2D mode the actor is hidden and reset to its default pose and Idle, so the next
        /// switch to 3D starts from the same view; in 3D mode the actor is shown and the figure is
        /// hidden.
        /// </summary>
        private void UpdateKunoichiMode()
        {
            switch (m_KunoichiMode)
            {
                case eKunoichiMode.Kunoichi2D:
                {
                    //立ち絵指定に
                    if(m_KunoichiActor != null)
                    {
                        m_KunoichiActor.Hide();

                        // Unshadow適用漏れなど通常Idleへ
                        m_KunoichiActor.gameObject.transform.position = ActorPosition;
                        m_KunoichiActor.gameObject.transform.localRotation = Quaternion.Euler(ActorRotation);
                        m_KunoichiActor.OnDemoPlay("Idle");
                    }

                    CSTransform.SetSafeActive(m_Figure.gameObject, true);
                    CSTransform.SetSafeActive(m_SwitchM3D.gameObject, true);
                    CSTransform.SetSafeActive(m_SwitchM2D.gameObject, false);

					break;
                }

                case eKunoichiMode.Kunoichi3D: 
                {
                    //アクターに切り替える
                    if(m_KunoichiActor != null)
                    {
                        m_KunoichiActor.Show();
                    }

                    CSTransform.SetSafeActive(m_Figure.gameObject, false);
                    CSTransform.SetSafeActive(m_SwitchM3D.gameObject, false);
                    CSTransform.SetSafeActive(m_SwitchM2D.gameObject, true);

                    break;
                }
            }
        }

        /// <summary>
        /// Expects m_Kunoichi to be set already, meaning Update has swapped the queued character
        /// in; the weapon slot and the forced status panel are started as coroutines without
        /// waiting for them.
        /// </summary>
        public void SetInit()
        {
            SetKunoichiMark();

            cGameManager.StartCoroutine(SetWeaponSlot());

            m_DetailStatus.SetStatus(m_Kunoichi);
            m_DetailStatus.HideDiff();

            cGameManager.StartCoroutine(ChangeInfo(true));

            m_Common.Show();

            

            m_NextSceneName = string.Empty;

            // 吉原用
            if (m_Kunoichi.Spa == eSpa.None)
            {
                CSTransform.SetSafeActive(m_SpaObj, false);
            }
            else
            {
                CSTransform.SetSafeActive(m_SpaObj, true);
            }

            //  -------------
            //スキルから
            InitSkillIcon();

			// The grade-up animation receives callbacks into this class to open the grade-up view,
			// switch accessory slots and stop the voice.
			m_GradeUpAnimation.Initialize(
                m_Kunoichi,
                OpenGradeUpAnimation,
                UpdateAccessorySlot,
				StopVoice);
			CSTransform.SetSafeActive(m_GradeUpAnimation.gameObject, false);

            m_UIBackground.Show();

			// アクセサリ表示切り替え
			m_Accessory.Show();

			PlayVoice(0);
        }

        /// <summary>
        /// Command buttons map one to one onto command slots, while the other skills are sorted by
        /// type into three button groups in slot order, each group counting its own next free
        /// button.
        /// </summary>
        private void InitSkillIcon()
        {
			int i;
			for (i = 0; i < cKunoichiData.CommandMax; i++)
			{
				m_UICmdSkill[i].SetCommandData(m_Kunoichi, i, false, false, false, true);
			}

			var homeAry = 0;
			var battleAry = 0;
			var fieldAry = 0;

			// 各技属性にデータを格納
			for(i = 0; i < cKunoichiData.SkillMax; i++ )
			{
				var skillId = m_Kunoichi.getSkill(i);

                // Dataの方に居ないキャラは表示しない
                if (skillId == eKunoichiSkill.None) continue;

				// Each type may hold at most its group's button count, because the counters index
				// the arrays directly; skill types other than these three are not shown.
				var type = GameManager.ParamManager.getKunoichiSkillData(skillId).Type;

                if (type == eSkillType.Base)
                {
	                m_UIHomeSkills[homeAry++].SetSkillData(m_Kunoichi, i, false, true);
                }
                else if (type == eSkillType.Battle)
                {
                    m_UIBattleSkills[battleAry++].SetSkillData(m_Kunoichi, i, false, true);
                }
                else if (type == eSkillType.Quest)
                {
	                m_UIFieldSkills[fieldAry++].SetSkillData(m_Kunoichi, i, false, true);
                }
            }

            // 空表示処理
            for (; homeAry < cKunoichiData.HomeSkillMax; homeAry++)
            {
                m_UIHomeSkills[homeAry].SetSkillEmpty();
            }

            for (; battleAry < cKunoichiData.BattleSkillMax; battleAry++)
            {
                m_UIBattleSkills[battleAry].SetSkillEmpty();
            }

            for (; fieldAry < cKunoichiData.SearchSkillMax; fieldAry++)
            {
				m_UIFieldSkills[fieldAry].SetSkillEmpty();
            }
        }

        /// <summary>
        /// Builds the command buttons first and then the three skill groups in parallel;
        /// m_DetailSkill must have at least as many parent slots as each array has buttons.
        /// </summary>
        public IEnumerator CreateSkill()
        {
            m_UICmdSkill = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.CommandMax];
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UICmdSkill, true, 0.6f, eLayer.UI));
            for (int i = 0; i < m_UICmdSkill.Length; i++)
            {
                // Each button is moved under its slot object with a zero local offset and
                // registered as a child controller of this one.
                m_UICmdSkill[i].Object.transform.parent = m_DetailSkill.CommandParents[i].transform;
                m_UICmdSkill[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UICmdSkill[i]);
            }
            yield return null;

            // スキルアイコン表示 

            m_UIHomeSkills = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.HomeSkillMax];
            m_UIBattleSkills = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.BattleSkillMax];
            m_UIFieldSkills = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.SearchSkillMax];

            var corList = new ArrayList();

            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UIHomeSkills, false, -1f, eLayer.UI), corList);
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UIBattleSkills, false, -1f, eLayer.UI), corList);
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UIFieldSkills, false, -1f, eLayer.UI), corList);

            while (cCoroutine.Run(corList)) yield return null;

            // -------

            for (int i = 0; i < cKunoichiData.HomeSkillMax; i++)
            {
                m_UIHomeSkills[i].Object.transform.parent = m_DetailSkill.BaseParents[i].transform;
                m_UIHomeSkills[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UIHomeSkills[i]);
            }

            for (int i = 0; i < cKunoichiData.BattleSkillMax; i++)
            {
                m_UIBattleSkills[i].Object.transform.parent = m_DetailSkill.BattleParents[i].transform;
                m_UIBattleSkills[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UIBattleSkills[i]);
            }

            for (int i = 0; i < cKunoichiData.SearchSkillMax; i++)
            {
                m_UIFieldSkills[i].Object.transform.parent = m_DetailSkill.FieldParents[i].transform;
                m_UIFieldSkills[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UIFieldSkills[i]);
            }
            yield return null;
        }

        /// <summary>
        /// Runs every frame, but updates the labels only while the character is in a spa and the
        /// spa object is active.
        /// </summary>
        private void UpdateShowSpa()
        {
            if (m_Kunoichi.Spa != eSpa.None)
            {
                if (m_SpaObj.activeSelf)
                {
                    var now = new cTime();

                    // When compare returns a negative value, the span is shown as whole total
                    // hours plus minutes: a span of 1 day 2 h 30 min shows 26 and 30; otherwise
                    // the label shows 0 and 0.
                    if (m_Kunoichi.SpaTime.compare(now) < 0)
                    {
                        var span = m_Kunoichi.SpaTime.diff(now);
                        m_SpaTimeLabel.text = string.Format(Text.Get("KunoichiDetailSpaTime2"), (int)span.TotalHours, span.Minutes);
                    }
                    else
                    {
                        m_SpaTimeLabel.text = string.Format(Text.Get("KunoichiDetailSpaTime2"), 0, 0);
                    }

                    m_SpaTitleLabel.text = cFacilitySpa.getName(m_Kunoichi.Spa);
                }
            }
        }

		/// <summary>
		/// Shows the card and hides nearly every other part of the detail view; the mask is removed
		/// so the figure uses its original atlas while the card is shown.
		/// </summary>
		private void showCard()
		{
			m_Card.Show();

            CSTransform.SetSafeActive(m_IntimacyObj, false);
			CSTransform.SetSafeActive(m_WeaponSlot.gameObject, false);
            CSTransform.SetSafeActive(m_Accessory.gameObject, false);

            CSTransform.SetSafeActive(m_InfoBG, false);
            CSTransform.SetSafeActive(m_Figure.gameObject, false);
            CSTransform.SetSafeActive(m_DetailStatus.gameObject, false);
			CSTransform.SetSafeActive(m_DetailSkill.gameObject, false);

            // The skill popup is reset so that it cannot stay visible over the card.
            m_SkillPopup.SetInitSelf();

            CSTransform.SetSafeActive(m_DetailButton.gameObject.GetParent(), false);
            CSTransform.SetSafeActive(m_SwitchModeButton.gameObject.GetParent(), false);

            CSTransform.SetSafeActive(m_KunoichiBG.gameObject, false);

			// -- 

            m_Common.Hide();

			// --
			
            CSTransform.SetSafeActive(m_KunoichiNameBG.gameObject, false);

            CSTransform.SetSafeActive(m_SpaObj, false);
            
            SetKunoichiMask(false);
		}

		/// <summary>
		/// Reverses showCard, brings the spa block back only when a spa is assigned, and applies
		/// the mask to the figure again.
		/// </summary>
		private void hideCard()
		{
			m_Card.Hide();

            CSTransform.SetSafeActive(m_IntimacyObj, true);
			CSTransform.SetSafeActive(m_WeaponSlot.gameObject, true);
            CSTransform.SetSafeActive(m_Accessory.gameObject, true);
            
            CSTransform.SetSafeActive(m_InfoBG, true);
            CSTransform.SetSafeActive(m_Figure.gameObject, true);
            CSTransform.SetSafeActive(m_DetailStatus.gameObject, true);
            CSTransform.SetSafeActive(m_DetailSkill.gameObject, true);

            CSTransform.SetSafeActive(m_DetailButton.gameObject.GetParent(), true);
            CSTransform.SetSafeActive(m_SwitchModeButton.gameObject.GetParent(), true);

            CSTransform.SetSafeActive(m_KunoichiBG.gameObject, true);

			// --

			m_Common.Show();
			
			// --

            CSTransform.SetSafeActive(m_KunoichiNameBG.gameObject, true);

            if (m_Kunoichi.Spa == eSpa.None)
            {
                CSTransform.SetSafeActive(m_SpaObj, false);
            }
            else
            {
                CSTransform.SetSafeActive(m_SpaObj, true);
            }
            
            SetKunoichiMask(true);
        }

		/// <summary>
		/// Clears both remembered skill indices, so the next press on any skill button opens its
		/// popup.
		/// </summary>
		private void InitializeSkillButton()
		{
			m_FrontTouthSkills = SkillMax;
			m_FrontTouthCmdSkill = SkillMax;
		}

        /// <summary>
        /// Updates run only after initialisation, and not while this controller is playing an
        /// animation or while a dialog coroutine owns input.
        /// </summary>
        public override void Update()
        {
			if (IsInitialize == false) return;

            if (IsPlaying) return;
            if (m_IsOpenDialog) return;

            m_PressReturn = m_Common.PressReturn;

			// While the card is shown, the only input handled is a tap on the card, which closes
			// it; everything else waits until the card is gone.
			if (m_Card.IsShow)
			{
				//表示中 カードを出す
				if (m_Card.Press)
				{
					hideCard();
				}
				else
				{
					// なにもせず終了
				}

				return;
			}

            // The else-if chain handles at most one button per frame, in this priority order.
            if (m_SpaNorenButton.State == eBtnState.Release)
            {
                m_IsSpa = true;
            }
            else if (m_SwitchModeButton.State == eBtnState.Release)
            {
                ToggleTo2dOr3d();
            }
            else if (m_DetailButton.State == eBtnState.Release && !m_Card.IsPlaying && !m_Card.IsShow)
            {
                m_Dialog.Set(m_Kunoichi);
                m_Dialog.Show();
                SoundManager.PlaySE("se009");
                InitializeSkillButton();
            }
            else if (m_KunoichiActButton.State == eBtnState.Release && !m_Dialog.IsPlaying && !m_Dialog.IsShow
				&& m_KunoichiMode == eKunoichiMode.Kunoichi2D)
            {
				PlayVoice(1);
				
                showCard();
                InitializeSkillButton();
                
            }
            else if (m_IntimacyButton.State == eBtnState.Release)
            {
                m_PressIntimacy = true;
            }
            else if (m_Dialog.IsShow && (m_Dialog.ClosePress || BackButton))
            {
                m_Dialog.Hide();
            }
            else if (m_InfoChangeButton.State == eBtnState.Release)
            {
                cGameManager.StartCoroutine(ChangeInfo());
            }
            else if (m_Common.PressMenu)
            {
	            GenericUI.ShowGenericMenu();
		        InitializeSkillButton();
	        }
	        else if (m_Dialog.IsHide && BackButton)
	        {
		        m_PressReturn = true;
	        }
			else if (m_Accessory.AccessoryItemList != null && m_Accessory.AccessoryItemList.Any(x => x.OnPress))
			{
				var slot = m_Accessory.AccessoryItemList.First(x => x.OnPress).Slot;

                m_IsOpenDialog = true;
				cGameManager.StartCoroutine( OpenCraftTreeDialog(m_Kunoichi, slot));
				return;
			}
			else if (m_Accessory.PressGradeUp)
			{
				m_IsOpenDialog = true;
				cGameManager.StartCoroutine(ExecuteGradeUp(m_Kunoichi));
				return;
			}
			else if (m_Accessory.PressAllEquip)
			{
				m_IsOpenDialog = true;
				cGameManager.StartCoroutine(ExecuteAllEquip(m_Kunoichi));
			}
			else
			{
				// 何もしない
			}

            // Each skill group is checked on its own while the dialog is hidden; opening one
            // group's popup clears the other memory, so returning to an earlier group opens its
            // popup again.
            if (PressCmdSkill() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthSkills = SkillMax;
                int skill = PressCmdSkill();
                CmdSkill(skill);

                // If the card was tapped in the same frame, the popup just opened is hidden again.
                if (m_Card.Press)
                {
                    m_SkillPopup.Hide();
                }
            }

            if (PressBattleSkills() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthCmdSkill = SkillMax;
                BattleSkills(PressBattleSkills());

                if (m_Card.Press)
                {
                    m_SkillPopup.Hide();
                }
            }

            if (PressHomeSkills() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthCmdSkill = SkillMax;
                HomeSkills(PressHomeSkills());

                if (m_Card.Press)
                {
                    m_SkillPopup.Hide();
                }
            }

            if (PressFieldSkills() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthCmdSkill = SkillMax;
                FieldSkills(PressFieldSkills());

                if (m_Card.Press)
                {
                    m_SkillPopup.Hide();
                }
            }

            // The queued character is swapped in only after its atlas exists; otherwise the check
            // repeats on the next frame.
            if (m_NextKunoichi != null)
            {
                // ここで次のキャラに切り替え

                var atlas = m_NextKunoichi.getAtlas();

                if (atlas != null)
                {
                    // The size is taken from the figure's current sprite name inside the new
                    // atlas, and the shadow copies the atlas and size so that it matches the
                    // figure exactly.
                    var size = m_NextKunoichi.getAtlasSize(m_Figure.spriteName);
                    m_Figure.atlas = atlas;
                    m_Figure.width = (int)size.x;
                    m_Figure.height = (int)size.y;

                    var Fs = m_indexer.getGameObject("FigureShadow");
                    var uiSprite_Fs = Fs.GetComponent<UISprite>();

                    uiSprite_Fs.atlas = m_Figure.atlas;
                    uiSprite_Fs.width = m_Figure.width;
                    uiSprite_Fs.height = m_Figure.height;

                    m_Card.set(m_NextKunoichi, atlas);

                    // Releases the previous character's atlases and the mask atlas before the new
                    // character becomes current; SetKunoichiMask below then builds a fresh mask
                    // atlas.
                    ReleaseFigure();

                    m_Kunoichi = m_NextKunoichi;
                    m_NextKunoichi = null;

					// 画像位置
					m_Figure.gameObject.transform.localPosition = Kunoichi2DPos[(int)m_Kunoichi.ID - 1];

                    //　ここでマスクの切り替え
                    SetKunoichiMask(true);
                }
                
            }

            // Per-frame upkeep while a character is current: cure outside quests, the spa
            // countdown and the 3D drag handling.
            if (m_Kunoichi != null)
            {
                // このクラスでの生命力更新
                UpdateKunoichiLife( m_Kunoichi );

                UpdateShowSpa();

                // デモ用の横スワイプ硬直可否
                SwipeAndPush();
            }
        }

        public cPrefabControllerHomeUIKunoichiDetailCommon CommonMenu { get { return m_Common; } }
        public bool PressReturn { get { return m_PressReturn; } }

        public bool PressSpa { get { return m_IsSpa; } }

        //Intimacy
        public bool PressIntimacy { get { return m_PressIntimacy; } }

        /// <summary>
        /// True once OpenCraftTreeDialog has stored a destination scene for a material quest.
        /// </summary>
        public bool SelectMaterialQuest { get { return string.IsNullOrEmpty(m_NextSceneName) == false; } }
        public string NextSceneName { get { return m_NextSceneName; } }


        //--

        private void ReleaseFigure()
        {
			// Releases both atlases of the current character and clears it, so a character is
			// released only once; the mask atlas is released and cleared on its own.
			if (m_Kunoichi != null)
			{
				m_Kunoichi.releaseAtlas();
				m_Kunoichi.releaseMarkAtlas();
				m_Kunoichi = null;
			}

            if (m_MaskAtlas != null)
            {
                m_MaskAtlas.Release();
                m_MaskAtlas = null;
            }

        }

		/// <summary>
		/// ボイスの再生
		/// </summary>
		public void PlayVoice(int index)
		{
			// Any voice still playing is stopped at once before the new cue starts, so two voices
			// never overlap; an index outside CueName only stops the old voice.
			if (m_Voice != null)
			{
				m_Voice.AutoDestroy = true;
				m_Voice.StopImmediate();
				m_Voice = null;
			}

			if (0 <= index && index < CueName.Length)
			{
				m_Voice = SoundManager.PlayVoice(m_CueSheetName, CueName[index]);

				if (m_Voice != null)
				{
					m_Voice.AutoDestroy = false;
				}
			}
		}

		/// <summary>
		/// ボイスの停止
		/// </summary>
		public void StopVoice()
		{
			// The voice fades out instead of stopping at once; the handle stays in m_Voice, so a
			// later PlayVoice will also stop it immediately.
			if (m_Voice != null)
			{
				// 　多重再生対策で消す
				m_Voice.AutoDestroy = true;

				m_Voice.StopFade();
			}
		}

		public void Stop3D()
		{
            // Forces 2D mode; nothing happens if the screen is already in 2D.
            ToggleTo2dOr3d(eKunoichiMode.Kunoichi2D);
		}


        //--

        private int ConvertSkillIndex(int index, eSkillType type)
        {
            // Converts a group index into a flat skill index laid out as home first, then field,
            // then battle: battle button 1 becomes HomeSkillMax + SearchSkillMax + 1, and field
            // button 1 becomes HomeSkillMax + 1.
            switch (type)
            {
                // 指定されたSkillsが属す場所から前のスキル数を足していく
                case eSkillType.Battle:
                    index += cKunoichiData.HomeSkillMax;
                    index += cKunoichiData.SearchSkillMax;
                    break;
                case eSkillType.Quest:
                    index += cKunoichiData.HomeSkillMax;
                    break;
                case eSkillType.Base:
                default:
                    break;
            }

            return index;
        }

		private IEnumerator OpenCraftTreeDialog(cKunoichi kuno, int slot)
		{
			// The craft tree dialog is created on first use only, and its initialisation is
			// awaited before first use; later calls reuse it.
			if (m_CraftTreeDialog == null)
			{
				m_CraftTreeDialog = new cPrefabControllerHomeUIUnitCraftTreeDlg(ParentScene, m_SynthUtil);
				yield return cGameManager.StartCoroutine(m_CraftTreeDialog.Create());

				while (m_CraftTreeDialog.IsInitialize == false)
				{
					yield return null;
				}
			}

			m_CraftTreeDialog.SetKunoichi(kuno);
			yield return cGameManager.StartCoroutine(m_CraftTreeDialog.Execute(slot));

			// The results are read after Execute finishes: whether an item was attached, and the
			// quest chosen for getting materials.
			var attached = m_CraftTreeDialog.Attached;
			var questID = m_CraftTreeDialog.questID;
			var questStageID = m_CraftTreeDialog.stageQuestID;
			var questStageDifficulty = m_CraftTreeDialog.difficulty;

			// 素材入手クエストが選択されていたら遷移先を設定
			if (questID != 0)
			{
				m_NextSceneName = string.Format(
					"HomeQuestSelect?{0}&{1}&{2}&{3}&{4}",
					cSceneParamaterKey.MakeParamater("questID", questID.ToString()),
					cSceneParamaterKey.MakeParamater("stageQuestID", questStageID.ToString()),
					cSceneParamaterKey.MakeParamater("stageDifficulty", ((int)questStageDifficulty).ToString()),
					cSceneParamaterKey.MakeParamater("Argument", "0"),
					cSceneParamaterKey.MakeParamater("ReturnSceneName", "CommonKunoichiDetail")
				);
			}

			if (attached)
            {
				var server = cGameManager.GetInstance().ParamManager.GameServer;
				var player = m_PM.Player;
				var equip = kuno.getEquipItem(slot);
				// The equipped item ID is cast to uint to find the actual item in the player's
				// equipment list, and that item is sent to the server.
				var realItem = player.ItemList.find(eItemCategory.Equip, (uint)equip);

				yield return cGameManager.StartCoroutine(server.setKunoichiEquipItem(kuno, slot, realItem));

				// The local accessory view is updated only after the server answers OK.
				if (server.ResponseCode == eApiResponseCode.OK)
                {
					m_Accessory.EquipItem(kuno, slot);
				}
			}

        	// The slots and the all-equip button are refreshed and input is released whether or
        	// not anything changed.
        	m_Accessory.UpdateAccessorySlot(kuno);
        	m_Accessory.UpdateAllEquipButton(kuno);

			m_IsOpenDialog = false;
		}

		/// <summary>
		/// 一括装備確認.
		/// </summary>
		public IEnumerator ExecuteAllEquip(cKunoichi kuno)
		{
			// The confirmation dialog is created on first use; it receives the total cost and the
			// player's money before it runs.
			if (m_EquipAllDialog == null)
			{
				m_EquipAllDialog = new cPrefabControllerHomeUIUnitEquipAllConfirmDialog(ParentScene);
				yield return cGameManager.StartCoroutine(m_EquipAllDialog.Create());
			}

			var player = GameManager.ParamManager.Player;
			m_EquipAllDialog.Initialize(m_Accessory.AllEquipNeedZeny, player.Money);

			yield return cGameManager.StartCoroutine(m_EquipAllDialog.Execute());

			if (m_EquipAllDialog.PressEquipAll)
			{
				// 装備前
				var beforeKunoichiEquip = new bool[6];
				// Records which of the six accessory slots were filled beforehand, so that after a
				// successful equip-all only newly filled slots get the EquipItem update.
				Enumerable.Range(0, 6).ForEach(slot =>
				{
					beforeKunoichiEquip[slot] = kuno.IsEquipAccessory(slot);
				});

				yield return cGameManager.StartCoroutine(m_SynthUtil.setEquipItemAll(kuno, false, m_Accessory.AllEquipNeedZeny));

				if (m_SynthUtil.EquipResult)
				{
					for (int slot = 0; slot < 6; slot++)
					{
						if (beforeKunoichiEquip[slot] == false)
						{
							m_Accessory.EquipItem(kuno, slot);
						}
					}
				}

				m_Accessory.UpdateAccessorySlot(kuno);
				m_Accessory.UpdateAllEquipButton(kuno);
			}
			else if (m_EquipAllDialog.PressZenyBuy)
			{
				// The zeny purchase path syncs the store and shows the money item dialog when one
				// is offered, then reopens this confirmation by recursion.
				var store_util = new cMyPageStoreUtil();
				yield return cGameManager.StartCoroutine(store_util.Sync());

				var itemdata = store_util.getMoneyAddItem();

				if (itemdata != null)
				{
					yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util));
				}

				m_Accessory.UpdateAccessorySlot(kuno);
				yield return cGameManager.StartCoroutine(this.ExecuteAllEquip(kuno));

				// The recursive call already clears PressAllEquip and m_IsOpenDialog at its end,
				// so this call returns without repeating that.
				yield break;
			}

			yield return null;

			m_Accessory.PressAllEquip = false;
			m_IsOpenDialog = false;
		}

		public IEnumerator ExecuteGradeUp(cKunoichi kuno)
		{
			// Defaults to true, so the grade-up goes ahead unless the confirm callback reports
			// false.
			var isSelectedYes = true;

			yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIUnitGradeUpConfirmDlg.ExecConfirm(
				ParentScene,
				(ret) =>{ isSelectedYes = ret; },
				m_SynthUtil,
				null,
				kuno));

			if (isSelectedYes)
			{
				// ダイアログ生成
				if (m_GradeUP == null)
				{
					m_GradeUP = new cPrefabControllerCommonUIKunoichiGradeUp(ParentScene);
					yield return cGameManager.StartCoroutine(m_GradeUP.Create());
				}

				// 進化前のスキル
				var beforeSkill = new List<eKunoichiSkill>();
				for (int i = 0; i < cKunoichiData.SkillMax; i++)
				{
					var skillId = kuno.getSkill(i);
					// Dataの方に居ないキャラは表示しない
					if (skillId == eKunoichiSkill.None) continue;

					beforeSkill.Add(skillId);
				}

				// 進化前の忍法
				var beforeCommand = new List<eKunoichiCommand>();
				for (int i = 0; i < cKunoichiData.CommandMax; i++)
				{
					var commandId = kuno.getCommand(i);
					// Dataの方に居ないキャラは表示しない
					if (commandId == eKunoichiCommand.None) continue;

					beforeCommand.Add(commandId);
				}
		
				// 進化前の情報保持
				cKunoichiGradeData beforeGradeData = kuno.getGradeData();
				var beforeCp = kuno.MPMax;

				// 進化実施
				var server = cGameManager.GetInstance().ParamManager.GameServer;
				yield return cGameManager.StartCoroutine(server.gradeupKunoichi(kuno));
				// The whole presentation runs only after an OK response; on any other code only
				// the flags below are reset.
				if (server.ResponseCode == eApiResponseCode.OK)
				{
					cGameManager.StartCoroutine(ChangeInfo(true));

					// The result is shown on the 2D figure with the status panel forced visible.
					ToggleTo2dOr3d(eKunoichiMode.Kunoichi2D);					

					m_Accessory.SetGrade(kuno);

					// 情報差分設定
					cKunoichiGradeData afterGradeData = kuno.getGradeData();
					m_DetailStatus.SetDiffData(beforeGradeData, afterGradeData, beforeCp, kuno.MPMax);
					
					m_GradeUP.Initialize(kuno);

					// くノ一の画像差し替え
					yield return cGameManager.StartCoroutine(m_Accessory.SetAccessorys(kuno, false));

					CSTransform.SetSafeActive(m_GradeUpAnimation.gameObject, true);

					// Waits until the grade-up animation has finished and the player has tapped
					// the grade-up view; both are needed before moving on.
					while (m_GradeUpAnimation.IsPlaying == true || m_GradeUP.OnTap == false)
					{
						yield return null;
					}

					CSTransform.SetSafeActive(m_GradeUpAnimation.gameObject, false);

					// 進化完了演出表示
					m_GradeUP.Hide();

					while (m_GradeUP.IsPlaying == true)
					{
						yield return null;
					}

					// The accessories are set again with the true flag, which SetKunoichi also
					// uses, after the call with false made before the animation.
					yield return cGameManager.StartCoroutine(m_Accessory.SetAccessorys(kuno, true));

                    m_Accessory.HideBackItem();
                    m_Accessory.Show();
                    m_DetailStatus.HideDiff();

					// New skills and commands are announced one after another, and the skill icons
					// are rebuilt afterwards.
					yield return cGameManager.StartCoroutine(ExecAbilityGetDialog(beforeSkill.ToArray(), beforeCommand.ToArray(), kuno));

					m_Accessory.UpdateAllEquipButton(kuno);
				}
			}
			
			// These resets run on every path, including a declined confirmation or a failed
			// request, so input returns to Update.
			m_Accessory.PressGradeUp = false;
			m_IsOpenDialog = false;
		}

		public void OpenGradeUpAnimation()
		{
			// Does nothing until ExecuteGradeUp has created the grade-up view; otherwise it shows
			// the status with its diff and then the grade-up view.
			if (m_GradeUP == null){ return; }

			m_DetailStatus.SetStatus(m_Kunoichi);
            m_DetailStatus.ShowDiff();
			
			m_GradeUP.ShowInit();
            m_GradeUP.Show();
		}
		
		public void UpdateAccessorySlot(int slot)
		{
			if (m_Accessory == null) return;
			m_Accessory.SwitchDispSlot(slot);
		}

		/// <summary>
		/// Shows one dialog for each skill or command that was not in the lists captured before the
		/// grade-up: with skills {A, B} before and {A, B, C} after, only C is shown.
		/// </summary>
		private IEnumerator ExecAbilityGetDialog(
			eKunoichiSkill[] beforeSkills,
			eKunoichiCommand[] beforeCommands,
			cKunoichi kuno)
		{
			if (m_AbilityGetDialog == null)
			{
				m_AbilityGetDialog = new cPrefabControllerCommonUIKunoichiAbilityGetDialog(ParentScene);
				yield return cGameManager.StartCoroutine(m_AbilityGetDialog.Create(eLayer.UI_Over));
			}
			
			// Each dialog is awaited before the next one, so they appear one at a time in slot
			// order.
			for (int i = 0; i < cKunoichiData.SkillMax; i++)
			{
				var id = kuno.getSkill(i);
				// Dataの方に居ないキャラは表示しない
				if (id == eKunoichiSkill.None || beforeSkills.Contains(id)) continue;

				m_AbilityGetDialog.SetAbility(kuno, i, false);
				yield return cGameManager.StartCoroutine(m_AbilityGetDialog.Execute());
			}

			for (int i = 0; i < cKunoichiData.CommandMax; i++)
			{
				var id = kuno.getCommand(i);
				// Dataの方に居ないキャラは表示しない
				if (id == eKunoichiCommand.None || beforeCommands.Contains(id)) continue;

				m_AbilityGetDialog.SetAbility(kuno, i, true);
				yield return cGameManager.StartCoroutine(m_AbilityGetDialog.Execute());
			}

			// スキル更新
			InitSkillIcon();
		}
		
		/// <summary>
		/// Switches between the status and skill panels with a 0.5 second cross animation; the lock
		/// and the hidden button keep it from being triggered again during the transition.
		/// </summary>
		private IEnumerator ChangeInfo(bool forceStatus = false)
		{
			if (m_StatusAnimLock) yield break;

			// 強制能力値表示はすぐ終わる
			if (m_IsStatus && forceStatus)
			{
				m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().enabled = true;
				m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().enabled = false;

				yield break;
			}
	
			// The panel is toggled and forceStatus then overrides the result: from the status
			// panel a plain call shows skills, while a forced call from the skill panel shows
			// status.
			m_IsStatus = m_IsStatus ? false : true;

			if (forceStatus == true)
			{
				m_IsStatus = true;
			}
			
			m_StatusAnimLock = true;

			// The button's pending state is cleared so that the same release cannot trigger
			// another switch once the button comes back.
			m_InfoChangeButton.StateClear();

			CSTransform.SetSafeActive(m_InfoChangeButton.gameObject, false);

			// 表示アニメーション
			m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().enabled = true;
			m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().enabled = true;
			
			// 状態により切替
			if (m_IsStatus)
			{
				// スキル効果ポップアップ非表示 見えないはずなのにぬるっと残像でポップアップが残ることがあるので
				m_SkillPopup.SetInitSelf();
				m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().StartHideAnim();
				m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().StartShowAnim();
			}
			else
			{
				m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().StartHideAnim();
				m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().StartShowAnim();
			}

			// 一定時間待つ
			yield return new WaitForSeconds(0.5f);

			m_StatusAnimLock = false;

			CSTransform.SetSafeActive(m_InfoChangeButton.gameObject, true);
		}

		/// <summary>
		/// With no forced mode the mode toggles; with a forced mode equal to the current one
		/// nothing happens; with a different forced mode the result is that mode: from 3D, forcing
		/// 2D gives 2D.
		/// </summary>
		private void ToggleTo2dOr3d(eKunoichiMode forceMode = eKunoichiMode.None)
		{
			// 強制設定がトグル状態と一致してる場合 処理不要
			if (forceMode == m_KunoichiMode){ return; }

		   // 切り替え
            if (m_KunoichiMode == eKunoichiMode.Kunoichi3D)
            {
                m_KunoichiMode = eKunoichiMode.Kunoichi2D;
            }
            else
            {
                m_KunoichiMode = eKunoichiMode.Kunoichi3D;
            }

            // 強制設定があるなら
            if (forceMode != eKunoichiMode.None)
            {
                m_KunoichiMode = forceMode;
            }

            UpdateKunoichiMode();
            // Every actual mode change also resets the remembered skill indices.
            InitializeSkillButton();
		}

        /// <summary>
        /// Loads the weapon's thumbnail atlas before handing the weapon to the slot; without a
        /// weapon the slot's atlas is cleared first.
        /// </summary>
        private IEnumerator SetWeaponSlot()
        {
            var weapon = m_Kunoichi.Weapon;
            if (weapon != null)
            {
                yield return cGameManager.StartCoroutine(weapon.Data.loadThumbAtlas(false));
                m_WeaponSlot.Atlas = weapon.Data.getThumbAtlas();
            }
            else
            {
                m_WeaponSlot.Atlas = null;
            }

            m_WeaponSlot.SetWeapon(weapon, m_Kunoichi.WeaponEquipType);
        }
        
		/// <summary>
		/// くノ一の立ち絵にマスクを設定する処理
		/// </summary>
		public void SetKunoichiMask(bool isMask)
        {
            // くノ一影のマスク
            var Fs = m_indexer.getGameObject("FigureShadow");
            // With isMask true, a mask atlas is built from the character's atlas asset and the
            // mask texture, replacing and releasing any earlier one, and is applied to both the
            // figure and its shadow; with false both go back to the character's own atlas; both
            // cases need a current character.
            var uiSprite_Fs = Fs.GetComponent<UISprite>();
            
            if (isMask)
            {
                // マスクモード
                var Tx2d = m_indexer.getGameObject("kunoichi_mask");
                var Tx2d_UI2D = Tx2d.GetComponent<UI2DSprite>();

                var tex = Tx2d_UI2D.mainTexture;
                

                //マスクアトラスがNULLでないなら解放

                if (m_MaskAtlas != null)
                {
                    m_MaskAtlas.Release();
                }

                m_MaskAtlas = cUIAtlas.CreateMask(m_Kunoichi.Data.AtlasAsset, tex);

                m_Figure.atlas = m_MaskAtlas.UIAtlas;

                // くノ一影
                uiSprite_Fs.atlas = m_MaskAtlas.UIAtlas;

            }
            else
            {
                // オリジナル

                m_Figure.atlas = m_Kunoichi.getAtlas();

                // くノ一影
                uiSprite_Fs.atlas = m_Kunoichi.getAtlas();

            }
        }
    }
}
