/*
 * Builds the sale badge for a result item row. Both factories load the same prefab and differ only
 * in the label they set. Create uses the "will sell" text key and CreateSold uses the "sold" text
 * key.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Result.Page
{
    using Manager = Peltevex.Sys.UI.Manager;
    public class ItemSellTag : MonoBehaviour
    {
        [SerializeField]
        private Text txtTag;

        public static ItemSellTag Create(Transform parent)
        {
            var instance = Manager.Create<ItemSellTag>(
                "Prefabs/Result/result_row_item_tag_sell", parent);
            instance.Setup();
            return instance;
        }
        public static ItemSellTag CreateSold(Transform parent)
        {
            var instance = Manager.Create<ItemSellTag>(
                "Prefabs/Result/result_row_item_tag_sell", parent);
            instance.SetupSold();
            return instance;
        }

        private void Setup()
        {
            txtTag.text = TALVORA.Text.Manager.GetText("battle_result_item_will_sell");
        }

        private void SetupSold()
        {
            txtTag.text = TALVORA.Text.Manager.GetText("battle_result_item_sold");
        }
    }
}
