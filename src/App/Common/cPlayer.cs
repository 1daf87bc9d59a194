/*
 * Holds the local player's state: profile values, currencies clamped to fixed caps, owned
 * kunoichi, samurai and weapons, ten decks, and battle stats averaged from the current deck.
 * Material samurai are merged by updateMaterial into one stacked entry per ID, and
 * GetMaterialSubdivisionSamuraiList and GetSingleSamurais split those stacks back out for display.
 * Choosing a non-PvP deck also records it as the quest deck in PlayerPrefs, and the constructor
 * reloads that choice. Limits that depend on level, such as AP max, deck cost and friend slots,
 * are read from the shared experience table on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Samurai.Network;
using Samurai.App.Home;

namespace Samurai.App.Common
{
	public partial class cPlayer
	{
		/// <summary>
		/// Sizes m_Deck and bounds the index accepted by setCurrentDeck and setPvPCurrentDeck. The
		/// Sp_*_Disp properties also divide by it.
		/// </summary>
		public const int DeckMax = 10;
		/// <summary>
		/// Only this many leading deck slots feed the averaged stats. The divisor stays at this
		/// count even when slots are empty, so two samurai with 1000 HP each average to 500.
		/// </summary>
		private const int DeckLinkMax = 4;
		/// <summary>
		/// Key under which update stores the player ID as an int.
		/// </summary>
		private const string PlayerIDKey = "PLAYER_ID";		// ローカルにPlayerIDを保存キー PLAYER_ID=90100xxxx

		private uint	m_ID;
		private uint 	m_InviteCode;		// カスタムID
		private string	m_Name;
		private string	m_Comment;
		private int		m_Level = 1;
		private int		m_VipLevel = 0;
		private int		m_Exp;
		private int		m_Money;
		private int		m_GachaPoint;
		private int		m_FreeGem;
		private int		m_TollGem;
		private int		m_Medal;
		private int		m_MultiPlayContinueItem;
		private cSamurai	m_AppealSamurai;
		/// <summary>
		/// Both slot counts start at 100 and are replaced by the server values in update.
		/// </summary>
		private int		m_SamuraiSlotCount = 100;
		private int		m_WeaponSlotCount = 100;
		private int		m_CurrentDeckNo = 0;	// 現在のデッキ番号
		/// <summary>
		/// Persisted by saveQuestCurrentDeck. RecoveryQuestDeck restores it after the current deck
		/// was switched with isPvp set.
		/// </summary>
		private int		m_QuestCurrentDeckNo; 	// クエスト開始時の現在のデッキ番号
		private int		m_PvPCurrentDeckNo;		// PvP用のデッキ番号
		private int		m_PresentCount;

		/// <summary>
		/// The constructor fills every element, so getDeck and the Deck properties never see a null
		/// entry.
		/// </summary>
		private cDeck[] m_Deck = new cDeck[DeckMax];

		/// <summary>
		/// The currency caps below are applied by the matching property setters and by buyGem and
		/// setGem.
		/// </summary>
		public static int GemMax = 999999999;
		public static int MoneyMax = 999999999;
		public static int MedalMax = 999999999;
		public static int GachaPointMax = 99999;
		public static int MultiPlayContinueItemMax = 10000;
		/// <summary>
		/// Largest Count given to one entry by GetMaterialSubdivisionSamuraiList.
		/// </summary>
		public static readonly int MaterialSubdivision = 999;

		public string Name {
			get {
				return m_Name;
			}
			set {
				m_Name = value;
			}
		}
		public string Comment {
			get {
				return m_Comment;
			}
			set {
				m_Comment = value;
			}
		}

		private cKunoichi 		m_Kunoichi;
		private List<cKunoichi>	m_KunoichiList;
		private List<cSamurai>	m_SamuraiList;
		private List<cWeapon>	m_WeaponList;
		// クノイチ装備武器
		private List<cWeapon>	m_KunoichiWeaponList;
		private cFriendList		m_FriendList;
		private cItemList		m_ItemList;
		private cItemList		m_EventItemList;
		private cMobileItemList	m_MobileItemList;

		private uint			m_SamuraiUsedCount;

		private int m_Ap;
		public int Ap {
			get {
				return m_Ap;
			}
		}
		/// <summary>
		/// AP value recorded at m_ApBaseTime. cure extrapolates the current AP from these two
		/// fields.
		/// </summary>
		private int m_ApBase;
		private cTime m_ApBaseTime;
		public int ApMax {
			get {
				return ExpTable.getPlayerApMax(m_Level);
			}
		}

		public int DeckCost {
			get {
				return ExpTable.getPlayerDeckCost(m_Level);
			}
		}

		private int m_AllAttackCount;

		private cGameParamManager m_ParamManager;
		/// <summary>
		/// Any index outside the list returns null instead of throwing.
		/// </summary>
		public cKunoichi getKunoichi(int slot) {
			return slot < 0 || slot >= m_KunoichiList.Count ? null : m_KunoichiList[slot];
		}
		public cKunoichi findKunoichi(eKunoichi id) {
			return m_KunoichiList.Find(x => x.ID == id);
		}
		public void addKunoichi(cKunoichi obj) {
			m_KunoichiList.Add(obj);
		}
		/// <summary>
		/// Intimacy for a kunoichi the player does not own is silently ignored.
		/// </summary>
		public void addKunoichiIntimate(cIntimateParam obj) {
			cKunoichi k = m_KunoichiList.FirstOrDefault(x => (int)x.ID == obj.KunoichiID);
			if(k != null) k.SetIntimacy(obj);
		}

		public cSamurai getSamurai(int slot) {
			return slot < 0 || slot >= m_SamuraiList.Count ? null : m_SamuraiList[slot];
		}
		public cSamurai findSamurai(uint serial) {
			return m_SamuraiList.Find(x => x.Serial == serial);
		}
		public cSamurai findSamurai(eSamurai id) {
			return m_SamuraiList.Find(x => x.ID == id);
		}
		public cSamurai[] findSamurais(eSamurai id) {
			return m_SamuraiList.Where(x => x.ID == id).ToArray();
		}
		/// <summary>
		/// Sums Count across all entries with this ID, so a merged material stack contributes its
		/// full size.
		/// </summary>
		public int getSamuraiCount(eSamurai id) {
			return m_SamuraiList.Where(x => x.ID == id).Sum(x => x.Count);
		}
		/// <summary>
		/// The samurai is always added. The return value only reports whether the non-material
		/// samurai still fit in m_SamuraiSlotCount, because materials take no slot. With
		/// materialUpdate set, updateMaterial runs at once and replaces m_SamuraiList with a new
		/// list object.
		/// </summary>
		public bool addSamurai(cSamurai obj, bool materialUpdate = true)	{
			m_SamuraiList.Add(obj);
			if(materialUpdate) updateMaterial();

			return m_SamuraiList.Count(v => !v.HasMatrial) <= m_SamuraiSlotCount;
		}
		/// <summary>
		/// Rebuilds the samurai's deck-membership count from zero. It calls addDeck once for each
		/// deck whose updateSamurai returns true. A null argument does nothing.
		/// </summary>
		public void updateDeck(cSamurai obj)	{
			if(obj == null) return;

			obj.clearDeck();
			for(int i = 0 ; i < DeckMax ; i++) {
				if(m_Deck[i] != null) {
					bool result = m_Deck[i].updateSamurai(obj);
					// 成り侍は、デッキ数を足しこんでいかない。
					// （＝リクルートでは、デッキ数が反映されない）
					if(result) obj.addDeck();
				}
			}
		}
		/// <summary>
		/// Acts only when the samurai is Removable or force is set. Any weapon is unequipped first.
		/// Count is then decremented and the entry is dropped only at zero, so a material stack of
		/// 5 becomes 4 and stays listed.
		/// </summary>
		public void removeSamurai(cSamurai obj, bool force = false) {
			if(obj.Removable || force)
			{
				if(obj.getWeapon() != null) obj.setWeapon(null);
				if(--obj.Count <= 0) m_SamuraiList.Remove(obj);
			}
		}
		/// <summary>
		/// Rebuilds m_SamuraiList. Non-material entries keep their order, and each material ID with
		/// a positive Count collapses into one entry appended at the end. Material entries with
		/// Count 0 or less disappear. When server item params are given, their Samurai-category
		/// counts are added to those stacks. A missing stack is created with serial
		/// MatrialSirialBase plus the ID, and skipped if there is no data or the data is not
		/// material.
		/// </summary>
		public void updateMaterial(cItemParam[] itemParams = null) {
			List<cSamurai> list 	= new List<cSamurai>();
			Dictionary<eSamurai, cSamurai> dicMaterial = new Dictionary<eSamurai, cSamurai>();
			foreach(cSamurai v in m_SamuraiList) {
				if(v.HasMatrial && v.Count > 0) {
					if(dicMaterial.ContainsKey(v.ID) == false) {
						dicMaterial.Add(v.ID, v);
					} else {
						// The first entry seen for an ID is kept and its Count grows. Entries with
						// counts 3 and 2 become that first object with 5, and the second object is
						// discarded.
						dicMaterial[v.ID].Count += v.Count;
					}
				}else {
					list.Add(v);
				}
			}
			if(itemParams != null) {
				// 素材侍をストックして、updateSamuraiParam呼び出し後サーバーの情報で整える
				foreach(cItemParam t in itemParams) {
					if(t.Category != (int)eItemCategory.Samurai || t.Count == 0) continue;
					eSamurai id = (eSamurai)t.ID;
					if(dicMaterial.ContainsKey(id) == false) {
						cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData(id);
						if(data == null) continue;
						cSamurai t2 = new cSamurai(data, cSamurai.MatrialSirialBase + (uint)id);
						if(t2.HasMatrial == false) continue;
						t2.Count = (int)t.Count;
						dicMaterial.Add(id, t2);
					}
					else {
						dicMaterial[id].Count += (int)t.Count;
					}
				}
			}
			// The field now points to a new list, so a reference taken earlier from SamuraiList no
			// longer reflects the player.
			m_SamuraiList = list;
			m_SamuraiList.AddRange(dicMaterial.Values.ToList());
		}
		public cWeapon getWeapon(int slot) {
			return slot < 0 || slot >= m_WeaponList.Count ? null : m_WeaponList[slot];
		}
		public cWeapon findWeapon(uint serial) {
			// Serial 0 means no weapon and returns null without searching.
			return serial == 0 ? null : m_WeaponList.Find(x => x.Serial == serial);
		}
		public cWeapon findWeapon(eWeapon id)
		{
			return m_WeaponList.Find(x => x.ID == id);
		}
		/// <summary>
		/// Routes by character type. No001 weapons go to the kunoichi list and always return true.
		/// No002 weapons go to the main list and return whether it is still within
		/// m_WeaponSlotCount, even though the weapon is added either way. Any other type is not
		/// stored and returns false.
		/// </summary>
		public bool addWeapon(cWeapon obj) {
			if(obj.Data.CharacterType == eCharacterType.No001)
			{
				m_KunoichiWeaponList.Add(obj);
				return true;
			}
			else if(obj.Data.CharacterType == eCharacterType.No002)
			{
				m_WeaponList.Add(obj);
				return m_WeaponList.Count <= m_WeaponSlotCount;
			}

			return false;
		}
		public void removeWeapon(cWeapon obj) {
			// Equipped weapons are left in the list.
			if(obj.Equip == false) m_WeaponList.Remove(obj);
		}
		/// <summary>
		/// The index must be between 0 and DeckMax - 1.
		/// </summary>
		public cDeck getDeck(int index) {
			return m_Deck[index];
		}
		public int DeckNo {
			get {
				return m_CurrentDeckNo;
			}
		}
		/// <summary>
		/// Out-of-range indexes are ignored. A non-PvP choice also becomes the quest deck and is
		/// written to PlayerPrefs. A PvP choice only moves the current deck.
		/// </summary>
		public void setCurrentDeck(int index, bool isPvp = false) {
			if(index >= 0 && index < DeckMax) {
				m_CurrentDeckNo = index;
				if(isPvp == false) 
				{
					m_QuestCurrentDeckNo = m_CurrentDeckNo;
					saveQuestCurrentDeck();
				}
			}
		}
		public void RecoveryQuestDeck() {
			// Reapplies the remembered quest deck through setCurrentDeck, which saves it again.
			setCurrentDeck(m_QuestCurrentDeckNo , false);

		}

		/// <summary>
		/// Changes only the PvP index; Deck still follows m_CurrentDeckNo.
		/// </summary>
		public void setPvPCurrentDeck(int index) {
			if(index >= 0 && index < DeckMax) {
				m_PvPCurrentDeckNo = index;
			}
		}
		public int PvPCurrentDeckNo {
			get {
				return m_PvPCurrentDeckNo;
			}
		}
		public cDeck Deck {
			get {
				return m_Deck[m_CurrentDeckNo];
			}
		}
		public cDeck PvPDeck {
			get {
				return m_Deck[m_PvPCurrentDeckNo];
			}
		}

		private ePlayerGamePhase m_GamePhase;
		public ePlayerGamePhase GamePhase {
			get {
				return m_GamePhase;
			}
			set {
				m_GamePhase = value;
			}
		}

		public uint ID {
			get {
				return m_ID;
			}
		}

		public uint InviteCode {
			get {
				return m_InviteCode;
			}
		}

		public int Exp {
			get {
				return m_Exp;
			}
			set {
				m_Exp = value;
			}
		}
		public int ExpNext {
			get {
				// Returns 0 once the level reaches PlayerLevelMax.
				return (m_Level < ExpTable.PlayerLevelMax) ? ExpTable.getPlayerExpCurrentMax(m_Level) : 0;
			}
		}
		public int Level {
			get {
				return m_Level;
			}
			set {
				m_Level = value;
			}
		}
		public int VipLevel {
			get {
				return m_VipLevel;
			}
			set {
				m_VipLevel = value;
			}
		}
		public int Money {
			get {
				return m_Money;
			}
			set {
				m_Money = value;
				// Values above MoneyMax are clamped to the cap, and negative values to 0. Medal,
				// MultiPlayContinueItem and GachaPoint clamp the same way against their own caps.
				if(m_Money > MoneyMax) {
					m_Money = MoneyMax;
				} else if(m_Money < 0) {
					m_Money = 0;
				}
			}
		}
		public int Medal {
			get {
				return m_Medal;
			}
			set {
				m_Medal = value;
				if(m_Medal > MedalMax) {
					m_Medal = MedalMax;
				} else if(m_Medal < 0) {
					m_Medal = 0;
				}
			}
		}

		public int Gem {
			get {
				return (m_TollGem + m_FreeGem);
			}
			// Applies only the difference from the current total. A decrease comes out of paid
			// gems first, then free gems, and stops at zero. An increase is all free. With 5 paid
			// and 10 free, setting 8 gives delta -7, which leaves paid at -2 and moves that to
			// free, so the result is 0 paid and 8 free.
			set {
				int d = m_TollGem + m_FreeGem;
				int delta = value - d;
				if(delta < 0) {
					m_TollGem += delta;
					if(m_TollGem < 0) {
						m_FreeGem += m_TollGem;
						m_TollGem = 0;
						if(m_FreeGem < 0) {
							m_FreeGem = 0;
						}
					}
				} else if(delta > 0) {
					m_FreeGem += delta;
				}
				if(m_TollGem > GemMax) m_TollGem = GemMax;
				if(m_FreeGem > GemMax) m_FreeGem = GemMax;
			}
		}
		/**
		 * 購入（即時反映）して、ジェム数を増やす
		* @param tolls 有料ジェム数
		* @param frees 無料ジェム数
		 */
		public void buyGem(int tolls, int frees)
		{
			// Adds to both kinds of gem and caps each one at GemMax, with no lower bound.
			m_TollGem += tolls;
			m_FreeGem += frees;
			if(m_TollGem > GemMax) m_TollGem = GemMax;
			if(m_FreeGem > GemMax) m_FreeGem = GemMax;
		}
		/**
		 * 設定（上書き）して、ジェム数を増やす
		* @param tolls 有料ジェム数
		* @param frees 無料ジェム数
		 */
		public void setGem(int tolls, int frees)
		{
			m_TollGem = tolls;
			m_FreeGem = frees;
			if(m_TollGem > GemMax) m_TollGem = GemMax;
			if(m_FreeGem > GemMax) m_FreeGem = GemMax;
		}

		public int FreeGem {
			get {
				return m_FreeGem;
			}
			set {
				// Floors at 0 but does not apply GemMax.
				m_FreeGem = value;
				if(m_FreeGem < 0) m_FreeGem = 0;
			}
		}

		public int MultiPlayContinueItem {
			get {
				return m_MultiPlayContinueItem;
			}
			set {
				m_MultiPlayContinueItem = value;
				if(m_MultiPlayContinueItem > MultiPlayContinueItemMax) {
					m_MultiPlayContinueItem = MultiPlayContinueItemMax;
				} else if(m_MultiPlayContinueItem < 0) {
					m_MultiPlayContinueItem = 0;
				}
			}
		}
		public int GachaPoint {
			get {
				return m_GachaPoint;
			}
			set {
				m_GachaPoint = value;
				if(m_GachaPoint > GachaPointMax) {
					m_GachaPoint = GachaPointMax;
				} else if(m_GachaPoint < 0) {
					m_GachaPoint = 0;
				}
			}
		}
		public int PresentCount {
			get {
				return m_PresentCount;
			}
			set {
				// The gift-box cap is read from the param manager on every set.
				cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;

				m_PresentCount = value;
				if(m_PresentCount < 0) {
					m_PresentCount = 0;
				} else if(m_PresentCount > paramManager.GiftBoxMax) {
					m_PresentCount = paramManager.GiftBoxMax;
				}
			}
		}
		public cItemList ItemList {
			get {
				return m_ItemList;
			}
		}
		public cItemList EventItemList {
			get {
				return m_EventItemList;
			}
		}
		public cMobileItemList MobileItemList {
			get {
				return m_MobileItemList;
			}
		}
		public cSamurai AppealSamurai {
			get {
				// Always the leader of deck 0, whichever deck is current.
				return m_Deck[0].getLeaderSamurai();
			}
		}
		public int AllAttackCount {
			get {
				return m_AllAttackCount;
			}
			set {
				m_AllAttackCount = value;
			}
		}

		/// <summary>
		/// Resets per-run state: the attack count, the current deck's params and the quest friend.
		/// </summary>
		public void initializeParam()
		{
			m_AllAttackCount = 0;

			Deck.initializeParam(true);
			m_QuestFriend = null;
		}

		public int SamuraiSlotCount {
			get {
				return m_SamuraiSlotCount;
			}
			set {
				m_SamuraiSlotCount = value;
			}
		}
		public int WeaponSlotCount {
			get {
				return m_WeaponSlotCount;
			}
			set {
				m_WeaponSlotCount = value;
			}
		}

		public int FreeSamuraiSlotCount {
			get {
				// Counts only non-material samurai and goes negative when over capacity.
				int freeCount = m_SamuraiSlotCount;
				freeCount -= m_SamuraiList.Count(v => !v.HasMatrial);
				return freeCount; 
			}
		}
		public int FreeWeaponSlotCount {
			get {
				// Only the main weapon list counts; kunoichi weapons use no slots.
				int freeCount = m_WeaponSlotCount;
				freeCount -= m_WeaponList.Count;
				return freeCount; 
			}
		}
		public int FriendSlotCount {
			get {
				return ExpTable.getPlayerFriendCount(m_Level);
			}
		}
		/// <summary>
		/// Adds exp to the stored total, caps it at PlayerExpMax, then raises the level while the
		/// total reaches the current level's threshold. It returns the number of levels gained. If
		/// threshold(3)=100 and threshold(4)=250, level 3 with 80 exp plus 200 reaches 280 and ends
		/// at level 5, returning 2. At max level nothing is added and it returns 0.
		/// </summary>
		public int addExp(int exp) { // 増加後のレベルと経験値が上がるかもしれないが、経験値が入る前のLvと比較する
			int levelUpCount = 0;
			if(m_Level < ExpTable.PlayerLevelMax) {
				exp += m_Exp;
				if(exp > ExpTable.PlayerExpMax) {
					exp = ExpTable.PlayerExpMax;
				}
				m_Exp = exp;
				while((m_Level < ExpTable.PlayerLevelMax) && (exp >= ExpTable.getPlayerExpCurrentMax(m_Level))) {
					m_Level += 1;
					levelUpCount++;
				}
			}
			return levelUpCount;
		}
		/// <summary>
		/// Fraction of the way from the previous level's threshold to the current one, with 0 as
		/// the base at level 1. With thresholds of 100 and 250 and 175 exp, the ratio is 0.5. At
		/// max level it is 1.0.
		/// </summary>
		public float ExpRatio {
			get {
				if(m_Level < ExpTable.PlayerLevelMax) {
					int minExp = (m_Level <= 1) ? 0 : ExpTable.getPlayerExpCurrentMax(m_Level - 1);
					int maxExp = ExpTable.getPlayerExpCurrentMax(m_Level);
					return (float)(m_Exp - minExp) / (maxExp - minExp);
				} else {
					return 1.0f;
				}
			}
		}

		public List<cKunoichi> KunoichiList {
			get {
				return m_KunoichiList;
			}
		}

		public List<cSamurai> SamuraiList {
			get {
				return m_SamuraiList;
			}
		}
		public List<cWeapon> WeaponList {
			get {
				return m_WeaponList;
			}
		}
		public List<cWeapon> KunoichiWeaponList {
			get {
				return m_KunoichiWeaponList;
			}
		}

		public cFriendList FriendList {
			get {
				return m_FriendList;
			}
		}

		private static cExpTable ExpTable {
			get {
				// Fetched from the game manager on every access rather than cached.
				return cGameManager.GetInstance().ParamManager.ExpTable;
			}
		}

		public cPlayer() {
			m_KunoichiList = new List<cKunoichi>();
			m_SamuraiList = new List<cSamurai>();
			m_WeaponList = new List<cWeapon>();
			m_KunoichiWeaponList = new List<cWeapon>();
			m_FriendList = new cFriendList();
			m_ItemList = new cItemList();
			m_EventItemList = new cItemList();
			// The mobile item list is built over the same m_ItemList instance.
			m_MobileItemList = new cMobileItemList(m_ItemList);

			m_GamePhase = ePlayerGamePhase.Home;

			m_CurrentDeckNo = 0;
			// Sets the current deck to the stored quest deck. An invalid stored index leaves it at
			// 0. This only touches indexes and PlayerPrefs, so it is safe to run before the decks
			// are created.
			loadQuestCurrentDeck();

			for(int i = 0 ; i < DeckMax ; i++) {
				m_Deck[i] = new cDeck();
			}
		}

		private cFriend	m_QuestFriend;

		public cFriend QuestFriend {
			get {
				return m_QuestFriend;
			}
			set {
				m_QuestFriend = value;
			}
		}

		public cKunoichi Kunoichi {
			get {
				return m_Kunoichi;
			}
			set {
				m_Kunoichi = value;
				// Every assignment through this property also switches the home BGM. update writes
				// m_Kunoichi directly and skips this.
				cSceneControllerHomeMain.ChangeKunoichiBgm();
			}
		}

		public uint SamuraiUsedCount {
			get { 
				return m_SamuraiUsedCount;
			}
		}

		/// <summary>
		/// Picks the first kunoichi with no Spa state that is not Tired. If none qualifies, the
		/// previous kunoichi stays, and its ID is returned, or None if there is none.
		/// </summary>
		public eKunoichi changeKunoichiAuto() {
			foreach(cKunoichi k in m_KunoichiList) {
				if(k.Spa == eSpa.None && !k.Tired) {
					Kunoichi = k;
					break;
				}
			}
			return (m_Kunoichi != null) ? Kunoichi.ID : eKunoichi.None;
		}

		/// <summary>
		/// Replaces each listed samurai, matched by serial, with a fresh object and moves the
		/// weapon to it. Params with unknown serials are ignored. Afterwards every deck is rebuilt
		/// by serial so it points at the new objects. Copying stops at a deck's first empty slot.
		/// </summary>
		public void updateSamurais(Samurai.Network.cSamuraiParam[] samurais)
		{
			if(samurais == null) return;

			foreach(Samurai.Network.cSamuraiParam m in samurais) {
				cWeapon wep = findWeapon(m.Weapon);
				if(wep != null) wep.Equip = false;

				// 情報の差し替え
				cSamurai replace = new cSamurai(m, false, false);
				int index = m_SamuraiList.FindIndex(x => x.Serial == m.Serial);
				if(index >= 0) {
					m_SamuraiList[index].setWeapon(null);
					m_SamuraiList[index] = replace;
					m_SamuraiList[index].setWeapon(wep);
				}
			}

			foreach(cDeck d in m_Deck) {
				cDeck back = d.clone();
				d.clear();
				for(int i = 0; back.getSamurai(i) != null; i++) {
					d.setSamurai(i, findSamurai(back.getSamurai(i).Serial));
				}
			}
		}

		public void Continue()
		{
			// Kunoichi must be set, because it is dereferenced without a check.
			Deck.initializeParamForContinue();

			Deck.addContinueMp();

			// 体力回復
			Kunoichi.Life = Kunoichi.LifeMax;
			Kunoichi.Tired = false;
		}

		// 指定最大値で分割した素材侍のリストを返す
		public List<cSamurai> GetMaterialSubdivisionSamuraiList()
 		{
			// Material stacks above MaterialSubdivision become copies of at most 999 each, so 2100
			// becomes 999, 999 and 102. Non-material entries and small stacks are added as the
			// same objects, not copies.
			List<cSamurai> list = new List<cSamurai>();
			foreach(cSamurai sam in SamuraiList) {
				if(sam.HasMatrial == false || sam.Count <= MaterialSubdivision) {
					list.Add(sam);
				} else {
					int count = sam.Count;
					while(count > 0) {
						cSamurai work				= new cSamurai(sam, false);
						work.Count					= Math.Min(count, MaterialSubdivision);
						count 						-= MaterialSubdivision;
						list.Add(work);
					}
				}
			}
			return list;
		}

 		public List<cSamurai> GetSingleSamurais() 
 		{
			List<cSamurai> list1 = new List<cSamurai>();
			foreach(cSamurai sam in SamuraiList) {
				if(!sam.HasMatrial) {
					list1.Add(sam);
				} else {
					for(int i = 0; i < sam.Count; i++) {
						var work = new cSamurai(sam, false);
						work.Count = 1;
						list1.Add(work);
					}
				}
			}
			return list1;
		}
		/**
		 * @return				及び、成りをカウントしない侍の数
		 */ 
		public int NormalSamuraiCount {
			get {
				return m_SamuraiList.Count(v => !v.HasMatrial);
			}
		}
		/**
		 * 指定アイテムの所持数を返す
		 * @return 
		 * @param item アイテム
		 */
		public int GetHaveCount(cItem item)
		{
			// Samurai are counted by summing stack Counts. Weapons count one per entry in the list
			// chosen by character type. Any other category reads Count from ItemList, or 0 if the
			// item is missing.
			int count = 0;
			switch(item.Category) {
			case eItemCategory.Samurai:
				cSamurai[] ss = findSamurais(item.SamuraiData.ID);
				count = ss.Sum(x => x.Count);
				break;
			case eItemCategory.Weapon:
				if(item.WeaponData.CharacterType == eCharacterType.No001) {
					count = KunoichiWeaponList.Where(x => x.ID == item.WeaponData.ID).Count();
				} else if(item.WeaponData.CharacterType == eCharacterType.No002) {
					count = WeaponList.Where(x => x.ID == item.WeaponData.ID).Count();
				}
				break;
			default:
				// 素材等
				cItem find = ItemList.find(item.Category, item.ID);
				count = (find != null) ? find.Count : 0;
				break;
			}
			return count;
		}


		private const string QuestCurrentDeckKey = "PLAYER_QUEST_CURRENT_DECK";
		public void saveQuestCurrentDeck()
		{
			PlayerPrefs.SetInt(QuestCurrentDeckKey, m_QuestCurrentDeckNo);
		}
		public void loadQuestCurrentDeck()
		{
			// Defaults to deck 0 when nothing is stored. The value passes through setCurrentDeck,
			// so out-of-range values are ignored and valid ones are saved back.
			int index = PlayerPrefs.GetInt(QuestCurrentDeckKey, 0);
			setCurrentDeck(index);
		}

		private int m_HPMax=0, m_HP, m_Atk, m_Def, m_MAtk, m_MDef, m_Agi, m_Luck, m_Faith, m_Care, m_Sp_Atk, m_Sp_Def, m_Sp_MAtk, m_Sp_MDef, m_Potential;
		/// <summary>
		/// Computed lazily only while the value is 0. It averages HPMax over the first DeckLinkMax
		/// slots of the current deck, and calcPlayerStatus also sets it.
		/// </summary>
		public int HPMax { get { if(m_HPMax==0) calcHPMax(); return m_HPMax; } }
		private void calcHPMax()
		{
			cSamurai s;
			for(int i = 0; i < DeckLinkMax; i++) { 
				if((s = Deck.getSamurai(i))==null) continue; 
				m_HPMax		+= s.HPMax;
			}
			m_HPMax /= DeckLinkMax;
		}
		public int HP { get { return m_HP; } set { m_HP = value; } }
		public int Atk { get { return m_Atk; } }
		public int Def { get { return m_Def; } }
		public int MAtk { get { return m_MAtk; } }
		public int MDef { get { return m_MDef; } }
		public int Agi { get { return m_Agi; } }
		public int Luck { get { return m_Luck; } }
		public int Faith { get { return m_Faith; } }
		public int Care { get { return m_Care; } }
		public int Sp_Atk { get { return m_Sp_Atk; } }
		public int Sp_Def { get { return m_Sp_Def; } }
		public int Sp_MAtk { get { return m_Sp_MAtk; } }
		public int Sp_MDef { get { return m_Sp_MDef; } }
		/// <summary>
		/// The Sp values were already averaged over DeckLinkMax, and these then divide by DeckMax,
		/// so an Sp_Atk of 450 displays as 45.
		/// </summary>
		public int Sp_Atk_Disp { get { return Sp_Atk / DeckMax; } }
		public int Sp_Def_Disp { get { return Sp_Def / DeckMax; } }
		public int Sp_MAtk_Disp { get { return Sp_MAtk / DeckMax; } }
		public int Sp_MDef_Disp { get { return Sp_MDef / DeckMax; } }
		public int Potential { get { return m_Potential; } }
		public int SamuraiLuck {
			get { 
				int	luck = 0;
				// Reads slot 0 of the owned samurai list, not the deck.
				if(getSamurai(0) != null) {
					luck = getSamurai(0).SamuraiLuck;
				}
				return luck; 
			}
		}

		public cFriend RequestableQuestFriend {
			get {
				// Returns the quest friend only when the friend list has room, the server list
				// allows a request, and the friend is a guest not already requesting. Otherwise it
				// returns null.
				if(m_FriendList.Count < FriendSlotCount && QuestFriend != null) {
					if(!m_FriendList.checkRequestable(QuestFriend.ID))						return null;
					if(QuestFriend.Guest && !QuestFriend.Requesting)					return QuestFriend;
				}
				return null;
			}
		}
	}
}
