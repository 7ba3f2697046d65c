/*
 * Scene-wide registry of pooled Items, reached through a static Instance. Awake sets Instance and
 * OnDestroy clears it, so the last manager of this closed type to wake wins. On Awake, Items
 * assigned in the inspector are set up first, then each serialized factory creates a new Item that
 * is appended. AddItem does the same for data supplied at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.Pool
{
    [System.Serializable]
    public class ManagerBase<T, ITEM_DATA> : MonoBehaviour
        where T : struct
        where ITEM_DATA : ItemFactoryBase<T>
    {
        static private ManagerBase<T, ITEM_DATA> instance_;
        // タイプは今のところ統一する
        [SerializeField]
        private List<ITEM_DATA> factory_;
        [SerializeField]
        private List<Item> items_;

        // 各管理系のインスタンスを取得
        static public ManagerBase<T, ITEM_DATA> Instance { get { return instance_; } }

        public void AddItem(T type, Transform root, ItemData itemData)
        {
            var factory = ItemFactoryBase<T>.Create<T>(type, root, itemData);
            var item = factory.CreateItem();
            // If CreateItem returns null, a null entry is appended.
            items_.Add(item);
        }

        void Awake()
        {
            instance_ = this;

            if (items_ != null)
            {
                foreach (var item in items_)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    item.Setup();
                }
            }

            // This loop must come after the inspector items. CreateItem already runs Setup, so
            // appending first would build those pools twice.
            if (factory_ != null)
            {
                foreach (var factory in factory_)
                {
                    if (factory == null)
                    {
                        continue;
                    }

                    var item = factory.CreateItem();
                    items_.Add(item);
                }
            }
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnDestroy()
        {
            instance_ = null;
        }
    }
}
