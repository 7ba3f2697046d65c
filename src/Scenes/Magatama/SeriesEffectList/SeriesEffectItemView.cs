/*
 * Fills one row of the series effect list from a series record: its name, its image, a formatted
 * set effect line and the effect description.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Magatama;
using Peltevex.Common;

namespace Peltevex.Scenes.Magatama.SeriesEffectList
{
	public class SeriesEffectItemView : MonoBehaviour
	{
		[SerializeField]
		RawImage seriesImg;

        [SerializeField]
        Text seriesName;

        [SerializeField]
        Text effectDesc;

        [SerializeField]
        Text detailDesc;

        /// <summary>
        /// Creates the row prefab under parent in the magatama_series_effect group and fills it
        /// immediately.
        /// </summary>
        public static SeriesEffectItemView Create(SCBDMagatamaSeries info, Transform parent)
        {
			// UI生成
			SeriesEffectItemView view_ = Sys.UI.Manager.Create<SeriesEffectItemView>(
				                                "Prefabs/Magatama/magatama_set_dialog_item", parent,
				"magatama_series_effect", null, TALVORA.uGUI.Layer.UI);

			// 初期化など
			view_.Setup(info);

			return view_;
		}

		public void Setup(SCBDMagatamaSeries series)
        {
            // シリーズ名
            seriesName.text = series.name;

            // シリーズ画像
            string path = Static.GetImageFilePath (Static.Icon.MagatamaSeries, series.img);
            ImageLoader.Request (seriesImg, path);
            
            // シリーズ効果
            string num = series.set_eff.num.ToString ();
            string effectName = Context.GetMagatamaEffectName (series.set_eff.type);
            string value = Context.GetMagatamaEffectValue (series.set_eff);
            
            effectDesc.text = TALVORA.Text.Manager.GetText ("magatama_series_eff_list_percent", num, effectName, value);

            // 説明
            detailDesc.text = series.set_eff.effect_desc;
		}

	}
}
