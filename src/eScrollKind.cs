using UnityEngine;



namespace Samurai {
namespace App {
namespace Common {
    /// <summary>
    /// スクロールタイプ
    /// </summary>
    public enum eScrollKind {
        None,				// 無し
        SmithBase,			// 錬成ベース
        SmithMaterial,		// 錬成素材
        WeaponList,			// 武器リスト
        UnitList,			// ユニットリスト
        UnitMaterial,		// 強化素材
		PartyOrganization,	// パーティ編成
		UnitChangeBaseList,	// サムライ種族転生用ベースユニット一覧
		WeaponChangeBaseList,// 武器種族転生用ベース武器一覧
        /// <summary>
        /// Max comes right after the last kind, so its value is the count of kinds; add new kinds
        /// above it.
        /// </summary>
        Max
    }
}
}
}
