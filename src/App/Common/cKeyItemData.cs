/*
 * Key item master record holding ID, name and rarity, loaded from a binary reader. The name comes
 * from a text key built on the ID, and the asset bundle names are derived from the ID.
 */
using UnityEngine;

namespace Samurai.App.Common {
/// <summary>
/// キーアイテムデータ
/// </summary>
public class cKeyItemData : iItemData{


	/// <summary>
	/// Reported as IDMaxThumb.
	/// </summary>
	public static int Count = 51;

	private eKeyItem m_ID;				//!< 管理ID.
	private string m_Name;				//!< 名称.
	private eRare m_Rare;				//!< レアリティ.
	
	public cKeyItemData() : base("KeyItem")
	{
	}
	
	protected override string IDtoString
	{
		get{
			// Uses the enum's member name, not a zero-padded number.
			return m_ID.ToString();
		}
	}
	
	protected override string AssetBundleName
	{
		get{
			// Groups IDs by tens, so ID 37 falls in the bundle "No030".
			return string.Format( "No{0:000}", ((int)m_ID/10*10) );
		}
	}
	
	protected override string ThumbAssetBundleName
	{
		get{
			return string.Format( "No{0:000}", ((int)m_ID/ThumbFrac*ThumbFrac) );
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
			return (int)ID;
		}
	}
	
	public override int category{
		get{ return (int)eItemCategory.Key; }
	}
	
	public override int IDMaxThumb{
		get{
			return Count;
		}
	}
	
	/// <summary>
	/// キーアイテムの管理ID.
	/// </summary>
	public eKeyItem	ID {
		get{ return this.m_ID; }
	}
	public string	Name {
		get{ return this.m_Name; }
	}
	public eRare	Rare {
		get{ return this.m_Rare; }
	}
	public void load(  eKeyItem id, cBinaryReader reader )
	{
		m_ID = id;
		m_Name = Text.Get( string.Format( "CommonKeyItemName{0:000}", (int)this.m_ID ) );

		// Each record is four bytes: one rarity byte, then three bytes read and discarded so the
		// reader lands on the next record.
		m_Rare = (eRare)reader.getByte();

		// 不要な3byteを飛ばす
		reader.getByte();
		reader.getByte();
		reader.getByte();
	}
}

}
