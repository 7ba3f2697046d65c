/*
 * Shows one magatama series in the info panel. It looks up the series base data by id, loads its
 * icon, and shows its name and set-effect text. An unknown id returns early, leaving the prefab's
 * image and texts as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;
using static Peltevex.Common.Static;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// 魔玉群1つ
    /// </summary>
    public class MagaSeriesView : MonoBehaviour
    {

        /// <summary>
        /// 魔玉画像
        /// </summary>
        [SerializeField]
        private RawImage rimg;

        /// <summary>
        /// 魔玉群効果
        /// </summary>
        [SerializeField]
        private Text txtEffect;

        /// <summary>
        /// 魔玉群名
        /// </summary>
        [SerializeField]
        private Text txtName;

        /// <summary>
        /// 生成
        /// </summary>
        public static MagaSeriesView Create(int series_id, Transform root)
        {
            MagaSeriesView view = Manager.Create<MagaSeriesView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_magatama_item",
                root);
            view.Setup(series_id);
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(int series_id)
        {
            SCBDMagatamaSeries bd = Common.Context.FindMagatamaSeries(series_id);
            if (bd == null)
            {
                return;
            }
            // The icon path is built from the series image name with the shared icon path helper
            // for the magatama series icon type.
            string tex_path = GetImageFilePath(Icon.MagatamaSeries, bd.img);
            ImageLoader.Request(rimg, tex_path);

            txtName.text = bd.name;

            // The set count, the effect name and the formatted effect value fill the localized
            // template's three slots in that order.
            string num = bd.set_eff.num.ToString();
			string effname = Common.Context.GetMagatamaEffectName(bd.set_eff.type);
            string effnum = Common.Context.GetMagatamaEffectValue(bd.set_eff);
			txtEffect.text = TALVORA.Text.Manager.GetText("quest_drop_magatama_set", num, effname, effnum);
		}
    }
}
