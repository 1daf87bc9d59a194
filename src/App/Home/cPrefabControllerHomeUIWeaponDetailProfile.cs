/*
 * Fills in the flavor text of the weapon detail panel and reports presses of its arrow button.
 * Create loads the UIWeaponDetailProfile bundle and instantiates it on the UI layer. Awake then
 * finds the indexer and the Arrow button, and Update turns the button's state into the PressArrow
 * flag that the caller polls. SetProfile reaches its label through the indexer, so Awake must have
 * run first.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;


namespace Samurai.App.Home
{
    /// <summary>
    /// ホームシーンの武器での中央下の武器説明部分
    /// </summary>
    public class cPrefabControllerHomeUIWeaponDetailProfile : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer;
        private cMbUIControlButton m_Arrow;
        /// <summary>
        /// Recomputed on every frame that gets past Update's early returns; while uninitialised or
        /// playing, the last value is kept.
        /// </summary>
        private bool m_PressArrow=false;

        //-----------------------------------------------------------------------
        // @ コンストラク		:
        // @ パラメーター	:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public cPrefabControllerHomeUIWeaponDetailProfile(aSceneController parentScene) : base(parentScene)
        {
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

            cAssetBundle ab = rm.Load("UI/Home/UIWeaponDetailProfile", false);

            while (ab.IsLoading == true)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

            ab.Unload(false);

            yield break;
        }

        public void SetProfile(cWeapon weapon)
        {
            // The label is looked up by the name IntroInfo on each call, and the lambda captures
            // the weapon to write its data's flavor text.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "IntroInfo", (UILabel text) =>
            {
                text.text = weapon.Data.Flavor;
            });
        }

        //-----------------------------------------------------------------------
        // @ SET			:
        // @ 初期化			:
        // @ 引数１			:
        // @ 返値			:
        // @ 説明			:
        //-----------------------------------------------------------------------
        public override void Awake()
        {
            m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Arrow = m_Indexer.getComponent<cMbUIControlButton>("Arrow");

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
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }
            // Cleared first so the flag is true only on frames where the arrow's state is Release,
            // rather than staying set across frames.
            m_PressArrow = false;
            if (m_Arrow.State == eBtnState.Release)
            {
                m_PressArrow = true;
            }

        }

        /// <summary>
        /// Read-only for the caller; it reflects the last Update that ran past the early returns.
        /// </summary>
        public bool PressArrow { get { return m_PressArrow; } }
    }
}
