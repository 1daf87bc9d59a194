/*
 * Fills one row of a stat list from an optional status entry. With null it hides the name, the
 * value and both sign sprites. Otherwise it shows the name and the absolute value through a
 * localized plus or minus format, and leaves only the matching sign sprite on.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common
{
    // くノ一の装備ダイアログ内のアイテム
    public class cMbPrefabControllerCommonUIKunoichiEquipDialogInfoItem : aMb
    {
        [SerializeField]
        private UILabel m_ItemName = null;

        [SerializeField]
        private UILabel m_Value = null;

        [SerializeField]
        private UISprite m_Add = null;

        [SerializeField]
        private UISprite m_Decrease = null;

        [SerializeField]
        private GameObject m_Drilling = null;

        public void SetLabel(KunoichiEquipStatusInfo data = null)
        {
            // データの有無
            bool isActive = data != null;
            
            // リセット
            CSTransform.SetSafeActive(m_Drilling, false);
            
            // All four elements are switched off first when data is null, so a reused row with no
            // entry shows blank.
            CSTransform.SetSafeActive(m_ItemName.gameObject, isActive);
            CSTransform.SetSafeActive(m_Value.gameObject, isActive);
            CSTransform.SetSafeActive(m_Add.gameObject, isActive);
            CSTransform.SetSafeActive(m_Decrease.gameObject, isActive);
            
            // データが無い場合は何もしない
            if(!isActive)
                return;
            
            // 名称設定
            m_ItemName.text = data.Name;
            
            // 値の設定
            bool isPlus = data.Value > 0;
            // Zero counts as not plus, so 0 uses the minus text and m_Decrease. For example, -15
            // gives isPlus false and formats the minus text with "15".
            string textID = !isPlus ? "CommonKunoichiDetailMinusPercent" : "CommonKunoichiDetailPlusPercent";
            m_Value.text = string.Format(Text.Get(textID), Math.Abs(data.Value).ToString());
            
            // カラーの設定
            CSTransform.SetSafeActive(m_Add.gameObject, isPlus);
            // Overrides the activation above so that exactly one of the two sign sprites stays
            // visible.
            CSTransform.SetSafeActive(m_Decrease.gameObject, !isPlus);
        }
    }
}
