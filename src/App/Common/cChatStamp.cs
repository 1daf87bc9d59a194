/*
 * Holds small data classes. cChatStamp turns a numeric stamp id into a sprite name and a
 * reference-counted atlas. cCommandActionData and cConstantsSamuraiData fill their fields from a
 * cBinaryReader in a fixed order and expose them read-only, with command parameters scaled by
 * level. cCompositeMaterials reads four material slots, merges repeated item ids, and checks or
 * deducts the amounts from the player's item list.
 */
namespace Samurai.App.Common {
	using UnityEngine;


	// cChatStamp のクラス定義 >>
	public class cChatStamp  {
		/// <summary>
		/// 定数群
		/// </summary>
		private const string ATLAS_NAME = "ChatStamp_";
		/// <summary>
		/// Sprite name as a four-digit, zero-padded id: stamp 5 is named "mp_st0005".
		/// </summary>
		private const string NAME_FORMAT = "mp_st{0:0000}";
		/// <summary>
		/// Stamps per atlas, used to work out which atlas file holds a given id.
		/// </summary>
		private const int ATLAS_IN_STAMP = 81;

		private cUIAtlas m_Atlas;			// アトラス
		private int m_ID;					// ID
		private string m_Name;

		/**
		 * コンストラクタ
		 * ID指定
		 */
		public cChatStamp( int id ) {
			m_ID = id;
			m_Name = string.Format( NAME_FORMAT, m_ID );
		}
		//========================================
		/**
		 * コンストラクタ
		 * ID文字列指定
		 */
		public cChatStamp( string id ) {
			// int.Parse throws on text that is not a number, so the string form of the id must be
			// digits only.
			int id_ = int.Parse( id );
			m_ID = id_;
			m_Name = string.Format( NAME_FORMAT, m_ID );
		}
		//========================================
		// ID
		public int ID {
			get { return m_ID; }
			set { m_ID = value; }
		}
		// ID
		public string Name {
			get { return m_Name; }
			set { m_Name = value; }
		}
		//========================================
		// アトラスを取得する
		public UIAtlas getAtlas() {
			if ( m_Atlas != null ) return m_Atlas.UIAtlas;
			return null;
		}
		//============================================
		// ロード
		public System.Collections.IEnumerator loadAtlas() {
			if ( m_Atlas == null ) {
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				// Ids are 1-based: ids 1 to 81 give atlas_num 0 and load "ChatStamp_001", while id
				// 82 gives 1 and loads "ChatStamp_002".
				int atlas_num = (m_ID-1) / ATLAS_IN_STAMP;	// アトラスが何番目か出す
				string atlas_name = ATLAS_NAME + string.Format( "{0:000}", atlas_num + 1 );
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( "Actor2D/ChatStamp/" + atlas_name + "/" + atlas_name, false );
				while ( sync.IsLoading ) {
					yield return null;
				}
				m_Atlas = sync.UIAtlas;
				// Once its atlas is taken, the loader is released; m_Atlas keeps the loaded atlas.
				sync.Release();
			}
			else {
				// 参照カウンタを追加
				m_Atlas.AddReference();
			}
		}
		//========================================
		// 解放
		public void releaseAtlas() {
			// Atlasを解放
			if ( m_Atlas != null ) {
				// The atlas field is cleared only when the reference count reaches 0, so a later
				// loadAtlas loads the file again.
				int count = m_Atlas.Release();
				if ( count == 0 ) {
					m_Atlas = null;
				}
			}
		}
	}


	// cClientVersion のクラス定義 >>
	public class cClientVersion  {
		public const string Version = "1.0.1";

	}


	// cCommandActionData のクラス定義 >>
	public class cCommandActionData  {

		/// <summary>
		/// Every field below is set only by load; Name and Flavor stay null and the numbers stay 0
		/// until load runs.
		/// </summary>
		private eCommandAction m_ID;
		private string m_Name;						// コマンドアクション名
		private eElement m_Element;					// 属性
		private ushort m_MP;						// 使用MP
		private eAttackRange m_Range;				// 攻撃範囲
		private eAttackType m_AttackType;			// 攻撃タイプ
		private eCommandActionIcon m_CommandActionIcon;				// アイコン
		private ushort m_Param;						// パラメータ１
		private ushort m_ParamMax;					// 上限値
		private string m_Flavor;					// フレーバーテキスト
		private eBattleStatus m_AddStatus;			// 加算される戦闘ステータス
		private ushort m_AddStatusParam;			// 加算される戦闘ステータスのパラメータ
		private ushort m_AddStatusTurn;				// 加算される戦闘ステータスの残りターン数
		private ushort m_ExtraIcon;					// おかわり演出アイコン
		private ushort m_EffectLevel;				// 演出補正区分
		private eCommandActionAddParamType m_AddParamType;					// パラメータ補正タイプ
		private ushort m_Growth;					// 成長係数
		private cSpecialCommandActionData m_SpecialData;			// スペシャルアクションデータ

		private bool m_EnableResistElement;			// 属性耐性が有効か？
		private bool m_EnableBuff;					// バフ有効か？
		private bool m_EnableInvalidDamage;		    // ダメージ無効有効か？
		private bool m_EnableInvalidPhysical;		// 物理攻撃無効有効か？
		private bool m_EnableInvalidMagic;			// 魔法攻撃無効有効か？
		private bool m_EnableInvalidDebuff;		    // やられバフ無効有効か？
		private bool m_EnableInvalidBadStatus;		// ステータス異常無効カウンターが有効か？

		private int m_UsageCount;					// 使用回数
		private bool m_FlagHP;						// HP変動フラグ（0:対象なし、1:HP変動）
		private bool m_Slip;						// 「継続」かどうか

		// プロパティ
		/**
		 * ID
		 */
		public eCommandAction ID {
			get { return m_ID; }
			set { m_ID = value; }
		}
		/**
		 * 名前
		 */
		public string Name {
			get { return m_Name; }
		}
		/**
		 * 属性
		 */
		public eElement Element {
			get { return m_Element; }
		}
		/**
		 * MP
		 */
		public ushort MP {
			get { return m_MP; }
		}
		/**
		 * 攻撃範囲
		 */
		public eAttackRange Range {
			get { return m_Range; }
		}
		/**
		 * 攻撃タイプ
		 */
		public eAttackType AttackType {
			get { return m_AttackType; }
		}
		/**
		 * アイコン指定
		 */
		public eCommandActionIcon Icon {
			get { return m_CommandActionIcon; }
		}
		/**
		 * パラメータ１
		 */
		public ushort Param {
			get { return m_Param; }
		}
		/**
		 * パラメータの上限値
		 */
		public ushort ParamMax {
			get { return m_ParamMax; }
		}

		/**
		 * フレーバーテキスト
		 */
		public string Flavor {
			get { return m_Flavor; }
		}
		/**
		 * 加算される戦闘ステータス
		 */
		public eBattleStatus AddStatus {
			get { return m_AddStatus; }
		}
		/**
		 * 加算される戦闘ステータスのパラメータ
		 */
		public ushort AddStatusParam {
			get { return m_AddStatusParam; }
		}
		/**
		 * 加算される戦闘ステータスの残りターン数
		 */
		public ushort AddStatusTurn {
			get { return m_AddStatusTurn; }
		}
		/**
		 * おかわり演出アイコン
		 */
		public ushort ExtraIcon {
			get { return m_ExtraIcon; }
		}
		/**
		 * 演出補正区分
		 */
		public ushort EffectLevel {
			get { return m_EffectLevel; }
		}
		/**
		 * パラメータ補正タイプ
		 */
		public eCommandActionAddParamType AddParamType {
			get { return m_AddParamType; }
		}
		/**
		 * 成長係数
		 */
		public ushort Growth {
			get { return m_Growth; }
		}
		/**
		 *  属性耐性が有効か？
		 */
		public bool EnableResistElement {
			get { return m_EnableResistElement; }
		}
		/**
		  * バフ有効か？
		**/
		public bool EnableBuff {
			get { return m_EnableBuff; }
		}
		/**
		  * 効果無効有効か？
		**/
		public bool EnableInvalidDamage {
			get { return m_EnableInvalidDamage; }
		}
		/**
		  * 物理攻撃無効有効か？
		**/
		public bool EnableInvalidPhysical {
			get { return m_EnableInvalidPhysical; }
		}
		/**
		  * 魔法攻撃無効有効か？
		**/
		public bool EnableInvalidMagic {
			get { return m_EnableInvalidMagic; }
		}
		/**
		  * やられバフ無効有効か？
		**/
		public bool EnableInvalidDebuff {
			get { return m_EnableInvalidDebuff; }
		}
		/**
		  * ステータス異常無効カウンターが有効か？
		**/
		public bool EnableInvalidBadStatus {
			get { return m_EnableInvalidBadStatus; }
		}

		/**
		  * 使用回数
		**/
		public int UsageCount {
			get { return m_UsageCount; }
		}
		/**
		  * HP変動フラグ（0:対象なし、1:HP変動）
		**/
		public bool FlagHP {
			get { return m_FlagHP; }
		}
		/**
		  * 継続フラグ（0:継続なし、1:継続あり）
		**/
		public bool Slip {
			get { return m_Slip; }
		}

		/**
		 * アイコン==特殊
		**/
		public bool isSpecial {
			get {
				// Only the Typical2 icon counts as special; Typical does not.
				return m_CommandActionIcon == eCommandActionIcon.Typical2;
			}
		}
		/**
		 * スペシャルデータ取得
		**/
		public cSpecialCommandActionData SpecialData {
			get {
				return m_SpecialData;
			}
		}
		/**
		 * スペシャルの種類取得
		**/
		public eSamuraiSpecialType SpecialDataType {
			get {
				// Only Typical and Typical2 icons take their type from the special data; every
				// other icon, or missing special data, gives None.
				switch( m_CommandActionIcon ) {
				default :
					return eSamuraiSpecialType.None;
				case eCommandActionIcon.Typical :
				case eCommandActionIcon.Typical2 :
					if ( SpecialData == null ) {
						return eSamuraiSpecialType.None;
					}
					return SpecialData.Type;
				}
			}
		}
		/**
		  * カウンターコマンド判定（全角反撃、忍法カウンター、次ターン攻撃）
		 **/
		public bool isCounterCommand{
			get{
				// A fixed list of seven command ids is treated as counter commands; any other id
				// returns false.
				switch ( ID )
				{
				case eCommandAction.No486: //応報の契り
				case eCommandAction.No487: //忍法カウンター
				case eCommandAction.No488: //一撃必殺の構え
				case eCommandAction.No489: //忍法カウンター
				case eCommandAction.No490: //全角身構え
				case eCommandAction.No491: //忍法カウンター
				case eCommandAction.No1820: //助太刀の構え
					return true;
				default : return false;
				}
			}
		}
		/**
		  * 回復判定（回復、蘇生）
		 **/
		public bool isHealCommand {
			get {
				// A command counts as healing through either its Heal icon or a Heal1 special
				// type, which itself needs a Typical or Typical2 icon.
				if ( Icon == eCommandActionIcon.Heal ) return true;
				switch ( SpecialDataType ) {
				case eSamuraiSpecialType.Heal1 :
					return true;
				}
				return false;
			}
		}
		// ダウン可能かどうか
		public bool EnableDown {
			get { return true; }
		}
		// 追撃可能かどうか
		public bool EnablePursuit {
			get {
				if ( Icon == eCommandActionIcon.Physical ) return true;
				return false;
			}
		}
		/**
		  * パラメータの取得 数値指定
		 **/
		private int getParam( int p_min, int p_max, int level ) {
			int command_level_max = cSamuraiCommand.LevelMax;
			// （出力値–最小値）/（最大値–最小値）＝（入力値–最小入力値）/（最大入力値–最小入力値）
			// 出力値 = （入力値–最小入力値）×（最大値–最小値）/（最大入力値–最小入力値）+最小値
			int newParam = ( int )( p_min + ( p_max - p_min ) * ( ( int ) ( level - 1 ) ) / ( command_level_max - 1 ) );
			return newParam;
		}
		/**
		  * パラメータの取得 レベル指定
		 **/
		public int getParam( int level ) {

			// Only ParamAdd and ParamDec scale with level; every other type returns the base
			// parameter for all levels.
			switch( m_AddParamType ) {
			case eCommandActionAddParamType.ParamAdd :
			case eCommandActionAddParamType.ParamDec :
				return getParam( m_Param, m_ParamMax, level );
			}
			return m_Param;
		}
		/**
		  * ステータス異常パラメータの取得 レベル指定
		 **/
		public int getAddStatusParam( int level ) {

			switch( m_AddParamType ) {
			case eCommandActionAddParamType.STParamAdd :
			case eCommandActionAddParamType.STParamDec :
				// Status parameters scale from m_AddStatusParam up to the same m_ParamMax used for
				// the main parameter.
				return getParam( m_AddStatusParam, m_ParamMax, level );
			}
			return m_AddStatusParam;
		}
		// 弱化指定を表示するか判定する
		public bool checkDisplayWeak() {
			// Physical, Physical2 and Magic icons always show the weakness marker, special icons
			// only when their special type is Attack1, and all others never.
			switch( Icon ) {
			default :
				return false;
			case eCommandActionIcon.Physical :
			case eCommandActionIcon.Physical2 :
			case eCommandActionIcon.Magic :
				return true;
			case eCommandActionIcon.Typical :
			case eCommandActionIcon.Typical2 :
				if ( SpecialData == null ) {
					return false;
				}
				return SpecialData.Type == eSamuraiSpecialType.Attack1;
			}
		}
		/**
		 * 中断可能かどうかをチェックする
		 */
		public bool checkInterrupt() {
			// 単体敵でない場合
			if ( m_Range != eAttackRange.EnemySingle ) {
				// Interruption needs all of these: a single enemy target, a physical attack type,
				// and an icon that is neither Typical nor Typical2.
				return false;
			}
			// 魔法の場合
			if ( m_AttackType != eAttackType.Physical ) {
				return false;
			}
			// 物理攻撃（スペシャル）の場合
			if ( m_CommandActionIcon == eCommandActionIcon.Typical ) {
				return false;
			}
			// 物理攻撃（スペシャル破壊）の場合
			if ( m_CommandActionIcon == eCommandActionIcon.Typical2 ) {
				return false;
			}
			return true;
		}
		/**
		 * ロード
		 */
		public void load( eCommandAction id, cBinaryReader reader ) {
			m_ID				= id;
			// The read order must match the binary layout: fourteen ushorts, the special data
			// block, then ten single bytes.
			m_Element			= ( eElement )reader.getUShort();
			m_MP				= reader.getUShort();
			m_Range				= ( eAttackRange )reader.getUShort();
			m_AttackType		= ( eAttackType )reader.getUShort();
			m_CommandActionIcon				= ( eCommandActionIcon )reader.getUShort();
			m_Param				= reader.getUShort();
			m_ParamMax			= reader.getUShort();
			m_AddStatus			= ( eBattleStatus )reader.getUShort();
			m_AddStatusParam	= reader.getUShort();
			m_AddStatusTurn		= reader.getUShort();
			m_ExtraIcon			= reader.getUShort();
			m_EffectLevel		= reader.getUShort();
			m_AddParamType		= ( eCommandActionAddParamType )reader.getUShort();
			m_Growth			= reader.getUShort();
			// スペシャルデータ取得
			m_SpecialData		= new cSpecialCommandActionData();
			m_SpecialData.load( reader );
			// フラグ
			m_EnableResistElement = ( ( reader.getByte() == 1 )? true : false );
			m_EnableBuff			= ( (reader.getByte() == 1 )? true : false );		// バフ有効か判定
			m_EnableInvalidDamage	= ( ( reader.getByte() == 1 )? true : false );		// 効果無効有効か判定
			m_EnableInvalidPhysical	= ( ( reader.getByte() == 1 )? true : false );		// 物理攻撃無効有効か判定
			m_EnableInvalidMagic	= ( ( reader.getByte() == 1 )? true : false );		// 魔法攻撃無効有効か判定
			m_EnableInvalidDebuff	= ( ( reader.getByte() == 1 )? true : false );		// やられバフ無効有効か判定
			m_EnableInvalidBadStatus= ( ( reader.getByte() == 1 )? true : false );	// ステータス異常無効カウンターが有効か?
			m_UsageCount			= reader.getByte();
			m_FlagHP				= ( ( reader.getByte() == 1 )? true : false );
			m_Slip					= ( ( reader.getByte() == 1 )? true : false );
			// Name and flavor come from the text table, keyed by the id padded to four digits; id
			// 12 uses "CommonCommandActionName0012".
			m_Name				= Text.Get( string.Format( "CommonCommandActionName{0:0000}", (int)m_ID ) );
			m_Flavor			= Text.Get( string.Format( "CommonCommandActionFlavor{0:0000}", (int)m_ID ) );
		}
	}


	// cCompositeMaterials のクラス定義 >>
	public class cCompositeMaterials  {
		public const int		SlotMax			= 4;						// スロットの最大数

		/// <summary>
		/// Slot i pairs m_Item[i] with m_Count[i]; a slot is empty when its item is None or its
		/// count is 0.
		/// </summary>
		eMaterialItem[]		m_Item	= new eMaterialItem[ SlotMax ];			// アイテム
		byte[]				m_Count	= new byte[ SlotMax ];					// 個数

		/// <summary>
		/// No range check is made, so slot must be 0 to SlotMax - 1.
		/// </summary>
		public eMaterialItem getItem( int slot ) { return m_Item[ slot ]; }
		public int getCount( int slot ) { return m_Count[ slot ]; }

		/**
		 * ロード
		 */
		public void load( cBinaryReader reader ) {
			for ( int i = 0; i < SlotMax; i++ ) {
				m_Item[ i ]	= ( eMaterialItem )reader.getUShort();
			}
			for ( int i = 0; i < SlotMax; i++ ) {
				m_Count[ i ]	= reader.getByte();
			}

			// もし前半にIDが同じものがあった場合、
			// 後半の要素をずらして後半の数に足しておいて重複しているものを消す
			for ( int i = 0; i < SlotMax-1; i++ ) {
				// Later slots are walked from the end backwards, so shifting a later entry down
				// does not skip any slot still to be checked. Example: items A, B, A, None with
				// counts 1, 2, 3, 0 become A, B, None, None with counts 4, 2, 0, 0.
				for ( int j = SlotMax-1; j >= i+1; j-- ) {
					// 空白はみないで飛ばす
					if ( m_Item[j] == eMaterialItem.None ) continue;
					if ( m_Count[j] == 0 ) continue;
					// IDが違ったらみないで飛ばす
					if ( m_Item[i] != m_Item[j] ) continue;
					// IDが同じだとwarning
					Debug.LogWarning("WORNING: 合成素材に同一IDのアイテムが複数指定されています");
					// 個数を足して
					m_Count[i] += m_Count[j];
					// 後半から先にあるものを消して、ずらし
					for ( int k = j; k < SlotMax-1; k++ ) {
						// Entries after the duplicate move down one slot to fill the gap, keeping
						// their order.
						m_Item[k]	= m_Item[k+1];
						m_Count[k]	= m_Count[k+1];
					}
					// 最後の要素は必ず空白にする
					m_Item[ SlotMax-1 ] = eMaterialItem.None;
					m_Count[ SlotMax-1 ] = 0;
				}
			}
		}
		/**
		  * 合成する素材が合成できるかチェック
		 **/
		public bool check() {
			// Fails at the first non-empty slot whose item is missing or held in fewer than the
			// required count; empty slots pass.
			cGameParamManager gameParam = cGameManager.GetInstance().ParamManager;
			cItemList itemList = gameParam.Player.ItemList;
			// もっているアイテムから一致するのがあるか検索
			for ( int i = 0; i < SlotMax; i++ ) {
				// ないアイテムは飛ばす
				if ( m_Item[i] == eMaterialItem.None ) continue;
				if ( m_Count[i] == 0 ) continue;
				// アイテムが存在するかチェック
				cItem item = itemList.find( m_Item[i] );
				if ( item == null ) { return false; }
				// 必要個数以上あるかチェック
				if ( item.Count < m_Count[i] ) return false;
			}
			return true;
		}
		/**
		  * 素材を消費する
		 **/
		public void consume() {
			// Returns at the first missing or short item after earlier slots have already been
			// deducted, so check() should pass first to make sure no slot reaches those returns.
			cGameParamManager gameParam = cGameManager.GetInstance().ParamManager;
			cItemList itemList = gameParam.Player.ItemList;
			// もっているアイテムから一致するのがあるか検索
			for ( int i = 0; i < SlotMax; i++ ) {
				// ないアイテムは飛ばす
				if ( m_Item[i] == eMaterialItem.None ) continue;
				if ( m_Count[i] == 0 ) continue;
				// アイテムが存在するかチェック
				cItem item = itemList.find( m_Item[i] );
				if ( item == null ) { return; }
				// 必要個数以上あるかチェック
				if ( item.Count < m_Count[i] ) return;
				// アイテムを消費する
				item.Count-= m_Count[i];
				// Each deduction is also reported to analytics with the item's category, id and
				// amount.
				cMetaps.TrackSpendItem( item.Category.ToString(), item.ID.ToString(), m_Count[i] );
				// アイテムがなくなったら消す
				if ( item.Count <= 0 ) {
					// An item whose count drops to zero or below is removed from the list.
					itemList.remove( item );
				}
			}
		}

	}


	// cConstantsSamuraiData のクラス定義 >>
	public class cConstantsSamuraiData  {
		int m_SamuraiLuckMax;		// 侍の幸運値最大値
		int m_DeckCostMax;			// デッキコストの最大
		int m_SamuraiCommandExpStart;	// サムライコマンドのレベルアップEXP
		int m_SamuraiParamMax;		// サムライのパラメータ上限値
		string m_ParamExpression;	// パラメータの式

		// プロパティ
		public int SamuraiLuckMax {
			get { return m_SamuraiLuckMax; }
		}
		public int DeckCostMax {
			get { return m_DeckCostMax; }
		}
		public int SamuraiCommandExpStart {
			get { return m_SamuraiCommandExpStart; }
		}
		public int SamuraiParamMax {
			get { return m_SamuraiParamMax; }
		}
		public string ParamExpression {
			get { return m_ParamExpression; }
		}

		public void load( cBinaryReader reader ) {
			// Four ints are read and then the expression string, in this order, matching the
			// binary layout.
			m_SamuraiLuckMax = reader.getInt();
			m_DeckCostMax = reader.getInt();
			m_SamuraiCommandExpStart = reader.getInt();
			m_SamuraiParamMax = reader.getInt();
			m_ParamExpression = reader.getString( 1024 );
		}
	}


} // namespace Samurai.App.Common
