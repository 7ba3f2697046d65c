/*
 * Drama script commands run by DramaPlayer through the ICommand Init, Proc and Term steps. For
 * each command here, Proc ends at once and Term does nothing, so all the work happens in Init. The
 * terminate command raises the END flag, the no-op does nothing, and the background command raises
 * the BG flag and sets the background from param0. Its static Load and Unload request and release
 * that image under Images/Drama/Pict/.
 */
using System.Collections;
using Peltevex.Http.Drama;

namespace Peltevex.Game.Drama
{
	/// <summary>
	/// 0 - ドラマシステム：終了認識
	/// </summary>
	public struct CommandTerm : ICommand
	{
		public void Init(DramaPlayer drama_player)
		{
			drama_player.SetFlag(DramaPlayer.PROC_FLAG.END);
		}

		public IEnumerator Proc(DramaPlayer drama_player) { yield break; }
		public void Term(DramaPlayer drama_player) { }
	}

	/// <summary>
	/// 10 - ドラマシステム：何もしないコマンド
	/// </summary>
	public struct CommandNOP : ICommand
	{
		public void Init(DramaPlayer drama_player) { }
		public IEnumerator Proc(DramaPlayer drama_player) { yield break; }
		public void Term(DramaPlayer drama_player) { }
	}

	/// <summary>
	/// 11 - ドラマシステム：背景切り替え
	/// </summary>
	public struct CommandBG : ICommand
	{
		SCCommand command_;
		public CommandBG(SCCommand command) { command_ = command; }

		public void Init(DramaPlayer drama_player)
		{
			drama_player.SetFlag(DramaPlayer.PROC_FLAG.BG);
			drama_player.SetBackground(command_.param0);
		}

		public IEnumerator Proc(DramaPlayer drama_player) { yield break; }
		public void Term(DramaPlayer drama_player) { }

		public static int Load(SCCommand command, DramaPlayer drama_player)
		{
			// Returns the value given by DramaResource.request for the image named by param0.
			return DramaResource.request("Images/Drama/Pict/", command.param0);
		}

		public static void Unload(SCCommand command, DramaPlayer drama_player)
		{
			DramaResource.unload("Images/Drama/Pict/", command.param0);
		}
	}
}
