/*
 * Shows one magatama series as a drop entry. Setup looks the series up by id, requests its icon
 * into the raw image and sets its name. It then builds the set-effect line from the localized
 * quest_drop_magatama_set text, with the effect's count, type name and value as arguments.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Map;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using Peltevex.Common;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// 魔玉セットView
	/// </summary>
	public class MagatamaView : MonoBehaviour
	{

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static MagatamaView Create(int series_id, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<MagatamaView> ("Prefabs/Map/DropItem/drop_item_magatama_item", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (series_id);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(int series_id)
		{
			var magatama_series = Context.FindMagatamaSeries (series_id);
			// An unknown series id leaves the prefab's image and texts as they were.
			if (magatama_series == null) {
				return;
			}
			string imgPath = Static.GetImageFilePath (Static.Icon.MagatamaSeries, magatama_series.img);
			ImageLoader.Request (this.rimg, imgPath);
			this.txtName.text = magatama_series.name;
			// The count is formatted as plain text here, while the type name and value strings
			// come from Context helpers.
			string num = magatama_series.set_eff.num.ToString ();
			string type = Context.GetMagatamaEffectName (magatama_series.set_eff.type);
			string value = Context.GetMagatamaEffectValue (magatama_series.set_eff);
			this.txtEffect.text = TALVORA.Text.Manager.GetText ("quest_drop_magatama_set", num, type, value);
		}

		[SerializeField] private UnityEngine.UI.RawImage rimg;
		[SerializeField] private UnityEngine.UI.Text txtEffect;
		[SerializeField] private UnityEngine.UI.Text txtName;
	}
}
