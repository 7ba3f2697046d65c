/*
 * Creates the reward image view from its prefab under a parent and requests the ChallengeTaskClear
 * icon named imgName into its RawImage. ClearDialogView uses it for the category reward picture.
 */
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.ChallengeTask
{
    public class ItemRewardView : MonoBehaviour
    {
        [SerializeField] private RawImage rimg;

        public static ItemRewardView Create(string imgName, Transform parent)
        {
            var view = Manager.Create<ItemRewardView>(
                "Prefabs/ChallengeTask/challenge_task_list_reward_item",
                parent
            );
            view.Setup(imgName);
            return view;
        }

        private void Setup(string imgName)
        {
            // 画像
            string filepath = Static.GetImageFilePath(Static.Icon.ChallengeTaskClear, imgName);
            ImageLoader.Request(this.rimg, filepath);
        }
    }
}
