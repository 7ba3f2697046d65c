// Stand-in for the Noah ad/reward SDK (NoahUnity.Noah, NoahHandlerInterface). No service is reached.
// Rule: Connect, Commit and SetGUID succeed; GetWidgetStatus succeeds and reports no widget; banner,
// offer-wall, reward view, review and widget views have nothing to show (NO_MEDIA); other calls answer
// nothing. Answers arrive on the next frame (none while suspended), as the JSON text the SDK sends, at
// every live component that implements NoahHandlerInterface. No Noah ID is issued, the offer flag is off
// and no video ad is ever ready.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NoahUnity
{
	public interface NoahHandlerInterface
	{
		void OnConnect(string arg);
		void OnCommit(string arg);
		void OnGUID(string arg);
		void OnBannerView(string arg);
		void OnOffer(string arg);
		void OnRewardView(string arg);
		void OnReview(string arg);
		void OnWidget(string arg);
		void OnWidgetStatus(string arg);
	}

	public class Noah
	{
		public enum Orientation { Auto, Portrait, UpsideDown, Left, Right, FaceUp, FaceDown, LANDSCAPE = Right }
		public enum BannerEffect { None, Top, Bottom, ANIMATION }
		public enum RewardEffect { None, ANIMATION }
		public enum BannerSize { Auto, Portrait, Portrait_HD, Landscape, Landscape_HD }
		public enum ResultGlossomState { READY, FINISH, SUCCESS }
		public enum ResultState
		{
			SUCCESS = 0, SUCCESSFUL = SUCCESS, RESULT_OK = SUCCESS,
			FAILURE = 1,
			ERROR = 2, RESULT_FATAL_ERROR = ERROR,
			INITIALIZE = 3, NEWUSER = 4, DUPLICATE_REQUEST = 5, NO_MEDIA = 6, ADDVERTISING_ID_NOT_EXIST = 7,
			CANCEL = 8, CLOSE = 9, UPDATE = 10,
		}

		static Noah instance;
		public static Noah Instance { get { return instance ?? (instance = new Noah()); } }

		readonly Queue<KeyValuePair<Action<NoahHandlerInterface, string>, string>> answers = new Queue<KeyValuePair<Action<NoahHandlerInterface, string>, string>>();
		Pump pump;
		bool suspended;
		bool debugMode;
		BannerEffect bannerEffect;
		RewardEffect rewardEffect;
		string guid = string.Empty;
		string userIdentifier = string.Empty;

		public static ResultState ConvertResultState(int code)
		{
			return Enum.IsDefined(typeof(ResultState), code) ? (ResultState)code : ResultState.ERROR;
		}

		public static bool IsConvertResultWidgetAvailable(int code) { return code == 1; }
		public static bool IsConvertResultWidgetUpdated(int code) { return code == 1; }

		public void Connect(string consumerKey, string secretKey, string actionId, string option1, string option2)
		{
			Answer((h, a) => h.OnConnect(a), ResultState.SUCCESS);
		}

		public void Commit(string actionId, string option)
		{
			Answer((h, a) => h.OnCommit(a), ResultState.SUCCESS, "\"action_id\":\"" + actionId + "\"");
		}

		public void SetGUID(string guid, string option)
		{
			this.guid = guid ?? string.Empty;
			Answer((h, a) => h.OnGUID(a), ResultState.SUCCESS);
		}

		public void ShowBannerView(BannerSize size, int x, int y, string option) { Answer((h, a) => h.OnBannerView(a), ResultState.NO_MEDIA); }
		public void Offer(string guid, Orientation orientation, string option) { Answer((h, a) => h.OnOffer(a), ResultState.NO_MEDIA); }
		public void GetRewardView(int x, int y, string option) { Answer((h, a) => h.OnRewardView(a), ResultState.NO_MEDIA); }
		public void Review(string option) { Answer((h, a) => h.OnReview(a), ResultState.NO_MEDIA); }
		public void StartWidgetView(string guid, Orientation orientation, string option) { Answer((h, a) => h.OnWidget(a), ResultState.NO_MEDIA); }

		public void GetWidgetStatus(string option)
		{
			Answer((h, a) => h.OnWidgetStatus(a), ResultState.SUCCESS, "\"isWidgetAvailable\":\"0\",\"isWidgetUpdated\":\"0\"");
		}

		public Vector2 GetBannerSize(BannerSize size)
		{
			switch (size)
			{
				case BannerSize.Portrait: return new Vector2(320, 50);
				case BannerSize.Portrait_HD: return new Vector2(640, 100);
				case BannerSize.Landscape: return new Vector2(480, 32);
				case BannerSize.Landscape_HD: return new Vector2(960, 64);
			}
			return Vector2.zero;
		}

		public string GetNoahID() { return string.Empty; }
		public string GetLastErrorMessage() { return string.Empty; }
		public bool GetOfferFlag() { return false; }
		public void SetDebugMode(bool debug) { debugMode = debug; }
		public void SetBannerEffect(BannerEffect effect) { bannerEffect = effect; }
		public void SetRewardEffect(RewardEffect effect) { rewardEffect = effect; }
		public void CloseBanner() { }
		public void ResetWidgetOrientation() { }
		public void AdAlert() { Debug.Log("[Noah] advertising id dialog"); }
		public void Suspend() { suspended = true; }
		public void Resume() { suspended = false; }
		public void Close() { answers.Clear(); }

		public void NoahGlossomSetUserIdentifier(string id) { userIdentifier = id ?? string.Empty; }
		public void NoahGlossomConfigureWithAppId(string appId, int zoneCount, string[] zones, string option) { }
		public bool NoahGlossomIsReady(string zoneId) { return false; }
		public void NoahGlossomShowRewardVideo(string zoneId, string option1, string option2) { }

		void Answer(Action<NoahHandlerInterface, string> call, ResultState result, string extra = null)
		{
			string json = "{\"result\":\"" + (int)result + "\"" + (extra != null ? "," + extra : "") + "}";
			answers.Enqueue(new KeyValuePair<Action<NoahHandlerInterface, string>, string>(call, json));
			if (pump == null)
			{
				var go = new GameObject("NoahStandIn");
				UnityEngine.Object.DontDestroyOnLoad(go);
				pump = go.AddComponent<Pump>();
			}
		}

		void Deliver()
		{
			if (suspended || answers.Count == 0)
				return;
			var now = answers.ToArray();
			answers.Clear();
			var handlers = new List<NoahHandlerInterface>();
			foreach (var b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				if (b is NoahHandlerInterface)
					handlers.Add((NoahHandlerInterface)b);
			foreach (var answer in now)
				foreach (var handler in handlers)
					answer.Key(handler, answer.Value);
		}

		class Pump : MonoBehaviour
		{
			void Update() { Instance.Deliver(); }
		}
	}
}
