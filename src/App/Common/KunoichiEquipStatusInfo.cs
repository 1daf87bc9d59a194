/*
 * Plain mutable name and value pair for one ability row; it defaults to an empty name and zero.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// くノ一の装備ダイアログに出す能力1行(名称と増減の割合).
    /// </summary>
    public class KunoichiEquipStatusInfo
    {
        public string Name;
        public int Value;

        public KunoichiEquipStatusInfo(string name = "", int value = 0)
        {
            Name = name;
            Value = value;
        }
    }
}
