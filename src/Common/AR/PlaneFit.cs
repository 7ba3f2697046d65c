/*
 * On Awake, multiplies the object's local x scale by the screen's width-to-height ratio (1920×1080
 * gives about ×1.78), sets y to 1 and keeps z.
 */
using UnityEngine;

namespace Peltevex.Common.AR
{
    public class PlaneFit : MonoBehaviour
    {
        private void Awake() {
            transform.localScale = new Vector3( transform.localScale.x * ((float) Screen.width / Screen.height), 1, transform.localScale.z );
        }
    }
}
