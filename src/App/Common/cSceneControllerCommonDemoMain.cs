/*
 * Runs one 3D demo cut as a scene: Load reads the demo, cut and return targets from the scene
 * manager's values, loads and instantiates the cut's asset, finds its aMbDemoScene component and
 * loads its cue sheets and data. Exec then plays and ends the demo, frees the cue sheets and the
 * instance, and moves on to the return scene. The fields carry these names and objects from Load
 * to Exec, which waits on ExecWait before using them.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Demo;

namespace Samurai.App.Common
{
    /// <summary>
    /// 3D demo scene (gacha, fusion, smith, spa cut scenes), entered through
    /// SceneManager.NextDemoScene(demo, cut, returnScene, ...). It loads the demo "Demo/{demo}/{cut}",
    /// takes its root aMbDemoScene (cMbDemoScene{demo}Cut{cut}) and runs Load, Exec and End with
    /// the demo's cue sheets loaded, then returns to "ReturnScene" (additively when the caller
    /// kept it, "ReturnMode=Additive"). Data for the demo is handed over by the caller (e.g.
    /// GalnovoDemoDataPool).
    /// </summary>
    public class cSceneControllerCommonDemoMain : aSceneController
    {
        //-----------------------------------------------------
        private const string DemoClassFormat = "Samurai.App.Demo.cMbDemoScene{0}Cut{1}";

        private string       m_DemoName    = string.Empty;
        private string       m_CutName     = string.Empty;
        private string       m_ReturnScene = string.Empty;
        private eSceneMode   m_ReturnMode  = eSceneMode.Single;
        private GameObject   m_DemoObject  = null;
        private aMbDemoScene m_Demo        = null;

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

            m_DemoName    = SceneManager.GetValue( cSceneManager.DEMO_KEY, false );
            m_CutName     = SceneManager.GetValue( cSceneManager.DEMO_CUT_KEY, false );
            m_ReturnScene = SceneManager.GetValue( cSceneManager.DEMO_RETURN_SCENE_KEY, false );
            // Only a value equal to eSceneMode.Additive.ToString(), that is "Additive", selects an
            // additive return; any other value gives Single.
            m_ReturnMode  = ( SceneManager.GetValue( cSceneManager.DEMO_RETURN_MODE_KEY, false ) == eSceneMode.Additive.ToString() )
                ? eSceneMode.Additive : eSceneMode.Single;
            // An empty or null return scene falls back to "HomeMain", so Exec always has a scene
            // to go to.
            if( string.IsNullOrEmpty( m_ReturnScene ) )
            {
                m_ReturnScene = "HomeMain";
            }

            // デモの読み込み
            cAssetBundle ab = ResourceManager.Load( "Demo/" + m_DemoName + "/" + m_CutName, false );
            while( ab.IsLoading ) yield return null;
            // If the bundle held no object, m_DemoObject stays null; the demo is skipped, but the
            // scene still ends and returns.
            if( ab.Object != null )
            {
                m_DemoObject = ResourceManager.InstantiateDemo( ab.Object );
            }
            // Unload runs whether or not an object was instantiated; the instance itself stays in
            // m_DemoObject.
            ab.Unload( false );

            if( m_DemoObject != null )
            {
                // デモのルートのスクリプト
                m_Demo = m_DemoObject.GetComponent<aMbDemoScene>();
                if( m_Demo == null )
                {
                    // Fallback when no component is found as aMbDemoScene: the class name is built
                    // from demo and cut, e.g. demo "Gacha" and cut "01" give
                    // "Samurai.App.Demo.cMbDemoSceneGachaCut01"; Type.GetType returns null for an
                    // unknown name, which leaves m_Demo null.
                    System.Type type = System.Type.GetType( string.Format( DemoClassFormat, m_DemoName, m_CutName ) );
                    if( type != null )
                    {
                        m_Demo = m_DemoObject.GetComponent( type ) as aMbDemoScene;
                    }
                }
            }

            if( m_Demo != null )
            {
                // Cue sheets are loaded before the demo's own Load and are released in Exec only
                // after End has run.
                yield return cGameManager.StartCoroutine( m_Demo.LoadSoundCueSheet() );
                yield return cGameManager.StartCoroutine( m_Demo.Load( this ) );
            }
            else
            {
                // A missing demo is only logged; Exec then goes straight to the return scene.
                Debug.LogWarning( "CommonDemoMain: no demo " + m_DemoName + "/" + m_CutName );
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

            while( IsFirstShowWait() ) yield return null;

            if( m_Demo != null )
            {
                yield return cGameManager.StartCoroutine( m_Demo.Exec( this ) );
                yield return cGameManager.StartCoroutine( m_Demo.End( this ) );
                m_Demo.ReleaseSoundCueSheet();
            }

            if( m_DemoObject != null )
            {
                // Both references are cleared so nothing keeps pointing at the destroyed object.
                UnityEngine.Object.Destroy( m_DemoObject );
                m_DemoObject = null;
                m_Demo = null;
            }

            while( IsLastHideWait() ) yield return null;

            //----------------------
            // The demo is over for good: this controller is not kept in the pool when the return
            // scene is re-entered additively.
            Destroy();
            SceneManager.NextScene( m_ReturnScene, m_ReturnMode );
        }

        /// <summary>
        /// Returning false lets both wait loops in Exec pass at once.
        /// </summary>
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
