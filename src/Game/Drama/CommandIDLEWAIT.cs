/*
 * Pauses the script for the number of milliseconds in the first parameter, checked each frame
 * against scaled game time.
 */
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandIDLEWAIT : ICommand
    {
        public CommandIDLEWAIT(Http.Drama.SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
			// Converts milliseconds to seconds, so 1500 becomes 1.5. A value of 0 or less makes
			// the loop end without yielding.
			float time = command_.getParam0AsInt(0) / 1000f;
			float from = UnityEngine.Time.time;
			float to = from + time;
			while( UnityEngine.Time.time < to ){
				yield return null;
			}
        }

        public void Term(DramaPlayer drama_player)
        {
        }

        private Http.Drama.SCCommand command_;
    }
}
