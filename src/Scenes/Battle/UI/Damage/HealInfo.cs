/*
 * Holds a serialized 2D offset, zero by default, that other code reads or replaces through the
 * Offset property.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.Damage
{
    public class HealInfo : MonoBehaviour
    {
        [SerializeField] private Vector2 offset_ = Vector2.zero;
        public Vector2 Offset {
            set {
                this.offset_ = value;
            }
            get {
                return this.offset_;
            }
        }
    }
}
