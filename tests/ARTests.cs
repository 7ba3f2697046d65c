using System.Linq;
using Peltevex.Scenes.AR;
using UnityEngine;
using Xunit;

namespace Tests
{
	// AR: from the town or a devil's detail a devil is summoned onto the plane that the
	// device's camera found, resized with two fingers and photographed. The device is the stand-in's:
	// not AR capable unless a test makes it so, as a device would be.
	public class ARTests
	{
		// An AR-capable device: Android 8 with ARCore installed.
		static void Capable()
		{
			AndroidJavaObject.Device["android.os.Build$VERSION.SDK_INT"] = 26;
			GoogleARCore.Session.SetCapable();
		}

		// The missing art: the AR screen's devil slots, and no slot chosen in the prefab.
		static void Slots()
		{
			var ui = Art.Prefab("Prefabs/AR/ar_ui");
			var view = ui.GetComponent<View>();
			view.m_selectedBtn = null;
			for (int i = 0; i < 3; i++)
			{
				var slot = new GameObject("devil_ic_btn_root" + i);
				slot.transform.SetParent(ui.transform);
				view.devil_ic_btn_roots.Add(slot.transform);
			}
		}

		// The missing art: the devil model's camera target node, once its bundle has loaded.
		static void Model(string img)
		{
			Assert.True(Engine.RunUntil(() => TALVORA.Ab.Manager.LoadAsset("dvl_mdl_" + img + ".prefab") != null, 600));
			new GameObject("camera_target").transform.SetParent(((GameObject)TALVORA.Ab.Manager.LoadAsset("dvl_mdl_" + img + ".prefab")).transform);
		}

		// A finger put down on the screen there and lifted.
		static void Touch(Component target, Vector2 at)
		{
			Input.SetTouches(new UnityEngine.Touch { phase = TouchPhase.Began, position = at });
			UnityEngine.EventSystems.ExecuteEvents.Execute(target.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
			UnityEngine.EventSystems.ExecuteEvents.Execute(target.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
			Input.SetTouches();
		}

		static Booted ToAR(bool wait = true)
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Slots();
			Assert.True(Host.BootScene.Press("main_menu/btnFacility"));
			Assert.True(game.RunTo("Facility", 900));
			Engine.Run(30);
			Assert.True(Host.BootScene.Press("facility_ui/ArButoon"));
			Engine.Run(30);
			if (wait)
			{
				Assert.True(game.RunTo("AR", 900));
				Engine.Run(30);
			}
			return game;
		}

		// The device finds a floor 1 m below it, 2 m ahead.
		static void Floor()
		{
			GoogleARCore.Session.FindPlane(new Vector3(0f, -1f, 2f), 4f, 4f);
			Engine.Run(10);
		}

		[Fact]
		public void TheTownSummonsAListedDevilOntoTheFoundFloorResizesAndPhotographsIt()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = ToAR())
			{
				Assert.NotNull(game.Server.Last("ARDevilList"));
				Assert.Equal("1", game.Server.Last("Home").Get("is_ar"));
				var view = Object.FindObjectOfType<View>();
				Art.Tap(view.DevilIcBtns[0]);   // the first slot opens the list of met devils
				Engine.Run(10);
				Art.Tap(view.LineViews[0].GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>()[0]);   // Pixie
				Engine.Run(10);
				Assert.Equal(1, view.DevilIcBtns[0].Devil.id);
				Floor();
				Assert.Contains("ar_summon_place", Booted.Texts());

				Touch(view.BackTouchHandler, new Vector2(Screen.width / 2, Screen.height / 5));
				Model("0001");
				Engine.Run(60);
				Assert.Equal("1", game.Server.Last("DevilSummonAR").Get("id"));
				var model = Object.FindObjectOfType<ModelView>();
				Assert.Equal(2.89f, model.transform.position.z, 2);   // where the touch's ray meets the floor
				Assert.DoesNotContain("ar_summon_place", Booted.Texts());

				Assert.True(Host.BootScene.Press("edit_btn_item/m_btn"));   // resize: two fingers move 192 px apart on a 640 px screen
				Input.SetTouches(new UnityEngine.Touch { position = new Vector2(200, 300) }, new UnityEngine.Touch { position = new Vector2(300, 300) });
				Engine.Run(1);
				Input.SetTouches(new UnityEngine.Touch { position = new Vector2(104, 300) }, new UnityEngine.Touch { position = new Vector2(396, 300) });
				Engine.Run(1);
				Input.SetTouches();
				Assert.Equal(1.3f, model.transform.localScale.x, 3);

				Assert.True(Host.BootScene.Press("ar_ui/m_capture_btn"));
				Engine.Run(10);
				Assert.True(view.isConfirmShow);
				Assert.NotNull(view.GetCaptureImg());
				Assert.Contains("ar_ui/m_twitter_btn", Host.BootScene.Buttons());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // cancel the photo
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Facility", 900));
			}
		}

		[Fact]
		public void ADevilsDetailBringsItsDevilToBePlacedAndGetsItBackSelected()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Slots();
				Assert.True(Host.BootScene.Press("main_menu/btnDevil"));
				Assert.True(game.RunTo("DevilList", 900));
				Engine.Run(30);
				Art.Tap(Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.gameObject.activeInHierarchy && v.Devil.uniq == 501));   // Pixie
				Model("0001");
				Assert.True(game.RunTo("Devil", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("devil_ui/btnAR"));
				Assert.True(game.RunTo("AR", 900));
				Engine.Run(30);

				var view = Object.FindObjectOfType<View>();
				Assert.Equal(501, view.DevilIcBtns[0].Devil.uniq);
				Floor();
				Assert.Contains("ar_summon_place", Booted.Texts());
				Touch(view.BackTouchHandler, new Vector2(Screen.width / 2, Screen.height / 5));
				Model("0001");
				Engine.Run(10);
				Assert.Equal("1", game.Server.Last("DevilSummonAR").Get("id"));

				Art.Tap(view.DevilIcBtns[0]);   // another devil from the list in its place
				Engine.Run(10);
				Art.Tap(view.LineViews[0].GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>().First(i => i.Devil.id == 2));
				Engine.Run(10);
				Touch(view.BackTouchHandler, new Vector2(Screen.width / 2, Screen.height / 5));
				Engine.Run(10);
				Assert.Equal("2", game.Server.Last("DevilSummonAR").Get("id"));

				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Devil", 900));
				Engine.Run(30);
				Assert.Equal(501, ((Peltevex.Http.Devil.SCDevil)Art.Field(Object.FindObjectOfType<Peltevex.Game.Devil.View>(), "curDevil")).uniq);
			}
		}

		// A touch on the talk screen, after the second that each step of the talk waits.
		static void Talk()
		{
			Touch(Object.FindObjectOfType<Peltevex.Scenes.ARTalkTGS.TalkView>().BackTouchHandler, new Vector2(Screen.width / 2, Screen.height / 5));
			Engine.Run(40);
		}

		// Title's AR talk event, its tutorial seen on an earlier visit.
		static void ToTalk(Booted game)
		{
			Peltevex.Common.AR.TalkPlayerPrefs.FinishTutorial();
			Peltevex.Common.AR.TalkPlayerPrefs.FinishTutorialFirst();
			Assert.True(Host.BootScene.Press("ar_btn/m_btn"));
			Assert.True(game.RunTo("ARTalkTGS", 900));
			Engine.Run(30);
		}

		// The detection screen's capture: the screen's photo goes to the image service, which answers what the test placed.
		static void Photograph()
		{
			Assert.True(Host.BootScene.Press("ar_detection_ui/m_capture_btn"));
			Engine.Run(30);
		}

		// Title's AR talk event: a photo whose labels hold the event's keyword ("flower") calls Pixie, kept on
		// the device as the devil met; she is summoned onto the floor, asks for a photo, the card gets its stamp
		// and, the card full, the reward is kept for Home to claim at the next login.
		[Fact]
		public void TitlesTalkEventRecognisesThePhotoSummonsItsDevilStampsTheCardAndHomeClaimsTheReward()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = LoginTests.ToTitle())
			{
				game.Vision.Labels("Plant", "Pink flower");
				ToTalk(game);
				Assert.Equal("1", game.Server.Last("ARTalkEvent").Get("lang"));
				Photograph();
				var sent = game.Vision.Requests.Single();
				Assert.Equal("LABEL_DETECTION", sent.Get("type"));
				Assert.NotEmpty(System.Convert.FromBase64String(sent.Get("content")));
				Assert.Contains("<color=#FFDD22>Flower</color>", Booted.Texts());   // the event's word for what was recognised
				Assert.Equal(1, Peltevex.Common.AR.TalkPlayerPrefs.GetTalkingDevil());
				Engine.Run(150);
				Talk();
				Assert.Contains("A flower, how sweet.", Booted.Texts());
				Talk();
				Floor();
				Touch(Object.FindObjectOfType<Peltevex.Scenes.ARTalkTGS.TalkView>().BackTouchHandler, new Vector2(Screen.width / 2, Screen.height / 5));
				Model("0001");
				Engine.Run(200);
				Assert.Equal(2.89f, Object.FindObjectOfType<Peltevex.Scenes.ARTalkTGS.ModelView>().transform.position.z, 2);
				Assert.Contains("Take my picture!", Booted.Texts());   // photo_incidence 100: always a photo
				Talk();
				Talk();
				Assert.True(Host.BootScene.Press("ar_talk_ui/m_capture_btn"));
				Engine.Run(20);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the photo taken, its preview closed
				Engine.Run(40);
				Assert.Contains("Do I look pretty?", Booted.Texts());
				Talk();
				Talk();
				Assert.Contains("Let's meet again.", Booted.Texts());
				Talk();
				Engine.Run(300);
				Assert.Contains("1 / 1", Booted.Texts());
				Assert.True(Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(1));
				Assert.Equal(1, Peltevex.Common.AR.TalkPlayerPrefs.GetCompList().Single().id);

				Assert.True(Host.BootScene.Press("button_next/btn"));   // the event anew
				Assert.True(game.RunTo("ARTalkTGS", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Assert.True(game.RunTo("Title", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(game.RunTo("Home", 3000));
				Engine.Run(30);
				Assert.Equal("1", game.Server.Last("ARReward").Get("event_id"));
				Assert.Equal("0", game.Server.Last("ARReward").Get("is_place"));
				Assert.Empty(Peltevex.Common.AR.TalkPlayerPrefs.GetCompList());
				game.CloseNotice();
				Assert.Contains(Booted.Texts(), t => t.StartsWith("ar_talk_get_reward"));
			}
		}

		// A card of 13 stamps, Pixie's the last in the third row, its scroll showing one row of 100 high: the row
		// scrolled to shows her stamp pressed and the card counts it.
		[Fact]
		public void AStampInARowPastTheScrollsPooledRowsIsPressed()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = LoginTests.ToTitle())
			{
				var reply = System.Text.Json.Nodes.JsonNode.Parse(MapTests.Json("ARTalkEvent"));
				for (int id = 2; id <= 13; id++)
				{
					var other = reply["data"][0].DeepClone();
					other["id"] = id;
					other["keyword"] = "stone" + id;
					reply["data"].AsArray().Insert(0, other);
				}
				game.Server.Reply("ARTalkEvent", reply.ToJsonString());
				var art = DungeonArt.Field<TALVORA.uGUI.ReuseScroll>(DungeonArt.Prefab<Peltevex.Scenes.ARTalkTGS.StampCardView>("Prefabs/ARTalkTGS/ar_stamp_card_ui"), "rscrV");
				art.GetComponent<UnityEngine.UI.ScrollRect>().viewport.sizeDelta = new Vector2(0, 100);   // the art's viewport, one row of 100 high, and no spare row
				DungeonArt.Set(art, "extraNum", 0);
				game.Vision.Labels("flower");
				ToTalk(game);
				Photograph();
				Engine.Run(150);
				Talk();
				Talk();
				Floor();
				Touch(Object.FindObjectOfType<Peltevex.Scenes.ARTalkTGS.TalkView>().BackTouchHandler, new Vector2(Screen.width / 2, Screen.height / 5));
				Model("0001");
				Engine.Run(200);
				Talk();
				Talk();
				Assert.True(Host.BootScene.Press("ar_talk_ui/m_capture_btn"));
				Engine.Run(20);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(40);
				Talk();
				Talk();
				Talk();
				Engine.Run(300);
				Assert.Contains("1 / 13", Booted.Texts());
				Assert.True(Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(1));
				Assert.Contains("button_next/btn", Host.BootScene.Buttons());
			}
		}

		// A photo whose labels hold none of the event's keywords: the screen says so and the event starts over.
		// The world's event is bound to no place, so the photo is not asked about again. The event started anew
		// keeps the bundles that it loaded while the old one was let go: a photo of a flower then calls Pixie.
		[Fact]
		public void APhotoOfNothingTheEventKnowsFailsAndTheEventStartsOverForAnotherPhoto()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = LoginTests.ToTitle())
			{
				game.Vision.Labels("Cup", "Table");
				ToTalk(game);
				var scene = TALVORA.Scene.Manager.CurrentScene;
				Photograph();
				Assert.Single(game.Vision.Requests);
				Assert.Contains("ar_talk_detection_failure_title", Booted.Texts());
				Assert.Equal(-1, Peltevex.Common.AR.TalkPlayerPrefs.GetTalkingDevil());
				Assert.True(Engine.RunUntil(() => TALVORA.Scene.Manager.CurrentScene != scene, 300));
				Assert.True(game.RunTo("ARTalkTGS", 900));
				Engine.Run(30);
				Assert.Contains("ar_talk_detection_hint", Booted.Texts());
				Assert.DoesNotContain("ar_talk_detection_failure_title", Booted.Texts());

				game.Vision.Labels("flower");
				Photograph();
				Assert.Contains("<color=#FFDD22>Flower</color>", Booted.Texts());   // shown once the seed is set up
				Assert.Equal(1, Peltevex.Common.AR.TalkPlayerPrefs.GetTalkingDevil());
				Engine.Run(150);
				Talk();
				Assert.Contains("A flower, how sweet.", Booted.Texts());
			}
		}

		// An event bound to a place (the venue's coordinates are in the event's words): a photo whose labels
		// name nothing known is asked again for the web's entities, only while the device is at the venue.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void APlaceBoundEventAsksTheWebAboutAnUnknownPhotoAtItsVenueOnly(bool atVenue)
		{
			if (Booted.Fresh(this, new object[] { atVenue })) return;
			Capable();
			Booted.Replies = s =>
			{
				s.Reply("LoadInfo", MapTests.Json("LoadInfo").Replace("\"is_place\": false", "\"is_place\": true"));
				foreach (var lang in new[] { "ja/", "en/", "zh_hant/" })
					s.Place(lang + "ab.ab", "{\"ar_talk_lat_0\": \"35.6586\", \"ar_talk_lon_0\": \"139.7454\"}");
			};
			using (var game = LoginTests.ToTitle())
			{
				game.Server.Reply("ARTalkEvent", MapTests.Json("ARTalkEvent").Replace("\"flower\", \"display_keyward\": \"Flower\", \"is_place\": false",
					"\"Tokyo Tower\", \"display_keyward\": \"Tokyo Tower\", \"is_place\": true"));
				game.Vision.Labels("Tower", "Landmark");
				game.Vision.WebEntities("Tokyo Tower");
				if (atVenue) Input.location.lastData = new LocationInfo { latitude = 35.6586f, longitude = 139.7454f };
				ToTalk(game);
				Photograph();
				Assert.Equal(atVenue ? new[] { "LABEL_DETECTION", "WEB_DETECTION" } : new[] { "LABEL_DETECTION" }, game.Vision.Requests.Select(r => r.Get("type")));
				Assert.Contains(atVenue ? "<color=#FFDD22>Tokyo Tower</color>" : "ar_talk_detection_failure_title", Booted.Texts());
				Assert.Equal(atVenue ? 1 : -1, Peltevex.Common.AR.TalkPlayerPrefs.GetTalkingDevil());
			}
		}

		// The devil recognised is kept on the device: the player leaves before the talk, and the next visit
		// offers to go on with it without a photo.
		[Fact]
		public void ADevilRecognisedAndLeftIsOfferedOnTheNextVisit()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = LoginTests.ToTitle())
			{
				game.Vision.Labels("flower");
				ToTalk(game);
				Photograph();
				Engine.Run(150);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Assert.True(game.RunTo("Title", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("ar_btn/m_btn"));
				Assert.True(game.RunTo("ARTalkTGS", 900));
				Engine.Run(30);
				Assert.Contains("ar_talk_dialog_start", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // go on with Pixie
				Engine.Run(40);
				Assert.Contains("Who calls me?", Booted.Texts());
				Assert.Single(game.Vision.Requests);
			}
		}

		// Without an AR-capable device the town and Title offer no AR, and Home tells the server so.
		[Fact]
		public void ADeviceWithoutAROffersNoAR()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToTitle())
			{
				Assert.DoesNotContain("ar_btn/m_btn", Host.BootScene.Buttons());
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(game.RunTo("Home", 3000));
				Engine.Run(30);
				Assert.Equal("0", game.Server.Last("Home").Get("is_ar"));
				game.CloseNotice();
				Assert.True(Host.BootScene.Press("main_menu/btnFacility"));
				Assert.True(game.RunTo("Facility", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("facility_ui/ArButoon"));   // the prefab's button, which the town leaves hidden and unheard
				Engine.Run(30);
				Assert.Equal("Facility", Booted.Current);
				Assert.Null(game.Server.Last("ARDevilList"));
			}
		}

		// A camera the player refuses (asked when the AR screen opens; the answer comes when the app is
		// back in front): the screen tells so and its close goes back, having fetched nothing.
		[Fact]
		public void ARefusedCameraClosesTheARScreen()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			AndroidJavaObject.Device["checkSelfPermission android.permission.CAMERA"] = -1;
			using (var game = ToAR(false))
			{
				Engine.Pause(true);
				Engine.Pause(false);
				Assert.True(game.RunTo("AR", 900));
				Engine.Run(30);
				Assert.Null(game.Server.Last("ARDevilList"));
				Assert.Contains("ar_camera_permission_error", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Facility", 900));
			}
		}

		[Fact]
		public void ARefusedCameraClosesTheTalkEvent()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			AndroidJavaObject.Device["checkSelfPermission android.permission.CAMERA"] = -1;
			using (var game = LoginTests.ToTitle())
			{
				Assert.True(Host.BootScene.Press("ar_btn/m_btn"));
				Assert.True(game.RunTo("ARTalkTGS", 900));
				Engine.Run(30);
				Engine.Pause(true);
				Engine.Pause(false);
				Engine.Run(30);
				Assert.Contains("ar_camera_permission_error", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Title", 900));
			}
		}

		// The first visit plays the event's tutorial (its parts 1 to 3, the stamp card shown between them)
		// and keeps on the device that it was seen; the card counts the stamps kept there.
		[Fact]
		public void TheFirstVisitPlaysTheTutorialAndTheCardCountsTheStampsKept()
		{
			if (Booted.Fresh(this)) return;
			Capable();
			using (var game = LoginTests.ToTitle())
			{
				Peltevex.Common.AR.TalkPlayerPrefs.SaveTalkSuccess(1);   // Pixie's stamp, from an earlier visit
				Assert.True(Host.BootScene.Press("ar_btn/m_btn"));
				Assert.True(game.RunTo("ARTalkTGS", 900));
				Engine.Run(120);
				Assert.Equal(new[] { "1", "2", "3" }, game.Server.Requests.Where(r => r.Name == "ARTalkEventTutorial").Select(r => r.Get("suffix")));
				Assert.True(Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorialFirst());
				Assert.False(Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorial());
				Assert.Contains("1 / 1", Booted.Texts());
			}
		}
	}
}
