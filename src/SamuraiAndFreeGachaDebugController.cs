/*
 * Supplies fallback gacha data so the demo cut scene can run on its own. Init checks each
 * GalnovoDemoDataPool static in turn and, where it is unset, fills it from the inspector lists
 * below and logs a warning. The category is settled first because the item-category and item-id
 * fallbacks branch on it. The pool receives these arrays themselves, not copies, so later writes
 * through the pool change the serialized values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo.Demo;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;

/// <summary>
/// ★サムライ or ★フリーポイントガチャのデバッグ用コントローラ
/// 　デモ用カットの動作制御
/// </summary>

public class SamuraiAndFreeGachaDebugController : Samurai.aMb
{
	[SerializeField, Tooltip ("デバッグ用シーケンスを使用するか？")]
	private bool m_debugSwquenceMode;

	[Header ("─────────────────────────────────────────────────────────────────")]
	[SerializeField, Tooltip ("プレビューで再生されるガチャ種")]
	private GalnovoDemoDataPool.eGachaCategory m_debugGachaCategory = GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity;

	/// <summary>
	/// Sixteen sequence types by default, the same length as the samurai prize id list and the
	/// is-new flags.
	/// </summary>
	[SerializeField, Tooltip ("サムライガチャシーケンス指定")]
	private List<eSamuraiSequenceType> m_debugSequenceTypeList = new List<eSamuraiSequenceType> () {
		eSamuraiSequenceType.Type1,
		eSamuraiSequenceType.Type2,
		eSamuraiSequenceType.Type3,
		eSamuraiSequenceType.Type4,
		eSamuraiSequenceType.Type5,
		eSamuraiSequenceType.Type6,
		eSamuraiSequenceType.Type7,
		eSamuraiSequenceType.Type8,
		eSamuraiSequenceType.Type9,
		eSamuraiSequenceType.Type10,
		eSamuraiSequenceType.Type11,
		eSamuraiSequenceType.Type12,
		eSamuraiSequenceType.Type13,
		eSamuraiSequenceType.Type14,
		eSamuraiSequenceType.Type15,
		eSamuraiSequenceType.Type16
	};

	[SerializeField, Tooltip ("獲得景品ID")]
	private int[] m_debugSamuraiGachaPrizeIdList = new int[] {
		15,
		115,
		107,
		82,
		62,
		131,
		129,
		40,
		138,
		129,
		62,
		131,
		82,
		138,
		82,
		150
	};

	/// <summary>
	/// All false by default, with 16 entries to match the samurai defaults.
	/// </summary>
	[SerializeField, Tooltip ("初獲得フラグ")]
	private bool[] m_debugItemIsNewList = new bool[16];

	/// <summary>
	/// Ten free-point prize ids, matching the ten default categories below in count.
	/// </summary>
	[SerializeField, Tooltip ("獲得景品ID")]
	private int[] m_debugFreePointGachaPrizeIdList = new int[] {
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1
	};

	[Header ("無料ポイントガチャ対応カテゴリ：Mobile,Equip,Material,Parts,Weapon,Samurai,WeaponProgress")]
	[SerializeField, Tooltip ("獲得景品カテゴリー")]
	private Samurai.App.Common.eItemCategory[] m_debugFreePointPrizeCategoryList = new Samurai.App.Common.eItemCategory[] {
		eItemCategory.Parts,
		eItemCategory.Mobile,
		eItemCategory.Equip,
		eItemCategory.Material,
		eItemCategory.Weapon,
		eItemCategory.Samurai,
		eItemCategory.WeaponProgress,
		eItemCategory.WeaponProgress,
		eItemCategory.WeaponProgress,
		eItemCategory.WeaponProgress,
	};

	public GalnovoDemoDataPool.eGachaCategory debugGachaCategory{ get { return m_debugGachaCategory; } }

	public List<eSamuraiSequenceType> debugSequenceTypeList{ get { return m_debugSequenceTypeList; } }

	public Samurai.App.Common.eItemCategory[] debugFreePointPrizeCategoryList{ get { return m_debugFreePointPrizeCategoryList; } }

	public bool[] debugItemIsNewList{ get { return m_debugItemIsNewList; } }

	public bool debugSwquenceMode{ get { return m_debugSwquenceMode; } }

    public IEnumerator Init()
    {
        // The debug category replaces None, so by default the pool becomes SamuraiContinuity.
        if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.None)
        {
            GalnovoDemoDataPool.Gacha_Category = debugGachaCategory;
            Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.Gacha_Category is not found");
        }

        if (GalnovoDemoDataPool.ItemGacha_Category == null)
        {

            // This branch can only be reached if the inspector sets the debug category to None.
            // Only FreePoint gets fallback categories; for samurai categories ItemGacha_Category
            // stays null, and the warning below is logged either way.
            if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.None)
            {
                Samurai.Debug.LogError("error : GalnovoDemoDataPool.eGachaCategory.None:");
            }
            else if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint)
            {
                GalnovoDemoDataPool.ItemGacha_Category = m_debugFreePointPrizeCategoryList;
            }
            Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.ItemGacha_Category is not found");
        }

        if (GalnovoDemoDataPool.ItemGacha_ItemId == null)
        {
            // Single and continuous samurai draws share the 16-id list, FreePoint gets the 10-id
            // list, and any other category leaves the ids null.
            switch (GalnovoDemoDataPool.Gacha_Category)
            {
                case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
                    GalnovoDemoDataPool.ItemGacha_ItemId = m_debugSamuraiGachaPrizeIdList;
                    break;
                case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
                    GalnovoDemoDataPool.ItemGacha_ItemId = m_debugSamuraiGachaPrizeIdList;
                    break;
                case GalnovoDemoDataPool.eGachaCategory.FreePoint:
                    GalnovoDemoDataPool.ItemGacha_ItemId = m_debugFreePointGachaPrizeIdList;
                    break;
                default:
                    break;
            }
            Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.ItemGacha_ItemId is not found");
        }

        if (GalnovoDemoDataPool.ItemGacha_IsNew == null)
        {
            GalnovoDemoDataPool.ItemGacha_IsNew = debugItemIsNewList;
            Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.ItemGacha_IsNew is not found");
        }

        // All filling happens before this single yield, so a caller waiting on Init sees the pool
        // ready once it finishes.
        yield return null;
    }
}
