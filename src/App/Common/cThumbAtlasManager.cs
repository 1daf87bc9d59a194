/*
 * Runs as a coroutine that throttles loading and releasing thumbnail atlases for registered
 * thumbnail controllers. Controllers raise the LoadRequest, ReleaseRequest or ExtraRelease flags.
 * Each frame, execute clears those flags, pools the matching loadAtlas or releaseAtlas coroutines
 * and runs them to completion before the next pass. Thumbs that scroll out are queued and released
 * oldest first only once the count exceeds MaxCount, so scrolling back avoids a reload. finish
 * stops the loop and waits until every registered thumb has been force-released.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// サムネイルアトラスの読み込みと解放を管理します
    /// </summary>
    public class cThumbAtlasManager
    {
        /// <summary>
        /// 最大値をはかる用
        /// </summary>
        public int MaxCount = 20;

        public int m_LoadRequestLimit = 12;


        /// <summary>
        /// Reset to 0 at the start of every pass of execute.
        /// </summary>
        public int LoadRequestCount { get; set; }

        public int LoadRequestLimit { get { return m_LoadRequestLimit; } set { m_LoadRequestLimit = value; } }

        private bool m_Loop   = false;

        private bool m_Finish = false;

        /// <summary>
        /// Incremented when a load is pooled and decremented when a queued release is pooled. The
        /// trimming loop compares it with MaxCount.
        /// </summary>
        private int m_Count   = 0;

        /// <summary>
        /// Registered thumbs whose flags are checked every pass.
        /// </summary>
        private ArrayList m_List    = new ArrayList();

        /// <summary>
        /// FIFO queue of thumbs that are off screen but still loaded.
        /// </summary>
        private ArrayList m_ReleaseList = new ArrayList();
        
        /// <summary>
        /// Null thumbs are ignored. The back-reference to this manager is set so the thumb can
        /// reach it.
        /// </summary>
        public void add(iPrefabControllerCommonThumb thumb, Collider collider)
        {
            if ( thumb != null )
            {
                thumb.setCollider( collider );
                m_List.Add( thumb );
                thumb.ThumbManager = this;
            }
        }

        public void add(iPrefabControllerCommonThumb[] array, Collider collider = null)
        {
            if ( array == null )
            {
                return;
            }

            foreach( iPrefabControllerCommonThumb v in array )
            {
                add( v, collider );
            }
        }
        
        /// <summary>
        /// The thumb must not be null, because setCollider is called on it first. It also leaves
        /// the release queue.
        /// </summary>
        public void remove(iPrefabControllerCommonThumb thumb)
        {
            thumb.setCollider(null);
            m_List.Remove(thumb);
            m_ReleaseList.Remove(thumb);
            thumb.ThumbManager = null;
        }

        /// <summary>
        /// Must be started as a coroutine. It loops until finish clears m_Loop, then force-releases
        /// everything.
        /// </summary>
        public IEnumerator execute()
        {
            m_Loop   = true;
            m_Finish = false;

            while (m_Loop)
            {
                // Yields first, so a frame passes before every pass, including the first one.
                yield return null;

                LoadRequestCount = 0;

                ArrayList corList = new ArrayList();

                // Trims from the front of the queue. For example, MaxCount 20, m_Count 23 and five
                // queued thumbs release three of them, leaving m_Count at 20.
                while ( m_Count > MaxCount && m_ReleaseList.Count > 0 )
                {
                    iPrefabControllerCommonThumb v = (iPrefabControllerCommonThumb)m_ReleaseList[ 0 ];

                    // A null entry ends trimming for this frame.
                    if ( v == null )
                    {
                        break;
                    }

                    m_Count--;

                    m_ReleaseList.Remove( v );

                    cCoroutine.Pool( v.releaseAtlas(), corList );
                }

                // All pooled releases finish before any flags are processed.
                while ( cCoroutine.Run( corList ) )
                {
                    yield return null;
                }

                foreach (iPrefabControllerCommonThumb v in m_List)
                {
                    // ExtraRelease takes precedence: it clears all three flags and releases
                    // immediately, dropping the thumb from the queue.
                    if (v.checkState(iPrefabControllerCommonThumb.eState.ExtraRelease))
                    {
                        // ロード要求、リリース要求が同時に発行された場合は抑止する

                        v.offState(iPrefabControllerCommonThumb.eState.LoadRequest);
                        v.offState(iPrefabControllerCommonThumb.eState.ExtraRelease);
                        v.offState(iPrefabControllerCommonThumb.eState.ReleaseRequest);

                        if (m_ReleaseList.Contains(v))
                        {
                            m_ReleaseList.Remove(v);
                        }

                        cCoroutine.Pool( v.releaseAtlas(), corList );
                    }
                    else
                    if (v.checkState(iPrefabControllerCommonThumb.eState.LoadRequest))
                    {
                        // ロード要求時にスクロール枠内に入ったアイテムはリリースリストから除外する

                        v.offState(iPrefabControllerCommonThumb.eState.LoadRequest);
                        v.offState(iPrefabControllerCommonThumb.eState.ReleaseRequest);

                        // A queued thumb still has its atlas loaded, so it is only taken off the
                        // queue, with no reload and m_Count unchanged.
                        if (m_ReleaseList.Contains(v))
                        {
                            m_ReleaseList.Remove(v);
                        }
                        else
                        {
                            cCoroutine.Pool( v.loadAtlas(), corList );

                            // SETした状態で数をカウント
                            m_Count++;
                        }
                    }
                    else
                    if (v.checkState(iPrefabControllerCommonThumb.eState.ReleaseRequest))
                    {
                        // スクロール枠外に移動したアイテムはリリースリストに登録する

                        v.offState(iPrefabControllerCommonThumb.eState.ReleaseRequest);

                        // Only queued here; the atlas stays loaded until trimming reaches it.
                        m_ReleaseList.Add(v);
                    }
                }

                // Waits for this pass's loads and releases before the next frame.
                while ( cCoroutine.Run( corList ) )
                {
                    yield return null;
                }
            }
            
            {
                //強制リリース
                ArrayList corList = new ArrayList();

                // Every registered thumb is released regardless of its flags.
                foreach (iPrefabControllerCommonThumb v in m_List)
                {
                    cCoroutine.Pool( v.releaseAtlas(), corList );
                }
                
                while ( cCoroutine.Run( corList ) )
                {
                    yield return null;
                }
            }

            m_ReleaseList.Clear();

            // Set only after the forced release and queue clear, which is what finish waits on.
            m_Finish = true;
        }

        public IEnumerator finish()
        {
            // Returns at once when execute is not looping.
            if (!m_Loop)
            {
                yield break;
            }

            m_Loop = false;

            // Polls once per frame until execute has completed its shutdown.
            while (!m_Finish)
            {
                yield return null;
            }
        }

        public int ReleaseListCount{ get { return m_ReleaseList.Count; } }
    }
}
