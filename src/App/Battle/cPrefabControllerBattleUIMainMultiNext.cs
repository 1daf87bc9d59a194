/*
 * Manages one sprite, looked up by name from the object's control indexer, that is parented onto a
 * hex icon in multi-character battle. Awake fetches the sprite, and Start hides the object and
 * marks initialization complete. setParentIcon moves the object under a new icon and first
 * detaches it from the previous icon, so only the latest icon holds the sprite. changeToStandby
 * only swaps the sprite image.
 */
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{
    // バトルUIメイン　多人数次キャラ
    public class cPrefabControllerBattleUIMainMultiNext : aPrefabController
    {
        // 次のキャラ
        private UISprite m_SpriteNext;

        // 親のアイコン
        private cPrefabControllerCommonUIHexIcon m_ParentIcon;

        // コンストラクタ
        public cPrefabControllerBattleUIMainMultiNext( aSceneController parentScene ) : base( parentScene )
        {
        }

        // 次のキャラ
        public UISprite SpriteNext
        {
            get { return m_SpriteNext; }
        }

        // デストラクタ
        public override void OnDestroy()
        {
        }

        // アウェイク
        public override void Awake()
        {
            // インデクサ取得
            cMbUIControlIndexer _indexer = Object.GetComponent<cMbUIControlIndexer>();

            // 次のキャラ
            m_SpriteNext = _indexer.getComponent<UISprite>( "SpriteNext" );

            ShowInit();
        }

        // スタート
        public override void Start()
        {
            // 非表示にする
            Hide(0f);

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
        }

        // 親のアイコンを設定
        public void setParentIcon( cPrefabControllerCommonUIHexIcon parentIcon )
        {
            // 既に設定されているアイコンから、次のキャラを外す
            if( m_ParentIcon != null )
            {
                // The old icon is cleared before the new one is set, so two icons never reference
                // the same sprite after a move.
                m_ParentIcon.setMultiNext( null );
            }

            // 新しいアイコンを設定し、設定
            m_ParentIcon = parentIcon;
            CSTransform.SetParentNoChangeLocalTransform( Object, parentIcon.Object, true );
            // parentIcon must not be null: the reparent on the line above dereferences it after
            // the old icon has already been cleared.
            parentIcon.setMultiNext( SpriteNext );
        }

        /** 待機状態なったと変更する */
        public void changeToStandby()
        {
            // Only the image name changes; visibility and parent are left as they are.
            m_SpriteNext.spriteName = "bt_command_automarker";
        }
    }
}
