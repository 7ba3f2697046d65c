/*
 * Event data linking a ModelDevil to a Transform and a GameObject.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
    // デビルが生成される時のモデルの情報を渡します.
    public class EventDevilModelInfo : EventBase
    {
        public ModelDevil   devil;
        public Transform    pos;
        public GameObject   model;
    }
}
