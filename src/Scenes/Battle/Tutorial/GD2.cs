/*
 * Dungeon tutorial that forwards drama taps to the battle menu: node 0 taps the menu button, node
 * 1 the change button, and node 2 a caller-supplied action. NextChangeDialog plays drama 003 after
 * a one-second input lock, and ending finishes without a server call.
 */
using System;
using static Peltevex.Scenes.Battle.BattleCommon;
using UnityEngine;
using UnityEngine.EventSystems;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class GD2 : Base
	{
		private System.Action tapAction_;

		/// <summary>
		/// Static, so it is shared by all instances. It is set when the change button is tapped
		/// through the drama and cleared by NextChangeDialog.
		/// </summary>
		public static bool IsChangeDlgPlaying = false;

		public static int TutorialId()
		{
			return -128;
		}

		public void NextChangeDialog(System.Action tapAction)
		{
			tapAction_ = tapAction;
			IsChangeDlgPlaying = false;
			EventSystem eventSystem = UnityEngine.Object.FindObjectOfType<EventSystem>();
			eventSystem.enabled = false;
			Control.StartCoroutine(BattleCommon.WaitActionWithParam(1f, delegate
			{
				eventSystem.enabled = true;
				DramaCreateWithBlur(base.Model.DungeonTutorialPath, "003");
			}));
		}

		protected override void DoInitialize()
		{
			UIView.DungeonTutorialSet();
			DramaCreateWithBlur(base.Model.DungeonTutorialPath, base.Model.DungeonTutorialSuff);
		}

		protected override void OnDramaTap(string tag)
		{
			switch (tag)
			{
			case "tutorial_tgt_node_0":
				UIView.Menu.MenuButtonSetTap();
				break;
			case "tutorial_tgt_node_1":
				IsChangeDlgPlaying = true;
				UIView.Menu.ChangeButtonSetTap();
				break;
			case "tutorial_tgt_node_2":
				// Needs NextChangeDialog to have run first so that tapAction_ is set.
				tapAction_();
				break;
			}
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			Finish(false, null, false);
		}
	}
}
