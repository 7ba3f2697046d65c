/*
 * Drives a dialog scene that lists the devils from the model: OnStart builds the view once,
 * StartControl makes closing the dialog go back to the previous scene, and a long press on an icon
 * adds a DevilSimple scene for that devil.
 */
using TALVORA;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Game;
using Peltevex.Game.Item;
using Peltevex.Game.Party;
using Peltevex.Http;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using SCDevil = Peltevex.Http.Devil.SCDevil;
using Peltevex.Http.Party;
using Peltevex.Http.Present;
using Peltevex.Http.Quest;
using Peltevex.Http.Summoner;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Party.Duplicate
{
	public class Control : MonoBehaviour
	{
		private enum State
		{
			None,
			Init,
			Wait,
			Term,
		}

		private Scene scene_;
		private Model model_;

		private View view_;

	    public void OnInit()
	    {
	    }

		public void OnStart()
		{
			if (this.view_ == null)
			{
				this.view_ = View.Create(model_.devils);
				this.view_.onLongPressItem = this.OnLongPressItem;
			}
		}

		public void StartControl()
		{
			this.view_.onClosed = () =>
			{
				this.scene_.OnNextScene();
			};
		}

		public void StopControl()
		{
			this.view_.onClosed = null;
		}
		
	    public void OnEnd()
	    {
	    }

		public void OnBack()
		{
			// Back is routed through the dialog's Close rather than leaving the scene directly.
			this.view_.Close(-1);
		}

		private void OnLongPressItem(SCDevil devil)
		{
			// Null devils from an icon are ignored.
			if (devil != null)
			{
				this.scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil));
			}
		}
	}
}
