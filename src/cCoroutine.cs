/*
 * Wraps an IEnumerator so many routines can be queued and started under a shared cap. Pool adds
 * wrappers to a list the caller owns. Run starts active, not yet running wrappers through
 * cGameManager's Mb and adds them to the manager's coroutineList until it holds 50. When a routine
 * ends, process calls Release, which marks the wrapper inactive and removes it from that shared
 * list. Run then drops inactive wrappers from the caller's list and returns true while any active
 * ones remain, so RunCoroutine calls it every frame until the list drains.
 */
using System.Collections;
using UnityEngine;
using Samurai.App;

namespace Samurai
{
	public class cCoroutine
	{
		/// <summary>
		/// Run stops starting wrappers once the manager's list reaches this count.
		/// </summary>
		const int cor_MaxCount = 50;

		public bool isActive { get; private set; }
		public bool isRunning { get; private set; }
		public readonly long generateCount;
		public readonly IEnumerator routine;
		public string name { get; private set; }

		public cCoroutine( long _generateCount, IEnumerator _routine )
		{
			this.routine = _routine;
			this.generateCount = _generateCount;
			this.isActive = true;
		}

		public IEnumerator process( aMb mb )
		{
			// name is set only on start, so a pooled wrapper has a null name.
			this.name = routine.ToString();
			this.isRunning = true;
			// Yielding on the nested coroutine resumes only after routine finishes, so isRunning
			// stays true for the whole run and Run never starts it twice.
			yield return mb.StartCoroutine( this.routine );
			this.isRunning = false;
			this.Release();
		}

		public void Release()
		{
			this.isActive = false;
			cGameManager.GetInstance().removeCoroutine( this );
		}

		// 同時に読み込むコルーチンの数(指定なしの時)
		public const int DefaultLimit = 10;

		static public Coroutine PoolOrStartByLimit( IEnumerator rutine, ArrayList corList, int limit = DefaultLimit )
		{
			Pool( rutine, corList );

			// With the default limit of 10, the first nine calls only pool and return null, and
			// the tenth starts a draining loop. Each later call made while 10 or more entries
			// remain starts another loop.
			if ( corList.Count >= limit )
			{
				return cGameManager.StartCoroutine( RunCoroutine( corList ) );
			}

			return null;
		}

		static IEnumerator RunCoroutine( ArrayList corList )
		{
			while ( cCoroutine.Run( corList ) )
			{
				yield return null;
			}
		}

		static public void Pool( IEnumerator routine, ArrayList coroutineList )
		{
			cGameManager GM = cGameManager.GetInstance();
			if ( GM != null )
			{
				cCoroutine cor = new cCoroutine( cGameManager.coroutineGenerateCount, routine );

				coroutineList.Add( cor );
			}
			else
			{
				// Without a manager the routine is logged and not queued.
				Debug.LogError( "not found game manager!" );
			}
		}

		static public bool Run( ArrayList CoroutineList )
		{
			cGameManager GM = cGameManager.GetInstance();
			// 管理されているのコルーチンの数が指定数より少なければ動かす
			if ( CoroutineList != null )
			{
				bool isCoroutineListEmpty = false;
				if ( GM != null )
				{
					if ( GM.coroutineList.Count < cor_MaxCount )
					{
						// Scans from the end, so the most recently pooled wrappers start first.
						for ( int i = CoroutineList.Count - 1 ; i >= 0 ; i-- )
						{
							cCoroutine cor = CoroutineList[i] as cCoroutine;
							if ( cor != null && cor.isActive && cor.isRunning == false )
							{
								GM.coroutineList.Add( cor );

								GM.Mb.StartCoroutine( cor.process( GM.Mb ) );
								//コルーチン管理の指定数より多くならない
								if ( GM.coroutineList.Count >= cor_MaxCount )
								{
									break;
								}
							}

						}
					}

					// 残りのコルーチンをPoolする
					for ( int i = CoroutineList.Count - 1 ; i >= 0 ; i-- )
					{
						// Iterating backward keeps the unvisited indices valid while finished
						// wrappers are removed.
						cCoroutine cor = CoroutineList[i] as cCoroutine;
						if ( cor != null )
						{
							if ( cor.isActive == true )
							{
								// isCoroutineListEmpty turns true when any wrapper is still
								// active; that true result keeps RunCoroutine looping.
								isCoroutineListEmpty = true;
							}
							else
							{
								CoroutineList.Remove( CoroutineList[i] );
							}
						}
					}

				}
				// With no manager the list is untouched and false ends RunCoroutine.
				return isCoroutineListEmpty;
			}
			return false;
		}

		#region Wait
		static public IEnumerator IsLoading( aMbActorController actor )
		{
			while ( true )
			{
				if ( actor.IsLoading == false ) { break; }
				yield return null;
			}
		}
		static public IEnumerator IsLoading( cAssetBundleBinder abb, bool isPermanently = false )
		{
			while ( true )
			{
				if ( abb.IsLoading == false ) { break; }
				yield return null;
			}
			// Permanently is set only after loading has ended.
			if ( isPermanently == true )
			{
				abb.Permanently = true;
			}
		}
		static public IEnumerator IsLoading( cAssetBundle ab, bool isPermanently = false )
		{
			while ( true )
			{
				if ( ab.IsLoading == false ) { break; }
				yield return null;
			}
			if ( isPermanently == true )
			{
				ab.Permanently = true;
			}
		}

		static public IEnumerator IsLoadingAndUnload( cAssetBundle ab )
		{
			while ( true )
			{
				if ( ab.IsLoading == false ) { break; }
				yield return null;
			}
			// Unload(false) runs once IsLoading turns false.
			ab.Unload( false );
		}

		static public IEnumerator IsLoadingAssets( cAssetBundle ab )
		{
			while ( true )
			{
				if ( ab.IsLoadingAssets == false ) { break; }
				yield return null;
			}
		}
		static public IEnumerator IsLoading( cMbResourceAsyncLoader asyncLoader )
		{
			while ( true )
			{
				if ( asyncLoader.IsLoading == false ) { break; }
				yield return null;
			}
		}
		static public IEnumerator IsLoading( cWebImage webImage )
		{
			while ( true )
			{
				if ( webImage.IsLoading == false ) { break; }
				yield return null;
			}
		}
		static public IEnumerator IsLoading( cWebText webText )
		{
			while ( true )
			{
				if ( webText.IsLoading == false ) { break; }
				yield return null;
			}
		}

		static public IEnumerator IsLoadWait( aSceneController sceneController )
		{
			while ( true )
			{
				// Unlike the IsLoading helpers, this waits for LoadWait to become true.
				if ( sceneController.LoadWait == true ) { break; }
				yield return null;
			}
		}

		#endregion
	}
}
