/*
 * Shows the assist-skill cut-in for one received assist. Setup is a coroutine: it writes the
 * user's name message and the skill name, loads the devil's icon and illustration, fires the entry
 * animation, and then waits frame by frame until the animator's base layer reaches the stay state.
 * Terminate is the matching exit coroutine: it fires the out trigger, waits a quarter second and
 * destroys the object. Callers therefore run Setup before Terminate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using TALVORA.uGUI;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Battle.UI.Assist
{
	/// <summary>
	/// 助太刀スキル画面.
	/// </summary>
	public class SkillView : MonoBehaviour
	{
		#region field
		/// <summary>アニメーション.</summary>
		[SerializeField]
		private Animator animator_;

	    /// <summary>悪魔画像.</summary>
		[SerializeField]
		private RawImage rimgIcon_;

		/// <summary>テキスト(1行目).</summary>
		[SerializeField]
		private Text txtMessage0_;

		/// <summary>スキル名.</summary>
		[SerializeField]
		private Text txtSkillName_;

		/// <summary>イラスト.</summary>
		[SerializeField]
		private IllustView ilstView_;
		#endregion

		#region public method
		/// <summary>初期化.</summary>
		/// <param name="assist">助太刀情報.</param>
		public IEnumerator Setup(Peltevex.Http.Battle.SCAssist assist)
		{
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;
			var builder = Peltevex.Utility.SharedStringBuilder.get();
			// The user's name is followed directly by the localized message, with no separator.
			builder.AppendFormat("{0}{1}", assist.user.name, TALVORA.Text.Manager.GetText("battle_support_msg0"));
			this.txtMessage0_.text = builder.ToString();

			var bd = Peltevex.Common.Context.FindDevilSkill((int)assist.skill);
			// An unknown skill id hides the skill name text instead of showing an empty label.
			if (bd != null)
			{
				this.txtSkillName_.text = bd.name;
			}
			else
			{
				this.txtSkillName_.gameObject.SetActive(false);
			}

			var devil = assist.card.BD;
			// Without devil data on the card, neither the icon nor the illustration is set.
			if (devil != null)
			{
				var path = Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.DevilMedium, devil.img);
				Peltevex.Common.UI.ImageLoader.Request(this.rimgIcon_, path, null);

				this.ilstView_.Setup(devil);
			}

			this.animator_.SetTrigger("entry");

			// Polls layer 0 once per frame. If the controller never reaches this state, Setup
			// never completes.
			while (!this.animator_.GetCurrentAnimatorStateInfo(0).IsName("battle_assist_support_skill_stay"))
			{
				yield return null;
			}

			// Raised only while the assist tutorial (the event's only listener) is playing.
			if (BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.IsPlaying(Peltevex.Scenes.Battle.Tutorial.Assist.TutorialId()))
			{
				EventManager.SafeTrigger<EventAssistReceiveUIStay>(new EventAssistReceiveUIStay());
			}
		}

		/// <summary>終了.</summary>
		public IEnumerator Terminate()
		{
			this.animator_.SetTrigger("out");

			// The wait enumerator is stepped once per frame until it finishes, so the object is
			// destroyed after about 0.25 seconds of frames.
			var wait = Peltevex.Common.Flow.WaitFor.seconds(0.25f);
			while (wait.MoveNext())
			{
				yield return null;
			}

			UnityEngine.GameObject.Destroy(this.gameObject);
	    }
	    #endregion
	}
}
