/*
 * Gives scene-wide access to effect pools configured in the inspector, each tagged with a type and
 * a name. Awake registers this component as the static instance, optionally adds a wildcard Pool,
 * and calls Setup on each configured pool. OnDestroy clears the instance.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.Effect
{
    /// <summary>
    /// エフェクトマネージャー
    /// </summary>
    public class Manager : MonoBehaviour
    {
        public enum Type
        {
            None
        }

        [System.Serializable]
        public class PoolInfo
        {
            [SerializeField]
            Type type_;
            public Type Type { get { return this.type_; } }

            [SerializeField]
            string name_ = string.Empty;
            public string Name { get { return this.name_; } }

            [SerializeField]
            Pool pool_;
            public Pool Pool { get { return this.pool_; } }
        }

        static Manager instance_;

        [SerializeField]
        PoolInfo[] poolInfo_;

        [SerializeField]
        Pool wildCard_;

        [SerializeField]
        bool isCreateWildCard_;

        public static Manager Instance { get { return Manager.instance_; } }

        /// <summary>
        /// This reads through Instance, so it needs a live Manager.
        /// </summary>
        public static Pool WildCard { get { return Manager.Instance.wildCard_; } }

        /// <summary>
        /// Returns the first configured pool whose type matches, or null if there is none.
        /// </summary>
        public Pool GetWithType(Type type)
        {
            foreach (var elm in this.poolInfo_)
            {
                if (elm.Type != type)
                {
                    continue;
                }

                return elm.Pool;
            }

            return null;
        }

        void Awake()
        {
            Manager.instance_ = this;

            // A wildcard pool set in the inspector is kept; a new one is added only when none is
            // set and the flag asks for it.
            if (this.wildCard_ == null && this.isCreateWildCard_)
            {
                this.wildCard_ = this.gameObject.AddComponent<Pool>();
            }

            foreach (var elm in this.poolInfo_)
            {
                // Each pool receives this manager and its configured name; the wildcard pool is
                // not set up here.
                elm.Pool.Setup(this, elm.Name);
            }
        }

        void OnDestroy()
        {
            Manager.instance_ = null;
        }
    }
}
