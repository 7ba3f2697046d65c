/*
 * Shows the dialog for a newly arisen order with the message's title and description and plays
 * "entry". A tap on the Wall or the back key triggers "out", and onClosed is raised only by the
 * animator event, so the owner destroys the view after the animation. The view registers with
 * BackKey in Setup and unregisters in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Scene;
using Peltevex.Common.Animation;
using Peltevex.Http.Mission;
using Peltevex.Common.UI;

namespace Peltevex.Game.Order
{

	public class AriseView : MonoBehaviour, IBackKey
	{

		public System.Action onClosed;

		[SerializeField]
		private Text txtName;

		[SerializeField]
		private Text txtDesc;

		[SerializeField]
		private Wall wall;

		[SerializeField]
		private EventReceiver evtAnim;

		[SerializeField]
		private Animator anim;

		public static AriseView Create(SCMessage message)
		{
			AriseView v = Sys.UI.Manager.Create<AriseView>("Prefabs/Order/order_arise_dialog", group: "order_arise");

			v.Setup(message);

			return v;
		}

        public void OnBackKey()
        {
            Close();
        }

        private void Setup(SCMessage message)
		{
            BackKey.Mount(this);

            wall.onClick = Close;

			evtAnim.onEvent = delegate (int value)
			{
				if (onClosed != null)
				{
					onClosed();
				}
			};

			txtName.text = message.title;

			txtDesc.text = message.desc;

			anim.SetTrigger("entry");
		}

		private void Close()
		{
			anim.SetTrigger("out");
		}

        private void OnDestroy()
        {
            BackKey.Unmount(this);
        }
    }
}
