/*
 * Loads the guild devil-model prefab into the "guild" UI group on the UI layer and sets it up from
 * the given devil data, so the guild scene's group clear removes it.
 */
using UnityEngine;
using Peltevex.Sys.UI;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Guild {
	/// <summary>
	/// Guild Devil Model View.
	/// </summary>
	public class ModelView : Game.Devil.ModelView {
		public static ModelView Create (SCDevil devil) {
				var view = Manager.Create<ModelView>(
					"Prefabs/Guild/guild_devil_model",
					null,
					"guild",
					null,
					TALVORA.uGUI.Layer.UI,
					true
				);
				view.Setup (devil, true);
				return view;
		}
	}
}
