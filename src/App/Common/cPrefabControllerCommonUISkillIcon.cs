/*
 * Displays a skill icon for either a samurai skill or a kunoichi skill, whichever was set last.
 * setIcon and setIconData store the data, clear the other kind and start a coroutine that loads
 * the icon atlas from a path built by getIconPath. IsLoading stays true until that load ends.
 * IconID, SkillName and CommandFlavor read the samurai skill first, then the kunoichi skill, and
 * return 0 or an empty string when neither is set. setEmpty clears both and hides the icon, and
 * setGray tints the icon and base together.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

// UI：スキルアイコン.
public class cPrefabControllerCommonUISkillIcon : aPrefabControllerCommonUIActor2DIcon
{
	protected UISprite m_iconSprite;
	protected UISprite m_backSprite;

	private bool m_IsLoading;

	public cPrefabControllerCommonUISkillIcon(aSceneController parentScene) : base(parentScene) { }

	public bool IsLoading {
		get {
			return m_IsLoading;
		}
	}
	public cSamuraiSkillData SkillData {
        get {
            return this.m_SkillData;
        }
    }

	public cKunoichiSkillData SkillDataKunoichi {
        get {
            return this.m_SkillDataKunoichi;
        }
    }

	private cSamuraiSkillData m_SkillData;

	private cKunoichiSkillData m_SkillDataKunoichi;

	public override void Awake()
	{
		// UI構築.
		Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		// Returns before ShowInit when the object has no indexer, which leaves both sprites unset.
		if (indexer == null)
			return;
		m_iconSprite = indexer.getComponent<UISprite>("Icon");
		m_backSprite = indexer.getComponent<UISprite>("Base");

		this.ShowInit();
	}

	public override void Start()
	{
		this.InitializeEnd();
	}

	public override void Update()
	{
		// 初期化チェック.
		if( this.IsInitialize == false ) {
			return;
		}

		// 演出中かチェック.
		if( this.IsPlaying == true ) {
			return;
		}
	}

	protected void setDepth(UISprite sprite, int depth){
		if (sprite) {
			sprite.depth = depth;
		}
	}

	/// <summary>
	/// 深度設定.
	/// </summary>
	/// <param name="depth">深度.</param>
	public virtual  void SetDepth(int depth) {
		setDepth (m_backSprite, depth);
		// The icon goes two depth steps above the base so it draws on top. For example,
		// SetDepth(10) puts the base at 10 and the icon at 12.
		setDepth (m_iconSprite, depth + 2);
	}

	/// <summary>
	/// スキルアイコンID取得
	/// </summary>
	/// <value>スキルアイコンID.</value>
	public int IconID {
		get {
			if (m_SkillData != null) {
				return m_SkillData.Icon;
			}
			if (m_SkillDataKunoichi != null) {
				return m_SkillDataKunoichi.Icon;
			}
			return 0;
		}
	}

	/// <summary>
	/// スキル名取得
	/// </summary>
	/// <value>スキル名.</value>
	public string SkillName {
		get {
			if (m_SkillData != null) {
				return m_SkillData.Name;
			}
			if (m_SkillDataKunoichi != null) {
				return m_SkillDataKunoichi.Name;
			}
			return string.Empty;
		}
	}

    /// <summary>
    /// スキル解説取得.
    /// </summary>
    /// <value>スキル解説.</value>
    public string CommandFlavor
    {
        get
        {

        	if (m_SkillData != null) {
        		return m_SkillData.Flavor;
        	}
        	if (m_SkillDataKunoichi != null) {
        		return m_SkillDataKunoichi.Flavor;
        	}

            return string.Empty;
        }
    }

	// スキルアイコン表示更新.
	private void updateSkillIcon(){
		cGameManager.StartCoroutine(this.loadAtlas());
	}

	protected override string getIconPath(int icon){
		// Groups icons into folders of one hundred by integer division. Icon 1234 gives folder
		// 1200 and ".../skill_icon_1200/skill_icon_1234", and icon 57 gives
		// ".../skill_icon_000/skill_icon_057"; the 000 format pads to at least three digits.
		return string.Format ("Actor2D/SkillIcon/skill_icon_{0:000}/skill_icon_{1:000}", icon / 100 * 100,icon );
	}
	private IEnumerator loadAtlas(){
		m_IsLoading = true;
		// Waits for the atlas load for the current IconID. The sprite is swapped only when
		// m_AtlasAsset is set afterwards; otherwise the previous atlas stays.
		yield return cGameManager.StartCoroutine(loadAtlas(IconID));

		if (m_AtlasAsset != null) {
			// サムネをセット

			m_iconSprite.atlas = m_AtlasAsset.UIAtlas;
			m_iconSprite.spriteName =  "icon";

		}
		m_IsLoading = false;
	}

	// アイコン設定.
	public void setIcon(cSamuraiSkillData iconData)
	{
		// Passing the same data object again returns early, so no new atlas load starts. The
		// kunoichi field is cleared so that IconID and the text properties read this data.
		if (m_SkillData == iconData) {
			return ;
		}
		CSTransform.SetSafeActive( m_iconSprite.gameObject, true);
		m_SkillData = iconData;
		m_SkillDataKunoichi = null;
		updateSkillIcon ();
	}

	public void setIconData(cKunoichiSkillData iconData)
	{
		if (m_SkillDataKunoichi == iconData) {
			return ;
		}
		CSTransform.SetSafeActive( m_iconSprite.gameObject, true);
		m_SkillData = null;
		m_SkillDataKunoichi = iconData;
		updateSkillIcon ();
	}

	// アイコン消去.
	public void setEmpty()
	{
		m_SkillData = null;
		m_SkillDataKunoichi = null;

		CSTransform.SetSafeActive( m_iconSprite.gameObject, false);
	}

	// グレー設定.
	public void setGray(bool gray)
	{
		if (gray) {
			// 150/255 is about 0.59 on each color channel, which darkens both sprites equally;
			// white restores the untinted look.
			m_iconSprite.color = new Color (150.0f / 255, 150.0f / 255, 150.0f / 255);
			m_backSprite.color = new Color (150.0f / 255, 150.0f / 255, 150.0f / 255);
		} else {
			m_iconSprite.color = Color.white;
			m_backSprite.color = Color.white;
		}
	}
}
}
