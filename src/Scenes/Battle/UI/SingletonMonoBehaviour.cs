/*
 * Lazy per-type lookup of an object in the loaded scenes. The first access to Instance searches
 * with FindObjectOfType and caches the result. Destroy only clears that cache, so the next access
 * searches again.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
    /// <summary>
    /// MonoBehaviourのシングルトン.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance
        {
            get
            {
                // Unity's overloaded null check is also true for a destroyed object, so a
                // destroyed instance triggers a new search.
                if (instance_ == null)
                {
                    instance_ = (T)FindObjectOfType(typeof(T));
                }

                return instance_;
            }
        }

        /// <summary>破棄.</summary>
        public static void Destroy()
        {
            instance_ = null;
        }

        /// <summary>自身のインスタンス.</summary>
        private static T instance_;
    }
}
