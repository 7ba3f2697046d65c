/*
 * Clears all actors, starts the illustrated tutorial, and keeps touch input off until the player
 * reports it done. The command data is never used.
 */
using System.Collections;

namespace Peltevex.Game.Drama {
	public struct CommandTUTORIALILLUSTRATED : ICommand{
		public CommandTUTORIALILLUSTRATED( Http.Drama.SCCommand command ){
        }

		public void Init( DramaPlayer drama_player )
		{
			// 話者消し
			drama_player.ClearActor(-1);

            drama_player.SetTutorialILLUSTRATED();
            
		}

		public IEnumerator Proc( DramaPlayer drama_player ){
            drama_player.IsEnableTouchArea = false;

            while (!drama_player.Get_is_illustrated())
            {
                yield return null;
			}
		}

		public void Term( DramaPlayer drama_player ){
            drama_player.IsEnableTouchArea = true;
		}
    }
}
