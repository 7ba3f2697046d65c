/*
 * Mutable record of one touch: current, initial and delta positions, direction and speed.
 */
using UnityEngine;

namespace TALVORA.Touch
{
    public class Info
    {
        /// <summary>
        /// Zeroing here matches the fields' default values, so a new Info reads as an untouched
        /// touch.
        /// </summary>
        public Info()
        {
            currentPosition = Vector2.zero;
            initPosition = Vector2.zero;
            direction = Vector2.zero;
            deltaPosition = Vector2.zero;
            speed = 0;
        }

        private Vector2 currentPosition;
        private Vector2 initPosition;
        private Vector2 direction;
        private Vector2 deltaPosition;
        private float speed;

        /// <summary>
        /// These properties pass values straight through with no checks, so callers set and read
        /// every value themselves.
        /// </summary>
        public Vector2 CurrentPosition { get => currentPosition; set => currentPosition = value; }
        public Vector2 InitPosition { get => initPosition; set => initPosition = value; }
        public Vector2 Direction { get => direction; set => direction = value; }
        public Vector2 DeltaPosition { get => deltaPosition; set => deltaPosition = value; }
        public float Speed { get => speed; set => speed = value; }
    }
}
