namespace Samurai.App.Home
{
    using Common;
    using Network;
    using System.Collections;

    /// <summary>
    /// Store (general store) and market (black market) facility: a stock of item slots sent by
    /// the server, each priced in money or gems, a paid stock refresh and the next arrival time.
    /// Facility block: amount table only.
    /// </summary>
    public class cFacilityMarket : cFacilityBase
    {
        /// <summary>Number of stock slots shown by the store and market scenes.</summary>
        public const int SlotMax = 21;

        private cItemStockParam[] m_Stock;
        private string m_UpdateTime;
        private cMarketItemsUpdateParam m_UpdateParam;
        private bool m_Result;

        /// <param name="market">true: the black market, false: the general store.</param>
        public cFacilityMarket(bool market) : base(market ? eFacility.Market : eFacility.Store)
        {
            this.m_Stock = new cItemStockParam[SlotMax];
            this.m_UpdateTime = string.Empty;
        }

        public override void load(cBinaryReader reader)
        {
            this.loadAmountTable(reader);
        }

        /// <summary>Stock and next arrival time from the server (getItemStock).</summary>
        public void setStock(cItemStockParam[] items, string time, cMarketItemsUpdateParam param)
        {
            if (time != null)
            {
                this.m_UpdateTime = time;
            }
            this.setStock(items, param);
        }

        /// <summary>Stock from the server (updateItemStock keeps the arrival time).</summary>
        public void setStock(cItemStockParam[] items, cMarketItemsUpdateParam param)
        {
            if (param != null)
            {
                this.m_UpdateParam = param;
            }
            if (items == null)
            {
                return;
            }
            this.m_Stock = new cItemStockParam[SlotMax];
            foreach (cItemStockParam item in items)
            {
                if (item != null && item.Slot < SlotMax)
                {
                    this.m_Stock[item.Slot] = item;
                }
            }
        }

        public IEnumerator syncStock()
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.getItemStock(this));
            this.m_Result = server.ResponseCode == eApiResponseCode.OK;
        }

        /// <summary>Paid refresh of the stock.</summary>
        public IEnumerator updateStock()
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.updateItemStock(this));
            this.m_Result = server.ResponseCode == eApiResponseCode.OK;
        }

        /// <summary>Buys the item of slot; a bought slot is sold out.</summary>
        public IEnumerator buy(int slot)
        {
            this.m_Result = false;
            cItemStockParam stock = this.getParam(slot);
            if (stock == null || stock.Soldout)
            {
                yield break;
            }
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.buyItemStock(this, (uint)slot, stock.Currency));
            this.m_Result = server.ResponseCode == eApiResponseCode.OK;
            if (this.m_Result)
            {
                stock.Soldout = true;
            }
        }

        private cItemStockParam getParam(int slot)
        {
            return (slot >= 0 && slot < SlotMax) ? this.m_Stock[slot] : null;
        }

        /// <summary>The item of slot, or null when the slot is empty or sold out.</summary>
        public cItem getStock(int slot)
        {
            cItemStockParam stock = this.getParam(slot);
            if (stock == null || stock.Soldout)
            {
                return null;
            }
            return new cItem((eItemCategory)stock.Category, stock.ID, (int)stock.Count);
        }

        public int GetPrice(int slot)
        {
            cItemStockParam stock = this.getParam(slot);
            return (stock != null) ? (int)stock.Price : 0;
        }

        public bool isGemItem(int slot)
        {
            cItemStockParam stock = this.getParam(slot);
            return stock != null && stock.Currency == (int)eShopCurrency.Gem;
        }

        /// <summary>Currency of the paid refresh.</summary>
        public eCurrency GetCurrency()
        {
            if (this.m_UpdateParam == null)
            {
                return eCurrency.Money;
            }
            switch ((eShopCurrency)this.m_UpdateParam.Currency)
            {
                case eShopCurrency.Gem: return eCurrency.Gem;
                case eShopCurrency.Medal: return eCurrency.Medal;
            }
            return eCurrency.Money;
        }

        /// <summary>Cost of the paid refresh.</summary>
        public int GetUpdateCost()
        {
            return (this.m_UpdateParam != null) ? (int)this.m_UpdateParam.Cost : 0;
        }

        /// <summary>Next arrival time (server time string).</summary>
        public string UpdateTime
        {
            get { return this.m_UpdateTime; }
        }

        /// <summary>Whether the last server step succeeded.</summary>
        public bool Result
        {
            get { return this.m_Result; }
        }
    }
}
