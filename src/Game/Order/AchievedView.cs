/*
 * Shows an order-achieved dialog with the message's title and description and plays its "entry"
 * animation. A wall tap or the back key triggers "out"; onClosed is raised only when the
 * animator's event fires, so the owner destroys the view after the closing animation. The view
 * registers with BackKey in Setup and unregisters in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Scene;
using Peltevex.Common.Animation;
using Peltevex.Http.Mission;
using Peltevex.Common.UI;

namespace Peltevex.Game.Order
{

	public class AchievedView : MonoBehaviour, IBackKey
	{

		public System.Action onClosed;

		[SerializeField]
		private Text txtName;

		[SerializeField]
		private Text txtDesc;

		[SerializeField]
		private Button btnWall;

		[SerializeField]
		private EventReceiver evtAnim;

		[SerializeField]
		private Animator anim;

		public static AchievedView Create(SCMessage message)
		{
			AchievedView v = Sys.UI.Manager.Create<AchievedView>("Prefabs/Order/order_achieved_dialog", group: "order_achieved");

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

			btnWall.onClick.AddListener(() =>
			{
				Close();
			});

			// Any event value counts as closed.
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
