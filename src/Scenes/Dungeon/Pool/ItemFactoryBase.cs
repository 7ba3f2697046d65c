/*
 * Holds a key, a root transform and an ItemData, and turns them into a pooled Item. CreateItem
 * adds an Item component to the root's GameObject and runs its Setup, which builds the clones at
 * once. It returns null when the root or data is missing. The static Create fills these fields for
 * code that builds a factory at runtime.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.Pool
{
    [System.Serializable]
    public class ItemFactoryBase<T> where T : struct
    {
        [SerializeField]
        private T type_;
        [SerializeField]
        private Transform root_;
        [SerializeField]
        private ItemData itemData_;

        static public ItemFactoryBase<T0> Create<T0>(T0 type, Transform root, ItemData itemData) where T0 : struct
        {
            return new ItemFactoryBase<T0>()
            {
                type_ = type,
                root_ = root,
                itemData_ = itemData
            };
        }

        public Item CreateItem()
        {
            if (root_ == null || itemData_ == null)
            {
                return null;
            }

            var item = root_.gameObject.AddComponent<Item>();
            if (item == null)
            {
                return null;
            }

            item.Setup(itemData_);
            return item;
        }
    }
}
