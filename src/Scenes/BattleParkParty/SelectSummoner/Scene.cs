/*
 * Runs the leader-picking screen: each lifecycle hook forwards to Control, while ReceiveArgument
 * and the ReceiveResult overloads keep the Model in step with the scenes around it. The incoming
 * argument supplies the leader list and the current pick. A return from the Summoner detail screen
 * reloads that list and its scroll position, and a SortFilter result re-sorts it in place. result_
 * is the one value handed back to the caller.
 */
using TALVORA.Http;
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Drama;
using Peltevex.Game.Tutorial;
using Peltevex.Game.Party;
using Peltevex.Http.Shop;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.SummonerList;
using Peltevex.Scenes.Summoner;

namespace Peltevex.Scenes.BattleParkParty.SelectSummoner
{
	/// <summary>
	/// Scene for the leader list. Both going back and choosing a leader hand result_ to the
	/// previous scene.
	/// </summary>
	public class Scene : Base
	{
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnInitSceneWait()
		{

		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}

		public override void OnStartSceneWait()
		{

		}

		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}

		public override void OnPrepareEndScene(bool isNextAddScene)
		{

		}

		public override void OnPrepareEndSceneWait()
		{

		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			Game.Party.BG.Remove();

			TALVORA.uGUI.Manager.ClearGroup ("summoner_list");
		}

		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back(result_);
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Initialize builds the list first, so the selected leader is set against the new
			// list; Control.OnStart reads SelectSummoner.uniq to mark it.
			model_.Initialize(arg.smns);

			model_.SelectSummoner = arg.smn;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Summoner.Result res)
		{
			// The detail screen returns its own list, which replaces the current one, along with
			// where it was scrolled.
			model_.Initialize(res.summoners);

			model_.scrollPos = res.scrollPos;

		}

		/// <summary>
		/// A new sort order resets the scroll to the top.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res)
		{
			// SortIndex and the direction are both set before SortExec, so it sorts once with the
			// new settings.
			model_.SortIndex = (Model.Sort)res.sortIndex;
			model_.SetOrder(res.ascend);
			model_.SortExec();
			model_.scrollPos = 0.0f;
		}

		private Control control_;
		private Model model_;
		private Result result_;
	}
}
