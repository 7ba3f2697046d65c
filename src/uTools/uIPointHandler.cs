/*
 * Merges the five EventSystems pointer handler interfaces, so one implementation receives enter,
 * down, click, up and exit events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace uTools
{
    public interface uIPointHandler : IPointerEnterHandler, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// The new members hide identical inherited ones; one public method satisfies both
        /// declarations.
        /// </summary>
        new void OnPointerEnter(PointerEventData eventData);
        new void OnPointerDown(PointerEventData eventData);
        new void OnPointerClick(PointerEventData eventData);
        new void OnPointerUp(PointerEventData eventData);
        new void OnPointerExit(PointerEventData eventData);
    }
}
