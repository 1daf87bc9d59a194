using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// アイテムデータの基底(武器、素材、モバイルアイテムなど).
/// 画像は "Actor2D/種類/バンドル名/ID" 、サムネイルは "Actor2D/種類Thumb/バンドル名/ID" のアトラス。
/// サムネイルのアトラスは参照数で共有し、最後の releaseThumbAtlas で手放す。
/// </summary>
public abstract class iItemData {

	private string m_BaseName;
	private cUIAtlas m_ThumbAtlas = null;
	private int m_ThumbAtlasRefer = 0;

	/// <param name="basename">種類の名前(パスの一部)</param>
	public iItemData( string basename ) {
		m_BaseName = basename;
	}

	/// <summary>
	/// パスに使う ID の文字列.
	/// </summary>
	protected abstract string IDtoString { get; }

	/// <summary>
	/// 画像のアセットバンドル名.
	/// </summary>
	protected abstract string AssetBundleName { get; }

	/// <summary>
	/// サムネイルのアセットバンドル名.
	/// </summary>
	protected abstract string ThumbAssetBundleName { get; }

	/// <summary>
	/// 並び順.
	/// </summary>
	public virtual ushort SortNo { get { return 0; } }

	/// <summary>
	/// 画像のバンドルにまとめる ID の数(0 なら1つずつ).
	/// </summary>
	public virtual int AtlasFrac { get { return 0; } }

	/// <summary>
	/// 画像のバンドル番号に使う ID(負なら画像なし).
	/// </summary>
	public virtual int IDtoInt { get { return -1; } }

	/// <summary>
	/// 画像の ID の最大数.
	/// </summary>
	public virtual int IDMax { get { return 0; } }

	/// <summary>
	/// サムネイルのバンドルにまとめる ID の数(0 なら1つずつ).
	/// </summary>
	public virtual int ThumbFrac { get { return 0; } }

	/// <summary>
	/// サムネイルのバンドル番号に使う ID(負ならサムネイルなし).
	/// </summary>
	public virtual int IDtoIntThumb { get { return -1; } }

	/// <summary>
	/// 種類の番号.
	/// </summary>
	public virtual int category { get { return -1; } }

	/// <summary>
	/// サムネイルの ID の最大数.
	/// </summary>
	public virtual int IDMaxThumb { get { return 0; } }

	/// <summary>
	/// 画像のアトラスのパス.
	/// </summary>
	public string GetAtlasPath() {
		return "Actor2D/" + m_BaseName + "/" + AssetBundleName + "/" + IDtoString;
	}

	/// <summary>
	/// サムネイルのアトラスのパス.
	/// </summary>
	public string GetThumbAtlasPath() {
		return "Actor2D/" + m_BaseName + "Thumb/" + ThumbAssetBundleName + "/" + IDtoString;
	}

	/// <summary>
	/// サムネイルのアトラスを読む(読み込み済みなら参照を増やす).
	/// </summary>
	public IEnumerator loadThumbAtlas( bool DLCDownloadMode = false ) {
		m_ThumbAtlasRefer++;
		if( m_ThumbAtlas == null ) {
			if( !DLCDownloadMode ) {
				cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
				// Only an item with a thumbnail number has a shared thumbnail bundle (money and gems have none).
				if( gabb.HighSpecMode ) {
					if( IDtoIntThumb >= 0 && !gabb.hasItemThumb( this ) ) {
						yield return cGameManager.StartCoroutine( gabb.loadItemThumb( this ) );
					}
				}
			}

			cResourceManager rm = cGameManager.GetInstance().ResourceManager;
			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( GetThumbAtlasPath(), DLCDownloadMode );
			while( sync.IsLoading ) {
				yield return null;
			}
			m_ThumbAtlas = sync.UIAtlas;
			sync.Release();
		}else {
			m_ThumbAtlas.AddReference();
		}
	}

	/// <summary>
	/// 読み込み済みのサムネイルのアトラスの参照を増やす.
	/// </summary>
	public void AddReferenceThumbAtlas() {
		if( m_ThumbAtlas != null ) {
			m_ThumbAtlasRefer++;
			m_ThumbAtlas.AddReference();
		}
	}

	/// <summary>
	/// サムネイルのアトラスの参照を減らす(0 で手放す).
	/// </summary>
	public void releaseThumbAtlas() {
		if( m_ThumbAtlas != null ) {
			if( m_ThumbAtlas.Release() == 0 ) {
				m_ThumbAtlas = null;
				m_ThumbAtlasRefer = 0;
			}
		}
		if( m_ThumbAtlasRefer > 0 ) {
			m_ThumbAtlasRefer--;
			if( m_ThumbAtlasRefer == 0 ) {
				m_ThumbAtlas = null;
			}
		}
	}

	/// <summary>
	/// サムネイルのアトラス.
	/// </summary>
	public UIAtlas getThumbAtlas() {
		return ( m_ThumbAtlas != null ) ? m_ThumbAtlas.UIAtlas : null;
	}

	/// <summary>
	/// サムネイルのアトラスにあるスプライトの大きさ.
	/// </summary>
	public Vector2 getThumbAtlasSize( string key ) {
		return ( m_ThumbAtlas != null ) ? m_ThumbAtlas.GetSize( key ) : Vector2.zero;
	}
}

}
