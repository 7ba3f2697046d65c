/*
 * Runs the magatama box scene: it starts Control, loads the icon asset data the box needs, and
 * forwards scene changes to the scene Manager. LoadAB registers a progress entry, gathers data for
 * the five empty part icons and for each series icon, and passes that list to the download call.
 * The AbInitLoader callback records failure in abError and marks the progress entry done. Once
 * abError is set, the start, control and end hooks return without calling Control.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.MagatamaBox
{
	public class Scene : Common.Scene.Base
	{
		private Control control_;
		private Model model_;
		private Result result_;

		/// <summary>
		/// Progress key hashed from "ab". LoadAB registers it with addProgress, and the loader
		/// callback closes it with setDoneProgress.
		/// </summary>
		private readonly uint ProgressID_Ab = calcHash("ab");
		/// <summary>
		/// Set only by the loader callback, as the inverse of its success flag.
		/// </summary>
		private bool abError = false;

		public Scene()
		{}

		public override void OnInitScene()
		{
			control_.OnInit();

			LoadAB();
		}

		public override void OnInitSceneWait()
		{}

		public override void OnStartScene()
		{
			if (abError)
			{
				return;
			}

			control_.OnStart();
		}

		public override void OnStartSceneWait()
		{}

		public override void OnStartControl()
		{
			if (abError)
			{
				return;
			}

			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			if (abError)
			{
				return;
			}

			enableBack = false;
			control_.StopControl();
		}

		public override void OnPrepareEndScene(bool isNextAddScene)
		{}

		public override void OnPrepareEndSceneWait()
		{}

		public override void OnEndScene()
		{
			if (abError)
			{
				return;
			}

			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("magatama_box");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		//============================================================
		// 他のシーンへ
		// シーン開始呼び出し
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty id returns to the previous scene and passes result_; any other id
			// changes to that scene.
			if(string.IsNullOrEmpty(sceneId))
			{
				Manager.Back(result_);
			}
			else
			{
				Manager.Change(sceneId, attr: attr);
			}
		}

		// シーン開始呼び出し
		public void OnAddScene(string sceneId, object arg)
		{
			Manager.Add(sceneId, arg);
		}

		//============================================================
		// 前シーンからの引数受け取りメソッド

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Passes the previous scene's item_id, lot and present_id to the model.
			this.model_.Initialize(arg.item_id, arg.lot, arg.present_id);
		}

		/// <summary>
		/// Part numbers passed to MagatamaPartImgName, one empty icon for each.
		/// </summary>
		private static readonly int[] PARTS = new int[]{ 1, 2, 3, 4, 5 };
		private void LoadAB()
		{
			// Registered before any loading starts; the callback at the end of this method marks
			// it done.
			addProgress(ProgressID_Ab);

			var list = new List<TALVORA.Ab.Data>();
			for (int idx = 0; idx < PARTS.Length; ++idx)
			{
				var ab = TALVORA.Ab.Manager.GetData(Static.GetImageFilePath(Static.Icon.MagatamaEmpty, Context.MagatamaPartImgName(PARTS[idx])));
				// Paths that return no data are left out, so the list can be shorter than five.
				if (ab != null)
				{
					list.Add(ab);
				}
			}

			var series = Context.magatamaSeries;
			if (series != null)
			{
				for (int idx = 0; idx < series.Length; ++idx)
				{
					// Null series entries and ids unknown to FindMagatamaSeries are skipped rather
					// than failing the load.
					if (series[idx] == null)
					{
						continue;
					}

					var magatamaSeries = Context.FindMagatamaSeries(series[idx].id);
					if (magatamaSeries == null)
					{
						continue;
					}

					var ab = TALVORA.Ab.Manager.GetData(Static.GetImageFilePath(Static.Icon.MagatamaSeries, magatamaSeries.img));
					if (ab != null)
					{
						list.Add(ab);
					}
				}
			}

			TALVORA.Ab.Manager.Download(list, null);

			// The success flag from the loader is kept so that the later lifecycle hooks can skip
			// Control after a failure.
			Peltevex.Common.AbInitLoader.Setup((_success) => {
				abError = !_success;
				setDoneProgress(ProgressID_Ab, true);
			});
		}
	}
}
