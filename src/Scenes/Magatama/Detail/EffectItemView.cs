/*
 * Shows one magatama effect as a label and value row. Create instantiates the row prefab under the
 * given root transform, and Setup fills the label with the effect type's name and the value with
 * its number. The detail view calls Create once for each effect slot it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Magatama.Detail
{
    public class EffectItemView : MonoBehaviour
    {
        [SerializeField]
        private Text txtLabel = default;

        [SerializeField]
        private Text txtValue = default;

        public static EffectItemView Create(SCMagatamaEffect effect, Transform root)
        {
            var prefab = Manager.Create<EffectItemView>("Prefabs/Magatama/Detail/magatama_detail_effect_item", root, null, null, TALVORA.uGUI.Layer.UI, false);
            prefab.Setup(effect);
            return prefab;
        }

        void Setup(SCMagatamaEffect effect)
        {
            txtLabel.text = Context.GetMagatamaEffectName(effect.type);
            // The value is shown with plain ToString, without units or formatting.
            txtValue.text = effect.val.ToString();
        }
    }
}
