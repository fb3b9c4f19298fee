/*
 * Holds the server method names passed to APIManager.Call, plus two helpers that read a JSONObject
 * as a string or an int whichever way the value was encoded.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle{
    /// <summary>
    /// Each constant is sent as the methodName field of the request body, so the strings must match
    /// the server's names exactly; the fields are plain static and can be reassigned at runtime.
    /// </summary>
    public static class APIMethod  {

        /// <summary>
        /// APIID定義
        /// </summary>
        /// ゲームログイン
        public static string LOGIN = "login";

        /// ユーザー登録
        public static string REGISTER = "register";

        /// ユーザー紐付
        public static string SET_USER_PASSWORD = "set_user_password";

        /// フレンドリスト取得
        public static string GET_USER_FRIEND_LIST = "get_user_friend_list";

        /// フレンド検索
        public static string SEARCH_USER_FRIEND_LIST = "search_user_friend_list";

        /// フレンド申請
        public static string ADD_USER_FRIEND_LIST = "add_user_friend_list";

        /// フレンド申請リスト取得
        public static string GET_USER_FRIEND_LIST_AGREE = "get_user_friend_list_agree";

        /// フレンド申請拒否
        public static string DISAGREE_USER_FRIEND_LIST = "disagree_user_friend_list";

        /// フレンド申請受け入れ
        public static string AGREE_USER_FRIEND_LIST = "agree_user_friend_list";

        /// コミュニティボスショップ購入
        public static string COMMODITY_STORE_BUY = "commodity_store_buy";

        /// パーティ座標設定
        public static string SET_USER_PARTY_MEMBER_SEAT = "set_user_party_member_seat";

        /// マスタ情報同期
        public static string GET_USER_MASTER_LIST = "get_user_master_list";

        /// アイテム使用
        public static string USE_USER_ITEM = "use_user_item";

        /// アイテム変換
        public static string SELL_USER_ITEM = "sell_user_item";

        /// ガチャ引く
        public static string DRAW_CARD = "draw_card";

        /// モンスター返還
        public static string SELL_USER_PET = "sell_user_pet";

        /// モンスター強化
        public static string STRENGTHEN_PET = "strengthen_pet";

        /// お知らせリスト
        public static string GET_USER_REWARD_BOX_LIST = "get_user_reward_box_list";

        /// アイテム受け取り
        public static string GET_USER_REWARD = "get_user_reward";

        /// スタミナ回復
        public static string MISSION_CHECK_ENERGY = "mission_check_energy";

        /// 報酬受け取り
        public static string MISSION_CHECK_REWARD = "mission_check_reward";

        /// デイリーミッションリスト
        public static string GET_USER_MISSION_COMPLETE_LIST_ALL = "get_user_mission_complete_list_all"; 

        /// google store認証
        public static string VERIFY_GOOGLE_PLAY_SHOP = "verify_google_play_shop"; 

        /// apple store認証
        public static string VERIFY_IOS_PLAY_SHOP = "verify_ios_play_shop"; 

        /// ユーザー図鑑登録情報取得
        public static string GET_USER_COLLECTION_BOOK = "get_user_collection_book"; 

        /// ユーザー図鑑登録
        public static string ADD_USER_COLLECTION_BOOK = "add_user_collection_book";

        /// ポンタID登録
        public static string SET_USER_PONTA_ID = "set_user_ponta_id";

        /// ポンタID紐付解除
        public static string DEL_USER_PONTA_ID = "del_user_ponta_id";

        /// 年齢設定
        public static string SET_OVER20 = "set_over20";

        /// ギャンブル実行
        public static string PONTA_ROULETTE = "ponta_roulette";

        /// ユーザー名変更
        public static string SET_USER_NAME = "set_user_name";

		/// <summary>
        /// JSONDataは文字列で探す
        /// </summary>
        public static string JSONReturnString(JSONObject data)
        {
            string returnValue = string.Empty;

            if(data == null)
            {
                // A null input yields an empty string, the same as an empty string value.
                returnValue = string.Empty;
            }
            else
            {
                // String values come back as they are; numbers are formatted with ToString, so 5
                // gives "5" and 3.5 gives "3.5".
                returnValue = data.IsString ? data.str : data.n.ToString();
            }
            return returnValue;
		}
		
		/// <summary>
        /// JSONData数値で探す
        /// </summary>
        public static int JSONReturnInt(JSONObject data)
        {
            int returnValue = 0;

            if(data == null)
            {
                // A null input yields 0, the same result as a real zero.
                returnValue = 0;
            }
            else
            {
                // String values go through int.Parse, which throws on text such as "" or "12a".
                // Numeric values are cast, which truncates toward zero: 3.9 gives 3 and -3.9 gives
                // -3.
                returnValue = data.IsString ? int.Parse(data.str) : (int)data.n;
            }
            return returnValue;
        }
	}
}
