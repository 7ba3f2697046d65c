/*
 * Long-press tutorial that runs four dramas across scenes. Drama 001 plays in battle, 002 inside a
 * DevilSimple scene opened for the first enemy, and 003 when OnSceneBack runs with Suffix still
 * 001. Drama 004 plays alongside a DevilSkillSimple scene, and its end finishes the tutorial.
 */
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class LongPress : Base
	{
		public static int TutorialId()
		{
			return 407;
		}

		protected override void DoInitialize()
		{
			UIView.SetEnemyTargetTag(false, 0, base.Model.EnemyGroup[0]);
			DramaCreateWithBlur("001").SetWipeCamera(View.GetViewCamera());
		}

		/// <summary>
		/// Suffix is still 001 here because drama 002 was handed to the other scene through its
		/// argument, not through DramaCreateWithBlur. Input is locked for one second before drama
		/// 003 plays.
		/// </summary>
		public override void OnSceneBack()
		{
			switch (base.Suffix)
			{
			case "001":
				UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
				eventSystem.enabled = false;
				Control.StartCoroutine(BattleCommon.WaitActionWithParam(1f, delegate
				{
					eventSystem.enabled = true;
					UIView.SetTutorialLongPressTag(false, "003");
					DramaCreateWithBlur("003");
				}));
				break;
			}
		}

		protected override void OnDramaEnd()
		{
			switch (base.Suffix)
			{
			case "001":
				UIView.SetEnemyTargetTag(true, 0, base.Model.EnemyGroup[0]);
				ModelDevil modelDevil = base.Model.EnemyGroup[0];
				SCDevil scDevil = new SCDevil();
				modelDevil.Data.copyTo(scDevil);
				// Passes the tutorial data and suffix 002 on to the DevilSimple scene.
				Peltevex.Scenes.DevilSimple.Argument argument = new Peltevex.Scenes.DevilSimple.Argument(scDevil, true, false, 0, false);
				modelDevil.Data.anlz = modelDevil.Analyze.attr;
				argument.scInGameTutorial = base.Data;
				argument.tutorialSuffix = "002";
				UIView.SetTutorialLongPressTag(false, "002");
				Peltevex.Sys.Scene.Manager.Add("DevilSimple", argument);
				break;
			case "003":
			{
				UIView.SetTutorialLongPressTag(true, string.Empty);
				Scene.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(Action.unitEffect_.Unit.Skill[0], false));
				Peltevex.Game.Drama.ViewOnDrama viewOnDrama = DramaCreateWithBlur("004");
				// Sets the same black-background hook that DramaCreateWithBlur already installs.
				viewOnDrama.OnActorChange = delegate(bool isChange)
				{
					viewOnDrama.DramaPlayer.BlackBG(isChange);
				};
				break;
			}
			case "004":
				EndProcess();
				break;
			}
		}

		protected override void EndProcess()
		{
			UIView.SetEnemyTargetTag(true, 0, base.Model.EnemyGroup[0]);
			UIView.SetTutorialLongPressTag(true, string.Empty);
			Finish();
		}
	}
}
