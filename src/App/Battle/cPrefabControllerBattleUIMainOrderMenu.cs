/*
 * Lays out a strip of ten turn-order items with their status items, a cursor and a turn label, all
 * taken from the solo loader passed to Create. Create must run before Setup, because Setup relies
 * on the slots, label and loader arrays that Create stores. Setup runs each turn: it hides dead
 * entries and entries whose Order is out of range, packs living entries left to right by Order,
 * moves the cursor to the entry whose Order matches the given index, and writes the turn set
 * earlier by SetTurn. Update records a touch release while nothing is playing, and the Exec
 * coroutine polls that flag to close the menu.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
    public class cPrefabControllerBattleUIMainOrderMenu : aPrefabController
    {
        // 敵の中央が低いので、Yを少し減算する
        private const float ENEMY_Y_OFFSET = -10.0f;

        // ソロの時に利用するローダー
        private cBattleUISoloLoader m_SoloLoader;

        // ターン数の文字
        private UILabel m_TurnLabel;

        // タッチボタン
        private cMbUIControlButton m_Touch;

        /** 敵の目標ポイントのUIWidgetフィールド */
        private UIWidget[] m_enemyStatusPoint = new UIWidget[ 5 ];

        // isPress
        private bool m_Press;

        // ターン数
        private int m_turn;
 
        // 順番の場所
        private GameObject[] m_OrderPosition = new GameObject[10];

        // 順番の場所の添え字
        private int[] m_OrderPositionIndex = new int[10];

        // 順番の添え字
        private int m_OrderIndex;

        // コンストラクタ
        public cPrefabControllerBattleUIMainOrderMenu( aSceneController parentScene ) : base( parentScene )
        {
        }
        
     
        // カーソル
        private cPrefabControllerBattleUIOrderCursor Cursor
        {
            get { return m_SoloLoader.TurnCursor; }
        }

        // オーダーアイテム
        public cPrefabControllerBattleUIOrderItem[] OrderItem
        {
            get { return m_SoloLoader.TurnOrderItem; }
        }

        // ステータスアイテム
        public cPrefabControllerBattleUIStatusItem[] StatusItem
        {
            get { return m_SoloLoader.TurnStatusItem; }
        }
        
        // 作る
        public void Create( cBattleUISoloLoader loader, cPrefabControllerBattleUIEnemyStatus[] _enemyStatus )
        {
            m_SoloLoader = loader;
            cMbUIControlIndexer _indexer;
            
            // 敵の「目標ポイント」設定
            for ( int i = 0; i < 5; i++)
            {
                // _enemyStatus must hold at least five entries, or the indexing throws.
                cPrefabControllerBattleUIEnemyStatus enemy = _enemyStatus[ i ];
                _indexer = enemy.Object.GetComponent<cMbUIControlIndexer>();
                
                m_enemyStatusPoint[ i ] = _indexer.getComponent<UIWidget>( "TargetPoint" );
            }
            
            // The loader's order and status arrays must each hold at least ten entries.
            for( int i = 0; i < 10; i++ )
            {
                OrderItem[ i ].hideChakra();
                OrderItem[ i ].ButtonInputMode = eBtnInputMode.NoInput;
                StatusItem[ i ].setRootObject( OrderItem[ i ].Object, false );
            }

            _indexer = Object.GetComponent<cMbUIControlIndexer>();

            // 0番目が左になるように配置
            for( int i = 0; i < 10; i++ )
            {
                // Slots are found by the names Order0 to Order9.
                m_OrderPosition[ i ] = _indexer.getGameObject( "Order" + i );
            }

            for( int i = 0; i < 10; i++ )
            {
                // The first placement puts item i into slot i; Setup later repacks the items by
                // Order.
                OrderItem[ i ].Object.transform.parent        = m_OrderPosition[ i ].transform;
                OrderItem[ i ].Object.transform.localPosition = new Vector3( 0, 0 );
                OrderItem[ i ].Object.transform.localScale    = new Vector3( 1, 1 );
            }

            // カーソルの設定
            Cursor.setRootObject( m_OrderPosition[ m_OrderPositionIndex[ 0 ] ], false );
            // m_OrderPositionIndex is still all zeros at this point, so the cursor starts in slot
            // 0.
            Cursor.Object.transform.localPosition = Vector3.zero;

            m_TurnLabel = _indexer.getComponent<UILabel>( "TurnLabel" );
            m_Touch     = _indexer.getComponent<cMbUIControlButton>( "Touch" );
        }

        // ターンを設定する
        public void SetTurn( int number )
        {
            m_turn = number;
        }

        // アイテムを表示する
        private void ShowItem( int i )
        {
            OrderItem[ i ].Show( 0.0f );
            StatusItem[ i ].Show( 0.0f );
        }

        // コマンド選択画面の順番アイテムを隠す
        private void HideItem( int i )
        {
            OrderItem[ i ].Hide( 0.0f );
            StatusItem[ i ].Hide( 0.0f );
        }

        // Itemの深度を設定
        public void Setup( int index )
        {
            // メニュー用のパネル情報
            UIPanel _panel = Object.GetComponent<UIPanel>();

            // ターン毎更新
            m_OrderIndex = index;
            // items is indexed by Order value, so an Order with no living character stays null and
            // leaves a gap that the packing loop skips; indexes maps each Order back to its
            // position in OrderItem.
            cPrefabControllerBattleUIOrderItem[] items = new cPrefabControllerBattleUIOrderItem[ 10 ];
            int[] indexes = new int[ 10 ];
            int max = 0;

            // 死亡したキャラや、HPが１未満のキャラを表示を切り消し、Itemsの中身をseekしなおす。
            for( int i = 0; i < 10; i++ )
            {
                int _order = OrderItem[ i ].Order;
                
                if( _order >= 0 && _order < 10 )
                {
                    if ( !OrderItem[ i ].Dead )
                    {
                        ShowItem( i );
                        // If two living items share an Order, the later one in OrderItem
                        // overwrites the earlier one here.
                        items[ _order ] = OrderItem[ i ];
                        CSTransform.SetSafeActive( OrderItem[ i ].Object, true );
                        indexes[ _order ] = i;
                    }
                    else
                    {
                        HideItem( i );
                        // 死亡したキャラは非表示
                        CSTransform.SetSafeActive( OrderItem[ i ].Object, false );
                    }
                }
                else
                {
                    HideItem( i );
                    CSTransform.SetSafeActive( OrderItem[ i ].Object, false );
                }
            }

            // 順番を再度付けて配置する
            int num = 0;
            // Packing example: living items have Orders 0, 1 and 3, and Order 2 is dead. They land
            // in slots 0, 1 and 2, so Order 3 sits in slot 2.
            for( int todo = 0; todo < 10; todo++ )
            {
                if( items[ todo ] != null )
                {
                    int _order = items[ todo ].Order;
                    // Keyed by the item's position in OrderItem, not by its Order; the value is
                    // the slot the item now occupies.
                    m_OrderPositionIndex[ indexes[ todo ] ] = num;

                    items[ todo ].Object.transform.parent        = m_OrderPosition[ num ].transform;
                    // x and y are reset to the slot origin, but the item's own z is kept.
                    items[ todo ].Object.transform.localPosition = new Vector3( 0, 0, items[ todo ].Object.transform.localPosition.z );
                    items[ todo ].Object.transform.localScale    = new Vector3( 1, 1 );
                    // Ten above the menu panel's depth, so the items draw over the panel.
                    items[ todo ].setDepth( _panel.depth + 10 );
                    
                    if( max < _order )
                    {
                        max = _order;
                    }

                    // The cursor is shown and moved only when a living item holds the current
                    // order index; otherwise it keeps its previous parent and visibility.
                    if( _order == m_OrderIndex )
                    {
                        Cursor.Show(0.0f);
                        // カーソルの設定
                        Cursor.setRootObject( m_OrderPosition[ num ], false );
                    }
                    num++;
                }
            }

            // ターンを更新
            int max3Turn = m_turn;
            // Clamped so the label stays at two digits: a turn of 7 shows "07", and a turn of 120
            // shows "99".
            if ( max3Turn > 99 ){
                max3Turn = 99;
            }
            
            m_TurnLabel.text = string.Format("{0:00}", max3Turn);
        }

        // 反応
        public IEnumerator Exec() 
        {
            // Checks the flag once per frame and only while no animation plays. When a release is
            // seen, it hides the menu, plays the cancel sound and clears the flag so the next Exec
            // does not end at once.
            while( true )
            {
                if( !IsPlaying )
                {
                    if( m_Press )
                    {
                        Hide( 0.0f );
                        SoundManager.PlaySE( ePermanentlySE.se003_Cancel, false );

                        m_Press = false;
                        yield break;
                    }
                }
                yield return null;
            }
        }
            
        #region override methods

        // Awake
        public override void Awake()
        {
            ShowInit();
        }

        // Start
        public override void Start()
        {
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
            
            // Recomputed each frame once initialized and not playing; while playing, Update
            // returns early and the last value is kept.
            m_Press = ( m_Touch.State == eBtnState.Release || m_Touch.State == eBtnState.HoldRelease );
        }
        #endregion
    }
}
