/*
 * Drives one goods slot of the medal store. createArray loads the
 * UI/Home/UIFacilityMedalStoreGoods bundle once and instantiates one controller per array slot.
 * Awake then finds the button and price sprite, and Start marks initialization as ended. SetUp
 * stores an item-and-store record, fills the name, limit, price, icon, badge, held count and end
 * time, and finishes with SetPossible, which sets the button mode and price colour from the stored
 * price and the player's balance. SoldOut refreshes that state and shows the sold-out mark, and
 * Update latches presses into the flag PressGoods returns.
 */
using System.Collections;
using System.Linq;
using Samurai.UI;
using UnityEngine;
using Samurai.App.Common;
using System;
using Samurai.App;

namespace Samurai.App.Home
{
    /// <summary>
    /// メダルストアの中身要素UIコントローラ
    /// </summary>
    public class cPrefabControllerHomeUIFacilityMedalStoreGoods : aPrefabController
    {
        // UIコントロールインデクサ
        private cMbUIControlIndexer m_Indexer = null;

		// 商品
		private cMbUIControlButton m_PressGoods = null;
		/// <summary>
		/// Set on a Release state and cleared only on a Passive state, so it stays true across
		/// frames in any other state.
		/// </summary>
		private bool m_pressGoods = false;
        public bool PressGoods() { return m_pressGoods; }

		// アイテムデータ
		private cFacilityMedalStore.cItemAndStoreParam m_ItemData = null;

		// 値段
		private int m_Price = 0;

		// 通貨の画像
		private UISprite m_PriceSprite = null;

		// 所持できる通貨
		private int m_HaveCurrency = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cPrefabControllerHomeUIFacilityMedalStoreGoods( aSceneController parentScene ) : base( parentScene )
        {
        }

        /// <summary>
        /// 同時に複数アセットの取得開始します
        /// </summary>
        public static IEnumerator createArray( aSceneController parentScene, cPrefabControllerHomeUIFacilityMedalStoreGoods[] array )
        {
            // A null or empty array returns before any bundle is loaded.
            if ( array == null ) yield break;
            if ( array.Length == 0 ) yield break;

            cResourceManager rm = parentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIFacilityMedalStoreGoods", false );

            while ( ab.IsLoading ) yield return null;

            // Every slot is overwritten with a new controller, so existing entries are replaced.
            // All of them share the single loaded bundle, which is unloaded once after the loop.
            for ( int i = 0; i < array.Length; ++i )
            {
                array[i] = new cPrefabControllerHomeUIFacilityMedalStoreGoods( parentScene );
                rm.InstantiatePrefabUI( ab.Object, array[i] );
            }

            ab.Unload( false );
        }

		/// <summary>
		/// 子供化
		/// </summary>
		public void SetChild ( aPrefabController prefab )
		{
			// The child prefab's object is reparented under the Thumbnail object and placed at its
			// local origin at unit scale.
			GameObject imageObj = m_Indexer.getGameObject( "Thumbnail" );
			this.AddChildPrefabController( prefab );
			prefab.Object.transform.parent = imageObj.transform; 
			prefab.Object.transform.localPosition = Vector3.zero; 
			prefab.Object.transform.localScale = Vector3.one; 
		}

        /// <summary>
        /// 表示をセット
        /// </summary>
		public void SetUp ( cFacilityMedalStore.cItemAndStoreParam itemData, Common.cTime nowtime )
		{
			// The record is kept because UpdateShow, SetPossible and SoldOut read it later, so
			// SetUp must run before any of them.
			m_ItemData = itemData;
			cItem item = itemData.item;

			// 値段
			m_Price = 0;

			// 持てる通貨量
			m_HaveCurrency = this.GetHaveCurrency( ( eCurrency )itemData.currency );

			// 非表示のテキスト
			string name = Text.Get( "HomeFacilityNoArrival" );
			// With a null item, name, num and price keep the no-arrival text, limitQuantity stays
			// empty, m_Price stays 0, and the badge and icon are left untouched.
			string num = Text.Get( "HomeFacilityNoArrival" );
			string price = Text.Get( "HomeFacilityNoArrival" );
			string limitQuantity = string.Empty;
			bool isShortage = false;

			if ( item != null )
			{
				// If the store has an info entry for the record's id, its name replaces the item's
				// own name.
				cFacilityMedalStore.cInfo info = cGameManager.GetInstance().ParamManager.MedalStore.getInfo( itemData.id );
				name = info == null ? item.Name : info.Name;

				// A buyableCount of zero or more fills the limit format, so 3 gives that text with
				// 3. A negative count shows the no-arrival text held in num.
				limitQuantity = ( m_ItemData.buyableCount >= 0 ? string.Format( Text.Get( "HomeFacilityMedalStoreLimitCount" ), m_ItemData.buyableCount.ToString() ) : num );
				
				m_Price = m_ItemData.price;
				price = m_Price.ToString();

				// Example: holding 80 of the currency with a price of 100 marks a shortage, so the
				// price is written with the pink format.
				isShortage = m_HaveCurrency < m_Price;

				this.UpdateShow();

				// 金銭アイコンセット
				m_PriceSprite.spriteName = this.GetCurrencyImageName( ( eCurrency )m_ItemData.currency );

				// バッチ表示
				bool enableBadge = ( item.Category == eItemCategory.Equip && ParamManager.Player.SamuraiList.Any( x => x.isNeedEquipItem( ( eEquipItem )item.ID ) ) );
				// The badge shows only for equip items that at least one samurai in the player's
				// list reports as needed. Items of other categories hide it.
				GameObject badge = m_Indexer.getGameObject( "Badge" );
				CSTransform.SetSafeActive( badge, enableBadge );
			}

			// 表示終了日時
			this.SetDisplayEndAt( new cTime( m_ItemData.endAt ), nowtime );

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", delegate( UILabel text )
			{
				text.text = name;
			} );

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Quantity", delegate( UILabel text )
			{
				text.text = limitQuantity;
			} );

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Num", delegate( UILabel text )
			{
				// 足りない場合はピンクに
				if ( isShortage ) text.text = string.Format( Text.Get( "HomePharmacyNumPink" ), price );
				else text.text = price;
			} );

            // SetPossible runs last and writes the Num label again from m_Price and
            // m_HaveCurrency, using the HomeFacilityMarketNumPink format when there is a shortage.
            this.SetPossible();
		}

		/// <summary>
		/// 表示更新
		/// </summary>
		public void UpdateShow () 
        {
            // 所持数が存在しないものは表示しない
			if ( m_ItemData.item.Category == eItemCategory.ItemPack ) 
            {   // パックは非表示
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "HasQuantity", delegate( UILabel text )
				{
					text.text = Text.Get( "HomeFacilityMedalStoreUnCountPack" );
				} );
			} 
            else 
            {
                // Reads m_ItemData.item directly, so the stored record must hold an item, as it
                // does inside SetUp's item branch.
                int num = GameManager.ParamManager.Player.GetHaveCount( m_ItemData.item );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "HasQuantity", delegate( UILabel text )
				{
                    text.text = num.ToString();
				} );
			}

		}

		/// <summary>
		/// 表示終了日時を表示する
		/// </summary>
		public void SetDisplayEndAt ( Common.cTime endat, Common.cTime nowtime )
		{
			// d, h and m are the span's day, hour and minute components, not totals. For example,
			// 2 days 5 hours shows the day format with 2.
			TimeSpan ts = nowtime.diff( endat );

			int d = ts.Days;
			int h = ts.Hours;
			int m = ts.Minutes;

			string text;

			// 終了してしまっていたら
			if ( nowtime.compare( endat ) <= 0 ) text = string.Format( Text.Get( "HomeFacilityMedalStoreLimitTimeMinutes" ), 0 );
            // 今はまだやってる
			else if ( d > 99 ) text = string.Empty;
			else if ( d > 0 ) text = string.Format( Text.Get( "HomeFacilityMedalStoreLimitTimeDay" ), d );
			else if ( h > 0 ) text = string.Format( Text.Get( "HomeFacilityMedalStoreLimitTimeHour" ), h );
			else text = string.Format( Text.Get( "HomeFacilityMedalStoreLimitTimeMinutes" ), m );

            UILabel timeLabel = m_Indexer.getComponent<UILabel>( "Time" );

            if ( text == string.Empty )
            {
                CSTransform.SetSafeActive( timeLabel.gameObject, false );
            }
            else
            {
                CSTransform.SetSafeActive( timeLabel.gameObject, true );
                timeLabel.text = text;
            }
		}

		/// <summary>
		/// 売り切れ
		/// </summary>
		public void SoldOut ()
		{
			this.UpdateShow();
            this.SetPossible();

			GameObject soldOut = m_Indexer.getGameObject( "SoldOut" );

			// ソールドアウト表示
			CSTransform.SetSafeActive( soldOut, true );
		}

        /// <summary>
        /// 購入できるかどうかを表示
        /// </summary>
        public void SetPossible ()
        {
            // Only a buyableCount of exactly zero blocks the button. A negative count keeps it
            // active, and a shortage of currency does not change the mode.
            bool isBuy = true;

			// 空データ
			if ( m_ItemData.item == null ) 
            {
				// ボタン無効
                m_PressGoods.Mode = eBtnInputMode.Disable;
			} 
            else 
            {
				if ( m_ItemData.buyableCount == 0 ) isBuy = false;

                m_PressGoods.Mode = ( isBuy ? eBtnInputMode.Active : eBtnInputMode.Block );
			}

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Num", delegate( UILabel text )
			{
				// 足りない場合はピンクに
				if ( m_HaveCurrency < m_Price ) text.text = string.Format( Text.Get( "HomeFacilityMarketNumPink" ), m_Price );
				else text.text = m_Price.ToString();
			} );
        }

        /// <summary>
        /// 覚醒時に呼ばれます。
        /// </summary>
        public override void Awake()
        {
            m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_PressGoods = m_Indexer.getUIController<cMbUIControlButton>( "Button" );
            m_PriceSprite = m_Indexer.getComponent<UISprite>( "PriceSprite" );

			this.ShowInit();
        }

        /// <summary>
        /// 開始時に呼ばれます。
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            // No press is read before initialization ends or while IsPlaying is true.
            if ( IsInitialize == false ) return;
            if ( IsPlaying ) return;

            if ( m_PressGoods.State == eBtnState.Release ) m_pressGoods = true;
            if ( m_PressGoods.State == eBtnState.Passive ) m_pressGoods = false;
        }

		/// <summary>
		/// 通貨の画像のファイル名
		/// </summary>
		private string GetCurrencyImageName ( eCurrency currency )
		{
			// An unknown currency gives an empty sprite name, and GetHaveCurrency returns 0 for
			// it, so any positive price counts as a shortage.
			switch ( currency )
			{
			case eCurrency.Medal:	return "co_i_medal";
			case eCurrency.Money:	return "co_i_money";
			case eCurrency.Gem:		return "co_i_moneystone";
			default:				return string.Empty;
			}
		}

		/// <summary>
		/// 取引できる金銭数を取得する
		/// </summary>
		private int GetHaveCurrency ( eCurrency currency )
		{
			switch ( currency )
			{
			case eCurrency.Medal:	return GameManager.ParamManager.Player.Medal;
			case eCurrency.Money:	return GameManager.ParamManager.Player.Money;
			case eCurrency.Gem:		return GameManager.ParamManager.Player.Gem;
			default:				return 0;
			}
		}
    }
}
