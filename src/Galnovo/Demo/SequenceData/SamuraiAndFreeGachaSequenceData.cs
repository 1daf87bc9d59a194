/*
 * Builds the lookup tables that a gacha sequence reads, from serialized rate arrays and rows
 * written into the code. Start groups the rate arrays into jagged arrays: one per rarity, one per
 * orb color and one per shikigami color. It also fills three lists of rows, which the properties
 * expose. Each property returns the live collection, not a copy, so any reader shares and can
 * change the same instances. Code that reads the tables must run after Start; until then the
 * jagged arrays hold null slots and the lists are empty.
 */
using System.Collections.Generic;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using UnityEngine;
using Samurai;
using Debug = Samurai.Debug;
using Enum = Galnovo.Demo.SamuraiAndFreeGacha.Enum;

namespace Galnovo.Demo.SequenceData
{
	/// <summary>
	/// Start is the only place where the tables are filled. No other member writes to them, so
	/// after Start they change only through the references the properties hand out.
	/// </summary>
	public class SamuraiAndFreeGachaSequenceData : aMb
	{		
		#region 変数定義
		#region シーケンスレート
		/// <summary>
		/// Start puts the five rarity arrays into mSequenceRateList in star order: Rare1 goes to
		/// slot 0 and Rare5 to slot 4. A caller holding a one-based star count must subtract one
		/// before indexing.
		/// </summary>
		[Header("★のシーケンスタイプ抽選設定")]
		[Tooltip("Rare1のシーケンス抽選率")]
		[SerializeField]
		private int[] sequenceTypeRateListRare1;

		[Header("★★のシーケンスタイプ抽選設定")]
		[Tooltip("Rare2のシーケンス抽選率")]
		[SerializeField]
		private int[] sequenceTypeRateListRare2;

		[Header("★★★のシーケンスタイプ抽選設定")]
		[Tooltip("Rare3のシーケンス抽選率")]
		[SerializeField]
		private int[] sequenceTypeRateListRare3;
		
		[Header("★★★★のシーケンスタイプ抽選設定")]
		[Tooltip("Rare4のシーケンス抽選率")]
		[SerializeField]
		private int[] sequenceTypeRateListRare4;
		
		[Header("★★★★★のシーケンスタイプ抽選設定")]
		[Tooltip("Rare5のシーケンス抽選率")]
		[SerializeField]
		private int[] sequenceTypeRateListRare5;
		#endregion

		#region 札色レート
		/// <summary>
		/// The slots follow the order in the header. The NonColor array goes to
		/// mAmuletColorRateList[0], Blue to 1, Gold to 2 and Red to 3.
		/// </summary>
		[Header("珠色に依存した札色抽選レートリスト[NonColor,Blue,Gold,Red]")]
		[Tooltip("札色抽選レート：珠が無色の場合")]
		[SerializeField]
		private int[] mAmuletColorRateListNonColor;
		[Tooltip("札色抽選レート：珠が青の場合")]
		[SerializeField]
		private int[] mAmuletColorRateListBlue;
		[Tooltip("札色抽選レート：珠が金の場合")]
		[SerializeField]
		private int[] mAmuletColorRateListGold;
		[Tooltip("札色抽選レート：珠が赤の場合")]
		[SerializeField]
		private int[] mAmuletColorRateListRed;
		#endregion

		#region 珠色分岐
		/// <summary>
		/// Failure takes slot 0 of mOrbColorRateList and NA takes slot 5. The colors therefore sit
		/// one index higher than in the amulet table: Blue is orb slot 2 but amulet slot 1.
		/// </summary>
		[Header("式神色に依存した珠色抽選レートリスト[NonColor,Blue,Gold,Red,]")]
		[Tooltip("珠色抽選レート：Failureの場合")]
		[SerializeField]
		private int[] mOrbColorRateListFailure;
		[Tooltip("珠色抽選レート：NonColorの場合")]
		[SerializeField]
		private int[] mOrbColorRateListNonColor;
		[Tooltip("珠色抽選レート：Blueの場合")]
		[SerializeField]
		private int[] mOrbColorRateListBlue;
		[Tooltip("珠色抽選レート：Goldの場合")]
		[SerializeField]
		private int[] mOrbColorRateListGold;
		[Tooltip("珠色抽選レート：Redの場合")]
		[SerializeField]
		private int[] mOrbColorRateListRed;
		[Tooltip("珠色抽選レート：NAの場合")]
		[SerializeField]
		private int[] mOrbColorRateListNa;
        #endregion
        /// <summary>
        /// Start adds 16 rows. Each row begins with 301, and each row has as many entries as the
        /// row at the same index in mMirrorEffectTypeList. For example, row 9 is {301, 409} and
        /// mirror row 9 is {Red, Red}.
        /// </summary>
        private List<List<int>> mSequenceDataList = new List<List<int>>();
        private List<List<Enum.eSg>> mShikiGamiPatternList = new List<List<Enum.eSg>>();
        private List<List<Enum.eMe>> mMirrorEffectTypeList = new List<List<Enum.eMe>>();
        private List<List<int>> mAmuletTypeRateList = new List<List<int>>();
        /// <summary>
        /// The sizes 5, 4 and 6 equal the number of serialized arrays that Start copies into each
        /// table. Adding a serialized array means enlarging the matching size here; otherwise the
        /// extra assignment throws IndexOutOfRangeException.
        /// </summary>
        private int[][] mSequenceRateList = new int[5][];
        private int[][] mAmuletColorRateList = new int[4][];
        private int[][] mOrbColorRateList = new int[6][];
        #endregion

        #region プロパティ
        /// <summary>
        /// Returns the same list that Start fills, so a caller's Add or Remove changes the data
        /// every other reader sees.
        /// </summary>
        public List<List<int>> sequenceDataList
        {
            get { return mSequenceDataList; }
        }
        public List<List<Enum.eSg>> shikiGamiPatternList
        {
            get { return mShikiGamiPatternList; }
        }
        public List<List<Enum.eMe>> mirrorEffectTypeList
        {
            get { return mMirrorEffectTypeList; }
        }
        public List<List<int>> amuletTypeRateList
        {
            get { return mAmuletTypeRateList; }
        }
        /// <summary>
        /// Returns the outer jagged array. Each slot refers to the serialized array itself, so
        /// writing an element through it also changes the field.
        /// </summary>
        public int[][] sequenceRateList
        {
            get { return mSequenceRateList; }
        }
        public int[][] amuletColorRateList
        {
            get { return mAmuletColorRateList; }
        }
        public int[][] orbColorRateList
        {
            get { return mOrbColorRateList; }
        }
        #endregion
        private void Start()
		{
			Debug.Log(GalnovoDemoStringExtensions.LimeGreen("ガチャ共通データ初期化"));

			// Only array references are stored here. An element edited later through either path
			// shows up in both, and a serialized field left null leaves its slot null.
			mAmuletColorRateList[0] = mAmuletColorRateListNonColor;
			mAmuletColorRateList[1] = mAmuletColorRateListBlue;
			mAmuletColorRateList[2] = mAmuletColorRateListGold;
			mAmuletColorRateList[3] = mAmuletColorRateListRed;

			// Failure is stored before the four colors, and NA after them, to match the index
			// layout of the orb table.
			mOrbColorRateList[0] = mOrbColorRateListFailure;
			mOrbColorRateList[1] = mOrbColorRateListNonColor;
			mOrbColorRateList[2] = mOrbColorRateListBlue;
			mOrbColorRateList[3] = mOrbColorRateListGold;
			mOrbColorRateList[4] = mOrbColorRateListRed;
			mOrbColorRateList[5] = mOrbColorRateListNa;
			
			#region 式神パターンリスト
			// Each of the 16 rows has 10 entries. Positions 2 to 7 are Sh, Ko, Ry, Sh, Ko, Ry in
			// every row, and position 1 is always NA. Only position 0 and the pair at positions 8
			// and 9 vary, and positions 8 and 9 always hold the same value.
			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.NA,
				Enum.eSg.NA
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Sh
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Sh
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ko,
				Enum.eSg.Ko
			});

			// Row 4 is the first row whose position 0 is not NA. Rows 4 to 9 and rows 14 and 15
			// start with Sh, Ko or Ry, and all other rows start with NA.
			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Sh,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Sh,
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Sh,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ko,
				Enum.eSg.Ko
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Sh,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Ko,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ko,
				Enum.eSg.Ko
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Ko,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Ry,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Sh
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ko,
				Enum.eSg.Ko
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ko,
				Enum.eSg.Ko
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.NA,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
			});


			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Sh,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ko,
				Enum.eSg.Ko
			});

			mShikiGamiPatternList.Add(new List<Enum.eSg>()
			{
				Enum.eSg.Sh,
				Enum.eSg.NA,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Sh,
				Enum.eSg.Ko,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
				Enum.eSg.Ry,
			});
			#endregion

			#region ミラー効果発動パターンと珠色
			// Each row here lines up by index with the row in mSequenceDataList, and the two rows
			// have the same length. Rows hold two to four entries. Failure never comes first and
			// only ever appears at position 1.
			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Failure,
				Enum.eMe.NonColor
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Blue,
				Enum.eMe.Blue
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Failure,
				Enum.eMe.Blue,
				Enum.eMe.Blue
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Blue,
				Enum.eMe.Gold,
				Enum.eMe.Gold
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Blue,
				Enum.eMe.Failure,
				Enum.eMe.Blue
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Blue,
				Enum.eMe.Failure,
				Enum.eMe.Gold,
				Enum.eMe.Gold
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Blue,
				Enum.eMe.Gold,
				Enum.eMe.Red
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Gold,
				Enum.eMe.Failure,
				Enum.eMe.Gold
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Gold,
				Enum.eMe.Failure,
				Enum.eMe.Red
			});

			// Row 9 is the only row with two entries. It matches the two-entry row {301, 409} in
			// mSequenceDataList.
			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Red,
				Enum.eMe.Red
			});

			// Rows 10 to 15 have the same lengths and the same first two entries as rows 0, 1, 2,
			// 3, 4 and 5. Only the later colors differ: for example, row 0 ends NonColor and row
			// 10 ends Blue.
			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Failure,
				Enum.eMe.Blue
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Blue,
				Enum.eMe.Gold
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Failure,
				Enum.eMe.Blue,
				Enum.eMe.Gold
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.NonColor,
				Enum.eMe.Blue,
				Enum.eMe.Gold,
				Enum.eMe.Red
			});


			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Blue,
				Enum.eMe.Failure,
				Enum.eMe.Gold
			});

			mMirrorEffectTypeList.Add(new List<Enum.eMe>()
			{
				Enum.eMe.Blue,
				Enum.eMe.Failure,
				Enum.eMe.Gold,
				Enum.eMe.Red
			});
            #endregion

            #region 式神相性組み合わせリスト
            // The codes here stay in step with mMirrorEffectTypeList by index. Changing a row's
            // length without changing the mirror row at the same index breaks that length match.
            mSequenceDataList.Add(new List<int>()
            {
                301, 403, 406
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 401, 407
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 403, 401, 407
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 401, 402, 408
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 404, 407
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 404, 402, 408
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 402, 408
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 405, 408
            });
            // This row holds the same codes as row 7, but the two mirror rows end differently:
            // Gold, Failure, Gold for row 7 and Gold, Failure, Red for this one.
            mSequenceDataList.Add(new List<int>()
            {
                301, 405, 408
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 409
            });

            // Rows 10 to 15 repeat the codes of rows 0 to 5 in order. What separates each pair is
            // only the mirror row at the same index.
            mSequenceDataList.Add(new List<int>()
            {
                301, 403, 406
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 401, 407
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 403, 401, 407
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 401, 402, 408
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 404, 407
            });

            mSequenceDataList.Add(new List<int>()
            {
                301, 404, 402, 408
            });
            #endregion

            #region シーケンスタイプ抽選比率リスト

            // The rarity arrays are assigned last, after the lists are built. Since they are plain
            // references, their order relative to the list building has no effect on the result.
            mSequenceRateList[0] = sequenceTypeRateListRare1;

            mSequenceRateList[1] = sequenceTypeRateListRare2;

            mSequenceRateList[2] = sequenceTypeRateListRare3;

            mSequenceRateList[3] = sequenceTypeRateListRare4;

            mSequenceRateList[4] = sequenceTypeRateListRare5;

            #endregion

        }
	}
}
