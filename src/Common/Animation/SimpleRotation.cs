/*
 * Spins the object by RotateX, RotateY and RotateZ degrees per second around its local axes.
 * Becoming visible to a camera re-enables the component.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    public class SimpleRotation : MonoBehaviour
    {
        public float RotateX = 0;
        public float RotateY = 0;
        public float RotateZ = 0;

        void OnBecameVisible()
        {
            this.enabled = true;
        }

        // Update is called once per frame
        void Update()
        {
            transform.Rotate(RotateX * Time.deltaTime, RotateY * Time.deltaTime, RotateZ * Time.deltaTime);
        }
    }
}
