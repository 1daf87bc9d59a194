using Samurai.App.Common;

/// <summary>
/// ガチャ・合成画面とデモシーンの間のデータ受け渡し（static）
/// 呼び出し側の画面が演出の前に書き込み、デモシーンが読み出す。
/// ItemGacha_* と weaponGacha_* は添字がそろった並列配列（同じ添字が同じ景品）。
/// </summary>
public static class GalnovoDemoDataPool
{
	/// <summary>
	/// ガチャ種別
	/// </summary>
	public enum eGachaCategory
	{
		None = 0,				// 未設定
		SamuraiSingle,			// サムライ単発
		SamuraiContinuity,		// サムライ１０連
		FreePoint,				// 無料ポイント
		SamuraiMulti = SamuraiContinuity,	// サムライ１０連（ガチャ画面での呼び名）
	}

	#region ガチャ
	/// <summary>
	/// 演出するガチャの種別
	/// </summary>
	public static eGachaCategory Gacha_Category = eGachaCategory.None;

	/// <summary>
	/// サムライ・無料ポイントガチャの景品カテゴリー
	/// </summary>
	public static eItemCategory[] ItemGacha_Category = null;
	/// <summary>
	/// サムライ・無料ポイントガチャの景品ID
	/// </summary>
	public static int[] ItemGacha_ItemId = null;
	/// <summary>
	/// サムライ・無料ポイントガチャの初獲得フラグ
	/// </summary>
	public static bool[] ItemGacha_IsNew = null;

	/// <summary>
	/// 武器ガチャの景品カテゴリー
	/// </summary>
	public static eItemCategory[] weaponGacha_Category = null;
	/// <summary>
	/// 武器ガチャの景品ID
	/// </summary>
	public static int[] weaponGacha_ItemId = null;
	/// <summary>
	/// 武器ガチャの初獲得フラグ
	/// </summary>
	public static bool[] weaponGacha_IsNew = null;
	#endregion

	#region サムライ強化
	public static cSamurai SamuraiPowerup_PreParam = null;			// 強化前
	public static cSamurai SamuraiPowerup_NewParam = null;			// 強化後
	public static eSamurai[] SamuraiPowerup_Materials = null;		// 素材
	public static bool SamuraiPowerup_GreatSuccess = false;			// 大成功
	public static bool SamuraiPowerup_IsLevelMax = false;			// レベル上限到達
	public static uint[] SamuraiPowerup_KunoichiIDArray = null;		// 発動したくのいちスキル
	public static eKunoichiSkill SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.None;
	#endregion

	#region サムライ進化
	public static cSamurai SamuraiRarityup_PreParam = null;			// 進化前
	public static cSamurai SamuraiRarityup_NewParam = null;			// 進化後
	public static eSamurai[] SamuraiRarityup_Materials = null;		// 素材
	#endregion

	#region 武器強化
	public static cWeapon WeaponPowerup_PreParam = null;			// 強化前
	public static cWeapon WeaponPowerup_NewParam = null;			// 強化後
	public static eWeapon[] WeaponPowerup_Materials = null;			// 素材の武器ID
	public static cWeapon[] WeaponPowerup_PowerupMaterials = null;	// 素材の武器
	public static bool WeaponPowerup_GreatSuccess = false;			// 大成功
	public static uint[] WeaponPowerup_KunoichiIDArray = null;		// 発動したくのいちスキル
	public static eKunoichiSkill WeaponPowerup_KunoichiSkillID = eKunoichiSkill.None;
	#endregion

	#region 武器進化
	public static cWeapon WeaponProgress_PreParam = null;			// 進化前
	public static cWeapon WeaponProgress_NewParam = null;			// 進化後
	public static eWeaponProgressItem[] WeaponProgress_Materials = null;	// 素材
	#endregion
}
