using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using ServerStandIn;
using VisionStandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Boots the game as the host does: a fresh engine and data folder, the server stand-in with the
	// host's example replies (a test may place its own), the boot scene's objects.
	public sealed class Booted : IDisposable
	{
		public readonly GameServer Server;
		public readonly ImageService Vision;

		// Replies a test places before the boot (e.g. master data for Login/GetBaseData).
		public static Action<GameServer> Replies;

		public Booted()
		{
			Engine.Reset();
			Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Server = new GameServer(Path.Combine(AppContext.BaseDirectory, "replies"));
			Server.Start();
			Vision = new ImageService();   // the AR talk event's image service, answering what the test places
			Vision.Start();
			UnityEngine.Networking.UnityWebRequest.Hosts[ImageService.Origin] = Vision.Address;
			if (Replies != null) Replies(Server);
			Host.BootScene.Create(Server.Address);
			Server.AddKey(TALVORA.Http.Manager.DefaultEncryptKey);
		}

		// Each test runs as a new process of the game would: the calling test method is run again on
		// the game's assemblies loaded afresh, so no static state carries over from an earlier test.
		// Returns true in the outer call (the test is then done), false inside the fresh load.
		public static bool Fresh(object test, [CallerMemberName] string method = null)
		{
			return Fresh(test, null, method);
		}

		// The same for a theory: its row's values are handed on.
		public static bool Fresh(object test, object[] row, [CallerMemberName] string method = null)
		{
			if (AssemblyLoadContext.GetLoadContext(typeof(Booted).Assembly) != AssemblyLoadContext.Default) return false;
			var load = new FreshLoad();
			var type = load.LoadFromAssemblyPath(typeof(Booted).Assembly.Location).GetType(test.GetType().FullName);
			try { type.GetMethod(method).Invoke(Activator.CreateInstance(type), row); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			finally { load.Unload(); }
			return true;
		}

		class FreshLoad : AssemblyLoadContext
		{
			public FreshLoad() : base(true) { }

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name == "Game" || name.Name == "Stubs" || name.Name == "Host" || name.Name == "Tests" ? LoadFromAssemblyPath(path) : null;
			}
		}

		public static string Current
		{
			get { var s = TALVORA.Scene.Manager.CurrentScene; return s == null ? null : s.GetType().Namespace.Substring("Peltevex.Scenes.".Length); }
		}

		// Runs frames until that scene is current and its wipe (played by the host's Clips) has uncovered it.
		public bool RunTo(string sceneId, int maxFrames = 600)
		{
			return Engine.RunUntil(() => Current == sceneId && !Host.Clips.Wiping(), maxFrames);
		}

		// Closes the News pop-up that Home adds after login, through its own close button, back to Home.
		public void CloseNotice()
		{
			Xunit.Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
			Xunit.Assert.True(RunTo("Home", 300));
			Engine.Run(30);
		}

		// Stands in for the end of a view's clip: its animation-event receivers get the event the clip would send.
		public static void ClipEnds(Component view, int id = 0)
		{
			foreach (var r in view.GetComponentsInChildren<Peltevex.Common.Animation.EventReceiver>(true)) r.OnAnimationEvent(id);
		}

		// Every text on screen.
		public static string[] Texts()
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => t.text).ToArray();
		}

		// The texts of a view, shown or not.
		public static string[] Texts(Component view)
		{
			return view.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text).ToArray();
		}

		public void Dispose()
		{
			// a game that ends inside a battle releases what the battle scene's destruction would (Scene.OnDestroyScene)
			if (!Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.IsNull())
				Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Final();
			Engine.Reset();
			Server.Dispose();
			Vision.Dispose();
		}
	}
}
