/*
 * Runs a modal equipment-comparison dialog as a coroutine. Setting moves it under a layer root,
 * then SetDialogNonEquip or SetDialogIsEquip fills either the single empty-slot panel or the
 * two-panel comparison with its arrow, and both finish by running Execute. Execute shows the
 * dialog, waits for initialization and then polls m_IsEnd, which Update sets when the end or OK
 * button reports Release. Only the OK button also sets m_IsChange, which callers read through
 * ChangeWeapon after the coroutine ends. Start hides the object until Execute activates it.
 */
using Samurai.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
    // くノ一の装備選択ダイアログ
    public class cMbPrefabControllerCommonUIKunoichiEquipDialogParent : cMbPrefabController
    {
        // 装備ダイアログリスト
        [SerializeField]
        private List<cMbPrefabControllerCommonUIKunoichiEquipDialog> m_EquipDialogList = null;
        
        // 空っぽダイアログ
        [SerializeField]
        private cMbPrefabControllerCommonUIKunoichiEquipDialog m_NonEquipDialog = null;
        
        // 終了ボタン
        [SerializeField]
        private cMbUIControlButton m_EndButton = null;
        
        // 決定ボタン
        [SerializeField]
        private cMbUIControlButton m_OKButton = null;
        
        // 装備変更のテキスト
        [SerializeField]
        private UILabel m_ChangeEquip = null;
        
        // 矢印
        [SerializeField]
        private GameObject m_Arrow = null;
        
        // シーンパラメータ
        private eLayer m_Layer;
        /// <summary>
        /// Layer and parent scene are stored by Setting and passed to every panel's SetLabel, so
        /// Setting must run before either SetDialog method.
        /// </summary>
        private aSceneController m_ParentScene;
        
        // 終了フラグ
        private bool m_IsEnd = false;
        /// <summary>
        /// True only when the OK button closed the dialog; Init clears it at the start of each
        /// Execute.
        /// </summary>
        private bool m_IsChange = false;
        
        /// <summary>
        /// Meaningful once a SetDialog coroutine has finished: true for OK, false for the end
        /// button.
        /// </summary>
        public bool ChangeWeapon
        {
            get {return m_IsChange;}
        }
        
        public override void Awake()
        {
            base.Awake();
            
            // ShowInit runs in Awake, before Start hides the object.
            ShowInit();
        }
        
        public void Start()
        {
            // 外部参照用の変数を準備する。
            InitializeEnd();
            
            // 非表示
            CSTransform.SetSafeActive(gameObject, false);
        }
        
        public void Setting(eLayer layer, aSceneController parentScene)
        {
            m_Layer = layer;
            m_ParentScene = parentScene;
            
            // レイヤーのルートに配置
            GameObject root = cUtility.GetRoot(layer);
            Transform trans = transform;
            // After reparenting, position and scale are reset so the dialog sits at the root's
            // origin with unit scale.
            CSTransform.SetParentNoChangeLocalTransform(trans.gameObject, root, true);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
        }

        /// <summary>
        /// Yields until the label is set and the user has closed the dialog, because Execute is
        /// awaited at the end.
        /// </summary>
        public IEnumerator SetDialogNonEquip(cWeapon weapon, string name)
        {
            // 文章変更
            m_ChangeEquip.text = string.Format(Text.Get("CommonKunoichiDetailEquip"), name);
            
            // 空っぽダイアログの表示
            CSTransform.SetSafeActive(m_NonEquipDialog.gameObject, true);
            // 装備ダイアログの非表示
            m_EquipDialogList.ForEach(x => CSTransform.SetSafeActive(x.gameObject, false));
            // 矢印削除
            CSTransform.SetSafeActive(m_Arrow, false);
            
            // ダイアログのラベル設定
            yield return cGameManager.StartCoroutine(m_NonEquipDialog.SetLabel(weapon, m_Layer, m_ParentScene));
            
            // 実行
            yield return cGameManager.StartCoroutine(Execute());
        }
        
        /// <summary>
        /// Index 0 receives the currently equipped weapon and index 1 the candidate, so the list
        /// needs at least two panels.
        /// </summary>
        public IEnumerator SetDialogIsEquip(cWeapon equipWeapon, cWeapon weapon, string name)
        {
            // 文章変更
            m_ChangeEquip.text = string.Format(Text.Get("CommonKunoichiDetailEquip"), name);
            
            // 空っぽダイアログの非表示
            CSTransform.SetSafeActive(m_NonEquipDialog.gameObject, false);
            // 装備ダイアログの表示
            m_EquipDialogList.ForEach(x => CSTransform.SetSafeActive(x.gameObject, true));
            // 矢印追加
            CSTransform.SetSafeActive(m_Arrow, true);
            
            // ダイアログのラベル設定
            yield return cGameManager.StartCoroutine(m_EquipDialogList[0].SetLabel(equipWeapon, m_Layer, m_ParentScene));
            yield return cGameManager.StartCoroutine(m_EquipDialogList[1].SetLabel(weapon, m_Layer, m_ParentScene));
            
            // 実行
            yield return cGameManager.StartCoroutine(Execute());
        }
        
        // 初期化
        private void Init()
        {
            // Both flags are cleared so that a previous run's result does not end this run at
            // once.
            m_IsEnd = false;
            m_IsChange = false;
        }
        
        // 実行
        private IEnumerator Execute()
        {
            // 初期化
            Init();
            
            // 表示
            CSTransform.SetSafeActive(gameObject, true);
            
            // 初期化待ち
            while(!IsInitialize)
                yield return null;
            
            // 表示
            Show(0f);
            
            // 表示
            m_NonEquipDialog.ShowItem();
            
            // Both the empty-slot panel and every comparison panel are shown here and reset after
            // Hide, whichever of them is active.
            m_EquipDialogList.ForEach(x =>
            {
                x.ShowItem();
            });
            
            // 終了
            while(!m_IsEnd)
                yield return null;
            
            // 終了
            Hide(0f);
            
            // リストリセット
            m_NonEquipDialog.ResetItem();
            
            // リストリセット
            m_EquipDialogList.ForEach(x =>
            {
                x.ResetItem();
            });
        }
        
        // 更新
        public void Update()
        {
            // The end button is checked first. If both buttons release in the same frame, the
            // dialog ends with m_IsChange left false.
            if(m_EndButton.State == eBtnState.Release)
            {
                m_IsEnd = true;
            }
            else if(m_OKButton.State == eBtnState.Release)
            {
                m_IsChange = true;
                m_IsEnd = true;
            }
        }
        
        public void Destroy()
        {
            // OnDestroy is called explicitly before the GameObject is destroyed.
            OnDestroy();
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
