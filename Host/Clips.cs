// Plays the part of the clips of the shared views that every screen goes through, which no art supplies
// here: the scene-change wipe sends 1 when its entry has covered the screen and 0 when its out has
// uncovered it, and the common dialog's closing clip sends its end once the dialog was told to close;
// the battle entry wipe, whose emitters' cell clips are missing, ends once it was played.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public class Clips : MonoBehaviour
	{
		readonly HashSet<Animator> closed = new HashSet<Animator>();

		// A wipe that has covered the screen and not yet uncovered it, or that is still playing.
		public static bool Wiping()
		{
			return FindObjectsOfType<Peltevex.Common.SceneWipe>().Any(w => !w.IsDone || Last(w) == "entry");
		}

		void LateUpdate()
		{
			foreach (var wipe in FindObjectsOfType<Peltevex.Common.SceneWipe>())
			{
				if (!wipe.IsDone && Last(wipe) != null) End(wipe, Last(wipe) == "entry" ? 1 : 0);
			}
			foreach (var dialog in FindObjectsOfType<Peltevex.Common.UI.Dialog.View>())
			{
				var anim = dialog.GetComponentInChildren<Animator>(true);
				if (anim.played.LastOrDefault() == "out" && closed.Add(anim)) End(dialog, 0);
			}
			foreach (var wipe in FindObjectsOfType<Peltevex.Scenes.Battle.Wipe>())
			{
				if (!wipe.IsDone) EndBattleWipe(wipe);
			}
			closed.RemoveWhere(a => a == null);
		}

		static string Last(Component view)
		{
			return view.GetComponentInChildren<Animator>(true).played.LastOrDefault();
		}

		// What the last of its emitters' ends does (Peltevex.Scenes.Battle.Wipe.Awake).
		static void EndBattleWipe(Peltevex.Scenes.Battle.Wipe wipe)
		{
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			typeof(Peltevex.Scenes.Battle.Wipe).GetField("isDone", flags).SetValue(wipe, true);
			var done = (System.Action)typeof(Peltevex.Scenes.Battle.Wipe).GetField("onDone", flags).GetValue(wipe);
			if (done != null) done();
		}

		static void End(Component view, int id)
		{
			foreach (var r in view.GetComponentsInChildren<Peltevex.Common.Animation.EventReceiver>(true)) r.OnAnimationEvent(id);
		}
	}
}
