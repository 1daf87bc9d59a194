/*
 * Holds the program's shared constants: UI root and camera names and base sizes, battle camera and
 * spawn names, sound ID ranges, asset directories and extensions, key names and scene names. Apart
 * from one static readonly array, every member is a const, so its value is compiled into each
 * caller and changes reach other assemblies only when they are rebuilt. CACHE_SIZE is 1024 * 1024
 * * 1024 = 1,073,741,824 bytes; the product is evaluated in int and fits because it is 2^30.
 * ONEHUNDRED_NSEC holds 10,000,000, the number of 100 ns units in one second.
 */
using UnityEngine;

namespace Samurai
{
	public static class cDefine
	{
		#region Interface
		//UIのルート名
		public const string ROOT_NAME_SUFFIX								= " Root";
		// UIのカメラ
		public const string UI_CAMERA_NAME									= "Camera";

		// ボタンを離さないでいる時間(かなり適当)
		public const float UI_BUTTON_HOLD_TIME								= 0.5f;

		// UIの強制表示非表示時間
		public const float UI_INOUT_TIME									= 0.15f;

		// UIのルート基準サイズ Portrait
		public const float UI_PORTRAIT_BASE_WIDTH							= 640.0f;
		/// <summary>
		/// Portrait base is 640 by 1136. The same numbers appear as literals in cCoordinates, so
		/// editing these constants does not change those conversions.
		/// </summary>
		public const float UI_PORTRAIT_BASE_HEIGHT							= 1136.0f;

		// UIのルート基準サイズ LandScape
		public const float UI_LANDSCAPE_BASE_WIDTH							= 1136.0f;
		/// <summary>
		/// Landscape swaps the portrait pair, giving 1136 by 640 with the same aspect ratio.
		/// </summary>
		public const float UI_LANDSCAPE_BASE_HEIGHT							= 640.0f;

		// ルート読込みタイマー
		public const float ROOT_LOAD_TIMER									= 0.2f;

		// ダイアログ表示時に画面上に出したくないもの
		public const float UI_SCREEN_OUT_Z									= -10000f;

		/// <summary>
		/// Both generic root names end with ROOT_NAME_SUFFIX, " Root".
		/// </summary>
		public const string UI_GENERIC_ROOT									= "Generic Root";
		public const string UI_GENERIC_EFFECT3D_ROOT						= "GenericUIEffect3D Root";
		#endregion
		#region Graphic
		// アクターのFPS
		public const int FPS												= 30;

		// キャッシュ容量
		public const long CACHE_SIZE										= 1024 * 1024 * 1024; // byte換算で1G
		#endregion

		#region Battle
		// バトルシーン
		// 俯瞰カメラ 名前
		public const string BATTLE_ENTIRE_CAMERA_NAME_PREFIX				= "EntireCamera";
		// プレイヤー固定カメラ 名前
		public const string BATTLE_FIXATION_CAMERA_NAME						= "FixationCamera";
		// プレイヤー追尾カメラ 名前
		public const string BATTLE_FOLLOWUP_CAMERA_NAME						= "FollowupCamera";
		// グローバルカメラ 名前
		public const string BATTLE_GLOBAL_CAMERA_NAME						= "GlobalCamera";
		// FBXで作られたカメラ名
		public const string BATTLE_FBX_CAMERA_NAME							= "FBXCamera";

		// プレイヤーの最初のルートポイント名
		public const string BATTLE_POINT_PLAYER_ROOT_NAME					= "Player";
		// プレイヤーの最初のポイント名
		public const string BATTLE_POINT_PLAYER_NAME						= "Samurai";
		// プレイヤーのスポーン位置の数
		public const int BATTLE_POINT_PLAYER_NUM							= 5;
		#endregion

		#region Sound
		// サウンド関連
		// システムで予約する永続再生SEのID
		public const int PERMANENTLY_SE_ID_START							= 1;
		/// <summary>
		/// Together with PERMANENTLY_SE_ID_START, this marks the span 1 to 99 reserved for
		/// permanently played sound effects.
		/// </summary>
		public const int PERMANENTLY_SE_ID_MAX								= 99;
		#endregion

		#region Asset management
		/// <summary>
		/// Each directory ends in a slash so names append directly; ADX2_ACF_FILENAME is built as
		/// "ADX2/" + "Samurai.acf" = "ADX2/Samurai.acf".
		/// </summary>
		public const string RESOURCES_TARGET_DIRECTORY						= "Resources/";// Resources/以下のファイル名
		public const string STREAMINGASSETS_TARGET_DIRECTORY				= "StreamingAssets/";// StreamingAssets/以下のファイル名
		public const string ADX2_DIRECTORY									= "ADX2/";// ADX2/以下のファイル名
		public const string SOFDEC2_DIRECTORY								= "Sofdec2/";// Sofdec2/以下のファイル名
		public const string BATTLE_CAMERA_NODE_NAME							= "CameraNode";// プレイヤー固定カメラ ファイル名(バトル用)
		public const string BATTLE_CAMERA_TARGET_NAME						= "Target";// プレイヤー固定カメラ ファイル名(バトル用)
		#endregion

		/// <summary>
		/// Extensions include the leading dot, e.g. "bgm" + ".assetbundle" = "bgm.assetbundle".
		/// </summary>
		public const string ASSET_BUNDLE_EXECUTION							= ".assetbundle";
		public const string CPK_EXECUTION									= ".cpk";
		public const string ASSET_BUNDLE_SLASH_REPLACE						= "-_-";
		public const string ASSET_BUNDLE_TARGET_DIRECTORY					= "Assets/Fixdata/";// AssetsかFixdataか

		//デバッグ用タイムアウト(仮定数20秒)
		public const float NETWORK_TIMEOUT = 20;

		/// <summary>
		/// Per-platform folder names are opaque strings and are used exactly as written.
		/// </summary>
		public const string ASSET_BUNDLE_ANDROID_GENERATE_FOLDER			= "5c8c7cf0973a7f89471fdf7863f94be4/";//アセットバンドルの作成に掛かるディレクトリ名
		public const string ASSET_BUNDLE_IOS_GENERATE_FOLDER				= "dd9b36b7f5e9e1b729d1e8a47e8e36e3/";//アセットバンドルの作成に掛かるディレクトリ名
		public const string CPK_ANDROID_GENERATE_FOLDER						= "b5077c0466bfa3b3e196f02b87073354/";//CPKの作成に掛かるディレクトリ名
		public const string CPK_IOS_GENERATE_FOLDER							= "78de8db97d9f606b962d3ea9c260872c/";//CPKの作成に掛かるディレクトリ名
		/// <summary>
		/// The platform-neutral folder constants alias the Android entries, so code that reads them
		/// gets the Android folders.
		/// </summary>
		public const string ASSET_BUNDLE_GENERATE_FOLDER					= ASSET_BUNDLE_ANDROID_GENERATE_FOLDER;//アセットバンドルの作成に掛かるディレクトリ名
		public const string CPK_GENERATE_FOLDER								= CPK_ANDROID_GENERATE_FOLDER;//CPKの作成に掛かるディレクトリ名
		/// <summary>
		/// This and X_GALNOVO_DEVICE_PLATFORM hold the same text but are separate constants, so
		/// each must be edited on its own.
		/// </summary>
		public const string ASSET_BUNDLE_TARGET_SIMBOL						= "android";//アセットバンドルのターゲットシンボル名(Android用／iOS用) iOS用はios
		public const string X_GALNOVO_DEVICE_PLATFORM							= "android";//アセットバンドルのターゲットシンボル名(Android用／iOS用) iOS用はios
		public const string DLCMANIFEST_FILE_NAME							= "03729d9a8612fade0d05838f49d32fb2";//プラットフォーム名


		#region PLAYERPREFS
		// プレイヤーをユニークにするためのid
		public const string PLAYERPREFS_UDID								= "PLAYERPREFS_UUID";
		public const string PLAYERPREFS_DEVICE_ID							= "PLAYERPREFS_DEVICE_ID";
		// シークレットキー
		public const string PLAYERPREFS_SECRET_KEY							= "PLAYERPREFS_SECRET_KEY";

		// プレイヤーの名前
		public const string PLAYERPREFS_PLAYER_NAME							= "PLAYERPREFS_PLAYER_NAME";
		#endregion

		//負荷軽減スクリプトのための定数
		//--------------------------------------
		//1秒はナノ秒何回分
		public const long ONEHUNDRED_NSEC				= 10000000;

		//AccessTokenリセット時間
		public const float ACCESSTOKEN_RESET_TIME_PER	= 0.9f;

		//--------------------------------------

		// ADX2 DSP_BUS_SETTING
		public const string ADX2_DSP_BUS_SETTING_NAME						= "SamuraiDspBusSetting_0";

		// ADX2 ACF ファイル名
		public const string ADX2_ACF_FILENAME								= ADX2_DIRECTORY + "Samurai.acf";
		
		/// <summary>
		/// readonly fixes only the array reference, so its elements can still be reassigned at run
		/// time. The trailing comma adds no element, which leaves 13 names.
		/// </summary>
		public static readonly string[]							StopBGMReservedSceneNames = {
			"HomeGacha",
			"HomeMarket",
			"HomeMedalStore",
			"HomeMultiPlay",
			"HomePharmacy",
			"HomeQuestSelect",
			"HomeScenarioSelect",
			"HomeSmith",
			"HomeSpa",
			"HomeStore",
			"HomeTraining",
			"PVPMain",
			"TowerMain",

		};

		/// <summary>
		/// Each key string must differ from every other key here, because two equal strings would
		/// address the same entry.
		/// </summary>
		public const string PlayerIDPrefsKey = "PLAYER_ID";
		public const string PlayerIDStringPrefsKey = "PLAYER_ID_STRING";
		public const string OfficialInfoNewestID = "OFFICIAL_INFO_NEWEST_ID";

		//　オプション音量設定
		public const string OptionBgmVolPrefsKey = "OPTION_BGM_VOL";
		public const string OptionSeVolPrefsKey = "OPTION_SE_VOL";
		public const string OptionVoiceVolPrefsKey = "OPTION_VOICE_VOL";

		//　オプション - allow mobile network
		public const string OptionFlagPrefsKey = "OPTION_FLAG";

		//　オプションソート設定
		public const string OptionSortSamuraiPrefsKey = "OPTION_SORT_SAMURAI";
		public const string OptionSortWeaponPrefsKey = "OPTION_SORT_WEAPON";
		public const string OptionSortSamuraiMaterialPrefsKey = "OPTION_SORT_SAMURAI_MATERIAL";
		public const string OptionSortSamuraiMaterialListPrefsKey = "OPTION_SORT_SAMURAI_MATERIAL_LIST";
		public const string OptionSortWeaponMaterialPrefsKey = "OPTION_SORT_WEAPON_MATERIAL";

		//　現在セットされているデッキ
		public const string PlayerQuestCurrentDeckPrefsKey = "PLAYER_QUEST_CURRENT_DECK";
		//　new標記名
		public const string NewSamuraiFlag = "NEW_SAM";
		/// <summary>
		/// The two new-flag markers differ, so samurai and weapon flags cannot share a key.
		/// </summary>
		public const string NewWeaponFlag = "NEW_WPN";

		/// <summary>
		/// These extensions also carry the dot, e.g. "name" + DownloadExecution = "name.download".
		/// </summary>
		public const string MovieExecution = ".mp4";
		public const string DownloadExecution = ".download";
		public const string CompressExecution = ".compress";
	}
}
