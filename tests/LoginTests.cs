/*
 * Drives the booted game through its opening screens and checks the requests the server recorded
 * and the state they leave behind. ToTitle stores the flags, runs to Caution, taps through and
 * runs to Title; ToHome builds on it by pressing Start and running to Home, and other test classes
 * reuse both. Each test returns early when Booted.Fresh says so, and disposes the game through
 * using. Engine.Run(30) after each arrival gives the scene frames to settle before the next press
 * or assert.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Peltevex.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Title's jobs, from the program's start: the stored GDPR version and benchmark flag let Caution's tap lead to Title.
	public class LoginTests
	{
		public static Booted ToTitle()
		{
			var game = new Booted();
			Static.GdprVersion = "1";   // GetUrl.json's gdpr_ver
			Static.Benchmark = true;
			Assert.True(game.RunTo("Caution", 900));
			Engine.Run(30);
			Assert.True(Host.BootScene.Press("btn"));
			Assert.True(game.RunTo("Title", 900));
			Engine.Run(30);
			return game;
		}

		public static Booted ToHome()
		{
			var game = ToTitle();
			Assert.True(Host.BootScene.Press("title_ui/btnStart"));
			Assert.True(game.RunTo("Home", 3000));
			Engine.Run(30);
			return game;
		}

		[Fact]
		public void StartRegistersLogsInLoadsDataAndReachesHome()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToTitle())
			{
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(game.RunTo("Home", 3000));
				Engine.Run(30);

				// Read only after Home is reached, by which point login and the loading requests
				// have all gone out.
				var login = game.Server.Last("Login");
				Assert.Equal(TALVORA.Http.Manager.DefaultEncryptKey, login.Key);
				Assert.Equal("100001", login.Get("account"));   // from RegistAccount's reply
				Assert.Equal("standin-uuid-100001", login.Get("uuid"));
				// BitConverter writes the MD5 digest as dash-separated hex; dropping the dashes
				// leaves 32 characters, and the case-insensitive compare accepts either letter
				// case.
				string secure = BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes("100001100001standin-ds"))).Replace("-", "");
				Assert.Equal(secure, login.Get("secure_id"), StringComparer.OrdinalIgnoreCase);
				Assert.Equal("data3", game.Server.Last("GetBaseData").Get("type"));
				Assert.Empty(Context.gd_scheduel);   // GetBaseData.json's gzip payload {"gd_schedule":[]}, decoded and read
				// Unlike Login, which used the default key, every request after it must carry the
				// session and key taken from Login's reply.
				foreach (var name in new[] { "GetBaseData", "ChatEntry", "Home", "Notification" })
				{
					Assert.Equal("standin-session-1", game.Server.Last(name).SessionId);
					Assert.Equal("standin-account-key", game.Server.Last(name).Key);
				}
				Assert.Equal("standin-chat-key", game.Server.Last("ChatStart").Get("key"));
				Assert.Equal(100001, Static.UserID);
				var level = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.name == "user_level");
				Assert.Equal("12", level.text);   // Home.json's usr.lv
				Assert.Contains("main_menu/btnHome", Host.BootScene.Buttons());
			}
		}

		[Fact]
		public void SettingAddsTitleSettingAndStoresTheChosenQuality()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToTitle())
			{
				Assert.True(Host.BootScene.Press("title_ui/btnSetting"));
				Engine.Run(30);
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Setting.Graphic.View>();
				Assert.NotNull(view);
				Assert.Equal("Title.Setting", Booted.Current);
				// Asserting the quality starts below High makes the later equality prove the
				// toggle changed it.
				Assert.NotEqual(Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High, Context.Instance.GraphicsQuality);
				view.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).First(t => t.name == "tglQualityHigh").isOn = true;
				// The press path is the view's first button name plus "/btn".
				Assert.True(Host.BootScene.Press(view.Buttons[0].name + "/btn"));
				Engine.Run(30);
				Assert.Equal((int)Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High, Static.GraphicSettingResult);
				Assert.Equal(Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High, Context.Instance.GraphicsQuality);
				Assert.Equal("Title", Booted.Current);   // back to the scene it was added on
			}
		}
	}
}
