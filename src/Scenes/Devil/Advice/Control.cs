/*
 * Runs the devil advice screen. OnStart builds the view from the model's advice and leaves the
 * scene if that fails. StartControl binds the close, help and transition callbacks, and OnBack
 * closes the view.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Devil.Advice
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			if (view_ == null)
			{
				view_ = View.Create(model_.advice);
				if (view_ == null)
				{
					scene_.OnNextScene();
				}
			}
		}

		public void StartControl()
		{
			if (view_ == null)
			{
				return;
			}
            view_.onClosed = () => 
            {
                scene_.OnNextScene();
            };
			view_.onHelp = (url) => 
			{
				scene_.OnAddScene("Help", new Help.Argument(model_.advice.url));
			};
			view_.onTrans = (trns) => 
			{
				// State 0 does nothing, state 1 changes screen, state 2 shows trns.msg in a
				// dialog, and any other state is ignored.
				if (trns.state == 0)
				{
					return;
				}
				else if (trns.state == 1)
				{
					switch (trns.id)
					{
						// These ids get the devil's uniq as their only parameter, replacing any
						// given; other ids keep their own.
						case 61:
						case 62:
						case 63:
						case 66:
						case 67:
						case 160:
							trns.param = new string[]{ model_.devil.uniq.ToString() };
							break;
						case 21: // 図鑑
							// Id 21 needs the uniq as its second parameter: no parameters become
							// "0" plus the uniq, one keeps it and appends the uniq, and two or
							// more are left unchanged.
							if (trns.param == null || trns.param.Length == 0)
							{
								trns.param = new string[] { "0", model_.devil.uniq.ToString() };
							}
							else if (trns.param != null && trns.param.Length == 1)
							{
								Array.Resize(ref trns.param, 2);
								trns.param[1] = model_.devil.uniq.ToString();
							}
							break;
					}
					Game.Transition.Change(trns);
				}
				else if (trns.state == 2)
				{
					new Common.UI.Dialog.Control(null, trns.msg, null, null, Common.UI.Dialog.Size.Auto, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
				}
			};
		}

		public void StopControl()
		{
			if (view_ == null)
			{
				return;
			}
            view_.onClosed = null;
			view_.onHelp = null;
		}

		public void OnEnd()
		{
		}

		public void OnBack()
		{
			view_.Close();
		}
	}
}
