/*
 * Keeps one shared cache of the asset bundles a field scene needs for battle, each stored at its
 * eCache slot: the kunoichi, up to five deck samurai and their weapons, up to two enemies with
 * optional weapons, the battle stage, a shadow and a battle point. load first frees any earlier
 * cache and starts the bundle loads. It pumps them as pooled coroutines in two waves, then loads
 * resources derived from the samurai weapons and the battle demo. The demo waits on a background
 * thread that gathers distinct enemy IDs. reload refills only the two enemy and two enemy-weapon
 * slots and rebuilds the demo, and loadEnd turns true only when either coroutine runs to its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Field
{
  public class cFieldAssetCache
  {
    /// <summary>
    /// Created lazily by get and cleared by release, so every caller of get shares one instance
    /// until release.
    /// </summary>
    private static cFieldAssetCache m_This;

    
    

    /// <summary>
    /// Slot indices into m_AssetList and m_RelatedResource. The numbered members are consecutive,
    /// so code reaches them as Samurai1 + i, Weapon1 + i, Enemy1 + i and EnemyWeapon1 + i (Weapon1
    /// is 6, so deck slot 2 maps to 8). Max is the array length, 18, and not a slot.
    /// </summary>
    public enum eCache:int
    {
      Kunoichi,
      Samurai1,
      Samurai2,
      Samurai3,
      Samurai4,
      Samurai5,
      Weapon1,
      Weapon2,
      Weapon3,
      Weapon4,
      Weapon5,
      Enemy1,
      Enemy2,
      EnemyWeapon1,
      EnemyWeapon2,
      BattleStage,
      Shadow,
      BattlePoint0,

      Max,
    }
    
    cAssetBundle []       m_AssetList;
    /// <summary>
    /// Only the Samurai1 to Samurai5 entries are filled by load, each built from the bundle at the
    /// matching Weapon slot; unload(int) still checks every index.
    /// </summary>
    cActorRelatedResource [] m_RelatedResource;

    /// <summary>
    /// unload sets this to null, and load or reload recreate it before use.
    /// </summary>
    cBattleDemoResource m_BattleDemo = new cBattleDemoResource();

    bool m_loadEnd;

    
    //==================================================================================================
    public       cFieldAssetCache(){}

    public static cFieldAssetCache get()
    {
      if(m_This==null) m_This = new cFieldAssetCache();
      return m_This;
    }
    /// <summary>
    /// Unloads every slot and the demo before dropping the instance, so the next get starts with an
    /// empty cache.
    /// </summary>
    public static void release()
    {
      if(m_This!=null) {
        m_This.unload();
        m_This = null;
      }
    }
    // キャッシュ済みか？
    public       bool     Cached{ get{return m_AssetList!=null;} }
    /// <summary>
    /// Adds a reference to the bundle before handing it out; a slot that was never filled only logs
    /// a warning naming the slot.
    /// </summary>
    public       cAssetBundle   getAssetBundle( eCache id )
    {
      if(m_AssetList[(int)id]==null) Debug.LogWarning("no load! "+id);
      cAssetBundle p = m_AssetList[(int)id];
      p.AddReference();
      return p;
    }

    /// <summary>
    /// Reads as null after unload has cleared m_BattleDemo.
    /// </summary>
    public       Dictionary<string,UnityEngine.Object>    demo{ get{return m_BattleDemo!=null ? m_BattleDemo.demo : null;} }
    public       cBattleDemoResource     BattleDemo{ get{return m_BattleDemo;} }

    public       bool     loadEnd{ get{return m_loadEnd;} }


    //==================================================================================================
    /*! ロード
     */
    public IEnumerator  load( cResourceManager ResourceManager, cFieldData fielddata )
    {
      cGameManager mng = cGameManager.GetInstance();

      m_loadEnd       = false;

      // unload also nulls m_BattleDemo, which is why the next line recreates it.
      unload();
      if(m_BattleDemo==null)   m_BattleDemo = new cBattleDemoResource();

      // Slots whose actor is absent, such as empty deck places or missing enemy parties, stay
      // null.
      m_AssetList     = new cAssetBundle[(int)eCache.Max];

      //--------------------------------------------------
      // リソースを読み込む
      //--------------------------------------------------
      m_RelatedResource = new cActorRelatedResource[(int)eCache.Max];
        
      cGameParamManager pm  = cGameManager.GetInstance().ParamManager;
      cDeck             deck = pm.Player.Deck;
      
      
      eEnemy[] battleDemoEnemyIds = null;
      // Runs on a background thread while the bundle loads proceed. It walks party IDs 0 to 12,
      // reads the five enemy slots of each party that exists, and keeps each ID only the first
      // time it appears, in order met. For example, parties [A,B,A,C,B] and [C,D,A,B,B] give
      // A,B,C,D. The array is read only after battledemoThread reports Done.
      cThread battledemoThread = cThread.Start(()=>{
        var list = new ArrayList();
        for(int i = 0;i < 13;i++){
          var ep = fielddata.getEnemyPartyByID(i);
          if(ep != null){
            for(int j = 0;j < 5;j++){
              var eid = ep.getEnemyID(j);
              bool flag = true;
              foreach(eEnemy id in list){
                if(id == eid){
                  flag = false;
                  break;
                }
              }
              if(flag){
                list.Add(eid);
              }
            }
          }
        }
        battleDemoEnemyIds = new eEnemy[list.Count];
        for(int i = 0;i < battleDemoEnemyIds.Length;i++){
          battleDemoEnemyIds[i] = (eEnemy)list[i];
        }
      });

      //--------------------------------------------------
      // キャッシュを非同期で読む
      //--------------------------------------------------
      var corList = new ArrayList();
      
      // くのいち
      {
        cKunoichi           data = pm.Player.Kunoichi;
        // The ID is padded to three digits, so ID 7 gives kunoichi_007/kunoichi_007.
        string              number = string.Format("{0:000}", (int)data.ID);
        string              filename = "Actor/Kunoichi/kunoichi_" + number + "/kunoichi_" + number;
        m_AssetList[(int)eCache.Kunoichi] = ResourceManager.Load( filename ,false );
      }
      // Queues the wait into corList; the while loop below calls cCoroutine.Run and yields one
      // frame per call until it returns false.
      cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Kunoichi],true ), corList );

      for( int i = 0; i < 5; i++ ) {
        cSamurai      data = deck.getSamurai(i);

        // An empty deck place leaves both its Samurai and its Weapon slot null.
        if(data == null) continue;
        m_AssetList[(int)eCache.Samurai1 + i] = ResourceManager.Load( data.ActorPath ,false );
        cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Samurai1 + i],true ), corList );

        eWeapon             weapon = getWeaponID(data);

        {
          // The weapon value is padded to four digits, so 12 gives weapon_0012/weapon_0012.
          string              number = string.Format("{0:0000}", (int)weapon);
          string              filename = "Actor/Weapon/weapon_" + number + "/weapon_" + number;
          m_AssetList[(int)eCache.Weapon1 + i]    = ResourceManager.Load( filename ,false );
        }
        cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Weapon1 + i],true ), corList );
      }

      while(cCoroutine.Run(corList)) yield return null;

      // Only enemy parties 0 and 1 get actor bundles, from the first enemy of each; a missing
      // party, or one whose first ID is NONE_ENEMY, leaves both its Enemy and EnemyWeapon slots
      // null.
      for( int i = 0; i < 2; i++ ){
        cEnemyParty           ep = fielddata.getEnemyPartyByID(i);
        if(ep != null && ep.getEnemyID(0) != eEnemy.NONE_ENEMY){
          // The enemy object is built here only to read its prefab path and figure data.
          cEnemy              enemy = ep.createEnemy(0,1.0f);
          m_AssetList[(int)eCache.Enemy1 + i]     = ResourceManager.Load("Actor/"+enemy.PrefabNamePath ,false);
          cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Enemy1 + i],true ), corList );

          // A weapon bundle is loaded only for enemies with the AXE figure that name a weapon.
          if(enemy.Data.Figure == eEnemyFigure.AXE && enemy.Data.Figure_weapon != eWeapon.NONE){
            cWeaponData         weapon_data = pm.getWeaponData(enemy.Data.Figure_weapon);
            m_AssetList[(int)eCache.EnemyWeapon1 + i] = ResourceManager.Load( weapon_data.ActorPath ,false );
            cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.EnemyWeapon1 + i],true ), corList );
          }
        }
      }

      // 戦闘背景
      {
        string              filename = fielddata.GetBattleName();
        // The stage is the one load here that passes true as the second argument.
        m_AssetList[(int)eCache.BattleStage]    = ResourceManager.Load( filename,true );
      }
      cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.BattleStage],true ), corList );

      // 影
      m_AssetList[(int)eCache.Shadow]         = ResourceManager.Load( "Actor/Public/shadow/shadow",false  );
      cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Shadow],true ), corList );

      // 敵陣
      m_AssetList[(int)eCache.BattlePoint0]   = ResourceManager.Load("BattlePoint/BattlePoint0a",false);
      cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.BattlePoint0],true ), corList );

      
      // しばらく回す
      while(cCoroutine.Run(corList)) yield return null;

      //--------------------------------------------------
      // 追加のリソースも読む
      //--------------------------------------------------
      for( int i = 0; i < 5; i++ ) {
        // Runs after both waves have finished, so each weapon bundle is loaded before
        // CreateFromAssetBundle reads it. The related resources load one samurai at a time and are
        // stored under the Samurai index, not the Weapon index.
        cSamurai      data = deck.getSamurai(i);

        if(data == null) continue;

        cAssetBundle              asset = m_AssetList[(int)eCache.Weapon1 + i];
        cActorRelatedResource     arr   = cActorRelatedResource.CreateFromAssetBundle(asset);
        yield return cGameManager.StartCoroutine(arr.LoadRelatedResourceAsync(false, null));
        m_RelatedResource[(int)eCache.Samurai1 + i] = arr;
      }
      

      //--------------------------------------------------
      // デモファイル
      //--------------------------------------------------
      while(!battledemoThread.Done) yield return null;
      // Runs only after the thread is Done, so battleDemoEnemyIds is filled.
      yield return mng.Mb.StartCoroutine( m_BattleDemo.load( pm, pm.Player, battleDemoEnemyIds ) );


      // 不要アセットを解放
      cGameManager.UnloadUnusedAssets();
      
      // Set last, so a caller polling loadEnd sees true only after the demo load and
      // UnloadUnusedAssets.
      m_loadEnd = true;
    }

    /*! ロード
     */
    public IEnumerator  reload( cResourceManager ResourceManager, cFieldData fielddata )
    {
      // Refreshes only enemy-dependent data. The player bundles, related resources, stage, shadow
      // and battle point from the last load stay cached. It expects a prior load, since the enemy
      // loads below write into m_AssetList.
      cGameManager mng                = cGameManager.GetInstance();
      cGameParamManager pm            = cGameManager.GetInstance().ParamManager;

      m_loadEnd       = false;

      // The old demo is released here before being replaced, because this path does not go through
      // unload().
      if(m_BattleDemo!=null)   m_BattleDemo.release(false);
      m_BattleDemo    = new cBattleDemoResource();

      //--------------------------------------------------
      // リソースを解放
      //--------------------------------------------------
      if(m_AssetList!=null){
        // unload(int) also clears m_RelatedResource at these indices, which load never fills.
        for(int i=0; i<2; i++) {
          unload((int)eCache.Enemy1+i);
          unload((int)eCache.EnemyWeapon1+i);
        }
      }

      eEnemy[] battleDemoEnemyIds = null;
      // Same distinct-ID scan as in load, run again because the field data may now hold different
      // parties.
      cThread battledemoThread = cThread.Start(()=>{
        var list = new ArrayList();
        for(int i = 0;i < 13;i++){
          var ep = fielddata.getEnemyPartyByID(i);
          if(ep != null){
            for(int j = 0;j < 5;j++){
              var eid = ep.getEnemyID(j);
              bool flag = true;
              foreach(eEnemy id in list){
                if(id == eid){
                  flag = false;
                  break;
                }
              }
              if(flag){
                list.Add(eid);
              }
            }
          }
        }
        battleDemoEnemyIds = new eEnemy[list.Count];
        for(int i = 0;i < battleDemoEnemyIds.Length;i++){
          battleDemoEnemyIds[i] = (eEnemy)list[i];
        }
      });
      //--------------------------------------------------
      // キャッシュを非同期で読む
      //--------------------------------------------------
      var corList = new ArrayList();
      
      for( int i = 0; i < 2; i++ ){
        cEnemyParty           ep = fielddata.getEnemyPartyByID(i);
        if(ep != null && ep.getEnemyID(0) != eEnemy.NONE_ENEMY){
          cEnemy              enemy = ep.createEnemy(0,1.0f);
          m_AssetList[(int)eCache.Enemy1 + i]     = ResourceManager.Load("Actor/"+enemy.PrefabNamePath ,false);
          cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.Enemy1 + i],true ), corList );

          if(enemy.Data.Figure == eEnemyFigure.AXE && enemy.Data.Figure_weapon != eWeapon.NONE){
            cWeaponData         weapon_data = pm.getWeaponData(enemy.Data.Figure_weapon);
            m_AssetList[(int)eCache.EnemyWeapon1 + i] = ResourceManager.Load( weapon_data.ActorPath ,false );
            cCoroutine.Pool(cCoroutine.IsLoading( m_AssetList[(int)eCache.EnemyWeapon1 + i],true ), corList );
          }
        }
      }
      
      // しばらく回す
      while(cCoroutine.Run(corList)) yield return null;

      while(!battledemoThread.Done) yield return null;
      //--------------------------------------------------
      // デモファイル
      //--------------------------------------------------
      yield return mng.Mb.StartCoroutine( m_BattleDemo.load( pm, pm.Player, battleDemoEnemyIds ) );


      // 不要アセットを解放
      cGameManager.UnloadUnusedAssets();
      
      m_loadEnd = true;
    }
    /// <summary>
    /// With no weapon equipped, the samurai falls back to the 001 weapon of its type; any type not
    /// listed gets Staff001.
    /// </summary>
    private       eWeapon     getWeaponID( cSamurai data )
    {
      if(data.Weapon == eWeapon.NONE){
        // 装備していない場合素の武器を使う
        switch(data.WeaponType){
        case eWeaponType.Sword  : return eWeapon.Sword001;
        case eWeaponType.Axe    : return eWeapon.Axe001;
        case eWeaponType.Spear  : return eWeapon.Spear001;
        case eWeaponType.Bow    : return eWeapon.Bow001;
        case eWeaponType.Gun    : return eWeapon.Gun001;
        default                 : return eWeapon.Staff001;
        }
      }
      return data.Weapon;
    }

    /// <summary>
    /// Does nothing when no cache exists, so m_BattleDemo and m_loadEnd are then left as they are.
    /// Otherwise it clears every slot and the demo, so Cached and demo both read as empty
    /// afterward.
    /// </summary>
    private         void    unload()
    {
      if(m_AssetList==null) return;

      for(int i=0; i<(int)eCache.Max; i++) unload(i);
      m_AssetList = null;

      if(m_BattleDemo!=null)   m_BattleDemo.release(false);
      m_BattleDemo    = null;
      m_loadEnd       = false;
    }

    /// <summary>
    /// Unloads the slot's bundle with false and starts the async unload of its related resource.
    /// Both are then nulled, so a second call on the same index does nothing.
    /// </summary>
    private         void    unload(int index)
    {
      if(m_AssetList[index]!=null){
        m_AssetList[index].Unload( false );
        m_AssetList[index] = null;
      }

      if(m_RelatedResource[index]!=null){
        m_RelatedResource[index].UnloadRelatedResourceAsync();
        m_RelatedResource[index] = null;
      }
    }

  }

}
