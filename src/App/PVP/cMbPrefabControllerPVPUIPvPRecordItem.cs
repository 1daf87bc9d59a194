/*
 * Holds one record row, a title label and a value label, which SetRecordLabel fills.
 */
using UnityEngine;

namespace Samurai.App.PVP
{
    /// <summary>
    /// PvPランキング対戦記録Item制御
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPRecordItem : cMbPrefabController
    {
        #region Serialize

        [SerializeField]
        private UILabel m_RecordTitleName;

        [SerializeField]
        private UILabel m_Value;

        #endregion

        #region Public Method
        /// <summary>
        /// titleName arrives already localized, because the record screen passes in Text.Get of its
        /// key.
        /// </summary>
        public void SetRecordLabel(string titleName, string value)
        {
            m_RecordTitleName.text = titleName;
            m_Value.text = value;
        }

        #endregion
        
    }
}
