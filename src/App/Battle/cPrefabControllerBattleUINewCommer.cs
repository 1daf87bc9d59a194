/*
 * Shows a popup saying a character joined, or left if none is given. The Create coroutine waits
 * for the UI/Battle bundle and then its UINewCommer asset, instantiates it, and sets the Pos
 * child's height from the parent transform. It then unloads the bundle and picks the background,
 * text and tint. m_isShowing is set at the end of Create and cleared by Update once 1.5 s of
 * non-playing time has passed since the last Show.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{
    // 次に出撃するキャラ
    public class cPrefabControllerBattleUINewCommer : aPrefabController
    {
        // 再生時間
        private const float PlayTime = 1.5f;

        // 親のトランスフォーム
        private Transform m_ParentTransform;
        // クノイチのデータ
        private cKunoichi m_Kunoichi;


        // 再生経過時間
        private float m_PlayTime;

        // shownフラグ
        private bool m_isShowing;

        // コンストラクタ
        public cPrefabControllerBattleUINewCommer( aSceneController parentScene, cKunoichi kunoichi, Transform parentTransform) 
            : base( parentScene )
        {
            this.m_ParentTransform = parentTransform;
            this.m_Kunoichi = kunoichi;
        }

        /** 今表示中が呼び出し */
        public bool IsShow_
        {
            get { return m_isShowing; }
        }
        
        // アウェイク
        public override void Awake()
        {
            ShowInit();
        }

        // スタート
        public override void Start()
        {
            // 初期化完了
            InitializeEnd();
        }

        // アップデート
        public override void Update()
        {
            // 初期化が終わっていない
            if( !IsInitialize )
            {
                return;
            }

            // 再生再生中
            if( IsPlaying )
            {
                return;
            }
            
            // 経過時間
            m_PlayTime += Time.deltaTime;
            // Time accrues only while initialized and not playing, so the 1.5 s count starts after
            // playback ends; at 60 fps that is about 90 frames.
            if( m_PlayTime >= PlayTime )
            {
                m_isShowing = false;
            }
        }

        // 表示する
        public override void Show(float delay = 0.0f)
        {
            base.Show(delay);

            // Show restarts the timer but does not set m_isShowing; only Create sets it.
            m_PlayTime = 0.0f;
        }

        public IEnumerator Create()
         {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.LoadDirectory("UI/Battle", false, false);

            while (ab.IsLoading) {
                yield return null;
            }

             ab.LoadAssetAsync(new string[]{ "UINewCommer"});
             while( ab.IsLoadingAssets )
            {
                yield return null;
            }

             // 新しくゲームオブジェクト作って
             GameObject obj = ParentScene.ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "UINewCommer" ), this, eLayer.UI, string.Empty );

            // indexer 取得
            cMbUIControlIndexer indexer = obj.GetComponent<cMbUIControlIndexer>();
            
            // 位置 現在は１キャラずつ、２キャラ目が出る事もありえる。
            GameObject pos = indexer.getGameObject( "Pos" );
            // World height divided by the parent's world scale gives local units; for example, y
            // 0.5 with scale 0.0025 gives 200.
            pos.transform.localPosition = new Vector3(0f, m_ParentTransform.position.y/m_ParentTransform.lossyScale.y, 0f);

            // 解放
            ab.Unload( false );

            // UISprite取得
            UISprite sprite = indexer.getComponent<UISprite>( "BackGround" );

            //　UILabel取得
            UILabel label = indexer.getComponent<UILabel>( "text" );

            //　texBoxにはtext当てる。
            if( m_Kunoichi != null ){
                // A given character means a join, shown with the first background tinted in the
                // character's Color2; null means a leave, shown with the second background in
                // white.
                sprite.spriteName = "multi_battle_poplabel_bg_1";
                label.text = Text.Get("BattleMainMultiAddKunoichi");
                // キャラの色を設定
                sprite.color = m_Kunoichi.Data.Color2;
            }else{
                sprite.spriteName = "multi_battle_poplabel_bg_2";
                label.text = Text.Get("BattleMainMultiDeleteKunoichi");
                sprite.color = Color.white;
            }

             // 表示中にする
             m_isShowing = true;
        }
    }// end class UINewCOmer
}
