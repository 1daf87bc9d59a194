/*
 * Caches the kunoichi bundle for the home flow and loads the thumbnail and mark atlases of the
 * kunoichi and of each deck samurai, all pumped together as pooled coroutines. load first calls
 * unload, waits until every pooled coroutine finishes, then marks the kunoichi bundle Permanently
 * and sets loadEnd. unload releases the atlases through the player's kunoichi and deck before
 * unloading the bundle slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Field
{
  public class cFieldAssetCacheFromHome
  {
    /// <summary>
    /// Created lazily by get and cleared by release.
    /// </summary>
    private static cFieldAssetCacheFromHome m_This;

    
    

    /// <summary>
    /// Single slot; Max, equal to 1, is the array length.
    /// </summary>
    public enum eCache:int
    {
      Kunoichi,

      Max,
    }
    
    cAssetBundle []       m_AssetList;

    bool m_loadEnd;

    
    //==================================================================================================
    public       cFieldAssetCacheFromHome(){}

    public static cFieldAssetCacheFromHome get()
    {
      if(m_This==null) m_This = new cFieldAssetCacheFromHome();
      return m_This;
    }
    public static void release()
    {
      if(m_This!=null) {
        m_This.unload();
        m_This = null;
      }
    }

    // キャッシュ済みか？
    public       bool     Cached{ get{return m_AssetList!=null;} }

    public       bool     loadEnd{ get{return m_loadEnd;} }


    //==================================================================================================
    /*! ロード
     */
    public IEnumerator  load( cResourceManager ResourceManager )
    {
      m_loadEnd       = false;

      unload();

      m_AssetList     = new cAssetBundle[(int)eCache.Max];

      cGameParamManager pm  = cGameManager.GetInstance().ParamManager;
      cDeck             deck = pm.Player.Deck;

      //--------------------------------------------------
      // キャッシュを非同期で読む
      //--------------------------------------------------
      var corList = new ArrayList();
      {
        cKunoichi           data = pm.Player.Kunoichi;
        // The ID is padded to three digits, so ID 7 gives kunoichi_007/kunoichi_007.
        string              number = string.Format("{0:000}", (int)data.ID);
        string              filename = "Actor/Kunoichi/kunoichi_" + number + "/kunoichi_" + number;
        m_AssetList[(int)eCache.Kunoichi] = ResourceManager.Load( filename ,false );
      }
      cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Kunoichi],false ), corList );

      cCoroutine.Pool(pm.Player.Kunoichi.loadThumbAtlas(false), corList );
      cCoroutine.Pool(pm.Player.Kunoichi.loadMarkAtlas(false), corList );
      cCoroutine.Pool(pm.Player.Kunoichi.loadMarkBlurAtlas(false), corList );

      for( int i = 0; i < 5; i++ ) {
        cSamurai      data = deck.getSamurai(i);

        // Empty deck places load no thumbnail atlas.
        if(data == null) continue;
        cCoroutine.Pool(data.loadThumbAtlas(false), corList );
      }

      while(cCoroutine.Run(corList)) yield return null;

      // Flagged only after the bundle has finished loading.
      m_AssetList[(int)eCache.Kunoichi].Permanently = true;
      m_loadEnd = true;
    }

    /// <summary>
    /// The atlas release runs before the null check, so even a cache that never loaded reaches into
    /// the player data through cGameManager.
    /// </summary>
    private         void    unload()
    {
      cGameParamManager pm  = cGameManager.GetInstance().ParamManager;
      cDeck             deck = pm.Player.Deck;
      cKunoichi         k = pm.Player.Kunoichi;
      k.releaseThumbAtlas();
      k.releaseMarkAtlas();
      k.releaseMarkBlurAtlas();
      for( int i = 0; i < 5; i++ ) {
        cSamurai      data = deck.getSamurai(i);

        if(data == null) continue;
        data.releaseThumbAtlas();
      }
        
      if(m_AssetList==null) return;

      for(int i=0; i<(int)eCache.Max; i++){
        if(m_AssetList[i]!=null){
          m_AssetList[i].Unload( false );
          m_AssetList[i] = null;
        }
      }
      // Nulling the array makes Cached false until the next load.
      m_AssetList = null;
      m_loadEnd       = false;
    }

  }

}
