/*
 * Does the app's startup work in the preparation scene and then moves on to the Logo scene. OnInit
 * sets the asset-bundle purge policy and error handler. OnStart sets the time locale and loads the
 * language text, then sets up long press, event tracking, crash-report user and revision data, the
 * push object and NoaH, and turns off multi-touch. StartControl starts the AR support and
 * advertising-ID lookups without waiting for them and then changes scene.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.NoahPass.Noah;
using NoahUnity;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Prepare
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		public void OnInit()
		{
			TALVORA.Ab.ProxyManager.purgePolicy = Static.PurgeAssetBundle;
			TALVORA.Ab.ProxyManager.onError = Static.AssetBundleHashError;
		}

		public void OnStart()
		{
			TALVORA.Common.Time.UnixTime.defaultLocale = Static.TimeLocal;

			//多言語テキストの読み込み
			TextAsset ta = Resources.Load("Texts/Words/" + Static.LanguageString + "/client", typeof(TextAsset)) as TextAsset;
			// The text JSON is set before any later GetText call. The asset is unloaded once its
			// JSON has been handed over.
			TALVORA.Text.Manager.SetJson(ta.text);
			Resources.UnloadAsset(ta);

			//ロングプレスの準備
			LongPressView.Create();

			Peltevex.Common.EventTrackerPluginManager.Init();

			//スマートビートユーザーID
			if (!string.IsNullOrEmpty(Static.Account))
			{
				SmartBeat.SmartBeat.setUserId(Static.Account);
			}

			GameObject push_object = new GameObject("push", typeof(Push));
			// The push object is parented under the Context singleton's transform.
			push_object.transform.SetParent(Singleton<Peltevex.Common.Context>.Instance.transform);

			//NoaH準備
			Singleton<TALVORA.NoahPass.Noah.Manager>.Instance.StartInitialize(
				Static.NoahConsumerKey,
				Static.NoahSecretKey,
				Static.NoahActionId,
				Noah.Orientation.LANDSCAPE,
				Noah.BannerEffect.ANIMATION,
				Noah.RewardEffect.ANIMATION);

			//マルチタッチ無効
			Input.multiTouchEnabled = false;

			//不正アプリ停止エラー無視
			Peltevex.Common.Connect.AddDisableDialogResCode(302);

			//スマートビートにアプリリビジョンを登録
			SmartBeat.SmartBeat.addExtraData("アプリリビジョン", BuildTime.BUILD_REVISION);
		}

		public void StartControl( )
		{
			//ARサポート状況を確認
			Peltevex.Common.AR.ARController.isSupported((bool value) =>
			{
				Peltevex.Common.Context.isArSupported = value;
			});

			// Static.adid is set whenever the callback arrives, which may be after the scene has
			// already changed.
			Application.RequestAdvertisingIdentifierAsync(
				(string advertisingId, bool trackingEnabled, string error) =>
				{
					Static.adid = advertisingId;
				}
			);

			Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturnFade;

			scene_.OnNextScene("Logo", attr);
		}

		public void StopControl()
		{
		}

		public void OnEnd()
		{
		}
	}
}
