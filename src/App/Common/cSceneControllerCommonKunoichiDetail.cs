/*
 * Load resolves which kunoichi to show and where Return goes, keeping both in static fields. It
 * then builds the detail UI on the UI_Over layer and instantiates the weapon equip dialog. Exec
 * registers the kunoichi and shows the detail, then polls each frame for a press, in a fixed
 * order. The spa, intimacy and material-quest exits keep the static fields. A menu exit clears
 * them unless the target is this scene again, and Return clears them too. Because the fields are
 * static, a later entry with no parameters shows the same kunoichi and keeps the same return
 * target.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// Kunoichi detail scene. Shows one kunoichi ("KunoichiID", else the one shown last, else the
    /// player's partner) with the detail UI: 2D figure and 3D model, status, skills, accessories,
    /// grade-up and equip-all (run inside the detail), the weapon slot's equip dialog. It leaves
    /// for the spa, the intimacy screen, a material quest, the generic menu's scene or, on
    /// "Return", for "ReturnSceneName" (HomeMain when absent) with "fromKunoichiDetail".
    /// The kunoichi and the return scene are kept across the trips to the intimacy screen, the spa
    /// and the quest select, which come back here without parameters.
    /// </summary>
    public class cSceneControllerCommonKunoichiDetail : aSceneController
    {
        /// <summary>
        /// The name is used twice: as the prefix that recognises this scene, and as the return
        /// target handed to the spa.
        /// </summary>
        private const string DetailSceneName = "CommonKunoichiDetail";

        //-----------------------------------------------------
        private cPrefabControllerCommonUIKunoichiDetail m_Detail;
        private cMbPrefabControllerCommonUIKunoichiEquipDialogParent m_EquipDialog;
        private cKunoichi m_Kunoichi;

        /// <summary>
        /// The value is static, so it survives from one entry into this scene to the next. None
        /// means nothing is remembered.
        /// </summary>
        private static eKunoichi m_KunoichiID = eKunoichi.None;
        /// <summary>
        /// The value is static like m_KunoichiID. It is empty when no return target is remembered,
        /// in which case Return goes to HomeMain.
        /// </summary>
        private static string m_ReturnSceneName = string.Empty;

        /// <summary>
        /// Whether a scene name (with or without parameters) is this detail scene.
        /// </summary>
        public static bool IsKunoichiDetailScene( string sceneName )
        {
            // Matching by prefix also accepts names with parameters, such as
            // "CommonKunoichiDetail?" followed by a query.
            return !string.IsNullOrEmpty( sceneName ) && sceneName.StartsWith( DetailSceneName );
        }

        //---------------------------------------------------------------------
        // 覚醒
        //---------------------------------------------------------------------
        public override void Awake()
        {
            base.Awake();
        }

        //---------------------------------------------------------------------
        // 更新
        //---------------------------------------------------------------------
        public override void Update()
        {
            if (!ExecWait) return;

            base.Update();
        }

        //---------------------------------------------------------------------
        // ロード
        //---------------------------------------------------------------------
        public override IEnumerator Load()
        {
            GenericUI.ShowLoading( true );

            while( !LoadWait ) yield return null;

            // 表示するくノ一と戻り先
            int id = SceneManager.GetValueInt( "KunoichiID", false );
            // A value of 0 or below keeps the kunoichi remembered from the last visit.
            if( id > 0 )
            {
                m_KunoichiID = (eKunoichi)id;
            }
            string returnScene = SceneManager.GetValue( cSceneParamaterKey.Key.ReturnSceneName.ToString(), false );
            // A return target naming this scene is ignored, so Return can never lead back into the
            // detail itself.
            if( !string.IsNullOrEmpty( returnScene ) && !IsKunoichiDetailScene( returnScene ) )
            {
                m_ReturnSceneName = returnScene;
            }

            cPlayer player = ParamManager.Player;
            // If the remembered ID is None, or findKunoichi returns null, the player's partner is
            // shown instead.
            m_Kunoichi = ( m_KunoichiID != eKunoichi.None ) ? player.findKunoichi( m_KunoichiID ) : null;
            if( m_Kunoichi == null )
            {
                m_Kunoichi = player.Kunoichi;
            }
            // The resolved ID is written back, so a later entry with no parameters reopens this
            // same kunoichi.
            m_KunoichiID = m_Kunoichi.ID;

            // The UI_Over root is created only if it is missing. The equip dialog is set on this
            // layer.
            if( cUtility.GetRoot( eLayer.UI_Over ) == null )
            {
                yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
            }

            //--------------------------------------------------
            m_Detail = new cPrefabControllerCommonUIKunoichiDetail( this );
            // The base detail, then the skills, then the kunoichi's assets are created in order,
            // each finishing before the next starts.
            yield return cGameManager.StartCoroutine( m_Detail.Create() );
            yield return cGameManager.StartCoroutine( m_Detail.CreateSkill() );
            yield return cGameManager.StartCoroutine( m_Detail.LoadKunoichi( m_Kunoichi ) );

            // 装備ダイアログ
            cAssetBundle ab = ResourceManager.Load( "UI/Common/UIKunoichiEquipDialog", false );
            while( ab.IsLoading ) yield return null;
            // The equip dialog is instantiated directly as a GameObject, so this scene destroys it
            // itself before leaving.
            GameObject obj = UnityEngine.Object.Instantiate( ab.Object ) as GameObject;
            ab.Unload( false );
            m_EquipDialog = obj.GetComponent<cMbPrefabControllerCommonUIKunoichiEquipDialogParent>();
            m_EquipDialog.Setting( eLayer.UI_Over, this );

            //--------------------------------------------------
            if( GenericUI.IsNotExistGenericMenu )
            {
                yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
            }

            GenericUI.ShowLoading( false );

            LoadEnd();
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            while( !ExecWait ) yield return null;

            while( !m_Detail.IsInitialize ) yield return null;

            // くノ一の登録 (絵の切り替えは詳細の Update で行われるので, 表示前に1フレーム待つ)
            yield return cGameManager.StartCoroutine( m_Detail.SetKunoichi( m_Kunoichi ) );
            // One frame passes after SetKunoichi before IsPlaying is checked, and another after it
            // ends, before SetInit and Show.
            yield return null;
            while( m_Detail.IsPlaying ) yield return null;
            yield return null;
            m_Detail.SetInit();
            m_Detail.Show();

            while( IsFirstShowWait() ) yield return null;

            GenericUI.FadeIn();

            string next = string.Empty;
            bool isReturn = false;
            while( !IsDestroy )
            {
                // The checks run in order each frame, and only the first true one acts. A Return
                // press wins over everything else.
                if( m_Detail.PressReturn )
                {
                    isReturn = true;
                    break;
                }
                else if( m_Detail.PressSpa )
                {
                    // The spa is given this scene as its return target.
                    next = "HomeSpa?" + cSceneParamaterKey.MakeParamater( cSceneParamaterKey.Key.ReturnSceneName, DetailSceneName );
                    break;
                }
                else if( m_Detail.PressIntimacy )
                {
                    // The kunoichi's numeric ID goes as the KunoichiID parameter, which the
                    // intimacy scene reads.
                    next = "CommonUIKunoichiIntimacy?" + cSceneParamaterKey.MakeParamater( "KunoichiID", ( (int)m_Kunoichi.ID ).ToString() );
                    break;
                }
                else if( m_Detail.SelectMaterialQuest )
                {
                    // A material quest leaves for the scene name the detail itself provides.
                    next = m_Detail.NextSceneName;
                    break;
                }
                else if( m_Detail.PressWeapon && m_Kunoichi.Weapon != null )
                {
                    // The 3D model is stopped before the dialog opens. After the dialog closes,
                    // the loop goes on polling. If the kunoichi has no weapon, the weapon press
                    // falls through to the menu check.
                    m_Detail.Stop3D();
                    yield return cGameManager.StartCoroutine( m_EquipDialog.SetDialogNonEquip( m_Kunoichi.Weapon, m_Kunoichi.Name ) );
                }
                else if( GenericUI.GetNextSceneName() != string.Empty )
                {
                    // メニューからの遷移 (戻り先は使わない)
                    next = GenericUI.GetNextSceneName();
                    // A menu choice that leads back into the detail keeps the remembered kunoichi
                    // and return target. Any other target clears them.
                    if( !IsKunoichiDetailScene( next ) )
                    {
                        m_ReturnSceneName = string.Empty;
                        m_KunoichiID = eKunoichi.None;
                    }
                    break;
                }
                // Each polling pass waits one frame.
                yield return null;
            }

            // Voice and 3D are stopped before the fade-out on every exit path.
            m_Detail.StopVoice();
            m_Detail.Stop3D();

            GenericUI.FadeOut();
            while( GenericUI.IsFadePlaying ) yield return null;

            m_Detail.Hide();
            GenericUI.HideGenericMenu();
            while( IsLastHideWait() ) yield return null;

            // The equip dialog is destroyed before the scene changes, because it was not created
            // through the resource manager.
            if( m_EquipDialog != null )
            {
                m_EquipDialog.Destroy();
                m_EquipDialog = null;
            }

            //----------------------
            if( isReturn )
            {
                // With no remembered target, Return goes to HomeMain. Both static fields are then
                // cleared, so the next entry starts fresh.
                string scene = string.IsNullOrEmpty( m_ReturnSceneName ) ? "HomeMain" : m_ReturnSceneName;
                m_ReturnSceneName = string.Empty;
                m_KunoichiID = eKunoichi.None;
                // The parameter "fromKunoichiDetail" is set to "1", so the target scene can tell
                // it was reached through Return.
                SceneManager.NextScene( scene, cSceneParamaterKey.MakeParamater( "fromKunoichiDetail", "1" ) );
            }
            else
            {
                // The spa, intimacy, quest and menu exits all pass a name that may carry
                // parameters.
                SceneManager.NextScene( next );
            }
        }

        protected override bool IsFirstShowWait()
        {
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
