/*
 * Plays an extra-turn effect through the in-out animation tween that Awake takes from the object.
 * The player and enemy variants make the same Play call and differ only in animation group, 200 or
 * 201. Update does nothing beyond its initialization and playing checks.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
    // 追加ターン演出
    public class cPrefabControllerBattleUIOnemore : aPrefabController
    {
        // アニメグループ番号 プレイヤー用
        private const int ANIMATION_GROUP_ONEMORE_PLAYER = 200;
        // アニメグループ番号 エネミー用
        private const int ANIMATION_GROUP_ONEMORE_ENEMY = 201;

        // tween
        private cMbUIInOutAnimationTween m_tween;


        // コンストラクタ
        public cPrefabControllerBattleUIOnemore( aSceneController parentScene ) : base( parentScene )
        {
        }

        // Awake
        public override void Awake()
        {
            // The tween must be found here; calling either play method before Awake, or without
            // the component, uses a null reference.
            m_tween = Object.GetComponent<cMbUIInOutAnimationTween>();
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

        // 追加ターン（プレイヤー用）
        public void PlayOneMorePlayer()
        {
            m_tween.Play( ANIMATION_GROUP_ONEMORE_PLAYER, null, false, true );
        }


		// 追加ターン（エネミー用）
        public void PlayOneMoreEnemy()
		{
			// Same arguments as the player call; only the animation group differs.
			m_tween.Play( ANIMATION_GROUP_ONEMORE_ENEMY, null, false, true );
		}
    }
}
