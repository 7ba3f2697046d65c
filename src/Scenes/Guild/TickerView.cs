/*
 * Shows messages one after another through a state machine run from Update. Setup stores the
 * messages and leaves None only when idle. Init shows the next message, measures it and advances
 * the index, wrapping to 0. Move then triggers the animation. Move_Proc waits until the anchored x
 * passes a width-based limit, stops the animation and returns to Init. Awake creates mode, so it
 * must run before Setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Guild
{
	public class TickerView : MonoBehaviour
	{
		[SerializeField]
		private Text txt = null;

		[SerializeField]
		private Animator anim = null;

		[SerializeField]
		private float leftEnd = 0f;

		[SerializeField]
		private float msgWidthOffset = 0f;

		private RectTransform rtrs = null;

		private string[] msgs = null;

		private int msgIndex = 0;

		private float msgWidth = 0f;

		private TALVORA.Common.Mode mode;
		private enum State
        {
            None,					// 何もしていない状態
            Init,				// 初期化中
            Move,				// 移動中
        }

		public void Setup(string[] msgs)
		{
			this.msgs = msgs;

			// Calling Setup while running only replaces the array; the index carries on.
			if(mode.isState(State.None) == true)
			{
				mode.set(State.Init);
			}
		}

		#region 初期化 -

		private void Init_Init()
		{
			// Wraps around. With 3 messages, index 3 becomes 0.
			if(this.msgIndex >= this.msgs.Length)
			{
				this.msgIndex = 0;
			}
			this.txt.text = this.msgs[this.msgIndex];
			this.msgWidth = this.txt.preferredWidth;
			++this.msgIndex;

			mode.set(State.Move);
		}

		#endregion

		#region 移動中 -

		private void Move_Init()
		{
			this.anim.SetTrigger("move");
		}

		private void Move_Proc()
		{
			// Example: msgWidth 300, msgWidthOffset 20, leftEnd 10 gives -(300-20-10) = -270, so
			// the next message starts once x reaches -270 or less.
			float leftEnd = -(this.msgWidth - this.msgWidthOffset - this.leftEnd);
			if(this.rtrs.anchoredPosition.x <= leftEnd)
			{
				mode.set(State.Init);
				this.anim.SetTrigger("stop");
			}
		}

		#endregion

		#region Unityコールバック -

		private void Awake()
		{
			mode = TALVORA.Common.Mode.create<State>(this);
			mode.set(State.None);
			this.rtrs = this.GetComponent<RectTransform>();
		}

		private void Start()
		{

		}

		private void Update()
		{
			mode.proc();
		}

		private void OnDestroy()
		{
		}

		#endregion
	}
}
