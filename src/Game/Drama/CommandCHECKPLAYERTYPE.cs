/*
 * Sets the command mask from the select value plus one, and one more when the user's gnd is not 0.
 * For example, select 2 gives 3 when gnd is 0 and 4 otherwise.
 */
using System.Collections;
namespace Peltevex.Game.Drama {
	public struct CommandCHECKPLAYERTYPE : ICommand{
		public CommandCHECKPLAYERTYPE( Http.Drama.SCCommand command ){
            command_ = command;
		}

		public void Init( DramaPlayer drama_player ){
			int selectNum = command_.select;

			if(PlayerInfo.Model.User.gnd == 0)
			{
				selectNum += 0;
			}else
			{
				selectNum += 1;
			}
			selectNum++;
			drama_player.SetCommandMask(selectNum);
		}

		public IEnumerator Proc( DramaPlayer drama_player ){
			yield break;
		}

		public void Term( DramaPlayer drama_player ){
		}
		
		private Http.Drama.SCCommand command_;
	}
}
