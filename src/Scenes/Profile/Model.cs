/*
 * Holds profile data read by the control: id, comment, record, messages, helper, leader and
 * tutorial. The control updates comment and msgs after successful edits.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Http.User;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.Profile
{
	public class Model
	{
		public int userSummonerId;
		public string comment;
		public SCRecord record;
		public SCMessage[] msgs;
		public SCDevil helper;
		public SCSummoner leader;
		public SCInGameTutorial igt;
	}
}
