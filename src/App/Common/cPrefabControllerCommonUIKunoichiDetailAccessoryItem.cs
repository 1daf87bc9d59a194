/*
 * Drives one accessory slot icon on a kunoichi detail screen. It loads its prefab, builds an item
 * thumbnail under a child parent object, and switches overlay images and the hidden button to
 * match the slot's equip state. Awake caches the child objects that SetIconState, SetUnLock and
 * PlayEffect toggle. SetAccessory swaps the thumbnail's item and atlas, while SetIconState and
 * SetUnLock choose between the normal and locked looks. Update turns the hidden button's release
 * into the OnPress flag that callers poll each frame.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiDetailAccessoryItem : aPrefabController
	{
		#region フィールド

		private GameObject m_ThumbParent;	// アクセサリのサムネイルを管理する親オブジェクト
		
		// アイコンに貼り付けるステータスや装備ボタンの画像
		private GameObject m_Fusion;	// "合成"
		private GameObject m_Equip;		// "装備"
		private GameObject m_Filter;	// "フィルター"
		private GameObject m_UnRelease;	// "アンロック"

		private UIPlayTween m_TweenEffect;	// アニメーションをつける際は、このツイーンのプレハブを作る。
		private cMbUIControlButton m_Button;		// 見えてないけどアイコンのボタン
		/// <summary>
		/// Mode the button had in the prefab, read in Awake so SetIconState can restore it after
		/// SetUnLock has disabled the button.
		/// </summary>
		private eBtnInputMode m_ButtonMode;

		private GameObject m_BG_Equip;
		private GameObject m_BG_UnEquip;

		private int m_Slot;						// 枠番号
		private cPrefabControllerCommonItemThumb m_AccessoryThumb;
		/// <summary>
		/// True only during frames in which the hidden button reports Release; recomputed by
		/// Update.
		/// </summary>
		private bool onPress;
		#endregion

		#region プロパティ

		public int Slot
		{
			get { return m_Slot; }
		}


		// 装備しているアクセサリのサムネイル
		public cPrefabControllerCommonItemThumb AccessoryThumb
		{
			get { return m_AccessoryThumb; }
		}


		public bool OnPress
		{
			get { return onPress; }
		}

		#endregion

		#region メソッド

		public cPrefabControllerCommonUIKunoichiDetailAccessoryItem(aSceneController parentScene)
			: base(parentScene)
		{

		}


		/// <summary>
		/// 初期化のコルーチン
		/// </summary>
		/// <param name="root"></param>
		/// <returns></returns>
		public IEnumerator Create(GameObject root, cSynthUtil synthUtil)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Common/UIKunoichiAccessoryItem"); // アクセサリアイテム用プレハブのロード。
			while (ab.IsLoading)
			{
				yield return ab;
			}

			// ロードしたアセットを元に生成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

			// ルートオブジェクトを設定
			setRootObject(root);

			// アセットをアンロード
			ab.Unload();

			//サムネイルの生成
			m_AccessoryThumb = new cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_AccessoryThumb.create(eLayer.UI));
			// m_ThumbParent is cached in Awake, so the thumbnail is parented only after the prefab
			// has been instantiated above.
			m_AccessoryThumb.setRootObject(m_ThumbParent);
		}

		/// <summary>
		/// クノイチの装備アクセサリのアイコンとアトラスをセットする。
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public IEnumerator SetAccessory(cItem item)
		{
			if (m_AccessoryThumb != null)
			{
				// The old atlas is released before the new item is set, so the thumbnail does not
				// hold the previous item's atlas; loadAtlas then fetches the atlas for the new
				// item.
				yield return cGameManager.StartCoroutine(m_AccessoryThumb.releaseAtlas());
				m_AccessoryThumb.setItem(item, eItemThumbType.Simple);
				yield return cGameManager.StartCoroutine(m_AccessoryThumb.loadAtlas());
			}
		}

		/// <summary>
		/// クノイチの枠番のアクセサリ装備状態に基づきアイコンに貼り付けるステータスを切り替える。
		/// </summary>
		/// <param name="kuno"></param>
		/// <param name="slot"></param>
		public void SetIconState(cKunoichi kuno, int slot)
		{
			m_Slot = slot;
			bool bHasAccessory = kuno.IsEquipAccessory(slot);	// アクセサリを装備しているか？
			bool bCanEquip = cSynthUtil.canEquip(kuno, slot);			// 装備できるか？
			bool bCanFusion = cSynthUtil.canSynthEquip(kuno, slot);		// 合成装備できるか？

			CSTransform.SetSafeActive(m_UnRelease, false);
			m_Button.Mode = m_ButtonMode;
			// With an accessory only the equipped background shows. Without one the filter shows,
			// the equip mark shows when canEquip is true, and the fusion mark shows only when
			// equipping is impossible but synthesis equipping is possible: canEquip false with
			// canSynthEquip true shows Fusion.
			CSTransform.SetSafeActive(m_Filter, !bHasAccessory);
			CSTransform.SetSafeActive(m_Equip, bHasAccessory ? false : bCanEquip);
			CSTransform.SetSafeActive(m_Fusion, bHasAccessory ? false : (bCanEquip ? false : bCanFusion));
			CSTransform.SetSafeActive(m_BG_Equip, bHasAccessory);
			CSTransform.SetSafeActive(m_BG_UnEquip, !bHasAccessory);
		}

		/// <summary>
		/// クノイチの枠番がロックされてる時のアイコンのステータスに切り替える。
		/// </summary>
		public void SetUnLock()
		{
			CSTransform.SetSafeActive(m_UnRelease, true);
			// A locked slot disables its own button; SetIconState enables it again.
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_Filter, false);
			CSTransform.SetSafeActive(m_Equip, false);
			CSTransform.SetSafeActive(m_Fusion, false);
			CSTransform.SetSafeActive(m_BG_Equip, false);
			CSTransform.SetSafeActive(m_BG_UnEquip, true);
			if (m_AccessoryThumb != null)
			{
				m_AccessoryThumb.enableButton(false, false);	// サムネイルのタップ判定をOFF
			}
		}

		/// <summary>
		/// タップ出来る状態か？しないか？
		/// </summary>
		/// <param name="enable"></param>
		public void SetIconButtonState(bool enable)
		{
			if (m_AccessoryThumb == null)
			{
				return;
			}
			m_AccessoryThumb.enableButton(enable, enable);	// サムネイルのタップ判定をON/OFF
		}

		/// <summary>
		/// エフェクト再生
		/// </summary>
		public void PlayEffect()
		{
			// The effect object is hidden in Awake, so it is activated before the tween is played.
			CSTransform.SetSafeActive(m_TweenEffect.gameObject, true);
			m_TweenEffect.Play(true);
		}
		
		/// <summary>
		/// Start前に呼ばれます
		/// </summary>
	    public override void Awake()
	    {
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_ThumbParent = indexer.getGameObject("ThumbParent") as GameObject;


			m_Fusion = indexer.getGameObject("Fusion");
			m_Equip = indexer.getGameObject("Equip");
			m_TweenEffect = indexer.getComponent<UIPlayTween>("Effect");
			m_Button = indexer.getComponent<cMbUIControlButton>("Button");
			m_ButtonMode = m_Button.Mode;
			m_Filter = indexer.getGameObject("Filter");
			m_UnRelease = indexer.getGameObject("UnRelease");
			m_BG_Equip = indexer.getGameObject("BG_Equip");
			m_BG_UnEquip = indexer.getGameObject("BG_UnEquip");

			// Overlays start hidden until SetIconState or SetUnLock picks which ones to show.
			CSTransform.SetSafeActive(m_Fusion, false);
			CSTransform.SetSafeActive(m_Equip, false);
			CSTransform.SetSafeActive(m_Filter, false);
			CSTransform.SetSafeActive(m_TweenEffect.gameObject, false);


		    ShowInit();
	    }

		/// <summary>
		/// 最初のUpdate直前に呼ばれます
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム呼ばれます
		/// </summary>
		public override void Update()
		{
			if(!IsInitialize)
			{
				return;
			}
			
			if (IsPlaying)
			{
				return;
			}

			// Skipped before initialization and during show/hide animations, so OnPress keeps its
			// last value in those frames.
			onPress = (m_Button.State == eBtnState.Release);
		}

		#endregion
	}
}
