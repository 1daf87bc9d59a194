/*
 * Shared battle UI constants, plus static lookups that turn elements and icon enums into colors,
 * sprite names and animation names. None of the methods keep state, so they can be called at any
 * time and in any order. Each lookup is a switch or a string build. Inputs a lookup does not list
 * fall back to that method's default: white, null, "ComBase0" or "c_unknown". FixScreenPosition is
 * the only method that reads the live screen size; it clamps a position into a box derived from a
 * 1136-unit virtual width.
 */
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Battle
{
    public class cBattleUIUtility
    {
        public const int ChakraMax = 15;
        /// <summary>
        /// SamuraiMax and EnemyMax set the slot counts of the per-slot arrays in
        /// cBattleUISoloLoader and cKunoichiPursuit.
        /// </summary>
        public const int SamuraiMax = 5;
        public const int EnemyMax = 5;
        /// <summary>
        /// CharaMax is also the cutoff below which GetStatusIcon, GetStatusIcon2 and GetCommandIcon
        /// add a leading zero.
        /// </summary>
        public const int CharaMax = 10;
        public const int PvpSamuraiMax = 4;
        public const int CommandMax = 7;
        public const int AllAttackMax = 8;

        /// <summary>
        /// Both values are negative, so neither can be mistaken for a zero-based index.
        /// </summary>
        public const int Continue = -1;
        public const int Cancel = -999;

        public const float SamuraiStatusOffset = 110.0f;


        private const int TARGET_ICON_RECT_WIDTH = 200;
        /// <summary>
        /// Only the height is used: FixScreenPosition subtracts it from the virtual screen height
        /// to get the vertical clamp.
        /// </summary>
        private const int TARGET_ICON_RECT_HEIGHT = 560;

        #region Property

        static public float TimeScaleFF
        {
            get { return 2; }
        }

        static public Color CommandUIColorNormal
        {
            get { return Color.white; }
        }
        /// <summary>
        /// Components are written on a 0–255 scale and divided by 255 because Unity's Color takes
        /// floats from 0 to 1; 180/255 is about 0.706.
        /// </summary>
        static public Color CommandUIColorSpecial4
        {
            get { return new Color(0f / 255, 180f / 255, 255f / 255); }
        }
        static public Color CommandUIColorSpecial5
        {
            get { return new Color(255f / 255, 230f / 255, 0f / 255); }
        }

        #endregion

        #region Color

        /// <summary>
        /// Maps an element to a background tint. Almighty and any unlisted value fall to white, the
        /// same default GetElementColorSilhouette uses.
        /// </summary>
        static public Color GetElementColorBackground(eElement elm)
        {
            switch (elm)
            {
                case eElement.Fire:
                    return new Color(224f / 255, 31f / 255, 31f / 255);
                case eElement.Water:
                    return new Color(74f / 255, 188f / 255, 255f / 255);
                case eElement.Thunder:
                    return new Color(255f / 255, 230f / 255, 24f / 255);
                case eElement.Wind:
                    return new Color(184f / 255, 242f / 255, 60f / 255);
                case eElement.Light:
                    return new Color(255f / 255, 255f / 255, 255f / 255);
                case eElement.Dark:
                    return new Color(160f / 255, 80f / 255, 212f / 255);
                default:
                    return Color.white;
            }
        }
        /// <summary>
        /// Darker tints of the same elements. Unlisted values still return white, not a dark color.
        /// </summary>
        static public Color GetElementColorSilhouette(eElement elm)
        {
            switch (elm)
            {
                case eElement.Fire:
                    return new Color(56.0f / 255, 24.0f / 255, 24.0f / 255);
                case eElement.Water:
                    return new Color(24.0f / 255, 48.0f / 255, 56.0f / 255);
                case eElement.Thunder:
                    return new Color(48.0f / 255, 46.0f / 255, 8f / 255);
                case eElement.Wind:
                    return new Color(46.0f / 255, 60f / 255, 16f / 255);
                case eElement.Light:
                    return new Color(28f / 255, 28f / 255, 0.0f);
                case eElement.Dark:
                    return new Color(64.0f / 255, 48.0f / 255, 72f / 255);
                default:
                    return Color.white;
            }
        }

        #endregion

        /// <summary>
        /// Almighty and unlisted elements fall through to return null, so callers need a null
        /// check.
        /// </summary>
        static public string GetChakraAnimation(eElement elm)
        {
            switch (elm)
            {
                case eElement.Fire:
                    return "c_fire";
                case eElement.Water:
                    return "c_water";
                case eElement.Wind:
                    return "c_wind";
                case eElement.Thunder:
                    return "c_earth";
                case eElement.Light:
                    return "c_light";
                case eElement.Dark:
                    return "c_dark";
                default:
                    break;
            }

            return null;
        }
        /// <summary>
        /// Unlike GetChakraAnimation, Almighty has a name here, and anything else returns
        /// "c_unknown" instead of null.
        /// </summary>
        static public string GetChakraAnimation2(eElement elm)
        {
            switch (elm)
            {
                case eElement.Fire:
                    return "ck_fire001";
                case eElement.Water:
                    return "ck_water001";
                case eElement.Wind:
                    return "ck_wind001";
                case eElement.Thunder:
                    return "ck_thunder001";
                case eElement.Light:
                    return "ck_light001";
                case eElement.Dark:
                    return "ck_dark001";
                case eElement.Almighty:
                    return "ck_universal001";
            }
            return "c_unknown";
        }

        /// <summary>
        /// default appears first but still only matches values that no other case takes, so
        /// Almighty and unlisted elements give "ComBase0".
        /// </summary>
        static public string GetCommandBase(eElement elm)
        {
            switch (elm)
            {
                default:
                    return "ComBase0";
                case eElement.Fire:
                    return "ComBase1";
                case eElement.Water:
                    return "ComBase2";
                case eElement.Wind:
                    return "ComBase3";
                case eElement.Thunder:
                    return "ComBase4";
                case eElement.Light:
                    return "ComBase5";
                case eElement.Dark:
                    return "ComBase6";
            }
        }

        /// <summary>
        /// Builds the name from the enum's numeric value. 0 gives null, 1 to 9 get a leading zero
        /// (3 gives "StatusIcon03"), and 10 or more are appended as is (12 gives "StatusIcon12").
        /// </summary>
        static public string GetStatusIcon(eBattleStatusIcon icon)
        {
            int index = (int)icon;
            if (index == 0) return null;
            if (index < cBattleUIUtility.CharaMax)
            {
                return string.Concat("StatusIcon0", index.ToString());
            }
            return string.Concat("StatusIcon", index.ToString());
        }

        /// <summary>
        /// Same numbering rule as GetStatusIcon with the "st_icon" prefix, so 3 gives "st_icon03".
        /// </summary>
        static public string GetStatusIcon2(eBattleStatusIcon icon)
        {
            int index = (int)icon;
            if (index == 0) return null;
            if (index < cBattleUIUtility.CharaMax)
            {
                return string.Concat("st_icon0", index.ToString());
            }
            return string.Concat("st_icon", index.ToString());
        }

        /// <summary>
        /// Same numbering rule with the "Com" prefix: 5 gives "Com05" and 11 gives "Com11".
        /// </summary>
        static public string GetCommandIcon(eCommandActionIcon icon)
        {
            int index = (int)icon;
            if (index == 0) return null;
            if (index < cBattleUIUtility.CharaMax)
            {
                return string.Concat("Com0", index.ToString());
            }
            return string.Concat("Com", index.ToString());
        }

        /// <summary>
        /// Names exist only for Physical, Physical2, Magic, Heal, Positive, Negative, Special and
        /// Typical. None, Chakra, Guard, Leave, Item and any unlisted value return null.
        /// </summary>
        static public string GetCommandButton(eCommandActionIcon icon)
        {
            switch (icon)
            {
                default:
                    return null;
                case eCommandActionIcon.None:
                    return null;
                case eCommandActionIcon.Physical:
                    return "co_samu_c01";
                case eCommandActionIcon.Physical2:
                    return "co_samu_c09";
                case eCommandActionIcon.Magic:
                    return "co_samu_c02";
                case eCommandActionIcon.Heal:
                    return "co_samu_c03";
                case eCommandActionIcon.Positive:
                    return "co_samu_c04";
                case eCommandActionIcon.Negative:
                    return "co_samu_c05";
                case eCommandActionIcon.Special:
                    return "co_samu_c06";
                case eCommandActionIcon.Typical:
                    return "co_samu_c07";
                case eCommandActionIcon.Chakra:
                    return null;
                case eCommandActionIcon.Guard:
                    return null;
                case eCommandActionIcon.Leave:
                    return null;
                case eCommandActionIcon.Item:
                    return null;
            }
        }

        /// <summary>
        /// Names exist only for Heal, Positive, Negative, Special and Chakra; every other value,
        /// including Physical and Magic, returns null.
        /// </summary>
        static public string GetKunoichiCommandButton(eCommandActionIcon icon)
        {
            switch (icon)
            {
                default:
                    return null;
                case eCommandActionIcon.None:
                    return null;
                case eCommandActionIcon.Physical:
                    return null;
                case eCommandActionIcon.Magic:
                    return null;
                case eCommandActionIcon.Heal:
                    return "co_kuno_c01";
                case eCommandActionIcon.Positive:
                    return "co_kuno_c02";
                case eCommandActionIcon.Negative:
                    return "co_kuno_c03";
                case eCommandActionIcon.Special:
                    return "co_kuno_c04";
                case eCommandActionIcon.Typical:
                    return null;
                case eCommandActionIcon.Chakra:
                    return "co_kuno_c05l";
                case eCommandActionIcon.Guard:
                    return null;
                case eCommandActionIcon.Leave:
                    return null;
                case eCommandActionIcon.Item:
                    return null;
            }
        }

        /// <summary>
        /// Clamps pos into a box centered on the origin. x is held to ±468 on every screen. y is
        /// held to half of whatever the virtual screen height leaves after the 560-unit band, where
        /// that height keeps the real aspect ratio at a fixed width of 1136.
        /// </summary>
        static public Vector3 FixScreenPosition(Vector3 pos)
        {
            float width = 1136.0f;
            // A 1136×640 screen gives 640 here, and a 1024×768 screen gives about 852.
            float height = width * Screen.height / Screen.width;
            float width_max = 468.0f;

            // A height of 640 gives (640 − 560) / 2 = 40, so y stays within ±40; a height of 852
            // gives 146.
            float height_diff = (float)(height - TARGET_ICON_RECT_HEIGHT) / 2.0f;

            if (-width_max > pos.x)
            {
                pos.x = -width_max;
            }
            if (width_max < pos.x)
            {
                pos.x = width_max;
            }

            // Each axis is checked against its lower bound and then its upper bound; a value
            // inside both comes back unchanged.
            if (-height_diff > pos.y)
            {
                pos.y = -height_diff;
            }
            if (height_diff < pos.y)
            {
                pos.y = height_diff;
            }

            return pos;
        }

    }
}
