/*
 * Shows the level-up popup. Create instantiates the prefab under the given parent and calls Setup,
 * which writes the new level and fires the "entry" animation trigger. Setup is public, so calling
 * it again rewrites the level and restarts the animation.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Result
{
    public class LevelUpView : MonoBehaviour
    {
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private Text levelNum;

        public static LevelUpView Create(int level, Transform parent)
        {
            var instance = Manager.Create<LevelUpView>(
                "Prefabs/Result/lvup", parent, "result");
            instance.Setup(level);
            return instance;
        }

        public void Setup(int level)
        {
            levelNum.text = level.ToString();
            anim.SetTrigger("entry");
        }

        ////////////////////////
        // UnityEvent

        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }
    }
}
