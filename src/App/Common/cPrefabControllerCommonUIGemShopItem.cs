/*
 * Drives one gem shop entry in the UI. Awake finds the button on the prefab. setItem fills the
 * title, caption, count, campaign banner, icon and price from the management data for the given
 * item, and Pressed reports taps to the owner. setItem also caches the item's purchase category,
 * which callers read through ItemPurchaseCategory without another lookup. setItem looks up its
 * named children through the cMbUIControlIndexer on Object, and takes the price text from the
 * payment instance when there is one.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Common{
    /// <summary>
    /// ジェムショップのアイテム.
    /// </summary>
    public class cPrefabControllerCommonUIGemShopItem : aPrefabController {

        /// <summary>
        /// ボタン.
        /// </summary>
        private cMbUIControlButton m_Button;

        /// <summary>
        /// アイテム.
        /// </summary>
		private ePurchaseShopItem m_Item;

		/// <summary>
		/// Copied from the shop item data in setItem; it keeps its default value until setItem
		/// runs.
		/// </summary>
		private ePurchaseCategory m_ItemPurchaseCategory;
        
		public cPrefabControllerCommonUIGemShopItem(aSceneController parentScene) : base(parentScene) { }

		public ePurchaseShopItem Item{ get{ return m_Item; } }
		public ePurchaseCategory ItemPurchaseCategory{ get{ return m_ItemPurchaseCategory; } }

		/// <summary>
        /// 初期化します.
        /// </summary>
        public override void Awake() {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Button = indexer.getComponent<cMbUIControlButton>("Btn");
            ShowInit();
        }

        /// <summary>
        /// 初期化します.
        /// </summary>
        public override void Start() {
            InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update() {
            if( !IsInitialize ) {
                return;
            }
            if( IsPlaying ) {
                return;
            }
        }
        /// <summary>
        /// ボタンが押されたか.
        /// </summary>
        public bool Pressed {
            // False while Awake has not yet found the button, so this can be polled before
            // initialization.
            get { return m_Button != null && m_Button.Pressed; }
        }
		public void setItem(ePurchaseShopItem item){
			m_Item = item;
			// 名前・説明を設定する.
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			cManagementData mdata = paramManager.ManagementData;
			cShopItemData sdata = mdata.getPurchaseShopItemData(item);
			m_ItemPurchaseCategory = sdata.PurchaseCategory;

			cMbUIControlIndexer inde = Object.GetComponent<cMbUIControlIndexer>();

			UILabel title = inde.getComponent<UILabel>("title");
			UILabel count = inde.getComponent<UILabel>("count");
			UILabel caption = inde.getComponent<UILabel>("caption");		
			UILabel value = inde.getComponent<UILabel>("value");		
			UISprite iconSprite = inde.getComponent<UISprite>("Icon");		
			GameObject fade = inde.getGameObject("fade");
			GameObject cobj = inde.getGameObject("Campaign");

			// Text keys use the item ID padded to three digits; for example, ID 7 gives
			// GemStoreItemTitle007.
			title.text = Text.Get(string.Format("GemStoreItemTitle{0:D3}",sdata.ID));
			caption.text = Text.Get(string.Format("GemStoreItemCaption{0:D3}",sdata.ID));
			count.text = Text.Get(string.Format("GemStoreItemNumber{0:D3}",sdata.ID));

			#region キャンペーン表示切替処理.
			// The banner shows only when a campaign is open and this item is either flagged as a
			// campaign item or has a positive BonusLimit; every other case hides the Campaign
			// object.
			if( paramManager.IsOpenGemBuyCampain() == true){
				// キャンペーン開催中.
				if( sdata.isCampaign || (sdata.BonusLimit > 0)){
					// このアイテムがキャンペーン対象アイテム.
					UILabel campaign_label = inde.getComponent<UILabel>("CampaignLabel");
					campaign_label.text = Text.Get(string.Format("GemStoreItemCampaign{0:D3}",sdata.ID));
					CSTransform.SetSafeActive(cobj,true);

				}else{
					// キャンペーン非対象アイテム.
					CSTransform.SetSafeActive(cobj,false);
				}
			}else{
				// キャンペーンやっていない.
				CSTransform.SetSafeActive(cobj,false);
			}
			#endregion

			#region データが揃ったら表示.
			// The fade object is hidden only after all labels are set, and the icon sprite name is
			// the same for every item.
			CSTransform.SetSafeActive(fade,false);
			iconSprite.spriteName = "gem001";
			value.text = getLocalizedPrice();
			#endregion
		}
        
		private int getValue(){
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			cManagementData mdata = paramManager.ManagementData;
			cShopItemData sdata = mdata.getPurchaseShopItemData(m_Item);
			cMbPayment mp = cMbPayment.getInstance();
			
			if( mp != null){
	            int value = mp.getProductValue(sdata.ProductID);
				if( value > 0){
					return value;
				}
			}
			// 取得できなかった.
			return sdata.RealMoneyCost;
		}

		private string getLocalizedPrice(){
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			cManagementData mdata = paramManager.ManagementData;
			cShopItemData sdata = mdata.getPurchaseShopItemData(m_Item);
			cMbPayment mp = cMbPayment.getInstance();
			
			if( mp != null ){
	            // An empty string from the payment instance counts as no price, the same as a
	            // missing payment instance, so the value label is blank in both cases.
	            string text = mp.getProductLocalizedPrice(sdata.ProductID);
				if( text != string.Empty){
					return text;
				}
			}
			// 取得できなかった.
			return string.Empty;
		}
    }
}
