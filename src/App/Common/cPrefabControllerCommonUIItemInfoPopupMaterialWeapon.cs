/*
 * Builds and fills a popup panel for one weapon: its name, type icon, element icon, a thumbnail,
 * and how many weapons with the same ID the player holds. Create loads the panel prefab. It then
 * loads a thumbnail prefab, parents its controller under an anchor that Awake found, and hands the
 * weapon to SetWeapon. SetWeapon skips work when given the weapon already shown; otherwise it
 * waits for the thumbnail atlas to load before filling the labels. ReleaseAtlas pairs with that
 * atlas load and relies on Create having set up the thumbnail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Common
{

    /// <summary>
    /// Prefabコントローラー : 武器情報
    /// 
    /// Samurai.App.Common.cPrefabControllerCommonUIItemInfoPopupMaterialWeapon
    /// </summary>
    public class cPrefabControllerCommonUIItemInfoPopupMaterialWeapon : aPrefabController
    {
        private const string FMT		= "{0}";

        //--------------------------

		// 武器
		private		cWeapon		m_Weapon;

        // UI全般 -------------------
        private		cMbUIControlIndexer	m_Indexer;

        // UI > 武器情報
        private		UILabel	m_WeaponName;
        private		UISprite m_WeaponType;
        private		UISprite m_WeaponElement;
        /// <summary>
        /// Receives the result of countPossession as plain digits.
        /// </summary>
        private		UILabel	m_Possession;

        private		cPrefabControllerCommonItemThumb	m_Thumb;			//武器のサムネ
        /// <summary>
        /// Anchor inside the panel that Create parents the thumbnail under.
        /// </summary>
        private		GameObject	m_ThumbParent;

        private		cMbUIParallelogramSprite	m_LevelGage;	//アイテムレベルゲージ

        private		UIGrid	m_ParentGrid;

        //--------------------------



        public cPrefabControllerCommonUIItemInfoPopupMaterialWeapon(aSceneController parentScene) : base(parentScene)
        {


        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
			// Every widget is looked up by name through the indexer on the instantiated panel, so
			// these names must match the prefab's indexer entries.
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_WeaponName 	= m_Indexer.getComponent<UILabel>("WeaponName");
			m_WeaponType 	= m_Indexer.getComponent<UISprite>("WeaponType");
			m_WeaponElement = m_Indexer.getComponent<UISprite>("WeaponElement");
			m_Possession 	= m_Indexer.getComponent<UILabel>("Possession");
			m_ThumbParent 	= m_Indexer.getGameObject("ThumbParent");

            this.ShowInit();
        }

        /// <summary>
        /// 初期化完了
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize)
            {
                return;
            }

        }

        //-------------------------



        /// <summary>
        /// 生成
        /// </summary>
        public IEnumerator Create( cWeapon wp, eLayer layer )
        {
            cResourceManager rm = this.ParentScene.ResourceManager;

            // UI
            cAssetBundle this_ab = rm.Load( "UI/Common/UIItemInfoPopupMaterialWeapon" );
            // Yields one frame at a time until the bundle finishes loading; its Object is used
            // only after this.
            while( this_ab.IsLoading )	{ yield return null; }

            rm.InstantiatePrefabUI( this_ab.Object, this, layer );

            // サムネ
            {
                cAssetBundle ab = rm.Load("UI/Common/ItemThumb");
                while(ab.IsLoading){ yield return null; }

                // コントローラー生成
                m_Thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);

                // GameObject生成
                rm.InstantiatePrefabUI(ab.Object, m_Thumb, layer);
                ab.Unload(false);
                {
                    this.AddChildPrefabController(m_Thumb);
                    // Parents the thumbnail under m_ThumbParent, then resets local position and
                    // scale so it sits at the anchor's origin at unit size.
                    m_Thumb.setRootObject( m_ThumbParent, false );
                    m_Thumb.Object.transform.localPosition = Vector3.zero;
                    m_Thumb.Object.transform.localScale = Vector3.one;

                }
            }

            // The panel bundle is unloaded only after the thumbnail step has finished.
            this_ab.Unload(false);

            // The thumbnail is display-only here, so button input is turned off.
            m_Thumb.setButtonMode( eBtnInputMode.NoInput );

            //--------

			// 武器
			cWeapon weapon = wp;
			// Clearing m_Weapon makes SetWeapon's same-weapon check fail for any non-null weapon,
			// so the first call fills the panel; a null wp still equals null and leaves the panel
			// unfilled.
			m_Weapon = null;
            yield return cGameManager.StartCoroutine( this.SetWeapon( weapon ) );


 
        }

        //SET 武器
        IEnumerator SetWeapon( cWeapon weapon )
        {
            if ( weapon == m_Weapon )
            {
                yield break;
            }
            m_Weapon = weapon;

            //-------
            // モデルのセット
            m_Thumb.setWeapon( weapon, false, eItemThumbType.Simple );
            // The labels below are set only after this atlas load completes.
            yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());

            // アイテム名
            m_WeaponName.text	= weapon.Data.Name;

			// 武器タイプ
			m_WeaponType.spriteName		= Utility.getWeaponTypeIconName( weapon.Type );

			// 属性
			m_WeaponElement.spriteName	= Utility.getElementIconName( weapon.ElementTrue );

            // 所持数
			m_Possession.text			= countPossession( weapon ).ToString();
        }


 
		/// <summary>
		/// Counts entries in the player's weapon list whose Data.ID equals this weapon's, skipping
		/// null entries; the weapon itself counts if it is in the list. For example, three weapons
		/// of which two share the ID give 2. A null weapon returns 0.
		/// </summary>
		int countPossession( cWeapon weapon )
		{
			if( weapon == null ){ return 0; }
			int count = 0;
			eWeapon id = weapon.Data.ID;

			foreach( cWeapon w in ParamManager.Player.WeaponList )
			{
				if( w == null ) continue;
				if( w.Data.ID != id ) continue;
				++count;
			}

			return count;
		}


		/// <summary>
		/// 非表示
		/// </summary>
		/// <param name="delay">Delay.</param>
		public override void Hide(float delay = 0.0f)
		{
		}


		/// <summary>
		/// 終了
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			// Releases the atlas that SetWeapon loaded through m_Thumb, so Create must have run
			// first to set m_Thumb.
			yield return cGameManager.StartCoroutine (m_Thumb.releaseAtlas ());
		}




    }
}
