/*
 * ItemData is the inspector-set description of one pool: a prefab or asset name to clone, and how
 * many copies to make. Item owns one pool. Setup clones the source InitCreate times under its own
 * transform, adds a Data to each clone and keeps them in a DataList. Get hands out the first idle
 * Data and marks it as in use. A handed-out object goes back to the pool through Data.Dispose.
 */
using System.Collections.ObjectModel;
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.Pool
{
    [System.Serializable]
    public class ItemData
    {
        [SerializeField]
        private bool isAutoCreate_;
        public bool IsAutoCreate { get { return isAutoCreate_; } }
        [SerializeField]
        private GameObject cloneGob_;
        [SerializeField]
        private string cloneName_;
        [SerializeField]
        private string name_ = string.Empty;
        public string Name { get { return name_; } }
        [SerializeField]
        private int initCreate_ = 1;
        public int InitCreate { get { return initCreate_; } }

        public GameObject CloneGob { get { return cloneGob_; } }
        public string CloneName { get { return cloneName_; } }
    }

    [System.Serializable]
    public class Item : MonoBehaviour
    {
        // ファクトリ側から取得
        [SerializeField]
        ItemData itemData_;

        Transform trsManagerRoot_ = null;

        /// <summary>
        /// Ordered list of pooled objects. Entries are deactivated and given their return root as
        /// they are added.
        /// </summary>
        public class DataList : Collection<Data>
        {
            public void Add(Data data, Transform root)
            {
                data.SetActive(false);
                data.Setup(root);
                Add(data);
            }

            /// <summary>
            /// Linear scan for the first non-null entry that is not in use. Returns null when all
            /// are in use.
            /// </summary>
            public Data GetData()
            {
                foreach (Data data in this)
                {
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.IsUse)
                    {
                        continue;
                    }

                    return data;
                }
                return null;
            }

            /// <summary>
            /// Calls Dispose on every non-null entry. Entries that are already idle ignore it.
            /// </summary>
            public void AllDispose()
            {
                foreach (Data data in this)
                {
                    if (data == null)
                    {
                        continue;
                    }

                    data.Dispose();
                }
            }

            public GameObject GetGob()
            {
                return null;
            }
        };

        // 事前設定列
        DataList pools_ = new DataList();

        public void Setup(ItemData data)
        {
            itemData_ = data;
            Setup();
        }

        public void Setup()
        {
            Create();
        }

        /// <summary>
        /// Returns null when the pool was never built or every object is in use. The pool does not
        /// grow on demand.
        /// </summary>
        public Data Get()
        {
            if (pools_ == null)
            {
                return null;
            }

            Data data = pools_.GetData();

            if (data != null)
            {
                data.SetUse();
                return data;
            }

            return null;
        }
        /// <summary>
        /// For example, InitCreate 3 gives three inactive clones under this transform. If any
        /// Instantiate or AddComponent yields null, the method returns null instead of a partial
        /// list.
        /// </summary>
        private DataList Create(GameObject gob)
        {
            if (gob == null)
            {
                return null;
            }

            DataList pools = new DataList();
            for (int i = 0; i < itemData_.InitCreate; ++i)
            {
                var clone = GameObject.Instantiate(gob, transform);
                if (clone == null)
                {
                    return null;
                }
                var data = clone.AddComponent<Data>();
                if (data == null)
                {
                    return null;
                }
                // The DataList overload deactivates each entry and calls Setup on it with the
                // manager root.
                pools.Add(data, trsManagerRoot_);
            }
            return pools;
        }

        /// <summary>
        /// The argument is only tested for emptiness. The asset actually loaded is the one named by
        /// CloneName.
        /// </summary>
        private DataList Create(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // 読み込み系実装
            var gob = TALVORA.Ab.Manager.LoadAsset(itemData_.CloneName) as GameObject;
            if (gob == null)
            {
                return null;
            }

            return Create(gob);
        }

        /// <summary>
        /// The prefab route is tried first. The asset-name route is used only when no prefab is set
        /// or building from it failed.
        /// </summary>
        void Create()
        {
            if (itemData_ == null)
            {
                return;
            }

            // Clearing first means a repeated Setup replaces the old list rather than extending
            // it. If both routes fail, the list stays null and Get returns null.
            pools_ = null;

            if (itemData_.CloneGob != null)
            {
                pools_ = Create(itemData_.CloneGob);
            }

            if (pools_ == null && !string.IsNullOrEmpty(this.name))
            {
                pools_ = Create(itemData_.CloneName);
            }

        }

        // Start is called before the first frame update
        void Awake()
        {
        }
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnDestroy()
        {

        }
    }
}
