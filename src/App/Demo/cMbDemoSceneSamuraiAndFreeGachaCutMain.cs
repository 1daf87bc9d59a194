/*
 * Plays the staged reveal of a gacha result for one of three draw kinds, chosen by
 * GalnovoDemoDataPool.Gacha_Category: a single samurai draw, a ten-draw samurai draw, or a
 * free-point item draw. Load fades to black and, when a debug component is present, lets it seed
 * the data controller. Exec reads the prize ids into samurai data, element and rarity lists that
 * share prize positions, builds one state sequence per prize, and picks the orb, amulet, mirror
 * and rarity visuals. It then steps through each sequence, showing one cut object at a time and
 * waiting on the shared processing component cp to finish each animation state. The public methods
 * are called from outside this class during playback and share displayPrizeID (the prize on
 * screen) and the skip and input-lock flags that Exec's loop checks. End releases whatever the
 * chosen category acquired: atlases and voices, or the item loaders.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.Common;
using Galnovo.Demo.ImageProcessing;
using Galnovo.Demo.SequenceData;
using Galnovo.Demo.StringExtensions;
using Galnovo.Demo.SceneData;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

using Samurai.Sound;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
    public class cMbDemoSceneSamuraiAndFreeGachaCutMain : aMbDemoScene
    {

        // サムライ識別用enum
        private eSamurai[] samuraiEnumList;
        private int loadSamuraiCounter;

        /// <summary>
        /// Set in GetPrizeData before anything else runs; PlaySoundEffect looks cues up through it,
        /// so no sound call may come earlier.
        /// </summary>
        Samurai.Sound.cSoundManager sm;


        // 入力データ
        [TooltipAttribute("")]
        [SerializeField]
        SamuraiAndFreeGachaSequenceDataController dataController;

        /// <summary>
        /// Exec dispatches its init step on these three category values.
        /// </summary>
        GalnovoDemoDataPool.eGachaCategory GachaCategorySamuraiSingle = GalnovoDemoDataPool.eGachaCategory.SamuraiSingle;
        GalnovoDemoDataPool.eGachaCategory GachaCategorySamurai10Ren = GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity;
        GalnovoDemoDataPool.eGachaCategory GachaCategoryFreePoint = GalnovoDemoDataPool.eGachaCategory.FreePoint;

        // 呪札の色
        private eAm amuletColor;

        private ILoad[] prefabControllerCommonItemThumbList;

        /// <summary>
        /// Indexed by prize position: InitFreePointGacha turns on entry i only when prize i is a
        /// Parts item, so this needs at least as many entries as ItemGacha_Category.
        /// </summary>
        [SerializeField]
        [TooltipAttribute("サムライ欠片リスト")]
        private GameObject[] samuraiPartEffectArray;

        // 入力データ
        [TooltipAttribute("デバッグ用コンポーネント")]
        [SerializeField]
        SamuraiAndFreeGachaDebugController debugController;

        /// <summary>
        /// Rarity threshold: prizes at or above it get element effects in ReadyNextDisplaySamurai
        /// and an element sound in PlayElemtntSoundEffect.
        /// </summary>
        [SerializeField]
        [TooltipAttribute("")]
        private eRare specialEffectRareity;

        /// <summary>
        /// Shared playback state: Exec writes cutId, stateOrderIndex and stateEndIndex here and
        /// waits on animation_end, while the input handlers read cutId, isPause and animatorList to
        /// decide what a tap does.
        /// </summary>
        [TooltipAttribute("")]
        [SerializeField]
        private GalnovoDemoCommonProcessing cp;

        // 全カット
        [SerializeField]
        [TooltipAttribute("全カット")]
        private List<GameObject> allCutList;
        // 札オブジェクト
        [SerializeField]
        [TooltipAttribute("札オブジェクト")]
        private List<GameObject> amuletObjectList;
        // 水晶参照リスト
        [TooltipAttribute("水晶参照リスト")]
        [SerializeField]
        private List<OrbController> OrbControllerList;
        // 排出エフェクト
        [SerializeField]
        [TooltipAttribute("排出エフェクト")]
        private GameObject[] samuraiDetailRareEffetList;
        // 排出エフェクト
        [TooltipAttribute("排出エフェクト")]
        [SerializeField]
        private GameObject[] freePointDetailRareEffetList;
        // レアリティ★
        [SerializeField]
        [TooltipAttribute("レアリティ★")]
        private List<GameObject> rareStarObjectList;
        // レアリティテキスト
        [TooltipAttribute("レアリティテキスト")]
        [SerializeField]
        private List<GameObject> rareTextObjectList;

        // 獲得サムライスプライト
        [SerializeField]
        [TooltipAttribute("獲得サムライスプライト")]
        private List<UISprite> prizeSamuraiSpriteList;
        // 獲得サムライスプライト
        [SerializeField]
        [TooltipAttribute("獲得サムライスプライト")]
        private UISprite prizeSamuraiSprite;

        // サムライNEW
        [SerializeField]
        [TooltipAttribute("サムライNEW")]
        private GameObject samuraiCommonNewObject;

        // サムライ単発カット３鏡色エフェクト
        [SerializeField]
        [TooltipAttribute("サムライ単発カット３鏡色エフェクト")]
        private MirrorEffectColorController SamuraiSingleCut3MirrorColorController;
        // サムライ単発カット４鏡色エフェクト
        [TooltipAttribute("サムライ単発カット４鏡色エフェクト")]
        [SerializeField]
        private MirrorEffectColorController SamuraiCommonCutLastMirrorColorController;
        // サムライ１０連カット３鏡色エフェクト
        [TooltipAttribute("サムライ１０連カット３鏡色エフェクト")]
        [SerializeField]
        private MirrorEffectColorController SamuraiContinuityCut3MirrorColorController;

        /// <summary>
        /// Its prizeCount is set to the number of item loaders before those loaders are
        /// initialised.
        /// </summary>
        [SerializeField]
        [TooltipAttribute("無料ポイントガチャ景品レイアウトコントローラー")]
        private FreePointPrizeLayoutController freePointPrizeLayoutController;

        // UIRoot
        [SerializeField]
        [TooltipAttribute("UI Root参照")]
        private GameObject uiRoot;

        // クリスタル展開
        [SerializeField]
        [TooltipAttribute("UI Root参照")]
        private Animator crystalDisplayAnimator;

        [SerializeField]
        [TooltipAttribute("")]
        private Animator mirrorRefAnimator;

        // 陰陽師１
        [SerializeField]
        [TooltipAttribute("")]
        private GameObject Onmyoji_1;
        // 陰陽師２
        [SerializeField]
        [TooltipAttribute("")]
        private GameObject Onmyoji_2;

        // レア度の★オブジェクト
        [TooltipAttribute("")]
        [SerializeField]
        private GameObject[] rarityStarArray;

        // スキップボタン
        [SerializeField]
        private GameObject SkipButton;

        /// <summary>
        /// Item loaders for the free-point draw, kept so End can dispose each one.
        /// </summary>
        private ILoad[] loads;
        /// <summary>
        /// Position in the current prize's mirror colour list; UpdataMirrorEffectColor reads it and
        /// then increments it, and it returns to 0 only when ReadyNextDisplaySamurai moves to a new
        /// prize.
        /// </summary>
        private int updataMirrorColorId;
        /// <summary>
        /// Last mirror colour that reached the sound step; PlayMirrorSoundEffect plays only on a
        /// change, and ReadyNextDisplaySamurai resets it to eMe.Failure for each prize.
        /// </summary>
        private eMe updataMirrorColorEnumOld;
        /// <summary>
        /// Set by ReadyNextDisplaySamurai for prizes at or above specialEffectRareity and cleared
        /// by the first element sound, so that sound plays at most once per prize.
        /// </summary>
        private bool canPlayElemtntSoundEffect;
        /// <summary>
        /// Set by JudgeSkip while Exec waits on a state; Exec then jumps to the sequence's last
        /// state and clears the flag after starting that state.
        /// </summary>
        private bool isSkip;
        /// <summary>
        /// True only while a state runs that was not itself entered through a skip; JudgeSkip does
        /// nothing while it is false.
        /// </summary>
        private bool canSkip;
        /// <summary>
        /// Once true, sounds and BGM muting are suppressed and Exec ends at its next wait; nothing
        /// in this class sets it back.
        /// </summary>
        private bool allSkip;
        /// <summary>
        /// Held true by InputLockTimer; InputHandler ignores taps while it is set.
        /// </summary>
        private bool inputLock;

        /// <summary>
        /// Cut objects for the active category, indexed by cut id; init replaces this with one of
        /// the inspector lists, and Exec appends their animators to cp.animatorList in the same
        /// order.
        /// </summary>
        List<GameObject> cutObjectList = new List<GameObject>() { };

        // 提出順序
        List<List<int>> stateOrderAllList = new List<List<int>>();
        /// <summary>
        /// stateOrderAllList holds one sequence of state codes per prize, and this is the sequence
        /// being played. Each code packs cut and state as (cut + 1) * 100 + state, so 302 means cut
        /// index 2, state 2.
        /// </summary>
        List<int> stateOrderList = new List<int>();

        // サムライデータ
        List<cSamuraiData> samruaiDataList = new List<cSamuraiData>();

        // 排出サムライ属性
        List<eElement> prizeElementList = new List<eElement>();
        // 排出サムライレア度
        List<eRare> prizeRareList = new List<eRare>();

        List<cMbActorControllerCommonSamurai> actorList = new List<cMbActorControllerCommonSamurai>();


        // 現在の景品ID
        private int displayPrizeID = -1;

        private GalnovoDemoImageProcessing ip = new GalnovoDemoImageProcessing();

        // 获得礼品数据
        private List<cItem> itemDataList = new List<cItem>();

        /// <summary>
        /// One processing component per cut, in cut order; only the samurai init fills it, and a
        /// cut without the component adds null.
        /// </summary>
        List<SamuraiAndFreeGachaCutProcessing> samuraiAndFreeGachaCutProcessingList = new List<SamuraiAndFreeGachaCutProcessing>();

		// サムライ単発ガチャシーケンスで使用するカット
		[TooltipAttribute("サムライ単発ガチャシーケンスで使用するカット")]
        [SerializeField]
        private List<GameObject> samuraiSingleCutList = new List<GameObject>();
        // サムライ１０連ガチャシーケンスで使用するカット
        [TooltipAttribute("サムライ１０連ガチャシーケンスで使用するカット")]
        [SerializeField]
        private List<GameObject> samurai10RenCutList = new List<GameObject>();
        // 無料ポイントガチャシーケンスで使用するカット
        [TooltipAttribute("無料ポイントガチャシーケンスで使用するカット")]
        [SerializeField]
        private List<GameObject> freePointCutList = new List<GameObject>();

        // 属性エフェクト
        [TooltipAttribute("属性エフェクト")]
        [SerializeField]
        private List<ElementEffectController> ElementEffectControllerList = new List<ElementEffectController>();

        [SerializeField]
        [TooltipAttribute("無料ポイントガチャ獲得アイテムGameObjectリスト")]
        private List<GameObject> freePointGetItemGameObjctList = new List<GameObject>();
        [SerializeField]
        [TooltipAttribute("無料ポイントガチャ獲得サムライスGameObjectリスト")]
        private List<GameObject> freePointGetSamuraiGameObjectList = new List<GameObject>();
        // 無料ポイントガチャ用獲得アイテムスプライトリスト
        [SerializeField]
        [TooltipAttribute("無料ポイントガチャ用獲得アイテムスプライト")]
        private List<UISprite> freePointGetItemSpriteList = new List<UISprite>();
        // 獲得サムライスプライトリスト
        [SerializeField]
        [TooltipAttribute("無料ポイントガチャ用獲得サムライスプライト")]
        private List<UISprite> freePointGetSamuraiSpriteList = new List<UISprite>();

        // サムライ単発用鏡シルエットコントローラーリスト
        [TooltipAttribute("サムライ単発用鏡シルエットコントローラー")]
        [SerializeField]
        private List<MirrorSilhouetteController> mirrorSilhouetteControllerList = new List<MirrorSilhouetteController>();
        // サムライ１０連用鏡シルエットコントローラーリスト
        [TooltipAttribute("サムライ１０連用鏡シルエットコントローラー")]
        [SerializeField]
        private List<MirrorSilhouetteController> samuraiContinuityMirrorSilhouetteControllerList = new List<MirrorSilhouetteController>();
        // 無料ポイントガチャ景品GameObjectリスト
        [SerializeField]
        [TooltipAttribute("無料ポイントガチャ景品サムネイル参照")]
        private GameObject[] freePointPrizeThumbList = new GameObject[10];

        /// <summary>
        /// Pool for the samurai resource-loading coroutine; Exec steps it with cCoroutine.Run at
        /// each state with id 1 and holds the sequence there until loading finishes.
        /// </summary>
        private ArrayList m_samuraiLoadCoroutineList = new ArrayList();

        private void Start()
        {
        }

        // サムライ景品ガチャデータ取得
        private void GetPrizeSamuraiData(aSceneController sceneController)
        {
            // One slot per prize id, in ItemGacha_ItemId order, with the id value cast straight to
            // the enum.
            samuraiEnumList = new eSamurai[GalnovoDemoDataPool.ItemGacha_ItemId.Length];

            for (int i = 0; i < GalnovoDemoDataPool.ItemGacha_ItemId.Length; i++)
            {
                samuraiEnumList.SetValue((eSamurai)GalnovoDemoDataPool.ItemGacha_ItemId[i], i);
            }

            foreach (eSamurai obj in samuraiEnumList)
            {
                // A zero id ends the list: it and every later id are left out of samruaiDataList,
                // so that list can be shorter than samuraiEnumList.
                if (obj == 0)
                {
                    break;
                }
                samruaiDataList.Add(sceneController.ParamManager.getSamuraiData(obj));
            }

            aMb.printf(GalnovoDemoStringExtensions.Yellow("samruaiDataList.Count:") + samruaiDataList.Count);

            // Element and rarity are appended in samruaiDataList order, so index i refers to the
            // same prize in all three lists.
            foreach (var item in samruaiDataList)
            {
                prizeElementList.Add(item.Element);
            }

            foreach (var item in samruaiDataList)
            {
                prizeRareList.Add(item.Rare);
            }
        }

		// 素材ガチャ景品レアリティ
		private void GetPrizeItemData(aSceneController sceneController)
		{
			// Reads each prize's rarity from the table that matches its category, appending in
			// prize order. A category with no case here appends nothing, which would shift every
			// later rarity to a lower index than its prize.
			for(int i = 0;i < GalnovoDemoDataPool.ItemGacha_Category.Length;i++)
			{
				switch(GalnovoDemoDataPool.ItemGacha_Category[i])
				{
				case eItemCategory.Mobile:
						prizeRareList.Add(sceneController.ParamManager.getMobileItemData ((eMobileItem)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				case eItemCategory.Equip:
						prizeRareList.Add(sceneController.ParamManager.getEquipItemData    ((eEquipItem)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				case eItemCategory.Material:
						prizeRareList.Add(sceneController.ParamManager.getMaterialItemData ((eMaterialItem)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				case eItemCategory.Parts:
						prizeRareList.Add(sceneController.ParamManager.getSamuraiPartsData ((eSamuraiParts)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				case eItemCategory.Weapon:
						prizeRareList.Add(sceneController.ParamManager.getWeaponData       ((eWeapon)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				case eItemCategory.Samurai:
						prizeRareList.Add(sceneController.ParamManager.getSamuraiData      ((eSamurai)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				case eItemCategory.WeaponProgress:
						prizeRareList.Add(sceneController.ParamManager.getWeaponProgressItemData ((eWeaponProgressItem)GalnovoDemoDataPool.ItemGacha_ItemId[i]).Rare);
					break;
				}
			}
		}

        IEnumerator GetPrizeData(aSceneController sceneController)
        {
            //この下からの処理で使うSoundManagerを取得しておく
            sm = sceneController.SoundManager;

			// The samurai kinds fill the samurai, element and rarity lists; free point fills only
			// rarities. This is why the detail, voice and element-sound methods check the category
			// before touching the samurai lists.
			switch(GalnovoDemoDataPool.Gacha_Category)
			{
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
					GetPrizeSamuraiData(sceneController);
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
					GetPrizeSamuraiData(sceneController);
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
					GetPrizeItemData(sceneController);
				break;
			}
			yield return null;
		}

        IEnumerator InitSamuraiGachaResource()
        {
			// Voice and atlas loading are pooled together and stepped each frame until both
			// finish. Only then is the first prize prepared, because ReadyNextDisplaySamurai reads
			// the loaded atlas through SetSamuraiAtlas.
			ArrayList corList = new ArrayList();
			cCoroutine.Pool(LoadSamuraiVoice(samuraiEnumList), corList);
			cCoroutine.Pool(LoadSamuraiImageAll(GalnovoDemoDataPool.ItemGacha_ItemId), corList);
			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
			yield return cGameManager.StartCoroutine(ReadyNextDisplaySamurai());
		}

        IEnumerator InitSamuraGacha(aSceneController sceneController)
        {
            aMb.printf(GalnovoDemoStringExtensions.LimeGreen(">>>サムライ系ガチャ初期化"));
            // Sequences are built from the prize rarities, one list per prize, and Exec plays them
            // in list order.
            stateOrderAllList = dataController.GetGachaSequenceByRareList(prizeRareList);

			m_samuraiLoadCoroutineList.Clear();

			// Exec drives this pool at states with id 1, so the cut animation can start before the
			// samurai resources are ready.
			cCoroutine.Pool(InitSamuraiGachaResource(), m_samuraiLoadCoroutineList);
			// InitOrbColor must run before InitAmuletColor, which picks the amulet from the
			// highest colorId among the orbs.
			InitOrbColor();
            InitAmuletColor();

			switch(GalnovoDemoDataPool.Gacha_Category)
			{
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				cutObjectList = samuraiSingleCutList;
				// The single draw hides every orb, but orb colours are still drawn above and still
				// feed the amulet choice.
				foreach (var item in OrbControllerList)
				{
					item.gameObject.SetActive(false);
				}
					break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				cutObjectList = samurai10RenCutList;
					break;
			}
			
			// 中のスクリプトを取得
			foreach (var cutObj in cutObjectList)
			{
				// The list position of each component matches its cut's index in cutObjectList.
				samuraiAndFreeGachaCutProcessingList.Add(cutObj.GetComponent<SamuraiAndFreeGachaCutProcessing>());
			}
			
			yield return null;
		}

		IEnumerator InitFreePointGacha(aSceneController sceneController)
		{
			aMb.printf(GalnovoDemoStringExtensions.LimeGreen(">>>無料ポイントガチャ初期化"));
			// The free point draw builds its sequences the same way, but needs no samurai resource
			// loading.
			stateOrderAllList = dataController.GetGachaSequenceByRareList(prizeRareList);
			cutObjectList = freePointCutList;

			foreach (var item in OrbControllerList)
			{
				item.gameObject.SetActive(false);
			}

			// ダミー用判明ムービー削除
			Destroy(Onmyoji_1);
			// Removed for the free point draw; only the samurai kinds switch these two objects in
			// StartGacha.
			Destroy(Onmyoji_2);

			InitOrbColor();
            InitAmuletColor();

            // A free-point result shows one rarity effect for the whole draw, chosen from its most
            // rare prize.
            DetailRareEffecte(dataController.GetMostRare(prizeRareList));

            ClearElementEffect();

            loads = GalnovoDemoDataPoolExtention.LoadGacha(sceneController);

            freePointPrizeLayoutController.prizeCount = loads.Length;
            // Loaders are initialised one after another. After each, its root object is found
            // under uiRoot by name, moved into the thumbnail slot given by its index() at zero
            // local offset, so every index() must fall inside freePointPrizeThumbList, which has
            // 10 slots by default.
            foreach (var load in loads)
            {
                yield return StartCoroutine(load.init());
                GameObject loadipm = CSTransform.SearchObjectFromName(uiRoot.gameObject, load.rootName());
                loadipm.transform.parent = freePointPrizeThumbList[load.index()].transform;
                loadipm.transform.localPosition = new Vector3(0f,0f,0f);
			}

            // サムライパーツエフェクト初期化
            foreach (var item in samuraiPartEffectArray)
            {
                item.SetActive(false);
            }
            // Part effects match prize positions; for example, categories Material, Parts, Weapon
            // light only effect 1.
            for (int i = 0; i < GalnovoDemoDataPool.ItemGacha_Category.Length; i++)
            {
                if (GalnovoDemoDataPool.ItemGacha_Category[i] == eItemCategory.Parts)
                {
                    samuraiPartEffectArray[i].SetActive(true);
                }
            }
            
            // Free point starts directly at prize 0, while the samurai kinds reach 0 when
            // ReadyNextDisplaySamurai moves up from the initial -1.
            displayPrizeID = 0;
            yield return null;
			
		}

        public IEnumerator ReadyNextDisplaySamurai()
        {
            // Advances only while a later samurai exists. With three samurai, calls move the index
            // -1, 0, 1, 2 and then leave it at 2, and the rest of the method still runs for that
            // last prize.
            if (samruaiDataList.Count - 1 > displayPrizeID)
            {
                displayPrizeID++;
                updataMirrorColorId = 0;


                SetSamuraiAtlas(displayPrizeID);
                // mirrorSilhouetteDataList is also indexed by prize position.
                ChangeMirrorsilhouetteDisplay(dataController.mirrorSilhouetteDataList[displayPrizeID]);

                if (prizeRareList[displayPrizeID] >= specialEffectRareity)
                {
                    ChangeElementEffect(prizeElementList[displayPrizeID]);
                    canPlayElemtntSoundEffect = true;
                }
                else
                {
                    ClearElementEffect();
                }
            }
            // Reset even when the index does not move, so the first mirror colour of the prize
            // sounds unless it is Failure itself.
            updataMirrorColorEnumOld = eMe.Failure;
            // Selects this prize's sequence and refreshes the detail display, which does nothing
            // for free point.
            stateOrderList = stateOrderAllList[displayPrizeID];
            InitNextDisplaySamuraiDetail();
            yield return null;
        }

        void InitAmuletColor()
        {
            aMb.printf("InitAmuletColor");
            ChangeActiveGameObjectList(amuletObjectList, false);

            // maxOcId starts at 0, so orbs with colorIds 1, 3, 0 select row 3 of
            // amuletColorRateList. The index drawn from that row picks the only amulet left
            // active, so it must lie inside amuletObjectList.
            int n = 0;
            int maxOcId = 0;
            for (int i = 0; i < OrbControllerList.Count; i++)
            {
                if (maxOcId < OrbControllerList[i].colorId)
                {
                    maxOcId = OrbControllerList[i].colorId;
                }
                aMb.printf(GalnovoDemoStringExtensions.Bold(GalnovoDemoStringExtensions.Yellow(">>>珠色:") + OrbControllerList[i].colorId));
            }
            aMb.printf(GalnovoDemoStringExtensions.Bold(GalnovoDemoStringExtensions.Yellow(">>>最強珠色ID:") + maxOcId));
            n = dataController.GetRandomArrayIndex(dataController.amuletColorRateList[maxOcId]);
            amuletObjectList[n].SetActive(true);
        }

        void ChangeElementEffect(eElement id)
        {
            // Every controller is enabled and switched to the same element, using the element's
            // numeric value as the effect index.
            ClearElementEffect();
            foreach (var item in ElementEffectControllerList)
            {
                item.gameObject.SetActive(true);
                item.SwichEffect((int)id);
            }
        }

        void ClearElementEffect()
        {
            foreach (var item in ElementEffectControllerList)
            {
                item.gameObject.SetActive(false);
            }
        }

        void ChangeMirrorsilhouetteDisplay(List<eSg> eList)
        {
            // Entry i drives silhouette controller i of the current draw kind, so each list needs
            // at least eList.Count controllers; free point has no case and changes nothing.
            for (int i = 0; i < eList.Count; i++)
            {
                switch (GalnovoDemoDataPool.Gacha_Category)
                {
                    case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
                        mirrorSilhouetteControllerList[i].SwichSilhouette(eList[i]);
                        break;
                    case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
                        samuraiContinuityMirrorSilhouetteControllerList[i].SwichSilhouette(eList[i]);
                        break;
                }
            }
        }

		public void UpdataMirrorEffectColor()
		{
			// Each call uses the next colour from the current prize's list. Cut index 2 uses the
			// draw kind's third-cut controller (free point shares the single draw's), and index 3
			// uses the shared last-cut controller. Any other cut changes nothing but still
			// advances the counter.
			switch(GalnovoDemoDataPool.Gacha_Category)
			{
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
                if (cp.cutId == 2)
                {
                        PlayMirrorSoundEffect(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                        SamuraiSingleCut3MirrorColorController.SwichMirrorColor(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                }
                else if (cp.cutId == 3)
                {
                        PlayMirrorSoundEffect(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                        SamuraiCommonCutLastMirrorColorController.SwichMirrorColor(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                }
                break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
                if (cp.cutId == 2)
                {
                        PlayMirrorSoundEffect(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                        SamuraiContinuityCut3MirrorColorController.SwichMirrorColor(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                }
                else if (cp.cutId == 3)
                {
                        PlayMirrorSoundEffect(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                        SamuraiCommonCutLastMirrorColorController.SwichMirrorColor(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                }
                break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
                if (cp.cutId == 2)
                {
                    PlayMirrorSoundEffect(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                    SamuraiSingleCut3MirrorColorController.SwichMirrorColor(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                }
                else if (cp.cutId == 3)
                {
                    PlayMirrorSoundEffect(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                    SamuraiCommonCutLastMirrorColorController.SwichMirrorColor(dataController.mirrorColorDataList[displayPrizeID][updataMirrorColorId]);
                }
                break;
			}
			updataMirrorColorId++;
		}

		public void MirrorRefStart()
		{
			// The animator needs a trigger parameter named "Start"; the same holds for the crystal
			// animator below.
			mirrorRefAnimator.SetTrigger("Start");
		}

		public void CrystalDisplay()
		{
			crystalDisplayAnimator.SetTrigger("Start");
		}

        public void PlayOrbAnimation()
        {
            // Skips prizes beyond the orb list, such as when fewer orbs than prizes are set up.
            if (OrbControllerList.Count > displayPrizeID)
            {
                OrbControllerList[displayPrizeID].PlayAnimation();
            }
        }

        public void InitOrbColor()
        {
            aMb.printf(GalnovoDemoStringExtensions.LightBlue("InitOrbColor"));
			eMe mirrorEffectColorEnum;
			int randomOrbColor;

            // For each prize, the last entry of its mirror colour list selects the row of
            // orgColorRateList that weights the orb colour draw; for example, a final colour with
            // value 3 uses row 3. Each colour list must be non-empty, and orb i gets prize i's
            // colour, so there must be as many orbs as colour lists.
            for (int i = 0; i < dataController.mirrorColorDataList.Count; i++)
            {
				// 最終的な鏡の色を取得
				mirrorEffectColorEnum = dataController.mirrorColorDataList[i][dataController.mirrorColorDataList[i].Count - 1];
				aMb.printf(GalnovoDemoStringExtensions.Yellow("mirrorEffectColorEnum:" + mirrorEffectColorEnum));
                
				// 珠色IDを抽選
				randomOrbColor = dataController.GetRandomArrayIndex(dataController.orgColorRateList[(int)mirrorEffectColorEnum]);
				aMb.printf(GalnovoDemoStringExtensions.Yellow("抽選された珠色ID:" + randomOrbColor));

                OrbControllerList[i].DisplayOrbByID(randomOrbColor);
            }
        }

		private void CaseSkipOrbHide()
		{
			// Hides orbs 0 through displayPrizeID and stops there; with displayPrizeID 3, orbs 0
			// to 3 are hidden and the rest stay visible.
			for (int i = 0; i < OrbControllerList.Count;i++ )
			{
                if (i <= displayPrizeID)
                {
                    OrbControllerList[i].HideOrbAll();
                }
                else
                {
                    break;
                }
            }
		}

		public void UpdateOrbColor()
		{
			// Only the ten-draw recolours its orb from the rarity value: 0 and 1 map to orb id 0,
			// 2 to 1, 3 to 2, and 4 to 3; any other value leaves the orb as it is.
			if(GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity)
			{
				int constId = (int)prizeRareList[displayPrizeID];
				aMb.printf(GalnovoDemoStringExtensions.LightBlue("水晶の色を変更："+(eRare)constId));
				switch (constId)
				{
				case 0:
					OrbControllerList[displayPrizeID].DisplayOrbByID(0);
					break;
				case 1:
					OrbControllerList[displayPrizeID].DisplayOrbByID(0);
					break;
				case 2:
					OrbControllerList[displayPrizeID].DisplayOrbByID(1);
					break;
				case 3:
					OrbControllerList[displayPrizeID].DisplayOrbByID(2);
					break;
				case 4:
					OrbControllerList[displayPrizeID].DisplayOrbByID(3);
					break;
				default:
					break;
				}
			}
		}

        private IEnumerator LoadSamuraiImageAll(int[] idList)
        {
			ArrayList corList = new ArrayList();

			// Load 処理の開始要求を発行
			aMb.printf(GalnovoDemoStringExtensions.Yellow("idList:" + idList.Length));
			// Bounded by both lengths, because samruaiDataList stops at the first zero id and can
			// be shorter than the id array.
			for (int i = 0;i < idList.Length && i < samruaiDataList.Count;i++)
			{
				cCoroutine.Pool(samruaiDataList[i].loadAtlas(false), corList);
			}

			while(cCoroutine.Run(corList))
			{
				yield return null;
			}
		}

        private void SetSamuraiAtlas(int id)
        {
            prizeSamuraiSprite.atlas = samruaiDataList[id].getAtlas();
            // Each samurai atlas must contain a sprite named "all".
            prizeSamuraiSprite.spriteName = "all";
        }

        public void InitNextDisplaySamuraiDetail()
        {
			// Free point has no samurai lists to read, so it shows no per-prize detail.
			if(GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint)
			{
				aMb.printf(GalnovoDemoStringExtensions.LimeGreen("-----SAMURAI DETAIL-----"));
				aMb.printf(GalnovoDemoStringExtensions.LimeGreen(((displayPrizeID + 1) + "体目")));
				aMb.printf(GalnovoDemoStringExtensions.LimeGreen("属性：") + prizeElementList[displayPrizeID]);
				aMb.printf(GalnovoDemoStringExtensions.LimeGreen(samruaiDataList[displayPrizeID].Name));

				// ItemGacha_IsNew is indexed by prize position.
				InitNewDisplay(GalnovoDemoDataPool.ItemGacha_IsNew[displayPrizeID]);
	
				DetailRareEffecte(prizeRareList[displayPrizeID]);
				ChangeRareText(prizeRareList[displayPrizeID]);
				// All stars are hidden first so that only the star object for the current rarity
				// stays active.
				ClearRareStar();
				UpdateRareStar(prizeRareList[displayPrizeID]);
				aMb.printf(GalnovoDemoStringExtensions.LimeGreen("------------------------------"));
			}
        }

        private void ClearRareStar()
        {
            foreach (var item in rarityStarArray)
            {
                item.SetActive(false);
            }
        }

        private void UpdateRareStar(eRare r)
        {
            // The rarity's numeric value is the index, so the array needs one entry per rarity
            // value.
            rarityStarArray[(int)r].SetActive(true);
        }

        private void InitNewDisplay(bool bl)
        {
            aMb.printf(GalnovoDemoStringExtensions.LimeGreen("初獲得"));
            samuraiCommonNewObject.SetActive(bl);
        }

        private void ChangeRareText(eRare r)
        {
            ChangeActiveGameObjectList(rareTextObjectList, false);
            // Bands the rarity into four texts: below Level3 is entry 0, and Level3, Level4 and
            // Level5 are entries 1, 2 and 3. A value above Level5 leaves every text hidden.
            if (r < eRare.Level3)
            {
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("ノーマル"));
                rareTextObjectList[0].SetActive(true);
            }
            else if (r == eRare.Level3)
            {
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("レア"));
                rareTextObjectList[1].SetActive(true);
            }
            else if (r == eRare.Level4)
            {
                
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("激レア"));
                rareTextObjectList[2].SetActive(true);
            }
            else if (r == eRare.Level5)
            {
                
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("超激レア"));
                rareTextObjectList[3].SetActive(true);
            }
        }
        private void DetailRareEffecte(eRare r)
        {
            GameObject[] rareEffecArray;
            // Free point and the samurai kinds each have their own set of four effects.
            if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint)
            {
                rareEffecArray = freePointDetailRareEffetList;
            }
            else
            {
                rareEffecArray = samuraiDetailRareEffetList;
            }
            foreach (var item in rareEffecArray)
            {
                item.SetActive(false);
            }
            // Uses the same banding as ChangeRareText: below Level3 is entry 0, and Level3 to
            // Level5 are entries 1 to 3.
            if (r < eRare.Level3)
            {
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("☆1～2無＝cut4_effects_rare0"));
                rareEffecArray[0].SetActive(true);
            }
            else if (r == eRare.Level3)
            {
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("☆3青＝cut4_effects_rare1"));
                rareEffecArray[1].SetActive(true);
            }
            else if (r == eRare.Level4)
            {
                
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("☆4黄＝cut4_effects_rare2"));
                rareEffecArray[2].SetActive(true);
            }
            else if (r == eRare.Level5)
            {
                
			    aMb.printf(GalnovoDemoStringExtensions.LimeGreen("☆5赤＝cut4_effects_rare3"));
                rareEffecArray[3].SetActive(true);
            }
        }

		public void PlayDisplaySamuraiVoice()
		{
            // After AllSkip, no voice is started.
            if (allSkip)
            {
                return;
            }

            // Guards both the prize index and the category, since samuraiEnumList has an entry for
            // every prize id.
            if (GalnovoDemoDataPool.ItemGacha_ItemId.Length > displayPrizeID && GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint)
            {
                PlaySamuraiVoice(samuraiEnumList[displayPrizeID],"samurai_kyara_0006");
            }
		}

		public void JudgeStartGacha()
		{
			aMb.printf(GalnovoDemoStringExtensions.Green("JudgeStartGach"));
			// A tap in the first cut starts the draw only while cp is paused.
			if(cp.isPause)
			{
				StartGacha();
			}
		}

		public void StartGacha()
		{
			aMb.printf(GalnovoDemoStringExtensions.LimeGreen("StartGacha"));

			// The samurai kinds swap the first onmyoji object for the second before playback
			// resumes; free point has already destroyed both.
			switch(GalnovoDemoDataPool.Gacha_Category)
			{
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				Onmyoji_1.gameObject.SetActive(false);
				Onmyoji_2.gameObject.SetActive(true);
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				Onmyoji_1.gameObject.SetActive(false);
				Onmyoji_2.gameObject.SetActive(true);
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
				break;
			}

			cp.Play_v2();
		}

		public void JudgeEnd()
		{
		}

        /// <summary>
        /// 結果の景品のレア演出で呼ばれ加えて結果SEを鳴らす
        /// </summary>
        public void PlayJingle()
        {
            // Free point chimes once for its most rare prize, while the samurai kinds chime for
            // the prize now on screen.
            if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint)
            {
                eRare rare = dataController.GetMostRare(prizeRareList);
                switch (rare)
                {
                    case eRare.Level1:
                        PlaySoundEffect("JIN_0001");
                        break;
                    case eRare.Level2:
                        PlaySoundEffect("JIN_0002");
                        break;
                    case eRare.Level3:
                        PlaySoundEffect("JIN_0003");
                        break;
                    case eRare.Level4:
                        PlaySoundEffect("JIN_0004");
                        break;
                    case eRare.Level5:
                        PlaySoundEffect("JIN_0005");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                eRare rare = prizeRareList[displayPrizeID];
                switch (rare)
                {
                    case eRare.Level1:
                        PlaySoundEffect("JIN_0001");
                        break;
                    case eRare.Level2:
                        PlaySoundEffect("JIN_0002");
                        break;
                    case eRare.Level3:
                        PlaySoundEffect("JIN_0003");
                        break;
                    case eRare.Level4:
                        PlaySoundEffect("JIN_0004");
                        break;
                    case eRare.Level5:
                        PlaySoundEffect("JIN_0005");
                        break;
                    default:
                        break;
                }
            }
		}

        /// <summary>
        /// 鏡登場
        /// </summary>
        public void PlayMirrorSoundEffect(eMe e)
		{
            aMb.printf(GalnovoDemoStringExtensions.Yellow("updataMirrorColorEnumOld:"+ updataMirrorColorEnumOld));
            // Plays only when the colour differs from the last one seen, so a repeated colour in a
            // prize's list stays silent.
            if (e != updataMirrorColorEnumOld)
			{
				updataMirrorColorEnumOld = e;
                string queName = string.Empty;
                if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint)
                {
                    // Indexed by the colour's numeric value, so only values 0 to 5 are valid; an
                    // empty entry plays nothing. Both branches use the same table.
                    string[] queNameList = { string.Empty, string.Empty, "se1040", "se1039", "se1041", string.Empty };
                    queName = queNameList[(int)e];
                }
                else
                {
                    string[] queNameList = { string.Empty, string.Empty, "se1040", "se1039", "se1041", string.Empty };
                    queName = queNameList[(int)e];
                }

                if (queName.Length > 0)
                {
                    PlaySoundEffect(queName);
                }
            }
		}

		public void StopVoiceAndSe()
		{
			aMb.printf(GalnovoDemoStringExtensions.Yellow(">>>StopVoiceAndSe"));
			// The BGM mute is skipped once AllSkip has run.
			StopAllVoiceAndSE();
			SetMuteBGM(true);
		}

        public void PlayElemtntSoundEffect()
		{
			// Needs a samurai kind, a prize at or above specialEffectRareity, and the one-shot
			// flag still armed.
			bool bl = ((GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint) && (prizeRareList[displayPrizeID] >= specialEffectRareity) && canPlayElemtntSoundEffect);
			aMb.printf(GalnovoDemoStringExtensions.Yellow("bl") + bl);
            //再生が実行されても登場しない節目シーンがあるので、一つのシーンで1回しか再生されないようにフラグで制御
            //節目シーン：cut3のblackアニメなど
            if (bl)
            {
                canPlayElemtntSoundEffect = false;
                // Indexed by the element's numeric value, so only values 0 to 7 are valid; an
                // empty entry plays nothing.
                string[] queNameList = { string.Empty, "se1043", "se1045", "se1047", "se1046", "se1044", "se1042", string.Empty };
                string queName = queNameList[(int)prizeElementList[displayPrizeID]];
                if (queName.Length > 0)
                {
                    aMb.printf(GalnovoDemoStringExtensions.LightBlue("属性エフェクトSE：") + prizeElementList[displayPrizeID]);
                    PlaySoundEffect(queName);
                }
            }
		}

		public void PlaySoundEffect(string queName)
		{
            if (allSkip)
            {
                return;
            }

            // Plays the cue from the first cue sheet that has it; if no sheet has the cue, nothing
            // plays.
            for (int i = 0; i < SoundCueSheet.Length; i++)
            {
				if(sm.HasCue(SoundCueSheet[i], queName))
				{
					PlaySE(SoundCueSheet[i], queName, false);
					break;
				}
            }
		}

		public IEnumerator PlayOnmyojiiEntryVoice()
		{
			if ( GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint)
			{
				aMb.printf(GalnovoDemoStringExtensions.LightBlue("♪陰陽師：登場ボイス再生"));
				
				// The highest rarity over all prizes selects the weight row.
				eRare rare = dataController.GetMostRare(prizeRareList);
				
				List<string> cueNameList = new List<string>()
				{
					"npc_onmyoji_gacha_0001_R"
					,"npc_onmyoji_gacha_0004_R"
					,"npc_onmyoji_gacha_0007_R"
				};
				
				List<List<int>> rateList = new List<List<int>>()
				{
					new List<int>(){ 100, 0, 0}
					,new List<int>(){ 100, 100, 0}				
					,new List<int>(){ 0, 100, 0}				
					,new List<int>(){ 0, 100, 100}				
					,new List<int>(){ 0, 0, 100}				
				};
				
				// The rarity's numeric value (0 to 4) picks a row with one weight per cue; for
				// example, value 3 gives weights 0, 100, 100 over the three cues.
				int id = dataController.GetRandomIndex(rateList[(int)rare]);
				string cueName = cueNameList[id];
				
				PlayVoice("VO_HOME",cueName, false);
			}
			
			yield return null;
		}

		public IEnumerator PlayOnmyojiiThrowVoice()
		{
			if ( GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint)
			{
				aMb.printf(GalnovoDemoStringExtensions.LightBlue("♪陰陽師：札投げボイス再生"));
				
				eRare rare = dataController.GetMostRare(prizeRareList);
				
				List<string> cueNameList = new List<string>()
				{
					"npc_onmyoji_gacha_0010_R"
					,"npc_onmyoji_gacha_0013_R"
					,"npc_onmyoji_gacha_0016_R"
				};
				
				List<List<int>> rateList = new List<List<int>>()
				{
					new List<int>(){ 100, 0, 0}
					,new List<int>(){ 100, 100, 0}				
					,new List<int>(){ 0, 100, 0}								
					,new List<int>(){ 0, 100, 100}								
					,new List<int>(){ 0, 0, 100}				
				};
				
				// Same weighting scheme as the entry voice, but with the throw cues.
				int id = dataController.GetRandomIndex(rateList[(int)rare]);
				string cueName = cueNameList[id];
				
				PlayVoice("VO_HOME",cueName, false);
			}
			
			yield return null;
		}

        private void JudgeSkip()
        {
            // Only states with codes below 500 can be skipped, meaning cut indices 0 to 3 (for
            // example 402 can, 501 cannot), and only while the index is in range and canSkip is
            // true.
            if (stateOrderList[cp.stateOrderIndex] < 500 && cp.stateOrderIndex < cp.stateEndIndex && canSkip)
            {
				aMb.printf(GalnovoDemoStringExtensions.Yellow("スキップ実行："));
                canSkip = false;
                isSkip = true;
                // Ending the wait here makes Exec see isSkip and jump to the sequence's last
                // state.
                cp.animation_end = true;
				if (displayPrizeID > 0)
				{
					// The mute sound plays only from the second prize on.
					PlaySE("Home", "se_gacya_mute_on", false);
				}
				CaseSkipOrbHide();
            }
        }

        /// <summary>
        /// 全スキップ演出終了フラグ
        /// </summary>
        public void AllSkip()
        {
            // Unmuting must come before the flag, because SetMuteBGM does nothing once allSkip is
            // true.
            SetMuteBGM(false);
            allSkip = true;
        }

        /// <summary>
        /// UIProtokitInputHandlerで呼ばれる場合を想定
        /// </summary>
        public void InputHandler()
        {
			aMb.printf(GalnovoDemoStringExtensions.Yellow("InputHandler"));

			if(!inputLock)
			{
				switch(GalnovoDemoDataPool.Gacha_Category)
				{
				case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
					InputHanderSamuraiSingle();
					break;
				case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
					InputHanderSamuraiContinuity();
					break;
				case GalnovoDemoDataPool.eGachaCategory.FreePoint:
					InputHanderFreePoint();
					break;
				}
			}
        }

		public IEnumerator InputLockTimer(float sec)
		{
			aMb.printf(GalnovoDemoStringExtensions.LightBlue("★InputLockTimer"));

			// WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shortens
			// the lock.
			inputLock = true;
			yield return new WaitForSeconds(sec); 
			aMb.printf(GalnovoDemoStringExtensions.LightBlue("★タイマー終了"));

			inputLock = false;
			aMb.printf(GalnovoDemoStringExtensions.LightBlue("inputLock:") + inputLock);
		}

		private void InputHanderSamuraiSingle()
		{
			// Cut 1 starts the draw, cuts 2 and 3 try to skip, and cut 4 resumes a paused cut or
			// fast-forwards the one playing.
			switch (cp.cutId)
			{
			    case 1:
				    JudgeStartGacha();
				    break;
			    case 2:
				    JudgeSkip();
				    break;
			    case 3:
				    JudgeSkip();
				    break;
			    case 4:
				    if(cp.isPause == true)
				    {
					    cp.Play_v2();
				    }
				    else
				    {
					    var stateinfo = cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0);
					    // Fast-forward applies only between 10% and 80% of the state: a tap at 50%
					    // jumps to 85%, while a tap before 10% or from 80% on does nothing.
					    if(stateinfo.normalizedTime < 0.8f) 
					    {
						    if(cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f)
						    {
							    cp.animatorList[cp.cutId].Play(cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.85f);
						    }
					    }
				    }
				    break;
			}
		}

		private void InputHanderSamuraiContinuity()
		{
			switch (cp.cutId)
			{
				case 1:
					JudgeStartGacha();
					break;
				case 2:
					JudgeSkip();
					break;
				case 3:
					JudgeSkip();
					break;
				case 4:
					aMb.printf("OK");
					aMb.printf(GalnovoDemoStringExtensions.Yellow("cp.isPause:") + cp.isPause);
					if(cp.isPause == true)
					{
						cp.Play_v2();
					}
					else
					{
						var stateinfo = cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0);
						// Unlike the single draw, there is no lower bound here, so a tap at 5%
						// also jumps to 85%.
						if(stateinfo.normalizedTime < 0.8f) 
						{
							cp.animatorList[cp.cutId].Play(cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.85f);
						}
					}
					break;
			}
		}

		private void InputHanderFreePoint()
		{
			Debug.Log(cp);
			switch (cp.cutId)
			{
				case 1:
					JudgeStartGacha();
					break;
				case 2:
					JudgeSkip();
					break;
				case 3:
					JudgeSkip();
					break;
				case 4:
					if(cp.isPause == true)
					{
						cp.Play_v2();
					}
					else
					{
						var stateinfo = cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0);
						// Same rule as the ten-draw: any tap before 80% jumps to 85%.
						if(stateinfo.normalizedTime < 0.8f) 
						{
							cp.animatorList[cp.cutId].Play(cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.85f);
						}
					}
					break;
			}
		}

		private void ChangeActiveGameObjectList(List<GameObject> list,bool bl)
        {
            foreach (var item in list)
            {
                item.SetActive(bl);
            }
        }

        public override IEnumerator Load(aSceneController sceneController)
        {
            aMb.printf(GalnovoDemoStringExtensions.Yellow(">>>Load"));
            // The screen stays black until Exec fades in after all init work.
            sceneController.GenericUI.FadeBlackOut();

            // The Unity object test is false for a missing or destroyed component, so without a
            // debug component the data controller is not initialised here.
            if (debugController)
            {
                yield return cGameManager.StartCoroutine(debugController.Init());

                // デモ用データにデータ割当て
				dataController.Init(debugController);
            }

            yield return null;
        }

        public override IEnumerator Exec(aSceneController sceneController)
        {
            aMb.printf(GalnovoDemoStringExtensions.Yellow(">>>Exec"));
            // Prize data must exist before init, since the sequences and colours are derived from
            // prizeRareList.
            yield return cGameManager.StartCoroutine(GetPrizeData(sceneController));

            if (GalnovoDemoDataPool.Gacha_Category == GachaCategorySamuraiSingle)
            {
                yield return cGameManager.StartCoroutine(InitSamuraGacha(sceneController));
            }
            else if (GalnovoDemoDataPool.Gacha_Category == GachaCategorySamurai10Ren)
            {
                yield return cGameManager.StartCoroutine(InitSamuraGacha(sceneController));
            }
            else if (GalnovoDemoDataPool.Gacha_Category == GachaCategoryFreePoint)
            {
                yield return cGameManager.StartCoroutine(InitFreePointGacha(sceneController));
            }

            // Animators are appended in cut order, so cp.animatorList[cutId] matches
            // cutObjectList[cutId] only if cp's list was empty before this.
            foreach (GameObject item in cutObjectList)
            {
                cp.animatorList.Add(item.GetComponent<Animator>());
            }

            // 音の開始処理
            PlaySoundEffect("mute_bgm_on");

            int displyGachaId = 0;
            sceneController.GenericUI.FadeIn(0);
            CSTransform.SetSafeActive(SkipButton, true);

			while(true)
			{
                // The outer loop plays one sequence per pass, in stateOrderAllList order, until
                // every sequence has been played.
                stateOrderList = stateOrderAllList[displyGachaId++];

				aMb.printf(GalnovoDemoStringExtensions.LightBlue("★stateOrderAllList:"+ stateOrderAllList[0]));
				cp.stateEndIndex = stateOrderList.Count;
				
                int cutId = 0;
				int stateId = 0;
				
				cp.stateOrderIndex = 0;
				while (cp.stateOrderIndex < cp.stateEndIndex)
				{
					PlaySE("Home", "se_gacya_mute_off", false);
					
                    cutId = cp.cutId;
                    // Decodes the cut from the state code; for example, 302 / 100 - 1 gives cut
                    // index 2.
                    cp.cutId = Mathf.FloorToInt(stateOrderList[cp.stateOrderIndex] / 100) - 1;
                    // The previous cut is hidden only when a valid one exists and differs from the
                    // new cut, so consecutive states in the same cut keep it shown.
                    if (cutId > -1 && cutId != cp.cutId)
                    {
                        cutObjectList[cutId].SetActive(false);
                    }
                    if (cutObjectList[cp.cutId].activeSelf == false)
                    {
                        cutObjectList[cp.cutId].SetActive(true);
                    }
					
					// Removes the cut part of the code: 302 - 3 * 100 gives state 2.
					stateId = stateOrderList[cp.stateOrderIndex] - (cp.cutId + 1)*100;
					yield return cGameManager.StartCoroutine(cp.NextState(cp.animatorList[cp.cutId], stateId));

					// A state with id 1 waits until the samurai resources have loaded; the pool is
					// empty for free point, so this returns at once.
					if (stateId == 1)
					{
						// サムライ画像読み込み中はスキップしない
						while (cCoroutine.Run(m_samuraiLoadCoroutineList))
						{
							yield return null;
						}
					}

					// After a skip, every prize except the first starts its final state at 80%.
					// Otherwise skipping is allowed for the state just started.
					if (displayPrizeID > 0 && isSkip)
                    {
                        canSkip = false;
                        //キャラ登場のモーションはスキップ時に描画スキップしない
                        cp.animatorList[cp.cutId].Play(cp.animatorList[cp.cutId].GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.8f);
					}
                    else
                    {
                        canSkip = true;
                    }
                    isSkip = false;
					
					// Waits for cp to report the state finished or for JudgeSkip to force it;
					// AllSkip ends Exec here.
					while(!cp.animation_end)
					{
						if (allSkip)
						{
							yield break;
						}
                        
						yield return null;
					}
					
					//スキップならスキップされてるステート明示的に一瞬表示させておく
					if(isSkip)
					{
						cp.stateOrderIndex = (stateOrderList.Count - 1);
					}
					else
					{
                        canSkip = false;
						cp.stateOrderIndex += 1;
					}
				}
				
				// More sequences remain, so the next pass starts.
				if(stateOrderAllList.Count > displyGachaId)	continue;
				
				aMb.printf(GalnovoDemoStringExtensions.Yellow("全演出シーケンス終了"));
				break;
			}

			yield return null;
        }

        public override IEnumerator End(aSceneController sceneController)
        {
			aMb.printf(GalnovoDemoStringExtensions.Yellow(">>>End"));
            // BGM is unmuted before the sounds are stopped; both unmuting and the earlier mute are
            // skipped once AllSkip has run.
            SetMuteBGM(false);
			StopAllVoiceAndSE();

			switch(GalnovoDemoDataPool.Gacha_Category)
			{
			// The samurai kinds release the atlases and voices they loaded.
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				foreach (var item in samruaiDataList)
				{
					item.releaseAtlas();
				}
				ReleaseSamuraiVoice(samuraiEnumList);
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				foreach (var item in samruaiDataList)
				{
					item.releaseAtlas();
				}
				ReleaseSamuraiVoice(samuraiEnumList);
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
				// The free point draw disposes each item loader created in InitFreePointGacha.
				ILoad[] loads = this.loads;
				foreach (var load in loads)
				{
					load.dispose();
				}
				break;
			}

            sceneController.GenericUI.FadeBlackOut();
            yield return null;
        }

        void SetMuteBGM(bool isMute)
        {
            // After AllSkip, BGM muting is left as AllSkip set it.
            if (allSkip)
            {
                return;
            }

            MuteBGM(isMute);
        }
    }
}
