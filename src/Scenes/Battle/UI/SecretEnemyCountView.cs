/*
 * Shows a two-digit count using two sets of digit Texts, A and B, that take turns being the
 * visible one. StartAnim writes the new number into the hidden set and triggers a tens flip or a
 * ones flip. An animation event, id 0 or 1, then reports which set is showing and re-reads the
 * current number from it. Numbers that arrive while a flip runs are queued and played in order.
 */
namespace Peltevex.Scenes.Battle.UI
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using Peltevex.Common.Animation;

	public class SecretEnemyCountView : MonoBehaviour
	{
		enum MODE
		{
			A,
			B,
		}

		//----

		[SerializeField]
		private EventReceiver mReceiver = null;

		[SerializeField]
		private Animator mAnimator = null;

		[SerializeField]
		private Text mA10 = null;
		[SerializeField]
		private Text mA01 = null;

		[SerializeField]
		private Text mB10 = null;
		[SerializeField]
		private Text mB01 = null;

		//----

		private int mCurrentNum = 0;
		private MODE mMode = MODE.A;

		//----

		private bool isBusy = false;
		private Queue<int> mQueue = new Queue<int>();

		//----

		public static SecretEnemyCountView Create(Transform root, int initialNum)
		{
			var prefabName = ResourcePath.createUI("secret_enemycount");
			var view = Peltevex.Sys.UI.Manager.Create<SecretEnemyCountView>(prefabName, root, "battle");
			view.Setup(initialNum);

			return view;
		}

		/// <summary>
		/// While a flip runs, the number is queued rather than dropped, so every value is shown in
		/// turn.
		/// </summary>
		public void SetNum(int num)
		{
			if (!isBusy) {
				StartAnim(num);
			} else {
				mQueue.Enqueue(num);
			}
		}

		private void Setup(int num)
		{
			mReceiver.onEvent = OnAnimationEvent;

			mMode = MODE.A;
			mCurrentNum = num;

			mA10.text = (num / 10).ToString();
			mA01.text = (num % 10).ToString();

			mAnimator.SetTrigger("entry");
		}

		private void StartAnim(int num)
		{
			isBusy = true;

			// For example, 23 to 27 keeps tens 2 and plays the ones flip, while 23 to 31 plays the
			// tens flip.
			bool is10 = mCurrentNum / 10 != num / 10;

			if (mMode == MODE.A) {
				mB10.text = (num / 10).ToString();
				mB01.text = (num % 10).ToString();

				if (is10) {
					mAnimator.SetTrigger("A10");
				} else {
					mAnimator.SetTrigger("A01");
				}

			} else {
				mA10.text = (num / 10).ToString();
				mA01.text = (num % 10).ToString();

				if (is10) {
					mAnimator.SetTrigger("B10");
				} else {
					mAnimator.SetTrigger("B01");
				}
			}
		}

		/// <summary>
		/// The current number is read back from the Texts now showing, which keeps it matched to
		/// the visible set.
		/// </summary>
		private void OnAnimationEvent(int id)
		{
			isBusy = false;

			if (id == 0) {
				mMode = MODE.A;
				var str = mA10.text + mA01.text;

				mCurrentNum = int.Parse(str);
			}

			if (id == 1) {
				mMode = MODE.B;
				var str = mB10.text + mB01.text;

				mCurrentNum = int.Parse(str);
			}

			// The next queued value starts right away, so isBusy is set again in the same call.
			if (mQueue.Count != 0) {
				var num = mQueue.Dequeue();
				StartAnim(num);
			}
		}
	}
}
