/*
 * Plays an animation chosen by two integer parameters and the command's face value, then holds the
 * script until the player reports that it ended. Term turns touch and skip back on.
 */
using System.Collections;
namespace Peltevex.Game.Drama {
	public struct CommandANIMATION : ICommand{
		public CommandANIMATION( Http.Drama.SCCommand command ){
            command_ = command;
		}

		public void Init( DramaPlayer drama_player ){
			// キャプチャーモードのときはコマンドをバッファリングしておく
			if (drama_player.CheckFlag( 4 ))
			{
				drama_player.PushPendingCommand(command_);
			}
			else
			{
				drama_player.EnableButtonSkip( false );
				drama_player.SetAnimation(command_.getParam0AsInt(0) , command_.getParam1AsInt(0),command_.face);
			}
		}

		public IEnumerator Proc( DramaPlayer drama_player ){
			drama_player.IsEnableTouchArea = false;
			
			while(drama_player.Is_anim_end == false)
			{
				yield return null;
			}

			// Resets the shared end flag so that the next animation command waits again instead of
			// passing at once.
			drama_player.Is_anim_end = false;

		}

		public void Term( DramaPlayer drama_player ){
			drama_player.IsEnableTouchArea = true;
			drama_player.EnableButtonSkip( true );
		}
		
		private Http.Drama.SCCommand command_;
	}
}
