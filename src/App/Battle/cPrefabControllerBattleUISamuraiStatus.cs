/*
 * Battle version of the samurai info popup. It adds a row of status icons and links the popup to
 * the order items in the battle UI. create builds the status icons, runs the base popup creation,
 * sets panel depths and attaches the icons at StatusIconPos. execute opens the samurai at the
 * given order slot and then loops once per frame. It handles command or skill detail taps, close
 * inputs, and taps or drags on other order items that switch the samurai shown. openSamurai raises
 * the chosen order item above the popup and lowers the previous one. It also refills the
 * parameters, atlas and status icons.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{

    public class cPrefabControllerBattleUISamuraiStatus : cPrefabControllerCommonUIItemInfoPopupSamurai
    {
        /// <summary>
        /// Depth order: collider 490, back 500, filter 600, popup panel 800, front 900. So the
        /// selected order item (900) draws above the popup, and the other items (500) draw beneath
        /// the filter (600).
        /// </summary>
        const int m_depthBase = 800;
        const int m_depthFilter = 600;
        const int m_depthBack = 500;
        const int m_depthFront = 900;
        const int m_depthCollider = 490;

        private UnityEngine.GameObject m_StatusIconPos;
        private cPrefabControllerBattleUIStatusIcons m_UIStatusIcons;

        /// <summary>
        /// The order item shown in the popup. openSamurai raises it to front depth and execute
        /// lowers it again on close.
        /// </summary>
        private cPrefabControllerBattleUIOrderItem m_CurrentUIUnit;

        public cPrefabControllerBattleUISamuraiStatus(aSceneController parentScene) : base(parentScene)
        {
        }

        public override IEnumerator create(bool is_home, bool is_quest, eLayer layer = eLayer.UI)
        {
            m_UIStatusIcons = new cPrefabControllerBattleUIStatusIcons(ParentScene);
            // The status icons must exist before the base creation and before they are attached
            // under StatusIconPos.
            yield return cGameManager.StartCoroutine(m_UIStatusIcons.create());

            yield return cGameManager.StartCoroutine(base.create(is_home, is_quest, layer));

            //PanelのDepth調整
            this.Object.GetComponent<UIPanel>().depth = m_depthBase;
            // Only children named BackFilterSprite or BackFilterCollider get new depths. All other
            // children keep theirs.
            foreach (Transform child in this.Object.transform)
            {
                if (child.name == "BackFilterSprite")
                {
                    child.GetComponent<UIPanel>().depth = m_depthFilter;
                    continue;
                }
            }
            foreach (Transform child in this.Object.transform)
            {
                if (child.name == "BackFilterCollider")
                {
                    child.GetComponent<UIPanel>().depth = m_depthCollider;
                    continue;
                }
            }

            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_StatusIconPos = indexer.getGameObject("StatusIconPos");

            m_UIStatusIcons.setRootObject(m_StatusIconPos, false);
            m_UIStatusIcons.Object.transform.localPosition = Vector3.zero;
            this.AddChildPrefabController(m_UIStatusIcons);
        }

        /// <summary>
        /// True gives the front depth (900) and false gives the back depth (500).
        /// </summary>
        public static int getDepthEnableChecked(bool enable)
        {
            return enable ? m_depthFront : m_depthBack;
        }

        /// <summary>
        /// Coroutine that runs until the popup is closed. orderItems must hold at least five
        /// entries for the slot scan below. currentcommand is -1 while no detail is open.
        /// </summary>
        public IEnumerator execute(cPrefabControllerBattleUIOrderItem[] orderItems, int index)
        {
            bool loop = true;
            int currentcommand = -1;

            while (!IsInitialize)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(this.openSamurai(orderItems, index));

            yield return cGameManager.StartCoroutine(this.loadAtlas());
            // The detail index is reset to -1 so that no detail opens on the first frame.
            m_OpenCommandDetail = currentcommand;

            Show();
            SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
            yield return null;

            for (int i = 0; i < m_CommandIcon.Length; i++)
            {
                m_CommandIcon[i].Show();
            }

            while (loop)
            {
                // The yield at the top of each pass means a continue still waits a frame.
                yield return null;

                // A tap sets m_OpenCommandDetail to 0 or above and this branch handles it once; a
                // repeat equal to currentcommand closes the detail.
                if (m_OpenCommandDetail >= 0)
                {
                    if (currentcommand == m_OpenCommandDetail)
                    {
                        m_UICommandSkillPopUp.Hide();
                        CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
                        m_PopUpCancelButton.Reset();
                        SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
                        currentcommand = -1;
                    }
                    else
                    {
                        // Moving from one command to another keeps the popup open and only
                        // replaces its contents.
                        if (!m_UICommandSkillPopUp.IsShow)
                        {
                            m_UICommandSkillPopUp.Show();
                            CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, true);
                            SoundManager.PlaySE("se002");
                        }
                        currentcommand = m_OpenCommandDetail;

                        switch (m_sendMode)
                        {
                            case SendPopupStatus.Skill:
                                Vector2 offset = cPrefabControllerCommonUIItemInfoPopupSamurai.DialogSkillOffset;
                                offset = new Vector2(offset.x, cPrefabControllerCommonUIItemInfoPopupSamurai.DialogSkillOffset.y);
                                m_UICommandSkillPopUp.setSkill(m_Samurai, m_OpenCommandDetail, offset);
                                
                                break;
                            case SendPopupStatus.Command:
                                m_UICommandSkillPopUp.set(m_Samurai, m_OpenCommandDetail, cPrefabControllerCommonUIItemInfoPopupSamurai.DialogOffset, false);
                                
                                break;
                        }
                    }
                }
                else
                {
                    // A close input first closes an open detail popup. Only a close input with no
                    // popup open ends the loop.
                    if (m_PressButton || m_PressPopUpCancel || this.BackButton)
                    {
                        if (m_UICommandSkillPopUp.IsShow)
                        {
                            m_UICommandSkillPopUp.Hide();
                            CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
                            m_PopUpCancelButton.Reset();
                            SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
                            currentcommand = -1;
                            continue;
                        }
                        else
                        {
                            loop = false;
                            break;
                        }
                    }
                    // Scans slots 0 to 4 and skips empty ones. It acts on the first slot that is
                    // pressed, or dragged while not current.
                    for (int i = 0; i < 5; i++)
                    {
                        if (orderItems[i] == null)
                        {
                            continue;
                        }

                        if (orderItems[i].Press)
                        {
                            // Pressing the item already shown closes the whole popup. The break
                            // leaves the scan and loop = false ends the outer loop.
                            if (orderItems[i] == m_CurrentUIUnit)
                            {
                                loop = false;
                                break;
                            }

                            if (m_UICommandSkillPopUp.IsShow)
                            {
                                m_UICommandSkillPopUp.Hide();
                                CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
                                m_PopUpCancelButton.Reset();
                                SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
                                currentcommand = -1;
                            }
                            // Any open detail is closed first, then the other samurai is loaded
                            // and its command icons are shown again.
                            yield return cGameManager.StartCoroutine(this.openSamurai(orderItems, i));

                            for (int j = 0; j < m_CommandIcon.Length; j++)
                            {
                                m_CommandIcon[j].Show();
                            }
                            break;
                        }
                        else if (orderItems[i].Drag)
                        {
                            // Dragging onto the item already shown does nothing. Only a drag onto
                            // a different item switches the samurai.
                            if (orderItems[i] != m_CurrentUIUnit)
                            {
                                if (m_UICommandSkillPopUp.IsShow)
                                {
                                    m_UICommandSkillPopUp.Hide();
                                    CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
                                    m_PopUpCancelButton.Reset();
                                    SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
                                    currentcommand = -1;
                                }
                                yield return cGameManager.StartCoroutine(this.openSamurai(orderItems, i));

                                for (int j = 0; j < m_CommandIcon.Length; j++)
                                {
                                    m_CommandIcon[j].Show();
                                }
                                break;
                            }
                        }
                    }
                }
            }

            Hide();
            SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);

            //閉じるアニメーションを待つ
            while (IsPlaying)
            {
                yield return null;
            }

            // The shown item drops back to back depth so it no longer draws above the closed
            // popup.
            m_CurrentUIUnit.setDepth(m_depthBack);
            GenericUI.ClearDebugTextCallback();
        }

        /// <summary>
        /// Coroutine. A weapon thumbnail atlas still held from the previous samurai is released
        /// before the new one loads.
        /// </summary>
        public IEnumerator openSamurai(cPrefabControllerBattleUIOrderItem[] orderItem, int index)
        {
            if (m_WeaponThumb.Weapon != null)
            {
                yield return cGameManager.StartCoroutine(this.m_WeaponThumb.releaseAtlas());
            }
            // The previous item is lowered before the index check. On a bad index it stays lowered
            // but remains m_CurrentUIUnit.
            if (m_CurrentUIUnit != null)
            {
                m_CurrentUIUnit.setDepth(m_depthBack);
            }

            if (index < 0 || orderItem.Length <= index)
            {
                Debug.LogError(string.Format("indexOutOfRange index={0} orderItem.Length={1}", index, orderItem.Length));
                yield break;
            }

            this.m_CurrentUIUnit = orderItem[index];
            this.m_CurrentUIUnit.setDepth(m_depthFront);

            this.m_Samurai = orderItem[index].Samurai;
            // The first flag is true only for slot 0. The second is true unless the samurai is a
            // guest. The third passes the samurai's Friend value.
            updateParam(index == 0, !(this.m_Samurai.Guest), this.m_Samurai.Friend);

            yield return cGameManager.StartCoroutine(this.loadAtlas());

            this.m_UIStatusIcons.SetStatus(this.m_Samurai);

            GenericUI.ClearDebugTextCallback();
            // Any earlier debug text callback is cleared before this popup's callback is
            // registered.
            GenericUI.SetDebugTextCallback(this.DebugCallback);
        }
    }
}
