/*
 * Shows one magatama ranking row: Create instantiates the row prefab under the given parent and
 * fills it from the rank entry. Setup looks up the magatama series by id. If the series is found,
 * it writes the rank, percentage, name, set bonus value, set count and effect name, and picks an
 * icon from the serialized sprite array by effect type. ValueText formats a set effect's value for
 * display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DevilReview.Magatama {
    public class ItemView : MonoBehaviour {
        /// <summary>
        /// The values index sprIconArray, so the prefab's array must be ordered to match this enum.
        /// </summary>
        public enum SpriteType {
			Hp,
			PhyAtk,
			PhyDef,
			MagAtk,
			MagDef,
			Hit,
			Eva,
			Speed,
		}
        const string GamePlusNumStr = "game_plus_num";

        public Action<SCMagatamaRank> onClick = null;
        [SerializeField]
        private Image imgIcon = null;
        [SerializeField]
        private Text txtName = null;
        [SerializeField]
        private Text txtValue = null;
        [SerializeField]
        private Text txtSetNum = null;
        [SerializeField]
        private Text txtEffect = null;
        [SerializeField]
        private Text txtRank = null;
        [SerializeField]
        private Text txtRatio = null;
        [SerializeField]
        private Sprite[] sprIconArray = null;

        public static ItemView Create(SCMagatamaRank mgtm, Transform root) {
            var itemView = Manager.Create<ItemView>("Prefabs/DevilReview/Magatama/magatama_item",
                root, null, null, TALVORA.uGUI.Layer.UI, false);
            itemView.Setup(mgtm);
            return itemView;
        }

        private void Setup(SCMagatamaRank mgtm) {
            var series = Context.FindMagatamaSeries(mgtm.series_id);
            // An unknown series leaves every text and the icon as the prefab set them.
            if (null == series) { return; }

            var set_eff = series.set_eff;
            txtRank.text = mgtm.rank.ToString();
            // A percent of 12 is shown as 12%.
            txtRatio.text = mgtm.percent.ToString() + "%";
            txtName.text = series.name;
            txtValue.text = ValueText(set_eff);
            txtSetNum.text = set_eff.num.ToString();
            txtEffect.text = Context.GetMagatamaEffectName(set_eff.type);
			// Each listed effect indexes sprIconArray, so the array needs at least seven entries,
			// since Eva is index 6.
			switch(set_eff.type)
			{
			case (int)Http.Magatama.Effect.Inflate:
				imgIcon.sprite = sprIconArray[(int)SpriteType.Hp];
				break;

			case (int)Http.Magatama.Effect.ATK:
				imgIcon.sprite = sprIconArray[(int)SpriteType.PhyAtk];
				break;

			case (int)Http.Magatama.Effect.DEF:
				imgIcon.sprite = sprIconArray[(int)SpriteType.PhyDef];
				break;

			case (int)Http.Magatama.Effect.MAG:
				imgIcon.sprite = sprIconArray[(int)SpriteType.MagAtk];
				break;

			case (int)Http.Magatama.Effect.HIT:
				imgIcon.sprite = sprIconArray[(int)SpriteType.Hit];
				break;

			// Any effect type not listed leaves the prefab icon.
			case (int)Http.Magatama.Effect.AVD:
				imgIcon.sprite = sprIconArray[(int)SpriteType.Eva];
				break;
			}
        }

        public static string ValueText(SCMagatamaEffect effect) {
            // Zero and positive values go through the localized plus-number text with the value as
            // its argument; negative values are shown as the bare number with its minus sign.
            var value_text = effect.val >= 0 ? TALVORA.Text.Manager.GetText(GamePlusNumStr, effect.val.ToString()) : effect.val.ToString();
            // The first group keeps the plain value and the second group gets a percent sign, so
            // an EXP value of -5 becomes -5%; types in neither group also keep the plain value.
            switch (effect.type) {
            case (int)Http.Magatama.Effect.ATK:
            case (int)Http.Magatama.Effect.MAG:
            case (int)Http.Magatama.Effect.DEF:
            case (int)Http.Magatama.Effect.HIT:
            case (int)Http.Magatama.Effect.AVD:
            case (int)Http.Magatama.Effect.Inflate:
                break;
            case (int)Http.Magatama.Effect.EXP:
            case (int)Http.Magatama.Effect.MAG_UP:
            case (int)Http.Magatama.Effect.COUNT_WEAK:
            case (int)Http.Magatama.Effect.COUNT_NUETRAL:
            case (int)Http.Magatama.Effect.COUNT_RESIST:
            case (int)Http.Magatama.Effect.COUNT_REFLACT:
            case (int)Http.Magatama.Effect.COUNT_ABSORB:
            case (int)Http.Magatama.Effect.SEAL_SUCCEED:
            case (int)Http.Magatama.Effect.FATE_SUCCEED:
            case (int)Http.Magatama.Effect.ENEMY_ATK:
            case (int)Http.Magatama.Effect.ENEMY_MAG:
            case (int)Http.Magatama.Effect.ENEMY_DEF:
                value_text += "%";
                break;
            }

            return value_text;
        }
    }
}
