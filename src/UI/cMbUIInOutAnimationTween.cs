/*
 * Plays groups of NGUI tweeners found on this object and on the objects the recursive helper
 * visits from it, and reports when they end. Awake wraps every UITweener whose tweenGroup is in
 * m_monitoringGroup in a cInOutTweenMonitor, indexes them by group and disables them, then may
 * push the hide groups to their end. Play starts the matching monitors and launches one EndWait
 * coroutine per call. m_playCounter counts the open calls, and the last EndWait to end clears
 * m_play and calls FinishAnim.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using Samurai.App;

namespace Samurai.UI {

  [AddComponentMenu("Samurai/InOutAnimation/Tween")]
  public class cMbUIInOutAnimationTween : aMbUIInOutAnimation {

    private const int DEFAULT_SHOW_GROUP = 100;

    private const int DEFAULT_HIDE_GROUP = 101;

    /// <summary>
    /// Goes up by one for each Play call that started at least one tween; each EndWait takes one
    /// off.
    /// </summary>
    private int m_playCounter = 0;

    /// <summary>
    /// Only groups listed here are indexed, so a show or hide group missing from this list makes
    /// Play find nothing.
    /// </summary>
    [SerializeField]
    private int[] m_monitoringGroup = new int[] {
      DEFAULT_SHOW_GROUP,
      DEFAULT_HIDE_GROUP,
    };

    private Dictionary<int, List<cInOutTweenMonitor>> m_List = new Dictionary<int, List<cInOutTweenMonitor>>();

    [SerializeField]
    private int[] m_showGroup = new int[] {
      DEFAULT_SHOW_GROUP,
    };

    [SerializeField]
    private int[] m_hideGroup = new int[] {
      DEFAULT_HIDE_GROUP,
    };

    /// <summary>
    /// With Awake or Start, StartInitialize runs on each hide group at that point; None skips it.
    /// </summary>
    [SerializeField]
    private eInitializedTiming m_InitializedTiming = eInitializedTiming.Awake;
    private enum eInitializedTiming {
      None,
      Awake,
      Start,
    };

    public float TimeOut { get; set; }

    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
      base.Awake();

      // Zero or below disables the timeout in EndWait.
      TimeOut = -1;

      cUtility.GameObjectRecursiveProcessFromParent(
        gameObject,
        delegate(GameObject o) {
          UITweener[] components = o.GetComponents<UITweener>();
          
          foreach ( UITweener com in components) {
            List<cInOutTweenMonitor> list = null;
            bool monitoring = false;
            foreach (int group in m_monitoringGroup) {
              // Tweeners in other groups are left as they are and are never played from here.
              if(group == com.tweenGroup) {
                monitoring = true;
                break;
              }
            }

            if(monitoring) {
              if ( !m_List.TryGetValue( com.tweenGroup, out list ) ) {
                list = new List<cInOutTweenMonitor>();
                m_List.Add( com.tweenGroup, list );
              }
            
              // Each tweener gets its own monitor, so an object with two tweeners in one group
              // appears twice in the list.
              cInOutTweenMonitor io = new cInOutTweenMonitor( o );
              io.attach( com );
              list.Add( io );
              com.enabled = false; // 初期待機中なのでDisabled
            }
          }
        });

      // 起動処理の指定タイミングなら初期化する。
      if (m_InitializedTiming == eInitializedTiming.Awake) {
        foreach ( int group in m_hideGroup )
        { // 非表示用のグループを対象にする。インスペクタ上で指定可能。
          StartInitialize(group);
        }
      }

    }

    /// <summary>
    /// Start
    /// </summary>
    public void Start()
    {
      // 起動処理の指定タイミングなら初期化する。
      if (m_InitializedTiming == eInitializedTiming.Start) {
        foreach ( int group in m_hideGroup )
        { // 非表示用のグループを対象にする。インスペクタ上で指定可能。
          StartInitialize(group);
        }
      }
      
      this.StartAnchor();
    }

    private void StartInitialize(int group)
    {
      List<cInOutTweenMonitor> list = null;
      // A group with no indexed tweeners is skipped without error.
      if ( m_List.TryGetValue(group, out list) ) {
        foreach ( cInOutTweenMonitor io in list ) {
          io.setEnd();
        }
      }
    }

    /// <summary>
    /// オブジェクトリストに所属するかどうかを調査します。
    /// </summary>
    private bool isSameObject(
      GameObject[] objs,
      GameObject gameObject
    )
    {
      if (objs == null) {
        // Null means no filter: every monitor counts as a match.
        return true;
      }
      foreach (GameObject obj in objs) {
        if (obj == gameObject) {
          return true;
        }
      }
      return false;
    }
    
    /// <summary>
    /// アニメーションをスタートします
    /// </summary>
    /// <param name="group">再生するグループ</param>
    /// <param name="obj">再生対象を絞るオブジェクト(nullなら全て)</param>
    /// <param name="recursive">対象オブジェクトの子も含めるかどうか</param>
    /// <param name="reset">最初から再生するかどうか</param>
    public void Play(
      int group,
      GameObject obj = null,
      bool recursive = false,
      bool reset = true
      )
    {
      if (!gameObject.activeInHierarchy)
      {
        this.gameObject.SetSafeActive(true);
      }

      bool play = false;

      GameObject[] playObj = null;
      // When obj is given, the filter holds obj alone or, with recursive, every object the helper
      // visits from obj.
      if (obj != null) {
        List<GameObject> objlist = new List<GameObject>();
        if (recursive) {
          cUtility.GameObjectRecursiveProcessFromParent(
            obj,
            delegate(GameObject o) {
              objlist.Add(o);
            });
        } else {
          objlist.Add(obj);
        }

        playObj = new GameObject[objlist.Count];
        int i = 0; 
        foreach (GameObject o in objlist) {
          playObj[i++] = o;
        }
      }
      
      List<cInOutTweenMonitor> list = null;
      if ( m_List.TryGetValue( group, out list ) ) {
        foreach ( cInOutTweenMonitor io in list ) {
          if ((isSameObject(playObj, io.gameObject))
            && (io.gameObject.activeSelf)) {
            io.play(reset);
            play = true;
          }
        }
        if ( play ) {
          // Unity cannot start a coroutine on an inactive object, so in that case the wait runs on
          // cGameManager instead.
          if (gameObject.activeInHierarchy) {
            StartCoroutine( EndWait( group ) );
          } else {
            cGameManager.StartCoroutine( EndWait( group ) );
          }
          m_play = true;
          // Example: StartShowAnim with two show groups that both start raises the counter to 2;
          // FinishAnim runs only when the second EndWait ends.
          ++m_playCounter;
        }
      }
    }
    
    /// <summary>
    /// 表示グループを順次、今の表示が終了してから次の表示を行います
    /// </summary>
    /// <param name="callBack">各グループのアニメーション終了時に呼び出されるコールバック</param>
    /// <param name="delay">show開始までの時間</param>
    /// <returns>IEnumerator</returns>
    public IEnumerator PlayShowGroupSync(Action callBack , float delay = 0f )
    {
      foreach ( int group in m_showGroup ) {
        // The delay is waited before every group, not only the first. callBack must not be null,
        // since it runs after each group.
        yield return new WaitForSeconds( delay );
        this.Play( group );
        while ( this.IsPlaying ) {
          yield return null;
        }
        callBack();
      }

      yield break;
    }

    private IEnumerator EndWait( int group )
    {
      float timer = 0;
      cGameManager mng = cGameManager.GetInstance();
      while ( true )
      {
        if (mng != null)
        {
          if (mng.SceneManager != null)
          {
            if (   mng.SceneManager.CurrentSceneController != null
                && mng.SceneManager.CurrentSceneController.IsDestroy )
            { // 破棄済み。
              // Ends the wait early when the current scene controller is already destroyed; the
              // counter is still decreased afterwards.
              break;
            }
          }
        }

        bool isFinished = true;
        List<cInOutTweenMonitor> list = null;
        if ( m_List.TryGetValue( group, out list ) ) {
          foreach ( cInOutTweenMonitor io in list ) {
            if ( !io.isFinished() ) {
              if ( io.gameObject.activeSelf ) {
                // An unfinished tween holds the group open only while its object is active; one on
                // an inactive object is stopped and no longer counts.
                isFinished = false;
              } else {
                io.stop();
              }
            }
          }
        }
        if ( TimeOut > 0 ) {
          // Uses unscaled time, so the timeout runs while the game is paused. Example: with
          // TimeOut 2, every unfinished tween of the group is stopped after 2 seconds.
          timer += Time.unscaledDeltaTime;
          if ( timer >= TimeOut ) {
            foreach ( cInOutTweenMonitor io in list ) {
              if ( !io.isFinished() ) {
                io.stop();
              }
            }
            isFinished = true;
          }
        }
        if (isFinished)
        {
          // When the counter is already at or below zero, one more frame passes before it is
          // decreased.
          if (m_playCounter <= 0)
          {
            yield return null;
          }
          break;
        }
        yield return null;
      }
      --m_playCounter;
      if ( m_playCounter <= 0 ) {
        m_play = false;
        FinishAnim();
      }
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
      if ( m_play ) {
        // Clamps the counter to zero and finishes whenever m_play is set with no Play call still
        // open.
        if ( m_playCounter <= 0 ) {
          m_playCounter = 0;
          m_play = false;
          FinishAnim();
        }
      }
    }

    /// <summary>
    /// 表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartShowAnim(float delay = 0)
    {
      // The delay argument is not used here; every show group starts in the same frame.
      foreach (int group in m_showGroup)
      {
        this.Play(group);
      }
    }

    /// <summary>
    /// 非表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartHideAnim(float delay = 0)
    {
      foreach (int group in m_hideGroup)
      {
        this.Play(group);
      }
    }

    /// <summary>
    /// アニメーション終了後の呼び出しコールバック
    /// </summary>
    protected override void TweenCallback ()
    {
    }
  }
}
