/*
 * Runs the smith facility's top menu. Create loads a character prefab into an empty controller,
 * loads the top menu prefab, and then attaches the character under the menu's "Chara" object.
 * SetUp shows the player's money and hides the drilling button when module No012 is not released.
 * Once initialized and not playing, Update samples the compose, evolve, drilling and invest
 * buttons into flags, which the Press methods return, and EvolBadge toggles the evolve badge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Home
{
    /// <summary>
    /// ホーム　鍛冶トップ
    /// </summary>
    public class cPrefabControllerHomeUIFacilitySmithTop : aPrefabController
    {
        // インデクサー
        private cMbUIControlIndexer                 m_Indexer               = null;

        // 「鍛冶職人」の情報をはめ込む枠
        private GameObject                          m_ButtonRoot            = null;

        // 強化ボタン
        private cMbUIControlButton                  m_GouseiButton          = null;
        // 強化フラグ
        private bool                                m_pressGousei           = false;

        // 進化ボタン
        private cMbUIControlButton                  m_EvolButton            = null;
        // 進化フラグ
        private bool                                m_pressEvol             = false;

		// 錬成ボタン
		private cMbUIControlButton                  m_DrillingButton        = null;
		// 錬成フラグ
		private bool                                m_pressDrilling         = false;

        // 投資ボタン
        private cMbUIControlButton                  m_InvestButton          = null;
        // 投資フラグ
        private bool                                m_pressInvest           = false;

        // UIキャラクター
        private cPrefabControllerEmpty              m_UIChara               = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cPrefabControllerHomeUIFacilitySmithTop(aSceneController parentScene) : base(parentScene)
        {
        }
        
        /// <summary>
        /// 枠作り
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            // 「精錬官の情報」の作成
            m_UIChara = new cPrefabControllerEmpty(ParentScene);
            
            cAssetBundle assetbundle = rm.Load("UI/Home/UISmithChara", false);
            while (assetbundle.IsLoading)
                yield return null;
            // The character prefab is instantiated into m_UIChara, not into this controller, so it
            // stays a separate child controller.
            rm.InstantiatePrefabUI(assetbundle.Object, m_UIChara, eLayer.UI);
            assetbundle.Unload(false);

            // 合成画面作成
            assetbundle = rm.Load("UI/Home/UIFacilitySmithTop", false);
            while (assetbundle.IsLoading)
                yield return null;
            rm.InstantiatePrefabUI(assetbundle.Object, this, eLayer.UI);
            assetbundle.Unload(false);

            // m_Indexer is set only in Awake, so the "Chara" lookup relies on Awake having run
            // when the top menu prefab was instantiated above.
            AddChildPrefabController(m_UIChara);
            m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
            // Zeroing the local position places the character exactly on the "Chara" anchor after
            // reparenting.
            m_UIChara.Object.transform.localPosition = Vector3.zero;
        }
        
        /// <summary>
        /// 合成　設定
        /// </summary>
        public void SetUp()
        {
			// The money label is written once here, so it changes only when SetUp is called again.
			cPlayer player = GameManager.ParamManager.Player;

            // 所持Ｇ
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", (label)=>
            {
                label.text = player.Money.ToString();
            });

            // 管理ツールによる機能オンオフ
            cManagementData managementData = ParamManager.ManagementData;

            // 錬成
            bool notUnittraining = ( ! managementData.checkModuleRelease(eModuleRelease.No012) );
            // Only when module No012 is not released is the drilling button's parent deactivated
            // and ButtonRoot moved to local y -75. When the module is released nothing is touched
            // here, so the prefab's own layout stays.
            if ( notUnittraining ) {
              // 錬成ボタンの親オブジェクトを無効にする
              CSTransform.SetSafeActive( CSTransform.GetParent( m_DrillingButton.gameObject ), false );
              // 空いた分だけボタン配置を上へ寄せる
              this.m_ButtonRoot.transform.localPosition = new Vector3( 0f, -75f, 0f );
            }
        }

        /// <summary>進化バッジ表示変更</summary>
        public void EvolBadge( bool active ) {
            // Turns the "EvolBadge" object on or off.
            CSTransform.SetSafeActive( m_Indexer.getGameObject("EvolBadge"), active );
        }

        /// <summary>
        /// 強化ボタン押下チェック
        /// </summary>
        public bool PressGousei()
        {
            // Each Press method returns the flag from the latest completed Update, so it is true
            // only while that button's state is Release.
            return m_pressGousei;
        }

        /// <summary>
        /// 進化ボタン押下チェック
        /// </summary>
        public bool PressEvol()
        {
            return m_pressEvol;
        }

        /// <summary>
        /// 錬成錬成ボタン押下チェック
        /// </summary>
        public bool PressDrilling() {
            return m_pressDrilling;
        }
        
        /// <summary>
        /// 投資ボタン押下チェック
        /// </summary>
        public bool PressInvest()
        {
            return m_pressInvest;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            // All buttons and ButtonRoot are looked up by name through the indexer; SetUp uses
            // m_DrillingButton and m_ButtonRoot, so it must run after this.
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_GouseiButton   = m_Indexer.getUIController<cMbUIControlButton>("CompositeButton");
            m_EvolButton   =  m_Indexer.getUIController<cMbUIControlButton>("EvolButton");
            m_DrillingButton = m_Indexer.getUIController<cMbUIControlButton>("DrillingButton");
            m_InvestButton = m_Indexer.getUIController<cMbUIControlButton>("InvestButton");
            m_ButtonRoot = m_Indexer.getGameObject("ButtonRoot");

            ShowInit();
        }

        /// <summary>
        /// 初期化完了
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            // While not initialized or while playing, the four flags are not recomputed and keep
            // their previous values. Otherwise every flag is set again on each update from whether
            // its button state is Release.
            if (IsPlaying)
            {
                return;
            }

            // 強化ボタン
            m_pressGousei	 = ( m_GouseiButton.State   == eBtnState.Release ) ? true : false;

            // 進化ボタン
            m_pressEvol		 = ( m_EvolButton.State     == eBtnState.Release ) ? true : false;

			// 錬成ボタン
			m_pressDrilling  = ( m_DrillingButton.State == eBtnState.Release ) ? true : false;

            // 投資ボタン
            m_pressInvest    = ( m_InvestButton.State   == eBtnState.Release ) ? true : false;
        }
    }
}
