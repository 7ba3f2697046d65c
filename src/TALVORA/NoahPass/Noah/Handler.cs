using NoahUnity;
using TALVORA.Common;
using System;
using System.Collections;
using UnityEngine;

namespace TALVORA.NoahPass.Noah
{
    /// <summary>
    /// Receives the service's callback strings through NoahHandlerInterface, decodes each JSON
    /// payload and forwards the result state to whichever delegate the game has assigned. Being a
    /// Singleton, one instance serves the whole game, so assigning a delegate replaces any earlier
    /// listener unless += is used.
    /// </summary>
    public class Handler : Singleton<Handler>, NoahHandlerInterface
    {
        public class Verbose : Verbose<Verbose>
        {

        }

        /// <summary>
        /// Delegate of the completion callbacks
        /// </summary>
        public delegate void OnHandlerCompleted(NoahUnity.Noah.ResultState result, string message);
        /// <summary>
        /// Each delegate is null until the game subscribes. Every handler checks for null first, so
        /// results arriving before subscription are dropped rather than queued.
        /// </summary>
        public OnHandlerCompleted OnConnectCompleted;
        public OnHandlerCompleted OnCommitCompleted;
        public OnHandlerCompleted OnBannerViewCompleted;
        public OnHandlerCompleted OnReviewCompleted;
        public OnHandlerCompleted OnSetGUIDCompleted;
        public OnHandlerCompleted OnOfferCompleted;
        public OnHandlerCompleted OnRewardCompleted;
        public OnHandlerCompleted OnDeleteCompleted;
        public OnHandlerCompleted OnWidgetCompleted;

        /// <summary>
        /// Widget status reports availability and update flags alongside the state instead of a
        /// message string.
        /// </summary>
        public delegate void OnWidgetStatusHandlerCompleted(NoahUnity.Noah.ResultState result, bool isAvailable, bool isUpdated);
        public OnWidgetStatusHandlerCompleted OnWidgetStatusCompleted;

        /// <summary>
        /// Video ad callbacks use ResultGlossomState, parsed by name or number, rather than the
        /// integer codes converted through ConvertResultState. The message slot carries the zone id
        /// where one is sent.
        /// </summary>
        public delegate void OnGlossomHandlerCompleted(NoahUnity.Noah.ResultGlossomState result, string message);
        public OnGlossomHandlerCompleted OnGlossomAvailabilityCompleted;
        public OnGlossomHandlerCompleted OnGlossomVideoPlayCompleted;
        public OnGlossomHandlerCompleted OnGlossomVideoRewardCompleted;

        /// <summary>
        /// Invoked only through On15minutes. Listeners are called synchronously on the thread that
        /// delivers that call.
        /// </summary>
        public System.Action On15minutesPaased;


        /// <summary>
        /// No payload is read. The notice simply fans out to On15minutesPaased when someone is
        /// subscribed.
        /// </summary>
        public void On15minutes()
        {
            if (On15minutesPaased != null) { On15minutesPaased(); }
        }

        /// <summary>
        /// This callback function is invoked when commitAction method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of commitAction method.</param>
        public void OnCommit(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            // Undecodable or non-object JSON is dropped silently. No completion callback fires, so
            // a caller waiting on one gets no signal at all.
            if (json == null) return;

            // Every handler assumes "result" exists and holds an integer string. A missing key
            // throws NullReferenceException, and a value such as "abc" makes int.Parse throw
            // FormatException. Neither case is caught, so the completion callback is never raised.
            string result = json["result"].ToString();
            string action_id = null;
            // "action_id" is optional, unlike "result", which is read unconditionally above and
            // throws if absent.
            if (json.ContainsKey("action_id"))
                action_id = json["action_id"].ToString();

            // ConvertResultState maps the service's integer code onto ResultState, so the same int
            // string must be parsed again wherever the state is needed.
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                case NoahUnity.Noah.ResultState.NEWUSER:
                    break;
                default:
                    break;
            }

            // The state is passed together with the optional action id. That id is null when the
            // service omitted "action_id", so listeners must accept a null message.
            if (OnCommitCompleted != null) OnCommitCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), action_id);
        }

        /// <summary>
        /// This callback function is invoked when connect method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of connect method.</param>
        public void OnConnect(string arg)
        {
            // The raw connect payload is logged before decoding, so it appears in the log even
            // when decoding fails and the method returns early.
            Debug.Log("OnConnect arg:" + arg);
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;
            
            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }

            // Connect carries no payload for the game, so listeners always receive string.Empty as
            // the message.
            if (OnConnectCompleted != null) OnConnectCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when deleteUser method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of deleteUser method.</param>
        public void OnDelete(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }

            if (OnDeleteCompleted != null) OnDeleteCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when getPoint method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of getPoint method.</param>
        public void OnGetPoint(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            // The point result is decoded but not forwarded, so no delegate exists for listeners
            // to observe it. Malformed input still throws here as in the other handlers.
            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This callback function is invoked when setGUID method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of setGUID method.</param>
        public void OnGUID(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }

            if (OnSetGUIDCompleted != null) OnSetGUIDCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when purchased method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of purchased method.</param>
        public void OnPurchased(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            // Like the point handlers, the purchase result is parsed but never reaches a delegate.
            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }
        }

        public void OnBannerClickOfferUnity(string arg)
        {
        }

        /// <summary>
        /// This callback function is invoked when widget method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of widget method.</param>
        public void OnWidget(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.DUPLICATE_REQUEST:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }

            if (OnWidgetCompleted != null) OnWidgetCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when the widget asks for the app orientation to be reset.
        /// </summary>
        /// <param name="arg">Not used.</param>
        public void OnWidgetAppOrientation(string arg)
        {
            // The argument is ignored. Every call resets the widget orientation unconditionally,
            // whatever the payload says.
            NoahUnity.Noah.Instance.ResetWidgetOrientation();
        }

        /// <summary>
        /// This callback function is invoked when statusWidget method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of statusWidget method.</param>
        public void OnWidgetStatus(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();

            // These flags stay false for CANCEL, CLOSE and every other non-success state, so
            // listeners always get false/false unless the call succeeded.
            bool isAvailable = false;
            bool isUpdated = false;
            // The state is converted once and reused for both the switch and the callback, unlike
            // the other handlers, which convert the same string twice.
            NoahUnity.Noah.ResultState resultState = NoahUnity.Noah.ConvertResultState(int.Parse(result));
            switch (resultState)
            {
                case NoahUnity.Noah.ResultState.CANCEL:
                    break;
                case NoahUnity.Noah.ResultState.CLOSE:
                    break;
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    // Both flags are read only on SUCCESSFUL, so "isWidgetAvailable" and
                    // "isWidgetUpdated" are required only then. A missing key throws a
                    // NullReferenceException, and a non-integer value throws a FormatException
                    // before any listener is notified.
                    isAvailable = NoahUnity.Noah.IsConvertResultWidgetAvailable(int.Parse(json["isWidgetAvailable"].ToString()));
                    isUpdated = NoahUnity.Noah.IsConvertResultWidgetUpdated(int.Parse(json["isWidgetUpdated"].ToString()));
                    break;
                default:
                    break;
            }

            // Listeners get the state even when it is not SUCCESSFUL. Check the state before
            // trusting the two flags.
            if (OnWidgetStatusCompleted != null) OnWidgetStatusCompleted(resultState, isAvailable, isUpdated);
        }

        public void OnGlossomVideoAvailabilityChange(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            // "zoneId" is read before the null check on the delegate, so a payload without it
            // throws even when nobody is listening.
            string zoneId = json["zoneId"].ToString();

            // Enum.Parse accepts either a member name or a numeric string for "result". A value
            // that is neither throws an ArgumentException, and it is not caught here. "zoneId"
            // must be present, or ToString on the missing entry throws.
            if (OnGlossomAvailabilityCompleted != null) OnGlossomAvailabilityCompleted((NoahUnity.Noah.ResultGlossomState)Enum.Parse(typeof(NoahUnity.Noah.ResultGlossomState), result), zoneId);
        }

        /// <summary>
        /// This callback function is invoked when playGlossomVideo method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" and "zoneId" which is the result of playGlossomVideo method.</param>
        public void OnGlossomVideoPlay(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            string zoneId = json["zoneId"].ToString();
            // Same parsing rules as the availability callback. An unknown "result" or a missing
            // "zoneId" throws before the callback runs.
            if (OnGlossomVideoPlayCompleted != null) OnGlossomVideoPlayCompleted((NoahUnity.Noah.ResultGlossomState)Enum.Parse(typeof(NoahUnity.Noah.ResultGlossomState), result), zoneId);
            
        }

        public void OnGlossomVideoReward(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            // Only "result" is read here, so the message passed to listeners is always
            // string.Empty rather than a zone id.
            if (OnGlossomVideoRewardCompleted != null) OnGlossomVideoRewardCompleted((NoahUnity.Noah.ResultGlossomState)Enum.Parse(typeof(NoahUnity.Noah.ResultGlossomState), result), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when usePoint method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of usePoint method.</param>
        public void OnUsedPoint(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                case NoahUnity.Noah.ResultState.CANCEL:
                    break;
                case NoahUnity.Noah.ResultState.CLOSE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This callback function is invoked when bannerView method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of bannerView method.</param>
        public void OnBannerView(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                case NoahUnity.Noah.ResultState.NO_MEDIA:
                    break;
                case NoahUnity.Noah.ResultState.DUPLICATE_REQUEST:
                    break;
                case NoahUnity.Noah.ResultState.ADDVERTISING_ID_NOT_EXIST:
                    break;
                default:
                    break;
            }

            if (OnBannerViewCompleted != null) OnBannerViewCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when review method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of review method.</param>
        public void OnReview(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                case NoahUnity.Noah.ResultState.NO_MEDIA:
                    break;
                case NoahUnity.Noah.ResultState.DUPLICATE_REQUEST:
                    break;
                default:
                    break;
            }

            if (OnReviewCompleted != null) OnReviewCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when checkRewardView method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of checkRewardView method.</param>
        public void OnRewardView(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.INITIALIZE:
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    break;
                default:
                    break;
            }

            if (OnRewardCompleted != null) OnRewardCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when offerView method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of offerView method.</param>
        public void OnOffer(string arg)
        {
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.DUPLICATE_REQUEST:
                    break;
                default:
                    break;
            }

            if (OnOfferCompleted != null) OnOfferCompleted(NoahUnity.Noah.ConvertResultState(int.Parse(result)), string.Empty);
        }

        /// <summary>
        /// This callback function is invoked when shopView method has been executed.
        /// </summary>
        /// <param name="arg">json string. Contains "result" which is the result of shopView method.</param>
        public void OnShop(string arg)
        {
            // Shop results are decoded but not forwarded to any delegate.
            Hashtable json = NewJSON.JsonDecode(arg) as Hashtable;
            if (json == null) return;

            string result = json["result"].ToString();
            switch (NoahUnity.Noah.ConvertResultState(int.Parse(result)))
            {
                case NoahUnity.Noah.ResultState.SUCCESSFUL:
                    break;
                case NoahUnity.Noah.ResultState.DUPLICATE_REQUEST:
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// This callback intentionally does nothing with its argument.
        /// </summary>
        public void NoahBannerWallViewControllerDidFnish(string arg)
        {
        }

        /// <summary>
        /// The singleton lifecycle hooks add no setup or teardown, so delegates are not cleared
        /// when the instance is destroyed.
        /// </summary>
        protected override void OnSingletonAwake()
        {

        }

        protected override void OnSingletonDestroy()
        {

        }
    }
}
