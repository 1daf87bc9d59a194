/*
 * Acts as the cursor that the turn-order menu parents under an order slot and shows or hides. Here
 * it only follows the shared lifecycle: Awake runs ShowInit, Start marks initialization complete,
 * and Update returns without further work.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    // コマンド選択しているところのカーソル
    public class cPrefabControllerBattleUIOrderCursor : aPrefabController
    {
        private Vector3 m_OldPosition;
        private Vector3 m_TargetPosition;

        // コンストラクタ
        public cPrefabControllerBattleUIOrderCursor( aSceneController parentScene ) : base( parentScene )
        {
        }
        

        // Awake
        public override void Awake()
        {
            ShowInit();
        }

        // Start
        public override void Start()
        {
            // 初期化完了
            InitializeEnd();
        }
        
        // Update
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
        }
    }
}
