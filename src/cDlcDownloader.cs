/*
 *      description : カクシンハンエデータのダウンロード処理
 *      date        : 2017/03/15
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Samurai
{
	/// <summary>
	/// Runs one download job per eType as a coroutine. There is one instance per type, kept in
	/// g_instances, obtained through Start or Get, and cleared by Release when a job ends or stops
	/// on abort.
	/// </summary>
	public class cDlcDownloader
	{
		public enum eType
		{
			DataDownload,
			PlayerInfo,
			FriendSamurai,
			DataCheck,
			TutorialNow,
			Max
		};

		/// <summary>
		/// Holds one slot per eType value, since Max is the count. The constructor registers itself
		/// here, so each type has at most one stored instance until Release or DestroyInstance
		/// clears the slot.
		/// </summary>
		private static cDlcDownloader[] g_instances = new cDlcDownloader[ (int)eType.Max ];
		/// <summary>
		/// Indexed by eType; decides whether a type honours abort. For DataDownload and DataCheck,
		/// the abort setter always stores false, so their jobs cannot be stopped.
		/// </summary>
		private static readonly bool[] AbortUsed = new bool[(int)eType.Max]
		{
			false,	// データダウンロード
			true,	// プレイヤー情報
			true,	// 救援のやつ
			false,	// データチェック
			true,	// チュートリアルナウ
		};
		private eType m_type;
		/// <summary>
		/// Set when a job begins, so calling the same done* coroutine again on this instance exits
		/// at once. Release resets it.
		/// </summary>
		private bool m_done;
		private readonly bool m_abortused;
		private bool m_abort;
		/// <summary>
		/// True only after a coroutine has seen the abort request and stopped at a checkpoint
		/// through setAbortSafety.
		/// </summary>
		private bool m_abortSafety;

		public bool abort
		{
			// For types without abort support, any write leaves m_abort false. Writing false also
			// clears m_abortSafety, so a later abort must reach a new checkpoint.
			set
			{
				if( m_abortused == true )
				{
					m_abort = value;
					if( m_abort == false ){ m_abortSafety = false; }
				}
				else
				{
					m_abort = false;
				}
			}

			get { return m_abort; }
		}

		public bool abortSafety
		{
			// Tells the caller the job can be treated as stopped. It is true at once for types
			// without abort support; otherwise only after abort was requested and a checkpoint
			// ran. For example, PlayerInfo with abort set but before its next checkpoint reads
			// false.
			get { return( !m_abortused || ( m_abort && m_abortSafety ) ); }
		}

		private void setAbortSafety()
		{
			if( m_abort )
			{
				m_abortSafety = true;
			}
		}

		private cDlcDownloader( eType type )
		{
			m_type  = type;
			g_instances[ (int)type ]    = this;
			m_abortused = AbortUsed[ (int)type ];
		}

		/// <summary>
		/// Returns the stored instance when there is one, so callers share it instead of creating a
		/// second downloader for the same type.
		/// </summary>
		public static cDlcDownloader Start( eType type )
		{
			if( g_instances[ (int)type] == null )
			{
				return new cDlcDownloader( type );
			}
			else
			{
				return g_instances[ (int)type ];
			}
		}

		public static cDlcDownloader Get( eType type )
		{
			return g_instances[ (int)type ];
		}

		public static void DestroyInstance()
		{
			// Empties every slot without calling Release, so m_done is not reset on the dropped
			// objects and no memory unload is requested.
			Array.Clear( g_instances, 0, g_instances.Length );
		}

		public void Release()
		{
			// Ends a job: resets m_done, frees the type's slot so the next Start builds a new
			// instance, then asks for unused memory to be unloaded.
			m_done = false;
			g_instances[ (int)m_type ]  = null;
			cMbMemoryWarningReciever.UnusedUnloadMemory();
		}

		/// <summary>
		/// Pairs a manifest entry with the bundle loading it. It serves as one slot of the two-wide
		/// download window in doneForDataDownload.
		/// </summary>
		private class cAb
		{
			public cAssetBundle ab;
			public cDlcManifest crc;
			public string basename;

			public void Load()
			{
				// Chooses the loader by data type: CPK entries go through LoadCPK, all others
				// through LoadDirectory. Either way the bundle is marked Permanently.
				var rm = App.cResourceManager.GetInstance();
				// ADX2系
				if( crc.dataType ==eDownloadDataType.Cpk )
				{
					ab = rm.LoadCPK( basename );
				}
				else
				{
					ab = rm.LoadDirectory( basename, true, false );
				}
				ab.Permanently = true;
			}
		}

		private cAb GetDlc( ArrayList downloadCrcs , int index )
		{
			// Creates and starts loading the entry at index, or returns null past the end. A null
			// result leaves that window slot empty for the rest of the download.
			if( index < downloadCrcs.Count )
			{
				cAb ret = new cAb();
				ret.crc = (cDlcManifest)downloadCrcs[ index ];
				ret.basename = ret.crc.baseDlcName;
				ret.Load();
				return ret;
			}
			else
			{
				return null;
			}
		}

		//現在のDLD総Dataサイズ... コールバック制で無理矢理作ったため重複代入しないように処理するのが大変
		private long nowDownloadDataSize( cAb[] abs , Func<long, cAb> compeleteDownloadCallback  )
		{
			var rm = App.cResourceManager.GetInstance();
			long ret = 0;
			// First pass: estimates the bytes received in each active slot as WWWList progress
			// times fileSize, matched by base name. For example, progress 0.5 on a 2,000,000-byte
			// file adds 1,000,000.
			for( int i = 0 ; i < abs.Length ; ++i )
			{
				//指定IDが更新対象とする場合
				if( abs[ i ] != null &&
				    abs[ i ].ab != null )
				{
					var tmp = rm.WWWList.Find( a => a.baseName == abs[ i ].basename );
					if( tmp != null )
					{
						ret += (long)(tmp.progress * abs[ i ].crc.fileSize);
					}
				}
			}

			// Second pass: refills finished slots. A bundle no longer loading is unloaded, its
			// full fileSize goes to the callback, and the callback returns the next entry or null.
			// Finished files are therefore counted by the callback, not in the returned partial
			// sum.
			for( int i = 0 ; i < abs.Length ; ++i )
			{
				if( abs[ i ] != null &&
				    abs[ i ].ab != null &&
				    abs[ i ].ab.IsLoading == false )
				{
					// 終了したっぽい
					abs[ i ].ab.Unload( false );
					abs[ i ].ab = null;
                    abs[i] = compeleteDownloadCallback(abs[i].crc.fileSize);    
				}
			}

			return ret;
		}
		/// <summary>
		/// データダウンロード
		/// </summary>
		/// <returns>The for data download.</returns>
		public IEnumerator doneForDataDownload( HashSet<cDlcManifest> dlcManifest ,
		                                        Func< int ,
                                                      cDlcManifest ,
                                                      HashSet<cDlcManifest>,
                                                      Func<bool>,
                                                      bool > dataCheckCallback ,
		                                        Action< int ,  int , float > dataCheckProgressCallback,
		                                        Action< long , long , string> downloadProgressCallback)
		{
			if ( m_type != eType.DataDownload )
			{
				throw new Exception("Dlc Download type is failed!: eType.DataDownload != " + m_type );
			}
			// A second run on this instance stops here. m_done is set only after the manifest list
			// is read and needless DLC is deleted.
			if (m_done) { yield break; }

			var ResourceManager = App.cResourceManager.GetInstance();

			//最新版ファイルのキャッシュ作成
			ResourceManager.InitExistsFromPathCache();

			List<cDlcManifest> crcs = ResourceManager.getDlcManifestList();
			// Without a manifest list the coroutine ends without calling Release, so the type's
			// slot stays filled.
			if (crcs == null) { yield break; }

			//不要データ削除
			ResourceManager.DeleteNeedlessDLC( crcs );

			m_done = true;

			// Counts 50-entry batches. Its sine makes the third progress argument swing between 0
			// and 1.
			int alphaCount = 0;	//index%50で下部Alpha値更新
			int count = 0;
			long all_datasize = 0;
			long complete_datasize = 0;
			ArrayList downloadCrcs = new ArrayList();	// ダウンロード対象
			if( dataCheckProgressCallback != null ){ dataCheckProgressCallback( 0 , crcs.Count , 1.0f ); }
			foreach ( var crc in crcs )
			{
				string basename     = crc.baseDlcName;

				// Existence check passed to dataCheckCallback. The callback decides from index,
				// entry, manifest set and this check whether the entry is downloaded.
				Func< bool > isExists = delegate()
				{
					if ( crc.dataType ==eDownloadDataType.Cpk )
					{
						return ResourceManager.IsExistsCPKFromPathCache( basename ); 
					}
					return ResourceManager.IsExistsLoadAllFromPathCache( basename );
				};

				// ボイスだった場合、対象外
				if ( !Sound.cSoundManager.VoiceIgnored( basename ) &&
					dataCheckCallback( count , crc , dlcManifest , isExists ) )
				{
					//ダウンロード対象データサイズを加算.
					all_datasize += crc.fileSize;
					downloadCrcs.Add( crc );
				}
				++count;

				// Every 50 entries, reports progress and yields one frame. For example, entries 50
				// and 100 give alphaCount 1 and 2, so the values are (sin 1 + 1)/2 ≈ 0.92 and (sin
				// 2 + 1)/2 ≈ 0.95.
				if( count % 50 == 0)
				{
					alphaCount++;
					if( dataCheckProgressCallback != null ){ dataCheckProgressCallback( count , crcs.Count ,( Mathf.Sin( (float)alphaCount )+1.0f )/2.0f ); }
					yield return null;
				}
			}
			// At most two files download at once. Each slot holds a cAb, or null when empty.
			cDlcDownloader.cAb[] downloadedAB = new cDlcDownloader.cAb[ 2 ];
			// A running maximum, so the value sent to downloadProgressCallback never decreases
			// between frames.
			long nowMaxDatasize = 0;

			if (downloadCrcs.Count > 0)
			{
				count = 0;
				if( downloadProgressCallback != null ){ downloadProgressCallback( 0 , all_datasize , String.Empty ); }
				// 最初DL
				for ( int i = 0; i < downloadedAB.Length; ++i )
				{
					// Fills the slots with entries 0 and 1. count reaches 2 even with a single
					// entry, because GetDlc returns null past the end.
					if ( downloadedAB[ i ] == null )
					{
						downloadedAB[ i ] = GetDlc( downloadCrcs , i );
						++count;
					}
				}
				long now_datasize = 0;
				while ( true )
				{
					//現在のDLD総Dataサイズ
					now_datasize = nowDownloadDataSize( downloadedAB , delegate( long a ){
						// Each finished file adds its full size to complete_datasize and pulls
						// entry number count, which is then incremented.
						complete_datasize = complete_datasize + a;
						return GetDlc( downloadCrcs , count++ );
					}
					);
					if( downloadProgressCallback != null )
					{
						nowMaxDatasize = Math.Max( complete_datasize + now_datasize , nowMaxDatasize );
						downloadProgressCallback( nowMaxDatasize , all_datasize , String.Empty );						
					}
					// The loop ends only when every entry has been handed out and both slots are
					// empty. For example, with 3 entries count becomes 3 when entry 2 starts, and
					// the loop keeps running until both slots finish.
					if ( count >= downloadCrcs.Count )
					{
						int nullCount = 0;
						foreach (var ab in downloadedAB)
						{
							if (ab == null)
							{
								nullCount++;
							}
						}

						if ( nullCount == downloadedAB.Length )
						{
							break;
						}
					}
					yield return null;
				}
				if( downloadProgressCallback != null ){ downloadProgressCallback( all_datasize , all_datasize , String.Empty ); }
			}
			else
			{
				// With nothing to download, reports 1 of 1 so the caller sees completion rather
				// than 0 of 0.
				if( downloadProgressCallback != null ){ downloadProgressCallback( 1 , 1 , String.Empty ); }
			}
			Release();
		}

		/// <summary>
		/// Loads whichever of the weapon's model directory, atlas and thumbnail atlas are missing
		/// from the path cache, all in parallel. It then releases the atlases it loaded and unloads
		/// the bundle.
		/// </summary>
		private IEnumerator doneWeaponData( App.Common.cWeaponData weapon )
		{
			var ResourceManager = App.cResourceManager.GetInstance();
			// The ID is zero-padded to four digits; for example, ID 12 gives weapon_0012.
			string weapon_name = string.Format( "weapon_{0:D4}" , (int)weapon.ID );
			string model_resource = "Actor/Weapon/" + weapon_name;
			bool atlasLoaded = false;
			bool thumbAtlasLoaded = false;

			ArrayList corList = new ArrayList();

			cAssetBundle ab = null;
			if (!ResourceManager.IsExistsLoadAllFromPathCache(model_resource))
			{
				ab = ResourceManager.LoadDirectory(model_resource, true, true);
				ab.Permanently = true;
				cCoroutine.Pool( cCoroutine.IsLoading( ab , false ) , corList );
			}
			if (!ResourceManager.IsExistsLoadAllFromPathCache(System.IO.Path.GetDirectoryName(weapon.GetAtlasPath())))
			{
				atlasLoaded = true;
				cCoroutine.Pool( weapon.loadAtlas( true ) , corList );
			}
			if ( !ResourceManager.IsExistsLoadAllFromPathCache( System.IO.Path.GetDirectoryName( weapon.GetThumbAtlasPath() ) ) )
			{
				thumbAtlasLoaded = true;
				cCoroutine.Pool( weapon.loadThumbAtlas( true ) , corList );
			}

			// Steps the pooled coroutines once per frame until Run returns false.
			while( cCoroutine.Run(corList) != false )
			{
				yield return null;
			}
			corList = null;

			if (atlasLoaded)
			{
				weapon.releaseAtlas();
			}
			if (thumbAtlasLoaded)
			{
				weapon.releaseThumbAtlas();
			}
			if (ab != null)
			{
				ab.Unload(false);
				ab = null;
			}
		}

		/// <summary>
		/// beforeProcess can add its own coroutines to corList, and they then run alongside the
		/// atlas loads in the same loop. doneSamuraiData uses this to load related resources.
		/// </summary>
		private IEnumerator LoadSamuraiAtlas( App.Common.cSamuraiData samurai, Action< ArrayList > beforeProcess = null )
		{
			bool atlasLoaded = false;
			bool thumbAtlasLoaded = false;

			ArrayList corList = new ArrayList();

			var ResourceManager = App.cResourceManager.GetInstance();

			if ( beforeProcess != null ) { beforeProcess( corList ); }

			if (!ResourceManager.IsExistsLoadAllFromPathCache(System.IO.Path.GetDirectoryName(samurai.AtlasPath)))
			{
				cCoroutine.Pool(samurai.loadAtlas(true), corList);
				atlasLoaded = true;
			}
			if (!ResourceManager.IsExistsLoadAllFromPathCache(System.IO.Path.GetDirectoryName(samurai.ThumbAtlasPath)))
			{
				cCoroutine.Pool(samurai.loadThumbAtlas(true), corList);
				thumbAtlasLoaded = true;
			}

			while( cCoroutine.Run(corList) != false )
			{
				yield return null;
			}
			corList = null;

			if (atlasLoaded)
			{
				samurai.releaseAtlas();
			}
			if (thumbAtlasLoaded)
			{
				samurai.releaseThumbAtlas();
			}
		}


		/// <summary>
		/// Builds one key per actor directory name and setting index. For example, index 1 for
		/// directory s001 gives cDlcDownloader_PlayerInfo_s001_1_Dependencies.
		/// </summary>
		private string GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies( int index , string actorPath ) { return "cDlcDownloader_PlayerInfo_" + System.IO.Path.GetFileName( actorPath ) + "_" + index + "_Dependencies"; }
		private void   SetPlayerPrefs_SamuraiActorDependencies( int index , string actorPath , string json )
		{
			PlayerPrefs.SetString( GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies( index , actorPath ) , json );
		}
		private void DeletePlayerPrefs_SamuraiActorDependencies( string actorPath )
		{
			for( int index = 0 ; index < 3 ; ++index ){ PlayerPrefs.DeleteKey( GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies( index , actorPath ) ); }
		}
		/// <summary>
		/// Returns null unless all three index keys hold JSON that deserializes, so a partial
		/// record forces a reload. Entries are merged, and a later duplicate path is dropped in
		/// favour of the first.
		/// </summary>
		private List< App.cActorRelatedResource.cDataInfo > GetPlayerPrefs_SamuraiActorDependencies( string actorPath )
		{
			var ret = new List< App.cActorRelatedResource.cDataInfo >();

			for( int index = 0 ; index < 3 ; ++index )
			{
				string json = PlayerPrefs.GetString( GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies( index , actorPath ) , string.Empty );
				if( json == string.Empty ){ return null; }
				var list = App.cActorRelatedResource.cDataInfo.DeserializeArray( json );
				if( list == null ){ return null; }

				foreach( var info in list )
				{
					if( ret.Find( (a) => { return a.path == info.path; } ) == null )
					{
						ret.Add( info );
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Non-samurai feed types only need atlases. For a samurai, stored dependencies let related
		/// bundles load directly; without them, the actor prefab is loaded and its related
		/// resources are loaded and recorded.
		/// </summary>
		private IEnumerator doneSamuraiData( App.Common.cSamuraiData samurai )
		{
			var ResourceManager = App.cResourceManager.GetInstance();
			if ( samurai.FeedType != App.Common.eFeedType.None )
			// サムライ以外の期待の場合
			{
				yield return App.cGameManager.StartCoroutine( LoadSamuraiAtlas( samurai ) );
			}
			else
			// サムライの場合
			{
				string samuraiActorDirectoryPath = System.IO.Path.GetDirectoryName( samurai.ActorPath );
				bool exists = ResourceManager.IsExistsLoadAllFromPathCache( samuraiActorDirectoryPath );
				// Stored dependencies are used only if the actor directory is in the cache;
				// otherwise they are ignored and rebuilt.
				var dependencies = ( exists == false ? null : GetPlayerPrefs_SamuraiActorDependencies( samuraiActorDirectoryPath ) );

				if( dependencies == null )
				{
					// Removes any partial record before all three entries are written again.
					DeletePlayerPrefs_SamuraiActorDependencies( samuraiActorDirectoryPath );

					// メタデータがなければ
					cAssetBundle ab = ResourceManager.Load( samurai.ActorPath , false );
					ab.Permanently = true;
					while( ab.IsLoading == true ){ yield return null; }

					var go = ab.Object as GameObject;
					if( go != null )
					{
						ArrayList resList = new ArrayList();
						var settings = go.GetComponent< App.cMbActorSettings >();
						// Related resources for the three common-setting indices load in the same
						// pool as the atlases. Each completion stores its dependency JSON under
						// its own index.
						yield return App.cGameManager.StartCoroutine( LoadSamuraiAtlas( samurai , ( corList ) =>
						{
							for( int index = 0 ; index < 3 ; ++index )
							{
								var res = new App.cActorRelatedResource( settings , (App.eActorCommonSetting)index );
								cCoroutine.Pool( res.LoadRelatedResourceAsync( true , ( r , json ) =>
								{
									SetPlayerPrefs_SamuraiActorDependencies( r.index , samuraiActorDirectoryPath , json );
								} ) , corList );
								resList.Add( res );
							}
						} ) );
						foreach( App.cActorRelatedResource res in resList )
						{
							res.UnloadRelatedResourceAsync();	// プレファブがReferenceのまま残るので
						}
						resList.Clear();
						resList = null;
					}
					else
					{
						// The actor bundle must hold a GameObject; anything else throws.
						throw new Exception( "DLC is broken : " + samurai.ActorPath );
					}
					ab.Unload( false );
					ab = null;
				}
				else
				{
					// Loads each missing stored dependency directly, CPK paths under the ADX2/
					// prefix and the rest as directories, all in parallel, then unloads them.
					ArrayList corList = new ArrayList();
					ArrayList abList  = new ArrayList();
					foreach( var dependency in dependencies )
					{
						if( dependency.cpk != false )
						{
							// .cpk
							if (!ResourceManager.IsExistsCPKFromPathCache("ADX2/" + dependency.path))
							{
								cAssetBundle ab = ResourceManager.LoadCPK( "ADX2/" + dependency.path );
								ab.Permanently = true;
								cCoroutine.Pool( cCoroutine.IsLoading( ab , false ) , corList );
								abList.Add( ab );
							}
						}
						else
						{
							// directory
							if (!ResourceManager.IsExistsLoadAllFromPathCache( dependency.path ) )
							{
								cAssetBundle ab = ResourceManager.LoadDirectory( dependency.path , true , true );
								ab.Permanently = true;
								cCoroutine.Pool( cCoroutine.IsLoading( ab , false ) , corList );
								abList.Add( ab );
							}
						}
					}
					while( cCoroutine.Run( corList ) == true ){ yield return null; }
					foreach( cAssetBundle ab in abList ){ ab.Unload( false ); }
					corList = null;
				}
			}
		}

		private IEnumerator doneSamurai( App.Common.cSamurai samurai )
		{
			// Samurai data comes first, then the equipped weapon, if there is one.
			yield return App.cGameManager.StartCoroutine( doneSamuraiData( samurai.Data ) );
			if (samurai.getWeapon() != null)
			{
				yield return App.cGameManager.StartCoroutine( doneWeaponData( samurai.getWeapon().Data ) );
			}
		}

		/// <summary>
		/// Downloads data for every samurai and weapon the player owns. Copies of the lists are
		/// deduplicated on a worker thread, where samurai sharing an atlas source count once. Each
		/// item is then processed in turn, with abort checked before and after it.
		/// </summary>
		public IEnumerator doneForPlayerInfo()
		{
			if ( m_type != eType.PlayerInfo )
			{
				throw new Exception("Dlc Download type is failed!: eType.PlayerInfo != " + m_type);
			}
			if ( m_done ){ yield break; }
			m_done = true;

			var gm = App.cGameManager.GetInstance();
			var pm = gm.ParamManager;
			var rm = gm.ResourceManager;
			rm.InitExistsFromPathCache();

			var player = pm.Player;

			List<App.Common.cSamuraiData> samuraiSrcList = new List<App.Common.cSamuraiData>();
			List<App.Common.cWeaponData> weaponSrcList = new List<App.Common.cWeaponData>();
            //	ほんとうは本元のデータ汚してしまってはだめなことをやっているのですが、
            //	これスレッドに渡すのがかなり大変なことになってしまうので、許してください....

            //ここにPlayerデータを入れる。
            var samuraiList = cUtility.CopyList(player.SamuraiList, delegate (App.Common.cSamurai x)
                {
                    return new App.Common.cSamurai((App.Common.cSamurai)x, false);
                }
            );

            var weaponList = cUtility.CopyList(player.WeaponList, delegate (App.Common.cWeapon x)
                {
                    return new App.Common.cWeapon((App.Common.cWeapon)x);
                }
            );

            // The coroutine polls Done each frame, so the src lists are read only after the thread
            // has finished filling them.
            cThread thread 
                = cThread.Start(delegate ()
            {
				foreach ( var samurai in samuraiList )
				{
					if ( samuraiSrcList.Find( x => ( x == samurai.Data || x.AtlasSrc == samurai.Data.AtlasSrc ) ) == null )
					{
						samuraiSrcList.Add( samurai.Data );
					}
				}
				foreach ( var weapon in weaponList )
				{
					if ( weaponSrcList.Find( x => ( x == weapon.Data ) ) == null )
					{
						weaponSrcList.Add( weapon.Data );
					}
				}
			} );
			while ( thread.Done == false ){ yield return null; }

			foreach ( var samurai in samuraiSrcList )
			{
				// Each while(abort) acts as an if: it marks the stop as safe, releases the slot
				// and ends the coroutine, leaving the remaining items unprocessed.
				while( abort )
				{
					setAbortSafety();
					Release();
					yield break;
				}
				yield return App.cGameManager.StartCoroutine( doneSamuraiData( samurai ) );
				while( abort )
				{
					setAbortSafety();
					Release();
					yield break;
				}
			}
			foreach ( var weapon in weaponSrcList )
			{
				while( abort )
				{
					setAbortSafety();
					Release();
					yield break;
				}
				yield return App.cGameManager.StartCoroutine( doneWeaponData( weapon ) );
				while( abort )
				{
					setAbortSafety();
					Release();
					yield break;
				}
			}
			Release();
		}
		public IEnumerator doneForFriendSamurai( App.Common.cSamurai samurai )
		{
			if ( m_type != eType.FriendSamurai )
			{
				throw new Exception("Dlc Download type is failed!: eType.FriendSamurai != " + m_type );
			}
			if ( m_done ){ yield break; }
			m_done = true;

			// Abort is checked only before the samurai starts; once doneSamurai begins, it runs to
			// the end.
			while( abort )
			{
				setAbortSafety();
				Release();
				yield break;
			}
			yield return App.cGameManager.StartCoroutine( doneSamurai( samurai ) );
			Release();
		}

		/// <summary>
		/// Downloads, one at a time, the OpMovie and TutorialNow entries missing from the path
		/// cache, skipping ignored voice data. Abort is checked before each file.
		/// </summary>
		public IEnumerator doneTutorialNow()
		{
			if ( m_type != eType.TutorialNow )
			{
				throw new Exception("Dlc Download type is failed!: eType.Movie != " + m_type );
			}
			if (m_done) { yield break; }
			m_done = true;

			var ResourceManager = App.cResourceManager.GetInstance();

			//最新版ファイルのキャッシュ作成
			ResourceManager.InitExistsFromPathCache();

			List<cDlcManifest> crcs = ResourceManager.getDlcManifestList();
			// Here a missing list still releases the slot.
			if (crcs == null) { Release(); yield break; }

			ArrayList downloadCrcs = new ArrayList();
			foreach ( var crc in crcs )
			{
				string basename = crc.baseDlcName;
				if ( crc.downloadType != eDownloadType.OpMovie 
					&& crc.downloadType != eDownloadType.TutorialNow )
				{
					continue;
				}
				bool isExists = ( crc.dataType ==eDownloadDataType.Cpk
								? ResourceManager.IsExistsCPKFromPathCache( basename ) 
								: ResourceManager.IsExistsLoadAllFromPathCache( basename ) );
				// ボイスだった場合、対象外
				if ( Sound.cSoundManager.VoiceIgnored( basename ) )
				{
					continue;
				}
				if (!isExists)
				{
					downloadCrcs.Add( crc );
				}
			}

			if ( downloadCrcs.Count > 0 )
			{
				foreach ( cDlcManifest crc in downloadCrcs )
				{
					while( abort )
					{
						setAbortSafety();
						Release();
						// The path cache is rebuilt after Release on abort and on completion, so
						// files fetched so far are found as present.
						ResourceManager.InitExistsFromPathCache();
						yield break;
					}
					// BundleをLoad
					string basename     = crc.baseDlcName;
					cAssetBundle ab;
					if ( crc.dataType ==eDownloadDataType.Cpk )
					{
						// ADX2系
						ab = ResourceManager.LoadCPK( basename );
					}
					else
					{
						// directory
						ab = ResourceManager.LoadDirectory(basename, true, true);
					}
					ab.Permanently = true;
					// Waits for each file to finish before starting the next, so only one download
					// runs here.
					while ( ab.IsLoading )
					{
						yield return null;
					}
					ab.Unload( false );
					ab = null;
				}
			}
			Release();
			ResourceManager.InitExistsFromPathCache();
		}
	}
}
