#!/usr/bin/env python3
"""Builds the master data (the TextAssets that cBinaryReader reads) from masterdata.json.

Run from anywhere: python3 src/Resources/masterdata.py
Writes src/Resources/<name>.bytes for every table in masterdata.json, e.g. "Param/Samurai"
becomes src/Resources/Param/Samurai.bytes (Resources.Load<TextAsset>("Param/Samurai")).

Encoding, as cBinaryReader reads it:
  * little-endian (cBinaryReader wraps a System.IO.BinaryReader);
  * u8/i8, u16/i16, u32/i32 are 1, 2 and 4 bytes (getByte, getUShort/getShort, getUInt/getInt);
  * "str" is getString(): a BinaryReader string, a 7-bit encoded byte count then UTF-8 bytes;
  * "sN" is getString(N): N bytes of UTF-8, padded with NUL bytes.

masterdata.json maps a table name to a list of parts, written one after another:
  {"layout": L, "rows": [...], "count": "i32"|"u32"}  records of layout L (below), each row a
      dict of the fields that are not 0 or "" (a field of a record layout is a list of such rows); "count" writes the row count first;
  {"table": [...]}   an i32 count and that many i32 (cGameParamManager.loadTable);
  {"raw": [[type, value, ...], ...]}   values as they are, e.g. ["u16", 1, 2], ["zeros", 454];
  {"repeat": n, "parts": [...]}   the parts n times.
Any other key (e.g. "note") is a comment.
"""
import json, os, struct

# Record layouts: (field, type, count). The field order is the loader's read order.
LAYOUTS = {
    # cConstantsSamuraiData.load (cChatStamp.cs)
    "ConstantsSamurai": [("SamuraiLuckMax", "i32", 1), ("DeckCostMax", "i32", 1), ("SamuraiCommandExpStart", "i32", 1),
                         ("SamuraiParamMax", "i32", 1), ("ParamExpression", "s1024", 1)],
    # cConstantsSamuraiLevelupData.load
    "ConstantsSamuraiLevelup": [("ExpExpression", "s1024", 1), ("CostExpression1", "s1024", 1), ("CostExpression2", "s1024", 1),
                                ("CommandExpExpression", "s1024", 1), ("Bonus", "i32", 10), ("LevelupFeedBonus", "i32", 10),
                                ("CommandLevelupFeedBonus", "i32", 10)],
    "ConstantsEquipItem": [("CreateCostExpression", "s1024", 1)],
    # Battle.cBattleConstantsData.load (454 bytes); rates are percents unless the loader scales them
    "BattleConstants": [("StatusSecMulti", "i32", 1), ("EscapeRateSolo", "i32", 1), ("CounterDamageRate", "i32", 1),
                        ("KunoichiPursuitNormal", "i32", 1), ("KunoichiPursuitElement", "i32", 1), ("KunoichiPursuitWeapon", "i32", 1),
                        ("KunoichiPursuitCalcBaseRate", "i32", 1), ("KunoichiPursuitCalcKunoichi", "i32", 1),
                        ("GetAverageChakra", "i32", 1), ("GetMainChakra", "i32", 1), ("GetSubChakra", "i32", 1), ("PvpTurnMax", "i32", 1),
                        ("PvpDamageRate", "i32", 1), ("GetPvpAverageChakra", "i32", 1), ("GetPvpMainChakra", "i32", 1), ("GetPvpSubChakra", "i32", 1),
                        ("PvpAIRate", "i32", 22), ("ChakraInitialValue", "u16", 6), ("ChakraAddByAction", "u16", 1),
                        ("AutoCommandRate", "i32", 22), ("AllAttackStartRate", "i32", 7), ("DamageAttack", "i32", 1), ("DamageDefense", "i32", 1),
                        ("EnemyParamRate", "i32", 1), ("DownSpDefRate", "i32", 1), ("DownSpMDefRate", "i32", 1), ("DownLuckRate", "i32", 1),
                        ("DamageRateWeak", "i32", 1), ("DamageRateCritical", "i32", 1), ("PvpChakraInitialValue", "u16", 6),
                        ("StunRatePhysicalAttack", "i32", 1), ("PoisonDamage", "u8", 2), ("FearBreak", "u8", 1), ("FearGetaway", "u8", 1),
                        ("DebilityMP", "u8", 1), ("DebilityDamage", "u8", 1), ("AgeParamRate", "u8", 1), ("AngryParamAtkRate", "u8", 1),
                        ("AngryParamDefRate", "u8", 1), ("CriticalRateStun", "u8", 1), ("SupportActionRateStun", "u8", 1),
                        ("MPRecoveryByAttack", "i16", 3), ("SlipRate", "u8", 1), ("BonusRate", "u8", 4)]
                       + [(n % c, t, 1) for c in "ABCD" for n, t in (("Cooperation%sIntimacy", "i16"), ("Cooperation%sRate", "u8"))]
                       + [("PursuitDamageRate", "u8", 3), ("PursuitHitRateAttackForAll", "u8", 5), ("SamuraiAIRate", "u8", 30),
                          ("ElementAdvantage", "u8", 1), ("ElementDisadvantage", "u8", 1), ("DamageFluctuation", "u8", 1),
                          ("FullAttackParameter", "i16", 1), ("FullAttackX", "i16", 1), ("MPRecoveryByAttackPvP", "i16", 3),
                          ("SamuraiAIDownAttackRate", "u8", 1), ("SamuraiAIWishDownAttackRate", "u8", 1), ("CounterDamageAttackRate", "u8", 1),
                          ("CriticalRateNumber", "u8", 1), ("HitRateNumber", "u8", 1), ("HitRateNumber2", "u8", 1), ("WholeCriticalRate", "u8", 1),
                          ("CriticalRateMax", "u8", 1), ("HitRateMax", "u8", 1), ("NegativeClear", "u16", 1), ("PowerRate", "u16", 14)],
    # Battle.cBattleConstantsTableData.load: 13 rows of (low, high, rate) each, all in hundredths
    "BattleConstantsTable": [("DamageHitRate", "i32", 39), ("SupportRate", "i32", 39), ("CriticalRate", "i32", 39), ("DownRate", "i32", 39)],
    # cConstantsSamuraiTypeMag (with an i32 count first: one row per eSamuraiType) and cConstantsSamuraiSell
    "SamuraiTypeMag": [("Param", "i32", 14)],
    "ConstantsSamuraiSell": [("SellPriceExpression", "s1024", 1), ("LevelParamExpression", "s1024", 1), ("GrowParamExpression", "s1024", 1),
                             ("EquipCompParamExpression", "s1024", 1), ("LuckParamExpression", "s1024", 1), ("RareFactor", "i32", 8)],
    # cConstantsSamuraiRarityUp
    "ConstantsSamuraiRarityUp": [("RarityUpCostEval", "str", 1), ("MaterialParamCount", "i32", 1)],
    # cSamuraiExpData / cWeaponExpData / cGrowParam and the cExpTable rows
    "SamuraiExp": [("Level", "i16", 1), ("Limit", "i16", 1), ("Exp", "i32", 1), ("Growth", "i16", 15), ("AgiGrowth", "i16", 5), ("CareGrowth", "i16", 5)],
    "WeaponExp": [("Level", "i16", 1), ("Limit", "i16", 1), ("Exp", "i32", 1)],
    "PlayerExp": [("Exp", "i32", 1), ("ApMax", "i32", 1), ("DeckCost", "i32", 1), ("FriendCount", "i32", 1), ("SpaExp", "i32", 1)],
    "PartsExp": [("Count", "i32", 5), ("Mag", "u16", 1), ("AgiMag", "u16", 1), ("CareMag", "u16", 1)],
    "GrowParam": [("Param", "u16", 14)],
    # cShopItemData, cGemCost, cCampaignData
    "PurchaseShop": [("ProductID", "str", 1), ("PurchaseCategory", "u8", 1), ("Campaign", "u8", 1)],
    "ItemShop": [("ItemCategory", "u16", 1), ("ItemID", "u16", 1), ("Campaign", "u8", 1)],
    "GemCost": [("Label", "str", 1), ("Cost", "u16", 1)],
    # cKunoichiData
    "Kunoichi": [("Published", "u8", 1), ("Element", "u8", 1), ("Sex", "u8", 1), ("WeaponType", "u8", 1), ("WeaponEquipType", "u8", 1),
                 ("Pursuit", "u8", 1), ("Scale", "u16", 1), ("Life", "i32", 1), ("LifeGrow", "i32", 1), ("Mp", "i32", 1), ("MpGrow", "i32", 1),
                 ("Color1", "u8", 4), ("Color2", "u8", 4), ("Command", "u16", 12), ("Skill", "u16", 18)],
    # cSamuraiData.load
    "Samurai": [("BaseExp", "u16", 1), ("Parts", "u16", 1), ("NextId", "u16", 1), ("RarityUpFeed", "u16", 5), ("EquipComp", "u16", 13),
                ("Param", "i16", 14), ("CommandAction", "u16", 7), ("SamuraiSkill", "u16", 3), ("LeaderSkill", "u16", 2),
                ("SpecialCommandQuest", "u16", 1), ("Element", "u8", 1), ("DeckCost", "u8", 1), ("SamuraiType", "u8", 6),
                ("WeaponType", "u8", 1), ("FeedType", "u8", 1), ("Rare", "u8", 1), ("Sex", "u8", 1), ("GrowthType", "u8", 1),
                ("Scale", "u8", 1), ("Uki", "u8", 1), ("RotateY", "u8", 1), ("SortNo", "u16", 1), ("AtlasSrc", "u16", 1),
                ("Absorption", "u8", 6), ("Reflex", "u8", 6), ("ResistDown", "u8", 1), ("UniqueId", "u16", 1), ("UniqueImageId", "u16", 1),
                ("AdditiveMax", "u16", 10), ("DispSamuraiType", "u8", 1)],
    # cCommandActionData.load (cChatStamp.cs) with cSpecialCommandActionData
    "CommandAction": [("Element", "u16", 1), ("MP", "u16", 1), ("AttackRange", "u16", 1), ("AttackType", "u16", 1), ("Icon", "u16", 1),
                      ("Param", "u16", 1), ("ParamMax", "u16", 1), ("AddStatus", "u16", 3), ("ExtraIcon", "u16", 1), ("EffectLevel", "u16", 1),
                      ("AddParamType", "u16", 1), ("Growth", "u16", 1), ("Special", "u16", 17), ("Flags", "u8", 10)],
    "KunoichiSkill": [("Type", "u8", 1), ("Timing", "u8", 1), ("Term", "u16", 6), ("Ratio", "i16", 1), ("Effect", "i16", 1), ("Param", "i16", 1),
                      ("Count", "i16", 1), ("Range", "i16", 1), ("Turn", "i16", 1), ("Icon", "u16", 1)],
    "KunoichiCommand": [("Icon", "u16", 1), ("Element", "u16", 1), ("MP", "u16", 1), ("Effect", "u16", 1), ("Range", "u16", 1), ("ActiveTurn", "u16", 1),
                        ("Param", "u16", 1), ("TargetElement", "u16", 1), ("TargetSex", "u16", 1), ("ExtraIcon", "u16", 1), ("EffectLevel", "u16", 1)],
    # cKunoichiGradeData
    "KunoichiGrade": [("Kunoichi", "u16", 1), ("Grade", "u16", 1), ("Complist", "u16", 1), ("Param", "i32", 14), ("Zeney", "i32", 1)],
    "Intimate": [("Level", "u8", 1), ("Min", "i16", 1), ("Max", "i16", 1), ("Rates", "i16", 4)],
    # cBaseSamuraiSkillData.load (samurai, leader and enemy skills), eElement.Num = 8
    "Skill": [("Type", "u8", 1), ("Timing", "u8", 1), ("Term", "u16", 6), ("Ratio", "i16", 1), ("Effect", "u16", 1), ("Param", "i16", 1),
              ("Count", "i16", 1), ("Range", "u16", 1), ("WeaponType", "u8", 1), ("Element", "u8", 1), ("Sex", "u8", 1), ("Turn", "i16", 1),
              ("Chain", "u16", 1), ("Icon", "u16", 1), ("EnableForAll", "u8", 1), ("ActionElement", "u8", 8), ("Negative", "u8", 10),
              ("TimingEnd", "u8", 1), ("SupportActive", "u8", 1), ("SamuraiElement", "u8", 6), ("SamuraiWeaponType", "u8", 6)],
    # cEnemyData.load
    "Enemy": [("BossEnemy", "u16", 1), ("Element", "u16", 1), ("Figure", "u8", 1), ("FigureSub", "u8", 1), ("Param", "i32", 14), ("Exp", "i32", 1),
              ("Action", "u16", 6), ("Turn", "u16", 30), ("ActCycle", "u16", 1), ("Scale", "i16", 1), ("WeaponType", "i16", 1), ("SortNo", "u16", 1),
              ("FigureSamurai", "u16", 1), ("FigureWeapon", "u16", 1), ("Skill", "u16", 2), ("Weak", "u8", 8), ("Resist", "u8", 8),
              ("Absorb", "u8", 8), ("Reflect", "u8", 8), ("AntiStatus", "u8", 15)],
    "EnemyAction": [("Element", "u16", 1), ("AttackRange", "u16", 1), ("AttackType", "u16", 1), ("Icon", "u16", 1), ("Effect", "u16", 1),
                    ("Param", "u16", 1), ("Power", "u16", 1), ("SelectTarget", "u16", 5), ("Status", "u16", 4), ("Flags", "u8", 9)],
    "BattleStatus": [("Name", "s32", 1), ("Icon", "u16", 1), ("Trend", "u8", 1), ("Type", "u8", 1), ("ResistClear", "u8", 1)],
    # cWeaponData.load without the special and personal blocks (Flags1 bits 1 and 2 clear)
    "Weapon": [("Rare", "u8", 1), ("Element", "u8", 1), ("WeaponType", "u8", 1), ("Sex", "u8", 1), ("Eval", "u8", 1), ("Effect", "u8", 1),
               ("Ratio", "u8", 1), ("Flags1", "u8", 1), ("TypeNo", "u16", 1), ("MixValue", "i32", 1), ("Param", "i32", 14), ("Price", "i32", 1),
               ("ProgressWeapon", "u16", 1), ("ProgressItem", "u16", 6), ("SortNo", "u16", 1), ("CharacterType", "u8", 1), ("ActorController", "str", 1)],
    "ItemBasic": [("Rare", "u8", 1), ("Eval", "u8", 1), ("Flag", "u16", 1), ("Price", "i32", 1), ("SortNo", "u16", 1)],
    "BoostItem": [("Rare", "u8", 1), ("Eval", "u8", 1), ("Effect", "u16", 1), ("Flag", "u32", 1), ("SortNo", "u16", 1), ("Param", "u16", 1)],
    "MobileItem": [("Rare", "u8", 1), ("Eval", "u8", 1), ("Flag", "u16", 1), ("Price", "i32", 1), ("SortNo", "u16", 1), ("Effect", "u16", 1),
                   ("Range", "u16", 1), ("CommandAction", "u16", 1), ("MobileMax", "u8", 1), ("Material", "u16", 4), ("MaterialCount", "u8", 4)],
    "EquipItem": [("Rare", "u8", 1), ("Eval", "u8", 1), ("Flag", "u16", 1), ("Price", "i32", 1), ("SortNo", "u16", 1), ("Param", "i32", 14),
                  ("Material", "u16", 4), ("MaterialCount", "u8", 4)],
    "SamuraiParts": [("Rare", "u8", 1), ("Element", "u8", 1), ("Flag", "u16", 1), ("SortNo", "u16", 1)],
    "Rare4": [("Rare", "u8", 1), ("Pad", "u8", 3)],
    "EventItem": [("Rare", "u8", 1), ("Pad", "u8", 1), ("SortNo", "u16", 1)],
    "MarkItem": [("Kunoichi", "u8", 1), ("Pad", "u8", 3)],
    "ItemPack": [("Price", "i32", 1)],
    "BattleCure": [("HP", "u16", 1), ("MP", "u16", 1)],
    "SkipTicket": [("Rare", "u8", 1), ("Price", "i32", 1)],
    "EquipComp": [("Item", "u16", 6)],
    # cUIEnvironment.load: colours RGBA, powers and intensity /100, rotation in degrees
    "UIEnvironment": [("Key", "u16", 1), ("RimColor", "u8", 4), ("RimPower", "u16", 1), ("OutlineColor", "u8", 4), ("OutlinePower", "u16", 1),
                      ("LightColor", "u8", 4), ("LightIntensity", "u16", 1), ("LightRotation", "i16", 3)],
    # cQuestTable row (ID, day-of-week mask, campaign index, its 2D stories) then cQuestInfomation.load (no loads or life revisions)
    "QuestRow": [("ID", "u16", 1), ("DayOfWeek", "u8", 1), ("Campaign", "u16", 1), ("Demo", "QuestDemo", "u8"), ("Genre", "u16", 1), ("Story", "u16", 1),
                 ("Part", "u16", 1), ("Stage", "u16", 1), ("Flag", "u16", 1), ("TermSamurai", "u16", 1), ("SkipTicket", "u16", 1),
                 ("ItemDropProb", "u16", 1), ("Title", "str", 1), ("PartTitle", "str", 1), ("StoryTitle", "str", 1), ("EntryText", "str", 1),
                 ("BossBGM", "str", 1), ("SymbolBGM", "str", 1), ("ZakoBGM", "str", 1), ("LoadCount", "u8", 1)]
              + [(n % d, t, 1) for d in range(3) for n, t in (("AP%d", "u16"), ("EntryLimit%d", "u16"), ("WaveBoss%d", "i16"),
                 ("WaveEnemyCount%d", "u16"), ("WaveOnly%d", "u8"), ("PlayableText%d", "str"), ("Drop%d", "u16"))]
              + [("Event", "QuestEvent", "u8"), ("ReviseCount", "u8", 1)],
    # a quest's 2D story (Demo2D/dmNNNN): timing 0 before the field, 1 after the clear
    "QuestDemo": [("ID", "u16", 1), ("Timing", "u8", 1)],
    # a quest's event (cQuestInfomation.load): eQuestEventTerm, eQuestEventType, its 2D story, the place
    "QuestEvent": [("Term", "u16", 1), ("Type", "u16", 1), ("ID", "u16", 1), ("X", "i16", 1), ("Y", "i16", 1)],
    # Quest/QuestNNNN (cFieldData.loadProc): cQuestData.load, then per difficulty its trophy, missions and power
    "QuestData": [("Clear", "u16", 1), ("TimeLimit", "u16", 1), ("LifeDecrease", "u16", 1), ("EnemyAppear", "u16", 1)],
    "QuestLevel": [("Level", "i16", 1), ("TrophyCategory", "i16", 1), ("TrophyID", "i16", 1), ("TrophyNum", "u16", 1), ("Ratio", "i16", 1),
                   ("Exp", "i32", 1)] + [(n % m, t, 1) for m in range(3) for n, t in (("MissionTerm%d", "u16"), ("MissionX%d", "i16"),
                   ("MissionCategory%d", "i16"), ("MissionID%d", "i16"), ("MissionNum%d", "u16"))] + [("Power", "u32", 1)],
    # cRewardList.loadItem record
    "Reward": [("Rare", "u8", 1), ("Category", "u8", 1), ("ID", "u16", 1), ("Count", "u16", 1)],
    # cEnemyParty.load: advantage, move, then 5 x (enemy, level)
    "FieldEnemyParty": [("Advantage", "u8", 1), ("Move", "u8", 1), ("EnemyLevel", "u16", 10)],
    "FieldType": [("Fore", "i16", 1), ("Back", "i16", 1), ("Sky", "i16", 1), ("Plane", "i16", 1), ("Bgm", "i16", 1)],
    # cQuestEnvironmentTable row: field type, difficulty, then cQuestEnvironment.load (colours RGBA, powers /100, angles in degrees)
    "QuestEnvironment": [("Field", "u16", 1), ("Difficulty", "u8", 1), ("AmbientColor", "u8", 4), ("BattleFieldAmbientColor", "u8", 4),
                         ("LightColor", "u8", 4), ("LightIntensity", "i16", 1), ("LightAngle", "i16", 3), ("RimColor", "u8", 4),
                         ("RimPower", "i16", 1), ("OutlineColor", "u8", 4), ("OutlinePower", "i16", 1)],
    "PvPTitle": [("Title", "str", 1), ("ID", "u16", 1), ("Rank", "u16", 1), ("StartPoint", "u32", 1), ("EndPoint", "u32", 1)],
    "TowerList": [("No", "u16", 1), ("StartYear", "u16", 1), ("EndYear", "u16", 1), ("Reference", "u16", 1), ("Start", "u8", 4), ("End", "u8", 4), ("Enable", "u8", 1)],
    "TowerFloor": [("RewardID", "i32", 1), ("RewardNum", "i32", 1), ("PlayerExp", "i32", 1), ("No", "u16", 1), ("BG", "u16", 1), ("Life", "i16", 1),
                   ("HandiRate", "i16", 1), ("Difficulty", "u16", 1), ("RewardCategory", "u16", 1), ("WaveCount", "u16", 1)],
    "TowerWave": [("BGM", "u16", 1), ("Enemy", "u16", 10)],
    "KunoichiSkin": [("Event", "u16", 1), ("Enable", "u8", 1), ("Pad", "u8", 1), ("Kunoichi", "u16", 1), ("ActorPath", "str", 1),
                     ("Actor2DPath", "str", 1), ("Actor2DPursuitPath", "str", 1)],
    "GachaType": [("Tag", "i16", 1), ("Flag", "u16", 1), ("SceneName", "s32", 1), ("CutName", "s32", 1)],
    "GachaList": [("Tag", "i16", 1), ("Name", "s16", 1), ("ID", "i16", 1), ("Category", "i16", 1), ("Type", "i16", 1), ("Flag", "u16", 1),
                  ("Rank", "i16", 1), ("Start", "i16", 4), ("End", "i16", 4), ("CM", "i16", 24), ("Banner", "s16", 1), ("Appeal", "s16", 1),
                  ("DetailType", "u8", 4)],
}

INTS = {"u8": "<B", "i8": "<b", "u16": "<H", "i16": "<h", "u32": "<I", "i32": "<i"}


def value(t, v):
    if t in INTS:
        return struct.pack(INTS[t], v)
    data = v.encode("utf-8")
    if t == "str":
        n, prefix = len(data), bytearray()
        while True:
            prefix.append((n & 0x7F) | (0x80 if n > 0x7F else 0))
            n >>= 7
            if not n:
                return bytes(prefix) + data
    size = int(t[1:])  # sN
    assert len(data) <= size, (t, v)
    return data + bytes(size - len(data))


def record(layout, row):
    out = bytearray()
    for name, t, count in LAYOUTS[layout]:
        if t in LAYOUTS:  # a list of records of that layout after its count (count is the count's type)
            out += value(count, len(row.get(name, []))) + b"".join(record(t, r) for r in row.get(name, []))
            continue
        default = "" if t[0] == "s" else 0
        v = row.get(name, default)
        if isinstance(v, list) and v and isinstance(v[0], list):
            v = [x for part in v for x in part]  # rows of a table, e.g. (low, high, rate)
        # a list gives the values in order (the rest default), a single value fills every slot
        values = v + [default] * (count - len(v)) if isinstance(v, list) else [v] * count
        assert len(values) == count, (layout, name)
        for x in values:
            out += value(t, x)
    unknown = set(row) - {name for name, _, _ in LAYOUTS[layout]}
    assert not unknown, (layout, unknown)
    return out


def parts(items):
    out = bytearray()
    for p in items:
        if "layout" in p:
            rows = p["rows"]
            if "count" in p:
                out += value(p["count"], len(rows))
            for row in rows:
                out += record(p["layout"], row)
        elif "table" in p:
            out += value("i32", len(p["table"])) + b"".join(value("i32", x) for x in p["table"])
        elif "raw" in p:
            for t, *vs in p["raw"]:
                out += bytes(vs[0]) if t == "zeros" else b"".join(value(t, x) for x in vs)
        elif "grid" in p:
            # a map of 32 x 32 tiles, one letter a tile: (rot, obj1, obj2, height) from "tiles"
            lines = p["grid"] + ["." * 32] * (32 - len(p["grid"]))
            for line in lines:
                for ch in line.ljust(32, "."):
                    out += bytes(p["tiles"][ch])
        elif "repeat" in p:
            out += parts(p["parts"]) * p["repeat"]
    return out


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    with open(os.path.join(here, "masterdata.json"), encoding="utf-8") as f:
        tables = json.load(f)
    for name, items in tables.items():
        if name.startswith("#"):
            continue
        path = os.path.join(here, name + ".bytes")
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, "wb") as f:
            f.write(parts(items))


if __name__ == "__main__":
    main()
