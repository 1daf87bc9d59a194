/*
 * Preloads assets used by the gacha screens. GachaCMLoad keeps gachas that have a category, type
 * and parameters and pass the server time window, and collects the samurai or weapons in their CM
 * entries that have a DLC manifest. It then loads their directories and atlases through a limited
 * coroutine set while reporting to a callback. GetGachaLineup instead scans all samurai and weapon
 * data and returns the DLC manifests for atlases and voice cue sheets of entries with a sort
 * number.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home {

	//ガチャのアトラスを事前ロードする
	public class cResourceLoader {
		/// <summary>
		/// Exclusive upper bound of the weapon id loop in GetGachaLineup.
		/// </summary>
		private const int WeaponMax = 2001;

		public cResourceLoader(){}

		private IEnumerator LoadDirectory(string path){

			// Works on the folder containing path, not on the file itself.
			string dir = Path.GetDirectoryName(path);

			//キャッシュに存在するならはるかに効率の良い方法で処理できるので抜ける
			if(cResourceManager.GetInstance().IsExistsLoadAllFromPathCache(dir)){
				yield break;
			}

			var ab = cResourceManager.GetInstance().LoadDirectory(dir,true,false);
			while(ab.IsLoading){
				yield return null;
			}
			ab.Unload(false);
		}

		private IEnumerator LoadSamuraiAtlas(cSamuraiData samurai){
			yield return cGameManager.StartCoroutine(samurai.loadAtlas());
			samurai.releaseAtlas();
		}

		private IEnumerator LoadWeaponAtlas(cWeaponData weapon){
			yield return cGameManager.StartCoroutine(weapon.loadAtlas());
			weapon.releaseAtlas();
		}

		public IEnumerator GachaCMLoad(cGachaOperationData gachaData,System.Action<int> rateCallback){

			//読み込むパスを作る
			HashSet<string> paths = new HashSet<string>();
			//取得するサムライコレクション
			HashSet<cSamuraiData> samurais = new HashSet<cSamuraiData>();
			//取得する武器コレクション
			HashSet<cWeaponData> weapons = new HashSet<cWeaponData>();

			var pm = cGameManager.GetInstance().ParamManager;
			var rm = cResourceManager.GetInstance();

			//一度しか作らないように
			cResourceManager.GetInstance().InitExistsFromPathCache();

			// Server time, compared with each gacha's Start and End. A gacha is skipped when the
			// compare with Start is positive or the compare with End is negative.
			cTime tim = pm.GameServer.Time;
			//随時ガチャ公開中の物だけチェック
			foreach(var gacha in gachaData.GachaList){

				//ガチャ種別
				if(gacha.Category == eGachaCategory.None){
					continue;
				}

				//パラメータがあるものだけOK
				if(gacha.Param == null){
					continue;
				}

				//ガチャ種類
				if(gacha.Type == eGachaType.None){
					continue;
				}

				//開始日時
				if(tim.compare(gacha.Start) > 0){
					continue;
				}

				//終了時間内
				if(tim.compare(gacha.End) < 0){
					continue;
				}

				//サムライ確認
				if(gacha.CM[0].Samurai != null){
					foreach(var info in gacha.CM){
						cSamurai s = info.Samurai;
						string path = s.ActorPath;

						if(rm.getDlcManifest(path,eDLCManifestGetMode.PrefabName) != null){
							samurais.Add(s.Data);
							paths.Add(path);
						}
					}
				}else
				//武器確認
				if(gacha.CM[0].WeaponData != null){
					foreach(var info in gacha.CM){
						cWeaponData w = info.WeaponData;
						string path = w.ActorPath;

						if(rm.getDlcManifest(path,eDLCManifestGetMode.PrefabName) != null){
							weapons.Add(w);
							paths.Add(path);
						}
					}
				}
			}

			ArrayList corList = new ArrayList();

			//進捗５０
			int sum = paths.Count + samurais.Count + weapons.Count;

			foreach(var path in paths){
				// When PoolOrStartByLimit returns a coroutine, this waits for it. Otherwise the
				// work is tracked through corList and awaited in the final loop.
				Coroutine c = cCoroutine.PoolOrStartByLimit(LoadDirectory(path),corList);
				if(c != null){
					yield return c;
				}
				rateCallback(sum);
			}

			foreach(var samurai in samurais){
				Coroutine c = cCoroutine.PoolOrStartByLimit(LoadSamuraiAtlas(samurai),corList);
				if(c != null){
					yield return c;
				}
				rateCallback(sum);
			}

			foreach(var weapon in weapons){
				Coroutine c = cCoroutine.PoolOrStartByLimit(LoadWeaponAtlas(weapon),corList);
				if(c != null){
					yield return c;
				}
				rateCallback(sum);
			}


			//全てが終了するまで待機する
			while(cCoroutine.Run(corList)){
				yield return null;
				rateCallback(sum);
			}

		}
		
		/// <summary>
		/// ガチャで使われるキャライメージの表へ登場するサムライの素材が入っているフォルダを一覧を取得する
		/// 基本的にDlcManifestクラスしか使わないようにしておきたい
		/// こうしておけば、どのファイルが使われているかというのを全て取得することができる
		/// そこに含まれていないカットインが使われるとか、そういうことはないと考えられる
		/// 剣豪結神のカットインはRareガチャでしか使われないとかだったらそんなカットインは無いと判定できちゃう
		/// </summary>
		/// <returns>The gacha lineup.</returns>
		public HashSet<cDlcManifest> GetGachaLineup(){

			var pm = cGameManager.GetInstance().ParamManager;
			var rm = cResourceManager.GetInstance();

			HashSet<int> exSamurais = new HashSet<int>();
			HashSet<int> exWeapons = new HashSet<int>();

			//パスを作る
			HashSet<cDlcManifest> paths = new HashSet<cDlcManifest>();

			cResourceManager.GetInstance().InitExistsFromPathCache();
			
			//ガチャに登場する可能性のあるサムライを列挙する
			for(int i=1;i<cSamuraiData.Count;i++){
				eSamurai no = (eSamurai)i;
				var data = pm.getSamuraiData(no);

				if(data.SortNo == 0){
					continue;
				}

				if(data.VoiceActor == "???"){
					continue;
				}

				// Deduplication is by SortNo: only the first samurai id with a given sort number
				// adds its manifests.
				if(exSamurais.Add(data.SortNo)){
					string path = data.AtlasPath;
					cDlcManifest manifest = rm.getDlcManifest(path,eDLCManifestGetMode.PrefabName);
					
					if(manifest != null){
						paths.Add(manifest);
					}
					// Voice data is looked up separately, through a CPK path built from the cue
					// sheet name.
					string cpkpath = "ADX2/" + data.CueSheetName;
					cDlcManifest cpkmanifest = rm.getDlcManifestFromCpkPath(cpkpath);
					
					if(cpkmanifest != null){
						paths.Add(cpkmanifest);
					}
				}
			}

			// Walks weapon ids from eWeapon.None up to 2000. As with samurai, two weapons sharing
			// SortNo 5 contribute only the first one's atlas manifest.
			for(eWeapon i=eWeapon.None;(int)i<WeaponMax;i++){
				cWeaponData data = pm.getWeaponData(i);
				
				if(data.SortNo == 0){
					continue;
				}
				
				if(exWeapons.Add(data.SortNo)){
					cDlcManifest manifest = rm.getDlcManifest(data.GetAtlasPath(),eDLCManifestGetMode.PrefabName);
					
					if(manifest != null){
						paths.Add(manifest);
					}
				}
			}

			return paths;
		}
	}
}
