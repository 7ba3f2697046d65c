using System;
using System.IO;
using ServerStandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Boots the game as the host does: a fresh engine and data folder, the server stand-in with the
	// host's example replies (a test may place its own), the boot scene's objects.
	public sealed class Booted : IDisposable
	{
		public readonly GameServer Server;

		public Booted()
		{
			Engine.Reset();
			Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Server = new GameServer(Path.Combine(AppContext.BaseDirectory, "replies"));
			Server.Start();
			Host.BootScene.Create(Server.Address);
			Server.AddKey(TALVORA.Http.Manager.DefaultEncryptKey);
		}

		public static string Current
		{
			get { var s = TALVORA.Scene.Manager.CurrentScene; return s == null ? null : s.GetType().Namespace.Substring("Peltevex.Scenes.".Length); }
		}

		public bool RunTo(string sceneId, int maxFrames = 600)
		{
			return Engine.RunUntil(() => Current == sceneId, maxFrames);
		}

		public void Dispose()
		{
			Engine.Reset();
			Server.Dispose();
		}
	}
}
