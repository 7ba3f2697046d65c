/*
 * Shows one awaken material: an icon for the item with the required count, and a label comparing
 * the held count with the requirement. Both a tap and a long press on the icon forward the prize
 * through onClickIcon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Sys;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Awaken
{
    public class ItemView : MonoBehaviour
    {
        [SerializeField]
        private Transform iconRoot;

        [SerializeField]
        private Text txtRequiredNum;

        [SerializeField]
        private Text txtRequiredDesc;

        public Action<SCPrize> onClickIcon;

        Game.Prize.View icon;

        public Game.Prize.View Icon { get { return icon; } }

        public static ItemView Create(int itemId, int required, Transform root, bool isAwakenTutorial)
        {
            var instance = Sys.UI.Manager.Create<ItemView>(
                    path: "Prefabs/Awaken/awaken_material_item",
                    root: root,
                    group: "awaken"
                    );
            instance.Setup(itemId, required, isAwakenTutorial);
            return instance;
        }

        private void Setup(int itemId, int required, bool isAwakenTutorial)
        {
            // type 2 is the same value Control uses when turning an SCItem into an SCPrize for
            // ItemSimple.
            var prize = new SCPrize
            {
                id = itemId,
                type = 2,
                num = required
            };
            icon = Game.Prize.View.Create(prize, iconRoot);
            icon.onClick = OnClickIcon;
            icon.onLongPress = OnClickIcon;

            //所持数を取得
            int numPossess = 0;

            // In the awaken tutorial the held count is reported as equal to the requirement, so
            // the label never turns COLOR_NOT_ENOUGH, whatever the player holds.
            if (isAwakenTutorial)
            {
                numPossess = required;
            }
            else
            {
                numPossess = Game.PlayerInfo.Model.GetAwakeItem(itemId);
            }

            txtRequiredNum.text = TALVORA.Text.Manager.GetText("game_num_slash_max", numPossess, required); ;
            txtRequiredDesc.text = TALVORA.Text.Manager.GetText("awaken_required_desc");

            // Example: 3 held against 5 required colors the count with Model.COLOR_NOT_ENOUGH; 5
            // or more keeps the prefab's color.
            if (numPossess < required)
            {
                txtRequiredNum.color = Model.COLOR_NOT_ENOUGH;
            }
        }

        private void OnClickIcon(SCPrize prize)
        {
            onClickIcon?.Invoke(prize);
        }
    }

}
