/*
 * Item menu tutorial in two dramas. After drama 001 the menu is opened and touch is briefly
 * enabled; 0.8 seconds later touch is disabled and cleared, and drama 002 plays. The end of 002
 * finishes the tutorial.
 */
using System;
using static Peltevex.Scenes.Battle.BattleCommon;
using UnityEngine;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Item : Base
	{
		public System.Action MeunTap { get; set; }

		public static int TutorialId()
		{
			return 413;
		}

		protected override void DoInitialize()
		{
			UIView.SetTutorialItemTag(false, "001");
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			switch (base.Suffix)
			{
			case "001":
				UIView.SetTutorialItemTag(true, string.Empty);
				EventManager.SafeTrigger(new EventOpenMenu());
				EventManager.SafeTrigger(new Peltevex.Scenes.Battle.UI.EventFrontTouchHandler
				{
					isActive = true
				});
				Control.StartCoroutine(BattleCommon.WaitActionWithParam(0.8f, delegate
				{
					EventManager.SafeTrigger(new Peltevex.Scenes.Battle.UI.EventFrontTouchHandler
					{
						isActive = false,
						isClear = true
					});
					StartB();
				}));
				break;
			case "002":
				EndProcess();
				break;
			}
		}

		protected override void EndProcess()
		{
			UIView.SetTutorialItemTag(true, string.Empty);
			Finish();
		}

		public void StartB()
		{
			UIView.SetTutorialItemTag(false, "002");
			// isStop is false, so this drama skips the DramPlayProcess call that later dramas
			// normally make.
			DramaCreateWithBlur("002", false);
		}
	}
}
