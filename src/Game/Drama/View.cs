/*
 * Creates the main drama UI from the drama_ui prefab and returns its DramaPlayer, on the overlay
 * layer unless another layer is given.
 */
using UnityEngine;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Game.Drama
{
	public static class View
	{
		public static DramaPlayer Create(uGUI.Layer layer = uGUI.Layer.Overlay)
		{
			DramaPlayer ret = Peltevex.Sys.UI.Manager.Create<DramaPlayer>("Prefabs/Drama/drama_ui", null, "drama", null, layer);

			return ret;
		}
	}

}
