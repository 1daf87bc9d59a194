/*
 * Holds one weapon's master data, read field by field from a binary stream by load, with its name
 * and flavor text looked up by ID rather than read. Flag bits read early in that stream decide
 * whether special data and a list of personal samurai follow, so the record length varies per
 * weapon. The actor controller class name falls back to a per-type default, and the four
 * attachment queries call static methods on that class by reflection. Per-weapon "new" marks are
 * packed 32 to a PlayerPrefs key, and the UI atlas is reference-counted, so each loadAtlas call
 * must be paired with a releaseAtlas call.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// 武器データ
    /// </summary>
    public class cWeaponData : iItemData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cWeaponData()
          : base("Weapon")
        {
        }

        /// <summary>
        /// Bit values tested against m_Flags1, which load fills from a single byte, so only bits 0
        /// to 7 can ever be set.
        /// </summary>
        private enum eFlag1 : int
        {
            Motion = 1 << 0,     // モーション所持か
            Special = 1 << 1,     // 特殊武器か
            Personal = 1 << 2,     // 個人専用武器か
            Material = 1 << 7,      // 素材か
        }
        //---------------------
        // パブリック
        //---------------------

        /// <summary>
        /// 合計数
        /// </summary>
        public static int Count = 2001;

        /// <summary>
        /// 進化の最大数
        /// </summary>
        public const int ProgressItemMax = 6;

        /// <summary>
        /// 専用侍の最大数
        /// </summary>
        public const int PersonalSamuraiMax = 6;

        //---------------------
        // プライベート
        //---------------------
        private eWeapon m_ID;
        private string m_Name;
        private eRare m_Rare;
        private eElement m_Element;
        private eWeaponType m_Type;
        private int m_TypeNo;
        private eSex m_Sex;
        private byte m_Eval;
        private eWeaponEffect m_Effect;
        private int m_Ratio;
        private int m_MixValue;
        private cSamuraiParam m_Param;
        private int m_Price;
        private string m_Flavor;
        private eWeapon m_ProgressWeapon;
        private eWeaponProgressItem[] m_ProgressItem;
        private uint m_Flags1;
        private ushort m_SortNo;
        private eCharacterType m_CharacterType;
        private eSamurai[] m_Personal;
        private cWeaponSpecialData m_SpecialData;
        private string m_ActorController;

        /// <summary>
        /// Type name plus a three-digit TypeNo, so a Sword with TypeNo 7 gives "Sword007"; it
        /// serves as both the ID string and the bundle name.
        /// </summary>
        private string AssetName { get { return m_Type.ToString() + string.Format("{0:000}", m_TypeNo); } }

        protected override string IDtoString { get { return AssetName; } }
        protected override string AssetBundleName { get { return AssetName; } }
        protected override string ThumbAssetBundleName { get { return m_Type.ToString(); } }

        public override int  AtlasFrac { get { return   0; } }
        public override int  IDtoInt { get { return (int)ID; } }
        public override int  IDMax { get { return Count; } }
        public override int  ThumbFrac { get { return   0; } }
        /// <summary>
        /// Thumbnails are grouped per weapon type rather than per weapon, matching
        /// ThumbAssetBundleName.
        /// </summary>
        public override int  IDtoIntThumb { get { return (int)m_Type; } }
        public override int  category { get { return (int)ePictureBookMenuContents.Weapon; } }
        public override int  IDMaxThumb { get { return (int)eWeaponType.Max; } }

        public eWeapon ID { get { return m_ID; } }
        public string Name { get { return m_Name; } }

        public eRare Rare { get { return m_Rare; } }

        public eElement Element { get { return m_Element; } }

        public eWeaponType Type { get { return m_Type; } }

        public eSex Sex { get { return m_Sex; } }

        public byte Eval { get { return m_Eval; } }

        public eWeaponEffect Effect{get{return m_Effect;}}

        public int EffectRatio{get{return m_Ratio;}}

        public int MixValue { get { return m_MixValue; } }

        public int HP { get { return m_Param.HP; } }
        public int MP { get { return m_Param.MP; } }
        public int Atk { get { return m_Param.Atk; } }
        public int Def { get { return m_Param.Def; } }
        public int MAtk { get { return m_Param.MAtk; } }
        public int MDef { get { return m_Param.MDef; } }
        public int Agi { get { return m_Param.Agi; } }
        public int Luck { get { return m_Param.Luck; } }
        public int Faith { get { return m_Param.Faith; } }
        public int Care { get { return m_Param.Care; } }
        public int Sp_Atk { get { return m_Param.Sp_Atk; } }
        public int Sp_Def { get { return m_Param.Sp_Def; } }
        public int Sp_MAtk { get { return m_Param.Sp_MAtk; } }
        public int Sp_MDef { get { return m_Param.Sp_MDef; } }

        public int Price { get { return m_Price; } }

        public string Flavor { get { return m_Flavor; } }

        public eWeapon ProgressWeapon { get { return m_ProgressWeapon; } }
        public bool Motion { get { return (m_Flags1 & (uint)eFlag1.Motion) != 0; } }

        public override ushort SortNo { get { return m_SortNo; } }

        public eCharacterType CharacterType { get { return m_CharacterType; } }
        public bool IsMaterial { get { return (m_Flags1 & (uint)eFlag1.Material) != 0; } }
        public bool IsSpecial { get { return (m_Flags1 & (uint)eFlag1.Special) != 0; } }
        public bool IsPersonal { get { return (m_Flags1 & (uint)eFlag1.Personal) != 0; } }
        public eSamurai[] PersonalSamurai { get { return m_Personal; } }

        public cWeaponSpecialData SpecialData { get { return m_SpecialData; } }

        /// <summary>
        /// Every reader call must follow the binary layout exactly, since one read too many or too
        /// few shifts every later field; name and flavor come from the text table and consume
        /// nothing from the stream.
        /// </summary>
        public void load(eWeapon id, cBinaryReader reader)
        {
            m_ID = id;
            m_Name = Text.Get(string.Format("CommonWeaponName{0:0000}", (int)m_ID));
            m_Rare = (eRare)reader.getByte();
            m_Element = (eElement)reader.getByte();
            m_Type = (eWeaponType)reader.getByte();
            m_Sex = (eSex)reader.getByte();
            m_Eval = reader.getByte();
            m_Effect = (eWeaponEffect)reader.getByte();
            m_Ratio = reader.getByte();
            // The flag byte is read before the conditional blocks below, because IsSpecial and
            // IsPersonal test it to decide how much more to read.
            m_Flags1 = reader.getByte();
            m_TypeNo = reader.getUShort();
            m_MixValue = reader.getInt();

            int hp = reader.getInt();
            int mp = reader.getInt();
            int atk = reader.getInt();
            int def = reader.getInt();
            int matk = reader.getInt();
            int mdef = reader.getInt();
            int agi = reader.getInt();
            int luck = reader.getInt();
            int faith = reader.getInt();
            int care = reader.getInt();
            int spatk = reader.getInt();
            int spdef = reader.getInt();
            int spmatk = reader.getInt();
            int spmdef = reader.getInt();
            // Fourteen stat ints, in the order the cSamuraiParam constructor expects.
            m_Param = new cSamuraiParam(hp, mp, atk, def, matk, mdef, agi, luck, faith, care, spatk, spdef, spmatk, spmdef);

            m_Price = reader.getInt();

            m_Flavor = Text.Get(string.Format("CommonWeaponFlavor{0:0000}", (int)m_ID));

            m_ProgressWeapon = (eWeapon)reader.getUShort();

            // Always exactly ProgressItemMax entries, so getProgressItem can index without
            // checking length.
            m_ProgressItem = new eWeaponProgressItem[ProgressItemMax];
            for (int i = 0; i < ProgressItemMax; i++)
            {
                m_ProgressItem[i] = (eWeaponProgressItem)reader.getUShort();
            }

            m_SortNo = reader.getUShort();

            m_CharacterType = (eCharacterType)reader.getByte();

            // Cleared first so a non-special weapon reports null special data.
            m_SpecialData = null;

            if (IsSpecial == true)
            {
                m_SpecialData = new cWeaponSpecialData();

                m_SpecialData.load(reader);
            }

            // When the flag is off, m_Personal is not assigned here, and checkPersonal treats null
            // as "no personal samurai".
            if (IsPersonal == true)
            {
                m_Personal = new eSamurai[PersonalSamuraiMax];
                for (int i = 0; i < PersonalSamuraiMax; i++)
                {
                    m_Personal[i] = (eSamurai)reader.getUShort();
                }
            }

            // The controller name is the last field of the record.
            m_ActorController = reader.getString();

        }


        /// <summary>
        /// An out-of-range index yields None instead of throwing; for example, index 6 or -1
        /// returns None.
        /// </summary>
        public eWeaponProgressItem getProgressItem(int index)
        {
            if (index >= 0 && index < ProgressItemMax)
            {
                return m_ProgressItem[index];
            }
            return eWeaponProgressItem.None;
        }

        public string ActorController
        {
            get
            {
                // Null, empty or the literal "default" selects a controller by weapon type;
                // Material and any unlisted type share the right-hand controller with swords.
                if (string.IsNullOrEmpty(m_ActorController) ||
                    m_ActorController == "default")
                {
                    switch (Type)
                    {
                        case eWeaponType.Sword:
                        case eWeaponType.Axe:
                        case eWeaponType.Spear:
                        case eWeaponType.Gun:
                        case eWeaponType.Staff:
                        case eWeaponType.Material:
                        default:
                            return "Battle.cMbActorControllerCommonWeaponRight";
                        case eWeaponType.Bow:
                            return "Battle.cMbActorControllerCommonWeaponBow";
                        case eWeaponType.Kunoichi1:
                        case eWeaponType.Kunoichi2:
                        case eWeaponType.Kunoichi3:
                        case eWeaponType.Kunoichi4:
                            return "Battle.cMbActorControllerCommonWeaponKunoichi";
                    }
                }
                else
                {
                    return m_ActorController;
                }
            }
        }



        /// <summary>
        /// Level cap depends only on rarity and comes from the shared experience table held by the
        /// game manager.
        /// </summary>
        public int LevelMax { get { return ExpTable.getWeaponLevelLimit(this.Rare); } }


        static private cExpTable ExpTable
        {
            get
            {
                var pmgr = cGameManager.GetInstance().ParamManager;
                return pmgr.ExpTable;
            }
        }

        /// <summary>
        /// 専用侍か
        /// </summary>
        public bool checkPersonal(eSamurai ID)
        {
            if (m_Personal == null) return false;

            // None never counts as a personal samurai, even if a None entry appears in the list.
            if (ID == eSamurai.None) return false;

            foreach (eSamurai personal in m_Personal)
            {
                if (personal == ID)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 新着か
        /// </summary>
        public bool IsNew
        {
            get
            {
                // A missing key defaults to -1, which has every bit set, so any weapon whose group
                // was never written reads as new.
                int flag = PlayerPrefs.GetInt(NewLabel, -1);
                return (flag & NewFlag) != 0;
            }

            set
            {
                string label = NewLabel;
                // Starting from -1 when the key is absent means clearing one weapon's bit leaves
                // the other 31 in its group marked new.
                int flag = PlayerPrefs.GetInt(label, -1);

                if (value == true)
                {
                    flag |= NewFlag;
                }
                else
                {
                    flag &= ~NewFlag;
                }
                PlayerPrefs.SetInt(label, flag);
            }
        }

        /// <summary>
        /// 新着ビットフラグの参照Key
        /// </summary>
        private string NewLabel
        {
            get
            {
                // Groups of 32 IDs share one key; ID 100 gives 100 >> 5 = 3, so the key is
                // "NEW_WPN3".
                int nBit = (int)m_ID >> 5;
                return "NEW_WPN" + nBit;
            }
        }

        /// <summary>
        /// 新着ビットフラグの参照マスク
        /// </summary>
        private int NewFlag
        {
            get
            {
                // The low five bits choose the bit inside the group; ID 100 gives 100 & 31 = 4, so
                // the mask is 16.
                int iBit = (int)m_ID & (32 - 1);
                return 1 << iBit;
            }
        }

        /// <summary>
        /// キャラクターデータ系別途初期化
        /// </summary>
        static public void Initialize()
        {
            // Keys 0 to 62 cover IDs 0 to 2015, which includes the highest ID 2000 (2000 >> 5 =
            // 62); deleting them brings every weapon back to the "new" default.
            const int MAX = 62;
            for (int i = 0; i <= MAX; i++)
            {
                string label = "NEW_WPN" + i;
                PlayerPrefs.DeleteKey(label);
            }
        }

        /// <summary>
        /// フィールドの読み込み (Field.cResourceLoader) で前もって読むパス (アクター)
        /// </summary>
        public string Cpk
        {
            get { return ActorPath; }
        }

        /// <summary>
        /// アクタパス
        /// </summary>
        public string ActorPath
        {
            get
            {
                // ID 12 gives "Actor/Weapon/weapon_0012/weapon_0012".
                string name = string.Format("weapon_{0:D4}", (int)m_ID);
                string path = "Actor/Weapon/" + name + "/" + name;
                return path;
            }
        }


        /// <summary>
        /// ActorControllerでの静的メソッド呼び出し
        /// ここだけリフレクションを使ってるのは、
        /// 呼び出しコストの高まりよりも、継承クラスが多すぎるため。
        /// </summary>
        object callStaticMethodActorController(string method, object[] parameter)
        {
            if (ActorController == null)
            {
                return false;
            }

            // The stored name is relative to Samurai.App, so
            // "Battle.cMbActorControllerCommonWeaponBow" resolves to
            // "Samurai.App.Battle.cMbActorControllerCommonWeaponBow"; Type.GetType returns null if
            // no such type is found.
            System.Type type = System.Type.GetType("Samurai.App." + ActorController);

            if(type == null)
            {
                return false;
            }
            
            // A null target means the named method is invoked as a static member with the given
            // arguments.
            object ret = type.InvokeMember(method,
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                null,
                parameter);

            return ret;
        }


        public bool isAttachableLeft()
        {
            // When the controller type cannot be resolved, the helper returns a boxed false, so
            // this cast yields false.
            return (bool)callStaticMethodActorController("isAttachableToLeft", new object[] { });
        }
        public bool isAttachableRight()
        {
            return (bool)callStaticMethodActorController("isAttachableToRight", new object[] { });
        }
        public bool isShowableLeftInit()
        {
            return (bool)callStaticMethodActorController("isShowableLeftInit", new object[] { });
        }
        public bool isShowableRightInit()
        {
            return (bool)callStaticMethodActorController("isShowableRightInit", new object[] { });
        }

        /// <summary>
        /// Kept alongside the asset's own reference count; both are adjusted by loadAtlas and
        /// releaseAtlas.
        /// </summary>
        private cUIAtlas m_AtlasAsset;          //  武器のAtlas（ロード済みの場合のみ有効）
        private int m_AtlasRefer;               //  武器のAtlasの参照数

        /// <summary>
        /// 武器の画像のAtlasを読む（読み込み済みなら参照を増やす）. releaseAtlas() と対にする.
        /// </summary>
        public IEnumerator loadAtlas(bool DLCDownloadMode = false)
        {
            // Counted before any loading, so a call that is still loading also needs a matching
            // releaseAtlas.
            m_AtlasRefer++;
            if (m_AtlasAsset == null)
            {
                // In DLC download mode the global binder step is skipped and the flag is passed on
                // to the resource loader.
                if (!DLCDownloadMode)
                {
                    cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                    if (gabb.HighSpecMode)
                    {
                        if (!gabb.hasItem(this))
                        {
                            // In high-spec mode the weapon's bundle is brought into the global
                            // binder first if it is not already held.
                            yield return cGameManager.StartCoroutine(gabb.loadItem(this));
                        }
                    }
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(GetAtlasPath(), DLCDownloadMode);
                // Polls once per frame until the async load ends, then keeps the atlas and
                // releases the loader.
                while (sync.IsLoading)
                {
                    yield return null;
                }
                m_AtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                // Already loaded: the asset's own count is raised so its release count matches the
                // number of loadAtlas calls.
                m_AtlasAsset.AddReference();
            }
        }

        public void releaseAtlas()
        {
            if (m_AtlasAsset != null)
            {
                // When the asset reports zero references it is dropped and the local count is
                // reset, so the block below is skipped.
                if (m_AtlasAsset.Release() == 0)
                {
                    m_AtlasAsset = null;
                    m_AtlasRefer = 0;
                }
            }
            if (m_AtlasRefer > 0)
            {
                // Otherwise the local count falls, and reaching zero also forgets the atlas.
                m_AtlasRefer--;
                if (m_AtlasRefer == 0)
                {
                    m_AtlasAsset = null;
                }
            }
        }

        public UIAtlas getAtlas()
        {
            // Null until loadAtlas has finished and after the last matching release.
            return m_AtlasAsset != null ? m_AtlasAsset.UIAtlas : null;
        }

        // アトラスに指定したスプライトの大きさ
        public Vector2 getAtlasSize(string key)
        {
            // Returns a zero size when no atlas is loaded.
            return m_AtlasAsset != null ? m_AtlasAsset.GetSize(key) : Vector2.zero;
        }




    }
}
