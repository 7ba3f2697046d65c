/*
 * Builds the social battle panel. Create loads the prefab under root, and Setup writes the name of
 * the devil found by dvl_id. It shows a prize view for the first reward only and skips it when the
 * reward array is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.Dungeon.UI
{
    /// <summary>
    /// Social battle notice: the devil that holds the player and the reward for freeing it.
    /// </summary>
    public class SocialBattleView : MonoBehaviour
    {
        [SerializeField] Text txtDevil = null;
        [SerializeField] Transform trsReward = null;

        public static SocialBattleView Create(SCSocialBattleInfo info, Transform root)
        {
            SocialBattleView inst = Peltevex.Sys.UI.Manager.Create<SocialBattleView>("Prefabs/Dungeon/social_battle_ui", root, "dungeon");
            inst.Setup(info);
            return inst;
        }

        private void Setup(SCSocialBattleInfo info)
        {
            txtDevil.text = Context.FindDevil(info.dvl_id).name;
            if (info.reward != null && info.reward.Length > 0)
            {
                Game.Prize.View.Create(info.reward[0], trsReward, "dungeon", false, true, true);
            }
        }
    }
}
