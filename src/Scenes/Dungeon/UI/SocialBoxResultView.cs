/*
 * Creates the box result panel, activates only the objResult entry whose index equals result, then
 * plays "entry". A result outside the array leaves every entry hidden.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.UI
{
    /// <summary>
    /// Treasure box outcome mark: result 0 is a miss, 1 a hit and 2 the jackpot.
    /// </summary>
    public class SocialBoxResultView : MonoBehaviour
    {
        [SerializeField] Animator anim = null;
        [SerializeField] GameObject[] objResult = null;

        public static SocialBoxResultView Create(int result, Transform root)
        {
            SocialBoxResultView inst = Peltevex.Sys.UI.Manager.Create<SocialBoxResultView>("Prefabs/Dungeon/social_box_result_ui", root, "dungeon");
            inst.Setup(result);
            return inst;
        }

        private void Setup(int result)
        {
            for (int i = 0; i < objResult.Length; i++)
            {
                // Each entry is set explicitly, so entries enabled in the prefab are turned off as
                // well.
                objResult[i].SetActive(i == result);
            }
            anim.SetTrigger("entry");
        }
    }
}
