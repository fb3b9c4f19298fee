using UnityEngine;

//publicのスタティック (定数)を定義する
public static class GLOBALCONST
{
	/// <summary>
	/// VERSION
	/// </summary>
	public const int			IP_VERSION_NUM 			= 1;		// アプリバージョン
	/// <summary>
	/// Revision number that goes with IP_VERSION_NUM.
	/// </summary>
	public const int			IP_VERSION_NUM_S 		= 1;		// アプリバージョン(リビジョン)
	
	/// <summary>
	/// Multipliers for scaling integers, e.g. 2500 × VALUE_TENTHOUSANDTH = 0.25. As floats they are
	/// not exact.
	/// </summary>
	public const float			VALUE_TENTHOUSANDTH		= 0.0001f;	// 万分の一
	public const float			VALUE_THOUSANDTH		= 0.001f;	// 千分の一
	public const float			VALUE_HUNDREDTH			= 0.01f;	// 百分の一
	public const float			VALUE_TENTH				= 0.1f;		//  十分の一
	
	/// <summary>
	/// Indices for the three background music slots, from 0 to 2.
	/// </summary>
	public static class AUDIO_SETTING {
		public const int MAIN_BGM			= 0;	// メインBGM
		public const int EVENT_BGM			= 1;	// イベントBGM
		public const int GAMEOVER_BGM		= 2;	// ゲームオーバーBGM
	}
	
	
	/// <summary>
	/// DisplayLayer
	/// </summary>
	public const string 		UI_NGUI_LAYER_NAME		= "NGUI";	// NGUIレイヤー名
	/// <summary>
	/// Must equal the index of the layer named by UI_NGUI_LAYER_NAME. Unity layers run from 0 to
	/// 31.
	/// </summary>
	public const int 			UI_LAYER				= 9;		// NGUIレイヤー
	/// <summary>
	/// Together with the width this gives 16:9, since 576 × 16 / 9 = 1024.
	/// </summary>
	public const int 			UI_DEFAULT_HEIGHT		= 576;		// NGUIデフォルト高さ
	public const int 			UI_DEFAULT_WIDTH		= 1024;		// NGUIデフォルト幅
	

	
	/// <summary>
	/// ネットワーク
	/// </summary>
	public const float		CONN_WAIT_SECOND			= 5.0f;		// 次回接続までの待機時間（秒）
	/// <summary>
	/// Used with IP_GAMEIP. It must stay within the 0 to 65535 port range.
	/// </summary>
	public const int		IP_GAMEPORT					= 9527;		// ゲームポート	
	public const string		IP_GAMEIP					= "203.0.113.10";	// ゲームサーバーIP
	/// <summary>
	/// Each result id below is its request id plus 120, e.g. CHECK_LOGIN 1 gives 121.
	/// </summary>
	public const int 		PROTOCOL_REPLY				= 120;		// リプライ


	/// <summary>
	/// Request ids run 1 to 8, 11 to 14 and 21 to 27. New requests must stay below 120, or their
	/// ids collide with results.
	/// </summary>
	public static class NET_Protocl {
		// セッション系
		public const int CHECK_LOGIN				= 1;			// ログインチェック
		public const int SEND_USER_NAME				= 2;			// 保存のユーザネーム
		public const int SEND_DEVICE_TOKEN			= 3;			// プッシュ通知用のIDを
		public const int SEND_CHANGE_LANG			= 4;			// 言語切り替え
		public const int UPDATE_SCORE				= 5;			// 自分のスコア
		public const int CANCEL_NAME				= 6;			// 名前公開を止める
		public const int UPDATE_PUBLIC_SCORE		= 7;			// スコアを公開する
		public const int GET_RANK_VERSION			= 8;			// ランキングのバージョン
		/// <summary>
		/// Ids 9 and 10 are unused.
		/// </summary>
		public const int CHECK_REWARD				= 11;			// ゲームのお詫び
		public const int GOT_REWARD					= 12;			// ゲームのお詫び所得
		public const int CHECK_RANK_REWARD			= 13;			// ランキングお詫び
		public const int GOT_RANK_REWARD			= 14;			// ランキングお詫び所得
	
		// ランキング系
		public const int CHECK_PERSONAL_RANK			= 21;			// 個人ランキング
		public const int CHECK_GLOBAL_RANK_UPDATE		= 22;			// ランキングのアップデチェック
		public const int CHECK_GLOBAL_RANK				= 23;			// ランキングリストを取る
		public const int CHECK_LOCAL_EVENT_RANK_UPDATE	= 24;			// イベント ローカルランキングのアップデチェック
		public const int CHECK_LOCAL_EVENT_RANK			= 25;			// イベント ローカルランキングリストを取る
		public const int CHECK_WORLD_EVENT_RANK_UPDATE	= 26;			// イベント ワールドランキングのアップデチェック
		public const int CHECK_WORLD_EVENT_RANK			= 27;			// イベント ワールドランキングリストを取る
		
		// ユーザセッション系
		public const int CHECK_LOGIN_RESULT				= 121;			// ログインチェック
		public const int SEND_USER_NAME_RESULT			= 122;			// 保存のユーザネーム
		public const int SEND_DEVICE_TOKEN_RESULT		= 123;			// プッシュ通知用のIDを
		public const int SEND_CHANGE_LANG_RESULT		= 124;			// 言語切り替え
		public const int UPDATE_SCORE_RESULT			= 125;			// 自分のスコア
		public const int CANCEL_NAME_RESULT				= 126;			// 名前公開を止める
		public const int UPDATE_PUBLIC_SCORE_RESULT		= 127;			// スコアを公開する
		/// <summary>
		/// Lacks the _RESULT suffix but still follows the offset: GET_RANK_VERSION 8 + 120 = 128.
		/// </summary>
		public const int SEND_RANK_VERSION				= 128;			// ランキングのバージョン
		public const int CHECK_REWARD_RESULT			= 131;			// ゲームのお詫びリクエスト
		public const int GOT_REWARD_RESULT				= 132;			// ゲームのお詫び所得
		public const int CHECK_RANK_REWARD_RESULT		= 133;			// ランキングお詫び
		public const int GOT_RANK_REWARD_RESULT			= 134;			// ランキングお詫び所得
	
		// ランキング系
		public const int CHECK_PERSONAL_RANK_RESULT				= 141;		// 個人ランキング
		public const int CHECK_GLOBAL_RANK_UPDATE_RESULT		= 142;			// ランキングのアップデチェック
		public const int CHECK_GLOBAL_RANK_RESULT				= 143;			// ランキングリストを取る
		public const int CHECK_LOCAL_EVENT_RANK_UPDATE_RESULT	= 144;			// イベント ローカルランキングのアップデチェック
		public const int CHECK_LOCAL_EVENT_RANK_RESULT			= 145;			// イベント ローカルランキングリストを取る
		public const int CHECK_WORLD_EVENT_RANK_UPDATE_RESULT	= 146;			// イベント ワールドランキングのアップデチェック
		public const int CHECK_WORLD_EVENT_RANK_RESULT			= 147;			// イベント ワールドランキングリストを取る
	}

	/// <summary>
	/// Data table file names. Null holds the text "null", not a null reference.
	/// </summary>
	public static class DataTableFileName
	{
		public const string Null			= "null";
		public const string NPC_DATA			= "NPC_C";			// プレイヤーデータエクセル名
		public const string STAGE_POINT_DATA	= "Points_C";		// ステージポイントデータエクセル名
		public const string STAGE_ENEMY_DATA	= "Enemies_C";		// ステージキャラクタデータエクセル名
		public const string AWARD_DATA			= "Award_C";		// ステージ報酬データエクセル名
		public const string LEVEL_DATA			= "LV_C";			// レベルデータ
		public const string PET_DATA			= "Pet_C";			// ペットデータ
		public const string SKILL_DATA			= "Skill_C";		// スキルデータ
		public const string TOWER_DATA			= "Tower_C";		// 塔データ
		public const string BATTLESETTING_DATA	= "BattleRule_C";	// バトル設定
		public const string FORMULA_DATA		= "Formula_C";		// 計算式
		public const string STRING_DATA			= "String_C";		// 文字列
		public const string PETRARE_DATA		= "PetRare_C";		// ペットレアリティ
		public const string COLLECTBOOK_DATA	= "CollectBook_C";	// 図鑑らべる
		public const string STORE_DATA			= "Store_C";		// 交換所
		public const string DRAWCARD_DATA		= "DrawCard_C";		// ガチャ
		public const string ITEM_DATA			= "Item_C";			// アイテム
		public const string LOGINREWARD_DATA	= "LoginReward_C";	// ログインリワード
		public const string INAPPPURCHASE_DATA	= "InAppPurchase_C";// アプリ内課金
		public const string PONTAROULETTE_DATA  = "PontaRoulette_C";			//ポンタルールット
		public const string PONTAROULETTESETUP_DATA = "PontaRouletteSetup_C";	//ポンタルールットセットアップ
	}

	/// <summary>
	/// シーンID
	/// </summary>
	public static class SceneID {
		/// <summary>
		/// Each value is the scene name itself. Renaming a scene means changing its string here
		/// too.
		/// </summary>
		public const string		Empty					= "Empty";		// 空
		public const string		LogoScene				= "LogoScene";	// ロゴ
		public const string		EntryScene				= "EntryScene"; // TAP TO START
		public const string		CheckPatchScene			= "CheckPatchScene";// パッチチェック
		public const string		PatchScene				= "PatchScene"; // パッチシーン
		public const string		LoginScene				= "LoginScene"; // ログインシーン
		public const string		MainScene				= "MainScene";	// メインシーン
		public const string		ClickBattle				= "ClickBattle";	// バトルシーン
	}
	
	// 言語
	public const string JP_CULTURENAME 	= "ja-JP";
	/// <summary>
	/// Language ids. LANG_JP is 0, which is also the default value of an int.
	/// </summary>
	public const int LANG_JP 			= 0;
	public const int LANG_EN 			= 1;

	
	/// <summary>
	/// 共有アセットバンドルの設定
	/// </summary>
	public const string SHARED_ASSETBUNDLE_FONT 		= "Font";
}
