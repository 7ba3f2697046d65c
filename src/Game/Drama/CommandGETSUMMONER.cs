/*
 * Plays a summoner acquisition scene and waits until the player reports it done. Init blocks
 * skipping, sets flag 16, clears flag 4 and all actors. Term reverses those and clears the scene.
 * The static Load and Unload track the summoner's image in the character list, so it is requested
 * and unloaded only when its listing changes.
 */
using System.Collections;
using Peltevex.Common;
namespace Peltevex.Game.Drama {
	public struct CommandGETSUMMONER : ICommand{
		public CommandGETSUMMONER( Http.Drama.SCCommand command ){
            command_ = command;
		}

		public void Init( DramaPlayer drama_player ){
			drama_player.EnableButtonSkip( false );
			drama_player.SetFlag( 16 );
			drama_player.UnsetFlag( 4 );
			// 話者消し
			drama_player.ClearActor( -1 );
      
			// Here the summoner id comes first and the face second, the opposite of the awakening
			// command's call.
			drama_player.SetSummonerGet(command_.getParam0AsInt(0), command_.face);
		}

		public IEnumerator Proc( DramaPlayer drama_player ){
			drama_player.IsEnableTouchArea = false;

			while( !drama_player.IsEndSummonerGet() ){
                yield return null;
			}
		}

		public void Term( DramaPlayer drama_player ){
			drama_player.EnableButtonSkip( true );
			drama_player.UnsetFlag( 16 );
			drama_player.IsEnableTouchArea = true;

            drama_player.ClearSummonerGet();

		}

		/// <summary>
		/// Returns 0 for an unknown id or an image that is already listed. Otherwise it adds the
		/// image and returns what the image request returns.
		/// </summary>
		public static int Load( Http.Drama.SCCommand command, DramaPlayer drama_player){
			int id = command.getParam0AsInt(0);
			Http.Summoner.SCBD data = Context.FindSummoner(id);

			if (data != null )
			{				
				if (drama_player.IsContainsCharList(data.img))
				{
					return 0;
				}

				drama_player.AddCharList(data.img);
				
				return DramaResource.requestCharacterImage(data.img);
			}

			return 0;

		}

        /// <summary>
        /// Removes and unloads the image only if Load listed it, so repeated calls return early.
        /// </summary>
        public static void Unload(Http.Drama.SCCommand command, DramaPlayer drama_player)
        {
            int id = command.getParam0AsInt(0);
            Http.Summoner.SCBD data = Context.FindSummoner(id);

            if (data != null)
            {
                if (!drama_player.IsContainsCharList(data.img))
                {
                    return;
                }

                drama_player.RemoveCharList(data.img);

                DramaResource.unloadCharacter(data.img);
            }

        }

        private Http.Drama.SCCommand command_;
    }
}
