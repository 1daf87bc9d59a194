/*
 * Holds one shop entry. Its name and text keys are built from a kind and an ID, and its fields are
 * read from a binary record by the loader for its shop. The three loaders differ in label kind and
 * record layout. Each reads its fields in the order of the comment above it, so the reader must be
 * positioned at this entry's record. The remaining properties have public setters, so other code
 * fills them after loading.
 */
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// ショップアイテムデータ (購入ショップ, 宝石ショップ, お金ショップ).
	/// The price, count and opening come from the game server (cManagementData.update*ShopItem).
	/// </summary>
	public class cShopItemData
	{
		private int m_ID;
		private string m_NameLabel;
		private string m_TextLabel;
		private string m_Name;
		private string m_ProductID = string.Empty;

		public cShopItemData()
		{
		}

		public int ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		/// <summary>
		/// The text is looked up on every read, not cached.
		/// </summary>
		public string Text { get { return Samurai.Text.Get(m_TextLabel); } }
		/// <summary>ストアの商品ID (購入ショップ).</summary>
		public string ProductID { get { return m_ProductID; } }
		public bool isCampaign { get; private set; }

		public bool isOpened { get; set; }
		public ePurchaseCategory PurchaseCategory { get; set; }
		public eItemCategory ItemCategory { get; set; }
		public uint ItemID { get; set; }
		public int Unit { get; set; }
		public int ExtraUnit { get; set; }
		public int Limit { get; set; }
		public int BonusLimit { get; set; }
		public int RealMoneyCost { get; set; }
		public int GemCost { get; set; }
		public int GameMoneyCost { get; set; }

		/// <summary>
		/// 武器を売る枠は武器名にする.
		/// </summary>
		public bool needsRename
		{
			// Only weapon entries take the sold item's name.
			get { return ItemCategory == eItemCategory.Weapon; }
		}

		/// <summary>
		/// 売っているアイテムの名前にする (アイテムが無ければ元の名前).
		/// </summary>
		public void rename()
		{
			// An entry with no item category takes the name from its own label again.
			if (ItemCategory == eItemCategory.None)
			{
				m_Name = Samurai.Text.Get(m_NameLabel);
				return;
			}
			// Otherwise the name comes from a cItem built from the category and item ID.
			m_Name = new cItem(ItemCategory, ItemID).Name;
		}

		private void setLabel(string kind, int id)
		{
			m_ID = id;
			// For example, kind "ShopGemItem" with ID 7 gives "ShopGemItemName007" and
			// "ShopGemItemText007".
			m_NameLabel = string.Format("{0}Name{1:000}", kind, id);
			m_TextLabel = string.Format("{0}Text{1:000}", kind, id);
			// The label's name is used until rename is called.
			m_Name = Samurai.Text.Get(m_NameLabel);
		}

		// getString() ProductID, u8 ePurchaseCategory, u8 campaign
		public void loadPurchaseShopData(ePurchaseShopItem id, cBinaryReader reader)
		{
			setLabel("ShopPurchaseItem", (int)id);
			m_ProductID = reader.getString();
			PurchaseCategory = (ePurchaseCategory)reader.getByte();
			// Only a byte equal to 1 marks a campaign; 0, 2 and every other value read as false.
			isCampaign = reader.getByte() == 1;
		}

		// u16 eItemCategory, u16 ItemID, u8 campaign
		public void loadGemShopData(eGemShopItem id, cBinaryReader reader)
		{
			setLabel("ShopGemItem", (int)id);
			ItemCategory = (eItemCategory)reader.getUShort();
			// The 16-bit value is widened to the uint ItemID, so no value is lost.
			ItemID = reader.getUShort();
			isCampaign = reader.getByte() == 1;
		}

		// u16 eItemCategory, u16 ItemID, u8 campaign
		public void loadMoneyShopData(eMoneyShopItem id, cBinaryReader reader)
		{
			setLabel("ShopMoneyItem", (int)id);
			ItemCategory = (eItemCategory)reader.getUShort();
			ItemID = reader.getUShort();
			isCampaign = reader.getByte() == 1;
		}
	}
}
