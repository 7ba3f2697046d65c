/*
 * Instantiates the awaken unlock item prefab under a given root in the do_awaken UI group through
 * Sys.UI.Manager, and runs its Setup before returning it.
 */
using UnityEngine;

using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Awaken.DoAwaken
{
    public class UnlockItemView : MonoBehaviour
    {
        public static UnlockItemView Create(string skillName, Transform root)
        {
            var instance = Sys.UI.Manager.Create<UnlockItemView>(
                    path: "Prefabs/Awaken/awaken_unlock_item_ui",
                    root: root,
                    group: "do_awaken"
                    );
            instance.Setup();
            return instance;
        }

        private void Setup()
        {
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }

}
