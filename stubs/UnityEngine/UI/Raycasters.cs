// Stand-in for Unity's BaseRaycaster and GraphicRaycaster: nothing is drawn, so a raycast hits nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return null; } }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
