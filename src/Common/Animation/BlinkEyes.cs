/*
 * Triggers the Animator's "Blink" parameter at random intervals. A countdown is reduced by the
 * frame time in each Update. When it drops below zero, a new blink type and interval are picked
 * and the trigger is set, so at most one blink fires per frame.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    [RequireComponent(typeof(Animator))]
    public class BlinkEyes : MonoBehaviour
    {
        enum BlinkType
        {
            Short,
            Long
        }

        Animator _anim;
        float nextBlink;
        int hash;

        BlinkType nextBlinkType = BlinkType.Long;

        public float shortDuration;

        public float longDuration;

        /// <summary>
        /// Short intervals are uniform in [0, shortDuration); long ones lie between longDuration
        /// and shortDuration plus longDuration. For example, 0.5 and 3 give 3 to 3.5 seconds.
        /// </summary>
        private float GetNextBlinkDuration()
        {
            if(nextBlinkType == BlinkType.Short)
            {
                return Random.Range(0f, shortDuration);
            }

            return Random.Range(longDuration, shortDuration + longDuration);
        }

        BlinkType GetNextBlinkType()
        {
            return (BlinkType)Random.Range(0, 1);
        }

        void Awake()
        {
        }

        void Start()
        {
            _anim = this.GetComponent<Animator>();
            hash = Animator.StringToHash("Blink");
            this.nextBlinkType = this.GetNextBlinkType();
            this.nextBlink = this.GetNextBlinkDuration();
        }

        void Update()
        {
            this.nextBlink -= Time.deltaTime;
            if (this.nextBlink < 0f)
            {
                this.nextBlinkType = this.GetNextBlinkType();
                this.nextBlink = this.GetNextBlinkDuration();
                _anim.SetTrigger(hash);
            }
        }

        void OnDestroy()
        {

        }
    }
}
