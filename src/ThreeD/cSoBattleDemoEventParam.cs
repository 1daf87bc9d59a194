using System.Collections.Generic;
using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// A demo's event list: the steps that one animation event applies, in order.
    /// </summary>
    public class cSoBattleDemoEventParam : ScriptableObject
    {
        public List<cBattleDemoParam> m_Data = new List<cBattleDemoParam>();
    }
}
