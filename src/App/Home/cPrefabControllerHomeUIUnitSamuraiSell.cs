/*
 * Drives the sell panel of the home unit screen. Create loads the UIUnitSamuraiSell bundle and
 * instantiates it on the UI layer, and Awake then finds the sell, exec and clear buttons, the Main
 * and Sub groups and the Money and Count labels by name. The caller polls BtnSell, BtnExec and
 * BtnClear, switches between the two groups with SetSellMode, and pushes totals through the
 * write-only Money and Count setters. Count also gates the exec button, and BtnExec is suppressed
 * while the unit list given through setUIUnitList is in its dialog phase.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIUnitSamuraiSell : aPrefabController
    {
        private cMbUIControlButton m_BtnSell;
        private cMbUIControlButton m_BtnExec;
        private cMbUIControlButton m_BtnClear;
        private UILabel m_Money;
        private UILabel m_Count;

        private GameObject m_Main;
        private GameObject m_Sub;

        /// <summary>
        /// Last values written through Count and Money; they are stored even when the matching
        /// label is missing.
        /// </summary>
        private int m_CountValue;
        private int m_MoneyValue;

        /// <summary>
        /// Optional; when it is never set, BtnExec depends on the button state alone.
        /// </summary>
        private cPrefabControllerHomeUIUnitList m_UIUnitList;

        //-----------------------------------------------------------------------
        // @ コンストラク		:
        // @ パラメーター	:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public cPrefabControllerHomeUIUnitSamuraiSell(aSceneController parent) : base(parent)
        {
        }

        public cPrefabControllerHomeUIUnitList setUIUnitList { set { m_UIUnitList = value; } }

        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Awake()
        {
            // Every control comes from the indexer by name, so until Awake runs the fields stay
            // null, isPress returns false and the setters only store their values.
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            m_BtnSell = indexer.getComponent<cMbUIControlButton>("BtnSell");
            m_BtnExec = indexer.getComponent<cMbUIControlButton>("BtnExec");
            m_BtnClear = indexer.getComponent<cMbUIControlButton>("BtnClear");

            m_Main = indexer.getGameObject("Main");
            m_Sub = indexer.getGameObject("Sub");

            m_Money = indexer.getComponent<UILabel>("Money");
            m_Count = indexer.getComponent<UILabel>("Count");

            // Both groups start hidden, and neither shows until SetSellMode is called.
            CSTransform.SetSafeActive(m_Main, false);
            CSTransform.SetSafeActive(m_Sub, false);

            // Goes through the setters so both labels read 0, and because 0 is not above zero the
            // exec button starts disabled.
            Money = 0;
            Count = 0;

            this.ShowInit();
        }

        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Start()
        {
            this.InitializeEnd();
        }

        //-----------------------------------------------------------------------
        // @ フレーム更新		:
        // @ 返値			:
        // @ 引数			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Update()
        {
            // Both checks only return early; no per-frame work follows, since button state is read
            // on demand by the properties.
            if (IsInitialize)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }
        }

        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Home/UIUnitSamuraiSell", false);

            // Yields one frame per check until the bundle has finished loading.
            while (ab.IsLoading == true)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

            ab.Unload(false);

            yield break;
        }

        //-----------------------------------------------------------------------
        // @ セットアクティブ関数 :
        // @ 返値			:
        // @ 引数			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public void SetSellMode(bool active)
        {
            // Exactly one group is visible afterwards: true shows Main and hides Sub, false does
            // the reverse.
            if (active == true)
            {
                CSTransform.SetSafeActive(m_Main, true);
                CSTransform.SetSafeActive(m_Sub, false);
            }
            else
            {
                CSTransform.SetSafeActive(m_Main, false);
                CSTransform.SetSafeActive(m_Sub, true);
            }
        }
        /// <summary>
        /// A button counts as pressed only when it exists, is active in the hierarchy and its state
        /// is Release; a hidden button never reports a press.
        /// </summary>
        private bool isPress(cMbUIControlButton btn)
        {
            if (btn == null) { return false; }
            if (btn.gameObject.activeInHierarchy == false) { return false; }

            return btn.State == eBtnState.Release;
        }

        public bool BtnExec
        {
            get
            {
                bool isnone = false;

                // While the unit list reports its dialog phase the exec press is ignored, so
                // Release on BtnExec with a dialog open still yields false.
                if (m_UIUnitList != null)
                {
                    isnone = m_UIUnitList.IsDialogPhase();
                }

                return isPress(m_BtnExec) && isnone == false;
            }
        }
        public bool BtnSell
        {
            get
            {
                return isPress(m_BtnSell);
            }
        }
        public bool BtnClear
        {
            get
            {
                return isPress(m_BtnClear);
            }
        }

        public int Money
        {
            set
            {
                m_MoneyValue = value;

                // A missing label skips only the display, because the value is already stored
                // above.
                if (m_Money == null) { return; }
                m_Money.text = m_MoneyValue.ToString();
            }
        }
        public int Count
        {
            set
            {
                m_CountValue = value;

                if (m_Count == null) { return; }
                m_Count.text = m_CountValue.ToString();

                // The exec button is enabled only for a positive count: Count = 3 enables it,
                // while Count = 0 or a negative value disables it.
                if (m_CountValue > 0)
                {
                    m_BtnExec.Mode = eBtnInputMode.Enable;
                }
                else
                {
                    m_BtnExec.Mode = eBtnInputMode.Disable;
                }
            }
        }

    }
}
