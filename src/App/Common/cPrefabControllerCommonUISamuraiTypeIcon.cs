/*
 * Shows a samurai's display type as an icon. Create loads the icon prefab, instantiates it on the
 * UI layer, attaches it to a given parent and then releases the loaded asset. Awake looks up the
 * "Type" sprite, which SetType later changes. SetType maps each of five display types to its own
 * sprite name and shows the sprite, and it hides the sprite for any other value. SetType uses
 * m_Type, so it can only run after Awake has filled that field.
 */
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// 侍UIコントローラ.
/// </summary>
public class cPrefabControllerCommonUISamuraiTypeIcon : aPrefabController {

    /// <summary>
    /// UISprite.
    /// </summary>
	private UISprite m_Type;

    /// <summary>
    /// 攻撃スプライト.
    /// </summary>
	private readonly string SPRITE_NAME_ATTACK_TYPE = "sd_type_attacker";

    /// <summary>
    /// 守備スプライト.
    /// </summary>
	private readonly string SPRITE_NAME_DEFENCE_TYPE = "sd_type_defender";

    /// <summary>
    /// 万能スプライト.
    /// </summary>
	private readonly string SPRITE_NAME_UNIVERSAL_TYPE = "sd_type_balancer";

    /// <summary>
    /// 補助スプライト.
    /// </summary>
	private readonly string SPRITE_NAME_SUPPORT_TYPE = "sd_type_enhancer";

    /// <summary>
    /// 回復スプライト.
    /// </summary>
	private readonly string SPRITE_NAME_RECOVERY_TYPE = "sd_type_healer";

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public cPrefabControllerCommonUISamuraiTypeIcon(aSceneController parentScene) : base(parentScene) { }

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		// UIインデクス取得.
		Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		this.m_Type = indexer.getComponent<UISprite>("Type");

		this.ShowInit();
	}

	/// <summary>
	/// アイコン生成
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	public System.Collections.IEnumerator Create(GameObject parent) {
		// 生成
		var resMng = this.ParentScene.ResourceManager;
		// The coroutine waits one frame at a time until the load finishes, so callers must run
		// Create as a coroutine and wait for it before they use the icon.
		var asset = resMng.Load ("UI/Common/UISamuraiTypeIcon", false);
		while (asset.IsLoading) yield return null;
		resMng.InstantiatePrefabUI (asset.Object, this, eLayer.UI);
		CSTransform.SetParentAndResetTransform (this.Object, parent);
		asset.Unload(false);
	}

    /// <summary>
    /// タイプ設定.
    /// </summary>
    /// <param name="samurai">Samurai.</param>
    public void SetType(cSamurai samurai) {
        // Starts empty but is only used in the five matched cases, because the default branch
        // returns before the sprite name is assigned.
        string name = string.Empty;

        // 表示タイプチェック.
        switch (samurai.DispSamuraiType) {
            case eDispSamuraiType.Attack:       name = SPRITE_NAME_ATTACK_TYPE;     break;  // 攻撃タイプ
            case eDispSamuraiType.Defence:      name = SPRITE_NAME_DEFENCE_TYPE;    break;  // 守備タイプ
            case eDispSamuraiType.Universal:    name = SPRITE_NAME_UNIVERSAL_TYPE;  break;  // 万能タイプ
            case eDispSamuraiType.Support:      name = SPRITE_NAME_SUPPORT_TYPE;    break;  // 補助タイプ
            case eDispSamuraiType.Recovery:     name = SPRITE_NAME_RECOVERY_TYPE;   break;  // 回復タイプ
            // Any other display type hides the sprite and keeps its previous sprite name; the
            // return skips both the assignment and the re-activation below.
            default: {
                // それ以外は非表示.
                CSTransform.SetSafeActive(this.m_Type.gameObject, false);
            }
            return;
        }

        m_Type.spriteName = name;

        // The sprite is activated again here because an earlier call with an unmatched type may
        // have hidden it. For example, a Recovery samurai set after an unmatched one becomes
        // visible with "sd_type_healer".
        CSTransform.SetSafeActive(this.m_Type.gameObject, true);
    }

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	} 

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update () {
		// 初期化チェック.
		if( this.IsInitialize == false ) {
			// Update only checks the initialization and playing state; the icon changes only
			// through SetType.
			return;
		}

		// 演出中かチェック.
		if( this.IsPlaying == true ) {
			return;
		}
	}
}
}
