namespace Samurai.App.Home
{
    using Common;
    using Network;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Medal store (exchange): the server's shop list (banners), the goods of the chosen shop and
    /// buying some of them for medals, money or gems. Bought goods may go to the present box.
    /// Facility block: amount table, then u16 n and n x (u16 goods ID, str name, str detail), the
    /// display texts of goods (goods without a row use their item's name).
    /// </summary>
    public class cFacilityMedalStore : cFacilityBase
    {
        /// <summary>Display texts of one goods ID.</summary>
        public class cInfo
        {
            public string Name;
            public string Detail;
        }

        /// <summary>One goods of the chosen shop.</summary>
        public class cItemAndStoreParam
        {
            public uint id;
            public cItem item;
            /// <summary>How many more can be bought (-1 = no limit).</summary>
            public int buyableCount;
            public int price;
            /// <summary>eCurrency of the price.</summary>
            public int currency;
            public string endAt;
            /// <summary>Contents of an item pack.</summary>
            public cItemParam[] detailItems;

            public cItemAndStoreParam(cFacilityShopItemParam param)
            {
                this.id = param.ID;
                this.item = new cItem((eItemCategory)param.ItemCategory, param.ItemID, (int)param.ItemCount);
                this.buyableCount = param.Count;
                this.price = param.Price;
                this.currency = param.Currency;
                this.endAt = param.EndAt;
                this.detailItems = param.DetailItems ?? new cItemParam[0];
            }
        }

        private Dictionary<uint, cInfo> m_Info;
        private cFacilityShopParam[] m_ShopList;
        private cFacilityShopItemParam[] m_Stock;
        private int m_PresentCount;
        private bool m_IsBuy;

        public cFacilityMedalStore() : base(eFacility.None)
        {
            this.m_Info = new Dictionary<uint, cInfo>();
            this.m_ShopList = new cFacilityShopParam[0];
            this.m_Stock = new cFacilityShopItemParam[0];
        }

        public override void load(cBinaryReader reader)
        {
            this.loadAmountTable(reader);
            this.m_Info.Clear();
            int n = reader.getUShort();
            for (int i = 0; i < n; i++)
            {
                uint id = reader.getUShort();
                cInfo info = new cInfo();
                info.Name = reader.getString();
                info.Detail = reader.getString();
                this.m_Info[id] = info;
            }
        }

        /// <summary>Display texts of goods id (null when the item's own name is used).</summary>
        public cInfo getInfo(uint id)
        {
            cInfo info;
            this.m_Info.TryGetValue(id, out info);
            return info;
        }

        public IEnumerator syncShopList()
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.getFacilityShopList(this));
        }

        /// <summary>Goods of shop id.</summary>
        public IEnumerator syncStock(int id)
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.getFacilityShopItem(this, id));
        }

        /// <summary>Buys count of the goods in slot.</summary>
        public IEnumerator buy(int slot, int count)
        {
            this.m_IsBuy = false;
            this.m_PresentCount = 0;
            if (slot < 0 || slot >= this.m_Stock.Length)
            {
                yield break;
            }
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.buyFacilityShopItem(this, this.m_Stock[slot], count));
            this.m_IsBuy = server.ResponseCode == eApiResponseCode.OK;
        }

        /// <summary>Goods from the server; presentCount goods went to the present box.</summary>
        public void setStock(cFacilityShopItemParam[] items, int presentCount)
        {
            if (items != null)
            {
                this.m_Stock = items;
            }
            this.m_PresentCount = presentCount;
        }

        /// <summary>Goods of slot for the screens.</summary>
        public cItemAndStoreParam getStoreDataOfStock(int slot)
        {
            return new cItemAndStoreParam(this.m_Stock[slot]);
        }

        public cFacilityShopParam[] ShopList
        {
            get { return this.m_ShopList; }
            set { this.m_ShopList = value ?? new cFacilityShopParam[0]; }
        }

        public int StockMax
        {
            get { return this.m_Stock.Length; }
        }

        /// <summary>The last buy succeeded.</summary>
        public bool IsBuy
        {
            get { return this.m_IsBuy; }
        }

        /// <summary>The last buy sent goods to the present box.</summary>
        public bool IsPresent
        {
            get { return this.m_PresentCount > 0; }
        }
    }
}
