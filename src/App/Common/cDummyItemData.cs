/*
 * Placeholder item data for the shared iItemData interface: the caller supplies the base name and
 * the ID string. The sort number is 0, both bundle names are No000, and every thumbnail value is
 * -1.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	// 忍玉ダミーデータ
	public class cDummyItemData : iItemData
	{
		const string SPIRIT_FILE_NAME = "No";

		string m_DummyIDString; 
		
		public cDummyItemData(string basename, string name)
			:base( basename )
		{
			// Returned as IDtoString, so the identity this item reports is whatever name the
			// caller passed.
			m_DummyIDString = name; 
		} 
		
		public override ushort SortNo 
		{
			get 
			{
				return 0;
			}
		}
		protected override string IDtoString { 
			get { 
				return m_DummyIDString;
			}
		}
		
		protected override string AssetBundleName {
			get { 
				return SPIRIT_FILE_NAME + (0).ToString("000"); 
			}
		}
		protected override string ThumbAssetBundleName {
			get { 
				return SPIRIT_FILE_NAME + (0).ToString("000"); 
			}
		}
		
		public override int ThumbFrac {
			get { 
				return -1; 
			}
		}
		
		public override int IDtoIntThumb {
			get { 
				return -1; 
			}
		}
		
		public override int category {
			get { 
				return -1; 
			}
		}
		
		public override int IDMaxThumb {
			get { 
				return -1; 
			}
		}
	} // class
}
