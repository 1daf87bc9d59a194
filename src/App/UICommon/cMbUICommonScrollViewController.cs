/*
 * Remembers a scroll view's position for each eScrollKind across visits to a screen. ResetScroll
 * moves the view to its origin, records the origin's clip offset as the default, restores the
 * saved distance from that default, and marks the controller initialized. From then on, OnDisable
 * writes the current distance from the default into the game's UI remembrance store. OnEnable only
 * raises a request, which Update carries out once the controller is initialized, so the baseline
 * is re-recorded even when ResetScroll is not called again.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonScrollViewController")]
    public class cMbUICommonScrollViewController : aMb
    {
        [SerializeField]
        private UIScrollView m_ScrollView;
        [SerializeField]
        private eScrollKind m_Kind;

        /// <summary>
        /// Clip offset y of the panel at the reset origin; the stored offsets are measured relative
        /// to this value.
        /// </summary>
        private float m_DefaultOffset = 0f;
        
        // 初期化されたかどうか
        // 初期化されていない場合はユニット一覧のようにScrollViewの位置リセット時にもとに戻ってしまう
        // 以下のようなシーケンスでリセット時にもとに戻ってしまった場合は、
        // 戻ってきた時のSetItemは行われないので、リロードはされない。
        //
        // SetItem(リセット位置なし) -> 長押しして閲覧 -> [位置リセット時にもとに戻ってしまう] -> 戻ってくる -> 終わり
        private bool m_IsInitialized = false;
        
        /// <summary>
        /// Set on every enable and cleared only by SaveDefaultOffset, which Update calls once the
        /// controller is initialized.
        /// </summary>
        private bool m_RqSaveDefaultOffset = false;
        
        public UIScrollView ScrollView
        {
            get
            {
                return m_ScrollView;
            }
        }
        
        public override void Awake()
        {
            base.Awake();

            if (m_ScrollView == null)
            {
                // なければ自分から取得
                m_ScrollView = GetComponent<UIScrollView>();
            }
        }

        void OnEnable()
        {
            // 閉じる時に自動で記録してると、
            // 開いてすぐ閉じる or リセットの最中（以下の画像） のケースで初期値が正しく取れず、
            // もとに戻した時に画面が崩れて表示されてしまう
            // 
            // もとに戻した際に画像がおかしくなる問題対応のときほぼすべての画面で、
            // リセット時の位置を覚えてそれを基準に相対位置を記録するようにしたのですが、
            // そのときにリセット時に覚えてしまった位置がことなることがあるようで。
            m_RqSaveDefaultOffset = true;
        }
        
        void OnDisable()
        {
			if( m_IsInitialized ) {
	            // 自動で記録してください
	            SaveRelativeOffset();
            }
        }

        // 位置リセット時もとに戻ってしまったら、戻ってきた時は
        // OnEnable -> ResetScroll -> OnDisableの順で処理が行われて位置リセットしても
        // もう一度ResetScrollされないので、Update内でROを発行
        void Update()
        {
            if( m_RqSaveDefaultOffset && m_IsInitialized )
            {
                SaveDefaultOffset();
            }
        }

        public void SaveDefaultOffset()
        {
            if( m_ScrollView == null ) {
                return;
            }
            m_RqSaveDefaultOffset = false;
            
            m_DefaultOffset = m_ScrollView.panel.clipOffset.y;
        }

        public void SaveRelativeOffset()
        {
            // Example: with a default of 100 and a current clip y of 40, the value stored is -60;
            // the next ResetScroll reads -60 and moves the view by (0, 60, 0) after resetting it.
            float y = m_ScrollView.panel.clipOffset.y;

            float sub = y - m_DefaultOffset;

            cGameParamManager prm = cGameManager.GetInstance().ParamManager;
            prm.UIRemembrance.SetScrollOffset(m_Kind, sub);
        }

        public void ResetScroll(bool recovery = true)
        {
            ResetScroll( m_ScrollView, m_Kind, recovery );
        }
        
        public void UpdateScroll()
        {
            UpdateScroll(m_ScrollView);
        }
        
        public void ResetScroll(UIScrollView view, Samurai.App.Common.eScrollKind kind, bool recovery = true)
        {
            if (view == null)
            {
                return;
            }

            // An inactive view is skipped entirely and m_IsInitialized keeps whatever value it
            // had.
            if( view.gameObject.activeInHierarchy == false ) {
                return;
            }

            // 位置を記録するまえに原点に持ってこないとだめ
            view.ResetPosition();
            
            cGameParamManager prm = cGameManager.GetInstance().ParamManager;
            float sub = prm.UIRemembrance.GetScrollOffset(kind);
            
            // Computeデフォルト位置
            // Updateは常に行う！
            SaveDefaultOffset();
            
            // 記録から座標を復元
            if (sub != 0f)
            {
                Vector3 v = new Vector3(0, -sub, 0);
                view.MoveRelative(v);
            }
            
            // Refreshes the scrollbars and pulls the view back inside its bounds in case the
            // restored offset now overshoots the content.
            UpdateScroll(view);
            m_IsInitialized = true;
        }
        
		/// <summary>
		/// 処理はScrollView.UpdatePositionをコピーしたもの
		/// </summary>
        public static void UpdateScroll(UIScrollView view)
        {
            if (view == null)
            {
                return;
            }

            view.UpdateScrollbars(true);

            // リストの先頭・末尾部分に隙間ができた場合、位置を戻します
            view.RestrictWithinBounds(true, false, true);
        }
    }
}
