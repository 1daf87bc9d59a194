/*
 * Gathers the CPK and loose resource paths a field battle needs from the field's enemy parties,
 * the enemy cache pool, the player's deck and the quest table, then loads them through the
 * resource manager while reporting progress. Load and LoadCPK each return at once when the
 * resource manager's path cache already holds the target; otherwise they wait for the asset bundle
 * to finish loading and then unload it with false. BattleLoad starts one Load per CPK path
 * concurrently, plus several fixed directories, and waits for all of them. It then loads the
 * remaining paths one at a time, so progress runs over two phases on the same 0 to 50 scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using System.IO;

namespace Samurai.App.Field {
	// フィールドシーン用のリソース読み込みを操作するTransactionScript
	public class cResourceLoader {
		/// <summary>
		/// ディレクトリに整理されたデータの読み込み
		/// </summary>
		private IEnumerator Load(string path){
			string dir;

			// Only the parent directory is used, so Load("bin/actthumb") loads and caches "bin",
			// and two paths in the same directory share one cache check.
			dir = Path.GetDirectoryName(path);
			if(cResourceManager.GetInstance().IsExistsLoadAllFromPathCache(dir)){
				yield break;
			}
			cAssetBundle ab = cResourceManager.GetInstance().LoadDirectory(dir, true, false);

			while(ab.IsLoading){
				yield return null;
			}

			ab.Unload(false);
		}

		/// <summary>
		/// CPKからの読み込み
		/// </summary>
		private IEnumerator LoadCPK(string path){
			if(cResourceManager.GetInstance().IsExistsCPKFromPathCache(path)){
				yield break;
			}
			cAssetBundle ab = cResourceManager.GetInstance().LoadCPK(path);

			while(ab.IsLoading){
				yield return null;
			}

			ab.Unload(false);
		}

		private IEnumerator loadThumbAtlas(cEnemyData enemyData){
			yield return cGameManager.StartCoroutine(enemyData.loadThumbAtlas());
			enemyData.releaseThumbAtlas();
		}

		/// <summary>
		/// バトルシーンで使用するデータの読み込み
		/// </summary>
		public IEnumerator BattleLoad(System.Action<int> rateCallback) {
			cGameParamManager pm;
			cResourceManager rm;
			bool highSpec;

			highSpec = cGameManager.GetInstance().HighSpecMode;

			// DLCの確認
			cDlcManifest dm = cGameManager.GetInstance().DlcManifest;
			// The DLC manifest may be null; the dirty check runs only when one is set.
			if(dm != null){
				dm.dirtyCheck();
			}

			pm = cGameManager.GetInstance().ParamManager;
			rm = cResourceManager.GetInstance();

			cFieldData fd = pm.FieldData;
			List<cEnemyData> ls = cGameManager.GetInstance().CacheLoadingPool;

			// 読み込みに必要
			System.Collections.Generic.HashSet<string> cpkLoadTargetPath = new System.Collections.Generic.HashSet<string>();
			System.Collections.Generic.HashSet<string> ResourceLoadTargetPath = new System.Collections.Generic.HashSet<string>();

			foreach(cEnemyParty party in fd.EnemyParties){
				cEnemyParty.cEnemyMember[] members = party.IENEMY4;

                for(int i = 0; i < members.Length; i++){
					cEnemyParty.cEnemyMember em = members[i];

					cpkLoadTargetPath.Add(em.deckCpk);
					ResourceLoadTargetPath.Add(em.deckResourcePath);

					cEnemyData ed = pm.initEnemyData(em.id, em.iconIds, em.level, ls.Find(x => x == null));
					ed.setThumbTexture(cGameManager.GetInstance().CharacterIconManager.getTex(ed.IconIds[0]));
					em.actor2DPath = ed.Actor2DLoadPath;
					// Add returns false when another member already registered the same 2D actor
					// path, and this member then gets that path with "_1" appended. The suffixed
					// path is not added to the set, so a third duplicate also ends with "_1".
					if(!ResourceLoadTargetPath.Add(em.actor2DPath)){
						string tmp = em.actor2DPath;
						em.actor2DPath = tmp + "_1";
					}
					// On a field that has already been traversed, every main enemy gets the
					// TRAVERSED state in place of the party's own state.
					ed.stat = fd.Traversed ? cEnemyParty.eStat.TRAVERSED : party.Stat;
				}
				// Help members get an actor path and a stat, but this loop adds none of their
				// paths to the load sets.
				foreach (cEnemyParty.cEnemyMember em in party.EHELP1) {
					cEnemyData ed = pm.initEnemyData(em.id, em.iconIds, em.level, ls.Find(x => x == null));
					ed.setThumbTexture(cGameManager.GetInstance().CharacterIconManager.getTex(ed.IconIds[0]));
					em.actor2DPath = ed.Actor2DLoadPath;
					ed.stat = cEnemyParty.eStat.HELP;
				}
				foreach (cEnemyParty.cEnemyMember em in party.EHELP2) {
					cEnemyData ed = pm.initEnemyData(em.id, em.iconIds, em.level, ls.Find(x => x == null));
					ed.setThumbTexture(cGameManager.GetInstance().CharacterIconManager.getTex(ed.IconIds[0]));
					em.actor2DPath = ed.Actor2DLoadPath;
					ed.stat = cEnemyParty.eStat.HELP2;
				}
			}
			
			// Every non-null pool entry adds its deck CPK and 2D actor path to the paths the party
			// loop collected.
			foreach(cEnemyData ed in ls){
				if (ed == null) continue;
				cpkLoadTargetPath.Add(ed.DeckCpk);
				ResourceLoadTargetPath.Add(ed.Actor2DLoadPath);
			}

			foreach(cWeaponData wd in pm.Player.Deck.AllWeaponData){
				cpkLoadTargetPath.Add(wd.Cpk);
			}

			cpkLoadTargetPath.Add(pm.Player.Deck.Leader.Cpk);

			// クエストごとに使われるエフェクトやテクスチャの追加
			cQuestInfomation qi = pm.QuestTable.@get(fd.ID);
			foreach(string l in qi.Loads){
				cpkLoadTargetPath.Add(l);
			}

			List<string> taskList = new List<string>(cpkLoadTargetPath);
			string dir;
			int maxCount = taskList.Count + ResourceLoadTargetPath.Count;
			// High spec uses CPK paths as given and has no common 2D CPK. Other modes prefix each
			// CPK path with the combo effect directory and also load the common CPK.
			if(highSpec) {
				dir = "";
			} else {
				dir = "effect/2d/combo/chara/";
			}
			string commonAov;
			if(highSpec) {
				commonAov = "";
			} else {
				commonAov = "2D/common/1cmn.cpk";
			}

			ArrayList corList = new ArrayList();

			// Each cached enemy's CPK load is started here, with no wait and no unload.
			foreach (cEnemyData ed in ls) {
				if (ed == null) continue;
				cResourceManager.GetInstance().LoadCPK(ed.cacheLoadPath);
			}
			int cnt = 0;
			foreach (string p in taskList) {
				yield return null;
				if (rateCallback != null) {
                    // First-phase progress counts only the CPK loads started. With 6 CPK paths and
                    // 4 resource paths, maxCount is 10 and the reports are 0, 5, 10, 15, 20, 25.
                    // cnt advances only when a callback is given.
                    int m = cnt * 50 / maxCount;
					rateCallback(m);
					cnt++;
				}
				// Loads start without waiting; the yield above spreads their starts over frames.
				corList.Add(cGameManager.StartCoroutine(Load(dir + p)));
			}


			// High spec has no common 2D CPK: its path is empty and has no directory to load.
			if(!highSpec) {
				corList.Add(cGameManager.StartCoroutine(Load(commonAov)));
			}
			corList.Add(cGameManager.StartCoroutine(Load("2d/" + cMultiConst.AOV_BASE_LOAD_NAME)));
			corList.Add(cGameManager.StartCoroutine(Load("bin/actthumb")));
            corList.Add(cGameManager.StartCoroutine(Load("2d/reinforce/reinforce_02")));
			// cCoroutine.Run is polled each frame until every pooled coroutine has finished.
			while (cCoroutine.Run(corList)) {
				yield return null;
			}

			corList.Clear();

			// Prefixed CPK paths come first, in the same set order as taskList, so starting at cnt
			// skips the CPK loads already started above.
			List<string> all = new List<string>();
			foreach(string p in cpkLoadTargetPath){
				all.Add(dir + p);
			}
			foreach(string p in ResourceLoadTargetPath){
				all.Add(p);
			}

			taskList.Clear();

			maxCount = all.Count;
			yield return null;
			// Remaining paths load one at a time. With 6 CPK and 4 resource paths, x runs from 6
			// to 9 and the reports are 30, 35, 40, 45, continuing from the first phase.
			for (int x = cnt; x < maxCount; x++) {
                int m = x * 50 / maxCount;
                rateCallback(m);
				yield return cGameManager.StartCoroutine(Load(all[x]));
			}
			corList.Clear();
		}


	}
}
