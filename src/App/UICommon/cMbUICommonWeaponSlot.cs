/*
 * Displays one equipment slot either as an equipped weapon's status or as a blank placeholder, and
 * turns the slot button's state into select and detail requests. SetWeapon stores the weapon and
 * the default type and rebuilds the view. CanChangeEquip and Awake rerun only the guide text, the
 * add marker and the button mode. The caller polls InputSelect and InputDetail, which read the
 * button state on each access.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/WeaponSlot")]
    public class cMbUICommonWeaponSlot : aMb
    {
        [SerializeField]
        private GameObject m_BlankContainer;
        [SerializeField]
        private GameObject m_StatusContainer;
        [SerializeField]
        private GameObject m_AddContainer;
        
        [SerializeField]
        private UISprite m_Thumb;
        [SerializeField]
        private UILabel m_Guide;
        [SerializeField]
        private UILabel m_Level;
        [SerializeField]
        private UISprite m_WeaponType;
        [SerializeField]
        private cMbUICommonRarity m_Rarity;
        [SerializeField]
        private cMbUIControlButton m_Button;
        [SerializeField]
        private GameObject m_Break;
        
        private cWeapon m_Weapon;
        /// <summary>
        /// The type whose icon is shown while the slot is empty.
        /// </summary>
        private eWeaponType m_DefaultWeaponType;
        /// <summary>
        /// Whether this slot may be changed; it decides the guide text, the add marker, and whether
        /// a tap selects or opens details.
        /// </summary>
        [SerializeField]
        private bool m_CanChangeEquip = true;
        
        
        // ----------------------------------
        // public

        public bool CanChangeEquip
        {
            set 
            {
                m_CanChangeEquip = value;
                ApplyChangeGuideAndButtonMode();
            }
        }

        /// <summary>
        /// A null weapon switches the slot to its blank view, which is why the default type is
        /// kept.
        /// </summary>
        public void SetWeapon(cWeapon weapon, eWeaponType defaultWeaponType)
        {
            m_Weapon = weapon;
            m_DefaultWeaponType = defaultWeaponType;
            ApplyWeaponStatus();
        }

        public UIAtlas Atlas
        {
            get
            {
                return m_Thumb.atlas;
            }
            set
            {
                m_Thumb.atlas = value;
            }
        }

        /// <summary>
        /// True on a button release while the slot can be changed, whether or not a weapon is
        /// equipped.
        /// </summary>
        public bool InputSelect
        {
            get
            {
                return ((m_CanChangeEquip) && (m_Button.State == eBtnState.Release));
            }
        }

        /// <summary>
        /// Detail is only reachable with a weapon: either a release on a locked slot or a hold on
        /// any slot. A hold never counts as select, so one button state does not produce both
        /// requests.
        /// </summary>
        public bool InputDetail
        {
            get
            {
                if (m_Weapon == null)
                {
                    return false;
                }

                if ((!m_CanChangeEquip) && (m_Button.State == eBtnState.Release))
                {
                    return true;
                }

                if (m_Button.State == eBtnState.Hold)
                {
                    return true;
                }

                return false;
            }
        }
        
        // ----------------------------------
        // implimant
        
        public override void Awake()
        {
            // Applies the serialized m_CanChangeEquip to the guide, the add marker and the button
            // before any weapon is shown.
            ApplyChangeGuideAndButtonMode();
        }

        // 非装備の場合（装備外しを行う場合はSetWeapon(null)もここが処理される
        private void SetBlank()
        {
            if (m_BlankContainer != null)
            {
                CSTransform.SetSafeActive(m_BlankContainer, true);
            }

            if (m_StatusContainer != null)
            {
                CSTransform.SetSafeActive(m_StatusContainer, false);
            }

            if (m_WeaponType != null)
            {
                // The blank slot shows the default type's icon instead of a weapon's icon.
                m_WeaponType.spriteName = Utility.getWeaponTypeIconName(m_DefaultWeaponType);
            }

            if (m_Level != null)
            {
                m_Level.text = Text.Get("CommonEquipSlot_LvBlank");
            }

            // Runs with m_Weapon null, so the empty-slot guide and button rules apply.
            ApplyChangeGuideAndButtonMode();

            if (m_Break != null)
            {
                CSTransform.SetSafeActive(m_Break, false);
            }
        }
        
        private void ApplyWeaponStatus()
        {
            if (m_Weapon == null)
            {
                SetBlank();
                return;
            }

            // m_Weapon is set at this point, so this takes the equipped branch and enables the
            // button.
            ApplyChangeGuideAndButtonMode();

            if (m_BlankContainer != null)
            {
                CSTransform.SetSafeActive(m_BlankContainer, false);
            }

            if (m_StatusContainer != null)
            {
                CSTransform.SetSafeActive(m_StatusContainer, true);
            }

            if (m_Level != null)
            {
                // The level label shows the weapon's level, replacing the blank placeholder text.
                m_Level.text = m_Weapon.Level.ToString();
            }

            if (m_Rarity != null)
            {
                m_Rarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax(), 0);
            }

            if (m_WeaponType != null)
            {
                m_WeaponType.spriteName = Utility.getWeaponTypeIconName(m_Weapon.Type);
            }

            if (m_Break != null)
            {
                // The break marker follows the weapon's Break flag.
                CSTransform.SetSafeActive(m_Break, m_Weapon.Break);
            }
        }

        private void ApplyChangeGuideAndButtonMode()
        {
            if (m_AddContainer != null)
            {
                // The add marker depends only on m_CanChangeEquip, not on whether a weapon is
                // equipped.
                CSTransform.SetSafeActive(m_AddContainer, m_CanChangeEquip);
            }

            // 装備中
            if( m_Weapon != null ) {

                if( m_Guide != null ) {
                    // 装備不可
                    if( m_CanChangeEquip == false ) {
                        // 装備確認
                        m_Guide.text = Text.Get("CommonEquipSlot_GuideDetail");
                    }
                    else {
                        // 装備中の変更
                        m_Guide.text = Text.Get("CommonEquipSlot_GuideChange");
                    }
                }

                if( m_Button != null ) {
                    // 装備中の時はつねに有効
                    m_Button.Mode = eBtnInputMode.Enable;
                }

            }
            // 未装備
            else {
                
                if( m_Guide != null ) {
                    // 装備不可
                    if( m_CanChangeEquip == false ) {
                        // A locked empty slot shows no guide text.
                        m_Guide.text = string.Empty;
                    }
                    else {
                        // 装備はできます
                        m_Guide.text = Text.Get("CommonEquipSlot_GuideChange");
                    }
                }

                if( m_Button != null ) {
                    // 装備不可の場合、未装備はタップ無効にする
                    if( m_CanChangeEquip == false ) {
                        m_Button.Mode = eBtnInputMode.Disable;
                    }
                    else {
                        m_Button.Mode = eBtnInputMode.Enable;
                    }
                }
            }


        }
    }
}
