/*
 * Plays the secret-enemy-increase banner once per OnPlay coroutine. It sets entry and waits for
 * the EntryEnd callback, then sets out and waits for OutEnd, and hides the view at the end. Setup
 * fills in the localized title text.
 */
namespace Peltevex.Scenes.Battle.UI
{
	using System.Collections;

	using UnityEngine;
	using UnityEngine.UI;

	using Peltevex.Scenes.Battle.UI.AnimEvent;

	public class SecretIncView : Base<SecretIncView>
	{
		//----

		[SerializeField]
		private Animator animator_ = null;
		[SerializeField]
		private Text txt_ = null;
		[SerializeField]
		private SecretIncrease animEvent_ = null;

		//----

		public IEnumerator OnPlay()
		{
			SetActive(true);
			bool isEntryEnd = false;
			bool isOutEnd = false;

			// The handlers are replaced on each OnPlay, so only the flags of the latest call are
			// set by the animation events.
			animEvent_.EntryEnd = () =>
			{
				isEntryEnd = true;
			};

			animEvent_.OutEnd = () =>
			{
				isOutEnd = true;
			};

			animator_.SetTrigger("entry");
			while (!isEntryEnd) yield return null;

			yield return null;

			animator_.SetTrigger("out");
			while (!isOutEnd) yield return null;

			SetActive(false);
		}

		public static string PrefabName()
		{
			return "secret_enemy_increase";
		}

		protected override void Setup()
		{
			this.txt_.text = TALVORA.Text.Manager.GetText("battle_secret_inc_title");
		}
	}
}
