/*
 * Shows a floating reaction above a demon after a talk action. Create builds the view hidden and
 * stores the demon. SetTargetPos places the view at the demon's screen height. Show maps the talk
 * score to an animation trigger and plays the matching sound effect and demon voice.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI
{
	public class TalkFeelView : View3DUI
	{
		[SerializeField]
		private Animator animator = null;

		private ModelDevil devil_;

		public static TalkFeelView Create(ModelDevil devil, Transform root, Transform target)
		{
			var path = ResourcePath.createUI("battle_talk_feel");
			var view = Sys.UI.Manager.Create<TalkFeelView>(path, root, "battle", null, Layer.UI);

			view.Setup(devil, target);

			return view;
		}

		/// <summary>
		/// Shifts the score by 2 so that -2..3 becomes array index 0..5. For example, -1 gives 1,
		/// which plays "minus_1" with the anger voice. Scores outside -2..3 show nothing.
		/// </summary>
		public void Show(int score) 
		{
            GameManager game = BattleCommon.Singleton<GameManager>.Instance;

			score += 2;
			if (score < 0) { return; }
			if (score >= 6) { return; }

			base.gameObject.SetActive(true);

			string[] action = {
				"minus_2",
				"minus_1",
				"0",
				"plus_1",
				"plus_2",
				"plus_3"
			};

			// 毎回演出を再生したいので初期化させて再アクティブさせる（ここ以下を消すと動かなくなります）
			animator.gameObject.SetActive(false);
			animator.gameObject.SetActive(true);
			
			animator.SetTrigger(action[score]);

            // Indexes 0–1 (score -2, -1) use the anger voice; index 2 (score 0) plays the fail
            // sound with the think voice; indexes 3–5 (score 1..3) play the success sound with the
            // joy voice.
            switch (score)
            {
                case 0:
                case 1:
					game.Sound.Dvl.Play(devil_, ModelDevil.Voice.Anger);
                    break;
                case 2:
                    game.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_TALK_FAIL);
					game.Sound.Dvl.Play(devil_, ModelDevil.Voice.Think);
                    break;
                case 3:
                case 4:
                case 5:
                    game.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_TALK_SUC);
					game.Sound.Dvl.Play(devil_, ModelDevil.Voice.Joy);
                    break;
                default:
                    break;
            }
        }

		public void SetTargetPos(ModelDevil devil, Vector3 pos)
		{
			devil_ = devil;

			// Without a main camera, the view is placed at the local origin.
			if(Camera.main == null) { setLocalPosition(new Vector2(0f, 0f)); return; }

			UISetup();

			// ターゲット座標からUI部分の座標に変換する
			var screenPos = ObjectUtil.worldToScreenPoint(Camera.main, pos);
			Vector2 posVector;

			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform_.parent as RectTransform, screenPos, camera_, out posVector);
			// The x position is fixed at 65, so only the vertical position follows the target.
			posVector.x = 65f;
			setLocalPosition(posVector);
		}

		private void Setup(ModelDevil devil, Transform target)
		{
			devil_ = devil;

			base.gameObject.SetActive(false);
		}
	}
}
