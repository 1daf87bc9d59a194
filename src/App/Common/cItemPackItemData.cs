/*
 * Holds one item pack's ID, localized name, flavor and price. It derives from the ID the asset
 * bundle names that iItemData uses to find its assets. load fills it from a binary reader and
 * builds the name and flavor text keys from the ID.
 */
using UnityEngine;

namespace Samurai.App.Common {
/// <summary>
/// アイテムパックデータ.
/// </summary>
public class cItemPackItemData : iItemData{
	
	/// <summary>
	/// Reported as IDMaxThumb; stays 0 unless set elsewhere.
	/// </summary>
	public static int Count = 0;
	private int	m_ID;					//!< データID.
	private string m_Name;				//!< 名称.
	private string m_Flavor;			//!< フレーバーテキスト.
	private int m_Price;				//!< 値段.


	public cItemPackItemData() : base("ItemPack")
	{
	}
	
	/// <summary>
	/// アイテムパックの識別用ID.
	/// </summary>
	public	int	ID {
		get{ return this.m_ID; }
	}
	public	string	Name {
		get{ return this.m_Name; }
	}
	public	string	Flavor {
		get{ return this.m_Flavor; }
	}
	public	int	Price {
		get{ return this.m_Price; }
	}
	
	protected override string IDtoString
	{
		get{
			return string.Format( "No{0:000}", ID );
		}
	}
	
	/// <summary>
	/// Groups IDs by tens: ID 37 gives "No030".
	/// </summary>
	protected override string AssetBundleName
	{
		get{
			return string.Format( "No{0:000}", (ID/10*10) );
		}
	}
	
	/// <summary>
	/// Groups IDs by ThumbFrac (100): ID 137 gives "No100".
	/// </summary>
	protected override string ThumbAssetBundleName
	{
		get{
			return string.Format( "No{0:000}", (ID/ThumbFrac*ThumbFrac) );
		}
	}
	
	public override int ThumbFrac
	{
		get{
			return 100;
		}
	}
	
	public override int IDtoIntThumb
	{
		get{
			return ID;
		}
	}
	
	public override int category
	{
		get{
			return 24; // itemcategory
		}
	}
	
	public override int IDMaxThumb
	{
		get{
			return Count;
		}
	}

	/// <summary>
	/// バイナリリーダーから読み込む.
	/// </summary>
	public void load( int id, cBinaryReader reader )
	{
		m_ID = id;
		m_Name = Text.Get( string.Format( "CommonItemPackItemName{0:000}", this.m_ID ) );
		m_Flavor = Text.Get( string.Format( "CommonItemPackItemFlavor{0:000}", this.m_ID ) );
		// Only the price comes from the reader, one int per pack.
		m_Price	= reader.getInt();
	}
}

}
