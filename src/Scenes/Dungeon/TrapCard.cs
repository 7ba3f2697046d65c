/*
 * Drives one trap card's animator through its lifecycle by setting triggers: entry shows a good or
 * bad face, then turn, an open that reveals by Result, and out.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon {
	public class TrapCard : MonoBehaviour {
		public enum Result {
			Good,
			Bad
		}
		[SerializeField] private Animator anim = null;

		public void Entry(Result res)
		{
			if (res == Result.Good)
			{	// 吉
				anim.SetTrigger("bless_entry");
			}
			else
			{	// 凶
				anim.SetTrigger("disaster_entry");
			}
		}

		public void Turn()
		{
			anim.SetTrigger("turn");
		}

		public void Open(Result res)
		{
			if (res == Result.Good)
			{
				anim.SetTrigger("bless");
			}
			else
			{
				anim.SetTrigger("disaster");
			}
		}

		public void Out() {
			anim.SetTrigger("out");
		}
	}
}
