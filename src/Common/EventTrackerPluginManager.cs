/*
 * Forwards the game's analytics events to the AppsFlyer manager singleton, turning game enums into
 * AppsFlyer event and parameter names. Init must run first: it initializes the manager and fills
 * the two static name maps that the enum-based TrackEvent path reads. Enum events go through
 * CreateEventValueDictionary and the enum AppsFlyerTrackRichEvent. That method looks the name up
 * in the map and, if it is missing, builds one from an "af_" prefix plus the enum name. String
 * events from the array overload take a parallel path that only makes sure the "af_" prefix is
 * there. Purchases and the customer user id skip the maps and call the manager directly.
 */
namespace Peltevex.Common {

    using System.Collections.Generic;
    using TALVORA.AppsFlyer;
    using TALVORA.Common;


    /// <summary>
    /// イベントトラッカープラグイン制御クラス
    /// </summary>
    public static class EventTrackerPluginManager {

        public const int SecondAreaID = 102;

        #region Inner Classes

        /// <summary>
        /// パラメータ
        /// </summary>
        public enum Param
        {
            /// <summary>
            /// None means the event is sent with an empty value dictionary, because
            /// CreateEventValueDictionary adds no entry for it.
            /// </summary>
            None,
            Level,
        }

        /// <summary>
        /// イベント
        /// </summary>
        public enum Event
        {
            /// <summary>
            /// AccountRegistry is the only event with no entry in afEventNames after Init, so it is
            /// sent as "af_AccountRegistry" through the fallback in AppsFlyerTrackRichEvent.
            /// </summary>
            InitialLogin,        // 初回ログイン
            AccountRegistry,    // アカウント登録
            PlayerRankUp,    // プレイヤーランク上昇
            FirstAreaComplete,    // 初エリアクリア完了
            TutorialComplete,    // チュートリアル完了
            Purchase,            // 課金
            PvpEntry,            // PvPエントリー
            Access,                // 流入
            PurchaseView1,        // 課金誘導(1番目)
            PurchaseView2,        // 課金誘導(2番目)
        }
        #endregion Inner Classes


        #region Fields

        /// <summary>
        /// AppsFlyerのイベント名
        /// </summary>
        static private Dictionary<Event, string> afEventNames = new Dictionary<Event, string>();

        /// <summary>
        /// AppsFlyerのパラメータ名
        /// </summary>
        static private Dictionary<Param, string> afParamNames = new Dictionary<Param, string>();
        #endregion Fields


        /// <summary>
        /// 初期化
        /// </summary>
        static public void Init()
        {
            // Call this once per process: a second call adds the same keys to the static maps
            // again, and Dictionary.Add throws ArgumentException on a duplicate key.
            AppsFlyerInit();
        }

        /// <summary>
        /// 課金トラッキング
        /// </summary>
        /// <param name="productId">product_id</param>
        /// <param name="currencyCode">通貨コード</param>
        /// <param name="revenue">価格</param>
        /// <param name="quantity">アイテム単位の購入数</param>
        static public void TrackPurchase(string productId, string currencyCode, double revenue, int quantity = 1)
        {
            // Quantity defaults to 1, and every value is passed unchanged to the manager's
            // purchase registration.
            AppsFlyerTrackPurchase(productId, currencyCode, revenue, quantity);
        }

        /// <summary>
        /// イベントをトラッキング
        /// </summary>
        /// <param name="eventType">イベント名</param>
        /// <param name="paramType">パラメータ名</param>
        /// <param name="paramValue">パラメータ値</param>
        static public void TrackEvent(EventTrackerPluginManager.Event eventType, EventTrackerPluginManager.Param paramType = EventTrackerPluginManager.Param.None, string paramValue = "")
        {
            // With the default Param.None, paramValue is ignored and the event carries an empty
            // dictionary. With Param.Level and a paramValue of "12", it carries one entry keyed
            // "af_level".
            AppsFlyerTrackEvent(eventType, paramType, paramValue);
        }

        /// <summary>
        /// イベントトラッキングの配列を送信する
        /// </summary>
        /// <param name="trackEvents"></param>
        static public void TrackEvent(string[] trackEvents)
        {
            // A null array sends nothing, and an empty array also sends nothing because the loop
            // never runs.
            if (trackEvents == null)
            {
                return;
            }
            foreach (var name in trackEvents)
            {
                // Because name is a string, this call resolves to the private string overload
                // below, not the public enum one. Names are therefore sent as given, except for
                // the af_ prefix rule.
                TrackEvent(name, EventTrackerPluginManager.Param.None, string.Empty);
            }
        }

        /// <summary>
        /// イベントトラッキング
        /// </summary>
        /// <param name="trackEventEventName"></param>
        /// <param name="trackEventParameterType"></param>
        /// <param name="trackEventParameterValue"></param>
        static private void TrackEvent(string trackEventEventName, EventTrackerPluginManager.Param trackEventParameterType, string trackEventParameterValue)
        {
            AppsFlyerTrackEvent(trackEventEventName, trackEventParameterType, trackEventParameterValue);
        }

        /// <summary>
        /// AppsFlyerにcustomerUserIdを送信
        /// </summary>
        /// <param name="user_id">プレイヤーID</param>
        static public void SetCustomerUserID(int user_id)
        {
            // Passes the integer id straight to the manager and does not read the name maps.
            Singleton<TALVORA.AppsFlyer.Manager>.Instance.SetUserID(user_id);
        }

        #region AppsFlyer

        /// <summary>
        /// AppsFlyerの初期化
        /// </summary>
        static private void AppsFlyerInit()
        {
            // 初期化
            Singleton<TALVORA.AppsFlyer.Manager>.Instance.Initialize(Static.APPS_FLYER_KEY, string.Empty, false);

            afEventNames.Add(EventTrackerPluginManager.Event.InitialLogin, "af_login");
            // The mapped names differ from the fallback form. For example, PlayerRankUp is sent as
            // "af_level_achieved", not "af_PlayerRankUp", so an event tracked before Init goes out
            // under a different name.
            afEventNames.Add(EventTrackerPluginManager.Event.PlayerRankUp, "af_level_achieved");
            afEventNames.Add(EventTrackerPluginManager.Event.TutorialComplete, "af_tutorial_completion");
            afEventNames.Add(EventTrackerPluginManager.Event.Purchase, "af_purchase");
            afEventNames.Add(EventTrackerPluginManager.Event.FirstAreaComplete, "af_first_area_complete");
            afEventNames.Add(EventTrackerPluginManager.Event.PvpEntry, "af_pvp_entry");
            afEventNames.Add(EventTrackerPluginManager.Event.Access, "af_access");
            afEventNames.Add(EventTrackerPluginManager.Event.PurchaseView1, "af_purchase_view_1");
            afEventNames.Add(EventTrackerPluginManager.Event.PurchaseView2, "af_purchase_view_2");

            // Level is the only parameter with a mapping. None needs no entry because it is
            // skipped when the values are built.
            afParamNames.Add(EventTrackerPluginManager.Param.Level, "af_level");
        }

        /// <summary>
        /// 課金トラッキング
        /// </summary>
        /// <param name="productId">product_id</param>
        /// <param name="currency">通貨コード</param>
        /// <param name="revenue">価格</param>
        /// <param name="quantity">アイテム単位の購入数</param>
        static private void AppsFlyerTrackPurchase(string productId, string currency, double revenue, int quantity)
        {
            Singleton<TALVORA.AppsFlyer.Manager>.Instance.RegisterEvent_Purchase(productId, currency, revenue, quantity);
        }

        /// <summary>
        /// イベントトラッキング
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="paramType"></param>
        /// <param name="paramValue"></param>
        static private void AppsFlyerTrackEvent(string eventName, EventTrackerPluginManager.Param paramType, string paramValue)
        {
            // String-named path: it builds its values the same way as the enum path, but it
            // settles the event name by checking the prefix instead of looking it up in a map.
            Dictionary<string, string> eventValue = CreateEventValueDictionary(paramType, paramValue);
            AppsFlyerTrackRichEvent(eventName, eventValue);
        }

        /// <summary>
        /// イベントトラッキング
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="paramType"></param>
        /// <param name="paramValue"></param>
        static private void AppsFlyerTrackEvent(EventTrackerPluginManager.Event eventType, EventTrackerPluginManager.Param paramType, string paramValue)
        {
            Dictionary<string, string> eventValue = CreateEventValueDictionary(paramType, paramValue);
            AppsFlyerTrackRichEvent(eventType, eventValue);
        }

        /// <summary>
        /// イベントの連想配列を作成
        /// </summary>
        /// <param name="paramType"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        static private Dictionary<string, string> CreateEventValueDictionary(EventTrackerPluginManager.Param paramType, string paramValue)
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            if (paramType != EventTrackerPluginManager.Param.None)
            {
                string paramName;
                // The fallback applies only when the map lacks the type, which for Level means
                // Init has not run; the key then becomes "af_Level".
                if (!afParamNames.TryGetValue(paramType, out paramName))
                {
                    paramName = string.Format("af_{0}", paramType.ToString());
                }
                eventValue.Add(paramName, paramValue);
            }

            // The result is always a non-null dictionary, empty when paramType is None, so
            // RegisterInAppEvent is never given null values.
            return eventValue;
        }

        /// <summary>
        /// イベントトラッキング
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="eventValues"></param>
        static private void AppsFlyerTrackRichEvent(EventTrackerPluginManager.Event eventType, Dictionary<string, string> eventValues)
        {
            string name;
            // TryGetValue fails when the event has no entry, so the name is built from the enum's
            // name instead. For example, Event.Access tracked before Init becomes "af_Access".
            if (!afEventNames.TryGetValue(eventType, out name))
            {
                name = string.Format("af_{0}", eventType.ToString());

            }
            Singleton<TALVORA.AppsFlyer.Manager>.Instance.RegisterInAppEvent(name, eventValues);
        }

        /// <summary>
        /// イベントトラッキング
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="eventValues"></param>
        static private void AppsFlyerTrackRichEvent(string eventType, Dictionary<string, string> eventValues)
        {
            string name;
            // Adds the prefix only when it is absent, so it is never doubled: "login" becomes
            // "af_login", while "af_login" is kept as is.
            if (!eventType.StartsWith("af_"))
            {
                name = string.Format("af_{0}", eventType);
            }
            else
            {
                name = eventType;
            }

            Singleton<TALVORA.AppsFlyer.Manager>.Instance.RegisterInAppEvent(name, eventValues);
        }


        #endregion AppsFlyer
    }
}
