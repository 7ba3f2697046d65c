/*
 * Spawns a notification balloon under the given transform in the UI group, using the small prefab
 * when is_size_s is true and the medium one otherwise, shows the message and starts its entry
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Notifications
{
    public class BalloonView : MonoBehaviour
    {
        [SerializeField] Animator animator;
        [SerializeField] private Text text = null;

        public static BalloonView Create(Transform trs, bool is_size_s, string message, string group)
        {
            string path = "Prefabs/Notification/notification_balloon";
            if (is_size_s)
            {
                path += "_s";
            }
            else
            {
                path += "_m";
            }
            BalloonView instance = Sys.UI.Manager.Create<BalloonView>(path, trs, group);
            instance.Setup(message);
            return instance;
        }

        private void Setup(string message) {
            animator.SetTrigger("entry");
            this.text.text = message;
        }

        public void end()
        {
            animator.SetTrigger("out");
            Destroy(gameObject);
        }
    }
}
