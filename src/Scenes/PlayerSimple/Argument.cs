/*
 * Holds the input for the PlayerSimple scene: the target user, the route, optional friend data, a
 * finish callback and review or how-to flags. The reaction fields are filled separately through
 * SetCurrentText after construction.
 */
using System;
using Peltevex.Http.Friend;

namespace Peltevex.Scenes.PlayerSimple
{
	public class Argument
	{
		public int user_id;

		public int route;

		public SCFriend user_data;

		public string current_text;

		public long current_text_uniq;

		public string reaction_text;

		public bool interactable_reaction_button;

		public bool is_reaction;

		public int reaction_remain;

		public Action onFinish;

		public bool is_review;

		public bool is_howto;

		/// <summary>
		/// Only user_id and route are required; is_review defaults to true and is_howto to false.
		/// </summary>
		public Argument(int user_id, int route, SCFriend user_data = null, Action onFinish = null, bool is_review = true, bool is_howto = false)
		{
			this.user_id = user_id;
			this.route = route;
			this.user_data = user_data;
			this.onFinish = onFinish;
			this.is_review = is_review;
			this.is_howto = is_howto;
		}

		public void SetCurrentText(string current_text, long current_text_uniq, string reaction_text, bool interactable_reaction_button, bool is_reaction, int reaction_remain)
		{
			this.current_text = current_text;
			this.current_text_uniq = current_text_uniq;
			this.reaction_text = reaction_text;
			this.interactable_reaction_button = interactable_reaction_button;
			this.is_reaction = is_reaction;
			this.reaction_remain = reaction_remain;
		}
	}
}
