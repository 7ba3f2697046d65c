/*
 * Holds the mission scene's state: the mission list and latest claim responses stored by Scene,
 * plus the tutorial data and starting tab taken from the scene argument.
 */
namespace Peltevex.Scenes.Society.Mission
{
	public class Model
	{
        public Http.Tutorial.SCInGameTutorial igt;
		public bool is_tutorial;
		public int first_tab;

		private Http.Society.MissionResponse response;
		public Http.Society.MissionResponse Response
		{
			get { return response; }
		}

		/// <summary>
		/// Replaced on each successful claim request.
		/// </summary>
		private Http.Society.MissionReceiveResponse receive_response;
		public Http.Society.MissionReceiveResponse ReceiveResponse
		{
			get { return receive_response; }
		}

		public void Initialize(Http.Society.MissionResponse response)
		{
			this.response = response;
		}

		public void InitializeReceive(Http.Society.MissionReceiveResponse recieve_response)
		{
			receive_response = recieve_response;
		}
	}
}
